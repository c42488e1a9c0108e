/*
 * A plain holder of public fields with no logic; unset strings stay null and flags false.
 */
using System;

namespace com.precise.framework
{
    class serverParams
    {
        public string os;
        public Boolean manualInstall;
        public string serverUser;
        public string serverPassword;
        public Boolean useCurrentCredentials;
    }
}

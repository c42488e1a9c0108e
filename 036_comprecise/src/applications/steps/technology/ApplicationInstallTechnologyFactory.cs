/*
 * Maps a tier's technology code, or its SDK agent type, to a new install-technology object for the
 * install steps. Every call returns a fresh instance.
 */
using System;

namespace com.precise.applications.steps.technology
{
    /// <summary>
    /// Gives the install technology for a technology code. A tier with an SDK agent type is an SDK
    /// tier, whatever its code.
    /// </summary>
    public class ApplicationInstallTechnologyFactory
    {
        public static AbstractApplicationInstallTechnology GetApplicationInstall(string technologyCode, string sdkAgentType, string technologyDisplay)
        {
            // A non-empty sdkAgentType wins over the code, e.g. ("VC", "x", d) gives an SDK
            // install while ("VC", null, d) gives ApplicationInstallVCenter; null and "" both
            // count as no agent type.
            if (sdkAgentType != null && sdkAgentType != "")
            {
                return new ApplicationInstallSdk(sdkAgentType, technologyCode, technologyDisplay);
            }
            // The cases use each class's TECHNOLOGY_CODE constant, so these codes must stay
            // constant and distinct for the switch to compile.
            switch (technologyCode)
            {
                case ApplicationInstallDb2.TECHNOLOGY_CODE: return new ApplicationInstallDb2();
                case ApplicationInstallDotNet.TECHNOLOGY_CODE: return new ApplicationInstallDotNet();
                case ApplicationInstallJ2ee.TECHNOLOGY_CODE: return new ApplicationInstallJ2ee();
                case ApplicationInstallMq.TECHNOLOGY_CODE: return new ApplicationInstallMq();
                case ApplicationInstallOracle.TECHNOLOGY_CODE: return new ApplicationInstallOracle();
                case ApplicationInstallOracleApplication.TECHNOLOGY_CODE: return new ApplicationInstallOracleApplication();
                case ApplicationInstallOs.TECHNOLOGY_CODE: return new ApplicationInstallOs();
                case ApplicationInstallOther.TECHNOLOGY_CODE: return new ApplicationInstallOther();
                case ApplicationInstallReplication.TECHNOLOGY_CODE: return new ApplicationInstallReplication();
                case ApplicationInstallSap.TECHNOLOGY_CODE: return new ApplicationInstallSap();
                case ApplicationInstallSiebel.TECHNOLOGY_CODE: return new ApplicationInstallSiebel();
                case ApplicationInstallSql.TECHNOLOGY_CODE: return new ApplicationInstallSql();
                case ApplicationInstallStorage.TECHNOLOGY_CODE: return new ApplicationInstallStorage();
                case ApplicationInstallSybase.TECHNOLOGY_CODE: return new ApplicationInstallSybase();
                case ApplicationInstallTuxedo.TECHNOLOGY_CODE: return new ApplicationInstallTuxedo();
                case ApplicationInstallVCenter.TECHNOLOGY_CODE: return new ApplicationInstallVCenter();
                case ApplicationInstallWeb.TECHNOLOGY_CODE: return new ApplicationInstallWeb();
            }
            // This is reached for any code no case matches, including a null code with no agent
            // type; callers get an ArgumentException, never null.
            throw new ArgumentException("Unknown technology code: " + technologyCode);
        }
    }
}

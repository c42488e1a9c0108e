/*
 * Verifies that a host and its credentials work by echoing Heartbeat through the session. On
 * non-Windows hosts it also requires ksh and throws if which reports it as not found. The output
 * becomes true only when Heartbeat appears after any echoed copy of the command itself.
 */
using System;
using System.Xml;
using com.precise.shared.logger;
using com.precise.shared.i3exception;
using com.precise.shared.utils;

namespace com.precise.shared.ad_installer_toolkit.commands
{
    class VerifyServerCredentialsCmd : AbstractCmd
    {
        private const string EXPECTED_RESPONSE = "Heartbeat";

        private const string ECHO_COMMAND = "echo Heartbeat";

        public VerifyServerCredentialsCmd(AbstractSession session) : base(session)
        {
        }

        protected override string _execute()
        {

            clsLogger.log("Command: executing command \"Verify Server Credentials\" on server " 
                    + m_session.Hostname, clsLogger.LogLevels.Finer);

            String result = m_session.execute(ECHO_COMMAND, "");
            // Runs after the echo, so a missing ksh throws even when the echo succeeded.
            ensureKsh();
            return result;
        }

        private void ensureKsh()
        {
            if (OSType.Windows.Equals(m_session.OsType)) { return; }
            string result = m_session.execute("which ksh", "");
            // The check runs on lowercase text, so "Not Found" also matches; empty output is not
            // treated as missing.
            if (clsUtils.lower(result).Contains("not found"))
            {
                throw new clsI3Exception("ksh must be installed on the machine");
            }
        }

        protected override XmlDocument buildXmlResponse(string rawResponse)
        {
            string result;
            string trimmedResponse = rawResponse.Trim('\n', ' ', '\r');
          
            // If the output repeats the command line, only the text after it is checked. "echo
            // Heartbeat" followed by "Heartbeat" gives true, while the echoed command alone gives
            // false.
            int index = trimmedResponse.IndexOf(ECHO_COMMAND);
            string stripResponse = trimmedResponse;
            if (index != -1)
            {
                stripResponse = trimmedResponse.Substring(index + ECHO_COMMAND.Length);
            }

            if (stripResponse.Contains(EXPECTED_RESPONSE))
            {
                result = "true";
            }
            else
            {
                result = "false";
            }

            XmlResponse xmlResponse = new XmlResponse();
            xmlResponse.addDetectedResult("verify", result);
            return xmlResponse.ResponseXml;
        }
    }
}

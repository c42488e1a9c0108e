/*
 * Checks whether a single file exists on a host by running a shell test that prints "all" or
 * "not". The output is turned into a verify result of true or false.
 */
using System;
using System.Xml;
using com.precise.shared.utils;
using com.precise.shared.logger;

namespace com.precise.shared.ad_installer_toolkit.commands
{
    class VerifyFilesExist : AbstractCmd
    {
        private const string EXPECTED_RESPONSE = "all";

        private string UNIX_COMMAND = "if [ -f 'path_to_file/filename' ] ; " +
                                    "then " +
                                        " echo 'all ' ; " +
                                    "else " +
                                        " echo 'not ' ; " +
                                    "fi ";

        public VerifyFilesExist(AbstractSession session) : base(session)
        {
        }

        protected override string _execute()
        {
            clsLogger.log("Command: executing command \"verifyFilesExist\" on server " 
                + m_session.Hostname, clsLogger.LogLevels.Finer);
            // parseParams is applied to the template before it is sent, and the same shell test is
            // used whatever the session's OS type.
            return m_session.execute(parseParams(UNIX_COMMAND), "");
        }

        protected override XmlDocument buildXmlResponse(string rawResponse)
        {
            string result;

            // Success needs "all" present and "not" absent, so output that contains both words
            // yields false.
            if ((!rawResponse.Contains("not")) && rawResponse.Contains("all"))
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

/*
 * Checks whether ${INSTALLATION_FOLDER} exists on the host. It uses a shell test for Unix and a
 * cmd test for everything else, and reports true when the output contains FOLDER_EXISTS.
 */
using System;
using System.Xml;
using com.precise.shared.utils;
using com.precise.shared.logger;

namespace com.precise.shared.ad_installer_toolkit.commands
{
    class VerifyFolderExists : AbstractCmd
    {
        private const string EXPECTED_RESPONSE = "FOLDER_EXISTS";

        private const string UNIX_COMMAND = "if [ -d ${INSTALLATION_FOLDER} ] ; " +
                                        "then " +
                                        " echo FOLDER_EXISTS ; " +
                                    "else " +
                                        " echo FOLDER_DOES_NOT_EXIST ; " +
                                    "fi ";

        /// <summary>
        /// The backslash after the quoted path makes "if exist" match a folder rather than a file.
        /// </summary>
        private const string WIN_COMMAND = "if exist \"${INSTALLATION_FOLDER}\"\\ (echo FOLDER_EXISTS) else  (echo FOLDER_DOES_NOT_EXIST)";

        public VerifyFolderExists(AbstractSession session) : 
            base(session)
        {
        }

        protected override string _execute()
        {
            clsLogger.log("Command: executing command \"Verify Folder\" on server " + 
                    m_session.Hostname, clsLogger.LogLevels.Finer);
            string result = "";

            // Every OS type other than Unix, including Local, takes the cmd form.
            if (m_session.OsType == OSType.Unix)
            {
                result = m_session.execute(parseParams(UNIX_COMMAND), "");
            }
            else //windows
            {
                result = m_session.execute(parseParams(WIN_COMMAND), "");
            }
            
            return result;
        }

        protected override XmlDocument buildXmlResponse(string rawResponse)
        {
            string result;

            // FOLDER_DOES_NOT_EXIST does not contain FOLDER_EXISTS, so a plain substring test
            // tells the two answers apart.
            if (rawResponse.Contains(EXPECTED_RESPONSE))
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

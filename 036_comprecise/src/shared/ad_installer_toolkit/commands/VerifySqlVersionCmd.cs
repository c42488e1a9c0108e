/*
 * Runs the sq_version.bat script with the instance, user, password and database parameters, then
 * checks the SQL Server version it reports. On Unix the package is copied locally and run through
 * a shell; otherwise it is copied to the session and run there. The first output row gives a
 * version string, which is reduced to its number and compared by prefix against the non-supported
 * and supported lists in SQLVersions.xml. The result XML always carries the detected version, plus
 * an error code and message when the check fails.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using com.precise.shared.resource;
using com.precise.shared.logger;
using com.precise.shared.utils;
using System.IO;

namespace com.precise.shared.ad_installer_toolkit.commands
{
    class VerifySqlVersionCmd : AbstractCmd
    {
        private const String DETECT_COMMAND = "sq_version.bat";
        /// <summary>
        /// Each placeholder is filled by parseParams from the parameter table; the database name is
        /// wrapped in single quotes.
        /// </summary>
        private const String DETECT_COMMAND_ARGUMENT = "${INSTANCE NAME} ${DB USER} ${DB PASSWORD} '${DB NAME}'";

        private const String VERSION_TAG = "version";
        private const String ATTR_ALIAS = "alias";
        private const String SQL_VERSIONS_XML = "SQLVersions.xml";
        private const String SUPPORTED_VERSIONS = "supported-versions";
        private const String NONSUPPORTED_VERSIONS = "nonsupported-versions";

        public VerifySqlVersionCmd(AbstractSession session)
            : base(session)
        {
        }

        protected override String _execute()
        {
            clsLogger.log("Command: executing command \"Verifying Sql version\" on server " + m_session.Hostname,
                                              clsLogger.LogLevels.Finer);
            String detectedResponse = "";
            String paramteresForDetect = parseParams(DETECT_COMMAND_ARGUMENT);
            // Unix runs the script from the local package copy; any other OS type copies the
            // package and runs it through the session.
            if (m_session.OsType == OSType.Unix)
            {
                String commandsLocation = m_session.copyPackageLocal(DBType.Sql);
                 detectedResponse = Util.runShellCommand(commandsLocation, DETECT_COMMAND, paramteresForDetect);
            }
            else
            {
                m_session.copyPackage(DBType.Sql);
                detectedResponse = m_session.execute(DETECT_COMMAND, paramteresForDetect);
            }
            return detectedResponse;
        }

        protected override XmlDocument buildXmlResponse(String rawResponse)
        {
            return getResponse(rawResponse);
        }

        private XmlDocument getResponse(String rawResponse)
        {
            XmlResponse response = new XmlResponse();

            // Rows are separated by ";$$$$", and empty pieces are dropped, so output that is empty
            // or made only of separators gives zero rows and the error below.
            String[] outputData = rawResponse.Split(new string[] { ";$$$$" }, StringSplitOptions.RemoveEmptyEntries);

            if (outputData.Length == 0)
            {
                response.setError((int)ReportConstants.ERROR_CODES.GENERAL_EXCEPTION, "Detector script has failed. An unknown output was discovered: \"\"");
                return response.ResponseXml;
            }

            String row1 = outputData[0];
            // Only the first row is used, split on ';' with empty cells dropped.
            String[] cells = row1.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            String dbVersion = extractDbVersion(cells);

            int errorCode = 0;
            String errorMessage = verifyVersion(dbVersion, ref errorCode);
            if (errorMessage != "")
            {
                response.setError(errorCode, errorMessage);
            }
            response.addDetectedResult(VERSION_TAG, dbVersion);
            return response.ResponseXml;
        }

        private String extractDbVersion(String[] cells)

        {
            String ret_val = cells[0];
            // The first cell is cut at its first newline and trimmed; a cell with no newline is
            // returned untrimmed.
            if (ret_val.Length > 0 && ret_val.IndexOf("\n") != -1)
            {
                ret_val = ret_val.Remove(ret_val.IndexOf("\n"));
                ret_val = ret_val.Trim();
            }
            return ret_val;
        }

        private String verifyVersion(String dbVersion, ref int errorCode)
        {
            // Reduced to its number first, so the prefix checks below compare numbers such as
            // "10.50.1600".
            dbVersion = getVersionNumber(dbVersion);
            XmlElement compatibleVersions;
            String errorMessage;
            try
            {
                // Read before the empty check so that every error message can list the supported
                // versions.
                compatibleVersions = getSupportedVersions();

                if (dbVersion == "")
                {
                    errorCode = 3;
                    errorMessage = clsResource.GetText("FWmessage35", preperListToPrint(compatibleVersions));
                    clsLogger.log("AD - Function verifyVersion: Failed fetching the SQL server version. " + errorMessage, clsLogger.LogLevels.Warning);
                    return errorMessage;
                }

                // Non-supported prefixes are checked first, so a version matching both lists is
                // rejected.
                foreach (XmlElement nonSupportVersion in getNonSupportedVersions().ChildNodes)
                {
                    if (dbVersion.StartsWith(nonSupportVersion.ChildNodes[0].Value))
                    {
                        errorCode = 3;
                        errorMessage = clsResource.GetText("FWmessage33", dbVersion,
                                                                        preperListToPrint(compatibleVersions));
                        return errorMessage;
                    }
                }

                // A match is a prefix test on each entry's text; "10.50.1600" matches an entry
                // "10.50" and also an entry "10".
                foreach (XmlElement supportVersion in compatibleVersions.ChildNodes)
                {
                    if (dbVersion.StartsWith(supportVersion.ChildNodes[0].Value))
                    {
                        return "";
                    }
                }
                // Reached when the version matches neither list.
                errorCode = 12345;
                errorMessage = clsResource.GetText("FWmessage34", dbVersion, preperListToPrint(compatibleVersions));
                return errorMessage;
            }
            catch (Exception e)
            {
                // Any failure while loading or reading the XML, such as a missing file, ends here
                // with code 3 and the generic message without version details.
                errorCode = 3;
                errorMessage = clsResource.GetRes("FWmessage35");
                clsLogger.log(errorMessage + ": " + e.Message, clsLogger.LogLevels.Warning, e);
                return errorMessage;
            }
        }

        private String getVersionNumber(String version)
        {
            if (version == null || version.Length == 0)
            {
                return version;
            }

            String separator = " - ";
            // "Microsoft SQL Server 2008 R2 - 010.50.1600 (X64)" yields the text after " - " up to
            // the next space, "010.50.1600", then "10.50.1600"; a string without " - " is returned
            // unchanged.
            int separatorIndex = version.IndexOf(separator);
            if (separatorIndex == -1)
            {
                return version;
            }

            separatorIndex += separator.Length;
            version = version.Substring(separatorIndex);
            int spaceIndex = version.IndexOf(" ");
            if (spaceIndex != -1)
            {
                version = version.Remove(spaceIndex);
            }
            return removeLeadingZeros(version);
        }


        private String removeLeadingZeros(String version)
        {
            if (version == null || version.Length == 0)
            {
                return version;
            }
            // Strips zeros one at a time, so "0010" becomes "10" and "000" becomes "".
            if (version[0] == '0')
            {
                return removeLeadingZeros(version.Substring(1));
            }
            return version;
        }

        private XmlElement getSupportedVersions()
        {
            // The file is read from disk each time, so one verifyVersion call loads it twice.
            XmlDocument xmlDoc = loadVersionsXml();
            XmlElement allSupportedVersions = xmlDoc.DocumentElement[SUPPORTED_VERSIONS];
            return allSupportedVersions;
        }

        private XmlElement getNonSupportedVersions()
        {
            XmlDocument xmlDoc = loadVersionsXml();
            return xmlDoc.DocumentElement[NONSUPPORTED_VERSIONS];
        }

        private XmlDocument loadVersionsXml()
        {
            // Built under the startup working directory, with DBType.Sql converted to text as the
            // folder name.
            String path = clsUtils.STARTUP_WORKING_DIR + "\\products\\auto-discovery\\installer\\commands\\" + DBType.Sql;
            String xmlFile = path + Path.DirectorySeparatorChar + SQL_VERSIONS_XML; ;
            XmlDocument ret_val = new XmlDocument();
            ret_val.XmlResolver = null;
            ret_val.Load(xmlFile);
            return ret_val;
        }

        private String preperListToPrint(XmlElement values)
        {
            String ret_str = "";
            foreach (XmlElement each in values.ChildNodes)
            {
                String alias = each.GetAttribute(ATTR_ALIAS);
                if (alias != "")
                {
                    alias = each.ChildNodes[0].Value;
                }
                // The list is built from each entry's alias attribute; entries with no alias add
                // an empty item.
                ret_str = ret_str + each.GetAttribute(ATTR_ALIAS) + ", ";
            }

            if (ret_str.Length > 2)
            {
                // Drops the trailing separator and any other trailing spaces and commas, so "2012,
                // 2014, " becomes "2012, 2014".
                ret_str = ret_str.TrimEnd(new char[] { ' ', ',' });
            }
            return ret_str;
        }
    }
}

/*
 * Detects details of an Oracle instance on a remote host. It copies the Oracle script package
 * through the session, runs verification scripts, and only then runs the detection script, whose
 * text output buildXmlResponse turns into XML. _execute first reduces DB USER to one word and
 * moves any AS SYSDBA or AS SYSOPER suffix into the AS SYSDBA parameter. It also rejects
 * multi-word passwords. checkPrivilages must then return an empty string before detection runs;
 * anything else is returned as the command's response.
 */
using com.precise.shared.logger;
using com.precise.shared.utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Data.OracleClient;

namespace com.precise.shared.ad_installer_toolkit.commands
{
    class DetectOracleInstanceDetailsCmd : AbstractCmd
    {
        private const String DETECT_COMMAND_WIN = "or_details.bat";
        private const String DETECT_COMMAND_UNIX = "./or_details.sh";
        /// <summary>
        /// Argument template without ${AS SYSDBA}. It is used for the first privilege check and the
        /// DBA check, while the retry and the detection run append the mode.
        /// </summary>
        private const String DETECT_COMMAND_ARGUMENT = "${DB HOME DIR} ${INSTANCE NAME} ${DB USER} ${DB PASSWORD} ${SERVER NAME} ${DB PORT} ";
        private const String USER_ELEMENT = "user";
        private const String DEFAULT_TABLESPACE_ELEMENT = "default-tablespace";
        private const String DEFAULT_TEMP_TABLESPACE_ELEMENT = "default-temp-tablespace";
        private const String TEMP_TABLESPACE_ELEMENT = "temp-tablespace";
        private const String FILE_LOCATION_ELEMENT = "file-location";
        private const String USER_ROWS = "USER";
        private const String TABLESPACE_ROWS = "TABLESPACE";
        private const String FILE_LOCATION_ROWS = "FOLDER";
        /// <summary>
        /// Serves both as the name of the parameter holding the connection mode and as one of the
        /// two uppercase mode strings that are accepted.
        /// </summary>
        private const String AS_SYSDBA_PARAM = "AS SYSDBA";

        public DetectOracleInstanceDetailsCmd(AbstractSession session) : base(session) { }

        protected override String _execute()
        {
            clsLogger.log("Command: executing command \"Detect Oracle Instance Details\" on server " + m_session.Hostname, clsLogger.LogLevels.Finer);
            string response = "";
            // The package is copied before validation, so the copy happens even when validation
            // then rejects the parameters.
            m_session.copyPackage(DBType.Oracle);
            try
            {
                // manipulateParameters must run first because every later argument string that
                // contains ${AS SYSDBA} relies on it having added that parameter.
                manipulateParameters();
                validateParameters();
            }
            catch (Exception e)
            {
                // Validation failures are returned as "ERROR "-prefixed text instead of
                // propagating, the same shape checkPrivilages returns.
                return "ERROR " + e.Message;
            }
            // A non-empty result is already an error message, so the detection script is skipped.
            String privilagesCheck =  checkPrivilages(m_session.OsType);
            if (privilagesCheck != "")
                return privilagesCheck;
            if (m_session.OsType == OSType.Unix)
            {
                response = m_session.execute(DETECT_COMMAND_UNIX, parseParams("${DB HOME DIR} ${INSTANCE NAME} ${DB USER} ${DB PASSWORD} ${SERVER NAME} ${DB PORT}  ${AS SYSDBA}"));
            }
            else
            {
                response = m_session.execute(DETECT_COMMAND_WIN, parseParams("${DB HOME DIR} ${INSTANCE NAME} ${DB USER} ${DB PASSWORD} ${SERVER NAME} ${DB PORT}  ${AS SYSDBA}"));
            }
            return response;            
        }

        private void manipulateParameters()
        {
            // Example: "sys as sysdba" splits into three words, so mode is "as sysdba". Its
            // uppercase matches, so AS SYSDBA gets "as sysdba" in its original case and DB USER
            // becomes "sys". With two words only result[1] is the mode, and words past the third
            // are ignored.
            string user = getParamValue("DB USER");
            string[] result = user.Split(' ');
            if (result.Length > 1)
            {
                string mode = result.Length > 2 ? result[1] + " " + result[2] : result[1];
                if (!clsUtils.upper(mode).Equals(AS_SYSDBA_PARAM) && !clsUtils.upper(mode).Equals("AS SYSOPER"))
                {
                    throw new Exception("User name contains more then one word which is not \"AS SYSDBA\" or \"AS SYSOPER\"");

                }
                addParam(AS_SYSDBA_PARAM, mode);                
                removeParam("DB USER");
                addParam("DB USER", result[0]);
            }
            else
            {
                // A single-word user still gets an empty mode so that ${AS SYSDBA} resolves in
                // every argument string.
                addParam(AS_SYSDBA_PARAM, "");
            }
        }

        private void validateParameters()
        {
            string password = getParamValue("DB PASSWORD");
            // Any space, including a leading or trailing one, yields more than one entry and
            // rejects the password.
            string[] result = password.Split(' ');
            if (result.Length > 1)
            {
                throw new Exception("Password must be a single word");
            }
        }

        /// <summary>
        /// Returns "" when detection may proceed, otherwise an "ERROR ..." message. The sysdba
        /// verify script first runs without the mode; credential failure and expired password stop
        /// at once. ORA-28009 triggers a retry with the mode. Empty output means the login worked:
        /// a requested mode is then rejected, and otherwise the DBA verify script must find rows.
        /// </summary>
        private String checkPrivilages(OSType osType)
        {
            String result = "";
            // Unix uses the sh extension and a "./" prefix, matching the form of
            // DETECT_COMMAND_UNIX.
            String ext = "bat";
            String placeHolder = "";
            if (osType == OSType.Unix)
            {
                ext = "sh";
                placeHolder = "./";
            }
            result = m_session.execute(placeHolder +  "or_details_verify_sysdba." + ext, parseParams(DETECT_COMMAND_ARGUMENT));
            // The password is masked before the output can reach a returned message or the log.
            if (!String.IsNullOrEmpty(getParamValue("DB PASSWORD")))
                result = result.Replace(getParamValue("DB PASSWORD"), "*****");
            if (result.IndexOf("ORA-01017") > -1)
            {
                return "ERROR Invalid username/password, logon denied";
            }
            else if (result.IndexOf("ORA-28001") > -1)
            {
                return "ERROR The password has expired";
            }
            else if(result.IndexOf("ORA-28009") > -1)
            {
                // Only a repeat of the same code fails here; any other output from the retry is
                // accepted without further checks.
                result = m_session.execute(placeHolder + "or_details_verify_sysdba." + ext, parseParams("${DB HOME DIR} ${INSTANCE NAME} ${DB USER} ${DB PASSWORD} ${SERVER NAME} ${DB PORT}  ${AS SYSDBA}"));
                if (result.IndexOf("ORA-28009") > -1)
                {
                    return "ERROR Logon failed, user should be connected as SYSDBA or SYSOPER";
                }
                else
                    return "";
            }
            else
            {
                if (result == "")
                {
                    // The no-mode check produced empty output, yet a mode was requested, so this
                    // is reported as missing SYSDBA or SYSOPER rights.
                    if (!getParamValue(AS_SYSDBA_PARAM).Equals(""))
                    {
                        return "ERROR User has insufficient privileges to connect as SYSDBA or SYSOPER";
                    }
                    result = m_session.execute(placeHolder + "or_details_verify." + ext, parseParams(DETECT_COMMAND_ARGUMENT));
                    // Either text in the DBA verify output is taken to mean the user lacks DBA
                    // rights.
                    if (result.IndexOf("no rows selected") > -1 || result.IndexOf("table or view does not exist") > -1)
                    {
                        return "ERROR User has no DBA or SYSDBA permissions";
                    }
                }
                else
                {
                    // Non-empty output counts as failure only if it contains the case-sensitive
                    // "ERROR" or an "ORA-" prefix; anything else is logged and accepted.
                    if (result.IndexOf("ERROR") > -1 || result.IndexOf("ORA-") > -1)
                    {
                        return "ERROR Unexpected - " + result;
                    }
                    else
                    {
                        clsLogger.log("Unexpected response - " + result, clsLogger.LogLevels.Warning);
                    }
                }
                return "";
            }
        }
        /// <summary>
        /// Example: "USER;SCOTT;USERS;TEMP^^^FOLDER;/u01;a;b" yields a user entry of three pairs
        /// and one file-location entry. Because empty fields are removed, an empty field shifts the
        /// later ones left or drops the row below four columns.
        /// </summary>
        protected override XmlDocument buildXmlResponse(String rawResponse)
        {
            XmlResponse response = new XmlResponse();
            /* rows pattern: type;value1;value2;value3  separated with ^^^ */
            String[] rows = rawResponse.Split(new String[] { "^^^" },StringSplitOptions.RemoveEmptyEntries);

            foreach (String row in rows)
            {
                var column = row.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                // Rows with fewer than four fields never carry data. They only report errors, and
                // rows that lack "ERROR" are silently skipped.
                if (column.Length < 4)
                {
                    if (row.StartsWith("ERROR"))
                    {
                        // Drops the five letters of "ERROR" plus the one character that follows
                        // them before trimming.
                        string message = row.Remove(0, 6);
                        message = message.Trim(new char[] { '\n', ' ', '\r', '\t' });
                        response.setError(3, "Internal detector fault: " + message);
                    }
                    else if (row.Contains("ERROR"))
                    {
                        var temp = row.Trim(new char[] { '\n', ' ', '\r', '\t' });
                        string[] temp1 = temp.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                        // For rows with ERROR further in, only the last non-empty line of the row
                        // becomes the message.
                        string message = temp1[temp1.Length - 1];
                        response.setError(3, "Internal detector fault: " + message);
                    }
                    continue;                
                }
                var type = column[0].Trim(new char[] { ' ', '\n', '\t', '\r' });
                var value1 = column[1].Trim(new char[] { ' ', '\n', '\t', '\r' });
                var value2 = column[2].Trim(new char[] { ' ', '\n', '\t', '\r' });
                var value3 = column[3].Trim(new char[] { ' ', '\n', '\t', '\r' });
                // TABLESPACE and FOLDER rows still need four fields even though only value1 is
                // used.
                if(type.Equals(USER_ROWS))
                {
                    ArrayList users = new ArrayList();
                    Pair<String, String> user = new Pair<string, string>(USER_ELEMENT, value1);
                    users.Add(user);
                    Pair<String, String> defaultTablespace = new Pair<string, string>(DEFAULT_TABLESPACE_ELEMENT, value2);
                    users.Add(defaultTablespace);
                    Pair<String, String> defaultTemp = new Pair<string, string>(DEFAULT_TEMP_TABLESPACE_ELEMENT, value3);
                    users.Add(defaultTemp);
                    // The three pairs go in as one detected result, so each USER row adds a single
                    // user entry.
                    response.addDetectedResult(USER_ELEMENT, users);
                }
                else if(type.Equals(TABLESPACE_ROWS))
                    response.addDetectedResult(TEMP_TABLESPACE_ELEMENT, value1);
                else if(type.Equals(FILE_LOCATION_ROWS))
                    response.addDetectedResult(FILE_LOCATION_ELEMENT, value1);
            }
            return response.ResponseXml;
        }

        private void oracleConnect(string HostName, string PortNumber, string SID, string user, string password, string sql)
        {
            string tnsString;
            tnsString = "Data Source=(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=" + HostName + ")(PORT=" + PortNumber + "))" + "(CONNECT_DATA=(SERVICE_NAME=" + SID + "))" + ");User Id=" + user + ";Password=" + password + ";";

            OracleConnection tns = new OracleConnection();
            tns.ConnectionString = tnsString;
            try
            {
                tns.Open();
            }
            catch (Exception)
            {
            }

            tns.Close();
        }

    }
}

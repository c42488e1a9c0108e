/*
 * Runs the SQL package's detector script with the instance name and database credentials, and
 * turns its text output into an XML response. _execute only produces the raw text.
 * buildXmlResponse splits that text into blocks and takes each block's type from its first cell.
 * It adds one detected result per known block and turns ERROR blocks into a response error.
 */
using System;
using System.Collections;
using System.Xml;
using com.precise.shared.logger;

namespace com.precise.shared.ad_installer_toolkit.commands
{
    /// <summary>
    /// Reads the databases of a SQL Server instance with the detector of the SQL package. The
    /// detector writes blocks ending with ";$$$$", cells separated by ';', the first cell naming
    /// the block: DATABASE;name;case-sensitive, COLLATION;name, DATA PATH;folder,
    /// NOT ENTERPRISE;edition, or ERROR;message.
    /// </summary>
    class DetectSqlInstanceDetailsCmd : AbstractCmd
    {
        private const String DETECT_COMMAND = "sq_details.bat";
        /// <summary>
        /// Placeholder template that parseParams turns into the script's arguments.
        /// </summary>
        private const String DETECT_COMMAND_ARGUMENT = "${INSTANCE NAME} ${DB USER} ${DB PASSWORD}";

        private const String DATABASE_ROWS = "DATABASE";
        private const String COLLATION_ROWS = "COLLATION";
        private const String DATA_PATH_ROWS = "DATA PATH";
        private const String NOT_ENTERPRISE_ROWS = "NOT ENTERPRISE";
        private const String ERROR_ROWS = "ERROR";

        private const String DATABASE_ELEMENT = "database";
        private const String CASE_SENSITIVE_ELEMENT = "case-sensitive";
        private const String COLLATION_ELEMENT = "collation";
        private const String DATA_PATH_ELEMENT = "data-path";
        private const String NOT_ENTERPRISE_ELEMENT = "notify-not-Enterprise";

        public DetectSqlInstanceDetailsCmd(AbstractSession session) : base(session) { }

        /// <summary>
        /// As for the other SQL commands: on Unix the package runs on this machine, otherwise on
        /// the host through the session.
        /// </summary>
        protected override String _execute()
        {
            clsLogger.log("Command: executing command \"Detect Sql Instance Details\" on server " + m_session.Hostname, clsLogger.LogLevels.Finer);
            String arguments = parseParams(DETECT_COMMAND_ARGUMENT);
            if (m_session.OsType == OSType.Unix)
            {
                String commandsLocation = m_session.copyPackageLocal(DBType.Sql);
                return Util.runShellCommand(commandsLocation, DETECT_COMMAND, arguments);
            }
            // The package is copied to the host before the script is run there.
            m_session.copyPackage(DBType.Sql);
            return m_session.execute(DETECT_COMMAND, arguments);
        }

        protected override XmlDocument buildXmlResponse(String rawResponse)
        {
            XmlResponse response = new XmlResponse();
            // Splitting on the full ";$$$$" marker leaves no empty trailing cell, and text after
            // the last marker becomes a block of its own; "COLLATION;x;$$$$\nDATA PATH;d;$$$$\n"
            // gives "COLLATION;x", "\nDATA PATH;d" and "\n".
            String[] blocks = rawResponse.Split(new String[] { ";$$$$" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (String block in blocks)
            {
                // Trimming removes the line break that follows the previous marker; the "\n" block
                // above becomes "", matches no type and is skipped.
                String[] cells = block.Trim(new char[] { ' ', '\n', '\t', '\r' }).Split(new char[] { ';' });
                String type = cells[0].Trim();
                // A block with only one cell gets an empty value instead of an index error.
                String value = cells.Length > 1 ? cells[1].Trim() : "";
                if (type.Equals(DATABASE_ROWS))
                {
                    ArrayList database = new ArrayList();
                    database.Add(new Pair<String, String>(DATABASE_ELEMENT, value));
                    // A database result is a list of name/value pairs holding the name and its
                    // case-sensitive flag; a missing third cell gives an empty flag.
                    database.Add(new Pair<String, String>(CASE_SENSITIVE_ELEMENT, cells.Length > 2 ? cells[2].Trim() : ""));
                    response.addDetectedResult(DATABASE_ELEMENT, database);
                }
                else if (type.Equals(COLLATION_ROWS))
                    response.addDetectedResult(COLLATION_ELEMENT, value);
                else if (type.Equals(DATA_PATH_ROWS))
                    response.addDetectedResult(DATA_PATH_ELEMENT, value);
                else if (type.Equals(NOT_ENTERPRISE_ROWS))
                    response.addDetectedResult(NOT_ENTERPRISE_ELEMENT, value);
                else if (type.Equals(ERROR_ROWS))
                    response.setError(3, "Internal detector fault: " + value);
            }
            // Only output with no block at all, such as empty text, is reported as unknown, and
            // the error quotes the raw output.
            if (blocks.Length == 0)
            {
                response.setError((int)ReportConstants.ERROR_CODES.GENERAL_EXCEPTION, "Detector script has failed. An unknown output was discovered: \"" + rawResponse + "\"");
            }
            return response.ResponseXml;
        }
    }
}

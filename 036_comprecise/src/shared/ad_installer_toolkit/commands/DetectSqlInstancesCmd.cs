/*
 * A command that lists SQL Server instances by running sq_instances.bat from the SQL package. For
 * a Unix session the package is copied to a local temporary folder and the batch file runs there
 * through Util.runShellCommand. Otherwise the package is copied to the server and the batch file
 * runs through the session. buildXmlResponse turns each output line into an instance-name entry.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using com.precise.shared.logger;

namespace com.precise.shared.ad_installer_toolkit.commands
{
    class DetectSqlInstancesCmd : AbstractCmd
    {
        const string DETECT_COMMAND = "sq_instances.bat";
        const string DETECT_COMMAND_ARGUMENT = "";
        const string INSTANCE_NAME_ELEMENT = "instance-name";

        public DetectSqlInstancesCmd( AbstractSession session ) : base( session )
        {
        }

        protected override string _execute()
        {
            clsLogger.log( "Command: executing command \"" + "Detect Sql Instances" + "\" on server " + m_session.Hostname, clsLogger.LogLevels.Finer );
            string result = "";
            if ( m_session.OsType == OSType.Unix )
            {
                string tempDir = m_session.copyPackageLocal( DBType.Sql );
                result = Util.runShellCommand( tempDir, DETECT_COMMAND, DETECT_COMMAND_ARGUMENT );
            }
            else
            {
                m_session.copyPackage( DBType.Sql ); //package must be copied
                result = m_session.execute( DETECT_COMMAND, DETECT_COMMAND_ARGUMENT );
            }
            return result;
        }

        protected override XmlDocument buildXmlResponse( string rawResponse )
        {
            XmlResponse xmlResponse = new XmlResponse();
            // For example, "A\r\n\nB \r\n" splits into "A\r" and "B \r", and trimming gives "A"
            // and "B". A line holding only spaces or "\r" is not removed by the split, so it is
            // added as an empty name.
            string[] resultRows = rawResponse.Split( new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries );
            foreach ( string row in resultRows )
            {
                xmlResponse.addDetectedResult( INSTANCE_NAME_ELEMENT, row.Trim( new char[] { ' ', '\t', '\r' } ) );
            }
            return xmlResponse.ResponseXml;
        }
    }
}

/*
 * A command that asks the server for its operating system by running psin_getos.exe from the SQL
 * package copied to the session. GetOs runs the command directly and returns its raw output. If
 * any exception occurs, GetOs logs a warning and returns a fixed XML error string instead.
 * buildXmlResponse ignores the raw output and reports a verify entry of "true".
 */
using System;
using System.Xml;
using System.Windows.Forms;
using com.precise.shared.logger;

namespace com.precise.shared.ad_installer_toolkit.commands
{
    public class DetectOsCmd : AbstractCmd
    {
        const string DETECT_COMMAND = "psin_getos.exe";
        const string DETECT_COMMAND_ARGUMENT = "";
        
        public DetectOsCmd( AbstractSession session ) : base( session )
        {
        }

        protected override string _execute()
        {
            clsLogger.log( "executing get os command on server " + m_session.Hostname, clsLogger.LogLevels.Finer );
            string result = "";
            // The executable is delivered in the package, so the package has to be copied before
            // execute can run it.
            m_session.copyPackage( DBType.Sql ); //package must be copied
            // A Unix shell doesn't look in its current folder, where the package is unzipped.
            result = m_session.execute( (m_session.OsType == OSType.Unix ? "./" : "") + DETECT_COMMAND, DETECT_COMMAND_ARGUMENT );
            return result;
        }

        protected override XmlDocument buildXmlResponse( string rawResponse )
        {
            XmlResponse xmlResponse = new XmlResponse();            
            xmlResponse.addDetectedResult( "verify", "true" ); 
            return xmlResponse.ResponseXml;
        }

        public string GetOs( Form Owner )
        {
            string strServerOs;
            try
            {
                // Calls _execute directly, so buildXmlResponse is bypassed here and the caller
                // receives the command's raw text.
                strServerOs = _execute();
                return strServerOs;
            }
            catch (Exception ex)
            {
                clsLogger.log("get os failed", clsLogger.LogLevels.Warning, ex);
                
                return "<error><code>-1</code><description>get os failed</description></error>";
            }
        }

    }
}

/*
 * Command-line tool that rebuilds the instances configuration from data fetched through an
 * external requestor process. After checking that no arguments were given and prepending a bin
 * directory to Path, it gets the host name, fills that name into two XML request templates, and
 * sends each one by running the requestor. Each row of the second response supplies an instance
 * name and id; the first response, looked up under the same host and instance, supplies process
 * path and type. The result is written to the restored file and to standard output, then validated
 * against the schema. Main returns 0 on success and -1 on any failure, printing the reason to
 * standard error.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using Alvovio.APM.I4DotNet.Collector.Files;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using Alvovio.APM.I4DotNet.Collector.Utils;
using System.Runtime.InteropServices;

namespace Alvovio.APM.I4DotNet.Collector.Install
{
    public sealed class Restore
    {
        /// <summary>
        /// No byte order mark is emitted, and invalid bytes are replaced rather than causing an
        /// exception; used both to decode the serialized requests and to write the output.
        /// </summary>
        private static readonly UTF8Encoding utf8 = new UTF8Encoding(false, false);
        private static readonly string usageMessage = "Usage: <i3_root>\\products\\dotnet\\utils\\tools\\welsadex_restore.exe [-help]";
        /// <summary>
        /// Token in both request templates that is replaced with the host name before sending.
        /// </summary>
        private static readonly string hostNamePlaceHolder = "[hostname]";
        private static readonly string regReadXmlTemplateFile = @"products\dotnet\utils\msgs\reg_query_instances_list.xml";
        private static readonly string pwRequestXmlTemplateFile = @"products\dotnet\utils\msgs\pw_query_instances_list.xml";
        private static LogWrapper logWrapper = new LogWrapper( "dotnet.collector.restore.trc", "dotnet.collector.restore.trc.lock" );

        /// <summary>
        /// Changes the Path variable in this process's own environment block.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "SetEnvironmentVariable", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool SetEnvironmentVariable(string lpName, string lpValue);

        /// <summary>
        /// Only an empty argument list is accepted: any argument, even -help, prints the usage and
        /// returns false, so Main exits with -1. "Ended" is logged only on success.
        /// </summary>
        private static bool processArguments( string[] args )
        {
            int i;

            logWrapper.WriteToLog( LogWrapper.LOG_LEVEL.FINE, "Started" );

            for( i = 0; i < args.Length; i++ )
            {
                if( args[i].Equals( "-help" ) ) //-help
                {
                    Console.Error.WriteLine( usageMessage );
                    return false;
                }
                else
                {
                    Console.Error.WriteLine( "Invalid parameter {0}", args[i] );
                    Console.Error.WriteLine( usageMessage );
                    return false;
                }//invalid parameter
            }//iterate on all the parameters

            logWrapper.WriteToLog( LogWrapper.LOG_LEVEL.FINE, "Ended" );
            return true;
        }//processArguments

        [STAThread]
        static int Main( string[] args )
        {
            int retcode = 0;
            // The current directory is taken as the root. InstancesXml.Init is not called here, so
            // InstancesXml builds its schema path from its default ".", which is the same
            // directory.
            string I3Root = Directory.GetCurrentDirectory();

            CollectorLib.Init( I3Root, logWrapper );

            logWrapper.WriteToLog( LogWrapper.LOG_LEVEL.FINE, "Started" );

            try
            {
                if( !processArguments( args ) )
                {
                    // Set before throwing; the catch below also sets -1.
                    retcode = -1;
                    throw new CollectorLib.CollectorException( "Illegal or missing parameters" );
                }//if processArguments() failed

                // change path dynamically in order to be able to load nkipc60.dll
                string path = Environment.GetEnvironmentVariable("Path");
                logWrapper.WriteToLog( LogWrapper.LOG_LEVEL.CONFIG,
                        "before changing path - the old path: " + path );
                // Prepending makes this directory the first one searched; with root "C:\i3" Path
                // becomes "C:\i3\products\dotnet\bin\;" followed by the old value.
                path = I3Root + @"\products\dotnet\bin\;" + path;
                // The result is only logged; a false status does not stop the run.
                bool stat = SetEnvironmentVariable("Path", path);
                logWrapper.WriteToLog( LogWrapper.LOG_LEVEL.CONFIG,
                            "status: " + stat + " for dynamic change of Path to: " + path );

                //Get the hostname from the registry
                string fpAddress= "";
                int fpPort= 0;
                string hostName= "undefined";
                string errorMessage= "";

                // hostName is later used as an XML element name in XPath lookups, so it must be a
                // valid name.
                I3HttpRequestorWrapper.I3GetSiteData( I3Root,
                                                        out fpAddress,
                                                        out fpPort,
                                                        out hostName,
                                                        out errorMessage);
                // Only a non-empty error message counts as failure; the port is not
                // examined.
                if( errorMessage != "" )
                {
                    throw new CollectorLib.CollectorException("Cannot get site data, errorMessage=" + errorMessage);
                }

                XmlDocument reg_xmlDoc = new XmlDocument();
                XmlDocument pw_xmlDoc = new XmlDocument();

                // Relative template path, resolved against the current directory.
                reg_xmlDoc.Load(regReadXmlTemplateFile);
                XmlElement RR_docElement = reg_xmlDoc.DocumentElement;
                XmlNode RR_get = RR_docElement.SelectSingleNode("child::get");
                XmlAttribute RR_getPathAttr = RR_get.Attributes["path"];
                // Replaces the token only if it is present; otherwise the template is sent
                // unchanged.
                if (RR_getPathAttr.Value.IndexOf(hostNamePlaceHolder) >= 0)
                {
                    RR_getPathAttr.Value = RR_getPathAttr.Value.Replace(hostNamePlaceHolder, hostName);
                    logWrapper.WriteToLog( LogWrapper.LOG_LEVEL.FINE, "Setting " + RR_get.Name + "." + RR_getPathAttr.Name + " to " + RR_getPathAttr.Value);
                }

                reg_xmlDoc.CreateXmlDeclaration("1.0", utf8.EncodingName, null);
                MemoryStream RR_ms = new MemoryStream();
                // The request is serialized to memory and decoded to the string passed to RunProc.
                reg_xmlDoc.Save(RR_ms);
                string RR_inUtf8Str = utf8.GetString(RR_ms.ToArray());
                logWrapper.WriteToLog( LogWrapper.LOG_LEVEL.FINE, "inUtf8Str=\n" + RR_inUtf8Str);

                int rc = CollectorLib.RunProc( @"infra\bin\psin_http_requestor.exe",
                                                    "-t -x /product_n_code/IN/FP in-registry",
                                                    false,
                                                    true,
                                                    true,
                                                    RR_inUtf8Str );
                // A non-zero exit code logs the requestor's stderr and fails the run.
                if( rc != 0 )
                {
                    logWrapper.WriteToLog( LogWrapper.LOG_LEVEL.ERROR, "Error from psin_http_requestor", CollectorLib.StderrResult );
                    throw new CollectorLib.CollectorException( "Cannot read registry, rc=" + rc );
                }
                string RRStdout = CollectorLib.StdoutResult;
                logWrapper.WriteToLog( LogWrapper.LOG_LEVEL.FINE, "Got in-registry response:", RRStdout );
                // The same document now holds the response; the loop below reads
                // get/<host>/<instance>/process-name and type from it.
                reg_xmlDoc.LoadXml( RRStdout );

                pw_xmlDoc.Load(pwRequestXmlTemplateFile);
                XmlElement PR_docElement = pw_xmlDoc.DocumentElement;
                XmlNode PR_freeQuery = PR_docElement.SelectSingleNode("child::free-query");
                XmlNode PR_bind = PR_freeQuery.SelectSingleNode("child::bind-variable");
                XmlAttribute PR_bindValueAttr = PR_bind.Attributes["value"];
                if (PR_bindValueAttr.Value.IndexOf(hostNamePlaceHolder) >= 0)
                {
                    PR_bindValueAttr.Value = PR_bindValueAttr.Value.Replace(hostNamePlaceHolder, hostName);
                    logWrapper.WriteToLog( LogWrapper.LOG_LEVEL.FINE, "Setting " + PR_bind.Name + "." + PR_bindValueAttr.Name + " to " + PR_bindValueAttr.Value);
                }

                pw_xmlDoc.CreateXmlDeclaration("1.0", utf8.EncodingName, null);
                MemoryStream PR_ms = new MemoryStream();
                pw_xmlDoc.Save(PR_ms);
                string PR_inUtf8Str = utf8.GetString(PR_ms.ToArray());
                logWrapper.WriteToLog( LogWrapper.LOG_LEVEL.FINE, "pwUtf8Str=\n" + PR_inUtf8Str);

                rc = CollectorLib.RunProc( @"infra\bin\psin_http_requestor.exe",
                                                     "-t -x /product_n_code/IN/FP pw-data-retrieve",
                                                     false,
                                                     true,
                                                     true,
                                                     PR_inUtf8Str );
                if( rc != 0 )
                {
                    logWrapper.WriteToLog( LogWrapper.LOG_LEVEL.ERROR, "Error from psin_http_requestor", CollectorLib.StderrResult );
                    throw new CollectorLib.CollectorException( "Cannot read from PW, rc=" + rc );
                }
                string PRStdout = CollectorLib.StdoutResult;
                logWrapper.WriteToLog( LogWrapper.LOG_LEVEL.FINE, "Got response", PRStdout );
                // pw_xmlDoc now holds the response, which must contain error/code and rowset/row
                // elements.
                pw_xmlDoc.LoadXml( PRStdout );

                XmlDocument iConfigXmlDoc = new XmlDocument();
                // New elements are appended to this template's root, so whatever the template
                // already holds is kept.
                iConfigXmlDoc.Load(InstancesXml.InstancesTemplateFileName);

                XmlElement pwRoot = pw_xmlDoc.DocumentElement;
                XmlNode pwError = pwRoot.SelectSingleNode("child::error");
                XmlNode pwErrorCode = pwError.SelectSingleNode("child::code");
                // Only the exact text "0" counts as success; a response without an error element
                // makes the next line throw, ending in the generic catch with -1.
                if( !pwErrorCode.InnerText.Equals("0") )
                {
                    throw new CollectorLib.CollectorException("Error returned from PW " + pwErrorCode.InnerText);
                }
                XmlNode rowset = pwRoot.SelectSingleNode("child::rowset");
                XmlNodeList rows = rowset.SelectNodes("child::row");
                // With no rows the restored file holds only the template's content.
                foreach( XmlNode row in rows )
                {
                    string instanceName = row.SelectSingleNode( "child::INCE_NAME" ).InnerText;
                    string instanceId = row.SelectSingleNode( "child::INCE_ID" ).InnerText;
                    string procPath = "";
                    string processName = "";
                    string instanceType = "";
                    bool enabled = true;

                    //Get physical path to the application
                    XmlElement RRRoot = reg_xmlDoc.DocumentElement;
                    XmlNode RRget = RRRoot.SelectSingleNode("child::get");
                    // Element names are built from hostName and instanceName; a name that is not a
                    // valid XML name makes XPath throw, and a missing element leads to a
                    // NullReferenceException, both ending the run with -1.
                    XmlNode RRhostName = RRget.SelectSingleNode("child::" + hostName);
                    XmlNode RRinstance = RRhostName.SelectSingleNode("child::" + instanceName);
                    string appFullPath = RRinstance.SelectSingleNode("child::process-name").InnerText;
                    // processName and procPath are passed by reference to be set from the full
                    // path; the path attribute is written only when procPath is non-empty.
                    CollectorLib.SeparatePath(appFullPath, ref processName, ref procPath);
                    instanceType = RRinstance.SelectSingleNode("child::type").InnerText;

                    XmlElement ecxElem = iConfigXmlDoc.CreateElement( "instance" );
                    ecxElem.SetAttribute( "name", instanceName );
                    ecxElem.SetAttribute( "id", instanceId );
                    ecxElem.SetAttribute( "process", processName );
                    if( !procPath.Equals("") )
                    {
                        ecxElem.SetAttribute( "path", procPath );
                    }//if even not empty
                    // Any type other than exactly "web", including "sql-server", is written as
                    // "general".
                    ecxElem.SetAttribute( "type", instanceType.Equals(InstancesXml.TYPE_WEB) ? InstancesXml.TYPE_WEB : InstancesXml.TYPE_GENERAL );
                    // enabled is never changed from true, so every restored instance is written as
                    // enabled.
                    ecxElem.SetAttribute( "enabled", enabled ? "true" : "false" );
                    iConfigXmlDoc.DocumentElement.AppendChild( ecxElem );
                }//for all application sections

                {
                    // Overwrites the restored file, relative to the current directory, before
                    // validation, so the file remains even when validation fails.
                    XmlTextWriter w = new XmlTextWriter(InstancesXml.InstancesRestoredFileName, utf8);
                    w.Formatting = Formatting.Indented;
                    iConfigXmlDoc.Save(w);
                    w.Close();
                    System.Console.Out.WriteLine("Restored into " + InstancesXml.InstancesRestoredFileName);
                }
                {
                    // A second copy of the same document goes to standard output.
                    XmlTextWriter w = new XmlTextWriter(Console.OpenStandardOutput(), utf8);
                    w.Formatting = Formatting.Indented;
                    iConfigXmlDoc.Save(w);
                    w.Close();
                    {
                        string errMsg = "";
                        int valres = InstancesXml.Validate( InstancesXml.InstancesRestoredFileName, ref errMsg );
                        // Any non-zero validation result fails the run with the validator's
                        // message.
                        if( valres != 0 )
                        {
                            throw new CollectorLib.CollectorException( "Validation of " + InstancesXml.InstancesFileName + " failed, Details:\n\n" + errMsg );
                        }
                        retcode = 0;
                    }
                }//dump
            }//try
            catch( CollectorLib.CollectorException ce )
            {
                // Expected failures print only their message; any other exception below also logs
                // its stack trace.
                Console.Error.WriteLine( ce.ErrorMsg );
                retcode = -1;
            }
            catch( Exception e )
            {
                Console.Error.WriteLine( "Terminated abnormally, got Exception {0}", e.Message );
                logWrapper.WriteToLog( LogWrapper.LOG_LEVEL.ERROR, "Exception trace:\n" + e.StackTrace );
                retcode = -1;
            }

            logWrapper.WriteToLog( LogWrapper.LOG_LEVEL.FINE, "Ended, rc=" + retcode );

            return retcode;
        }//Main
    }// class Restore
}//namespace Alvovio.APM.I4DotNet.Collector.Install

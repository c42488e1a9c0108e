/*
 * Reads one XML request from standard input, runs a get-file, set-file or collector-command
 * action, and writes one XML response to standard output. Main first waits up to ten seconds for a
 * named system mutex, so only one invocation works at a time; a process that cannot get it prints
 * a fixed error response instead. Request fields are parsed into static fields, which
 * GetFileCommand, SetFileCommand and CollectorCommand then read, and all three write into a shared
 * response document built from a template. Failures are raised as MyException, whose constructor
 * stores the code and message in static fields; SetErrorMsg copies them into the response's error
 * section before it is printed. The collector-command path uses a .NET Remoting TCP channel on the
 * local host to reach a server object and forwards refresh, flush or play to it.
 */
using System;
using System.Xml;
using System.IO;
using System.Runtime.Serialization.Formatters;
using Alvovio.APM.I4DotNet.Collector.Protocol;
using Alvovio.APM.I4DotNet.Collector.Utils;
using Alvovio.APM.I4DotNet.Collector.Files;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using System.Text;

namespace Alvovio.APM.I4DotNet.Collector.Control
{
    /// <summary>
    /// Every member is static, so the parsed request, the response document and the error state
    /// exist once per process and are shared by all the helper methods.
    /// </summary>
    public sealed class CollectorCommandChannel
    {
        /// <summary>
        /// Remote proxy created once by InitiateServerConnection; it stays null until a
        /// collector-command request is handled.
        /// </summary>
        static ICollectorServerExtension colServer;
        static ClientExtension colClient;
        /// <summary>
        /// Fallback port, kept only when reading CollectorXml fails; otherwise Main replaces it
        /// with CollectorXml.ActivityPort before any connection is made.
        /// </summary>
        static int port = 20755;
               
        public CollectorCommandChannel()
        {}

        /// <summary>
        /// Used by Main to change the process's Path so that native libraries in the product bin
        /// folders can be found.
        /// </summary>
        [DllImport("kernel32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        private static extern bool SetEnvironmentVariable( string lpName,string lpValue);

        static readonly string CRLF = "\r\n";
        /// <summary>
        /// Relative to the current directory. File commands append "/" and then either the name or
        /// the instance and the name, e.g. param "global" with name "a.xml" gives configFilePath +
        /// "/a.xml", while param "inst1" gives configFilePath + "/inst1/a.xml".
        /// </summary>
        static readonly string configFilePath = Path.Combine("products", "dotnet", "config");
        /// <summary>
        /// Keeps its trailing backslash because Main concatenates it directly with the stderr file
        /// name.
        /// </summary>
        static readonly string logsDir = "logs\\";
        static readonly string stderrLogFileName = "dotnet.collector.fp_comm.stderr.out";
        /// <summary>
        /// Named, so every process running this program contends for the same system mutex.
        /// </summary>
        static readonly string mutexName = "dotnet.collector.fp_comm.lock";

        /// <summary>
        /// The false argument turns off the byte order mark; the same encoding is used for saved
        /// config files and for the response on standard output.
        /// </summary>
        static readonly System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding(false);
        /// <summary>
        /// A param with this value targets the top-level config folder and skips the instance
        /// lookup.
        /// </summary>
        static readonly string globalInstance = "global";
        /// <summary>
        /// Created unowned when the type initializes; Main acquires it with WaitOne and releases it
        /// in its finally block.
        /// </summary>
        static Mutex myMutex = new Mutex(false,mutexName);
        /// <summary>
        /// Default wrapper used until Main replaces it with one backed by the configured Logger; if
        /// logger setup fails, this default stays in use.
        /// </summary>
        static LogWrapper logWrapper = new LogWrapper();
        static string localHostName = "127.0.0.1"; 
    
        /// <summary>
        /// Captured at type initialization, so the process must start with its working directory at
        /// the root folder; all log, config and bin paths are built from it.
        /// </summary>
        static readonly string I3RootFolder = Directory.GetCurrentDirectory();  // current directory is DNCOL root folder 

        static string fpCommand = "";
        static string fpParam = "";

        static XmlNode fpFileNode = null;
        static string fpFilename="";
        static XmlNode fpFilebodyNode = null;

        static string fpInstanceName = "";

        /// <summary>
        /// Passed to CollectorXml.Init and into the startup log message.
        /// </summary>
        const string AGENT_NAME = "talralin";
        /// <summary>
        /// Message id of the log entry written once the logger is configured.
        /// </summary>
        const int MSG_ID_I3_LOG_CONF = 8030020;

        // Output XML template    
        static readonly string outputXmlTemplate = 
            "<message-response>" + 
            "   <command></command>" +
            "   <param></param>" +
            "   <file>" +
            "      <name></name>" +
            "      <body></body>" +
            "   </file>" +
            "   <error>" +
            "      <code>0</code>" +
            "      <description>No Error</description>" +
            "   </error>" +
            "</message-response>";

        // Output XML template    
        static readonly string outputXmlGetCurrentTemplate = 
            "<message-response>" + 
            "   <command></command>" +
            "   <instance></instance>" +
            "   <rowsets></rowsets>" +
            "   <error>" +
            "      <code>0</code>" +
            "      <description>No Error</description>" +
            "   </error>" +
            "</message-response>";


        // Output XML template    
        static readonly string outputXmlMultipleInvokations =
            "<message-response>"
            + "   <command></command>"
            + "   <param></param>"
            + "   <file>"
            + "      <name></name>"
            + "      <body></body>"
            + "   </file>"
            + "   <error>"
            + "      <code>24665</code>"
            + "      <description>Unable to perform multiple settings of #DNCOL#.</description>"
            + "   </error>"
            + "</message-response>";

        /////////////////////////////// Response XML ////////////////////////////////

        static XmlDocument outputXmlDoc = new XmlDocument(); 
        /// <summary>
        /// Set by Main right after it loads outputXmlTemplate; the command helpers and SetErrorMsg
        /// write through these references, so they must run after that setup.
        /// </summary>
        static XmlElement outputRootElement = null;
        static XmlNode outputCommandNode = null;
        static XmlNode outputParamNode = null;
        static XmlNode outputFileNode = null;
        static XmlNode outputFilenameNode = null;
        static XmlNode outputFilebodyNode = null;

        /// <summary>
        /// Stays errNoError unless a MyException is constructed; Main checks it to decide whether
        /// to rewrite the response's error section.
        /// </summary>
        static int errorCode = errNoError;
        static string errorMsg = "No Error";

        ////////////////////////
        // Exception Handling //
        ////////////////////////


        class MyException : Exception
        {
            /// <summary>
            /// Construction alone overwrites the shared code and message, so the most recently
            /// constructed exception decides what the response reports.
            /// </summary>
            public MyException (int newErrorCode, string newErrMsg)
            {
                CollectorCommandChannel.errorCode = newErrorCode;
                CollectorCommandChannel.errorMsg = newErrMsg;
            }
        }

        /// <summary>
        /// Values written into &lt;error&gt;&lt;code&gt;; errMultipleInvokations matches the code
        /// hard-coded in outputXmlMultipleInvokations.
        /// </summary>
        const int errNoError = 0;
        const int errInternalError = 24600;
        const int errInvalidInstance = 24610;
        const int errFileNotFound = 24620;
        const int errIllegalCommand = 24630;
        const int errIllegalXMLSyntax = 24640;
        const int errCannotReadInstancesXml = 24650;
        const int errCommandChannel = 24660;
        const int errMultipleInvokations = 24665;

        ///////////////
        // Functions //
        ///////////////
        static void GetFileCommand ()
        {
            if (fpFileNode == null) {
                throw new MyException(errIllegalXMLSyntax, "Illegal XML syntax, <file> section not found");
            }
            
            if (String.IsNullOrEmpty(fpFilename)) {
                throw new MyException(errIllegalXMLSyntax, "Illegal XML syntax, <name> section not found");
            }

            if (fpParam.Equals(globalInstance) == false)
            {
                // InstancesHash is filled by InstancesXml.Load, which Main calls before it
                // dispatches any command.
                if (InstancesXml.InstancesHash.ContainsKey(fpParam) == false)
                {
                    throw new MyException(errInvalidInstance, "Invalid instance "+fpParam);
                }
            }

            // The name is echoed before the file is read, so a not-found response still carries
            // the requested name.
            outputFilenameNode.InnerText = fpFilename;

            string targetFileName = "";
            if (fpParam.Equals(globalInstance))
            {
                targetFileName = configFilePath+"/"+fpFilename;
            } else
            {
                targetFileName = configFilePath+"/"+fpParam+"/"+fpFilename;
            }
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "targetFileName="+targetFileName);

            XmlDocument targetFileXmlDoc = new XmlDocument();
            if (System.IO.File.Exists(targetFileName)) {
                // A load or parse failure throws XmlException, and Main's generic catch turns it
                // into errInternalError.
                targetFileXmlDoc.Load(targetFileName);
                // Only the root element's markup is embedded in the response body; the source
                // file's XML declaration is dropped.
                outputFilebodyNode.InnerXml = targetFileXmlDoc.DocumentElement.OuterXml;
            } else {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "file "+targetFileName+" does not exists");
                throw new MyException(errFileNotFound, "file "+targetFileName+" does not exists");
            }
            
            

        }
        /// <summary>
        /// Writes the request's &lt;body&gt; content to the config file, after the same checks as
        /// GetFileCommand plus a required &lt;body&gt;.
        /// </summary>
        static void SetFileCommand()
        {
            if (fpFileNode == null) {
                throw new MyException(errIllegalXMLSyntax, "Illegal XML syntax, <file> section not found");
            }
            
            if (String.IsNullOrEmpty(fpFilename)) {
                throw new MyException(errIllegalXMLSyntax, "Illegal XML syntax, <name> section not found");
            }
                        
            if (fpFilebodyNode == null) {
                throw new MyException(errIllegalXMLSyntax, "Illegal input XML syntax, <body> section not found");
            }
            
            if (fpParam.Equals(globalInstance) == false)
            {
                if (InstancesXml.InstancesHash.ContainsKey(fpParam) == false)
                {
                    throw new MyException(errInvalidInstance, "Invalid instance "+fpParam);
                }
            }
                        
            outputFilenameNode.InnerText = fpFilename;

            string targetFileName = "";
            if (fpParam.Equals(globalInstance))
            {
                targetFileName = configFilePath+"/"+fpFilename;
            } else
            {
                targetFileName = configFilePath+"/"+fpParam+"/"+fpFilename;
            }
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "targetFileName="+targetFileName);

            XmlDocument targetFileXmlDoc = new XmlDocument();
            // The body's inner markup becomes the whole new document, so it must hold exactly one
            // root element; otherwise XmlException is thrown and reported as an internal error.
            targetFileXmlDoc.InnerXml = fpFilebodyNode.InnerXml; 
            // Creates or truncates the target file and writes UTF-8 without a byte order mark; an
            // instance folder that does not exist makes this throw.
            XmlTextWriter targetFileXmlTextWriter= new XmlTextWriter(targetFileName,utf8);
            targetFileXmlTextWriter.Formatting = Formatting.Indented;
            targetFileXmlDoc.CreateXmlDeclaration("1.0", null, null); 
            targetFileXmlDoc.Save(targetFileXmlTextWriter);
        }

        /// <summary>
        /// Connects before looking at param, so a connection failure is reported even for an
        /// unknown param. An unrecognized param does nothing, and the response then reports no
        /// error.
        /// </summary>
        static void CollectorCommand()
        {
            CollectorConnect();

            if (fpParam == "refresh")
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Got Refresh Command");
                colServer.Refresh();
            } else if (fpParam == "flush")
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Got Flush Command");
                colServer.Flush();
            } else if (fpParam == "play")
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Got Play Command");
                colServer.Replay(fpFilename);
            }
        }

        /// <summary>
        /// Relies on the template's &lt;error&gt;&lt;code&gt; and &lt;description&gt; elements; the
        /// code is written as a decimal string, e.g. 24620 becomes "24620".
        /// </summary>
        static void SetErrorMsg()
        {
            XmlNode errorNode = outputRootElement.SelectSingleNode("error");
            XmlNode errorCodeNode = errorNode.SelectSingleNode("code");
            errorCodeNode.InnerXml = Convert.ToString(errorCode); 
            XmlNode errorDescNode = errorNode.SelectSingleNode("description");
            errorDescNode.InnerText = errorMsg;
        }

        [STAThread]
        public static int Main(string[] args)
        {
            int retriesAtStartup = 0;
            while (retriesAtStartup == 1)
            {
                System.Threading.Thread.Sleep(1000);
            }
            DateTime startTime = DateTime.Now;
            bool lockSucceded = false;

            try
            {
                // Waits at most ten seconds. An abandoned mutex makes WaitOne throw
                // AbandonedMutexException, which lands in this catch and returns -1.
                lockSucceded = myMutex.WaitOne(new TimeSpan(0, 0, 10), false);
            }
            catch (Exception ex)
            {
                Console.Out.WriteLine("lockSucceded Exception:" + ex.Message + " " + ex.StackTrace + " (" + System.Diagnostics.Process.GetCurrentProcess().Id + ")");
                return -1;
            }

            try
            {

                // When the lock was not obtained, the fixed multiple-invocation response is
                // printed and 0 is returned; the finally block skips the release because
                // lockSucceded is false.
                if (lockSucceded == false)
                {
                    Console.Out.WriteLine(outputXmlMultipleInvokations);
                    System.Console.Out.Flush();
                    return 0;
                }

                // log all stderr outputs to dotnet.collector.fp_comm.stderr.out
                StreamWriter logWriter = new StreamWriter(I3RootFolder+"\\"+logsDir+stderrLogFileName);
                // From here on, anything written to standard error goes to this file under the
                // root's logs folder.
                Console.SetError(logWriter);


                // Setting new path to load unmanaged code
                try
                {
                    string path = Environment.GetEnvironmentVariable("Path");
                    string newPath = (I3RootFolder + "\\products\\dotnet\\bin\\;" + I3RootFolder + "\\infra\\bin\\;" + path);
                    // The two bin folders are prepended, so they are searched before the existing
                    // Path entries. A failure returns -1, and the outer finally still releases the
                    // mutex.
                    SetEnvironmentVariable("Path", newPath);
                }
                catch (Exception ex)
                {
                    Console.Out.WriteLine("Exception while setting new path, ex=" + ex.Message);
                    return -1;
                }


                // configuring the i3 logger

                try
                {
                    // Logger setup is best effort: on any exception the default logWrapper stays
                    // in place and processing continues.
                    ProcessSettings.setI3RootFolder(I3RootFolder);
                    ProcessSettings.setAsMultiThreadedApplication();
                    ProcessSettings.setProcessAgent("dotnet.collector.fp_comm", "DN", "DNCOL", "DN", "");

                    LoggerConfig logConfigObj = new LoggerConfig("com.alvovio.apm.i4dotnet.collector.fp_comm", "DN", "DNCOL", "", "DN", "");
                    logConfigObj.setUseSubFolders(false);
                    Logger logObj = new Logger(logConfigObj);
                    logWrapper = new LogWrapper(logObj);
                    // do not print the loggers location since fp_comm can not print to other folder than logs
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, MSG_ID_I3_LOG_CONF, "Indepth/.NET agent %s have configured I3 log, I3 root folder is %s", AGENT_NAME, I3RootFolder);
                }
                catch (Exception ex)
                {
                    Console.Out.WriteLine("Exception in I3 Log init, ex=" + ex.Message + ", will not write to log");
                }
                
                // calling to the CollectorLib.Init, register the native dll loading (must!)
                CollectorLib.Init(I3RootFolder, logWrapper);


                // Init the output XML doc
                outputXmlDoc.LoadXml(outputXmlTemplate);     
                // These node references must be cached before any command helper runs, because the
                // helpers write into them directly.
                outputRootElement = outputXmlDoc.DocumentElement;
                outputCommandNode = outputRootElement.SelectSingleNode("command");
                outputParamNode = outputRootElement.SelectSingleNode("param");
                outputFileNode = outputRootElement.SelectSingleNode("file");
                outputFilenameNode = outputFileNode.SelectSingleNode("name");
                outputFilebodyNode = outputFileNode.SelectSingleNode("body");
            
                // Three nested tries. The innermost only protects port loading; the middle one
                // turns any non-MyException into errInternalError; the outer one swallows
                // MyException after logging, so a response is always written.
                try
                {
                    try
                    {
                        try
                        {
                            /////////////////////////////
                            // Init class static stuff //
                            /////////////////////////////
                            CollectorXml.Init(I3RootFolder, logWrapper, AGENT_NAME);
                            CollectorXml.Load();
                            // Replaces the default port; the catch below keeps the default
                            // instead.
                            port = CollectorXml.ActivityPort;
                            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,
                                                  0,
                                                  "Setting comm port to collector to be " + port);
                        }
                        catch (Exception ex)
                        {
                            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FATAL,
                                                  0,
                                                  "Unable to read port from XML configuration file " + CollectorXml.CollectorXmlFileName
                                                  + ", using default value of " + port);
                        }
            
                        //////////////////////
                        // Read input (XML) //
                        //////////////////////


                        XmlDocument inputXmlDoc = new XmlDocument();  
                        // Reads all of standard input as one XML document; malformed input ends as
                        // errInternalError through the generic catch.
                        inputXmlDoc.Load(Console.In);    // read from System.in stream
                        XmlElement inputRootElement = inputXmlDoc.DocumentElement;

                        // SelectSingleNode with a plain name matches only a direct child of the
                        // root, so a nested <command> is not found.
                        XmlNode fpCommandNode = inputRootElement.SelectSingleNode("command");
                        if (fpCommandNode != null) {
                            // InnerXml keeps markup and escapes, so a command or param holding
                            // escaped characters will not equal the plain literals it is later
                            // compared with.
                            fpCommand = fpCommandNode.InnerXml;
                            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "fpCommand="+fpCommand);
                        } else {
                            throw new MyException(errIllegalXMLSyntax, "Illegal XML syntax, <command> section not found");
                        }
            
                        XmlNode fpParamNode = inputRootElement.SelectSingleNode("param"); 
                        if (fpParamNode != null) {
                            fpParam = fpParamNode.InnerXml;
                            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "fpParam="+fpParam);
                        } else {
                            throw new MyException(errIllegalXMLSyntax, "Illegal XML syntax, <param> section not found");
                        }
        
                        // Optional at this point; only the file commands require it.
                        fpFileNode = inputRootElement.SelectSingleNode("file");

                        if (fpFileNode != null) {
                            XmlNode fpFilenameNode = fpFileNode.SelectSingleNode("name");
            
                            if (fpFilenameNode != null) {
                                fpFilename = fpFilenameNode.InnerXml;
                                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "fpFilename="+fpFilename);
                            }
            
                            XmlNode fpFilebodyNodeTemp = fpFileNode.SelectSingleNode("body");
                            if (fpFilebodyNodeTemp != null) {
                                fpFilebodyNode = fpFilebodyNodeTemp;
                                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "fpFilebodyNode="+fpFilebodyNode);
                            }
                        }
                        // Optional; a missing <instance> leaves fpInstanceName empty.
                        XmlNode fpInstanceNameNode = inputRootElement.SelectSingleNode("instance"); 
                        if (fpInstanceNameNode != null) {
                            fpInstanceName = fpInstanceNameNode.InnerXml;
                            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "fpInstanceName="+fpInstanceName);
                        }
                        /////////////////////
                        // Handle Commands //
                        /////////////////////

                        outputCommandNode.InnerText = fpCommand;
                        // Command and param are echoed before dispatch, so error responses carry
                        // them too.
                        outputParamNode.InnerText = fpParam;

                        // Loaded for every command, including collector-command, so a load failure
                        // fails any request as an internal error.
                        InstancesXml.Init(I3RootFolder);
                        InstancesXml.Load();

                        // Exact, case-sensitive match; any other value gives errIllegalCommand.
                        if (fpCommand.Equals("get-file")) {

                            GetFileCommand();
                        } else if (fpCommand.Equals("set-file")) {

                            SetFileCommand();
                        } else if (fpCommand.Equals("collector-command")) {

                            CollectorCommand();
                        } else {

                            throw new MyException(errIllegalCommand, "Unsupported command: "+fpCommand); 
                        }
                    }
                    catch (MyException ex)
                    {
                        // MyException passes to the outer catch unchanged, so its specific code is
                        // not replaced by errInternalError.
                        throw ex;
                    }
                    catch (Exception ex)
                    {
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 
                            0, 
                            "Got Unexpected Exception", ex.StackTrace);
                        // Constructing this overwrites errorCode and errorMsg with the
                        // internal-error code and the original message prefixed by "Unhandled
                        // Exception ".
                        throw new MyException (errInternalError, "Unhandled Exception "+ex.Message);
                    }
                }
                catch (MyException ex)
                {
                    // Swallowed here; the error only reaches the caller through the static fields
                    // copied into the response below.
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Got MyException, errorMsg=" + errorMsg);
                }

                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 
                    0, 
                    "Total time: " + DateTime.Now.Subtract(startTime));

                // On success the template's defaults, 0 and "No Error", stay in the response.
                if (errorCode != errNoError)
                {
                    SetErrorMsg();
                }

                // Standard output is rewrapped as UTF-8 without a byte order mark before the
                // response is serialized.
                StreamWriter outStream = new StreamWriter(Console.OpenStandardOutput(), utf8);
                Console.SetOut(outStream);

                XmlTextWriter outputXmlTextWriter= new XmlTextWriter(Console.Out);
                outputXmlTextWriter.Formatting = Formatting.Indented;
                outputXmlDoc.CreateXmlDeclaration("1.0", utf8.EncodingName, null); 
                outputXmlDoc.Save(outputXmlTextWriter);

                // Flushes the redirected stderr file before its writer is closed.
                Console.Error.Flush();

                logWriter.Close();

            }
            finally
            {
                try
                {
                    // Released only if acquired; if release throws, the failure is logged and the
                    // method still returns 0.
                    if(lockSucceded)
                    {
                        myMutex.ReleaseMutex();
                    }
                }
                catch (Exception ex)
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "ReleaseMutex failed:" + ex.Message + " " + ex.StackTrace);
                }
            }
            // Returns 0 whether or not the command failed; failures are reported in the XML
            // response, and only the early setup failures return -1.
            return 0;
        } // Main


        /// <summary>
        /// Creates a new client extension on each call, labeled with the current short time string,
        /// and registers it with the server. Any failure, including an unreachable server, becomes
        /// errInternalError.
        /// </summary>
        private static void CollectorConnect()
        {
            try
            {
                colClient = new CommClientExtension(DateTime.Now.ToShortTimeString());
                InitClientConnection();
                InitiateServerConnection(localHostName,port);   
                colServer.RegisterExt(colClient);
            }
            catch (Exception ex)
            {
                throw new MyException (errInternalError, "Unhandled Exception " + ex.Message);
            }
        }

        /// <summary>
        /// Registers the channel named "collectorConnection" only once per process, because the
        /// name check skips it when it already exists. Port 0 lets the system pick a free listening
        /// port, and bindTo limits listening to 127.0.0.1.
        /// </summary>
        private static void InitClientConnection()
        {
            if (System.Runtime.Remoting.Channels.ChannelServices.GetChannel("collectorConnection") == null)
            {
                System.Runtime.Remoting.Channels.BinaryClientFormatterSinkProvider clientSinkProvider = new System.Runtime.Remoting.Channels.BinaryClientFormatterSinkProvider();
                System.Runtime.Remoting.Channels.BinaryServerFormatterSinkProvider serverSinkProvider = new System.Runtime.Remoting.Channels.BinaryServerFormatterSinkProvider();
                serverSinkProvider.TypeFilterLevel= TypeFilterLevel.Full;
                IDictionary props = new Hashtable();
                props["port"] = 0;
                props["bindTo"] = localHostName;
                props["machineName"] = localHostName;
                props["name"] = "collectorConnection";
                props["typeFilterLevel"] = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
                System.Runtime.Remoting.Channels.Tcp.TcpChannel customChannel = new System.Runtime.Remoting.Channels.Tcp.TcpChannel(props, clientSinkProvider, serverSinkProvider);
                System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(customChannel);
            }
        }

        private static void InitiateServerConnection(string host, int port)
        {
            if (colServer == null)
                colServer = (ICollectorServerExtension)Activator.GetObject(
                    typeof(ICollectorServerExtension), string.Format("tcp://{0}:{1}/Collector", host, port));
        }
    } // CollectorCommandChannel
} // namespace Alvovio.APM.I4DotNet.Collector.Control

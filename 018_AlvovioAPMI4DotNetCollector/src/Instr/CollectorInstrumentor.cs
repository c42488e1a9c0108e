/*
 * Runs a TCP server that accepts instrumentation requests and runs an external instrumentation
 * program for each one. Main takes the root folder from an environment variable, sends stderr to a
 * log file, puts product folders at the front of Path, sets up logging, and loads the instance,
 * collector and instrumenter settings. Command-line options then override the port and time limit
 * read from those settings. Each accepted socket gets its own thread running a RequestProcessor,
 * which reads ASCII commands, runs the program for INSTR:: requests and answers with a status code
 * and text. A static table shared by all threads keeps the same command from running twice at
 * once.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using Alvovio.APM.I4DotNet.Collector.Files;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using Alvovio.APM.I4DotNet.Collector.Utils;

namespace Alvovio.APM.I4DotNet.Collector.Instr
{
    public sealed class CollectorInstrumentor
    {
        private static readonly string usageMessage = @"Usage: <i3_root>\products\dotnet\bin\peltevo.exe [-timelimit <seconds>] [-maxproc <max instr.exe processes>] [-port <num>]";
        private static readonly string logsDir		= @"logs\";
        private static readonly string stderrLogFileName = "dotnet.collector.instr_agent.stderr.out";
        private const         string AGENT_NAME      = "peltevo";
        private const         int    MSG_ID_I3_LOG_CONF = 8030020;

        // these need to be initialized at creation time, just in case I3 log is not initialized on time
        private static LogWrapper   logWrapper        = new LogWrapper();
        /// <summary>
        /// Used as the root only when I3_DOTNET_ROOT_FOLDER is not set.
        /// </summary>
        private static string I3RootFolder	= Directory.GetCurrentDirectory();
        /// <summary>
        /// Main overwrites timelimit, maxProcesses and port from the XML settings before parsing
        /// arguments, so these start values are replaced.
        /// </summary>
        private static int    timelimit		= 0;
        private static int    maxProcesses	= 5;
        private static int    port			= 20756;
        private static TcpListener server		= null;
        private static int    exitCode		= 0;

        // for debug
        private static bool	consoleLogs = true;
        internal  static bool ConsoleLogs { get { return consoleLogs; } }


		[DllImport("kernel32.dll",CharSet=CharSet.Auto, SetLastError=true)]
		static extern bool SetEnvironmentVariable(string lpName, string lpValue);

        /// <summary>
        /// Options are flag/value pairs in any order, and a repeated flag overwrites the earlier
        /// value: "-port 9000 -timelimit 60" sets both. A flag without a following value or a
        /// non-numeric value throws, which Main's outer catch turns into exit code -1; an unknown
        /// flag logs the usage text and returns false.
        /// </summary>
        private static bool ProcessArguments(string[] args)
        {
            int i = 0;

            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "ProcessArguments: Started");


            while (i < args.Length)
            {

                if (args[i].Equals("-timelimit"))
                {
                    timelimit = Convert.ToInt32(args[i + 1]);
                    i += 2;
                }
                else if (args[i].Equals("-maxproc"))
                {
                    maxProcesses = Convert.ToInt32(args[i + 1]);
                    i += 2;
                }
                else if (args[i].Equals("-port"))
                {
                    port = Convert.ToInt32(args[i + 1]);
                    i += 2;
                }
                else
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Invalid parameter " + args[i]);
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, usageMessage);
                    return false;
                }
            }
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "ProcessArguments: Ended");
            return true;
        }

        [STAThread]
        public static int Main(string[] args)
        {
            try
            {
				// check if I3 root is defined
				string tmp = Environment.GetEnvironmentVariable( "I3_DOTNET_ROOT_FOLDER" );
				// The warning below goes to the original stderr, because redirection to the log
				// file happens only after this check.
				if ( tmp != null ) {
					I3RootFolder = tmp;
				}
				else {
					Console.Error.WriteLine( "*** I3_DOTNET_ROOT_FOLDER is not defined !!! ***" );
				}

                // always log errors to collector.instr_agent.stderr.out
                StreamWriter newLogStream = new StreamWriter(I3RootFolder + @"\" + logsDir + stderrLogFileName);
                // From here on everything written to Console.Error, including InstancesXml's
                // messages, goes to this file under the root's logs folder; if the file can't be
                // opened, the StreamWriter throws and the outer catch ends startup with -1.
                Console.SetError(newLogStream);

                // PATH environment variable in AM_Environment_mon.ini did not include products\dotnet\lib, and it seems that the
                // .NET framework does not include the execution directory in the PATH, so we should include it

                try
                {
                    String strPathEnvVar = Environment.GetEnvironmentVariable("Path");
                    // With root "C:\I3" the new value starts
                    // "C:\I3\products\dotnet\bin\;C:\I3\infra\bin\;", so those folders are
                    // searched before the existing entries, and processes started later inherit
                    // the changed Path.
                    String newPathEnvVar = I3RootFolder + @"\products\dotnet\bin\;" + I3RootFolder + @"\infra\bin\;" + strPathEnvVar;
                    SetEnvironmentVariable("Path", newPathEnvVar);
                }
                catch (Exception e)
                {
                    Console.Out.WriteLine("Exception while setting new path, ex=" + e.Message);
                    // A failure here stops startup before any settings are loaded or the listener
                    // is opened.
                    return -1;
                }

                try
                {
                    // load process definitions
                    ProcessSettings.setI3RootFolder(I3RootFolder);
                    ProcessSettings.setAsMultiThreadedApplication();
                    ProcessSettings.setProcessAgent(@"dotnet.collector.dncol_instr", "DN", "DNCOL", "DN", "");


                    // If any step in this block throws, logWrapper keeps the default instance it
                    // was created with and startup continues.
                    LoggerConfig logConfig = new LoggerConfig("com.alvovio.apm.i4dotnet.collector.dncol_instr", "DN", "DNCOL", "", "DN", "");

                    // avoid using sub-dirs
                    logConfig.setUseSubFolders(false);

                    // create new logger
                    Logger logger = new Logger(logConfig);

                    // create logWrapper
                    logWrapper = new LogWrapper(logger);

                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, MSG_ID_I3_LOG_CONF, "Indepth/.NET agent %s have configured I3 log, I3 root folder is %s", AGENT_NAME, I3RootFolder);

                }

                catch (Exception e)
                {
                    Console.Out.WriteLine("Exception in I3 Log init, ex=" + e.Message + ", will not write to log");
                }

                // hand I3 logger object to f2f libs
                CollectorLib.Init(I3RootFolder, logWrapper);

                // init Instances xml file and load to DataSet
                InstancesXml.Init(I3RootFolder);
                // Init must come before Load; a missing instances file only logs and lets startup
                // continue, while a parse error goes to the outer catch.
                InstancesXml.Load();

                // init Collector xml file and load to DataSet
                CollectorXml.Init(I3RootFolder, logWrapper, AGENT_NAME);
                CollectorXml.Load();

                // init Instrumenter xml file and load to DataSet
                InstrumenterXml.Init(I3RootFolder, logWrapper, AGENT_NAME);
                InstrumenterXml.ReadInstrumenterConfig();

                // combine command line parameters with configuration vars read from xml files
                // command line includes a subset of these parameters
                port = InstrumenterXml.Port;
                timelimit = InstrumenterXml.Timelimit;
                maxProcesses = CollectorXml.InstrMaxProcesses;

                // An unknown option ends the program with -1 before the listener is opened.
                if (!ProcessArguments(args))
                {
                    return -1;
                }

                // Set the TcpListener on the configured port.
                try
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Setting comm port for agent to listen on " + port);
                    // This TcpListener constructor listens on all local interfaces at the given
                    // port.
                    server = new TcpListener(port);

                    server.Start();
                }
                catch (Exception e)
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "TCP Start failed");
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Unable to setup TCP server on port " + port + ", check that it is not used by another process, ex=" + e.ToString());
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Stack trace: " + e.StackTrace);

                    // print inner exceptions
                    while (e.InnerException != e && e.InnerException != null)
                    {
                        e = e.InnerException;
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Inner exception = " + e.Message);
                    }

                    // The rethrow reaches the outer catch, which logs it and sets exit code -1;
                    // the finally then stops the listener.
                    throw;
                }

                // Enter the listening loop.
                while (true)
                {
                    // This loop has no break, so Main leaves it only through an exception.
                    Console.Out.Write("Waiting for a connection... ");

                    // Perform a blocking call to accept requests.
                    Socket this_socket = server.AcceptSocket();
                    
                    if (consoleLogs)
                        Console.Out.WriteLine("Got Connection!");

                    // The processor takes over this socket and closes it itself; Main keeps no
                    // reference, and the number of connection threads has no cap.
                    RequestProcessor processor = new RequestProcessor(this_socket, logWrapper, timelimit);
                    // start new thread passing this_socket
                    Thread t = new Thread(new ThreadStart(processor.Run));
                    t.Start();
                }
            }
            catch (Exception e)
            {
                // Any exception from loading settings, opening the listener or accepting
                // connections ends up here.
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Got Unexpected Exception, ex=" + e.Message, e.StackTrace);
                exitCode = -1;
            }
            finally
            {
                if (server != null)
                {
                    // The finally also runs on the early returns above, and stops the listener
                    // only if it was created.
                    server.Stop();
                }
            }

            // The accept loop never exits normally, so this is reached only after the catch and
            // returns -1.
            return exitCode;
        }
    }

    sealed class RequestProcessor
    {
        /// <summary>
        /// The text after this prefix becomes the program's arguments: "INSTR::-x foo" passes "-x
        /// foo".
        /// </summary>
        private static readonly string INSTR_REQ = "INSTR::";
        
        private static readonly string INSTR_CMD = @"products\dotnet\bin\instr.exe";
        int timelimit    = 0;
        Socket mySoc = null;
        byte[] bytes = new byte[1024];
        string data = null;
        private LogWrapper logWrapper = null;
        /// <summary>
        /// Static, so one table is shared by every connection thread; it is keyed by the full
        /// received command text and holds the thread id that is running it.
        /// </summary>
        private static readonly Hashtable instrThreadsHash = new Hashtable();

        private WeakReference wrObj = null;

        // use this constructor
        public RequestProcessor(Socket soc, LogWrapper newLogWrapper, int newTimelimit)
        {
            mySoc = soc;
            logWrapper = newLogWrapper;
            timelimit = newTimelimit;

            if (CollectorInstrumentor.ConsoleLogs)
                Console.Out.WriteLine("Connected to socket {0}", soc.Handle);
        }

        /// <summary>
        /// True only when the prefix is followed by at least one character: "INSTR::" alone is
        /// rejected, while "INSTR:: " passes and yields empty arguments in RunInstrCmd.
        /// </summary>
        private bool ValidateInstrCmd(string cmd)
        {
            bool retVal = false;

            // check that original input is in the right format
            if (cmd.StartsWith(INSTR_REQ) && cmd.Length > INSTR_REQ.Length)
                retVal = true;

            return retVal;
        }

        private int RunInstrCmd(string cmd)
        {
            int retVal = 0;

            // trim it from right side
            string args = cmd.TrimEnd().Substring(INSTR_REQ.Length);

            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Running instr command with arguments: " + args);

            // retValue is the return value of the infra's process; timelimit is in seconds, RunProc waits in ms
            retVal = CollectorLib.RunProc(INSTR_CMD, args, false, true, true, null, timelimit * 1000);

            // A nonzero status is sent back to the client as the leading number of the reply.
            return retVal;
        }

        /// <summary>
        /// Handles one connection: each Receive of up to 1024 bytes is treated as one command and
        /// answered with one reply. This continues until the peer closes (Receive returns 0) or a
        /// command starting with EXIT arrives, which gets no reply. The socket is then shut down
        /// and always closed; exceptions are logged rather than passed on.
        /// </summary>
        public void Run()
        {
            bool exitLoop = false;
            int thread_id = AppDomain.GetCurrentThreadId();

            if (CollectorInstrumentor.ConsoleLogs)
                Console.Out.WriteLine("Started new thread {0} to handle socket", thread_id);

            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Started new thread " + thread_id + " to process request");

            try
            {
                if (CollectorInstrumentor.ConsoleLogs)
                    Console.Out.WriteLine("Blocking for incoming data");

                int bytesRcvd = mySoc.Receive(bytes, SocketFlags.None);
                while (bytesRcvd > 0 && !exitLoop)
                {
                    // ASCII decoding turns any byte above 127 into '?'.
                    data = Encoding.ASCII.GetString(bytes, 0, bytesRcvd);

                    if (CollectorInstrumentor.ConsoleLogs)
                        Console.Out.WriteLine(string.Format("Received: {0}", data));

                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "Received: " + data);

                    string output = " ";

                    // This is a prefix test, so anything starting with EXIT ends the loop at once,
                    // without a reply and without another Receive.
                    if (data.StartsWith("EXIT"))
                    {
                        exitLoop = true;
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Got Exit command");
                    }
                    else
                    {
                        if (ValidateInstrCmd(data))
                        {
                            // hash keeps track of running instr processes to avoid running twice
                            if (instrThreadsHash.ContainsKey(data))
                            {
                                output = "-2:: WARNING - an instrumentation command is already being processed!\n";
                            }
                            else
                            {
                                // keep track of this instr in hash
                                instrThreadsHash.Add(data, AppDomain.GetCurrentThreadId());

                                // Run instr returns result from running infra_bin_proc
                                int status;
                                try
                                {
                                    status = RunInstrCmd(data);
                                }
                                finally
                                {
                                    // remove this instr from threadsHash
                                    instrThreadsHash.Remove(data);
                                }

                                // A status of 3 gives "3:: ERROR- Instrumentation Error!\n", and 0
                                // gives "0:: SUCCESS\n".
                                if (status != 0)
                                {
                                    output = status + ":: ERROR- Instrumentation Error!\n";
                                }
                                else
                                    output = "0:: SUCCESS\n";
                            }
                        }
                        else
                        {
                            // Malformed input gets -1; every reply starts with a number followed
                            // by "::", which the client reads as the result code.
                            output = "-1:: ERROR - Invalid Input Received!\n";
                        }

                        byte[] msg = Encoding.ASCII.GetBytes(output);
                        mySoc.Send(msg, SocketFlags.None);

                        if (CollectorInstrumentor.ConsoleLogs)
                            Console.Out.WriteLine(string.Format("Sent: {0}", output));

                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "sending to output: " + output);

                        // get next command
                        bytesRcvd = mySoc.Receive(bytes, SocketFlags.None);
                    }
                }

                if (CollectorInstrumentor.ConsoleLogs)
                    Console.Out.WriteLine("Shutting down socket!");

                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "Shutting down socket!");
                // Shutdown runs only when the loop ends normally; after an exception, the finally
                // still closes the socket.
                mySoc.Shutdown(SocketShutdown.Both);
            }
            catch (Exception e)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Got Unexpected Exception, ex=" + e.Message);
            }
            finally
            {
                if (CollectorInstrumentor.ConsoleLogs)
                    Console.Out.WriteLine("Closing socket!");
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "Closing socket!");

                // The socket is closed on every path, including after an exception.
                mySoc.Close();
            }

            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Ended processing in thread " + thread_id);
        }
    }
}

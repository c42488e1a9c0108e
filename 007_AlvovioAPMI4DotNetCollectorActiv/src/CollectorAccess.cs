/*
 * Reads the local collector configuration, turns command-line flags into static fields, connects
 * to a collector over .NET Remoting TCP and sends it control calls. Main runs InitializeOnce
 * first, which may replace host and port from site data and the collector XML. GetArgs runs
 * afterwards, so -h and -p override the configured values. ConnectCollector registers a TCP
 * channel once, builds the colServer proxy and registers a CollectorClient with it; Main runs the
 * requested actions only if that succeeds. Actions scoped by -I go to one instance, otherwise to
 * all, while listing, XML refresh and replay ignore the instance.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using Alvovio.APM.I4DotNet.Collector.Utils;
using Alvovio.APM.I4DotNet.Collector.Protocol;
using Alvovio.APM.I4DotNet.Collector.Files;

namespace Alvovio.APM.I4DotNet.Collector.Activity.Control
{
    /// <summary>
	/// CollectorAccess is used for testing purposes - it connects to the collector and performs RTI control actions
	/// over it.
	/// </summary>
	internal sealed class CollectorAccess
	{
        /// <summary>
        /// Passed to CollectorXml.Init and written into the logger configuration message.
        /// </summary>
        const string AGENT_NAME = "elnovan";
        /// <summary>
        /// Message id attached to the config-level log entry written once the I3 logger is built.
        /// </summary>
        const int MSG_ID_I3_LOG_CONF = 8030020;

        /// <summary>
        /// Stays null unless -I is given; null sends the threshold, flush and timeslice actions
        /// through the overloads without a name, which act on every instance.
        /// </summary>
        private static string instanceName = null;
        /// <summary>
        /// Set only by -rp, together with doReplay, and passed unchanged to Replay.
        /// </summary>
        private static string filename    = null;
        

        private static bool doDisable = false;
        private static bool doEnable  = false;

        /// <summary>
        /// -1 means no -st was given; Main sets a threshold only when the value is zero or more, so
        /// a negative argument also leaves it untouched.
        /// </summary>
        private static int newThreshold = -1;
        /// <summary>
        /// Same -1 rule as newThreshold, applied to -sst.
        /// </summary>
        private static int newSqlThreshold = -1;
        private static bool doGetThreshold = false;
        private static bool doGetSqlThreshold = false;
        private static bool doFlush = false;
        private static bool doTimeslice = false;
        private static bool doListApps = false;
        private static bool doListInstances = false;
        private static bool doRefreshXml    = false;
        private static bool doReplay = false;

        /// <summary>
        /// Defaults that InitializeOnce may replace (host from site data, port from
        /// CollectorXml.ActivityPort) before GetArgs applies -h and -p.
        /// </summary>
        internal static string host = "localhost";
        internal static int port = 20755;

		/// <summary>
		/// Options are compared with Equals, so matching is exact and case-sensitive: -h is host
		/// while -H is help, and -st differs from -ST.
		/// </summary>
		internal const string helpOp    = "-H";
        internal const string uiOp      = "-U";
		internal const string instanceOp   = "-I";
		internal const string hostOp   = "-h";
		internal const string portOp   = "-p";
		internal const string setThresholdOp   = "-st";
		internal const string setSqlThresholdOp   = "-sst";
        internal const string getThresholdOp   = "-gt";
		internal const string getSqlThresholdOp   = "-gst";
		internal const string enableOp   = "-e";
		internal const string disableOp  = "-d";
        internal const string listAppsOp  = "-la";
		internal const string listInstancesOp = "-li";
		internal const string flushOp = "-F";
        internal const string simulateTimesliceOp = "-ST";
        internal const string refreshXmlOp = "-rx";
        internal const string replayOp = "-rp";
        /// <summary>
        /// Remoting proxy filled in by InitiateServerConnection; Main calls it only after
        /// ConnectCollector has returned true.
        /// </summary>
        private static Alvovio.APM.I4DotNet.Collector.Protocol.ICollectorServerExtension colServer = null;
        private static CollectorClient colClient = null;

        /// <summary>
        /// Root used when I3_DOTNET_ROOT_FOLDER is unset; it is the working directory at the time
        /// the class is initialized.
        /// </summary>
        private static string I3RootFolder = System.IO.Directory.GetCurrentDirectory();

        /// <summary>
        /// Starts as a default-constructed wrapper, so InitializeOnce can still log if building the
        /// I3 logger fails.
        /// </summary>
        private static Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper logWrapper = new Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper();
        private static Alvovio.APM.I4DotNet.Collector.InfraWrappers.Logger I3Logger = null;
        /// <summary>
        /// Changes this process's own environment block; used below to prepend the bin folders to
        /// Path.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
        static extern bool SetEnvironmentVariable(string lpName, string lpValue);
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			try
			{
                // Runs before any argument checks, so configuration and logging are set up even
                // for -H, -U or an empty command line.
                InitializeOnce();
                if ( args.Length == 0 )
				{
                    Console.Out.WriteLine("Got no arguments. Use -H to get specific data");
                    // Blocks until a line is read from standard input before exiting.
                    Console.In.ReadLine();
                    return;
				}

                // -H and -U are recognised only as the first argument; in any other position
                // GetArgs skips them as unknown tokens.
                if ( args[0].Equals(helpOp) )
				{
					Console.Out.WriteLine("Collector Access contorl enables the following options:");
                    Console.Out.WriteLine("usage: elnovan [[-H] [-U]][-h <hostname>] [-p <port>] [-I <instance_name>] [-st <newThreshold>] -sst <new_sql_threshold> -rp <filename> -F -ST -e -d -la -li -rx]");
                    Console.Out.WriteLine("");
					Console.Out.WriteLine("");
					Console.Out.WriteLine("");
                    Console.Out.WriteLine("-H ==> help using the CAC command line");
                    Console.Out.WriteLine("-U ==> simple ui for running script commands");
					Console.Out.WriteLine("-h <host> ==> server hosting the collector");
					Console.Out.WriteLine("-p <port> ==> collector connection port");
					Console.Out.WriteLine("-I <instance_name> ==> specify the specific instance to act on (default is all)");
					Console.Out.WriteLine("-st <new_threshold> ==> change threshold for instance");
					Console.Out.WriteLine("-sst <new_sql_threshold> ==> change sql threshold for instance");
					Console.Out.WriteLine("-gt ==> get threshold for instance");
					Console.Out.WriteLine("-gst ==> get sql threshold for instance");
                    Console.Out.WriteLine("-rp <filename> ==> replay activity from file");
                    Console.Out.WriteLine("-F ==> calls for flush( default is all)");
                    Console.Out.WriteLine("-ST ==> simulates end of timeslice - raw files creation");
					Console.Out.WriteLine("-la ==> listing app domains currently connected to collector ");
					Console.Out.WriteLine("-li ==> listing instances currently connected to collector ");
					Console.Out.WriteLine("-rx ==> refreshing xml files at collector side ");
					return;
				}
                if ( args[0].Equals(uiOp) )
                {
                    // Runs a Windows Forms message loop on this STA thread and returns only when
                    // the form closes; no collector connection is made on this path.
                    Application.Run(new Form1());
                    return;
                }

				// Parsing happens after InitializeOnce, so -h and -p override the host and port
				// read from configuration.
				GetArgs(args);
				Console.Out.WriteLine(">> Connecting to the collector on " + host + ":" + port + "...");
				// On failure ConnectCollector has already printed the reason, and Main does
				// nothing more.
				if ( ConnectCollector() )
				{
					// set the Threshold for all listed instances (for the instance - if exists)	
					if (instanceName != null)
					{
						// Zero is a valid threshold; only the -1 default skips the call.
						if (newThreshold >= 0)
						{
							colServer.SetThreshold(newThreshold, instanceName);
							Console.Out.WriteLine(">> Threshold changed to " + newThreshold + " for instance " + instanceName);
						}
						if (newSqlThreshold >= 0)
						{
							colServer.SetSqlThreshold(newSqlThreshold, instanceName);
							Console.Out.WriteLine(">> SqlThreshold changed to " + newSqlThreshold + " for instance " + instanceName);
						}
						if(doGetThreshold)
						{
							// Asks the collector for the clients of this instance and queries each
							// one; each query has its own try, so one failing client does not stop
							// the rest.
							String[] clientList = colServer.ListClients(instanceName);
							for (int i = 0; i < clientList.Length; i++)
							{
								try
								{
									long currThreshold = colServer.GetThreshold(clientList[i]);
									Console.Out.WriteLine(">> Threshold for instance " + instanceName + "-" + clientList[i] + " is " + currThreshold);
								}
								catch (Exception e)
								{
									Console.Out.WriteLine("OUTPUT> Failure to get thresholds. ex: " + e.Message);
								}
							}
						}
						if(doGetSqlThreshold)
						{
							String[] clientList = colServer.ListClients(instanceName);
							for (int i = 0; i < clientList.Length; i++)
							{
								try
								{
									long currSqlThreshold = colServer.GetSqlThreshold(clientList[i]);
									Console.Out.WriteLine(">> SqlThreshold for instance " + instanceName + "-" + clientList[i] + " is " + currSqlThreshold);
								}
								catch (Exception e)
								{
									Console.Out.WriteLine("OUTPUT> Failure to get sql thresholds. ex: " + e.Message);
								}
							}
						}
						if(doEnable)
						{
							Console.Out.WriteLine(">> TBD TBD - enable instance " + instanceName);
						}
						if(doDisable)
						{
							Console.Out.WriteLine(">> TBD TBD - disable instance " + instanceName);
						}
						if(doFlush)
						{
							colServer.Flush(instanceName);
							Console.Out.WriteLine(">> flushing instance " + instanceName);
						}
                        if (doTimeslice)
                        {
                            colServer.SimulateTimeslice(instanceName);
                            Console.Out.WriteLine(">> simulating timeslice for instance " + instanceName);
                        }

					}
					else // perform operation on all instances
					{
						
						// Same checks as the instance branch, but the overloads without a name act
						// on all instances.
						if (newThreshold >= 0)
						{
							colServer.SetThreshold(newThreshold);
							Console.Out.WriteLine(">> Threshold changed to " + newThreshold + " for all instances");
						}

						if (newSqlThreshold >= 0)
						{
							colServer.SetSqlThreshold(newSqlThreshold);
							Console.Out.WriteLine(">> SqlThreshold changed to " + newSqlThreshold + " for all instances");
						}
						if(doGetThreshold)
						{
							String[] clientList = colServer.ListClients();
							for (int i = 0; i < clientList.Length; i++)
							{
								try
								{
									long currThreshold = colServer.GetThreshold(clientList[i]);
									Console.Out.WriteLine(">> Threshold for client " + clientList[i] + " is " + currThreshold);
								}
								catch (Exception e)
								{
									Console.Out.WriteLine("OUTPUT> Failure to get thresholds. ex: " + e.Message);
								}
							}
						}
						if(doGetSqlThreshold)
						{
							String[] clientList = colServer.ListClients();
							for (int i = 0; i < clientList.Length; i++)
							{
								try
								{
										long currSqlThreshold = colServer.GetSqlThreshold(clientList[i]);
										Console.Out.WriteLine(">> SqlThreshold for client " + clientList[i] + " is " + currSqlThreshold);
								}
								catch (Exception e)
								{
									Console.Out.WriteLine("OUTPUT> Failure to get thresholds. ex: " + e.Message);
								}
							}
						}
						if(doEnable)
						{
							Console.Out.WriteLine(">> TBD TBD - enable all instances");
						}
						if(doDisable)
						{
							Console.Out.WriteLine(">> TBD TBD - disable all instances");
						}
						if(doFlush)
						{
							colServer.Flush();
							Console.Out.WriteLine(">> flushing all instances");
						}
                        if (doTimeslice)
                        {
                            colServer.SimulateTimeslice();
                            Console.Out.WriteLine(">> simulating timeslice for all instances");
                        }
					}

					// Runs whether or not -I was given and always lists every client numbered from
					// 1; with clients A and B it prints a count of 2, then "1> A" and "2> B".
					if ( doListApps )
					{
                        String[]  clientList = colServer.ListClients();
						Console.Out.WriteLine(">> number of clients is: " + clientList.Length);
						for ( int i = 0 ; i < clientList.Length ; i++ )
						{
							Console.Out.WriteLine(((i+1) + "> " + clientList[i]));
						}
					}
					if ( doListInstances )
					{
						Console.Out.WriteLine(">> TBD TBD - listing all connected instances");
					}

					if(doRefreshXml)
					{
                        colServer.Refresh();
						Console.Out.WriteLine(">> refreshed collector XML files");
					}
                    // filename is set here, because -rp without a following value makes GetArgs
                    // throw before any connection is made.
                    if ( doReplay )
                    {
                        colServer.Replay(filename);
                        Console.Out.WriteLine(">> Replayed file " + filename);
                    }
				}
			}
			catch (Exception e)
			{
				// Catches everything, including a rethrown argument error, so the process ends
				// normally after printing only the message.
				Console.Out.WriteLine("Operation failed, ex=" + e.Message);
			}
		}

		/// <summary>
		/// Walks args once; options that take a value advance i to consume the next element, so in
		/// "-p 2000 -F" the 2000 is read as the port and never tested as an option. Unknown tokens
		/// are skipped without error, and a repeated option keeps its last value.
		/// </summary>
		private static void GetArgs ( String[] args )
		{
			try
			{
				for ( int i = 0 ; i < args.Length ; i++ )
				{
					if ( args[i].Equals(hostOp) )
					{	
						i++;
						// If -h is the last argument, args[i] throws IndexOutOfRangeException,
						// which is reported by the catch below.
						host = args[i];
					}
					else if  ( args[i].Equals(portOp) )
					{	
						i++;
						// Int32.Parse throws FormatException on non-numeric text and
						// OverflowException outside the int range; both reach the catch below.
						port = Int32.Parse(args[i]);
					}
					else if  ( args[i].Equals(instanceOp) )
					{	
						i++;
						instanceName = args[i];
					}
					else if ( args[i].Equals(setThresholdOp) )
					{
						i++;
						newThreshold = Int32.Parse(args[i]);
					}
					else if ( args[i].Equals(setSqlThresholdOp) )
					{

						i++;
						newSqlThreshold = Int32.Parse(args[i]);
					}
					else if ( args[i].Equals(getThresholdOp))
					{
						doGetThreshold = true;
					}
					else if ( args[i].Equals(getSqlThresholdOp))
					{
						doGetSqlThreshold = true;
					}
					else if ( args[i].Equals(disableOp))
					{
						doDisable = true;
					}
					else if ( args[i].Equals(enableOp) )
					{
						doEnable = true;
					}
					else if ( args[i].Equals(flushOp) )
					{
						doFlush = true;
					}
					else if ( args[i].Equals(simulateTimesliceOp) )
					{
						doTimeslice = true;
					}
					else if ( args[i].Equals(listAppsOp) )
					{
						doListApps = true;
					}
					else if ( args[i].Equals(listInstancesOp) )
					{
						doListInstances = true;
					}
					else if ( args[i].Equals(refreshXmlOp) )
					{
						doRefreshXml = true;
					}
					else if ( args[i].Equals(replayOp) )
					{
						i++;
						filename = args[i];
						doReplay = true;
					}
				}
			}
			catch ( Exception e )
			{
				Console.Out.WriteLine("Problem with arguments. use -help for correct usage instructions, ex=" + e.Message);
				// Rethrows so Main stops before trying to connect.
				throw;
			}
		}

		/// <summary>
		/// Returns true only after RegisterExt succeeds; any failure is printed and becomes false,
		/// so Main never sees these exceptions.
		/// </summary>
		private static bool ConnectCollector ()
		{
			bool retVal = false;
			try
			{
				// create and register client
				colClient = new CollectorClient(DateTime.Now.ToShortTimeString());

				// create and register server
				try
				{
					// The channel has to be registered before the proxy is used.
					InitClientConnection();
                    InitiateServerConnection(host, port);

                    // Activator.GetObject does not contact the server, so this first remote call
                    // is where an unreachable host or a wrong port fails.
                    colServer.RegisterExt(colClient);
					retVal = true;
				}
				catch ( Exception e )
				{
					Console.WriteLine(">> Failed connecting to the collector. ex=" + e.Message);
					retVal = false;
				}
			}
			catch ( Exception e )
			{
				Console.Out.WriteLine(">> problem with connecting, ex=" + e.Message);
				retVal = false;
			}
			return retVal;
		}
        private static void InitClientConnection()
        {
            // we do not register two different channels for the same id
            // it's better to check if it is registered first
            // description of ChannelServices.RegisterChannel says it can throw, hence need to do it
            if (ChannelServices.GetChannel("collectorConnection") == null)
            {
                
                // Binary formatting is used in both directions: the client provider serialises
                // outgoing calls, and the server provider lets the collector call back into
                // colClient over the same channel.
                BinaryClientFormatterSinkProvider  clientSinkProvider = new BinaryClientFormatterSinkProvider();
                BinaryServerFormatterSinkProvider serverSinkProvider = new BinaryServerFormatterSinkProvider();
                serverSinkProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Low;

                IDictionary channelParameters = new Hashtable();
                // Port 0 lets the system choose a free listening port for incoming callbacks.
                channelParameters["port"] = 0;
                channelParameters["name"] = "collectorConnection";
                channelParameters["typeFilterLevel"] = TypeFilterLevel.Low;

                TcpChannel channel = new TcpChannel(channelParameters, clientSinkProvider, serverSinkProvider);
                ChannelServices.RegisterChannel(channel);
            }
        }

        private static void InitiateServerConnection(string host, int port)
        {
            colServer = (ICollectorServerExtension)Activator.GetObject(typeof(ICollectorServerExtension),
                                     string.Format("tcp://{0}:{1}/Collector", host, port));
        }
        /// <summary>
        /// Each step degrades on failure: a failing logger leaves the default logWrapper in place,
        /// and any exception in the outer block skips all later steps, leaving host and port at
        /// whatever they held before the failure.
        /// </summary>
        private static void InitializeOnce()
        {
            // A fixed culture makes number and time formatting independent of machine settings,
            // including the ToShortTimeString value later given to CollectorClient.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            //Set logger configs
            String i3RootFolder, envPath;
            String scaHost = null;
            int scaPort = 0;
            String errorMessage = null;

            //obtain host name using I4H
            try
            {
                // The environment value takes precedence over the working-directory default.
                i3RootFolder = System.Environment.GetEnvironmentVariable("I3_DOTNET_ROOT_FOLDER");
                if (i3RootFolder != null)
                    I3RootFolder = i3RootFolder;
            
                // First set new path so that it gets into Log folder
                try
                {
                    envPath = System.Environment.GetEnvironmentVariable("Path");
                    // Prepends products\dotnet\bin and infra\bin under the root, so they are
                    // searched before the existing Path entries.
                    envPath = I3RootFolder + "\\products\\dotnet\\bin\\;" + I3RootFolder + "\\infra\\bin\\;" + envPath;
                    SetEnvironmentVariable("Path", envPath);
                }
                catch (Exception e)
                {
                    System.Console.Error.WriteLine("Exception while setting new path, ex=" + e.ToString());
                }

                // Writes host through its out parameter, replacing the default before GetArgs
                // runs; if this call throws, logger and CollectorXml setup are skipped.
                I3HttpRequestorWrapper.I3GetSiteData(I3RootFolder, out scaHost, out scaPort, out host, out errorMessage);
                try
                {
                    ProcessSettings.setI3RootFolder(I3RootFolder);
                    ProcessSettings.setAsMultiThreadedApplication();
                    ProcessSettings.setProcessAgent("dotnet.collector.activity.control", "DN", "DNCOL", "DN", "");
                    LoggerConfig loggerConfig = new LoggerConfig("com.alvovio.apm.i4dotnet.collector.utils", "DN", "DNCOL", "", "DN", "");
                    loggerConfig.setUseSubFolders(false);
                    I3Logger = new Logger(loggerConfig);
                    logWrapper = new LogWrapper(I3Logger);
                    // Written through the new wrapper, so it lands in the log only if the logger
                    // was built.
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, MSG_ID_I3_LOG_CONF, "Indepth/.NET agent %s have configured I3 log, I3 root folder is %s", AGENT_NAME, I3RootFolder);
                }
                catch (Exception exp)
                {
                    System.Console.Error.WriteLine("Exception at I3 logger init, ex=" + exp.Message);
                }

                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "In InitializeOnce...");
            
                // init CollectorLib
                CollectorLib.Init(I3RootFolder, logWrapper);
            
                // load CollectorXml
                CollectorXml.Init(I3RootFolder, logWrapper, AGENT_NAME);
                // CollectorXml has to be initialised and loaded before ActivityPort is read.
                CollectorXml.Load();
			
                port = CollectorXml.ActivityPort;
            }
            catch ( Exception e)
            {
                // Logs through whichever logWrapper exists at this point; port keeps its earlier
                // value.
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Exception at InitializeOnce, ex=" + e.Message);
                Console.Error.WriteLine("failed reading i3 configuration - trying using defaults");
            }
        }
    }
}

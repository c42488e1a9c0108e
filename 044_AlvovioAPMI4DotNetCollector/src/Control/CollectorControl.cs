/*
 * Command-line control tool that starts, stops and reports on a Windows service through
 * ServiceController, lists collector log files, or runs an installation check, and prints its
 * results as lines prefixed with "+" for the calling process. Main takes a named mutex so runs
 * queue behind each other, redirects stderr to a log file, prepends the product bin folders to
 * Path, configures logging, reads site data and initializes the config-file wrappers before it
 * parses arguments. ProcessArguments fills the static option fields and ProcessOperation
 * dispatches on the -o value. Start runs a silent stop first, and the status and log operations
 * share GetStatus for their output.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.ServiceProcess;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;
// for Util classes and I3 Logger
using Alvovio.APM.I4DotNet.Collector.Utils;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using Alvovio.APM.I4DotNet.Collector.Files;

namespace Alvovio.APM.I4DotNet.Collector.Control
{
	public sealed class CollectorControl
	{
		/// <summary>
		/// Win32 call that changes this process's own environment block; Main uses it to replace
		/// Path so native libraries loaded afterwards are also looked up in the product and infra
		/// bin folders.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="SetEnvironmentVariable", CharSet=CharSet.Auto, SetLastError=true)] 
		private static extern bool SetEnvironmentVariable(string lpName, string lpValue); 
		private static readonly char DELIMITER = ' ';
		/// <summary>
		/// Printed after every argument or operation error; the accepted -o values match the
		/// branches in ProcessOperation.
		/// </summary>
		private static readonly string usageMessage = "Usage: <i3_root>" + "\\products\\dotnet\\bin\\welsadex_dncol_control.exe -t DNCOL -o < start | stop | status | log | ivp > [-l <install id> ] [-s <true|false>] [-k <instance name>]";
		/// <summary>
		/// Relative path, so the log files and the stderr file resolve against the working
		/// directory and not against i3RootFolder; the two agree only when the tool is started from
		/// the root.
		/// </summary>
		private static readonly string logsDir =  "logs" + "\\" ;
		private static readonly string stderrLogFileName = "dotnet.collector.dncol_control.stderr.out";
		private const string AGENT_NAME = "welsadex_dncol_control";
		private static readonly string mutexName = "dotnet.collector.control.lock";
		/// <summary>
		/// Taken in Main and released when Main ends; Main waits on it for up to 10 seconds so a
		/// second instance queues behind the first.
		/// </summary>
		private static Mutex myMutex = new Mutex(false, mutexName);
		private static bool					sentryMode			= false;
		private static string				operationType		= null;
		private static string				instanceName		= null;
		private static string				installationType	= null;
		private static string				installationId		= null;
		/// <summary>
		/// Captured once when the type initializes, from the working directory; every path built in
		/// this class assumes the tool is launched from the product root.
		/// </summary>
		private static readonly string i3RootFolder = System.IO.Directory.GetCurrentDirectory( ) ;
		/// <summary>
		/// Default instance until Main replaces it with one bound to i3Logger; the config wrappers
		/// and all operations receive the replaced one.
		/// </summary>
		private static LogWrapper logWrapper = new LogWrapper();
		private static Logger i3Logger = null;
		/// <summary>
		/// Passed as out to I3GetSiteData in Main, so its value is replaced there before any
		/// operation runs.
		/// </summary>
		private static string localHostName = Dns.GetHostName();
		internal static string I3RootFolder { get { return i3RootFolder ; } }
		internal static string LocalHostName { get { return localHostName ; } }
		/// <summary>
		/// Native helper resolved through the Path that Main extends; KillPidFromFile passes it a
		/// process id read from a file.
		/// </summary>
		[DllImport("welsadex_c_utils.dll", EntryPoint="killProcess")]
			private static extern bool killProcess(int pid); 
		/// <summary>
		/// GetStsEngineStatus maps service states only to STOPPED, STARTING, STARTED or FAILED, so
		/// UNKNOWN is just GetStatus's initial value, which its branches always overwrite.
		/// </summary>
		internal enum COLLECTOR_STATUS {UNKNOWN = 0, STOPPED = 1, FAILED = 2, STARTING = 3, STARTED = 4 }
		private const int MSG_ID_I3_LOG_CONF   = 8030020;
		private const int QUERY_SERVICE_OPCODE = 200;
		/// <summary>
		/// Walks args as flag and value pairs: each recognized flag takes the next element through
		/// args[++i] and the i++ at the end then steps past it, so "-o start -t DNCOL" sets
		/// operationType to "start" and installationType to "DNCOL". Any unrecognized token stops
		/// parsing with false, and a flag given last with no value throws IndexOutOfRangeException,
		/// which reaches Main's outer catch.
		/// </summary>
		private static bool ProcessArguments(String[] args)
			{
				int i = 0;
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "ProcessArguments: Started");
				while (i < args.Length)
				{
					if (args[i].Equals("-o"))
					{
						operationType = args[++i];
					}
					else if (args[i].Equals("-k"))
					{
						instanceName = args[++i];
					}
					else if (args[i].Equals("-t"))
					{
						installationType = args[++i];
					}
					else if (args[i].Equals("-l"))
					{
						installationId = args[++i];
					}
					else if (args[i].Equals("-s"))
					{
						// Only the exact lowercase "true" enables sentry mode; "True" or any other
						// value leaves it false.
						sentryMode = args[++i].Equals("true");
					}
					else
					{
						logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Invalid parameter " + args[i]);
						logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, usageMessage);
						return(false);
					}
					i++;
				}
				// Both -o and -t are required; -k, -l and -s are optional and keep their null or
				// false defaults.
				if (operationType == null || installationType == null)
				{
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Missing parameters");
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, usageMessage);
					return(false);
				}
				// The comparison is case-sensitive, so "dncol" is rejected.
				if (!installationType.Equals("DNCOL"))
				{
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Invalid parameters");
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, usageMessage);
					return(false);
				}
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "ProcessArguments: Ended");
				return(true);
			}
		/// <summary>
		/// Dispatches on operationType, which ProcessArguments has already ensured is non-null. It
		/// returns false only for an unknown operation; the other handlers report their own outcome
		/// on the console and do not change the return value.
		/// </summary>
		private static bool ProcessOperation()
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "ProcessOperation: Started");
				if (operationType.Equals("start"))
				{
					StartCollector(true);
				}
				else if (operationType.Equals("stop"))
				{
					StopCollector(true);
				}
				else if (operationType.Equals("status"))
				{
					GetStatus(true);
				}
				else if (operationType.Equals("log"))
				{
					GetLogs();
				}
				else if (operationType.Equals("ivp"))
				{
					// The config must be loaded before IvpDisable is read; when that flag is set
					// the check is skipped and success is printed directly.
					CollectorXml.Load();
					if (CollectorXml.IvpDisable)
					{ //ivp fool logic
						System.Console.Out.WriteLine("+SUCCESS");
						logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "CollectorIvp: SUCCESS - simulated" + "\n" );

					}
					else
					{ //real logic
						// Hands the configured logger to the check before DoIvp is called.
						CollectorIvp.SetLogWrapper(logWrapper);
						CollectorIvp.DoIvp();
					}
				}
				else
				{
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Invalid operation " +operationType);
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, usageMessage);
					return(false);
				}
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "ProcessOperation: Ended");
			return(true);
			}

		/// <summary>
		/// The service name is the fixed base name, with "_" and the installation name appended
		/// when one is set; for an installation named "A" it becomes "welsadex_sts_8.7_A".
		/// </summary>
		private static string getServiceName()
		{
			string tmpServiceName = "welsadex_sts_8.7";
			string installationName = "";
			I3ServiceHelperWrapper.I3GetInstallationName(CollectorControl.i3RootFolder, ref installationName);
			if(installationName.Length > 0)
				return tmpServiceName + "_" + installationName;
			else
				return tmpServiceName;
		}

		/// <summary>
		/// Always issues a silent stop first, so a running service is restarted rather than left as
		/// it is; the status is then read once and mapped to one of four outcomes. writeOutput
		/// controls only the "+" console lines, not the actions taken.
		/// </summary>
		private static void StartCollector(bool writeOutput)
		{
			string installationName = "";
			bool setStart = false;
			bool isStarted = false;
			bool isStartPending = false;
			bool isFailed = false;
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "StartCollector: Started");
			StopCollector(false);
			I3ServiceHelperWrapper.I3GetInstallationName(CollectorControl.i3RootFolder, ref installationName);
			string stsEngineServiceName = getServiceName();
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "StartCollector: stsServiceName=" + stsEngineServiceName);
			
			// Reading Status for a service that does not exist throws InvalidOperationException,
			// which propagates to Main's outer catch and prints the +FAIL +UNKNOWN block.
			ServiceController scSts = new ServiceController(stsEngineServiceName);
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "StartCollector: The Indepth/.NET STS Engine service status is currently set to " + scSts.Status.ToString());
			// Paused, PausePending and ContinuePending fall to default and count as failed;
			// StopPending is treated like Stopped and gets a Start call.
			switch (scSts.Status){
				case ServiceControllerStatus.StopPending:
						setStart = true;
						break;
				case ServiceControllerStatus.Stopped:
						setStart = true;
						break;
				case ServiceControllerStatus.Running:
						isStarted = true;
						break;
				case ServiceControllerStatus.StartPending:
						isStartPending = true;
						break;
				default:
						isFailed = true;
						break;
			} 
			if(isFailed == true){
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "StartCollector: The Indepth/.NET Collector service status is currently failed");
				if(writeOutput == true){
					System.Console.Out.WriteLine("+" + "FAIL");
					System.Console.Out.WriteLine("+" + "FAULT");
					System.Console.Out.WriteLine("+" + "24420" +":" + "#DNCOL#" + " is in Failed or Unknown Status. Restart the agent via #AM#");
				}
			}
			else if(isStartPending == true){//boot
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "StartCollector: The Indepth/.NET Collector service status is currently starting");
				if(writeOutput == true){
					System.Console.Out.WriteLine("+" + "FAIL");
					System.Console.Out.WriteLine("+" + "STARTING");
					System.Console.Out.WriteLine("+" + "24420" +":" + "#DNCOL#" + " is in Failed or Unknown Status. Restart the agent via #AM#");
				}
			}
			else if(isStarted == true){
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "StartCollector: The Indepth/.NET Collector service status is currently running");
				if(writeOutput == true){
					System.Console.Out.WriteLine("+" + "SUCCESS");
					System.Console.Out.WriteLine("+" + "START");
				}
			}
			else if(setStart == true){
				if(setStart == true){ 
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "StartCollector: The Indepth/.NET STS Engine service status is being started");
					// Start only sends the request; after a fixed two-second pause the method
					// reports +SUCCESS +STARTING without reading the status again.
					scSts.Start();
#pragma warning disable 618
					Thread.Sleep(new TimeSpan(0,0,2));
#pragma warning restore 618
				}
				if(writeOutput == true){
					System.Console.Out.WriteLine("+" + "SUCCESS");
					System.Console.Out.WriteLine("+" + "STARTING");
				}
			}
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "StartCollector: Ended");
		}

		/// <summary>
		/// Reads the first line of the file as a decimal process id, asks the native helper to end
		/// that process and then deletes the file, even when killProcess returns false. Any
		/// exception, such as a non-numeric line, is swallowed, so callers get no sign of failure.
		/// </summary>
		private static void KillPidFromFile(string filename)
		{
			try{
				if (System.IO.File.Exists(filename)== true){
					StreamReader objReader = new StreamReader(filename);
					Int32 tmpPid = Convert.ToInt32(objReader.ReadLine());
					objReader.Close();
					killProcess(tmpPid);
					File.Delete(filename);
				}
			}
			catch {}
		}

		/// <summary>
		/// Sends a stop request only when the service is starting, running or already stopping,
		/// then polls until it reports Stopped. StartCollector calls it with writeOutput false,
		/// where only the side effect matters.
		/// </summary>
		internal static void StopCollector(bool writeOutput)
		{
			string installationName = "";
			bool dncolEngineStopped = false;
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "StopCollector: Started");
			I3ServiceHelperWrapper.I3GetInstallationName(CollectorControl.i3RootFolder, ref installationName);
			string stsEngineServiceName = getServiceName();
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "StopCollector: stsEngineServiceName=" + stsEngineServiceName);
			ServiceController scSts = new ServiceController(stsEngineServiceName);
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "StopCollector: The Indepth/.NET STS Engine service status is currently set to " + scSts.Status.ToString());
			if (scSts.Status.Equals(ServiceControllerStatus.StartPending) || scSts.Status.Equals(ServiceControllerStatus.Running)|| scSts.Status.Equals(ServiceControllerStatus.StopPending))
			{
				scSts.Stop();
			}
			// The do-while tests i-- > 0 after each pass, so with i = 10 the body runs up to 11
			// times, one second each; even when Stopped is seen on the first pass, the method
			// still sleeps one second before breaking.
			int i = 10;
			// Wait 10 seconds unit the sts service stopped
			do
			{
				scSts.Refresh();
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "StopCollector: The Indepth/.NET STS Engine service status is currently set to " + scSts.Status.ToString() + ", waiting to end");
				if(dncolEngineStopped == false && scSts.Status.Equals(ServiceControllerStatus.Stopped)){
					dncolEngineStopped = true;
				}
#pragma warning disable 618
				Thread.Sleep(new TimeSpan(0,0,1));
#pragma warning restore 618
				if (dncolEngineStopped)
					break;
			} while (i-- > 0 );
			if(writeOutput == true){
				// If the last poll still does not show Stopped, FAIL is printed even though the
				// stop request may still complete later.
				if(dncolEngineStopped == false){
					System.Console.Out.WriteLine("+" + "FAIL");
					System.Console.Out.WriteLine("+" + "FAULT");
					System.Console.Out.WriteLine("+" + "24420" +":" + "#DNCOL#" + " is in Failed or Unknown Status. Restart the agent via #AM#");
				}
				else{
					System.Console.Out.WriteLine("+" + "SUCCESS");
					System.Console.Out.WriteLine("+" + "STOP");
				}
			}
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "StopCollector: Ended");
		}

		/// <summary>
		/// Maps the service state through GetStsEngineStatus and prints the "+" lines for stopped,
		/// starting or started. For a failed state GetStsEngineStatus has already printed them, so
		/// this method returns early without printing again. The log operation calls it with
		/// printing on, so its output begins with this status block.
		/// </summary>
		internal static COLLECTOR_STATUS GetStatus(bool printStatus)
		{
			COLLECTOR_STATUS status = COLLECTOR_STATUS.UNKNOWN;
			string installationName = "";
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "GetStatus: Started");
			I3ServiceHelperWrapper.I3GetInstallationName(CollectorControl.i3RootFolder, ref installationName);
			string stsEngineServiceName = getServiceName();
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "GetStatus: stsEngineServiceName=" + stsEngineServiceName);
			ServiceController scSts = new ServiceController(stsEngineServiceName);
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "GetStatus: The Indepth/.NET STS Engine service status is currently set to " + scSts.Status.ToString());
			COLLECTOR_STATUS stsEngineStatus = GetStsEngineStatus(scSts, printStatus);
			if (stsEngineStatus.Equals(COLLECTOR_STATUS.FAILED) || stsEngineStatus.Equals(COLLECTOR_STATUS.UNKNOWN))
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "GetStatus: Ended, returning stsEngineStatus=" + stsEngineStatus);
				return stsEngineStatus;
			}
			if(stsEngineStatus.Equals(COLLECTOR_STATUS.STOPPED)){
				status = COLLECTOR_STATUS.STOPPED;
				if(printStatus == true){
					System.Console.Out.WriteLine("+" + "SUCCESS");
					System.Console.Out.WriteLine("+" + "STOP");
				}
			}
			else if(stsEngineStatus.Equals(COLLECTOR_STATUS.STARTING)){ //BOOT
				status = COLLECTOR_STATUS.STARTING;
				if(printStatus == true){
					System.Console.Out.WriteLine("+" + "SUCCESS");
					System.Console.Out.WriteLine("+" + "STARTING");
					System.Console.Out.WriteLine("+" + "24420" +":" + "#DNCOL#" + " is in Failed or Unknown Status. Restart the agent via #AM#");
				}
			}
			else if(stsEngineStatus.Equals(COLLECTOR_STATUS.STARTED)){
				status = COLLECTOR_STATUS.STARTED;
				if(printStatus == true){
					System.Console.Out.WriteLine("+" + "SUCCESS");
					System.Console.Out.WriteLine("+" + "START");
				}
			}
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "GetStatus: Ended, status="+status);
			return status;
		}

		/// <summary>
		/// Translates ServiceControllerStatus into COLLECTOR_STATUS: StopPending and Stopped become
		/// STOPPED, Running becomes STARTED, StartPending becomes STARTING, and every other state
		/// becomes FAILED, which is the only case in which it prints anything.
		/// </summary>
		private static COLLECTOR_STATUS GetStsEngineStatus (ServiceController scSts, bool printStatus)
		{
			COLLECTOR_STATUS collectorStatus = COLLECTOR_STATUS.FAILED;
			switch (scSts.Status){
				case ServiceControllerStatus.StopPending:
						collectorStatus = COLLECTOR_STATUS.STOPPED;
						break;
				case ServiceControllerStatus.Stopped:
					collectorStatus = COLLECTOR_STATUS.STOPPED;
						break;
				case ServiceControllerStatus.Running:
						collectorStatus = COLLECTOR_STATUS.STARTED;
						break;
				case ServiceControllerStatus.StartPending:
						collectorStatus = COLLECTOR_STATUS.STARTING;
						break;
				default:
						collectorStatus = COLLECTOR_STATUS.FAILED;
						if(printStatus == true)
						{
							System.Console.Out.WriteLine("+" + "FAIL");
							System.Console.Out.WriteLine("+" + "FAULT");
							System.Console.Out.WriteLine("+" + "24420" +":" + "#DNCOL#" + " is in Failed or Unknown Status. Restart the agent via #AM#");
						}
						break;
			} 
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "StartCollector: The Indepth/.NET STS Engine status is " + collectorStatus);
			return(collectorStatus);
		}

		/// <summary>
		/// Asks CollectorLib.FindFiles to gather the matches for the name filter under searchPath
		/// and prints each one as "+LOG &lt;fileId&gt;:&lt;path&gt;", with each pair of backslashes
		/// in the path reduced to one. Any exception is logged and swallowed, so one unreadable
		/// folder does not stop the lookups that follow.
		/// </summary>
		private static void FindLogs(String searchPath, String fileNameFilter, bool recuresive, int fileId)
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "FindLogs: Started, searchPath=" + searchPath + ", recuresive=" + recuresive +", fileId=" + fileId);
			try
			{
				ArrayList result = new ArrayList();
				CollectorLib.FindFiles(result, searchPath, fileNameFilter, recuresive, true);
				foreach (string filename in result)
					System.Console.Out.WriteLine("+LOG "+fileId+ ":"+filename.ToString().Replace("\\\\","\\")); 
			}
			catch(Exception e)
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Failed to read files from" + searchPath + "  Exception=" + e.Message);
			}
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "FindLogs: Ended");
		}

		/// <summary>
		/// Prints the status block, then runs one lookup per known log name in this fixed order;
		/// the numeric ids are only echoed into each +LOG line. Only the four lookups under the
		/// dotnet subfolder search recursively.
		/// </summary>
		private static void GetLogs()
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "GetLogs: Started");
			GetStatus(true);
			FindLogs(logsDir, "dotnet.collector.install.trc", false, 24960);
			FindLogs(logsDir, "dotnet.collector.install.stderr.out", false, 24960);
			FindLogs(logsDir, "dotnet.collector.activity.clr.trc", false, 24951);
			FindLogs(logsDir, "dotnet.collector.activity.clr.log", false, 24950);
			FindLogs(logsDir, "dotnet.collector.activity.stderr.out", false, 24970);
			FindLogs(logsDir, "dotnet.collector.dncol_guard.trc", false, 24951);
			FindLogs(logsDir, "dotnet.collector.dncol_guard.log", false, 24950);
			FindLogs(logsDir, "dotnet.collector.dncol_guard.stderr.out", false, 24970);
			FindLogs(logsDir, "dotnet.collector.dncol_instr.trc", false, 24951);
			FindLogs(logsDir, "dotnet.collector.dncol_instr.log", false, 24950);
			FindLogs(logsDir, "dotnet.collector.instr_agent.stderr.out", false, 24970);
			FindLogs(logsDir, "dotnet.collector.service.trc", false, 24951);
			FindLogs(logsDir, "dotnet.collector.service.log", false, 24950);
			FindLogs(logsDir, "dotnet.collector.fp_comm.trc", false, 24951);
			FindLogs(logsDir, "dotnet.collector.fp_comm.log", false, 24950);
			FindLogs(logsDir, "dotnet.collector.fp_comm.stderr.out", false, 24970);
			FindLogs(logsDir, "dotnet.collector.dncol_control.trc", false, 24951);
			FindLogs(logsDir, "dotnet.collector.dncol_control.log", false, 24950);
			FindLogs(logsDir, "dotnet.collector.dncol_control.stderr.out", false, 24970);
			FindLogs(logsDir, "dotnet.collector.validate.trc", false, 24951);
			FindLogs(logsDir, "dotnet.collector.security.trc", false, 24951);
			FindLogs(logsDir, "dotnet.collector.instr_validate.trc", false, 24951);
			FindLogs(logsDir + "dotnet" + "\\", "dotnet.collector.tracker.trc", true, 24971);
			FindLogs(logsDir + "dotnet" + "\\", "dotnet.collector.tracker.log", true, 24972);
			FindLogs(logsDir + "dotnet" + "\\", "dotnet.collector.instr.trc", true, 24971);
			FindLogs(logsDir + "dotnet" + "\\", "dotnet.collector.instr.log", true, 24972);

			FindLogs(logsDir, "dotnet.sts.log", false, 24950);
			FindLogs(logsDir, "dotnet.sts.out", false, 24950);
			FindLogs(logsDir, "dotnet.sts.trc", false, 24951);
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "GetLogs: Ended");
		}

		/// <summary>
		/// Returns 0 only when the arguments parse and the operation is known; every setup failure
		/// returns -1. Argument parsing and the config wrappers run only after logging is
		/// configured, so they all receive the real LogWrapper.
		/// </summary>
		[STAThread]
		static public int Main(string[] args)
		{
			bool locked = false;
			try
			{
				try
				{
					// If the wait times out the tool still goes on without the lock; only an
					// exception, such as an abandoned mutex, stops it.
					locked = myMutex.WaitOne(new TimeSpan(0,0,10),false);
				}
				catch(Exception exp)
				{
					Console.Out.WriteLine("lockSucceded Exception:"+ exp.Message +" "+ exp.StackTrace);
					return -1;
				}				
				// Opened relative to the working directory; if the logs folder is missing the
				// constructor throws and the outer catch reports the failure.
				StreamWriter stderrWriter = new StreamWriter(logsDir + stderrLogFileName);
				Console.SetError(stderrWriter);
				try 
				{
					string path = System.Environment.GetEnvironmentVariable("Path") ;
					// For a root of D:\app the value becomes
					// D:\app\products\dotnet\bin\;D:\app\infra\bin\; followed by the old Path, so
					// these two folders are searched first.
					path = i3RootFolder + "\\" + "products\\dotnet\\bin\\;" + i3RootFolder + "\\" + "infra\\bin\\" + ";" + path;
					CollectorControl.SetEnvironmentVariable("Path", path) ;
				}
				catch (Exception e)
				{
					Console.Out.WriteLine("Main: Exception while setting new path, ex=" + e.Message);
					return(-1);
				}
				try
				{
					// Logger init
					ProcessSettings.setI3RootFolder(CollectorControl.i3RootFolder);
					ProcessSettings.setAsMultiThreadedApplication();
					ProcessSettings.setProcessAgent("dotnet.collector.dncol_control", "DN", "DNCOL", "DN", "");
					LoggerConfig loggerConfig = new LoggerConfig("com.alvovio.apm.i4dotnet.collector.dncol_control", "DN", "DNCOL", "", "DN", "");
					loggerConfig.setUseSubFolders(false);
					i3Logger  = new Logger(loggerConfig);
					// From here on logWrapper writes through i3Logger, and the default instance is
					// dropped.
					logWrapper = new LogWrapper(i3Logger);
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, MSG_ID_I3_LOG_CONF, "Indepth/.NET agent %s have configured I3 log, I3 root folder is %s", AGENT_NAME, CollectorControl.i3RootFolder);
				}
				catch (Exception e)
				{
					Console.Out.WriteLine("Main: Exception in I3 log init, ex=" + e.Message + ", will not write to log");
					return(-1);
				}

				String fpAddress = null;
				Int32 fpPort = 0;
				String errorMessage = null;
				try {
					// Of the out values, only localHostName is used afterwards, and it replaces
					// the DNS host name read at type initialization; any exception exits with -1
					// and prints nothing.
					I3HttpRequestorWrapper.I3GetSiteData(CollectorControl.i3RootFolder, out fpAddress, out fpPort, out localHostName, out errorMessage);
				}
				catch {
					return(-1);
				}				
				// Init wrappers
				CollectorLib.Init(i3RootFolder, logWrapper);
				DefaultInstrConfigXml.Init(i3RootFolder, logWrapper);
				CollectorXml.Init(i3RootFolder, logWrapper, AGENT_NAME);
				InstancesXml.Init(i3RootFolder);
				PerfCountersXml.Init(i3RootFolder, logWrapper);
				ActivityCollectorXml.Init(i3RootFolder, logWrapper);
				StaticCountersXml.Init(i3RootFolder, logWrapper);
				// Check input parameters
				if (ProcessArguments(args) == false){
					return(-1);
				}
				if (ProcessOperation() == false){
					return(-1);
				}
				return(0);
			}
			catch (Exception e)
			{
				Console.Out.WriteLine("Main: Got Unexpected Exception, ex=\n" + e.ToString());
				try{
					// If logging the exception also throws, the method returns -1 without printing
					// the +FAIL +UNKNOWN block.
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Main: Got Unexpected Exception, ex=" + e.ToString());
				}catch(Exception){
					return(-1);
				}
				System.Console.Out.WriteLine("+" + "FAIL");
				System.Console.Out.WriteLine("+" + "UNKNOWN");
				System.Console.Out.WriteLine("+" + "24420" +":" + "#DNCOL#" + " is in Failed or Unknown Status. Restart the agent via #AM#");
				return(-1);
			}
			finally
			{
				// Released only when WaitOne actually acquired it, since releasing a mutex the
				// thread does not own throws ApplicationException.
				if (locked)
					myMutex.ReleaseMutex();
			}
		}




	}
}

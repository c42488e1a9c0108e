/*
 * Watches two collector agent processes and kills one that goes over its configured memory or CPU
 * limit. Main first takes the root folder from I3_DOTNET_ROOT_FOLDER, puts the product bin folders
 * at the front of Path, sets up the I3 logger, reads the arguments and loads the collector
 * configuration. It then loops: it sleeps, samples each enabled collector through the native
 * getProcessInfo, and checks the results with CheckMemoryUsage and CheckCPU_Usage against limits
 * from CollectorXml. A breach records that process and ends the loop, and the process is killed
 * after the loop. The static fields inMainLoop, exitCode and logWrapper are shared by all of these
 * steps.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Alvovio.APM.I4DotNet.Collector.Guard
{
    /// <summary>
	/// Collector guard Agent.
	/// 
	///  monitor memory and CPU usage of the collector agents and terminate an agent that exceeds its limits.
	/// 
	/// </summary>
	public sealed class CollectorGuard
	{
		#region members
		private static readonly string AGENT_NAME = "garrivel";
		private static readonly int MSG_ID_I3_LOG_CONF			= 8030020;
		private static readonly int QUERY_SERVICE_OPCODE		= 200;

		private static readonly string usageMessage = "Usage: <i3_root>\\products\\dotnet\\bin\\garrivel.exe [-runonce] [-sleep <seconds>] [-l <install id>]";
		private static readonly string activityCollectorExeName = "welsadex_dncol_act.exe";
		private static readonly string statsCollectorExeName = "welsadex_dncol_stats.exe";

		private static string installationId = null;

		/// <summary>
		/// runOnceFlag is set by -runonce and stops the loop after its first pass; sleepTime is the
		/// pause in seconds before each pass, 30 by default, replaced by -sleep.
		/// </summary>
		private static bool runOnceFlag = false;
		private static int sleepTime = 30;

		/// <summary>
		/// Passed to getProcessInfo as its sample count for the CPU reading; -samples replaces it.
		/// </summary>
		private static int cpuSampleCount = 2;

		/// <summary>
		/// Falls back to the current directory when I3_DOTNET_ROOT_FOLDER is not set.
		/// </summary>
		private static string I3RootFolder = System.IO.Directory.GetCurrentDirectory();  
		/// <summary>
		/// Starts as a default wrapper so logging calls work before the I3 logger exists; Main
		/// replaces it once logger setup succeeds.
		/// </summary>
		private static Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper logWrapper = new Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper();
		private static Alvovio.APM.I4DotNet.Collector.InfraWrappers.Logger i3Logger = null;

		/// <summary>
		/// The loop runs while inMainLoop is true; exitCode becomes -1 when a breach ends the loop,
		/// and Main returns it.
		/// </summary>
		private static bool inMainLoop = true;
		private static int exitCode = 0;
		#endregion

		#region DllImport
		[DllImport("kernel32.dll", SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
		private static extern bool SetEnvironmentVariable(string lpName, string lpValue);

		/// <summary>
		/// Main ignores the bool result and sets memory and CPU to -1 beforehand, so a struct the
		/// call leaves untouched reads -1 and never passes a positive limit.
		/// </summary>
		[DllImport("welsadex_c_utils.dll")]
		private static extern bool getProcessInfo(string pName, int samplesCount, bool normalizeCPU, ref processData_t pData);

		[DllImport("welsadex_c_utils.dll")]
		private static extern int getNumOfCPUs();
		#endregion


		/// <summary>
		/// Reads the arguments left to right, and each value flag also takes the next argument. For
		/// "-sleep 10 -runonce", argNum goes 0, 2, 3, leaving sleepTime 10 and runOnceFlag true. An
		/// unknown flag logs the usage text and returns false, and Main then exits with -1. A value
		/// that is not a number makes Convert.ToInt32 throw, which Main's outer catch turns into
		/// -1.
		/// </summary>
		private static bool ProcessArguments(string[] args)
		{
			int argNum = 0;
			logWrapper.WriteToLog(Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper.LOG_LEVEL.FINE, "ProcessArguments: Started");
			while(argNum < args.Length)
			{
				//skip flag and optional parameters
				if(args[argNum].Equals("-l"))
				{
					installationId = args[argNum + 1];
					argNum = argNum + 2;
				}
				else if(args[argNum].Equals("-sleep"))
				{
					sleepTime = Convert.ToInt32(args[argNum + 1]);
					argNum = argNum + 2;
				}
				else if(args[argNum].Equals("-samples"))
				{
					cpuSampleCount = Convert.ToInt32(args[argNum + 1]);
					argNum = argNum + 2;
				}
				else if(args[argNum].Equals("-runonce"))
				{
					runOnceFlag = true;
					argNum++;
				}
				else
				{
					logWrapper.WriteToLog(Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper.LOG_LEVEL.CONFIG, "Invalid parameter " + args[argNum]);
					logWrapper.WriteToLog(Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper.LOG_LEVEL.CONFIG, usageMessage);
					return false;
				}
			}
			logWrapper.WriteToLog(Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper.LOG_LEVEL.FINE, "ProcessArguments: Ended");
			return true;
		}

		/// <summary>
		/// A limit of zero or less turns the check off. The test is strictly greater, so with a
		/// limit of 200 MB a reading of 200 passes and 201 is a breach.
		/// </summary>
		private static bool CheckMemoryUsage(string pName, int maxMemory, int actualMemory)
		{
			if(maxMemory > 0) 
			{
				logWrapper.WriteToLog(Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper.LOG_LEVEL.FINE, "CheckMemoryUsage: collector agent " + pName + " memory usage is " + actualMemory + "MB");

				if (actualMemory > maxMemory) 
				{
					logWrapper.WriteToLog(Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper.LOG_LEVEL.WARNING, "CheckMemoryUsage: collector agent " + pName + " exceeds limit of " + maxMemory + "MB");
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Follows the same rules as the memory check: a limit of zero or less skips it, and only a
		/// value strictly above the limit counts as a breach.
		/// </summary>
		private static bool CheckCPU_Usage(string pName, int maxCPU, int actualCPU)
		{
			if(maxCPU > 0) 
			{
				logWrapper.WriteToLog(Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper.LOG_LEVEL.FINE, "CheckCPU_Usage: collector agent " + pName + " CPU usage is " + actualCPU + "%%");

				if (actualCPU > maxCPU) 
				{
					logWrapper.WriteToLog(Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper.LOG_LEVEL.WARNING, "CheckCPU_Usage: collector agent " + pName + " exceeds limit of " + maxCPU + "%%");
					return true;
				}
			}
			return false;
		}
					
		
		[STAThread]
		public static int Main(string[] args)
		{
 			try
			{
				//load library and config
				string env_I3RootFolder =System.Environment.GetEnvironmentVariable("I3_DOTNET_ROOT_FOLDER");
				// A missing variable is only reported on stderr, and the current directory stays
				// the root.
				if (env_I3RootFolder != null)
				{
					I3RootFolder = env_I3RootFolder;
				}
				else
				{
					System.Console.Error.WriteLine ("*** I3_DOTNET_ROOT_FOLDER is not defined !!! ***");
				}


				// initialize I3
				try
				{
					// reset Path variable so it will point to .NET bin dir
					string currPath = System.Environment.GetEnvironmentVariable("Path");
					// The process Path is changed through kernel32 so that native libraries loaded
					// later are found in the product and infra bin folders before any existing
					// entries. A failure here is fatal and returns -1.
					currPath = I3RootFolder + @"\products\dotnet\bin\;" + I3RootFolder + @"\infra\bin\;" + currPath;
					SetEnvironmentVariable("Path", currPath);
				}
				catch(Exception ex)
				{
					System.Console.Error.WriteLine("Main: Exception while setting new path, ex=" + ex.Message);
					return -1;
				}

				// The installation name is filled by reference, but the rest of Main never reads
				// it.
				string I3InstallationName = "";
				Alvovio.APM.I4DotNet.Collector.InfraWrappers.I3ServiceHelperWrapper.I3GetInstallationName(I3RootFolder, ref I3InstallationName);

				try
				{
                    Alvovio.APM.I4DotNet.Collector.InfraWrappers.ProcessSettings.setI3RootFolder(I3RootFolder);
                    Alvovio.APM.I4DotNet.Collector.InfraWrappers.ProcessSettings.setAsMultiThreadedApplication();
                    Alvovio.APM.I4DotNet.Collector.InfraWrappers.ProcessSettings.setProcessAgent("dotnet.collector.dncol_guard", "DN", "DNCOL", "DN", "");

					Alvovio.APM.I4DotNet.Collector.InfraWrappers.LoggerConfig i3LoggerConfig = new Alvovio.APM.I4DotNet.Collector.InfraWrappers.LoggerConfig("com.alvovio.apm.i4dotnet.collector.dncol_guard"
						,"DN"
						,"DNCOL"
						,""
						,"DN"
						,""); 
					i3LoggerConfig.setUseSubFolders(false);

					i3Logger = new Alvovio.APM.I4DotNet.Collector.InfraWrappers.Logger(i3LoggerConfig);
					logWrapper = new Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper(i3Logger);
					logWrapper.WriteToLog(Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper.LOG_LEVEL.CONFIG, MSG_ID_I3_LOG_CONF, "Indepth/.NET agent %s have configured I3 log, I3 root folder is %s", AGENT_NAME, I3RootFolder);
				}
				catch(Exception ex)
				{
					// Logger setup failure is not fatal: logWrapper keeps its default instance and
					// the guard goes on.
					System.Console.Error.WriteLine("Main: Exception in I3 log init, ex=" + ex.Message + ", will not write to log");
				}

				logWrapper.WriteToLog(Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper.LOG_LEVEL.CONFIG, "Main: Starting");

				Alvovio.APM.I4DotNet.Collector.Utils.CollectorLib.Init(I3RootFolder, logWrapper);
				Alvovio.APM.I4DotNet.Collector.Files.CollectorXml.Init(I3RootFolder, logWrapper, AGENT_NAME);

				// Arguments are read after logging is set up, so invalid parameter messages reach
				// the I3 log.
				if(!ProcessArguments(args))
				{
					return -1;
				}

				// The configuration must be loaded before the loop, which reads the disable flags
				// and limits from CollectorXml on every pass.
				Alvovio.APM.I4DotNet.Collector.Files.CollectorXml.Load();

				logWrapper.WriteToLog(Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper.LOG_LEVEL.FINE, "Main: getNumOfCPUs=" + getNumOfCPUs());
				// A pid of 0 means no agent was marked, and that is what skips the kill after the
				// loop.
				processData_t needToRestartAgent = new processData_t();
				needToRestartAgent.pid = 0;
				string agentExeName = "";

				// main loop
				while(inMainLoop) 
				{
					logWrapper.WriteToLog(Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper.LOG_LEVEL.FINE, "Main: Going to sleep for " + sleepTime + " seconds");
					// The sleep comes before the checks, so even a -runonce run waits one full
					// sleepTime before it samples.
					System.Threading.Thread.Sleep(new TimeSpan(0, 0, sleepTime));

					// restart in case of activity collector
					if (!Alvovio.APM.I4DotNet.Collector.Files.CollectorXml.ActivityDisable)
					{
						processData_t activityCollectorPData;
						activityCollectorPData = new processData_t();
						activityCollectorPData.processCPUPct = -1;
						activityCollectorPData.processMemory = -1;

						getProcessInfo(activityCollectorExeName, cpuSampleCount, true, ref activityCollectorPData);
						logWrapper.WriteToLog(Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper.LOG_LEVEL.FINE, "Main: pData= " + activityCollectorPData.processMemory + "," + activityCollectorPData.processCPUPct);

						int maxMemoryUsageAct = Alvovio.APM.I4DotNet.Collector.Files.CollectorXml.ActivityMaxMemoryUsage;
						// The memory and CPU checks both run. If both breach, the second
						// assignment is the same data, so the outcome does not change.
						if (CheckMemoryUsage(activityCollectorExeName, maxMemoryUsageAct, activityCollectorPData.processMemory))
						{
							needToRestartAgent = activityCollectorPData;
							agentExeName = activityCollectorExeName;
							logWrapper.WriteToLog(Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper.LOG_LEVEL.CONFIG, "Main: exiting guard agent loop");			
							exitCode = -1;
							inMainLoop = false;
						}

						int maxCPU_UsageAct = Alvovio.APM.I4DotNet.Collector.Files.CollectorXml.ActivityMaxCPU_Usage;
						if (CheckCPU_Usage(activityCollectorExeName, maxCPU_UsageAct, activityCollectorPData.processCPUPct))
						{
							needToRestartAgent = activityCollectorPData;
							agentExeName = activityCollectorExeName;
							logWrapper.WriteToLog(Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper.LOG_LEVEL.CONFIG, "Main: exiting guard agent loop");			
							exitCode = -1;
							inMainLoop = false;
						}
					}

					// restart in case of stats collector
					
					if (!Alvovio.APM.I4DotNet.Collector.Files.CollectorXml.StatsDisablePerf)
					{
						processData_t statsCollectorPData;

						// stats 
						statsCollectorPData = new processData_t();
						statsCollectorPData.processCPUPct = -1;
						statsCollectorPData.processMemory = -1;

						getProcessInfo(statsCollectorExeName, cpuSampleCount, true, ref statsCollectorPData);
						logWrapper.WriteToLog(Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper.LOG_LEVEL.FINE, "Main: pData= " + statsCollectorPData.processMemory + "," + statsCollectorPData.processCPUPct);

						int maxMemoryUsageStats = Alvovio.APM.I4DotNet.Collector.Files.CollectorXml.StatsMaxMemoryUsage;
						if (CheckMemoryUsage(statsCollectorExeName, maxMemoryUsageStats, statsCollectorPData.processMemory))
						{
							// If the activity collector breached earlier in the same pass, these
							// assignments overwrite it, so only the stats collector is killed and
							// the activity one is left running.
							needToRestartAgent = statsCollectorPData;
							agentExeName = statsCollectorExeName;
							logWrapper.WriteToLog(Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper.LOG_LEVEL.CONFIG, "Main: exiting guard agent loop");			
							exitCode = -1;
							inMainLoop = false;
						}

						int maxCPU_Usage = Alvovio.APM.I4DotNet.Collector.Files.CollectorXml.StatsMaxCPU_Usage;
						if (CheckCPU_Usage(statsCollectorExeName, maxCPU_Usage, statsCollectorPData.processCPUPct))
						{
							needToRestartAgent = statsCollectorPData;
							agentExeName = statsCollectorExeName;
							logWrapper.WriteToLog(Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper.LOG_LEVEL.CONFIG, "Main: exiting guard agent loop");			
							exitCode = -1;
							inMainLoop = false;
						}
					}

					// With -runonce the loop ends after one pass even with no breach, and exitCode
					// stays 0.
					if (runOnceFlag)
					{
						inMainLoop = false;
						logWrapper.WriteToLog(Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper.LOG_LEVEL.CONFIG, "Main: running only once!");							
					}
				}

				try
				{
					// Only the single recorded process is killed, found by its pid.
					if(needToRestartAgent.pid != 0)
					{
						System.Diagnostics.Process proc = System.Diagnostics.Process.GetProcessById(needToRestartAgent.pid);
						proc.Kill();
						logWrapper.WriteToLog(Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper.LOG_LEVEL.CONFIG, "Main: Killing process " +  agentExeName);
					}
				}
				catch (Exception ex)
				{
					logWrapper.WriteToLog(Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper.LOG_LEVEL.CONFIG, "Main: Unable to kill process " + agentExeName + ", exiting guard, ex=" + ex.Message);
					// A failed kill is logged for the administrator but leaves exitCode unchanged.
					logWrapper.WriteToLog(Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper.LOG_LEVEL.WARNING, 8030012, "Indepth/.NET agent guard is unable to terminate process %s, restart agent using AdminPoint", agentExeName);
				}

				logWrapper.WriteToLog(Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper.LOG_LEVEL.CONFIG, "Main: Exiting with code " + exitCode);
				return exitCode;
			}
			catch(Exception ex)
			{
				// Covers failures outside the inner handlers, such as configuration loading,
				// library init or bad numeric arguments; all return -1.
				logWrapper.WriteToLog(Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper.LOG_LEVEL.CONFIG, "Main: Got Unexpected Exception, ex=" + ex.Message + ", aborting...");
				return -1;
			}
		}
	}
}

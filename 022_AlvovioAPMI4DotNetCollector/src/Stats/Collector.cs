/*
 * Collects availability and performance-counter statistics for one configured .NET instance and
 * writes them as XML fragments into a StringBuilder supplied by the caller. GlobalInitOnce must
 * run first. It stores the root folder and instance name, sets up logging and the configuration
 * readers, and builds availability entries from the instances file. Unless the registry disables
 * performance counters, it also loads the server, dynamic and static counters and creates the
 * per-process counter arrays. Each GlobalGenerateCountersXmlOutput call then counts executions,
 * samples process liveness, CPU, memory and counters, and renders availability and metrics XML. It
 * then refreshes prefix-based counter instances, resets the accumulated state and appends
 * current-availability XML. All state is static and shared, and two ReaderWriterLocks guard the
 * counter list and the availability list.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.ServiceProcess;
using System.Collections;
using System.Xml;
using System.Text;
using System.Threading;
using System.Globalization;
using Alvovio.APM.I4DotNet.Collector.Files;
using Alvovio.APM.I4DotNet.Collector.Utils;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Alvovio.APM.I4DotNet.Collector;

namespace Alvovio.APM.I4DotNet.Collector.Stats
{	
	/// <summary>
	/// Every member is static, so the process holds a single collector state that is shared by all
	/// callers of the public entry points.
	/// </summary>
	internal sealed class Collector
	{
		/// <summary>
		/// One millisecond is 10,000 TimeSpan ticks. GetProcessInfo divides a tick difference by
		/// this value to get elapsed milliseconds.
		/// </summary>
		static private readonly long ticksInMilli = new TimeSpan(0,0,0,0,1).Ticks;
		static private readonly UTF8Encoding utf8 = new UTF8Encoding(false);
		static private DateTime perfFileLastWriteTime = DateTime.MinValue;
		
		static private bool extendedLog = false;	// enable more log entries
		static private bool disableLogger = false;	// disable the collectors logger (use the main collector logger instead)
		static private bool disablePerf = false;	// disable perf fetching altogether (when all instances for this counter are disabled)

		/// <summary>
		/// Used until GlobalInitOnce replaces it with the caller's root. Every configuration and
		/// data path below is built by concatenating onto this value.
		/// </summary>
		static private string I3RootFolder = Directory.GetCurrentDirectory();	// default to app's current directory
		/// <summary>
		/// Starts as a default wrapper so that early log calls have a target. InitializeOnce
		/// replaces it with one backed by I3Logger, and SetLocalsFromCollectorConfig may swap it
		/// back to a default instance.
		/// </summary>
		static private LogWrapper logWrapper = new LogWrapper();
		static private Alvovio.APM.I4DotNet.Collector.InfraWrappers.Logger I3Logger = null;
		/// <summary>
		/// Overwritten from the collector configuration in InitializeConfiguration. It caps how
		/// many numbered or prefixed perfmon instances are created per counter in
		/// SetMultiInstanceCounters and RefreshMultiInstanceCounters.
		/// </summary>
		static private int maxPerfmonInstanceNum = 10;
		/// <summary>
		/// File-count limit for FilesCleanup. A value of 0 turns the cleanup off.
		/// </summary>
		static private int maxFilesThreshold = 200;
		/// <summary>
		/// Minimum free disk space in MB for DiskSpaceCheck. A value of 0 turns the check off.
		/// </summary>
		static private int minFreeDiskspace = 250;
		/// <summary>
		/// Filled from the native CPU count. GetProcessInfo multiplies elapsed time by it, so CPU
		/// usage is expressed as a share of all processors.
		/// </summary>
		static private int numProcessors = 1;
		/// <summary>
		/// Total physical memory in MB, as logged in InitializeOnce. It is the divisor for the
		/// per-process memory percentage.
		/// </summary>
		static private int totalMemory = 0;
		/// <summary>
		/// Replaced by the host name returned from I3GetSiteData. It is written as the server-name
		/// attribute of every counter element.
		/// </summary>
		static private String localHostName = "127.0.0.1";

		private const string AGENT_NAME = "welsadex_dncol_stats";

		/// <summary>
		/// Message IDs passed to the logger for the log-configured and low-disk messages.
		/// </summary>
		private const int MSG_ID_I3_LOG_CONF = 8030020;
		private const int MSG_ID_LOW_DISK = 8030021;

		/// <summary>
		/// Registry branch and value name read by TestPerfRegistry. The full HKEY_LOCAL_MACHINE
		/// form below only appears in log text.
		/// </summary>
		private const string perfRegistryBranch = @"SYSTEM\CurrentControlSet\Services\PerfProc\Performance";
		private const string perfRegistryKey = "Disable Performance Counters";
		private const string perfRegistryBranchKeyFull = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\PerfProc\Performance"; // for log messages only!

		/// <summary>
		/// ReadCounters sets these flags when it loads a counter of the matching kind, and
		/// InitializeCounters resets them. ProducePerfXmlOutput renders a section only when its
		/// flag is set.
		/// </summary>
		private static	bool		staticFlag = false;
		private static	bool		dynamicFlag = false;
		private static	bool		serverFlag = false;
		/// <summary>
		/// Stays false only during the first PerformSamples call. SampleCounters uses this window
		/// to initialise counters of instances that have just come alive.
		/// </summary>
		private static	bool		alreadyCalculatedPerfSamples = false;
		/// <summary>
		/// Every counter that is sampled and rendered: server, dynamic and static counters share
		/// this list. All readers and writers take rwlCountersList first.
		/// </summary>
		private static	ArrayList	counterObjectsArrayList = new ArrayList();
		private static	ReaderWriterLock rwlCountersList= new ReaderWriterLock();

		/// <summary>
		/// The availability entry whose name equals InstanceName, chosen in InitializeAvailability.
		/// Sampling and output work only on this entry, and stay null-dependent until a match is
		/// found.
		/// </summary>
		private static	AvailabilityObject	currentAvailabilityObject;
		public static	string		InstanceName;
		public static	string		clrId;
		private static	ArrayList	availabilityObjectsArrayList = new ArrayList();
		private static	ReaderWriterLock rwlAvailList= new ReaderWriterLock();
		/// <summary>
		/// Holds the latest process count from SampleExecutions. It is rendered as the executions
		/// attribute of the metrics root and of current-availability.
		/// </summary>
		public static	int			executions = 1;

		// following is an arraylist of all counters (Server, static and dynamic) - that could have multiple .NET instances
		//  according to the needs of each counter we will create the counter and instamnces of it in this list - see setMultiInstanceCounters
		private static	ArrayList	multiInstanceArrayList = new ArrayList();
		

		// Average Availability variables
		private static	int actualAvailSamples = 0;

		// CPU Usage variables

		private const int sleepFactor = 4000;
		// the resulting CPU values will be divided by sleepFactor  

		private const int checkPerfRegistrySleep = 900000;	// 15 Minutes

		/// <summary>
		/// Ticks at the end of the last SampleAvailability call. A value of 0 means no earlier
		/// sample exists, and GetProcessInfo then reports CPU as 0.
		/// </summary>
		private static	long prevCpuSampleTime = 0;
		/// <summary>
		/// Scaled interval computed in GetProcessInfo: elapsed milliseconds times processors
		/// divided by 100. It is kept static only so that it can be logged.
		/// </summary>
		private static	long cpuSampleInterval = 0;

		#region Counters

		/// <summary>
		/// Values of a counter's I3-instance attribute. They match any instance, only web-type
		/// instances or only general-type instances when ReadCounters pairs counters with the
		/// current instance.
		/// </summary>
		private const string AnySTR = "AnyInstance";
		private const string WebSTR = "WebInstance";
		private const string GeneralSTR = "GeneralInstance";

		/// <summary>
		/// Text forms of PerfCounterType, used both when parsing counter definitions and when
		/// rendering the type attribute.
		/// </summary>
		private const string AvgSTR = "AVG";
		private const string MaxSTR = "MAX";
		private const string MinSTR = "MIN";
		private const string SumSTR = "SUM";

		private const string Separator    = "\t";
		/// <summary>
		/// Written as the value of a static counter slot that has no counter for the instance, so
		/// the remaining slots keep their positions.
		/// </summary>
		private const string NotApplicable = "-1";

		#endregion

		//////////////////////////////////////////////////////////////////////////////
		//////////////////    Files    ///////////////////////////////////////////////
		//////////////////////////////////////////////////////////////////////////////
		private const string SERVER_FILE_EXT = "server_stat";
		private const string DYNAMIC_FILE_EXT = "dynamic_stat";
		private const string STATIC_FILE_EXT = "static_stat";
		/// <summary>
		/// Appended to a data file's full name to get its companion marker file. FilesCleanup
		/// deletes the marker together with the data file.
		/// </summary>
		private const string OK_SUFFIX = "_ok";
		private const string XML_SUFFIX = ".xml";
		private const string XML_OK_SUFFIX = ".xml_ok";

		#region performance reading

		// CPU and memory snapshot of a process
		[DllImport("welsadex_c_utils.dll")]
		private static extern bool getProcessSnapShot(string pName, int pid, ref processData2_t pData);

		// Number of CPU's
		[DllImport("welsadex_c_utils.dll")]
		private static extern int getNumOfCPUs();

		// get total physical memory on machine
		[DllImport("welsadex_c_utils.dll")]
		private static extern int getTotalMmeory();

		[DllImport("kernel32.dll", CharSet=CharSet.Auto, SetLastError=true)]
		private static extern bool SetEnvironmentVariable(string lpName,string lpValue);

		[DllImport("kernel32.dll", CharSet=CharSet.Auto, SetLastError=true)]
		// 64 bit compatible to kernel32.dll
		private static extern Int64 GetDiskFreeSpaceEx(String lpDirectoryName,ref Int64 lpFreeBytesAvailableToCaller,ref Int64 lpTotalNumberOfBytes,ref Int64 lpTotalNumberOfFreeBytes);

		#endregion

		/// <summary>
		/// Matching is exact and case-sensitive. For example, "avg" or an unknown string falls
		/// through to SUM, as does "SUM" itself.
		/// </summary>
		private static PerfCounterType CounterTypeFromString(string str)
		{
			switch (str)
			{
				case AvgSTR:
					return PerfCounterType.AVG;

				case MaxSTR:
					return PerfCounterType.MAX;

				case MinSTR:
					return PerfCounterType.MIN;

				case SumSTR:
					return PerfCounterType.SUM;
			}

			return PerfCounterType.SUM;
		}

		/// <summary>
		/// Rebuilds the availability list from the parsed instances file under the writer lock, one
		/// AvailabilityObject per entry. The entry whose name equals InstanceName becomes
		/// currentAvailabilityObject. If no entry matches, the previous value, or null on the first
		/// run, stays in place.
		/// </summary>
		private static void InitializeAvailability()
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"In InitializeAvailability...");
			string currentInstName = null;
			try
			{
				// read and parse availability file
				InstancesXml.Load();
				
				// create availability object for each instance entry
				rwlAvailList.AcquireWriterLock(-1);
				try
				{
					// empty the availability objects list (only start fresh)
					availabilityObjectsArrayList.Clear();

					int ind;
					AvailabilityObject newInst;
					foreach (InstancesXml.instanceData currentInst in InstancesXml.InstancesHash.Values)
					{
						// create new instance
						newInst = new AvailabilityObject();
						// setting the basic parameters
						newInst.instanceName = currentInst.name;
						newInst.instanceID = currentInst.id;
						newInst.enabled = currentInst.enabled;
						newInst.perfInstanceName = currentInst.perfName;
						newInst.parameter = currentInst.parameter;

						try
						{
							// default assignement - not set
							newInst.availProcessFullName = currentInst.availProcess;
							// A null availProcess makes this Equals call throw. The catch below
							// then stores an empty string, which later code reads as "no
							// availability process configured".
							if (!newInst.availProcessFullName.Equals(""))
							{
								// Lowercased before the extension is removed. For example,
								// "W3WP.exe" gives a full name of "w3wp.exe" and a process name of
								// "w3wp". A bare ".exe" (index 0) is kept whole.
								newInst.availProcessFullName = newInst.availProcessFullName.Trim().ToLower();
								ind = newInst.availProcessFullName.LastIndexOf(".exe");
								if (ind > 0)
									newInst.availProcessName = newInst.availProcessFullName.Remove(ind,(newInst.availProcessFullName.Length-ind));
								else
									newInst.availProcessName = newInst.availProcessFullName;

							}
						}
						catch
						{
							newInst.availProcessFullName = "";
						}

						// strip the .exe extension from the exe name
						String exeN = currentInst.exeName;
						// The search uses a lowercased copy but Remove works on the original, so
						// "MyApp.EXE" becomes "MyApp" with its case kept.
						ind = exeN.ToLower().LastIndexOf(".exe");
						if (ind > 0)
							newInst.processName = exeN.Remove(ind,exeN.Length-ind);
						else
							newInst.processName = exeN;

						newInst.path = currentInst.path;
						// The path is concatenated without a separator. For example, "C:\Apps\"
						// plus "Svc" gives "c:\apps\svc.exe", which is later compared with each
						// process's lowercased MainModule file name.
						newInst.fullProcessName = (newInst.path + newInst.processName + ".exe").ToLower();

						// setting instance type 
						newInst.instanceType = currentInst.type;

						availabilityObjectsArrayList.Add(newInst);
						logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"InitializeAvailability: read instance entry:  instance="+newInst.instanceName+" FullProcessWithPath=" + newInst.fullProcessName+" path="+ 						                        newInst.path+" type="+newInst.instanceType);
						currentInstName = newInst.instanceName;
						
						// Only the entry for this agent's instance is remembered. The others stay
						// in the list for static-counter output and clearing.
						if (InstanceName == newInst.instanceName)
						{
							currentAvailabilityObject = newInst;
						} 
					}
				}
				finally
				{
					rwlAvailList.ReleaseWriterLock();
				}
			}
			catch (Exception e)
			{
				// The last successfully read entry is logged to help locate the bad one. The
				// exception is rethrown to InitializeOnce, which logs it and carries on.
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Exception while reading instances from: " + InstancesXml.InstancesFileName + ", ex=" + e);
				if (currentInstName != null)
				{
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"The last instance entry that was read from instances.xml is: " + currentInstName);
				}
				throw;
			}
		}

		// *************  handles old (15) or new (31) process name format  **************
		private static String GetFirst15Chars(String original)
		{
			// Strings of 15 characters or fewer are returned unchanged. Longer ones keep
			// characters 0 to 14 only.
			if (original.Length <= 15)
				return original;
			else
				return original.Substring(0,15);
		}
		
		/// <summary>
		/// Turns counter XML elements into CounterObjects under the counter-list writer lock. Each
		/// element must have explain-text, type, category, name and instance-string, and non-server
		/// ones also need I3-instance. A missing attribute makes .Value throw, and the exception
		/// leaves after the lock is released. For static counters, each element adds exactly one
		/// entry, a counter or null, to the current instance's staticCountersList.
		/// </summary>
		private static void ReadCounters(XmlNodeList counters, bool staticCounters, bool serverCounters)
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,0,"In ReadCounters...");
			rwlCountersList.AcquireWriterLock(-1);
			try
			{	
				CounterObject newCounterObj, i3Counter;
				AvailabilityObject availObj;
				
				foreach (XmlNode counter in counters)		
				{
					newCounterObj = new CounterObject();
					newCounterObj.description  = counter.Attributes["explain-text"].Value.ToString().Trim();
					newCounterObj.type			   = CounterTypeFromString(counter.Attributes["type"].Value.ToString().Trim());
					newCounterObj.category		   = counter.Attributes["category"].Value.ToString().Trim();
					newCounterObj.name			   = counter.Attributes["name"].Value.ToString().Trim();
					newCounterObj.instanceStr	   = counter.Attributes["instance-string"].Value.ToString().Trim();
					// Default for the case where the use-process-name attribute is missing or
					// cannot be parsed; the catch below repeats it.
					newCounterObj.useProcessName = true;

					// Counters whose category is absent on this machine are dropped at load time; a
					// static one keeps its slot (n/a), so the later static counters keep their positions.
					if (!PerformanceCounterCategory.Exists(newCounterObj.category))
					{
						logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Skipping setting counter " +  newCounterObj.GetCounterFullName() + " because its category does not exist on this server");
						if ((staticCounters == true) && (serverCounters == false))
							currentAvailabilityObject.staticCountersList.Add(null);
						continue;
					}


					newCounterObj.availObj = null;

					try
					{
						// A missing attribute gives a null node and an unparsable one makes
						// ToBoolean throw. Both end in the catch, which keeps process-name
						// sampling on.
						newCounterObj.useProcessName = Convert.ToBoolean(counter.Attributes["use-process-name"].Value.Trim());
					}
					catch
					{
						newCounterObj.useProcessName = true;
					}

					
					if (counter.Attributes["multi-instances-prefix"] != null)
					{
						// A prefix selects sampling over every perfmon instance whose name starts
						// with it. This overrides process-name sampling, and
						// RefreshMultiInstanceCounters builds the actual instances.
						newCounterObj.multiInstancePrefix = counter.Attributes["multi-instances-prefix"].Value.ToString().Trim();
						newCounterObj.useMultiInstance = true;			// Another option - multi instance, that can be used
						newCounterObj.useProcessName = false;			// stop sample with more than one performance instance
					}
					else
					{
						newCounterObj.multiInstancePrefix = "";
					}
					
					// If using ProcessName, then we're using multi-instance.
					if (newCounterObj.useProcessName)
						newCounterObj.useMultiInstance = true;

					// Set only when the attribute is present. Without it, the value from
					// CounterObject's own initialisation is used.
					if (counter.Attributes["write-to-log"] != null)
					{
						newCounterObj.writeToLog = Convert.ToBoolean(counter.Attributes["write-to-log"].Value.Trim());
					}

					if (serverCounters == false)
					{
						// Per-instance counters also need I3-instance, and they set exactly one of
						// staticFormat or dynamicFormat. That choice decides which XML section
						// renders them.
						newCounterObj.I3instance	 = counter.Attributes["I3-instance"].Value.ToString().Trim();
						if (staticCounters == true)
						{
							newCounterObj.staticFormat = true;
							staticFlag = true;
						}
						else
						{
							newCounterObj.dynamicFormat = true;
							dynamicFlag = true;
						}
						/* Note: If the Counter is In the Static Counters first list, or in the DynamicCountersList then
							it must be added to this new list. This agent's current instance only! */

						// get .NET instance
						rwlAvailList.AcquireReaderLock(-1);
						try
						{
							// A counter is paired only with this agent's instance. It matches if
							// instance-string equals the process name, if I3-instance is
							// AnyInstance, if it is WebInstance and the instance type is TYPE_WEB,
							// or if it is GeneralInstance and the type is TYPE_GENERAL.
							availObj = currentAvailabilityObject;
							i3Counter = null;
							if ((newCounterObj.instanceStr.Equals(availObj.processName)) || 
								((newCounterObj.I3instance.Equals(AnySTR)) || 
								( (newCounterObj.I3instance.Equals(WebSTR)) && (availObj.instanceType.Equals(InstancesXml.TYPE_WEB)) ) || 
								(	(newCounterObj.I3instance.Equals(GeneralSTR)) && (availObj.instanceType.Equals(InstancesXml.TYPE_GENERAL)) )
								) 
								)
							{
								// .NET instance found, so copy CounterObject
								i3Counter = newCounterObj.Duplicate();
								// The XML-level object is not stored. Only this per-instance copy,
								// linked to its availability entry, enters the lists.
								i3Counter.availObj = availObj;
								// Change name in CountersList to .NET instance - if using ProcessName, else, type's name
								if (newCounterObj.useProcessName)
								{
									// The perfmon instance becomes the process name, or the
									// configured perf instance name when one is set. For example,
									// process "svc" with perfName "svc_2" samples instance
									// "svc_2".
									i3Counter.instanceStr = availObj.processName;
									// per perf counter, not whole process
									if (availObj.perfInstanceName.Equals("") == false)
									{
										i3Counter.instanceStr = string.Copy(availObj.perfInstanceName);
									}
								}
								i3Counter.realI3instance = availObj.instanceName;
								i3Counter.I3Type = availObj.instanceType;
								i3Counter.I3InstanceID = availObj.instanceID;

								// Cleared so that the keep-or-drop test below reflects only this
								// construction attempt.
								i3Counter.perfCounter = null;
								i3Counter.multiInstancePerfCounters = null;

								////////////////////////////////////////////
								//     Create Counter Structure
								///////////////////////////////////////////
								if (newCounterObj.multiInstancePrefix.Equals("") == true)
								{	// Not Multi Instance. Will create only 1 instance.
									try
									{
										// A read-only counter for the resolved instance. A failure
										// is logged and leaves perfCounter null, which drops the
										// object from the sampled list below.
										i3Counter.perfCounter = new PerformanceCounter(i3Counter.category, i3Counter.name, i3Counter.instanceStr, true);
									}
									catch (Exception e)
									{
										logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Creating counter " + newCounterObj.name +"["+newCounterObj.category+ "] failed, ex="+e.Message);
									}
								}

								// only create calss counter object, if regular perfCounter creation (no acception during initialization)
								// or if multi instance accepted
								if ((i3Counter.perfCounter != null) || 
									(i3Counter.multiInstancePrefix.Equals("") == false))
								{
									// Kept if a single counter was built or if it is prefix-based;
									// prefix counters get their instances later. A process-name
									// counter whose creation failed is still recorded in the
									// multi-instance and static lists below, but it is not
									// sampled.
									counterObjectsArrayList.Add(i3Counter);
								}

								if (i3Counter.useMultiInstance == true)
								{	// Using PerfName, so Multi Instances are possible
									// Process-name and prefix counters both go here, so
									// SetMultiInstanceCounters and RefreshMultiInstanceCounters
									// can each pick their own kind.
									multiInstanceArrayList.Add(i3Counter);
								} 
									
								// add counter reference to static counters list
								if (staticCounters == true)
								{
									// Appended in element order, so slot N of the list corresponds
									// to the Nth static counter element.
									availObj.staticCountersList.Add(i3Counter);
								}
									
							}
							else if (staticCounters == true)
							{
								// If not match, add null reference
								availObj.staticCountersList.Add(null);
							}
						}
						finally
						{
							// The reader lock on the availability list is released for every
							// element, whether or not it matched.
							rwlAvailList.ReleaseReaderLock();
						}
					}
				
						
					// 'if' - entry is of type server counter
					else
					{
						// one PC instance per server instance (not per process).
						newCounterObj.useProcessName = false;
						// Server counters always use one machine-wide instance given literally by
						// instance-string. They never take part in process-name or prefix
						// expansion.
						newCounterObj.useMultiInstance = false;
						newCounterObj.multiInstancePrefix = "";
						
						// Server counters have no availability object, so GetCounterValue samples
						// them regardless of any instance's state.
						newCounterObj.serverFormat = true;
						serverFlag = true;

						newCounterObj.perfCounter = null;
						newCounterObj.multiInstancePerfCounters = null;

						try
						{
							newCounterObj.perfCounter = new PerformanceCounter
								(newCounterObj.category, newCounterObj.name, newCounterObj.instanceStr, true);
						}
						catch (Exception e)
						{
							logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Creating counter " + newCounterObj.name + "[" + newCounterObj.category + "] failed, ex="+e.Message);
						}
						if (newCounterObj.perfCounter != null)
						{
							// Unlike static counters, a server counter that fails to build leaves
							// no placeholder. It is simply missing from the output.
							counterObjectsArrayList.Add(newCounterObj);
						}
					}
				}

			}
			finally
			{
				rwlCountersList.ReleaseWriterLock();
			}
		}
		
		/// <summary>
		/// Needs CollectorXml already loaded and PerfCountersXml initialised, so InitializeOnce
		/// calls it after both. Its failure is logged and rethrown.
		/// </summary>
		private static void InitializeConfiguration()
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"In InitializeConfiguration...");
			try
			{
				// Load Config file and get its data from collector.xml
				PerfCountersXml.VerifyFile();
				PerfCountersXml.Load();

				// These three limits come from the collector configuration and replace the field
				// defaults.
				maxFilesThreshold = CollectorXml.StatsMaxFilesCleanupThreshold;
				minFreeDiskspace  = CollectorXml.MinFreeDiskspace;
				maxPerfmonInstanceNum	  = CollectorXml.StatsMaxPerfmonInstanceNum;
				
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"maxFilesThreshold=" + maxFilesThreshold + ", minFreeDiskspace=" + minFreeDiskspace + "MB");
			}
			catch (Exception e)
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Exception while parsing sampling and cleanup configuration, ex=" + e);
				throw;
			}
		}


		/// <summary>
		/// Rebuilds the counter state in a fixed order. It first resets each instance's static
		/// list, the format flags and the counter list. It then loads server counters, then dynamic
		/// counters from the perf-counters file, then static counters from StaticCounters.xml.
		/// Errors in either part are logged and rethrown, and a missing static file throws
		/// FileNotFoundException to the caller.
		/// </summary>
		private static void InitializeCounters()
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"In InitializeCounters...");
			try
			{
				PerfCountersXml.VerifyFile();
				PerfCountersXml.Load();

				XmlDocument doc = PerfCountersXml.PerfCountersXmlDoc;
				XmlElement root = doc.DocumentElement;

				// clear static counters list
				rwlAvailList.AcquireReaderLock(-1);
				try
				{
					foreach(AvailabilityObject availObj in availabilityObjectsArrayList)
					{
						// A fresh list per instance, so that the static entries added by
						// ReadCounters start again at slot 0.
						availObj.staticCountersList = new ArrayList();
					}
				}
				finally
				{
					rwlAvailList.ReleaseReaderLock();
				}

				// Reset so that only counters loaded in this pass enable their XML sections.
				staticFlag = false;
				dynamicFlag = false;
				serverFlag = false;
				rwlCountersList.AcquireWriterLock(-1);
				try
				{
					counterObjectsArrayList.Clear();    // re-init server counter list
				}
				finally
				{
					rwlCountersList.ReleaseWriterLock();
				}

				// 1. get list of server counters (if any configured), and validate them
				XmlNodeList counters = root.SelectSingleNode("server-counters").SelectNodes("child::*");
				ReadCounters(counters, false, true);
				// The count is cumulative because every kind is added to the same list. The
				// dynamic and static counts below therefore include the earlier kinds.
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Init server counters list was finished, count=" + counterObjectsArrayList.Count);

				// 2. get list of dynamic counters (if any configured), and validate them
				counters = root.SelectSingleNode("dynamic-counters").SelectNodes("child::*");
				ReadCounters(counters, false, false);
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Init dynamic counters list was finished, count=" + counterObjectsArrayList.Count);

				// 3. get list of multiple counters (that are a part of 1 or 2 above)
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Number of multi-instance counters=" + multiInstanceArrayList.Count);
			}
			catch (Exception e)
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Exception while initializing counters from: " + PerfCountersXml.PerfCountersXmlFileName + ", ex=" + e);
				throw;
			}
			
			
			String I3ConfigPath = I3RootFolder + "\\products\\dotnet\\config";

			// Read the static counters:
			String fileName = I3ConfigPath + @"\StaticCounters.xml";
			// For a root of "C:\I3", this resolves to
			// "C:\I3\products\dotnet\config\StaticCounters.xml".
			FileInfo fi = new FileInfo(fileName);
			if (fi.Exists == false)
				throw new FileNotFoundException(fileName + " does not exist");

			// 4. get list of static counters (if any configured), and validate them
			try
			{
				XmlDocument doc = new XmlDocument();
				// With no resolver, the document load does not fetch external DTDs or entities
				// referenced by the file.
				doc.XmlResolver = null;
				doc.Load(fileName);
				XmlElement root = doc.DocumentElement;

				// Every child element of the root is read as one static counter, in document
				// order.
				XmlNodeList counters = root.SelectNodes("child::*");
				ReadCounters(counters, true, false);
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Init static counters list was finished, count=" + counterObjectsArrayList.Count);
			}
			catch (Exception e)
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Exception while initializing static counters from: " + fileName + ", ex=" + e);
				throw;
			}
		}

		// read general collector settings from already loaded and parsed collector.xml
		private static void SetLocalsFromCollectorConfig()
		{
			// CollectorLib and CollectorXml were already handed the earlier wrapper in
			// InitializeOnce. PerfCountersXml is initialised after this and receives whichever
			// wrapper is current.
			extendedLog = CollectorXml.StatsExtendedLog;
			disableLogger = CollectorXml.StatsDisableLogger;
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Stats Collector settings:  disableLogger= " + disableLogger+" extendedLog=" + extendedLog);
			// if collector's own logger is disabled, replace LogWrapper with a default instance (not using Logger instance)
			if (disableLogger)
				logWrapper = new LogWrapper();
		}


		// This function will confirm that perf counters are enabled in registry (else, no perf. data can be collected)
		private static bool TestPerfRegistry()
		{
			// Returns false only when the registry value exists and equals integer 1. A missing
			// branch, a missing or non-integer value (the cast throws), or any other exception
			// returns true, so collection goes ahead. For example, a value of 0 returns true.
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"In TestPerfRegistry...");
			try
			{
				// open registry branch
				RegistryKey regKey = Registry.LocalMachine.OpenSubKey (perfRegistryBranch);
				if (regKey == null)
				{
					// this case is weird - we never expect not to find the branch, but just in case, we wont block the agent
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Cound not find registry branch " + perfRegistryBranchKeyFull + " - assuming performance counters are enabled");
					return true;  // assume performance counters are enabled
				}
				// try to get the disable/enable subkey
				object obValue;
				int perfVal;
				try
				{
					obValue = regKey.GetValue(perfRegistryKey);
					// Unboxing a null or a non-int value throws here, and the catch treats that as
					// enabled.
					perfVal = (int)obValue;
				}
				catch
				{
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0, "Cound not get value of registry key " + perfRegistryBranchKeyFull+" - assuming performance counters are enabled");
					return true;  // assume performance counters are enabled
				}
				
				// value found, check if it says "1", meaning, disabled
				if ((perfVal) == 1)
				{
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.WARNING,8030014,"Indepth/.NET agent Statistics will not be monitored because performance counters are disabled in registry. Please use welsadex_registry utility to enable performance counters.");
					return false;  // not enabled!
				}
				else
				{
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0, "Pefromance counters are enabled in registry: " + perfRegistryBranchKeyFull);
					return true; // enabled = 0
				}
			}
			catch (Exception e)
			{
				// error while trying to read registry
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Exception while reading registry, assuming performance counters are enabled, ex=" + e);
				return true; // assume performance counters are enabled
			}
		}


		// This function initializes the programm once for all the application use
		// (after it, it can run multiple times for refreshes of some of the config.)
		private static void InitializeOnce()
		{
			// Fixes the thread's culture so that values formatted with "{0:0.##}" use a dot as the
			// decimal separator, for example "12.5".
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

			String siteAddress = null, errorMessage = null;
			int sitePort = 0;
			// Only localHostName is kept. The site address, port and error message returned by the
			// call are not used.
			I3HttpRequestorWrapper.I3GetSiteData(I3RootFolder, out siteAddress, out sitePort, out localHostName, out errorMessage);

			try 
			{
				// init logger
				LoggerConfig loggerConf = 
					new LoggerConfig("com.alvovio.apm.i4dotnet.collector.stats",
					"DN",
					"DNCOL",
					"",
					"DN", "");
				// log all to single file, no per-day subfolders (overlapping between same process/instance from previous day if not quit before midnight)
				loggerConf.setUseSubFolders(false);
				
				// If logger creation fails, the exception is logged through the default wrapper
				// and initialisation continues with it.
				I3Logger = new Alvovio.APM.I4DotNet.Collector.InfraWrappers.Logger(loggerConf);
				logWrapper = new LogWrapper(I3Logger);
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,MSG_ID_I3_LOG_CONF,"Indepth/.NET agent %s have configured I3 log, I3 root folder is %s",AGENT_NAME,I3RootFolder);
			}
			catch (Exception e)
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR,"Exception at I3 logger init :" + e);
			}
			
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"In InitializeOnce...");
			
			try
			{
				// The order matters. CollectorXml must be loaded before
				// SetLocalsFromCollectorConfig and InitializeConfiguration read it, and
				// InstancesXml must be initialised before InitializeAvailability loads it. Any
				// exception stops the sequence here and is only logged, so GlobalInitOnce goes on
				// with partial state.
				CollectorLib.Init(I3RootFolder, logWrapper);
				CollectorXml.Init(I3RootFolder, logWrapper, AGENT_NAME);
				CollectorXml.Load();					// parse collector config file
				SetLocalsFromCollectorConfig();			// use parsed config file to set local parameters (disable logger, etc.)

				PerfCountersXml.Init(I3RootFolder, logWrapper);
				InstancesXml.Init(I3RootFolder);

				// Native lookups. totalMemory is in MB and becomes the divisor of each process's
				// memory percentage.
				numProcessors = getNumOfCPUs();
				totalMemory = getTotalMmeory();
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"numProcessors=" + numProcessors +", totalMemory=" + totalMemory + "MB");
				InitializeConfiguration();

				InitializeAvailability();

			}
			catch(Exception e)
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Exception at stats collector init, ex=" + e);
			}
		}

		/// <summary>
		/// Reloads only the counters, and only when VerifyFile returns true. An exception from
		/// VerifyFile counts as not verified. Counters are not reloaded while perf is disabled.
		/// </summary>
		private static void ReInit()
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "In ReInit...");
			bool verified = false;
			try
			{
				verified = PerfCountersXml.VerifyFile();
			}
			catch (Exception e)
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Exception at ReInit, ex=" + e);
			}
			if (verified)
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Going to ReInit only Counters");
				if (!disablePerf)
					InitializeCounters();
			}
		}
		
		/// <summary>
		/// Returns one reading, or -1 meaning "no value"; callers skip -1, so a real reading of
		/// exactly -1 is indistinguishable. Server counters (no availability object) are always
		/// read. Per-instance counters are read only when their instance is enabled and alive in
		/// the current sample.
		/// </summary>
		private static float GetCounterValue(CounterObject counterObj)
		{
			float fVal = -1;
			try
			{
				bool	samplePc = true;

				// Sanity check: see if using the correct instance for this i3 instance:
				// Server counters don't have Availability objects, hence null test to make sure 
				//    we're not sampling a sever CounterObject
				if (counterObj.availObj == null)
				{
					// server counter, no AvailabilityObject, skip
					if (counterObj.writeToLog)
						logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,0,"GetCounterValue: No availability object set for counter " + counterObj.GetCounterFullName());
				}
				else if (counterObj.availObj.enabled)
				{
					// instance of counter is enabled
					if (counterObj.availObj.aliveCurrent == false)
					{
						if (counterObj.writeToLog)
							logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,0,"GetCounterValue: Not sampling instance " + counterObj.realI3instance + " for counter " + counterObj.GetCounterFullName() + " because it is down.");
						// aliveCurrent is set only by the process-matching branch of
						// SampleAvailability. A web instance found alive through the IIS fallback
						// alone is therefore not sampled.
						samplePc = false;
					}
				} 
				else
				{
					if (counterObj.writeToLog)
						logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,0,"GetCounterValue: Not sampling instance " + counterObj.realI3instance + " for counter " + counterObj.GetCounterFullName() + " because the instance is disabled.");
					samplePc = false;
				}

				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,0,"GetCounterValue: Sampling .NET instance " + counterObj.realI3instance +" for multi-instance counter " + counterObj.GetCounterFullName()+"samplePc: "+samplePc+"counterObj.useMultiInstance"+counterObj.useMultiInstance);

				if (samplePc)
				{
					if (counterObj.useMultiInstance)
					{
						if  (counterObj.multiInstancePerfCounters != null)
						{
							int numberInstances = 0;
							if (counterObj.useProcessName)
							{
								// Process-name counters read as many numbered instances as
								// processes were matched. For example, 3 running processes read
								// "svc", "svc#1" and "svc#2". If that count exceeds the array
								// length, indexing throws and the outer catch returns -1.
								numberInstances = counterObj.availObj.currentExecutions;
							} 
							else
							{
								numberInstances = counterObj.multiInstancePerfCounters.Length;
							}
							if (counterObj.writeToLog)
								logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,0,"GetCounterValue: Sampling .NET instance " + counterObj.realI3instance + " for multi-instance counter " + counterObj.GetCounterFullName() + ", number of PC instances=" + numberInstances);

							float newvalue;
							// MAX and MIN start from the first value read.
							newvalue = 0;
							// The first successful reading seeds MAX and MIN, so a start value of
							// 0 does not win. For example, MAX over 5, 9 and 3 gives 9.
							bool first = true;
							logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,0,"GetCounterValue: Sampling .NET instance " + counterObj.realI3instance + " for multi-instance counter " + counterObj.GetCounterFullName() + ", number of PC instances=" + numberInstances);
							for (int i = 0; i < numberInstances; i ++)
							{
								
								PerformanceCounter pf = counterObj.multiInstancePerfCounters[i];

								float	pcVal = -1;
								try
								{
									// A single failed instance becomes -1 and is left out of the
									// aggregate, and the other instances are still read.
									pcVal = pf.NextValue();
								}
								catch
								{
									pcVal = -1;
								}

								if (pcVal != -1)		// sanity check to prevent exception that shouldn't be thrown anyway.
								{
									if (counterObj.type.Equals(PerfCounterType.SUM))
									{
										newvalue += pcVal;
									}
									else if (counterObj.type.Equals(PerfCounterType.AVG))
									{
										logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,0, " ** for counter " + counterObj.GetCounterFullName() + ", pcVal=" + pcVal);
										newvalue += pcVal; // divided by the number of PC instances below
									}
									else if (counterObj.type.Equals(PerfCounterType.MAX))
									{
										if (first || pcVal > newvalue) 
											newvalue = pcVal;
									}
									else if (counterObj.type.Equals(PerfCounterType.MIN))
									{
										if (first || pcVal < newvalue) 
											newvalue = pcVal;
									}
									first = false;
								}
							}

							if (counterObj.type.Equals(PerfCounterType.AVG))
							{
								logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,0,"GetCounterValue: sample .NET instance " + counterObj.realI3instance + " for multi-instance counter " + counterObj.GetCounterFullName() +"pcNum"+numberInstances +" tempVal:"+newvalue);
								// The divisor is numberInstances, including instances whose read
								// failed. For example, readings 10, 20 and 30 over 3 instances
								// give 60 / 3 = 20.
								newvalue = newvalue/(float)numberInstances;
							}

							fVal = newvalue; 
						}
						else
						{
							if (counterObj.useProcessName)
							{
								// A process-name counter with no instance array falls back to its
								// single counter. If that counter is null, the exception ends in
								// the catch and -1 is returned.
								fVal = counterObj.perfCounter.NextValue();
							}
							else
							{
								// A prefix counter whose instance array is still null, which is
								// the case before the first RefreshMultiInstanceCounters call,
								// yields -1.
								if (counterObj.writeToLog)
									logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,0, "GetCounterValue: Cannot sample .NET instance " + counterObj.realI3instance + " for multi-instance counter " + counterObj.GetCounterFullName());
							}
						}
					}
					else
					{
						// Server counters and other single-instance counters are read directly
						// from perfCounter.
						fVal = counterObj.perfCounter.NextValue();
					}
					if (counterObj.writeToLog)
						logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,0,"GetCounterValue: .NET Instance " + counterObj.realI3instance + ", " + counterObj.GetCounterFullName() + "=" + fVal); // Only use counter names when appropriate
					} // if samplePc	
			}
			/////////////////               Data Entry                      ////////////
			/// The following catches errors relating to non-existent counter name   ///
			////////////////////////////////////////////////////////////////////////////
			catch(Exception e)
			{
				if (counterObj.writeToLog)
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,0,"GetCounterValue: Can not use counter " + counterObj.GetCounterFullName() + " counter_instance="+counterObj.instanceStr+", ex="+e.ToString());
				// Any failure, including an instance that no longer exists, turns into the -1
				// sentinel.
				fVal = -1;
			}
			return fVal;
		}
		
		/// <summary>
		/// Reads every listed counter under the reader lock and updates its stored values; -1
		/// readings leave a counter unchanged. The stored values hold the latest reading rather
		/// than a running total. SUM and AVG overwrite sum, MAX overwrites max, MIN overwrites min,
		/// and count only records how many readings were taken.
		/// </summary>
		private static void SampleCounters()
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER,0,"In SampleCounters...");
			rwlCountersList.AcquireReaderLock(-1);
			try
			{
				float	val;
				foreach (CounterObject current in counterObjectsArrayList)
				{
					val = GetCounterValue(current);
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,0,"current.GetCounterFullName:" + current.GetCounterFullName() + " current.GetType:" + current.type + " val:" + val); 
					if (val != -1)							// sanity to eliminate situations where counter disable in registry. Converter says not valid->0 performance data
					{
						// The init path is only reached during the first PerformSamples call, for
						// an instance that is alive now but was not alive in the previous sample.
						if (((current.availObj != null) && (!alreadyCalculatedPerfSamples)) && 		// first time sampling
							(current.availObj.aliveCurrent) && (!current.availObj.aliveLast))			// first time during instance existing life
						{
							current.init = true;
						}

						if (current.init) 
						{
							current.init = false;
							// On init a SUM counter starts from 0 rather than the reading, so its
							// first reported value is 0. For example, readings 42 then 50 report
							// 0, then 50.
							if (current.type != PerfCounterType.SUM)
								current.sum = val;
							else current.sum = 0;
							current.max = val;
							current.min = val;
							current.firstValue = val;
							current.count = 1;
						}
						else 
						{
							if (current.type == PerfCounterType.SUM) 
							{
								current.sum = val;
							} 
							else if (current.type == PerfCounterType.AVG) 
							{
								current.sum = val; // instance count already taken into account when sampling
							}
							else if (current.type == PerfCounterType.MAX) 
							{
								current.max = val;
							}
							else if (current.type == PerfCounterType.MIN) 
							{
								current.min = val;
							}
							current.count++;
						}
					} // if (value != -1)
				} // for loop through counters list
			}
			finally
			{
				rwlCountersList.ReleaseReaderLock();
			}
		}	// function

		/// <summary>
		/// Zeroes the stored values of per-instance counters whose instance is not alive.
		/// GlobalGenerateCountersXmlOutput calls ClearAvailability first, which sets aliveCurrent
		/// to false on every entry. In that flow, every counter with an availability object is
		/// reset, while server counters keep their values.
		/// </summary>
		private static void ClearCounters()
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER,"In ClearCounters...");

			// if no relevant instances were found running, reseting the .NET instance's relevant counters
			rwlCountersList.AcquireReaderLock(-1);
			try
			{
				foreach(CounterObject current in counterObjectsArrayList)
				{
					if (current.availObj != null &&
						current.availObj.aliveCurrent == false)
					{
						current.sum = 0;
						current.max = 0;
						current.min = 0;
						current.count = 0;
						current.firstValue = 0;
					} 
				}
			}
			finally
			{
				rwlCountersList.ReleaseReaderLock();
			}
		} // ClearCounters()

		/// <summary>
		/// Inverse of CounterTypeFromString. Any other enum value renders as "SUM".
		/// </summary>
		private static string GetTypeString(PerfCounterType counterType)
		{
			PerfCounterType pcType = counterType;
			switch (pcType)
			{
				case PerfCounterType.AVG:
					return AvgSTR;
				case PerfCounterType.MAX:
					return MaxSTR;
				case PerfCounterType.MIN:
					return MinSTR;
				case PerfCounterType.SUM:
					return SumSTR;
				default:
					return SumSTR;
			}
		}

		/// <summary>
		/// Chooses which stored value is reported. AVG and SUM report sum, because SampleCounters
		/// keeps the latest reading there; MAX reports max and MIN reports min.
		/// </summary>
		private static double GetSingleValue(CounterObject counterObj)
		{
			switch (counterObj.type)
			{
				case PerfCounterType.AVG:
					return counterObj.sum;
				case PerfCounterType.MAX:
					return counterObj.max;
				case PerfCounterType.MIN:
					return counterObj.min;
				case PerfCounterType.SUM:
					return counterObj.sum;
				default:
					return counterObj.sum;
			}
		}

		/// <summary>
		/// Zeroes the per-cycle accumulators of every instance and marks them not alive. aliveLast
		/// and processList are left alone, so each process's previous CPU time survives into the
		/// next CPU calculation.
		/// </summary>
		private static void ClearAvailability()
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"In ClearAvailability...");

			// reseting the availability values of all instances
			rwlAvailList.AcquireReaderLock(-1);
			try
			{
				foreach(AvailabilityObject availObj in availabilityObjectsArrayList)
				{
					availObj.aliveness = 0;
					availObj.executions = 0;
					availObj.currentExecutions = 0;
					availObj.aliveCurrent = false;
					availObj.iisAliveCurrent = false;
					availObj.CpuUsage = 0;
					availObj.MemorySum = 0;
					availObj.MemoryUsage = 0;
				}
			}
			finally
			{
				rwlAvailList.ReleaseReaderLock();
			}
		}




		//======================================================================
		// Produce STAMP file - Stamp file for all platforms
		//
		//======================================================================
		private static void ProduceStamp(string stampFileName)
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER,"In ProduceStamp...");


			FileInfo		stampFile = null;
			StreamWriter	stampWriter = null;
			try
			{
				// CreateNew throws if the file already exists. That error and any other is only
				// logged, so an existing stamp is left as it is. The finally block closes the
				// writer, which leaves an empty file.
				stampFile   = new FileInfo(stampFileName);
				stampWriter = new StreamWriter(stampFile.Open(FileMode.CreateNew));
			}
			catch(Exception e)
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Exception while creating stamp file " + stampFileName + ", ex=" + e);
			}
			finally
			{
				if (stampWriter != null)
				{
					stampWriter.Close();
				}
			}
		}

		/// <summary>
		/// Availability XML is appended first, then metrics, into the same buffer. The caller
		/// therefore receives consecutive XML fragments rather than one rooted document.
		/// </summary>
		private static void ProduceXmlOutput(StringBuilder stringBuf)
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"In ProduceXmlOutput...");
			ProduceAvailXmlOutput(stringBuf);
		
			if (!disablePerf)
				ProducePerfXmlOutput(stringBuf);
		}

		/// <summary>
		/// Builds a metrics element with the executions count, then one child per rendered counter.
		/// Server counters are rendered when any are loaded. Dynamic counters are rendered for
		/// enabled instances. Static counters are grouped per enabled instance. Nothing is written
		/// when every instance is disabled, and any exception is only logged, which also leaves the
		/// buffer untouched.
		/// </summary>
		private static void ProducePerfXmlOutput(StringBuilder stringBuf)
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"In ProducePerfXmlOutput...");

			// The writer wraps the caller's StringBuilder, so content written to it is appended to
			// the caller's buffer.
			StringWriter stringWriter = new StringWriter(stringBuf);
			XmlTextWriter XmlWriterVar = new XmlTextWriter(stringWriter);

			XmlDocument doc = new XmlDocument();
						
			
			XmlElement rootNode = doc.CreateElement("metrics");  // set up a root node for the XML tree

			// Set executions count
			XmlAttribute attr = doc.CreateAttribute("executions");
			attr.Value = Convert.ToString(executions);
			rootNode.Attributes.Append(attr);

			// render counturs

			try
			{
				rwlCountersList.AcquireReaderLock(-1);
				try
				{
					foreach (CounterObject current in counterObjectsArrayList)
					{
						// Each counter carries only one format flag, so it lands in at most one
						// branch. Static counters match neither branch and appear only in the
						// counter-static section below.
						if ((serverFlag) && (current.serverFormat))
						{
							XmlElement counterNode  = doc.CreateElement("server-counter");
				
							XmlAttribute attrib = doc.CreateAttribute("server-name");
							attrib.Value = localHostName;
							counterNode.Attributes.Append(attrib);

							attrib = doc.CreateAttribute("description");
							attrib.Value = current.description;
							counterNode.Attributes.Append(attrib);

							attrib = doc.CreateAttribute("type");
							attrib.Value = GetTypeString(current.type);
							counterNode.Attributes.Append(attrib);
				
							attrib = doc.CreateAttribute("category");
							attrib.Value = current.category;
							counterNode.Attributes.Append(attrib);

							attrib = doc.CreateAttribute("name");
							attrib.Value = current.name;
							counterNode.Attributes.Append(attrib);

							attrib = doc.CreateAttribute("value");
							// "0.##" keeps at most two decimals and drops trailing zeros. For
							// example, 3.14159 gives "3.14" and 7 gives "7".
							attrib.Value = string.Format("{0:0.##}", GetSingleValue(current));
							counterNode.Attributes.Append(attrib);
			
							rootNode.AppendChild(counterNode);
						}
			
						else if ((dynamicFlag) && (current.dynamicFormat) && 
								current.availObj != null 
								&& current.availObj.enabled		// only report for enabled instances
							)
						{
							XmlElement counterNode1  = doc.CreateElement("dynamic-counter");

							XmlAttribute attrib = doc.CreateAttribute("server-name");
							attrib.Value = localHostName;
							counterNode1.Attributes.Append(attrib);

							attrib = doc.CreateAttribute("instance-name");
							attrib.Value = current.realI3instance;
							counterNode1.Attributes.Append(attrib);

							attrib = doc.CreateAttribute("instance-id");
							attrib.Value = Convert.ToString(current.I3InstanceID);
							counterNode1.Attributes.Append(attrib);

							attrib = doc.CreateAttribute("description");
							attrib.Value = current.description;
							counterNode1.Attributes.Append(attrib);

							attrib = doc.CreateAttribute("type");
							attrib.Value = GetTypeString(current.type);
							counterNode1.Attributes.Append(attrib);
							
							attrib = doc.CreateAttribute("category");
							attrib.Value = current.category;
							counterNode1.Attributes.Append(attrib);

							attrib = doc.CreateAttribute("name");
							attrib.Value = current.name;
							counterNode1.Attributes.Append(attrib);

							attrib = doc.CreateAttribute("value");
							attrib.Value = string.Format("{0:0.##}", GetSingleValue(current));
							counterNode1.Attributes.Append(attrib);

							rootNode.AppendChild(counterNode1);
						}
					} // for loop
				}
				finally
				{
					rwlCountersList.ReleaseReaderLock();
				}
				
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER,"producing server metrics was completed ");			

				// This check only logs. Whether the document is written is decided by the second
				// AllInstancesDisabled check further down.
				if (InstancesXml.AllInstancesDisabled)
				{
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Not producing server metrics because all instances on this server are disabled");
				}
				else
				{
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER,"producing server metrics was completed ");			
				}

				// put together the static counters metrics - population of value from availablity.staticCountersList
				if (staticFlag)
				{
				
					rwlAvailList.AcquireReaderLock(-1);
					try
					{
						foreach (AvailabilityObject availObj in availabilityObjectsArrayList)
						{
							// Disabled instances get no counter-static element. Enabled instances
							// other than the current one get an element with an empty
							// counter-list, because ReadCounters fills only the current instance's
							// list.
							if ((availObj != null) && (availObj.enabled)==false)
							{
								continue;	// no static counters for disabled instances
							}

							XmlElement availElem2 = doc.CreateElement("counter-static");				

							// Add Server Attribute
							XmlAttribute attrib = doc.CreateAttribute("server-name");
							attrib.Value = localHostName;
							availElem2.Attributes.Append(attrib);

							// Add .NET Instance Name Attribute
							attrib = doc.CreateAttribute("instance-name");
							attrib.Value = availObj.instanceName;
							availElem2.Attributes.Append(attrib);

							// Add .NET Instance ID Attribute
							attrib = doc.CreateAttribute("instance-id");
							attrib.Value = Convert.ToString(availObj.instanceID);
							availElem2.Attributes.Append(attrib);

							// add all the counter list
							XmlElement availElem3 = doc.CreateElement("counter-list");

							// Values are emitted in slot order, with -1 for empty slots. A
							// consumer therefore identifies each value by its position among the
							// static counter elements.
							foreach(CounterObject currentCounter in availObj.staticCountersList)
							{
								// add element of counters
								XmlElement availElem4 = doc.CreateElement("counter");
								
								attrib = doc.CreateAttribute("value");
								if (currentCounter != null)
								{
									// set counter value
									attrib.Value = string.Format("{0:0.##}", GetSingleValue(currentCounter));
								}
								else
								{
									// set "n/a" (no associated counter for this instance)
									attrib.Value = NotApplicable;
								}
								// actual setting of attribute to element
								availElem4.Attributes.Append(attrib);
								// actual adding of element to list of element
								availElem3.AppendChild(availElem4); 
							}
							// actual adding of container element to instance element
							availElem2.AppendChild(availElem3);

							rootNode.AppendChild(availElem2);
						}
					}
					finally
					{
						rwlAvailList.ReleaseReaderLock();
					}
				}
				

				if (InstancesXml.AllInstancesDisabled)
				{
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Not producing metrics because all instances on this server are disabled");
				}
				else
				{			
					// The root is attached and written only at this point. An exception anywhere
					// above leaves nothing in the buffer from this method.
					doc.AppendChild(rootNode); // append the root node to the XML
					doc.WriteContentTo(XmlWriterVar);		// write into buffer
					XmlWriterVar.Flush();
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER,"producing metrics was completed ");
				}
			}
			catch(Exception e)
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Exception while writing stats output, ex=" + e);
			}

		}

		/// <summary>
		/// Writes one availability element holding averages over the availability samples for the
		/// current instance. In the normal flow PerformSamples sets actualAvailSamples to 0 and one
		/// SampleAvailability raises it to 1, so each divisor here is 1. For example, aliveness 1
		/// renders availability 100 and aliveness 0 renders 0.
		/// </summary>
		private static void ProduceAvailXmlOutput(StringBuilder stringBuf)
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"In ProduceAvailOutput...");
			// if no samples took place during one sampling-publish rate - skip production of this output
			if (actualAvailSamples == 0)
				return;

			StringWriter stringWriter = new StringWriter(stringBuf);
			XmlTextWriter XmlWriterVar = new XmlTextWriter(stringWriter);

			try 
			{
				XmlDocument doc = new XmlDocument();
				//create an XML tag with values as shown
				XmlElement wrapperNode = doc.CreateElement("availability");

				// access to availabilityObjectsArrayList is read, but no writing happens here
				rwlAvailList.AcquireReaderLock(-1);
				try
				{
					// render avail status only on curent instance (availObj)
					XmlAttribute attrib;
					AvailabilityObject currentAvailObj = currentAvailabilityObject;
					// A null current entry throws here. The finally block releases the lock, and
					// the outer catch logs the error without writing anything.
					if (currentAvailObj.enabled)		// only report availability for enabled instances
					{
						if (extendedLog)
						{
							logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,"--- " + currentAvailObj.instanceName +
												" Avail(avg)=" + currentAvailObj.aliveness*100 / actualAvailSamples + "% Exe(avg)=" 
												+ System.Convert.ToSingle(currentAvailObj.executions/actualAvailSamples)
												+ " CPU(avg)=" + System.Convert.ToSingle(currentAvailObj.CpuUsage/actualAvailSamples) 
												+ " Memory(avg)= " + currentAvailObj.MemorySum/actualAvailSamples 
												+ " Memory_Pct(avg)=" + System.Convert.ToSingle(currentAvailObj.MemoryUsage/(1)));

						}

						XmlElement availElem1  = doc.CreateElement("instance");
					

						attrib = doc.CreateAttribute("name");
						attrib.Value = currentAvailObj.instanceName;
						
						availElem1.Attributes.Append(attrib);
						attrib = doc.CreateAttribute("id");
						attrib.Value = Convert.ToString(currentAvailObj.instanceID);
						availElem1.Attributes.Append(attrib);

						attrib = doc.CreateAttribute("executions");
						// Executions are averaged per sample and rounded to two decimals. For
						// example, 3 executions over 1 sample give "3".
						attrib.Value = Convert.ToString(Math.Round(Convert.ToSingle(currentAvailObj.executions)/actualAvailSamples,2));
						availElem1.Attributes.Append(attrib);

						attrib = doc.CreateAttribute("availability");
						attrib.Value = Convert.ToString(Math.Round((currentAvailObj.aliveness*100d) / actualAvailSamples,0));
						availElem1.Attributes.Append(attrib);

						attrib = doc.CreateAttribute("cpu"); // cpuUsage
						attrib.Value = Convert.ToString(Math.Round(currentAvailObj.CpuUsage/(actualAvailSamples), 0));
						availElem1.Attributes.Append(attrib);

						attrib = doc.CreateAttribute("memory"); // memoryUsage
						attrib.Value = Convert.ToString(Math.Round(((double)currentAvailObj.MemorySum/(double)actualAvailSamples), 0));
						availElem1.Attributes.Append(attrib);

						wrapperNode.AppendChild(availElem1);

					} // if enabled
					else
					{
						logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"not generating  availability status for instance " + currentAvailObj.instanceName + " because it is disabled");	
					}
			
				}
				finally
				{
					rwlAvailList.ReleaseReaderLock();
				}

				// The wrapper is attached even when the instance is disabled, and in that case it
				// is written empty unless all instances are disabled.
				doc.AppendChild(wrapperNode);

				if (InstancesXml.AllInstancesDisabled)
				{
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Not producing availability because all instances on this server are disabled");
				}
				else
				{
					doc.WriteContentTo(XmlWriterVar);		// write into buffer
					XmlWriterVar.Flush();
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER,"producing availability was completed ");
				}
				
			}
			catch(Exception e)
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Exception while writing avail output to xml, ex=" + e);
			}

		}



		// Sampling processes whose name is the name of our instance
		private static void SampleExecutions()
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"In SampleExecutions...");
			int		newExecutions 		= 0;
			string	procName			= "";
			string	procFullName		= "";
			bool	checkOnlyProcName	= true;

			try
			{
				rwlAvailList.AcquireReaderLock(-1);
				try
				{
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER,"Testing Current Availability...");
					AvailabilityObject availabilityObj = currentAvailabilityObject;
					newExecutions = 0;

					if (!availabilityObj.availProcessFullName.Equals(""))
					{
						// user speficied the process name used for availability caculation - use it
						procName = availabilityObj.availProcessName;
						procFullName = availabilityObj.availProcessFullName;
						checkOnlyProcName = true;
					}
					else
					{
						procName = availabilityObj.processName;
						procFullName = availabilityObj.fullProcessName;

						// if path is specified for availability, then we need to make sure full path is the same
						if (availabilityObj.path.Equals(""))
							checkOnlyProcName = true;
						else
							checkOnlyProcName = false;
					}

					// Lookup is by name without extension. For example, "svc" matches "svc.exe"
					// from any folder, and the full-path comparison below then narrows the result.
					Process[] theProcesses = Process.GetProcessesByName(procName);
					foreach(Process theProcess in theProcesses)
					{
						try
						{	// w/o full path -> fullname check only proc. name
							// Reading MainModule can throw, for example for a process that has
							// exited or cannot be opened. Such a process is silently left out of
							// the count.
							if (checkOnlyProcName ||
								(theProcess.MainModule.FileName.ToLower().Equals(procFullName)))
							{
								newExecutions ++;
							}
						}
						// nothing should ever happen, because no false-positives for mainModule
						catch
						{
						}
					}
				
					if ((availabilityObj.instanceType.Equals(InstancesXml.TYPE_WEB)) && (newExecutions == 0))
					{
						// executables are normally manges by IIS, and are not shown as processes on the list... they appear as iiswp... 
						// so adding this to check for IIS as an alternative...
						if (GetIISStatus())
							newExecutions ++;
					}

					if (extendedLog)
					{
						logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,"process name: " + procName + " path: " + availabilityObj.path + " -- current executions: " + newExecutions);
					}

					// Published for both the metrics root attribute and the current-availability
					// element.
					executions = newExecutions;
				}
				finally
				{
					rwlAvailList.ReleaseReaderLock();
				}
			}
			catch(Exception e)
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Exception while in SampleExecutions, ex=" + e);
			}
		} // Sample Executions


		/// <summary>
		/// Appends a current-availability element holding the current instance's name, id and the
		/// executions value last set by SampleExecutions. The reader lock is held only while the
		/// instance fields are read.
		/// </summary>
		private static void ProduceCurAvXmlOutput(StringBuilder stringBuf)
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"In ProduceCurAvXmlOutput...");

			StringWriter stringWriter = new StringWriter(stringBuf);
			XmlTextWriter XmlWriterVar = new XmlTextWriter(stringWriter);

			try 
			{
				XmlDocument doc = new XmlDocument();
					
				//create an XML tag with values as shown
				XmlElement wrapperNode = doc.CreateElement("current-availability");
				XmlAttribute attrib;

				rwlAvailList.AcquireReaderLock(-1);
				// current availability for this instance only!
				AvailabilityObject	availObj = currentAvailabilityObject;

				XmlElement availElem1  = doc.CreateElement("instance");
				
				attrib = doc.CreateAttribute("name");
				attrib.Value = availObj.instanceName;
				availElem1.Attributes.Append(attrib);
				
				attrib = doc.CreateAttribute("id");
				attrib.Value = Convert.ToString(availObj.instanceID);
				availElem1.Attributes.Append(attrib);

				attrib = doc.CreateAttribute("executions");
				attrib.Value = Convert.ToString(executions);
				availElem1.Attributes.Append(attrib);

				wrapperNode.AppendChild(availElem1);
					
				rwlAvailList.ReleaseReaderLock();

				doc.AppendChild(wrapperNode);
				doc.WriteContentTo(XmlWriterVar);		// write into buffer
				XmlWriterVar.Flush();

				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER,"producing current availability was completed ");
			}
			catch(Exception e)
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Exception while writing current avail output to xml, ex=" + e);
			}
		}

		private static long prevMasterSampleTime = 0;

		/// <summary>
		/// Rebuilds processList from the processes that still exist. Each surviving entry gets
		/// fresh CPU and memory figures from GetProcessInfo, which are added to the instance
		/// totals. ProcessIndex counts the survivors, so AddNewProcesses appends after them. The
		/// new array has one slot per currently matched process, which leaves room for every
		/// survivor plus every new pid.
		/// </summary>
		private static void UpdateExistingProcesses(AvailabilityObject availObj, Process[] relevantProcesses, int numOfNewProcesses)
		
		{
			int i = 0;
			availObj.ProcessIndex = 0;
			if (extendedLog)
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,"In UpdateExistingProcesses for "+availObj.processName+" ; procssList is null? " + (availObj.processList == null)+" numOfNewProcesses: "+numOfNewProcesses);
			}
			// On the first sample there is nothing to carry over. An empty array is allocated and
			// AddNewProcesses fills it with every matched process.
			if ((availObj.processList == null)&&(numOfNewProcesses>0))
			{
				availObj.processList = new ProcessInfo[numOfNewProcesses];
				return;
			}

			ProcessInfo[] tempProcessList = new ProcessInfo[numOfNewProcesses];
			ProcessInfo tempProcess;
			Process nProcess;
			foreach(ProcessInfo oProcess in availObj.processList)
			{
				nProcess = ProcessExists(relevantProcesses, numOfNewProcesses, oProcess.ID);
				if (nProcess != null)
				{
					if (extendedLog)
					{
						logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, "Process[" + i + "] pid:" + nProcess.Id + " exists - going to GetProcessInfo "); 
					}
					tempProcess = GetProcessInfo(oProcess, nProcess);
					tempProcessList[availObj.ProcessIndex ++] = tempProcess;
					availObj.CpuUsage += tempProcess.CpuUsage;
					availObj.MemorySum += tempProcess.MemoryByte;
					// Memory is converted from bytes to MB, expressed as a percentage of
					// totalMemory, and capped at 1 per process. For example, 40 MB on an 8192 MB
					// machine adds about 0.49.
					availObj.MemoryUsage += Math.Min(tempProcess.MemoryByte * 100d / 1024d / 1024d / totalMemory, 1d);
				}
				else
				{
					if (extendedLog)
					{
						logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,"Process does not exist");
					}
				}
				i ++;
			}

			availObj.processList = tempProcessList;
		}

		/// <summary>
		/// Linear search over the first numOfNewProcesses entries for the given pid. It returns
		/// null when none match or when the count is 0.
		/// </summary>
		private static Process ProcessExists(Process[] NewProcessList, int numOfNewProcesses, int ID)
		{
			if (numOfNewProcesses == 0)
				return null;
			Process returnVal = null;
			for(int i = 0; i < numOfNewProcesses; i ++)
			{
				if (NewProcessList[i].Id == ID)
				{
					returnVal = NewProcessList[i];
					break;
				}
			}
			return returnVal;
		}
	
		/*
		 * Recall that the current CPU sample occurs after the previous CPU sample has been processed.
		 * So, the previously sampled CPU time for a process (stored in tempProcess) is relevant when sampled in next run.
		 */
		private static ProcessInfo GetProcessInfo(ProcessInfo tempProcess, Process currentProcess)
		{
			cpuSampleInterval = ((((DateTime.Now.Ticks - prevCpuSampleTime) / ticksInMilli) * (numProcessors)) / 100);

			processData2_t newProcessMeasurement = new processData2_t();
			newProcessMeasurement.processCPUMsec = -1;
			newProcessMeasurement.processMemory = -1;
			newProcessMeasurement.pid = 0;
			
			// process is local
			bool resultFlag = getProcessSnapShot(null, currentProcess.Id, ref newProcessMeasurement);

			Int64	newCpuUsage = newProcessMeasurement.processCPUMsec;
			
			// Without an earlier sample time there is no interval to divide by, so the first
			// reading is 0.
			if ((cpuSampleInterval == 0) || (prevCpuSampleTime == 0))
			{
				tempProcess.CpuUsage = 0;
			}				
			else
			{
				tempProcess.CpuUsage = (newCpuUsage - tempProcess.OldCpuUsage) / cpuSampleInterval;
				if (tempProcess.CpuUsage > 100)
				{
					tempProcess.CpuUsage = 100;
				}						
			}

			tempProcess.MemoryByte = newProcessMeasurement.processMemory;

			if (extendedLog)
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,"### GetProcessInfo of " + currentProcess.ProcessName + "(pid: " + currentProcess.Id + "), cpuSampleInterval=" + cpuSampleInterval + ", NewCpuUsage=" + newCpuUsage + ", OldCpuUsage=" + tempProcess.OldCpuUsage + ", Calculated_CPU_Usage=" + tempProcess.CpuUsage + ", MemoryByte=" + tempProcess.MemoryByte + ", resultFlag=" + resultFlag);
			}

			// Stored as the baseline for the next call. A newly added process starts with a
			// baseline of 0, so its first value covers all of its CPU time since it started.
			tempProcess.OldCpuUsage = newCpuUsage;

			return tempProcess;
		}

		
		/// <summary>
		/// For every matched process whose pid is not yet in processList, creates and measures a
		/// ProcessInfo. It must run after UpdateExistingProcesses, which allocates the array and
		/// sets ProcessIndex.
		/// </summary>
		private static void AddNewProcesses(AvailabilityObject availObj, Process[] relevantProcesses, int numOfNewProcesses)
		{
			if (extendedLog)
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,"In AddNewProcesses for "+availObj.processName+" ; procssList is null? " + (availObj.processList == null)+" numOfNewProcesses: "+numOfNewProcesses);
			}
			for(int i = 0; i < numOfNewProcesses; i ++)
			{
				bool pExists = ProcessInfoExists(availObj, relevantProcesses[i]);
				if (extendedLog)
				{
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,"AddNewProcesses:  pExists="+pExists);
				}
				if (!pExists)
				{
					AddNewProcess(availObj, relevantProcesses[i]);
				}
			}
		}


		/// <summary>
		/// Null slots are skipped because the rebuilt array may not be full yet.
		/// </summary>
		private static bool ProcessInfoExists(AvailabilityObject availObj, Process newProcess)
		{
			if (availObj.processList == null)
				return false;
			foreach(ProcessInfo oProcess in availObj.processList)
			{
				if ((oProcess != null) && (oProcess.ID == newProcess.Id))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Creates a ProcessInfo with a zero CPU baseline and measures it. It stores the result at
		/// ProcessIndex in processList and adds its CPU and memory to the instance totals.
		/// </summary>
		private static void AddNewProcess(AvailabilityObject availObj, Process newProcess)
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,"AddNewProcess:  started");
			ProcessInfo newProcessInfo = new ProcessInfo();
			newProcessInfo.ID = newProcess.Id;
			newProcessInfo.OldCpuUsage = 0;
			if (newProcess == null)
			{
				if (extendedLog)
				{
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,"AddNewProcess: New process is null -> will not be added");
				}
				return;			// not found
			}
			else
			{
				if (extendedLog)
				{
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,"AddNewProcess: Process " + newProcessInfo.ID + " was added - going to GetProcessInfo");
				}
				newProcessInfo = GetProcessInfo(newProcessInfo, newProcess);
				availObj.processList[availObj.ProcessIndex ++] = newProcessInfo;
				availObj.CpuUsage += newProcessInfo.CpuUsage;
				availObj.MemorySum += newProcessInfo.MemoryByte;
				availObj.MemoryUsage += Math.Min(newProcessInfo.MemoryByte * 100d / 1024d / 1024d / totalMemory, 1d);
			}
		}


		/// <summary>
		/// Matched processes are packed at the front of the array and followed by nulls. Counting
		/// up to the first null therefore gives the number of matched processes. Update must run
		/// before Add, because it replaces processList and resets ProcessIndex.
		/// </summary>
		private static void SampleMemCpu(AvailabilityObject availObj, Process[] relevantProcesses)
		{
			if (extendedLog)
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,"In SampleMemCpu... Now=" + DateTime.Now.Ticks + ", Prev=" + prevCpuSampleTime + ", cpuSampleInterval=" + cpuSampleInterval);
			}

			int numOfNewProcesses = 0;
			if (relevantProcesses.Length > 0)
			{
				while((numOfNewProcesses < relevantProcesses.Length) && (relevantProcesses[numOfNewProcesses] != null))
				{
					numOfNewProcesses ++;
				}
			}		

			if (extendedLog)
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,"CPU sample interval=" + cpuSampleInterval + ", Number of relevant processes=" + numOfNewProcesses);
			}
			
			UpdateExistingProcesses(availObj, relevantProcesses, numOfNewProcesses);
			AddNewProcesses(availObj, relevantProcesses, numOfNewProcesses);
		}

		/*
		 * IIS status and executions
		 */
		private static bool GetIISStatus()
		{
			ServiceController controller;
			try
			{
				controller = new ServiceController("IISADMIN");
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,"IIS Admin service status: " + controller.Status);
				switch(controller.Status)
				{
					case ServiceControllerStatus.Running:
						return true;
					default:
						return false;
				}
			} 
			catch
			{
				return false;
			}
		} // GetIISStatus


		// Sample everything on a single sample interval:
		private static void SampleAvailability()
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER,"In SampleAvailability...");
			rwlAvailList.AcquireReaderLock(-1);
			try
			{
				AvailabilityObject availabilityObj = currentAvailabilityObject;

					if (availabilityObj.enabled)				// only sample enabled instances
					{
						availabilityObj.aliveLast = availabilityObj.aliveCurrent;
						availabilityObj.aliveCurrent = false;
						availabilityObj.iisAliveCurrent = false;
						Process[] relevantProcesses = null;
						Process[] relevantProcCPUUsage = null;
						// Array will be replaced with array of relevantProcesses during SampleMemCPU
						availabilityObj.ProcessIndex = 0;
						availabilityObj.currentExecutions = 0;
					
						string procName;
						string procFullName;
						bool checkOnlyProcName;
						if (!availabilityObj.availProcessFullName.Equals(""))
						{
							// user speficied the process name used for availability caculation - use it
							procName = availabilityObj.availProcessName;
							procFullName = availabilityObj.availProcessFullName;
							checkOnlyProcName = true;
						}
						else
						{
							procName = availabilityObj.processName;
							procFullName = availabilityObj.fullProcessName;

							// if path is specified for availability, then we need to make sure full path is the same
							if (availabilityObj.path.Equals(""))
								checkOnlyProcName = true;
							else
								checkOnlyProcName = false;
						}

						// boolean indicating that we found an instances that is live
						bool foundRelevantAndAlive = false;

						relevantProcesses = Process.GetProcessesByName(procName);
						if (relevantProcesses.Length > 0)
						{
							// Entries are filled from index 0 in match order, so unmatched slots
							// stay null at the end. SampleMemCpu relies on this layout to count
							// the matched processes.
							relevantProcCPUUsage = new Process[relevantProcesses.Length];
							for(int nullIndex = 0; nullIndex < relevantProcesses.Length; nullIndex ++)
							{
								relevantProcCPUUsage[nullIndex] = null;
							}

							int RelevantProcessIndex = 0;
							foreach(Process theProcess in relevantProcesses)
							{
								try
								{
									if (checkOnlyProcName ||
										(theProcess.MainModule.FileName.ToLower().Equals(procFullName)))
									{
										foundRelevantAndAlive = true;
										availabilityObj.executions ++;
										availabilityObj.currentExecutions ++;
										relevantProcCPUUsage[RelevantProcessIndex ++] = theProcess;
									}
								}
								catch
								{
								}
						
							}
						
							// aliveness rises once per sample, not once per process. For example,
							// 3 matching processes add 3 to executions but only 1 to aliveness.
							if (foundRelevantAndAlive)
							{
								SampleMemCpu(availabilityObj, relevantProcCPUUsage);
								availabilityObj.aliveCurrent = true;
								availabilityObj.iisAliveCurrent = true;
								availabilityObj.aliveness ++;
							}
						}

						// The IIS fallback raises aliveness and sets iisAliveCurrent but leaves
						// aliveCurrent false. GetCounterValue therefore does not sample counters
						// for an instance found alive this way.
						if (availabilityObj.instanceType.Equals(InstancesXml.TYPE_WEB) && foundRelevantAndAlive == false)
						{
							// executables are normally manges by IIS, and are not shown as processes on the list... they appear as iiswp... 
							// so adding this to check for IIS as an alternative...
							foundRelevantAndAlive = GetIISStatus();
							availabilityObj.iisAliveCurrent = foundRelevantAndAlive;
							
							if (foundRelevantAndAlive)
							{
								availabilityObj.aliveness ++;
							}
						}

						if (extendedLog)
						{
							logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, procName + ": aliveness=" + availabilityObj.aliveness + ", executions=" + availabilityObj.executions + ", alive=" + foundRelevantAndAlive + ", currentExecutions=" + availabilityObj.currentExecutions);
						}
					}
					else
					{
						if (extendedLog)
						{
							logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, "Availability not sampled for instance " + availabilityObj.instanceName + " because the instance is disabled!");
						}
					}
			}
			finally
			{
				rwlAvailList.ReleaseReaderLock();
			}

			// set last sample time (timestamp)
			prevCpuSampleTime = DateTime.Now.Ticks;

			// count the number of actual samples (used to calculate average later)...
			actualAvailSamples ++;
		}

		/// <summary>
		/// Resets the availability sample count, then samples availability before counters.
		/// SampleCounters depends on the alive flags and process count set just before it.
		/// </summary>
		private static void PerformSamples()
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"In PerformSamples...");
			actualAvailSamples = 0;

						SampleAvailability();

			//------------------------------------

			SampleCounters();

			// set a flag that the first time to sample has been completed already
			if (!alreadyCalculatedPerfSamples)
				alreadyCalculatedPerfSamples = true;
			//------------------------------------
		}


		/// <summary>
		/// Deletes the oldest matching file by creation time, together with its "_ok" companion,
		/// once the count reaches the threshold. For example, 200 files with a threshold of 200
		/// lose one file per call. folderName must end with a separator because the companion's
		/// path is concatenated. A threshold of 0 turns this off.
		/// </summary>
		private static void FilesCleanup(string folderName, string prefix, string suffix, int threshold)
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER,"In FilesCleanup...");
			if (threshold == 0)
				return;

			// find oldest file of type 
			DateTime leastInTime = DateTime.MaxValue;
			System.IO.FileInfo fileLeastInTime = null;
			System.IO.FileInfo fileOkLeastInTime = null;

			int numberOfFiles = 0;
			
			try
			{
				DirectoryInfo dir = new DirectoryInfo(folderName);
				// For example, prefix "current" and suffix "xml" give the pattern "current*.xml".
				// A missing folder throws, and the outer catch only logs.
				FileInfo[] arrayOfFiles = dir.GetFiles(prefix+"*."+suffix);

				foreach(FileInfo fi in arrayOfFiles)
				{
					numberOfFiles ++;
					if (fi.CreationTime < leastInTime)
					{
						leastInTime = fi.CreationTime;
						fileLeastInTime = fi;
						fileOkLeastInTime = new System.IO.FileInfo(folderName + fi.Name + OK_SUFFIX);
					}
				}

				// ovre threshold - delete relevant file and its ok*
				if (numberOfFiles >= threshold)
				{
					try
					{
						if (fileLeastInTime != null)
						{
							fileLeastInTime.Delete();
							logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER,fileLeastInTime.Name+" was deleted at cleanup");
						}
						
						if (fileOkLeastInTime != null)
						{
							fileOkLeastInTime.Delete();
							logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER,fileOkLeastInTime.Name+" was deleted at cleanup");
						}
					}
					catch(Exception e)
					{
						logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Exception when trying to delete file " + fileLeastInTime.Name + ", ex=" + e);
					}
				}
			}
			catch
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER,"Could not find xml files at " + folderName+" for files cleanup");
			}
		}

		/// <summary>
		/// Throws DiskIsFullException when free space is unknown (negative) or at or below the
		/// configured minimum in MB. A minimum of 0 turns the check off.
		/// </summary>
		private static void DiskSpaceCheck(string folderName, int minFreeDiskspace)
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"In DiskSpaceCheck...");
			if (minFreeDiskspace == 0)
				return;
			
			Int64 FreeDiskSpace = CollectorLib.GetFreeDiskSpace(folderName);

			if (FreeDiskSpace < 0)
			{
				// unknown disk space value (can't find root path?) - assuming disk is full!!!
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Assuming disk if full");
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.WARNING, MSG_ID_LOW_DISK, "Indepth/.NET agent %s have detected low disk space %sMB (minimum required is %sMB), and will shut down", AGENT_NAME,"Unknown ", Convert.ToString(minFreeDiskspace));
				throw new DiskIsFullException();
			}

			if (FreeDiskSpace <= minFreeDiskspace)
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Disk is full, according to the configuration");
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.WARNING, MSG_ID_LOW_DISK, "Indepth/.NET agent %s have detected low disk space %sMB (minimum required is %sMB), and will shut down", AGENT_NAME, Convert.ToString(FreeDiskSpace), Convert.ToString(minFreeDiskspace));
				throw new DiskIsFullException();
			}
		}

		private static void CurAvailCleanUp()
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,0,"In CurAvailCleanUp...");
			// Applies the file-count limit to the current-availability files in the data\avail
			// folder. The trailing backslash is what lets FilesCleanup build the companion file
			// names.
			FilesCleanup(I3RootFolder + @"\products\dotnet\data\avail\", "current", "xml", maxFilesThreshold);
		}

		private static void InitializeCurAv()
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,0,"In InitializeCurAv...");

			// Fixes the thread's number formatting, as InitializeOnce does, before the clock
			// offset policy is set.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

			I3Clock.SetI3CalcOffsetPolicy(true);
		}

		// for each counter in the list that uses the process name, create a counter instance
		// for the process name and for each of its numbered (#n) perfmon instances
		private static void SetMultiInstanceCounters()
		{
			// following list will contain all the prefixes of the counters - initial value "" for use-process-names
			ArrayList tempPrefixes = new ArrayList(maxPerfmonInstanceNum+1);
			// Builds maxPerfmonInstanceNum suffixes: "" followed by "#1" up to "#(max-1)". For
			// example, with 10, instance "svc" expands to "svc" and "svc#1" through "svc#9".
			tempPrefixes.Add("");
			for(int iPrefix = 1; iPrefix < maxPerfmonInstanceNum; iPrefix ++)
			{
				tempPrefixes.Add("#" + iPrefix);
			}
			string[] awPrefixes = (string[])tempPrefixes.ToArray("".GetType());

			ArrayList tempCounters = new ArrayList();
			foreach(CounterObject current in multiInstanceArrayList)
			{
				if (current.useProcessName == true)
				{
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,0,"Processing multi instance counter " + current.GetCounterFullName() + ", .NET instance=" + current.realI3instance);

					string category = current.category;
					string counterName = current.name;
					PerformanceCounter tmpPerfCounter = new PerformanceCounter();

					foreach (string currentPrefix in awPrefixes)
					{
						string instName = current.instanceStr + currentPrefix;
						// Counters are created for every suffix whether or not the numbered
						// instance exists yet. GetCounterValue reads only as many of them as there
						// are running processes.
						PerformanceCounter prefixPerfCounter = new PerformanceCounter(category, counterName, instName, true);
						tempCounters.Add(prefixPerfCounter);
						logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,0,"Created Counter " + prefixPerfCounter.CounterName + "(" + prefixPerfCounter.CategoryName + ") for instance " + prefixPerfCounter.InstanceName);
					}

					// The array is assigned only when more than one counter was created, which
					// needs a limit of at least 2. Otherwise the counter keeps its single
					// perfCounter.
					if (tempCounters.Count > 1)
						current.multiInstancePerfCounters = (PerformanceCounter[])tempCounters.ToArray(tmpPerfCounter.GetType());
					tempCounters.Clear();
				}
			} // foreach
		}		
		
		/// <summary>
		/// For each prefix counter, replaces its instance array with counters for the perfmon
		/// instances whose names start with the prefix, up to the configured maximum. Instance
		/// names are fetched once per category in each call and cached in the local hashtable. A
		/// counter with no matching instance gets null and samples as -1 until a later refresh
		/// finds one.
		/// </summary>
		private static void RefreshMultiInstanceCounters()
		{
			IDictionary	categoryPerfmonInstances = new System.Collections.Hashtable();
			
			foreach(CounterObject current in multiInstanceArrayList)
			{
				if (current.useProcessName == false)
				{
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, 0, "Processing multi instance counter " + current.GetCounterFullName() + ", .NET instance=" + current.realI3instance);

					string categoryName = current.category;
					string[] netClrDataInstances = null;
					// get all the perfmon instances of current category once and store in local hashtable
					if (categoryPerfmonInstances.Contains(categoryName) == false)
					{
						PerformanceCounterCategory pcatSpecifiedForSingleInstanceURI = new PerformanceCounterCategory(categoryName);
						netClrDataInstances = pcatSpecifiedForSingleInstanceURI.GetInstanceNames();
						categoryPerfmonInstances.Add(categoryName, netClrDataInstances);
						logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER,0,"categoryName="+categoryName+", netClrDataInstances size="+netClrDataInstances.Length);
					}
					else
					{
						netClrDataInstances = (String[])categoryPerfmonInstances[categoryName];
					}

					string counterName = current.name;

					ArrayList tempCounters = new ArrayList();
					PerformanceCounter tmpPerfCounter = new PerformanceCounter();
					int	numMultiInstances = 0;

					foreach (string instance in netClrDataInstances)
					{
						if (numMultiInstances >= maxPerfmonInstanceNum)
						{
							// no need to continue once the maximum is reached
							break;
						}
						// create counters based on prefix only -
						if (instance.StartsWith(current.multiInstancePrefix)==true)
						{
							// Instances are taken in the order GetInstanceNames returns them. Once
							// the maximum is reached the rest are ignored, even if they also
							// match.
							tmpPerfCounter = new PerformanceCounter(categoryName, counterName, instance, true);
							tempCounters.Add(tmpPerfCounter);
							logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST,0,"Created Counter " + tmpPerfCounter.CounterName + "(" + tmpPerfCounter.CategoryName + ") for instance " + tmpPerfCounter.InstanceName);
							numMultiInstances ++;
						}
					}

					if (!current.multiInstancePrefix.Equals("") && tempCounters.Count > 0)
						current.multiInstancePerfCounters = (PerformanceCounter[])tempCounters.ToArray(tmpPerfCounter.GetType());
					else 
						current.multiInstancePerfCounters = null;
					tempCounters.Clear();
				}
			}	
		}

		#region Main

		//============================================================================================
		//                              Main
		//
		//============================================================================================
		#region For testing
		// Public Web Service methods - test clients can access
		public static void GlobalGenerateCountersXmlOutput(StringBuilder retVal)
		{
			// Instance sampling (only executions)
			SampleExecutions();

			// SampleExecutions has already run, so current availability is produced even when perf
			// is disabled. With perf disabled, availability sampling and its XML are skipped as
			// well. Each cycle runs in a fixed order: sample, render, refresh prefix instances,
			// then reset. Clearing after rendering makes each output reflect only the current
			// cycle.
			if (disablePerf == false)
			{
				PerformSamples();

				// Produce XML output,
				ProduceXmlOutput(retVal);
		
				// Refresh Multi Counters
				RefreshMultiInstanceCounters();

				// clear out counters
				ClearAvailability();
				ClearCounters();
			}

			// Always appended last, after any availability and metrics fragments.
			ProduceCurAvXmlOutput(retVal);
		}
	

		/// <summary>
		/// Must be called before GlobalGenerateCountersXmlOutput, because it sets the shared root,
		/// instance name and all collector state. InitializeOnce handles its own errors. An
		/// exception from counter loading is caught below, logged and reported with message
		/// 8030015. In that case disablePerf stays false and the InitializeCurAv step is skipped.
		/// </summary>
		public static void GlobalInitOnce(String I3Root, String InstanceName, String clrId)
		{
			I3RootFolder = I3Root;
			Collector.InstanceName = InstanceName;
			Collector.clrId = clrId;

			try
			{
				InitializeOnce();

				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Trying to initialize collector...");

				if (TestPerfRegistry() == false)
				{
					// performance counters are disabled in registry
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.WARNING,8030014,"Indepth/.NET agent Statistics will not be monitored because performance counters are disabled in registry. Please use welsadex_registry utility to enable performance counters.");
					// Makes every later cycle skip counter loading, sampling and metrics output.
					// Only execution counts and current availability are still produced.
					disablePerf = true;	// skip perf-related init and work
				}
				else
				{
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0, "Perf registry is enabled, continuing with initialization");

					// SetMultiInstanceCounters relies on the list InitializeCounters fills and on
					// the limit InitializeConfiguration read, so it must come after both.
					InitializeCounters();

					SetMultiInstanceCounters();
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Perf counters configured successfully");
				}


				////////////////////////////////////////
				//	Start normal availability monitoring
				////////////////////////////////////////


				try
				{
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,0,"In ExecuteCurrentAvail...");

					// Runs in its own try block so that a failure here is logged without being
					// reported as an abnormal termination.
					InitializeCurAv();
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Availability counters configured successfully");
				}
				catch(Exception e)
				{
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Exception at stats collector ExecuteCurrentAvail, ex=" + e);
				}
			}
			catch(DiskIsFullException e)
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Disk Full Exception occured, ex=" + e);
			}
			catch(Exception e)
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,"Exception at stats collector, ex=" + e);
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, 8030015, "Indepth/.NET agent Statistics and Availability collector terminated abnormally. Detailed error message in log file.");
			}			
		}// GlobalInitOnce


		#endregion
		/// <summary>
		///		Entry point of application.
		/// </summary>
		[STAThread]
		private static void Main(string[] args)
		{
		}

		#endregion



	}
}

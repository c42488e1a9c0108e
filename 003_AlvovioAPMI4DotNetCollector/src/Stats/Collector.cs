/*
 * Samples Windows performance counters and process liveness for the .NET instances in the
 * instances configuration. It aggregates them over fixed time slices and writes availability XML
 * and tab-separated performance files, with empty stamp files named after them plus an ok suffix.
 * Main calls Execute, which runs InitializeOnce (root folder, logger, Collector.xml settings,
 * availability objects), then InitializeCounters and SetMultiInstanceCounters to pair each
 * configured counter with the instances it applies to. The main loop aligns to a slice boundary,
 * samples up to `repeats` times, writes the slice's files, prunes old files, checks free disk
 * space, refreshes prefix-based counters and resets the accumulators. A background thread
 * separately writes a current-availability file at each boundary of its own interval, and both
 * threads share the static counter and availability lists guarded by two ReaderWriterLocks.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Threading;
using System.Xml;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using Microsoft.Win32;
using System.Globalization;
using Alvovio.APM.I4DotNet.Collector.Files;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using Alvovio.APM.I4DotNet.Collector.Utils;




namespace Alvovio.APM.I4DotNet.Collector.Stats
{
    /// <summary>
    /// Every member is static: the class is both the entry point and the whole collector, so new
    /// members must respect the two list locks and the call order that Execute sets up.
    /// </summary>
    internal sealed class Collector
    {
        /// <summary>
        /// Passed to CollectorXml.Init and substituted into the %s placeholders of the logged
        /// start-up and low-disk messages.
        /// </summary>
        private const String AGENT_NAME = "welsadex_dncol_stats";
        /// <summary>
        /// Numeric message ids given as the second WriteToLog argument for the warning, error and
        /// configuration messages that carry one; other log lines pass 0.
        /// </summary>
        private const int MSG_ID_I3_LOG_CONF = 8030020;
        private const int MSG_ID_LOW_DISK = 8030021;
        private const int MSG_ID_ALL_DISABLED = 8030013;
        private const int MSG_ID_PERF_REGISTRY_DISABLED = 8030014;
        private const int MSG_ID_STATS_START_FAILURE = 8030015;

        /// <summary>
        /// DateTime ticks in one millisecond (10,000, since a tick is 100 ns); GetProcessInfo
        /// divides elapsed ticks by it to get wall-clock milliseconds for the CPU percentage.
        /// </summary>
        private static readonly long ticksInMilli = new TimeSpan(0, 0, 0, 0, 1).Ticks;
        /// <summary>
        /// UTF-8 without a byte order mark, used for every availability XML file so no BOM precedes
        /// the XML text.
        /// </summary>
        private static readonly UTF8Encoding utf8 = new UTF8Encoding(false);

        /// <summary>
        /// extendedLog gates the detailed FINEST traces in the availability, process and CPU code;
        /// disableLogger, when set, swaps the configured logger wrapper for one built with the
        /// parameterless constructor.
        /// </summary>
        private static bool extendedLog = false;
        private static bool disableLogger = false;

        /// <summary>
        /// Feature switches copied from Collector.xml by SetLocalsFromCollectorConfig; Execute also
        /// sets disablePerf when the registry turns performance counters off, and returns at once
        /// when disableCurrent, disableAvail and disablePerf are all set.
        /// </summary>
        private static bool disablePerf = false;
        private static bool disableAvail = false;
        private static bool disableCpu = false;
        private static bool disableCurrent = false;
        /// <summary>
        /// Root of every path the collector reads or writes; it starts as the working directory and
        /// is replaced by the I3_DOTNET_ROOT_FOLDER environment variable in InitializeOnce when
        /// that variable exists.
        /// </summary>
        private static String I3RootFolder = Directory.GetCurrentDirectory();

        /// <summary>
        /// Until InitializeOnce builds the configured logger, messages go through a wrapper made
        /// with the parameterless constructor; I3Logger only feeds the wrapper built there.
        /// </summary>
        private static LogWrapper logWrapper = new LogWrapper();
        private static Logger I3Logger = null;

        // Refered to registry only if value specified in Collector.xml is '0'
        private const String perfRegistryBranch = "SYSTEM\\CurrentControlSet\\Services\\PerfProc\\Performance";
        /// <summary>
        /// TestPerfRegistry treats performance counters as disabled only when this value under the
        /// branch is the integer 1; the HKEY_LOCAL_MACHINE form below appears only in log text.
        /// </summary>
        private const String perfRegistryKey = "Disable Performance Counters";
        private const String perfRegistryBranchKeyFull = "HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Services\\PerfProc\\Performance";

        /// <summary>
        /// Sampling defaults in milliseconds, overwritten by InitializeConfiguration: a 900,000 ms
        /// slice sampled 10 times gives betweenInterval 90,000 ms, the normal pause between samples
        /// in PerformSamples; curAvTimeSlice is the separate period of the current-availability
        /// thread.
        /// </summary>
        private static int repeats = 10;
        private static int timeSlice = 900000;
        private static int curAvTimeSlice = 300000;
        /// <summary>
        /// Extra 4,000 ms added to every sleep so the thread wakes just past a slice boundary
        /// rather than on it, and InitTimes then floors the clock into the new slice instead of the
        /// old one.
        /// </summary>
        private const int sleepFactor = 4000;
        private static int betweenInterval = timeSlice/repeats;
        /// <summary>
        /// Upper bound on the Perfmon instances one multi-instance counter reads:
        /// SetMultiInstanceCounters builds this many name variants and RefreshMultiInstanceCounters
        /// keeps at most this many matches.
        /// </summary>
        private static int maxPerfmonInstanceNum = 10;
        /// <summary>
        /// File count per pattern at which FilesCleanup starts deleting the oldest file, and free
        /// space in MB at or below which DiskSpaceCheck stops the collector; a value of 0 turns the
        /// respective check off.
        /// </summary>
        private static int maxFilesThreshold = 200;
        private static int minFreeDiskspace = 250;
        /// <summary>
        /// Machine facts from the native library: numProcessors scales the CPU percentage in
        /// GetProcessInfo, and totalMemory (logged as MB) is the divisor of the per-process memory
        /// share.
        /// </summary>
        private static int numProcessors = 1;
        private static int totalMemory = 0;
        private const int checkPerfRegistrySleep = 900000;

        /// <summary>
        /// Overwritten by I3GetSiteData in InitializeOnce; it is part of every output file name and
        /// the first column of every performance line.
        /// </summary>
        private static String localHostName = "127.0.0.1";
        /// <summary>
        /// Values of a counter's I3-instance attribute: ReadCounters pairs the counter with every
        /// instance (AnyInstance), with web-type instances only, or with general-type instances
        /// only.
        /// </summary>
        private const String AnySTR = "AnyInstance";
        private const String WebSTR = "WebInstance";
        private const String GeneralSTR = "GeneralInstance";
        /// <summary>
        /// Aggregation type names, used both to parse a counter's type attribute and to write it
        /// back into the performance files.
        /// </summary>
        private const String AvgSTR = "AVG";
        private const String MaxSTR = "MAX";
        private const String MinSTR = "MIN";
        private const String SumSTR = "SUM";
        /// <summary>
        /// Performance lines are tab-separated; NotApplicable fills a static-counter column for an
        /// instance that has no such counter.
        /// </summary>
        private const String Separator = "\t";
        private const String NotApplicable = "-1";
        // Extensions for I/O files
        private const String SERVER_FILE_EXT = "server_stat";
        private const String DYNAMIC_FILE_EXT = "dynamic_stat";
        private const String STATIC_FILE_EXT = "static_stat";
        private const String OK_SUFFIX = "_ok";
        private const String XML_SUFFIX = ".xml";
        private const String XML_OK_SUFFIX = ".xml_ok";

        // Info about counters to be samples
        private static bool staticFlag = false;
        private static bool dynamicFlag = false;
        private static bool serverFlag = false;

        /// <summary>
        /// Every counter copy sampled in each pass, server counters included; rebuilt under the
        /// writer lock by InitializeCounters and ReadCounters and read under the reader lock
        /// elsewhere.
        /// </summary>
        private static ArrayList counterObjectsArrayList = new ArrayList();
        private static ReaderWriterLock rwlCountersList = new ReaderWriterLock();

        /// <summary>
        /// One object per configured instance, rebuilt by InitializeAvailability under the writer
        /// lock; sampling and output code take the reader lock, including while they update fields
        /// of these objects.
        /// </summary>
        private static ArrayList availabilityObjectsArrayList = new ArrayList();
        private static ReaderWriterLock rwlAvailList = new ReaderWriterLock();

        /// <summary>
        /// Counter copies that read several Perfmon instances: SetMultiInstanceCounters fills the
        /// arrays of the process-name ones once at start-up, and RefreshMultiInstanceCounters
        /// re-resolves the prefix ones after every slice.
        /// </summary>
        private static ArrayList multiInstanceArrayList = new ArrayList();

        // Main data members
        private static int actualAvailSamples = 0;

        // CPU usage management
        private static long prevCpuSampleTime = 0;
        private static long cpuSampleInterval = 0;

        // If timestamp>nextI3timeSlice an output file shold be produced
        private static long nextI3PerfTimeSlice = 0;
        // thisI3TimeSlice - the timestamp of output file we are creating/created
        private static long thisI3TimeSlice = 0;

        // If timestamp>nextI3CurAvTimeSlice an current availability output file shold be produced
        private static long nextI3CurAvTimeSlice = 0;
        // thisI3TimeSlice - the timestamp of current availability output file we are creating/created
        private static long thisI3CurAvTimeSlice = 0;

        // Last write time of the performance counters file
        private static DateTime perfFileLastWriteTime = DateTime.MinValue;

        // DllImports
        [DllImport("welsadex_c_utils.dll")]
        private static extern bool getProcessSnapShot(String pName, int pid, ref processData2_t pData);

        /// <summary>
        /// Native imports are bound on first call; InitializeOnce prepends the product bin folders
        /// to Path before the first call, getNumOfCPUs, so the library can be found there.
        /// </summary>
        [DllImport("welsadex_c_utils.dll")]
        private static extern int getNumOfCPUs();

        /// <summary>
        /// Result is logged as MB and used as the divisor of each process's memory share.
        /// </summary>
        [DllImport("welsadex_c_utils.dll")]
        private static extern int getTotalMmeory();

        /// <summary>
        /// Changes the Path of this process only; InitializeOnce uses it so later native library
        /// loads search the product folders first.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool SetEnvironmentVariable(String lpName, String lpValue);


        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern long GetDiskFreeSpaceEx(
            String lpDirectoryName,
            ref long lpFreeBytesAvailableToCaller,
            ref long lpTotalNumberOfBytes,
            ref long lpTotalNumberOfFreeBytes);


        // Implementation

        /// <summary>
        /// Convert String to PerfCounterType
        /// </summary>
        /// <param name="str">String representation</param>
        /// <returns>PerfCounterType value</returns>
        private static PerfCounterType CounterTypeFromString(String str)
        {
            // Exact, case-sensitive match on the trimmed attribute; any other string, such as
            // "avg" or "Average", becomes SUM.
            switch (str)
            {
                case AvgSTR: return PerfCounterType.AVG;
                case MaxSTR: return PerfCounterType.MAX;
                case MinSTR: return PerfCounterType.MIN;
                case SumSTR: return PerfCounterType.SUM;
                default: return PerfCounterType.SUM;
            }
        }

        /// <summary>
        /// Initializes instances
        /// </summary>
        private static void InitializeAvailability()
        {
            // Rebuilds the availability list from the instances file; an exception anywhere, such
            // as a null exeName, is logged with the name of the last entry read and rethrown,
            // which ends start-up through InitializeOnce.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "In InitializeAvailability...");

            String instancerName = null;

            try
            {
                InstancesXml.Load();

                // -1 waits without timeout; the list is cleared and refilled under one writer
                // lock, so readers never see a half-built list.
                rwlAvailList.AcquireWriterLock(-1);
                try
                {
                    availabilityObjectsArrayList.Clear();

                    foreach (InstancesXml.instanceData instanceData in InstancesXml.InstancesHash.Values)
                    {

                        AvailabilityObject availabilityObject = new AvailabilityObject();

                        availabilityObject.instanceName = instanceData.name;
                        availabilityObject.instanceID = instanceData.id;
                        availabilityObject.enabled = instanceData.enabled;
                        availabilityObject.perfInstanceName = instanceData.perfName;
                        try
                        {
                            //Remove .exe if exists
                            availabilityObject.availProcessFullName = instanceData.availProcess;
                            // An optional separate process whose liveness stands for the instance:
                            // trimmed, lowercased and cut at the last ".exe" for name lookup, so "
                            // W3WP.EXE" gives full name "w3wp.exe" and name "w3wp". A null value
                            // throws on Equals and the catch stores an empty string, meaning the
                            // instance's own process is checked instead.
                            if (!availabilityObject.availProcessFullName.Equals(""))
                            {
                                availabilityObject.availProcessFullName = availabilityObject.availProcessFullName.Trim().ToLower();
                                int index = availabilityObject.availProcessFullName.LastIndexOf(".exe");
                                if (index > 0)
                                {
                                    availabilityObject.availProcessName = availabilityObject.availProcessFullName.Remove(index, availabilityObject.availProcessFullName.Length - index);
                                }
                                else
                                {
                                    availabilityObject.availProcessName = availabilityObject.availProcessFullName;
                                }
                            }
                        }
                        catch
                        {
                            availabilityObject.availProcessFullName = "";
                        }

                        //Remove .exe if exists
                        String tmpExeName = instanceData.exeName;
                        // Same stripping for the instance's executable, but processName keeps its
                        // case: "MyApp.EXE" gives "MyApp", which ReadCounters compares
                        // case-sensitively and uses as a Perfmon instance name. fullProcessName
                        // joins path and name directly, so path must end with a separator:
                        // "C:\Apps\" and "MyApp" give "c:\apps\myapp.exe", the form compared with
                        // a process's lowercased main module file name.
                        int index1 = tmpExeName.ToLower().LastIndexOf(".exe");
                        if (index1 > 0)
                        {
                            availabilityObject.processName = tmpExeName.Remove(index1, tmpExeName.Length - index1);
                        }
                        else
                        {
                            availabilityObject.processName = tmpExeName;
                        }

                        availabilityObject.path = instanceData.path;
                        availabilityObject.fullProcessName = (availabilityObject.path + availabilityObject.processName + ".exe").ToLower();
                        availabilityObject.instanceType = instanceData.type;

                        availabilityObjectsArrayList.Add(availabilityObject);

                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, "InitializeAvailability: read instance entry:  instance=" + availabilityObject.instanceName +
                                                                            " FullProcessWithPath=" + availabilityObject.fullProcessName +
                                                                            " path=" + availabilityObject.path +
                                                                            " type=" + availabilityObject.instanceType);

                        // Remembered only for the error log, to point at the entry after which
                        // reading failed.
                        instancerName = availabilityObject.instanceName;
                    }

                }
                finally
                {
                    rwlAvailList.ReleaseWriterLock();
                }
            }
            catch (Exception ex)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Exception while reading instances from: " + InstancesXml.InstancesFileName + ", ex=" + ex.ToString());
                if (instancerName != null)
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "The last instance entry that was read from instances.xml is: " + instancerName);
                }
                // Rethrown so InitializeOnce, and then Execute, stop the collector on an
                // unreadable instances file.
                throw;
            }
        }

        /// <summary>
        /// Counter's Instance-name is limited up to 15 chars
        /// via CategoryName::InstanceName
        /// </summary>
        /// <param name="original">String</param>
        /// <returns>First 15 chars</returns>
        private static String GetFirst15Chars(String original)
        {
            // Cuts to 15 characters: "w3wp" stays as is, "MyVeryLongProcessName" becomes
            // "MyVeryLongProce"; a null argument throws.
            if (original.Length <= 15)
            {
                return original;
            }
                            
            return original.Substring(0, 15);
        }

        /// <summary>
        /// Fills counterObjectsArrayList from xml node
        /// </summary>
        /// <param name="counters">XmlNodeList of counters</param>
        /// <param name="staticCounters">XmlNodeList contain static counters?</param>
        /// <param name="serverCounters">XmlNodeList contain server counters?</param>
        private static void ReadCounters(XmlNodeList counters, bool staticCounters, bool serverCounters)
        {            
            // Called three times by InitializeCounters: server counters, then dynamic counters,
            // then static counters. Each non-server counter becomes one copy per matching
            // instance; each server counter is used once, as read.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "In ReadCounters...");

            // The counter writer lock is held for the whole node list and the availability reader
            // lock is taken inside it, so this path always locks counters before availability.
            rwlCountersList.AcquireWriterLock(-1);
            try
            {
                foreach (XmlNode counterNode in counters)
                {
                    CounterObject counterObj = new CounterObject();

                    // These five attributes are required: a missing one throws
                    // NullReferenceException, which aborts InitializeCounters and therefore
                    // start-up.
                    counterObj.description = counterNode.Attributes["explain-text"].Value.ToString().Trim();
                    counterObj.type = CounterTypeFromString(counterNode.Attributes["type"].Value.ToString().Trim());
                    counterObj.category = counterNode.Attributes["category"].Value.ToString().Trim();
                    counterObj.name = counterNode.Attributes["name"].Value.ToString().Trim();
                    counterObj.instanceStr = counterNode.Attributes["instance-string"].Value.ToString().Trim();
                    counterObj.useProcessName = true;

                    // A counter whose category is missing is logged and dropped before any flag is
                    // set, so a file kind whose counters are all missing is not produced.
                    if (!PerformanceCounterCategory.Exists(counterObj.category))
                    {
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Skipping setting counter " + counterObj.GetCounterFullName() + " because its category does not exist on this server");
                        // A static counter keeps its column (n/a), so the later static counters keep theirs.
                        if (staticCounters && !serverCounters)
                        {
                            foreach (AvailabilityObject availObj2 in availabilityObjectsArrayList)
                            {
                                availObj2.staticCountersList.Add(null);
                            }
                        }
                        continue;
                    }

                    counterObj.availObj = null;  // available only for dynamic counters

                    try
                    {
                        // Convert.ToBoolean accepts only "true" or "false" in any case; anything
                        // else, or a missing attribute, falls back to true.
                        counterObj.useProcessName = Convert.ToBoolean(counterNode.Attributes["use-process-name"].Value.Trim());
                    }
                    catch
                    {
                        counterObj.useProcessName = true;
                    }
                    // Resulting modes: with multi-instances-prefix the counter reads Perfmon
                    // instances whose names start with the prefix; without it and with
                    // use-process-name true it reads the process name and its "#n" variants;
                    // otherwise useMultiInstance is not set here and one fixed instance is read.
                    if (counterNode.Attributes["multi-instances-prefix"] != null)
                    {
                        counterObj.multiInstancePrefix = counterNode.Attributes["multi-instances-prefix"].Value.ToString().Trim();
                        counterObj.useMultiInstance = true;
                        counterObj.useProcessName = false;
                    }
                    else
                    {
                        counterObj.multiInstancePrefix = "";
                    }
                    if (counterObj.useProcessName)
                    {
                        counterObj.useMultiInstance = true;
                    }

                    if (counterNode.Attributes["write-to-log"] != null)
                    {
                        // Optional per-counter tracing in GetCounterValue; a value other than true
                        // or false throws here, uncaught, and aborts the load.
                        counterObj.writeToLog = Convert.ToBoolean(counterNode.Attributes["write-to-log"].Value.Trim());
                    }

                    // Single instance counters
                    if (!serverCounters)
                    {
                        // Required for dynamic and static counters; it selects which instances the
                        // counter is paired with below.
                        counterObj.I3instance = counterNode.Attributes["I3-instance"].Value.ToString().Trim();
                        if (staticCounters)
                        {
                            counterObj.staticFormat = true;
                            staticFlag = true;
                        }
                        else
                        {
                            counterObj.dynamicFormat = true;
                            dynamicFlag = true;
                        }

                        rwlAvailList.AcquireReaderLock(-1);
                        try
                        {
                            // For each .NET instance (= PerfMon ProcessName/InstanceName pair)
                            foreach (AvailabilityObject availObj2 in availabilityObjectsArrayList)
                            {
                                // Match rule: instance-string equal (case-sensitive) to the
                                // instance's process name, or AnyInstance, or WebInstance with a
                                // web-type instance, or GeneralInstance with a general-type one;
                                // && binds tighter than ||, so the last two pairs are separate
                                // alternatives.
                                CounterObject copyOfCounterObj = null;

                                // 4 possible counter categories - 2 for static
                                // counters and 2 for dynamic counters
                                // 1st = .NET instance-name    (=ProcessName)
                                // 2nd = instance-name for all .NET instances
                                // 3rd for .NET instances of type web
                                // 4th for .NET instances of type general, whatever running, etc
                                if ((counterObj.instanceStr.Equals(availObj2.processName))
                                    || counterObj.I3instance.Equals(AnySTR)
                                    || ((counterObj.I3instance.Equals(WebSTR)
                                        && availObj2.instanceType.Equals(InstancesXml.TYPE_WEB))
                                        || counterObj.I3instance.Equals(GeneralSTR)
                                        && availObj2.instanceType.Equals(InstancesXml.TYPE_GENERAL)))
                                {
                                    // Each instance gets its own copy, so sum, min, max and count
                                    // are aggregated per instance.
                                    copyOfCounterObj = counterObj.Duplicate();
                                    copyOfCounterObj.availObj = availObj2;

                                    // replace with availObj2.processName
                                    if (counterObj.useProcessName)
                                    {
                                        // Process-name counters read the instance's own Perfmon
                                        // instance: its process name, or perfInstanceName when the
                                        // instances file gives one.
                                        copyOfCounterObj.instanceStr = availObj2.processName;
                                        // For IIS v 2.0 instance may have a special instance name
                                        if (!availObj2.perfInstanceName.Equals(""))
                                        {
                                            copyOfCounterObj.instanceStr = String.Copy(availObj2.perfInstanceName);
                                        }
                                    }
                                    copyOfCounterObj.realI3instance = availObj2.instanceName;
                                    copyOfCounterObj.I3Type = availObj2.instanceType;
                                    copyOfCounterObj.I3InstanceID = availObj2.instanceID;
                                    copyOfCounterObj.perfCounter = null;
                                    copyOfCounterObj.multiInstancePerfCounters = null;

                                    // Only counters without a prefix get a single
                                    // PerformanceCounter now; prefix counters receive theirs from
                                    // RefreshMultiInstanceCounters after the first slice. A failed
                                    // creation is logged and leaves perfCounter null.
                                    if (counterObj.multiInstancePrefix.Equals(""))
                                    {
                                        try
                                        {
                                            copyOfCounterObj.perfCounter =
                                                new PerformanceCounter(
                                                    copyOfCounterObj.category,
                                                    copyOfCounterObj.name,
                                                    copyOfCounterObj.instanceStr,
                                                    true);
                                        }
                                        catch (Exception ex)
                                        {
                                            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Creating counter " + counterObj.name + "[" + counterObj.category + "] failed, ex=" + ex.Message);
                                        }
                                    }

                                    // A copy is sampled only if it has a counter or a prefix; a
                                    // process-name copy whose creation failed is not sampled but
                                    // is still registered below for multi-instance setup and for
                                    // its static column.
                                    if(copyOfCounterObj.perfCounter != null || !copyOfCounterObj.multiInstancePrefix.Equals(""))
                                    {
                                        counterObjectsArrayList.Add(copyOfCounterObj);
                                    }

                                    if (copyOfCounterObj.useMultiInstance)
                                    {
                                        multiInstanceArrayList.Add(copyOfCounterObj);
                                    }

                                    // Static lists get exactly one entry per static counter, the
                                    // copy or null, so columns line up across instances: with
                                    // static counters A, B, C where B does not match instance X,
                                    // X's list is [A', null, C'] and its row ends with a value,
                                    // -1, a value.
                                    if (staticCounters)
                                    {
                                        availObj2.staticCountersList.Add(copyOfCounterObj);
                                    }
                                }
                                else if (staticCounters)
                                {
                                    availObj2.staticCountersList.Add(copyOfCounterObj); // null
                                }
                            } // foreach (AvailabilityObject availObj2 in availabilityObjectsArrayList)
                        }
                        finally
                        {
                            rwlAvailList.ReleaseReaderLock();
                        }
                        // Non-server counters are finished here; the rest of the loop body handles
                        // server counters.
                        continue; // Done, we handled the case of single counter
                    } // ! serverCounters

                    // Agent's self counters
                    counterObj.useProcessName = false;
                    // Server counters are tied to no instance: availObj stays null,
                    // instance-string is used as given and one counter is created, which
                    // GetCounterValue samples whenever it exists.
                    counterObj.useMultiInstance = false;
                    counterObj.multiInstancePrefix = "";
                    counterObj.serverFormat = true;
                    serverFlag = true;
                    counterObj.perfCounter = null;
                    counterObj.multiInstancePerfCounters = null;

                    try
                    {
                        counterObj.perfCounter =
                            new PerformanceCounter(
                                counterObj.category,
                                counterObj.name,
                                counterObj.instanceStr,
                                true);
                    }
                    catch (Exception ex)
                    {
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Creating counter " + counterObj.name + "[" + counterObj.category + "] failed, ex=" + ex.Message);
                    }

                    // A server counter whose PerformanceCounter could not be created is dropped,
                    // although serverFlag is already set, so the server file can be produced with
                    // no lines.
                    if (counterObj.perfCounter != null)
                    {
                        counterObjectsArrayList.Add(counterObj);
                    }

                }// foreach (XmlNode counterNode in node)
            }
            finally
            {
                rwlCountersList.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Load config data
        /// </summary>
        private static void InitializeConfiguration()
        {
            // Checks that the counters file exists before PerfCountersXml.Load, then copies the
            // sampling, cleanup and disk settings out of Collector.xml.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "In InitializeConfiguration...");

            String filename = I3RootFolder + "\\" + PerfCountersXml.PerfCountersXmlFileName;
            FileInfo finfo = new FileInfo(filename);
            if (! finfo.Exists)
            {
                throw new FileNotFoundException(filename + " does not exist");
            }

            try
            {
                PerfCountersXml.Load();

                // Slice length is configured in seconds: 900 s and 10 repeats give timeSlice
                // 900,000 ms and betweenInterval 90,000 ms; repeats of 0 throws
                // DivideByZeroException, which is logged and rethrown.
                repeats = CollectorXml.StatsSamplingRepeats;
                timeSlice = 1000 * CollectorXml.StatsSamplingTimeInterval;
                betweenInterval = timeSlice / repeats;
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "timeSlice=" + timeSlice + " msec, repeats=" + repeats + ", betweenInterval=" + betweenInterval + " msec");

                // Current-availability period, also given in seconds; 300 becomes 300,000 ms.
                curAvTimeSlice = 1000 * CollectorXml.StatsCurrentAvailTimeInterval;
                maxFilesThreshold = CollectorXml.StatsMaxFilesCleanupThreshold;
                minFreeDiskspace = CollectorXml.MinFreeDiskspace;
                maxPerfmonInstanceNum = CollectorXml.StatsMaxPerfmonInstanceNum;
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "curAvTimeSlice=" + curAvTimeSlice + " msec, maxFilesThreshold=" + maxFilesThreshold + ", minFreeDiskspace=" + minFreeDiskspace + "MB");
            }
            catch (Exception ex)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Exception while parsing sampling and cleanup configuration, ex=" + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Initializes list of counters that will be collected
        /// </summary>
        private static void InitializeCounters()
        {           
            // Rebuilds the sampled counter set: clears the counter list, each instance's static
            // list and the file-kind flags, then reads server and dynamic counters from the perf
            // counters file and static counters from StaticCounters.xml. It must run after
            // InitializeAvailability, because ReadCounters pairs counters with the availability
            // objects present at that time.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "In InitializeCounters...");

            // Read PerfCountersConfig.xml
            String filename = I3RootFolder + "\\" + PerfCountersXml.PerfCountersXmlFileName;
            FileInfo finfo = new FileInfo(filename);
            if (! finfo.Exists)
            {
                throw new FileNotFoundException(filename + " does not exist");
            }

            // Keep the lastwrite time (used at files refresh).
            if (finfo.LastWriteTime > perfFileLastWriteTime)
            {
                perfFileLastWriteTime = finfo.LastWriteTime;
            }

            try
            {
                // doc
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(filename);

                XmlElement root = xmldoc.DocumentElement;

                // Reset availability arrayList
                rwlAvailList.AcquireReaderLock(-1);
                try
                {
                    foreach (AvailabilityObject availObj in availabilityObjectsArrayList)
                    {
                        availObj.staticCountersList = new ArrayList();                       
                    }
                }
                finally
                {
                    rwlAvailList.ReleaseReaderLock();
                }

                // Reset flags
                staticFlag = false;
                dynamicFlag = false;
                serverFlag = false;

                // Reset ArrayList
                rwlCountersList.AcquireWriterLock(-1);
                try
                {
                    counterObjectsArrayList.Clear();
                }
                finally
                {
                    rwlCountersList.ReleaseWriterLock();
                }
 
                // Server counters
                {
                    // Both sections are required: a missing element makes SelectSingleNode return
                    // null and the next call throw, which is logged and rethrown. The logged
                    // counts are running totals of the shared list.
                    XmlNodeList nodeServer = root.SelectSingleNode("server-counters").SelectNodes("child::*");
                    ReadCounters(nodeServer, false, true);
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Init server counters list was finished, count=" + counterObjectsArrayList.Count);

                    XmlNodeList nodeDynamic = root.SelectSingleNode("dynamic-counters").SelectNodes("child::*");
                    ReadCounters(nodeDynamic, false, false);
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Init dynamic counters list was finished, count=" + counterObjectsArrayList.Count);

                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Number of multi-instance counters=" + multiInstanceArrayList.Count);
                }
            }
            catch (Exception ex)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Exception while initializing counters from: " + PerfCountersXml.PerfCountersXmlFileName + ", ex=" + ex.ToString());
                throw;
            }

            // Load static Counters
            filename = I3RootFolder + "\\products\\dotnet\\config\\StaticCounters.xml";
            finfo = new FileInfo(filename);
            if (!finfo.Exists)
            {
                throw new FileNotFoundException(filename + " does not exist");
            }

            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(filename);

                XmlElement root = xmldoc.DocumentElement;
                XmlNodeList nodes = root.SelectNodes("child::*");
                ReadCounters(nodes, true, false);
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Init static counters list was finished, count=" + counterObjectsArrayList.Count);
            }
            catch (Exception ex)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Exception while initializing static counters from: " + filename + ", ex=" + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Initialize behaviour params from Collector.xml
        /// </summary>
        private static void SetLocalsFromCollectorConfig()
        {
            /* Get from Collector.xml */
            disablePerf = CollectorXml.StatsDisablePerf;
            disableAvail = CollectorXml.StatsDisableAvail;
            disableCpu = CollectorXml.StatsDisableCpu;
            disableCurrent = CollectorXml.StatsDisableCurrent;
            extendedLog = CollectorXml.StatsExtendedLog;
            disableLogger = CollectorXml.StatsDisableLogger;
            // Runs right after CollectorXml.Load in InitializeOnce, so these are the file's
            // values; the logged line records the effective switches.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Stats Collector settings:  disableLogger= " + disableLogger + " extendedLog=" + extendedLog + " disablePerf=" + disablePerf + " disableAvail=" + disableAvail + " disableCpu= " + disableCpu + " disableCurrent=" + disableCurrent);
            // The wrapper built around the configured logger in InitializeOnce is replaced, so
            // later messages go to a wrapper built without a logger.
            if (disableLogger)
            {
                logWrapper = new LogWrapper();
            }
        }

        /// <summary>
        /// Tests registry to see if performance cycle is enabled
        /// </summary>
        /// <returns>If disabled, returns false</returns>
        private static bool TestPerfRegistry()
        {
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "In TestPerfRegistry...");

            try
            {
                // A missing branch, for which OpenSubKey returns null, counts as enabled.
                RegistryKey perfKey = Registry.LocalMachine.OpenSubKey(perfRegistryBranch);
                if (perfKey == null)
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Cound not find registry branch " + perfRegistryBranchKeyFull + " - assuming performance counters are enabled");
                    return true;
                }

                Object o;
                int i;
                try
                {
                    // Only an integer value of 1 disables: a missing value is null and the cast
                    // throws, a string value fails the cast as well, and both land in the catch as
                    // enabled; 0 or any other number is enabled.
                    o = perfKey.GetValue(perfRegistryKey);
                    i = (int)o;
                    if (i == 1)
                    {
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.WARNING, MSG_ID_PERF_REGISTRY_DISABLED, "Indepth/.NET agent Statistics will not be monitored because performance counters are disabled in registry. Please use welsadex_registry utility to enable performance counters.");
                        return false;
                    }

                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Pefromance counters are enabled in registry: " + perfRegistryBranchKeyFull);
                    return true;
                }
                catch
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Cound not get value of registry key " + perfRegistryBranchKeyFull + " - assuming performance counters are enabled");
                    return true;
                }
            }
            catch (Exception ex)
            {
                // This test is interesting at Agent ptovisioning.
                // no need to alert MC here
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Exception while reading registry, assuming performance counters are enabled, ex=" + ex.ToString());
                // Any other registry failure, such as missing read permission, also counts as
                // enabled, so sampling is attempted.
                return true;
            }
        }

        /// <summary>
        /// Do once in beginning of app
        /// </summary>
        private static void InitializeOnce()
        {
            // To prevent errors on non english locale
	    Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            // Start-up in dependency order: root folder and Path, site data for the host name,
            // logger, then CollectorLib and CollectorXml (which take the logger wrapper),
            // settings, file helpers, machine facts, sampling configuration and finally the
            // availability objects; any exception is logged and rethrown to Execute.
            try
            {
                // I3 root folder
                String I3RootFolderFromEnv = Environment.GetEnvironmentVariable("I3_DOTNET_ROOT_FOLDER");
                if (I3RootFolderFromEnv != null)
                {
                    I3RootFolder = I3RootFolderFromEnv;
                }
                else
                {
                    // Can not print to logger yet, so we print to stdout
                    Console.Out.WriteLine("*** I3_DOTNET_ROOT_FOLDER is not defined !!! ***");
                }

                // This will help us to understand that the agent is alive
                Console.Error.WriteLine("I3RootFolder: " + I3RootFolder);

                // Update path with current folder and legacy welsadex_* folder
                String path = null;
                // Prepends the product and infra bin folders to this process's Path; a failure is
                // only printed to stderr because the logger does not exist yet.
                try
                {
                    path = Environment.GetEnvironmentVariable("Path");
                    path = I3RootFolder + "\\products\\dotnet\\bin\\;" + I3RootFolder + "\\infra\\bin\\;" + path;
                    SetEnvironmentVariable("Path", path);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Exception while setting new path, ex=" + ex.ToString());
                }

                // Will be used to obtain variables from I3RM
                String fpAddress;
                int port;
                String errorMessage;
                // Of the outputs only localHostName is kept; it replaces the default host name
                // used in output file names and lines.
                I3HttpRequestorWrapper.I3GetSiteData(I3RootFolder, out fpAddress, out port, out localHostName, out errorMessage);

                // Init process settings
                try
                {
                    // A logger set-up failure is printed and start-up continues with the wrapper
                    // created at field initialization.
                    ProcessSettings.setI3RootFolder(I3RootFolder);
                    ProcessSettings.setAsMultiThreadedApplication();
                    ProcessSettings.setProcessAgent("dotnet.collector.stats", "DN", "DNCOL", "DN", "");

                    // Init logger
                    LoggerConfig loggerConfig = new LoggerConfig("com.alvovio.apm.i4dotnet.collector.stats", "DN", "DNCOL", "", "DN", "");
                    loggerConfig.setUseSubFolders(false);
                    I3Logger = new Logger(loggerConfig);

                    logWrapper = new LogWrapper(I3Logger);  // Don't use I3Logger as a member var
                    // The %s placeholders take AGENT_NAME and I3RootFolder in that order.
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, MSG_ID_I3_LOG_CONF, "Indepth/.NET agent %s have configured I3 log, I3 root folder is %s", AGENT_NAME, I3RootFolder);
                }
                catch(Exception ex)
                {
                    Console.Error.WriteLine("Exception at I3 logger init :" + ex.ToString());
                }

                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "In InitializeOnce...");

                I3Clock.SetI3RootFolder(I3RootFolder);

                // References LogWrapper - MUST set  logWrapper before
                CollectorLib.Init(I3RootFolder, logWrapper);

                // Check bad configuration
                CollectorXml.Init(I3RootFolder, logWrapper, AGENT_NAME);
                // Loads Collector.xml; SetLocalsFromCollectorConfig and InitializeConfiguration
                // read its values afterwards.
                CollectorXml.Load();

                SetLocalsFromCollectorConfig();

                // Setup files
                PerfCountersXml.Init(I3RootFolder, logWrapper);
                // Init must come before the InstancesXml.Load inside InitializeAvailability below.
                InstancesXml.Init(I3RootFolder);

                // Number of processors
                numProcessors = getNumOfCPUs();
                // Both native calls happen after the Path update, so the library can be found in
                // the product bin folder.
                totalMemory = getTotalMmeory();
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "numProcessors=" + numProcessors + ", totalMemory=" + totalMemory + "MB");

                // Read instances configuration
                InitializeConfiguration();

                // Load instances
                InitializeAvailability();
            }
            catch (Exception ex)
            {
                // Rethrown: Execute's general catch logs the abnormal-termination message and Main
                // returns.
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Exception at stats collector init, ex=" + ex.ToString());
                throw;
            } // try catch
        }

        /// <summary>
        /// Do in each iteration to see whetehr re-init is required
        /// </summary>
        private static void ReInit()
        {
            // Reloads counters when the perf counters file's last write time has moved past the
            // one recorded by InitializeCounters; availability objects and sampling settings are
            // not reloaded.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "In ReInit...");

            DateTime perfNewWriteTime = DateTime.MinValue;
            // If reading the file info throws, perfNewWriteTime stays MinValue and no reload
            // happens.
            try
            {
                // Perf counters
                String perfFilename = I3RootFolder + "\\" + PerfCountersXml.PerfCountersXmlFileName;
                FileInfo finfo = new FileInfo(perfFilename);
                if (! finfo.Exists)
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "ReInit: " + perfFilename + " does not exist");
                    return;
                }

                perfNewWriteTime = finfo.LastWriteTime;
            }
            catch (Exception ex)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Exception at ReInit, ex=" + ex.ToString());
            }

            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, ">>> perfNewWriteTime: " + perfNewWriteTime);
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, ">>> perfFileLastWriteTime: " + perfFileLastWriteTime);
            if (perfNewWriteTime > perfFileLastWriteTime)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Going to ReInit only Counters");
                if (!disablePerf)
                {
                    InitializeCounters();
                }
            }
        }

        /// <summary>
        /// Get value of the counter
        /// </summary>
        /// <param name="counterObj">CounterObject</param>
        /// <returns>Value</returns>
        private static float GetCounterValue(CounterObject counterObj)
        {
            // -1 is the "no value" result: disabled or down instances, failed reads and exceptions
            // all return it, and SampleCounters ignores -1, so a genuine reading of -1 is dropped
            // as well.
            float val = -1;
            try
            {
                // If the counter is for a .NET instance for which we don't have an
                // availability object (because AvailabilityXmlGenerator was not used)
                // then availObj is not set.
                bool sampleCounter = true;
                // Server counters have no availability object and take this branch, which only
                // logs; sampleCounter stays true, so they are sampled.
                if (counterObj.availObj == null)
                {
                    if (counterObj.writeToLog)
                    {
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, 0, "GetCounterValue: No availability object set for counter " + counterObj.GetCounterFullName());
                    }
                }
                // If the counter's .NET instance is disabled according
                // to AvailabilityXmlGenerator Web UI, don't sample
                else if(counterObj.availObj.enabled)
                {
                    // aliveCurrent comes from the latest SampleAvailability pass; with
                    // availability sampling disabled it stays false once ClearAvailability has
                    // run, so counters of enabled instances are not sampled.
                    if (counterObj.availObj.aliveCurrent)
                    {
                    }
                    else
                    {
                        if (counterObj.writeToLog)
                        {
                            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, 0,
                                "GetCounterValue: Not sampling instance " +
                                counterObj.realI3instance + " for counter "+
                                counterObj.GetCounterFullName() +
                                " because it is down.");
                        }
                        sampleCounter = false;
                    }
                }
                else
                {
                    if (counterObj.writeToLog)
                    {
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, 0,
                            "GetCounterValue: Not sampling instance " +
                            counterObj.realI3instance + " for counter " +
                            counterObj.GetCounterFullName() +
                            " because the instance is disabled.");
                    }
                    sampleCounter = false;
                }

                if (sampleCounter)
                {
                    if (counterObj.useMultiInstance)
                    {
                        if (counterObj.multiInstancePerfCounters != null)
                        {
                            // Process-name counters read as many "name", "name#1", … counters as
                            // processes were counted in the last availability pass, and prefix
                            // counters read every matched instance; three running processes read
                            // name, name#1 and name#2, while more processes than the array holds
                            // raise an index error that the outer catch turns into -1.
                            int n = 0;
                            if (counterObj.useProcessName)
                            {
                                // Process name based instance name
                                n = counterObj.availObj.currentExecutions;
                            }
                            else
                            {
                                // InterOp based object instance name
                                n = counterObj.multiInstancePerfCounters.Length;
                            }

                            if (counterObj.writeToLog)
                            {
                                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, 0, "GetCounterValue: Sampling .NET instance " + counterObj.realI3instance + " for multi-instance counter " + counterObj.GetCounterFullName() + ", number of PC instances=" + n);
                            }

                            float sum = 0;
                            bool first = true;
                            for (int i = 0; i < n; i++)
                            {
                                PerformanceCounter t = counterObj.multiInstancePerfCounters[i];

                                float x = -1;
                                try
                                {
                                    x = t.NextValue();
                                }
                                catch 
                                {
                                    x = -1;                                
                                }
                                    

                                // A failed read is skipped, not counted as zero.
                                if (x == -1)
                                {
                                    continue;
                                }

                                // Over readings 10, 30, 20: SUM and AVG add up to 60, MAX keeps 30
                                // and MIN keeps 10.
                                if (counterObj.type.Equals(PerfCounterType.SUM))
                                {
                                    sum += x;
                                }
                                else if (counterObj.type.Equals(PerfCounterType.AVG))
                                {
                                    sum += x;
                                }
                                else if (counterObj.type.Equals(PerfCounterType.MAX))
                                {
                                    // MAX and MIN start from the first value read.
                                    if (first || x > sum)
                                    {
                                        sum = x;
                                    }
                                }
                                else if (counterObj.type.Equals(PerfCounterType.MIN))
                                {
                                    if (first || x < sum)
                                    {
                                        sum = x;
                                    }
                                }
                                first = false;
                            }
                            // With readings 10 and 20 and one failed read, n is 3 and the result
                            // is 30 / 3 = 10; with n 0 the float division 0 / 0 yields NaN.
                            if (counterObj.type.Equals(PerfCounterType.AVG))
                            {
                                // AVG divides by the n instances sampled above, not by the
                                // full array length.
                                sum = sum / n;
                            }

                            val = sum;
                        }
                        else if (counterObj.useProcessName) // Shouldn't happen
                        {
                            // Used when no instance array was built, for example with a maximum of
                            // one Perfmon instance; a null perfCounter throws and the catch
                            // returns -1.
                            val = counterObj.perfCounter.NextValue();
                        }
                        else
                        {
                            // A prefix counter before RefreshMultiInstanceCounters has found any
                            // matching instance: nothing is read and -1 is returned.
                            if (counterObj.writeToLog)
                            {
                                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, 0, "GetCounterValue: Cannot sample .NET instance " + counterObj.realI3instance + " for multi-instance counter " + counterObj.GetCounterFullName());
                            }
                        }
                    }
                    else
                    {
                        // Single-instance counters, including server counters.
                        val = counterObj.perfCounter.NextValue();
                    }

                    if (counterObj.writeToLog)
                    {
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, 0, "GetCounterValue: .NET Instance " + counterObj.realI3instance + ", " + counterObj.GetCounterFullName() + "=" + val);
                    }
                } // if(counterObj.availObj != null && counterObj.availObj.enabled)
            }
            catch (Exception ex)
            {
                if (counterObj.writeToLog)
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, 0, "GetCounterValue: Can not use counter " + counterObj.GetCounterFullName() + " counter_instance=" + counterObj.instanceStr + ", ex=" + ex.ToString());
                }
                val = -1;
            }
            return val;
        }

        /// <summary>
        /// Collects counter values
        /// </summary>
        private static void SampleCounters()
        {            
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "In SampleCounters...");

            // Reader lock only: it keeps the list from being rebuilt while each counter's running
            // values are updated in place by this thread.
            rwlCountersList.AcquireReaderLock(-1);
            try
            {
                foreach (CounterObject counterObj in counterObjectsArrayList)
                {
                    float val = GetCounterValue(counterObj);
                    // A -1 reading leaves the counter untouched, so count is the number of good
                    // readings, not of passes.
                    if (val != -1)
                    {
                        // Set counter "init" mode after it was refreshed
                        if (counterObj.availObj != null
                            && counterObj.availObj.aliveCurrent
                            && !counterObj.availObj.aliveLast)
                        {
                            counterObj.init = true;
                        }

                        if (counterObj.init)
                        {
                            counterObj.init = false;

                            // SUM starts from 0 and then accumulates the growth between readings;
                            // the other types start from the first reading.
                            if (counterObj.type != PerfCounterType.SUM)
                            {
                                counterObj.sum = val;
                            }
                            else
                            {
                                counterObj.sum = 0;
                            }

                            counterObj.max = val;
                            counterObj.min = val;
                            counterObj.firstValue = val;
                            counterObj.count = 1;
                            counterObj.prevValue = val;
                        }
                        else
                        {
                            // AVG, MAX and MIN keep all three running values; GetSingleValue picks
                            // the one the type needs.
                            if (counterObj.type != PerfCounterType.SUM)
                            {
                                if (val > counterObj.max)
                                {
                                    counterObj.max = val;
                                }
                                if (val < counterObj.min)
                                {
                                    counterObj.min = val;
                                }
                                counterObj.sum += val;
                            }
                            else
                            {
                                // In perf monitor, cumulative counters (PDH_FMT_LARGE) must have a positive difference between last and first time sample values,
                                // to take into account a .net process / appdomain restart, negative differences are ignored.
                                if (val < counterObj.prevValue)
                                {
                                    counterObj.sum += 0;
                                }
                                else
                                {
                                    // Readings 100, 130, 20, 50 give 30 + 0 + 30 = 60: the drop to
                                    // 20 is treated as a restart, contributes nothing, and growth
                                    // is measured again from the new base.
                                    counterObj.sum += val - counterObj.prevValue;
                                }
                            }
                            counterObj.prevValue = val;
                            counterObj.count++;
                        }
                    }
                }
            }
            finally
            {
                rwlCountersList.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Clears the counters' dynamic values
        /// </summary>
        private static void ClearCounters()
        {            
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "In ClearCounters...");

            // Execute calls this right after ClearAvailability, which sets aliveCurrent false on
            // every availability object, so in the main loop the condition below holds for every
            // counter and each aggregate restarts with the next slice.
            rwlCountersList.AcquireReaderLock(-1);
            try
            {
                foreach (CounterObject counterObj in counterObjectsArrayList)
                {
                    // Server counters (no availability object) and those of a down instance start
                    // over with the next sample.
                    if (counterObj.availObj == null
                        || !counterObj.availObj.aliveCurrent)
                    {
                        // init makes the next good reading the first value of the new aggregate.
                        counterObj.init = true;
                        counterObj.sum = 0;
                        counterObj.max = 0;
                        counterObj.min = 0;
                        counterObj.count = 0;
                        counterObj.firstValue = 0;
                        counterObj.prevValue = 0;
                    }

                }
            }
            finally
            {
                rwlCountersList.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Convert type to String
        /// </summary>
        /// <param name="counterType">PerfCounterType value</param>
        /// <returns>String representation</returns>
        private static String GetTypeString(PerfCounterType counterType)
        {            
            PerfCounterType type = counterType;
            // Inverse of CounterTypeFromString; any other value is written as "SUM".
            switch (type)
            {
                case PerfCounterType.AVG: return AvgSTR;
                case PerfCounterType.MAX: return MaxSTR;
                case PerfCounterType.MIN: return MinSTR;
                case PerfCounterType.SUM: return SumSTR;
                default: return SumSTR;
            }
        }

        /// <summary>
        /// Calculates counter's value count according to its aggregation type
        /// </summary>
        /// <param name="counterObj">CounterObject</param>
        /// <returns>Value</returns>
        private static double GetSingleValue(CounterObject counterObj)
        {            
            // Value written for a counter: AVG is sum / count (sum 300 over count 4 gives 75,
            // count 0 gives 0), MAX and MIN the extremes, SUM the accumulated growth; a counter
            // with no good reading since ClearCounters reports 0.
            switch (counterObj.type)
            {
                case PerfCounterType.AVG:
                    if (counterObj.count > 0)
                    {
                        return counterObj.sum / counterObj.count;
                    }
                    return 0;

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
        /// Clears availability indicators
        /// </summary>
        private static void ClearAvailability()
        {            
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "In ClearAvailability...");

            // Resets per-slice accumulators before the next slice; processList and each process's
            // previous CPU time are kept, so the first CPU value of the next slice is measured
            // from the last pass of this one.
            rwlAvailList.AcquireReaderLock(-1);
            try
            {
                foreach (AvailabilityObject availObj in availabilityObjectsArrayList)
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

        /// <summary>
        /// Gets the file info, creates the stream writer and closes it
        /// </summary>
        /// <param name="stampFileName">String</param>
        private static void ProduceStamp(String stampFileName)
        {            
            // Creates an empty marker file whose name is the data file name plus the ok suffix;
            // CreateNew fails when the marker already exists, and the failure is only logged.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "In ProduceStamp...");

            FileInfo finfo = null;
            StreamWriter sw = null;

            try
            {
                finfo = new FileInfo(stampFileName);
                sw = new StreamWriter(finfo.Open(FileMode.CreateNew));
            }
            catch (Exception ex)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Exception while creating stamp file " + stampFileName + ", ex=" + ex.ToString());
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// Produce the availability output - avail_YYYYMMDD_HH_0_MM_local_yyyyMMdd_HH00_MM00_SS00_HHost.xml
        /// </summary>
        private static void ProduceAvailOutput()
        {            
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "In ProduceAvailOutput...");

            // With no availability pass in the slice nothing is written, not even the stamp, and
            // the divisions by actualAvailSamples below are never reached.
            if (actualAvailSamples == 0)
            {
                return;
            }

            // Calculate timestamp
            DateTime tmpI3Time = I3Clock.GetDateTime(thisI3TimeSlice);
            String tmpI3HumanReadableTime = I3Clock.GetI3HumanReadableTime(tmpI3Time);
            String tmpLocalHumanReadableTime = I3Clock.GetHumanReadableTime(I3Clock.GetLocalTime(thisI3TimeSlice));

            // Build file name
            String dotnet_prefix = I3RootFolder + "\\products\\dotnet\\data\\avail\\avail_i3_" + tmpI3HumanReadableTime + "_local_" + tmpLocalHumanReadableTime + "_" + localHostName;
            String tmpFileName = dotnet_prefix + XML_SUFFIX;
            
            // Fixed name overwritten every slice, holding the latest availability document.
            String lastAvailPath = I3RootFolder + "\\products\\dotnet\\support\\dncol\\last.avail_" + localHostName + XML_SUFFIX;
            
            String stampFileName = dotnet_prefix + XML_OK_SUFFIX;

            XmlTextWriter sw = null;
            FileStream fs = null;
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("availability");

                XmlAttribute attr = doc.CreateAttribute("timestamp");
                // Slice start in seconds; 900,000 ms is written as 900.
                attr.Value = Convert.ToString(thisI3TimeSlice / 1000);
                root.Attributes.Append(attr);

                attr = doc.CreateAttribute("datestamp");
                attr.Value = tmpI3HumanReadableTime;
                root.Attributes.Append(attr);

                attr = doc.CreateAttribute("local-time");
                attr.Value = tmpLocalHumanReadableTime;
                root.Attributes.Append(attr);

                // All availability objects
                rwlAvailList.AcquireReaderLock(-1);
                try
                {
                    foreach (AvailabilityObject availObj in availabilityObjectsArrayList)
                    {
                        if(availObj.enabled)
                        { // enabled
                        
                            if (extendedLog)
                            {
                                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, "--- " + availObj.instanceName +
                                                                                    " Avail(avg)=" + availObj.aliveness*100/actualAvailSamples + "% Exe(avg)=" + Convert.ToSingle(availObj.executions / actualAvailSamples) +
                                                                                        " CPU(avg)=" + Convert.ToSingle(availObj.CpuUsage / actualAvailSamples) + " Memory(avg)= " + availObj.MemorySum / actualAvailSamples + " Memory_Pct(avg)=" + Convert.ToSingle(availObj.MemoryUsage / 1));
                            }

                            XmlElement node = doc.CreateElement("instance");

                            attr = doc.CreateAttribute("name");
                            attr.Value = availObj.instanceName;
                            node.Attributes.Append(attr);

                            attr = doc.CreateAttribute("id");
                            attr.Value = Convert.ToString(availObj.instanceID);
                            node.Attributes.Append(attr);

                            attr = doc.CreateAttribute("executions");
                            // Average running process count per pass: 25 executions over 10 passes
                            // gives 2.5.
                            attr.Value = Convert.ToString(Math.Round(Convert.ToSingle(availObj.executions) / actualAvailSamples, 2));
                            node.Attributes.Append(attr);

                            // availObj.aliveness is divided by actualAvailSamples here!
                            attr = doc.CreateAttribute("availability");
                            // Percentage of passes in which the instance was up, rounded: 7 of 10
                            // gives 70; for web instances a pass counted through the IISADMIN
                            // service also adds to aliveness.
                            attr.Value = Convert.ToString(Math.Round(((double)availObj.aliveness * 100) / actualAvailSamples, 0));
                            node.Attributes.Append(attr);

                            attr = doc.CreateAttribute("cpu");
                            // CPU is the average of per-pass percentages, e.g. 150 summed over 10
                            // passes gives 15; memory, the average of per-pass summed bytes, is
                            // also written as 0 when disableCpu is set.
                            if (disableCpu)
                            {
                                attr.Value = "0";
                            }
                            else
                            {
                                attr.Value = Convert.ToString(Math.Round(availObj.CpuUsage / actualAvailSamples, 0));
                            }
                            node.Attributes.Append(attr);

                            attr = doc.CreateAttribute("memory");                            
                            if (disableCpu)
                            {
                                attr.Value = "0";
                            }
                            else
                            {
                                attr.Value = Convert.ToString(Math.Round((double)availObj.MemorySum / actualAvailSamples, 0));
                            }
                            node.Attributes.Append(attr);

                            root.AppendChild(node);

                        }
                        else
                        {
                            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "not generating  availability status for instance " + availObj.instanceName + " because it is disabled");
                        }
                    }
                }
                finally
                {
                    rwlAvailList.ReleaseReaderLock();
                }
                doc.AppendChild(root);
                
                // With every instance disabled no data file is written, yet the stamp below is
                // still created.
                if (InstancesXml.AllInstancesDisabled)
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Not producing " + tmpFileName + " because all instances on this server are disabled");
                }
                else
                {
                    // CreateNew throws if a file for the same slice exists; the outer catch logs
                    // it, no latest copy is written, and the stamp is still produced.
                    fs = new FileStream(tmpFileName, FileMode.CreateNew, FileAccess.Write);
                    sw = new XmlTextWriter(fs, utf8);
                    sw.Formatting = Formatting.Indented;
                    doc.Save(sw);
                    
                    // Save last availability file
                    XmlTextWriter swc = null;
                    try
                    {
                        // The latest copy is best effort: a failure is logged and does not affect
                        // the slice file.
                        swc = new XmlTextWriter(lastAvailPath, utf8);
                        swc.Formatting = Formatting.Indented;
                        doc.Save(swc);
                    }
                    catch (Exception ex)
                    {
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "unable to generate last availability file " + lastAvailPath + ", ex=" + ex.ToString());
                    }
                    finally
                    {
                        if (swc != null)
                        {
                            swc.Close();
                        }
                    }
                 
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "producing " + tmpFileName + " was completed ");
                }
            }
            catch (Exception ex)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Exception while writing avail output to " + tmpFileName + ", ex=" + ex.ToString());
            }
            finally
            {
                if (sw != null)
                {                    
                    sw.Close();
                }
            }
            if (fs != null)
            {
                fs.Close();
            }

            // Produce completion stamp anyway
            ProduceStamp(stampFileName);
        }

        /// <summary>
        /// Produce the current availability output - avail_YYYYMMDD_HH_0_MM_local_yyyyMMdd_HH00_MM00_SS00_HHost.xml
        /// </summary>
        private static void ProduceCurAvOutput()
        {            
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "In ProduceCurAvOutput...");            

            // Calculate timestamp            
            DateTime tmpI3Time = I3Clock.GetDateTime(thisI3CurAvTimeSlice);
            String tmpI3HumanReadableTime = I3Clock.GetI3HumanReadableTime(tmpI3Time);
            String tmpLocalHumanReadableTime = I3Clock.GetHumanReadableTime(I3Clock.GetLocalTime(thisI3CurAvTimeSlice));

            // Build file name            
            String dotnet_prefix = I3RootFolder + "\\products\\dotnet\\data\\avail\\current_i3_" + tmpI3HumanReadableTime + "_local_" + tmpLocalHumanReadableTime + "_" + localHostName;
            String tmpFileName = dotnet_prefix + XML_SUFFIX;
            
            String lastAvailPath = I3RootFolder + "\\products\\dotnet\\support\\dncol\\last.current_" + localHostName + XML_SUFFIX;
            
            String stampFileName = dotnet_prefix + XML_OK_SUFFIX;

            XmlTextWriter sw = null;
            FileStream fs = null;

            // Counts matching processes at the moment of writing, independently of the main
            // sampling passes, so this thread reads no counter state.
            int numOfInstances = 0;
            String checkName = "";
            String checkString = "";
            bool checkAll = true;
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("current-availability");

                XmlAttribute attr = doc.CreateAttribute("timestamp");
                attr.Value = Convert.ToString(thisI3CurAvTimeSlice / 1000);
                root.Attributes.Append(attr);

                attr = doc.CreateAttribute("datestamp");
                attr.Value = tmpI3HumanReadableTime;
                root.Attributes.Append(attr);

                attr = doc.CreateAttribute("local-time");
                attr.Value = tmpLocalHumanReadableTime;
                root.Attributes.Append(attr);

                // All availability objects
                rwlAvailList.AcquireReaderLock(-1);
                try
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "Testing Current Availability...");

                    foreach (AvailabilityObject availObj in availabilityObjectsArrayList)
                    {
                        if (availObj.enabled)
                        {
                            numOfInstances = 0;
                            // Same process selection as SampleAvailability: a configured
                            // availability process matches by name alone; otherwise the instance's
                            // process matches by name, and also by full lowercased path when the
                            // instance has a path.
                            if (!availObj.availProcessFullName.Equals(""))
                            {
                                checkName = availObj.availProcessName;
                                checkString = availObj.availProcessFullName;
                                checkAll = true;
                            }
                            else
                            {
                                checkName = availObj.processName;
                                checkString = availObj.fullProcessName;
                                checkAll = availObj.path.Equals("");
                            }
                            // Go threw all the availability object relevant processes
                            foreach (Process process in Process.GetProcessesByName(checkName))
                            {
                                try
                                {
                                    //found the process
                                    if (checkAll || process.MainModule.FileName.ToLower().Equals(checkString))
                                    {
                                        numOfInstances++;
                                    }
                                }
                                catch { }
                            }
                            // For IISW3C instances [iis5.0] that are down, and the IISAdmin service is running, 
                            //a check in the W3wp.exe processes is made to find instance
                            if(availObj.instanceType.Equals(InstancesXml.TYPE_WEB) && numOfInstances == 0 && GetIISStatus())
                            {
                                numOfInstances++;
                            }
                            
                            if (extendedLog)
                            {
                                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, "process name: " + checkName + " path: " + availObj.path + " -- current executions: " + numOfInstances);
                            }

                            XmlElement node = doc.CreateElement("instance");

                            attr = doc.CreateAttribute("name");
                            attr.Value = availObj.instanceName;
                            node.Attributes.Append(attr);

                            attr = doc.CreateAttribute("id");
                            attr.Value = Convert.ToString(availObj.instanceID);
                            node.Attributes.Append(attr);

                            attr = doc.CreateAttribute("executions");
                            // Raw process count at this moment, not an average.
                            attr.Value = Convert.ToString(numOfInstances);
                            node.Attributes.Append(attr);

                            root.AppendChild(node);
                        }
                        else
                        {
                            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "not generating current availability for instance " + availObj.instanceName + " because it is disabled");
                        }
                    }
                }
                finally
                {
                    rwlAvailList.ReleaseReaderLock();
                }
                doc.AppendChild(root);
                
                if (InstancesXml.AllInstancesDisabled)
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Not producing " + tmpFileName + " because all instances on this server are disabled");
                }
                else
                {
                    fs = new FileStream(tmpFileName, FileMode.CreateNew, FileAccess.Write);
                    sw = new XmlTextWriter(fs, utf8);
                    sw.Formatting = Formatting.Indented;
                    doc.Save(sw);
                    
                    // Save last availability file
                    XmlTextWriter swc = null;
                    try
                    {
                        swc = new XmlTextWriter(lastAvailPath, utf8);
                        swc.Formatting = Formatting.Indented;
                        doc.Save(swc);
                    }
                    catch (Exception ex)
                    {
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "unable to generate last current availability file " + lastAvailPath + ", ex=" + ex.ToString());
                    }
                    finally
                    {
                        if (swc != null)
                        {
                            swc.Close();
                        }
                    }                  

                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "producing " + tmpFileName + " was completed ");
                }
            }
            catch (Exception ex)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Exception while writing current avail output to " + tmpFileName + ", ex=" + ex.ToString());
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }

                if (fs != null)
                {
                    fs.Close();
                }
            }

            // Produce completion stamp anyway
            ProduceStamp(stampFileName);
        }

        /// <summary>
        /// Produces the performance output - perf_YYYYMMDD_HH_0_MM_local_yyyyMMdd_HH00_MM00_SS00_HHost.server_stat/.static_stat/.dynamic_stat
        /// </summary>
        private static void ProducePerfOutput()
        {            
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "In ProducePerfOutput...");

            // Calculate timestamp
            DateTime tmpI3Time = I3Clock.GetDateTime(thisI3TimeSlice);
            String tmpI3HumanReadableTime = I3Clock.GetI3HumanReadableTime(tmpI3Time);
            String tmpLocalHumanReadableTime = I3Clock.GetHumanReadableTime(I3Clock.GetLocalTime(thisI3TimeSlice));

            // Build file name
            String dotnet_prefix = I3RootFolder + "\\products\\dotnet\\data\\perf\\perf_i3_" +  tmpI3HumanReadableTime + "_local_" + tmpLocalHumanReadableTime + "_" + localHostName;
            String dotnet_prefix_lastfile = I3RootFolder + "\\products\\dotnet\\support\\dncol\\last.perf_" + localHostName;
            
            // Each file kind has three names: the slice file created with CreateNew, a fixed
            // latest copy under support opened with FileMode.Create and overwritten every slice,
            // and the stamp.
            String serverPath = dotnet_prefix + "." + SERVER_FILE_EXT;
            String lastServerStatPath = dotnet_prefix_lastfile + "." + SERVER_FILE_EXT;
            String serverStampPath = serverPath + OK_SUFFIX;
            
            String staticPath = dotnet_prefix + "." + STATIC_FILE_EXT;
            String lastStaticStatPath = dotnet_prefix_lastfile + "." + STATIC_FILE_EXT;
            String staticStampPath = staticPath + OK_SUFFIX;
            
            String dynamicPath = dotnet_prefix + "." + DYNAMIC_FILE_EXT;
            String lastDynamicStatPath = dotnet_prefix_lastfile + "." + DYNAMIC_FILE_EXT;
            String dynamicStampPath = dynamicPath + OK_SUFFIX;
            
            StreamWriter perfStatFileWriter = null;
            StreamWriter lastPerfStatFileWriter = null;
            StreamWriter staticPerfStatFileWriter = null;
            StreamWriter lastStaticPerfStatFileWriter = null;
            StreamWriter dynamicPerfStatFileWriter = null;
            StreamWriter lastDynamicPerfStatFileWriter = null;

            try
            {
                // Create new file for writing the server counters.
                if (serverFlag)
                {
                    FileInfo serverInfo = new FileInfo(serverPath);
                    perfStatFileWriter = new StreamWriter(serverInfo.Open(FileMode.CreateNew));
                    FileInfo lastServerInfo = new FileInfo(lastServerStatPath);
                    lastPerfStatFileWriter = new StreamWriter(lastServerInfo.Open(FileMode.Create));
                }

                // Create new file for writing dynamic counters.
                if (dynamicFlag && !InstancesXml.AllInstancesDisabled)
                {
                    FileInfo dynamicInfo = new FileInfo(dynamicPath);
                    dynamicPerfStatFileWriter = new StreamWriter(dynamicInfo.Open(FileMode.CreateNew));
                    FileInfo lastDynamicInfo = new FileInfo(lastDynamicStatPath);
                    lastDynamicPerfStatFileWriter = new StreamWriter(lastDynamicInfo.Open(FileMode.Create));
                }

                // Create new file for writing the content of static objects that does not change.
                if (staticFlag && !InstancesXml.AllInstancesDisabled)
                {
                    FileInfo staticInfo = new FileInfo(staticPath);
                    staticPerfStatFileWriter = new StreamWriter(staticInfo.Open(FileMode.CreateNew));

                    FileInfo lastStaticInfo = new FileInfo(lastStaticStatPath);
                    lastStaticPerfStatFileWriter = new StreamWriter(lastStaticInfo.Open(FileMode.Create));
                }

                // Write the content of performance counter objects.
                rwlCountersList.AcquireReaderLock(-1);
                try
                {
                    foreach (CounterObject counterObj in counterObjectsArrayList)
                    {
                        // Server line: host, slice start in seconds, description, type, category,
                        // counter name, value; "0.##" writes 12.345 as 12.35 and 3 as 3, and
                        // InitializeOnce set en-US on this thread so the decimal point is '.'.
                        if (serverFlag && counterObj.serverFormat)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(localHostName);
                            sb.Append(Separator);
                            sb.Append(Convert.ToString(thisI3TimeSlice / 1000));
                            sb.Append(Separator);
                            sb.Append(counterObj.description);
                            sb.Append(Separator);
                            sb.Append(GetTypeString(counterObj.type));
                            sb.Append(Separator);
                            sb.Append(counterObj.category);
                            sb.Append(Separator);
                            sb.Append(counterObj.name);
                            sb.Append(Separator);
                            sb.Append(String.Format("{0:0.##}",GetSingleValue(counterObj)));

                            perfStatFileWriter.WriteLine(sb.ToString());
                            lastPerfStatFileWriter.WriteLine(sb.ToString());
                        }
                        else if (dynamicFlag && counterObj.dynamicFormat && counterObj.availObj != null && counterObj.availObj.enabled)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(localHostName);
                            sb.Append(Separator);
                            sb.Append(counterObj.realI3instance);
                            sb.Append(Separator);
                            sb.Append(counterObj.I3InstanceID);
                            sb.Append(Separator);
                            sb.Append(Convert.ToString(thisI3TimeSlice / 1000));
                            sb.Append(Separator);
                            sb.Append(counterObj.description);
                            sb.Append(Separator);
                            sb.Append(GetTypeString(counterObj.type));
                            sb.Append(Separator);
                            sb.Append(counterObj.category);
                            sb.Append(Separator);
                            sb.Append(counterObj.name);
                            sb.Append(Separator);
                            sb.Append(String.Format("{0:0.##}",GetSingleValue(counterObj)));

                            dynamicPerfStatFileWriter.WriteLine(sb.ToString());
                            lastDynamicPerfStatFileWriter.WriteLine(sb.ToString());
                        }
                    }
                }
                finally
                {
                    rwlCountersList.ReleaseReaderLock();
                }

                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "producing " + serverPath + " was completed ");

                if (InstancesXml.AllInstancesDisabled)
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Not producing " + dynamicPath + " because all instances on this server are disabled");
                } else {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "producing " + dynamicPath + " was completed ");
                }

                // One static row per enabled instance: host, instance name, id, slice start, then
                // one column per static counter in file order, -1 where the instance has none.
                if (staticFlag)
                {
                    // Write the content of static objects that does not change.
                    rwlAvailList.AcquireReaderLock(-1);
                    try
                    {
                        foreach (AvailabilityObject availObj in availabilityObjectsArrayList)
                        {
                            if (availObj.enabled)
                            {
                                StringBuilder sb = new StringBuilder();
                                sb.Append(localHostName);
                                sb.Append(Separator);
                                sb.Append(availObj.instanceName);
                                sb.Append(Separator);
                                sb.Append(availObj.instanceID);
                                sb.Append(Separator);
                                sb.Append(Convert.ToString(thisI3TimeSlice / 1000));

                                // Write(object) writes sb.ToString(); the row is completed by the
                                // counter columns and the WriteLine calls after them.
                                staticPerfStatFileWriter.Write(sb);
                                lastStaticPerfStatFileWriter.Write(sb);

                                // Write static counters of availObj
                                foreach (CounterObject counterObj in availObj.staticCountersList)
                                {
                                    // If the Availabilityobject does not have the counter
                                    // write -1
                                    if (counterObj != null)
                                    {
	                                    staticPerfStatFileWriter.Write(Separator + String.Format("{0:0.##}", GetSingleValue(counterObj)));
	                                    lastStaticPerfStatFileWriter.Write(Separator + String.Format("{0:0.##}", GetSingleValue(counterObj)));
                                    }
                                    else
                                    {
                                        staticPerfStatFileWriter.Write(Separator + NotApplicable);
	                                    lastStaticPerfStatFileWriter.Write(Separator + NotApplicable);									
                                    }
                                }
                                staticPerfStatFileWriter.WriteLine();
                                lastStaticPerfStatFileWriter.WriteLine();
                            }
                        }
                    }
                    finally
                    {
                        rwlAvailList.ReleaseReaderLock();
                    }
                }

                if (InstancesXml.AllInstancesDisabled)
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Not producing " + staticPath + " because all instances on this server are disabled");
                } else {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "producing " + staticPath + " was completed ");
                }
            }
            catch (Exception ex)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Exception while writing stats output, ex=" + ex.ToString());
            }
            finally
            {
                // Writers are closed here, before the stamps below, so their data is flushed when
                // a stamp appears.
                if (serverFlag)
                {
                    if (perfStatFileWriter != null)
                    {
                        perfStatFileWriter.Close();
                    }

                    if (lastPerfStatFileWriter != null)
                    {
                        lastPerfStatFileWriter.Close();
                    }
                }

                if (dynamicFlag)
                {
                    if (dynamicPerfStatFileWriter != null)
                    {
                        dynamicPerfStatFileWriter.Close();
                    }

                    if (lastDynamicPerfStatFileWriter != null)
                    {
                        lastDynamicPerfStatFileWriter.Close();
                    }
                }

                if (staticFlag)
                {
                    if (staticPerfStatFileWriter != null)
                    {
                        staticPerfStatFileWriter.Close();
                    }

                    if (lastStaticPerfStatFileWriter != null)
                    {
                        lastStaticPerfStatFileWriter.Close();
                    }
                }
            }

            // Produce completion stamps anyway
            if (serverFlag && perfStatFileWriter != null)
            {
                ProduceStamp(serverPath + OK_SUFFIX);
            }

            if (dynamicFlag && dynamicPerfStatFileWriter != null)
            {
                ProduceStamp(dynamicPath + OK_SUFFIX);
            }

            if (staticFlag && (staticPerfStatFileWriter != null))
            {
                ProduceStamp(staticPath + OK_SUFFIX);
            }
        }

        /// <summary>
        /// Produces the output
        /// </summary>
        private static void ProduceOutput()
        {
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "In ProduceOutput...");            

            // Availability output first, then performance, each gated by its own switch.
            if (!disableAvail)
            {
                ProduceAvailOutput();
            }

            if (!disablePerf)
            {
                ProducePerfOutput();
            }
        }

        /// <summary>
        /// Performs initial dates calculation
        /// </summary>
        private static void InitTimes()
        {            
            // Sets the slice being sampled and the next boundary, both multiples of timeSlice on
            // the I3 common clock: now 1,000,000 ms with a 900,000 ms slice gives this slice
            // 900,000 and next 1,800,000.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "In InitTimes...");
            
            try
            {
                long currentI3Time = I3Clock.GetI3CommonTimeMillis();

                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "InitTimes: Current I3 time: " + I3Clock.GetI3HumanReadableTime(I3Clock.GetDateTime(currentI3Time)));

                long lastI3TimeSlice = thisI3TimeSlice;
                thisI3TimeSlice = (currentI3Time / timeSlice) * timeSlice;

                // Same slice as the previous loop means the clock has not moved past the boundary
                // that loop waited for; it is only logged.
                if (thisI3TimeSlice == lastI3TimeSlice)
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "InitTimes: Hit same main timeslice error, " +
                                                                                                                        "thisI3TimeSlice=" + thisI3TimeSlice +
                                                                                                                        ", currentI3Time=" + currentI3Time +
                                                                                                                        ", GetI3CurrentCommonTimeMsec()=" + I3Clock.GetI3CurrentCommonTimeMsec());
                }

                nextI3PerfTimeSlice = ((currentI3Time / timeSlice) + 1) * timeSlice;

                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "InitTimes: This time slice: " + I3Clock.GetI3HumanReadableTime(I3Clock.GetDateTime(thisI3TimeSlice)));
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "InitTimes: Next time slice: " + I3Clock.GetI3HumanReadableTime(I3Clock.GetDateTime(nextI3PerfTimeSlice)));

            }

            catch (Exception ex)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Exception while InitTimes, ex=" + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Performs initial dates calculation for current availability
        /// </summary>
        private static void InitCurAvTimes()
        {            
            // Same flooring with curAvTimeSlice: now 1,000,000 ms and 300,000 ms give 900,000 and
            // 1,200,000; ExecuteCurrentAvail then waits past the next boundary, so each file is
            // labelled with the start of the interval that has just ended.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "In InitCurAvTimes...");

            try
            {
                long currentI3Time = I3Clock.GetI3CommonTimeMillis();

                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "InitCurAvTimes: Current I3 time: " + I3Clock.GetI3HumanReadableTime(I3Clock.GetDateTime(currentI3Time)));

                long lastI3CurAvTimeSlice = thisI3CurAvTimeSlice;
                thisI3CurAvTimeSlice = (currentI3Time / curAvTimeSlice) * curAvTimeSlice;

                if (thisI3CurAvTimeSlice == lastI3CurAvTimeSlice)
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "InitCurAvTimes: Hit same current avail timeslice error, " +
                                                                                                                                    "thisI3CurAvTimeSlice=" + thisI3CurAvTimeSlice +
                                                                                                                                    ", currentI3Time=" + currentI3Time +
                                                                                                                                    ", GetI3CurrentCommonTimeMsec()=" + I3Clock.GetI3CurrentCommonTimeMsec());
                }

                nextI3CurAvTimeSlice = ((currentI3Time / curAvTimeSlice) + 1) * curAvTimeSlice;

                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "InitCurAvTimes: This current avail slice: " + I3Clock.GetI3HumanReadableTime(I3Clock.GetDateTime(thisI3CurAvTimeSlice)));
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "InitCurAvTimes: Next current avail slice: " + I3Clock.GetI3HumanReadableTime(I3Clock.GetDateTime(nextI3CurAvTimeSlice)));

            }
            catch (Exception ex)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Exception while InitCurAvTimes, ex=" + ex.ToString());
                throw;
            }
        }        

        /// <summary>
        /// Update the processList of existing processes
        /// </summary>
        /// <param name="availObj">the availability object</param>
        /// <param name="relevantProcesses">an array of relevant processes</param>
        private static void UpdateExistingProcesses(AvailabilityObject availObj, Process[] relevantProcesses, int numOfNewProcesses)
        {

            // Rebuilds processList from processes still running: survivors are packed from index
            // 0, their CPU and memory are added to the instance totals, and ended processes are
            // dropped. The new array is sized for all currently relevant processes, leaving room
            // for AddNewProcesses to append the rest at ProcessIndex.
            int i = 0;
            availObj.ProcessIndex = 0;        
            
            if (extendedLog)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, "In UpdateExistingProcesses for " + availObj.processName + " ; procssList is null? " + (availObj.processList == null) + " numOfNewProcesses: " + numOfNewProcesses);
            }

            // First pass for the instance: an empty array of the right size, filled entirely by
            // AddNewProcesses.
            if (availObj.processList == null && numOfNewProcesses > 0)
            {
                availObj.processList = new ProcessInfo[numOfNewProcesses];
            }
            else
            {
                // Updates CpuUsage and MemoryUsage of Existing Processes
                ProcessInfo[] newProcessList = new ProcessInfo[numOfNewProcesses];
                foreach (ProcessInfo p in availObj.processList)
                {                
                    Process currentProcess = ProcessExists(relevantProcesses, numOfNewProcesses, p.ID);

                    if (currentProcess != null)
                    {
                        if (extendedLog)
                        {
                            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, "Process[" + i + "] pid:" + currentProcess.Id + " exists - going to GetProcessInfo ");
                        }

                        ProcessInfo tempProcess = GetProcessInfo(p, currentProcess);
                        newProcessList[availObj.ProcessIndex++] = tempProcess;
                        availObj.CpuUsage += tempProcess.CpuUsage;
                        availObj.MemorySum += tempProcess.MemoryByte;
                        availObj.MemoryUsage += Math.Min(((double)tempProcess.MemoryByte * 100) / 1024 / 1024 / totalMemory, 1);
                     }
                    else if (extendedLog)
                    {
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, "Process does not exist");
                    }

                    i++;
                }

                availObj.processList = newProcessList;
            }
        }

        /// <summary>
        /// Returns true if NewProcessList contains a process with ProcId == ID
        /// </summary>
        /// <param name="NewProcessList">the list of relevant processes</param>
        /// <param name="numOfNewProcesses">the number of relevant processes</param>
        /// <param name="ID">the id to compare aginst the ProcId</param>
        /// <returns></returns>
        private static Process ProcessExists(Process[] NewProcessList, int numOfNewProcesses, int ID)
        {           
            // Linear search over the first numOfNewProcesses entries, the non-null part of the
            // array.
            if (numOfNewProcesses == 0) return null;
            
            for (int i = 0; i < numOfNewProcesses; i++)
            {
                if (NewProcessList[i].Id == ID)
                {
                    return NewProcessList[i];                    
                }
            }            

            return null;
        }

        /// <summary>
        /// Returns an updated ProcessInfo object
        /// </summary>
        /// <param name="tempProcess">the processInfo object to update</param>
        /// <param name="currentProcess">the process to sample</param>
        /// <returns></returns>
        private static ProcessInfo GetProcessInfo(ProcessInfo tempProcess, Process currentProcess)
        {           
                                    
            // Turns the time since the last pass into a divisor for a share of the whole machine:
            // 90,000 ms on 4 CPUs gives 3,600, so a process that used 36,000 ms of CPU since the
            // last pass scores 10 percent; integer arithmetic, clamped to 100 below.
            cpuSampleInterval = (((DateTime.Now.Ticks - prevCpuSampleTime) / ticksInMilli) * numProcessors) / 100;

            processData2_t pd = new processData2_t();
            pd.processCPUMsec = -1;
            pd.processMemory = -1;
            pd.pid = 0;

            // Snapshot by pid; the -1 defaults stay if the native call fills nothing, and
            // resultFlag is only logged.
            bool resultFlag = getProcessSnapShot(null, currentProcess.Id, ref pd);

            Int64 newCpuUsage = pd.processCPUMsec;

            // Calculate CPU Usage factor
            if (cpuSampleInterval == 0 || prevCpuSampleTime == 0)
            {
                // First time in loop
                tempProcess.CpuUsage = 0;
            }
            else
            {
                // We want to look on the Ratio
                tempProcess.CpuUsage = (newCpuUsage - tempProcess.OldCpuUsage) / (cpuSampleInterval);

                if (tempProcess.CpuUsage > 100)
                {
                    tempProcess.CpuUsage = 100;
                }
            }

            tempProcess.MemoryByte = pd.processMemory;

            if (extendedLog)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, "### GetProcessInfo of " + currentProcess.ProcessName + "(pid: " + currentProcess.Id +
                                                            "), cpuSampleInterval=" + cpuSampleInterval + ", NewCpuUsage=" + newCpuUsage + ", OldCpuUsage=" + tempProcess.OldCpuUsage +
                                                            ", Calculated_CPU_Usage=" + tempProcess.CpuUsage + ", MemoryByte=" + tempProcess.MemoryByte +", resultFlag=" + resultFlag );
            }

            // Kept in the ProcessInfo so the next pass measures only CPU used since this one.
            tempProcess.OldCpuUsage = newCpuUsage;

            return tempProcess;
        }

        /// <summary>
        /// Update the processList with newly found processes
        /// </summary>
        /// <param name="availObj">the availability object to update</param>
        /// <param name="relevantProcesses">an array of relevant processes</param>
        private static void AddNewProcesses(AvailabilityObject availObj, Process[] relevantProcesses, int numOfNewProcesses)
        {
                        
            if (extendedLog)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, "In AddNewProcesses for " + availObj.processName + " ; procssList is null? " + (availObj.processList == null) + " numOfNewProcesses: " + numOfNewProcesses);
            }

            // Appends every relevant process not yet in processList; relies on
            // UpdateExistingProcesses having run first, since that sizes the array and sets
            // ProcessIndex.
            for (int j = 0; j < numOfNewProcesses; j++)
            {
                bool pExists = ProcessInfoExists(availObj, relevantProcesses[j]);

                if (extendedLog)
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, "AddNewProcesses:  pExists=" + pExists);
                }

               // Send on those processes that don't exists yet
                if (!pExists)
                {
                    AddNewProcess(availObj, relevantProcesses[j]);
                }
            }
        }

        private static bool ProcessInfoExists(AvailabilityObject availObj, Process newProcess)
        {
            // A null list means nothing is tracked yet; null slots beyond the filled part are
            // skipped.
            if(availObj.processList == null)
            {
                return false;
            }
            
            foreach (ProcessInfo p in availObj.processList)
            {
                if(p != null)
                { 
                    if (p.ID == newProcess.Id)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static void AddNewProcess(AvailabilityObject availObj, Process newProcess)
        {            
            // New entries go at ProcessIndex, after the survivors packed by
            // UpdateExistingProcesses, and add their first CPU and memory readings to the instance
            // totals.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, "AddNewProcess:  started");
            // Create a new ProcessInfo object
            ProcessInfo tempProcess = new ProcessInfo();
            tempProcess.ID = newProcess.Id;
            tempProcess.OldCpuUsage = 0;            

            if (newProcess == null)
            {
                if (extendedLog)
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, "AddNewProcess: New process is null -> will not be added");
                }
                return;
            }

            if (extendedLog)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, "AddNewProcess: Process " + tempProcess.ID + " was added - going to GetProcessInfo");
            }

            ProcessInfo process = GetProcessInfo(tempProcess, newProcess);
            availObj.processList[availObj.ProcessIndex++] = process;
            availObj.CpuUsage += process.CpuUsage;
            availObj.MemorySum += process.MemoryByte;
            availObj.MemoryUsage += Math.Min(((double)process.MemoryByte * 100) / 1024 / 1024 / totalMemory, 1);
            
        }

        private static void SampleMemCpu(AvailabilityObject availObj, Process[] relevantProcesses)
        {
            // This method samples the memory and CPU usage of each process in the global process list

            // Local variables
            int i;

            if (extendedLog)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, "In SampleMemCpu... Now=" + DateTime.Now.Ticks + ", Prev=" + prevCpuSampleTime + ", cpuSampleInterval=" + cpuSampleInterval);
            }

            // Go through the currentprocess list and find only the processes which are new
            i = 0;
            // relevantProcesses is filled from index 0 without gaps and null after that, so this
            // counts the matches: five processes by name of which two match the path give [p, p,
            // null, null, null] and i = 2.
            if (relevantProcesses.Length > 0)
            {
                while (i < relevantProcesses.Length && relevantProcesses[i] != null) { i++; }
            }

            if (extendedLog)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, "CPU sample interval=" + cpuSampleInterval + ", Number of relevant processes=" + i);
            }

            UpdateExistingProcesses(availObj, relevantProcesses, i);
            AddNewProcesses(availObj, relevantProcesses, i);
        }

        private static bool GetIISStatus()
        {
            try
            {
                // Any failure, such as the service not being installed, counts as not running.
                ServiceController sc = new ServiceController("IISADMIN");
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, "IIS Admin service status: " + sc.Status);

                switch (sc.Status)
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
        }
        
        /// <summary>
        /// Checks availability
        /// </summary>
        private static void SampleAvailability()
        {
            // One availability pass: for each enabled instance, counts matching processes, samples
            // their CPU and memory, and updates liveness, all under the reader lock with fields
            // updated in place.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "In SampleAvailability...");

            rwlAvailList.AcquireReaderLock(-1);
            try
            {
                foreach (AvailabilityObject availObj in availabilityObjectsArrayList)
                {
                    if (availObj.enabled)
                    { // Enabled
                        // aliveLast keeps the previous pass's state so SampleCounters can detect
                        // an instance coming back up.
                        availObj.aliveLast = availObj.aliveCurrent;
                        availObj.aliveCurrent = false;
                        availObj.iisAliveCurrent = false;
                        // collect memory and cpu state
                        Process[] processes = null;
                        Process[] relevantProcesses = null;

                        // init
                        availObj.ProcessIndex = 0;
                        availObj.currentExecutions = 0;
                        String checkName;
                        String checkString;
                        bool checkAll;
                        // Checks which processes to find
                        if (!availObj.availProcessFullName.Equals(""))
                        {
                            checkName = availObj.availProcessName;
                            checkString = availObj.availProcessFullName;
                            checkAll = true;
                        }
                        else
                        {
                            checkName = availObj.processName;
                            checkString = availObj.fullProcessName;
                            checkAll = availObj.path.Equals("");
                        }

                        bool found = false;
                        // Process.GetProcessesByName expects the name without ".exe", which is why
                        // InitializeAvailability strips it.
                        processes = Process.GetProcessesByName(checkName);
                        if (processes.Length > 0)
                        {
                            relevantProcesses = new Process[processes.Length];

                            for (int i = 0; i < processes.Length; i++) { relevantProcesses[i] = null; }
                            int index = 0;
                            foreach (Process process in processes)
                            {
                                try
                                {
                                    //found the process
                                    if (checkAll || process.MainModule.FileName.ToLower().Equals(checkString))
                                    {
                                        found = true;
                                        availObj.executions++;
                                        availObj.currentExecutions++;
                                        relevantProcesses[index++] = process;
                                    }
                                }
                                catch { }
                            }
                            if (found)
                            {
                                // CPU and memory are sampled only for a found instance; a down
                                // instance keeps its processList until it is found again.
                                SampleMemCpu(availObj, relevantProcesses);
                                availObj.aliveCurrent = true;
                                availObj.iisAliveCurrent = true;
                                availObj.aliveness++;
                            }
                        }
                        // For IISW3C instances [iis5.0] that are down, and the IISAdmin service is running, 
                        //a check in the W3wp.exe processes is made to find instance
                        if (availObj.instanceType.Equals(InstancesXml.TYPE_WEB))
                        {
                            if (!found)
                            {
                                found = GetIISStatus();
                                availObj.iisAliveCurrent = found;
                                if (found)
                                {
                                    availObj.aliveness++;
                                }
                            }
                        }
                        
                        if(extendedLog)
                        {
                            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, checkName + ": aliveness=" + availObj.aliveness + ", executions=" + availObj.executions + ", alive=" +found+ ", currentExecutions=" + availObj.currentExecutions);
                        }

                    } // enabled
                    else
                    {
                        if (extendedLog)
                        {
                            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, "Availability not sampled for instance " + availObj.instanceName + " because the instance is disabled!");
                        }
                     }

                }
            }
            finally
            {
                rwlAvailList.ReleaseReaderLock();
            }
            // Taken after the whole pass, so the next pass's CPU divisor covers the full gap
            // between passes and is the same for every process.
            prevCpuSampleTime = DateTime.Now.Ticks;
            // Counted once per pass regardless of how many instances are enabled; it is the
            // divisor of every instance's averages.
            actualAvailSamples++;
        }

        /// <summary>
        /// Performs samples according to configuration
        /// </summary>
        private static void PerformSamples()
        {            
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "In PerformSamples...");
            
            int i = 0;
            bool shouldContinue = false;
            int sleepTime = 0;

            // Zeroed at the start of each slice, so averages cover only this slice's passes.
            actualAvailSamples = 0;

            // Performs samples
            while ((i < repeats) && (!shouldContinue))
            {
                i++;
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "Iteration number: " + i);

                if (!disableAvail)
                {
                    SampleAvailability();
                }
                if (!disablePerf)
                {
                    SampleCounters();
                }

                long currentI3Time = I3Clock.GetI3CommonTimeMillis();

                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "PerformSamples: Current I3 time: " + I3Clock.GetI3HumanReadableTime(I3Clock.GetDateTime(currentI3Time)));
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "PerformSamples: Next avail/perf slice: " + I3Clock.GetI3HumanReadableTime(I3Clock.GetDateTime(nextI3PerfTimeSlice)));

                // Sampling stops at the slice boundary: if the normal pause would cross
                // nextI3PerfTimeSlice, the thread sleeps only up to it plus sleepFactor and leaves
                // the loop. Starting 600,000 ms into a 900,000 ms slice with 90,000 ms pauses,
                // samples fall near 600,000, 694,000, 788,000 and 882,000; then it sleeps 22,000
                // ms and exits with 4 samples, fewer than repeats.
                if (currentI3Time + betweenInterval > nextI3PerfTimeSlice)
                {
                    sleepTime = (int)(nextI3PerfTimeSlice - currentI3Time);
                    shouldContinue = true; // Exit loop
                }
                else{
                    sleepTime = betweenInterval;
                }

                // Already past the boundary, for example after slow sampling: no sleep, the slice
                // ends at once.
                if (sleepTime <= 0)
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "no sleep");
                    shouldContinue = true; // Exit loop
                }
                else
                {
                    sleepTime += sleepFactor;
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "Going to sleep before next main timeslice at least: " + sleepTime + " msec");
                    Thread.Sleep(sleepTime);
                }
            }
        }

        /// <summary>
        /// Performs samples according to configuration for current availability
        /// </summary>
        private static void WaitCurAv()
        {            
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "In WaitCurAv...");           

            // Performs sleep
            long currentI3Time = I3Clock.GetI3CommonTimeMillis();
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "WaitCurAv: Current I3 time: " + I3Clock.GetI3HumanReadableTime(I3Clock.GetDateTime(currentI3Time)));

            // Sleeps until just past the next current-availability boundary; the logged figure is
            // the value before sleepFactor is added.
            int sleepTime = (int)(nextI3CurAvTimeSlice - currentI3Time);
            if (sleepTime > 0)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "Going to sleep before next current availability at least: " + sleepTime + " msec");
                sleepTime += sleepFactor;
                Thread.Sleep(sleepTime);
            }
            else
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "no sleep before next current availability");
            }
        }

        /// <summary>
        /// Files cleanup in folder satisfying prefix, suffix
        /// only if really reached threshold
        /// </summary>
        /// <param name="folderName">String</param>
        /// <param name="prefix">String</param>
        /// <param name="suffix">String</param>
        /// <param name="threshold">int</param>
        private static void FilesCleanup(String folderName, String prefix, String suffix, int threshold)
        {            
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "In FilesCleanup...");

            // Deletes at most one file per call: the oldest by creation time among prefix*.suffix,
            // plus its stamp, and only when at least threshold such files exist; with threshold
            // 200 and 205 files one call leaves 204. folderName is concatenated with file names,
            // so callers pass a trailing separator.
            if (threshold == 0)
            {                
                return;
            }

            DateTime minCreationTime = DateTime.MaxValue;
            FileInfo fileToDelete = null;
            FileInfo fileToPreserve = null;
            int numFiles = 0;

            try
            {
                DirectoryInfo dir = new DirectoryInfo(folderName);
                FileInfo[] files = dir.GetFiles(prefix + "*." + suffix);
                foreach (FileInfo file in files)
                {
                    numFiles++;
                    if (file.CreationTime < minCreationTime)
                    {
                        minCreationTime = file.CreationTime;
                        fileToDelete = file;
                        fileToPreserve = new FileInfo(folderName + file.Name + OK_SUFFIX);
                    }
                }

                if (numFiles >= threshold)
                {
                    try
                    {
                        if (fileToDelete != null)
                        {
                            // FileInfo.Delete does nothing for a missing file, so an absent stamp
                            // does not raise here.
                            fileToDelete.Delete();
                            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, fileToDelete.Name + " was deleted at cleanup");
                        }

                        if (fileToPreserve != null)
                        {
                            fileToPreserve.Delete();
                            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, fileToPreserve.Name + " was deleted at cleanup");
                        }
                    }
                    catch (Exception ex)
                    {
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Exception when trying to delete file " + fileToDelete.Name + ", ex=" + ex.ToString());
                    }
                }
            }
            catch
            {
                // Failures listing the folder, such as a missing folder, are only logged.
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, "Could not find xml files at " + folderName + " for files cleanup");
            }
        }

        /// <summary>
        /// Checks free disk space
        /// Shuts down collector in case of low DiskSpace 
        /// </summary>
        /// <param name="folderName">String</param>
        /// <param name="minFreeDiskspace">int</param>
        private static void DiskSpaceCheck(String folderName, int minFreeDiskspace)
        {            
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "In DiskSpaceCheck...");

            // A negative result from CollectorLib means the space is unknown and is treated as
            // full; free space at or below the limit throws DiskIsFullException, which ends
            // Execute's main loop and the process.
            if (minFreeDiskspace == 0)
            {                
                return;
            }

            Int64 freeDiskSpaceMB = CollectorLib.GetFreeDiskSpace(folderName);
            if (freeDiskSpaceMB < 0)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Assuming disk if full");
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.WARNING, MSG_ID_LOW_DISK, "Indepth/.NET agent %s have detected low disk space %sMB (minimum required is %sMB), and will shut down", AGENT_NAME, "Unknown ", Convert.ToString(minFreeDiskspace));
                throw new DiskIsFullException();
            }

            if (freeDiskSpaceMB<=minFreeDiskspace)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Disk is full, according to the configuration");
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.WARNING, MSG_ID_LOW_DISK, "Indepth/.NET agent %s have detected low disk space %sMB (minimum required is %sMB), and will shut down", AGENT_NAME, Convert.ToString(freeDiskSpaceMB), Convert.ToString(minFreeDiskspace));
                throw new DiskIsFullException();
            }
        }

        /// <summary>
        /// Periodic checks after each strating iteration
        /// </summary>
        private static void PeriodicCheck()
        {
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "In PeriodicCheck...");            

            // Perform files cleanup
            FilesCleanup(I3RootFolder + "\\products\\dotnet\\data\\avail\\", "avail", "xml", maxFilesThreshold);
            FilesCleanup(I3RootFolder + "\\products\\dotnet\\data\\perf\\", "", SERVER_FILE_EXT, maxFilesThreshold);
            FilesCleanup(I3RootFolder + "\\products\\dotnet\\data\\perf\\", "", STATIC_FILE_EXT, maxFilesThreshold);
            FilesCleanup(I3RootFolder + "\\products\\dotnet\\data\\perf\\", "", DYNAMIC_FILE_EXT, maxFilesThreshold);       

            // Check free disk space
            DiskSpaceCheck(I3RootFolder, minFreeDiskspace);            
        }

        /// <summary>
        /// Periodic check of current availability data
        /// </summary>
        private static void CurAvailCleanUp()
        {            
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "In CurAvailCleanUp...");

            // Perform files cleanup
            FilesCleanup(I3RootFolder + "\\products\\dotnet\\data\\avail\\", "current", "xml", maxFilesThreshold);
        }

        /// <summary>
        /// Initializes current availability
        /// </summary>
        private static void InitializeCurAv()
        {            
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "In InitializeCurAv...");            
	    
            // To prevent errors on non english locale
	    Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            // The culture is set again because it is per thread and this runs on the background
            // thread; SetI3CalcOffsetPolicy is called before this thread's first clock read.
            I3Clock.SetI3CalcOffsetPolicy(true);
        }

        private static void ExecuteCurrentAvail()
        {
            try
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "In ExecuteCurrentAvail...");

                InitializeCurAv();
                // Each cycle computes the interval boundaries, sleeps past the next one, writes
                // the file and prunes; an exception ends only this thread while the main loop
                // keeps running.
                while (true)
                {
                    // Initialize Times
                    InitCurAvTimes();

                    // Wait for the next cycle to run
                    WaitCurAv();

                    // Produce Output for Current Av
                    ProduceCurAvOutput();

                    // General check
                    CurAvailCleanUp();
                } // while
            }
            catch (Exception ex)
            {
                // Common exceptions that were not caught previously
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Exception at stats collector ExecuteCurrentAvail, ex=" + ex.ToString());
            }
            finally
            {
                // This code runs if an uncaught exception is thrown
                Console.Out.WriteLine("Collector current avail thread is terminated");
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Collector current avail thread is terminated");
            }
        }

        /// <summary>
        /// build and define *all* counter objects to be collected.
        /// a new counter object is created for each instance counter.
        /// </summary>
        private static void SetMultiInstanceCounters()
        {
            // build an arraylist containing all possible suffixes in form '#1' ... '#(maxPerfmonInstanceNum-1)'
            ArrayList instanceSuffixList = new ArrayList(maxPerfmonInstanceNum + 1);
            // Perfmon names same-named processes "name", "name#1", "name#2", …; with
            // maxPerfmonInstanceNum 10 the list is "", "#1" … "#9", ten variants.
            instanceSuffixList.Add("");
            int i;
            for (i = 1; i < maxPerfmonInstanceNum; i++)
            {
                instanceSuffixList.Add("#" + i);
            }

            String[] suffixArray = (String[])instanceSuffixList.ToArray("".GetType());

            ArrayList __multiInstancePCs = new ArrayList();


            // Only process-name counters are handled here, once at start-up; prefix counters are
            // resolved each slice by RefreshMultiInstanceCounters. A constructor exception is not
            // caught in this method and ends start-up through Execute.
            foreach (CounterObject counterObj in multiInstanceArrayList)
            {
                if (counterObj.useProcessName)
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, 0, "Processing multi instance counter " + counterObj.GetCounterFullName() + ", .NET instance=" + counterObj.realI3instance);

                    String categoryName = counterObj.category;
                    String counterName = counterObj.name;
                    String instanceName;
                    PerformanceCounter __newPC = new PerformanceCounter();

                    foreach (String suffix in suffixArray)
                    {
                        instanceName = counterObj.instanceStr + suffix;
                        __newPC = new PerformanceCounter(categoryName, counterName, instanceName, true);
                        __multiInstancePCs.Add(__newPC);
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, 0, "Created Counter " + __newPC.CounterName + "(" + __newPC.CategoryName + ") for instance " + __newPC.InstanceName);
                    }

                    // More than one counter is built whenever maxPerfmonInstanceNum is at least 2;
                    // with 1 the array stays null and GetCounterValue falls back to the single
                    // perfCounter.
                    if (__multiInstancePCs.Count > 1)
                    {
                        counterObj.multiInstancePerfCounters = (PerformanceCounter[])__multiInstancePCs.ToArray(__newPC.GetType());
                    }

                    // The list is reused for the next counter, so it is cleared after its contents
                    // are copied into the array.
                    __multiInstancePCs.Clear();
                }
            }
        }

        /// <summary>
        /// updates *all* counter objects to be collected.
        /// a new counter object is created for each instance counter.
        /// </summary>
        private static void RefreshMultiInstanceCounters()
        {
            // hashtable to avoid duplicated PerformanceCounterCategory.GetInstanceNames()
            Hashtable __instanceNameOfCategory = new Hashtable();

            // Rebuilds the arrays of prefix counters after every slice, so instances that appear
            // or disappear are picked up; each counter takes the Perfmon instances whose names
            // start with its prefix, in the order the category returns them, at most
            // maxPerfmonInstanceNum of them.
            foreach (CounterObject counterObj in multiInstanceArrayList)
            {
                if (!counterObj.useProcessName)
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, 0, "Processing multi instance counter " + counterObj.GetCounterFullName() + ", .NET instance=" + counterObj.realI3instance);

                    String categoryName = counterObj.category;
                    String[] instanceNames = null;

                    // Instance names are fetched once per category per call and shared by every
                    // counter of that category in this refresh.
                    if (!__instanceNameOfCategory.ContainsKey(categoryName))
                    {
                        PerformanceCounterCategory pcc = new PerformanceCounterCategory(categoryName);
                        instanceNames = pcc.GetInstanceNames();
                        __instanceNameOfCategory.Add(categoryName, instanceNames);
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.INFO, 0, "categoryName=" + categoryName + ", netClrDataInstances size=" + instanceNames.Length);
                    }
                    else
                    {
                        instanceNames = (String[])__instanceNameOfCategory[categoryName];
                    }

                    String counterName = counterObj.name;
                    ArrayList __multiInstancePCs = new ArrayList();
                    PerformanceCounter __newPC = new PerformanceCounter();
                    int i = 0;
                    foreach (String instanceName in instanceNames)
                    {
                        if (i >= maxPerfmonInstanceNum)
                        {
                            break;
                        }
                        if (instanceName.StartsWith(counterObj.multiInstancePrefix))
                        {
                            __newPC = new PerformanceCounter(categoryName, counterName, instanceName, true);
                            __multiInstancePCs.Add(__newPC);
                            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINEST, 0, "Created Counter " + __newPC.CounterName + "(" + __newPC.CategoryName + ") for instance " + __newPC.InstanceName);

                            i++;
                        }
                    }
                    // No match leaves the array null, so GetCounterValue returns -1 for that
                    // counter during the next slice.
                    if (!counterObj.multiInstancePrefix.Equals("") && __multiInstancePCs.Count > 0)
                    {
                        counterObj.multiInstancePerfCounters = (PerformanceCounter[])__multiInstancePCs.ToArray(__newPC.GetType());
                    }
                    else
                    {
                        counterObj.multiInstancePerfCounters = null;
                    }

                    __multiInstancePCs.Clear();
                }
            }
        }

        /// <summary>
        /// General setup and execution
        /// </summary>        
        private static void Execute()
        {
            // Start-up followed by the endless slice loop; only an exception ends it.
            try
            {
                // Initial configuration, init will be done only once
                InitializeOnce();
             
                // Nothing to do when all three features are off; Main then returns.
                if (disableCurrent && disableAvail && disablePerf)
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.INFO, MSG_ID_ALL_DISABLED, "Indepth/.NET agent Statistics and Availability functions are disabled by the Collector.xml - terminating process");
                    return;
                }

                if (!disablePerf)
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Trying to initialize collector...");
                    // Registry-disabled counters turn off performance sampling for the whole run,
                    // while availability still proceeds.
                    if (!TestPerfRegistry())
                    {
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.WARNING, MSG_ID_PERF_REGISTRY_DISABLED, "Indepth/.NET agent Statistics will not be monitored because performance counters are disabled in registry. Please use welsadex_registry utility to enable performance counters.");
                        disablePerf = true;
                    }
                    else
                    {
                        // InitializeCounters must run before SetMultiInstanceCounters, which walks
                        // the multi-instance list that ReadCounters fills.
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Perf registry is enabled, continuing with initialization");

                        // Initialize list of counters to collect from configuration file
                        InitializeCounters();

                        // Initialize list of  multi instance counters.
                        SetMultiInstanceCounters();
                    }
                }

                if (!disableCurrent)
                {                    
                    // Background thread, so it does not keep the process alive once Execute
                    // returns.
                    Thread t = new Thread(new ThreadStart(ExecuteCurrentAvail));
                    t.IsBackground = true;
                    t.Start();
                }
                else
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Current availability sampling is disabled");
                }


                // Endless loop..will be terminated by console termination only
                while (true)
                {
                    // Initialize Times
                    InitTimes();

                    // Check availability & collect counter information
                    PerformSamples();

                    // Produce Output
                    ProduceOutput();

                    // General check
                    PeriodicCheck();

		    // Refresh multi instance counters.
		    RefreshMultiInstanceCounters();

                    // Clean values
                    ClearAvailability();

                    // Clear counters
                    ClearCounters();
                } // while
            }
            catch (DiskIsFullException ex)
            {
                // Low disk space ends the loop; the finally block logs termination and Main
                // returns, which also ends the background thread.
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Disk Full Exception occured, ex=" + ex.ToString());
            }
            catch (Exception ex)
            {
                // Common exceptions that were not caught previously
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Exception at stats collector, ex=" + ex.ToString());
                // Any other exception, including start-up failures rethrown by InitializeOnce, is
                // logged twice: once with details and once at error level with
                // MSG_ID_STATS_START_FAILURE.
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, MSG_ID_STATS_START_FAILURE, "Indepth/.NET agent Statistics and Availability collector terminated abnormally. Detailed error message in log file.");
            }
            finally
            {
                // This code runs if an uncaught exception is thrown
                Console.Out.WriteLine("Collector is terminated");
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Collector is terminated");
            }
        }

        /// <summary>
        /// Main runs Execute on this thread, and the process ends when Execute returns.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Execute();
        }
    }
}

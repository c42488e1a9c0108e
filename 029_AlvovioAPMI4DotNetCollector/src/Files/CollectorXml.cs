/*
 * Holds the collector's settings as static fields. Each field starts with a built-in default and
 * is overwritten by values read from Collector.xml. Init sets the root folder, logger and agent
 * name. Load then reads the file under that root into an XmlDocument and calls Parse, which copies
 * each recognised optional element into its field and finally has WriteConfig log the result.
 * Read-only static properties expose the values, and three of them return the aggregator interval.
 * Save writes the held document back to the same path, and Validate checks that file against the
 * schema beside it.
 */
using System;
using System.IO;
using System.Xml;
using Alvovio.APM.I4DotNet.Collector.Utils;

namespace Alvovio.APM.I4DotNet.Collector.Files
{
    /// <summary>
    /// The CollectorXml class parse and maintains Collector.xml file.
    /// </summary>
    sealed class CollectorXml
    {
        /// <summary>
        /// Passing false to the constructor means Save writes UTF-8 with no byte order mark at the
        /// start of Collector.xml.
        /// </summary>
        private static readonly System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding(false);

        // File paths                   
        private static readonly string configFilePath = @"products\dotnet\config";
        /// <summary>
        /// Returns the path relative to the root folder, without the root. Callers that need the
        /// real file must prefix the root the same way Load, Save and Validate do.
        /// </summary>
        internal static string CollectorXmlFileName
        {
            get { return collectorXmlFileName; }
        }
        /// <summary>
        /// Like the XML name, this is relative to the root folder. Validate is the only method here
        /// that combines it with the root.
        /// </summary>
        internal static string CollectorXsdFileName
        {
            get { return collectorXsdFileName; }
        }
        /// <summary>
        /// With a root of C:\I3, Load, Save and Validate join the parts with a backslash to reach
        /// C:\I3\products\dotnet\config\Collector.xml.
        /// </summary>
        private static readonly string collectorXmlFileName = configFilePath + @"\Collector.xml";
        private static readonly string collectorXsdFileName = configFilePath + @"\PerfCollector.xsd";
        /// <summary>
        /// Starts as the process working directory when the class is initialized, so paths resolve
        /// there until Init supplies the real root. Paths are joined by plain concatenation with a
        /// backslash, so a root that already ends in a backslash yields a doubled separator.
        /// </summary>
        private static string I3RootFolder = Directory.GetCurrentDirectory();
        /// <summary>
        /// A default logger exists from class initialization, so Load, Parse and WriteConfig can
        /// log even when Init was never called. Init swaps in the caller's logger.
        /// </summary>
        private static LogWrapper logWrapper = new LogWrapper();
        
        /// <summary>
        /// Used only in the message Load logs when the file cannot be read or parsed.
        /// </summary>
        private static string agentName = "";

        /// <summary>
        /// The constructor does nothing. All state is static, so every instance shares the same
        /// configuration and creating one is never needed to read settings.
        /// </summary>
        internal CollectorXml()
        {
        }

        /// <summary>
        /// Replaces the root folder, logger and agent name under a lock. Init does not reload or
        /// reparse anything, so settings stay at their current values until Load is called after
        /// it. Call Init first so Load, Save and Validate resolve the file under the new root.
        /// </summary>
        internal static void Init(string newI3Root, LogWrapper newLogWrapper, string newAgentName)
        {
            lock (I3RootFolder)
            {
                I3RootFolder = newI3Root;
                logWrapper = newLogWrapper;
                agentName =newAgentName;
            }
        }
        
        /// <summary>
        /// Stays null until the first Load. Each Load then replaces it with a new XmlDocument
        /// before reading the file, so after a failed load this returns an empty document, not the
        /// one from an earlier successful load. Edits made to this document reach disk only through
        /// Save.
        /// </summary>
        internal static XmlDocument CollectorXmlDoc
        {
            get { return collectorXmlDoc; }
        }

        // XML document root
        private static XmlDocument collectorXmlDoc = null; 

        // <min-free-diskspace>
        internal static int MinFreeDiskspace
        {
            get { return minFreeDiskspace; }
        }
        /// <summary>
        /// Default of 250, replaced by the integer text of a top-level min-free-diskspace element.
        /// </summary>
        private static int minFreeDiskspace = 250;
        
        // attached jc port parameters
        internal static int JcPort
        {
            get { return jcPort; }
        }
        /// <summary>
        /// The jc settings come from jc-host, jc-port, jc-retries, jc-max-skipped, jc-comm-type and
        /// jc-debug-mode children of activity-collector. For four of them a bad value is caught and
        /// logged and the default kept, while bad values elsewhere in the file abort the rest of
        /// the parse.
        /// </summary>
        private static int jcPort = 20763;
        internal static string JcHost
        {
            get { return jcHost; }
        }
        private static string jcHost = "localhost";
        internal static int JcRetries
        {
            get { return jcRetries; }
        }
        private static int jcRetries = 3;
        internal static int JcMaxSkipped
        {
            get { return jcMaxSkipped; }
        }
        private static int jcMaxSkipped = 9;
        internal static string JcCommType
        {
            get { return jcCommType; }
        }
        /// <summary>
        /// Default "file". Parse stores whatever trimmed text jc-comm-type holds, without checking
        /// it against any list of allowed values.
        /// </summary>
        private static string jcCommType = "file";
        internal static bool JcDebugMode
        {
            get { return jcDebugMode; }
        }
        private static bool jcDebugMode = false;

        // <activity-collector>
        internal static int ActivityPort
        {
            get { return activityPort; }
        }
        /// <summary>
        /// Read from the port child of activity-collector. There is no range check, so any value
        /// Convert.ToInt32 accepts, including zero or a negative number, is stored.
        /// </summary>
        private static int activityPort = 20755;
        internal static int Activity32Port
        {
            get { return activity32Port; }
        }
        /// <summary>
        /// Read from the port32 element. Disabling this collector is a separate flag,
        /// activity32Disable, read from disable32.
        /// </summary>
        private static int activity32Port = 20752;
        internal static int ActivityMaxFilesCleanupThreshold
        {
            get { return activityMaxFilesCleanupThreshold; }
        }
        /// <summary>
        /// The threshold, memory and CPU defaults here apply to both the activity collector and its
        /// 32-bit counterpart, since the file has only one element for each.
        /// </summary>
        private static int activityMaxFilesCleanupThreshold = 500;//number of files

        internal static int ActivityMaxMemoryUsage
        {
            get { return activityMaxMemoryUsage; }
        }
        private static int activityMaxMemoryUsage = 100;// 100 MB

        internal static int ActivityMaxCPU_Usage
        {
            get { return activityMaxCPU_Usage; }
        }
        private static int activityMaxCPU_Usage = 50;// 50%

        internal static bool ActivityDisable
        {
            get { return activityDisable; }
        }
        private static bool activityDisable = false;

        internal static bool Activity32Disable
        {
            get { return activity32Disable; }
        }
        private static bool activity32Disable = false;

        internal static bool ActivityDebugMode
        {
            get { return activityDebugMode; }
        }
        private static bool activityDebugMode = false;

        internal static string ActivityArgs
        {
            get { return activityArgs; }
        }
        /// <summary>
        /// Empty by default. A non-empty args element replaces it with its trimmed text.
        /// </summary>
        private static string activityArgs = "";

        internal static int ActivitySampleDepth
        {
            get { return activitySampleDepth; }
        }
        /// <summary>
        /// Read from sampledepth directly under activity-collector, not from the aggregator
        /// element.
        /// </summary>
        private static int activitySampleDepth = 50;
        internal static int ActivityAggInterval
        {
            get { return activityAggInterval; }
        }
        /// <summary>
        /// The only source for four properties: ActivityAggInterval, SmartlinkAggInterval,
        /// StatsSamplingTimeInterval and StatsCurrentAvailTimeInterval. An agginterval of 60 inside
        /// aggregator makes all four return 60, and there is no separate element for the other
        /// three.
        /// </summary>
        private static int activityAggInterval = 30;
        internal static int ActivityAggFlushWaitInterval
        {
            get { return activityAggFlushWaitInterval; }
        }
        private static int activityAggFlushWaitInterval = 20;
        internal static bool ActivityAggUseOriginalUrl
        {
            get { return activityAggUseOriginalUrl; }
        }
        /// <summary>
        /// The aggregator flags and the cache size below come from children of
        /// activity-collector/aggregator. If that element is missing they all keep the defaults
        /// shown.
        /// </summary>
        private static bool activityAggUseOriginalUrl = true;
        internal static bool ActivityAggCollapseSql
        {
            get { return activityAggCollapseSql; }
        }
        private static bool activityAggCollapseSql = false;
        internal static bool ActivityAggIgnoreInsaneThreads
        {
            get { return activityAggIgnoreInsaneThreads; }
        }
        private static bool activityAggIgnoreInsaneThreads = true;
        internal static int ActivityAggMaxCacheSize
        {
            get { return activityAggMaxCacheSize; }
        }
        private static int activityAggMaxCacheSize = 50000;
        internal static bool ActivityAggReportFictiveUrl
        {
            get { return activityAggReportFictiveUrl; }
        }
        private static bool activityAggReportFictiveUrl = true;
        internal static string ActivityAggFictiveUrl
        {
            get { return activityAggFictiveUrl; }
        }
        /// <summary>
        /// Replaced by the fictive-url text exactly as written, untrimmed, so surrounding spaces or
        /// line breaks in the file become part of the value.
        /// </summary>
        private static string activityAggFictiveUrl = "Additional Entry Points";
        internal static string ActivityAggFictiveSql
        {
            get { return activityAggFictiveSql; }
        }
        /// <summary>
        /// Replaced untrimmed from fictive-sql, like the fictive URL. An empty element gives an
        /// empty string.
        /// </summary>
        private static string activityAggFictiveSql = "Additional Invocations";

        internal static bool ActivityAggSmartlinkSummary
        {
            get { return activityAggSmartlinkSummary; }
        }
        private static bool activityAggSmartlinkSummary = true;

        /// <summary>
        /// Has no field of its own. Changing the aggregator interval changes this value too.
        /// </summary>
        internal static int SmartlinkAggInterval
        {
            get { return activityAggInterval; }//same as ActivityAggInterval
        }

        internal static int SmartlinkCheckDebugInterval
        {
            get { return smartlinkCheckDebugInterval; }
        }
        /// <summary>
        /// Read from smartlink-check-debug-interval inside the tracker element, although its
        /// property name groups it with the smartlink aggregation values.
        /// </summary>
        private static int smartlinkCheckDebugInterval = 30;//seconds

        internal static int ActivityTrackerConnectionAttempts
        {
            get { return activityTrackerConnectionAttempts; }
        }
        /// <summary>
        /// The tracker values from here down are read from children of activity-collector/tracker.
        /// Some element names differ from the field names: use-queue sets
        /// activityTrackerUseQueueOnly, smartlink-coloring sets activityTrackerSmartlink and
        /// flush-buffer sets activityTrackerFlushDelay.
        /// </summary>
        private static int activityTrackerConnectionAttempts = 10;
        internal static bool ActivityTrackerAutoReconnect
        {
            get { return activityTrackerAutoReconnect; }
        }
        private static bool activityTrackerAutoReconnect = true;
        internal static int ActivityTrackerWaitBeforeReconnect
        {
            get { return activityTrackerWaitBeforeReconnect; }
        }
        private static int activityTrackerWaitBeforeReconnect = 60;
        internal static bool ActivityTrackerSqlPruning
        {
            get { return activityTrackerSqlPruning; }
        }
        private static bool activityTrackerSqlPruning = true;
        internal static bool ActivityTrackerASyncComm
        {
            get { return activityTrackerASyncComm; }
        }
        private static bool activityTrackerASyncComm = true;
        internal static int ActivityTrackerSqlThreshold
        {
            get { return activityTrackerSqlThreshold; }
        }
        /// <summary>
        /// Defaults to 0, and sql-threshold can set any integer, including a negative one.
        /// </summary>
        private static int activityTrackerSqlThreshold = 0;

        internal static int ActivityTrackerEventBufferSize
        {
            get { return activityTrackerEventBufferSize; }
        }
        private static int activityTrackerEventBufferSize = 1000;

        internal static int ActivityTrackerEventsQueueBufferSize
        {
            get { return activityTrackerEventsQueueBufferSize; }
        }
        private static int activityTrackerEventsQueueBufferSize = 20000;

        internal static int ActivityTrackerNumOfQueues
        {
            get { return activityTrackerNumOfQueues; }
        }
        /// <summary>
        /// Defaults to four queues. Parse applies no lower bound, so num-of-queues of 0 is stored
        /// as given.
        /// </summary>
        private static int activityTrackerNumOfQueues = 4;

        internal static bool ActivityTrackerShowServerSide
        {
            get { return activityTrackerShowServerSide; }
        }
        private static bool activityTrackerShowServerSide = false;

        internal static bool ActivityTrackerUseQueueOnly
        {
            get { return activityTrackerUseQueueOnly; }
        }
        private static bool activityTrackerUseQueueOnly = true;

        internal static bool ActivityTrackerStubMode
        {
            get { return activityTrackerStubMode; }
        }
        private static bool activityTrackerStubMode = false;
        internal static bool ActivityTrackerSmartlink
        {
            get { return activityTrackerSmartlink; }
        }
        private static bool activityTrackerSmartlink = false;

        internal static bool ActivityTrackerDisableLogger
        {
            get { return activityTrackerDisableLogger; }
        }
        private static bool activityTrackerDisableLogger = true;
        internal static bool ActivityTrackerConsoleLog
        {
            get { return activityTrackerConsoleLog; }
        }
        private static bool activityTrackerConsoleLog = false;

        internal static bool ActivityTrackerSecurityLog
        {
            get { return activityTrackerSecurityLog; }
        }
        private static bool activityTrackerSecurityLog = false;

        internal static bool ActivityTrackerInterpointI4SQL
        {
            get { return activityTrackerInterpointI4SQL; }
        }
        private static bool activityTrackerInterpointI4SQL = false;

        internal static int ActivityTrackerExitDelay
        {
            get { return activityTrackerExitDelay; }
        }
        /// <summary>
        /// Default 1000, replaced by the trimmed text of exit-delay inside tracker.
        /// </summary>
        private static int activityTrackerExitDelay = 1000;

        internal static int ActivityTrackerFlushDelay
        {
            get { return activityTrackerFlushDelay; }
        }
        private static int activityTrackerFlushDelay = 5; //in seconds

        // <stats-collector>
        internal static int StatsSamplingRepeats
        {
            get { return statsSamplingRepeats; }
        }
        /// <summary>
        /// Taken from the repeats attribute of stats-collector/sampling, not from element text as
        /// the other stats values are. A sampling element without that attribute leaves the default
        /// of 10.
        /// </summary>
        private static int statsSamplingRepeats = 10;

        internal static int StatsSamplingTimeInterval
        {
            // Returns the activity aggregator interval, so the stats sampling interval cannot be
            // set on its own.
            get { return activityAggInterval; }//same as ActivityAggInterval
        }
        internal static int StatsCurrentAvailTimeInterval
        {
            get { return activityAggInterval; }//same as ActivityAggInterval
        }

        internal static int StatsMaxFilesCleanupThreshold
        {
            get { return statsMaxFilesCleanupThreshold; }
        }
        /// <summary>
        /// The stats thresholds come from elements with the same names as the activity ones, but
        /// under stats-collector, so the two collectors can be tuned separately.
        /// </summary>
        private static int statsMaxFilesCleanupThreshold = 200;//number of files

        internal static int StatsMaxMemoryUsage
        {
            get { return statsMaxMemoryUsage; }
        }
        private static int statsMaxMemoryUsage = 100;// 100 MB
    
        internal static int StatsMaxCPU_Usage
        {
            get { return statsMaxCPU_Usage; }
        }
        private static int statsMaxCPU_Usage = 50;//50%

        internal static bool StatsDisablePerf
        {
            get { return statsDisablePerf; }
        }
        private static bool statsDisablePerf = false;

        internal static bool StatsDisableAvail
        {
            get { return statsDisableAvail; }
        }
        /// <summary>
        /// The stats disable flags each map to one element under stats-collector: disable-perf,
        /// disable-avail, disable-cpu and disable-current.
        /// </summary>
        private static bool statsDisableAvail = false;

        internal static bool StatsDisableCpu
        {
            get { return statsDisableCpu; }
        }
        private static bool statsDisableCpu = false;
        internal static bool StatsDisableCurrent
        {
            get { return statsDisableCurrent; }
        }
        private static bool statsDisableCurrent = false;


        internal static bool StatsExtendedLog
        {
            get { return statsExtendedLog; }
        }
        private static bool statsExtendedLog = false;

        internal static bool StatsDisableLogger
        {
            get { return statsDisableLogger; }
        }
        private static bool statsDisableLogger = false;

        internal static int StatsMaxPerfmonInstanceNum
        {
            get { return statsMaxPerfmonInstanceNum; }
        }
        /// <summary>
        /// Default 10, replaced by the max-perfmon-instance-num element under stats-collector.
        /// </summary>
        private static int statsMaxPerfmonInstanceNum = 10;

        // <ivp>
        internal static bool IvpDisable
        {
            get { return ivpDisable; }
        }
        /// <summary>
        /// Both ivp flags come from children of a top-level ivp element. The permissions flag is
        /// read from disable-permissions-check.
        /// </summary>
        private static bool ivpDisable = false;
        internal static bool IvpDisablePermissionsyCheck
        {
            get { return ivpDisablePermissionsyCheck; }
        }
        private static bool ivpDisablePermissionsyCheck = false;

        // <guard>
        internal static bool GuardDisable
        {
            // Although the section marker above says guard, Parse reads these three values from a
            // top-level guard-agent element. A file that uses guard as the element name leaves
            // them at their defaults.
            get { return guardDisable; }
        }
        private static bool guardDisable = false;
        internal static int GuardSleepTime
        {
            get { return guardSleepTime; }
        }
        private static int guardSleepTime = 30;
        internal static int GuardCPUSampleCount
        {
            get { return guardCPUSampleCount; }
        }
        private static int guardCPUSampleCount = 2;


        // <dncol-instr-agent>
        internal static bool InstrDisable
        {
            // Read from disable and max-processes under the top-level dncol-instr-agent element.
            get { return instrDisable; }
        }
        private static bool instrDisable = false;
        internal static int InstrMaxProcesses
        {
            get { return instrMaxProcesses; }
        }
        private static int instrMaxProcesses = 5;

        /// <summary>
        /// Parse Collector.xml file
        /// </summary>
        private static void Parse()
        {
            // Needs collectorXmlDoc to be loaded first, which Load does before calling here. The
            // root element's name is not checked; only the names of its children matter.
            XmlElement root = collectorXmlDoc.DocumentElement;

            // <min-free-diskspace> optional
            XmlNode minFreeDiskspaceNode = root.SelectSingleNode("child::min-free-diskspace");
            // Each optional value follows the same pattern: if the node is missing, the field
            // keeps its current value. That value is either the default or whatever an earlier
            // Load stored, because fields are never reset between loads. If an element appears
            // more than once, SelectSingleNode returns only the first one.
            if (minFreeDiskspaceNode != null)
            {
                // Convert.ToInt32 accepts surrounding whitespace, so " 300 " gives 300. Empty or
                // non-numeric text throws FormatException, which is not caught here: it leaves
                // Parse, skips every later element and WriteConfig, and is logged by Load. Fields
                // assigned before the failure keep their new values.
                minFreeDiskspace = Convert.ToInt32(minFreeDiskspaceNode.InnerText);
            }
            
            // <activity-collector>
            XmlNode activityCollector = root.SelectSingleNode("child::activity-collector");
            // Without an activity-collector element, every jc, activity, aggregator and tracker
            // value keeps its current value.
            if (activityCollector != null)
            {
                //optional
                //Jc (JCPort,Retries,CommType,DebugMode and MaxSkipped).
                XmlNode jc_tmp;
                XmlNode jcHostNode = activityCollector.SelectSingleNode("child::jc-host");
                if (jcHostNode != null)
                {
                    // The host is trimmed, so a value written on its own indented line in the file
                    // gives a bare host name.
                    jcHost = jcHostNode.InnerText.Trim();
                }
                XmlNode jcPortNode = activityCollector.SelectSingleNode("child::jc-port");
                if (jcPortNode != null)
                {
                    // Unlike most values, a bad jc-port such as "abc" or "" is caught here. The
                    // error is logged, jcPort keeps its previous value, and parsing moves on to
                    // jc-retries.
                    try
                    {
                        jcPort = System.Convert.ToInt32(jcPortNode.InnerText.Trim());
                    }
                    catch (Exception e)
                    {
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, 0, e.ToString());	
                    }
                }
                // The one jc_tmp variable is reused for each remaining jc element. Each lookup
                // replaces the previous node before its null check, so no value carries over
                // between elements.
                jc_tmp = activityCollector.SelectSingleNode("child::jc-retries");
                if (jc_tmp != null)
                {
                    try
                    {
                        jcRetries = System.Convert.ToInt32(jc_tmp.InnerText.Trim());
                    }
                    catch (Exception e)
                    {
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, 0, e.ToString());	
                    }
                }
                jc_tmp = activityCollector.SelectSingleNode("child::jc-max-skipped");
                if (jc_tmp != null)
                {
                    try
                    {
                        // Same local catch as jc-port. A jc-max-skipped of "9x" logs an error and
                        // leaves the default of 9.
                        jcMaxSkipped = System.Convert.ToInt32(jc_tmp.InnerText.Trim());
                    }
                    catch (Exception e)
                    {
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, 0, e.ToString());	
                    }
                }
                jc_tmp = activityCollector.SelectSingleNode("child::jc-comm-type");
                if (jc_tmp != null)
                {
                    jcCommType = jc_tmp.InnerText.Trim();
                }
                jc_tmp = activityCollector.SelectSingleNode("child::jc-debug-mode");
                if (jc_tmp != null)
                {
                    // jc_tmp.InnerText.Trim() may return an invalid or empty string
                    try 
                    {
                        // Convert.ToBoolean accepts only true or false in any letter case. Texts
                        // such as 1, yes or an empty element throw, and this one jc flag catches
                        // that and keeps its previous value.
                        jcDebugMode = System.Convert.ToBoolean(jc_tmp.InnerText.Trim());
                    }
                    catch (Exception e)
                    {
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, 0, e.ToString());	
                    }
                }

                // <attributes port>  optional
                XmlNode activityPortAttr = activityCollector.SelectSingleNode("child::port");
                if (activityPortAttr != null)
                {
                    // There is no local catch from here on, so a non-numeric port aborts the rest
                    // of Parse through Load's catch, unlike the jc values above.
                    activityPort = System.Convert.ToInt32(activityPortAttr.InnerText);
                }

                // <attributes port32>  optional
                XmlNode activity32PortAttr = activityCollector.SelectSingleNode("child::port32");
                if (activity32PortAttr != null)
                {
                    activity32Port = System.Convert.ToInt32(activity32PortAttr.InnerText);
                }

                // <attributes max-files-cleanup-threshold> optional
                XmlNode activityMaxFilesCleanupThresholdNode = activityCollector.SelectSingleNode("child::max-files-cleanup-threshold");
                if (activityMaxFilesCleanupThresholdNode != null)
                {
                    // Sets only the activity threshold. The stats collector reads its own element
                    // of the same name under stats-collector.
                    activityMaxFilesCleanupThreshold = System.Convert.ToInt32(activityMaxFilesCleanupThresholdNode.InnerText);    
                }

                // <attributes max-memory-usage-threshold> optional
                XmlNode activityMaxMemoryUsageNode = activityCollector.SelectSingleNode("child::max-memory-usage-threshold");
                if (activityMaxMemoryUsageNode != null)
                {
                    activityMaxMemoryUsage = System.Convert.ToInt32(activityMaxMemoryUsageNode.InnerText);
                }

                // <attributes max-cpu-usage> optional
                XmlNode activityMaxCpuUsageNode = activityCollector.SelectSingleNode("child::max-cpu-usage");
                if (activityMaxCpuUsageNode != null)
                {
                    activityMaxCPU_Usage = System.Convert.ToInt32(activityMaxCpuUsageNode.InnerText);
                }

                // <disable> optional
                XmlNode activityDisableNode = activityCollector.SelectSingleNode("disable");
                // A plain name such as disable selects child elements just as the child:: form
                // used elsewhere does, so both spellings find the same nodes.
                if (activityDisableNode != null)
                {
                    activityDisable = System.Convert.ToBoolean(activityDisableNode.InnerText.Trim());
                }

                // <disable32> optional
                XmlNode activity32DisableNode = activityCollector.SelectSingleNode("disable32");
                if (activity32DisableNode != null)
                {
                    // A value other than true or false in disable32 throws and ends the parse,
                    // leaving every later activity, stats, ivp, guard and instr element unread.
                    activity32Disable = System.Convert.ToBoolean(activity32DisableNode.InnerText.Trim());
                }

                // <debug-mode> optional
                XmlNode activityDebugModeNode = activityCollector.SelectSingleNode("debug-mode");
                if (activityDebugModeNode != null)
                {
                    activityDebugMode = System.Convert.ToBoolean(activityDebugModeNode.InnerText.Trim());
                }

                // <args> optional
                XmlNode activityArgsNode = activityCollector.SelectSingleNode("args");
                if (activityArgsNode != null)
                {
                    activityArgs = activityArgsNode.InnerText.Trim();
                }

                // <sampledepth> optional
                XmlNode activitySampleDepthNode = activityCollector.SelectSingleNode("child::sampledepth");
                if (activitySampleDepthNode != null)
                {
                    // Stored without range checks, so a sampledepth of 0 or a negative number is
                    // accepted as written.
                    activitySampleDepth = System.Convert.ToInt32(activitySampleDepthNode.InnerText);
                }

                // <aggregator> optional
                XmlNode activityAggregatorNode = activityCollector.SelectSingleNode("aggregator");
                // All aggregator values are looked up relative to this element, so an agginterval
                // placed directly under activity-collector is ignored.
                if (activityAggregatorNode != null)
                {
                    // <activityAggInterval> optional
                    XmlNode activityAggIntervalNode = activityAggregatorNode.SelectSingleNode("child::agginterval");
                    if (activityAggIntervalNode != null)
                    {
                        // Also changes SmartlinkAggInterval, StatsSamplingTimeInterval and
                        // StatsCurrentAvailTimeInterval, since all three return this field.
                        activityAggInterval = System.Convert.ToInt32(activityAggIntervalNode.InnerText);
                    }

                    // <activityAggFlushWaitInterval> optional
                    XmlNode activityAggFlushWaitIntervalNode = activityAggregatorNode.SelectSingleNode("child::flush-wait-interval");
                    if (activityAggFlushWaitIntervalNode != null)
                    {
                        activityAggFlushWaitInterval = System.Convert.ToInt32(activityAggFlushWaitIntervalNode.InnerText);
                    }

                    // <activityAggUseOriginalUrl> optional
                    XmlNode activityAggUseOriginalUrlNode = activityAggregatorNode.SelectSingleNode("child::use-original-url");
                    if (activityAggUseOriginalUrlNode != null)
                    {
                        // The aggregator flags are converted without Trim. Convert.ToBoolean still
                        // tolerates leading and trailing whitespace, but any text other than true
                        // or false throws.
                        activityAggUseOriginalUrl = System.Convert.ToBoolean(activityAggUseOriginalUrlNode.InnerText);
                    }

                    // <activityAggCollapseSql> optional
                    XmlNode activityAggCollapseSqlNode = activityAggregatorNode.SelectSingleNode("child::collapse-sql");
                    if (activityAggCollapseSqlNode != null)
                    {
                        activityAggCollapseSql = System.Convert.ToBoolean(activityAggCollapseSqlNode.InnerText);
                    }

                    // <activityAggIgnoreInsaneThreads> optional
                    XmlNode activityAggIgnoreInsaneThreadsNode = activityAggregatorNode.SelectSingleNode("child::ignore-insane-threads");
                    if (activityAggIgnoreInsaneThreadsNode != null)
                    {
                        activityAggIgnoreInsaneThreads = System.Convert.ToBoolean(activityAggIgnoreInsaneThreadsNode.InnerText);
                    }

                    // <activityAggMaxCacheSize> optional
                    XmlNode activityAggMaxCacheSizeNode = activityAggregatorNode.SelectSingleNode("child::max-cache-size");
                    if (activityAggMaxCacheSizeNode != null)
                    {
                        // No upper or lower bound is enforced on the cache size, and a value above
                        // Int32.MaxValue throws OverflowException, which ends the parse.
                        activityAggMaxCacheSize = System.Convert.ToInt32(activityAggMaxCacheSizeNode.InnerText);
                    }

                    // <activityAggReportFictiveUrl> optional
                    XmlNode activityAggReportFictiveUrlNode = activityAggregatorNode.SelectSingleNode("child::report-fictive-url");
                    if (activityAggReportFictiveUrlNode != null)
                    {
                        activityAggReportFictiveUrl = System.Convert.ToBoolean(activityAggReportFictiveUrlNode.InnerText);
                    }

                    // <activityAggFictiveUrl> optional
                    XmlNode activityAggFictiveUrlNode = activityAggregatorNode.SelectSingleNode("child::fictive-url");
                    if (activityAggFictiveUrlNode != null)
                    {
                        // Unlike the values above, this text is stored without conversion or
                        // trimming, so it cannot throw.
                        activityAggFictiveUrl = activityAggFictiveUrlNode.InnerText;
                    }

                    // <activityAggFictiveSql> optional
                    XmlNode activityAggFictiveSqlNode = activityAggregatorNode.SelectSingleNode("child::fictive-sql");
                    if (activityAggFictiveSqlNode != null)
                    {
                        activityAggFictiveSql = activityAggFictiveSqlNode.InnerText;
                    }

                    // <activityAggSmartlinkSummary> optional
                    XmlNode activityAggSmartlinkSummaryNode = activityAggregatorNode.SelectSingleNode("child::smartlink-summary");
                    if (activityAggSmartlinkSummaryNode != null)
                    {
                        activityAggSmartlinkSummary = System.Convert.ToBoolean(activityAggSmartlinkSummaryNode.InnerText);
                    }
                }

                // <tracker> optional
                XmlNode trackerCollectorNode = activityCollector.SelectSingleNode("tracker");
                // If tracker is missing, every activityTracker field and
                // smartlinkCheckDebugInterval keeps its current value.
                if (trackerCollectorNode != null)
                {
                    // <smartlink-check-debug-interval> optional
                    XmlNode smartlinkCheckDebugIntervalNode = trackerCollectorNode.SelectSingleNode("child::smartlink-check-debug-interval");
                    if (smartlinkCheckDebugIntervalNode != null)
                    {
                        // Stored as given with no minimum, so 0 is accepted.
                        smartlinkCheckDebugInterval = System.Convert.ToInt32(smartlinkCheckDebugIntervalNode.InnerText);
                    }

                    // <activityTrackerConnectionAttempts> optional
                    XmlNode activityTrackerConnectionAttemptsNode = trackerCollectorNode.SelectSingleNode("child::connection-attempts");
                    if (activityTrackerConnectionAttemptsNode != null)
                    {
                        activityTrackerConnectionAttempts = System.Convert.ToInt32(activityTrackerConnectionAttemptsNode.InnerText);
                    }

                    // <activityTrackerAutoReconnect> optional
                    XmlNode activityTrackerAutoReconnectNode = trackerCollectorNode.SelectSingleNode("auto-reconnect");
                    if (activityTrackerAutoReconnectNode != null)
                    {
                        // auto-reconnect, sql-pruning, async-comm and the other tracker flags
                        // below are trimmed before conversion. Their text still has to be exactly
                        // true or false, ignoring case.
                        activityTrackerAutoReconnect = System.Convert.ToBoolean(activityTrackerAutoReconnectNode.InnerText.Trim());
                    }

                    // <activityTrackerWaitBeforeReconnect> optional
                    XmlNode activityTrackerWaitBeforeReconnectNode = trackerCollectorNode.SelectSingleNode("child::wait-before-reconnect");
                    if (activityTrackerWaitBeforeReconnectNode != null)
                    {
                        activityTrackerWaitBeforeReconnect = System.Convert.ToInt32(activityTrackerWaitBeforeReconnectNode.InnerText);
                    }

                    // <activityTrackerSqlPruning> optional
                    XmlNode activityTrackerSqlPruningNode = trackerCollectorNode.SelectSingleNode("sql-pruning");
                    if (activityTrackerSqlPruningNode != null)
                    {
                        activityTrackerSqlPruning = System.Convert.ToBoolean(activityTrackerSqlPruningNode.InnerText.Trim());
                    }

                    // <activityTrackerASyncComm> optional
                    XmlNode activityTrackerASyncCommNode = trackerCollectorNode.SelectSingleNode("async-comm");
                    if (activityTrackerASyncCommNode != null)
                    {
                        activityTrackerASyncComm = System.Convert.ToBoolean(activityTrackerASyncCommNode.InnerText.Trim());
                    }

                    // <activityTrackerSqlThreshold> optional
                    XmlNode activityTrackerSqlThresholdNode = trackerCollectorNode.SelectSingleNode("child::sql-threshold");
                    if (activityTrackerSqlThresholdNode != null)
                    {
                        activityTrackerSqlThreshold = System.Convert.ToInt32(activityTrackerSqlThresholdNode.InnerText);
                    }

                    // The three buffer and queue sizes that follow have no section comments in the
                    // file format, but are optional like the rest: a missing element keeps the
                    // current value.
                    XmlNode activityTrackerEventBufferSizeNode = trackerCollectorNode.SelectSingleNode("child::events-buffer-size");
                    if (activityTrackerEventBufferSizeNode != null)
                    {
                        activityTrackerEventBufferSize = System.Convert.ToInt32(activityTrackerEventBufferSizeNode.InnerText);
                    }

                    XmlNode activityTrackerEventsQueueBufferSizeNode = trackerCollectorNode.SelectSingleNode("child::events-queue-buffer-size");
                    if (activityTrackerEventsQueueBufferSizeNode != null)
                    {
                        activityTrackerEventsQueueBufferSize = System.Convert.ToInt32(activityTrackerEventsQueueBufferSizeNode.InnerText);
                    }

                    XmlNode activityTrackerNumOfQueuesNode = trackerCollectorNode.SelectSingleNode("child::num-of-queues");
                    if (activityTrackerNumOfQueuesNode != null)
                    {
                        activityTrackerNumOfQueues = System.Convert.ToInt32(activityTrackerNumOfQueuesNode.InnerText);
                    }

                    // <activityTrackerShowServerSide> optional
                    XmlNode activityTrackerShowServerSideNode = trackerCollectorNode.SelectSingleNode("show-server-side");
                    if (activityTrackerShowServerSideNode != null)
                    {
                        activityTrackerShowServerSide = System.Convert.ToBoolean(activityTrackerShowServerSideNode.InnerText.Trim());
                    }
                    //use queue only property
                    XmlNode activityTrackerUseQueueOnlyNode = trackerCollectorNode.SelectSingleNode("use-queue");
                    // The element is named use-queue, while the field it sets is
                    // activityTrackerUseQueueOnly.
                    if (activityTrackerUseQueueOnlyNode != null)
                    {
                        activityTrackerUseQueueOnly = System.Convert.ToBoolean(activityTrackerUseQueueOnlyNode.InnerText.Trim());
                    }

                    // <activityTrackerDisableLogger> optional
                    XmlNode activityTrackerDisableLoggerNode = trackerCollectorNode.SelectSingleNode("disable-logger");
                    if (activityTrackerDisableLoggerNode != null)
                    {
                        activityTrackerDisableLogger = System.Convert.ToBoolean(activityTrackerDisableLoggerNode.InnerText.Trim());
                    }

                    // <activityTrackerConsoleLog> optional
                    XmlNode activityTrackerConsoleLogNode = trackerCollectorNode.SelectSingleNode("console-log");
                    if (activityTrackerConsoleLogNode != null)
                    {
                        activityTrackerConsoleLog = System.Convert.ToBoolean(activityTrackerConsoleLogNode.InnerText.Trim());
                    }

                    // stub mode
                    XmlNode activityTrackerStubModeNode = trackerCollectorNode.SelectSingleNode("stub-mode");
                    if (activityTrackerStubModeNode != null)
                    {
                        // stub-mode defaults to false and is set only by this element.
                        activityTrackerStubMode = System.Convert.ToBoolean(activityTrackerStubModeNode.InnerText.Trim());
                    }

                    // smartlink node
                    XmlNode activityTrackerSmartlinkNode = trackerCollectorNode.SelectSingleNode("smartlink-coloring");
                    if (activityTrackerSmartlinkNode != null)
                    {
                        // The element is smartlink-coloring, but the field and property are named
                        // activityTrackerSmartlink.
                        activityTrackerSmartlink = System.Convert.ToBoolean(activityTrackerSmartlinkNode.InnerText.Trim());
                    }

                    // <activityTrackerSecurityLog> optional
                    XmlNode activityTrackerSecurityLogNode = trackerCollectorNode.SelectSingleNode("security-log");
                    if (activityTrackerSecurityLogNode != null)
                    {
                        activityTrackerSecurityLog = System.Convert.ToBoolean(activityTrackerSecurityLogNode.InnerText.Trim());
                    }

                    // <activityTrackerInterpointI4SQL> optional
                    XmlNode activityTrackerInterpointI4SQLNode = trackerCollectorNode.SelectSingleNode("interpoint-i4sql");
                    if (activityTrackerInterpointI4SQLNode != null)
                    {
                        activityTrackerInterpointI4SQL = System.Convert.ToBoolean(activityTrackerInterpointI4SQLNode.InnerText.Trim());
                    }

                    // <activityTrackerExitDelay> optional
                    XmlNode activityTrackerExitDelayNode = trackerCollectorNode.SelectSingleNode("exit-delay");
                    if (activityTrackerExitDelayNode != null)
                    {
                        // Values are trimmed before conversion, so an indented number on its own
                        // line parses the same as an inline one.
                        activityTrackerExitDelay = System.Convert.ToInt32(activityTrackerExitDelayNode.InnerText.Trim());
                    }

                    // <activityTrackerFlushDelay> optional
                    XmlNode activityTrackerFlushDelayNode = trackerCollectorNode.SelectSingleNode("flush-buffer");
                    if (activityTrackerFlushDelayNode != null)
                    {
                        // The element read here is flush-buffer, although the field is named for a
                        // flush delay.
                        activityTrackerFlushDelay = System.Convert.ToInt32(activityTrackerFlushDelayNode.InnerText.Trim());
                    }
                }
            }

            // <stats-collector> optional
            XmlNode statsCollectorNode = root.SelectSingleNode("child::stats-collector");
            // A missing stats-collector element leaves every stats field at its current value.
            if (statsCollectorNode != null)
            {
                // <sampling> optional
                XmlNode statsSamplingNode = statsCollectorNode.SelectSingleNode("child::sampling");
                if (statsSamplingNode != null)
                {
                    // <attributes repeats> optional
                    XmlNode statsSamplingRepeatsAttr = statsSamplingNode.Attributes["repeats"];
                    if (statsSamplingRepeatsAttr != null)
                    {
                        // The attribute Value is converted without Trim, so text such as "ten"
                        // throws and ends the parse here.
                        statsSamplingRepeats = System.Convert.ToInt32(statsSamplingRepeatsAttr.Value);
                    }
                }

                // current avail node
                XmlNode CurrentAvailNode = statsCollectorNode.SelectSingleNode("child::current-availability");
                
                // <attributes max-files-cleanup-threshold> optional
                XmlNode statsMaxFilesCleanupThresholdNode = statsCollectorNode.SelectSingleNode("child::max-files-cleanup-threshold");
                // An empty max-files-cleanup-threshold element throws FormatException rather than
                // being treated as zero.
                if (statsMaxFilesCleanupThresholdNode != null)
                {
                    statsMaxFilesCleanupThreshold = System.Convert.ToInt32(statsMaxFilesCleanupThresholdNode.InnerText);
                }

                // <attributes max-memory-usage-threshold> optional
                XmlNode statsMaxMemoryUsageNode = statsCollectorNode.SelectSingleNode("child::max-memory-usage-threshold");
                // A missing <max-memory-usage-threshold> leaves the value unchanged (100 by default).
                statsMaxMemoryUsage = statsMaxMemoryUsageNode != null ? System.Convert.ToInt32(statsMaxMemoryUsageNode.InnerText) : statsMaxMemoryUsage;
                
                // <attributes max-cpu-usage> optional
                XmlNode statsMaxCpuUsageNode = statsCollectorNode.SelectSingleNode("child::max-cpu-usage");
                // Same rule as the memory threshold: a missing <max-cpu-usage> leaves the value
                // unchanged (50 by default).
                statsMaxCPU_Usage = statsMaxCpuUsageNode != null ? System.Convert.ToInt32(statsMaxCpuUsageNode.InnerText) : statsMaxCPU_Usage;

                // <disable-perf> optional
                XmlNode statsDisablePerfNode = statsCollectorNode.SelectSingleNode("disable-perf");
                if (statsDisablePerfNode != null)
                {
                    // A disable-perf element holding anything but true or false throws and stops
                    // the parse before disable-avail and the later elements are read.
                    statsDisablePerf = System.Convert.ToBoolean(statsDisablePerfNode.InnerText.Trim());
                }

                // <disable-avail> optional
                XmlNode statsDisableAvailNode = statsCollectorNode.SelectSingleNode("disable-avail");
                if (statsDisableAvailNode != null)
                {
                    statsDisableAvail = System.Convert.ToBoolean(statsDisableAvailNode.InnerText.Trim());
                }

                // <disable-cpu> optional
                XmlNode statsDisableCpuNode = statsCollectorNode.SelectSingleNode("disable-cpu");
                if (statsDisableCpuNode != null)
                {
                    statsDisableCpu = System.Convert.ToBoolean(statsDisableCpuNode.InnerText.Trim());
                }

                // Same optional pattern as the other stats flags, for the disable-current element.
                XmlNode statsDisableCurrentNode = statsCollectorNode.SelectSingleNode("disable-current");
                if (statsDisableCurrentNode != null)
                {
                    statsDisableCurrent = System.Convert.ToBoolean(statsDisableCurrentNode.InnerText.Trim());
                }


                // <extended-log> optional
                XmlNode statsExtendedLogNode = statsCollectorNode.SelectSingleNode("extended-log");
                if (statsExtendedLogNode != null)
                {
                    statsExtendedLog = System.Convert.ToBoolean(statsExtendedLogNode.InnerText.Trim());
                }

                // <disable-logger> optional
                XmlNode statsDisableLoggerNode = statsCollectorNode.SelectSingleNode("disable-logger");
                if (statsDisableLoggerNode != null)
                {
                    // The disable-logger element read here sits under stats-collector, separate
                    // from the tracker element of the same name, which sets
                    // activityTrackerDisableLogger.
                    statsDisableLogger = System.Convert.ToBoolean(statsDisableLoggerNode.InnerText.Trim());
                }

                // <max-perfmon-instance-num> optional
                XmlNode statsMaxPerfmonInstanceNumNode = statsCollectorNode.SelectSingleNode("child::max-perfmon-instance-num");
                if (statsMaxPerfmonInstanceNumNode != null)
                {
                    // No upper bound is applied to the instance count.
                    statsMaxPerfmonInstanceNum = System.Convert.ToInt32(statsMaxPerfmonInstanceNumNode.InnerText);
                }
            }

            // <ivp> optional
            XmlNode ivpNode = root.SelectSingleNode("ivp");
            // Looked up directly under the root. A file without ivp keeps both ivp flags at their
            // current values.
            if (ivpNode != null)
            {
                // <disable> optional
                XmlNode ivpDisableNode = ivpNode.SelectSingleNode("disable");
                if (ivpDisableNode != null)
                {
                    ivpDisable = System.Convert.ToBoolean(ivpDisableNode.InnerText.Trim());
                }

                // <disable-permissions-check> optional
                XmlNode ivpDisablePermissionsyCheckNode = ivpNode.SelectSingleNode("disable-permissions-check");
                // Note the element name disable-permissions-check against the field name
                // ivpDisablePermissionsyCheck.
                if (ivpDisablePermissionsyCheckNode != null)
                {
                    ivpDisablePermissionsyCheck = System.Convert.ToBoolean(ivpDisablePermissionsyCheckNode.InnerText.Trim());
                }
            }

            // <guard-agent> optional
            XmlNode guardAgentNode = root.SelectSingleNode("guard-agent");
            // This is the only place the guard values are read. The element must be named
            // guard-agent.
            if (guardAgentNode != null)
            {
                // <disable> optional
                XmlNode guardDisableNode = guardAgentNode.SelectSingleNode("disable");
                if (guardDisableNode != null)
                {
                    guardDisable = System.Convert.ToBoolean(guardDisableNode.InnerText.Trim());                    
                }

                // <sleep-time> optional
                XmlNode guardSleepTimeNode = guardAgentNode.SelectSingleNode("sleep-time");
                if (guardSleepTimeNode != null)
                {
                    // A sleep-time that does not parse throws and ends the parse before
                    // cpu-sample-count and the instr section.
                    guardSleepTime = System.Convert.ToInt32(guardSleepTimeNode.InnerText.Trim());
                }

                // <cpu-sample-count> optional
                XmlNode guardCpuSampleCountNode = guardAgentNode.SelectSingleNode("cpu-sample-count");
                if (guardCpuSampleCountNode != null)
                {
                    guardCPUSampleCount = System.Convert.ToInt32(guardCpuSampleCountNode.InnerText.Trim());
                }
            }

            // <dncol-instr-agent> optional
            XmlNode instrNode = root.SelectSingleNode("dncol-instr-agent");
            // The last section read. It is reached only if every earlier conversion succeeded.
            if (instrNode != null)
            {
                // <disable> optional
                XmlNode instrDisableNode = instrNode.SelectSingleNode("disable");
                if (instrDisableNode != null)
                {
                    instrDisable = System.Convert.ToBoolean(instrDisableNode.InnerText.Trim());
                }

                // <max-processes> optional
                XmlNode instrMaxProcessesNode = instrNode.SelectSingleNode("max-processes");
                if (instrMaxProcessesNode != null)
                {
                    // The trimmed max-processes text replaces the default of 5, with no range
                    // check.
                    instrMaxProcesses = System.Convert.ToInt32(instrMaxProcessesNode.InnerText.Trim());
                }
            }
            // Runs only when Parse finishes without an exception, so the configuration log appears
            // only after a fully successful parse.
            WriteConfig();
        }

        /// <summary>
        /// write out config attr for logging
        /// </summary>
        public static void WriteConfig()
        {
            // Public and free of side effects on the settings, so it can be called at any time to
            // log the current values at CONFIG level with code 0. Each section gets its own log
            // entry, beginning with the disk-space limit.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, 
                "General Collectors config:  minFreeDiskspace=" + minFreeDiskspace);

            // Lists the fields shared by the activity collectors together with the 64-bit port.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, 
                "Activity Collector config:  " +
                "activityPort=" + activityPort +
                ", activityMaxFilesCleanupThreshold=" + activityMaxFilesCleanupThreshold +
                ", activityMaxMemoryUsage=" + activityMaxMemoryUsage +
                ", activityMaxCPU_Usage=" + activityMaxCPU_Usage +
                ", activityDisable=" + activityDisable +
                ", activity32Disable=" + activity32Disable +
                ", activityDebugMode=" + activityDebugMode +
                ", activityArgs=" + activityArgs +
                ", activitySampleDepth=" + activitySampleDepth);

            // Repeats the shared activity fields from the line above but shows activity32Port.
            // Because threshold, memory, CPU, args and depth are single fields, both lines always
            // show the same values for them.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, 
                "Activity 32 Collector config:  " +
                "activity32Port=" + activity32Port +
                ", activityMaxFilesCleanupThreshold=" + activityMaxFilesCleanupThreshold +
                ", activityMaxMemoryUsage=" + activityMaxMemoryUsage +
                ", activityMaxCPU_Usage=" + activityMaxCPU_Usage +
                ", activityDisable=" + activityDisable +
                ", activityDebugMode=" + activityDebugMode +
                ", activityArgs=" + activityArgs +
                ", activitySampleDepth=" + activitySampleDepth);

            // Prints the aggregator values. activityAggSmartlinkSummary is read by Parse but does
            // not appear in this line.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, 
                "Activity Collector agg config:  " +
                "activityAggInterval=" + activityAggInterval +
                ", activityAggFlushWaitInterval=" + activityAggFlushWaitInterval +
                ", activityAggUseOriginalUrl=" + activityAggUseOriginalUrl +
                ", activityAggCollapseSql=" + activityAggCollapseSql +
                ", activityAggIgnoreInsaneThreads=" + activityAggIgnoreInsaneThreads +
                ", activityAggMaxCacheSize=" + activityAggMaxCacheSize +
                ", activityAggReportFictiveUrl=" + activityAggReportFictiveUrl +
                ", activityAggFictiveUrl=" + activityAggFictiveUrl +
                ", activityAggFictiveSql=" + activityAggFictiveSql);

            // Writes the tracker settings as one long line, in a fixed order unrelated to the
            // order Parse reads them.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, 
                "Activity Collector Tracker config:  " +
                "activityTrackerConnectionAttempts=" + activityTrackerConnectionAttempts +
                ", activityTrackerAutoReconnect=" + activityTrackerAutoReconnect +
                ", activityTrackerWaitBeforeReconnect=" + activityTrackerWaitBeforeReconnect +
                ", activityTrackerSqlPruning=" + activityTrackerSqlPruning +
                ", activityTrackerSqlThreshold=" + activityTrackerSqlThreshold +
                ", activityTrackerEventBufferSize=" + activityTrackerEventBufferSize +
                ", activityTrackerEventsQueueBufferSize=" + activityTrackerEventsQueueBufferSize +
                ", activityTrackerNumOfQueues=" + activityTrackerNumOfQueues +
                ", activityTrackerShowServerSide=" + activityTrackerShowServerSide +
                ", activityTrackerUseQueueOnly=" + activityTrackerUseQueueOnly +
                ", activityTrackerStubMode=" +  activityTrackerStubMode +
                ", activityTrackerDisableLogger=" + activityTrackerDisableLogger +
                ", activityTrackerConsoleLog=" + activityTrackerConsoleLog +
                ", activityTrackerSecurityLog=" + activityTrackerSecurityLog +
                ", activityTrackerASyncComm=" + activityTrackerASyncComm);

            // The last three entries cover the ivp, guard and instr sections in the order Parse
            // reads them.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, 
                "IVP config:  " +
                "ivpDisable=" + ivpDisable +
                ", ivpDisablePermissionsyCheck=" + ivpDisablePermissionsyCheck);

            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, 
                "Guard config:  " +
                "guardDisable=" + guardDisable +
                ", guardSleepTime=" + guardSleepTime +
                ", guardCPUSampleCount=" + guardCPUSampleCount);

            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, 
                "Instr config:  " +
                "instrDisable=" + instrDisable +
                ", instrMaxProcesses=" + instrMaxProcesses);
        }

        /// <summary>
        /// Load Collector.xml file to memory
        /// </summary>
        internal static void Load()
        {
            // Any failure while reading or parsing is caught below and not rethrown, so callers
            // cannot tell from Load whether the file was applied; the log is the only record.
            try
            {
                // Init XmlDocument
                collectorXmlDoc = new XmlDocument();
                // With no resolver, the document does not fetch external DTDs or entities that the
                // file may reference.
                collectorXmlDoc.XmlResolver = null;
                // A missing file throws FileNotFoundException and malformed XML throws
                // XmlException. In both cases Parse never runs, so every setting keeps its current
                // value.
                collectorXmlDoc.Load(I3RootFolder + "\\" + collectorXmlFileName);
                // This is logged only after the file has been read and is well formed, and before
                // any value is converted.
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Load: Reading " + collectorXmlFileName);
                // A conversion error inside Parse also lands in the catch below. Values set before
                // the failing element stay applied, and later ones are left unread.
                Parse();
            }
            catch (Exception e)
            {
                // Only the stack trace is logged here, not the exception message, so the log names
                // where the failure happened but not its text.
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, 
                    "Collector config: Exception while parsing " + collectorXmlFileName + ", ex=" + e.StackTrace);
                // A second entry carries code 8030002 and the agent name supplied to Init, which
                // is an empty string if Init was never called.
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 8030002,
                    "Indepth/.NET agent %s cannot read Collector.xml, using defaults", agentName);
            }
        }

        /// <summary>
        /// Save the current config into Collector.xml
        /// </summary>
        /// <remarks>
        /// Must be called from lock.
        /// </remarks>
        /// <exception cref='Exception'>
        ///     Exception thrown in case of an error while trying to save Collector.xml
        /// </exception>
        internal static void Save()
        {
            // Every failure in this block is rethrown wrapped, so callers of Save must be ready to
            // handle an exception, unlike callers of Load.
            try
            {
                // Remove ReadOnly attribute
                FileAttributes attributes = File.GetAttributes(I3RootFolder + "\\" + collectorXmlFileName);
                // The XOR in the branch below clears the read-only bit only because this check has
                // confirmed it is set; applied to a clear bit, XOR would set it.
                if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    attributes ^= FileAttributes.ReadOnly;
                    File.SetAttributes(I3RootFolder + "\\" + collectorXmlFileName, attributes);
                }
                // Opening the writer creates the file or truncates the existing one before any
                // content is written.
                XmlTextWriter writer = new XmlTextWriter(I3RootFolder + "\\" + collectorXmlFileName, utf8);
                // The file is written with indented elements.
                writer.Formatting = Formatting.Indented;
                collectorXmlDoc.CreateXmlDeclaration("1.0", null, null);
                // Needs a document from a previous Load. If Load was never called, collectorXmlDoc
                // is null and the resulting NullReferenceException is wrapped by the catch below.
                collectorXmlDoc.Save(writer); 
                writer.Close();
            }
            catch (Exception e)
            {
                // The new message embeds the full text of the original exception, and the original
                // is also kept as the inner exception.
                throw new Exception("error while saving " + collectorXmlFileName + " : " + e.ToString(), e);
            }
        }

        /// <summary>
        /// Passes the full XML and XSD paths under the current root to CollectorLib.Validate. It
        /// returns that call's integer result and leaves any message the call sets in errorMsg.
        /// </summary>
        internal static int Validate(ref string errorMsg)
        {
            return CollectorLib.Validate(I3RootFolder + "\\" + collectorXmlFileName, I3RootFolder + "\\" + collectorXsdFileName, ref errorMsg);
        }
    }
}

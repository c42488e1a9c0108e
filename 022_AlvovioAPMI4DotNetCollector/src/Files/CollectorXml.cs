/*
 * Reads the collector settings file under a root folder into static fields and exposes each
 * through a read-only property. Every field starts with a built-in default, and Parse overwrites
 * it only when its element exists. Init supplies the root folder, logger and agent name. Load then
 * reads the file, calls Parse, and Parse ends by logging the result through WriteConfig. Save
 * writes the loaded XmlDocument back to the same path, and Validate checks that file against the
 * XSD through CollectorLib. All state is static and shared, so the last successful Load is what
 * every caller sees.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Alvovio.APM.I4DotNet.Collector.Utils;

namespace Alvovio.APM.I4DotNet.Collector.Files
{
    /**
     * Config class. parses the Collector settings XML file (Collector.xml) to 
     * get parameters to collectors.
     *
     * All methods are static, only use the class itself.
     */
    internal sealed class CollectorXml
    {
        /**
         * Init should be called prior to Load. 
         */
        private static readonly UTF8Encoding utf8 = new UTF8Encoding(false);
        /// <summary>
        /// Load, Save and Validate put I3RootFolder and a backslash in front of these relative
        /// paths, giving for example root\products\dotnet\config\Collector.xml.
        /// </summary>
        private static readonly string configFilePath = "products\\dotnet\\config";
        private static readonly string collectorXmlFileName = configFilePath + "\\Collector.xml";
        private static readonly string collectorXsdFileName = configFilePath + "\\PerfCollector.xsd";
        /// <summary>
        /// Starts as the process working directory when the type is first used, and Init replaces
        /// it. A Load before Init therefore resolves the file against wherever the process was
        /// started.
        /// </summary>
        private static string I3RootFolder = Directory.GetCurrentDirectory();
        
        /// <summary>
        /// Used by Parse, WriteConfig and Load for every log entry. This default instance is used
        /// until Init supplies another.
        /// </summary>
        private static LogWrapper logWrapper = new LogWrapper();
        /// <summary>
        /// Read only by Load's failure message, so it is empty there unless Init ran first.
        /// </summary>
        private static string agentName = "";

        /// <summary>
        /// Load replaces this with a new document before reading the file. If the read fails, it is
        /// left as an empty document rather than the earlier one. Save writes this object, not the
        /// static fields.
        /// </summary>
        private static XmlDocument collectorXmlDoc = null; // Root element with all data from xml file

        // Get configuration params
                
        internal static string CollectorXmlFileName { get { return collectorXmlFileName; } }
        /// <summary>
        /// Returned as the relative path; only Validate joins it with I3RootFolder.
        /// </summary>
        internal static string CollectorXsdFileName { get { return collectorXsdFileName; } }
        /// <summary>
        /// Hands out the live document, so edits made through it are what Save writes. Those edits
        /// reach the static fields only after a later Load rereads the file.
        /// </summary>
        internal static XmlDocument CollectorXmlDoc { get { return collectorXmlDoc; } }

        // General

        private static int minFreeDiskspace = 250;
        /// <summary>
        /// Taken from a min-free-diskspace element directly under the root element. This is the
        /// only setting read at that level.
        /// </summary>
        internal static int MinFreeDiskspace { get { return minFreeDiskspace; } }

        // Java Connector (JC)

        private static int jcPort = 20763;
        /// <summary>
        /// The Java Connector settings are read inside activity-collector. Unlike most of the other
        /// values, each jc number or flag is parsed inside its own try, so a bad value is logged
        /// and this default of 20763 stays.
        /// </summary>
        internal static int JcPort { get { return jcPort; } }

        private static string jcHost = "localhost";
        /// <summary>
        /// The value is trimmed before it is stored, so surrounding whitespace in the element does
        /// not end up in the host name.
        /// </summary>
        internal static string JcHost { get { return jcHost; } }

        private static int jcRetries = 3;
        /// <summary>
        /// Parsed in a guarded block: a non-numeric value leaves 3 and is logged.
        /// </summary>
        internal static int JcRetries { get { return jcRetries; } }

        private static int jcMaxSkipped = 9;
        /// <summary>
        /// Parsed in a guarded block: a non-numeric value leaves 9 and is logged.
        /// </summary>
        internal static int JcMaxSkipped { get { return jcMaxSkipped; } }

        private static string jcCommType = "file";
        /// <summary>
        /// Stored as trimmed free text, and no list of allowed values is checked here.
        /// </summary>
        internal static string JcCommType { get { return jcCommType; } }

        private static bool jcDebugMode = false;
        /// <summary>
        /// Read from jc-debug-mode, which is distinct from the activity debug-mode element read
        /// further down.
        /// </summary>
        internal static bool JcDebugMode { get { return jcDebugMode; } }

        // Activity Collector

        private static int activityPort = 20755;
        /// <summary>
        /// Taken from the port child of activity-collector, while Activity32Port comes from port32.
        /// WriteConfig logs each of them on its own line.
        /// </summary>
        internal static int ActivityPort { get { return activityPort; } }

        private static int activity32Port = 20752;
        /// <summary>
        /// Logged on the 32-bit line of WriteConfig together with the thresholds it shares with the
        /// main activity collector.
        /// </summary>
        internal static int Activity32Port { get { return activity32Port; } }

        private static int activityMaxFilesCleanupThreshold = 500;
        /// <summary>
        /// Comes from max-files-cleanup-threshold under activity-collector. The stats collector
        /// reads an element of the same name under stats-collector into its own field.
        /// </summary>
        internal static int ActivityMaxFilesCleanupThreshold { get { return activityMaxFilesCleanupThreshold; } }

        private static int activityMaxMemoryUsage = 100;
        /// <summary>
        /// Element max-memory-usage-threshold; no unit or range is checked when it is parsed.
        /// </summary>
        internal static int ActivityMaxMemoryUsage { get { return activityMaxMemoryUsage; } }

        private static int activityMaxCPU_Usage = 50;
        /// <summary>
        /// Element max-cpu-usage; any integer is accepted as written.
        /// </summary>
        internal static int ActivityMaxCPU_Usage { get { return activityMaxCPU_Usage; } }
        
        private static bool activityDisable = false;
        /// <summary>
        /// Boolean elements go through Convert.ToBoolean, which accepts "true" or "false" in any
        /// letter case. A value such as "1" or "yes" throws and ends the parse.
        /// </summary>
        internal static bool ActivityDisable { get { return activityDisable; } }

        private static bool activity32Disable = false;
        /// <summary>
        /// Element disable32, stored apart from disable so each collector can be switched off on
        /// its own.
        /// </summary>
        internal static bool Activity32Disable { get { return activity32Disable; } }

        private static bool activityDebugMode = false;
        /// <summary>
        /// Element debug-mode inside activity-collector; jc-debug-mode sets a separate flag.
        /// </summary>
        internal static bool ActivityDebugMode { get { return activityDebugMode; } }

        private static string activityArgs = "";
        /// <summary>
        /// Trimmed text from args, and stays empty when the element is absent.
        /// </summary>
        internal static string ActivityArgs { get { return activityArgs; } }

        private static int activitySampleDepth = 50; // percent
        /// <summary>
        /// No range check is made, so a value of 150 or -5 is stored exactly as written.
        /// </summary>
        internal static int ActivitySampleDepth { get { return activitySampleDepth; } }

        // Activity Collector - Aggregator

        private static int activityAggInterval = 30;
        /// <summary>
        /// Backs four getters: this one, SmartlinkAggInterval, StatsSamplingTimeInterval and
        /// StatsCurrentAvailTimeInterval. Setting agginterval to 60 makes all four return 60.
        /// </summary>
        internal static int ActivityAggInterval { get { return activityAggInterval; } }

        private static int activityAggFlushWaitInterval = 20;
        /// <summary>
        /// Element flush-wait-interval inside aggregator, parsed without a try.
        /// </summary>
        internal static int ActivityAggFlushWaitInterval { get { return activityAggFlushWaitInterval; } }

        private static bool activityAggUseOriginalUrl = true;
        /// <summary>
        /// Aggregator booleans are converted without Trim.
        /// </summary>
        internal static bool ActivityAggUseOriginalUrl { get { return activityAggUseOriginalUrl; } }

        private static bool activityAggCollapseSql = false;
        internal static bool ActivityAggCollapseSql { get { return activityAggCollapseSql; } }

        private static bool activityAggIgnoreInsaneThreads = true;
        internal static bool ActivityAggIgnoreInsaneThreads { get { return activityAggIgnoreInsaneThreads; } }

        /// <summary>
        /// Element max-cache-size; the 50000 default applies when aggregator or the element is
        /// missing.
        /// </summary>
        private static int activityAggMaxCacheSize = 50000;
        internal static int ActivityAggMaxCacheSize { get { return activityAggMaxCacheSize; } }

        private static bool activityAggReportFictiveUrl = true;
        internal static bool ActivityAggReportFictiveUrl { get { return activityAggReportFictiveUrl; } }

        /// <summary>
        /// Element fictive-url. Its text is stored without Trim, so spaces or line breaks around
        /// the value are kept.
        /// </summary>
        private static string activityAggFictiveUrl = "Additional Entry Points";
        internal static string ActivityAggFictiveUrl { get { return activityAggFictiveUrl; } }

        /// <summary>
        /// Element fictive-sql, likewise stored untrimmed.
        /// </summary>
        private static string activityAggFictiveSql = "Additional Invocations";
        internal static string ActivityAggFictiveSql { get { return activityAggFictiveSql; } }

        private static bool activityAggSmartlinkSummary = true; 
        /// <summary>
        /// Element smartlink-summary. WriteConfig does not include this flag in its aggregator
        /// line.
        /// </summary>
        internal static bool ActivityAggSmartlinkSummary { get { return activityAggSmartlinkSummary; } }
        
        //Smartlink aggregator
        internal static int SmartlinkAggInterval { get { return activityAggInterval; } }

        //Smartlink debug interval
        private static int smartlinkCheckDebugInterval = 30;
        /// <summary>
        /// Read from smartlink-check-debug-interval inside the tracker element, even though
        /// SmartlinkAggInterval comes from the aggregator interval.
        /// </summary>
        internal static int SmartlinkCheckDebugInterval { get { return smartlinkCheckDebugInterval; } }

        // Activity Collector - Tracker

        private static int activityTrackerConnectionAttempts = 10;
        /// <summary>
        /// Element connection-attempts inside tracker.
        /// </summary>
        internal static int ActivityTrackerConnectionAttempts { get { return activityTrackerConnectionAttempts; } }

        private static bool activityTrackerAutoReconnect = true;
        internal static bool ActivityTrackerAutoReconnect { get { return activityTrackerAutoReconnect; } }

        private static int activityTrackerWaitBeforeReconnect = 60;
        /// <summary>
        /// Element wait-before-reconnect, parsed as an integer with no unit conversion.
        /// </summary>
        internal static int ActivityTrackerWaitBeforeReconnect { get { return activityTrackerWaitBeforeReconnect; } }
        
        private static bool activityTrackerSqlPruning = true;
        internal static bool ActivityTrackerSqlPruning { get { return activityTrackerSqlPruning; } }

        private static bool activityTrackerASyncComm = true;
        /// <summary>
        /// Element async-comm inside tracker.
        /// </summary>
        internal static bool ActivityTrackerASyncComm { get { return activityTrackerASyncComm; } }

        private static int activityTrackerSqlThreshold = 0;
        /// <summary>
        /// Element sql-threshold; it stays 0 when the element is absent.
        /// </summary>
        internal static int ActivityTrackerSqlThreshold { get { return activityTrackerSqlThreshold; } }

        private static int activityTrackerEventBufferSize = 1000;
        /// <summary>
        /// Element events-buffer-size, note the plural, inside tracker.
        /// </summary>
        internal static int ActivityTrackerEventBufferSize { get { return activityTrackerEventBufferSize; } }

        private static int activityTrackerEventsQueueBufferSize = 20000;
        /// <summary>
        /// Element events-queue-buffer-size inside tracker.
        /// </summary>
        internal static int ActivityTrackerEventsQueueBufferSize { get { return activityTrackerEventsQueueBufferSize; } }

        private static int activityTrackerNumOfQueues = 4;
        /// <summary>
        /// Element num-of-queues; zero or negative values are not rejected here.
        /// </summary>
        internal static int ActivityTrackerNumOfQueues { get { return activityTrackerNumOfQueues; } }
        
        private static bool activityTrackerShowServerSide = false;
        internal static bool ActivityTrackerShowServerSide { get { return activityTrackerShowServerSide; } }
        
        private static bool activityTrackerUseQueueOnly = true;
        /// <summary>
        /// Set from an element named use-queue, not use-queue-only.
        /// </summary>
        internal static bool ActivityTrackerUseQueueOnly { get { return activityTrackerUseQueueOnly; } }
        
        private static bool activityTrackerStubMode = false;
        /// <summary>
        /// Element stub-mode inside tracker.
        /// </summary>
        internal static bool ActivityTrackerStubMode { get { return activityTrackerStubMode; } }
        
        private static bool activityTrackerSmartlink = false;
        /// <summary>
        /// Set from the smartlink-coloring element.
        /// </summary>
        internal static bool ActivityTrackerSmartlink { get { return activityTrackerSmartlink; } }
        
        private static bool activityTrackerDisableLogger = true;
        internal static bool ActivityTrackerDisableLogger { get { return activityTrackerDisableLogger; } }

        private static bool activityTrackerConsoleLog = false;
        /// <summary>
        /// Set from console-log; the local holding that node is named statusLogNode.
        /// </summary>
        internal static bool ActivityTrackerConsoleLog { get { return activityTrackerConsoleLog; } }

        private static bool activityTrackerSecurityLog = false;
        internal static bool ActivityTrackerSecurityLog { get { return activityTrackerSecurityLog; } }

        private static bool activityTrackerInterpointI4SQL = false;
        /// <summary>
        /// Element interpoint-i4sql. WriteConfig does not log this value.
        /// </summary>
        internal static bool ActivityTrackerInterpointI4SQL { get { return activityTrackerInterpointI4SQL; } }

        private static int activityTrackerExitDelay = 1000;
        /// <summary>
        /// Element exit-delay; its text is trimmed before conversion.
        /// </summary>
        internal static int ActivityTrackerExitDelay { get { return activityTrackerExitDelay; } }

        private static int activityTrackerFlushDelay = 5;
        /// <summary>
        /// Set from the flush-buffer element, not from one named flush-delay.
        /// </summary>
        internal static int ActivityTrackerFlushDelay { get { return activityTrackerFlushDelay; } }

        // Stats Collector

        private static int statsSamplingRepeats = 10;
        /// <summary>
        /// Read from the repeats attribute of the sampling element, not from element text.
        /// </summary>
        internal static int StatsSamplingRepeats { get { return statsSamplingRepeats; } }

        /// <summary>
        /// Has no field of its own and returns activityAggInterval.
        /// </summary>
        internal static int StatsSamplingTimeInterval { get { return activityAggInterval; } }

        /// <summary>
        /// Also returns activityAggInterval, so it always equals StatsSamplingTimeInterval.
        /// </summary>
        internal static int StatsCurrentAvailTimeInterval { get { return activityAggInterval; } }

        private static int statsMaxFilesCleanupThreshold = 200;
        /// <summary>
        /// Element max-files-cleanup-threshold under stats-collector, independent of the activity
        /// value.
        /// </summary>
        internal static int StatsMaxFilesCleanupThreshold { get { return statsMaxFilesCleanupThreshold; } }

        private static int statsMaxMemoryUsage = 100;
        internal static int StatsMaxMemoryUsage { get { return statsMaxMemoryUsage; } }

        private static int statsMaxCPU_Usage = 50;
        internal static int StatsMaxCPU_Usage { get { return statsMaxCPU_Usage; } }

        private static bool statsDisablePerf = false;
        /// <summary>
        /// The stats disable flags are each read from their own disable-* element under
        /// stats-collector.
        /// </summary>
        internal static bool StatsDisablePerf { get { return statsDisablePerf; } }

        private static bool statsDisableAvail = false;
        internal static bool StatsDisableAvail { get { return statsDisableAvail; } }

        private static bool statsDisableCpu = false;
        internal static bool StatsDisableCpu { get { return statsDisableCpu; } }

        private static bool statsDisableCurrent = false;
        internal static bool StatsDisableCurrent { get { return statsDisableCurrent; } }

        private static bool statsExtendedLog = false;
        /// <summary>
        /// Element extended-log under stats-collector.
        /// </summary>
        internal static bool StatsExtendedLog { get { return statsExtendedLog; } }

        private static bool statsDisableLogger = false;
        internal static bool StatsDisableLogger { get { return statsDisableLogger; } }

        private static int statsMaxPerfmonInstanceNum = 10;
        /// <summary>
        /// Element max-perfmon-instance-num; it is the last setting read in the stats section.
        /// </summary>
        internal static int StatsMaxPerfmonInstanceNum { get { return statsMaxPerfmonInstanceNum; } }

        // IVP

        // Disable the IVP check and report.
        private static bool ivpDisable = false;
        internal static bool IvpDisable { get { return ivpDisable; } }

        // Disable checking if the process is running under the correct user.
        private static bool ivpDisablePermissionsyCheck = false;
        /// <summary>
        /// Set from the disable-permissions-check element under ivp.
        /// </summary>
        internal static bool IvpDisablePermissionsyCheck { get { return ivpDisablePermissionsyCheck; } }

        // Guard Agent

        // Disable guard mode entirely
        private static bool guardDisable = false;
        internal static bool GuardDisable { get { return guardDisable; } }

        // How much time the agent will be out if it notices high CPU (in seconds)
        private static int guardSleepTime = 30;
        /// <summary>
        /// Read from sleep-time under guard-agent, trimmed, as a whole number of seconds.
        /// </summary>
        internal static int GuardSleepTime { get { return guardSleepTime; } }

        // How many CPU samples until deciding to go out of service
        private static int guardCPUSampleCount = 2;
        /// <summary>
        /// Read from cpu-sample-count under guard-agent.
        /// </summary>
        internal static int GuardCPUSampleCount { get { return guardCPUSampleCount; } }

        // Dncol Instr Agent
        private static bool instrDisable = false;
        /// <summary>
        /// Read from disable under dncol-instr-agent, separately from the guard-agent disable flag.
        /// </summary>
        internal static bool InstrDisable { get { return instrDisable; } }

        private static int instrMaxProcesses = 5;
        /// <summary>
        /// Read from max-processes under dncol-instr-agent.
        /// </summary>
        internal static int InstrMaxProcesses { get { return instrMaxProcesses; } }

        /**
         * Constructor
         */
        internal CollectorXml() { }
        
        /// <summary>
        /// Must run before Load, because Load builds the file path from I3RootFolder and logs
        /// through logWrapper. Save and Validate also use the root set here. The lock is taken on
        /// the root string object that is current before the assignment.
        /// </summary>
        internal static void Init(string newI3Root, LogWrapper newLogWrapper, string newAgentName)
        {
            lock (I3RootFolder)
            {
                // The new root is stored as given and is later joined with a backslash, so a value
                // such as C:\agent gives C:\agent\products\dotnet\config\Collector.xml.
                I3RootFolder = newI3Root;
                logWrapper = newLogWrapper;
                agentName = newAgentName;
            }
        }

        /**
         * parse - parses data into structure.
         */
        private static void Parse()
        {
            // The name of the root element is never checked; only the names of its children
            // matter.
            XmlElement ce = collectorXmlDoc.DocumentElement;

            // General 

            XmlNode generalMinFreeDiskSpaceNode = ce.SelectSingleNode("child::min-free-diskspace");
            // Each lookup below returns null when the element is missing, and the default is then
            // kept. When an element appears twice, SelectSingleNode takes the first.
            if (generalMinFreeDiskSpaceNode != null)
            {
                // This conversion has no try. A non-numeric value throws out of Parse into Load's
                // catch before any later setting is read.
                minFreeDiskspace = Convert.ToInt32(generalMinFreeDiskSpaceNode.InnerText);
            }

            // Activity collector 
                        
            XmlNode activityNode = ce.SelectSingleNode("child::activity-collector");
            // If activity-collector is absent, every jc, activity, aggregator and tracker setting
            // keeps its default.
            if (activityNode != null)
            {
                XmlNode jcHostNode = activityNode.SelectSingleNode("child::jc-host");
                if (jcHostNode != null)
                {
                    // Whitespace-only content becomes an empty host name, because Trim is applied
                    // without any further check.
                    jcHost = jcHostNode.InnerText.Trim();
                }

                XmlNode jcPortNode = activityNode.SelectSingleNode("child::jc-port");
                if (jcPortNode != null)
                {
                    // Each guarded block logs the full exception at ERROR with code 0 and goes on.
                    // For example, jc-port "abc" throws FormatException, the error is logged and
                    // jcPort stays 20763.
                    try
                    {
                        jcPort = Convert.ToInt32(jcPortNode.InnerText.Trim());
                    }
                    catch (Exception e)
                    { logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, 0, e.ToString()); }
                }

                XmlNode jcRetriesNode = activityNode.SelectSingleNode("child::jc-retries");
                if (jcRetriesNode != null)
                {
                    try
                    {
                        jcRetries = Convert.ToInt32(jcRetriesNode.InnerText.Trim());
                    }
                    catch (Exception e)
                    { logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, 0, e.ToString()); }
                }

                XmlNode jcMaxSkippedNode = activityNode.SelectSingleNode("child::jc-max-skipped");
                if (jcMaxSkippedNode != null)
                {
                    try
                    {
                        jcMaxSkipped = Convert.ToInt32(jcMaxSkippedNode.InnerText.Trim());
                    }
                    catch (Exception e)
                    { logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, 0, e.ToString()); }
                }

                XmlNode jcCommTypeNode = activityNode.SelectSingleNode("child::jc-comm-type");
                if (jcCommTypeNode != null)
                {
                    jcCommType = jcCommTypeNode.InnerText.Trim();
                }

                XmlNode jcDebugModeNode = activityNode.SelectSingleNode("child::jc-debug-mode");
                if (jcDebugModeNode != null)
                {
                    try
                    {
                        // jc-debug-mode "yes" throws here, the exception is caught and logged, and
                        // the flag stays false.
                        jcDebugMode = Convert.ToBoolean(jcDebugModeNode.InnerText.Trim());
                    }
                    catch (Exception e)
                    { logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, 0, e.ToString()); }
                }


                // From here on, conversions are unguarded. A bad value ends Parse: settings read
                // before it keep their new values, later ones keep their defaults, and WriteConfig
                // is skipped. "child::port" selects the same direct child as plain "port".
                XmlNode portNode = activityNode.SelectSingleNode("child::port");
                if (portNode != null) activityPort = Convert.ToInt32(portNode.InnerText);

                XmlNode port32Node = activityNode.SelectSingleNode("child::port32");
                if (port32Node != null) activity32Port = Convert.ToInt32(port32Node.InnerText);

                XmlNode maxFilesCleanupNode = activityNode.SelectSingleNode("child::max-files-cleanup-threshold");
                if (maxFilesCleanupNode != null) activityMaxFilesCleanupThreshold = Convert.ToInt32(maxFilesCleanupNode.InnerText);

                XmlNode maxMemoryNode = activityNode.SelectSingleNode("child::max-memory-usage-threshold");
                if (maxMemoryNode != null) activityMaxMemoryUsage = Convert.ToInt32(maxMemoryNode.InnerText);

                XmlNode maxCpuNode = activityNode.SelectSingleNode("child::max-cpu-usage");
                if (maxCpuNode != null) activityMaxCPU_Usage = Convert.ToInt32(maxCpuNode.InnerText);
                                
                // A path without child:: is the same as one with it, so "disable" finds the direct
                // child element of that name.
                XmlNode disableNode = activityNode.SelectSingleNode("disable");
                if (disableNode != null) activityDisable = Convert.ToBoolean(disableNode.InnerText.Trim());

                XmlNode disable32Node = activityNode.SelectSingleNode("disable32");
                if (disable32Node != null) activity32Disable = Convert.ToBoolean(disable32Node.InnerText.Trim());
                
                XmlNode debugModeNode = activityNode.SelectSingleNode("debug-mode");
                if (debugModeNode != null) activityDebugMode = Convert.ToBoolean(debugModeNode.InnerText.Trim());
                
                XmlNode argsNode = activityNode.SelectSingleNode("args");
                if (argsNode != null) activityArgs = argsNode.InnerText.Trim();

                // Element sampledepth, converted from untrimmed text.
                XmlNode sampleDepthNode = activityNode.SelectSingleNode("child::sampledepth");
                if (sampleDepthNode != null) activitySampleDepth = Convert.ToInt32(sampleDepthNode.InnerText);

                // aggregator
                XmlNode aggNode = activityNode.SelectSingleNode("aggregator");
                // The aggregator section is optional, and when it is absent all of its settings
                // keep their defaults.
                if (aggNode != null)
                {
                    XmlNode aggIntervalNode = aggNode.SelectSingleNode("child::agginterval");
                    if (aggIntervalNode != null)
                    {
                        // Changing this value also changes the stats sampling,
                        // current-availability and smartlink intervals, which all read this same
                        // field.
                        activityAggInterval = Convert.ToInt32(aggIntervalNode.InnerText);
                    }

                    XmlNode aggFlushWaitIntervalNode = aggNode.SelectSingleNode("child::flush-wait-interval");
                    if (aggFlushWaitIntervalNode != null)
                    {
                        activityAggFlushWaitInterval = Convert.ToInt32(aggFlushWaitIntervalNode.InnerText);
                    }
                    
                    XmlNode aggUseOriginalUrlNode = aggNode.SelectSingleNode("child::use-original-url");
                    if (aggUseOriginalUrlNode != null)
                    {
                        activityAggUseOriginalUrl = Convert.ToBoolean(aggUseOriginalUrlNode.InnerText);
                    }

                    XmlNode aggCollapseSqlNode = aggNode.SelectSingleNode("child::collapse-sql");
                    if (aggCollapseSqlNode != null)
                    {
                        activityAggCollapseSql = Convert.ToBoolean(aggCollapseSqlNode.InnerText);
                    }

                    XmlNode aggIgnoreInsaneThreadsNode = aggNode.SelectSingleNode("child::ignore-insane-threads");
                    if (aggIgnoreInsaneThreadsNode != null)
                    {
                        activityAggIgnoreInsaneThreads = Convert.ToBoolean(aggIgnoreInsaneThreadsNode.InnerText);
                    }

                    XmlNode aggMaxCacheSizeNode = aggNode.SelectSingleNode("child::max-cache-size");
                    if (aggMaxCacheSizeNode != null)
                    {
                        activityAggMaxCacheSize = Convert.ToInt32(aggMaxCacheSizeNode.InnerText);
                    }

                    XmlNode aggReportFictiveUrlNode = aggNode.SelectSingleNode("child::report-fictive-url");
                    if (aggReportFictiveUrlNode != null)
                    {
                        activityAggReportFictiveUrl = Convert.ToBoolean(aggReportFictiveUrlNode.InnerText);
                    }

                    XmlNode aggFictiveUrlNode = aggNode.SelectSingleNode("child::fictive-url");
                    if (aggFictiveUrlNode != null)
                    {
                        // Stored untrimmed, so a multi-line element keeps its line breaks in the
                        // reported name.
                        activityAggFictiveUrl = aggFictiveUrlNode.InnerText;
                    }

                    XmlNode aggFictiveSQLNode = aggNode.SelectSingleNode("child::fictive-sql");
                    if (aggFictiveSQLNode != null)
                    {
                        activityAggFictiveSql = aggFictiveSQLNode.InnerText;
                    }

                    XmlNode aggSmartlinkSummaryNode = aggNode.SelectSingleNode("child::smartlink-summary");
                    if (aggSmartlinkSummaryNode != null)
                    {
                        activityAggSmartlinkSummary = Convert.ToBoolean(aggSmartlinkSummaryNode.InnerText);
                    }
                                        
                }

                // tracker
                XmlNode trackerNode = activityNode.SelectSingleNode("tracker");
                // The tracker section is optional. Its flags are trimmed before conversion, while
                // its numeric children generally are not.
                if (trackerNode != null)
                {
                    XmlNode smartlinkCheckDebugIntervalNode = trackerNode.SelectSingleNode("child::smartlink-check-debug-interval");
                    if (smartlinkCheckDebugIntervalNode != null)
                    {
                        // This interval is stored in a smartlink field even though it sits inside
                        // tracker.
                        smartlinkCheckDebugInterval = Convert.ToInt32(smartlinkCheckDebugIntervalNode.InnerText);
                    }

                    XmlNode connectionAttemptsNode = trackerNode.SelectSingleNode("child::connection-attempts");
                    if (connectionAttemptsNode != null)
                    {
                        activityTrackerConnectionAttempts = Convert.ToInt32(connectionAttemptsNode.InnerText);
                    }

                    XmlNode autoReconnectNode = trackerNode.SelectSingleNode("auto-reconnect");
                    if (autoReconnectNode != null)
                    {
                        activityTrackerAutoReconnect = Convert.ToBoolean(autoReconnectNode.InnerText.Trim());
                    }

                    XmlNode waitBeforeReconnectNode = trackerNode.SelectSingleNode("child::wait-before-reconnect");
                    if (waitBeforeReconnectNode != null)
                    {
                        activityTrackerWaitBeforeReconnect = Convert.ToInt32(waitBeforeReconnectNode.InnerText);
                    }

                    XmlNode sqlPruningNode = trackerNode.SelectSingleNode("sql-pruning");
                    if (sqlPruningNode != null)
                    {
                        activityTrackerSqlPruning = Convert.ToBoolean(sqlPruningNode.InnerText.Trim());
                    }

                    XmlNode aSyncCommNode = trackerNode.SelectSingleNode("async-comm");
                    if (aSyncCommNode != null)
                    {
                        activityTrackerASyncComm = Convert.ToBoolean(aSyncCommNode.InnerText.Trim());
                    }

                    XmlNode sqlThresholdNode = trackerNode.SelectSingleNode("child::sql-threshold");
                    if (sqlThresholdNode != null)
                    {
                        activityTrackerSqlThreshold = Convert.ToInt32(sqlThresholdNode.InnerText);
                    }

                    XmlNode eventBufferSizeNode = trackerNode.SelectSingleNode("child::events-buffer-size");
                    if (eventBufferSizeNode != null)
                    {
                        activityTrackerEventBufferSize = Convert.ToInt32(eventBufferSizeNode.InnerText);
                    }

                    XmlNode eventsQueueBufferSizeNode = trackerNode.SelectSingleNode("child::events-queue-buffer-size");
                    if (eventsQueueBufferSizeNode != null)
                    {
                        activityTrackerEventsQueueBufferSize = Convert.ToInt32(eventsQueueBufferSizeNode.InnerText);
                    }

                    XmlNode numOfQueuesNode = trackerNode.SelectSingleNode("child::num-of-queues");
                    if (numOfQueuesNode != null)
                    {
                        activityTrackerNumOfQueues = Convert.ToInt32(numOfQueuesNode.InnerText);
                    }

                    XmlNode showServerSideNode = trackerNode.SelectSingleNode("show-server-side");
                    if (showServerSideNode != null)
                    {
                        activityTrackerShowServerSide = Convert.ToBoolean(showServerSideNode.InnerText.Trim());
                    }

                    // The use-queue element sets the UseQueueOnly property.
                    XmlNode useQueueOnlyNode = trackerNode.SelectSingleNode("use-queue");
                    if (useQueueOnlyNode != null)
                    {
                        activityTrackerUseQueueOnly = Convert.ToBoolean(useQueueOnlyNode.InnerText.Trim());
                    }

                    XmlNode disableLoggerNode = trackerNode.SelectSingleNode("disable-logger");
                    if (disableLoggerNode != null)
                    {
                        activityTrackerDisableLogger = Convert.ToBoolean(disableLoggerNode.InnerText.Trim());
                    }

                    XmlNode statusLogNode = trackerNode.SelectSingleNode("console-log");
                    if (statusLogNode != null)
                    {
                        activityTrackerConsoleLog = Convert.ToBoolean(statusLogNode.InnerText.Trim());
                    }

                    XmlNode stubModeNode = trackerNode.SelectSingleNode("stub-mode");
                    if (stubModeNode != null)
                    {
                        activityTrackerStubMode = Convert.ToBoolean(stubModeNode.InnerText.Trim());
                    }
                    // The smartlink-coloring element sets ActivityTrackerSmartlink.
                    XmlNode smartlinkNode = trackerNode.SelectSingleNode("smartlink-coloring");
                    if (smartlinkNode != null)
                    {
                        activityTrackerSmartlink = Convert.ToBoolean(smartlinkNode.InnerText.Trim());
                    }


                    XmlNode securityLogNode = trackerNode.SelectSingleNode("security-log");
                    if (securityLogNode != null)
                    {
                        activityTrackerSecurityLog = Convert.ToBoolean(securityLogNode.InnerText.Trim());
                    }

                    XmlNode interpointI4SQLNode = trackerNode.SelectSingleNode("interpoint-i4sql");
                    if (interpointI4SQLNode != null)
                    {
                        activityTrackerInterpointI4SQL = Convert.ToBoolean(interpointI4SQLNode.InnerText.Trim());
                    }

                    XmlNode exitDelayNode = trackerNode.SelectSingleNode("exit-delay");
                    if (exitDelayNode != null)
                    {
                        // exit-delay is parsed without a try, like the other tracker numbers.
                        activityTrackerExitDelay = Convert.ToInt32(exitDelayNode.InnerText.Trim());
                    }
                    XmlNode flushDelayNode = trackerNode.SelectSingleNode("flush-buffer");
                    if (flushDelayNode != null)
                    {
                        // flush-buffer feeds ActivityTrackerFlushDelay.
                        activityTrackerFlushDelay = Convert.ToInt32(flushDelayNode.InnerText.Trim());
                    }

                }
            }

            // Stats collector
            XmlNode statsNode = ce.SelectSingleNode("child::stats-collector");
            // If stats-collector is absent, all stats settings keep their defaults.
            if (statsNode != null)
            {
                // Sampling
                XmlNode perfSamplingNode = statsNode.SelectSingleNode("child::sampling");
                if (perfSamplingNode != null)
                {
                    // Attributes["repeats"] returns null when the attribute is missing, which
                    // keeps the current count. A non-numeric value throws.
                    XmlAttribute repeats = perfSamplingNode.Attributes["repeats"];
                    statsSamplingRepeats = (repeats != null) ? Convert.ToInt32(repeats.Value) : statsSamplingRepeats;
                }

                // Current and availability
                statsNode.SelectSingleNode("child::current-availability");
                
                // Reuses the element name from the activity section, but the lookup is relative to
                // statsNode, so only the stats value is read.
                XmlNode maxFilesCleanupNode = statsNode.SelectSingleNode("child::max-files-cleanup-threshold");
                if (maxFilesCleanupNode != null)
                {
                    statsMaxFilesCleanupThreshold = Convert.ToInt32(maxFilesCleanupNode.InnerText);
                }
         
                XmlNode maxMemoryNode = statsNode.SelectSingleNode("child::max-memory-usage-threshold");
                // The ternary assigns the field back to itself when the element is missing, which
                // has the same effect as the if blocks around it.
                statsMaxMemoryUsage = (maxMemoryNode != null) ? Convert.ToInt32(maxMemoryNode.InnerText) : statsMaxMemoryUsage;

                XmlNode maxCpuNode = statsNode.SelectSingleNode("child::max-cpu-usage");
                statsMaxCPU_Usage = (maxCpuNode != null) ? Convert.ToInt32(maxCpuNode.InnerText) : statsMaxCPU_Usage;

                XmlNode disablePerfNode = statsNode.SelectSingleNode("disable-perf");
                if (disablePerfNode != null)
                {
                    statsDisablePerf = Convert.ToBoolean(disablePerfNode.InnerText.Trim());
                }

                XmlNode disableAvailNode = statsNode.SelectSingleNode("disable-avail");
                if (disableAvailNode != null)
                {
                    statsDisableAvail = Convert.ToBoolean(disableAvailNode.InnerText.Trim());
                }
                
                XmlNode disableCpuNode = statsNode.SelectSingleNode("disable-cpu");
                if (disableCpuNode != null)
                {
                    statsDisableCpu = Convert.ToBoolean(disableCpuNode.InnerText.Trim());
                }

                XmlNode disableCurrentNode = statsNode.SelectSingleNode("disable-current");
                if (disableCurrentNode != null)
                {
                    statsDisableCurrent = Convert.ToBoolean(disableCurrentNode.InnerText.Trim());
                }

                XmlNode extendedLogNode = statsNode.SelectSingleNode("extended-log");
                if (extendedLogNode != null)
                {
                    statsExtendedLog = Convert.ToBoolean(extendedLogNode.InnerText.Trim());
                }

                XmlNode disableLoggerNode = statsNode.SelectSingleNode("disable-logger");
                if (disableLoggerNode != null)
                {
                    statsDisableLogger = Convert.ToBoolean(disableLoggerNode.InnerText.Trim());
                }     
                
                
                // max-perfmon-instance-num is converted without Trim or a try.
                XmlNode statsMaxPerfmonInstanceNumNode = statsNode.SelectSingleNode("child::max-perfmon-instance-num");
                if (statsMaxPerfmonInstanceNumNode != null)
                {
                    statsMaxPerfmonInstanceNum = Convert.ToInt32(statsMaxPerfmonInstanceNumNode.InnerText);
                }
            }

            // Installation verification process
            XmlNode ivpNode = ce.SelectSingleNode("ivp");
            // Installation checks live under an ivp element directly below the root element.
            if (ivpNode != null)
            {
                XmlNode disableNode = ivpNode.SelectSingleNode("disable");
                if (disableNode != null)
                    ivpDisable = Convert.ToBoolean(disableNode.InnerText.Trim());

                XmlNode disablePermissionsCheckNode = ivpNode.SelectSingleNode("disable-permissions-check");
                if (disablePermissionsCheckNode != null)
                    ivpDisablePermissionsyCheck = Convert.ToBoolean(disablePermissionsCheckNode.InnerText.Trim());
            }


            // Guard Agent
            XmlNode guardAgentNode = ce.SelectSingleNode("guard-agent");
            // The guard-agent values are all trimmed before they are converted.
            if (guardAgentNode != null)
            {
                XmlNode guardDisableNode = guardAgentNode.SelectSingleNode("disable");
                if (guardDisableNode != null)
                {
                    guardDisable = Convert.ToBoolean(guardDisableNode.InnerText.Trim());
                }

                XmlNode guardSleepTimeNode = guardAgentNode.SelectSingleNode("sleep-time");
                if (guardSleepTimeNode != null)
                {
                    guardSleepTime = Convert.ToInt32(guardSleepTimeNode.InnerText.Trim());
                }

                XmlNode guardSampleCountNode = guardAgentNode.SelectSingleNode("cpu-sample-count");
                if (guardSampleCountNode != null)
                {
                    guardCPUSampleCount = Convert.ToInt32(guardSampleCountNode.InnerText.Trim());
                }
            }

            // The local named guardDisableNode in this block belongs to dncol-instr-agent and sets
            // instrDisable.
            XmlNode instrAgentNode = ce.SelectSingleNode("dncol-instr-agent");
            if (instrAgentNode != null)
            {
                XmlNode guardDisableNode = instrAgentNode.SelectSingleNode("disable");
                if (guardDisableNode != null)
                {
                    instrDisable = Convert.ToBoolean(guardDisableNode.InnerText.Trim());
                }

                XmlNode maxProcessesNode = instrAgentNode.SelectSingleNode("max-processes");
                if (maxProcessesNode != null)
                {
                    instrMaxProcesses = Convert.ToInt32(maxProcessesNode.InnerText.Trim());
                }
            }

            // Reached only if every unguarded conversion above succeeded, so a successful log line
            // here shows that the whole file was parsed.
            WriteConfig();
        } // parse()

        /**
        * WriteConfig - prints the configuration parameter to the Debug Log 
        */
        public static void WriteConfig()
        {
            // Every entry is written at CONFIG level with code 0. Only the values concatenated
            // below are logged; jc, stats and several tracker values do not appear.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0,
                "General Collectors config:  minFreeDiskspace=" + minFreeDiskspace);

            // The main collector line lists activityPort and the thresholds it shares with the
            // 32-bit collector.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0,
                "Activity Collector config:  activityPort=" + activityPort +
                ", activityMaxFilesCleanupThreshold=" + activityMaxFilesCleanupThreshold +
                ", activityMaxMemoryUsage=" + activityMaxMemoryUsage +
                ", activityMaxCPU_Usage=" + activityMaxCPU_Usage +
                ", activityDisable=" + activityDisable +
                ", activity32Disable=" + activity32Disable +

                ", activityDebugMode=" + activityDebugMode +
                ", activityArgs=" + activityArgs +
                ", activitySampleDepth=" + activitySampleDepth);

            // This line repeats the shared thresholds under the 32-bit heading, with
            // activity32Port in place of activityPort.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0,
                "Activity 32 Collector config:  activity32Port=" + activity32Port +
                ", activityMaxFilesCleanupThreshold=" + activityMaxFilesCleanupThreshold +
                ", activityMaxMemoryUsage=" + activityMaxMemoryUsage +
                ", activityMaxCPU_Usage=" + activityMaxCPU_Usage +
                ", activityDisable=" + activityDisable +

                ", activityDebugMode=" + activityDebugMode +
                ", activityArgs=" + activityArgs +
                ", activitySampleDepth=" + activitySampleDepth);


            // Aggregator values are logged without the smartlink summary flag.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0,
            "Activity Collector agg config:  activityAggInterval=" + activityAggInterval +
                ", activityAggFlushWaitInterval=" + activityAggFlushWaitInterval +
                ", activityAggUseOriginalUrl=" + activityAggUseOriginalUrl +
                ", activityAggCollapseSql=" + activityAggCollapseSql +
                ", activityAggIgnoreInsaneThreads=" + activityAggIgnoreInsaneThreads +
                ", activityAggMaxCacheSize=" + activityAggMaxCacheSize +
                ", activityAggReportFictiveUrl=" + activityAggReportFictiveUrl +
                ", activityAggFictiveUrl=" + activityAggFictiveUrl +
                ", activityAggFictiveSql=" + activityAggFictiveSql);

            // The tracker line omits the stub-independent values that have no field listed here,
            // such as exit and flush delays.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0,
            "Activity Collector Tracker config:  activityTrackerConnectionAttempts=" + activityTrackerConnectionAttempts +
                ", activityTrackerAutoReconnect=" + activityTrackerAutoReconnect +
                ", activityTrackerWaitBeforeReconnect=" + activityTrackerWaitBeforeReconnect +
                ", activityTrackerSqlPruning=" + activityTrackerSqlPruning +
                ", activityTrackerSqlThreshold=" + activityTrackerSqlThreshold +
                ", activityTrackerEventBufferSize=" + activityTrackerEventBufferSize +
                ", activityTrackerEventsQueueBufferSize=" + activityTrackerEventsQueueBufferSize +
                ", activityTrackerNumOfQueues=" + activityTrackerNumOfQueues +
                ", activityTrackerShowServerSide=" + activityTrackerShowServerSide +
                ", activityTrackerUseQueueOnly=" + activityTrackerUseQueueOnly +
                ", activityTrackerStubMode=" + activityTrackerStubMode +
                ", activityTrackerDisableLogger=" + activityTrackerDisableLogger +
                ", activityTrackerConsoleLog=" + activityTrackerConsoleLog +
                ", activityTrackerSecurityLog=" + activityTrackerSecurityLog +
                ", activityTrackerASyncComm=" + activityTrackerASyncComm);

            // Shows the two IVP flags as true or false.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0,
            "IVP config:  ivpDisable=" + ivpDisable +
            ", ivpDisablePermissionsyCheck=" + ivpDisablePermissionsyCheck);


            // Guard line: the disable flag, the sleep time in seconds and the sample count.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0,
            "Guard config:  guardDisable=" + guardDisable +
            ", guardSleepTime=" + guardSleepTime +
            ", guardCPUSampleCount=" + guardCPUSampleCount);

            // The last line written; WriteConfig returns nothing, and its output goes only to the
            // log.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0,
            "Instr config:  instrDisable=" + instrDisable +
            ", instrMaxProcesses=" + instrMaxProcesses);
            
        } // write config

        /// <summary>
        /// Reads the file from I3RootFolder and parses it, and never throws. On failure it logs and
        /// the agent runs with whatever values were set before the error.
        /// </summary>
        internal static void Load()
        {
            try
            {
                // Open CollectorSettings XML document

                collectorXmlDoc = new XmlDocument();
                // XmlDocument.Load throws when the file is missing or is not well-formed XML. That
                // lands in the catch below before any setting is changed.
                collectorXmlDoc.Load(I3RootFolder + "\\" + collectorXmlFileName);

                // Logged only after the file was read, and before parsing starts.
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0,
                    "Load: Reading " + collectorXmlFileName
                    );

                Parse();
            }
            catch (Exception e)
            {
                // Only the stack trace is logged here, not the exception message.
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0,
                    "Collector config: Exception while parsing " + collectorXmlFileName + ", ex=" + e.StackTrace);

                // A second entry with a nonzero code and the agent name reports that defaults are
                // in use. Settings that Parse had already assigned before the error still hold
                // their parsed values.
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 8030002,
                    "Indepth/.NET agent %s cannot read Collector.xml, using defaults",
                    agentName);
            }
        }

        /**
         * Save - Saves the configuration file.
         */
        internal static void Save()
        {
            // Writes collectorXmlDoc back to the path Load read from. Load must have run first, or
            // the document is null and the failure surfaces through the catch below.
            try
            {
                // Get the attributes 
                FileAttributes fileAttributes =
                    File.GetAttributes(I3RootFolder + "\\" + collectorXmlFileName);

                // If the file is marked read-only, that flag is cleared so the writer can
                // overwrite it. XOR only removes the ReadOnly bit because the test shows it is
                // set, and all other attributes stay as they were.
                if ((fileAttributes & FileAttributes.ReadOnly)
                    == FileAttributes.ReadOnly)
                {  // XOR operation here. Is ths attribute set?
                    fileAttributes ^= FileAttributes.ReadOnly;
                    File.SetAttributes(I3RootFolder + "\\" + collectorXmlFileName, fileAttributes);
                }

                // Creates or overwrites the file. The shared encoding is UTF-8 without a
                // byte-order mark.
                XmlTextWriter xtw = new XmlTextWriter(I3RootFolder + "\\" + collectorXmlFileName, utf8);
                xtw.Formatting = Formatting.Indented;
                collectorXmlDoc.CreateXmlDeclaration("1.0", null, null);

                // Serializes the whole document as it is now, including any edits made through
                // CollectorXmlDoc. The static setting fields are not written back.
                collectorXmlDoc.Save(xtw);
                xtw.Close();
            }
            catch (Exception e)
            {
                // Unlike Load, failures are passed to the caller: the exception is wrapped with
                // the file name and its text, and the original is kept as the inner exception.
                throw new Exception(
                    "error while saving " + collectorXmlFileName + " : " + e.ToString(),
                    e);
            }
        } // Save



        /**
         * Validate - validate against XML Scheme (XSD file)
         *
         * parameters:
         * errorMsg - receives the validation error message
         */
        internal static int Validate(ref string errorMsg)
        {
            // Both paths are joined with I3RootFolder, and errorMsg is passed by reference to
            // CollectorLib.Validate. Its return value is handed back unchanged.
            return CollectorLib.Validate(
                I3RootFolder + "\\" + collectorXmlFileName,
                I3RootFolder + "\\" + collectorXsdFileName,
                ref errorMsg);
        } // Validate
    } // class Collector XML
} // namespace

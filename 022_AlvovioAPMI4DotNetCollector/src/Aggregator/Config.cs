/*
 * Holds the collector's configuration in static state, loaded once at start-up and then read
 * through static getters. Init or one of the InitClr overloads runs a fixed sequence: find the
 * root folder, create the logger, read the collector XML, fill the instance table from the
 * instances file, then copy per-instance activity settings into that table. Each later step
 * depends on an earlier one: paths are built from I3Root, logging needs the logger and the
 * debug-mode flag, and the activity step walks the instance table. Instances are stored under
 * their numeric id, or under their name when the id is 0. Most per-instance getters pick the key
 * the same way.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Net;
using System.Collections;
using System.Threading;

using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using Alvovio.APM.I4DotNet.Collector.Utils;
using System.Globalization;
using Alvovio.APM.I4DotNet.Collector.Files;

namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
    /// <summary>
    /// central repository for all configuration information read at agent init
    /// </summary> 
    internal sealed class Config
    {
        /// <summary>
        /// Instance table shared by every getter. An entry with a nonzero id is keyed by that int,
        /// and an auto-registration entry (id 0) is keyed by its name string, so lookups must use
        /// the matching key type.
        /// </summary>
        private static readonly Hashtable instances = Hashtable.Synchronized(new Hashtable());

        internal const String AGENT_NAME = "welsadex_dncol_act";

        /// <summary>
        /// Used to lowercase the registry path, so the result does not depend on the thread's
        /// culture.
        /// </summary>
        private static readonly CultureInfo EN_US_Culture = new CultureInfo("en-US");

        /// <summary>
        /// Set only at the end of a full Init or InitClr run, so later calls to either one skip all
        /// loading. The check and the set are not done under a lock.
        /// </summary>
        private static bool initialized = false;
        /// <summary>
        /// Stays "." when neither the environment variable nor the registry gives a root, so
        /// relative paths then resolve against the working directory.
        /// </summary>
        private static String I3Root = ".";
        /// <summary>
        /// Filled from DNS when the type initializes, and can be replaced by the ref argument of
        /// I3GetSiteData during init.
        /// </summary>
        private static String localHostName = System.Net.Dns.GetHostName();
        private static Logger I3Logger = null;
        /// <summary>
        /// Starts as a default wrapper and is replaced by one backed by I3Logger in InitI3Log. It
        /// is passed to the XML readers, which is why they are loaded after logging is set up.
        /// </summary>
        private static LogWrapper logWrapper = new LogWrapper();

        internal const int MSG_ID_I3_LOG_CONF = 8030020;
        internal const int MSG_ID_I3_DISK_SPACE = 8030021;

        private static bool aloggerEnabled = false;
        private static bool isRemoteClr = false;
        /// <summary>
        /// Serializes Init followed by Load on the static ActivityCollectorXml, so two threads
        /// cannot interleave loading different instances into it.
        /// </summary>
        private static object configMonitor = new object();    
        private static int minFreeDiskspace;
        private static int maxFilesCleanupThreshold;

        /// <summary>
        /// restricts instantiation .
        /// </summary> 
        private Config()
        {
        }

        /// <summary>
        /// read all configuration which was not read in constructor
        /// </summary>
        internal static void Init()
        {
            // Threads are inited with a specific culture
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            //read site params
            String siteAddress = null, errorMessage = null;
            int sitePort = 0;

            // The culture is set on every call, but everything below runs only once per process.
            if (!initialized)
            {
                // Must run first, because every later step builds file paths from I3Root.
                InitI3Root();

                // A failure to get site data is ignored; siteAddress, the port and errorMessage are
                // fetched but never used here.
                try
                {
                    I3HttpRequestorWrapper.I3GetSiteData(I3Root, ref siteAddress, ref sitePort, ref localHostName, ref errorMessage);
                }
                catch (Exception)
                {
                }

                // Runs before any reader so their messages can reach the log. WriteToLog discards
                // everything while I3Logger is still null.
                InitI3Log("dotnet.collector.activity");

                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, MSG_ID_I3_LOG_CONF, "Indepth/.NET agent %s have configured I3 log, I3 root folder is %s", AGENT_NAME, I3Root);

                // CollectorXml is loaded before the instances so that WriteToLog's debug-mode
                // check for FINE messages reflects the configured value.
                ReadCollectorXmlConfig();
                ReadInstancesConfig();

                // Must follow ReadInstancesConfig, because it walks the instance table that was
                // just filled.
                ReadActivityCollectorConfig(false);
                initialized = true;
            }
        }

        /// <summary>
        /// Like Init, but it uses the given log name, also reads the remote CLR setting, and loads
        /// activity settings only for the named instance.
        /// </summary>
        internal static void InitClr(String instanceName, String logName)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            String siteAddress = null, errorMessage = null;
            int sitePort = 0;

            if (!initialized)
            {
                InitI3Root();

                try
                {
                    // Any exception here is swallowed and startup continues. localHostName may be
                    // updated through its ref argument.
                    I3HttpRequestorWrapper.I3GetSiteData(I3Root,
                    ref siteAddress, ref sitePort, ref localHostName, ref errorMessage);
                }
                catch (Exception)
                {
                }

                InitI3Log(logName);

                // This call is not wrapped in a try, so an exception here leaves InitClr before
                // initialized is set.
                ReadRemoteCLRConfig();
                ReadCollectorXmlConfig();
                ReadInstancesConfig();

                // If instanceName does not match any entry read just before, this logs the fact
                // and leaves every instance at its constructor defaults.
                ReadActivityCollectorConfig(instanceName, false);
                initialized = true;
            }
        }

        /// <summary>
        /// Uses the log name for a plain CLR host.
        /// </summary>
        internal static void InitClr(String instanceName)
        {
            InitClr(instanceName, "dotnet.collector.activity.clr");
        }

        /// <summary>
        /// Same as InitClr(String) except for the log name passed on.
        /// </summary>
        internal static void InitSqlClr(String instanceName)
        {
            InitClr(instanceName, "dotnet.collector.activity.sqlClr");
        }

        /// <summary>
        /// reads instances configuration into  hashtable.
        /// format of hashtable: name
        /// </summary>        
        private static void ReadInstancesConfig()
        {
            try
            {              
                // InstancesXml must be initialized with the root folder before Load reads the
                // instances file.
                InstancesXml.Init(I3Root);
                InstancesXml.Load();

                String name = "";
                int id = 0;
                String exe = null;
                String type = null;
                bool boolEnabled;

                // Keys of InstancesHash are instance names. Each value carries the id, process
                // name, type and enabled flag.
                foreach (string hashName in InstancesXml.InstancesHash.Keys)
                {
                    name = hashName;
                    InstancesXml.instanceData data = (InstancesXml.instanceData)InstancesXml.InstancesHash[hashName];
                    id = data.id;
                    exe = data.exeName;
                    boolEnabled = data.enabled;
                    type = data.type;

                    // FINE level, so this appears only when ActivityDebugMode is on.
                    WriteToLog("read instance entry: " +
                        " name=" + name +
                        " ID=" + id +
                        " process=" + exe +
                        " type=" + type,
                        Level.FINE, 0);

                    // If a key is already present, Hashtable.Add throws. The catch below then logs
                    // the error and the remaining entries are not added.
                    if (data.id != 0)
                    {
                        instances.Add(id, new InstanceStruct(id, name, exe, type, boolEnabled));
                    }
                    else
                    {
                        // An id of 0 cannot serve as a unique key, so the entry is stored under
                        // its name. The getters look it up by name whenever they are called with
                        // id 0.
                        instances.Add(name, new InstanceStruct(id, name, exe, type, boolEnabled));
                        WriteToLog("found new auto-registration instance (ID=0): " +
                        " name=" + name +
                        " process=" + exe +
                        " type=" + type,
                        Level.CONFIG, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteToLog("ReadInstancesConfig: error while reading: " + I3Root + "\\products\\dotnet\\config\\instances.xml: " + ex.Message,
                    Level.CONFIG, 0);
            }
        }

        /// <summary>
        /// initializes the alvovio environment from environment variable
        /// or COM classes Regkey of i4np.dll
        /// </summary>        
        private static void InitI3Root()
        {
            try
            {  //for integration testing, set environment variable
                // When set, the environment variable takes precedence over the registry lookup.
                String I3RootEnvironment = System.Environment.GetEnvironmentVariable("I3_DOTNET_ROOT_FOLDER");
                if (I3RootEnvironment != null)
                {
                    I3Root = I3RootEnvironment;
                }
                else
                {
                    // Only InprocKey is null-checked. A missing CLSID or class key makes the next
                    // OpenSubKey call throw, which the outer catch reports, and I3Root keeps its
                    // previous value.
                    RegistryKey CLSIDKey = Registry.ClassesRoot.OpenSubKey("CLSID");
                    RegistryKey TACKey = CLSIDKey.OpenSubKey("{9AB84088-18E8-42F0-8F8D-E022AE3C4517}");
                    RegistryKey InprocKey = TACKey.OpenSubKey("InprocServer32");

                    if (InprocKey != null)
                    {
                        // Reads the key's default value. Slashes are normalized to backslashes and
                        // the text is lowercased so the search for the DLL name ignores case.
                        String TACPath = InprocKey.GetValue("").ToString().Trim().Replace("/", "\\")
                            .ToLower(EN_US_Culture);
                        //whenever we upgrade and reinstall, this will be the path of the PCC
                        int DLLIndex = TACPath.IndexOf("i4np.dll");
                        // A value of -1 means the DLL name is absent. A value of 0 means there is
                        // no folder part in front of it, so both cases leave I3Root unchanged.
                        if (DLLIndex<=0)
                        {
                            Console.Error.WriteLine("Can not find i4np.dll in :" + InprocKey.ToString());
                        }
                        else
                        {
                            char[] charSeparators = new char[] { '\\', '/' };
                            //the folder of the DLL ends at the last backward slash before the DLL name
                            int lastBWSlashIndex = TACPath.LastIndexOfAny(charSeparators);

                            // Example: "c:\\a\\b\\c\\bin\\i4np.dll" gives the folder
                            // "c:\\a\\b\\c\\bin\\". Appending three ".." steps resolves the root
                            // to "c:\\a".
                            if (lastBWSlashIndex > 0)
                            {
                                String TACFolder = TACPath.Substring(0, lastBWSlashIndex + 1);
                                I3Root = TACFolder + "..\\..\\..";
                            }
                        }
                    }
                    else
                    {
                        //this should never happen since the COM interface is installed by TAC
                        // on installation of TAC
                        Console.Error.WriteLine("Can not open : HKEY_CLASSES_ROOT\\CLSID\\{9AB84088-18E8-42F0-8F8D-E022AE3C4517}\\InprocServer32\\");
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.Error.WriteLine("Could not find I3 root: " + ex.ToString(), " assuming current working directory");
            }
        }

        /// <summary>
        /// initializes the alvovio logging
        /// </summary>
        /// <param name="logName">name of the logger instance to create</param>
        private static void InitI3Log(String logName)
        {
            // If I3Root is null, no logger is created and every WriteToLog call stays silent.
            if (I3Root != null)
            {
                try
                {
                    // The process-wide settings are applied before the Logger is constructed from
                    // its LoggerConfig.
                    ProcessSettings.setI3RootFolder(I3Root);
                    ProcessSettings.setAsMultiThreadedApplication();
                    ProcessSettings.setProcessAgent(logName, "DN", "DNCOL", "DN", null);
                    LoggerConfig loggerConfig = new LoggerConfig("com.alvovio.apm.i4dotnet.collector.activity",
                        "DN", "DNCOL", "", "DN", "");
                    I3Logger = new Logger(loggerConfig);
                    // From here on, the XML readers that receive logWrapper write through the real
                    // logger.
                    logWrapper = new LogWrapper(I3Logger);
                    WriteToLog("I3 Logger was configured", Level.FINE, 0);
                }
                catch (Exception e)
                {
                    // If the failure happened before I3Logger was assigned, this message is
                    // dropped, because WriteToLog needs a logger.
                    WriteToLog("Exception in I3LoggerWrapper init, will not write to log. ex=" + e.ToString(), Level.CONFIG, 0);
                }
            }
        }


        /// <summary>
        /// writes a message to I3 log
        /// </summary>
        internal static void WriteToLog(String str, Level logLevel, int messageId)
        {
            // FINE messages are dropped unless debug mode is on, and other levels always pass.
            // Nothing is written until InitI3Log has created I3Logger.
            if (CollectorXml.ActivityDebugMode == false && logLevel == Level.FINE) return;
            if (I3Logger != null)
            {
                I3Logger.log(logLevel, messageId, str);
            }
        }

        /// <summary>
        /// writes a message to I3 log
        /// </summary>
        internal static void WriteToLog(String str, Level logLevel, int messageId, String arg1)
        {
            // Same gating as the overload above, with one format argument passed to the logger.
            if (CollectorXml.ActivityDebugMode == false && logLevel == Level.FINE) return;
            if (I3Logger != null)
            {
                I3Logger.log(logLevel, messageId, str, arg1);
            }
        }

        /// <summary>
        /// writes a message to I3 log
        /// </summary>
        internal static void WriteToLog(String str, Level logLevel, int messageId, String arg1, String arg2)
        {
            // Same gating, with two format arguments.
            if (CollectorXml.ActivityDebugMode == false && logLevel == Level.FINE) return;
            if (I3Logger != null)
            {
                I3Logger.log(logLevel, messageId, str, arg1, arg2);
            }
        }

        /// <summary>
        /// writes a message to I3 log
        /// </summary>
        internal static void WriteToLog(String str, Level logLevel, int messageId, String arg1, String arg2, String arg3)
        {
            // Same gating, with three format arguments.
            if (CollectorXml.ActivityDebugMode == false && logLevel == Level.FINE) return;
            if (I3Logger != null)
            {
                I3Logger.log(logLevel, messageId, str, arg1, arg2, arg3);
            }
        }


        /// <summary>
        /// reads activity aggregator configuration
        /// </summary>
        /// <param name="reload"></param>
        internal static void ReadActivityCollectorConfig(bool reload)
        {
            try
            {
                // Each instance's settings are loaded into the shared static ActivityCollectorXml
                // and copied out right away. An exception stops the walk, so later instances keep
                // their previous values.
                IDictionaryEnumerator deInst = instances.GetEnumerator();
                while (deInst.MoveNext())
                {
                    InstanceStruct inst = (InstanceStruct)deInst.Value;

                    lock (configMonitor)
                    {
                        // Init selects the instance's own file, so Load replaces whatever the
                        // previous loop pass left in ActivityCollectorXml.
                        ActivityCollectorXml.Init(I3Root, logWrapper, inst.instanceName);
                        ActivityCollectorXml.Load();
                    }

                    // InstanceStruct is a class, so these field writes change the object held in
                    // the table.
                    inst.bitVector = ActivityCollectorXml.AggUseBitVector;
                    // SLA values are divided by 1000 and stored as seconds, so 2500 becomes 2.5.
                    inst.breachSla = ActivityCollectorXml.AggSla / 1000.0;
                    inst.nearSla = ActivityCollectorXml.AggNearSla / 1000.0;
                    // The insane response time is copied as read, without the SLA's division by
                    // 1000.
                    inst.insaneRt = ActivityCollectorXml.AggInsaneRt;
                    inst.topNsql = ActivityCollectorXml.AggTopNSql;
                    inst.lastLevelBitVector = ActivityCollectorXml.AggLastLevelBitVector;
                    inst.smartlinkColoring = ActivityCollectorXml.AggUseSmartlink;
                    inst.smartlinkCheckInterval = ActivityCollectorXml.AggLogCheckInterval;
                    inst.debugFileLocation = ActivityCollectorXml.AgglogSmartlinkLocation;
                }
            }
            catch (Exception e)
            {
                WriteToLog("ReadActivityCollectorConfig: Exception in parsing ActivityCollector.xml, ex=" + e.ToString(), Level.CONFIG, 0);
            }
        }


        /// <summary>
        /// reads activity aggregator configuration for particular instance
        /// </summary>
        /// <param name="reload"></param>
        /// <param name="instanceName"></param>
        internal static void ReadActivityCollectorConfig(String instanceName, bool reload)
        {
            try
            {
                InstanceStruct inst = null;
                // Linear search by name across both int-keyed and name-keyed entries. The first
                // match is used.
                IDictionaryEnumerator deInst = instances.GetEnumerator();
                while (deInst.MoveNext())
                {
                    InstanceStruct instCurr = (InstanceStruct)deInst.Value;

                    if (instanceName.Equals(instCurr.instanceName))
                    {
                        inst = instCurr;
                        break;
                    }
                }
                if (inst == null)
                {
                    WriteToLog("Config::ReadActivityCollectorConfig: instance " + instanceName + "was not found, skipping configuration loading...", Level.CONFIG, 0);
                    return;
                }

                // Same lock as the all-instances overload, because both load into the one static
                // ActivityCollectorXml.
                lock (configMonitor)
                {
                    ActivityCollectorXml.Init(I3Root, logWrapper, instanceName);
                    ActivityCollectorXml.Load();
                }

                inst.bitVector = ActivityCollectorXml.AggUseBitVector;
                inst.breachSla = ActivityCollectorXml.AggSla / 1000.0;
                inst.nearSla = ActivityCollectorXml.AggNearSla / 1000.0;
                inst.insaneRt = ActivityCollectorXml.AggInsaneRt;
                inst.topNsql = ActivityCollectorXml.AggTopNSql;
                inst.lastLevelBitVector = ActivityCollectorXml.AggLastLevelBitVector;
                inst.smartlinkColoring = ActivityCollectorXml.AggUseSmartlink;
                inst.smartlinkCheckInterval = ActivityCollectorXml.AggLogCheckInterval;
                inst.debugFileLocation = ActivityCollectorXml.AgglogSmartlinkLocation;
            }
            catch (Exception e)
            {
                WriteToLog("ReadActivityCollectorConfig: Exception in parsing ActivityCollector.xml for instance " + instanceName + ", ex=" + e.ToString(),
                    Level.CONFIG, 0);
            }
        }


        /// <summary>
        /// reads UJMX remote CLR configuration;
        /// does nothing if does not have configuration file
        /// </summary>
        private static void ReadRemoteCLRConfig()
        {
            // A missing file counts as remote CLR being off, and no reader is initialized.
            String configFileName = I3Root + "\\products\\dotnet\\config\\sslModeConfig.xml";
            if (!File.Exists(configFileName))
            {
                isRemoteClr = false;
                return;
            }

            RemoteClrConfigXml.Init(I3Root, logWrapper);
            RemoteClrConfigXml.Load();
            // Only this reader sets isRemoteClr, so it stays false when only Init was called.
            isRemoteClr = RemoteClrConfigXml.IsEnabled;
        }

        /// <summary>
        /// reads CLR configuration;
        /// </summary>
        public static void ReadCollectorXmlConfig()
        {
            try
            {
                CollectorXml.Init(I3Root, logWrapper, AGENT_NAME);
                CollectorXml.Load();                

                // These copies are kept in fields, so their getters return the values from the
                // last successful load.
                maxFilesCleanupThreshold = CollectorXml.ActivityMaxFilesCleanupThreshold;
                minFreeDiskspace = CollectorXml.MinFreeDiskspace;

                // If ActivityArgs is null, Equals throws. The catch then logs it and
                // aloggerEnabled keeps its earlier value.
                if (!CollectorXml.ActivityArgs.Equals(""))
                {
                    // True when "-l" appears anywhere in the argument string. For example "-x -l"
                    // and "-log" both give true, and "-x" gives false.
                    aloggerEnabled = CollectorXml.ActivityArgs.Trim().IndexOf("-l") == -1 ? false : true;
                }
                else
                {
                    aloggerEnabled = false;
                }
            }
            catch (Exception e)
            {
                WriteToLog("ReadCollectorXmlConfig: Exception in parsing, ex=" + e.ToString(),
                    Level.CONFIG, 0);
            }
        }

        //--------------- GETTERS -------------------

        /// <summary>
        /// returns JINI setup data:the alogs directory name
        /// </summary>
        /// <returns>the alogs directory name</returns>
        internal static String getAlogDirectoryName()
        {
            // The log directory is derived from I3Root, so it is only correct after InitI3Root has
            // run.
            return I3Root + "\\products\\dotnet\\logs\\";
        }

        /// <summary>
        /// returns the default port assigned to 32 bit process
        /// </summary>
        /// <returns>Default port no assigned to 32 bit process</returns>
        internal static int get32DefaultPort()
        {
            return CollectorXml.Activity32Port;
        }

        internal static int getDefaultPort()
        {
            return CollectorXml.ActivityPort;
        }

        /// <summary>
        /// The indexer returns null for an unknown id, and reading instanceName from it then throws
        /// NullReferenceException. Only entries with a nonzero id can be found here.
        /// </summary>
        internal static String getInstanceName(int instanceId)
        {
            return ((InstanceStruct)instances[instanceId]).instanceName;
        }

        /// <summary>
        /// A nonzero id is looked up under the int key, and id 0 under the name, matching how
        /// ReadInstancesConfig stored the entry.
        /// </summary>
        internal static bool getInstanceEnabled(String instanceName, int instanceId)
        {
            if (instanceId != 0)
            {
                return ((InstanceStruct)instances[instanceId]).enabled;
            }
            else
            {
                return ((InstanceStruct)instances[instanceName]).enabled;
            }
        }

        /// <summary>
        /// Returns the first entry whose name matches. Both an unknown name and an
        /// auto-registration entry give 0.
        /// </summary>
        internal static int getInstanceId(String instancename)
        {
            IDictionaryEnumerator enumerator = instances.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (((InstanceStruct)enumerator.Value).instanceName.Equals(instancename))
                {
                    return ((InstanceStruct)enumerator.Value).instanceId;
                }
            }
            return 0;
        }

        /// <summary>
        /// Same key choice as getInstanceEnabled.
        /// </summary>
        internal static String getInstanceType(string instanceName, int instanceId)
        {
            if (instanceId != 0)
            {
                return ((InstanceStruct)instances[instanceId]).type;
            }
            else
            {
                return ((InstanceStruct)instances[instanceName]).type;
            }
        }

        /// <summary>
        /// return true if instance type is web
        /// </summary>        
        internal static bool getIsWebType(string instanceName, int instanceId)
        {
            // isWeb was computed once in the InstanceStruct constructor, by comparing type with
            // InstancesXml.TYPE_WEB.
            if (instanceId != 0)
            {
                return ((InstanceStruct)instances[instanceId]).isWeb;
            }
            else
            {
                return ((InstanceStruct)instances[instanceName]).isWeb;
            }
        }

        /// <summary>
        /// the depth(ms) within which to use the already existing node, rather than create a new node
        /// </summary>
        /// <returns></returns>
        internal static int getSampleDepth()
        {
            return CollectorXml.ActivitySampleDepth;
        }

        /// <summary>
        /// returns aggregation interval
        /// </summary>
        /// <returns></returns>
        internal static int getAggInterval()
        {
            return CollectorXml.ActivityAggInterval;
        }

        /// <summary>
        /// the threshold of Web URLs to upload to ARC (as on today, only for bit vectors)
        /// </summary>
        /// <returns></returns>       
        internal static int getTopNSql(string instanceName, int instanceId)
        {
            // Stays 0 until ReadActivityCollectorConfig has filled this instance.
            if (instanceId != 0)
            {
                return ((InstanceStruct)instances[instanceId]).topNsql;
            }
            else
            {
                return ((InstanceStruct)instances[instanceName]).topNsql;
            }
        }

        /// <summary>
        /// the SLA(sec) of a Web URL
        /// </summary>
        /// <returns></returns>        
        internal static double getSla(string instanceName, int instanceId)
        {
            // Returned in seconds, because ReadActivityCollectorConfig divided the configured
            // value by 1000.
            if (instanceId != 0)
            {
                return ((InstanceStruct)instances[instanceId]).breachSla;
            }
            else
            {
                return ((InstanceStruct)instances[instanceName]).breachSla;
            }
        }

        /// <summary>
        /// the near SLA(sec) of a Web URL
        /// </summary>
        /// <returns></returns>        
        internal static double getNearSla(string instanceName, int instanceId)
        {
            // Also in seconds, converted the same way as the breach SLA.
            if (instanceId != 0)
            {
                return ((InstanceStruct)instances[instanceId]).nearSla;
            }
            else
            {
                return ((InstanceStruct)instances[instanceName]).nearSla;
            }
        }

        /// <summary>
        /// the insane response time(sec) of a Web URL
        /// </summary>
        /// <returns></returns>        
        internal static int getInsaneRt(string instanceName, int instanceId)
        {
            // Returned exactly as configured, without conversion.
            if (instanceId != 0)
            {
                return ((InstanceStruct)instances[instanceId]).insaneRt;
            }
            else
            {
                return ((InstanceStruct)instances[instanceName]).insaneRt;
            }
        }

        /// <summary>
        /// return max cacheing size of activities.
        /// </summary> 
        internal static int getMaxCacheSize()
        {
            return CollectorXml.ActivityAggMaxCacheSize;
        }

        /// <summary>
        /// returns true if the DotNET Agent is to be disabled
        /// </summary>
        internal static bool isDisabled()
        {
            return CollectorXml.ActivityDisable;
        }

        internal static bool isIgnoreInsaneThreads()
        {
            return CollectorXml.ActivityAggIgnoreInsaneThreads;
        }

        internal static bool getUseOriginalUrl()
        {
            return CollectorXml.ActivityAggUseOriginalUrl;
        }

        /// <summary>
        /// Reflects the last ReadCollectorXmlConfig or setAloggerEnabled call, whichever ran later.
        /// </summary>
        internal static bool isAloggerEnabled()
        {
            return aloggerEnabled;
        }

        /// <summary>
        /// False unless InitClr found sslModeConfig.xml and its reader reports the feature enabled.
        /// </summary>
        internal static bool IsRemoteClr()
        {
            return isRemoteClr;
        }

        internal static String getI3Root()
        {
            return I3Root;
        }

        internal static String getLocalHostName()
        {
            // Either the DNS host name or the value I3GetSiteData wrote into it during init.
            return localHostName;
        }

        internal static String getDebugFileLocation(int instanceId)
        {
            return I3Root + "\\products\\insight\\tacdebug\\";
        }

        /// <summary>
        /// Looked up by id only, so id 0 finds no entry and the member access throws.
        /// </summary>
        internal static int getSmartlinkInterval(int instanceId)
        {
            return ((InstanceStruct)instances[instanceId]).smartlinkCheckInterval;
        }

        /// <summary>
        /// is bit vector enabled
        /// </summary>        
        internal static bool isBitVectorEnabled(string instanceName, int instanceId)
        {
            if (instanceId != 0)
            {
                return ((InstanceStruct)instances[instanceId]).bitVector;
            }
            else
            {
                return ((InstanceStruct)instances[instanceName]).bitVector;
            }
        }

        /// <summary>
        /// Id-only lookup, like getSmartlinkInterval.
        /// </summary>
        internal static bool isColoringEnabled(int instanceId)
        {
            return ((InstanceStruct)instances[instanceId]).smartlinkColoring;
        }

        /// <summary>
        /// Id-only lookup, like getSmartlinkInterval.
        /// </summary>
        internal static bool reportBitVectorOnLastLevel(int instanceId)
        {
            return ((InstanceStruct)instances[instanceId]).lastLevelBitVector;
        }

        internal static String getFictiveSql()
        {
            return CollectorXml.ActivityAggFictiveSql;
        }

        internal static bool getIsSmartlinkSummary()
        {
            return CollectorXml.ActivityAggSmartlinkSummary;
        }

        internal static bool getReportFictiveUrl()
        {
            return CollectorXml.ActivityAggReportFictiveUrl;
        }

        internal static String getFictiveUrl()
        {
            return CollectorXml.ActivityAggFictiveUrl;
        }

        internal static int getMaxFilesCleanupThreshold()
        {
            return maxFilesCleanupThreshold;
        }

        internal static int getMinFreeDiskspace()
        {
            return minFreeDiskspace;
        }

        //--------------- SETTERS -------------------

        internal static void setAloggerEnabled(bool aloggerEnabled1)
        {
            // Overrides the value derived from ActivityArgs until the next ReadCollectorXmlConfig
            // call.
            aloggerEnabled = aloggerEnabled1;
        }

        //------------------------------------------
        /// <summary>
        /// an internal data structure that holds cached up instance information
        /// </summary>
        private class InstanceStruct
        {
            public int instanceId;
            public String instanceName;
            public String process;
            public String type;
            public bool isWeb;
            public bool enabled;

            public int topNsql;
            public double breachSla;
            public double nearSla;
            public int insaneRt;            
            public bool bitVector;
            public bool lastLevelBitVector;
            public bool smartlinkColoring;
            public String debugFileLocation;
            public int smartlinkCheckInterval;

            /// <summary>
            /// A null type makes the Equals call throw. Inside ReadInstancesConfig that ends the
            /// reading of the remaining entries.
            /// </summary>
            public InstanceStruct(int instanceId, String instanceName, String process, String type, bool enabled)
            {
                this.instanceId = instanceId;
                this.instanceName = instanceName;
                this.process = process;
                this.type = type;
                this.isWeb = type.Equals(InstancesXml.TYPE_WEB);
                this.enabled = enabled;

                // Activity settings start at these defaults and keep them unless
                // ReadActivityCollectorConfig succeeds for this instance.
                topNsql = 0;
                breachSla = 0;
                nearSla = 0;
                insaneRt = 0;
                bitVector = false;

                lastLevelBitVector = false;

                smartlinkColoring = false;
                // Default check interval, used until a successful activity config load replaces
                // it.
                smartlinkCheckInterval = 300000;
            }
        }
    }
}

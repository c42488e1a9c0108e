/*
 * Loads the collector's process-wide settings once and then serves them through static getters.
 * Init or InitClr first sets I3Root from the I3_DOTNET_ROOT_FOLDER environment variable or from
 * the registry entry that points at i4np.dll. It then builds the logger, reads collector-wide
 * values through CollectorXml, fills the instances table from InstancesXml, and copies each
 * instance's activity values into its InstanceStruct. Every config and log path is built from
 * I3Root, so I3Root must be set before anything is read. Per-instance getters look up the
 * InstanceStruct by id, or by name when the id is 0; the other getters read CollectorXml or static
 * fields copied from it.
 */
using HttpRequestorWrapper = Alvovio.APM.I4DotNet.Collector.InfraWrappers.I3HttpRequestorWrapper;
using LoggerWrapper = Alvovio.APM.I4DotNet.Collector.InfraWrappers.Logger;
using LogWrapper = Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper;
using ProcessSettingsWrapper = Alvovio.APM.I4DotNet.Collector.InfraWrappers.ProcessSettings;
using LoggerConfigWrapper = Alvovio.APM.I4DotNet.Collector.InfraWrappers.LoggerConfig;
using System;
using System.Collections;
using System.IO;
using System.Globalization;
using System.Threading;
using System.Net;
using Alvovio.APM.I4DotNet.Collector.Files;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using Microsoft.Win32;

namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
   /// <summary>
   /// Static-only holder with a private constructor; all state lives in static fields, so it is
   /// shared by every caller in the process.
   /// </summary>
   internal sealed class Config
   {
      /// <summary>
      /// Keys have mixed types: an int id for instances with a nonzero id, and the instance name
      /// string for auto-registration instances with id 0. A lookup must use the same key type, so
      /// getInstanceName(5) finds only id-keyed entries.
      /// </summary>
      static readonly Hashtable instances = Hashtable.Synchronized (new Hashtable ());
      /// <summary>
      /// Used when lowercasing the registry path, so the search for "i4np.dll" does not depend on
      /// the thread's culture.
      /// </summary>
      static readonly CultureInfo EN_US_Culture = new CultureInfo ("en-US");

      /// <summary>
      /// Makes the setup sequence in Init and InitClr run once per process; once it is true, later
      /// calls only reset the calling thread's culture.
      /// </summary>
      static bool initialized = false;

      /// <summary>
      /// Stays "." when no root is found, so paths such as ".\\products\\dotnet\\config\\..."
      /// resolve against the working directory.
      /// </summary>
      static String I3Root = ".";
      /// <summary>
      /// Set from DNS when the type initializes; Init and InitClr may overwrite it through the out
      /// parameter of I3GetSiteData.
      /// </summary>
      static String localHostName = System.Net.Dns.GetHostName ();

      /// <summary>
      /// Stays null until InitI3Log succeeds; while it is null, every WriteToLog overload drops its
      /// message.
      /// </summary>
      static LoggerWrapper I3Logger = null;
      /// <summary>
      /// Starts as a LogWrapper with no logger and is replaced by InitI3Log. The XML loaders
      /// receive whichever instance is current when they are initialized.
      /// </summary>
      static LogWrapper logWrapper = new LogWrapper ();

      private Config () { }

      internal const String AGENT_NAME = "welsadex_dncol_act";
      internal const int MSG_ID_I3_LOG_CONF = 8030020;
      internal const int MSG_ID_I3_DISK_SPACE = 8030021;

      /// <summary>
      /// A reference type, so ReadActivityCollectorConfig can update the object already stored in
      /// instances without storing it again.
      /// </summary>
      private class InstanceStruct
      {
         public int instanceId;
         public String instanceName, process, type;
         public bool isWeb, enabled;

         public int topNsql;
         public double breachSla, nearSla;
         public int insaneRt;
         public bool bitVector;
         public bool lastLevelBitVector;
         public bool smartlinkColoring;
         public string debugFileLocation;

         /// <summary>
         /// The constructor sets 300000 until ReadActivityCollectorConfig copies
         /// AggLogCheckInterval into it.
         /// </summary>
         public int smartlinkCheckInterval;

         // constructor
         public InstanceStruct (int instanceId, string instanceName, string process, string type, bool enabled)
         {
            this.instanceId = instanceId;
            this.instanceName = instanceName;
            this.process = process;
            this.type = type;
            // Computed once from the type string; a later change to type would not update isWeb.
            this.isWeb = type.Equals (InstancesXml.TYPE_WEB);
            this.enabled = enabled;

            // all the rest: init to default
            topNsql = 0;
            breachSla = 0;
            nearSla = 0;
            insaneRt = 0;
            bitVector = false;
            lastLevelBitVector = false;
            smartlinkColoring = false;
            smartlinkCheckInterval = 300000;
         }
      }

      /// <summary>
      /// Setup entry point that loads activity settings for every known instance rather than for
      /// one named instance.
      /// </summary>
      internal static void Init ()
      {
         // Runs on every call, even after initialization, so culture-sensitive formatting and
         // parsing on this thread use en-US.
         Thread.CurrentThread.CurrentCulture = new CultureInfo ("en-US");
         String siteAddress, errorMessage;
         int port;

         if (!initialized)
         {
            // init I3Root - should be called FIRST!!!
            InitI3Root ();

            // get RTView address and port
            try
            {
               // Any exception is ignored, and the address, port and error text are discarded;
               // only localHostName may change here.
               HttpRequestorWrapper.I3GetSiteData (I3Root, out siteAddress, out port, out localHostName, out errorMessage);
            }
            catch (Exception) { }

            // init the I3 log
            InitI3Log ("dotnet.collector.activity");
            // The %s placeholders are filled in order by AGENT_NAME and I3Root.
            logWrapper.WriteToLog (LogWrapper.LOG_LEVEL.CONFIG, MSG_ID_I3_LOG_CONF,
                                    "Indepth/.NET agent %s have configured I3 log, I3 root folder is %s", AGENT_NAME, I3Root);

            // read the configuration
            ReadCollectorXmlConfig ();
            // Must run before ReadActivityCollectorConfig, which walks the instances table; an
            // empty table means no activity settings are loaded.
            ReadInstancesConfig ();
            // Uses the overload that walks every instance.
            ReadActivityCollectorConfig (false);

            initialized = true;
         }
      }

      /// <summary>
      /// Like Init, but uses the given log name and loads activity settings for only one named
      /// instance.
      /// </summary>
      internal static void InitClr (String instanceName, String logName)
      {
         Thread.CurrentThread.CurrentCulture = new CultureInfo ("en-US");
         String siteAddress, errorMessage;
         int port;

         if (!initialized)
         {
            // init I3Root - should be called FIRST!!!
            InitI3Root ();

            // get RTView address and port
            try
            {
               HttpRequestorWrapper.I3GetSiteData (I3Root, out siteAddress, out port, out localHostName, out errorMessage);
            }
            catch (Exception) { }

            // init the I3 log
            InitI3Log (logName);

            // read SSL mode first - config of stand alone CLR might be different
            ReadRemoteCLRConfig ();

            // read the configuration
            ReadCollectorXmlConfig ();
            ReadInstancesConfig ();
            // Only the named instance is updated; other entries keep their constructor defaults,
            // such as smartlinkCheckInterval 300000.
            ReadActivityCollectorConfig (instanceName, false);

            initialized = true;
         }
      }

      /// <summary>
      /// Uses the CLR log name.
      /// </summary>
      internal static void InitClr (String instanceName)
      {
         InitClr (instanceName, "dotnet.collector.activity.clr");
      }

      /// <summary>
      /// Uses the SQL CLR log name.
      /// </summary>
      internal static void InitSqlClr (String instanceName)
      {
         InitClr (instanceName, "dotnet.collector.activity.sqlClr");
      }

      /// <summary>
      /// Fills instances from InstancesXml.InstancesHash, keying each entry by id, or by name when
      /// the id is 0.
      /// </summary>
      static void ReadInstancesConfig ()
      {
         try
         {
            InstancesXml.Init (I3Root);
            InstancesXml.Load ();

            String name = "";
            int id = 0;
            String process = null, type = null;
            bool enabled;

            foreach (String key in InstancesXml.InstancesHash.Keys)
            {
               name = key;
               InstancesXml.instanceData instData = (InstancesXml.instanceData) InstancesXml.InstancesHash [key];
               id = instData.id;
               process = instData.exeName;
               enabled = instData.enabled;
               type = instData.type;
               WriteToLog ("read instance entry:  name=" + name +
                           " ID=" + id +
                           " process=" + process +
                           " type=" + type,
                           Level.FINE, 0);

               // must be here since the key will be auto assigned by ID
               if (instData.id != 0)
               {
                  // Hashtable.Add throws on a duplicate key. The outer catch then ends the loop,
                  // so entries after a duplicate id are not added.
                  instances.Add (id, new InstanceStruct (id, name, process, type, enabled));
               }
               else
               {
                  // id = 0 => add by name and notify it's an auto-registration instance
                  instances.Add (name, new InstanceStruct (id, name, process, type, enabled));
                  // The same duplicate rule applies to names among id-0 entries.
                  WriteToLog ("found new auto-registration instance (ID=0):  name=" + name +
                              " process=" + process +
                              " type=" + type,
                              Level.CONFIG, 0);
               }
            }
         }
         catch (Exception e)
         {
            // Any failure is logged at CONFIG level; entries added before the failure stay in the
            // table.
            WriteToLog ("ReadInstancesConfig: error while reading: " + I3Root + "\\products\\dotnet\\config\\instances.xml: " + e.Message, Level.CONFIG, 0);
         }
      }

      /// <summary>
      /// The environment variable takes precedence. Otherwise the root is the folder three levels
      /// above i4np.dll; for example, "c:\\prod\\a\\b\\c\\i4np.dll" gives
      /// "c:\\prod\\a\\b\\c\\..\\..\\..", which is c:\\prod. Any exception keeps the default ".".
      /// </summary>
      static void InitI3Root ()
      {
         try
         {
            String root = Environment.GetEnvironmentVariable ("I3_DOTNET_ROOT_FOLDER");
            if (root == null)
            {
               // read from Registry
               RegistryKey crRoot = Registry.ClassesRoot;
               // Only subKey3 is null-checked. If an earlier key is missing, the next OpenSubKey
               // call throws, and the catch below keeps I3Root at ".".
               RegistryKey subKey1 = crRoot.OpenSubKey ("CLSID");
               RegistryKey subKey2 = subKey1.OpenSubKey ("{9AB84088-18E8-42F0-8F8D-E022AE3C4517}");
               RegistryKey subKey3 = subKey2.OpenSubKey ("InprocServer32");

               if (subKey3 != null)
               {
                  // Reads the key's default value and converts it to backslashes and lowercase, so
                  // "C:/X/I4NP.DLL" becomes "c:\\x\\i4np.dll" before the search.
                  String i4npClsidFile = subKey3.GetValue ("").ToString ().Trim ().Replace ("/", "\\").ToLower (EN_US_Culture);
                  // look for i4np.dll
                  if (i4npClsidFile.IndexOf ("i4np.dll") <= 0)
                  {
                     Console.Error.WriteLine ("Can not find i4np.dll in :" + subKey3.ToString ());
                  }
                  else
                  {
                     char [] dirDelimiters = "\\/".ToCharArray ();
                     int indexOfLast = i4npClsidFile.LastIndexOfAny (dirDelimiters);
                     //we assume that there is no regular path 'X:' - otherwise: indexOfLast>0
                     if (indexOfLast > 0)
                     {
                        // Keeps the trailing separator; for example, "c:\\p\\bin\\i4np.dll" gives
                        // "c:\\p\\bin\\".
                        String dir = i4npClsidFile.Substring (0, indexOfLast + 1);
                        I3Root = dir + "..\\..\\..";
                     }
                  }
               }
               else
               {
                  Console.Error.WriteLine ("Can not open : HKEY_CLASSES_ROOT\\CLSID\\{9AB84088-18E8-42F0-8F8D-E022AE3C4517}\\InprocServer32\\");
               }
            }
            else
            {
               I3Root = root;
            }
         }
         catch (Exception e)
         {
            Console.Error.WriteLine ("Could not find I3 root: " + e.ToString (), " assuming current working directory");
         }
      }

      /// <summary>
      /// Configures process settings, then creates the logger and a LogWrapper around it. On
      /// failure, I3Logger may still be null, which silences WriteToLog.
      /// </summary>
      static void InitI3Log (String logName)
      {
         //create I3 logger if we found the I3 root
         if (I3Root != null)
         {
            try
            {
               ProcessSettingsWrapper.setI3RootFolder (I3Root);
               ProcessSettingsWrapper.setAsMultiThreadedApplication ();
               ProcessSettingsWrapper.setProcessAgent (logName, "DN", "DNCOL", "DN", null);

               LoggerConfigWrapper logConf;
               logConf = new LoggerConfigWrapper ("com.alvovio.apm.i4dotnet.collector.activity",
                                                  "DN", "DNCOL", "",
                                                  "DN", "");

               I3Logger = new LoggerWrapper (logConf);

               // Later loaders receive this wrapper, so their messages go to the configured
               // logger.
               logWrapper = new LogWrapper (I3Logger);

               // During Init, CollectorXml has not been loaded yet, so whether this FINE message
               // appears depends on ActivityDebugMode's value before loading.
               WriteToLog ("I3 Logger was configured", Level.FINE, 0);
            }
            catch (Exception e)
            {
               // If the exception came before I3Logger was assigned, this message is dropped by
               // WriteToLog's null check.
               WriteToLog ("Exception in I3LoggerWrapper init, will not write to log. ex=" + e.ToString (), Level.CONFIG, 0);
            }
         }
      }

      /// <summary>
      /// FINE messages pass only in activity debug mode, and other levels always pass; nothing is
      /// written while I3Logger is null. The other overloads follow the same rule and forward up to
      /// three format arguments.
      /// </summary>
      internal static void WriteToLog (String str, Level logLevel, int messageId)
      {
         if (!CollectorXml.ActivityDebugMode && logLevel == Level.FINE) return;
         if (I3Logger != null) I3Logger.log (logLevel, messageId, str);
      }

      internal static void WriteToLog (String str, Level logLevel)
      {
         WriteToLog (str, logLevel, 0);
      }

      internal static void WriteToLog (String str, Level logLevel, int messageId, String arg1)
      {
         if (!CollectorXml.ActivityDebugMode && logLevel == Level.FINE) return;
         if (I3Logger != null) I3Logger.log (logLevel, messageId, str, arg1);
      }

      internal static void WriteToLog (String str, Level logLevel, int messageId, String arg1, String arg2)
      {
         if (!CollectorXml.ActivityDebugMode && logLevel == Level.FINE) return;
         if (I3Logger != null) I3Logger.log (logLevel, messageId, str, arg1, arg2);
      }

      internal static void WriteToLog (String str, Level logLevel, int messageId, String arg1, String arg2, String arg3)
      {
         if (!CollectorXml.ActivityDebugMode && logLevel == Level.FINE) return;
         if (I3Logger != null) I3Logger.log (logLevel, messageId, str, arg1, arg2, arg3);
      }

      /// <summary>
      /// For each instance, ActivityCollectorXml is loaded for that instance's name and its static
      /// values are copied into the struct. The first exception stops the loop, and any instances
      /// not yet reached keep their previous values.
      /// </summary>
      internal static void ReadActivityCollectorConfig (bool reload)
      {
         try
         {
            IDictionaryEnumerator instanceEnum = instances.GetEnumerator ();

            while (instanceEnum.MoveNext ())
            {
               InstanceStruct instanceStruct = (InstanceStruct) instanceEnum.Value;

               // ActivityCollectorXml holds one instance's settings at a time, so Init and Load
               // run together under configMonitor.
               lock (configMonitor)
               {
                  ActivityCollectorXml.Init (I3Root, logWrapper, instanceStruct.instanceName);
                  ActivityCollectorXml.Load ();
               }

               instanceStruct.bitVector = ActivityCollectorXml.AggUseBitVector;
               // Divides by 1000.0; for example, AggSla 2500 is stored as 2.5. nearSla is
               // converted the same way.
               instanceStruct.breachSla = ActivityCollectorXml.AggSla / 1000.0;
               instanceStruct.nearSla = ActivityCollectorXml.AggNearSla / 1000.0;
               instanceStruct.insaneRt = ActivityCollectorXml.AggInsaneRt;
               instanceStruct.topNsql = ActivityCollectorXml.AggTopNSql;
               instanceStruct.lastLevelBitVector = ActivityCollectorXml.AggLastLevelBitVector;
               instanceStruct.smartlinkColoring = ActivityCollectorXml.AggUseSmartlink;
               instanceStruct.smartlinkCheckInterval = ActivityCollectorXml.AggLogCheckInterval;
               instanceStruct.debugFileLocation = ActivityCollectorXml.AgglogSmartlinkLocation;
            }
         }
         catch (Exception e)
         {
            WriteToLog ("ReadActivityCollectorConfig: Exception in parsing ActivityCollector.xml, ex=" + e.ToString (), Level.CONFIG, 0);
         }
      }

      /// <summary>
      /// Finds the instance by a linear search on its name, because the table may key it by id or
      /// by name. If no instance matches, the method logs and returns, and the entry keeps its
      /// defaults; a null instanceName throws and is caught below.
      /// </summary>
      internal static void ReadActivityCollectorConfig (String instanceName, bool reload)
      {
         try
         {
            InstanceStruct instanceStruct = null;

            // find our specified instance
            IDictionaryEnumerator instanceEnum = instances.GetEnumerator ();
            while (instanceEnum.MoveNext ())
            {
               InstanceStruct instance = (InstanceStruct) instanceEnum.Value;

               if (instanceName.Equals (instance.instanceName))
               {
                  instanceStruct = instance;
                  break;
               }
            }

            if (instanceStruct == null)
            {
               WriteToLog ("Config::ReadActivityCollectorConfig: instance " + instanceName + "was not found, skipping configuration loading...", Level.CONFIG, 0);
               return;
            }

            // load the configuration
            lock (configMonitor)
            {
               ActivityCollectorXml.Init (I3Root, logWrapper, instanceName);
               ActivityCollectorXml.Load ();
            }

            // update instance object
            instanceStruct.bitVector = ActivityCollectorXml.AggUseBitVector;
            instanceStruct.breachSla = ActivityCollectorXml.AggSla / 1000.0;
            instanceStruct.nearSla = ActivityCollectorXml.AggNearSla / 1000.0;
            instanceStruct.insaneRt = ActivityCollectorXml.AggInsaneRt;
            instanceStruct.topNsql = ActivityCollectorXml.AggTopNSql;
            instanceStruct.lastLevelBitVector = ActivityCollectorXml.AggLastLevelBitVector;
            instanceStruct.smartlinkColoring = ActivityCollectorXml.AggUseSmartlink;
            instanceStruct.smartlinkCheckInterval = ActivityCollectorXml.AggLogCheckInterval;
            instanceStruct.debugFileLocation = ActivityCollectorXml.AgglogSmartlinkLocation;
         }
         catch (Exception e)
         {
            WriteToLog ("ReadActivityCollectorConfig: Exception in parsing ActivityCollector.xml for instance " + instanceName + ", ex=" + e.ToString (), Level.CONFIG, 0);
         }
      }

      static void ReadRemoteCLRConfig ()
      {
         if (!File.Exists (I3Root + "\\products\\dotnet\\config\\sslModeConfig.xml"))
         {
            // A missing sslModeConfig.xml means not remote, and the loader is skipped.
            isRemoteClr = false;
            return;
         }

         RemoteClrConfigXml.Init (I3Root, logWrapper);
         RemoteClrConfigXml.Load ();
         isRemoteClr = RemoteClrConfigXml.IsEnabled;
      }

      /// <summary>
      /// Copies the disk-space values and derives aloggerEnabled; the getters then return values
      /// from the last load that succeeded.
      /// </summary>
      public static void ReadCollectorXmlConfig ()
      {
         try
         {
            CollectorXml.Init (I3Root, logWrapper, AGENT_NAME);
            CollectorXml.Load ();

            maxFilesCleanupThreshold = CollectorXml.ActivityMaxFilesCleanupThreshold;
            minFreeDiskspace = CollectorXml.MinFreeDiskspace;

            // set aLogger mode
            if (!CollectorXml.ActivityArgs.Equals (""))
            {
               // Matches "-l" anywhere in the trimmed arguments; "-x -l" and "-log" both give
               // true, and "-x" gives false.
               aloggerEnabled = CollectorXml.ActivityArgs.Trim ().IndexOf ("-l") == -1 ? false : true;
            }
            else
            {
               aloggerEnabled = false;
            }
         }
         catch (Exception e)
         {
            WriteToLog ("ReadCollectorXmlConfig: Exception in parsing, ex=" + e.ToString (), Level.CONFIG, 0);
         }
      }

      static int minFreeDiskspace;
      static int maxFilesCleanupThreshold;

      // simple getters
      internal static String getAlogDirectoryName ()
      {
         // Returns the path with a trailing backslash, so callers append only a file name.
         return I3Root + "\\products\\dotnet\\logs\\";
      }

      internal static int get32DefaultPort ()
      {
         return (CollectorXml.Activity32Port);
      }

      internal static int getDefaultPort ()
      {
         return (CollectorXml.ActivityPort);
      }

      /// <summary>
      /// Looks up by int id only. A missing id, or an id-0 instance stored under its name, makes
      /// the cast yield null, and reading the field throws NullReferenceException.
      /// </summary>
      internal static String getInstanceName (int instanceId)
      {
         return ((InstanceStruct) instances [instanceId]).instanceName;
      }

      /// <summary>
      /// Mirrors the keys used by ReadInstancesConfig: a nonzero id uses the id key, and 0 uses the
      /// name. The other getters that take both a name and an id follow the same rule, and an
      /// unknown key throws NullReferenceException.
      /// </summary>
      internal static bool getInstanceEnabled (String instanceName, int instanceId)
      {
         if (instanceId != 0)
            return ((InstanceStruct) instances [instanceId]).enabled;
         else
            return ((InstanceStruct) instances [instanceName]).enabled;
      }

      // searching for an instance with the same name
      internal static int getInstanceId (String instancename)
      {
         // Returns the id of the first entry with a matching name in hash order. It returns 0 both
         // when no entry matches and when the match is an auto-registration instance.
         IDictionaryEnumerator instanceEnum = instances.GetEnumerator ();
         while (instanceEnum.MoveNext ())
         {
            if (((InstanceStruct) instanceEnum.Value).instanceName.Equals (instancename))
               return ((InstanceStruct) instanceEnum.Value).instanceId;
         }

         return 0;
      }

      internal static String getInstanceType (String instanceName, int instanceId)
      {
         if (instanceId != 0)
            return ((InstanceStruct) instances [instanceId]).type;
         else
            return ((InstanceStruct) instances [instanceName]).type;
      }

      internal static bool getIsWebType (String instanceName, int instanceId)
      {
         if (instanceId != 0)
            return ((InstanceStruct) instances [instanceId]).isWeb;
         else
            return ((InstanceStruct) instances [instanceName]).isWeb;
      }

      internal static int getSampleDepth ()
      {
         return (CollectorXml.ActivitySampleDepth);
      }

      internal static int getAggInterval ()
      {
         return (CollectorXml.ActivityAggInterval);
      }

      internal static int getTopNSql (String instanceName, int instanceId)
      {
         if (instanceId != 0)
            return ((InstanceStruct) instances [instanceId]).topNsql;
         else
            return ((InstanceStruct) instances [instanceName]).topNsql;
      }

      internal static double getSla (String instanceName, int instanceId)
      {
         if (instanceId != 0)
            return ((InstanceStruct) instances [instanceId]).breachSla;
         else
            return ((InstanceStruct) instances [instanceName]).breachSla;
      }

      internal static double getNearSla (String instanceName, int instanceId)
      {
         if (instanceId != 0)
            return ((InstanceStruct) instances [instanceId]).nearSla;
         else
            return ((InstanceStruct) instances [instanceName]).nearSla;
      }

      internal static int getInsaneRt (String instanceName, int instanceId)
      {
         if (instanceId != 0)
            return ((InstanceStruct) instances [instanceId]).insaneRt;
         else
            return ((InstanceStruct) instances [instanceName]).insaneRt;
      }

      internal static int getMaxCacheSize ()
      {
         return (CollectorXml.ActivityAggMaxCacheSize);
      }

      internal static bool isDisabled ()
      {
         return CollectorXml.ActivityDisable;
      }

      internal static bool isIgnoreInsaneThreads ()
      {
         return CollectorXml.ActivityAggIgnoreInsaneThreads;
      }

      internal static bool getUseOriginalUrl ()
      {
         return CollectorXml.ActivityAggUseOriginalUrl;
      }

      internal static bool isAloggerEnabled ()
      {
         return (aloggerEnabled);
      }

      internal static bool IsRemoteClr ()
      {
         return (isRemoteClr);
      }

      internal static String getI3Root ()
      {
         return (I3Root);
      }

      internal static String getLocalHostName ()
      {
         return (localHostName);
      }

      internal static String getDebugFileLocation (int instanceId)
      {
         return I3Root + "\\products\\insight\\tacdebug\\";
      }

      /// <summary>
      /// Looks up by id only; id-0 entries stored under a name cannot be reached here, and neither
      /// can they in isColoringEnabled or reportBitVectorOnLastLevel.
      /// </summary>
      internal static int getSmartlinkInterval (int instanceId)
      {
         return ((InstanceStruct) instances [instanceId]).smartlinkCheckInterval;
      }

      /// <summary>
      /// ReadCollectorXmlConfig recomputes this field, overwriting any value set through
      /// setAloggerEnabled.
      /// </summary>
      static bool aloggerEnabled = false;
      /// <summary>
      /// Set only by ReadRemoteCLRConfig, which runs only from InitClr, so the Init path keeps
      /// false.
      /// </summary>
      static bool isRemoteClr = false;

      internal static bool isBitVectorEnabled (String instanceName, int instanceId)
      {
         if (instanceId != 0)
            return ((InstanceStruct) instances [instanceId]).bitVector;
         else
            return ((InstanceStruct) instances [instanceName]).bitVector;
      }

      internal static bool isColoringEnabled (int instanceId)
      {
         return ((InstanceStruct) instances [instanceId]).smartlinkColoring;
      }

      internal static bool reportBitVectorOnLastLevel (int instanceId)
      {
         return ((InstanceStruct) instances [instanceId]).lastLevelBitVector;
      }

      internal static string getFictiveSql ()
      {
         return (CollectorXml.ActivityAggFictiveSql);
      }

      internal static bool getIsSmartlinkSummary ()
      {
         return (CollectorXml.ActivityAggSmartlinkSummary);
      }

      internal static bool getReportFictiveUrl ()
      {
         return (CollectorXml.ActivityAggReportFictiveUrl);
      }

      internal static string getFictiveUrl ()
      {
         return (CollectorXml.ActivityAggFictiveUrl);
      }

      // disk space settings
      internal static int getMaxFilesCleanupThreshold ()
      {
         return maxFilesCleanupThreshold;
      }

      internal static int getMinFreeDiskspace ()
      {
         return minFreeDiskspace;
      }

      internal static void setAloggerEnabled (bool aloggerEnabled1)
      {
         aloggerEnabled = aloggerEnabled1;
      }

      /// <summary>
      /// Shared by both ReadActivityCollectorConfig overloads so that Init and Load on
      /// ActivityCollectorXml do not interleave between threads.
      /// </summary>
      private static object configMonitor = new object ();
   }
}

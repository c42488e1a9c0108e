using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Reflection;
using System.Threading;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using Microsoft.Win32;

namespace Alvovio.APM.I4DotNet.Collector.Tracker {
  /// <summary>
  /// Has only static members, and the private constructor keeps it from being instantiated. State
  /// is therefore either per AppDomain (the static fields) or per thread (the ThreadStatic fields).
  /// </summary>
  public sealed class Tracker {
    #region [static fields for internals]
    /// <summary>
    /// Each message constant is logged together with its matching ID, which goes in as WriteToLog's
    /// resourceId. The internal pair is written from Common, HandleDB and getHeaderColor; the
    /// warning and failure pairs are written from RegisterWithCollector.
    /// </summary>
    internal const string TRACKER_INTERNAL_MSG = "Indepth/.NET agent tracker internal problem - restart .NET Application if problem presists";
    internal const int TRACKER_INTERNAL_ID = 8030016;
    internal const string TRACKER_CONNECTION_FAIL_MSG = "Indepth/.NET agent got major connection problems between the Tracker and Activity Collector - Check log for more details";
    internal const int TRACKER_CONNECTION_FAIL_ID = 8030017;
    internal const string TRACKER_CONNECTION_WARN_MSG = "Indepth/.NET agent got minor connection problems between the Tracker and Activity Collector, assuming success - Check log for more details";
    internal const int TRACKER_CONNECTION_WARN_ID = 8030018;
    internal const string TRACKER_CONNECTION_FATAL_MSG = "Indepth/.NET agent tracker fatal problem - Check log for more details and restart .NET Application";
    internal const int TRACKER_CONNECTION_FATAL_ID = 8030019;
    #endregion
  
    #region [static fields]   
    /// <summary>
    /// Starting value of clrId. ReadInstancesConfig also uses it as the fallback instanceName
    /// before it looks up an instance.
    /// </summary>
    private static readonly String defaultCLRId = "Undefined_CLR";
    /// <summary>
    /// Method-name prefix checked in ExtractWS. When smartlink coloring is on and the current
    /// method starts with it, an outgoing HttpWebRequest gets the color header but produces no
    /// event.
    /// </summary>
    private static readonly String IGNORE_METHOD = "SetSpecialHeaders";
    /// <summary>
    /// Name of the HTTP header that carries the thread's color on outgoing HttpWebRequests.
    /// getHeaderColor reads it first on incoming requests.
    /// </summary>
    public  static readonly String I3_HEADER         = "i3_header";       
    /// <summary>
    /// Color placed on the one SQL event that HandleDB reports for an outermost SQL call, in place
    /// of the thread's own color.
    /// </summary>
    public  static readonly String FICTIVE_SQL_COLOR = "S-SQLCOLOR";
    #endregion
    
    #region [enum declaration]
    /// <summary>
    /// Only None is assigned in this file, in InitThreadOnce; Common's exception handlers log the
    /// value.
    /// </summary>
    public enum HttpStateType {
      None,
      HttpNew,     // HTTP was seen by the Tracker
      HttpExists,  // Tracker started on a thread with an HttpContext object
      HttpEnd
    }
    #endregion

    #region [Static Fields]
    /// <summary>
    /// Set from the current process in InitAppDomainOnce. Every event passes it to
    /// getProcessCPUTicksInSecs, and it forms part of clrId and the stub log file name.
    /// </summary>
    private static int processID = 0;
    /// <summary>
    /// Comes from Thread.GetDomainID. It makes clrId, the thread names and the remoting channel
    /// name distinct for each AppDomain in one process.
    /// </summary>
    public static int appDomainID = 0;
    /// <summary>
    /// Both names stay "Undefined" if MainModule can't be read. ReadInstancesConfig compares them
    /// with each entry's exeName and path.
    /// </summary>
    private static String processName = "Undefined";
    private static String processNameWithPath = "Undefined";

    /// <summary>
    /// Null until ReadInstancesConfig runs. After that it is either the matched instance's name or
    /// defaultCLRId.
    /// </summary>
    private static String instanceName = null;
    private static String instanceType = null;
    /// <summary>
    /// Taken from the matched instance entry. When false, InitAppDomainOnce stops before
    /// EventTracker and the threads are set up, and Common returns at its early-out.
    /// </summary>
    private static bool   isEnabled    = true;
    /// <summary>
    /// True only when the matched instance type equals TYPE_WEB. It turns on HTTP root tracking in
    /// handleURIBegin and handleURIEnd, and it picks which smartlink entry logic runs.
    /// </summary>
    private static bool   isWebInstance = false;
    /// <summary>
    /// Embedded in color strings (for example "S-7:" for ID 7) and passed to the smartlink UUID
    /// generator.
    /// </summary>
    private static int    instanceID = 0;
    
    /// <summary>
    /// Passed unchanged as the last argument of every EventTracker.HandleEvent call in this file.
    /// </summary>
    private static bool useQueueOnly = true;
    /// <summary>
    /// When stubMode is set, InitAppDomainOnce opens stubLog as a per-process file. Both
    /// LogLikeStub overloads write to it only while it is non-null.
    /// </summary>
    private static bool stubMode = false;
    private static StreamWriter stubLog = null;
    /// <summary>
    /// When set, WriteToLog skips the file logger and InitI3Log creates no logger. Many call sites
    /// also test it so they don't build log strings at all.
    /// </summary>
    public static bool disableLogger = false;
    /// <summary>
    /// Mirrors every WriteToLog line to the console, is copied to EventTracker.VerboseLevel, and
    /// makes the unload and exit handlers print their progress.
    /// </summary>
    private static bool consoleLog = false;
    /// <summary>
    /// Adds the current Windows identity to each stub log line.
    /// </summary>
    private static bool securityLog = false;
    /// <summary>
    /// When set, ExtractSQL runs an extra command on each SqlConnection to store a short caller
    /// description as the session CONTEXT_INFO.
    /// </summary>
    private static bool interpointI4sql = false;
    
    /// <summary>
    /// Read from the activity collector file and only exposed through the Threshold property here.
    /// sqlThreshold is read from collector.xml the same way.
    /// </summary>
    private static long threshold = 0;
    private static long sqlThreshold = 0;
    /// <summary>
    /// When true, HandleDB drops SQL events nested inside another SQL call (sqlRecursiveCount above
    /// 1). When false, they are reported without the SQL flag.
    /// </summary>
    private static bool sqlPruning = true;
    private static bool aSyncComm = true;
    /// <summary>
    /// Milliseconds that the unload and exit handlers block after interrupting the connection
    /// thread.
    /// </summary>
    internal static int exitDelay = 1000; //ms
    
    /// <summary>
    /// Set in InitAppDomainOnce to the AND of two configuration flags. It gates SmartlinkTrace and
    /// the IGNORE_METHOD header path in ExtractWS.
    /// </summary>
    private static bool smartlinkColroingEnabled = false;
    /// <summary>
    /// Gates color building in WriteMethod, handleSmartlinkBegin and calculateWSSmartllinkColor.
    /// </summary>
    private static bool smartlinkEnabled       = false;
    private static int  smartlinkQueueCapacity = 1000;
    private static bool writeActiveTransactions = true;
    private static int  smartlinkInterval      = 30;
    private static int  smartlinkCheckDebugInterval = 30;

    /// <summary>
    /// Passed to EventTracker in InitEventTracker: the per-event buffer size and the queue size.
    /// </summary>
    private static int eventsBufferSize     = 200;
    private static int eventsQueueBufferSize = 20000;

    /// <summary>
    /// InitI3Log may overwrite host with the site data it reads. RegisterWithCollector uses port32
    /// in a 32-bit process (IntPtr.Size 4) and port otherwise.
    /// </summary>
    private static string host = "127.0.0.1";
    private static int port32 = 20752;
    private static int port = 20755;

    /// <summary>
    /// Used by RegisterWithCollector. With the defaults there are up to 10 attempts with 60-second
    /// sleeps between them, so at most 9 sleeps, or 540 seconds.
    /// </summary>
    private static bool autoReconnect = true;
    private static int  waitBeforeReconnect = 60;
    private static int  connectionAttempts = 10;

    /// <summary>
    /// Given to each new ThreadInfo as its depth limit.
    /// </summary>
    private static int  maxDepth = 100;

    /// <summary>
    /// Rebuilt in InitAppDomainOnce as instanceName-processID_appDomainID, for example "X-4120_2".
    /// If that method returns early, it keeps defaultCLRId.
    /// </summary>
    private static String clrId = defaultCLRId;

    /// <summary>
    /// Runs RegisterWithCollector. The unload and exit handlers interrupt it through
    /// AbortConnectionManagerThread.
    /// </summary>
    private static Thread connectionManagerThread = null;
    private static Thread flushThread = null;

    /// <summary>
    /// Null until InitI3Root runs. If it is still null afterwards, tracking stops and
    /// InitAppDomainOnce skips the rest of setup.
    /// </summary>
    public static String I3Root = null;
    /// <summary>
    /// Null until InitI3Log creates it, and set back to null by the unload and exit handlers. While
    /// it is null, WriteToLog sends nothing to the file log.
    /// </summary>
    private static InfraWrappers.Logger I3Logger = null;
    /// <summary>
    /// Replaced in InitI3Log by a wrapper around I3Logger. ReadCollectorXmlConfig runs before that
    /// and therefore gets the default wrapper.
    /// </summary>
    private static Collector.Utils.LogWrapper logWrapper = new Collector.Utils.LogWrapper();

    /// <summary>
    /// Checked first in Common. Set by the PreciseDomain check, a missing root folder, a missing or
    /// failed instance lookup, a Path update failure, unload, process exit and DisableTracker.
    /// </summary>
    private static bool stopTracker = false;

    /// <summary>
    /// Loaded in InitAppDomainOnce. Common uses it to rewrite each method name before it is stored
    /// and reported.
    /// </summary>
    private static Patterns patterns = new Patterns();

    /// <summary>
    /// Null until InitAppDomainOnce creates it. It is created before InitI3Root and
    /// ReadInstancesConfig, which lower-case strings with it.
    /// </summary>
    private static CultureInfo EN_US_Culture = null;

    private static int maxQueues = 3;
    private static bool showServerSide = false;
    // Smartlink extensions
    internal static readonly string SUM_COLOR   = "S";
    /// <summary>
    /// Pieces of smartlink colors. A root color looks like "S-7:&lt;hash&gt;&lt;sequence&gt;" for
    /// instance 7; exit points append "~&lt;hash&gt;"; detail colors also append "#&lt;index&gt;".
    /// </summary>
    internal static readonly string DETAIL_COLOR = "D";
    internal static readonly string SEPERATOR = "-" ;
    internal static readonly string HASH_SEPERATOR = ":";
    internal static readonly char INDEX_SEPERATOR = '#';
    internal static readonly string INVOKED_SEPERATOR = "~";
    /// <summary>
    /// Prefix ExtractWS adds when a request's AbsolutePath doesn't already start with it.
    /// </summary>
    private static String HTTP_STR = "http://";

    /// <summary>
    /// getThreadInfo adds each ThreadInfo to newThreadInfosQueue once. allThreadInfos is only
    /// created here; the isInTheList flag on a ThreadInfo also stops it from being queued.
    /// </summary>
    public static Structures.SpecialList newThreadInfosQueue    = null;
    public static Structures.SimpleLinkedList allThreadInfos = null;
    /// <summary>
    /// Each thread has its own copy, created lazily by InitThreadOnce. The private helpers read it
    /// without null checks and rely on Common having obtained it through getThreadInfo first.
    /// </summary>
    [ThreadStatic]
    public static ThreadInfo threadInfo = null;

    /// <summary>
    /// Per-thread indent depth for WriteToLogWithHierarchy.
    /// </summary>
    [ThreadStatic]
    private static int logStackDepth = 0;
    #endregion

    #region [set & get]
    /// <summary>
    /// Plain accessors over the static fields, with no validation. Setting them after setup changes
    /// what later calls see.
    /// </summary>
    public static int ProcessID
    {
      set { Tracker.processID = value; }
      get { return Tracker.processID; }
    }

    public static String ProcessName
    {
      set { Tracker.processName = value; }
      get { return Tracker.processName; }
    }

    public static String InstanceName
    {
      set { Tracker.instanceName = value; }
      get { return Tracker.instanceName; }
    }
    public static bool IsInstanceEnabled
    {
      set { Tracker.isEnabled = value; }
      get { return Tracker.isEnabled; }
    }
    public static int InstanceID
    {
      set { Tracker.instanceID = value; }
      get { return Tracker.instanceID; }
    }

    /// <summary>
    /// LogLikeStub locks on the writer it finds here, so replacing it while other threads are
    /// logging switches the lock object as well.
    /// </summary>
    public static StreamWriter StubLog
    {
      set { Tracker.stubLog = value; }
      get { return Tracker.stubLog; }
    }

    public static bool SmartlinkEnabled
    {
      set { Tracker.smartlinkEnabled = value; }
      get { return Tracker.smartlinkEnabled; }
    }

    public static int SmartlinkQueueCapacity
    {
      set { Tracker.smartlinkQueueCapacity = value; }
      get { return Tracker.smartlinkQueueCapacity; }
    }

    public static bool WriteActiveTransactions
    {
      set { Tracker.writeActiveTransactions = value; }
      get { return Tracker.writeActiveTransactions; }
    }

    /// <summary>
    /// Both configuration readers set this from collector.xml, so a hot reload changes it too.
    /// </summary>
    public static int SmartlinkInterval
    {
      set { Tracker.smartlinkInterval = value; }
      get { return Tracker.smartlinkInterval; }
    }

    public static int SmartlinkCheckDebugInterval
    {
      set { Tracker.smartlinkCheckDebugInterval = value; }
      get { return Tracker.smartlinkCheckDebugInterval; }
    }
    
    public static String HostName
    {
      set { Tracker.host = value; }
      get { return Tracker.host; }
    }
    #endregion

    /// <summary>
    /// Thread entry point to tracking state. The first call on a thread creates the ThreadInfo; a
    /// ThreadInfo not yet queued and not in the list is added to newThreadInfosQueue. If creation
    /// failed, null is returned and Common gives up for that call.
    /// </summary>
    public static ThreadInfo getThreadInfo() {
      if (threadInfo == null)
        InitThreadOnce();
      // At that point threadInfo != null 
      // lets send ThreadInfo to communication process
      if (threadInfo != null && !threadInfo.isInTheQueue && !threadInfo.isInTheList) {
        // The flag is set before the add so that later calls on this thread don't queue the same
        // ThreadInfo again.
        threadInfo.isInTheQueue = true;
        newThreadInfosQueue.ThreadSafeAddToTail(threadInfo);
      }
      return threadInfo;
    }

    /// <summary>
    /// Doesn't create a ThreadInfo. On a thread without one, the getter returns "" and the setter
    /// does nothing.
    /// </summary>
    public static string ColoringInternal
    {
      get
      {
        if (threadInfo != null)
          return threadInfo.coloringInternal;
        else
          return "";
      }
      set
      {
        if (threadInfo != null)
          threadInfo.coloringInternal = value;
      }
    }


    #region Static Constructor
    /// <summary>
    /// Runs once per AppDomain, before any static member is first used. The first MethodBegin in a
    /// domain therefore triggers the whole setup on that calling thread.
    /// </summary>
    static Tracker()
    {
      String PRECISE_DOMAIN_NAME = "PreciseDomain";
      // The collections are created before the PreciseDomain check, so getThreadInfo can still
      // queue threads when tracking is off in that domain.
      allThreadInfos = new Structures.SimpleLinkedList();
      newThreadInfosQueue = new Structures.SpecialList();
      // In the domain named PreciseDomain none of the setup runs and nothing is tracked.
      if (PRECISE_DOMAIN_NAME.Equals(AppDomain.CurrentDomain.FriendlyName))
      {
        stopTracker = true;
        return;
      }
      // Does its own exception handling. If it stops early, stopTracker or isEnabled already hold
      // the outcome.
      InitAppDomainOnce();
      try
      {
        // Gets whatever I3Root, instanceName and clrId setup left. For a disabled instance clrId
        // is still defaultCLRId, because InitAppDomainOnce returned before building it.
        Stats.Collector.GlobalInitOnce(I3Root, instanceName, clrId);
        WriteToLog("Stats Collection initialized correctly inside tracker", 0, InfraWrappers.Level.CONFIG);
      }
      catch (Exception ex)
      {
        WriteToLog("Exception in initializing Stats collection, ex=" + ex.ToString(), 0, InfraWrappers.Level.CONFIG);
      }
    }//end static constructor
    #endregion

    /// <summary>
    /// Keeps the class from being instantiated.
    /// </summary>
    private Tracker()
    {
    }

    /// <summary>
    /// Both just flip stopTracker. EnableTracker clears it no matter which path set it, including a
    /// setup failure or unload.
    /// </summary>
    public static void DisableTracker()
    {
      stopTracker = true;
    }

    public static void EnableTracker()
    {
      stopTracker = false;
    }

    #region [properties]
    internal static bool ASyncComm
    {
      set { Tracker.aSyncComm = value; }
      get { return Tracker.aSyncComm; }
    }
    #endregion



    #region [import functions]
    /// <summary>
    /// Win32 call that changes this process's environment block; InitAppDomainOnce uses it to put
    /// the product folders in front of Path.
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
    private static extern bool SetEnvironmentVariable(string lpName, string lpValue);

    /// <summary>
    /// Native helpers. Windows also searches the folders added to Path in InitAppDomainOnce when it
    /// loads them. getProcessCPUTicksInSecs is called with processID for nearly every event.
    /// </summary>
    [DllImport("welsadex_c_utils.dll", EntryPoint = "getProcessId")]
    public static extern int getProcessId(string pName);

    [DllImport("welsadex_c_utils.dll", EntryPoint = "getProcessCPUTicksInSecs")]
    public static extern double getProcessCPUTicksInSecs(int pid);
    #endregion

    #region [low level logging]
    //to be used internaly
    public static void WriteToLog(string str, int resourceId, InfraWrappers.Level logLevel)
    {
      // Each message gets a "Thread <id>: " prefix, for example "Thread 5120: text". The file
      // logger gets it only when logging is on and I3Logger exists; the console gets it whenever
      // consoleLog is set, independently.
      int threadID = readThreadId();
      if (!disableLogger)
      {
        if (I3Logger != null)
          I3Logger.log(logLevel, resourceId, "Thread " + threadID + ": " + str);
      }

      if (consoleLog)
        Console.Out.WriteLine("Thread " + threadID + ": " + str);
    }
    #endregion

    // reading config
    private static void ReadActivityCollectorConfig()
    {
      // Loads the instance's activity collector file. An exception keeps the values already
      // assigned: defaults on first load, or the last values on a hot reload, with any fields set
      // before the failure updated.
      try
      {
        Files.ActivityCollectorXml.Init(I3Root, logWrapper, instanceName);
        Files.ActivityCollectorXml.Load();
        smartlinkEnabled       = Files.ActivityCollectorXml.AggUseSmartlink;
        threshold = Files.ActivityCollectorXml.TrackerThreshold;
        smartlinkQueueCapacity = Files.ActivityCollectorXml.SmartlinkQueueCapacity;
        // Goes through the property, which sets the same field.
        WriteActiveTransactions = Files.ActivityCollectorXml.WriteActiveTransactions;

      }
      catch (Exception ex)
      {
        WriteToLog("Using config defaults due to exception in parsing " + Files.ActivityCollectorXml.ActivityCollectorXmlFileName + " ,ex=" + ex.ToString(), 0, InfraWrappers.Level.CONFIG);
      }

    }

    // public method used for hot reloading of the agent config
    public static void HotReadCollectorXmlConfig() {
      // Refreshes only the smartlink interval from collector.xml, then the activity collector
      // values, then EventTracker's smartlink manager. Ports and other collector.xml settings are
      // not reread. A failure in the first load skips both later steps.
      try {
        Files.CollectorXml.Init(I3Root, logWrapper, "Tracker");
        Files.CollectorXml.Load();
        SmartlinkInterval  = Files.CollectorXml.SmartlinkAggInterval;
        WriteToLog("Hot reload tracker config from " + Files.CollectorXml.CollectorXmlFileName, 0, InfraWrappers.Level.CONFIG);
        ReadActivityCollectorConfig();
        EventTracker.SmartlinkManagerRefresh();
      } catch (Exception ex) {
        WriteToLog("Tracker config: Exception in parsing " + Files.CollectorXml.CollectorXmlFileName + ", ex=" + ex.ToString(), 0, InfraWrappers.Level.CONFIG);
      }
    }

    /// <summary>Read the configurattion of the local collector from collector.xml file</summary>
    public static void ReadCollectorXmlConfig()
    {
      // Copies collector.xml into the static settings. An exception partway through keeps the
      // fields already assigned and leaves the rest at their defaults. During setup I3Logger
      // doesn't exist yet, so its log line reaches only the console.
      try
      {
        Files.CollectorXml.Init(I3Root, logWrapper, "Tracker");
        Files.CollectorXml.Load();
        useQueueOnly = Files.CollectorXml.ActivityTrackerUseQueueOnly;
        stubMode = Files.CollectorXml.ActivityTrackerStubMode;
        disableLogger = Files.CollectorXml.ActivityTrackerDisableLogger;
        consoleLog = Files.CollectorXml.ActivityTrackerConsoleLog;
        securityLog = Files.CollectorXml.ActivityTrackerSecurityLog;
        interpointI4sql = Files.CollectorXml.ActivityTrackerInterpointI4SQL;
        exitDelay = Files.CollectorXml.ActivityTrackerExitDelay;
        port       = Files.CollectorXml.ActivityPort;
        port32 = Files.CollectorXml.Activity32Port;
        autoReconnect = Files.CollectorXml.ActivityTrackerAutoReconnect;
        waitBeforeReconnect = Files.CollectorXml.ActivityTrackerWaitBeforeReconnect;
        SmartlinkInterval = Files.CollectorXml.SmartlinkAggInterval;
        SmartlinkCheckDebugInterval = Files.CollectorXml.SmartlinkCheckDebugInterval;
        connectionAttempts = Files.CollectorXml.ActivityTrackerConnectionAttempts;
        sqlThreshold = Files.CollectorXml.ActivityTrackerSqlThreshold;
        sqlPruning = Files.CollectorXml.ActivityTrackerSqlPruning;
        aSyncComm = Files.CollectorXml.ActivityTrackerASyncComm;
        maxQueues = Files.CollectorXml.ActivityTrackerNumOfQueues;

        eventsBufferSize = Files.CollectorXml.ActivityTrackerEventBufferSize;
        eventsQueueBufferSize = Files.CollectorXml.ActivityTrackerEventsQueueBufferSize;
        showServerSide = Files.CollectorXml.ActivityTrackerShowServerSide;
        maxDepth = Files.CollectorXml.ActivitySampleDepth;
        WriteToLog("Read tracker config from " + Files.CollectorXml.CollectorXmlFileName, 0, InfraWrappers.Level.CONFIG);
      }
      catch (Exception ex)
      {
        WriteToLog("Tracker config: Exception in parsing " + Files.CollectorXml.CollectorXmlFileName + ", ex=" + ex.ToString(), 0, InfraWrappers.Level.CONFIG);
      }
    }

    public static void ReadInstancesConfig()
    {
      // Defaults are set before the lookup, so any failure leaves a general, non-web instance
      // named defaultCLRId with ID 0.
      instanceName = defaultCLRId;
      instanceType = Files.InstancesXml.TYPE_GENERAL;
      isWebInstance = false;
      instanceID = 0;
      try
      {
        // A non-null I4NET_INSTANCE names the instance directly; otherwise the instance is matched
        // by executable.
        String requestedInstanceName =
          Environment.GetEnvironmentVariable("I4NET_INSTANCE");

        bool isFound = false;
        Files.InstancesXml.instanceData FoundInstanceObj = Files.InstancesXml.emptyInstanceData;

        Files.InstancesXml.Init(I3Root);
        Files.InstancesXml.Load();

        // A named instance is looked up in the hash by key, and no executable matching is done.
        if (requestedInstanceName != null)
        {
          FoundInstanceObj =
            (Files.InstancesXml.instanceData)
             Files.InstancesXml.InstancesHash[requestedInstanceName];
            isFound = true;
        }
        else
        {
          // The first entry that matches wins; Hashtable enumeration order is unspecified. For
          // example, exeName "svc.exe" with path "C:\\apps\\" matches the full path
          // "c:\\Apps\\svc.exe" because both sides are lower-cased, and an empty path matches
          // svc.exe anywhere.
          foreach (Files.InstancesXml.instanceData instanceObj
           in Files.InstancesXml.InstancesHash.Values)
          {
            if (processName.ToLower(EN_US_Culture).Equals(instanceObj.exeName.ToLower(EN_US_Culture)))
            {
              if ((instanceObj.path.Equals("")) ||
                  processNameWithPath.ToLower(EN_US_Culture).Equals((instanceObj.path + instanceObj.exeName).ToLower(EN_US_Culture)))
              {
                FoundInstanceObj = instanceObj;
                isFound = true;
                break;
              }
            }
          }
        }

        if (isFound)
        {
          instanceName = FoundInstanceObj.name;
          instanceID = FoundInstanceObj.id;
          // An ID of 0 is only logged; the instance is still used.
          if (instanceID == 0)
            WriteToLog("ReadInstancesConfig: instanceId is 0 for instance " + instanceName, 0, InfraWrappers.Level.CONFIG);
          instanceType = FoundInstanceObj.type;
          isEnabled   = FoundInstanceObj.enabled;
          // Only the web type turns on HTTP root tracking. Every other type is treated as general.
          if (instanceType.Equals(Files.InstancesXml.TYPE_WEB))
          {
            isWebInstance = true;
            WriteToLog("ReadInstancesConfig: This is a Web instance", 0, InfraWrappers.Level.CONFIG);
          }
          else
            WriteToLog("ReadInstancesConfig: This is a General instance", 0, InfraWrappers.Level.CONFIG);
        }
        else
        {
          // With no matching entry, tracking stops for this AppDomain.
          WriteToLog("ReadInstancesConfig: Could not find instance for " +
            processName + " in instances.xml", 0, InfraWrappers.Level.CONFIG);
          stopTracker = true;
        }
      }
      catch (Exception exception)
      {
        WriteToLog("ReadInstancesConfig: Error while trying to find instance for " +
          processName + " in " + Files.InstancesXml.InstancesFileName + ", ex=" + exception.ToString(), 0, InfraWrappers.Level.CONFIG);
        // A failed load or lookup also stops tracking.
        stopTracker = true;
      }
    }//ReadInstancesConfig


    /// <summary>
    /// Finds the root folder. The I3_DOTNET_ROOT_FOLDER environment variable wins; otherwise the
    /// root is derived from the InprocServer32 path registered for the COM class. Messages go to
    /// Console.Error because the logger doesn't exist yet.
    /// </summary>
    public static void InitI3Root()
    {
      try
      {
        I3Root = Environment.GetEnvironmentVariable("I3_DOTNET_ROOT_FOLDER");

        if (I3Root == null)
        {
          // Only the last OpenSubKey result is checked for null. A missing intermediate key makes
          // the next call throw, and the catch below handles it.
          RegistryKey ApmDotNetCollectorKey = Registry.ClassesRoot
            .OpenSubKey("CLSID", false /*Only read the DB*/)
            .OpenSubKey("{9AB84088-18E8-42F0-8F8D-E022AE3C4517}", false /*Only read the DB*/)
            .OpenSubKey("InprocServer32", false /*Only read the DB*/);

          if (ApmDotNetCollectorKey != null)
          {
            // The registered path is trimmed, gets backslashes and is lower-cased, so the dll-name
            // search below ignores case.
            String ApmDotNetCollectorLibraryPath =
              ApmDotNetCollectorKey.GetValue("").ToString().Trim()
              .Replace("/", "\\")
              .ToLower(EN_US_Culture);

            // A result of 0 or less counts as not found; that covers -1 and a path that starts
            // with the dll name.
            if (ApmDotNetCollectorLibraryPath.IndexOf("i4np.dll") <= 0)
            {
              System.Console.Error.WriteLine("Can not find i4np.dll in :" + ApmDotNetCollectorKey.ToString());
            }
            else
            {
              char[] arValidDirSeparators = { '\\', '/' };
              //dir separator before dll name
              int dirSeparatorIndex =
              ApmDotNetCollectorLibraryPath.LastIndexOfAny(
                arValidDirSeparators);
              //we must have a dir separator
              if (dirSeparatorIndex > 0)
              {
                // Keeps everything up to and including the last separator. For
                // "c:\\a\\b\\c\\d\\i4np.dll" this gives "c:\\a\\b\\c\\d\\".
                string bin32Path = ApmDotNetCollectorLibraryPath.Substring(0, dirSeparatorIndex + 1); // "\\bin\win32\
                // The ".." segments are left in the string. The example above becomes
                // "c:\\a\\b\\c\\d\\..\\..\\..", which resolves to c:\\a.
                I3Root = bin32Path + "..\\..\\.."; // this should take care of a trailing directory separator
              }
            }
          }
          else
          {
            System.Console.Error.WriteLine("Can not open : HKEY_CLASSES_ROOT\\CLSID\\{9AB84088-18E8-42F0-8F8D-E022AE3C4517}\\InprocServer32\\");
          }
        }
      }
      catch (Exception ex) {
        Console.Error.WriteLine("Could not find I3Root, ex=" + ex.ToString());
      }
      finally
      {
        // Every path that leaves I3Root unset ends here and stops tracking, including a registry
        // path without the dll name.
        if (I3Root == null)
        {
          System.Console.Error.WriteLine("Could not locate I3Root");
          stopTracker = true;
        }
      }
    } // InitI3Root


    public static void InitI3Log()
    {
      String siteAddress;
      int sitePort;
      String errorMessage;
      try
      {
        // host is an out argument, so site data can replace the default address used for both the
        // logger and the collector URL.
        InfraWrappers.I3HttpRequestorWrapper.I3GetSiteData(I3Root,
          out siteAddress, out sitePort, out host, out errorMessage);
      }
      catch (Exception exception)
      {
        WriteToLog("Exception in I3HttpRequestorWrapper, ex=" + exception.ToString(), 0, InfraWrappers.Level.CONFIG);
      }

      // No logger is created when logging is disabled. I3Logger then stays null and WriteToLog
      // writes only to the console.
      if (!disableLogger)
      {
        try
        {
          String logger_config_name = "com.alvovio.apm.i4dotnet.collector.tracker";
          String stub_process_type = "DN";
          String stub_process_cat = "DNCOL";

          // initialize first time in a single thread environment (AppDomain static constructor)
          InfraWrappers.ProcessSettings.setI3RootFolder(I3Root);
          InfraWrappers.ProcessSettings.setAsMultiThreadedApplication();
          // Process settings are set before the LoggerConfig is built from the same type, category
          // and instanceName values.
          InfraWrappers.ProcessSettings.setProcessAgent("dotnet.collector.tracker",
                                              stub_process_type, // "DN"
                                              stub_process_cat,  // "DNCOL"
                                               "DN",  // host process type
                                              instanceName);

          InfraWrappers.LoggerConfig logger_config = new InfraWrappers.LoggerConfig(logger_config_name,
                                          stub_process_type, // "DN"
                                          stub_process_cat,  // "DNCOL"
                                          host,
                                          "DN",  // host process type
                                          instanceName);
          logger_config.setUseSubFolders(true);
          I3Logger = new InfraWrappers.Logger(logger_config);
          // Later configuration readers (patterns, hot reload) get this wrapper and log through
          // the file logger.
          logWrapper = new Collector.Utils.LogWrapper(I3Logger);
          WriteToLog("I3 Logger was configured", 0, InfraWrappers.Level.CONFIG);
        }
        catch (Exception exception)
        {
          WriteToLog("Exception in I3LoggerWrapper init, ex=" + exception.ToString(), 0, InfraWrappers.Level.CONFIG);
        }
      }
    }


    private static void InitEventTracker() {
      // AutoReconnect is set to true here regardless of the autoReconnect setting read from
      // collector.xml.
      EventTracker.EventTrackerInitialize(clrId, eventsQueueBufferSize);
      EventTracker.VerboseLevel = consoleLog;
      EventTracker.SetEventBufferSize(eventsBufferSize);
      EventTracker.AutoReconnect = true;

      // DoClrAggregation comes from the activity collector file. InitAppDomainOnce loads that file
      // before calling here.
      if (Files.ActivityCollectorXml.DoClrAggregation) {
        WriteToLog("Tracker: connecting to the local collector", 0, InfraWrappers.Level.INFO);
        EventTracker.InitAggragatorThreads(clrId); 
      }
    }


    #region [ DomainUnload/ProcessExit events handling ]
    /// <summary>
    /// Both branches do the same shutdown; consoleLog only adds console tracing. The connection
    /// thread is interrupted, this thread sleeps for exitDelay ms, and then the logger is dropped
    /// and stopTracker is set, so later Common calls in this domain return at once.
    /// </summary>
    private static void CurrentDomain_DomainUnload(object sender, EventArgs e)
    {
      if (consoleLog)
      {
        System.Console.Out.WriteLine(">>>>>>>>>>> CurrentDomain_DomainUnload: appDomainID=" + appDomainID);
        Console.Out.Flush();
        try
        {
          // sender.ToString() can throw on a null sender; that only skips the log line.
          WriteToLog("Ending Appdomain " + appDomainID + " (sender is " + sender.ToString() + ")", 0, InfraWrappers.Level.FINE);
        }
        catch
        {
          Console.Out.WriteLine("CurrentDomain_DomainUnload: Can not write to I3Log in CurrentDomain_DomainUnload");
        }
        Console.Out.WriteLine("CurrentDomain_DomainUnload: Going to abort");
        AbortConnectionManagerThread();
        Thread.Sleep(exitDelay);
        Console.Out.WriteLine("CurrentDomain_DomainUnload: After abort - disabling tracker");
      }
      else
      {
        try
        {
          WriteToLog("Ending Appdomain " + appDomainID + " (sender is " + sender.ToString() + ")", 0, InfraWrappers.Level.FINE);
        }
        catch { }
        AbortConnectionManagerThread();
        Thread.Sleep(exitDelay);
      }
      // From here on, WriteToLog writes only to the console.
      I3Logger = null;
      stopTracker = true;
    }

    /// <summary>
    /// Same sequence as the domain-unload handler, raised on process exit, and it logs at CONFIG
    /// level.
    /// </summary>
    private static void DefaultDomain_ProcessExit(object sender, EventArgs e)
    {
      if (consoleLog)
      {
        System.Console.Out.WriteLine(">>>>>>>>>>> DefaultDomain_ProcessExit: processID=" + processID + ", appDomainId=" + appDomainID);
        Console.Out.Flush();
        try
        {
          WriteToLog("Ending Process " + processID + " Appdomain=" + appDomainID + " (sender is " + sender.ToString() + ")", 0, InfraWrappers.Level.CONFIG);
        }
        catch
        {
          Console.Out.WriteLine("Can not write to I3Log in DefaultDomain_ProcessExit");
        }
        Console.Out.WriteLine("DefaultDomain_ProcessExit: Going to abort");
        AbortConnectionManagerThread();
        Thread.Sleep(exitDelay);
        Console.Out.WriteLine("DefaultDomain_ProcessExit: After abort - disabling tracker");
      }
      else
      {
        try
        {
          WriteToLog("Ending Process " + processID + " Appdomain=" + appDomainID + " (sender is " + sender.ToString() + ")", 0, InfraWrappers.Level.CONFIG);
        }
        catch
        {
        }
        AbortConnectionManagerThread();
        Thread.Sleep(exitDelay);
      }
      I3Logger = null;
      stopTracker = true;
    }

    /// <summary>
    /// Thread.Interrupt takes effect only when the thread is blocked or next blocks, for example in
    /// RegisterWithCollector's sleep between attempts. That method catches the
    /// ThreadInterruptedException and ends quietly.
    /// </summary>
    private static void AbortConnectionManagerThread()
    {
      if (connectionManagerThread == null)
      {
        WriteToLog("AbortConnectionManagerThread: connectionManagerThread is NULL exiting", 0, InfraWrappers.Level.FINE);
        return;
      }
      else
      {
        WriteToLog("AbortConnectionManagerThread: Going to interrupt Thread", 0, InfraWrappers.Level.FINE);
        connectionManagerThread.Interrupt();
        WriteToLog("AbortConnectionManagerThread: After Thread", 0, InfraWrappers.Level.FINE);
      }
    }
    #endregion

    // Registers this CLR's TrackerClient with the collector server at host:port (port32 in a
    // 32-bit process), so the collector can list and control it. A failed attempt is retried
    // after waitBeforeReconnect seconds, up to connectionAttempts times, when autoReconnect is on.
    private static void RegisterWithCollector()
    {
      // Any exception from channel setup, such as a channel with the same name already registered
      // in this domain, goes to the outer catch, and no attempt is made.
      try
      {
        // The name includes appDomainID. Port 0 lets the TCP channel pick any free port for
        // callbacks.
        IDictionary props = new Hashtable();
        props["name"] = "tracker#AD_" + appDomainID;
        props["port"] = 0;
        // Below the default priority, so the application's own channels keep carrying its calls
        props["priority"] = 0;
        ChannelServices.RegisterChannel(new TcpChannel(props, null, null), false);
        String url = "tcp://" + host + ":" + (IntPtr.Size == 4 ? port32 : port) + "/Collector";
        // With connectionAttempts 0 or less the loop never runs, and the failure message is logged
        // right away.
        for (int attempt = 1; attempt <= connectionAttempts; attempt++)
        {
          try
          {
            // GetObject only builds a proxy. Network errors first show up in the Register call
            // below and are counted as a failed attempt.
            Protocol.ICollectorServer collector = (Protocol.ICollectorServer)Activator.GetObject(typeof(Protocol.ICollectorServer), url);
            if (collector.Register(EventTracker.LocalTrackerClient))
            {
              WriteToLog("Registered CLR " + clrId + " with the collector at " + url, 0, InfraWrappers.Level.CONFIG);
              return;
            }
            // A refusal (Register returning false) is treated like a failed attempt and retried.
            WriteToLog("The collector at " + url + " refused CLR " + clrId, 0, InfraWrappers.Level.CONFIG);
          }
          catch (ThreadInterruptedException)
          {
            // Rethrown past the per-attempt catch so an interrupt ends the loop. The outer catch
            // then swallows it.
            throw;
          }
          catch (Exception ex)
          {
            WriteToLog(TRACKER_CONNECTION_WARN_MSG, TRACKER_CONNECTION_WARN_ID, InfraWrappers.Level.WARNING);
            WriteToLog("Registration attempt " + attempt + " with " + url + " failed, ex=" + ex.ToString(), 0, InfraWrappers.Level.CONFIG);
          }
          // With autoReconnect off there is one attempt. With connectionAttempts 3 there are
          // attempts 1, 2 and 3 and two sleeps.
          if (!autoReconnect || attempt == connectionAttempts)
            break;
          // The setting is in seconds. The sleep can be interrupted by the unload and exit
          // handlers.
          Thread.Sleep(waitBeforeReconnect * 1000);
        }
        // Reached only when no attempt succeeded.
        WriteToLog(TRACKER_CONNECTION_FAIL_MSG, TRACKER_CONNECTION_FAIL_ID, InfraWrappers.Level.SEVERE);
      }
      catch (ThreadInterruptedException)
      {
      }
      catch (Exception ex)
      {
        WriteToLog("Exception in registering with the collector, ex=" + ex.ToString(), 0, InfraWrappers.Level.CONFIG);
      }
    }

    #region [properties]
    /// <summary>
    /// Plain accessors; this file only writes threshold from configuration.
    /// </summary>
    internal static long Threshold
    {
      get { return Tracker.threshold; }
      set { Tracker.threshold = value; }
    }

    internal static long SqlThreshold
    {
      get { return Tracker.sqlThreshold; }
      set { Tracker.sqlThreshold = value; }
    }

    internal static bool StubMode
    {
      get { return Tracker.stubMode; }
      set { Tracker.stubMode = value; }
    }
    #endregion

    #region [InitAppDomainOnce]
    private static void InitAppDomainOnce()
    {
      // The handlers are attached before anything that can fail, so unload and exit cleanup runs
      // even if the rest of setup throws.
      AppDomain.CurrentDomain.DomainUnload += new EventHandler(CurrentDomain_DomainUnload);
      AppDomain.CurrentDomain.ProcessExit += new EventHandler(DefaultDomain_ProcessExit);
      try
      {
        // Must exist before InitI3Root and ReadInstancesConfig, which lower-case with it.
        EN_US_Culture = new CultureInfo("en-US");

        processID = System.Diagnostics.Process.GetCurrentProcess().Id;
        appDomainID = System.Threading.Thread.GetDomainID();

        // MainModule is null if the application is being run from SQL Server 2005 (e.g. via CLR)
        try
        {
          // If reading the module fails, both names stay "Undefined". The exe-name lookup then
          // matches nothing unless I4NET_INSTANCE names the instance.
          processName = System.Diagnostics.Process.GetCurrentProcess().MainModule.ModuleName;
          processNameWithPath = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
        }
        catch
        {
        }
        // The logger doesn't exist yet, so this and the other early lines reach only the console.
        WriteToLog("InitAppDomainOnce started, processID=" + processID + " appDomainID=" + appDomainID, 0, InfraWrappers.Level.CONFIG);

        // Modify to "Path" to let an application know where to load DLLs from
        InitI3Root();  //init I3Root
        // Without a root folder nothing else is set up; InitI3Root has already set stopTracker.
        if (I3Root != null)
        {
          try
          {
            string path = Environment.GetEnvironmentVariable("Path");
            WriteToLog("Before changing path - the old path: " + path, 0, InfraWrappers.Level.CONFIG);
            // For I3Root "c:\\a" the new value starts
            // "c:\\a\\products\\dotnet\\bin\\win32\\;c:\\a\\products\\dotnet\\bin\\;" followed by
            // the old Path.
            path = I3Root + "\\products\\dotnet\\bin\\win32\\;" + I3Root + "\\products\\dotnet\\bin\\;" + path;
            bool status = SetEnvironmentVariable("Path", path);
            WriteToLog("status: " + status + " for dynamic change of Path to: " + path, 0, InfraWrappers.Level.CONFIG);
          }
          catch (Exception ex)
          {
            WriteToLog("Exception in setting new DLL path, ex=" + ex.ToString(), 0, InfraWrappers.Level.CONFIG);
            // A failure here stops tracking, but the remaining setup below still runs.
            stopTracker = true;
          }

          // Order matters. instanceName must be known before InitI3Log and the activity collector
          // file are used, and disableLogger must be read from collector.xml before InitI3Log
          // decides whether to create a logger.
          ReadInstancesConfig();
          ReadCollectorXmlConfig();
          InitI3Log();
          string path2 = Environment.GetEnvironmentVariable("Path");
          WriteToLog("New path: " + path2, 0, InfraWrappers.Level.CONFIG);
          WriteToLog("Infra path: " + I3Root + @"\infra\bin;", 0, InfraWrappers.Level.CONFIG);

          // A disabled instance gets no patterns, EventTracker, flush thread or collector
          // registration, and Common ignores every call.
          if (!isEnabled)
          {
            WriteToLog("Instance is disabled", 0, InfraWrappers.Level.CONFIG);
            return;
          }


          patterns.ReadPatternsConfig(I3Root, logWrapper);
          WriteToLog("I3Root is: " + I3Root, 0, InfraWrappers.Level.CONFIG);
          WriteToLog("Selected instance:  instanceName=" + instanceName +
             " instanceID=" + instanceID + " instanceType=" + instanceType, 0, InfraWrappers.Level.CONFIG);
          Files.CollectorXml.WriteConfig();
          WriteToLog("Tracker config: useQueue=" + useQueueOnly + ", stubMode=" + stubMode + ", disableLogger=" +
               disableLogger + ", consoleLog=" + consoleLog + ", securityLog=" + securityLog +
               ", interpointI4sql=" + interpointI4sql + ", asyncComm=" + aSyncComm, 0, InfraWrappers.Level.CONFIG);

          // For instance "X", process 4120 and domain 2 this yields "X-4120_2". EventTracker,
          // aggregation and registration all use this value.
          clrId = instanceName + "-" + processID + "_" + appDomainID;
          WriteToLog("Process Name: " + processName + "path " + processNameWithPath + " processID: " + processID + " CLR_ID: " + clrId, 0, InfraWrappers.Level.CONFIG);
          if (stubMode)
          {
            try
            {
              if (I3Root != null)
              {
                // Example file name: "<root>\\logs\\Tracker_svc.exe#4120_2.log".
                // StreamWriter(path) replaces an existing file rather than appending.
                stubLog = new StreamWriter(I3Root + "\\logs\\Tracker_" + processName + "#" + processID + "_" + appDomainID + ".log");
                WriteToLog("Working with STUB MODE", 0, InfraWrappers.Level.CONFIG);
              }
            }
            catch (Exception ex)
            {
              WriteToLog("Exception in creating stub log, ex=" + ex.ToString(), 0, InfraWrappers.Level.CONFIG);
              stubLog = null;
            }
          }

          try
          {
            // Common takes every event timestamp from I3Clock, so it needs the root folder first.
            InfraWrappers.I3Clock.SetI3RootFolder(I3Root);
          }
          catch (Exception ex)
          {
            WriteToLog("Exception in I3Clock init , ex=" + ex.ToString(), 0, InfraWrappers.Level.CONFIG);
          }

          WriteToLog("I3Root is: " + I3Root, 0, InfraWrappers.Level.CONFIG);
          WriteToLog("Selected instance:  instanceName=" + instanceName +
           " instanceID=" + instanceID + " instanceType=" + instanceType, 0, InfraWrappers.Level.CONFIG);
          WriteToLog("Process Name: " + processName + " processID: " + processID + " CLR_ID: " + clrId, 0, InfraWrappers.Level.CONFIG);

          // Loaded before the smartlink flag below and before InitEventTracker, which both read
          // the activity collector values.
          ReadActivityCollectorConfig();
          smartlinkColroingEnabled = Files.ActivityCollectorXml.AggUseSmartlink && Files.CollectorXml.ActivityTrackerSmartlink;

          WriteToLog("Tracker Activity config:  "
          + "port=" + port + ", "
          + "connectionAttempts=" + connectionAttempts + ", "
          + "autoReconnect=" + autoReconnect + ", "
          + "waitBeforeReconnect=" + waitBeforeReconnect + ", "
          + "threshold=" + threshold + ", "
          + "sqlThreshold=" + sqlThreshold + ", "
          + "sqlPruning=" + sqlPruning + ", "
          + "maxDepth=" + maxDepth + ", "
          + "eventsBufferSize=" + eventsBufferSize + ", "
          + "maxQueues=" + maxQueues, 0, InfraWrappers.Level.CONFIG);

          Aggregator.Config.InitClr(instanceName);

          try
          {
            // A failure here is logged, and the threads below are still started.
            InitEventTracker();

          }
          catch (Exception ex)
          {
            WriteToLog("Exception in InitEventTracker, ex=" + ex.ToString(), 0, InfraWrappers.Level.CONFIG);
          }


          try
          {
            // Background threads don't keep the process alive. The thread name carries the domain
            // ID so threads from several domains can be told apart.
            EventFlushThread flushThreadInstance = new EventFlushThread();
            flushThread = new Thread(new ThreadStart(flushThreadInstance.Run));
            flushThread.IsBackground = true;
            flushThread.Name = "eventFlushThread#AD_" + appDomainID;
            flushThread.Start();
          }
          catch (Exception ex)
          {
            WriteToLog("Exception in creating connectionManagerl, ex=" + ex.ToString(), 0, InfraWrappers.Level.CONFIG);
          }
          // Started last, after EventTracker is set up, because registration passes
          // EventTracker.LocalTrackerClient to the collector.
          connectionManagerThread = new Thread(new ThreadStart(RegisterWithCollector));
          connectionManagerThread.IsBackground = true;
          connectionManagerThread.Name = "connectionManagerThread#AD_" + appDomainID;
          connectionManagerThread.Start();
          WriteToLog("End of InitAppDomainOnce: threadID=" + readThreadId() + "AppDomain=" +
                appDomainID, 0, InfraWrappers.Level.CONFIG);
        }
      }
      catch (Exception exception)
      {
        WriteToLog("Exception in InitAppDomainOnce *****, ex=" + exception.ToString(), 0, InfraWrappers.Level.CONFIG);
      }
    }//InitAppDomainOnce
    #endregion

    #region [InitThreadOnce]
    /// <summary>
    /// Uses the OS thread ID from AppDomain.GetCurrentThreadId, falling back to 0 on failure. It
    /// feeds log prefixes and ThreadInfo's threadID.
    /// </summary>
    public static int readThreadId()
    {
      try
      {
        return System.AppDomain.GetCurrentThreadId();
      }
      catch (Exception)
      {
        return 0;
      }
    }
    private static void InitThreadOnce()
    {
      try
      {
        // If construction throws, the catch leaves threadInfo null, and getThreadInfo returns null
        // for this call.
        if (threadInfo == null)
        {
          int currThreadId = readThreadId();

          if (threadInfo == null) {
            threadInfo = new ThreadInfo(currThreadId, maxDepth);
            // queue initiation and thread registration moved to getThreadInfo() method
          }

          // A new ThreadInfo starts with no pending URI, no HTTP state, an empty sequence number
          // and an empty color.
          threadInfo.needToWriteURI = false;
          threadInfo.httpState = HttpStateType.None;
          threadInfo.sequenceNumber = "";
          threadInfo.coloringInternal = "";

          WriteToLog("In InitThreadOnce, processID=" + processID + "" + " appDomainId=" + appDomainID + "" +
                               " threadID=" + currThreadId, 0, InfraWrappers.Level.FINE);
          WriteToLog("Is Thread pool thread? " + System.Threading.Thread.CurrentThread.IsThreadPoolThread, 0, InfraWrappers.Level.FINE);

          WriteToLog("End of init for thread: " + currThreadId + " appDomainID:" +
                 appDomainID, 0, InfraWrappers.Level.FINE);
        }
      }
      catch (Exception exception)
      {
        WriteToLog("Exception in InitThreadOnce, ex=" + exception.ToString(), 0, InfraWrappers.Level.CONFIG);
      }
    }
    #endregion

    #region [ ExtractSQL & ExtractWS ]

    /// <summary>
    /// Returns four comma-separated fields for CONTEXT_INFO, for example "/orders/list.aspx,user, ,
    /// ". The fallback is "undefined, , , ". An exception here is swallowed by ExtractSQL's catch
    /// around the command.
    /// </summary>
    private static string GetInterpointStr()
    {
      if (threadInfo.httpContext == null ||
          threadInfo.httpContext.Request == null ||
          threadInfo.httpContext.Request.Url == null)
        return "undefined, , , ";
      else
      {
        return threadInfo.httpContext.Request.Url.LocalPath + "," +
          threadInfo.httpContext.User.Identity.Name + ", , ";
      }
    } // GetInterpointStr

    // Extract SQL statement from IDBCommand object.
    // Return false if it's not SQL or SQL returns empty string
    private static string ExtractSQL(Protocol.Utils.EventTypes eventType, Object obj, ref bool hasSQL,
                           ref string databaseText, ref string connString)
    {
      // Accepts an IDbCommand, an IDbDataAdapter (through its SelectCommand) or an IDbConnection.
      // Other objects give " " with hasSQL false. results starts as a single space, so only a
      // command whose trimmed text is empty counts as no SQL.
      hasSQL = false;
      try
      {

        string results = " ";
        connString = " ";
        databaseText = " ";
        IDbCommand theAction = obj as IDbCommand;
        if (null == theAction)
        {
          IDbDataAdapter theAdapter = obj as IDbDataAdapter;
          if (null == theAdapter)
          {
            IDbConnection theconection = obj as IDbConnection;
            if (null == theconection)
            {
              // Not an interesting type.
              databaseText = " ";
              return " ";
            }
            else
            {
              // A connection with a non-empty connection string is reported as "Open Connection "
              // with its database name.
              connString = theconection.ConnectionString;
              databaseText = theconection.Database;
              if (!connString.Equals(""))
              {
                results = "Open Connection ";
              }
            }
          }
          else
          {
            theAction = theAdapter.SelectCommand;
          }
        }
        // Got to here, must be an IDBCommand object, is it SQL?

        if (null != theAction)
        {
          // A command without a Connection throws here, and the catch reports no SQL.
          results = theAction.CommandText.Trim();
          connString = theAction.Connection.ConnectionString;
          databaseText = theAction.Connection.Database;
          if (interpointI4sql)
          {
            try
            {
              SqlConnection csql = theAction.Connection as SqlConnection;
              if (csql != null)
              {
                String tmp;
                if (isWebInstance)
                {
                  tmp = GetInterpointStr();
                } else
                  tmp = processName + ", , , ";
                // Stores the description, cast to varbinary(128), as the session's CONTEXT_INFO on
                // the same connection. It runs for both Begin and End events. Any failure, such as
                // a closed connection, is ignored.
                SqlCommand cmd = new SqlCommand("DECLARE @BinVar varbinary(128) ; SET @BinVar = CAST( @Info AS varbinary(128) ) ; SET CONTEXT_INFO @BinVar", csql);
                // A general instance sends processName, for example "svc.exe, , , ". A web
                // instance sends the request path and user.
                cmd.Parameters.Add("@Info", SqlDbType.VarChar, 128).Value = tmp;
                cmd.ExecuteNonQuery();
              }
            }
            catch
            {
            }
          }
        }

        // here we have valid SQL
        if (results.Equals(""))
        {
          databaseText = " ";
          connString = " ";
          return " ";
        }

        hasSQL = true;
        // End events carry only the placeholders "SQL", "DB" and "CONN"; the real text, database
        // and connection string go with the Begin event.
        if (eventType == Protocol.Utils.EventEnd)
        {
          databaseText = "DB";
          connString = "CONN";
          return "SQL";
        }
        else
          return results;
      }
      catch (Exception exception)
      {
        hasSQL = false;
        if (!disableLogger)
          WriteToLog("Exception in ExtractSQL: " + exception.StackTrace, 0, InfraWrappers.Level.FINE);
        return " ";
      }
    }

    // Extract service URL and method name from web service.
    private static void ExtractWS(Object obj, Protocol.Utils.EventTypes eventType, ref Protocol.Utils.MethodTypes invocationType,
                out string webServiceType, out string webServiceMethod, out bool isWebService,
                ref string webServiceUrl, ref bool shouldReport)
    {
      // Handles two client kinds. An HttpWebRequest gets the thread color as a header; an
      // HttpWebClientProtocol takes its method name from the stack. shouldReport turns false only
      // on the IGNORE_METHOD path. isWebService is true only when the call is the outermost exit
      // point.
      ThreadInfo threadInfo = Tracker.threadInfo; // use a local variable instead of class field for faster referencing
      isWebService = false;
      webServiceType = " ";
      webServiceMethod = " ";
      shouldReport = true;

      try
      {
        HttpWebRequest httpRequest = obj as HttpWebRequest;
        if (httpRequest != null)
        {
          // On this path the header is added at most once per request and no event is produced.
          if (smartlinkColroingEnabled && threadInfo.methodName.StartsWith(IGNORE_METHOD)) {  
            if (httpRequest.Headers.Get(I3_HEADER) == null) {
              httpRequest.Headers.Add(I3_HEADER, threadInfo.coloringInternal);
              if (threadInfo.incomingColoring.StartsWith(DETAIL_COLOR)) {
                // Detail colors carry a rolling index, so 999 wraps to 0.
                threadInfo.coloringIndex = (threadInfo.coloringIndex + 1) % 1000;
              }
            }
            shouldReport = false;
            return;
          }
          
          StringBuilder sb = new StringBuilder(50);
          if (!httpRequest.RequestUri.AbsolutePath.StartsWith(HTTP_STR)) {
            sb.Append(HTTP_STR).Append(httpRequest.RequestUri.Host).Append(httpRequest.RequestUri.AbsolutePath);
          } else {
            sb.Append(httpRequest.RequestUri.AbsolutePath);
          }
          String serviceUrl = sb.ToString();

          webServiceType = threadInfo.typeName;
          webServiceMethod = threadInfo.methodName;
          webServiceUrl = serviceUrl;

          if (webServiceMethod.Equals(""))
            return;

          // A nested exit point makes this return false after invocationType has been set to
          // Other, so WriteMethod reports a plain event.
          if (!isWebServiceMethod(eventType, ref invocationType, webServiceType, webServiceMethod, ref webServiceUrl, true))
            return;
          httpRequest.Headers.Add(I3_HEADER, threadInfo.coloringInternal);
          if (threadInfo.incomingColoring.StartsWith(DETAIL_COLOR)) {
            threadInfo.coloringIndex = (threadInfo.coloringIndex + 1) % 1000;
          }

          isWebService = true;
        }
        else
        {
          // SOAP proxies get no header here; the type and method names come from the call stack.
          System.Web.Services.Protocols.HttpWebClientProtocol httpWebClientProtocol = obj as System.Web.Services.Protocols.HttpWebClientProtocol;
          if (httpWebClientProtocol == null)
            return;

          webServiceUrl = httpWebClientProtocol.Url;
          webServiceMethod = GetWebServiceMethodNameForHttpWebClientProtocol(out webServiceType);
          if (webServiceMethod.Equals(""))
            return;

          if (!isWebServiceMethod(eventType, ref invocationType, webServiceType, webServiceMethod, ref webServiceUrl, false))
            return;
          isWebService = true;
        }
      }
      catch (Exception exception)
      {
        isWebService = false;
        if (!disableLogger)
          WriteToLog("Exception in Web Service extraction: " + exception.StackTrace, 0, InfraWrappers.Level.FINE);
      }
    } // ExtractWS

    /// <summary>
    /// The nesting check updates the exit-point counter. The color is recalculated only for the
    /// outermost exit point, on both its Begin and its End.
    /// </summary>
    private static bool isWebServiceMethod(Protocol.Utils.EventTypes eventType, ref Protocol.Utils.MethodTypes invocationType, String webServiceType, 
                                           String webServiceMethod, ref String webServiceUrl, bool isHttpWebRequest) {
      if (!isFirstExitPointInCallingStack(eventType, ref invocationType, webServiceType, webServiceMethod, webServiceUrl)) {
        if (!disableLogger)
          WriteToLog("isWebServiceMethod: WebService type changed to Other:" + webServiceMethod, 0, InfraWrappers.Level.FINE);
        return false;
      }
      calculateWSSmartllinkColor(webServiceType, webServiceMethod);
      return true;
    }

    private static bool isFirstExitPointInCallingStack(Protocol.Utils.EventTypes eventType, ref Protocol.Utils.MethodTypes invocationType, 
                                                       String webServiceType, String webServiceMethod, String webServiceUrl) {
      // The counter goes up on every Begin and down on every End. Only Begin at count 1 or End at
      // count 0 qualifies. For example, a proxy Begin counts 1 (reported), an inner HttpWebRequest
      // Begin counts 2 (Other), its End counts 1 (Other) and the proxy End counts 0 (reported).
      // HandleRemoting changes the same counter.
      ThreadInfo threadInfo = Tracker.threadInfo; // use a local variable instead of class field for faster referencing
      if (eventType == Protocol.Utils.EventBegin) {
        threadInfo.exitPointInvocationCoutInStack++;
      }
      else {
        threadInfo.exitPointInvocationCoutInStack--;
      }
      if (!(((eventType == Protocol.Utils.EventBegin) && (threadInfo.exitPointInvocationCoutInStack == 1)) ||
            ((eventType == Protocol.Utils.EventEnd) && (threadInfo.exitPointInvocationCoutInStack == 0)))) {
        invocationType = Protocol.Utils.Other;
        if (!disableLogger)
          WriteToLog("Ignoring Web Service, set to Other. exitPointInvocationCoutInStack=" + threadInfo.exitPointInvocationCoutInStack + ", " +
                               "webServiceMethod=" + webServiceMethod + ",webServiceUrl=" + webServiceUrl, 0, InfraWrappers.Level.FINE);
        return false;
      }
      return true;
    }

    private static string GetWebServiceMethodNameForHttpWebClientProtocol(out string webServiceType) {
      // Searches the stack through Utils with its own depth and prefix arguments, and also returns
      // the declaring type.
      return Utils.GetWebServiceMethodFromStackTrace(threadInfo, 6, "Invoke_", out webServiceType);
    }

    // Modify threadInfo's coloringInternal field correctly before sending a notification about a WS
    private static void calculateWSSmartllinkColor(String webServiceType, String webServiceMethod) {
      // With detail color "D..." the result is incoming + "~" + hash + "#" + index. With no
      // incoming color the thread becomes a new root: "S~" + hash + a fresh sequence number.
      // Otherwise it is incoming + "~" + hash. With smartlink off, coloringInternal keeps its
      // previous value.
      ThreadInfo threadInfo = Tracker.threadInfo; // use a local variable instead of class field for faster referencing
      if (smartlinkEnabled) {
        if (threadInfo.incomingColoring.StartsWith(DETAIL_COLOR))
        {
          threadInfo.coloringInternal = threadInfo.incomingColoring + INVOKED_SEPERATOR + 
                                        Base64.encodeLong(Hashing.hashKey(Utils.classMethodToString(webServiceType, webServiceMethod))) + INDEX_SEPERATOR + 
                                        threadInfo.coloringIndex.ToString();
        }
        else if (threadInfo.incomingColoring.Equals(""))
        { 
          threadInfo.incomingColoring = SUM_COLOR;
          threadInfo.sequenceNumber = SmartlinkNode.SEPARATOR_SEQUENCE_NUMBER + SmartlinkUUIDGenerator.generateSmartlinkUUID(instanceID);
          threadInfo.coloringInternal = threadInfo.incomingColoring + INVOKED_SEPERATOR + 
                                        Base64.encodeLong(Hashing.hashKey(Utils.classMethodToString(webServiceType, webServiceMethod))) + threadInfo.sequenceNumber;
        } else
           threadInfo.coloringInternal = threadInfo.incomingColoring + INVOKED_SEPERATOR + 
                                         Base64.encodeLong(Hashing.hashKey(Utils.classMethodToString(webServiceType, webServiceMethod)));
      }
    }
    #endregion

    #region  [HandleRegularWcf - separated for method optimization]
    /// <summary>
    /// The remote address comes from a RemoteAddress property read by reflection, and the service
    /// names come from the stack. The method reports its own WS event with tempColor and clears
    /// shouldReport. On an exception shouldReport goes back to true, and WriteMethod reports a
    /// generic WCF event.
    /// </summary>
    private static void HandleRegularWcf(Protocol.Utils.EventTypes eventType, Object obj, String tempColor, ref bool shouldReport) {
      string addr = " ";
      try {
        System.Type oclass = obj.GetType();

        PropertyInfo pRemoteAddr = oclass.GetProperty("RemoteAddress");

        if (pRemoteAddr != null) {
          // addr stays " " when the type has no RemoteAddress property. It fills both URL fields
          // of the event.
          addr = pRemoteAddr.GetValue(obj, null).ToString();
        }

        // this is where the network is being left by the event
        String serviceType;
        String serviceMethod = Utils.GetWebServiceMethodFromStackTrace(threadInfo, 10, "InvokeWcf_", out serviceType);

        shouldReport = false;
        Protocol.Event mevent = new Protocol.Event(threadInfo.invokeQueue, eventType, threadInfo.currentTime, 0, Protocol.Utils.WS,
                                                 threadInfo.threadID, serviceType, serviceMethod,
                                                 addr, addr, " ",
                                                 Tracker.getProcessCPUTicksInSecs(Tracker.processID), " ", " ", " ",
                                                 EventTracker.GenerateEventID(),
                                                 tempColor, true);
        EventTracker.HandleEvent(mevent, threadInfo.currentTicks, useQueueOnly);
      } // try
      catch (Exception exception) {
        shouldReport = true;
        if (!disableLogger)
          WriteToLog("Exception in Web Service extraction: " + exception, 0, InfraWrappers.Level.FINE);
      }
    } // HandleWcf
  #endregion

    #region [HandleWcfRestAsync - handling WCF REST requests]
    /// <summary>
    /// Two-phase handling. HandleRequest's Begin saves the incoming color and URI, and its End
    /// clears them. A later DispatchOperationRuntime.InvokeBegin then reports one HTTP-format event
    /// per Begin and End, using those saved values. HandleRequest itself is never reported.
    /// </summary>
    private static void HandleWcfRestAsync(Protocol.Utils.EventTypes eventType, Object obj, ref bool shouldReport, 
                                           ref Protocol.Utils.MethodTypes invocationType) {
      try {
        if (threadInfo.methodName.StartsWith("HandleRequest") &&
          threadInfo.typeName.Equals("System.ServiceModel.Activation.HostedHttpRequestAsyncResult")) {
          
          shouldReport = false;

          if (eventType == Protocol.Utils.EventBegin) {
            // In case we got here from different request on the same thread, ResetManagerSavedInfo
            if (threadInfo.isAsyncWcf) {
              if (!disableLogger)
                WriteToLog("HandleWcfRestAsync: *** Warning - WCF info was not empty when HostedHttpRequestAsyncResult.HandleRequest was called", 0, InfraWrappers.Level.FINE);
              ResetWcfSavedInfo();
            }

            // Save the coloring and uri and put the values to the thread in a later state.
            String uri;
            String i4WebColor;

            ExtractWCFWebColorAndUri(threadInfo.typeName, threadInfo.methodName, obj, out i4WebColor, out uri);

            // Without a color, nothing is saved. The later InvokeBegin then falls back to a plain
            // event of type Other.
            if (null == i4WebColor) {
              if (!disableLogger)
                WriteToLog("HandleWcfRestAsync: Unable to extract i4web color - WCF Rest will be ignored", 0, InfraWrappers.Level.FINE);
              return;
            }
            threadInfo.incomingColoring = i4WebColor;
            threadInfo.isAsyncWcf = true;
            threadInfo.wcfUri = uri;

            if (!disableLogger)
              WriteToLog("HandleWcfRestAsync: saving data for later...", 0, InfraWrappers.Level.FINE);
          } // if Begin
          else {
            ResetWcfSavedInfo();
          }
        }

        else if (threadInfo.methodName.StartsWith("InvokeBegin") &&
                 threadInfo.typeName.Equals("System.ServiceModel.Dispatcher.DispatchOperationRuntime")) {
          // Without a saved HandleRequest, this is reported as a normal event of type Other.
          if (!threadInfo.isAsyncWcf) {
            if (!disableLogger && threadInfo.incomingColoring != "")
              WriteToLog("HandleWcfRestAsync: *** Warning - got to DispatchOperationRuntime.InvokeBegin before HostedHttpRequestAsyncResult.HandleRequest", 0, InfraWrappers.Level.FINE);

            shouldReport = true;
            invocationType = Protocol.Utils.Other;
            return;
          }

          // Extract method full name
          ExtractAsyncWcfTypeAndMethod(obj, out threadInfo.typeName, out threadInfo.methodName);

          // typeName and methodName now hold the invoked service method, or null if reflection
          // found nothing. For header color "X" and instance 7 the color becomes "X-7:" + hash.
          threadInfo.coloringInternal = threadInfo.incomingColoring + SEPERATOR + instanceID + HASH_SEPERATOR +
                                        Base64.encodeLong(Hashing.hashKey(Utils.classMethodToString(threadInfo.typeName, threadInfo.methodName)));
          shouldReport = false;
          if (!disableLogger)
            WriteToLog("ExtractWcfRestAsync: Finished extracting all data: " + getCollectedWcfRestDataAsString(), 0, InfraWrappers.Level.FINE);

          // Send notification (HTTP API notification format)
          Protocol.Event notification = new Protocol.Event(threadInfo.invokeQueue, eventType, threadInfo.currentTime, 0, Protocol.Utils.HTTP,
                                                           threadInfo.threadID, threadInfo.typeName, threadInfo.methodName,
                                                           threadInfo.wcfUri, threadInfo.wcfUri, " ",
                                                           Tracker.getProcessCPUTicksInSecs(Tracker.processID), " ", " ", " ",
                                                           EventTracker.GenerateEventID(),
                                                           threadInfo.coloringInternal, true);
          EventTracker.HandleEvent(notification, threadInfo.currentTicks, useQueueOnly);
        }
      } // try
      catch (Exception exception) {
        if (!disableLogger)
          WriteToLog("Exception in WCF Restful Service extraction: " + exception, 0, InfraWrappers.Level.FINE);
      } // catch
    }

    // This method searches through known .NET fields for the full method name of an invoked WCF method.
    private static void ExtractAsyncWcfTypeAndMethod(Object obj, out String wcfType, out String wcfMethodName) {
      // Follows Invoker, then Method, by reflection. A method on Shop.OrderService gives the type
      // "AsyncInvokedWcf__Shop.OrderService". Any missing link leaves both outputs null.
      wcfMethodName = null;
      wcfType = null;

      try {
        // System.ServiceModel.Dispatcher.DispatchOperationRuntime.invoker
        Object ejbDispatchOperationRuntime = Utils.GetPropertyUsingReflaction(obj, "System.ServiceModel.Dispatcher.DispatchOperationRuntime", "System.ServiceModel", "Invoker");

        if (ejbDispatchOperationRuntime == null) {
          return;
        }

        // System.ServiceModel.Dispatcher.SyncMethodInvoker.method
        Object ejbSyncMethodInvoker = Utils.GetPropertyUsingReflaction(ejbDispatchOperationRuntime, "System.ServiceModel.Dispatcher.SyncMethodInvoker", "System.ServiceModel", "Method");

        if (ejbSyncMethodInvoker == null) {
          return;
        }

        MethodInfo ejbMethodInfo = ejbSyncMethodInvoker as MethodInfo;

        if (null != ejbMethodInfo) {
          wcfMethodName = Utils.GetMethodNameAndParams(null, ejbMethodInfo);
          wcfType = "AsyncInvokedWcf__" + ejbMethodInfo.DeclaringType.FullName;
        }
      } catch (Exception exception) {
        if (!disableLogger)
          WriteToLog("ExtractWcfTypeAndMethod - Faild to extract WCF full method name: " + exception, 0, InfraWrappers.Level.CONFIG);
      }
    }
    #endregion

    #region [ExtractWCFWebColorAndUri]
    /// <summary>
    /// Reads the Application property, treats it as an HttpApplication and takes the request's
    /// I4WebColoring header and Path. Any other value makes the cast give null; the exception is
    /// caught and both outputs stay null.
    /// </summary>
    private static void ExtractWCFWebColorAndUri(String scope, String method, Object obj, out String i4webColor, out String uri) {
      uri = null;
      i4webColor = null;

      try {
        // Extract System.ServiceModel.Activation.HostedHttpRequestAsyncResult.application.request.headers
        Object ejbRequestAsyncResult = Utils.GetPropertyUsingReflaction(obj, "System.ServiceModel.Activation.HostedHttpRequestAsyncResult", "System.ServiceModel.Activation", "Application");

        if (null == ejbRequestAsyncResult) {
          return;
        }

        HttpApplication httpApplication = ejbRequestAsyncResult as HttpApplication;
        HttpRequest httpRequest = httpApplication.Context.Request;
        NameValueCollection headers = httpRequest.Headers;

        if (headers != null) {
          i4webColor = headers["I4WebColoring"];
          if (!disableLogger)
            WriteToLog("ExtractWCFWebColor - Extracted I4web Coloring: '" + i4webColor + "'", 0, InfraWrappers.Level.CONFIG);
        } // if 

        uri = httpRequest.Path;
        if (!disableLogger)
          WriteToLog("ExtractWCFWebColor - Extracted Uri: '" + uri + "'", 0, InfraWrappers.Level.CONFIG);

      } // try
      catch (Exception exception) {
        if (!disableLogger)
          WriteToLog("ExtractWCFWebColor - Faild to extract I4WebColoring: " + exception, 0, InfraWrappers.Level.CONFIG);
      } // catch
    }
    #endregion

    #region [some small methods]
    /// <summary>
    /// Builds the summary line that HandleWcfRestAsync logs.
    /// </summary>
    private static string getCollectedWcfRestDataAsString() {
      return "Full method name = " + Utils.classMethodToString(threadInfo.typeName, threadInfo.methodName)
              + ", uri = " + threadInfo.wcfUri + ", color = " + threadInfo.coloringInternal;
    }

    /// <summary>
    /// Leaves incomingColoring in place; handleSmartlinkEnd clears it when the thread's outermost
    /// call ends.
    /// </summary>
    private static void ResetWcfSavedInfo() {
      threadInfo.isAsyncWcf = false;
      threadInfo.wcfUri = null;
    }


    /// <summary>
    /// &amp;&amp; binds tighter than ||, so this is true exactly when one of the two pairs in
    /// HandleWcfRestAsync matches.
    /// </summary>
    private static bool IsRestAsyncWcf() {
      return threadInfo.methodName.StartsWith("HandleRequest") &&
          threadInfo.typeName.Equals("System.ServiceModel.Activation.HostedHttpRequestAsyncResult")
          ||
          threadInfo.methodName.StartsWith("InvokeBegin") &&
          threadInfo.typeName.Equals("System.ServiceModel.Dispatcher.DispatchOperationRuntime");
    }
    #endregion

    #region [writeMethod]
    // Write out the data to everywhere
    private static void WriteMethod(Protocol.Utils.EventTypes eventType, ref Protocol.Utils.MethodTypes invocationType, Object obj) {
      // Remoting is handled on its own. Otherwise a non-web root call may get a fresh entry color,
      // and then the WS, WCF and DB handlers can each report the event themselves and clear
      // shouldReport. Anything left becomes a generic event with tempColor, which is " " unless an
      // entry color was set.
      ThreadInfo threadInfo = Tracker.threadInfo; // use a local variable instead of class field for faster referencing
      bool hasSQL = false;
      bool shouldReport = true;
      String tempColor = " ";

      if ((invocationType == Protocol.Utils.NET_REMOTING_CHANNEL_SINK) || (invocationType == Protocol.Utils.NET_REMOTING_PROXY)) {
        HandleRemoting(eventType, invocationType, threadInfo);
        return;
      }

      // Common raises the depth before a Begin and lowers it after an End, so depth 1 holds on
      // both ends of the outermost call. For instance 7 this sets "S-7:" + hash + a new sequence
      // number each time.
      if (smartlinkEnabled && !isWebInstance && (threadInfo.invocationStackDepth == 1)) { //this is the entry points for smartlink
        threadInfo.sequenceNumber = SmartlinkNode.SEPARATOR_SEQUENCE_NUMBER + SmartlinkUUIDGenerator.generateSmartlinkUUID(instanceID);
        threadInfo.incomingColoring = SUM_COLOR + SEPERATOR + instanceID + 
                                      HASH_SEPERATOR + Base64.encodeLong(Hashing.hashKey(Utils.classMethodToString(threadInfo.typeName, threadInfo.methodName))) + threadInfo.sequenceNumber;
        tempColor = threadInfo.incomingColoring;
      }

      // The type-specific handlers run only when obj is non-null. The MethodBegin and MethodEnd
      // overloads without obj always fall through to the generic event.
      if ((invocationType == Protocol.Utils.WS) && (obj != null))
      {
        HandleWS(eventType, ref invocationType, obj, ref shouldReport);
        if (!shouldReport)
          return;
      }

      if ((invocationType == Protocol.Utils.WCF) && (obj != null))
      {
        if (IsRestAsyncWcf()) {
          HandleWcfRestAsync(eventType, obj, ref shouldReport, ref invocationType);
        } else {
          HandleRegularWcf(eventType, obj, tempColor, ref shouldReport);
        }

        if (!shouldReport)
          return;
      }

      if ((invocationType == Protocol.Utils.DB) && (obj != null))
      {
        HandleDB(eventType, invocationType, obj, threadInfo, tempColor, ref hasSQL, ref shouldReport);
        if (!shouldReport)
          return;
      }
      
      Protocol.Event mevent = new Protocol.Event(threadInfo.invokeQueue, eventType, threadInfo.currentTime, 0, invocationType,
                                                threadInfo.threadID, threadInfo.typeName, threadInfo.methodName, " ",
                                                " ", " ",
                                                Tracker.getProcessCPUTicksInSecs(Tracker.processID), " ", " ", " ",
                                                EventTracker.GenerateEventID(),
                                                tempColor, hasSQL);
      EventTracker.HandleEvent(mevent, threadInfo.currentTicks, useQueueOnly);
    } // WriteMehtod
    #endregion

    #region [HandleDB]
    private static void HandleDB(Protocol.Utils.EventTypes eventType, Protocol.Utils.MethodTypes invocationType, Object obj, 
                                 ThreadInfo threadInfo, String tempColor, ref bool hasSQL, ref bool shouldReport) {
      // sqlRecursiveCount rises before the check on Begin and falls after it on End, so both ends
      // of the outermost SQL call see 1. For example, outer Begin (1, full SQL event), inner Begin
      // (2, dropped when pruning), inner End (2), outer End (1, placeholder event), then back to
      // 0.
      string sqlStatement = " ";
      string databaseText = " ";
      string dbConnectionString = " ";
      hasSQL = false;
      sqlStatement = ExtractSQL(eventType, obj, ref hasSQL, ref databaseText, ref dbConnectionString);

      if (hasSQL) {
        if (eventType == Protocol.Utils.EventBegin)
          threadInfo.sqlRecursiveCount++;

        if (threadInfo.sqlRecursiveCount > 1) {
          if (!sqlPruning) {
            Protocol.Event mevent2 = new Protocol.Event(threadInfo.invokeQueue, eventType, threadInfo.currentTime, 0, invocationType,
                                                        threadInfo.threadID, threadInfo.typeName, threadInfo.methodName, " ",
                                                        " ", " ",
                                                        Tracker.getProcessCPUTicksInSecs(Tracker.processID), " ", " ", " ",
                                                        EventTracker.GenerateEventID(),
                                                        tempColor, false);
            EventTracker.HandleEvent(mevent2, threadInfo.currentTicks, useQueueOnly);
          }
        }
        else if (threadInfo.sqlRecursiveCount == 1) {
          // The outermost call's event carries the statement, database and connection string, and
          // uses FICTIVE_SQL_COLOR instead of the thread color.
          Protocol.Event mevent2 = new Protocol.Event(threadInfo.invokeQueue, eventType, threadInfo.currentTime, 0, invocationType,
                                                      threadInfo.threadID, threadInfo.typeName, threadInfo.methodName, " ",
                                                      " ", " ",
                                                      Tracker.getProcessCPUTicksInSecs(Tracker.processID), sqlStatement, databaseText, dbConnectionString,
                                                      EventTracker.GenerateEventID(), FICTIVE_SQL_COLOR, true);
          EventTracker.HandleEvent(mevent2, threadInfo.currentTicks, useQueueOnly);
        }
        else {
          // A count below 1 means an End arrived without a counted Begin. It is only logged, and
          // the count still falls below.
          if (!disableLogger) {
            WriteToLog(TRACKER_INTERNAL_MSG, TRACKER_INTERNAL_ID, InfraWrappers.Level.WARNING);
            WriteToLog("Suspect for Begin/End dismatch in SQL optimization: "
                      + threadInfo.typeName + "::" + threadInfo.methodName, 0, InfraWrappers.Level.WARNING);
            WriteToLog("Suspect for Begin/End dismatch in SQL optimization: "
                              + threadInfo.typeName + "::" + threadInfo.methodName, 0, InfraWrappers.Level.CONFIG);
          }
        }
        if (eventType == Protocol.Utils.EventEnd)
          threadInfo.sqlRecursiveCount--;

        // Every SQL-bearing call is consumed here, so WriteMethod doesn't add a generic event for
        // it.
        shouldReport = false;
      }
    } // HandleDB
    #endregion

    #region [HandleRemoting]
    private static void HandleRemoting(Protocol.Utils.EventTypes eventType, Protocol.Utils.MethodTypes invocationType, ThreadInfo threadInfo) {
      // Only proxy calls move the exit-point counter and set a new color (incoming + "~" + hash on
      // Begin). Channel-sink events are reported with whatever color the thread already has.
      if ((eventType.Equals(Protocol.Utils.EventBegin)) && (invocationType == Protocol.Utils.NET_REMOTING_PROXY)) {
        threadInfo.exitPointInvocationCoutInStack++;
        String hash = Base64.encodeLong(Hashing.hashKey(Utils.classMethodToString(threadInfo.typeName, threadInfo.methodName)));
        threadInfo.coloringInternal = threadInfo.incomingColoring + INVOKED_SEPERATOR + hash;
      }
      if ((eventType.Equals(Protocol.Utils.EventEnd)) && (invocationType == Protocol.Utils.NET_REMOTING_PROXY)) {
        threadInfo.exitPointInvocationCoutInStack--;
      }

      if (!disableLogger)
        WriteToLog("( thread=" + threadInfo.threadID + " ) Reporting remoting color: " + threadInfo.coloringInternal, 0, InfraWrappers.Level.FINEST);
      // The type is always NET_REMOTING_PROXY, even when the call came in as a channel sink.
      Protocol.Event mevent = new Protocol.Event(threadInfo.invokeQueue,
                                                eventType,
                                                threadInfo.currentTime,
                                                0,
                                                Protocol.Utils.NET_REMOTING_PROXY,
                                                threadInfo.threadID,
                                                threadInfo.typeName,
                                                threadInfo.methodName,
                                                " ", " ", " ",
                                                Tracker.getProcessCPUTicksInSecs(Tracker.processID), " ", " ", " ",
                                                EventTracker.GenerateEventID(),
                                                threadInfo.coloringInternal, true);
      EventTracker.HandleEvent(mevent, threadInfo.currentTicks, useQueueOnly);
    }

    #endregion

    #region [HandleWS]
    private static void HandleWS(Protocol.Utils.EventTypes eventType, ref Protocol.Utils.MethodTypes invocationType, Object obj, ref bool shouldReport) {
      bool hasWS = false;
      string service_type = " ";
      string service_method = " ";
      string service_url = " ";
      // ExtractWS may set invocationType to Other and may clear shouldReport without finding a
      // service.
      ExtractWS(obj, eventType, ref invocationType, out service_type, out service_method, out hasWS, ref service_url, ref shouldReport);

      if (hasWS)
      {
        if (eventType == Protocol.Utils.EventBegin)
        {
          // The Begin event carries the thread color and the URL as an extra argument. The End
          // event below uses " " and null for them.
          Protocol.Event mevent2 = new Protocol.Event(threadInfo.invokeQueue, eventType, threadInfo.currentTime, 0, invocationType,
                                                    threadInfo.threadID, service_type, service_method, service_url,
                                                    " ", " ",
                                                    Tracker.getProcessCPUTicksInSecs(Tracker.processID), " ", " ", " ",
                                                    EventTracker.GenerateEventID(), threadInfo.coloringInternal,
                                                    true, service_url);
          EventTracker.HandleEvent(mevent2, threadInfo.currentTicks, useQueueOnly);
        }
        else
        {
          Protocol.Event mevent2 = new Protocol.Event(threadInfo.invokeQueue, eventType, threadInfo.currentTime, 0, invocationType,
                                    threadInfo.threadID, service_type, service_method, service_url,
                                    " ", " ",
                                    Tracker.getProcessCPUTicksInSecs(Tracker.processID), " ", " ", " ",
                                    EventTracker.GenerateEventID(), " ",
                                    true, null);
          EventTracker.HandleEvent(mevent2, threadInfo.currentTicks, useQueueOnly);
        }
        // Set only when a service was found; otherwise ExtractWS's shouldReport decides.
        shouldReport = false;
      }
    }
    #endregion

    #region [LogLikeStub]
    internal static void LogLikeStub(string str)
    {
      if (stubLog != null)
      {
        // Each line is flushed under the writer's lock, so the file stays current and lines from
        // different threads don't interleave.
        lock (stubLog)
        {
          stubLog.WriteLine(str);
          stubLog.Flush();
        }
      }
    }

    private static void LogLikeStub(Protocol.Utils.EventTypes eventType, string scope, string method, Object obj, Protocol.Utils.MethodTypes invocationType)
    {
      if (stubLog != null)
      {
        lock (stubLog)
        {
          // Writes one tab-separated line: time, thread and queue, Begin or End with
          // Scope::method, the request URL or [NoHTTP], the optional identity, the object type and
          // the invocation type. Common calls it for every event that passes the no-display
          // filter.
          stubLog.Write(threadInfo.currentTime + "\tT" + threadInfo.threadID + "Q" + threadInfo.invokeQueue);
          if (eventType == Protocol.Utils.EventBegin)
            stubLog.Write("\tBegin\t" + scope + "::" + method);
          else
            stubLog.Write("\tEnd\t" + scope + "::" + method);
          if (threadInfo.httpContext != null)
            stubLog.Write("\t[" + threadInfo.httpContext.Request.Url + "]\t");
          else
            stubLog.Write("\t[NoHTTP]\t");

          if (securityLog)
          {
            try
            {
              stubLog.Write(" [Identity: " + System.Security.Principal.WindowsIdentity.GetCurrent().Name + " ] ");
            }
            catch
            {
            }
          }

          if (obj != null)
            stubLog.WriteLine("\t[obj:" + obj.GetType().ToString() + "]\t(InvocationType=" + invocationType + ")");
          else
            stubLog.WriteLine("\t[noObj]\t(InvocationType=" + invocationType + ")");
          stubLog.Flush();
        }
      }
    }
    #endregion


    /// <summary>
    /// Hooks the remoting channel sink providers for smartlink coloring
    /// </summary>
    /// <param name="obj">Some entity - must be a System class object</param>
    /// <param name="scope">Class</param>
    /// <param name="method">Method</param>
    /// <param name="invocationType">Invocation Type</param>
    public static void SmartlinkTrace(Object obj, String scope, String method, Int32 invocationType) {            
      // getThreadInfo runs before the try. A set_Next call on a client sink provider gets a
      // MyClientChannelSinkProvider inserted after it. On the server side, the insertion happens
      // only directly in front of the dispatch provider.
      ThreadInfo threadInfo = getThreadInfo();

      try {
        if (!disableLogger) {
          WriteToLog("Using Smartlink Trace", 0, InfraWrappers.Level.CONFIG);
        }
        if (!smartlinkColroingEnabled) {
          return;
        }
        if (obj == null) {
          return;
        }
        try {
          // Remoting support - avoid infinite loop
          Protocol.Utils.EventTypes eventType = Protocol.Utils.EventEnd;
          // eventType is fixed to EventEnd, so the set_Next prefix alone decides this branch.
          // Insertions alternate per thread: after one, the flag is set, and the next set_Next
          // seen on this thread only clears it.
          if (method.StartsWith("set_Next")
              && eventType.Equals(Protocol.Utils.EventEnd)) {
            if (!threadInfo.remotingStopRecursive) {
              Type type = obj.GetType();

              MethodInfo getNextMethod = type.GetMethod("get_Next");
              // The chain becomes obj, then the new provider, then obj's former Next.
              if (obj is System.Runtime.Remoting.Channels.IClientChannelSinkProvider && getNextMethod != null) {
                threadInfo.remotingStopRecursive = true;
                threadInfo.stopRecursive = false;
                System.Runtime.Remoting.Channels.IClientChannelSinkProvider systemObj =
                  (System.Runtime.Remoting.Channels.IClientChannelSinkProvider)getNextMethod.Invoke(obj, null);
                MyClientChannelSinkProvider myObj = new MyClientChannelSinkProvider();
                myObj.Next = systemObj;
                ((System.Runtime.Remoting.Channels.IClientChannelSinkProvider)obj).Next = myObj;
              }
              else {
                // Providers are matched by their ToString names. Any other next provider is left
                // unchanged.
                if (obj is System.Runtime.Remoting.Channels.IServerChannelSinkProvider && getNextMethod != null) {
                  System.Runtime.Remoting.Channels.IServerChannelSinkProvider systemObj = (System.Runtime.Remoting.Channels.IServerChannelSinkProvider)getNextMethod.Invoke(obj, null);
                  if (systemObj != null) {
                    // On the server side the provider is put in only in front of the dispatch sink
                    // provider (.NET's or Mono's).
                    if (systemObj.ToString() == "System.Runtime.Remoting.Channels.DispatchChannelSinkProvider"
                        || systemObj.ToString() == "System.Runtime.Remoting.Channels.ServerDispatchSinkProvider") {
                      threadInfo.remotingStopRecursive = true;
                      threadInfo.stopRecursive = false;
                      System.Runtime.Remoting.Channels.IServerChannelSinkProvider myObjTmp = ((System.Runtime.Remoting.Channels.IServerChannelSinkProvider)obj).Next;
                      MyServerChannelSinkProvider myServerObj = new MyServerChannelSinkProvider();
                      myServerObj.Next = systemObj;
                      ((System.Runtime.Remoting.Channels.IServerChannelSinkProvider)obj).Next = myServerObj;
                    }
                  }
                }
              }
            }
            else {
              threadInfo.remotingStopRecursive = false;
            }
          }
        }
        catch (Exception exception) {
          // Errors go to the console, not the log, and are not rethrown to the instrumented code.
          Console.WriteLine("Error " + exception);
          Console.WriteLine(exception.StackTrace);
        }
      } catch (Exception) {
        // we don't want to break the calling app, so we trap all exceptions
      }
    }
    #region [read type]

    // Find out the type of the call
    private static Int32 ReType(String scope, String method, Int32 invocationType) {
      // Only two calls are reclassified, for example "Collect(Int32)" on System.GC and
      // "Enter(Object)" on System.Threading.Monitor. Everything else stays OTHER. Common calls
      // this only for OTHER types.
      if ((scope == "System.GC") && ((method != null) && method.StartsWith("Collect("))) {
        return Protocol.Utils.GC__COLLECT;
      }
      
      if ((scope == "System.Threading.Monitor") && ((method != null) && method.StartsWith("Enter("))) {
        return Protocol.Utils.THREADING__MONITOR__ENTER;
      }
      return Protocol.Utils.OTHER;
    } // ReType
    #endregion readType

    #region [hierarchy logging]
    #region [WriteToLogWithHierarchy]
    private static void WriteToLogWithHierarchy(string strLogText, Protocol.Utils.EventTypes eventType, int resourceId, InfraWrappers.Level logLevel) {
      if (disableLogger) {
        return;
      }
      try {
        String space = "";
        int depth;
        // Begin raises the depth before using it and End uses it before lowering it, so a pair
        // prints at the same depth. A first Begin goes from 0 to 1 with two spaces, and its End
        // prints at 1 and returns to 0.
        if (eventType.Equals(Protocol.Utils.EventBegin)) {
          logStackDepth++;
          depth = logStackDepth;
        }
        else {
          depth = logStackDepth;
          logStackDepth--;
        }

        int i;
        for (i = 0; i < depth; i++) {
          space += "  ";
        }

        WriteToLog(System.DateTime.Now.ToString("HH:mm:ss.fff") + ": " + space + depth + " " + strLogText, resourceId, logLevel);
      }
      catch { }
    }
    #endregion
    #endregion 



    #region [Common method for MethodBegin & MethodEnd]
    // Common method for MethodBegin and MethodEnd
    private static void Common(Protocol.Utils.EventTypes eventType, String scope, String method,
                               Object obj, Int32 invocationType) {
      // Every tracked call goes through here. The event passes the no-display filter, gets a
      // rewritten name and a timestamp, is logged to the stub log, and then either goes through
      // the smartlink and HTTP-root begin steps or the matching end steps before WriteMethod.
      ThreadInfo threadInfo = Tracker.getThreadInfo();
      if (threadInfo == null) {
        try {
          WriteToLog("Cannot initialize the ThreadInfo structure in Tracker.Common()", 0, InfraWrappers.Level.SEVERE);
        } catch {
        }
        return; // we can't do nothing if there is no threadInfo structure
      }

      // early out
      if (stopTracker || !isEnabled || threadInfo.stopRecursive)
        return;

      // While tracker code runs on this thread, stopRecursive makes any instrumented method it
      // calls return at the early-out. The finally block restores the previous value.
      bool wasStopRecursive = threadInfo.stopRecursive;
      threadInfo.stopRecursive = true;
	    try {
        // Refreshed for every event from obj and scope, so the HTTP helpers see the context of the
        // current call.
        threadInfo.httpContext = Utils.GetHttpContext(obj, scope);
        Protocol.Utils.MethodTypes currInvocationType;
        if (!disableLogger)
          WriteToLogWithHierarchy("--> " + eventType + "\t" + scope + "::" + method +
                (((threadInfo.httpContext != null) && (threadInfo.httpContext.Request != null)) ?
                  "\t[" + threadInfo.httpContext.Request.Url + "]" : "") +
                  "\tinvocationType=" + invocationType, eventType, 0, InfraWrappers.Level.CONFIG);

        if (invocationType == Protocol.Utils.OTHER)
          invocationType = ReType(scope, method, invocationType);
        currInvocationType = (Protocol.Utils.MethodTypes)invocationType;

        // process NoDisplay invocations
        if (!handleNoDisplayCommon(eventType, currInvocationType)) {
          // Inside a no-display region every event returns here, including nested no-display
          // Begins and Ends, until the outermost no-display End.
          return;
        }

        threadInfo.methodName = patterns.replacePattern(method, currInvocationType);
        threadInfo.typeName = scope;

        // Both the millisecond time and the ticks are stored on ThreadInfo, and the event
        // constructors read them from there.
        threadInfo.currentTime = InfraWrappers.I3Clock.GetI3CommonTimeMillis(out threadInfo.currentTicks);

        LogLikeStub(eventType, scope, threadInfo.methodName, obj, currInvocationType);
        // A Begin that handleURIBegin suppresses is marked unhandled, so its End skips WriteMethod
        // and leaves invocationStackDepth unchanged.
        if (eventType.Equals(Protocol.Utils.EventBegin))
        {
          // The first no-display Begin passes the filter, is counted here and is reported. With
          // Begin ND, Begin X, Begin ND, End ND, End X and End ND, only the outer ND Begin and End
          // are reported.
          handleNoDisplayBegin(eventType, currInvocationType);
        // Runs before the depth is raised, so depth 0 marks the thread's root call.
        handleSmartlinkBegin(eventType, currInvocationType, obj);
          // http delayed write
          if (!handleURIBegin(obj, currInvocationType)) {
            threadInfo.processedInvocationsStack.markNotHandledBegin();
            return;
          }
        threadInfo.invocationStackDepth++;
          threadInfo.processedInvocationsStack.markHandledBegin();
        WriteMethod(eventType, ref currInvocationType, obj);
      }
      else
        {
          // handleURIEnd and handleSmartlinkEnd run even when the Begin wasn't handled, so the
          // HTTP depth stays balanced.
          if (threadInfo.processedInvocationsStack.wasCurrentHandled()) {
            WriteMethod(eventType, ref currInvocationType, obj);
            threadInfo.invocationStackDepth--;
          }
          handleURIEnd(currInvocationType);
          handleSmartlinkEnd();
          threadInfo.processedInvocationsStack.markEnd();
        }
      }
      catch (System.Threading.ThreadAbortException tae)
      {
        try {   
          WriteToLog("ThreadAbortException in Tracker common (thread =" + threadInfo.threadID +
                     " httpContext = " + threadInfo.httpState + ")"+ tae.ToString(), 0, InfraWrappers.Level.CONFIG);
        }
        catch { }
      }
      catch (Exception exception)
      {
        try {

          WriteToLog(TRACKER_INTERNAL_MSG, TRACKER_INTERNAL_ID, InfraWrappers.Level.SEVERE);            
          WriteToLog("Exception in Tracker common (thread =" + threadInfo.threadID +
                     " httpContext = " + threadInfo.httpState + "), ex=" + exception.ToString(), 0, InfraWrappers.Level.FINE);
        } catch{}
      } finally  {
        // Runs on every exit after the flag was set, including the early returns.
        threadInfo.stopRecursive = wasStopRecursive;
      }
    } // Common
    #endregion

    #region [handleSmartlinkBegin + handleSmartlinkEnd]

    private static void handleSmartlinkBegin(Protocol.Utils.EventTypes eventType, Protocol.Utils.MethodTypes currInvocationType, Object obj) {
      // Acts only on the root call and only when no color is set yet. A general instance builds
      // "S-<id>:<hash><sequence>". A web instance with a context uses the header color, or starts
      // a new "S" root when there is none, and then appends "-<id>:" and a hash of the scheme and
      // path.
      ThreadInfo threadInfo = Tracker.threadInfo; 
      if (!disableLogger)
        WriteToLog("Tracker.handleSmartlinkBegin", 0, InfraWrappers.Level.CONFIG);
      if (smartlinkEnabled && (threadInfo.invocationStackDepth == 0)) {
        if ((threadInfo.incomingColoring == null) || threadInfo.incomingColoring.Equals("")) {
          if (!disableLogger)
            WriteToLog("Tracker.handleSmartlinkBegin smartlinkEnabled && (invocationStackDepth == 0) && (incomingColoring == null || incomingColoring.Equals()", 0, InfraWrappers.Level.CONFIG);
          if (!isWebInstance) {
            // General instance always initialize values over here
            if (!disableLogger)
              WriteToLog("Tracker.handleSmartlinkBegin !isWebInstance", 0, InfraWrappers.Level.CONFIG);
            // WriteMethod replaces this with a new sequence number when the outermost call is
            // written at depth 1.
            threadInfo.sequenceNumber = SmartlinkNode.SEPARATOR_SEQUENCE_NUMBER + SmartlinkUUIDGenerator.generateSmartlinkUUID(instanceID);
            threadInfo.incomingColoring = SUM_COLOR + SEPERATOR + instanceID + HASH_SEPERATOR +
                                          Base64.encodeLong(Hashing.hashKey(Utils.classMethodToString(threadInfo.typeName, threadInfo.methodName))) + threadInfo.sequenceNumber;
            return;
          }
          // web profiling
          if (threadInfo.httpContext != null) {
            if (!disableLogger)
              WriteToLog("Tracker.handleSmartlinkBegin threadInfo.httpContext != null", 0, InfraWrappers.Level.CONFIG);
            threadInfo.incomingColoring = getHeaderColor();
            if (!disableLogger)
              WriteToLog("Got coloring from header: " + threadInfo.incomingColoring, 0, InfraWrappers.Level.CONFIG);

            String base64Scheme = threadInfo.httpContext.Request.Url.Scheme;
            // The path includes asynchronous details from AsyncHelper and is kept in httpPath for
            // the delayed HTTP event.
            String base64Path = AsyncHelper.getUriWithAsyncInfo(obj, currInvocationType);
            threadInfo.httpPath = base64Path;
            if ((null == threadInfo.incomingColoring) || threadInfo.incomingColoring.Equals("")) {
              // Root asp.net invocation i.e ASP.NET Begin
              threadInfo.incomingColoring = SUM_COLOR;
              threadInfo.sequenceNumber = SmartlinkNode.SEPARATOR_SEQUENCE_NUMBER + SmartlinkUUIDGenerator.generateSmartlinkUUID(instanceID);
              String base64URL = Base64.encodeLong(Hashing.hashKey(Utils.classMethodToString(base64Scheme, base64Path)));
              threadInfo.incomingColoring = threadInfo.incomingColoring + SEPERATOR + instanceID + HASH_SEPERATOR + 
                                            base64URL + threadInfo.sequenceNumber;
            }
            else {
              String base64URL = Base64.encodeLong(Hashing.hashKey(Utils.classMethodToString(base64Scheme, base64Path)));
              threadInfo.incomingColoring = threadInfo.incomingColoring + SEPERATOR + instanceID + HASH_SEPERATOR +
                                            base64URL;
            }
            if (!disableLogger)
              WriteToLog("Incoming coloring for url '" + Utils.classMethodToString(base64Scheme, base64Path) + "': " + threadInfo.incomingColoring + ", hash=" +
                                  Hashing.hashKey(Utils.classMethodToString(base64Scheme, base64Path)), 0, InfraWrappers.Level.CONFIG);
          }
        }
      } 
    }

    /// <summary>
    /// clear tls at the end of transaction
    /// </summary>
    private static void handleSmartlinkEnd() {
      // Common lowers invocationStackDepth and then handleURIEnd lowers the HTTP depth, so both
      // reach 0 on the outermost End and the colors are cleared for the next transaction.
      ThreadInfo threadInfo = Tracker.threadInfo; // use a local variable instead of class field for faster referencing
      if (threadInfo.invocationStackDepth == 0 && threadInfo.httpInvocationStackDepth == 0) {
        if (!disableLogger)
          WriteToLog("Tracker.handleSmartlinkEnd Clear colors", 0, InfraWrappers.Level.CONFIG);
        threadInfo.incomingColoring = "";
        threadInfo.coloringInternal = "";
        threadInfo.httpPath = null;
      }
    }
    #endregion

    #region [handleURIBegin + handleURIEnd]
    /// <summary>
    /// This function manages the seding of the HTTP event
    /// It should be called every time and then return value
    /// used to determine what to do with the thread at the caller (continue, stop)
    /// </summary>
    /// <returns></returns>
    private static bool handleURIBegin(Object obj, Protocol.Utils.MethodTypes currInvocationType) {
      // Returns whether Common reports the current Begin. HTTP-typed Begins are never reported
      // directly. Without a context, the outermost ProcessRequest is saved and suppressed. With a
      // context, a saved root is emitted as an HTTP Begin before the current event.
      if (!disableLogger)
        WriteToLog("Tracker.handleURIBegin", 0, InfraWrappers.Level.CONFIG);
      if (!isWebInstance)
        return true;
      // Counts every Begin that reaches here in a web instance; handleURIEnd lowers it for every
      // End.
      threadInfo.httpInvocationStackDepth++;
      if (threadInfo.httpContext == null) { // There is no HttpContext yet
        if (!disableLogger)
          WriteToLog("Tracker.handleURIBegin threadInfo.httpContext == null", 0, InfraWrappers.Level.CONFIG);
        if (currInvocationType == Protocol.Utils.HTTP) {
          if (threadInfo.typeName.Equals("System.Web.HttpRuntime") ||
            threadInfo.typeName.Equals("System.Web.Hosting.PipelineRuntime")) {
            if (threadInfo.methodName.StartsWith("ProcessRequest") && (threadInfo.httpInvocationStackDepth == 1)) {
              if (!disableLogger)
                WriteToLog("Tracker.handleURIBegin delayHTTP", 0, InfraWrappers.Level.CONFIG);
              keepURIData();
              return false;  //---->> skip current event transfer
            } // if
          } // if
        } // if
        // While a saved root waits for a context, the calls in between are dropped.
        if (threadInfo.transactionHasURIRoot && threadInfo.needToWriteURI) {
          if (!disableLogger)
            WriteToLog("Tracker.handleURIBegin Dropping URI while waiting for it to be posted", 0, InfraWrappers.Level.CONFIG);
          return false;  //---->> skip current event transfer
        }
        else {
          return !(currInvocationType == Protocol.Utils.HTTP);
        }
      } // -- END threadInfo.httpContext is Null
      else {
        if (!disableLogger)
          WriteToLog("Tracker.handleURIBegin threadInfo.httpContext != null", 0, InfraWrappers.Level.CONFIG);
      } // else != null condition
      // The first-level non-constructor call with a context becomes the root itself, so it is
      // emitted at once with its own time.
      if (threadInfo.httpInvocationStackDepth == 1 && (!threadInfo.methodName.StartsWith(".ctor"))) {
        keepURIData();
      }
      if (threadInfo.transactionHasURIRoot && threadInfo.needToWriteURI) {
        if (!disableLogger)
          WriteToLog("Tracker.handleURIBegin write delayed HTTP", 0, InfraWrappers.Level.CONFIG);
        threadInfo.needToWriteURI = false;
        threadInfo.httpSchema = threadInfo.httpContext.Request.Url.Scheme;
        if (threadInfo.httpPath == null) {
          threadInfo.httpPath = AsyncHelper.getUriWithAsyncInfo(obj, currInvocationType);
        }
        threadInfo.httpMethod = threadInfo.httpContext.Request.HttpMethod;
        // Raised here and lowered again in handleURIEnd when the HTTP End is sent, so it wraps the
        // transaction.
        threadInfo.invocationStackDepth++;
        // Uses the saved time, ticks and CPU, so a root saved at ProcessRequest keeps that moment
        // even when it is written later.
        Protocol.Event hevent = new Protocol.Event(threadInfo.invokeQueue, Protocol.Utils.EventBegin, threadInfo.httpTime, 0, Protocol.Utils.HTTP,
                                                  threadInfo.threadID, threadInfo.httpSchema, threadInfo.httpPath,
                                                  " ", threadInfo.httpPath, threadInfo.httpMethod,
                                                  threadInfo.httpCpu, " ", " ", " ",
                                                  EventTracker.GenerateEventID(), threadInfo.incomingColoring, false);
        EventTracker.HandleEvent(hevent, threadInfo.httpTicks, useQueueOnly);
        return !(currInvocationType == Protocol.Utils.HTTP); // we already saved that event
      } // for sure we already reported a wrapping request event
      else
        return !(currInvocationType == Protocol.Utils.HTTP); // we already saved that event
    } // handleURIBegin

    private static void keepURIData()
    {
      ThreadInfo threadInfo = Tracker.threadInfo; // use a local variable instead of class field for faster referencing
      // Saves a snapshot of the current time and CPU for the pending HTTP Begin. needToWriteURI
      // marks that it hasn't been sent yet.
      threadInfo.transactionHasURIRoot = true;
      threadInfo.needToWriteURI = true;
      threadInfo.httpTime = threadInfo.currentTime;
      threadInfo.httpTicks = threadInfo.currentTicks;
      threadInfo.httpCpu = Tracker.getProcessCPUTicksInSecs(Tracker.processID);
    }
    /// <summary>
    /// Sending the atomic http event,
    /// </summary>
    private static void handleURIEnd(Protocol.Utils.MethodTypes currInvocationType)
    {
      // Sends the HTTP End only when the root was written and this End is at HTTP depth 1. It uses
      // the current time and color " ". The depth is always lowered afterwards.
      ThreadInfo threadInfo = Tracker.threadInfo; // use a local variable instead of class field for faster referencing
      if (!disableLogger)
        WriteToLog("Tracker.handleURIEnd", 0, InfraWrappers.Level.CONFIG);
      if (!isWebInstance)
        return;
      if (threadInfo.transactionHasURIRoot && (!threadInfo.needToWriteURI) && (threadInfo.httpInvocationStackDepth == 1)) {
        if (!disableLogger)
          WriteToLog("Tracker.handleURIEnd end HTTP", 0, InfraWrappers.Level.CONFIG);
        Protocol.Event hevent = new Protocol.Event(threadInfo.invokeQueue, Protocol.Utils.EventEnd, threadInfo.currentTime, 0, Protocol.Utils.HTTP,
                                                  threadInfo.threadID, threadInfo.httpSchema, threadInfo.httpPath,
                                                  " ", threadInfo.httpPath, threadInfo.httpMethod,
                                                  Tracker.getProcessCPUTicksInSecs(Tracker.processID), " ", " ", " ",
                                                  EventTracker.GenerateEventID(), " ", false);
        EventTracker.HandleEvent(hevent, threadInfo.currentTicks, useQueueOnly);
        threadInfo.invocationStackDepth--;
        threadInfo.transactionHasURIRoot = false;
      }
      threadInfo.httpInvocationStackDepth--;
    }

    #endregion

    #region [handleNoDisplayBegin + handleNoDisplayCommon]
    private static void handleNoDisplayBegin(Protocol.Utils.EventTypes eventType, Protocol.Utils.MethodTypes currInvocationType)
    {
      // Starts a no-display region. handleNoDisplayCommon then counts the nested ones and ends the
      // region when the count returns to 0.
      if (currInvocationType == Protocol.Utils.NODISPLAY) {
        threadInfo.noDisplayCount++;
        threadInfo.insideNoDisplay = true;
      }
    }
    private static bool handleNoDisplayCommon(Protocol.Utils.EventTypes eventType, Protocol.Utils.MethodTypes currInvocationType)
    {
      // Returns false for every event inside a region except the End that brings the count to 0.
      if (threadInfo.insideNoDisplay) {
        if (currInvocationType == Protocol.Utils.NODISPLAY) {
          if (eventType == Protocol.Utils.EventBegin) {
            threadInfo.noDisplayCount++;
            return false;
          }
          else {
            threadInfo.noDisplayCount--;
            if (threadInfo.noDisplayCount == 0) {
              threadInfo.insideNoDisplay = false;
              return true;
            }
            else {
              return false;
            }
          }
        }
        else {
          return false;
        }
      }
      return true;
    }
    #endregion
    
    #region [getHeaderColor]
    private static String getHeaderColor() {
      try {
        // The custom header wins; I4WebColoring is the fallback. It returns null when neither is
        // present, and callers treat null like an empty color.
        NameValueCollection headers = threadInfo.httpContext.Request.Headers;
        String coloring = headers.Get(I3_HEADER);

        if (coloring == null) {
          coloring = headers.Get("I4WebColoring");
          if (!disableLogger)
            WriteToLog("Got i4web coloring, " + coloring, 0, InfraWrappers.Level.FINE);
        }
        if (!disableLogger) {
          WriteToLog("DID not remove unique sequence!", 0, InfraWrappers.Level.FINE);
          WriteToLog("After edit, i4web coloring: " + coloring, 0, InfraWrappers.Level.FINE);
        }
        return coloring;
      }
      catch (Exception ex)
      {
        try {
          if (!disableLogger) {
            WriteToLog(TRACKER_INTERNAL_MSG, TRACKER_INTERNAL_ID, InfraWrappers.Level.SEVERE);
            WriteToLog("Exception in Tracker coloring extraction " + ex.Message + " " + ex.StackTrace, 0, InfraWrappers.Level.SEVERE);
            WriteToLog("Exception in Tracker coloring extraction " + ex.Message + " " + ex.StackTrace, 0, InfraWrappers.Level.CONFIG);
          }
        } catch{}
        // Failures count as no color, so handleSmartlinkBegin starts a new root.
        return "";
      }
    } 
    #endregion
    
    
    #region [emitEvent IMPL 01]
    //-------------------
    // Begin/End stuff
    //-------------------

    public static void MethodBegin(Object obj, String className, String methodNameVal, Int32 type)
    {
      // Public hooks for instrumented code. obj is the object used for type-specific extraction,
      // and the overloads without it pass null, so those calls get only generic events.
      Common(Protocol.Utils.EventBegin, className, methodNameVal, obj, type);
    }

    public static void MethodBegin(String className, String methodNameVal, Int32 type)
    {
      Common(Protocol.Utils.EventBegin, className, methodNameVal, null, type);
    }

    public static void MethodEnd(Object obj, String className, String methodNameVal, Int32 type)
    {
      Common(Protocol.Utils.EventEnd, className, methodNameVal, obj, type);
    }

    public static void MethodEnd(String className, String methodNameVal, Int32 type)
    {
      Common(Protocol.Utils.EventEnd, className, methodNameVal, null, type);
    }
    

    //----------------------
    //Register Allocation
    //----------------------
    public static void RegisterAllocation(Object obj, String className, String methodNameVal, Int32 type)
    {
    }

    #endregion

  } //class Tracker
} //namespace

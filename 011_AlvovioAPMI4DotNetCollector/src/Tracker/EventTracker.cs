/*
 * Collects instrumentation events per thread and hands them to an aggregator thread. HandleEvent
 * keeps a per-thread invoke stack of begin events and pairs each end event with the begin on top
 * by Uid. When useQueueOnly is false it buffers every event. An end whose call took at least the
 * threshold also buffers its not-yet-recorded begin events and itself, through LogEvent. Flush
 * drains every known thread's buffer into the synchronized localEventsQueue, which the Aggregator
 * started by InitAggragatorThreads reads on a background thread. EventTrackerInitialize must run
 * before HandleEvent and the refresh methods, which use the objects it creates.
 */
using System;
using System.Threading;
using System.Collections;
using System.Runtime.Remoting.Lifetime;
using Alvovio.APM.I4DotNet.Collector.Protocol;
using static Alvovio.APM.I4DotNet.Collector.Protocol.Utils;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using Alvovio.APM.I4DotNet.Collector.Structures;
using Alvovio.APM.I4DotNet.Collector.Files;
using Alvovio.APM.I4DotNet.Collector.Aggregator;

namespace Alvovio.APM.I4DotNet.Collector.Tracker
{
    sealed class EventTracker
    {
    	/// <summary>
    	/// Set by InitAggragatorThreads; getAggDataThread returns null if called before that.
    	/// </summary>
    	private static AggInstanceDataThread aggDataThread = null; 
        
        public static AggInstanceDataThread getAggDataThread() {
            return aggDataThread; 
            
        }

        #region AutoReconnect

        internal static bool AutoReconnect
        {
            set { autoReconnect = value; }
            get
            {
                return autoReconnect;
            }
        }

        #endregion

        #region VerboseLevel

        internal static bool VerboseLevel
        {
            set { verboseLevel = value; }
            get
            {
                return verboseLevel;
            }
        }

        #endregion

        #region LocalEventQueue

        /// <summary>
        /// The same synchronized queue that Flush fills and the Aggregator is given; each item is
        /// an Event[] batch from one thread, not a single Event.
        /// </summary>
        internal static Queue LocalEventQueue { get { return localEventsQueue; } }

        internal static TrackerClient LocalTrackerClient { get { return localTrackerClient; } }

        #endregion


        #region Constants


        /// <summary>
        /// Written over the SQL text and database of a begin event whose call passed the general
        /// threshold but not the SQL threshold, so the statement is not reported.
        /// </summary>
        internal const String BLANK_STRING = " ";
        internal const String SQL_PLACEHOLDER = "SQL";
        internal const String DB_PLACEHOLDER = "DB";
        internal const String CONN_PLACEHOLDER = "CONN";
        internal const int MAX_EVENT_ID_RANGE = 100000000;

        #endregion

        #region EventTracker Members
        /// <summary>
        /// Last id handed out by GenerateEventID; it starts at 0, so the first id returned is 1.
        /// </summary>
        public static int eventID = 0;
        private static bool autoReconnect = false;
        private static bool verboseLevel = false;

        private static TrackerClient localTrackerClient = null;
        // Filled by the flush thread and emptied by the aggregator thread
        private static Queue localEventsQueue = Queue.Synchronized(new Queue());
        private static int eventsInBuffer = 600;
        private static int eventsQueueBufferSize = 20000;
        private static object flushLock = new object();
        private static SmartlinkManager smartlinkManager = null;
        private static Thread aggThread;

        #endregion

        internal static void SetEventBufferSize(int n)
        {
            eventsInBuffer = n;
        }
        /// <summary>
        /// Creates the TrackerClient and SmartlinkManager that HandleEvent, SmartlinkManagerRefresh
        /// and TrackerLoggerRefresh dereference; calling those before this method throws
        /// NullReferenceException.
        /// </summary>
        internal static void EventTrackerInitialize(String clrId, int queueBufferSize)
        {
            Tracker.WriteToLog("EventTracker.EventTrackerInitialize() starting for CLR ID: " + clrId, 0, Level.FINE);

            // Static .NET Remoting defaults: leases created afterwards in this application domain
            // last 30 minutes and are renewed to 30 minutes on each call.
            LifetimeServices.LeaseTime = TimeSpan.FromMinutes(30);
            LifetimeServices.RenewOnCallTime = TimeSpan.FromMinutes(30);

            eventsQueueBufferSize = queueBufferSize;

            // Set up the client tracker connection.
            localTrackerClient = new TrackerClient(clrId);
            localTrackerClient.setClrId(clrId);

            Tracker.WriteToLog("Created local TrackerClient for CLR ID " + clrId, 0, Level.FINE);
            smartlinkManager = new SmartlinkManager(clrId);
        }

        internal static void SmartlinkManagerRefresh()
        {
            smartlinkManager.RefreshSmartlinkManager();
        }

        internal static void TrackerLoggerRefresh(bool enable)
        {
            localTrackerClient.EnableLogger(enable);
        }

        internal static void InitAggragatorThreads(String clrId)
        {
            Tracker.WriteToLog("EventTracker: initiated local EventSender for clrId=" + clrId, 0, Level.FINE);
           
            // agentId is the CLR id without its last hyphen-separated part, e.g. "host-app-3"
            // gives "host-app"; an id with no hyphen makes LastIndexOf return -1 and Substring
            // throw ArgumentOutOfRangeException.
            String agentId = clrId.Substring(0, clrId.LastIndexOf("-"));
            Config.InitClr(agentId);
            Tracker.WriteToLog("Tracker Collector: Initialized Collector object", 0, Level.FINE);

            // Created before the Aggregator, whose constructor takes it from getAggDataThread()
            aggDataThread = new AggInstanceDataThread(agentId, true);

            // The Aggregator is handed the very queue Flush fills; ListenOnEventsQueue runs on a
            // background thread, so it does not keep the process alive.
            Aggregator.Aggregator agg = new Aggregator.Aggregator(clrId, localEventsQueue, true);
            aggThread = new Thread(new ThreadStart(agg.ListenOnEventsQueue));
            aggThread.IsBackground = true;
            aggThread.Name = "CLR-Aggregator-" + clrId;
            aggThread.Start();

            // Run never returns, so this watcher thread lives as long as the process.
            ConfigurationTrackerTimerTask c = new ConfigurationTrackerTimerTask();
            Thread t1 = new Thread(new ThreadStart(c.Run));
            t1.IsBackground = true;
            t1.Name = "ConfigurationTrackerTimerTask";
            t1.Start();
        }

        /// <summary>
        ///  This private method adds the event in the local events Queue.
        /// </summary>
        /// <param name="e">it's an Event</param>
        private static void LogEvent(Event e)
        {
            if (!Tracker.disableLogger)
            {
                Tracker.WriteToLog("EventTracker adding events to events buffers", 0, Level.FINE);
            }
            // Goes to the buffer of the ThreadInfo in Tracker.threadInfo; zeroing unused keeps
            // Flush from dropping that thread from allThreadInfos.
            Tracker.threadInfo.localEventsBuffer.AddToTail(e);
            Tracker.threadInfo.unused = 0;

            if (Tracker.StubMode)
            {
                Tracker.LogLikeStub("=============================");
                Tracker.LogLikeStub("current local event queue Status : size:"
                  + localEventsQueue.Count);
                Tracker.LogLikeStub("=============================");

            }
        }

        #region Flush

        /// <summary>
        /// This method is called by the collector to move
        /// events from the local Events Queue to the General Events Queue
        /// </summary>
        internal static void Flush()
        {
            // First pass: move ThreadInfos registered since the last Flush into allThreadInfos;
            // isInTheList stops a ThreadInfo from being added twice, and isInTheQueue is cleared
            // because it has left that queue.
            ThreadInfo threadInfo = (ThreadInfo)Tracker.newThreadInfosQueue.RemoveFromHead();
            while (threadInfo != null)
            {
                threadInfo.isInTheQueue = false;

                if (!threadInfo.isInTheList)
                {
                    Tracker.allThreadInfos.AddToTail(threadInfo);
                    threadInfo.isInTheList = true;
                }
                threadInfo = (ThreadInfo)Tracker.newThreadInfosQueue.RemoveFromHead();
            }

            // Second pass: drain each listed thread's buffer into one Event[] and enqueue it, in
            // list order; removeFromHead ends up true only if at least one event was drained.
            SimpleLinkedListIterator i = Tracker.allThreadInfos.GetIterator();
            while (i.HasCurrent())
            {
                bool removeFromHead = false;
                ThreadInfo info = (ThreadInfo)i.Current();
                IList localBuf = new ArrayList();
                Event e = (Event)info.localEventsBuffer.RemoveFromHead();
                while (e != null)
                {
                    localBuf.Add(e);
                    e = (Event)info.localEventsBuffer.RemoveFromHead();
                    removeFromHead = true;
                }

                    Event[] eventsArray = new Event[localBuf.Count];
                    localBuf.CopyTo(eventsArray, 0);
                    if (!Tracker.disableLogger)
                    {
                        Tracker.WriteToLog("EventTracker flushing local events buffer into local events queue", 0,
                        Level.FINE);
                    }

                    localEventsQueue.Enqueue(eventsArray);

                // A thread is idle in a pass when nothing was drained and its invoke stack is
                // empty. After more than 90000 consecutive idle passes it is dropped from the
                // list, since LogEvent resets the count. isInTheList is then cleared so the first
                // pass can add it back.
                if (!removeFromHead && info.invokeStack.Count == 0)
                {
                    info.unused++;
                    if (info.unused > 90000)
                    {
                        // Remove takes out the current entry and moves on to the next one
                        i.Remove();
                        info.isInTheList = false;
                        if (!Tracker.disableLogger)
                        {
                          Tracker.WriteToLog("List of ThreadId: " + info.threadID
                                  + " was removed from the List", 0, Level.FINE);
                        }
                        continue;
                    }
                }
                i.Next();
            }// While
        }

        #endregion



        internal static int GenerateEventID()
        {
            // Wraps to 0 after the largest id: (99999999 + 1) % 100000000 = 0.
            eventID = (eventID + 1) % MAX_EVENT_ID_RANGE;
            return eventID;
        }

           /*
     * This method search the invoke stack and look for the event with SAME UID
     * same uid means it's a matching pop/end event.
     * as it find the start event it remove that event from the invoke stack.
     */

        internal static void HandleEvent(Event currEvent, long eventTicks, bool useQueueOnly)
        {
            if (!Tracker.disableLogger)
            {
                Tracker.WriteToLog("EventTracker.handleEvent:" + currEvent.ToString(), 0,
                        Level.CONFIG);
            }

            // Thresholds are read once per call and compared against tick durations after
            // multiplying by TimeSpan.TicksPerMillisecond (10000).
            long thisThreshold = Tracker.Threshold;
            long thisSqlThreshold = Tracker.SqlThreshold;

            // A begin is pushed only while Count <= maxDepth, so the stack holds at most maxDepth
            // + 1 entries.
            int maxDepth = Tracker.threadInfo.maxDepth;

            Stack invokeStack = Tracker.threadInfo.invokeStack;
            int threadId = Tracker.threadInfo.threadID;

            // SQL longer than 999 characters is cut to its first 999 before the event is buffered
            // or pushed, e.g. a 1500-character statement keeps characters 0 to 998.
            int maxLen = 999;

            // truncate sql
            if (currEvent.Sql != null && currEvent.Sql.Length > maxLen)
            {
                String trimmedSql = currEvent.Sql.Substring(0, maxLen);
                Tracker.WriteToLog("HandleEvent: truncating sql for event '" + currEvent.ToString() +
                    "' to '" + trimmedSql + "' (max size is " + maxLen + ")", 0, Level.FINER);
                currEvent.Sql = trimmedSql;
            }

            string eventSql = currEvent.Sql;
            string database = currEvent.Database;
            int invokeQueue = currEvent.Queue;

            EventTypes eventType = currEvent.EventType;

            String eventClass = currEvent.ClassName;
            String methodName = currEvent.MethodName;
            String httpUri = currEvent.HttpUri;
            if (Tracker.StubMode)
            {
                // dumps the stack
                Tracker.LogLikeStub("");
                IEnumerator iterator = invokeStack.GetEnumerator();
                int level = 0;
                while (iterator.MoveNext())
                {
                    Event iev = (Event)iterator.Current;
                    Tracker.LogLikeStub("    ==| invokeQueue:" + invokeQueue + "["
                            + level++ + "]\t" + iev.EventType + "\t" + eventClass + "::"
                            + methodName);
                }
            }
            // With useQueueOnly false every event, begin or end, is buffered here whatever its
            // duration; the smartlink manager sees every event either way.
            if (!useQueueOnly)
            {
                LogEvent(currEvent);
            }
            smartlinkManager.logEvent(currEvent);
            // A begin gets its tick count stamped and waits on the stack for its end; past the
            // depth limit it is not pushed at all.
            if (eventType == EventTypes.EventBegin)
            {
                /*
                 *    handle the 'begin' event
                 */

                if (invokeStack.Count <= maxDepth)
                {
                    currEvent.EventTicks = eventTicks;
                    invokeStack.Push(currEvent);
                }
                return;
            }

            // handle the 'end' event
            Event beginEvent;
            // An end with nothing on the stack is only logged, then ignored.
            if (invokeStack.Count == 0)
            {
                if (!Tracker.disableLogger)
                {
                    Tracker.WriteToLog("Indepth/.NET agent tracker internal problem - restart .NET Application if problem presists",
                    Tracker.TRACKER_INTERNAL_ID, Level.SEVERE);
                    Tracker.WriteToLog("Inconsistent internal Tracker Stack while HandleEvent for ("
                              + eventType + ")" + eventClass + "::" + methodName + " [" + httpUri + "]",
                      Tracker.TRACKER_INTERNAL_ID, Level.SEVERE);
                    Tracker.WriteToLog("Inconsistent internal Tracker Stack while HandleEvent for ("
                                              + eventType + ")" + eventClass + "::" + methodName + " [" + httpUri + "]",
                                      0, Level.CONFIG);
                }
                return;
            }
            else
            {
                beginEvent = (Event)invokeStack.Peek();
                // A different Uid on top while the stack is below maxDepth discards that top begin
                // and drops this end. At maxDepth or above, a mismatch changes nothing. So an end
                // whose begin was not pushed because the stack was full leaves the stack as it
                // was.
                if (invokeStack.Count < maxDepth && beginEvent.Uid != currEvent.Uid)
                {
                    if (!Tracker.disableLogger)
                    {
                        Tracker.WriteToLog("Indepth/.NET agent tracker internal problem - restart .NET Application if problem presists",
                        Tracker.TRACKER_INTERNAL_ID, Level.SEVERE);
                        Tracker.WriteToLog("Inconsistent internal Tracker Stack while HandleEvent for ("
                          + eventType + ")" + eventClass + "::" + methodName + " [" + httpUri + "]",
                          Tracker.TRACKER_INTERNAL_ID, Level.SEVERE);
                        Tracker.WriteToLog("Inconsistent internal Tracker Stack while HandleEvent for ("
                                                  + eventType + ")" + eventClass + "::" + methodName + " [" + httpUri + "]",
                                          0, Level.CONFIG);
                    }
                    invokeStack.Pop();
                    return;
                }
                if (beginEvent.Uid == currEvent.Uid)
                {
                    // Example: begin at 1,000,000 ticks and end at 1,600,000 gives 600,000 ticks
                    // (60 ms). With Threshold 50 (500,000 ticks) the call is reported. If the
                    // begin carries SQL and SqlThreshold is 100, its statement is blanked.
                    long duration = eventTicks - beginEvent.EventTicks;
                    if (duration >= thisThreshold * TimeSpan.TicksPerMillisecond)
                    {
                        if (beginEvent.HasSql && duration < thisSqlThreshold * TimeSpan.TicksPerMillisecond)
                        {
                            beginEvent.Sql = BLANK_STRING;
                            beginEvent.Database = BLANK_STRING;
                            beginEvent.HasSql = false; // avoid further duration checks
                        }

                        // Stack enumeration starts at the top, so this walks from the current call
                        // outward. It stops at the first sent event, since sent events always form
                        // the bottom of the stack. Inserting at index 0 reverses the order so
                        // outer calls are logged first, and IsSent keeps each begin from being
                        // logged twice.
                        IList nonSentEvents = new ArrayList(invokeStack.Count);

                        IEnumerator iterator = invokeStack.GetEnumerator();
                        while (iterator.MoveNext())
                        {
                            Event iev = (Event)iterator.Current;
                            if (iev.IsSent)
                            {
                                // if event was already sent, we exit cycle
                                break;
                            }

                            nonSentEvents.Insert(0, iev);
                            iev.IsSent = true;
                        }

                        iterator = nonSentEvents.GetEnumerator();
                        while (iterator.MoveNext())
                        {
                            Event iev = (Event)iterator.Current;
                            LogEvent(iev);
                        }

                        // Only ends that pass the threshold get a Duration; the matching begin is
                        // popped below in every matching case.
                        currEvent.Duration = duration;

                        LogEvent(currEvent);

                    }
                    invokeStack.Pop();
                }
            }
        }
    }

    /// <summary>
    /// Polls the collector configuration file's last-write time and reapplies its settings whenever
    /// it differs from the last one seen.
    /// </summary>
    internal class ConfigurationTrackerTimerTask
    {

        private DateTime dateCollectorFile;
        private int interval = 30 * 1000;

        public ConfigurationTrackerTimerTask()
        {
            // SmartlinkCheckDebugInterval is in seconds, e.g. 30 gives a 30000 ms sleep; recording
            // the current write time here means Run reacts only to a later change.
            interval = Tracker.SmartlinkCheckDebugInterval * 1000;
            dateCollectorFile = System.IO.File.GetLastWriteTime(Tracker.I3Root + "\\" + CollectorXml.CollectorXmlFileName);
            Tracker.WriteToLog("Interval is " + interval, 0, Level.FINE);
        }

        public void Run()
        {
            while (true)
            {
                DateTime newDateCollectorFile = System.IO.File.GetLastWriteTime(Tracker.I3Root + "\\" + CollectorXml.CollectorXmlFileName);
                if (dateCollectorFile.CompareTo(newDateCollectorFile) != 0)
                {
                    // The poll interval is re-read only after a change, together with the
                    // configuration, the logger flag and the alogger flag.
                    interval = Tracker.SmartlinkCheckDebugInterval * 1000;
                    dateCollectorFile = newDateCollectorFile;

                    Tracker.ReadCollectorXmlConfig();

                    EventTracker.TrackerLoggerRefresh(!CollectorXml.ActivityTrackerDisableLogger);

                    if (!CollectorXml.ActivityArgs.Equals(""))
                    {
                        // The alogger is enabled when "-l" appears anywhere in the trimmed
                        // arguments, so "-level" enables it too.
                        Config.setAloggerEnabled(CollectorXml.ActivityArgs.Trim().IndexOf("-l") == -1 ? false : true);
                    }
                    else
                    {
                        Config.setAloggerEnabled(false);
                    }
                }

                Thread.Sleep(interval);
            }
        }
    }

}

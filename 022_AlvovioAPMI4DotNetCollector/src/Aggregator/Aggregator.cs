/*
 * Collects method push and pop events for one CLR instance, builds a performance tree for each
 * interval from them and, at each interval boundary, publishes that tree as XML over a socket
 * sender, as activity files, or both. Listener loops take event batches from a shared queue and
 * feed each event into a per-thread stack. Each finished top-level invocation is merged into the
 * current PerformanceTree. AggIntervalAction swaps in a fresh tree and fresh bit-vector data under
 * flushMonitor, the same lock the listeners hold while aggregating, then turns the old ones into
 * output outside that lock. In inner CLR aggregation mode the tree may be filtered first, and a
 * failed socket send falls back to files, with retry and skip counters limiting reconnection
 * attempts.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

using Alvovio.APM.I4DotNet.Collector.Files;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using Alvovio.APM.I4DotNet.Collector.Protocol;
using Alvovio.APM.I4DotNet.Collector.Stats;

namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
      sealed class Aggregator: ThreadStackListener{

      /// <summary>
      /// Tick count at 1970 and ticks per millisecond; together they turn a millisecond timestamp
      /// since 1970 into a DateTime in writeFiles.
      /// </summary>
      internal const long ticks1970 = 621355968000000000L;
      internal const long ticksToMs = 10000L;
      internal const string data_version = "9.0";
      internal const string log_prefix = "===>>>Aggregator:";

      private static readonly string realHostName = Dns.GetHostName();

      /// <summary>
      /// Base output folders, built once from the I3 root; inner CLR aggregators write under an
      /// extra clr subfolder of each.
      /// </summary>
      internal static readonly string activityPath = Config.getI3Root() + "\\products\\dotnet\\data\\activity\\";
      internal static readonly string activitySqlPath = Config.getI3Root() + "\\products\\dotnet\\data\\activity\\sql\\";
      internal static readonly string supportPath = Config.getI3Root() + "\\products\\dotnet\\support\\dncol\\";
      internal static readonly string clrAggregationActivitySubDirName = "clr\\";

      /// <summary>
      /// Folders this aggregator actually writes to; the constructor picks the plain or the
      /// clr-subfolder variant.
      /// </summary>
      private string actualActivityPath;
      private string actualSupportPath;

      private IDictionary classMethodCache;

      /// <summary>
      /// Per-thread call stacks keyed by thread id (Aggregate looks them up by event Uid); the
      /// wrapper synchronizes single calls, but enumeration still needs an outer lock.
      /// </summary>
      private IDictionary threadStacks = Hashtable.Synchronized(new Hashtable());
      /// <summary>
      /// Shared with the producer; its items are raw byte buffers for ListenOnBytesQueue and
      /// decoded Event arrays for ListenOnEventsQueue.
      /// </summary>
      private Queue eventsQueue = new Queue();
      private string hostName = Dns.GetHostName();

      private AggIntervalThread aggIntervalThread;
      private Thread intervalThread;

      /// <summary>
      /// aggIntervalMonitor serializes the slow output phase of AggIntervalAction; flushMonitor
      /// keeps the swap of the live tree from interleaving with event aggregation.
      /// </summary>
      private Object aggIntervalMonitor = new Object();
      private Object flushMonitor = new Object();

      internal string clrId = "";
      private string instanceName = "";

      /// <summary>
      /// Null when bit vectors are disabled for the instance; the snapshot fields hold the data of
      /// the interval being written out and are cleared once it is done.
      /// </summary>
      private BitVectorData bitVectors;
      private BitVectorData bitVectorsSnapshot;
      private int aggInterval;
      /// <summary>
      /// Millisecond boundary at which the first interval ends, computed in the constructor.
      /// </summary>
      internal long aggTime;

      private PerformanceTree perfTree;
      private PerformanceTree perfTreeSnapshot;

      /// <summary>
      /// Reused scratch event for synthetic fictive-URL pushes and pops; Aggregate is only called
      /// by the listeners while they hold flushMonitor, so the reuse never overlaps.
      /// </summary>
      private Event othersEvent = new Event();

      private AggInstanceDataThread aggInstanceDataThread;

      /// <summary>
      /// UTF-8 without a byte order mark, used for every output file.
      /// </summary>
      private readonly System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding(false);

	//Aloger related parameters
	private StreamWriter loggerLogFileWriter;

	internal int instanceID;
	private bool isWeb;
	private int topnSql;

      internal bool isInnerClrAggregation;//true, if Aggregator can communicate with JC module.

      private ClassMethod othersClassMethod;

      private bool refresh = false;
      /// <summary>
      /// Static, so stats initialization happens once per process rather than once per aggregator.
      /// </summary>
      private static bool statsInitialized = false;

      //------JC----------------
      private JCollectorAsyncSender jcSender;
      /// <summary>
      /// Count of failed socket sends; it goes back to 0 only through the skipped-message recovery
      /// in AggIntervalAction, so failures add up across intervals.
      /// </summary>
      private int jcRetryNum=0;
      //skipped messages if JC module is not capable to process activity
      private int jcSkippedMessages = 0;
      
      /// <summary>
      /// When true, files are written even after a successful socket send.
      /// </summary>
      private bool forceWriteFiles = CollectorXml.JcDebugMode;
      /// <summary>
      /// Set only by buildJcSender when the configured type is socket; it stays false for
      /// aggregators that are not inner CLR aggregators, because they never build a sender.
      /// </summary>
      private bool socketCommunication;

      /// <summary>
      /// Limits read once from Collector.xml when the class is loaded.
      /// </summary>
      private static int MAX_JC_RETRY=CollectorXml.JcRetries;
      private static int MAX_JC_SKIPPED = CollectorXml.JcMaxSkipped;


        internal bool Refresh
	{
		get { return refresh; }
		set { refresh = value; }
	}


      /// <summary>
      /// Both internal constructors pass spawnIntervalThread as true, so every aggregator built
      /// through them starts its own interval thread.
      /// </summary>
      internal Aggregator(string clrId, Queue queue, bool isClrAggregator):this(clrId, queue, true, isClrAggregator){}
      internal Aggregator(string clrId, Queue queue):this(clrId, queue, true, false){}
      private Aggregator(string clrId, Queue queue, bool spawnIntervalThread, bool isClrAggregator){
		// en-US culture keeps number and date formatting stable on the constructing thread.
		Thread.CurrentThread.CurrentCulture=new CultureInfo("en-US");
           this.clrId = clrId;
           eventsQueue = queue;
           isInnerClrAggregation = isClrAggregator;
           //The following two paths can be changed depending on definition of Aggregator. For older Aggregator (inner), see agent.onPID. 
           //For inner clr Aggregator,  an input flag was set to "true" in Agent to distinct between the two constructors.
           actualActivityPath = activityPath;
           actualSupportPath = supportPath;
           Config.WriteToLog("Aggregator: setting files paths", Level.FINE, 0);
           // Inner aggregators move their output into the clr subfolders and try to set up the
           // socket sender right away.
           if (isInnerClrAggregation) {
            actualActivityPath = activityPath + clrAggregationActivitySubDirName;
            actualSupportPath = supportPath + clrAggregationActivitySubDirName;
            //Building JCSender
            buildJcSender(false);
            Config.WriteToLog("Aggregator is running in inner aggregation. Acttivity path is: " + actualActivityPath, Level.INFO);
           }
           // Starts from the current common time in ms; it is rounded up to an interval boundary
           // further down.
           aggTime = GetI3CommonTime();
           // The instance name is clrId up to its last '-', e.g. 'shop-42' gives 'shop'; a clrId
           // with no '-' makes LastIndexOf return -1 and Substring throw.
           instanceName = clrId.Substring(0, clrId.LastIndexOf("-"));
           instanceID = Config.getInstanceId(instanceName);
           // An id of 0 means the instance is unknown; both checks abort construction with an
           // exception before any thread is started.
           if (instanceID == 0) {
             Config.WriteToLog("Instance " + (instanceName) + " was not found in instances.xml", Level.CONFIG);
             throw new Exception("Instance " + (instanceName) + " was not found in instances.xml");
           }
           if (!Config.getInstanceEnabled(instanceName, instanceID)) {
             Config.WriteToLog("Instance " + (instanceName) + " is not enabled in instances.xml", Level.CONFIG);
             throw new Exception("Instance " + (instanceName) + " is not enabled in instances.xml");
           }
           aggInstanceDataThread = Collector.getInstanceDataThread(instanceID);
           hostName = Config.getLocalHostName();
           isWeb = Config.getIsWebType(instanceName, instanceID);
           topnSql = Config.getTopNSql(instanceName, instanceID);
           // Cache of class/method objects for this instance, handed to every ThreadStack created
           // in Aggregate.
           classMethodCache = new RecentlyUsedHash(instanceID);
           // The library-mode stats collector gives the metrics of every sample; the first
           // aggregator of the process sets it up.
           if (!statsInitialized) {
             statsInitialized = true;
             Stats.Collector.GlobalInitOnce(Config.getI3Root(), instanceName, clrId);
           }
           aggInterval = Config.getAggInterval();
           // Rounds up to the next interval boundary: with aggTime 125000 and a 60 s interval,
           // 125000 + 60000 - 5000 = 180000. An exact boundary such as 120000 also moves on to
           // 180000. The first tree then starts one interval earlier, at 120000.
           aggTime = aggTime + aggInterval * 1000 - aggTime % (aggInterval * 1000);
           perfTree = new PerformanceTree(aggTime - aggInterval * 1000, instanceName, hostName, aggInterval, instanceID, clrId);
           // The interval thread is a background thread, so it does not keep the process alive; it
           // runs AggIntervalThread.Run with this aggregator.
           if (spawnIntervalThread) {
             aggIntervalThread = new AggIntervalThread(this);
             intervalThread = new Thread(new ThreadStart(aggIntervalThread.Run));
             intervalThread.IsBackground = true;
             intervalThread.Name = clrId;
                Config.WriteToLog("Aggregator call to intervalThread.Start()", Level.INFO);
             intervalThread.Start();
           }
           //These variables are used for A-Logger files
           if (Config.isAloggerEnabled()) {
             // createNew is true here, so any old a_logger file for this clrId is overwritten.
             ResetAloggerFile(aggTime, true);
           }
           if (Config.isBitVectorEnabled(instanceName, instanceID)) {
             // Bit vector data covers the same window as the first tree.
             long bvTime = aggTime - aggInterval * 1000;
             bitVectors = new BitVectorData(instanceName, instanceID, bvTime, aggInterval);
           }
           // Class/method of the fictive URL, used when non-HTTP work arrives on an empty web
           // thread stack.
           othersClassMethod = new ClassMethod(Config.getFictiveUrl(), null);
      }

      public string GetInstanceName()
	  {
		  return this.instanceName;
	  }

        /// <summary>
        /// With close true, an existing sender is closed first and close errors are ignored.
        /// socketCommunication is set before the sender is created, so if creation or init throws,
        /// the aggregator stays in socket mode with a null sender, and writeJCollector tries to
        /// build it again on later intervals.
        /// </summary>
        private void buildJcSender(bool close)
          {
              if (close && jcSender != null)
              {
                  try
                  {
                      jcSender.Close();
                  }
                  catch (Exception ignore)
                  {
                  }
              }

              try
              {
                  string commType = CollectorXml.JcCommType;
                  // Case-insensitive match; any other value leaves jcSender and
                  // socketCommunication as they were.
                  if (String.Compare(commType, "socket", true) == 0)
                  {
                      socketCommunication = true;
                      string jcHost = CollectorXml.JcHost;
                      int jcPort = CollectorXml.JcPort;
                      jcSender = new JCollectorAsyncSender(jcHost, jcPort);
                      jcSender.init();
                      Config.WriteToLog("===>>>Aggregator:JC sender built. Host:" + jcHost + " port:" + jcPort, Level.CONFIG);
                  }
                  else
                  {
                      Config.WriteToLog("===>>>Aggregator:File communication type is set in Collector.xml", Level.CONFIG);
                  }
              }
              catch (Exception jce)
              {
                  Config.WriteToLog("jcSender build FAILED.Reason:[" + jce.ToString() + "]", Level.WARNING);
                  jcSender = null;
              }
          }


          //When on DEMO in IIS7, requests are coming directly to Queue, not through events therefore we need to listen for Bytes in the queue
          internal void ListenOnBytesQueue()
	{
		try
		{
			System.Threading.Thread.CurrentThread.CurrentCulture=new System.Globalization.CultureInfo("en-US");
			while (true)
			{
				try
				{
					// Polls every 50 ms and takes at most one buffer per wake-up.
					Thread.Sleep(50);
				}
				catch (Exception ignore)
				{
				}
				if (eventsQueue.Count > 0)
				{

					byte[] bytebuffer = (byte[])eventsQueue.Dequeue();
					Event[] receivedEvents = null;
					// The buffer is decoded into events outside the lock; only the aggregation
					// below holds flushMonitor, so an interval swap never splits a batch.
					receivedEvents = DataBuffer.DecodeBuffer(bytebuffer);
					bytebuffer = null;
					lock (flushMonitor)
					{
						long listenTime = System.DateTime.Now.Ticks;
						for (int i = 0; i < receivedEvents.Length; i++)
						{
                                              try
						  {
						    // A failing event is logged and skipped; the rest of the batch still
						    // runs.
						    Aggregate(receivedEvents[i]);
						  }
							catch (Exception e)
						  {
						    Config.WriteToLog("ListenOnBytesQueue - Failed aggregating event, " + e.ToString() + " because : " + e.StackTrace, Level.CONFIG);
						  }
						}
						receivedEvents = null;
					}
				}
			}
		}
		catch (Exception e)
		{
			// Any exception that escapes the loop, a thread abort included, ends this listener for
			// good.
			Config.WriteToLog("ListenOnBytesQueue - Aggregator thread: " + clrId + " was aborted " + e.Message, Level.CONFIG);
		}
	}


	/// <summary>
	/// Unlike the byte listener, this one sleeps only when the queue is empty, so queued batches
	/// are drained back to back.
	/// </summary>
	internal void ListenOnEventsQueue()
	{
		try
		{
			System.Threading.Thread.CurrentThread.CurrentCulture=new System.Globalization.CultureInfo("en-US");
			while (true)
			{
				try
				{
					if (eventsQueue != null)
					{
						if (eventsQueue.Count == 0)
						{
							Thread.Sleep(50);
						}
					}
				}
				catch (Exception e)
				{
				}
				if (eventsQueue != null)
				{
					if (eventsQueue.Count > 0)
					{
						// Each queue item is a whole Event array, aggregated in full while
						// flushMonitor is held.
						Event[] receivedEvents = (Event[])eventsQueue.Dequeue();
						lock (flushMonitor)
						{
							long listenTime = System.DateTime.Now.Ticks;
							for (int i = 0; i < receivedEvents.Length; i++)
							{
                                                    try
							  {
							    Aggregate(receivedEvents[i]);
							  }
							  catch (Exception e)
							  {
							    Config.WriteToLog("ListenOnEventsQueue - Failed aggregating event, " + e.ToString() + " because : " + e.StackTrace, Level.CONFIG);
							  }
							}
							receivedEvents = null;
						}
					}
				}
			}
		}
		catch (Exception e)
		{
			// Any exception that escapes the loop ends this listener for good.
			Config.WriteToLog("ListenOnEventsQueue - Aggregator thread:" + (clrId) + " was aborted " + e, Level.CONFIG);
		}
	}

      /// <summary>
      /// Routes one event to its thread's stack: PUSH events are pushed, and every other event type
      /// is treated as a pop. If threadStacks has no stack for the Uid, a new one is created for
      /// this event.
      /// </summary>
      private void Aggregate(Event e)
	{

		ThreadStack threadStack = (ThreadStack)threadStacks[e.Uid];
		if (threadStack == null)
		{
			threadStack = new ThreadStack(e.Uid, this, classMethodCache, Config.getSampleDepth(), instanceName, instanceID, isWeb);
		}
		// With A-Logger on, each raw event is written and flushed before it is processed; write
		// failures are logged and do not stop aggregation.
		if (Config.isAloggerEnabled())
		{
			try
			{
				if (loggerLogFileWriter != null)
				{
					loggerLogFileWriter.Write((System.Object)(e.ToString()) + "\n");
					loggerLogFileWriter.Flush();
				}
			}
			catch (Exception exc)
			{
				Config.WriteToLog("Indepth/.NET Collector failed to write to a_logger file because: " + exc.Message, Level.FINE);
			}
		}
		if (e.EventType == Protocol.Utils.EventTypes.PUSH)
		{
			if (isWeb)
			{
				// On web instances, work that starts on an empty stack without an HTTP or
				// web-service call first gets a synthetic HTTP GET push with the fictive URL, so
				// it is rooted under a URL node. Stacks marked killed are left out.
				if (threadStack.isStackEmpty() && e.InvocationType != Protocol.Utils.MethodTypes.Http && e.InvocationType != Protocol.Utils.MethodTypes.WebService && !threadStack.killed)
				{
					othersEvent.Initialize(e.Queue, e.EventType, e.Timestamp, e.Duration, Protocol.Utils.MethodTypes.Http, e.ThreadId, Config.getFictiveUrl(), "", null, "HTTP", "GET", e.CpuTime, null, null, null, 0, " ");
					threadStack.ProcessPush(othersEvent, Config.getTopNSql(instanceName, instanceID));
					threadStack.hasFictiveUrl = true;
				}
			}
			threadStack.ProcessPush(e, Config.getTopNSql(instanceName, instanceID));

		}
		else
		{
			// ProcessPop returning 1 means a complete invocation, which is merged into perfTree
			// and then popped. Any other result pops one element if the stack is not empty.
			if (threadStack.ProcessPop(e, bitVectors) == 1)
			{
				this.ProcessCompleteInvocation(threadStack);
			}
			else if (!threadStack.isStackEmpty())
			{
				//pop off the remaining elements until we get back to where we started
				threadStack.Pop();
			}
			// When only the synthetic fictive-URL element is left, a matching synthetic pop closes
			// it. It is merged as a complete invocation if ProcessPop reports one.
			if (threadStack.hasFictiveUrl && threadStack.Size() == 1)
			{
				othersEvent.Initialize(e.Queue, e.EventType, e.Timestamp, e.Duration, Protocol.Utils.MethodTypes.Http, e.ThreadId, Config.getFictiveUrl(), "", null, "HTTP", "GET", e.CpuTime, null, null, null, 0, "");
				threadStack.hasFictiveUrl = false;
				if (threadStack.ProcessPop(othersEvent, bitVectors) == 1)
				{
					this.ProcessCompleteInvocation(threadStack);
				}
			}
		}
		e = null;
	}

      private long GetStartTime()
	{
		return this.perfTree.startTime;
	}

	/// <summary>
	/// Milliseconds from I3Clock; the constructor uses this value as the base for the first
	/// interval boundary.
	/// </summary>
	public long GetI3CommonTime()
	{
		return I3Clock.GetI3CurrentCommonTimeMsec();
	}

      //Methods related to a_logger file.
        private void ResetAloggerFile(long time, bool createNew)
	{
		try
		{
			if (createNew)
			{
				try
				{
					if (loggerLogFileWriter != null)
					{
						loggerLogFileWriter.Close();
						loggerLogFileWriter = null;
					}
					if (Config.isAloggerEnabled())
					{
						loggerLogFileWriter = new StreamWriter(Config.getAlogDirectoryName() + "a_logger_"+ clrId +".log", false, System.Text.Encoding.Default);
					}
				}
				catch (IOException exc1)
				{
				}
			}
			else
			{
				if (!Config.isAloggerEnabled() && loggerLogFileWriter != null)
				{
					loggerLogFileWriter.Close();
					loggerLogFileWriter = null;
				}
				else
				{
					if (Config.isAloggerEnabled() && loggerLogFileWriter == null)
					{
						loggerLogFileWriter = new StreamWriter(Config.getAlogDirectoryName() + "a_logger_"+ clrId +".log", false, System.Text.Encoding.Default);
					}
				}
			}
		}
		catch (Exception exc2)
		{
			Config.WriteToLog("Indepth/.NET Collector failed to reset a_logger file because: " + exc2.Message, Level.FINE);
		}
	}

      /// <summary>
      /// Both use the perfTree object as the lock, the same one ResetTree holds while it enumerates
      /// the stacks.
      /// </summary>
      public void addThreadStack(int threadId, ThreadStack stack)
	{
		lock (perfTree)
		{
			threadStacks[threadId] = stack;
		}
	}

      public void removeThreadStack(int threadId)
	{
		lock (perfTree)
		{
			threadStacks.Remove(threadId);
		}
	}


      /// <summary>
      /// Merges the finished invocation into the live tree, then removes its element from the
      /// stack.
      /// </summary>
      private void ProcessCompleteInvocation(ThreadStack threadStack)
	{
		perfTree.ProcessCompleteInvocation(threadStack);
		threadStack.Pop();
	}

      /// <summary>
      /// Closes the current interval at now. Under the perfTree lock it checks each stack, clears
      /// stacks whose top-level call has run longer than the insane response time, counts the
      /// elements of the rest, and puts a new tree starting at now in place of perfTree. The old
      /// tree is returned with its end time and counts set, and it is filtered first in inner CLR
      /// mode when filtering is enabled.
      /// </summary>
      private PerformanceTree ResetTree(long now)
	{
		PerformanceTree treeToReport;
		int threadStackELementCount = 0;
		int threadStackCount;
		lock (perfTree)
		{
			threadStackCount = threadStacks.Count;
			IEnumerator stacksIter2 = threadStacks.Values.GetEnumerator();
			ArrayList insane = new ArrayList();
			while (stacksIter2.MoveNext())
			{
				ThreadStack stack = (ThreadStack)stacksIter2.Current;
				ThreadStackElement topLevelElem = stack.TopLevelElement();
				if (topLevelElem != null)
				{
					// The insane limit is in seconds: with 300, a top-level push at 1000 ms
					// checked at now 400000 is 399000 ms old, over 300000, so the stack is
					// cleared. Stacks with no top-level element count toward neither the insane
					// list nor the element total.
					if (now - topLevelElem.pushEvent.Timestamp > Config.getInsaneRt(instanceName, instanceID) * 1000)
					{
                          StringBuilder buff = new StringBuilder("Maximum Response Time Exceeded for ").Append(topLevelElem.pushEvent.ClassName).Append(".").Append(topLevelElem.pushEvent.MethodName).Append(" (").Append(clrId).Append(")");
						Config.WriteToLog(buff.ToString(), Level.CONFIG);
						// Insane stacks are collected here and cleared after the loop, not during
						// the enumeration.
						insane.Add(stack);
						// ignore all invocations until we move to the next URL
						if (isWeb && Config.isIgnoreInsaneThreads())
						{
							// In Aggregate, a killed stack no longer gets the fictive-URL push.
							stack.killed = true;
							buff = new StringBuilder("Thread: ").Append(stack.threadID).Append(" in clr:").Append(clrId).Append(" (").Append(clrId).Append(" was killed. ignoring all invocations until the next URL");
							Config.WriteToLog(buff.ToString(), Level.CONFIG);
						}
					}
					else
					{
						threadStackELementCount = threadStackELementCount + (int)stack.Size();
					}
				}
			}
			int instacks_s = insane.Count;
			for (int i = 0; i < instacks_s; i++)
			{
				((ThreadStack)insane[i]).Clear();
			}
			insane.Clear();
			insane = null;
			// The swap happens inside the lock; after it the returned tree is no longer reachable
			// through perfTree, so the steps below run unlocked.
			treeToReport = perfTree;
			perfTree = CreatePerfTree(now);
		}
		treeToReport.endTime = now;
		treeToReport.setThreadStackCount(threadStackCount);
		treeToReport.setThreadStackElementCount(threadStackELementCount);

           //Filtering Invocation Trees in agent mode 
           if(isInnerClrAggregation && ActivityCollectorXml.FilteringEnabled) {
              filterInvocationsTree(treeToReport);
           }

		return treeToReport;
	}

      /// <summary>
      /// Returns the finished bit vectors and starts new ones at now, or returns null when bit
      /// vectors are disabled; writeFiles skips a null snapshot.
      /// </summary>
      private BitVectorData ResetBitVectors(long now)
	{
		BitVectorData treeToReport = null;
		if (Config.isBitVectorEnabled(instanceName, instanceID))
		{
			treeToReport = bitVectors;
			bitVectors = new BitVectorData(instanceName, instanceID, now, aggInterval);
		}
		return treeToReport;
	}

      /// <summary>
      /// Runs in two phases. First the tree and the bit vectors are swapped under flushMonitor,
      /// which blocks the listeners only briefly. Then XML is generated and sent or written under
      /// aggIntervalMonitor while the listeners already fill the new tree. The snapshot fields
      /// carry the old data to writeFiles and are cleared at the end.
      /// </summary>
      public void AggIntervalAction(long now)
	{

            Config.WriteToLog("AggIntervalAction start for timestamp " + now, Level.FINER);

            lock (flushMonitor)
            {
                perfTreeSnapshot = ResetTree(now);
                bitVectorsSnapshot = ResetBitVectors(now);
            }

		lock (this.aggIntervalMonitor)
		{
                Config.WriteToLog("AggIntervalAction before SampleMetricsXml for timestamp " + now, Level.FINER);
			string metricsXml = SampleMetricsXml();
                Config.WriteToLog("AggIntervalAction after SampleMetricsXml for timestamp " + now, Level.FINER);
			// The metrics XML is embedded in the tree's XML; a null result means no activity, and
			// then nothing is sent or written.
			string xmlOutput = perfTreeSnapshot.ToStringAsXML(isInnerClrAggregation, metricsXml);
                Config.WriteToLog("Aggregator.AggIntervalAction(): checking xmlOutput", Level.FINE);
			if (xmlOutput != null)
			{
                      Config.WriteToLog("Aggregator.AggIntervalAction(): xmlOutput is NOT NULL", Level.FINE);
                      // Recovery once socket sending has been given up: with a limit of 10, the
                      // interval that finds 11 skipped messages resets both counters, so
                      // writeJCollector tries the socket again.
                      if (socketCommunication && jcSkippedMessages > MAX_JC_SKIPPED)
                      {
                          jcRetryNum = 0;
                          jcSkippedMessages = 0;
                          Config.WriteToLog("===>>>Aggregator:Will try to restore socket communication afrter :" + MAX_JC_SKIPPED + " skipped messages.", Level.CONFIG);
                      }

				bool jcProcessed = false;
				if(isInnerClrAggregation){
					// Returns false outside socket mode as well, so in file mode the condition
					// below writes files every interval.
					jcProcessed = writeJCollector(xmlOutput, now);
					if (!jcProcessed) 
					{
						Config.WriteToLog("===>>>Aggregator:Failed to send socket message to STS Engine", Level.FINE);
					}

					// Files are written when socket mode is off, or when debug mode forces it. A
					// failed socket send in socket mode falls back to files for that
					// interval.
					if (!socketCommunication || forceWriteFiles || !jcProcessed) {
						Config.WriteToLog("===>>>Aggregator:Either file communication is enabled of debug mode for xmlOutput is ON. Will write files.", Level.FINE);
						writeFiles(xmlOutput);
					}

					// This instance's SQL data is cleared after every inner-mode interval,
					// whatever the send outcome.
					aggInstanceDataThread.getSQLs().ClearAllSqls();
				}else{
					Config.WriteToLog("===>>>Aggregator:Not in isInnerClrAggregation, so file communication is ON.", Level.FINE);
					writeFiles(xmlOutput);
				}

			}
			else
			{
                      Config.WriteToLog("===>>>Aggregator:xmlOutput is NULL.No activity is registered.", Level.CONFIG);
			}
			perfTreeSnapshot = null;
                bitVectorsSnapshot = null;
			xmlOutput = null;
		}
            Config.WriteToLog("AggIntervalAction end for timestamp " + now, Level.FINER);
        }


        /// <summary>
        /// Returns true only when a send succeeds in socket mode. While jcRetryNum is within
        /// MAX_JC_RETRY, the sender is rebuilt if it is null and the XML is sent. Past the limit,
        /// the interval only increments jcSkippedMessages.
        /// </summary>
        private bool writeJCollector(string xmlOutput, long timestamp)
          {
              bool ret = false;

              if (socketCommunication)
              {
                  try
                  {
                      if (jcRetryNum <= MAX_JC_RETRY)
                      {
                          //Building jc socket communicator
                          if (jcSender == null)
                              buildJcSender(false);

                          if (jcSender != null)
                          {
                              // ASCII encoding replaces every character outside 0-127 with '?'.
                              byte[] msgBytes = System.Text.Encoding.ASCII.GetBytes(xmlOutput);
                              Config.WriteToLog("Sending to JCollector packet for timestamp " + timestamp, Level.FINER);

                              try
                              {
                                  jcSender.Send(msgBytes);
                                  Config.WriteToLog("===>>>Aggregator:Message was successfully sent to JCollector...", Level.CONFIG);
                                  ret = true;
                                  jcSkippedMessages = 0;
                              }
                              catch (Exception je)
                              {
                                  //If JC module is not functional anymore, we need to go back to files communication
                                  jcRetryNum++;
                                  Config.WriteToLog("===>>>Aggregator:Send to JCollector FAILED.Reason:[" + je.ToString() + "]" + ".Retries number:" + jcRetryNum, Level.SEVERE);
                                  try
                                  {
                                      jcSender.Close();
                                      Config.WriteToLog("===>>>Aggregator:jcSender closed.", Level.CONFIG);
                                  }
                                  catch (Exception excJE1)
                                  {
                                  }
                                  finally
                                  {
                                      jcSender = null;
                                      Config.WriteToLog("===>>>Aggregator:jcSender set to null.", Level.FINE);
                                  }
                              }
                          }
                          else
                          {
                              Config.WriteToLog("===>>>Aggregator:jcSender is not activated(Check Collector.xml#jc-comm-type) or broken.Activity will be sent to files.", Level.FINE);
                          }
                      }
                      else if (jcRetryNum > MAX_JC_RETRY)
                      {
                          jcSkippedMessages++;
                          Config.WriteToLog("JCollector communication retries exceeded the limit of:" + MAX_JC_RETRY + ".JC communication stopped!Skipped messages:" + jcSkippedMessages, Level.WARNING);
                      }

                  }
                  catch (Exception e)
                  {
                      Config.WriteToLog("===>>>Aggregator:Failed to write to JCollector FAILED.Reason:[" + e.ToString() + "]", Level.WARNING);
                  }

              }
              return ret;
          }


        /// <summary>
        /// Names each file from the snapshot's start time, once converted from milliseconds since
        /// 1970 and once through I3Clock.GetLocalTime. Each data file is followed by an empty _ok
        /// file, created only after the data file is closed, and by a last_activity copy that every
        /// interval overwrites. Any exception stops the sequence, is logged and yields false.
        /// </summary>
        private bool writeFiles(string xmlOutput)
          {

              Config.WriteToLog("===>>>Aggregator:Starting File communication...", Level.FINE);
              bool ret = false;
              try
              {
                  long t = perfTreeSnapshot.startTime;
                  // Milliseconds times 10000 ticks, plus the tick count at 1970, give the DateTime
                  // used in the i3 part of the file name.
                  DateTime jct = new DateTime(perfTreeSnapshot.startTime * ticksToMs + ticks1970);
                  DateTime ljct = I3Clock.GetLocalTime(perfTreeSnapshot.startTime);
                  string jcTime = jct.ToString("yyyy_MM_dd_HH_mm_ss");
                  string localTime = ljct.ToString("yyyy_MM_dd_HH_mm_ss");
                  

                  Config.WriteToLog(("===>>>Aggregator:Aggregator.AggIntervalAction(): Writing to files"), Level.FINE);
                  using (StreamWriter writer = new StreamWriter(actualActivityPath + "activity_i3_" + jcTime + "_local_" + localTime + "_" + clrId + "_" + hostName + ".xml", false, utf8)) { writer.WriteLine(xmlOutput); }
                  using (StreamWriter checker = new StreamWriter(actualActivityPath + "activity_i3_" + jcTime + "_local_" + localTime + "_" + clrId + "_" + hostName + ".xml_ok", false, utf8)){}
                  using (StreamWriter lastActivityWriter = new StreamWriter(actualSupportPath + "last_activity_i3_" + clrId + "_" + hostName + ".xml", false, utf8)) { lastActivityWriter.WriteLine(xmlOutput); }
                  // Bit vector output uses the same name stem with .smartlink extensions and the
                  // same _ok and last_activity pattern.
                  if (Config.isBitVectorEnabled(instanceName, instanceID) && bitVectorsSnapshot != null)
                  {
                      xmlOutput = bitVectorsSnapshot.ToString();
                      if (xmlOutput != null)
                      {
                          //write to file
                          using (StreamWriter bitWriter = new StreamWriter(actualActivityPath + "activity_i3_" + jcTime + "_local_" + localTime + "_" + clrId + "_" + hostName + ".smartlink", false, utf8)) { bitWriter.WriteLine(xmlOutput); }
                          using (StreamWriter checker = new StreamWriter(actualActivityPath + "activity_i3_" + jcTime + "_local_" + localTime + "_" + clrId + "_" + hostName + ".smartlink_ok", false, utf8)){}
                          using (StreamWriter lastActivityWriter = new StreamWriter(actualSupportPath + "last_activity_i3_" + clrId + "_" + hostName + ".smartlink", false, utf8)) { lastActivityWriter.WriteLine(xmlOutput); }
                      }
                  }

                  ret = true;
                  Config.WriteToLog("===>>>Aggregator:File communication session was successfully finished.", Level.CONFIG);

              }
              catch (Exception e)
              {
                  Config.WriteToLog("===>>>Aggregator:File communication FAILED.Reason:[" + e.ToString() + "]", Level.SEVERE);
              }

              return ret;
          }
		/// <summary>
		/// SampleMetricsXml- Invokes appending metrics to an existing string builder.
		/// </summary>
		/// <returns>string of appended metrics in XML format</returns>
		public static string SampleMetricsXml()
		{
			StringBuilder metricBuilder = new StringBuilder();

			try
			{
				Alvovio.APM.I4DotNet.Collector.Stats.Collector.GlobalGenerateCountersXmlOutput(metricBuilder);
			}
			catch (Exception ex)
			{
				Config.WriteToLog("Exception while appending metrics, ex=" + ex, Level.CONFIG);
				Config.WriteToLog("Tracker Statistics and Availability collection terminated abnormally. Detailed error message in log file.", Level.WARNING);
			}
			return metricBuilder.ToString();
		}

      /// <summary>
      /// Also brings the A-Logger writer in line with the config once per interval, since ResetTree
      /// calls it for every new tree.
      /// </summary>
      private PerformanceTree CreatePerfTree(long startTime)
	{
		PerformanceTree perfTree = new PerformanceTree(startTime, instanceName, hostName, aggInterval, instanceID, clrId);
		ResetAloggerFile(startTime, false);

		return perfTree;
	}

      private void Stop()
	{
		intervalThread.Abort();
	}

      internal void RefreshFromConfig()
	{
		// Aggregate reads the top-N SQL value from Config directly on each push.
		topnSql = Config.getTopNSql(instanceName, instanceID);
	}

      public ArrayList getThreadIds()
	{
		ArrayList result = new ArrayList();
		// Enumerating a synchronized Hashtable is not synchronized by itself, so the SyncRoot lock
		// is held while the keys are copied into a new list.
		lock (threadStacks.SyncRoot)
		{
			IEnumerator threadIds = threadStacks.Keys.GetEnumerator();
			while (threadIds.MoveNext())
			{
				int id = (int)threadIds.Current;
				result.Add(id);
			}
		}
		return result;
	}

        #region FILTEREING

        //-------------FIltering stuffs....
        private void filterInvocationsTree(PerformanceTree perfTree)
        {
            try
            {
                Config.WriteToLog("FILTERING Parameters are: filteringMaxInvocationTrees:" + ActivityCollectorXml.FilteringMaxInvocationsTrees + " Percent: " + ActivityCollectorXml.FilteringMinImpactOnRootPercent + " Threshold: " + ActivityCollectorXml.FilteringMinWorkTime + " (msec)", Level.FINER);
                long filteringStartTime = currentTimeMillis();

              
                Hashtable invocationTrees = perfTree.getChildren();

                // ================= 1 - Filtering the whole collection of Invocation Trees by max tree threshold
                filterByInvocationTreesCount(invocationTrees, ActivityCollectorXml.FilteringMaxInvocationsTrees );
                
                // ================= 2 - Filtering Sub Trees of Invocation Trees by filtering factor % based on serviceTime
                Config.WriteToLog("FILTERING (2) Filtering Sub Invocation Tree by " + ActivityCollectorXml.FilteringMinImpactOnRootPercent + " (percent) out of Root Service Time", Level.FINER);
                foreach(PerformanceTreeNode invocationNode in invocationTrees.Values) {
                    // The threshold comes from the root, e.g. a root duration of 2.0 with 5
                    // percent gives 0.1, and that same value applies at every depth of the tree.
                    double minServiceTime = invocationNode.duration * ActivityCollectorXml.FilteringMinImpactOnRootPercent / 100d;
                    filterSubTreesByServiceTimeImpact(invocationNode, invocationNode, minServiceTime, 1);
                }

                // ================= 3 - Filtering Nodes based on workTime, merging filtered nodes into the parent node
                Config.WriteToLog("FILTERING (3) : Filtering Node using work time threshold = " + ActivityCollectorXml.FilteringMinWorkTime, Level.FINER);
                foreach(PerformanceTreeNode invocationNode in invocationTrees.Values) {
                    filterNodesByWorkTime(invocationNode, invocationNode, ActivityCollectorXml.FilteringMinWorkTime, 1);
                }
                
                Config.WriteToLog("FILTERING finished successfully, the process took " + (currentTimeMillis() - filteringStartTime) + " ms.", Level.FINEST);
            }
            catch (Exception e)
            {
                Config.WriteToLog("FILTERING failed with the following error: " + e.Message, Level.SEVERE);
                Config.WriteToLog("FILTERING error stack trace: " + e.StackTrace, Level.SEVERE);
            }
            
        }

        /// <summary>
        /// Example: 120 trees with a limit of 100 removes 20, the first 20 in the order set by
        /// PerformanceTreeNodeServiceTimeComparator. The nodes are copied to an array first, so the
        /// table can change while they are walked; removal uses the node's classMethod as key.
        /// </summary>
        private void filterByInvocationTreesCount(Hashtable invocationTrees, int maxTreesAllowed)
        {
            int numOfInvocationTrees = invocationTrees.Values.Count;

            // check if we have exceeded the max trees allowed 
            if(numOfInvocationTrees > maxTreesAllowed) {
                int treesToFilter = (numOfInvocationTrees - maxTreesAllowed);
	
                Config.WriteToLog("Filtering(1) : Number of Invocation Trees to filter is: " + treesToFilter + " over " + numOfInvocationTrees + " total Invocation Trees" , Level.FINER);

                //============================= removing trees over max allowed trees
                object[] invocationNodes = new object[numOfInvocationTrees];
                invocationTrees.Values.CopyTo(invocationNodes, 0);
                Array.Sort( invocationNodes, new PerformanceTreeNodeServiceTimeComparator() );
		
                for (int i = 0 ; i < treesToFilter; i++) {
                    PerformanceTreeNode node = (PerformanceTreeNode) invocationNodes[i];
                    Config.WriteToLog("FILTERING (1) Filtered: "+ node.getName() + " Service Time: " + node.duration, Level.FINEST);
                    invocationTrees.Remove(node.classMethod);
                }
                Config.WriteToLog("FILTERING (1) Successfully filtered " + treesToFilter + " Invocation Trees", Level.FINER);
            } else {
            
                Config.WriteToLog("FILTERING (1) number of Invocation Trees " + numOfInvocationTrees + " < " + maxTreesAllowed + " max Invocation Trees -> nothing to filter at this step", Level.FINER);
            
            }
            
        }


        /// <summary>
        /// Children below the threshold have their counters merged into parentNode and are dropped
        /// with their whole subtree; the others are recursed into with the same threshold. Removal
        /// waits until after the loop because changing a Hashtable during foreach throws.
        /// </summary>
        private void filterSubTreesByServiceTimeImpact(PerformanceTreeNode rootNode, PerformanceTreeNode parentNode, double minServiceTimeRequired, int invocationNodeDepth) 
        {
            Config.WriteToLog(new StringBuilder("FILTERING (2) ").Append(pad(invocationNodeDepth)).Append("**** ").Append(parentNode.getName()).Append(" ****").ToString(), Level.FINEST);

            Hashtable childNodes = parentNode.getChildren();

            // 1 - apply this code to any node 
            ArrayList nodesToFilterOut = new ArrayList();
            foreach(PerformanceTreeNode child in childNodes.Values) {
                if (child.duration < minServiceTimeRequired) {
                    // move node to nodes to delete
                    parentNode.mergeFilteredBranchCounters(child);
                    nodesToFilterOut.Add(child);
                    Config.WriteToLog(new StringBuilder("FILTERING (2) ").Append(pad(invocationNodeDepth)).Append("Filtered tree: ").Append(child.getName()).Append(" serviceTime=").Append(child.duration).Append(" threshold=").Append(minServiceTimeRequired).ToString(), Level.FINER);

                } else {
                    // go recursively each child
                    filterSubTreesByServiceTimeImpact(rootNode, child, minServiceTimeRequired, invocationNodeDepth+1);
                    Config.WriteToLog(new StringBuilder("FILTERING (2) ").Append(pad(invocationNodeDepth)).Append("Keeping tree: ").Append(child.getName()).Append(" serviceTime=").Append(child.duration).Append(" threshold=").Append(minServiceTimeRequired).ToString(), Level.FINEST);
                }
            }

            {
                int s = nodesToFilterOut.Count;
                for (int i=0; i<s;i++) {
                    PerformanceTreeNode child = (PerformanceTreeNode) nodesToFilterOut[i];
                    childNodes.Remove(child.getClassMethod());
                }
            }
            
        }

        /// <summary>
        /// Works post-order: each child's subtree is filtered before the child itself is tested,
        /// and filtered children are merged into the parent with mergeFilteredChild. workTime is in
        /// seconds and the threshold in milliseconds, so 0.004 s becomes 4 ms and is filtered under
        /// a threshold of 5.
        /// </summary>
        private void filterNodesByWorkTime(PerformanceTreeNode rootNode, PerformanceTreeNode parentNode, int workTimeThreshold, int invocationNodeDepth) 
        {
            Config.WriteToLog( new StringBuilder("FILTERING (3) ").Append(pad(invocationNodeDepth)).Append("**** ").Append(parentNode.getName()).Append(" ****").ToString(), Level.FINER);

            Hashtable childNodes = parentNode.getChildren();
            
            // 1 - apply this code to any node 
            ArrayList nodesToFilterOut = new ArrayList();
            foreach(PerformanceTreeNode child in childNodes.Values) {
                filterNodesByWorkTime(rootNode, child, workTimeThreshold, invocationNodeDepth+1);
                
                //dealing with child
                double wt = child.workTime;
                //work time in seconds 
                if (child.workTime*1000 < workTimeThreshold) {
                    nodesToFilterOut.Add(child);
                    Config.WriteToLog(new StringBuilder("FILTERING (3) ").Append(pad(invocationNodeDepth)).Append("Filtered: ").Append(child.getName()).Append(" workTime=").Append(wt).Append(" seconds").Append(" threshold=").Append(workTimeThreshold).Append(" milliseconds.").ToString(), Level.FINEST);
                } else {
                    Config.WriteToLog(new StringBuilder("FILTERING (3) ").Append(pad(invocationNodeDepth)).Append("Kept: ").Append(child.getName()).Append(" workTime=").Append(wt).Append(" seconds").Append(" threshold=").Append(workTimeThreshold).Append(" milliseconds.").ToString(), Level.FINEST);
                }
            }
            //actual filtering works only for lower level node, 
            // merging sons to parent
            if (nodesToFilterOut.Count == 0) {
                Config.WriteToLog(new StringBuilder("FILTERING (3) ").Append(pad(invocationNodeDepth)).Append("Did not find any nodes to be filtered out, returning.").ToString(), Level.FINEST);
                return;
            }
            Config.WriteToLog(new StringBuilder("FILTERING (3) ").Append(pad(invocationNodeDepth)).Append("Merging into: ").Append(parentNode.getName()).ToString(), Level.FINER);

            foreach (PerformanceTreeNode child in nodesToFilterOut) {
                parentNode.mergeFilteredChild(child);
                childNodes.Remove(child.getClassMethod());
            }
            Config.WriteToLog(new StringBuilder("FILTERING (3) ").Append( pad(invocationNodeDepth) ).Append("Merge ended for: ").Append(parentNode.getName()).ToString(), Level.FINER);
        }

        /// <summary>
        /// Milliseconds from local now back to a 1970 value; here it only times the filtering,
        /// where any offset cancels out.
        /// </summary>
        public static long currentTimeMillis()
        {
            TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0);
            long ms = (long) ts.TotalMilliseconds;
            return ms;
        }
        
        /// <summary>
        /// Tab indentation for filtering log lines, one tab per tree depth.
        /// </summary>
        private StringBuilder pad(int padLength) {
            StringBuilder padPrefix = new StringBuilder();
            for (int i=0; i<padLength; i++) {
                padPrefix.Append('\t');
            }
            return padPrefix;
        }
        #endregion


}
}

/*
 * Collects profiling events for one CLR instance, builds them into a performance tree over fixed
 * time intervals, and publishes each finished interval as XML. A listener loop (ListenOnBytesQueue
 * or ListenOnEventsQueue) drains the shared queue and feeds each event to Aggregate. Aggregate
 * pushes and pops a per-thread ThreadStack and hands completed invocations to the live perfTree. A
 * background thread started by the constructor calls AggIntervalAction at interval boundaries;
 * under flushMonitor it swaps perfTree and bitVectors for fresh ones, then renders the old tree
 * with sampled metrics. The result goes to the socket sender for inner CLR aggregation or to
 * activity files otherwise, and inner aggregation can first prune the tree with the three
 * filtering passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

using Alvovio.APM.I4DotNet.Collector.Files;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using Alvovio.APM.I4DotNet.Collector.Protocol;
using static Alvovio.APM.I4DotNet.Collector.Protocol.Utils;
using Alvovio.APM.I4DotNet.Collector.Stats;
using Alvovio.APM.I4DotNet.Collector.Tracker;

namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
    sealed class Aggregator : ThreadStackListener
	{
		/// <summary>
		/// Maps a key to its ThreadStack; Aggregate looks stacks up by event Uid and getThreadIds
		/// casts keys to int. The Hashtable is synchronized because the listener and the interval
		/// thread both reach it, and enumeration still takes SyncRoot or the perfTree lock.
		/// </summary>
		private IDictionary threadStacks = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());
		/// <summary>
		/// Replaced in the constructor by the caller's queue; it holds byte[] buffers or Event[]
		/// batches depending on which listener loop runs.
		/// </summary>
		private Queue eventsQueue = new Queue();
		private string hostName = Dns.GetHostName();
		/// <summary>
		/// Held while an interval is rendered and published, so two AggIntervalAction calls never
		/// write or send at the same time.
		/// </summary>
		private object aggIntervalMonitor = new object();
		/// <summary>
		/// Tick count of DateTime at the Unix epoch; writeFiles adds it to milliseconds times
		/// ticksToMs to turn a millisecond timestamp into a DateTime.
		/// </summary>
		internal const long ticks1970 = 621355968000000000L;
		internal const long ticksToMs = 10000L; // 10,000 ticks = 1 ms
		internal const string log_prefix = "===>>>Aggregator:";

        //added the option to send activity not to archive root path
        //ACC Files path
        internal static readonly string activityPath = Config.getI3Root() + "\\products\\dotnet\\data\\activity\\";
        /// <summary>
        /// Both paths are fixed once at type initialization from the configured root; inner CLR
        /// aggregation appends the clr subdirectory to each.
        /// </summary>
        internal static readonly string activitySqlPath = Config.getI3Root() + "\\products\\dotnet\\data\\activity\\sql\\";
        internal static readonly string supportPath = Config.getI3Root() + "\\products\\dotnet\\support\\dncol\\";
        //data version is used to indicate compatibility between ACC and STS
        internal const string data_version = "9.0";
        ///////////////////////////////////////////////////////////////////////////////////////////////
        internal static readonly string clrAggregationActivitySubDirName = "clr\\";
        ///////////////////////////////////////////////////////////////////////////////////////////////
        static readonly string realHostName = Dns.GetHostName(); // hostname of the machine the Collector is running on

        /// <summary> Max number of JC retries after which we stop sending to JC till we got updated urls.xml.</summary>
        private static int MAX_JC_RETRY = CollectorXml.JcRetries;
        ///<summary>After this number of skipped messages the socket transfer will be resumed.</summary>
        private static int MAX_JC_SKIPPED = CollectorXml.JcMaxSkipped;


        /// <summary>
        /// Expected to contain a '-': the constructor takes everything before the last '-' as the
        /// instance name, and Substring throws ArgumentOutOfRangeException when there is none.
        /// </summary>
        internal string clrId = "";
		private string actualActivityPath;
		private string actualSupportPath;
		private IDictionary classMethodCache; // the method cache mapping URLs, class names and method names to ClassMethod objects
		private AggIntervalThread aggIntervalThread;
		private Thread intervalThread;
		/// <summary>
		/// Live bit vectors for the current interval; null when bit vectors are disabled for the
		/// instance.
		/// </summary>
		private BitVectorData bitVectors;
		/// <summary>
		/// Set by AggIntervalAction only for the duration of one publish and read by writeFiles;
		/// cleared afterwards.
		/// </summary>
		private BitVectorData bitVectorsSnapshot;
		private int aggInterval;
		/// <summary>
		/// Millisecond end of the first interval, rounded up in the constructor to a whole multiple
		/// of the interval length.
		/// </summary>
		internal long aggTime;
		private PerformanceTree perfTree;//local instance of a perfTree (invocations aggregated for provided CLR)
		/// <summary>
		/// The tree detached by ResetTree; writeFiles reads its startTime for file names, so it
		/// must be set before writeFiles runs.
		/// </summary>
		private PerformanceTree perfTreeSnapshot;
		private AggInstanceDataThread aggInstanceDataThread;
		/// <summary>
		/// Shared by the listener loops and AggIntervalAction, so a dequeued batch is aggregated
		/// entirely into one tree and never split by a swap.
		/// </summary>
		private object flushMonitor = new object();
		/// <summary>
		/// Open only while a_logger output is enabled; ResetAloggerFile opens and closes it to
		/// match configuration.
		/// </summary>
		private StreamWriter loggerLogFileWriter;
		private string instanceName = "";
		//use this property when Aggregator is used to send invocations to socket
		/** Instance id assigned to instance by Config during ThreadTracker building. */
		internal int instanceID = 0;
		private bool isWeb = false;
		/// <summary>
		/// Loaded in the constructor and reloaded by RefreshFromConfig; Aggregate reads the
		/// configured value directly on each push.
		/// </summary>
		private int topnSql = 0; // number of SQL statements to send from each top end-to-end transaction
		/// <summary>
		/// One reusable event for fictive-URL pushes and pops; it is reinitialized before each use
		/// instead of allocating a new event.
		/// </summary>
		private Event othersEvent = new Event();
		internal bool isInnerClrAggregation = false;

		private ClassMethod othersClassMethod = null;
		private readonly System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding(false);
		bool refresh = false;

		private JCollectorAsyncSender jcSender = null;
		/// <summary>
		/// Counts failed socket sends; once it exceeds MAX_JC_RETRY, writeJCollector stops trying
		/// and counts skips instead, until AggIntervalAction resets both counters.
		/// </summary>
		private int jcRetryNum = 0;
		///<summary> Ongoing number of skipped JC messages.</summary>
		private int jcSkippedMessages = 0;
		/// <summary>
		/// Set only by buildJcSender when the comm type is "socket"; no shown path sets it back to
		/// false.
		/// </summary>
		private bool socketCommunication = false;
		/// <summary>
		/// When true, activity files are also written after a successful socket send.
		/// </summary>
		private bool forceWriteFiles = CollectorXml.JcDebugMode;

		public int InstanceID
		{
			get { return instanceID; }
			set { instanceID = value; }
		}

		internal bool Refresh
		{
			get { return refresh; }
			set { refresh = value; }
		}

		/// <summary>
		/// Default construction: starts the interval thread and runs as a non-inner aggregator.
		/// </summary>
		internal Aggregator(string clrId, Queue queue)
            : this(clrId, queue, true, false)
		{
		}



        /// <summary>
        /// Starts the interval thread and lets the caller choose inner CLR aggregation.
        /// </summary>
        internal Aggregator(string clrId, Queue queue, bool isClrAggregator)
        : this(clrId, queue, true, isClrAggregator)
        {
        }

		/// <summary>
		/// Construction order matters: paths and sender first, then instance lookup, interval
		/// alignment, the first tree, and only then the interval thread, which uses that tree.
		/// </summary>
		private Aggregator(string clrId, Queue queue, bool spawnIntervalThread, bool isClrAggregator)
		{
			// Fixes the calling thread's culture so numbers and dates formatted on it do not
			// depend on machine settings.
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
			this.clrId = clrId;
			eventsQueue = queue;
			isInnerClrAggregation = isClrAggregator;
			actualActivityPath = activityPath;
            actualSupportPath = supportPath;

            Config.WriteToLog("Aggregator: setting files paths", Level.FINE);

            if (isInnerClrAggregation)
            {
                actualActivityPath = activityPath + clrAggregationActivitySubDirName;
                actualSupportPath = supportPath + clrAggregationActivitySubDirName;
                // Only inner aggregators build a socket sender here; the others always write
                // files.
                buildJcSender(false);
                Config.WriteToLog("Aggregator is running in inner aggregation. Activity path is: " + actualActivityPath, Level.INFO);
            }

			aggTime = GetI3CommonTime();

			instanceName = clrId.Substring(0, clrId.LastIndexOf("-"));
			instanceID = Config.getInstanceId(instanceName);

            if (instanceID == 0)
            {
                Config.WriteToLog("Instance Id for instance " + instanceName + " is not defined in instances.xml", Level.CONFIG);
            }

			// Throwing here means no aggregator exists for a disabled instance, and no interval
			// thread has been started yet.
			if(!Config.getInstanceEnabled(instanceName, instanceID))
			{
                Config.WriteToLog("Instance " + instanceName + " is not enabled in instances.xml", Level.CONFIG);
				throw new Exception("Instance " + instanceName + " is not enabled in instances.xml");
			}
			aggInstanceDataThread = EventTracker.getAggDataThread();			
			hostName = Config.getLocalHostName();
			isWeb = Config.getIsWebType(instanceName, instanceID);
			topnSql = Config.getTopNSql(instanceName, instanceID);
			classMethodCache = new RecentlyUsedHash(instanceID);
			aggInterval = Config.getAggInterval();

			// Rounds up to the next interval boundary. With aggTime 125300 and a 60-second
			// interval, 125300 % 60000 is 5300, so aggTime becomes 125300 + 54700 = 180000; an
			// exact 120000 moves a full interval to 180000.
			aggTime += aggInterval * 1000 - (aggTime % (aggInterval * 1000));

			// The first tree covers the interval that ends at aggTime, so it starts one interval
			// earlier, at 120000 in the example above.
			perfTree = new PerformanceTree(aggTime - (aggInterval * 1000), instanceName, hostName, aggInterval, instanceID, clrId);

			if (spawnIntervalThread)
			{
				// A background thread does not keep the process alive; it is named after the CLR
				// id.
				aggIntervalThread = new AggIntervalThread(this);
				intervalThread = new Thread(new ThreadStart(aggIntervalThread.Run));
				intervalThread.IsBackground = true;
				intervalThread.Name = clrId;
				Config.WriteToLog("Aggregator call to intervalThread.Start()", Level.INFO);
				intervalThread.Start();
			}
			if(Config.isAloggerEnabled())
				ResetAloggerFile(aggTime, true);

			if (Config.isBitVectorEnabled(instanceName, instanceID))
			{
				// Uses the same window start as the first performance tree, so both describe the
				// same interval.
				long bitVectorTimeWindowStart = aggTime - aggInterval*1000;
                bitVectors = new BitVectorData(instanceName, instanceID, bitVectorTimeWindowStart, aggInterval);
			}

			// Built from the fictive URL configured for activity without a page.
			othersClassMethod = new ClassMethod(Config.getFictiveUrl(), null);
		}

		/// <summary>
		/// Remote CLRs send through a remote sender to the configured web collector; local CLRs use
		/// the collector host and port from the collector configuration.
		/// </summary>
		private JCollectorAsyncSender GetJCollectorSender()
		{
			String jcHost = "";
			int jcPort = 0;

			JCollectorAsyncSender jcSender = null;

			if (Config.IsRemoteClr())
			{
				jcHost = RemoteClrConfigXml.WebCollectorHost;
				jcPort = RemoteClrConfigXml.WebCollectorPort;
				jcSender = new JCollectorRemoteSender(jcHost, jcPort);
			}
			else
			{
				jcHost = CollectorXml.JcHost;
				jcPort = CollectorXml.JcPort;
				jcSender = new JCollectorAsyncSender(jcHost, jcPort);
			}



			Config.WriteToLog("===>>>Aggregator:JC sender built. Host:" + jcHost + " port:" + jcPort, Level.CONFIG);

			return jcSender;
		}

		/// <summary>
		/// When close is true, the old sender is closed first and any error from Close is ignored.
		/// A failure while building or in init leaves jcSender null; socketCommunication may
		/// already be true by then, so writeJCollector retries the build on a later interval.
		/// </summary>
		private void buildJcSender(bool close)
		{
			if (close && jcSender != null)
			{
				try
				{
					jcSender.Close();
				}
				catch (Exception)
				{
				}
			}
			try
			{
				string commType = CollectorXml.JcCommType;
				// Case-insensitive match, so "Socket" and "SOCKET" also select socket delivery.
				bool isSocket = string.Compare(commType, "socket", true) == 0;
				if (isSocket)
				{
					socketCommunication = true;
					jcSender = GetJCollectorSender();
					jcSender.init();
				}
				else
				{
                    Config.WriteToLog("===>>>Aggregator:File communication type is set in Collector.xml", Level.CONFIG);
				}
			}
			catch (Exception e)
			{
				Config.WriteToLog("jcSender build FAILED.Reason:[" + e.ToString() + "]", Level.WARNING);
				
				jcSender = null;
			}
		}

		/// <summary>
		/// Runs until an exception escapes the loop, such as a thread abort. It sleeps 50 ms on
		/// every pass and dequeues at most one buffer per pass, so no more than about 20 buffers
		/// are taken per second.
		/// </summary>
		internal void ListenOnBytesQueue()
		{
			try
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
				while (true)
				{
					try
					{
						System.Threading.Thread.Sleep(50);
					}
					catch (Exception)
					{
					} // ignore - expected InterruptedException -- spurious event processing
					if (eventsQueue.Count > 0)
					{
                        Event[] events;
						byte[] bytes = (byte[])eventsQueue.Dequeue();
						// Decodes the raw buffer into events before taking flushMonitor, keeping
						// the locked section to aggregation only.
						events = DataBuffer.DecodeBuffer(bytes);
						bytes = null; // attempt to gc ASAP
                        lock (flushMonitor)
						{
							for (int i = 0; i < events.Length; i++)
							{
								try
								{
									// A failing event is logged and skipped so the rest of the
									// batch is still aggregated.
									Aggregate(events[i]);
								}
								catch (Exception e)
								{
									Config.WriteToLog("ListenOnBytesQueue - Failed aggregating event, " + e.ToString() + " because : " + e.StackTrace, Level.CONFIG);
								}
							}
							events = null; // attempt to gc ASAP
						}
					}
				}
			}
			catch (Exception e)
			{
				Config.WriteToLog("ListenOnBytesQueue - Aggregator thread: " + clrId + " was aborted " + e.Message, Level.CONFIG);
			}
		}

        /// <summary>
        /// Unlike the byte-buffer loop, the queue here already holds Event[] batches, and the loop
        /// sleeps only when the queue is empty, so backlogged batches are drained without delay.
        /// </summary>
        internal void ListenOnEventsQueue()
        {
            try
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");

                while (true)
                {
                    try
                    {
                        if (eventsQueue != null && (eventsQueue.Count == 0))
                        {
                            System.Threading.Thread.Sleep(50);
                        }

                    }
                    catch (Exception)
                    {
                    }// ignore - expected InterruptedException -- spurious event processing

                    if (eventsQueue != null)
                    {
                        if (eventsQueue.Count > 0)
                        {
                            Event[] events = (Event[])eventsQueue.Dequeue();
                            // Same batch-level lock as the byte loop, so an interval swap waits
                            // for the whole batch.
                            lock (flushMonitor)
                            {
                                for (int i = 0; i < events.Length; i++)
                                {
                                    try
                                    {
                                        Aggregate(events[i]);
                                    }
                                    catch (Exception e)
                                    {
                                        Config.WriteToLog("ListenOnEventsQueue - Failed aggregating event, " + e.ToString() + " because : " + e.StackTrace, Level.CONFIG);
                                    }
                                }
                                events = null; // attempt to gc ASAP
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Config.WriteToLog("ListenOnEventsQueue - Aggregator thread:" + clrId + " was aborted " + e, Level.CONFIG);
            }
        }

        /// <summary>
        /// Updates the stack for the event's Uid. A stack missing from threadStacks is built fresh
        /// with the aggregator, method cache and sample depth; Aggregate itself does not store it
        /// in threadStacks.
        /// </summary>
        private void Aggregate(Event e)
        {
            ThreadStack stack = (ThreadStack)threadStacks[e.Uid];
            if (stack == null)
            {
                stack = new ThreadStack(e.Uid, this, classMethodCache, Config.getSampleDepth(), instanceName, instanceID, isWeb);
            }

            // Every event is echoed to the a_logger file and flushed at once; write errors are
            // only logged at FINE.
            if (Config.isAloggerEnabled())
            {
                try
                {
                    if (loggerLogFileWriter != null)
                    {
                        loggerLogFileWriter.Write(e.ToString() + "\n");
                        loggerLogFileWriter.Flush();

                    }
                }
                catch (Exception ex)
                {
                    Config.WriteToLog("Indepth/.NET Collector failed to write to a_logger file because: " + ex.Message, Level.FINE);
                }
            }

            switch (e.EventType)
            {
                case EventTypes.PUSH:
                    // For a web instance, a push onto an empty, unkilled stack that is not a page
                    // or servlet method would have no URL root. A fictive FormsWebMethod push with
                    // the fictive URL is inserted first, and hasFictiveUrl marks that it must be
                    // closed later.
                    if (isWeb && stack.isStackEmpty() &&
                        e.InvocationType != MethodTypes.FormsWebMethod &&
                        e.InvocationType != MethodTypes.ServletMethod && !stack.killed)
                    {
                        //Create fictive Url for receiving activity from pages without URLs
                        othersEvent.Initialize(e.Queue, e.EventType, e.Timestamp, e.Duration,
                            MethodTypes.FormsWebMethod, e.ThreadId, Config.getFictiveUrl(),
                            "",
                            null,
                            "HTTP", "GET", e.CpuTime, null, null, null, 0, " ");
                        stack.ProcessPush(othersEvent,
                                        Config.getTopNSql(instanceName, instanceID));
                        stack.hasFictiveUrl = true;
                    }
                    // The real event is always pushed, whether or not a fictive root was added.
                    stack.ProcessPush(e,
                        Config.getTopNSql(instanceName, instanceID));
                    break;
                default:
                    // ProcessPop returns 1 when a whole invocation has completed; it is then
                    // recorded and popped. Any other result still pops a non-empty stack,
                    // discarding an element that did not match.
                    long result = stack.ProcessPop(e, bitVectors);
                    if (result == 1L)
                    {
                        ProcessCompleteInvocation(stack);
                    }
                    else if (!stack.isStackEmpty())
                    {
                        stack.Pop(); // always pop if not empty; corrupted ignored
                    }
                    // Replace fictive URL if it is only one on the top of stack
                    if (stack.hasFictiveUrl && stack.Size() == 1)
                    {
                        othersEvent.Initialize(e.Queue, e.EventType, e.Timestamp, e.Duration,
                            MethodTypes.FormsWebMethod, e.ThreadId, Config.getFictiveUrl(),
                            "",
                            null,
                            "HTTP", "GET", e.CpuTime, null, null, null, 0, "");
                        stack.hasFictiveUrl = false;
                        long result2 = stack.ProcessPop(othersEvent, bitVectors);
                        if (result2 == 1L)
                        {
                            ProcessCompleteInvocation(stack);
                        }
                    }
                    break;
            }
            e = null; // attempt to gc ASAP
        }

        // May be invoked outside of the aggregate thread
		private long GetStartTime()
		{
			// Reads whatever tree is live at the moment, which changes at each interval swap.
			return perfTree.startTime;
		}

		public string GetInstanceName()
		{
			return instanceName;
		}

		/// <summary>
		/// Milliseconds from the I3 clock; the constructor aligns intervals on this value.
		/// </summary>
		public long GetI3CommonTime()
		{
			return I3Clock.GetI3CurrentCommonTimeMsec();
		}


		/// <summary>
		/// With createNew the file is closed and recreated, which truncates it. Without it the file
		/// is only opened or closed to match the current setting, so an open file keeps growing
		/// across intervals. Every failure is logged at FINE and otherwise ignored.
		/// </summary>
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
							loggerLogFileWriter = new StreamWriter(Config.getAlogDirectoryName() + "a_logger_" + clrId + ".log", false, Encoding.Default);
						}
					}
					catch (IOException)
					{
					}
				}
				else
				{
					if (!Config.isAloggerEnabled())
					{
						if (loggerLogFileWriter != null)
						{
							loggerLogFileWriter.Close();
							loggerLogFileWriter = null;
						}
					}
					else if (Config.isAloggerEnabled() && loggerLogFileWriter == null)
					{
						loggerLogFileWriter = new StreamWriter(Config.getAlogDirectoryName() + "a_logger_" + clrId + ".log", false, Encoding.Default);
					}
				}
			}
			catch (Exception e)
			{
				Config.WriteToLog("Indepth/.NET Collector failed to reset a_logger file because: " + e.Message, Level.FINE);
			}

		}

		/// <summary>
		/// Takes the same lock ResetTree holds while scanning threadStacks, so stacks are not added
		/// mid-scan.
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
        /// Records the invocation before popping, since the tree reads the stack while it still
        /// holds the completed element.
        /// </summary>
        private void ProcessCompleteInvocation(ThreadStack threadStack)
		{
			perfTree.ProcessCompleteInvocation(threadStack);
			threadStack.Pop();
		}

		/// <summary>
		/// Scans every stack for an overdue top-level invocation, clears those stacks, then swaps
		/// in a new tree that starts at now. The counts of stacks and sane elements are stored on
		/// the detached tree, which is returned and filtered first when inner filtering is on.
		/// </summary>
		private PerformanceTree ResetTree(long now)
		{
			PerformanceTree result;
			int threadStackCount;
			int threadStackElementCount = 0;
			
			//insane rt will be removed from universe; selected insane threads will not get invocations recorded until the next url or 
			//end of insane invocation. If non-selected thread is in the middle of insane invocation, the invocations will be recorded!
			ArrayList insaneThreads = new ArrayList();

			lock (perfTree) // don't munge the aggregate while updating
			{
				threadStackCount = threadStacks.Count;
				
				IEnumerator stackItr = threadStacks.Values.GetEnumerator();
				while (stackItr.MoveNext())
				{
					ThreadStack stack = (ThreadStack)stackItr.Current;
					ThreadStackElement top = stack.TopLevelElement();
					if (top != null)
					{
						// Timestamps are milliseconds and the limit is in seconds. With a limit of
						// 300, a push at 1000000 and now at 1400000 gives 400000 > 300000, so the
						// stack is treated as insane.
						if ((now - top.pushEvent.Timestamp) > (Config.getInsaneRt(instanceName, instanceID)*1000)) // skip insane RTs
						{
                            StringBuilder errorLogInsanity = new StringBuilder("Maximum Response Time Exceeded for ").Append(top.pushEvent.ClassName).
								Append(".").Append(top.pushEvent.MethodName).
								Append(" (").Append(clrId).Append(")");
							Config.WriteToLog(errorLogInsanity.ToString(),  Level.CONFIG);
							insaneThreads.Add(stack);

							// Only web instances with the ignore option mark the stack killed;
							// Aggregate then adds no fictive root for it.
							if (isWeb && Config.isIgnoreInsaneThreads())
							{
								stack.killed = true;
                                errorLogInsanity = new StringBuilder("Thread: ").Append(stack.threadID).
									Append(" in clr:").Append(clrId).Append(" (").Append(clrId).Append(" was killed. ignoring all invocations until the next URL");
								Config.WriteToLog(errorLogInsanity.ToString(),  Level.CONFIG);
							}
						}
						else
							threadStackElementCount += (int)stack.Size();
					}
				}
				
				// remove insane RTs
				for (int i=0; i<insaneThreads.Count; i++)
					((ThreadStack)insaneThreads[i]).Clear();
				insaneThreads.Clear();
				insaneThreads = null;
				
				result = perfTree;
				// CreatePerfTree also brings the a_logger file in line with current configuration
				// at each boundary.
				perfTree = CreatePerfTree(now);
			}

			result.endTime = now;
			result.setThreadStackCount(threadStackCount);
			result.setThreadStackElementCount(threadStackElementCount);
			// Filtering runs after the lock is released, on the detached tree, so event
			// aggregation is not held up.
			if(isInnerClrAggregation && ActivityCollectorXml.FilteringEnabled)
			{
				filterInvocationsTree(result);
			}
			return result;
		}

		/// <summary>
		/// Hands back the finished bit vectors and installs new ones starting at now; returns null
		/// when bit vectors are disabled.
		/// </summary>
		private BitVectorData ResetBitVectors(long now)
		{
			BitVectorData result = null;

			if(Config.isBitVectorEnabled(instanceName, instanceID))
			{
				result = bitVectors;
                bitVectors = new BitVectorData(instanceName, instanceID, now, aggInterval);
			}

			return result;
		}

		/// <summary>
		/// Runs in two locked phases. The swap under flushMonitor is short, so listeners only wait
		/// for it. XML rendering and I/O run under aggIntervalMonitor only, so events keep flowing
		/// into the new tree meanwhile.
		/// </summary>
		public void AggIntervalAction(long now)
		{
			Config.WriteToLog("AggIntervalAction start for timestamp " + now, Level.FINER);
			
			lock (flushMonitor)
			{
                perfTreeSnapshot = ResetTree(now);
				bitVectorsSnapshot = ResetBitVectors(now);
			}

			lock (aggIntervalMonitor)
			{
				Config.WriteToLog("AggIntervalAction before SampleMetricsXml for timestamp " + now, Level.FINER);
				string metricsResult = SampleMetricsXml();
				Config.WriteToLog("AggIntervalAction after SampleMetricsXml for timestamp " + now, Level.FINER);

				string xmlOutput = perfTreeSnapshot.ToStringAsXML(isInnerClrAggregation, metricsResult);
				Config.WriteToLog("Aggregator.AggIntervalAction(): checking xmlOutput", Level.FINE);
				if (xmlOutput != null)
				{
					Config.WriteToLog("Aggregator.AggIntervalAction(): xmlOutput is NOT NULL", Level.FINE);
					// After more than MAX_JC_SKIPPED skipped intervals, both counters reset so the
					// next send tries the socket again.
					if (socketCommunication && jcSkippedMessages > MAX_JC_SKIPPED)
					{
						jcRetryNum = 0;
						jcSkippedMessages = 0;
						Config.WriteToLog("===>>>Aggregator:Will try to restore socket communication afrter :" + MAX_JC_SKIPPED + " skipped messages.", Level.CONFIG);
					}
					// Applied once here so the socket message and any files carry the same prefix.
					xmlOutput = AddRemotePrefixIfNeeded(xmlOutput);

					bool sentJc = false;
					// Only inner CLR aggregation tries the socket; the result decides whether
					// files are written as a fallback.
					if (isInnerClrAggregation)
					{
						sentJc = writeJCollector(xmlOutput, now);
						if (!sentJc)
						{
							Config.WriteToLog("===>>>Aggregator:Failed to send socket message to STS Engine", Level.FINE);
						}
						// Files are written when socket delivery is off, when the debug flag
						// forces them, or when the socket send failed.
						if (!socketCommunication || forceWriteFiles || !sentJc)
						{
							Config.WriteToLog("===>>>Aggregator:Either file communication is enabled of debug mode for xmlOutput is ON. Will write files.", Level.FINE);
							writeFiles(xmlOutput);
						}
						//After building report remove records from the AggInstanceDataThread 
                        // Because if aggInstanceDataThread is the last one alive and all the rest are dead 
                        // The data will never be removed!                        
                        if (aggInstanceDataThread != null && (aggInstanceDataThread.getSQLs() != null))
                            aggInstanceDataThread.getSQLs().ClearAllSqls();
					}
					else
					{
						Config.WriteToLog("===>>>Aggregator:Not in isInnerClrAggregation, so file communication is ON.", Level.FINE);
						writeFiles(xmlOutput);
					}
				}
				else
				{
					Config.WriteToLog("===>>>Aggregator:xmlOutput is NULL.No activity is registered.", Level.CONFIG);
				}

				// Cleared so no later write can pick up an interval that has already been
				// published.
				perfTreeSnapshot = null;
				bitVectorsSnapshot = null;
				xmlOutput = null; // attempt to gc ASAP
			}
			Config.WriteToLog("AggIntervalAction end for timestamp " + now, Level.FINER);

		}

		/** Prefixes xmlOutput with remote prefix for remote clrs. Local clr's return the original string. */
		private String AddRemotePrefixIfNeeded(String xmlOutput)
		{
			String rv = null;
			if (Config.IsRemoteClr())
			{
				rv = RemoteClrConfigXml.REMOTE_DATA_ROW_GLOBAL_DATA_TYPE + RemoteClrConfigXml.REMOTE_DATA_ROW_DELIMITER + instanceName + RemoteClrConfigXml.REMOTE_DATA_ROW_DELIMITER + instanceID + RemoteClrConfigXml.REMOTE_DATA_ROW_DELIMITER + xmlOutput;
			}
			else
			{
				rv = xmlOutput;
			}
			return rv;
		}


		/// <summary>
		/// Returns true only when Send completed. It returns false without sending when socket
		/// delivery is off, when the retry limit has been passed, or when no sender can be built.
		/// </summary>
		private bool writeJCollector(String xmlOutput, long timestamp)
		{
			if (!socketCommunication)
			{ //Transform for old version, which supprt only file communication.
				return false;
			}
			// With MAX_JC_RETRY at 3, the fourth failure sets jcRetryNum to 4, and every call
			// after that skips until AggIntervalAction resets the count.
			if (jcRetryNum > MAX_JC_RETRY)
			{
				jcSkippedMessages++;
				Config.WriteToLog("JCollector communication retries exceeded the limit of:" + MAX_JC_RETRY + ".JC communication stopped!Skipped messages:" + jcSkippedMessages, Level.WARNING);
				return false;
			}
			bool isSent = false;

			// A failed send nulls the sender, so it is rebuilt here on the next interval.
			if (jcSender == null)
			{
				buildJcSender(false);
			}

			if (jcSender == null)
			{
				Config.WriteToLog("===>>>Aggregator:jcSender is not activated(Check Collector.xml#jc-comm-type) or broken.Activity will be sent to files.", Level.FINE);
				return false;
			}

			Config.WriteToLog("Sending to JCollector packet for timestamp " + timestamp, Level.FINER);
			try
			{
				jcSender.Send(xmlOutput);
				Config.WriteToLog("===>>>Aggregator:Message was successfully sent to JCollector...", Level.CONFIG);
				isSent = true;

				// A success clears the skip count; jcRetryNum keeps its value and is reset only in
				// AggIntervalAction.
				jcSkippedMessages = 0;
			}
			catch (Exception e)
			{
				jcRetryNum++;
				Config.WriteToLog("===>>>Aggregator:Send to JCollector FAILED.Reason:[" + e.ToString() + "].Retries number:" + jcRetryNum, Level.SEVERE);
				//Report the problem and close socket
				try
				{
					// The socket is closed after any send error and the sender dropped, so the
					// next call builds a new connection.
					jcSender.Close();
					Config.WriteToLog("===>>>Aggregator:jcSender closed.", Level.CONFIG);
				}
				catch (Exception)
				{
				}
				finally
				{
					jcSender = null;
                    Config.WriteToLog("===>>>Aggregator:jcSender set to null.", Level.FINE);
				}
			}
			return isSent;
		}


		/** Writes activity file to disk in old file format. It can be configured from Collector.xml that only this type of communication will be available in 4.5. */
		private bool writeFiles(String xmlOutput)
		{
            Config.WriteToLog("===>>>Aggregator:Starting File communication...", Level.FINE);
			bool isSent = false;
			try
			{
				long startTimeBefore = perfTreeSnapshot.startTime;
				// For example, a startTime of 60000 ms gives 600000000 ticks past the epoch, which
				// formats as 1970_01_01_00_01_00.
				System.DateTime startTimestamp = new System.DateTime(perfTreeSnapshot.startTime * ticksToMs + Aggregator.ticks1970);
				System.DateTime localDateTime = I3Clock.GetLocalTime(perfTreeSnapshot.startTime);

				String fileDate = startTimestamp.ToString("yyyy_MM_dd_HH_mm_ss");
				String fileDateWithOffset = localDateTime.ToString("yyyy_MM_dd_HH_mm_ss");

                Config.WriteToLog("===>>>Aggregator:Aggregator.AggIntervalAction(): Writing to files", Level.FINE);
				using (StreamWriter writer = new StreamWriter(actualActivityPath + "activity_i3_" + fileDate + "_local_" + fileDateWithOffset + "_" + clrId + "_" + hostName + ".xml", false, utf8))
				{
					writer.WriteLine(xmlOutput);
				}
				using (StreamWriter writer = new StreamWriter(actualActivityPath + "activity_i3_" + fileDate + "_local_" + fileDateWithOffset + "_" + clrId + "_" + hostName + ".xml_ok", false, utf8))
				{
				}
				// The support copy has no date in its name, so each interval overwrites it with
				// the latest output.
				using (StreamWriter writer = new StreamWriter(actualSupportPath + "last_activity_i3_" + clrId + "_" + hostName + ".xml", false, utf8))
				{
					writer.WriteLine(xmlOutput);
				}

				if (Config.isBitVectorEnabled(instanceName, instanceID) && bitVectorsSnapshot != null)
				{
					// Reuses the xmlOutput variable for the bit vector text; the activity XML is
					// already written by this point.
					xmlOutput = bitVectorsSnapshot.ToString();
					if (xmlOutput != null)
					{
						using (StreamWriter writer = new StreamWriter(actualActivityPath + "activity_i3_" + fileDate + "_local_" + fileDateWithOffset + "_" + clrId + "_" + hostName + ".smartlink", false, utf8))
						{
							writer.WriteLine(xmlOutput);
						}
						using (StreamWriter writer = new StreamWriter(actualActivityPath + "activity_i3_" + fileDate + "_local_" + fileDateWithOffset + "_" + clrId + "_" + hostName + ".smartlink_ok", false, utf8))
						{
						}
						using (StreamWriter writer = new StreamWriter(actualSupportPath + "last_activity_i3_" + clrId + "_" + hostName + ".smartlink", false, utf8))
						{
							writer.WriteLine(xmlOutput);
						}
					}
				}

				isSent = true;
				Config.WriteToLog("===>>>Aggregator:File communication session was successfully finished.", Level.CONFIG);
			}
			catch(Exception exx)
			{
				Config.WriteToLog("===>>>Aggregator:File communication FAILED.Reason:[" + exx.ToString() + "]", Level.SEVERE);
			}

			return isSent;
		}

		/// <summary>
		/// Returns whatever counters were appended before any failure, and an empty string if the
		/// first append fails.
		/// </summary>
		public static string SampleMetricsXml()
		{
			System.Text.StringBuilder strBuf = new System.Text.StringBuilder();

			try
			{
				Stats.Collector.GlobalGenerateCountersXmlOutput(strBuf);
			}
			catch (Exception ex)
			{
				Config.WriteToLog("Exception while appending metrics, ex=" + ex.ToString(), Level.CONFIG);
				Config.WriteToLog("Tracker Statistics and Availability collection terminated abnormally. Detailed error message in log file.", Level.WARNING);
			}

			return strBuf.ToString();
		}

		private PerformanceTree CreatePerfTree(long startTime)
		{
			PerformanceTree result = new PerformanceTree(startTime, instanceName, hostName, aggInterval, instanceID, clrId);

			// Passes false so an open a_logger file is kept, not truncated, at each interval.
			ResetAloggerFile(startTime,false);
			
			return result;
		}


		private void Stop()
		{
			// Aborting ends the interval thread, and with it all further publishing for this
			// aggregator.
			intervalThread.Abort();
		}

		internal void RefreshFromConfig()
		{
            topnSql = Config.getTopNSql(instanceName, instanceID);
		}

		/// <summary>
		/// Copies the keys under SyncRoot, so callers get a fixed list that later changes to
		/// threadStacks do not affect.
		/// </summary>
		public ArrayList getThreadIds()
		{
			ArrayList result = new ArrayList();
			lock (threadStacks.SyncRoot)
			{
				IEnumerator iterator = threadStacks.Keys.GetEnumerator();
				while (iterator.MoveNext())
				{
					int key = (int)iterator.Current;
					result.Add(key);
				}
			}
			return result;
		}

		/**
		 * It implements the filtering heuristic used by aloom-dotnet. 
		 * It iterates over the root client nodes (the ones that 
		 * contain the service time root cause) to filter internal 
		 * subtrees that are less expensive than the service time 
		 * threshold (MAX_INVOCATION_GROUPS_MIN_IMPACT_ON_ROOT_PERCENT) and
		 * to filter internal nodes that are less expensive than the 
		 * work time (MAX_INVOCATION_GROUPS_MIN_TIME).
		 * 
		 * @param perfTree to be filtered
		 */
		private void filterInvocationsTree(PerformanceTree perfTree)
		{
			//Indepth.NET Filtering
			try
			{
				// The three passes run in order: cap the number of root trees, prune subtrees that
				// are small relative to their root, then merge cheap nodes by work time. An
				// exception stops filtering and leaves the tree partly filtered but still
				// published.
				long filteringStart = currentTimeMillis();
				Config.WriteToLog("CLR = " + perfTree.getClrId() + " FILTERING Parameters are: filteringMaxInvocationTrees:" + ActivityCollectorXml.FilteringMaxInvocationsTrees +
					" Percent: " + ActivityCollectorXml.FilteringMinImpactOnRootPercent + " Threshold: " + ActivityCollectorXml.FilteringMinWorkTime + " (msec)", Level.FINER);
				Hashtable invocationTrees = perfTree.getChildren();


				Config.WriteToLog("CLR = " + perfTree.getClrId() + " FILTERING (1) Filtering " + invocationTrees.Count +
					" invocations trees by top N = " + ActivityCollectorXml.FilteringMaxInvocationsTrees, Level.FINER);

				filterByInvocationTreesCount(invocationTrees, ActivityCollectorXml.FilteringMaxInvocationsTrees);

				Config.WriteToLog("CLR = " + perfTree.getClrId() + " FILTERING (2) Filtering Sub Invocation Tree by " + ActivityCollectorXml.FilteringMinImpactOnRootPercent + " (percent) out of Root Service Time", Level.FINER);

				foreach (PerformanceTreeNode rootNode in invocationTrees.Values)
				{
					// The threshold is fixed per root. A root duration of 2.0 with 5 percent gives
					// 0.1, in the same units as node durations.
					double minServiceTimeRequired = (rootNode.duration * ActivityCollectorXml.FilteringMinImpactOnRootPercent) / 100.0;
					// Depth 1 is used only to indent log lines.
					filterSubTreesByServiceTimeImpact(rootNode, rootNode, minServiceTimeRequired, 1);
				}

				Config.WriteToLog("CLR = " + perfTree.getClrId() + " FILTERING (3) : Filtering Node using work time threshold = " + ActivityCollectorXml.FilteringMinWorkTime, Level.FINER);

				foreach (PerformanceTreeNode rootNode in invocationTrees.Values)
				{
					filterNodesByWorkTime(rootNode, rootNode, ActivityCollectorXml.FilteringMinWorkTime, 1);
				}
				Config.WriteToLog("FILTERING finished successfully, the process took " + (currentTimeMillis() - filteringStart) + " ms.", Level.FINEST);
			}
			catch (Exception ex)
			{
				Config.WriteToLog("FILTERING failed with the following error: " + ex.Message, Level.SEVERE);
				Config.WriteToLog("FILTERING error stack trace: " + ex.StackTrace, Level.SEVERE);
			}
		}

		/// <summary>
		/// When there are more trees than allowed, it removes the first surplus entries in the
		/// comparator's sort order. With 12 trees and a maximum of 10, the first two sorted roots
		/// are removed by their classMethod key.
		/// </summary>
		private void filterByInvocationTreesCount(Hashtable invocationTrees, int maxTreesAllowed)
		{
			int totalTreesCount = invocationTrees.Values.Count;
			if (totalTreesCount > maxTreesAllowed)
			{
				int numberOfTreesToFilter = totalTreesCount - maxTreesAllowed;
				Config.WriteToLog("Filtering(1) : Number of Invocation Trees to filter is: " + numberOfTreesToFilter + " over " + totalTreesCount + " total Invocation Trees", Level.FINER);

				Object[] rootNodes = new Object[totalTreesCount];
				// Copies to an array first because a Hashtable cannot be changed while its values
				// are enumerated.
				invocationTrees.Values.CopyTo(rootNodes, 0);
				Array.Sort(rootNodes, new PerformanceTreeNodeServiceTimeComparator());

				for (int i = 0; i < numberOfTreesToFilter; i++)
				{
					PerformanceTreeNode rootNodeItem = (PerformanceTreeNode)rootNodes[i];
					Config.WriteToLog("FILTERING (1) Filtered: " + rootNodeItem.getName() + " Service Time: " + rootNodeItem.duration, Level.FINEST);
					invocationTrees.Remove(rootNodeItem.classMethod);
				}

				Config.WriteToLog("FILTERING (1) Successfully filtered " + numberOfTreesToFilter + " Invocation Trees", Level.FINER);
			}
			else //Nothing to filter
			{
				Config.WriteToLog("FILTERING (1) number of Invocation Trees " + totalTreesCount + " < " + maxTreesAllowed + " max Invocation Trees -> nothing to filter at this step", Level.FINER);
			}
		}
		/**
		* @param rootNode
		* @param parentNode
		* @param minServiceTimeRequired
		* @param invocationNodeDepth
		*/
		private void filterSubTreesByServiceTimeImpact(PerformanceTreeNode rootNode, PerformanceTreeNode parentNode, double minServiceTimeRequired, int invocationNodeDepth)
		{
			Config.WriteToLog(new StringBuilder("FILTERING (2) ").Append(pad(invocationNodeDepth)).Append("**** ").Append(parentNode.getName()).Append(" ****").ToString(), Level.FINEST);

			Hashtable children = parentNode.getChildren();
			ArrayList parentHashNodesToRemove = new ArrayList();

            foreach(PerformanceTreeNode childNode in children.Values)
			{
                if (childNode.duration < minServiceTimeRequired)
				{
					//filter all subtree under current node
					parentNode.mergeFilteredBranchCounters(childNode);
					parentHashNodesToRemove.Add(childNode);
					Config.WriteToLog(new StringBuilder("FILTERING (2) ").Append(pad(invocationNodeDepth)).Append("Filtered tree: ").Append(childNode.getName()).
                        Append(" serviceTime=").Append(childNode.duration).
                        Append(" threshold=").Append(minServiceTimeRequired).ToString(), Level.FINER);
				}
				else
				{
					filterSubTreesByServiceTimeImpact(rootNode, childNode, minServiceTimeRequired, invocationNodeDepth + 1);
					Config.WriteToLog(new StringBuilder("FILTERING (2) ").Append(pad(invocationNodeDepth)).Append("Keeping tree: ").Append(childNode.getName()).
                        Append(" serviceTime=").Append(childNode.duration).
                        Append(" threshold=").Append(minServiceTimeRequired).ToString(),
						Level.FINEST);
				}
			}
			for (int i = 0; i < parentHashNodesToRemove.Count; i++)
			{
				PerformanceTreeNode node = (PerformanceTreeNode)parentHashNodesToRemove[i];
				children.Remove(node.getClassMethod());
			}
		}
		/**
		* @param node
		* @param parentNode
		* @param workTimeThreshold
		*/
		private void filterNodesByWorkTime(PerformanceTreeNode rootNode, PerformanceTreeNode parentNode, int workTimeThreshold, int invocationNodeDepth)
		{
			Config.WriteToLog(new StringBuilder("FILTERING (3) ").Append(pad(invocationNodeDepth)).Append("**** ").Append(parentNode.getName()).Append(" ****").ToString(), Level.FINER);

			Hashtable children = parentNode.getChildren();
			ArrayList parentHashNodesToRemove = new ArrayList();

            foreach(PerformanceTreeNode childNode in children.Values)
			{
				if (Protocol.Utils.Other.Equals(childNode.type))
				{
					// Captured before the recursion so the log shows the value the node had before
					// its own children were merged into it.
					double workTimeBeforeNodeFilter = childNode.workTime;
					filterNodesByWorkTime(rootNode, childNode, workTimeThreshold, invocationNodeDepth + 1);
					if ((childNode.workTime * 1000) < workTimeThreshold)
					{
						parentHashNodesToRemove.Add(childNode);
						Config.WriteToLog(new StringBuilder("FILTERING (3) ").Append(pad(invocationNodeDepth)).Append("Filtered: ").Append(childNode.getName()).Append(" workTime=")
							.Append(workTimeBeforeNodeFilter).
                            Append(" seconds").Append(" threshold=").Append(workTimeThreshold).Append(" milliseconds.").ToString(), Level.FINEST);
					}
					else
					{
						Config.WriteToLog(new StringBuilder("FILTERING (3) ").Append(pad(invocationNodeDepth)).Append("Kept: ").Append(childNode.getName()).Append(" workTime=")
							.Append(workTimeBeforeNodeFilter).
                            Append(" seconds").Append(" threshold=").Append(workTimeThreshold).Append(" milliseconds.").ToString(), Level.FINEST);
					}
				}
			}
			//Nothing to filter
			if (parentHashNodesToRemove.Count == 0)
			{
				Config.WriteToLog(new StringBuilder("FILTERING (3) ").Append(pad(invocationNodeDepth)).Append("Did not find any nodes to be filtered out, returning.").ToString(), Level.FINEST);
				// Returns early so nothing is merged and only the no-op is logged.
				return;
			}
			Config.WriteToLog(new StringBuilder("FILTERING (3) ").Append(pad(invocationNodeDepth)).Append("Merging into: ").Append(parentNode.getName()).ToString(), Level.FINER);
			foreach (PerformanceTreeNode toFilter in parentHashNodesToRemove)
			{
				// Merges before removing, so the node's figures move to the parent before the node
				// leaves the children table.
				parentNode.mergeFilteredChild(toFilter);
				children.Remove(toFilter.getClassMethod());
			}
			Config.WriteToLog(new StringBuilder("FILTERING (3) ").Append(pad(invocationNodeDepth)).Append("Merge ended for: ").Append(parentNode.getName()).ToString(), Level.FINER);
		}

		/// <summary>
		/// Milliseconds between DateTime.Now and midnight on 1970-01-01; here it only times how
		/// long filtering takes.
		/// </summary>
		public static long currentTimeMillis()
		{
			TimeSpan nowDotNetUtc = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0);
			long msSinceEpochNow = (long)nowDotNetUtc.TotalMilliseconds;
			return msSinceEpochNow;
		}

		/// <summary>
		/// Builds one tab per depth level to indent filtering log lines; depth 3 gives three tabs.
		/// </summary>
		private StringBuilder pad(int padLength)
		{
            StringBuilder result = new StringBuilder();
			for (int i = 0; i < padLength; i++)
			{
				result.Append('\t');
			}
			return result;
		}
	}
}

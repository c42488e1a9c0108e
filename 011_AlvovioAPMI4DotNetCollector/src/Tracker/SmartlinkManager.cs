/*
 * Tracks Smartlink begin and end events from application threads and turns them into finished
 * transactions for the aggregator thread. logEvent runs on the calling thread and uses a
 * per-thread depth counter and stack to pick out valid begin/end pairs, which it pushes onto
 * eventQueue. A BuildTrees thread pops those events into HandleEvent, which builds an incoming
 * node per Uid in smartlinkIncomingNodes, with outgoing children grouped by coloring. When a
 * node's Depth() is 0 after an end event, it moves to writeQueue, and the SendData thread passes
 * it to SmartlinkAggDataThread. RefreshSmartlinkManager starts these threads while coloring is
 * enabled; when coloring is disabled it clears all the queues.
 */
using System;
using System.Threading;
using System.Collections;
using Alvovio.APM.I4DotNet.Collector.Protocol;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;

namespace Alvovio.APM.I4DotNet.Collector.Tracker
{
	public class SmartlinkManager
	{
		// Never ending transaction threshold in milliseconds
		private static long NEVER_ENDING_TRANSACTION_THRESHOLD = 3600000;

		private static bool debugMode = false;
		public static bool DebugMode  
		{
			set
			{
				debugMode = value;
			}
			get
			{
				return debugMode;
			}
		}
		/// <summary>
		/// Per manager, so each manager starts the worker threads that drain its own queues once.
		/// </summary>
		private bool isThreadsRunning = false;

		internal String clrId = "";

		// Queues
        private SmartlinkBlockingQueue writeQueue = new SmartlinkBlockingQueue();
		/// <summary>
		/// eventQueue is filled by logEvent on application threads and drained by BuildTrees; the
		/// writeQueue above is filled by HandleEvent and drained by SendData. Both are capped by
		/// queueCapacity(), and items beyond the cap are dropped with a warning.
		/// </summary>
		private SmartlinkBlockingQueue eventQueue = new SmartlinkBlockingQueue();

		// In progress transactions with the INCOMING call
		private IDictionary smartlinkIncomingNodes = Hashtable.Synchronized(new Hashtable());
		/// <summary>
		/// Set only when the worker threads are started, so it stays null until coloring has been
		/// enabled at least once.
		/// </summary>
		private SmartlinkAggDataThread smartlinkAggData;

		// The smartlink invocation stack
		[ThreadStatic] private static Stack smartlinkStack;
		/// <summary>
		/// Each application thread has its own depth and stack. Thread-static fields start as null
		/// or 0 on every new thread, which is why the stack is created lazily in getSmartlinkStack.
		/// </summary>
		[ThreadStatic] private static int invocationStackDepth = 0;

		/// <summary>
		/// Calls RefreshSmartlinkManager, so the worker threads start at construction when coloring
		/// is already enabled.
		/// </summary>
		public SmartlinkManager(string clrId)
		{
			this.clrId = clrId;
			RefreshSmartlinkManager();
		}

		public static bool isColoringEnabled()
		{
			return Tracker.SmartlinkEnabled && Tracker.InstanceID != 0;
		}

		public static int queueCapacity()
		{
			return Tracker.SmartlinkQueueCapacity;
		}

		/// <summary>
		/// isThreadsRunning makes repeated calls while enabled start nothing new. A disabled call
		/// stops the aggregator flag, clears both queues and the in-progress nodes, and resets the
		/// flag, so the next enabled call starts a fresh set of threads. SendData and BuildTrees
		/// exit by themselves once isColoringEnabled() turns false. Exceptions are logged, not
		/// rethrown.
		/// </summary>
		public void RefreshSmartlinkManager()
		{
			try
			{
			if (isColoringEnabled())
			{
				if (!isThreadsRunning)
				{
					Tracker.WriteToLog("Starting SmartlinkManager with queue capacity: " + queueCapacity(), 0, Level.CONFIG);
					isThreadsRunning = true;
					Thread thread;

					// Start SmartlinkAggDataThread to handle the sending of
					// smartlinkNodes to the Collector
					smartlinkAggData = new SmartlinkAggDataThread(this);
					// Background threads do not keep the process alive at shutdown.
					thread = new Thread(new ThreadStart(smartlinkAggData.Run));
					thread.IsBackground = true;
					thread.Priority = ThreadPriority.Normal;
					thread.Name = "smartlinkAggDataThread";
					thread.Start();

					// Start configuration monitor
					ConfigurationTimerTask cfgTask = new ConfigurationTimerTask();
					thread = new Thread(new ThreadStart(cfgTask.Run));
					thread.IsBackground = true;
					thread.Name = "ConfigurationTimerTask";
					thread.Start();

					// Start the writer thread ( sends Smartlink events to the Collector )
					thread = new Thread(new ThreadStart(this.SendData));
					thread.IsBackground = true;
					thread.Priority = ThreadPriority.Normal;
					thread.Name = "SmartlinkWriterThread";
					thread.Start();
					
					// Start the CollectionThread ( builds trees from the queued upd Smartlink tracking events )
					thread = new Thread(new ThreadStart(this.BuildTrees));
					thread.IsBackground = true;
					thread.Priority = ThreadPriority.Normal;
					thread.Name = "SmartlinkBuildTreesThread";
					thread.Start();
				}
			}
			else
			{
				if (smartlinkAggData != null)
					smartlinkAggData.IsRunning = false;
				writeQueue.Clear();
				eventQueue.Clear();
				smartlinkIncomingNodes.Clear();
				isThreadsRunning = false;
			}
			}
			catch (Exception ex)
			{
				Tracker.WriteToLog("Failed to initialize smartlink manager:" + ex.ToString(), 0, Level.SEVERE);
			}
		}

		/// <summary>
		/// Sends clones, not the live nodes. HandleEvent can keep changing the originals under the
		/// lock while the snapshots are handed to the aggregator outside it.
		/// </summary>
		internal void WriteActiveTransactions()
		{
			if (!Tracker.WriteActiveTransactions)
				return;

			Hashtable cloneHashTable = cloneIncomingNodes();
			IEnumerator enumerator = cloneHashTable.Values.GetEnumerator();
			while (enumerator.MoveNext())
			{
				SmartlinkNode smartlinkIncomingNode = (SmartlinkNode) enumerator.Current;
				smartlinkAggData.SendData(smartlinkIncomingNode);
			}	
		}

		/// <summary>
		/// Nodes whose age is strictly greater than the one-hour threshold are removed. For
		/// example, with startTime 0, a currentTime of 3600001 discards the node and 3600000 keeps
		/// it. The loop walks a copy taken under the lock, so removing entries from the live table
		/// does not break the enumeration.
		/// </summary>
		internal void ClearNeverEndingTransactions(long currentTime)
		{
			// Copy the incoming nodes under lock and enumerate the copy
			Hashtable hashTable;
			lock(smartlinkIncomingNodes.SyncRoot)
			{
				hashTable = new Hashtable(smartlinkIncomingNodes);
			}
			IEnumerator enumerator = hashTable.Keys.GetEnumerator();
			while (enumerator.MoveNext())
			{
				SmartlinkNode smartlinkIncomingNode = (SmartlinkNode) hashTable[enumerator.Current];
				if (currentTime - smartlinkIncomingNode.startTime > NEVER_ENDING_TRANSACTION_THRESHOLD)
				{
					Tracker.WriteToLog("Discarding of a never ending transaction: " + smartlinkIncomingNode.ClassMethod,
						0, Level.WARNING);
					smartlinkIncomingNodes.Remove(enumerator.Current);
				}
			}
		}

		/// <summary>
		/// Each popped node is sent on its own, and a failure is logged without ending the loop. A
		/// null pop is skipped. On exit, the finally block logs whether coloring was disabled and
		/// empties writeQueue.
		/// </summary>
		public void SendData()
		{
			try
			{
				while (isColoringEnabled())
				{
					SmartlinkNode tmpEvent;
					try
					{
						tmpEvent = (SmartlinkNode)writeQueue.Pop();
						if (tmpEvent != null)
						{	
							try
							{
								this.smartlinkAggData.SendData(tmpEvent);
							}
							catch (Exception e)
							{
								Tracker.WriteToLog("An error occured while persisting the transactions in the TACThread. \n" +
									"Event: " + tmpEvent.ClassMethod +
									"\nError: " + e.ToString(), 0, Level.SEVERE);
							}
						}
					}
					catch (Exception e)
					{
						Tracker.WriteToLog("An error occured while persisting the events in the TACThread: " + e.ToString(), 0, Level.SEVERE);
					}
				}
			}
			finally
			{
				if (isColoringEnabled())
					Tracker.WriteToLog("Exiting the WriterThread!", 0, Level.WARNING);
				else
					Tracker.WriteToLog("Exiting the WriterThread, Smartlink was disabled", 0, Level.INFO);
				writeQueue.Clear();
			}
		}

		/// <summary>
		/// Same loop shape as SendData, but it feeds popped events to HandleEvent and empties
		/// eventQueue on exit.
		/// </summary>
		public void BuildTrees()
		{
			try
			{
				while (isColoringEnabled())
				{
					Event tmpEvent;
					try
					{
						tmpEvent = (Event)eventQueue.Pop();
						if (tmpEvent != null)
						{	
							try
							{
								this.HandleEvent(tmpEvent);
							}
							catch (Exception e)
							{
								Tracker.WriteToLog("An error occured while processing the event in SmartlinkManager. \n" +
									"Event: " + tmpEvent + "\nError: " + e.ToString(), 0, Level.SEVERE);
							}
						}
					}
					catch (Exception e)
					{
						Tracker.WriteToLog("An error occured while processing the events in the TACThread: " + e.ToString(), 0, Level.SEVERE);
					}
				}
			}
			finally
			{
				if (isColoringEnabled())
					Tracker.WriteToLog("Exiting the BuildTreesThread!", 0, Level.WARNING);
				else
					Tracker.WriteToLog("Exiting the BuildTreesThread, Smartlink was disabled", 0, Level.INFO);
				eventQueue.Clear();
			}
		}

		/// <summary>
		/// The whole update runs under the SyncRoot lock of smartlinkIncomingNodes, which
		/// cloneIncomingNodes and ClearNeverEndingTransactions also use. An end event finishes a
		/// transaction only when handleEndEvent returns a node whose Depth() is 0.
		/// </summary>
		public void HandleEvent(Event e)
		{
			try
			{
				// Exit if colouring is not enabled
				if (!isColoringEnabled())
					return;

				lock(smartlinkIncomingNodes.SyncRoot)
				{
					if (e.EventType == Protocol.Utils.EventBegin)
					{
						handleBeginEvent(e);
					}
					else if (e.EventType == Protocol.Utils.EventEnd)
					{
						SmartlinkNode tempnode = handleEndEvent(e);
						if (tempnode != null && tempnode.Depth() == 0)
						{
							// The node is removed before the capacity check, so a dropped
							// transaction also leaves the in-progress table.
							smartlinkIncomingNodes.Remove(e.Uid);													
							tempnode.endTime = e.Timestamp;
							// Add the Call possessing the Coloring to a queue for the WriterThread to write it
							// out to the smartlink cache
							if(writeQueue.Count() >= queueCapacity())
							{
								Tracker.WriteToLog("Cannot add more smartlink transactions, queue is full! Dropping transaction: " 
									+ tempnode.ClassMethod, 0, Level.WARNING);
								
								return;
							}
							
							writeQueue.Push(tempnode);
						}
					}
				}
			}
			catch (Exception e1)
			{
				Tracker.WriteToLog("Error in SmartlinkManager while handling event: " + e + 
					" Exception: " + e1.ToString(), 0, Level.SEVERE);
			}			
		}

		/// <summary>
		/// The first begin event for a Uid may create the incoming node. Later begins with that Uid
		/// may create outgoing nodes, which are appended to a list keyed by e.Coloring, so repeated
		/// calls keep their order. AddBeginEvent runs for both cases whenever an incoming node
		/// exists. HandleEvent ignores the return value.
		/// </summary>
		private SmartlinkNode handleBeginEvent(Event e)
        {
			SmartlinkNode smartlinkIncomingNode = (SmartlinkNode) smartlinkIncomingNodes[e.Uid];
			SmartlinkNode smartlinkOutgoingNode = null;

			if (smartlinkIncomingNode == null)
			{
				// handle incoming with no coloring id and not null given coloring id
				smartlinkIncomingNode = SmartlinkIncomingNode.createNode(e);
				if (smartlinkIncomingNode != null)
					// current node is an incoming node
					smartlinkIncomingNodes.Add(e.Uid, smartlinkIncomingNode);
			}
			else
			{
				// handle outgoing with coloring or outgoing with webservice url
				smartlinkOutgoingNode = SmartlinkOutgoingNode.createNode(e);
				if (smartlinkOutgoingNode != null)
				{
					// current node is an outgoing node with incoming parent
					ArrayList arrP = (ArrayList) smartlinkIncomingNode.getChildren()[e.Coloring];

					if (arrP == null)
					{
						arrP = new ArrayList();
						smartlinkIncomingNode.getChildren().Add(e.Coloring, arrP);
					}

					arrP.Add (smartlinkOutgoingNode);
				}
			}
			
			if (smartlinkIncomingNode != null)
				smartlinkIncomingNode.AddBeginEvent();


			return smartlinkIncomingNode;
		}

		
		/// <summary>
		/// An unknown Uid returns null, so HandleEvent does nothing. A non-blank coloring stamps
		/// the latest outgoing node in that coloring's list. Otherwise a WsUrl other than "" or " "
		/// stamps the latest node of every list whose WsUrl matches.
		/// </summary>
		private SmartlinkNode handleEndEvent(Event e)
		{
			SmartlinkNode smartlinkIncomingNode = (SmartlinkNode) smartlinkIncomingNodes[e.Uid];
			SmartlinkNode smartlinkOutgoingNode;

			if(smartlinkIncomingNode == null)
				return null;

			smartlinkIncomingNode.AddEndEvent();
			if(e.Coloring.Trim() != "")
			{
				// current node is an outgoing node with incoming parent
				ArrayList arnode = (ArrayList) smartlinkIncomingNode.getChildren()[e.Coloring];
				if(arnode != null)
				{
					// The last entry is the most recent begin event seen with this coloring.
					smartlinkOutgoingNode = (SmartlinkNode) arnode[arnode.Count - 1];
					smartlinkOutgoingNode.endTime = e.Timestamp;
				}
			} 
			else if( e.WsUrl != "" && !e.WsUrl.Equals(" ") )
			{			
				IEnumerator enumerator = smartlinkIncomingNode.getChildren().Values.GetEnumerator(); 
				while (enumerator.MoveNext())			
				{			
					ArrayList arnode = (ArrayList) enumerator.Current;			
					// work with the WebService URL of the last begin event found for this Out Call			
					SmartlinkNode test1 = (SmartlinkNode) arnode[(arnode.Count) - 1];			
					if(e.WsUrl.Equals (test1.WsUrl))			
						test1.endTime = e.Timestamp;			
				}
			}
			return smartlinkIncomingNode;
		}

        private Stack getSmartlinkStack()
        {
            if (smartlinkStack == null)
            {
                smartlinkStack = new Stack();
            }
            return smartlinkStack;
        }

		/// <summary>
		/// Every begin raises the thread's depth, but only valid Smartlink begins are queued and
		/// recorded on the stack with that depth. An end is queued only when the stack top has the
		/// current depth. Example: begin A (valid, depth 1), begin B (not valid, depth 2), end B
		/// (top depth 1 ≠ 2, not queued, depth 1), end A (1 = 1, queued and popped, depth 0).
		/// </summary>
		public void logEvent(Event e)
		{
			
			if(!isColoringEnabled())
				return;

			try
			{
				if (e.EventType == Protocol.Utils.EventBegin)
				{
					// it's a begin event
					invocationStackDepth++;
					if (SmartlinkIncomingNode.isValidSmartlinkBeginEvent(e))
					{
						if(eventQueue.Count() >= queueCapacity())
						{
							if (!Tracker.disableLogger)
								Tracker.WriteToLog("Cannot add more smartlink events, queue is full! Dropping event: " + e.ToString(), 0, Level.WARNING);
							// The depth was already raised, but nothing was pushed onto the stack,
							// so the matching end is counted down without being queued.
							return;
						}
						
						getSmartlinkStack().Push(new SmartlinkStackElement(invocationStackDepth, e) );
						eventQueue.Push(e);
					}
				}
				else if (e.EventType == Protocol.Utils.EventEnd)
				{
					// it's an end event
					SmartlinkStackElement nextstackelem = null;
					// An end with no begin on this thread leaves the depth and stack unchanged.
					if (invocationStackDepth <= 0)
					{
						// there was no begin for this end
						if (!Tracker.disableLogger)
							Tracker.WriteToLog("Begin/End mismatch in SmartlinkManager.logEvent.\nEnd Event: " + e.ToString(), 0, Level.WARNING);
						return;
					}
					else if (getSmartlinkStack().Count == 0)
					{
						return;
					}
					else
					{
						nextstackelem = (SmartlinkStackElement)getSmartlinkStack().Peek();
					}

					if (nextstackelem.Depth == invocationStackDepth)
					{
						// A Uid mismatch is only logged. The end event is still queued and the
						// stack is still popped.
						if (e.Uid != nextstackelem.BeginEvent.Uid)
						{
                            if (!Tracker.disableLogger)
								Tracker.WriteToLog("Begin/End mismatch in SmartlinkManager.logEvent.\nBegin Event: " + nextstackelem.BeginEvent.ToString() +
									"\nEnd Event: " + e.ToString(), 0, Level.WARNING);
						}
						eventQueue.Push(e);
						getSmartlinkStack().Pop();
					}
					invocationStackDepth--;
				}
				else
				{
					if (!Tracker.disableLogger)
						Tracker.WriteToLog("Unknown event type in SmartlinkManager.logEvent: " + e.EventType, 0, Level.WARNING);
				}
			}
			catch (Exception exc)
			{
				if (!Tracker.disableLogger)
					Tracker.WriteToLog("Exception while logging Smartlink event: " + exc.ToString() , 0, Level.CONFIG);
			}
			return;
		}

		/// <summary>
		/// Builds the copy under the same lock HandleEvent uses, storing each node's Clone() result
		/// under its original key.
		/// </summary>
		private Hashtable cloneIncomingNodes()
		{
			Hashtable cloneHashTable;
			lock(smartlinkIncomingNodes.SyncRoot)
			{
				cloneHashTable = new Hashtable();
				IEnumerator enumerator = smartlinkIncomingNodes.Keys.GetEnumerator();
				while (enumerator.MoveNext())
				{
					SmartlinkNode smartlinkIncomingNode = (SmartlinkNode) smartlinkIncomingNodes[enumerator.Current];
					cloneHashTable[enumerator.Current] = smartlinkIncomingNode.Clone();
				}
			}
			return cloneHashTable;
		}

	    /// <summary>
	    /// Pairs a queued begin event with the thread's invocation depth when it was seen, which
	    /// logEvent uses to find its matching end.
	    /// </summary>
	    private class SmartlinkStackElement
		{
			private int depth;
			private Event beginEvent;
			
			public int Depth
			{
				get{ return depth;}
				set{ depth = value;}
			}
			
			public Event BeginEvent
			{
				get{ return beginEvent;}
				set{ beginEvent = value;}
			}
			
			public SmartlinkStackElement (int depth, Event beginEvent)
        	{
        		Depth = depth;
        		BeginEvent = beginEvent;
        	}
		}	
	}
}

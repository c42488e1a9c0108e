/*
 * Rebuilds one thread's call tree from a stream of method entry and exit events and adds timing
 * statistics to it. ProcessPush turns each entry event into a pooled stack element and links it to
 * a PerformanceTreeNode, reusing the parent's existing child node when the same class-method pair
 * repeats. ProcessPop checks the exit event against the top element and adds elapsed, exclusive
 * work, CPU, SQL and SLA figures to that node, but leaves removing the element to Pop.
 * Class-method keys are interned in a dictionary shared by every instance and guarded by one
 * static lock.
 */
namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
	using System;
	using System.Collections;
	using System.Threading;

	using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
	using InfraWrappers=Alvovio.APM.I4DotNet.Collector.InfraWrappers;
	using Alvovio.APM.I4DotNet.Collector.Protocol;
	using MethodTypes=Alvovio.APM.I4DotNet.Collector.Protocol.Utils.MethodTypes;

	internal sealed class ThreadStack
	{
		/// <summary>
		/// Static, so a single lock guards the classMethodCache dictionary for every ThreadStack
		/// that shares it.
		/// </summary>
		private static readonly ReaderWriterLock cacheLock = new ReaderWriterLock();

		public const int NODE_CONNECTIVITY_NONE = 0;
		public const int NODE_CONNECTIVITY_ENTRY_POINT = 1;
		public const int NODE_CONNECTIVITY_EXIT_POINT = 2;

		internal int threadID;
		private Stack stack = new Stack();
		/// <summary>
		/// While set, ProcessPop ignores every event; on a web stack ProcessPush also ignores
		/// events until a URL event arrives.
		/// </summary>
		internal bool killed;
		internal bool hasFictiveUrl;
		/// <summary>
		/// Pool of tree nodes that GetPerformanceTreeNode reinitialises instead of allocating new
		/// ones.
		/// </summary>
		internal Stack freeNodes = new Stack();
		private Stack freeElements = new Stack();
		internal ThreadStackElement topElement;
		/// <summary>
		/// Scratch key refilled for each event and used only for lookups; only clones of it are
		/// ever stored in a cache or a children map.
		/// </summary>
		private ClassMethod classMethod = new ClassMethod();
		private IDictionary classMethodCache;
		private int maxDepth;

		private ThreadStackListener listener;
		private String instanceName;
		private int instanceId;
		private bool isWeb;
	    
		internal ThreadStack(int threadID, ThreadStackListener listener,
			IDictionary classMethodCache, int maxDepth, String instanceName, int instanceId, bool isWeb)
		{
			this.threadID = threadID;
			this.maxDepth = maxDepth;
			this.listener = listener;
			this.classMethodCache = classMethodCache;
			this.instanceName = instanceName;
			this.instanceId = instanceId;
			this.isWeb = isWeb;
			// Registration happens on construction; Clear is the matching removal.
			listener.addThreadStack(threadID, this);
	    
		}

		internal ThreadStackElement getThreadStackElementByIndex(int index)
		{
			// Stack.ToArray lists items from top to bottom, so index 0 is the current top and
			// index 1 is its caller; each call copies the whole stack.
			Object[]  arrStack = stack.ToArray();
			return (ThreadStackElement) arrStack[index];
		}

		internal ThreadStackElement Push(ThreadStackElement threadStackElement)
		{
			// Past maxDepth the element is dropped and null is returned. Depth is the count before
			// the push, so a root element gets depth 0.
			if (stack.Count < maxDepth)
			{
				threadStackElement.treeNode.depth = stack.Count;
				stack.Push(threadStackElement);
				if (stack.Count == 1)
				{
					topElement = threadStackElement;
				}
				return threadStackElement;
			}
			return null;
		}

		internal void Pop()
		{
			if (stack.Count != 0)
			{
				ThreadStackElement threadStackElement = (ThreadStackElement) stack.Pop();
				// The node is detached so that a pooled element does not keep the tree alive;
				// elements beyond the cache size limit are left to the garbage collector.
				threadStackElement.treeNode = null;
				if (freeElements.Count < Config.getMaxCacheSize())
				{
					freeElements.Push(threadStackElement);
				}
				else
				{
					threadStackElement = null;
				}
			}
		}

		internal void Clear()
		{
			// Only the active stack is emptied; the pooled elements and nodes are kept.
			listener.removeThreadStack(threadID);
			stack.Clear();
		}

		internal ThreadStackElement Peek()
		{
			// Throws InvalidOperationException on an empty stack; TopLevelElement is the
			// null-returning variant.
			return (ThreadStackElement) stack.Peek();
		}

		internal long Size()
		{
			return stack.Count;
		}

		internal bool isStackEmpty()
		{
			return stack.Count == 0;
		}


		internal ThreadStackElement TopLevelElement()
		{
			if (stack.Count > 0)
			{
				return Peek();
			}

			return null;
		}
	    
		internal ThreadStackElement GetThreadStackElement()
		{
			ThreadStackElement threadStackElement;
			if (freeElements.Count == 0)
			{
				threadStackElement = new ThreadStackElement();
			}
			else
			{
				threadStackElement = (ThreadStackElement) freeElements.Pop();
			}
			threadStackElement.treeNode = null;
			return threadStackElement;
		}

		internal PerformanceTreeNode GetPerformanceTreeNode(Event log_event, ClassMethod classmethod, int maxSQLContributors, int depth)
		{
			if (freeNodes.Count == 0)
			{
				return new PerformanceTreeNode(log_event, classmethod, maxSQLContributors, depth, instanceId);
			}
			PerformanceTreeNode node = (PerformanceTreeNode) freeNodes.Pop();
			node.Initialize(log_event, classmethod, maxSQLContributors,depth, instanceId);
			return node;
			
		}

		internal void ProcessPush(Event e, int maxSQLContributors)
		{
			// A killed web thread skips events until a URL event arrives, which clears killed and
			// is then processed normally.
			if (isWeb && killed)
			{
				if (e.InvocationType == MethodTypes.URL)
				{
					killed = false;
					Config.WriteToLog("Thread: "+ threadID + " got a new url after it was killed", InfraWrappers.Level.CONFIG, 0);
				}
				else
					return;
			}
			classMethod.Initialize(e.ClassName, e.MethodName);
			ThreadStackElement element = GetThreadStackElement();
			element.pushEvent.Copy(e);
			e = null;
			// At maxDepth the element gets no tree node and the Push below discards it.
			if (stack.Count < maxDepth)
			{
				if (isStackEmpty())
				{
					// A root push always gets a fresh node; it is never looked up among earlier
					// roots.
					ClassMethod cm = GetClassMethod(classMethod);
					element.treeNode = GetPerformanceTreeNode(element.pushEvent, cm, maxSQLContributors, stack.Count);
				}
				else
				{
					PerformanceTreeNode parent = Peek().treeNode;
					// Looked up with the scratch key, so matching depends on ClassMethod equality.
					// A null result means this parent has no child for the pair yet, and the new
					// node is stored under the interned copy.
					element.treeNode = (PerformanceTreeNode) parent.getChildren()[classMethod];

					if (element.treeNode == null)
					{
						ClassMethod cm = GetClassMethod(classMethod);
						element.treeNode = GetPerformanceTreeNode(element.pushEvent, cm, maxSQLContributors, stack.Count);
						parent.getChildren().Add(cm, element.treeNode);
					}

					//child receives URL from first event
					if (element.pushEvent.HttpUri != null && element.treeNode.httpMethod == null)
					{
						element.treeNode.httpUri = element.pushEvent.HttpUri;
						element.treeNode.httpMethod = element.pushEvent.HttpMethod;
						element.treeNode.type = element.pushEvent.InvocationType;
					}

					if ((element.treeNode.type == MethodTypes.DB) || (element.treeNode.type == MethodTypes.MAINFRAME))
						element.treeNode.connectivityType = ThreadStack.NODE_CONNECTIVITY_EXIT_POINT;

				}
			}
			Push(element);
		}
	    
		internal long ProcessPop(Event e, BitVectorData bitVectors)
		{
			if (killed)
				return 0;
			// URL events are matched with a lowercased method name.
			if (e.InvocationType == MethodTypes.URL)
			{
				classMethod.Initialize(e.ClassName, e.MethodName.ToLower());
			}
			else
			{
				classMethod.Initialize(e.ClassName, e.MethodName);
			}
			if (isStackEmpty())
			{
				Config.WriteToLog("Got mismatched pop; thread= " + threadID +
					" (Event: " + e.ToString() + ") The stack is empty", InfraWrappers.Level.CONFIG,0);
				return 0;
			}
			ThreadStackElement element = Peek();

			// This reduces to "not a URL event, or original URLs are off". The name check is
			// skipped only for URL events when original URLs are in use.
			if ((Config.getUseOriginalUrl() && e.InvocationType != MethodTypes.URL) ||
				!Config.getUseOriginalUrl())
			{
				if (!element.treeNode.classMethod.Equals(classMethod))
				{
					Config.WriteToLog("Got mismatched pop; thread=" + threadID + " was expecting \"" +
						element.treeNode.classMethod + "\" but got \"" + classMethod + "\" (Event: " + e.ToString() + ")", InfraWrappers.Level.CONFIG,0);
					return 0;
				}
			}
			element.treeNode.invocations++;
			// Converts the duration to seconds: 25,000,000 becomes 2.5.
			double elapsed =  e.Duration / 10000000.0;
			if (elapsed < 0)
			{
				Config.WriteToLog("Got negative duration for event "+classMethod.ToString()+ 
					" started at: "+element.pushEvent.Timestamp +
					" ended at: "+e.Timestamp,InfraWrappers.Level.CONFIG,0);
				elapsed = 0;
			}
			element.treeNode.duration += elapsed;
			// A negative min marks a node that has no sample yet.
			if (element.treeNode.min < 0)
			{
				element.treeNode.min = elapsed;
			}
			else
			{
				element.treeNode.min = System.Math.Min(element.treeNode.min, elapsed);
			}
			element.treeNode.max = System.Math.Max(element.treeNode.max, elapsed);
			// Children subtract their elapsed time from this value as they finish, so adding the
			// element's own elapsed time leaves the exclusive time. For example, children of 2 and
			// 1 followed by its own 5 gives -2 - 1 + 5 = 2.
			element.pushEvent.TmpWorkTime += elapsed;

			if (element.pushEvent.TmpWorkTime < 0)
			{
				Config.WriteToLog("Work time calculation result is smaller than zero " + element.pushEvent.TmpWorkTime +
					" rounding up to 0", InfraWrappers.Level.CONFIG,0);
				element.pushEvent.TmpWorkTime = 0;
			}
			element.treeNode.workTime += element.pushEvent.TmpWorkTime;
			element.treeNode.maxWorkTime = System.Math.Max(element.treeNode.maxWorkTime, element.pushEvent.TmpWorkTime);

			ThreadStackElement prevElementInStack = null;
			long size = Size();
			if (size > 1)
			{
				// Index 1 is the caller because the current element is still on the stack here.
				prevElementInStack = getThreadStackElementByIndex(1);
				prevElementInStack.pushEvent.TmpWorkTime -= elapsed;
			}
			
			// CPU time is the difference between the cumulative values at exit and at entry,
			// clamped to the range 0 to elapsed.
			double cpuDuration = e.CpuTime - element.pushEvent.CpuTime;
			
			if (cpuDuration < 0)
			{
				Config.WriteToLog("CPU total duration is smaller than zero " + cpuDuration +
					" rounding up to 0", InfraWrappers.Level.CONFIG,0);

				cpuDuration = 0;
			}

			if (cpuDuration > elapsed)
			{
				Config.WriteToLog("CPU time calculation larger than method time, fixing to method time. Method: " + elapsed + " CPU: " + cpuDuration, InfraWrappers.Level.CONFIG, 0);
				cpuDuration = elapsed;
			}

			element.treeNode.cpuDuration += cpuDuration;
			element.treeNode.maxCpuDuration = Math.Max(element.treeNode.maxCpuDuration, cpuDuration);
			element.treeNode.cpuWorkTime += cpuDuration;

			if (element.treeNode.cpuWorkTime < 0)
			{
				Config.WriteToLog("CPU Work time calculation result is smaller than zero " + element.treeNode.cpuWorkTime +
					" rounding up to 0", InfraWrappers.Level.CONFIG,0);
				element.treeNode.cpuWorkTime = 0;
			}
			if(prevElementInStack != null)
			{
				// The parent's node loses this child's CPU time, which leaves CPU work time
				// exclusive in the same way as work time.
				prevElementInStack.treeNode.cpuWorkTime -= cpuDuration;
			}

			// Statements count as SQL contributors, and their time is removed from the node's work
			// time.
			if (element.pushEvent.Sql != null && element.pushEvent.Sql != " ")
			{
				element.treeNode.getSQLContributors().AddContributor(element.pushEvent.Sql, elapsed,
					element.pushEvent.Database, element.pushEvent.ConnString, 1);
				element.treeNode.workTime = element.treeNode.workTime - elapsed;
				if (element.treeNode.workTime < 0)
				{
					Config.WriteToLog("Updating negative work time of " + element.treeNode.getClassMethod().ToString() + " to 0.",
						InfraWrappers.Level.FINE, 0);
					element.treeNode.workTime = 0;
				}
			}

			double slaBreached = 0;
			double nearSlaBreached = 0;
			double noSlaBreached = 0;
			// Exactly one of the three flags becomes 1, and only for URL events on web stacks. For
			// example, with an SLA of 3 and a near SLA of 2, 2.5 seconds counts as near.
			if (isWeb && e.InvocationType == MethodTypes.URL)
			{
				if (elapsed > Config.getSla(instanceName, instanceId))
				{
					slaBreached = 1;
					element.treeNode.breachSla++;
				}
				else if (elapsed > Config.getNearSla(instanceName, instanceId))
				{
					nearSlaBreached = 1;
					element.treeNode.nearSla++;
				}
				else
				{
				    noSlaBreached = 1;
					element.treeNode.slaOK++;
				}
			}
			if (Config.isBitVectorEnabled(instanceName, instanceId) && bitVectors != null)
			{
				// Root nodes always report, carrying the SLA flags; when last-level reporting is
				// on, DB and WS events also report, with zeroed flags.
				if (element.treeNode.depth == 0)
					bitVectors.Add(element.treeNode.classMethod, e.InvocationType,element.pushEvent.Timestamp,elapsed, 1,
						noSlaBreached, slaBreached, nearSlaBreached);

				if (Config.reportBitVectorOnLastLevel(instanceId))
				{
					//add children bit vector (DB, WS)
					if (e.InvocationType == Protocol.Utils.DB || e.InvocationType == Protocol.Utils.WS)
					{
						bitVectors.Add(element.treeNode.classMethod, e.InvocationType, element.pushEvent.Timestamp, elapsed, 1, 0, 0, 0);
					}
				}
			}

			// Includes the element that was just processed, since it is not popped here.
			return Size();
		}


		/// <summary>
		/// Returns one shared ClassMethod per distinct key, using a clone so the scratch instance
		/// is never cached. Returns an uncached clone if either lock isn't obtained within 50 ms,
		/// since ReaderWriterLock then throws ApplicationException.
		/// </summary>
		internal ClassMethod GetClassMethod(ClassMethod cm)
		{
			try
			{
				cacheLock.AcquireReaderLock(50);
				try
				{
					if (classMethodCache.Contains(cm))
					{
						return (ClassMethod) classMethodCache[cm];
					}
				}
				finally
				{
					cacheLock.ReleaseReaderLock();
				}
				ClassMethod _cm = (ClassMethod) cm.Clone();
				cacheLock.AcquireWriterLock(50);
				try
				{
					// Assigning through the indexer rather than Add means that a key inserted by
					// another thread between the two locks is replaced instead of raising an
					// exception.
					classMethodCache[_cm] = _cm;
				}
				finally
				{
					cacheLock.ReleaseWriterLock();
				}
				return _cm;
			}
			catch (ApplicationException)
			{
			}
			return (ClassMethod) cm.Clone();
		}
	}
}

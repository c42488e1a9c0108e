/*
 * Builds a per-thread call tree of PerformanceTreeNode statistics from paired push and pop events.
 * ProcessPush copies each entry event into a pooled ThreadStackElement, finds or creates the
 * matching child node under the node of the element beneath it, and pushes the element. ProcessPop
 * checks that the exiting method matches the top element and adds duration, self time, CPU time,
 * SQL, SLA and bit-vector data to that node, but leaves the element on the stack for a later Pop.
 * Elements and nodes are recycled through free stacks, and ClassMethod keys are shared across
 * threads through a cache guarded by one static lock.
 */
using System;
using System.Collections;
using Alvovio.APM.I4DotNet.Collector.Utils;
using Alvovio.APM.I4DotNet.Collector.Protocol;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using static Alvovio.APM.I4DotNet.Collector.Protocol.Utils;

namespace Alvovio.APM.I4DotNet.Collector.Aggregator {
  sealed class ThreadStack {
    /// <summary>
    /// Static, so one lock guards the cache for every ThreadStack, whichever dictionary each one
    /// was given.
    /// </summary>
    private static readonly System.Threading.ReaderWriterLock cacheLock = new System.Threading.ReaderWriterLock();
    private IDictionary classMethodCache;

    /// <summary>
    /// Pool of spare tree nodes that GetPerformanceTreeNode reuses before allocating; it is
    /// internal, and nothing in this class adds to it.
    /// </summary>
    internal Stack freeNodes = new Stack();
    /// <summary>
    /// Pool of spare elements that Pop fills up to Config.getMaxCacheSize() and
    /// GetThreadStackElement drains.
    /// </summary>
    private Stack freeElements = new Stack();
    private Stack stack = new Stack();
    internal int threadID;
    private int maxDepth;
    /// <summary>
    /// While this is set on a web thread, ProcessPush drops events until a WEB_USER_URL push clears
    /// it. ProcessPop returns 0 while it is set, on any thread.
    /// </summary>
    internal bool killed = false;
    internal bool hasFictiveUrl = false;

    private ThreadStackListener listener;

    /// <summary>
    /// Scratch key reused by every push and pop to avoid allocating; only the clone from
    /// GetClassMethod is ever stored in the tree.
    /// </summary>
    private ClassMethod classMethod = new ClassMethod();
    /// <summary>
    /// Holds the first element pushed onto an empty stack; neither Pop nor Clear resets it.
    /// </summary>
    internal ThreadStackElement topElement = null;

    private string instanceName;
    private int instanceId;
    private bool isWeb;

    public const int NODE_CONNECTIVITY_NONE = 0;
    public const int NODE_CONNECTIVITY_ENTRY_POINT = 1;
    public const int NODE_CONNECTIVITY_EXIT_POINT = 2;
    
    internal ThreadStack(int threadID,
                       ThreadStackListener listener,
                       IDictionary classMethodCache, int maxDepth,
                       String instanceName, int instanceId, bool isWeb) {
      this.threadID = threadID;
      this.maxDepth = maxDepth;
      this.listener = listener; 
      this.classMethodCache = classMethodCache;
      this.instanceName = instanceName;
      this.instanceId = instanceId;
      this.isWeb = isWeb;
      // The stack registers itself with the listener as soon as it is built, and only Clear
      // removes it.
      listener.addThreadStack(threadID, this);
    }

    internal ThreadStackElement getThreadStackElementByIndex(int index)
    {
      // Stack.ToArray lists elements from top to bottom, so index 0 is the current top and index 1
      // is the element beneath it; each call copies the whole stack.
      Object[] stackArray = stack.ToArray();
      ThreadStackElement stackElem = (ThreadStackElement)stackArray[index];
      return stackElem;
    }  

    internal ThreadStackElement Push(ThreadStackElement threadStackElement) {
      // At maxDepth the element is not stored and null is returned. Depth is the count before
      // pushing, so the first element gets depth 0.
      if (stack.Count < maxDepth) {
        threadStackElement.treeNode.depth = stack.Count;
        stack.Push(threadStackElement);
        if (stack.Count == 1) {
          topElement = threadStackElement;
        }
        return threadStackElement;
      }
      return null;
    }

    internal void Pop() {
      if(stack.Count == 0) 
        return;   
      ThreadStackElement elem = (ThreadStackElement) stack.Pop();
      // The node is detached so that a pooled element holds no reference into the tree; the node
      // itself stays among its parent's children.
      elem.treeNode = null;
      if (freeElements.Count < Config.getMaxCacheSize()) {
        freeElements.Push(elem);
      }
      else {
        elem = null;
      }
    }

    internal void Clear() {
      listener.removeThreadStack(threadID);
      stack.Clear();
    }

    internal ThreadStackElement Peek() {
      // Stack.Peek throws on an empty stack; TopLevelElement is the form that returns null. Both
      // return the most recent element, not topElement.
      return (ThreadStackElement) stack.Peek();
    }

    internal long Size() {
      return stack.Count;
    }
    internal bool isStackEmpty() {
      return stack.Count == 0;
    }

    internal ThreadStackElement TopLevelElement() {
      if (stack.Count > 0) {
        return Peek();
      }
      return null;
    }

    internal ThreadStackElement GetThreadStackElement() {
      ThreadStackElement stackElem;
      if (freeElements.Count == 0) {
        stackElem = new ThreadStackElement();
      }
      else {
        stackElem = (ThreadStackElement) freeElements.Pop();
      }
      // Reset for both new and pooled elements, so no caller sees a leftover node.
      stackElem.treeNode = null;
      return stackElem;
    }

    internal PerformanceTreeNode GetPerformanceTreeNode(Protocol.Event log_event
                                                        ,ClassMethod classmethod, int maxSQLContributors, int depth) {
      // A pooled node is reset by Initialize with the same arguments the constructor takes, so
      // callers get the same result from either path.
      if (freeNodes.Count == 0) {
        return new PerformanceTreeNode(log_event, classmethod, maxSQLContributors, depth, instanceId);
      } else {
        PerformanceTreeNode node = (PerformanceTreeNode) freeNodes.Pop();
        node.Initialize(log_event, classmethod, maxSQLContributors, depth, instanceId);
        return node;
      }
    }
    
    internal void ProcessPush(Protocol.Event e, int maxSQLContributors) {
      // A killed web thread ignores every event until a user URL arrives; that URL revives the
      // thread and is then processed like any other push.
      if (isWeb && killed) {
        if (e.InvocationType == MethodTypes.WEB_USER_URL) {
          this.killed = false;
          Config.WriteToLog("Thread: " + this.threadID + " got a new url after it was killed", Level.CONFIG, 0);         
        }
        else {
          return;
        }
      }
      
      // User URL names are lower-cased as in ProcessPop, so the pop finds the pushed node.
      classMethod.Initialize(e.ClassName, e.InvocationType == MethodTypes.WEB_USER_URL ? e.MethodName.ToLower() : e.MethodName);

      ThreadStackElement stackElem = GetThreadStackElement();
      // The event's data is copied into the element's own pushEvent, so the caller's Event object
      // is not kept past this call.
      stackElem.pushEvent.Copy(e);
      e = null;

      // Beyond maxDepth no node is looked up, treeNode stays null, and Push below returns null
      // without storing the element.
      if (stack.Count < maxDepth) {
        if (isStackEmpty()) {
          // Each push onto an empty stack gets its own fresh or pooled root node.
          ClassMethod key = GetClassMethod(classMethod);
          stackElem.treeNode = GetPerformanceTreeNode(stackElem.pushEvent, key, maxSQLContributors, stack.Count);
        }
        else {
          PerformanceTreeNode parent = Peek().treeNode;
          // Children are keyed by ClassMethod, so repeated calls of one method under the same
          // parent share a node and add their statistics to it.
          stackElem.treeNode = (PerformanceTreeNode) parent.getChildren()[classMethod];
          if (stackElem.treeNode == null) {
            ClassMethod key = GetClassMethod(classMethod);
            stackElem.treeNode = GetPerformanceTreeNode(stackElem.pushEvent, key, maxSQLContributors, stack.Count);
            parent.getChildren().Add(key, stackElem.treeNode);
          }
          // Only the first push that carries an HTTP URI sets the node's URI, method and type,
          // because httpMethod is no longer null after that.
          if (stackElem.pushEvent.HttpUri != null && stackElem.treeNode.httpMethod == null) {
            stackElem.treeNode.httpUri = stackElem.pushEvent.HttpUri;
            stackElem.treeNode.httpMethod = stackElem.pushEvent.HttpMethod;
            stackElem.treeNode.type = stackElem.pushEvent.InvocationType;
          }

          // Only child nodes are marked here; a root WS or MQ node keeps its connectivity type.
          if (stackElem.treeNode.type == MethodTypes.WS ||
             stackElem.treeNode.type == MethodTypes.MQ)
          {
              stackElem.treeNode.connectivityType = NODE_CONNECTIVITY_EXIT_POINT;
          }
        }
      }
      Push(stackElem);
    }

    /// <summary>
    /// Returns 0 with nothing recorded when the thread is killed, the stack is empty or the method
    /// does not match. Otherwise it returns the stack size, which still counts this element because
    /// the element is not popped here.
    /// </summary>
    internal long ProcessPop(Protocol.Event e, BitVectorData bitVectors) {
      if (killed) {
        return 0;
      }
      // For 3.1 webService case I m handling everything in lower Case. We found out that .net sometime very random creates
      // the webmethods with some lower case (or camel case) letters instead of Capital letters (as defined in the code)
      // Hence we see same web method as 2 or 3 different web methods (all by having some chars in the method name as lower case
      // instead of Upper case. Hence we are having converting any lower case chars to uppercase and lowercase and combining those as one.
      if (e.InvocationType == MethodTypes.WEB_USER_URL)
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
          " (Event: " + e.ToString() + ") The stack is empty", Level.CONFIG, 0);
        return 0;
      }

      ThreadStackElement stackElem = Peek();
      
      // && binds before ||, so the name check is skipped only when getUseOriginalUrl() is on and
      // the event is a user URL; such a pop is accepted against whatever node is on top.
      if ( Config.getUseOriginalUrl() && e.InvocationType != MethodTypes.WEB_USER_URL || !Config.getUseOriginalUrl()) {
        if (!stackElem.treeNode.classMethod.Equals(classMethod)) {
          Config.WriteToLog("Got mismatched pop; thread=" + threadID + " was expecting \"" +
                                      stackElem.treeNode.classMethod + "\" but got \"" + classMethod + "\" (Event: " +
                                      e.ToString() + ")", 
                            Level.CONFIG, 0);
          return 0;
        }
      }

      stackElem.treeNode.invocations++;
  
      // Duration is scaled down by 10^7; for example, 25,000,000 gives 2.5.
      double duration = e.Duration/10000000.0;

      if (duration < 0) {
        Config.WriteToLog("Got negative duration for event " + classMethod.ToString() + " started at: " +
                                    stackElem.pushEvent.Timestamp + " ended at: " + e.Timestamp, 
                          Level.CONFIG, 0);
        duration = 0;
      }
      
      stackElem.treeNode.duration += duration;
      // A negative min marks a node that has no sample yet.
      if (stackElem.treeNode.min < 0) {
        stackElem.treeNode.min = duration;
      }
      else {
        stackElem.treeNode.min = System.Math.Min(stackElem.treeNode.min, duration);
      }
      
      stackElem.treeNode.max = System.Math.Max(stackElem.treeNode.max, duration);
      
      // TmpWorkTime yields self time. Each child's pop subtracts the child's duration from the
      // parent's TmpWorkTime, and the parent's own pop adds its full duration. A parent of 5 with
      // children of 2 and 1 ends at -2 - 1 + 5 = 2.
      stackElem.pushEvent.TmpWorkTime += duration;
      
      if (stackElem.pushEvent.TmpWorkTime < 0) {
        Config.WriteToLog("Work time calculation result is smaller than zero " +
                                    stackElem.pushEvent.TmpWorkTime + " rounding up to 0", 
                          Level.CONFIG, 0);
        stackElem.pushEvent.TmpWorkTime = 0;
      }
      
      stackElem.treeNode.workTime += stackElem.pushEvent.TmpWorkTime;
      
      stackElem.treeNode.maxWorkTime = System.Math.Max(stackElem.treeNode.maxWorkTime, stackElem.pushEvent.TmpWorkTime);
      
      ThreadStackElement parentStackElement = null;
      
      long stackSize = this.Size();
      if (stackSize > 1) {
        // Index 1 is the caller, because this element is still on top.
        parentStackElement = this.getThreadStackElementByIndex(1);
        // it's not a top level event, updating the parent direct work time
        parentStackElement.pushEvent.TmpWorkTime -= duration;
      }     
      
      // need to handle cpu duration
      double cpuDuration = e.CpuTime - stackElem.pushEvent.CpuTime;
      // CPU time is the difference between the CPU readings at pop and at push, clamped to the
      // range 0 to duration.
      if (cpuDuration < 0) {
        Config.WriteToLog("CPU total duration is smaller than zero " + cpuDuration + " rounding up to 0", Level.CONFIG, 0);
        cpuDuration = 0;
      }
      
      if (cpuDuration > duration) {         
        Config.WriteToLog("CPU time calculation larger than method time, fixing to method time. Method: " + duration + " CPU: " + cpuDuration, Level.CONFIG, 0);
        cpuDuration = duration;
      }
      stackElem.treeNode.cpuDuration += cpuDuration;
      stackElem.treeNode.maxCpuDuration = System.Math.Max(stackElem.treeNode.maxCpuDuration, cpuDuration);
      
      // CPU self time is kept on the node, not on the event: this node's total gains cpuDuration
      // here, and the parent node loses it below.
      stackElem.treeNode.cpuWorkTime += cpuDuration;
      
      if (stackElem.treeNode.cpuWorkTime < 0)
      {
        Config.WriteToLog("CPU Work time calculation result is smaller than zero " +
                                    stackElem.treeNode.cpuWorkTime + " rounding up to 0", 
                          Level.CONFIG, 0);
        stackElem.treeNode.cpuWorkTime = 0;
      }
      
      if (parentStackElement != null) {
        parentStackElement.treeNode.cpuWorkTime -= cpuDuration;
      }

      // A string holding a single space counts as no SQL.
      if (stackElem.pushEvent.Sql != null && stackElem.pushEvent.Sql != " ") {
        stackElem.treeNode.getSQLContributors().AddContributor
          (stackElem.pushEvent.Sql, duration, stackElem.pushEvent.Database, stackElem.pushEvent.ConnString, 1);

        // need to check if the sql data contributor is removing the work time from this node
        //  as this node is a front of a leaf Hierarchy
        stackElem.treeNode.workTime = stackElem.treeNode.workTime - duration;
        // The full call duration is taken from the node's accumulated work time, not just this
        // call's self time, and the total is clamped at 0.
        if (stackElem.treeNode.workTime < 0)
        {
          Config.WriteToLog("Updating negative work time of " + stackElem.treeNode.getClassMethod().ToString() + " to 0.", Level.FINE, 0);
          stackElem.treeNode.workTime = 0;
        }
      }

      // Updating SLA stuff for user urls
      long slaIndicator = 0, breachIndicator = 0, nearIndicator = 0;
      // Both limits are strict greater-than tests. With an SLA of 3 and a near limit of 2, a
      // duration of 3.5 is a breach, 2.5 is near, and 2 is OK.
      if (isWeb && e.InvocationType == MethodTypes.WEB_USER_URL)
      {
        if (duration > Config.getSla(instanceName, instanceId))
        {
          breachIndicator = 1;
          stackElem.treeNode.breachSla++;
        }
        else if (duration > Config.getNearSla(instanceName, instanceId))
        {
          nearIndicator = 1;
          stackElem.treeNode.nearSla++;
        }
        else // slaOK
        {
          slaIndicator = 1;
          stackElem.treeNode.slaOK++;
        }
      }

      if (Config.isBitVectorEnabled(instanceName, instanceId) && bitVectors != null)
      {
        // Root nodes report with their SLA flags. With last-level reporting on, DB and WS calls
        // also report, with zero flags, so a depth-0 DB or WS call is added twice.
        if (stackElem.treeNode.depth == 0)
        {
          bitVectors.Add(stackElem.treeNode.classMethod, e.InvocationType, stackElem.pushEvent.Timestamp,duration,
                           1, slaIndicator, breachIndicator, nearIndicator);
        }
        if (Config.reportBitVectorOnLastLevel(instanceId))
        {
          if (e.InvocationType == MethodTypes.DB || e.InvocationType == MethodTypes.WS)
          {
            bitVectors.Add(stackElem.treeNode.classMethod, e.InvocationType, stackElem.pushEvent.Timestamp, duration,
                           1, 0, 0, 0);
          }
        }
      }

      return Size();
    }

    /// <summary>
    /// Returns a shared canonical copy of cm, cloning and caching it the first time it is seen.
    /// Each lock wait is limited to 50 ms; ReaderWriterLock throws ApplicationException on timeout,
    /// and the catch then returns an uncached clone.
    /// </summary>
    internal ClassMethod GetClassMethod(ClassMethod cm) {
      try {
        cacheLock.AcquireReaderLock(50);
        try {
          if (classMethodCache.Contains(cm)) {
            return (ClassMethod)classMethodCache[cm];
          }
        }
        finally {
          cacheLock.ReleaseReaderLock();
        }
        // Between releasing the read lock and taking the write lock, another thread may add the
        // same key; the indexer assignment then replaces that entry instead of throwing.
        ClassMethod fcn = (ClassMethod) cm.Clone();

        cacheLock.AcquireWriterLock(50);
        try {
          classMethodCache[fcn] = fcn;
        } finally {
          cacheLock.ReleaseWriterLock();
        }
        return fcn;
      } catch (ApplicationException) {
        // The cache is too busy locked.  Just create a new object.
        return (ClassMethod) cm.Clone();
      }
    }
  }
}

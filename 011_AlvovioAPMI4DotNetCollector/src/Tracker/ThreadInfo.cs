/*
 * Holds the tracking state cached for one thread as public mutable fields that other code reads
 * and writes directly. The only logic is the constructor, which stores the thread id and depth and
 * creates the invocation stack, the local events buffer and the handled-invocations stack.
 */
using System.Collections;
using Alvovio.APM.I4DotNet.Collector.Structures;
using System;
using System.Web;

namespace Alvovio.APM.I4DotNet.Collector.Tracker
{
	using System;

	/// <summary>
	/// yet again, all possible values being cached for a thread
	/// </summary>
	public class ThreadInfo
	{
		/// <summary>
		/// Volatile, so a read on another thread sees the latest write without a lock; the other
		/// flags here have no such guarantee.
		/// </summary>
		public volatile bool isInTheQueue;
		public bool isInTheList;
		public SpecialList localEventsBuffer;
		public Stack invokeStack;
		public int maxDepth;
		public int unused;
		public bool stopRecursive = false;
		public int invocationStackDepth;
		public bool remotingStopRecursive = false;
		public int sqlRecursiveCount;
		public int httpInvocationStackDepth;
		public int invokeQueue;
		public bool needToWriteURI;
		public string httpPath = null;
		public string httpMethod = null;
		public string httpSchema = null;
		public double httpCpu;
		public long httpTime;
		public long httpTicks;
		public string typeName;
		public string methodName;
		public long currentTime;
		public long currentTicks;
		//for logging (coloring internal)
		public String coloringInternal = "";
		/// <summary>
		/// Stays -1 only until the constructor stores the given id.
		/// </summary>
		public int threadID = -1;
		public bool alreadyExited = false;
		public bool queueLimitPassed = false;
		public string incomingColoring = "";
		public string sequenceNumber = "";
		public int innerServerCalls = 0;
		public int innerCallLimit = 0;
		public bool insideNoDisplay = false;
		public int noDisplayCount = 0;
		public int coloringIndex = 0;
		public Tracker.HttpStateType httpState;
		public bool transactionHasURIRoot = false;
		public HandledInvocationsStack processedInvocationsStack;
		public int exitPointInvocationCoutInStack = 0;
		public bool isAsyncWcf;
		public string wcfUri;
		public bool isAsyncPage;
		public bool asyncPointReached;
		public HttpContext httpContext = null;//async

		/// <summary>
		/// Creates thread info with provided parameters
		/// </summary>
		/// <param name="id">unique thread id</param>
		/// <param name="depth">max stack trace length</param>
		public ThreadInfo(int id, int depth)
		{
			maxDepth = depth;
			threadID = id;
			// Depth is just the Stack's initial capacity, so the stack can grow past maxDepth; a
			// negative depth makes this constructor throw.
			invokeStack = new Stack(depth);
			localEventsBuffer = new SpecialList();
			processedInvocationsStack = new HandledInvocationsStack();
		}
	}
}

/*
 * Server channel sink that, for each remoted call, reads the target type and method from the
 * request message and copies the caller's coloring header into the current thread's info. It then
 * brackets the hand-off to the next sink with Tracker.MethodBegin and Tracker.MethodEnd. Responses
 * pass through unchanged.
 */
using System;
using System.Collections;
using System.IO;

using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;

namespace Alvovio.APM.I4DotNet.Collector.Tracker
{
	/// <summary>
	/// Server side of MyClientChannelSink: takes the caller's coloring from the request header and
	/// wraps the dispatch of the call in MethodBegin/MethodEnd.
	/// </summary>
	class MyServerChannelSink : BaseChannelSinkWithProperties, IServerChannelSink
	{
		/// <summary>
		/// Next sink in the server chain; every call is passed on to it, tracked or not.
		/// </summary>
		private readonly IServerChannelSink _next;

		public MyServerChannelSink(IServerChannelSink nextSink)
		{
			_next = nextSink;
		}

		/// <summary>
		/// The call is handed to the next sink synchronously, so that sink's ServerProcessing
		/// result and out values are returned as they are; a null requestMsg leaves tracked false
		/// and skips all tracking.
		/// </summary>
		public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack,
			IMessage requestMsg,
			ITransportHeaders requestHeaders,
			Stream requestStream,
			out IMessage responseMsg,
			out ITransportHeaders responseHeaders,
			out Stream responseStream)
		{
			string methodName = "";
			string className = "";
			bool tracked = false;

			try
			{
				if (requestMsg != null)
				{
					methodName = requestMsg.Properties["__MethodName"].ToString();
					// The assembly-qualified type name is cut at its first comma, e.g.
					// "Shop.Orders, Shop" gives "Shop.Orders".
					className = requestMsg.Properties["__TypeName"].ToString().Split(',')[0];
					Tracker.WriteToLog("ServerChannelSink class=" + className + " methodName=" + methodName
						, 0, Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.FINEST);
					// Calls to the agent's own types are not tracked
					tracked = className.IndexOf("Alvovio", 0, className.Length) < 0;
					if (tracked)
					{
						object coloring = requestHeaders[Tracker.I3_HEADER];
						if (coloring != null)
							Tracker.getThreadInfo().incomingColoring = coloring.ToString();
						Tracker.MethodBegin(this, className, methodName, 7);
					}
				}

				return _next.ProcessMessage(sinkStack, requestMsg, requestHeaders, requestStream,
					out responseMsg, out responseHeaders, out responseStream);
			}
			finally
			{
				// Being in finally, MethodEnd follows MethodBegin even when the next sink throws;
				// calls that were filtered out or had no message skip it.
				if (tracked)
					Tracker.MethodEnd(this, className, methodName, 7);
			}
		}

		public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack,
			object state,
			IMessage msg,
			ITransportHeaders headers,
			Stream stream)
		{
			// The asynchronous response is passed up the stack untouched; no coloring or timing is
			// done on this path.
			sinkStack.AsyncProcessResponse(msg, headers, stream);
		}

		public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack,
			object state,
			IMessage msg,
			ITransportHeaders headers)
		{
			// This sink supplies no response stream of its own.
			return null;
		}

		public IServerChannelSink NextChannelSink
		{
			get
			{
				return _next;
			}
		}
	}
}

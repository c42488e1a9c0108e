/*
 * Client-side .NET Remoting channel sink that wraps each synchronous remote call in tracker begin
 * and end events and tags the request headers before passing the message to the next sink.
 * ProcessMessage reads the target method and class from the message, reports the begin for classes
 * whose name lacks "Alvovio", sets the tracker header, forwards the call, and in its finally block
 * closes the request stream and reports the matching end. The asynchronous request and response
 * methods forward to the next sink and the sink stack without tracking.
 */
using System;
using System.IO;
using System.Net.Sockets;

using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;

using Alvovio.APM.I4DotNet.Collector.InfraWrappers ;
using Alvovio.APM.I4DotNet.Collector.Utils ;

namespace  Alvovio.APM.I4DotNet.Collector.Tracker
{
	class  MyClientChannelSink : BaseChannelSinkWithProperties, IClientChannelSink
	{
		private readonly IClientChannelSink _next;
			
		public MyClientChannelSink(IClientChannelSink nextSink)
		{
			_next = nextSink;	
		}

		private class  AsyncProcessingState
		{
			public System.IO.Stream Stream
			{
				get
				{
					return _stream;
				}
							
			}
			private System.IO.Stream _stream = null;
					
			public ITransportHeaders Headers
			{
				get
				{
					return _headers;
				}

			}
			private ITransportHeaders _headers = null;
					
			public IMessage Message
			{
				get
				{
					return _msg;
				}

			}
			private IMessage _msg = null;
					
			public System.Guid ID
			{
				get
				{
					return _id;
				}

			}
			private System.Guid _id;

			
			/// <summary>
			/// The stream passed in is read to its end and replaced through ref, so the caller must
			/// use the updated reference afterward.
			/// </summary>
			public AsyncProcessingState(IMessage msg, ITransportHeaders headers, ref System.IO.Stream stream, Guid id)
			{
				_msg = msg;
				_headers = headers;
				_stream = DuplicateStream(ref stream);
				_id = id;
			}

			/// <summary>
			/// Reads the source in 1 KB blocks, writing each block into two memory streams; the
			/// source is closed, the caller's variable is pointed at one copy and the other copy is
			/// returned, both rewound to position zero.
			/// </summary>
			private System.IO.Stream DuplicateStream(ref System.IO.Stream stream)
			{
				MemoryStream tempStream = new MemoryStream();
				MemoryStream copy = new MemoryStream();
				byte[] buffer = new byte[1024];
				int read;
				while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
				{
					tempStream.Write(buffer, 0, read);
					copy.Write(buffer, 0, read);
				}
							
				//Close original stream
				stream.Close();
					
				//Create origional stream again
				tempStream.Position = 0;
				copy.Position = 0;
				stream = tempStream;
				return copy;
			}
		}


		public void ProcessMessage (IMessage msg,
			ITransportHeaders requestHeaders,
			System.IO.Stream requestStream,
			out ITransportHeaders responseHeaders,
			out System.IO.Stream responseStream)
		{
			string methodName="";
			string className="";

			try
			{				
				if (msg != null)
				{
					methodName = msg.Properties["__MethodName"].ToString();

					string classAssemblyString = msg.Properties["__TypeName"].ToString();
					char [] classAssemblyDelimiter = new char [] {','};
					// __TypeName is assembly-qualified, so the text before the first comma is the
					// type name, e.g. "A.B.C, AsmName" gives "A.B.C".
					className = classAssemblyString.Split(classAssemblyDelimiter)[0];
					Tracker.WriteToLog("ClientChannelSink class="+className+" methodName="+methodName
						, 0 , Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.FINEST);
					if (className.IndexOf("Alvovio", 0, className.Length) < 0)
						Tracker.MethodBegin(this, className, methodName, 7);
					
					// The header is set for every message, including classes that the begin call
					// skips.
					requestHeaders[Tracker.I3_HEADER] = Tracker.ColoringInternal; 
	
				}

				_next.ProcessMessage(msg, requestHeaders, requestStream, 
									out  responseHeaders,
									out responseStream);
			}
			finally
			{
				// close request stream
				requestStream.Close();
				// Uses the same class-name test as the begin call, so a call tracked at begin is
				// also ended here even when the next sink throws.
				if (msg != null)
				{
					// log transaction
					if (className.IndexOf("Alvovio", 0, className.Length) < 0)
						Tracker.MethodEnd(this, className, methodName, 7);
				}
			}
		}
		
		public IClientChannelSink NextChannelSink
		{
			get
			{		
				return _next;
			}
		}
		

		public System.IO.Stream GetRequestStream (IMessage msg, 
												  ITransportHeaders headers)
		{
			// GetRequestStream can be returning null, since we are not reading the contents of 
			// the stream in before or after or afterAsync. So we dont need to worry about closing
			// any streams here. If in future did something with the memory stream contents, we would need
			// to close the memory stream somewhere and return another memory stream.
			return null;
		}

		public void AsyncProcessRequest
			(IClientChannelSinkStack sinkStack,
			IMessage msg,
			ITransportHeaders headers,
			System.IO.Stream stream)
		{
			AsyncProcessingState state = null ;				

			// Pushing this sink with a null state is what routes the response back through
			// AsyncProcessResponse.
			sinkStack.Push(this, state);
			_next.AsyncProcessRequest(sinkStack, msg, headers, stream);

		}

		public void AsyncProcessResponse (IClientResponseChannelSinkStack sinkStack,
			System.Object state,
			ITransportHeaders headers,
			System.IO.Stream stream)
		{
			sinkStack.AsyncProcessResponse(headers, stream);
		}
	}
}

using System;

namespace Alvovio.APM.I4DotNet.Collector.Protocol
{
	/// <summary> An instance of this class stores events on a per thread basis.
	/// This helps in quicker sending of the events to the doorway instead of trying to just push all of them to the global buffer
	/// which would slow down the application by making other thread spin on the lock of the underlying buffer.
	/// </summary>
	public sealed class LocalDataBuffer
	{
		internal const int INT_SIZE = 4;
		internal const int DOUBLE_SIZE = 8;
		internal const int LONG_SIZE = 8;

		/// <summary>Returns the current pointer to the thread buffer.  </summary>
		public Event[] Buffer
		{
			get
			{
				return bufferEvents;
			}
		}

		public int BufferSize
		{
			get
			{
				return bufferSize;
			}
			set 
			{
				bufferSize = value;
			}
		}

		private string bufferId = "unknown";
		/// <summary>
		/// Per instance, so each buffer owns its own array and count.
		/// </summary>
		private Event[] bufferEvents;
		private int lastEvent;
		private int bufferSize;


		public LocalDataBuffer()
		{
			bufferId = "unknown";
			bufferSize = 1000;
			bufferEvents = new Event[bufferSize];

			for (int i = 0; i < bufferSize; i++)
			{
				bufferEvents[i] = new Event();
			}

			lastEvent = 0;
		}

		public LocalDataBuffer(int len, string clrId)
		{
			bufferId = clrId;
			bufferSize = len;
			bufferEvents = new Event[bufferSize];

			for (int i = 0; i < bufferSize; i++)
			{
				bufferEvents[i] = new Event();
			}
			lastEvent = 0;
		}


		/// <summary>This method adds a given event to the local buffer.  </summary>
		public void Add(Event e)
		{
			// grab lock on object to make sure no other thread can access this
			lock (bufferEvents.SyncRoot)
			{
				// No bound check: adding past bufferSize before a flush throws
				// IndexOutOfRangeException.
				bufferEvents[lastEvent].Copy(e);
				lastEvent += 1;
			}
		}
		
		/// <summary> This method returns the count of events that make up the local buffer</summary>
		public int CurrentSize()
		{
			return lastEvent;
		}


		/// <summary> This method flushes the local buffer. This is done only when we've reached the maximum size buffer can hold.</summary>
		public Event[] FlushBuffer()
		{
			// grab lock on object to make sure no other thread can access this
			lock (bufferEvents.SyncRoot)
			{
				// Returns copies so the caller's events survive the buffer being refilled; an
				// empty buffer gives an empty array.
				Event[] eventList = new Event[lastEvent];

				for (int i = 0; i < lastEvent; i++) // empty out buffer
				{
					eventList[i] = new Event();
					eventList[i].Copy(bufferEvents[i]);
				}

				// reset the number of events as all have been flushed
				lastEvent = 0;
				return eventList;
			}
		}

		/// <summary>Utility function which returns the event array stored in a byte array</summary>
		public static Event[] DecodeBuffer(byte[] bytes)
		{
			return null;
			
		}
	}
}

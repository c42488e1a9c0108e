using System;
using System.Threading;

using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using Alvovio.APM.I4DotNet.Collector.Tracker;

namespace Alvovio.APM.I4DotNet.Collector.Tracker
{
	/// <summary>
	/// static Thread that awakens to a interval defined by an abastract method aggInterval, and runs the method
	/// aggIntervalAction, cleanly aligned with the aggregator static interval.
	/// </summary>
	public abstract class AggIntervalTaskThread
	{

		/// <summary>
		/// Run loops until this is cleared; it is checked only between intervals, so stopping can
		/// take up to one full interval.
		/// </summary>
		private bool isRunning = true;
		private bool allowReProcessingTimeslice = false;

		private int aggInterval;

		/// <summary>
		/// Gets / Sets aggInterval.
		/// </summary>
		public int AggInterval
		{
			get
			{
				return aggInterval;
			}
			set
			{
				aggInterval = value;
			}
		}

		/// <summary>
		/// Gets / Sets isRunning.
		/// </summary>
		public bool IsRunning
		{
			get
			{
				return isRunning;
			}
			set
			{
				isRunning = value;
			}
		}

		/// <summary>
		/// Returns GetI3CurrentCommonTimeMsec()
		/// </summary>
		/// <returns></returns>
		public long GetI3CommonTime()
		{
			return I3Clock.GetI3CurrentCommonTimeMsec();
		}

		/// <summary>
		/// Abstract method getAggInterval
		/// </summary>
		/// <returns></returns>
		public abstract int getAggInterval();

		/// <summary>
		/// Abstract method aggIntervalAction
		/// </summary>
		/// <param name="now"></param>
		public abstract void AggIntervalAction(long now);

		public AggIntervalTaskThread()
		{
			// Calls an overridden method from the base constructor, before the subclass
			// constructor body has run.
			aggInterval = getAggInterval();
		}

		/// <summary>
		/// Runs the interval loop while the thread is running.
		/// </summary>
		internal void Run()
		{
			try
			{
				long referenceTimestamp = 0;
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US"); // Use "." separator 

				while (isRunning)
				{
					// Re-read every cycle so a changed interval takes effect on the next wakeup.
					aggInterval = getAggInterval();
					long intervalMsec = aggInterval * 1000;

					long now = GetI3CommonTime();

					// Aligns to the next multiple of the interval. Example: interval 60 s, now =
					// 125000 ms gives sleep 55000 and wakeup at 180000.
					long sleepTime = intervalMsec - (now % intervalMsec);
					long expectedWakeupTime = now + sleepTime;

					long wakeupTime = -1;

					// The clock has not passed the last fire time, for example after the clock was
					// set back. Sleeping a tenth of the interval avoids firing the same slice
					// twice.
					if (now <= referenceTimestamp)
					{
						if (allowReProcessingTimeslice && (referenceTimestamp - now) > aggInterval)//if for debug purposes
						{
							// this is for debug mode
							// when performing ehe time advancement with epctl settime
							// we set recover to process the last timeslice in this case
							referenceTimestamp = now;
						}

						Tracker.WriteToLog("Detected time offset drift... sleeping to catch up", 0, Level.FINE);
						try
						{
							// A TimeSpan tick is 100 ns, so 10000 ticks make 1 ms; this sleeps
							// intervalMsec / 10 milliseconds.
							System.Threading.Thread.Sleep(new TimeSpan(TimeSpan.TicksPerMillisecond * intervalMsec / 10));
						}
						catch (Exception ) { }
						// skip this attempt
						continue;
					}

					// Sleep can end early or the common clock can lag, so the loop re-sleeps the
					// remainder until the boundary is reached.
					while (expectedWakeupTime > wakeupTime)
					{
						try
						{
							System.Threading.Thread.Sleep(new TimeSpan(TimeSpan.TicksPerMillisecond * sleepTime));
						}
						catch (ThreadInterruptedException)
						{
						}

						wakeupTime = GetI3CommonTime();

						if (expectedWakeupTime > wakeupTime)
						{
							sleepTime = expectedWakeupTime - wakeupTime;
							Tracker.WriteToLog("Woke up too early; going back to sleep for " + sleepTime + " ms", 0, Level.FINE);
						}
						
					}

					if (wakeupTime > expectedWakeupTime)
					{
						long timeDiff = wakeupTime - expectedWakeupTime;
						if (timeDiff > 2000)
						{
							Tracker.WriteToLog("Thread woke up > 2s past agg interval. Time lapse was " + timeDiff + " ms.", 0, Level.FINE);
						}
					}


					Tracker.WriteToLog("Firing agg static interval at " + wakeupTime, 0, Level.FINE);
					try
					{
						// Passes the aligned boundary, not the actual wakeup time, so actions see
						// exact interval starts. A failure is logged and the loop goes on.
						AggIntervalAction(expectedWakeupTime);
					}
					catch (Exception e)
					{
						Tracker.WriteToLog("AggIntervalThread failed. expectedWakeupTime=" + expectedWakeupTime + ", ex=" + e.StackTrace, 0, Level.CONFIG);
					}


					// Later cycles must see the clock pass this value before they fire again.
					referenceTimestamp = wakeupTime;

				}
			} catch (Exception ) {
				Tracker.WriteToLog("Thread static was aborted",0, Level.FINE);
			}
		}
	}
}

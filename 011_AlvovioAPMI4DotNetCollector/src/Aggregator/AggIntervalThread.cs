using System;
using System.Threading;
using System.Globalization;

namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
	/// <summary> The Aggregation Interval Thread class
	/// </summary>
	internal sealed class AggIntervalThread
	{
		private Aggregator aggregator = null;
		
		internal AggIntervalThread(Aggregator aggregator)
		{
				this.aggregator = aggregator;
		}
		
		/// <summary>
		/// Runs forever, firing AggIntervalAction once per aggregation interval aligned to whole
		/// multiples of the interval on the common clock.
		/// </summary>
		internal void  Run()
		{
			System.Int64 lastTime = 0;
			
			try
			{
				// Force to US English to maintain expected behaviour
				// of code.  Code must remain US English regardless of current
				// thread culture.
				System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
				
				
				while (true)
				{
					// aggIntervalMsec is the largest multiple of aggInterval (in seconds)
					// since the beginning of this day's time
                    System.Int64 aggIntervalMsec = Config.getAggInterval() * 1000;
					
					System.Int64 currentMsec = aggregator.GetI3CommonTime();
					
					// Sleep until the next interval boundary, e.g. interval 60000 ms and current
					// time 125000 gives 60000 - 5000 = 55000 ms, waking at 180000.
					System.Int64 sleepTime = aggIntervalMsec - (currentMsec % aggIntervalMsec);
					System.Int64 expectedWakeupTime = currentMsec + sleepTime;
					System.Int64 wakeUpTime = - 1;

					// A clock that has not moved past the last firing would fire the same boundary
					// twice; waiting a tenth of the interval lets it catch up instead of spinning.
					if (currentMsec <= lastTime)
					{

						Config.WriteToLog(
							"Detected time offset drift... sleeping to catch up"
							, Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.FINE
							, 0);

						try
						{
							// sleep off and make up for time drift
							System.Threading.Thread.Sleep(new System.TimeSpan(aggIntervalMsec
								* TimeSpan.TicksPerMillisecond / 10));
						}

						catch (System.Exception)
						{
							//	_ ignore as this is only too give sufficient time for time
							//	_ drift to correct since without this we'll be thrashing
							//	_ calling (calculating) currentMsec;
						}
						continue;
					}
					
					// Sleep can end early or be interrupted, so the clock is rechecked and the
					// loop sleeps only the remaining gap.
					while (wakeUpTime < expectedWakeupTime)
					{
						try
						{
							System.Threading.Thread.Sleep(
								new System.TimeSpan(sleepTime * TimeSpan.TicksPerMillisecond));
						}

						catch (System.Threading.ThreadInterruptedException)
						{
							Config.WriteToLog("Not sleeping " + sleepTime + " ms"
								, Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.FINE, 0); // we were woken up before
						}
						
						wakeUpTime = aggregator.GetI3CommonTime();
						
						if (wakeUpTime < expectedWakeupTime)
						{
							sleepTime = expectedWakeupTime - wakeUpTime;
							Config.WriteToLog("Woke up too early; going back to sleep for "
								+ sleepTime + " ms"
								, Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.FINE, 0); // we were woken up before
						}
					}
					
					if (wakeUpTime > expectedWakeupTime)
					{
						System.Int64 timeLapse = wakeUpTime - expectedWakeupTime;
						if (timeLapse > 2000)
						{
							Config.WriteToLog("Thread woke up > 2s past agg interval. " + "Time lapse was "
								+ timeLapse + " ms."
								, Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.FINE, 0);
						}
						// Late wakeups are snapped back to the boundary so lastTime stays on the
						// interval grid.
						wakeUpTime = expectedWakeupTime;
					}

					Config.WriteToLog("Firing agg interval at " + wakeUpTime
					, Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.FINE, 0);
					
					try
					{
						// Configuration is reread on this thread between intervals, and the flag
						// is cleared only after RefreshFromConfig succeeds, so a failure retries
						// next interval.
						if (aggregator.Refresh == true)
						{
							Config.WriteToLog("AggIntervalThread: refreshing configuration"
								, Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.FINE, 0);

                            if(aggregator.isInnerClrAggregation)
                                Config.ReadActivityCollectorConfig(aggregator.GetInstanceName(), true);
                            else
                                Config.ReadActivityCollectorConfig(true);
							
							aggregator.RefreshFromConfig();
							aggregator.Refresh = false;
						}

						aggregator.AggIntervalAction(expectedWakeupTime);
					}
				
					catch (System.Exception ex)
					{
						Config.WriteToLog("AggIntervalThread failed. " 
							+ "expectedWakeupTime=" + expectedWakeupTime 
							+ ", ex=" + ex.StackTrace + "ex.Message:" + ex.Message.ToString()
							+ "ex:" + ex.ToString()
							, Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.CONFIG, 0);
					}
					
					lastTime = wakeUpTime;
				}
			}
			
			catch (System.Exception)
			{
				Config.WriteToLog("Thread: " + aggregator.clrId + " was aborted",
					Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.FINE, 0);
			}
		}
	}
}

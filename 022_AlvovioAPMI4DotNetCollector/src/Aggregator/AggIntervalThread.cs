using System;
using System.Globalization;
using System.Threading;
using Alvovio.APM.I4DotNet.Collector.Stats;

using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
    // AggIntervalThread
    //
	// Wakes up every agg interval and aggregates log files
	//作用：每次唤醒，每隔一段时间聚集日志文件
	internal sealed class AggIntervalThread
	{
        private Aggregator aggregator = null;

        
        // Constructor
        internal AggIntervalThread(Aggregator aggregator)
        {
            this.aggregator = aggregator;
        }

        
        // This is the meat of the class
        // Run method
        internal void Run()
        {
            try
            {
                // This represents the expected time at which this thread will wake up
                // ('current' will always represent the actual time at which the thread
                // woke up).
                // expecting represents the time where this thread should wake up from 'sleep'
                // (because the thread might wake up for other n reasons, but doesn't sleep
                // for the full 'agg interval')
                long expected = 0;

                
                // Fixes the thread's culture so numbers written into log strings are formatted the
                // same way whatever the machine's locale.
                System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

                while (true)
                {
                    // The configured interval is in seconds; it is read again on every pass, so a
                    // reloaded value takes effect on the next wait.
                    long sleepTime = Config.getAggInterval() * 1000; 
                    long current = aggregator.GetI3CommonTime();
                    // Distance to the next multiple of the interval, so wake-ups line up on
                    // interval boundaries rather than drifting. With a 60000 ms interval and
                    // current = 125000, current % sleepTime is 5000, so intervalAdjust is 55000
                    // and expectedAdjust is 180000. intervalAdjust is never zero; on an exact
                    // boundary it is a full interval.
                    long intervalAdjust = sleepTime - current % sleepTime;
                    long expectedAdjust = current + intervalAdjust;

                    long now = -1L;

                    // expected holds the last fired boundary (or 0 on the first pass), so current
                    // at or before it means the clock has not moved past the previous firing and
                    // aggregating now would repeat that interval.
                    if (current <= expected)
                    {
                        // Time is going backwards - if someone changing systemtime 
                        // manually, adding it back should mean we wake up as we expect roughly
                        // This should also give gui time to write back config file
                        Config.WriteToLog("Detected time offset drift... sleeping to catch up",
                            Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.FINE, 0);

                        try
                        {
                            // Sleeps a tenth of the interval and retries instead of firing; with a
                            // 60000 ms interval that is 6000 ms.
                            System.Threading.Thread.Sleep(new TimeSpan(TimeSpan.TicksPerMillisecond * sleepTime / 10));
                            // Exceptions not expected
                        }
                        catch (Exception)
                        {
                            // Ignore interrupted exceptions. Hopefully this means 
                            // we wake up a bit early, but it should ensure
                            // that the data is aggregated this interval
                        }
                        // Skips the aggregation and the update of expected, so the next pass
                        // recomputes everything from a fresh clock read.
                        continue;
                    }
                    else
                    {
                        do
                        {
                            // Wait the remainder of the 'agg interval' duration 
                            try
                            {
                                System.Threading.Thread.Sleep(new TimeSpan(TimeSpan.TicksPerMillisecond * intervalAdjust));
                            }
                            catch (ThreadInterruptedException)
                            {
                                // thread interrupted
                                Config.WriteToLog("Not sleeping " + intervalAdjust + " ms",
                                    Alvovio.APM.I4DotNet.Collector.InfraWrappers
                                    .Level.FINE, 0);
                            }

							//get I3Time
                            now = aggregator.GetI3CommonTime();
                            // A sleep can end before the boundary when interrupted, and the clock
                            // read may also differ from the sleep's own timer, so the loop only
                            // ends once this clock has reached expectedAdjust.
                            if (now < expectedAdjust)
                            {
                                // Something interrupted the wait so we shouldn't aggregate yet
                                // (execution should not have returned from the above wait statement)
                                // So we go back to sleep
                                intervalAdjust = expectedAdjust - now;
                                Config.WriteToLog("Woke up too "
                                    + "early; going back to sleep for "
                                    + intervalAdjust + " ms",
                                    Alvovio.APM.I4DotNet.Collector.InfraWrappers
                                    .Level.FINE, 0);
                            }
                        } while (now < expectedAdjust);


                        // After the do-while, now is at least expectedAdjust, so this branch only
                        // handles late wake-ups.
                        if (now > expectedAdjust)
                        {
                            // We woke up late (perhaps because another thread during
                            // clr aggregation that was interrupted due to GUI trigger).
                            long ms_lapse = (now - expectedAdjust);
                            // Lateness up to 2000 ms is accepted silently; beyond that it is only
                            // logged, and the interval still fires.
                            if (ms_lapse > 2000)
                            {
                                // Although the I3WaitThread will wake up and do an out of schedule
                                // clr aggregation, we still need to tell the clock adjustment to run
                                // so that all aggregated clocks are synchronised. It is important that
                                // only clr refreshAndClockAdjust is done as we don't want to wake up
                                // because systemMonitor has taken a while.
                                Config.WriteToLog(
                                    "Thread woke up > 2s past agg interval. Time lapse was "
                                    + ms_lapse + " ms.",
                                    Alvovio.APM.I4DotNet.Collector.InfraWrappers
                                    .Level.FINE, 0);
                            }
                            // Regardless, we need to 'reset' the expected start time
                            // back to when 'now' was supposed to be.
                            now = expectedAdjust;
                        }
                    }

                    Config.WriteToLog("Firing agg interval at " + now,
                        Alvovio.APM.I4DotNet.Collector.InfraWrappers
                        .Level.FINE, 0);

                    // Perform the aggregation action
                    try
                    {
                        // The configuration is reloaded here, between waits and before
                        // aggregating, so settings never change while an aggregation is running.
                        if (aggregator.Refresh)
                        {
                            Config.WriteToLog(
                             "AggIntervalThread: refreshing configuration",
                                    Level.FINE, 0);

                            // It is important to read the config during the agg interval
                            // because it is never updated during the I3WaitThread.
                            // * Therefore config will not me modified prematurely
                            //   whilst the aggregation is going on.
                            // * On the other-hand, the I3WaitThread never updates
                            //   configs, so the aggregation will not be begin prematurely
                            //   i.e. whilst the config is being calculated.
                            if (aggregator.isInnerClrAggregation)
                            {
                                Config.ReadActivityCollectorConfig(
                                    aggregator.GetInstanceName(), true);
                            }
                            else
                            {
                                Config.ReadActivityCollectorConfig(true);
                            }

                            aggregator.RefreshFromConfig();

                            // Cleared only after both the read and RefreshFromConfig succeed; if
                            // either throws, the flag stays set and the reload is retried next
                            // interval.
                            aggregator.Refresh = false;
                        }

                        // Passes the scheduled boundary rather than the observed wake time, so
                        // aggregated periods stay aligned even after late wake-ups.
                        aggregator.AggIntervalAction(expectedAdjust);
                    }
                    catch (Exception e)
                    {
                        // Any failure in refresh or aggregation is logged and the loop goes on, so
                        // one bad interval does not stop later ones.
                        Config.WriteToLog("AggIntervalThread failed. expectedWakeupTime=" + expectedAdjust
                              + ", ex=" + e.StackTrace + "ex.Message:" + e.Message.ToString()
                                                + "ex:" + e.ToString(), Level.CONFIG, 0);
                    }

                    // Set only after an interval fires. Because now equals expectedAdjust here,
                    // the next pass compares the clock against this boundary.
                    expected = now;
                } // end of while(true)

            } // End of try
            catch (Exception)
            {
                // because i3wait thread stops this thread will die;
                Config.WriteToLog("Thread: " + aggregator.clrId
                    + " was aborted",
                    Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.FINE, 0);
            }
        }

	}

}

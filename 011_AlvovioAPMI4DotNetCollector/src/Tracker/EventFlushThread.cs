/*
 * Runs forever, calling EventTracker.Flush once at each boundary of Tracker.SmartlinkInterval
 * seconds on the I3Clock common clock. It sleeps until the next multiple of the interval and
 * sleeps again if it wakes early. A late wake is treated as the boundary itself. When the clock
 * has not passed the last fired boundary, it waits a tenth of an interval instead. An interrupt
 * during the main sleep ends the loop.
 */
using System;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using Alvovio.APM.I4DotNet.Collector.Aggregator;

namespace Alvovio.APM.I4DotNet.Collector.Tracker {

  /*
   * The EventFlushThread periodically flushes the tracked events based on the smartlink interval.  Its sleeping is 
   * aligned to the interval boundary and corrected for early wake-ups and clock drift.
   */

  sealed class EventFlushThread {
    internal EventFlushThread() {
    }
    internal void Run()
    {
      try
      {
        long lastAggIntervalSeen = 0L;
        // Fixes the culture so that numbers in log text are formatted the same way on every
        // machine.
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");         
        while (true)
        {
          // The interval is read on each pass, so a change applies from the next boundary. A zero
          // interval makes the modulo throw, which ends the loop through the outer catch.
          long aggIntervalMs = Tracker.SmartlinkInterval * 1000;
          long wakeupTimeMs = I3Clock.GetI3CurrentCommonTimeMsec();
          // With a 60 s interval and a clock reading of 125,000 ms, the sleep is 55,000 ms and the
          // boundary is 180,000.
          long sleepTime = aggIntervalMs - (wakeupTimeMs % aggIntervalMs);
          long expectedWakeupTime = wakeupTimeMs + sleepTime;
          long actualWakeupTime = -1;

          // When the clock has not moved past the last boundary, waiting a tenth of the interval
          // keeps the same boundary from firing twice.
          if (wakeupTimeMs <= lastAggIntervalSeen) 
          {
            Tracker.WriteToLog("Detected time offset drift... sleeping to catch up", 0, Level.FINE);
            try 
            {
              System.Threading.Thread.Sleep(new TimeSpan(TimeSpan.TicksPerMillisecond * aggIntervalMs / 10));
            }
            catch (Exception) 
            {}
            continue;
          }

          do 
          {
            try 
            {
              System.Threading.Thread.Sleep(new TimeSpan(TimeSpan.TicksPerMillisecond * sleepTime));
            } 
            catch (System.Threading.ThreadInterruptedException) 
            {
              return;
            }
            actualWakeupTime = I3Clock.GetI3CurrentCommonTimeMsec();

            if (actualWakeupTime < expectedWakeupTime) 
            {
              sleepTime = expectedWakeupTime - actualWakeupTime;
              Tracker.WriteToLog("Woke up too early; going back to sleep for " + sleepTime + " ms", 0, Level.FINE);
            }
          } while (actualWakeupTime < expectedWakeupTime);

          if (actualWakeupTime > expectedWakeupTime) 
          {
            long timeLapsed = actualWakeupTime - expectedWakeupTime;
            if (timeLapsed > 2000) 
            {
              Tracker.WriteToLog("Thread woke up > 2s past agg interval. Time lapse was " + timeLapsed + " ms.", 0, Level.FINE);               
            }            
            // Clamped so that lastAggIntervalSeen holds the exact boundary, not the late wake
            // time.
            actualWakeupTime = expectedWakeupTime;
          }

          Tracker.WriteToLog("Firing agg interval at " + actualWakeupTime, 0, Level.FINE);
          try 
          {
            // A failed flush is logged and the loop goes on to the next boundary.
            EventTracker.Flush();
          } 
          catch (Exception ex) 
          {
            Tracker.WriteToLog("AggIntervalThread failed. expectedWakeupTime=" + expectedWakeupTime +
                                         ", ex=" + ex.StackTrace, 
                               0, Level.CONFIG);
          }                           
          lastAggIntervalSeen = actualWakeupTime;
        }
      }
      catch (Exception) 
      {
        Tracker.WriteToLog("Flush Thread was aborted", 0, Level.FINE);                
      }
    }
  }
}

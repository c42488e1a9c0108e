/*
 * Runs one background thread per named instance that wakes at each aggregation-interval boundary
 * of the I3 common clock and writes the SQL statements gathered for that instance to timestamped
 * XML files. The constructor resolves the instance id, registers the object with Collector,
 * chooses the output directories and only then starts the thread on Run. Run sleeps until the next
 * boundary, sleeps again after an early wake, and calls AggIntervalAction with the boundary time.
 * AggIntervalAction writes files and clears the statements only when not in inner CLR aggregation.
 */
using System;
using System.Text;
using System.Threading;
using System.IO;
using System.Globalization;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using Alvovio.APM.I4DotNet.Collector.Files;
using Alvovio.APM.I4DotNet.Collector.Utils;
namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
    public class AggInstanceDataThread
    {
        public static double smartlinkDBThreashold = 0.0;
        private SQLStatements allSqls;
        private int instanceID;
        public string instanceName;
        private String hostName;
        private int aggInterval;
        readonly private UTF8Encoding utf8 = new UTF8Encoding(false);
        private Thread intervalThread;
        internal bool isInnerClrAggregation;
        private string actualSqlFilesPath;
        private string actualSqlSupportFilesPath;

        /// <summary>
        /// Passed into the SQLStatements constructor below, so allSqls works with this same
        /// instance.
        /// </summary>
        private ConsistentHash sqlHash = new ConsistentHash();
        public AggInstanceDataThread(string instanceName)
            : this(instanceName, false)
        {
        }

        public AggInstanceDataThread(string instanceName, bool innerClrAggregation)
        {
            allSqls = new SQLStatements(sqlHash);
            instanceID = Config.getInstanceId(instanceName);
            Collector.registerInstanceDataThread(instanceID, this);
            this.instanceName = instanceName;
            hostName = Config.getLocalHostName();
            aggInterval = Config.getAggInterval();
            // set first iteration at the next full agg interval
            long now = GetI3CommonTime();
            // Rounds up to the next boundary; for example, with a 60 s interval and now = 125300
            // ms, 125300 % 60000 = 5300, giving 125300 + 60000 - 5300 = 180000.
            now = now + aggInterval * 1000 - (now % (aggInterval * 1000));
            isInnerClrAggregation = innerClrAggregation;

            actualSqlFilesPath = Aggregator.activitySqlPath;
            actualSqlSupportFilesPath = Aggregator.supportPath;

            if (isInnerClrAggregation)
            {
                // The sub-directory name is appended directly to the base paths, so any path
                // separator must already be part of those strings.
                actualSqlFilesPath += Aggregator.clrAggregationActivitySubDirName;
                actualSqlSupportFilesPath += Aggregator.clrAggregationActivitySubDirName;
                Config.WriteToLog("AggInstanceDataThread is running in inner aggregation. SQL Acttivity path is: " + actualSqlFilesPath, Level.INFO, 0);
            }
            // The thread starts last, after every field it reads has been assigned; as a
            // background thread it does not keep the process alive.
            intervalThread = new Thread(Run);
            intervalThread.IsBackground = true;
            intervalThread.Name = instanceName;
            intervalThread.Start();
        }

        // Method to get the real system time. Not I3_CURRENT_TIME although 
        // sometimes it is syntentically possible
        public long GetI3CommonTime()
        {
            return I3Clock.GetI3CurrentCommonTimeMsec();
        }

        public SQLStatements getSQLs()
        {
            return allSqls;
        }

        /**
         * A parameterized synchronized action executed on each interval
         * @param now the current time in epoch milliseconds <code>now</code> cannot be null 
         */
        public void AggIntervalAction(long now)
        {
            // Waits the configured flush interval plus 5 seconds before collecting. This blocks
            // the interval thread, so Run measures its next sleep from this later time.
            Thread.Sleep( (Files.CollectorXml.ActivityAggFlushWaitInterval+5) * 1000);
            // Truncates to the interval boundary; 180400 with a 60000 ms interval becomes 180000.
            now = now - (now % (aggInterval * 1000));
            // Converts epoch milliseconds to DateTime ticks and shifts the result by the 1970
            // epoch offset to get the UTC stamp used in the file name.
            DateTime date = new DateTime(Aggregator.ticksToMs * now + Aggregator.ticks1970);
            DateTime dateLocal = I3Clock.GetLocalTime(now);
            string i3_utc = date.ToString("yyyy_MM_dd_HH_mm_ss");
            string i3_local = dateLocal.ToString("yyyy_MM_dd_HH_mm_ss");

            if (!isInnerClrAggregation)
            {

                // A null result means there is nothing to write, so no files are created and the
                // statements are not cleared.
                string instanceSql = allSqls.GetAllSqls();
                if (instanceSql != null)
                {
                    using (StreamWriter sqlWriter = new StreamWriter(actualSqlFilesPath + "sql_i3_" + i3_utc + "_local_" + i3_local + "_"
                            + instanceName + ".xml", false, utf8))
                    {
                        sqlWriter.WriteLine(instanceSql);
                    }

                    // The empty "_ok" companion file is created only after the data file has been
                    // closed, marking that file as complete.
                    using (StreamWriter sqlOkWriter = new StreamWriter(actualSqlFilesPath + "sql_i3_" + i3_utc + "_local_" +
                            i3_local + "_" + instanceName + ".xml_ok", false, utf8))
                    {
                    }

                    // Overwritten each interval, so it always holds the most recent batch for this
                    // instance.
                    using (StreamWriter sqlWriter = new StreamWriter(actualSqlSupportFilesPath + "last_sql_i3_" + instanceName + ".xml", false, utf8))
                    {
                        sqlWriter.WriteLine(instanceSql);
                    }
                    // Clearing happens only after all three files are written; if a write throws,
                    // the statements are kept and Run logs the exception.
                    allSqls.ClearAllSqls();
                }
            }

        }

        /**
         * Thread body. This allows us to do the actions
         * that are necessary on each interval.
         */
        internal void Run()
        {
            try
            {
                long lastInterval = 0;
                // Fixes the thread culture so numbers and dates that the thread formats do not
                // vary with the machine's settings.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

                while (true)
                {
                    // Re-read on every cycle, so a changed interval takes effect at the next
                    // boundary.
                    long intervalMillis = Config.getAggInterval() * 1000;
                    long now = GetI3CommonTime();
                    // For example, with intervalMillis = 60000 and now = 125300, sleepMillis =
                    // 54700 and expectedWakeupTime = 180000.
                    long sleepMillis = intervalMillis - (now % intervalMillis);
                    long expectedWakeupTime = now + sleepMillis;
                    /* detect time drift and wait for catch-up */
                    if (now <= lastInterval)
                    {
                        // calculated time is before last interval?
                        Config.WriteToLog("Detected time offset drift... sleeping to catch up", Level.FINE, 0);
                        // The clock is at or before the last fired boundary. Sleeping a tenth of
                        // the interval (6 s for 60 s) and recomputing keeps the same boundary from
                        // firing twice.
                        try
                        {
                            Thread.Sleep(new TimeSpan(intervalMillis * TimeSpan.TicksPerMillisecond / 10));
                        }
                        catch (Exception)
                        {
                            // ok to continue anyway
                        }
                        continue;
                    }

                    /* sleep for aggInterval */
                    long wakeupTime = -1;
                    bool canTryWake = true;
                    while (canTryWake)
                    {
                        try
                        {
                            Thread.Sleep(new TimeSpan(sleepMillis * TimeSpan.TicksPerMillisecond));
                        }
                        catch (ThreadInterruptedException)
                        {
                            // Ignore interruption attempts
                        }
                        wakeupTime = GetI3CommonTime();
                        /* wake-up may occur earlier than expected after an interruption */
                        if (wakeupTime < expectedWakeupTime)
                        {
                            // After an early wake the thread sleeps only the remaining gap to the
                            // same expected boundary.
                            sleepMillis = expectedWakeupTime - wakeupTime;
                            Config.WriteToLog("Woke up too early; going back to sleep for " + sleepMillis + " ms", Level.FINE, 0);
                            continue;
                        }
                        canTryWake = false;
                    }

                    /* detect wake-up drift (2 second tolerance) */
                    if (wakeupTime > expectedWakeupTime)
                    {
                        long wakeDrift = wakeupTime - expectedWakeupTime;
                        if (wakeDrift > 2000)
                        {
                            Config.WriteToLog("Thread woke up > 2s past agg interval. Time lapse was " + wakeDrift + " ms.", Level.FINE, 0);
                        }
                        // A late wake is snapped back to the boundary, so lastInterval stores
                        // exact boundaries. Drift above 2000 ms is also logged.
                        wakeupTime = expectedWakeupTime;
                    }

                    /* fire static interval actions */
                    Config.WriteToLog("Firing agg static interval at " + wakeupTime, Level.FINE, 0);
                    try
                    {
                        // Exceptions from one interval are logged here and do not stop the loop.
                        AggIntervalAction(expectedWakeupTime);
                    }
                    catch (Exception ex)
                    {
                        Config.WriteToLog("AggIntervalThread failed. expectedWakeupTime=" + expectedWakeupTime + ", ex=" + ex.StackTrace, Level.CONFIG, 0);
                    }

                    /* update last interval */
                    lastInterval = wakeupTime;
                }

            }
            catch (Exception)
            {
                // Reached only when something outside the per-interval catch throws; the thread
                // then ends, and no more intervals are processed for this instance.
                Config.WriteToLog("Thread static was aborted", Level.FINE, 0);
            }

        }
    }
}

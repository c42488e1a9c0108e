using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Alvovio.APM.I4DotNet.Collector.InfraWrappers
{
    /// <summary>
    /// System clock based on the psin_clock library under the hood. 
    /// After the client code sets the i3 root folder for the system via SetI3RootFolder() the methods of this class
    /// can be used to get back timestamps expressed in the following formats:
    /// I3CommonTime: I3 system time in seconds from the i3 epoch
    /// I3CommonTimeMillis: I3 system time in milliseconds from the i3 epoch
    /// DateTime: The fractional seconds part is truncated so it has a clock granularity equal to the Second
    /// </summary>
    public sealed class I3Clock
    {
        // I3 epoch = 1970 01:01-00:00:00
        private static readonly DateTime date1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        // can be used by QueryPerformanceFrequency() method
        private static long frequency = -1;

        // to format in yyyy_MM_dd_HH_mm_ss
        private static readonly string dateFormat = "yyyy_MM_dd_HH_mm_ss";

        // perf counter stuff for Win
        [DllImport("kernel32.dll")]
        public static extern int QueryPerformanceFrequency(ref long lpFrequency) ;

        /// <summary>
        /// These entry points are bound to kernel32.dll, so the counter calls load only where that
        /// library is present.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int QueryPerformanceCounter(ref long lpPerformanceCount);

        /// <summary>
        /// Turns a counter difference into milliseconds; with a frequency of 10,000,000 and a
        /// difference of 25,000,000, the result is 2500. The difference is multiplied by 1000
        /// before the division, so precision below a millisecond is kept until the final division.
        /// </summary>
        public static long getElapsedTimeFromTicks(long count1, long count2)
        {
            // The frequency is read once and then cached; -1 marks that it has not been read yet.
            if (frequency == -1)
            {
                I3Clock.QueryPerformanceFrequency(ref frequency);
            }

            long msec = ((count2 - count1) * 1000) / frequency;
            return msec;
        }

        public static long getTicksCount()
        {
            long il = 0;
            I3Clock.QueryPerformanceCounter(ref il);
            return il;
        }

        /// <summary>
        /// alwaysCalcOffset is shared by all threads, while counter and the offsets below are kept
        /// per thread.
        /// </summary>
        private static bool alwaysCalcOffset = false;
        private const Int16 CalcAgain = 100;

        // static ctor gets called before the 1st call on static methods. 
        static I3Clock()
        {
            // get local time as this gives full- precision time
            DateTime dtTmp = DateTime.UtcNow;
            // Local time minus UTC, in ticks, from one clock read; for UTC+2 this is 72,000,000,000.
            utcOffsetTicks = dtTmp.ToLocalTime().Ticks - dtTmp.Ticks;

            i3OffsetTicks = 0;
            PrevI3OffsetTicks = 0;
        }

        // ThreadStatic makes 1 copy per Thread
        [ThreadStatic]
        private static Int16 counter = 0;

        /// <summary>
        /// A [ThreadStatic] initializer and the static constructor set these only on the thread
        /// that runs the type initializer; on other threads they start at 0, which is why counter 0
        /// forces a calculation.
        /// </summary>
        [ThreadStatic]
        private static long utcOffsetTicks = 0;

        // cache i3 offset between system time to Common Time
        [ThreadStatic]
        private static long i3OffsetTicks = 0;

        [ThreadStatic]
        private static long PrevI3OffsetTicks = 0;

        private static void calcI3Offset()
        {

            // Recalculates on a thread's first use, when the policy asks for it, or once counter
            // passes 100, which is about every hundred calls per thread.
            if (alwaysCalcOffset || counter == 0 || counter > CalcAgain)
            {

                psin_clock_t clock;

                DateTime dtActualTime = DateTime.UtcNow;
                // The UTC offset is refreshed together with the common offset, so a change in
                // daylight saving is picked up at the next recalculation.
                utcOffsetTicks = dtActualTime.ToLocalTime().Ticks - dtActualTime.Ticks;

                try
                {
                    // store previous value of clock
                    PrevI3OffsetTicks = i3OffsetTicks;

                    clock = new psin_clock_t();

                    // we are not interested in the system time.
                    clock.iMilliseconds = 0;
                    clock.iSeconds = 0;

                    // as the psin_clock_library is a custom I3Infrastructure library we must manage it and deal with possible 
                    // exception occur during its usage.

                    psinGetCommonTimeOffset(ref clock);

                    // Seconds and milliseconds are turned into ticks: 1 s is 10,000,000 ticks and
                    // 1 ms is 10,000 ticks, so 2 s and 500 ms give 25,000,000.
                    i3OffsetTicks = clock.iSeconds * 10000000L + clock.iMilliseconds * 10000L;
                }
                catch
                {
                    // use previous value of clock
                    i3OffsetTicks = PrevI3OffsetTicks;
                }

                // Setting counter to 1 and then adding one below leaves it at 2, so the next
                // recalculation comes after the counter climbs back past 100.
                counter = 1;
            }

            counter++;
        }


        /// <summary>
        /// Find UTC Time Offset from local system time
        /// </summary>
        public static long UtcOffsetTicks { get { return utcOffsetTicks; } }

        /// <summary>
        /// Find offset of i3 epoch from local time
        /// </summary>
        public static long I3OffsetTicks { get { return i3OffsetTicks; } }


        [DllImport("psin_clock_vc6.dll")]
        private static extern void psin_clock_set_i3_root_folder(String szFolder);

        /// <summary>
        /// Sets common time as the folder path
        /// </summary>
        /// <param name="folder">common time set path</param>
        public static void SetI3RootFolder(string folder)
        {
            psin_clock_set_i3_root_folder(folder);
        }

        /// <summary>
        /// Set CalcOffsetPolicy
        /// </summary>
        /// <param name="update">If true, the common time offset is recalculated on every call</param>
        public static void SetI3CalcOffsetPolicy(bool update)
        {
            alwaysCalcOffset = update;
        }

        /// <summary>
        /// Returns common time offset in ticks 
        /// </summary>
        public static Int64 GetI3OffsetTicks()
        {
            calcI3Offset();
            return i3OffsetTicks;
        }

        [DllImport("psin_clock_vc6.dll")]
        private static extern void psinGetCommonTimeOffset(ref psin_clock_t time);
                
        /// <summary>
        /// Returns common time as a formatted string
        /// </summary>
        public static string GetI3HumanReadableTime(DateTime localTime)
        {
            calcI3Offset();

            Int64 I3CommonTimeMillis = GetI3CommonTimeMillis(localTime);

            // The milliseconds are put back on the 0001 tick scale by adding the 1970 tick count,
            // so DateTime formats the common time.
            Int64 I3Ticks = I3CommonTimeMillis * 10000L + ticks1970;

            DateTime dt = new DateTime(I3Ticks);

            string strDateTime = dt.ToString(dateFormat);

            return strDateTime;
        }
        public static string GetI3HumanReadableTime()
        {
            return GetI3HumanReadableTime(DateTime.Now);
        }

        public static string GetLocalHumanReadableTime()
        {
            DateTime dt = DateTime.Now;
            string strDateTime = dt.ToString(dateFormat);
            return strDateTime;
        }

        public static string GetHumanReadableTime(DateTime time)
        {
            string strDateTime = time.ToString(dateFormat);
            return strDateTime;
        }


        public static DateTime GetDateTime(Int64 I3CommonTimeMillis)
        {
            // translate into DateTime
            Int64 newTicks = I3CommonTimeMillis * 10000L - GetI3OffsetTicks() + ticks1970 + utcOffsetTicks;

            return new DateTime(newTicks);
        }

        public static DateTime GetLocalTime(Int64 I3CommonTimeMillis)
        {
            return GetDateTime(I3CommonTimeMillis);
        }


        /// <summary>
        /// The DateTime tick count at 1970-01-01 00:00, measured from 0001-01-01.
        /// </summary>
        const Int64 ticks1970 = 621355968000000000L; // 1/1/1970 00:00

        public static long GetI3CommonTime()
        {
            // This uses UtcNow, so no local offset is needed; integer division drops the part
            // below a second.
            return (DateTime.UtcNow.Ticks + GetI3OffsetTicks() - ticks1970) / 10000000L;
        }
        public static long GetI3CommonTime(DateTime localTime)
        {
            calcI3Offset();
            // Local time minus the UTC offset gives UTC ticks, and then the same conversion as the
            // parameterless overload follows.
            return (localTime.Ticks - utcOffsetTicks + GetI3OffsetTicks() - ticks1970) / 10000000L;
        }

        public static long GetI3CommonTimeMillis()
        {
            return (DateTime.UtcNow.Ticks + GetI3OffsetTicks() - ticks1970) / 10000L;
        }

        public static long GetI3CommonTimeMillis(out long ticks)
        {
            // The UTC ticks that were read are also written to the caller's variable, so the
            // caller gets the raw timestamp behind the result.
            return ((ticks = DateTime.UtcNow.Ticks) + GetI3OffsetTicks() - ticks1970) / 10000L;
        }

        // local time to I3 epoch.
        public static long GetI3CommonTimeMillis(DateTime time)
        {
            calcI3Offset();
            return (time.Ticks - utcOffsetTicks + GetI3OffsetTicks() - ticks1970) / 10000L;
        }

        [DllImport("psin_clock_vc6.dll")]
        private static extern void psinGetCurrentCommonTime(ref psin_clock_t time);

        public static long GetI3CurrentCommonTimeMsec()
        {
            psin_clock_t clock;

            clock = new psin_clock_t();
            clock.iMilliseconds = 0;
            clock.iSeconds = 0;

            psinGetCurrentCommonTime(ref clock);

            // This is the native common time directly, without the cached offset or the
            // recalculation counter.
            return clock.iSeconds * 1000L + clock.iMilliseconds;
        }
    }
}

using System;

namespace Alvovio.APM.I4DotNet.Collector.Tracker
{
    /// <summary>
    /// SmartlinkUUIDGenerator class
    /// </summary>
    public class SmartlinkUUIDGenerator
    {
        /// <summary>
        /// The numerator that we use to make the UUID unique
        /// </summary>
        private static short numerator = 0;

        /// <summary>
        /// sync object
        /// </summary>
        private static readonly object syncLock = new object();

        // generate id and padding it
        /// <summary>
        /// A public genarator funtion for <c>UUID</c>
        /// </summary>
        /// <param name="id">A integer value</param>
        /// <returns>return UUID</returns>
        public static string generateSmartlinkUUID(int id)
        {
            return generateUUID(getNumerator(), id);
        }

        /// <summary>
        /// A public genarator funtion for <c>UUID</c>
        /// </summary>
        /// <param name="id">A string value</param>
        /// <returns>return UUID</returns>
        public static string generateSmartlinkUUID(string id)
        {
            // Throws on a non-decimal string or a value outside the int range.
            int num = Convert.ToInt32(id, 10);
            return generateUUID(getNumerator(), num);
        }

        /// <summary>
        /// A private generator funtion for uuid coloring.
        /// The low 6 bits of the current time are placed above bit 32,
        /// the numerator is placed in bits 16 - 31 and the id is or-ed into the low bits.
        /// </summary>
        /// <param name="num">A number value</param>
        /// <param name="id">A id value</param>
        /// <returns>UUID value as a hex string</returns>
        private static string generateUUID(short num, int id)
        {
            long ret = 0;
            long time = currentTimeMillis();

            // Only the low 6 bits of the millisecond clock (0 to 63) are kept.
            time = time & 0x3F;
            ret |= time;
            ret <<= 32;
            int cont = 0;
            // A short is sign-extended into the int, but getNumerator only returns 0 to 32767, so
            // the value is never negative. Example: num 1 and id 5 give 0x10005.
            cont |= num;
            cont <<= 16;
            // An id wider than 16 bits overlaps the numerator bits, because it is OR-ed in rather
            // than shifted.
            cont |= id;

            ret |= cont;
            // return the hex
            return Convert.ToString(ret, 16);
        }

        /// <summary>
        /// Current timestamp of the system
        /// </summary>
        /// <returns>Current timestamp</returns>
        public static long currentTimeMillis()
        {
            // Uses local time rather than UTC; only the low bits are used by generateUUID.
            TimeSpan span = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0);
            long ret = (long)span.TotalMilliseconds;
            return ret;
        }

        /// <summary>
        /// A method to increment the value of <c>numerator</c>
        /// </summary>
        /// <returns>A numerator value</returns>
        private static short getNumerator()
        {
            short ret;
            lock (syncLock)
            {
                // Wraps to 0 after 32767, so the numerator repeats every 32768 calls.
                if (numerator < 32767)
                    numerator++;
                else
                    numerator = 0;
                ret = numerator;
            }
            return ret;
        }
    }
}

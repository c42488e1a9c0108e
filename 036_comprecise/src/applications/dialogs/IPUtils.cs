using System;

namespace com.precise.applications.dialogs
{
    /// <summary>
    /// IPv4 address helpers for the location rules.
    /// </summary>
    public class IPUtils
    {
        /// <summary>
        /// True for four dot-separated decimal parts of 0 to 255 whose first part is 1 to
        /// maxFirstOctet, e.g. "10.0.0.1" with a limit of 223.
        /// </summary>
        public static bool isValidIp(string ip, int maxFirstOctet)
        {
            if (ip == null)
            {
                return false;
            }
            string[] parts = ip.Split('.');
            if (parts.Length != 4)
            {
                return false;
            }
            for (int i = 0; i < parts.Length; i++)
            {
                int value;
                if (parts[i].Length == 0 || parts[i].Length > 3 || !int.TryParse(parts[i], System.Globalization.NumberStyles.None, null, out value) || value > 255)
                {
                    return false;
                }
                if (i == 0 && (value < 1 || value > maxFirstOctet))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The address as one number, the first part the most significant: "1.0.0.2" gives 16777218.
        /// </summary>
        public static long convertIpToLong(string ip)
        {
            string[] parts = ip.Split('.');
            long result = 0;
            for (int i = 0; i < parts.Length; i++)
            {
                result = result * 256 + long.Parse(parts[i]);
            }
            return result;
        }
    }
}

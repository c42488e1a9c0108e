/*
 * Marshals one ANSI string as a fixed 2048-byte buffer with no padding.
 */
using System.Runtime.InteropServices;


namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi,Pack = 1)]
    public struct char2048struct
    {
        /// <summary>
        /// ByValTStr keeps room for a terminating null, so at most 2047 characters are carried.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2048)]
        public string str;
    }
}

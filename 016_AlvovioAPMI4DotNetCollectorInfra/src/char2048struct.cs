/*
 * Holds a fixed 2048-character string buffer inline, so native code can write text into it.
 */
using System.Runtime.InteropServices;

namespace Alvovio.APM.I4DotNet.Collector.InfraWrappers {

    public struct char2048struct {
        [ MarshalAs( UnmanagedType.ByValTStr, SizeConst = 2048) ]
        public string str;
    }
 }

using System;
using System.Runtime.InteropServices;

namespace Alvovio.APM.I4DotNet.Collector.Stats
{
    /// The below struct represents the process related information in .NET Runtime
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct processData2_t
    {
        /// <summary>
        /// Pack 1 with sequential layout gives a 20-byte layout that must match the native struct
        /// exactly.
        /// </summary>
        public Int64 processMemory;
        public Int64 processCPUMsec; // different unit, and this field only need on .net1.1
        public int pid;
    }
}

/*
 * Declares aggregation kinds for performance counters and a sequential-layout struct of
 * per-process memory, CPU milliseconds and process id.
 */
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace Alvovio.APM.I4DotNet.Collector.Stats
{
    enum PerfCounterType
    {
        MAX,
        MIN,
        AVG,
        SUM
    }

    [StructLayout(LayoutKind.Sequential)]
    struct processData2_t
    {
        public long processMemory;
        public long processCPUMsec;
        public int pid;
    }
}

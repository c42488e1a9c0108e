using System.Runtime.InteropServices;

namespace Alvovio.APM.I4DotNet.Collector.Guard
{
	/// <summary>
	/// Filled by welsadex_c_utils.dll getProcessInfo: the pid of the process found, its memory (MB)
	/// and its CPU usage (%).
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct processData_t
	{
		public int pid;
		public int processMemory;
		public int processCPUPct;
	}
}

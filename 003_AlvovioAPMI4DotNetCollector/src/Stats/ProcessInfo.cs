namespace Alvovio.APM.I4DotNet.Collector.Stats
{
	/// <summary>
	/// helper class, containes process data
	/// </summary>
	sealed class ProcessInfo
	{
		public int ID;
		public long OldCpuUsage;
		public double CpuUsage;
		public long MemoryByte;
  
		/// <summary>
		/// Everything starts at zero; ID stays zero until assigned.
		/// </summary>
		public ProcessInfo ()
		{
			CpuUsage = 0;    // in percents
			OldCpuUsage = 0; // Cpu usage in percents
			MemoryByte = 0;  // in bytes
		}
	}
}

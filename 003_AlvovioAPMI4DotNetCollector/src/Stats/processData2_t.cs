/*
 * Groups a process's memory figure, CPU milliseconds and process id in one value type.
 */
namespace Alvovio.APM.I4DotNet.Collector.Stats
{
	internal struct processData2_t 
	{
		public long processMemory;
		public long processCPUMsec;
		public int pid;
	};

}

/*
 * Declares a four-value counter aggregation enum numbered 0 to 3 and a seconds-plus-milliseconds
 * clock pair.
 */
namespace Alvovio.APM.I4DotNet.Collector.Stats
{
	internal enum PerfCounterType { MAX = 0 , MIN = 1 , AVG = 2 , SUM = 3 } ;
}

namespace Alvovio.APM.I4DotNet.Collector.InfraWrappers
{
	internal struct psin_clock_t 
	{
		public int iSeconds;
		public int iMilliseconds;
	};

	
}

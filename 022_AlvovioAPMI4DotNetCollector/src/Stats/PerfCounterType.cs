namespace Alvovio.APM.I4DotNet.Collector.Stats
{
	/// <summary>
	/// Says what a sampled counter reports and how it is reset after each sample.
	/// </summary>
	internal enum PerfCounterType
	{
        /// <summary>
        /// Sample the max value, then reset to initial value.
        /// </summary>
		MAX,
        /// <summary>
        /// Sample the min value, then reset to initial value.
        /// </summary>
		MIN,
        /// <summary>
        /// Sample the average value, mark internal sum and count to 0;
        /// </summary>
		AVG,
        /// <summary>
        /// Sample the sum, and reset to 0.
        /// </summary>
		SUM,
	}
}

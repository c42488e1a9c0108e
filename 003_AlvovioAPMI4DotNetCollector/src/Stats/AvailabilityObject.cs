/*
 * Mutable data holder with public fields for one configured instance's availability and resource
 * statistics. String fields start empty rather than null, and instanceType starts as
 * InstancesXml.TYPE_GENERAL. Numeric and bool fields keep their zero defaults, and processList and
 * staticCountersList stay null until assigned.
 */
using Alvovio.APM.I4DotNet.Collector.Files;
using System.Collections;

namespace Alvovio.APM.I4DotNet.Collector.Stats
{
	/// <summary>
	/// helper class, containes avilability counter data.
	/// </summary>
	sealed class AvailabilityObject
	{
		public int instanceID;

		public string instanceName = "";
		public string instanceType = InstancesXml.TYPE_GENERAL;
		public bool enabled;
		public string fullProcessName = "";
		public string processName = "";
		public string availProcessFullName = "";
		public string availProcessName = "";
		public string perfInstanceName = "";
		public int    executions;
		public int    currentExecutions;
		public int    aliveness;
		public bool aliveLast;
		public bool aliveCurrent;
		public bool iisAliveCurrent;
		public string path = "";

		// allocated for every process instance in the INSTANCES.xml
		public ProcessInfo [] processList;
		public int ProcessIndex;
		public long MemorySum;

		// statistics
		public double CpuUsage;
		public double MemoryUsage;

		public ArrayList staticCountersList;
    
	}
}

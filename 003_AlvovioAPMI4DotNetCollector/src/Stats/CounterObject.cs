using System.Diagnostics;

namespace Alvovio.APM.I4DotNet.Collector.Stats
{
	/// <summary>
	/// helper class, containes counter data
	/// </summary>
	sealed class CounterObject
	{
		public PerformanceCounter       perfCounter;
		public PerfCounterType type;
		public bool               useMultiInstance;
		public int                I3InstanceID;

		// Format of the counter can be static,dynamic or server.
		public bool staticFormat;
		public bool dynamicFormat;
		public bool serverFormat;

		/// <summary>
		/// Running aggregates; min and max start at 0, so an all-positive series keeps a minimum of
		/// 0 unless the first sample sets it.
		/// </summary>
		public float              sum;
		public int                count;
		public float              max;
		public float              min;
		public float              firstValue;
		public float              prevValue;

		public AvailabilityObject availObj;
  
		public PerformanceCounter [] multiInstancePerfCounters;

		// format of the select instance name
		public bool useProcessName;
		// instance name, configured in InstanceName, or selected dynamically from _instance_name
		public string I3instance;
		// instance name is used in Indicators Service for dynamic indicators
		public string realI3instance;
		// used for dynamic indicators for reading from APMINDICATOR.dat
		public string I3Type;
		// instance name, multiInstanceName + '_' + counterInstance + '_' + I3Instance
		public string instanceStr;
		// used for multi counters
		public string multiInstancePrefix;
		
		/// <summary>
		/// True until the first sample has been taken.
		/// </summary>
		public bool init = true;
		public string description;
		public string category;
		public string name;

		public CounterObject()
		{
			description = "";
			category = "";
			name = "";
			instanceStr = "";
			multiInstancePrefix = "";
			useProcessName = true;
			I3instance = "";
			realI3instance = "";
			I3Type = "";

			max = 0;
			min = 0;
			firstValue = 0;
			prevValue = 0;
			count = 0;
			sum = 0;
		}
  
		/// <summary>
		/// Shallow copy: value fields are independent, but perfCounter, availObj, the counter array
		/// and strings are shared with the original.
		/// </summary>
		public CounterObject Duplicate()
		{
			return (CounterObject) this.MemberwiseClone();     // dont copy references, good for dupblicating non/global objects: I3InstanceID global counter
		}       
  
		/// <summary>
		/// For example, name "Private Bytes" and category "Process" give "Private Bytes(Process)".
		/// </summary>
		public string GetCounterFullName()
		{
			return this.name + '(' + this.category + ')';
		}

		// For debugging.
		public bool writeToLog = false;
	}
}

/*
 * Defines plain data holders for monitoring: a parameterless exception type, per-process CPU and
 * memory figures, per-instance availability state, and a performance counter descriptor with
 * running sum, count, max and min fields. Only CounterObject has methods, a shallow copy and a
 * name formatter; every other member is a public mutable field that callers set and read directly.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Alvovio.APM.I4DotNet.Collector.Files;

namespace Alvovio.APM.I4DotNet.Collector.Stats
{
    #region DiskIsFullException Class

    // DiskIsFullException
    internal sealed class DiskIsFullException : Exception
    {
        /// <summary>
        /// Carries no message or inner exception, so only its type tells it apart when caught.
        /// </summary>
        public DiskIsFullException()
        {
        }
    }

    #endregion

    #region ProcessInfo Classes

    // ProcessInfo
    internal sealed class ProcessInfo
    {
        public int ID;
        public long OldCpuUsage;
        public double CpuUsage;
        public long MemoryByte;
    }

    #endregion

    #region AvailabilityObject Class

    // AvailabilityObject
    internal sealed class AvailabilityObject
    {
        public int instanceID;
        public string instanceName = "";
        /// <summary>
        /// Starts as InstancesXml.TYPE_GENERAL rather than empty, so an object never given a type
        /// still has that value.
        /// </summary>
        public string instanceType = InstancesXml.TYPE_GENERAL;
        public bool enabled;
        public int executions;
        public int currentExecutions;
        public int aliveness;
        public bool aliveLast;
        public bool aliveCurrent;
        public bool iisAliveCurrent;
        public string fullProcessName = "";
        public string processName = "";
        public string availProcessFullName = "";
        public string availProcessName = "";
        public string perfInstanceName = "";
        public string path = "";
        public string parameter = "";
        /// <summary>
        /// Defaults to null, unlike the string fields, which start empty; readers must check before
        /// indexing.
        /// </summary>
        public ProcessInfo[] processList;
        public int ProcessIndex = 0;
        public long MemorySum = 0;
        public double CpuUsage = 0;
        public double MemoryUsage = 0;
        public ArrayList staticCountersList;
    }

    #endregion

    #region CounterObject Class

    // CounterObject
    internal sealed class CounterObject
    {
        #region Member Variables

        public PerformanceCounter perfCounter;
        /// <summary>
        /// init is the only flag here that starts true; the other bool fields default to false.
        /// </summary>
        public bool init = true;
        public string description = "";
        public string category = "";
        public string name = "";
        public string instanceStr = "";
        //Collector name prefix - needed for removing selected instance 
        //name prefix
        public string multiInstancePrefix = "";
        public bool useProcessName = true;

        public string I3instance = "";
        public string realI3instance = "";
        public string I3Type = "";
        public int I3InstanceID;
        public PerfCounterType type;
        public float sum;
        public int count;
        public float max;
        public float min;
        public bool useMultiInstance;
        public float firstValue;
        public bool staticFormat;
        public bool dynamicFormat;
        public bool serverFormat;
        public AvailabilityObject availObj;
        public PerformanceCounter[] multiInstancePerfCounters;
        public bool writeToLog;

        #endregion


        #region Methods

        // Duplicate 
        // this routine creates a shallow copy
        // of its self
        public CounterObject Duplicate()
        {
            // MemberwiseClone copies field values only: the copy shares perfCounter, availObj and
            // the multiInstancePerfCounters array with the original, while sum, count, max and min
            // are independent per copy.
            return (CounterObject)this.MemberwiseClone();
        }


        // GetCounterFullName
        public string GetCounterFullName()
        {
            // No space before the parenthesis: name "Requests" with category "ASP.NET" gives
            // "Requests(ASP.NET)".
            return name + "(" + category + ")";
        }

        #endregion
    }

    #endregion
}

using System;
using System.Threading;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;

namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
    /// <summary>
    /// Thread body started by ActivityCollector: every interval it asks each registered tracker
    /// whether it is alive and unregisters the ones that are gone. Ends once stopThreadMutex is set.
    /// </summary>
    internal sealed class AlivenessChecker
    {
        internal static bool stopThreadMutex = false;

        private int interval;

        internal AlivenessChecker(int interval)
        {
            this.interval = interval;
        }

        internal void Run()
        {
            while (!stopThreadMutex)
            {
                try
                {
                    Thread.Sleep(interval);
                    if (!stopThreadMutex)
                    {
                        Collector.removeDeadTrackers();
                    }
                }
                catch (Exception e)
                {
                    Config.WriteToLog("AlivenessChecker: " + e.Message, Level.CONFIG);
                }
            }
        }
    }
}

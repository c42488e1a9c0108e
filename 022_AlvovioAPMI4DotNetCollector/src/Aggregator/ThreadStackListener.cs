namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
    /// <summary>
    /// implementors of this interface acommodate thread stacks 
    /// as they are added to or removed from ThreadStackMonitor
    /// </summary>
    internal interface ThreadStackListener
    {
        /// <summary>
        /// ThreadStackMonitor monitor allows this implementation to learn a stack was added to the monitoring task;
        /// call back is made from ThreadStackMonitor.Add(int threadID, ThreadStack stack);
        /// </summary>
        /// <param name="threadID">the stack thread id</param>
        /// <param name="stack">the stack</param>
        /// <remarks>shouldn't use non-static fields since there's no synchronization</remarks>
        void addThreadStack(int threadID, ThreadStack stack);

        /// <summary>
        /// ThreadStackMonitor monitor allows this implementation to learn a stack was removed from the monitoring task;
        /// call back is made from ThreadStackMonitor.Remove(int threadID)
        /// </summary>
        /// <param name="threadID">tha thread stack id</param>
        /// <remarks>shouldn't use non-static fields since there's no synchronization</remarks>
        void removeThreadStack(int threadID);
    }

}

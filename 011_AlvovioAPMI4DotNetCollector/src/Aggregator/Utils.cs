/*
 * Holds small aggregator helpers: a comparer that orders performance tree nodes by duration, a
 * listener contract for adding and removing per-thread stacks, and a fixed-size string struct for
 * interop marshalling.
 */
using System;
using System.Collections.Generic;
using Alvovio.APM.I4DotNet.Collector.Protocol;
using static Alvovio.APM.I4DotNet.Collector.Protocol.Utils;
using System.Runtime.InteropServices;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using System.Security.Cryptography;
using System.Collections;









namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
    public class PerformanceTreeNodeServiceTimeComparator : IComparer
    {
        /// <summary>
        /// Both arguments are cast to PerformanceTreeNode, so any other object type throws; the
        /// sign of the duration difference gives ascending order, e.g. durations 5 and 3 give diff
        /// 2 and return 1, while equal durations return 0.
        /// </summary>
        public Int32 Compare(object obj1, object obj2)
        {
            PerformanceTreeNode node1 = (PerformanceTreeNode)obj1;
            PerformanceTreeNode node2 = (PerformanceTreeNode)obj2;

            double diff = node1.getDuration() - node2.getDuration();
            if (diff == 0)
            {
                return 0;
            }
            else if (diff > 0)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
    }
    interface ThreadStackListener
    {
        void addThreadStack(int threadID, ThreadStack stack);
        void removeThreadStack(int threadID);
    }


    [StructLayout(LayoutKind.Sequential)]
    public struct char2048struct
    {
        // MarshalAs fixes the string size as 2048 characters here.
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2048)]
        public string str;
    }
}

/*
 * Orders performance tree nodes by ascending duration for IComparer-based sorting.
 */
using System;
using System.Collections;

namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
    public class PerformanceTreeNodeServiceTimeComparator : System.Collections.IComparer
    {
        public int Compare(Object obj1, Object obj2)
        {
            PerformanceTreeNode node1 = (PerformanceTreeNode)obj1;
            PerformanceTreeNode node2 = (PerformanceTreeNode)obj2;

            // Returning the sign instead of casting the double keeps a gap such as 0.4 from
            // becoming 0.
            double res = node1.getDuration() - node2.getDuration();
            if (res == 0) return 0;
            if (res > 0) return 1;
            return -1;
        }
    }
}

using System;
using System.Collections;

namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
    /// <summary>
    /// A thread safe sorted map of locators and child stack frames
    /// </summary>
    internal sealed class ChildrenMap
    {
        /// <summary>
        /// Lookups depend on ClassMethod's Equals and GetHashCode; single reads and writes are
        /// synchronized, but a read followed by a write is not atomic.
        /// </summary>
        private IDictionary impl = Hashtable.Synchronized(new Hashtable(new Hashtable()));

        /// <summary>
        /// gets node represented by a certain ClassMethod; null if node not found
        /// </summary>
        /// <param name="classMethod"></param>
        internal PerformanceTreeNode GetNode(ClassMethod classMethod)
        {
            return (PerformanceTreeNode)(impl[classMethod]);
        }


        /// <summary>
        /// put a node in children map
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        internal PerformanceTreeNode PutNode(ClassMethod key, PerformanceTreeNode val)
        {
            // A put returns the replaced node, or null when the key was new; the read and the
            // write are two steps, so two threads can both get null back.
            Object res = impl[key];
            impl[key] = val;
            return (PerformanceTreeNode)res;
        }

        internal void Clear()
        {
            impl.Clear();
        }

        internal ICollection Values()
        {
            return impl.Values;
        }

        internal bool IsEmpty()
        {
            return impl.Count == 0;
        }

        internal void Remove(ClassMethod cm)
        {
            impl.Remove(cm);
        }
    }
}

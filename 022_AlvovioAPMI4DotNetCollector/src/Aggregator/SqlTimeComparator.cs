/*
 * Supplies the IComparer that sorts SQL contributors by Duration in descending order, so index 0
 * holds the longest.
 */
using System.Collections;


namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
    /// <summary>
    /// Orders SQL contributors by duration, longest first.
    /// </summary>
    class SqlTimeComparator : IComparer
    {
        #region IComparer Members

        public int Compare(object a, object b)
        {
            double first = ((SQLContributor)a).Duration;
            double second = ((SQLContributor)b).Duration;

            // Returning -1 when a is longer puts longer durations first; equal durations give 0.
            if (first > second)
            {
                return -1;
            }
            else if (first < second)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    
        #endregion
    }
}

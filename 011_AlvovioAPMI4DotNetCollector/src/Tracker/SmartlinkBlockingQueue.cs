using System.Collections;

namespace Alvovio.APM.I4DotNet.Collector.Tracker
{
    /// <summary>
    /// A thread-safe blocking queue.
    /// </summary>
    public class SmartlinkBlockingQueue
    {
        private Queue queue = new Queue();

        /// <summary>
        /// A Constructor
        /// </summary>
        public SmartlinkBlockingQueue() { }

        /// <summary>
        /// Adds an object to the queue and wakes a waiting consumer.
        /// </summary>
        /// <param name="o">the object to add</param>
        public void Push(object o)
        {
            lock (queue)
            {
                queue.Enqueue(o);
                System.Threading.Monitor.Pulse(queue);
            }
            
        }

        /// <summary>
        /// Removes and returns the next object, waiting while the queue is empty.
        /// </summary>
        /// <returns>the next object</returns>
        public object Pop()
        {
            object oLock;
            lock (queue)
            {
                while (queue.Count == 0)
                {
                    // Wait releases the lock while blocked; the loop re-checks Count because a
                    // wakeup does not guarantee an item is present.
                    System.Threading.Monitor.Wait(queue);
                }
                oLock = queue.Dequeue();
            }
            return oLock;
        }

        /// <summary>
        /// Returns the number of queued objects.
        /// </summary>
        /// <returns>the number of queued objects</returns>
        public int Count()
        {
            // Read without the lock, so the value can be stale by the time the caller uses it.
            return queue.Count;
        }
    
        public void Clear()
        {
            lock (queue)
            {
                queue.Clear();
            }
            
        }

    }
}

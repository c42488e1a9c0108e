using System;
using System.Threading;

namespace Alvovio.APM.I4DotNet.Collector.Utils
{

    /// <summary>
    /// TimedLock lets you place a lock around a using block, and it will
    /// block with a timeout while trying to acquire the lock.
    /// </summary>
    public struct TimedLock : IDisposable
    {
        private object target;

        public static TimedLock Lock(object o)
        {
            return TimedLock.Lock(o, TimeSpan.FromSeconds(10));
        }

        /// <summary>
        /// If the monitor is not entered within the timeout, this throws LockTimeoutException, and
        /// there is nothing to dispose.
        /// </summary>
        public static TimedLock Lock(object o, TimeSpan timeout)
        {
            TimedLock tl = new TimedLock(o);

            if (!Monitor.TryEnter(o, timeout))
            {
                throw new LockTimeoutException();
            }

            return tl;
        }

        private TimedLock(object o)
        {
            target = o;
        }

        /// <summary>
        /// Must run exactly once for each Lock call, on the thread that entered the monitor.
        /// </summary>
        public void Dispose()
        {
            Monitor.Exit(target);
        }
    }

    public class LockTimeoutException : Exception
    {
        public LockTimeoutException() : base("Timeout waiting for lock") { }
    }
}

/*
 * Wraps a ReaderWriterLock so that a using block holds a reader or writer lock and gives it back
 * on disposal. The static factories acquire the lock with a timeout, five seconds unless one is
 * passed, and record in the returned struct which kind was taken. Dispose reads that record to
 * choose the matching release. When the calling thread already holds a reader lock, the writer
 * factory upgrades it and keeps the cookie, so disposal steps back down to reading.
 */
using System.Threading;

namespace Alvovio.APM.I4DotNet.Collector.Utils
{
    public struct RWLock : System.IDisposable
    {
        /// <summary>
        /// Shared by both parameterless factories.
        /// </summary>
        private static System.TimeSpan timeout = System.TimeSpan.FromSeconds(5);

        private System.Threading.ReaderWriterLock target;

        private RWLock.LockType lockType;

        /// <summary>
        /// Only filled by an upgrade; Dispose passes it back so the thread regains exactly the
        /// reader lock it had before.
        /// </summary>
        private System.Threading.LockCookie lockCookie;

        public static RWLock LockReader(System.Threading.ReaderWriterLock lockObject)
        {
            return Alvovio.APM.I4DotNet.Collector.Utils.RWLock.LockReader(lockObject, Alvovio.APM.I4DotNet.Collector.Utils.RWLock.timeout);
        }

        public static RWLock LockReader(System.Threading.ReaderWriterLock o, System.TimeSpan timeout)
        {
            RWLock result = new RWLock(o);
            try
            {
                // A timeout throws here before lockType is set, so no struct claiming a held lock
                // is ever returned.
                o.AcquireReaderLock(timeout);
                result.lockType = Alvovio.APM.I4DotNet.Collector.Utils.RWLock.LockType.Reader;
            }
            catch (System.ApplicationException)
            {
                throw;
            }
            return result;
        }

        public static RWLock LockWriter(System.Threading.ReaderWriterLock o)
        {
            return Alvovio.APM.I4DotNet.Collector.Utils.RWLock.LockWriter(o, Alvovio.APM.I4DotNet.Collector.Utils.RWLock.timeout);
        }

        public static RWLock LockWriter(System.Threading.ReaderWriterLock o, System.TimeSpan timeout)
        {
            RWLock result = new RWLock(o);
            try
            {
                // A reader asking for the writer lock is upgraded instead, since the thread
                // already holds read access on this lock.
                if (o.IsReaderLockHeld)
                {
                    result.lockCookie = o.UpgradeToWriterLock(timeout);
                    result.lockType = Alvovio.APM.I4DotNet.Collector.Utils.RWLock.LockType.WriterFromReader;
                }
                else
                {
                    o.AcquireWriterLock(timeout);
                    result.lockType = Alvovio.APM.I4DotNet.Collector.Utils.RWLock.LockType.Writer;
                }
            }
            catch (System.ApplicationException)
            {
                throw;
            }
            return result;
        }

        private RWLock(System.Threading.ReaderWriterLock o)
        {
            // With None, Dispose does nothing, as for a default instance.
            this.lockType = Alvovio.APM.I4DotNet.Collector.Utils.RWLock.LockType.None;
            this.lockCookie = default(System.Threading.LockCookie);
            this.target = o;
        }

        public void Dispose()
        {
            try
            {
                switch (this.lockType)
                {
                    case Alvovio.APM.I4DotNet.Collector.Utils.RWLock.LockType.Reader:
                        this.target.ReleaseReaderLock();
                        break;
                    case Alvovio.APM.I4DotNet.Collector.Utils.RWLock.LockType.Writer:
                        this.target.ReleaseWriterLock();
                        break;
                    case Alvovio.APM.I4DotNet.Collector.Utils.RWLock.LockType.WriterFromReader:
                        // Restores the reader lock instead of releasing, so an enclosing reader
                        // scope still holds it.
                        this.target.DowngradeFromWriterLock(ref this.lockCookie);
                        break;
                }
            }
            catch (System.ApplicationException)
            {
            }
            catch (System.Exception)
            {
            }
        }

        private enum LockType
        {
            None = 0,
            Reader = 1,
            Writer = 2,
            WriterFromReader = 3
        }
    }
}

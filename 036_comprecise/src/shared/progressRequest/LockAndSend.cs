/*
 * Carries the arguments of one send so the request lock can be taken before the request goes out.
 * DoWork runs LockAndCallback inline, or in async mode through the delegate's BeginInvoke, so an
 * async caller does not block while waiting for the lock. LockAndCallback takes the lock through
 * clsProgressRequest.lockRequests, then hands every argument back to the owning
 * clsProgressRequest's UpdateAndSendRequestAfterLock.
 */
using System.Windows.Forms;
using com.precise.shared.clsRequest;
using com.precise.shared.logger;

namespace com.precise.shared.progressRequest
{
    public class LockAndSend
    {
        private string m_requestToSend;
        private bool m_async;
        private clsRequest.clsRequest.RequestCallback m_callbackFunction;
        private string m_sessionID;
        private string m_filesPath;
        private Form m_owner;
        private clsProgressRequest m_progressRequest;

        public LockAndSend(string RequestToSend, bool Async, clsRequest.clsRequest.RequestCallback CallbackFunction, string sessionID, string filesPath, Form owner, clsProgressRequest ProgressRequest)
        {
            m_requestToSend = RequestToSend;
            m_async = Async;
            m_callbackFunction = CallbackFunction;
            m_sessionID = sessionID;
            m_filesPath = filesPath;
            m_owner = owner;
            m_progressRequest = ProgressRequest;
        }

        public void DoWork()
        {
            if (m_async)
            {
                DelegateLock lck = new DelegateLock(LockAndCallback);
                lck.BeginInvoke(null, null);
            }
            else
            {
                LockAndCallback();
            }
        }

        private delegate void DelegateLock();

        private void LockAndCallback()
        {
            // The lock must come before the send. ActivateRequestDelegate releases it when the
            // exchange ends, and both steps are skipped when LockParallelRequests is false.
            clsProgressRequest.lockRequests(false, m_callbackFunction, m_progressRequest.LockParallelRequests);
            m_progressRequest.UpdateAndSendRequestAfterLock(m_requestToSend, m_async, m_callbackFunction, m_sessionID, m_filesPath, m_owner);
        }
    }
}

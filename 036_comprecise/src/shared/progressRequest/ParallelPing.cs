/*
 * Keeps a side session alive by sending "parallel-ping" requests through a cloned requestor whose
 * service id is "in-setup-simple". Only one ping is outstanding at a time: each OK reply enables a
 * 60-second Windows Forms timer, whose tick disables it again and sends the next ping. A failed
 * ping or end request logs, shows an error message and closes the owner form. Stopping works
 * through m_stopParallel, which only Ping reads, so a reply already in flight can still arm the
 * timer once before the next tick ends the loop.
 */
using System;

using System.Windows.Forms;

using static com.precise.shared.clsRequest.clsRequest;
using com.precise.shared.message;
using com.precise.shared.logger;

namespace com.precise.shared.progressRequest
{
    public class ParallelPing
    {
        public delegate void ParallelEndCallback();

        private System.Windows.Forms.Timer m_timerParallel = null;
        private clsProgressRequest m_parallelRequestor = null;
        private bool m_stopParallel;
        private Form m_owner;
        private ParallelEndCallback m_endCallback;

        public ParallelPing(clsProgressRequest requestor, Form owner)
        {
            m_owner = owner;

            m_parallelRequestor = requestor.Clone();
            m_parallelRequestor.LockParallelRequests = false;
            m_parallelRequestor.setServiceId("in-setup-simple");

            m_timerParallel = new System.Windows.Forms.Timer();
            m_timerParallel.Enabled = false;
            m_timerParallel.Tick += new System.EventHandler(this.ParallelNextPing);
            m_timerParallel.Interval = 60000;
        }

        public void Start()
        {
            m_stopParallel = false;
            Ping();
        }

        public void StopWithoutNotification()
        {
            m_stopParallel = true;
        }

        /// <summary>
        /// Sets the stop flag first so no further ping is sent, then sends "parallel-end" with no
        /// owner form; the given callback runs only after an OK reply.
        /// </summary>
        public void End(ParallelEndCallback callback)
        {
            m_endCallback = callback;
            m_stopParallel = true;
            Request endReq = new Request("parallel-end");
            m_parallelRequestor.SendProgressRequest(endReq.GetData(), true,
                new RequestCallback(EndCallback), m_parallelRequestor.SessionId, "", (Form)null);
        }

        private void ErrorAndClose(Exception e)
        {
            if(e == null){
                clsLogger.log("parallel-end failed", clsLogger.LogLevels.Severe);
            } else {
                clsLogger.log("parallel-end failed", clsLogger.LogLevels.Severe, e);
            }

            clsMessage.ShowError("388", m_owner);
            if(m_owner != null){
                m_owner.Close();
            }
        }

        private void EndCallback(String strResponse)
        {
            if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                ErrorAndClose(null);
                return;
            }

            if (m_endCallback != null)
            {
                // BeginInvoke runs the callback asynchronously on a thread-pool thread, not on the
                // caller's thread.
                m_endCallback.BeginInvoke(null, null);
            }
        }

        private void Ping()
        {
            if (m_stopParallel)
            {
                clsLogger.log("parallel ping stopping", clsLogger.LogLevels.Info);
                return;
            }

            // A send that throws goes to ErrorAndClose, which shows message 388 and closes the
            // owner form.
            try
            {
                Request req = new Request("parallel-ping");
                m_parallelRequestor.SendProgressRequest(req.GetData(), true,
                    new RequestCallback(PingCallback), m_parallelRequestor.SessionId, "", m_owner,
                    (clsProgressRequest.ProgressRequestCallback)null);
            }
            catch (Exception e)
            {
                ErrorAndClose(e);
            }
        }

        private void PingCallback(String strResponse)
        {
            if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                clsLogger.log("parallel ping failed", clsLogger.LogLevels.Severe);
                clsMessage.ShowError("387", m_owner);
                if(m_owner != null){
                    m_owner.Close();
                }
                return;
            }

            // Armed only here, after a successful reply, which keeps pings from overlapping.
            m_timerParallel.Enabled = true;

        }

        private void ParallelNextPing(object sender, EventArgs e)
        {
            m_timerParallel.Enabled = false;
            Ping();
        }

    }//clsParallelPing
}

/*
 * Drives a product restart and shows its progress until the server answers again. The constructor
 * either sends restart-install, whose progress fills the first half of the bar and whose callback
 * then sends restart-start, or stops pinging and sends a restart user action directly. Once
 * RestartStartErrorCallback runs, it records the start time, starts polling restart-complete, and
 * starts a 500 ms timer that fills the second half of the bar from elapsed time against m_timeout.
 * On success the new session id is stored, pinging restarts and the dialog closes; m_closeAllow
 * decides whether closing asks the user for confirmation.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest.clsRequestMetaData;
using com.precise.shared.I3ProgressNotifier;
using com.precise.shared.logger;
using com.precise.shared.message;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;

namespace com.precise.update.Dialogs
{
public class RestartI3fp : PreciseBaseDialog
{
    private DateTime m_startTime;

    private long m_timeout;

    private bool m_completeSuccess;

    private bool m_closeAllow;

    private bool m_progressLoop;

    private I3ProgressNotifier m_progress;

    private Timer m_timer;

    private bool m_isFromUpdates;

    public RestartI3fp(PreciseMainForm main, long timeout, bool isFromUpdates) : base(main)
    {
        m_isFromUpdates = isFromUpdates;
        m_timeout = timeout;
        m_completeSuccess = false;
        m_closeAllow = false;
        // With no CancelButton, pressing Escape does not close the dialog while the restart runs.
        this.CancelButton = null;
        this.SetButtonOkVisible(false);
        // Assigning Height bypasses the hiding Size setter, so the lower section has to be
        // repositioned explicitly on the next line.
        this.Height = 470;
        this.UpdateLowerSection();
        this.SetFixedSize();
        this.SetTitle("UPDATE_10090");
        //restart i3fp
        this.SetExplanation("UPDATE_10091");
        //Product restart can take up to %{s|seconds} seconds.\nWhen done, you will see the system login screen.\n\nA blue screen flashing may be visible during the process.
        this.StartPosition = FormStartPosition.Manual;
        this.Location = Locator.Center(this.GetMainForm(), this);
        m_progress = new I3ProgressNotifier();
        Controls.Add(m_progress);
        m_progress.Location = new System.Drawing.Point(0, 130);
        m_progress.BringToFront();
        m_progress.BackgroundImage = null;
        m_progress.BackColor = System.Drawing.Color.Transparent;
        m_progress.SetWidth(this.Width - 60);
        m_timer = new Timer();
        
        if (m_isFromUpdates)
        {
            // Progress responses go to ProgressCallback, and RestartInstallCallback then starts
            // the restart itself.
            GetMainForm().SendRequest("in-update-progress", "restart-install", null, RestartInstallCallback, true , null, true , false, true, clsLogger.LogLevels.Fine, true, ProgressCallback);
        }
        else
        {
            GetMainForm().PingStop();
            string request = "<restart/>";
            // Responses to this restart action go to RestartStartErrorCallback, which starts the
            // polling phase.
            GetMainForm().SendRequest("in-update-progress", "__user_action", request, null, true, RestartStartErrorCallback, true, true, true, clsLogger.LogLevels.Fine, false, ProgressCallback);
        }
    }

    private void ProgressCallback(string response)
    {
        // When called off the UI thread, the call is re-posted to the control's thread and this
        // thread waits for it to finish.
        if (m_progress.InvokeRequired)
        {
            clsProgressRequest.ProgressRequestCallback d = ProgressCallback;
            IAsyncResult asyncResult = m_progress.BeginInvoke(d, response);
            EndInvoke(asyncResult);
            return;
        }
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(response);
        int current = Int32.Parse(doc.SelectSingleNode("//progress/step/current").InnerText);
        int outOf = Int32.Parse(doc.SelectSingleNode("//progress/step/out-of").InnerText);
        string resource = clsResource.GetPercentResFromNode(doc.SelectSingleNode("//status"));
        // The step ratio is scaled to half the bar, e.g. step 3 of 4 gives 75 and a bar value of
        // 37; the second half is reserved for UpdateProgressByTimeout.
        int percent = (current * 100)/outOf;
        m_progress.UpdateProgress(resource, 100, percent/2);
    }

    private void RestartInstallCallback(XmlNode response)
    {
        GetMainForm().PingStop();
        GetMainForm().SendRequest("in-update-simple", "restart-start", null, null, false, RestartStartErrorCallback, true, true, true, clsLogger.LogLevels.Fine, true, null);
    }

    /// <summary>
    /// A response that fails to parse counts as a successful start, and connection-type error codes
    /// are ignored because the server is expected to drop its connections while restarting.
    /// </summary>
    private void RestartStartErrorCallback(string response)
    {
        try
        {
            XmlDocument refreshXML = new XmlDocument();
            refreshXML.LoadXml(response);
            UiMessage errorMessage = new UiMessage(refreshXML);

            if (!isConnectError(errorMessage))
            {
                if (errorMessage.HasError())
                {
                    clsMessage.ShowError(errorMessage, GetMainForm());
                }
                else
                {
                    clsMessage.ShowError("UPDATE_10072", GetMainForm());
                }
                m_closeAllow = true;
                GetMainForm().NiceClose();
            }
        }
        catch (Exception) { } //if parsing problem - this is successful start
        // m_startTime opens the timeout window used by UpdateProgress, and m_progressLoop must be
        // true before the first poll.
        m_startTime = DateTime.Now;
        m_progressLoop = true;
        SendRestartCompleteLoop();
        m_timer.Interval = 500; //0.5 sec
        m_timer.Tick += m_timer_Tick;
        m_timer.Start();
    }

    void m_timer_Tick(object sender, EventArgs e)
    {
        // Stops the timer once polling ends, but still runs this last update while the dialog is open: once it has
        // closed, its window is gone (under Mono, invoking the update on the dialog's thread would then fail).
        if (!m_progressLoop)
        {
            m_timer.Stop();
        }
        // Updating only while a window handle exists avoids touching a dialog that has already
        // been closed.
        if (IsHandleCreated)
        {
            UpdateProgress();
        }
    }

    private void UpdateProgress()
    {
        // m_timeout is in milliseconds, measured from the moment the restart start was
        // acknowledged.
        if ((DateTime.Now - m_startTime).TotalMilliseconds > m_timeout)
        {
            m_timer.Stop();
            clsMessage.ShowError("UPDATE_10071", GetMainForm());
            m_closeAllow = true;
            GetMainForm().NiceClose();
            return;
        }
        UpdateProgressByTimeout();
    }

    private void SendRestartCompleteLoop()
    {
        // The bool is concatenated as "True" or "False".
        string request = "<from-updates>" + m_isFromUpdates + "</from-updates>";//restart-complete

        GetMainForm().SendRequest("in-update-simple", "restart-complete", request, null, false, RestartCompleteCallback, true, true, true, clsLogger.LogLevels.Fine, false, null);
    }

    /// <summary>
    /// The response is handled in one of three ways. No error means the restart finished. A
    /// non-connection error is shown and closes everything. A connection error or an unparsable
    /// response means the server is still down, so polling repeats after a one-second pause on the
    /// calling thread.
    /// </summary>
    private void RestartCompleteCallback(string response)
    {
        try
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(response);
            UiMessage errorMessage = new UiMessage(xml);
            if (!errorMessage.HasError())
            {
                m_progressLoop = false;
                ChangeTomcatSessionAndPrepareServers(xml);
                return;
            }
            else if (!isConnectError(errorMessage))
            {
                clsMessage.ShowError(errorMessage, GetMainForm());
                m_progressLoop = false;
                m_closeAllow = true;
                GetMainForm().NiceClose();
                return;
            }
        }
        catch (Exception r)
        {
            clsLogger.log("expected error for restart: " + response, clsLogger.LogLevels.Info, r);
            //expected error - continue loop
        }
        System.Threading.Thread.Sleep(1000);
        SendRestartCompleteLoop();
    }

    private void UpdateProgressByTimeout()
    {
        TimeSpan tempTime = (DateTime.Now - m_startTime);
        // The long is divided before it is converted, so whole seconds are kept, e.g. 90500 ms
        // gives 90.
        double timeoutSeconds = m_timeout/1000;
        double usedSeconds = tempTime.TotalSeconds;

        int seconds_wait = (int) (timeoutSeconds - usedSeconds);
        // Example: a timeout of 120000 ms with 30 s elapsed gives 90 seconds left, percent 25 and
        // a bar value of 62.
        int percent = (int) ((usedSeconds*100)/timeoutSeconds);

        UiMessage message = new UiMessage("UPDATE_10092");
        //restart i3fp: {seconds} seconds
        message.SetParameter("seconds", seconds_wait);
        m_progress.UpdateProgress(message.getText(), 100, 50 + percent/2);
    }

    private void ChangeTomcatSessionAndPrepareServers(XmlDocument xml)
    {
        XmlNode session = xml.SelectSingleNode("//session");
        // Later requests must carry the session issued by the restarted server.
        clsRequestMetaData.TomcatSessionID = session.InnerText;

        GetMainForm().PingStart();
        m_completeSuccess = true;
        // m_closeAllow is set before Close is posted, so BaseDialog_FormClosing lets the close
        // through without asking.
        m_closeAllow = true;
        CloseDelegate d = Close;
        IAsyncResult result = m_progress.BeginInvoke(d);
        EndInvoke(result);
    }

    /// <summary>
    /// Codes 99, 7102, 7103 and 17672 count as connection errors; a message without a code never
    /// does.
    /// </summary>
    private bool isConnectError(UiMessage message)
    {
        if (message.getCode() == null)
        {
            return false;
        }
        //99 - network
        else if (message.getCode().Equals("99"))
        {
            return true;
        }
        //7103, 7102 and 17672 - peer close connection not correctly
        else if (message.getCode().Equals("7103") || message.getCode().Equals("7102") 
            || message.getCode().Equals("17672"))
        {
            return true;
        }
        
        return false;
    }

    public bool IsCompleteSuccess()
    {
        return m_completeSuccess;
    }

    private delegate void CloseDelegate();
    
    /// <summary>
    /// This override does not call the base handler, so a handler registered with SetNotifyClose is
    /// not run for this dialog.
    /// </summary>
    protected override void BaseDialog_FormClosing(object sender, FormClosingEventArgs e)
    {
        if (m_closeAllow)
        {
            return;
        }
        // A Yes answer closes the main form as well; a No answer cancels the close and the restart
        // dialog stays open.
        if (clsMessage.ShowYesNo("UPDATE_10093", null, MessageBoxExIcon.Warning, this))
        {
            GetMainForm().NiceClose();
        }
        else
        {
            e.Cancel = true;
        }
    }
}
}

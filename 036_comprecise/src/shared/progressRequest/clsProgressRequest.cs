/*
 * Drives a multi-step XML exchange with a server on top of clsRequest. A send first passes through
 * LockAndSend, which may take a process-wide request lock. UpdateAndSendRequestAfterLock then
 * escapes stray ampersands, inserts the session and request ids, and sends. Each answer reaches
 * ActivateCallBackFunction, which either builds a follow-up request (error dialogs, OS, free-space
 * and restart queries, user actions, progress polls) and sends it with the same settings, or ends
 * the exchange in ActivateRequestDelegate. That method releases the lock and hands the last
 * response to the caller's callback. Per-exchange state lives in instance fields, so one instance
 * carries one exchange at a time.
 */
using com.precise.shared.clsRequest;
using System;
using System.Windows.Forms;
using System.Xml;
using System.Collections;
using com.precise.shared.message;
using com.precise.shared.progressRequest.clsRequestFiles;
using com.precise.shared.utils;
using com.precise.shared.logger;
using com.precise.shared.progressRequest.clsRequestErrorHandler;
using System.Threading;

namespace com.precise.shared.progressRequest
{
    public class clsProgressRequest : clsRequest.clsRequest
    {
        //RequestId should be present in request and in response of each situation.
        //Each situation has:
        //  1) Request.
        //  2) Response
        //  3) Possibly user reaction after this response.
        //  4) Continuation request.
        //To enable some filtering of the log for specific situation, 
        //In each situation the same RequestId should be sent back.

        private string RequestId = Convert.ToString(new Random().Next());
        /// <summary>
        /// True by default, so a "close-gui" next step exits the application.
        /// overrideCloseGui(true) clears it so such a response goes to the callback instead; Clone
        /// copies the value.
        /// </summary>
        private bool m_closeGuiByResponse = true;

        /// <summary>
        /// Static, so setting it through any instance changes the alternate folder passed to every
        /// later user-action round in the process.
        /// </summary>
        private static string m_alternateDistributionFolder = null;

        /// <summary>
        /// Overwritten by each send with its sessionID argument and by SessionStartCallback. The
        /// overloads without a sessionID parameter resend this same value.
        /// </summary>
        public string SessionId;

        public void overrideCloseGui(bool overrideClose)
        {
            m_closeGuiByResponse = !overrideClose;
        }

        /// <summary>
        /// When true, ActivateCallBackFunction hands every response straight to the caller's
        /// callback without looking at errors, next steps or progress.
        /// </summary>
        private bool m_directDelegate = false;
        /// <summary>
        /// The numeric values 0, 1 and 3 are fixed; CheckResponse returns these states.
        /// </summary>
        public enum ResponseState { RESPONSE_IS_EMPTY = 0, RESPONSE_HAS_ERROR = 1, RESPONSE_OK = 3 };
        public const string USER_ACTION = "user-action";
        public delegate void ProgressRequestCallback(string Response);

        private Form m_owner = null;

        /// <summary>
        /// Called with each progress response before the next poll is sent; set on every
        /// SendProgressRequest and may be null.
        /// </summary>
        private ProgressRequestCallback m_progressCallback;
        /// <summary>
        /// The final callback of the exchange. Its target and method name also identify the lock
        /// holder in lockRequests.
        /// </summary>
        private RequestCallback m_requestCallback;

        private string m_openConnection;
        private string m_host;
        private string m_protocol;
        private int iPort;

        //file progress variables
        private string m_distributionFilesPath;

        private clsRequest.clsRequestMetaData.clsRequestMetaData m_metaData;
        /// <summary>
        /// Passed by ref into each clsRequestFiles round, so whatever it collects survives from one
        /// user-action response to the next within this instance.
        /// </summary>
        private SortedList m_filesInfo;
        private bool m_isAsync;
        private string m_serverName;

        private int m_requestHash;

        /// <summary>
        /// Protocol, host and port are parsed from the connection string here; a non-numeric port
        /// makes int.Parse throw, so construction fails.
        /// </summary>
        public clsProgressRequest(string OpenConnection, clsRequest.clsRequestMetaData.clsRequestMetaData RequestMetaData, string serverName)
            : base(OpenConnection, RequestMetaData)
        {
            m_serverName = serverName;
            m_openConnection = OpenConnection;
            m_metaData = RequestMetaData;
            m_filesInfo = new SortedList();
            updateHostAndPort();

        }

        /// <summary>
        /// The copy shares the connection, server name, session, lock flag and close-gui flag, and
        /// gets cloned metadata. It starts with a fresh random RequestId, no callbacks or owner, an
        /// empty files list and direct delegate off. Host and port are parsed again from the
        /// connection string, not copied from values set through the properties.
        /// </summary>
        public clsProgressRequest Clone()
        {
            clsProgressRequest newRequestProgress = new clsProgressRequest(m_openConnection, m_metaData.Clone(),m_serverName);
            newRequestProgress.SessionId = SessionId;
            newRequestProgress.LockParallelRequests = LockParallelRequests;
            newRequestProgress.m_closeGuiByResponse = m_closeGuiByResponse;
            return newRequestProgress;
        }

        #region PROPERTIES
        public string StrOpenConnection
        {
            get
            {
                return m_openConnection;
            }
        }

        public string Host
        {
            get
            {
                return m_host;
            }
            set
            {
                m_host = value;
            }
        }

        public void SetDirectDelegate(bool direct)
        {
            this.m_directDelegate = direct;
        }

        public int Port
        {
            get
            {
                return this.iPort;
            }
            set
            {
                this.iPort = value;
            }
        }

        public string Protocol
        {
            get
            {
                return this.m_protocol;
            }
            set
            {
                this.m_protocol = value;
            }
        }
        #endregion

        #region SEND PROGRESS REQUEST
        /// <summary>
        /// Entry point for a new exchange. Exceptions thrown while preparing, or in sync mode while
        /// sending and handling responses, land in the catch. In async mode the work runs on
        /// another thread, so its exceptions do not reach here.
        /// </summary>
        public void SendProgressRequest(string RequestToSend,
                               bool Async,
                               RequestCallback CallbackFunction,
                               string sessionID,
                               string filesPath,
                               Form owner,
                               ProgressRequestCallback ProgressRequestCallbackFunction)
        {


            try
            {
                //preparing callback function
                if (ProgressRequestCallbackFunction == null)
                {
                    m_progressCallback = null;
                }
                else
                {
                    m_progressCallback = new ProgressRequestCallback(ProgressRequestCallbackFunction.Invoke);
                }

                UpdateAndSendRequest(RequestToSend, Async, CallbackFunction, sessionID, filesPath, owner);
            }
            catch (Exception ex)
            {
                clsLogger.log("send error", clsLogger.LogLevels.Severe, ex);
                clsMessage.ShowError("12", new string[] { }, m_owner);
                if (CallbackFunction != null)
                {
                    // ex.Message is escaped so that quotes or angle brackets in it keep the
                    // callback's XML well formed.
                    string error = "<response><error><code>12</code><description>" + System.Security.SecurityElement.Escape(ex.Message) + "</description><parameters>"
                        + "<parameter name='details' value='" + System.Security.SecurityElement.Escape(ex.Message) + "'/></parameters></error></response>";
                    // The caller receives an error response with code 12 in the same shape a
                    // server sends. UiMessage(XmlDocument) parses it into a code, a description
                    // and a details parameter.
                    CallbackFunction.Invoke(error);
                }
            }
        }

        public void SendProgressRequest(string RequestToSend,
                                        bool Async,
                                        RequestCallback CallbackFunction,
                                        string sessionID,
                                        string filesPath,
                                        Form owner)
        {
            SendProgressRequest(RequestToSend, Async, CallbackFunction, sessionID, filesPath, owner, null);
        }

        public void SendProgressRequest(string RequestToSend,
                                        bool Async,
                                        RequestCallback CallbackFunction,
                                        string filesPath,
                                        Form owner)
        {
            // Uses the session already stored in SessionId, for example one set by
            // StartSessionSynchronized.
            SendProgressRequest(RequestToSend, Async, CallbackFunction, SessionId, filesPath, owner, null);
        }
        #endregion

        /// <summary>
        /// Classifies a response without acting on it.
        /// "&lt;response&gt;&lt;error&gt;&lt;code&gt;0&lt;/code&gt;&lt;/error&gt;&lt;/response&gt;"
        /// gives RESPONSE_OK. A code of 5, or a __next_step attribute on response, gives
        /// RESPONSE_HAS_ERROR. An empty string or non-XML text gives RESPONSE_IS_EMPTY, because
        /// LoadXml throws and the catch sets that state.
        /// </summary>
        public static ResponseState CheckResponse(string strResponse)
        {
            ResponseState retVal = ResponseState.RESPONSE_OK;

            if (strResponse == "")
            {
                retVal = ResponseState.RESPONSE_IS_EMPTY;
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(strResponse);
                XmlNode errorCode = doc.SelectSingleNode("//error/code");
                XmlNode xnResponse = doc.SelectSingleNode("//response");
                if ((errorCode != null && errorCode.InnerText != "0")
                    || (xnResponse != null && xnResponse.Attributes.GetNamedItem("__next_step") != null))
                {
                    clsLogger.log("Response has error:" + Environment.NewLine + strResponse, clsLogger.LogLevels.Severe);
                    retVal = ResponseState.RESPONSE_HAS_ERROR;
                }
            }
            catch (Exception ex)
            {
                clsLogger.log("Response is invalid xml:" + Environment.NewLine + strResponse, clsLogger.LogLevels.Severe,ex);
                retVal = ResponseState.RESPONSE_IS_EMPTY;
            }
            return retVal;
        }

        private void updateHostAndPort()
        {
            string[] words = this.StrOpenConnection.Split(':');
            if (words.Length < 2) { return; };

            string protocol = words[0];
            string host = words[1];
            // Drops the two slashes that follow the scheme's colon.
            host = host.Substring(2);

            string port = "80"; // Default Port
            if (words.Length > 2)
            {
                port = words[2];
            }

            if (port.IndexOf("/") != -1)
            {
                port = port.Substring(0, port.IndexOf("/"));
            }

            this.m_protocol = protocol;
            this.m_host = host;
            this.iPort = int.Parse(port);
        }

        /// <summary>
        /// Sending goes through LockAndSend so that, in async mode, the wait for the request lock
        /// happens off the caller's thread.
        /// </summary>
        private void UpdateAndSendRequest(string RequestToSend,
                                       bool Async,
                                       RequestCallback CallbackFunction,
                                       string sessionID,
                                       string filesPath,
                                       Form owner)
        {
            LockAndSend locksend = new LockAndSend(RequestToSend, Async, CallbackFunction, sessionID, filesPath, owner, this);
            locksend.DoWork();
        }

        /// <summary>
        /// Stores the exchange's owner, files path, session, callback and mode in fields that
        /// ActivateCallBackFunction and later rounds read, so a new send on the same instance
        /// replaces them.
        /// </summary>
        public void UpdateAndSendRequestAfterLock(string RequestToSend,
                                               bool Async,
                                               RequestCallback CallbackFunction,
                                               string sessionID,
                                               string filesPath,
                                               Form owner)
        {
            this.m_owner = owner;
            this.m_distributionFilesPath = filesPath;
            this.SessionId = sessionID;
            this.m_requestCallback = CallbackFunction;
            this.m_isAsync = Async;

            // Ampersands are escaped first because AddSessionId and AddRequestId parse the text
            // with LoadXml, which rejects a bare &.
            RequestToSend = HandleAmpersand(RequestToSend);
            RequestToSend = AddSessionId(RequestToSend);
            RequestToSend = AddRequestId(RequestToSend);
            m_requestHash = RequestToSend.GetHashCode();
            clsLogger.log("hash code " + m_requestHash + "is for request " + RequestToSend, clsLogger.LogLevels.Finer);

            SendRequest(RequestToSend, m_isAsync, owner, m_requestCallback);
        }

        /// <summary>
        /// Escapes every &amp; that does not start &amp;gt;, &amp;lt; or &amp;amp; and leaves those
        /// three intact. For example, "a &amp; b &amp;amp; c" becomes "a &amp;amp; b &amp;amp; c";
        /// other entities such as &amp;quot; also get their &amp; escaped.
        /// </summary>
        private string HandleAmpersand(string request)
        {
            string summary = "";
            int start = 0;
            while (true)
            {
                int index = request.IndexOf("&", start);
                if (index == -1)
                {
                    summary += request.Substring(start);
                    return summary;
                }
                string substring = clsUtils.lower(request.Substring(index));
                if (substring.StartsWith("&gt;") || substring.StartsWith("&lt;") || substring.StartsWith("&amp;"))
                {
                    summary += request.Substring(start, index - start) + "&";
                    start = index + 1;
                }
                else
                {
                    summary += request.Substring(start, index - start) + "&amp;";
                    start = index + 1;
                }
            }
        }

        /// <summary>
        /// Process-wide lock state shared by all instances. The boolean is the actual lock and
        /// m_mutex only guards reads and writes of it, so a lock taken on one thread can be
        /// released from another.
        /// </summary>
        private static object m_mutex = new Object();
        private static bool m_mutexLocked = false;
        private static string m_lockerName = null;
        /// <summary>
        /// Takes the shared lock (complete false) or releases it (complete true), but only when
        /// enableLock is true. The callback must be non-null when enabled, since its Target and
        /// Method build the holder name for the logs. A release clears the flag no matter who holds
        /// it. An acquire polls every 500 ms; after more than 60 seconds it logs a warning and
        /// returns without holding the lock, and the caller proceeds anyway.
        /// </summary>
        public static void lockRequests(bool complete, RequestCallback callback, bool enableLock)
        {
            if (!enableLock)
            {
                return;
            }
            string lockerName = callback.Target + "." + callback.Method.Name + "()";
            if (callback.Target is InterfaceProgressRequestDetails)
            {
                InterfaceProgressRequestDetails target = (InterfaceProgressRequestDetails)callback.Target;
                lockerName += " - " + target.ProgressRequestorDescription;
            }

            string operationName = "lock";
            if (complete)
            {
                operationName = "release";
            }
            operationName += " " + lockerName;

            clsLogger.log("start " + operationName, clsLogger.LogLevels.Finer);
            DateTime startTime = DateTime.Now;
            while (true)
            {
                lock (m_mutex)
                {
                    if (complete)
                    {
                        m_mutexLocked = false;
                        m_lockerName = null;
                        break;
                    }
                    if (!m_mutexLocked)
                    {
                        m_mutexLocked = true;
                        m_lockerName = lockerName;
                        break;
                    }
                    clsLogger.log(operationName + " waiting for release from " + m_lockerName,clsLogger.LogLevels.Fine);
                }
                // Sleeping outside the lock block lets a releasing thread enter and clear the
                // flag.
                Thread.Sleep(500);
                TimeSpan timeoutPassed = DateTime.Now - startTime;
                if (timeoutPassed.TotalSeconds > 60.0)
                {
                    clsLogger.log("giving up on wait due to timeout. " + operationName,clsLogger.LogLevels.Warning);
                    break;
                }
            }
            clsLogger.log("done " + operationName, clsLogger.LogLevels.Finer);
        }

        /// <summary>
        /// An id already on the first request element is adopted into RequestId, so later
        /// __progress polls from GetNextRequest reuse it. Otherwise the current RequestId is added
        /// and the document is serialized again; with no request element the text is returned
        /// untouched.
        /// </summary>
        private string AddRequestId(string RequestToSend)
        {
            XmlDocument xmlRequest = new XmlDocument();
            xmlRequest.LoadXml(RequestToSend);
            XmlNode request = xmlRequest.SelectSingleNode("//request");
            if (request == null)
            {
                return RequestToSend;
            }
            XmlAttribute id = request.Attributes["id"];
            if (id != null)
            {
                RequestId = id.Value;
                return RequestToSend;
            }
            id = xmlRequest.CreateAttribute("id");
            id.Value = RequestId;
            request.Attributes.Append(id);
            string newRequestToSend = xmlRequest.OuterXml;
            return newRequestToSend;
        }

        /// <summary>
        /// An existing session-id element is kept unless its text starts with "%", which marks a
        /// placeholder. For example, "&lt;session-id&gt;%s%&lt;/session-id&gt;" is removed and a
        /// new element holding SessionId is appended to the first request element. With no stored
        /// session, or no request element, the text is returned as given.
        /// </summary>
        private string AddSessionId(string RequestToSend)
        {
            if (SessionId == null || SessionId.Length == 0)
            {
                return RequestToSend;
            }
            XmlDocument xmlRequest = new XmlDocument();
            xmlRequest.LoadXml(RequestToSend);
            XmlNode session = xmlRequest.SelectSingleNode("//session-id");
            string sessionValue;
            if (session != null)
            {
                sessionValue = session.InnerText;
                if (sessionValue == null || !sessionValue.StartsWith("%"))
                {
                    return RequestToSend;
                }
                session.ParentNode.RemoveChild(session);
            }
            XmlNode request = xmlRequest.SelectSingleNode("//request");
            if (request == null)
            {
                return RequestToSend;
            }

            XmlNode sessionNew = xmlRequest.CreateElement("session-id");
            sessionNew.InnerText = SessionId;

            request.AppendChild(sessionNew);
            string newRequestToSend = xmlRequest.OuterXml;
            return newRequestToSend;
        }

        /// <summary>
        /// Handles the response held in Response. The checks run in a fixed order and the first
        /// match wins: error, next step, OS query, free-space query, restart, user action,
        /// progress. Branches that build a follow-up leave it in strRequest, which is sent with the
        /// exchange's stored mode, owner and callback. An empty follow-up, or any other branch,
        /// ends the exchange through ActivateRequestDelegate.
        /// </summary>
        protected override void ActivateCallBackFunction(string serviceId)
        {
            // Mono answers InvokeRequired false on other threads while a form that has its window is still being
            // created and loaded (Windows queues a call to it until Load has run): an answer that comes sooner waits,
            // so that its callback and its message boxes run on the form's thread.
            for (int wait = 0; m_isAsync && m_owner != null && m_owner.IsHandleCreated && !m_owner.InvokeRequired && !m_owner.IsDisposed && wait < 100; wait++)
            {
                // At most 100 waits of 100 ms, about 10 seconds.
                Thread.Sleep(100);
            }
            if (this.m_directDelegate)
            {
                // Skips every check below, error dialogs included.
                ActivateRequestDelegate();
                return;
            }

            string strRequest = "";
            XmlDocument doc;
            try
            {
                doc = new XmlDocument();
                doc.LoadXml(this.Response);
            }
            catch (Exception ex)
            {
                clsLogger.log("error in response", clsLogger.LogLevels.Severe, ex);
                // Even unparsable text goes to the callback, so the lock is released and the
                // caller learns the exchange has ended.
                clsMessage.ShowError("UPDATE_10047", new string[] { }, m_owner);
                ActivateRequestDelegate();
                return;
            }

            if (HasError(doc))
            {
                clsLogger.log("response error:\n" + this.Response, clsLogger.LogLevels.Warning);
                // The error handler interacts with the user and returns the next request, or "" to
                // end the exchange.
                strRequest = clsRequestErrorHandler.clsRequestErrorHandler.GetUserResponse(this.Response, SessionId, m_owner);
            }
            else if (HasNextStep(doc))
            {
                XmlNode nextStepAttrib = doc.SelectSingleNode("//response").Attributes.GetNamedItem("__next_step");
                // Returns without calling ActivateRequestDelegate, so the callback does not run
                // and the lock is left as it is while the application exits.
                if (this.m_closeGuiByResponse && nextStepAttrib.InnerText == "close-gui")
                {
                    System.Windows.Forms.Application.ExitThread();
                    System.Windows.Forms.Application.Exit();
                    return;
                }
                else
                {
                    // Any other next step, or close-gui when it has been overridden, is left to
                    // the caller's callback.
                    ActivateRequestDelegate();
                    return;
                }
            }
            else if (GetOs.isRelavant(doc))
            {
                strRequest = GetOs.handle(SessionId, m_owner);
            }
            else if (GetFreeSpace.isRelavant(doc))
            {
                strRequest = GetFreeSpace.handle(SessionId, m_owner);
            }
            else if (ActionRestart.isRelavant(doc))
            {
                strRequest = ActionRestart.handle(SessionId, m_owner);
                // After the restart reply is built, UpdateTomcatSession runs before that reply is
                // sent.
                UpdateTomcatSession();
            }
            else if (HasUserAction(doc))
            {
                // A new clsRequestFiles handles each round; the progress callback and this
                // instance go with it, and m_filesInfo carries state between rounds.
                clsRequestFiles.clsRequestFiles files = new clsRequestFiles.clsRequestFiles();
                files.RequestLogLevel = RequestLogLevel;
                strRequest = files.GetUserActionResponse(this.Response, SessionId, m_distributionFilesPath, m_alternateDistributionFolder, ref m_filesInfo,
                        this.m_openConnection, m_owner, m_progressCallback, this, this.m_serverName);
            }
            else if (HasProgress(doc))
            {
                ActivateProgressDelegate();
                // The progress callback runs first in either case. Progress at step 3 out-of 5
                // then yields a __progress poll, while 5 out-of 5 yields null and ends the
                // exchange.
                strRequest = GetNextRequest(doc);
                if (strRequest == null)
                {
                    ActivateRequestDelegate();
                    return;
                }
            }
            else
            {
                ActivateRequestDelegate();
                return;
            }

            if (strRequest != "")
            {
                SendRequest(strRequest, m_isAsync, m_owner, m_requestCallback);
            }
            else
            {
                ActivateRequestDelegate();
            }
        }

        private void ActivateProgressDelegate()
        {
            if (m_progressCallback != null)
            {
                if (m_owner != null && m_owner.InvokeRequired)
                {
                    // EndInvoke blocks this thread until the callback has run on the owner's
                    // thread, so the next poll is not sent before the UI has shown this step.
                    m_owner.EndInvoke(m_owner.BeginInvoke(m_progressCallback, new object[] { Response }));
                }
                else
                {
                    m_progressCallback(Response);
                }
            }
        }

        private void ActivateRequestDelegate()
        {
            // The lock is released before the callback runs. Otherwise a callback that starts a
            // new locked request would wait up to 60 seconds on the lock its own exchange still
            // holds.
            clsProgressRequest.lockRequests(true, m_requestCallback, LockParallelRequests); 
            if (m_requestCallback != null)
            {
                // Unlike the progress path, this also requires a created handle; otherwise the
                // callback runs on the current thread.
                if (m_owner != null && m_owner.InvokeRequired && m_owner.IsHandleCreated)
                {
                    m_owner.EndInvoke(m_owner.BeginInvoke(m_requestCallback, new object[] { Response }));
                }
                else
                {
                    m_requestCallback(Response);
                }
            }
        }

        /// <summary>
        /// True only when an error element has a code child whose text is not "0". An error without
        /// a code counts as no error, the same rule UiMessage uses.
        /// </summary>
        public static bool HasError(XmlDocument ddResponse)
        {
            XmlNode error = ddResponse.SelectSingleNode("//error");
            if (error != null)
            {
                XmlNode code = error.SelectSingleNode("code");
                if (code != null)
                {
                    if (code.InnerText != "0")
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool HasNextStep(XmlDocument ddResponse)
        {
            if (ddResponse.SelectSingleNode("//response") != null && ddResponse.SelectSingleNode("//response").Attributes.GetNamedItem("__next_step") != null)
            {
                return true;
            }
            return false;
        }

        private bool HasUserAction(XmlDocument ddResponse)
        {
            if (ddResponse.SelectSingleNode("//user-action") != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The progress element must be a direct child of the first response element.
        /// </summary>
        private bool HasProgress(XmlDocument ddResponse)
        {
            XmlNode response = ddResponse.SelectSingleNode("//response");
            if (response == null)
            {
                return false;
            }
            if (response.SelectSingleNode("progress") == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends synchronously with no files path. On success, SessionStartCallback stores the
        /// returned session-id in SessionId for later sends.
        /// </summary>
        public void StartSessionSynchronized(Form owner)
        {
            string strRequest = "<requests><request type='__session_start'></request></requests>";
            SendProgressRequest(strRequest, false, this.SessionStartCallback, null, owner);
        }

        private void SessionStartCallback(string Response)
        {
            XmlDocument xmlResponse = new XmlDocument();
            xmlResponse.LoadXml(Response);
            XmlNode xnSession = xmlResponse.SelectSingleNode("//session-id");
            if (xnSession == null)
            {
                // A response without a session-id element is treated as a failure.
                throw new Exception("missing session in response");
            }

            SessionId = xnSession.InnerText;
        }

        public void setAlternateDistributionFolder(string folder)
        {
            m_alternateDistributionFolder = folder;
        }

        /// <summary>
        /// Returns null when there is no response element or its step is complete. Both
        /// progress/step/current and out-of must exist and hold whole numbers; otherwise the
        /// InnerText access or long.Parse throws.
        /// </summary>
        public string GetNextRequest(XmlDocument responseDocument)
        {
            XmlNode response = responseDocument.SelectSingleNode("//response");
            if (response == null)
            {
                return null;
            }
            long current = long.Parse(response.SelectSingleNode("progress/step/current").InnerText);
            long outOf = long.Parse(response.SelectSingleNode("progress/step/out-of").InnerText);
            if (current >= outOf)
            {
                return null;
            }
            // The poll reuses this exchange's RequestId and SessionId. It is sent as built,
            // without the ampersand, session and id steps of a first send.
            string nextRequest = "<root><request id=\"" + RequestId + "\" type=\"__progress\">"
                    + "<session-id>" + SessionId + "</session-id></request></root>";
            return nextRequest;
        }
    }
}

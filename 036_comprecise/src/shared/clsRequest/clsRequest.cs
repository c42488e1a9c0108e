/*
 * Sends one HTTP POST to a fixed connection string, adds headers taken from a request metadata
 * object and passes the response text to a callback. The SendRequest overloads record the callback
 * and an optional owner form, then the core overload builds a clsHTTPRequest, subscribes to its
 * ready event and sends. When the event fires, the response and its headers are stored in fields,
 * and ActivateCallBackFunction passes the response on, on the owner form's thread if one was
 * given. Callback, owner and response are instance fields, so each send overwrites what the one
 * before left.
 */
using System;
using System.Security.Cryptography;
using System.Net;

using com.precise.shared.logger;
using System.Windows.Forms;

namespace com.precise.shared.clsRequest
{
    public class clsRequest
    {

		#region Class Variables
        private string strOpenConnection;
        /// <summary>
        /// Protected so that subclasses overriding ActivateCallBackFunction can reach it; when it
        /// is null the response is only stored.
        /// </summary>
        protected RequestCallback Callback;
        private string strRequest;
        private string strResponse;
        private clsRequestMetaData.clsRequestMetaData m_metaData;
        private System.Net.WebHeaderCollection clWebHeader;
        private bool blnIgnoreError;
        /// <summary>
        /// Handed to clsHTTPRequest.SendRequest on every send.
        /// </summary>
        public bool LockParallelRequests = true;
        /// <summary>
        /// Set only by the overloads that take an owner form, and kept for later sends that don't
        /// pass one.
        /// </summary>
        private Form winOwner = null;
        private com.precise.shared.logger.clsLogger.LogLevels logLevel = com.precise.shared.logger.clsLogger.LogLevels.Fine;
        #endregion
        
        public clsRequest(string OpenConnection, clsRequestMetaData.clsRequestMetaData RequestMetaData)
        {
            strOpenConnection = OpenConnection;
            m_metaData = RequestMetaData;
        } // clsRequest

        public void SendRequest(string RequestToSend, bool Async, Form owner, RequestCallback CallbackFunction)
        {
            // A null callback clears any callback left from an earlier send, so the response is
            // then only stored in Response.
            if (CallbackFunction == null)
            {
                Callback = null;
            }
            else
            {
                Callback = new RequestCallback(CallbackFunction.Invoke);
            }

            SendRequest(RequestToSend, Async, owner);
        }

        /// <summary>
        /// Leaves winOwner as an earlier owner overload set it, so the callback may still run on
        /// that form's thread.
        /// </summary>
        public void SendRequest(string RequestToSend, bool Async, RequestCallback CallbackFunction)
        {
            Callback = new RequestCallback(CallbackFunction.Invoke);

            SendRequest(RequestToSend, Async);
        }

        public void SendRequest(string RequestToSend, bool Async)
        {
            try
            {
                strRequest = RequestToSend;
                clsHTTPRequest httpRequest = new clsHTTPRequest(); //Send HTTP Request
                httpRequest.RequestLogLevel = logLevel;
                httpRequest.IgnoreError = blnIgnoreError;
                httpRequest.OnReadyStatusChange += new clsHTTPRequest.ResultHandler(HttpRequest_OnReadyStatusChange);
                // Async goes straight to Open. The handler is attached just above and the headers
                // are set just below, both before the request is sent.
                httpRequest.Open("POST", strOpenConnection, Async);
                //Assembly the request header
                CreateRequestHeader(m_metaData, httpRequest);
                httpRequest.SendRequest(RequestToSend, LockParallelRequests);
            }
            catch (Exception Ex)
            {
                // Failures are logged at Warning level and rethrown unchanged, so the caller still
                // gets the original exception.
                clsLogger.log("Exception occur in clsRequest, SendRequest function. ",clsLogger.LogLevels.Warning, Ex);
                throw;
            }
        } // SendRequest

        public void setServiceId(string serviceId)
        {
            m_metaData.setServiceId(serviceId);
        }

        public void UpdateTomcatSession()
        {
            m_metaData.UpdateTomcatSession();
        } // UpdateTomcatSession

        private void CreateRequestHeader(clsRequestMetaData.clsRequestMetaData RequestMetaData, clsHTTPRequest httpRequest)
        {
            try
            {
                foreach (string strKey in RequestMetaData.GetHeaderRequest().Keys)
                {
                    string strTemp = (string)RequestMetaData.GetHeaderRequest()[strKey];
                    // Headers with an empty value are left out of the request.
                    if (strTemp != "")
                    {
                        httpRequest.SetRequestHeader(strKey, strTemp);
                    }//end if
                }//end foreach
            }
            catch (Exception Ex)
            {
                clsLogger.log("Exception occur in clsRequest, CreateRequestHeader function. ", clsLogger.LogLevels.Warning, Ex);
                throw;
            }
        } // CreateRequestHeader

        void HttpRequest_OnReadyStatusChange(string result, string serviceId, System.Net.WebHeaderCollection header)
        {
            try
            {
                this.strResponse = result;
                this.clWebHeader = header;
            }
            catch (Exception Ex)
            {
                strResponse = "";
                clsLogger.log("Exception occur in clsRequest, HttpRequest_OnReadyStatusChange function. ", clsLogger.LogLevels.Warning, Ex);
            }
            finally
            {
                // This runs in finally so the callback fires even when storing the reply fails, in
                // which case Response is empty.
                ActivateCallBackFunction(serviceId);
            }
        } // HttpRequest_OnReadyStatusChange

        public void SendRequest(string RequestToSend, bool Async, Form owner)
        {
            this.winOwner = owner;

            SendRequest(RequestToSend, Async);
        }

        protected virtual void ActivateCallBackFunction(string serviceId)
        {
            try
            {
                if (Callback != null)
                {
                    if (winOwner != null)
                    {
                        // Control.Invoke runs the callback on the owner form's UI thread and waits
                        // for it, so the callback can update that form's controls directly.
                        winOwner.Invoke(Callback, new object[] { Response });
                    }
                    else
                    {
                        Callback(Response);
                    }
                }
            }
            catch (Exception Ex)
            {
                clsLogger.log("Exception occur in clsRequest, ActivateCallBackFunction function. ", clsLogger.LogLevels.Warning, Ex);
                throw;
            }
        } // ActivateCallBackFunction

        public bool IgnoreError
        {
            get {return blnIgnoreError;}
            set {blnIgnoreError = value;}
        } // IgnoreError

        public string Response
        {
            get {return strResponse;}
        } // Response

        public System.Net.WebHeaderCollection GetResponseHeader
        {
            get { return clWebHeader; }
        } // GetResponseHeader

        public com.precise.shared.logger.clsLogger.LogLevels RequestLogLevel
        {
            get{ return logLevel;}
            set { logLevel = value;}
        }

        /// <summary>
        /// Every callback must match this signature; it receives the stored response text.
        /// </summary>
        public delegate void RequestCallback(string Response);
    }//end Request
}//end namespace

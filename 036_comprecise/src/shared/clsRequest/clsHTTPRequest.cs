using System;
using System.IO;
using com.precise.shared.logger;
using System.Net;

namespace com.precise.shared.clsRequest
{
    /// <summary>
    /// Wraps one WebRequest: Open configures it, SetRequestHeader adds headers, and SendRequest
    /// posts the body. The result or an error XML arrives in Response and OnReadyStatusChange.
    /// </summary>
    public class clsHTTPRequest 
    {
        public delegate void ResultHandler(string result, string serviceId, System.Net.WebHeaderCollection header);

        /// <summary>This event is fired when the response is ready.</summary>
        public event ResultHandler OnReadyStatusChange;

        public clsLogger.LogLevels RequestLogLevel = clsLogger.LogLevels.Fine;
        public const string SEND_ERROR = "99";
        /// <summary>
        /// When true, failures yield an empty response instead of an error XML.
        /// </summary>
        public bool IgnoreError = false; //used when call to provider occures (prevents popus on the screen)

        private WebRequest m_webRequest = null; // HttpWebRequest
        private WebHeaderCollection m_header;
        private string m_response;
        private bool bAsync;
        /// <summary>
        /// Static, so every instance in the process shares one send lock.
        /// </summary>
        private static object thisLock = new object();

        /// <summary>Use this method to configure the HTTP request.</summary>
        /// <param name="method">HTTP method. The possible values are:"POST","GET"</param>
        /// <param name="sOpenConnection">The URL to send this request to.</param>
        /// <param name="Async">Determines whether or not the request is performed asynchronously. </param>
        public void Open(string method, string sOpenConnection, bool Async)
        {
            OpenConnection(sOpenConnection, method);
            bAsync = Async;

        }

        /// <summary>Send a request header you define. You must call this method only after calling "Open" method</summary>
        /// <param name="headerName">A string that specifies the header name.</param>
        /// <param name="headerValue">A string that specifies the header value.</param>
        public void SetRequestHeader(string headerName, string headerValue)
        {
            // Must follow Open, otherwise m_webRequest is null.
            if (headerName == null)
                throw new Exception("invalid null header name");
            if (headerValue == null)
                throw new Exception("invalid null header value for " + headerName);

            try
            {
                m_webRequest.Headers.Add(headerName, headerValue);
            }
            catch (Exception ex)
            {
                throw new com.precise.shared.i3exception.clsI3Exception("set request header failed", ex);
            }
        }

        /// <summary>Send the request. </summary>
        /// <param name="body">content</param>
        /// <param name="lockParallelRequests">At the same time we can have only one send request. 
        /// If lockParallelRequests = true, the second request will wait until the first is complete</param>
        public void SendRequest(string body, bool lockParallelRequests)
        {
            try
            {
                if (bAsync)
                {
                    // Async mode runs send on a thread pool delegate. Exceptions there go to
                    // errorHandler, not to the caller, and the result only arrives through the
                    // event.
                    AsyncClientCall acc = new AsyncClientCall(send);
                    acc.BeginInvoke(body, lockParallelRequests, null, null);
                    return;
                }
                else
                {
                    send(body, lockParallelRequests);
                }
            }
            catch (Exception e)
            {
                throw new com.precise.shared.i3exception.clsI3Exception("Error at clsRequest, SendRequest function", e);
            }
        }

        private void send(string strReq, bool lockParallelRequests)
        {   
            //if we want to perform the requests in sequence
            lockParallelRequests = true;
            try 
            {
                if (lockParallelRequests)
                {
                    lock (thisLock)
                    {
                        sendWithoutLock(strReq);
                    }
                }
                else
                {
                    sendWithoutLock(strReq);
                }

                if (OnReadyStatusChange != null)
                {
                    // The service id is the request's "target" header; null if it was never set.
                    string serviceID =m_webRequest.Headers["target"]; 
                    clsLogger.log("Response text from service id (" + serviceID + ") :\n" + m_response, RequestLogLevel);
                    OnReadyStatusChange(m_response, serviceID, m_header);
                }

            }
            catch (Exception e) // unable to connect exception is here
            {
                // Failures do not throw; they are reported as a response through errorHandler. A request whose
                // thread is aborted (the process exiting) has no answer to report.
                if ((System.Threading.Thread.CurrentThread.ThreadState & System.Threading.ThreadState.AbortRequested) == 0)
                    errorHandler(e); 
            }
        }

        private void sendWithoutLock(string strReq) 
        {
            WriteToLog(strReq);
            // The body is sent as UTF-8. A request can be sent only once, so each send needs a new
            // Open.
            Stream strm = m_webRequest.GetRequestStream();
            byte[] requestBytes = System.Text.Encoding.UTF8.GetBytes(strReq);
            strm.Write(requestBytes, 0, requestBytes.Length);
            strm.Flush();
            strm.Close();


            // Non-2xx statuses throw WebException here and end up in errorHandler.
            HttpWebResponse response = (HttpWebResponse)m_webRequest.GetResponse();
            m_header = response.Headers;
            Stream responseStream = response.GetResponseStream();
            StreamReader reader = new StreamReader(responseStream);
            m_response = reader.ReadToEnd();
            reader.Close();
            response.Close();
        }

        /// <summary>Returns the response content</summary>
        public string Response
        {
            get { return m_response; }
        }


        #region Local Methods

        private void WriteToLog(string strReq)
        {
            string requestHeader = "";
            if (m_webRequest != null)
            {
                // The substring drops the last 4 characters of the header dump, which are the two
                // trailing CRLF pairs. This assumes at least one header has been set.
                requestHeader = "\r\nRequest connection string: " + m_webRequest.RequestUri.ToString() +
                    "\r\nRequest method: " + m_webRequest.Method.ToString() +
                    "\r\nRequest Header:\r\n" + m_webRequest.Headers.ToString().Substring(0, m_webRequest.Headers.ToString().Length - 4);
                           
            }
            clsLogger.log("Request details" + requestHeader + "\r\nRequest text  : " + strReq, RequestLogLevel);
        }
            
        private void OpenConnection(string strOpenConnection, string strMethod)
        {
            //create a webrequest with url
           
            try
            {
                m_webRequest = com.precise.shared.utils.clsUtils.CreateWebRequest(strOpenConnection);
                m_webRequest.Method = strMethod;                
                // Cache is bypassed so each call reaches the service.
                m_webRequest.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                // 3,600,000 ms, one hour. The read/write timeout below matches it, so long server
                // operations are not cut off mid-stream.
                m_webRequest.Timeout = 60 * 60 * 1000; //1h
                if (m_webRequest is HttpWebRequest)
                {
                    HttpWebRequest httpRequest = (HttpWebRequest)m_webRequest;
                    httpRequest.ReadWriteTimeout = m_webRequest.Timeout;
                }

            }
            catch (Exception e)
            {
                throw new com.precise.shared.i3exception.clsI3Exception("Error at clsRequest, OpenConnection function", e);
            }
        }        
        

        #region
        private delegate void AsyncClientCall(string strRequest, bool lockRequests);
        #endregion
        private void errorHandler(Exception ex)
        {
            // Error code 99 is used. The exception message is inserted XML-escaped into both the
            // description and the attribute value.
            if (IgnoreError == true) m_response = "";
            else
                m_response = "<response><error><code>" + SEND_ERROR + "</code><description>" + System.Security.SecurityElement.Escape(ex.Message) + 
                    "</description><parameters><parameter name='details' value='" + System.Security.SecurityElement.Escape(ex.Message) + "'/></parameters></error></response>";

            clsLogger.log("Exception occur in clsHTTPRequest", clsLogger.LogLevels.Warning, ex);
            // Listeners receive m_response and an empty service id. m_header still holds the
            // previous response's headers.
            if (this.OnReadyStatusChange != null)
                this.OnReadyStatusChange(m_response, "", m_header);
        }

        #endregion
}
}

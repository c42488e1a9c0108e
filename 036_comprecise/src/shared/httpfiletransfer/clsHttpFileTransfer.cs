namespace com.precise.shared.httpfiletransfer
{
    using System;
    using System.Windows.Forms;
    using System.IO;
    using System.Net;
    using com.precise.shared.clsRequest.clsRequestMetaData;
    using com.precise.shared.utils;
    using com.precise.shared.logger;
    using com.precise.shared.message;
    using com.precise.shared.resource;

    /// <summary>
    /// Contains all file transfer related methods
    /// </summary>
        public class clsHttpFileTransfer
        {
                      public const String SERVLET_URL = "/i3/servlet/com.gardetec.gui.website.CommunicationServlet";
         private static bool m_notified = false;

        private delegate void SendFromFileDelegate(String strFileToSend, String strReq);
        private delegate bool SimpleFileTransferDelegate(Form caller, String server, int port, String protocol,
                                                         String LocalFilePath, CompleteCallback completeCallback,
                                                         String SaveAsFileName);

        public delegate void CompleteCallback(bool success);

        //Progress bar callback

        /// <summary>
        /// File transfer callback
        /// </summary>
        /// <param name="iProgress"></param>
        public delegate void ProgressHttpFileTransferCallback(int iProgress);

        private HttpWebRequest m_request;
        private String m_responseText;
        
        //Progress
        private ProgressHttpFileTransferCallback m_progressCallback;
        private CompleteCallback m_completeCallback = null;

        /// <summary>
        /// Minimum rate in bytes per second (800 * 256 = 204800). getTransferRatePerSecond divides
        /// bytes by whole seconds, so the two values are compared in the same unit.
        /// </summary>
        private const int REQUIRED_RATE = 800 * 256;
        private DateTime m_startupTime;
        private long m_bytesWritten = -1;
        private Form m_form;
        private String m_server;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="caller"></param>
        /// <param name="server"></param>
        public clsHttpFileTransfer(Form caller, String server)
        {
            m_form = caller;
            m_server = server;
        }
             /// <summary>
        /// For Client side only. Do not use in the server side
        /// </summary>
        /// <param name="caller">The screen that called this method. If specified error message will appear
        /// in the center of this window</param>
        /// <param name="server"></param>
        /// <param name="port"></param>
        /// <param name="protocol"></param>
        /// <param name="LocalFilePath">File to be submitted to the server</param>
        /// <param name="completeCallback">If specified the function body will be excecuted on completion.
        /// The call back has 1 arg of type bool</param>
        /// <param name="SaveAsFileName"></param>
        /// <returns></returns>
        public static bool SimpleFileTransfer(Form caller, String server, int port, String protocol,
                                              String LocalFilePath, CompleteCallback completeCallback,
                                              String SaveAsFileName)
        {
            clsLogger.log("Transferring file to server. Local path: " + LocalFilePath,
                          clsLogger.LogLevels.Info);

            // The worker runs on a thread-pool thread through the delegate's BeginInvoke. The
            // outcome depends on whether a callback was given.
            SimpleFileTransferDelegate b = new SimpleFileTransferDelegate(SimpleFileTransferWorker);
            IAsyncResult res = b.BeginInvoke(caller, server, port, protocol, LocalFilePath, completeCallback, SaveAsFileName,
                                    null, null);

            // With no callback the caller blocks here and gets the worker's result. With a
            // callback this method returns false at once, and the result arrives through the
            // callback instead.
            if (completeCallback == null)
            {
                bool result = b.EndInvoke(res);
                return result;
            }
            return false;
        }

        private static bool SimpleFileTransferWorker(Form caller, String server, int port, String protocol,
                                              String LocalFilePath, CompleteCallback completeCallback,
                                              String SaveAsFileName)
        {

            clsHttpFileTransfer ftc = new clsHttpFileTransfer(caller, server);
            String u = protocol + "://" + server + ":" + port + SERVLET_URL;
            // Only the part after the last backslash is kept. A path with no backslash is used
            // whole, because LastIndexOf returns -1 and the substring starts at 0.
            String remoteFilePath = LocalFilePath.Substring(LocalFilePath.LastIndexOf("\\") + 1);

            ftc.m_completeCallback = completeCallback;
            ftc.Open("POST", u);

            ftc.SetHeader("SAVEFILE", "true");

            ftc.SetHeader("DEBUG", "false");

            ftc.SetHeader("TIMEOUT", "3600");

            ftc.SetHeader("PRODUCTNAME" ,"IN/FP");

            ftc.SetHeader("FILENAME", SaveAsFileName);

            //add tomcat session id to cookie. for security.
            ftc.SetHeader("cookie","JSESSIONID="+clsRequestMetaData.TomcatSessionID);

            ftc.SendFromFile(LocalFilePath, "");

            bool result = clsMessage.ShowErrorIfRequired(ftc.ResponseText, caller);
            if (completeCallback != null)
            {
                // The callback runs on the worker thread, not the UI thread; result is true when an
                // error was shown.
                completeCallback(!result);
            }
            return result;
        }

        

        /// <summary>
        /// Sets the call back for file transfer to server
        /// </summary>
        /// <param name="funcProgress"></param>
        public void SetProgreesCallBack(ProgressHttpFileTransferCallback funcProgress)
        {
            this.m_progressCallback = new ProgressHttpFileTransferCallback(funcProgress);
        }

        /// <summary>
        /// Activates the progress bar
        /// Move the precise bar by the Amount you specify
        /// </summary>
        /// <param name="iProgress">amout to march</param>
        private void ActivateProgress(int iProgress)
        {
            //If progress delegate was set Create it
            if (m_progressCallback != null)
            {
                m_progressCallback(iProgress);
            }
        }

        /// <summary>
        /// Initializes the request specifying its method and URL
        /// 
        /// </summary>
        /// <param name="strMethod">GET or POST</param>
        /// <param name="strURL">URL of the remote server</param>
        public void Open(String strMethod, String strURL)
        {

            if (strMethod == null || strMethod == "")
            {
                throw new ArgumentNullException("Method must be supply");
            }

            if (strURL == null || strURL == "")
            {
                throw new ArgumentNullException("URL must be supply");
            }
            
            m_request = (HttpWebRequest)clsUtils.CreateWebRequest(strURL);
            // With write buffering off, the request body streams straight to the server.
            // ContentLength must therefore be set before GetRequestStream is called, which
            // SendFromStream does.
            m_request.AllowWriteStreamBuffering = false;
            
            m_request.Method = strMethod;
            m_request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);

            //default timeout of 1 hour
            m_request.Timeout = 3600 * 1000;
            
        }

        /// <summary>
        /// Adds header to the request
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="strValue"></param>
        public void SetHeader(String strKey, String strValue)
        {
            m_request.Headers.Add(strKey, strValue);
        }

        /// <summary>
        /// Sends file to remote server
        /// </summary>
        /// <param name="strFileToSend">Input file name</param>
        /// <param name="strReq">String containing headers</param>
        public void SendFromFile(String strFileToSend, String strReq)
        {
           debug("send from file");
           SendFromFileDelegate b = new SendFromFileDelegate(SendFromFileWorker);
            // The upload runs on a separate thread so this thread can sample the rate about once a
            // second while it waits.
            IAsyncResult res = b.BeginInvoke(strFileToSend, strReq,
                                    null, null);

            while (!res.IsCompleted)
            {
                debug("waiting for delegate");
                res.AsyncWaitHandle.WaitOne(1000,false);
                long rate = getTransferRatePerSecond();
                debug("rate is " + rate);
                
                //no need to check the rate yet
                if (rate == -1) continue;
                    
                else if (rate > REQUIRED_RATE ) continue;

                debug("show warning");
                // This may be reached on every poll while the rate stays low. ShowWarning itself
                // limits the dialog to once per process, because m_notified is static.
                ShowWarning(strFileToSend, rate);
                
            }
            
            // EndInvoke rethrows any exception the worker raised. SendFromStream rethrows after
            // showing its error, so that exception reaches the caller here.
            b.EndInvoke(res);

        }

        private void ShowWarning(String fileName, long transferRate)
        {
           debug("notified is " + m_notified);

           if (m_notified) return;

           m_notified = true;
           String server = m_server;
               
            if (server.Equals("localhost")){
               server = System.Net.Dns.GetHostName();
            }

            clsMessage m = new clsMessage();
            ListView list = new ListView();
            list.Items.Add(clsResource.GetRes("ABORT"), "ABORT");
            list.Items.Add(clsResource.GetRes("IGNORE"), "IGNORE");
            
            String topTitle = clsResource.GetText("TopTitle");
            String error = clsResource.GetText("CommunicationRate", fileName, server,
                                                Convert.ToString(transferRate),
                                                Convert.ToString(REQUIRED_RATE));
            clsLogger.log(error,clsLogger.LogLevels.Warning);
            String response = m.Show(error, topTitle, list, MessageBoxExIcon.Error, m_form);

            debug("response is " + response);
            if (response != null && response.Equals("IGNORE")) return;
            

            // Any answer other than IGNORE, including a null response, ends the whole application
            // rather than just this transfer.
            Application.Exit();
        }
        

        private void SendFromFileWorker(String strFileToSend, String strReq)
        {
            Stream inputStream = File.OpenRead(strFileToSend);
            long length = inputStream.Length;
            SendFromStream(inputStream, length, strReq);
        }
        

        /// <summary>
        /// Sends file to remote server
        /// </summary>
        /// <param name="inputStream">Input file we want to send</param>
        /// <param name="length"></param>
        /// <param name="strReq">The request to send</param>
        private void SendFromStream(Stream inputStream, long length, String strReq)
        {
            
            debug("send from stream - starting send");
            try
            {
                //Get headers in bytes
                Byte[] headerBytes = System.Text.Encoding.ASCII.GetBytes(strReq);

                //Close the file on remove stream
                m_request.ContentLength = length + headerBytes.Length;
                // The start time and the byte counter are set together. Once m_bytesWritten is no
                // longer -1, the rate check begins timing from this moment.
                m_startupTime = DateTime.Now;
                // The counter starts at the length of the prefix written ahead of the file body.
                m_bytesWritten = headerBytes.Length;
                

                debug("send from stream - bytes set");
                Stream output_stream = m_request.GetRequestStream();

                //Write the header
                output_stream.Write(headerBytes, 0, headerBytes.Length);

                int percent;
                int bytesRead;

                // Chunk size is 4 * 256 * 256 = 262144 bytes.
                byte[] buffer = new byte[4 * 256 * 256];

                debug("send from stream - header done");
                while (inputStream.Position < length)
                {

                    //Get progress
                    percent = (int)((((float)inputStream.Position) / length) * 100);
                    ActivateProgress(percent);
                    int currentByteLocation = (int)inputStream.Position;
                    int bytesToBeRead = (int)(length - currentByteLocation);
                    if (bytesToBeRead > buffer.Length) bytesToBeRead = buffer.Length;
                    // The counter grows by the requested chunk size before the read and write
                    // happen. The rate therefore counts bytes about to be sent, not bytes
                    // confirmed as sent.
                    m_bytesWritten+=bytesToBeRead;
                    //Read the buffer from the input stream
                    bytesRead = inputStream.Read(buffer, 0, bytesToBeRead);


                    output_stream.Write(buffer, 0, bytesRead);
                    output_stream.Flush();

                    debug("send from stream - written " + bytesToBeRead);
                }
                debug("send from stream - closing");
                inputStream.Close();
                inputStream.Dispose();
                //Close the stream
                output_stream.Close();


                //Handle response
                HttpWebResponse response = (HttpWebResponse)m_request.GetResponse();
                Stream strem = response.GetResponseStream();
                StreamReader sr = new StreamReader(strem);

                String responseText = sr.ReadToEnd();
                sr.Close();
                strem.Close();

                //Close the stream
                response.Close();
                m_responseText = responseText;
                clsLogger.log("file transfer response: " + responseText, clsLogger.LogLevels.Fine);
                // On success the callback is given the outcome by the caller once the
                // response text has been checked.

            }
            catch (Exception ex)
            {
                debug("error " + ex.Message);
                clsLogger.log(ex.Message, clsLogger.LogLevels.Warning, ex);
                UiMessage m = new UiMessage(13);
                m.SetParameter("internal", ex.Message);
                clsMessage.ShowError(m, m_form);
                //Notify the form
                if (m_completeCallback != null)
                {
                    m_completeCallback(false);
                }

                // The callback has already received false and the error dialog has been shown. The
                // exception still propagates so that EndInvoke in SendFromFile surfaces it.
                throw;
            }

        }
        private long getTransferRatePerSecond()
        {
            debug("transfer rate check");
            long written = m_bytesWritten;
                
            if (written == -1) 
            {
                debug("written is -1");
                return -1;
            }
            
            TimeSpan timepassed = DateTime.Now - m_startupTime;
            long seconds = (long)timepassed.TotalSeconds;

            // The rate is judged only between 10 and 60 seconds after the body starts. Early
            // samples are ignored, and a slow but long upload is not interrupted after the first
            // minute.
            if (seconds <10 ) 
            {
                debug("no 10 seconds yet");
                return -1;
            }

            if (seconds > 60) 
            {
                debug("more than 60 seconds");
                return -1;
            }
            debug("transfer rate is "+written / seconds);
            // Whole seconds are used. For example, 3000000 bytes after 12 seconds gives 250000,
            // which is above 204800, so no warning is shown.
            return written / seconds;
        }

        public String ResponseText
        {
            get 
            { 
                return m_responseText; 
            }

        }

        private void debug(String message)
        {
        }
    }
}

/*
 * Wraps an FTP connection that first tries a secured handler and, if opening it throws, falls back
 * once to a plain clsAPMFTPHandler built with the same server, user and password. Each constructor
 * picks one caller callback, either progress text or directory entries. The inner handler reports
 * through responseCallback or dirListResponseCallback, which forward only when that callback is
 * set. OpenConnection must be called before transfers or queries, and after a fallback every later
 * call goes to the plain handler. Transfer, query and close errors are logged as warnings and
 * rethrown unchanged.
 */
using System;

using com.precise.shared.Shared;
using com.precise.shared.ftphandler;
using com.precise.shared.apmftphandler;
using com.precise.shared.i3exception;
using com.precise.shared.logger;
using com.precise.shared.apmsecuredftphandler;

namespace com.precise.shared.ftphandler
{
    public class clsFTPHandler
    {
        
        /// <summary>
        /// Credentials are kept so setFTPInstance can rebuild the handler for the fallback.
        /// </summary>
        string strServerName;
        string strPassword;
        string strUserName;

        public delegate void UpdateProgressCallback(String Response);
        public delegate void DirListCallback(string strDirEntry, string strFileName, bool blnIsDir, long lFileSize, string strFileTime);
        IclsFTPHandler ftpHandler;
        /// <summary>
        /// Set on the first failed open; it makes the fallback one-way and lets a second failure
        /// propagate instead of looping.
        /// </summary>
        bool bSwitchFTPReference = false;
        /// <summary>
        /// Result of the fallback open, returned by the outer OpenConnection call.
        /// </summary>
        bool bFallbackOpened = false;

        UpdateProgressCallback ProgressCallback = null;
        DirListCallback dirListCallback = null;

        public clsFTPHandler(string serverName, string user, string password)
        {
            try
            {
                this.strServerName = serverName;
                this.strUserName = user;
                this.strPassword = password;

                ftpHandler = new clsAPMSecuredFTPHandler(serverName, user, password, responseCallback);

            }
            catch (Exception ex)
            {
                throw new clsI3Exception("Error occurred at clsFTPHandler, clsFTPHandler function.", ex);
            }

        }
        /// <summary>
        /// The chained constructor already creates the secured handler with responseCallback, so
        /// setting ProgressCallback afterwards is enough for messages to reach the caller.
        /// </summary>
        public clsFTPHandler(string serverName, string user, string password, UpdateProgressCallback callBack)
            : this(serverName, user, password)
        {
            this.ProgressCallback = callBack;
        }

        /// <summary>
        /// Unlike the other constructors, errors from creating the handler here are not wrapped in
        /// clsI3Exception.
        /// </summary>
        public clsFTPHandler(string serverName, string user, string password, DirListCallback callBack)
        {
            this.strServerName = serverName;
            this.strUserName = user;
            this.strPassword = password;
            this.dirListCallback = callBack;

            ftpHandler = new clsAPMSecuredFTPHandler(serverName, user, password, dirListResponseCallback);

        }
        public void responseCallback(String response)
        {
            if (this.ProgressCallback != null)
            {
                ProgressCallback(response);
            }
        }

        public void dirListResponseCallback(string strDirEntry, string strFileName, bool blnIsDir, long lFileSize, string strFileTime)
        {
            if (this.dirListCallback != null)
            {
                dirListCallback(strDirEntry, strFileName, blnIsDir, lFileSize, strFileTime);
            }
        }
        public bool OpenConnection()
        {
            try
            {
                // A false return without an exception does not trigger the fallback.
                return ftpHandler.OpenConnection();

            }
            catch (Exception ex)
            {
                // Trace: the secured open throws, the flag is set, and setFTPInstance calls
                // OpenConnection again on the plain handler; if that also throws, this branch
                // rethrows it to the caller.
                if (!bSwitchFTPReference)
                {
                    clsLogger.log("Error occurred at clsFTPHandler, OpenConnection function, while trying open secureFTP.", clsLogger.LogLevels.Warning, ex);
                    bSwitchFTPReference = true;
                   
                   
                        setFTPInstance();
                    
                    
                }
                else
                {
                    throw;
                }
            }
            return bFallbackOpened;
        }
        public void TransferFiles(String FileNameToCopy, String localPath, String remotePath)
        {
            try
            {
                ftpHandler.TransferFiles(FileNameToCopy, localPath, remotePath);
                
            }
            catch (Exception ex)
            {
                clsLogger.log("Error occurred at clsFTPHandler, TransferFiles function.", clsLogger.LogLevels.Warning, ex);
                throw;
            }
           
        }
        public void QueryDirectory(String remotePath)
        {
            try
            {
                ftpHandler.QueryDirectory(remotePath);

            }
            catch (Exception ex)
            {
                clsLogger.log("Error occurred at clsFTPHandler, QueryDirectory function.", clsLogger.LogLevels.Warning, ex);
                throw;
            }
        }

        public void CloseConnection()
        {
            try
            {
                ftpHandler.CloseConnection();

               
            }
            catch (Exception ex)
            {
                clsLogger.log("Error occurred at clsFTPHandler, TransferFiles function.", clsLogger.LogLevels.Warning, ex);
                throw;
            }
        }

        /// <summary>
        /// ProgressCallback wins over dirListCallback when both are set; the chosen forwarder is
        /// passed to the plain handler so callers keep getting the same callbacks.
        /// </summary>
        private void setFTPInstance()
        {
            if (this.ProgressCallback == null)
            {
                if (this.dirListCallback == null)
                    ftpHandler = new clsAPMFTPHandler(strServerName, strUserName, strPassword);
                else
                    ftpHandler = new clsAPMFTPHandler(strServerName, strUserName, strPassword, dirListResponseCallback);
            }
            else
            {
                ftpHandler = new clsAPMFTPHandler(strServerName, strUserName, strPassword, responseCallback);
            }
            bFallbackOpened = OpenConnection();
        }
    }
}

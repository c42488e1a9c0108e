/*
 * Runs remote commands through a replaceable handler: it starts with a clsAPMSSHHandler and, if
 * opening that connection fails, switches once to clsAPMTelnetHandler with the same credentials
 * and retries. Callers use OpenConnection, then RunCommand, then CloseConnection, and each call is
 * forwarded to whichever handler telnetHandler holds at that moment.
 */
using System;
using System.Timers;
using com.precise.shared;
using com.precise.shared.clsAPMTelnetHandler;
using com.precise.shared.logger;
using com.precise.shared.i3exception;

namespace com.precise.shared.clsTelnetHandler
{
    /// <summary>
    /// Summary description for clsTelnetHandler.
    /// </summary>
    public class clsTelnetHandler
    {
        #region Constructors

        public clsTelnetHandler(String serverName, String user, String password)
        {
            try
            {
                strServerName = serverName;
                strUserName = user;
                strPassword = password;

                // The responseCallback method reads ProgressCallback only when it is called. So a
                // callback that the four-argument constructor sets after this one has run still
                // gets the messages.
                telnetHandler = new clsAPMSSHHandler.clsAPMSSHHandler(serverName, user, password, responseCallback);

            }
            catch (Exception e)
            {
                throw new clsI3Exception("Error occurred at clsAPMtelnetHandler, clsAPMtelnetHandler function.", e);
            }

        }

        public clsTelnetHandler(String serverName, String user, String password, UpdateProgressCallback callBack)
            : this(serverName, user, password)
        {
            ProgressCallback = callBack;
        }

        #endregion

        public delegate void UpdateProgressCallback(string Response);

        private UpdateProgressCallback ProgressCallback = null;
        /// <summary>
        /// Makes sure the switch to the Telnet handler happens only once; after that, open failures
        /// are rethrown.
        /// </summary>
        private bool bSwitchTelnetReference = false;



        public void responseCallback(string response)
        {
            if (ProgressCallback != null)
            {
                ProgressCallback(response);
            }
        }
        #region private members


        private String strServerName;
        private String strUserName;
        private String strPassword;
        /// <summary>
        /// Saved so that the fallback handler connects with the same timeout.
        /// </summary>
        private int iTimeOut;

        private bool blnWriteToLog = true;

        private Shared.IclsTelnetHandler telnetHandler;
        #endregion

        #region public members
        /// <summary>
        /// if false run command will not write the command it runs
        /// </summary>
        public bool writeToLog
        {
            set { blnWriteToLog = value; }
        }

        /// <summary>
        /// OpenConnection open a Telnet connection with an specific server
        /// </summary>
        /// <param name="timeOut">time to wait for the telnet connection</param>
        /// <returns>true if ok</returns>
        public bool OpenConnection(int timeOut)
        {
            try
            {
                iTimeOut = timeOut;
                return telnetHandler.OpenConnection(timeOut);
            }
            catch (Exception e)
            {
                 // On the first failure the error is logged and the Telnet handler is put in place
                 // and opened, and its result is returned. If that open also fails, the flag is
                 // already set, so the nested call rethrows.
                 if (!bSwitchTelnetReference)
                 {
                     clsLogger.log("Error occurred at clstelnetHandler, OpenConnection function, while trying open secureFTP.", clsLogger.LogLevels.Warning, e);
                     bSwitchTelnetReference = true;
                     return setTelnetInstance();
                 }
                 throw;
            }
        }

        /// <summary>
        /// Run Command on the connected server
        /// </summary>
        /// <param name="strDataToSend"> this parameter will be written to the telnet connection</param>
        /// <returns>returns the response of the remote server</returns>
        public string RunCommand(string strDataToSend)
        {
            try
            {
                // Pushed before every command, because the handler may have been replaced after
                // writeToLog was set.
                telnetHandler.writeToLog = blnWriteToLog;

                return telnetHandler.RunCommand(strDataToSend);
            }
            catch (Exception e)
            {
                clsLogger.log("Error occurred at clstelnetHandler, TransferFiles function.", clsLogger.LogLevels.Warning, e);
                throw;
            }
        }

        /// <summary>
        /// Close a connection if open
        /// </summary>
        public void CloseConnection()
        {
            try
            {
                telnetHandler.CloseConnection();
            }
            catch (Exception e)
            {
                clsLogger.log("Error occurred at clstelnetHandler, TransferFiles function.", clsLogger.LogLevels.Warning, e);
                throw;
            }

        }


        #endregion

        #region private methods

        /// <summary>
        /// this methods is called when open connection via secure failed
        /// </summary>
        private bool setTelnetInstance()
        {
            // The new handler replaces the old one for every later call, and it gets the same
            // progress forwarding.
            telnetHandler = new clsAPMTelnetHandler.clsAPMTelnetHandler(strServerName, strUserName, strPassword, responseCallback);
            return OpenConnection(iTimeOut);
        }
        #endregion
    }
}

/*
 * Runs shell commands on a remote host over an IPWorks Telnet session and returns their output as
 * one string. OpenConnection starts the connection and then polls flags that the data-in event
 * path sets: DataInWorker answers the login and password prompts, sends an echo marker, and takes
 * the marker's return as proof of login. RunCommand adds the same marker to each command and waits
 * until DataInWorker sees it, strips the echoed command and stores what is left in strLastDataIn.
 * The private fields are the only link between the event side and the waiting caller, so only one
 * command can be in flight at a time.
 */
using System;
using nsoftware.IPWorks;
using com.precise.shared.logger;
using com.precise.shared.utils;
using com.precise.shared.i3exception;
using com.precise.shared.resource;
using System.Text.RegularExpressions;
using com.precise.shared.Shared;

namespace com.precise.shared.clsAPMTelnetHandler
{
    /// <summary>
    /// Summary description for clsAPMTelnetHandler.
    /// </summary>
    public class clsAPMTelnetHandler : Shared.IclsTelnetHandler
    {
       #region Constructors
       /// <summary>
       /// Only stores the credentials and wires the component's events; no connection is made until
       /// OpenConnection.
       /// </summary>
       public clsAPMTelnetHandler(String serverName, String user, String password)
            {
            strServerName = serverName;
            strUserName = user;
            strPassword = password;
            PssTelnetCtrl = new Telnet();
            PssTelnetCtrl.About = "";
            PssTelnetCtrl.FirewallPort = 1080;
            PssTelnetCtrl.FirewallType = TelnetFirewallTypes.fwNone;
            PssTelnetCtrl.OnDataIn += new Telnet.OnDataInHandler(this.PssTelnetCtrl_OnDataIn);
            PssTelnetCtrl.OnWill += new Telnet.OnWillHandler(PssTelnetCtrl_OnWill);                    
            PssTelnetCtrl.OnDisconnected += new Telnet.OnDisconnectedHandler(PssTelnetCtrl_OnDisconnected);
            PssTelnetCtrl.OnDo += new Telnet.OnDoHandler(PssTelnetCtrl_OnDo);
            PssTelnetCtrl.OnDont += new Telnet.OnDontHandler(PssTelnetCtrl_OnDont);
            PssTelnetCtrl.OnError += new Telnet.OnErrorHandler(PssTelnetCtrl_OnError);
            PssTelnetCtrl.OnReadyToSend += new Telnet.OnReadyToSendHandler(PssTelnetCtrl_OnReadyToSend);
            PssTelnetCtrl.OnConnected += new Telnet.OnConnectedHandler(PssTelnetCtrl_OnConnected);
            }
        /// <summary>
        /// The callback gets progress text from ActivateUpdateProgressCallbackDelegate; without it,
        /// progress reporting does nothing.
        /// </summary>
        public clsAPMTelnetHandler(String serverName, String user, String password, UpdateProgressCallback callBack)
            : this(serverName, user, password)
        {
            ProgressCallback = callBack;
        }
       #endregion

        #region Delegates definition
        public delegate void UpdateProgressCallback(string Response);

        #endregion
        #region Events handler
        private void PssTelnetCtrl_OnWill(object sender, TelnetWillEventArgs e)
        {
            try
            {
            // When the server offers option 38 with WILL, it is refused by setting DontOption; any
            // error while refusing is swallowed so that negotiation goes on.
            if(e.OptionCode == 38 )
                PssTelnetCtrl.DontOption = 38;

            }
            catch(Exception)
            {
            }
        }
        private void PssTelnetCtrl_OnConnected(object sender, TelnetConnectedEventArgs e)
        {
            clsLogger.log("Entering function PssTelnetCtrl_Connected \nStatusCode='" + e.StatusCode + "'\nDescription: '" + e.Description + "'", clsLogger.LogLevels.Warning);
        }

        private void PssTelnetCtrl_OnReadyToSend(object sender, TelnetReadyToSendEventArgs e)
        {
            clsLogger.log("Entering function PssTelnetCtrl_OnReadyToSend", clsLogger.LogLevels.Warning);
        }

        private void PssTelnetCtrl_OnError(object sender, TelnetErrorEventArgs e)
        {
            // The message is built from resource 365 with the error code and description. It is
            // thrown from inside the event, so it surfaces from whatever call raised the event.
            String strTemp = clsResource.GetText(new string[] { "365", e.ErrorCode.ToString(), e.Description });
            clsLogger.log("Entering function PssTelnetCtrl_OnError \n" + strTemp, clsLogger.LogLevels.Warning);

            throw new clsI3Exception(strTemp);
        }

        private void PssTelnetCtrl_OnDont(object sender, TelnetDontEventArgs e)
        {
            clsLogger.log("Entering function PssTelnetCtrl_Dont \nOptionCode='" + e.OptionCode + "'", clsLogger.LogLevels.Warning);
        }

        private void PssTelnetCtrl_OnDo(object sender, TelnetDoEventArgs e)
        {
            // Every option the server asks this side to enable is declined with WONT, so the
            // session stays on default behaviour.
            PssTelnetCtrl.WontOption = e.OptionCode;
            clsLogger.log("Entering function PssTelnetCtrl_Do \nOptionCode='" + e.OptionCode + "'", clsLogger.LogLevels.Warning);
        }

        private void PssTelnetCtrl_OnDisconnected(object sender, TelnetDisconnectedEventArgs e)
        {
            clsLogger.log("Entering function PssTelnetCtrl_Disconnected", clsLogger.LogLevels.Warning);
        }

            private void PssTelnetCtrl_OnDataIn(object sender,  nsoftware.IPWorks.TelnetDataInEventArgs e)
            {
                try
                {
                    clsLogger.log("Entering function PssTelnetCtrl_DataIn with \n '" + e.Text + "'", clsLogger.LogLevels.Fine);
                    // All received text goes through DataInWorker; any exception from it,
                    // including a failed login, is logged and rethrown wrapped.
                    DataInWorker(e.Text);
                }
                catch (Exception E)
                {
                    clsLogger.log("Error occurred at clsAPMTelnetHandler, PssTelnetCtrl_OnDataIn function.", clsLogger.LogLevels.Warning, E);
                    throw new clsI3Exception("Telnet's input stream has encountered errors.", E);
                }
            }
        #endregion

        #region private members

        private const string TELNET_ECHO_SEND = "\"E\"\"C\"\"H\"\"O\"\"C\"\"H\"\"E\"\"C\"\"K\"";
        /// <summary>
        /// This is the marker searched for in output. Commands send it as separately quoted
        /// letters, so the echoed command line never holds this word in one piece; only the shell's
        /// printed echo does, and that marks the end of a command's output.
        /// </summary>
        private const string TELNET_ECHO_RETURN = "ECHOCHECK";
        private const string TELNET_UNKNOWN_TERMINAL = "UNKNOWN TERMINAL TYPE";
        /// <summary>
        /// 5.5 × 60 × 1000 = 330000 ms, the longest RunCommand waits for the marker.
        /// </summary>
        private const double MAX_WAIT_FOR_ECHO = 5.5 * 60d * 1000d;

        private Telnet PssTelnetCtrl;

        private String strServerName;
        private String strPassword;
        private String strUserName;


        /// <summary>
        /// Set by RetrunRequestCallbackFunction when the marker arrives, and cleared by RunCommand
        /// and OpenConnection before they start waiting.
        /// </summary>
        private Boolean m_readyForNextStep = false;
        private UpdateProgressCallback ProgressCallback = null;

       /// <summary>
       /// The last command's output with line breaks removed; Response returns it.
       /// </summary>
       private string strLastDataIn = "";
        /// <summary>
        /// Switches DataInWorker from answering prompts to collecting output; OpenConnection resets
        /// it.
        /// </summary>
        private bool m_isPasswordSent = false;
        /// <summary>
        /// Output received so far for which no marker has come yet. It is put in front of the next
        /// chunk, so a marker split across two chunks is still found.
        /// </summary>
        private string m_lastDataInWithoutEcho = "";
        /// <summary>
        /// The running command's text, removed from the collected output because the terminal
        /// echoes it back.
        /// </summary>
        private string strActionCommand = "";

        //TELNETMONITORINGLOADING
        private bool bTelnetLogin = false; 
        /// <summary>
        /// This flag and bTelnetLogin are the login outcome that OpenConnection polls.
        /// </summary>
        private bool bTelnetLoginFailed = false; 
        private bool blnWriteToLog = true;

        #endregion

        #region private methods
        private void DataInWorker(string text)
        {
            // Before the password goes out, each chunk is searched on its own for the prompts,
            // ignoring case. A chunk with neither prompt is dropped.
            if (!m_isPasswordSent)
            {
                if (clsUtils.upper(text).IndexOf("LOGIN:") != -1)
                {
                    PssTelnetCtrl.DataToSend = strUserName + "\n";
                }
                else if (clsUtils.upper(text).IndexOf("PASSWORD:") != -1)
                {
                    clsLogger.log("function PssTelnetCtrl_DataIn with Password \n  ***** \n echo \"E\"\"C\"\"H\"\"O\"\"C\"\"H\"\"E\"\"C\"\"K\"\n'", clsLogger.LogLevels.Warning);
                    PssTelnetCtrl.DataToSend = strPassword + "\n";
                    // The marker goes out right after the password; seeing it come back in the
                    // output is what sets bTelnetLogin.
                    PssTelnetCtrl.DataToSend = " echo \"E\"\"C\"\"H\"\"O\"\"C\"\"H\"\"E\"\"C\"\"K\"\n";
                    m_isPasswordSent = true;
                }
            }
            else
            {

                // Example: pending "ls ;echo" plus a new chunk "a\r\nb\r\nECHOCHECK\r\n" is joined
                // into "ls ;echoabECHOCHECK" before any search.
                string EchoCheckString = RemoveWhiteSpace(m_lastDataInWithoutEcho + text);
                m_lastDataInWithoutEcho = "";
               string dataInUppercase = clsUtils.upper(EchoCheckString);
                // On a rejected login, the connection is dropped and the failed flag set so that
                // OpenConnection stops waiting. The exception then goes out through the data-in
                // handler.
                if (dataInUppercase.Contains("LOGIN INCORRECT") || dataInUppercase.Contains("YOU ENTERED AN INVALID LOGIN NAME OR PASSWORD"))
                {
                    PssTelnetCtrl.Connected = false;
                    bTelnetLogin = false;
                    bTelnetLoginFailed = true; //TELNETMONITORINGLOADING
                    clsLogger.log("Telnet login failed\n'" + dataInUppercase + "'", clsLogger.LogLevels.Warning);
                    throw new clsI3Exception(clsResource.GetRes("370"));
                }
                else if (EchoCheckString.Contains(TELNET_ECHO_RETURN))
                {
                    Regex IgnoreNonNumeric = new Regex(@"[^0-9]");
                    bTelnetLogin = true;
                    // Only the text before the first marker is kept; anything after it is
                    // discarded.
                    EchoCheckString = EchoCheckString.Substring(0, EchoCheckString.IndexOf(TELNET_ECHO_RETURN));
                    if (strActionCommand != "")
                    {
                        // Every occurrence of the command text is removed, not only the echoed
                        // one.
                        EchoCheckString = EchoCheckString.Replace(strActionCommand, "");
                    }
                    // This removes the marker suffix that RunCommand appended, as echoed back by
                    // the terminal.
                    EchoCheckString = EchoCheckString.Replace(" ;echo \"E\"\"C\"\"H\"\"O\"\"C\"\"H\"\"E\"\"C\"\"K\"", "");
                    if (EchoCheckString == "")
                    {
                        EchoCheckString = m_lastDataInWithoutEcho;
                    }
                    strLastDataIn = RemoveWhiteSpace(EchoCheckString.Substring(0));
                   
                    // Sets m_readyForNextStep, which ends the waiting loop in RunCommand or
                    // OpenConnection.
                    RetrunRequestCallbackFunction(strLastDataIn);
                }
                else if (dataInUppercase.Contains(TELNET_UNKNOWN_TERMINAL))
                {
                   
                   // The text after the last unknown-terminal message is kept as pending output.
                   // The terminal type is answered with vt100, and the marker is sent again so
                   // that a fresh marker can end the wait.
                   m_lastDataInWithoutEcho = EchoCheckString.Substring(dataInUppercase.LastIndexOf(TELNET_UNKNOWN_TERMINAL) + TELNET_UNKNOWN_TERMINAL.Length);
                    PssTelnetCtrl.DataToSend = "vt100\n";
                    PssTelnetCtrl.DataToSend = " echo \"E\"\"C\"\"H\"\"O\"\"C\"\"H\"\"E\"\"C\"\"K\"\n";

                }
                else
                {
                    // No marker yet, so the whole joined text waits for the next chunk.
                    m_lastDataInWithoutEcho = EchoCheckString;
                }
            }

        }



        private void RetrunRequestCallbackFunction(string res)
        {

            m_readyForNextStep = true;
        }

        /// <summary>
        /// Turns a resource id into text for the progress callback. An empty id sends an empty
        /// string, and with no callback set nothing happens.
        /// </summary>
        private void ActivateUpdateProgressCallbackDelegate(string sResource)
        {
            if (ProgressCallback != null)
            {
                string msg = "";
                if (sResource != "")
                {
                    msg = clsResource.GetRes(sResource);
                }

                ProgressCallback(msg);
            }

        }

        /// <summary>
        /// Only \n, \r and \0 are removed; spaces and tabs stay, so "a\r\nb c" becomes "ab c".
        /// </summary>
        private string RemoveWhiteSpace(string text)
        {
            try
            {
                string updatedData = text;

                updatedData = updatedData.Replace("\n", "");
                updatedData = updatedData.Replace("\r", "");
                updatedData = updatedData.Replace("\0", "");
                

                return updatedData;
            }
            catch (Exception e)
            {
                throw new clsI3Exception("Error occurred at clsAPMTelnetHandler, clearFeedAndReturn function.", e);
            }
        }

        #endregion

        #region public methods
        /// <summary>
        /// Run command on the server
        /// </summary>
        /// <param name="strDataTosend"> the data to send i.e. which command to run</param>
        /// <returns>returns the response of the server</returns>
        public string RunCommand(string strDataTosend)
        {
            try
            {
                string printDataTosend = strDataTosend;
                if (!blnWriteToLog)
                {
                    // With logging turned off only the first word is logged; for example, "passwd
                    // x y" is logged as "passwd...".
                    string[] splittedData = strDataTosend.Split(' ');
                    printDataTosend = splittedData[0] + "...";
                }
                clsLogger.log("Entering function RunCommand with '" + printDataTosend + "'", clsLogger.LogLevels.Info);
               
                if (!PssTelnetCtrl.Connected)
                {
                    throw new clsI3Exception("Trying to run command while the telnet session is closed");
                }
                // The result and flag are cleared before sending, so the wait below starts fresh
                // for this command.
                strLastDataIn = "";
                strActionCommand = strDataTosend;
                string strAddReturnStr = " ;echo \"E\"\"C\"\"H\"\"O\"\"C\"\"H\"\"E\"\"C\"\"K\"\n";
                m_readyForNextStep = false;
              
                clsLogger.log("Function RunCommand, DataToSend =  '" + printDataTosend + strAddReturnStr + "'", clsLogger.LogLevels.Info);

                // The command and the marker go out as one line. The shell's ";" runs the echo
                // after the command whatever its exit status.
                PssTelnetCtrl.DataToSend = strDataTosend + strAddReturnStr;
                DateTime startTime = DateTime.Now;
                // Polls every 100 ms and throws once 330000 ms have passed without the marker.
                while (!m_readyForNextStep)
                {
                    clsUtils.Sleep(100);
                    if(DateTime.Now.Subtract(startTime).TotalMilliseconds.CompareTo(MAX_WAIT_FOR_ECHO) >= 0)
                    {
                        clsI3Exception e = new clsI3Exception("Timeout \nno echo was found for "+printDataTosend);
		                throw e;
                    }
                }
                clsLogger.log("Leaving function RunCommand with '" + printDataTosend + "'", clsLogger.LogLevels.Info);
                if (!m_readyForNextStep)
                {
                    throw new clsI3Exception(clsResource.GetRes("373"));
                }
                clsLogger.log("Function RunCommand, DataToSend =  '" + printDataTosend + strAddReturnStr + "'\n Result:" + strLastDataIn, clsLogger.LogLevels.Info);
                   
                return strLastDataIn;
            }
            catch (Exception e)
            {
                // Every failure, including not connected and timeout, reaches the caller as
                // "Failed running telnet command." with the original as inner exception.
                clsLogger.log("Error occurred at clsAPMTelnetHandler, RunCommand function.", clsLogger.LogLevels.Warning, e);
		        throw new clsI3Exception("Failed running telnet command.",e);
            }
        }

        /// <summary>
        /// Close a connection if open
        /// </summary>
        public void CloseConnection()
        {
            // Closing when no connection is open throws instead of doing nothing.
            if (PssTelnetCtrl.Connected)
            {
                PssTelnetCtrl.Connected = false;
            }
            else
            {
                throw new clsI3Exception("Could not close Telnet connection, no Telnet connection has been activated.");
            }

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
                clsLogger.log("Entering function OpenConnection at clsAPMTelnetHandler class with\n '" + strServerName + "'", clsLogger.LogLevels.Info);
                // Progress resource 368 is reported before any checks.
                ActivateUpdateProgressCallbackDelegate("368");
                if (PssTelnetCtrl.Connected)
                    throw new clsI3Exception("Could not open Telnet connection, Telnet connection already exist");

                PssTelnetCtrl.RemoteHost = strServerName;
                // timeOut only goes to the component; the login wait below has its own fixed
                // limit.
                PssTelnetCtrl.Timeout = timeOut;
                bTelnetLogin = false;
                bTelnetLoginFailed = false;
                m_readyForNextStep = false;
                m_isPasswordSent = false;
                m_lastDataInWithoutEcho = "";
                // Setting Connected starts the connection. Login then goes on through DataInWorker
                // while the loop below polls.
                PssTelnetCtrl.Connected = true;
                int i = 1;
                bool blnTimeout = false;
                // i starts at 1 and the loop breaks when it reaches 301, so the wait is about 300
                // × 100 ms = 30 s.
                while (!bTelnetLoginFailed && !bTelnetLogin && !m_readyForNextStep)
                {
                    i++;
                    clsUtils.Sleep(100);
                    if (i > 300)
                    {
                        blnTimeout = true;
                        clsLogger.log("Timeout occurred.", clsLogger.LogLevels.Info);
                        break;
                    }
                }
                clsLogger.log("Leaving function OpenTelnetConnection with\n '" + bTelnetLogin + "'", clsLogger.LogLevels.Info);
                // If neither flag is set, the code throws: resource 358 on timeout, otherwise the
                // FWmessage7 text. A failed login skips this and the method returns false.
                if (!bTelnetLogin && !bTelnetLoginFailed) //TELNETMONITORINGLOADING
                {
                    ActivateUpdateProgressCallbackDelegate("");
		    if(blnTimeout)
			{
			    clsI3Exception e = new clsI3Exception(clsResource.GetRes("358"));
			    throw e;
			}
		            else throw new clsI3Exception(clsResource.GetText(new String[] { "FWmessage7", "#FWmessage7Unix#" }));
                }
                // An empty progress message is sent first, then resource 374 only on success.
                ActivateUpdateProgressCallbackDelegate("");   
                // TELNETMONITORINGLOADING
                if(bTelnetLogin)
                    ActivateUpdateProgressCallbackDelegate("374");
                
                // True once the marker came back after login, false when the server rejected the
                // login.
                return bTelnetLogin;
            }
            catch (Exception e)
            {
                clsLogger.log("Error occurred at clsAPMTelnetHandler, OpenConnection function.", clsLogger.LogLevels.Warning, e);
                throw new clsI3Exception("Failed opening Telnet connection.", e);
            }

        }


        /// <summary>
        /// if false run command will not write the command it runs
        /// </summary>
        public bool writeToLog
        {
            set { blnWriteToLog = value; }
        }
        /// <summary>
        /// Get the response of the remote server after run command is runned
        /// </summary>
        public string Response
        {
            // Empty until a command has finished; each RunCommand clears it before sending.
            get { return strLastDataIn; }
        }

        #endregion
    }
}

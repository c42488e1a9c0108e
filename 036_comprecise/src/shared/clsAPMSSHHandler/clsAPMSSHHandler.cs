/*
 * Runs shell commands on a remote host over SSH and returns each command's output as one string.
 * OpenConnection must be called first: it connects on port 22, waits for the server-authentication
 * event, checks that ksh exists, starts /bin/ksh and puts /bin on PATH. RunCommand appends an echo
 * of a marker to the command and then polls until the Stdout handler sees that marker, trims the
 * output and sets bReadyForNextStep. Both sides share strCommand, strLastDataIn,
 * strLastDataInWithoutEcho and the two flags, so only one command may be in flight at a time.
 */
using System;

using nsoftware.IPWorksSSH;
using com.precise.shared.utils;

using com.precise.shared.i3exception;
using com.precise.shared.logger;

namespace com.precise.shared.clsAPMSSHHandler
{	
	public class clsAPMSSHHandler : com.precise.shared.Shared.IclsTelnetHandler
	{
		#region declare
        private const string SSH_ECHO_SEND = "\"E\"\"C\"\"H\"\"O\"\"C\"\"H\"\"E\"\"C\"\"K\"";
        /// <summary>
        /// Text the shell prints for the echo appended in RunCommand; the command sends it as
        /// quoted pieces that the shell joins, so the echoed command line never holds this word in
        /// one piece and only the echo's output ends a response.
        /// </summary>
        private const string SSH_ECHO_RETURN = "ECHOCHECK";
        /// <summary>
        /// Milliseconds RunCommand waits for the marker before throwing, i.e. 330 seconds.
        /// </summary>
        private const double MAX_WAIT_FOR_ECHO = 330000;
		
        private Sshell PssSSHCtrl;	
		private   string  strServerName;
		private   string  strUserName;
		private   string  strPassword;
		/// <summary>
		/// Set by the server-authentication handler; OpenConnection spins until it is true.
		/// </summary>
		private bool bSSHLogin;
        private bool bReadyForNextStep;
        /// <summary>
        /// While true the Stdout handler ignores all output; RunCommand clears it and the handler
        /// sets it again once the marker is found.
        /// </summary>
        private bool bResponseEnd;
    
        /// <summary>
        /// Last command sent; its text is cut from the front of the response.
        /// </summary>
        private string strCommand;
		#endregion
 
        /// <summary>
        /// Same as the three-argument constructor, plus a callback that receives resource texts as
        /// progress during OpenConnection.
        /// </summary>
        public clsAPMSSHHandler( string serverName,  string user, string password,UpdateProgressCallback callBack ) 
            : this(serverName, user, password)
        {
         this.ProgressCallback = callBack;
        }

        public delegate void UpdateProgressCallback(string Response);

        private UpdateProgressCallback ProgressCallback = null;
        private string strActionCommand = "";
        private string strLastDataIn = "";
        /// <summary>
        /// Cleaned output gathered so far for the current command, because the marker may arrive in
        /// a later Stdout chunk than the text before it.
        /// </summary>
        private string strLastDataInWithoutEcho = "";
        private bool blnWriteToLog = true;
        
        #region  "Constructor"
		public clsAPMSSHHandler(string serverName,  string user, string password)
		{
			try
			{
				strServerName = serverName;
				strUserName = user;
				strPassword = password;

				// Handlers are wired before any connection, so authentication and output events
				// cannot be missed.
				PssSSHCtrl = new Sshell();

				//Wire in an OnSSHServerAuth function to get called when server authentication is requested.
                PssSSHCtrl.OnSSHServerAuthentication += new Sshell.OnSSHServerAuthenticationHandler(PssSSHCtrl_OnSSHServerAuthentication);

				//Wire in an OnStdout function to output remote output to the console.
                PssSSHCtrl.OnStdout += new Sshell.OnStdoutHandler(PssSSHCtrl_OnStdout);
            }
			catch (Exception e)
			{
                throw new clsI3Exception("Error occurred at clsAPMFTPHandler, clsAPMFTPHandler function.",e);
			}

		}
        #endregion

        #region "pssSSH Ctrl Events"
        private void PssSSHCtrl_OnStdout(object sender, SshellStdoutEventArgs e)
        {
            try
            {

                if (bResponseEnd)
                    return;

                strLastDataIn = e.Text;
                clsLogger.log("PssSSHCtrl_OnStdout strLastDataIn:\r\n" + strLastDataIn, clsLogger.LogLevels.Finer);
				Console.WriteLine(e.Text);
				
                
                // Line breaks and NUL characters are removed, so multi-line output is joined into
                // one line with no separators.
                string strDataIn = clearFeedAndReturn(strLastDataInWithoutEcho + e.Text); ;
                clsLogger.log("PssSSHCtrl_OnStdout strDataIn:\r\n" + strDataIn, clsLogger.LogLevels.Finer);
                
                // Example for command ls: accumulated text ls ;echo "E""C"..."K"a.txtECHOCHECK is
                // cut before the last marker, the echo suffix is removed giving lsa.txt, and the
                // leading ls is dropped, leaving a.txt.
                if (strDataIn.IndexOf(SSH_ECHO_RETURN) != -1)
                {
                    strDataIn = strDataIn.Substring(0, strDataIn.LastIndexOf(SSH_ECHO_RETURN));

                    if (strActionCommand != "")
                        strDataIn = strDataIn.Replace(strActionCommand, "");

                    strDataIn = strDataIn.Replace( " ;echo \"E\"\"C\"\"H\"\"O\"\"C\"\"H\"\"E\"\"C\"\"K\"", "");

                    if (strDataIn == "")
                        strDataIn = strLastDataInWithoutEcho;

                    strLastDataIn = clearFeedAndReturn(strDataIn.Substring(0));

                    //if there was \n removing that the command will look like cron_1\n
                    if (strLastDataIn.IndexOf(strCommand) != -1)
                        strLastDataIn = strLastDataIn.Substring(strCommand.Length);

                    // Setting both flags releases the wait loop in RunCommand and makes the
                    // handler ignore further output until the next command.
                    bReadyForNextStep = true;
                    bResponseEnd = true;

                }
                else
                    strLastDataInWithoutEcho = strDataIn;

            }
            catch (Exception ex)
            {
                clsLogger.log("Error occurred at clsAPMSSHHandler, PssSSHCtrl_OnStdout function.", clsLogger.LogLevels.Warning,ex);
                   throw new clsI3Exception("SSH's input stream has encountered errors.",ex);
            }
        }

        private void PssSSHCtrl_OnSSHServerAuthentication(object sender, SshellSSHServerAuthenticationEventArgs e)
        {
            // Accepts the server's host key unconditionally; the flag set here is what
            // OpenConnection waits for.
            e.Accept = true;
            bSSHLogin = true;
        }
		#endregion

		#region "Visible Methods"
		public void CloseConnection()
        {
            // Throws when there is no live connection rather than ignoring the call.
            if (PssSSHCtrl.Connected)
                PssSSHCtrl.Disconnect();
            else
                throw new clsI3Exception("Could not close SSH connection, no Telnet connection has been activated.");
        }
        		
				
		public bool OpenConnection(int timeOut)
		{
			try{
                clsLogger.log("clsAPMSSHHandler - Entering function OpenConnection " + strServerName, clsLogger.LogLevels.Info);
                ActivateUpdateProgressCallbackDelegate("386");
                if (PssSSHCtrl.Connected)
					throw new clsI3Exception("Could not open SSH connection, SSH connection already exist");

				PssSSHCtrl.SSHUser = strUserName;
				PssSSHCtrl.SSHPassword = strPassword;
                PssSSHCtrl.Timeout = timeOut;
				//Initiate the SSH connection.
				PssSSHCtrl.Connect(strServerName, 22);

				// This loop has no timeout and ends only when the authentication event fires.
				while (!bSSHLogin)
					clsUtils.Sleep(100);

                clsLogger.log("clsAPMSSHHandler - Leaving function OpenConnection with " + bSSHLogin, clsLogger.LogLevels.Info);
				if (!bSSHLogin){
                    ActivateUpdateProgressCallbackDelegate("");
					throw new clsI3Exception(com.precise.shared.resource.clsResource.GetRes("384"));
                }
                ActivateUpdateProgressCallbackDelegate("385");
                // Output arriving before ensureKsh issues its first command is ignored.
                bResponseEnd = true;
                ensureKsh();
                // Output from starting ksh is discarded because the handler left bResponseEnd true
                // after the previous command; the fixed sleep gives the shell time to start.
                PssSSHCtrl.Execute("/bin/ksh");
                clsUtils.Sleep(500);
                // Both csh-style and Bourne-style forms are sent so that /bin ends up first on
                // PATH either way; the reply of each is returned and ignored.
                RunCommand("setenv PATH /bin:$PATH");
                RunCommand("export PATH=/bin:$PATH");
                return bSSHLogin;
            }
			catch (Exception e)
			{
                clsLogger.log("Error occurred at clsAPMSSHHandler, OpenConnection function.", clsLogger.LogLevels.Warning, e);
                throw new clsI3Exception("Failed opening SSH connection.",e);
			}
		}

        private void ensureKsh() 
        {
            // The output is lowered before matching, so any casing of not found aborts
            // OpenConnection.
            string res =  RunCommand( "which ksh" );
            if (clsUtils.lower(res).Contains("not found"))
                 throw new clsI3Exception( "ksh must be installed on the machine" );

        }

		public string RunCommand(string strDataTosend)
		{

			try{
                string strLog = strDataTosend;
                // With logging turned off only the first word is logged, e.g. chmod 755 f becomes
                // chmod...; the response is still logged below.
                if (!blnWriteToLog)
                {
                    string[] command = strDataTosend.Split(' ');
                    strLog = command[0] + "...";
                }
                clsLogger.log("SSH - RunCommand(" + strLog + ")", clsLogger.LogLevels.Info);

                // Shared state is reset before Execute so the handler starts a fresh accumulation
                // for this command.
                strCommand = strDataTosend;
                bResponseEnd = false;
                strLastDataIn = "";
                strLastDataInWithoutEcho = "";

                string strCommandEnd = " ;echo \"E\"\"C\"\"H\"\"O\"\"C\"\"H\"\"E\"\"C\"\"K\""; 
            
                bReadyForNextStep = false;
                PssSSHCtrl.Execute(strDataTosend + strCommandEnd); 
                DateTime start = DateTime.Now;

                // Polls every 100 ms, so a command that never prints the marker, such as one
                // waiting for input, fails after 330 s.
                while (!bReadyForNextStep)
                {
                    clsUtils.Sleep(100);
                    if (DateTime.Now.Subtract(start).TotalMilliseconds.CompareTo(MAX_WAIT_FOR_ECHO) >= 0)
                    {
                        clsI3Exception ex = new clsI3Exception("Timeout \nno echo was found for " + strLog);
                        throw ex;
                    }
                }
                clsLogger.log("SSH - RunCommand Response= " + strLastDataIn, clsLogger.LogLevels.Info);
                return strLastDataIn;
            }
            catch (Exception e)
            {
                clsLogger.log("Error occurred at clsAPMSSHHandler, RunCommand function.", clsLogger.LogLevels.Warning, e);
                // Every failure, the timeout included, is rewrapped, so callers see this message
                // with the original as inner exception.
                throw new clsI3Exception("Failed running SSH command.", e);
            }
		}

		#endregion
        #region "Visible Properties"

        /// <summary>
        /// Holds the trimmed output of the last completed command, or the latest raw Stdout chunk
        /// while one is running.
        /// </summary>
        public string Response
        {
            get { return strLastDataIn; }
        }
        public bool writeToLog
        {
            set { blnWriteToLog = value; }
        }
        #endregion 
     #region "Functions"
 
        /// <summary>
        /// Looks up the resource text for a key and passes it to the callback; an empty key sends
        /// an empty string, and nothing happens without a callback.
        /// </summary>
        private void ActivateUpdateProgressCallbackDelegate(string sResource)
        {
            if (ProgressCallback != null)
            {
                string sResourceValue = "";
                if (sResource != "")
                {
                    sResourceValue = com.precise.shared.resource.clsResource.GetRes(sResource);
                }
                ProgressCallback.Invoke(sResourceValue);
                    
            }
        }
	
  	     /// <summary>
  	     /// Removes every LF, CR and NUL character; a null input throws and is rewrapped.
  	     /// </summary>
  	     private  string clearFeedAndReturn(string strText)
		{
			try
			{
				string result = strText;
				result = result.Replace("\n","");
				result = result.Replace("\r","");
				result = result.Replace("\0","");				
				return result;
			}
			catch (Exception e)
			{
                throw new clsI3Exception("Error occurred at clsAPMTelnetHandler, clearFeedAndReturn function.",e);
			}
		}
	}
}
#endregion "Functions"

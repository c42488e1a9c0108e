/*
 * Runs commands and copies files on a remote Windows host through a cppiWrapper control, as one
 * implementation of AbstractSession. Every action goes through runCPPICommand, which prefixes the
 * host and optional credentials, starts the remote command, then polls until CPPIResultHandler
 * signals the answer or a timeout passes. A per-instance remote temp folder is created by
 * openConnection, used as working directory by _execute and removed by physicalCloseSession. The
 * copy methods refuse to run in error mode and open the session lazily on first use.
 */
using System;
using System.Windows.Forms;
using com.precise.shared.cppi;
using com.precise.shared.logger;
using com.precise.shared.i3exception;
using System.Threading;

namespace com.precise.shared.ad_installer_toolkit
{
    class CPPISession:AbstractSession
    {
        /// <summary>
        /// Shared across all instances and incremented in each constructor to give every session a
        /// distinct number.
        /// </summary>
        private static int s_count = 0;
        public cppiWrapper _cppiCtrl;
        private int _myCount;
        private bool _answerSynch = false;

        public CPPISession(string hostname, string user, string password) :
            base(hostname, OSType.Windows, user, password)
        {
            _myCount = ++s_count;
            // The folder name joins the current tick count with the instance number, so two
            // sessions made within the same tick still get different folders.
            TempDir = @"C:\Temp\precise_" + DateTime.Now.Ticks + "_" + _myCount;
            _cppiCtrl = new cppiWrapper();
            // Subscribes the handler that ends the wait loop in runCPPICommand; without it every
            // command would run into the timeout.
            _cppiCtrl.OnRemoteCmdResultReady += new CPPIAXLib._IcppiAxCtrlEvents_OnRemoteCmdResultReadyEventHandler(CPPIResultHandler);
        }

        #region Abstract Implementation

        #region Properties

        /// <summary>
        /// Aliases of the base User and Password; a change takes effect on the next runCPPICommand,
        /// which reads them for each call.
        /// </summary>
        public string CPPIUser
        {
            get { return User; }
            set { User = value; }
        }

        public string CPPIPassword
        {
            get { return Password; }
            set { Password = value; }
        }

        #endregion

        /// <summary>
        /// Copy a file to the remote server. 
        /// </summary>
        /// <param name="filename">filename</param>
        /// <param name="localPath">local path (where file resides)</param>
        /// <param name="remotePath">remote path (where to copy the file)</param>
        public override void copyFiles(string filename, string localPath, string remotePath)
        {
            if (m_errorMode)
            {
                clsLogger.log("Session is in faulty mode - cannot execute command.", clsLogger.LogLevels.Warning);
                throw new clsI3Exception("Session is in faulty mode.");
            }

            if (!IsOpen)
            {
                clsLogger.log("Session " + this + " opens in CPPI copy files command.", clsLogger.LogLevels.Fine);
                openConnection();
            }

            ExecutionTimer patientTimer = new ExecutionTimer("Copy files (CPPI)");
            LastSessionTime = DateTime.Now;

            clsLogger.log("CPPISession: doing ftp of file " + filename + " from " + localPath + " to " + remotePath + ". Temp dir used: " + TempDir, clsLogger.LogLevels.Info);

            // For filename "a.txt", localPath "C:\in" and remotePath "D:\out" this sends
            // -wd:D:\out -cp "C:\in\a.txt"; copyExecuteFiles builds the same string with -cx.
            runCPPICommand("-wd:" + remotePath + " -cp \"" + localPath + "\\" + filename + "\"");

            patientTimer.end();
        }

        public override void copyExecuteFiles(string filename, string localPath, string remotePath)
        {
            if (m_errorMode)
            {
                clsLogger.log("Session is in faulty mode - cannot execute command.", clsLogger.LogLevels.Warning);
                throw new clsI3Exception("Session is in faulty mode.");
            }

            if (!IsOpen)
            {
                clsLogger.log("Session " + this + " opens in CPPI copy/execute files command.", clsLogger.LogLevels.Fine);
                openConnection();
            }

            ExecutionTimer patientTimer = new ExecutionTimer("Copy+excute files (CPPI)");
            LastSessionTime = DateTime.Now;

            clsLogger.log("CPPISession: doing ftp of file " + filename + " from " + localPath + " to " + remotePath + ". Temp dir used: " + TempDir, clsLogger.LogLevels.Info);

            runCPPICommand("-wd:" + remotePath + " -cx \"" + localPath + "\\" + filename + "\"");

            patientTimer.end();
        }


        /// <summary>
        /// open connection to the remote CPPI server
        /// </summary>
        public override void openConnection()
        {
            ExecutionTimer patientTimer = new ExecutionTimer("Open connection (CPPI)");
            runCPPICommand("md " + TempDir);
            // Set only after the folder command returns, so if it throws the session stays closed
            // and the next copy tries to open it again.
            IsOpen = true;

            patientTimer.end();
        }


        /// <summary>
        /// Close the connection to the remote server. 
        /// </summary>
        public override void physicalCloseSession()
        {
            ExecutionTimer patientTimer = new ExecutionTimer("Physical close connection (CPPI)");
            // Marked closed before the removal attempt, so a failed removal is only logged and
            // still leaves the session closed.
            IsOpen = false;
            try
            {
                runCPPICommand(" \"rd /S /Q '" + TempDir + "'\"");
            }
            catch (clsI3Exception e)
            {
                clsLogger.log("Couldn't delete the remote temp directory and remove the CPPI service. " + e.Message, clsLogger.LogLevels.Warning);
            }

            patientTimer.end();
        }


        /// <summary>
        /// Execute a command on the remote server.
        /// </summary>
        /// <param name="command">command to execute</param>
        protected override string _execute(string command, string arguments)
        {
            ExecutionTimer patientTimer = new ExecutionTimer("Execution (CPPI)");

            // Only the first argument word is logged, followed by "...".
            string firstParam = arguments.Split(' ')[0] + "...";
            clsLogger.log("CPPI: running command: " + command + " " + firstParam, clsLogger.LogLevels.Info);

            string result;
            // Arguments "a b" split into two words and add -nolog; a single word or an empty
            // string yields one element and runs without it.
            if (arguments.Split(' ').Length > 1)
            {
                result = runCPPICommand("-nolog -wd:\"" + TempDir + "\" \"" + command + " " + arguments + "\"");
            }
            else
            {
                result = runCPPICommand("-wd:\"" + TempDir + "\" \"" + command + " " + arguments + "\"");
            }

            patientTimer.end();
            return result;
        }

        #endregion


        #region Private


        private string runCPPICommand(string command)
        {
            string commandToRun;
            if (User != "")
            {
                // An empty User omits both credentials, so the command runs as the current
                // account.
                commandToRun = "\\\\" + Hostname + " -u:\"" + User + "\" -p:\"" + Password + "\" " + command;
            }
            else
                commandToRun = "\\\\" + Hostname + " " + command;

            // Reset before starting the command so an answer from an earlier command cannot end
            // this wait.
            _answerSynch = false;
            DateTime execExecNow = DateTime.Now;

            int rValue = _cppiCtrl.ExecuteRemoteCmd(commandToRun);

            // These lines log the response fields as they stand when ExecuteRemoteCmd returns,
            // before the wait loop.
            clsLogger.log("CPPI running, result: " + rValue, clsLogger.LogLevels.Finest);
            clsLogger.log("CPPI running, responseText: " + _cppiCtrl.responseText, clsLogger.LogLevels.Finest);
            clsLogger.log("CPPI running, responseError: " + _cppiCtrl.responseError, clsLogger.LogLevels.Finest);

            while (_answerSynch == false)
            {
                Thread.Sleep(100);
                // Keeps processing window messages on this thread while waiting for
                // CPPIResultHandler to set the flag.
                Application.DoEvents();
                // Ticks divided by TicksPerMillisecond gives milliseconds. TIMEOUT_MILLISECONDS
                // means a 30 second limit, counted from before ExecuteRemoteCmd was called.
                long elapsedMilliseconds = (DateTime.Now.Subtract(execExecNow).Ticks) / TimeSpan.TicksPerMillisecond;
                if (elapsedMilliseconds > TIMEOUT_MILLISECONDS)
                {
                    if (_answerSynch == false)
                    {
                        throw new clsI3Exception("CPPI had timeout for " + command);
                    }
                }
            }

            // A return value of 0 counts as failure; a nonzero value with a nonblank responseError
            // still throws below.
            if (rValue == 0)
            {
                clsLogger.log("CPPI command failed. Error: " + _cppiCtrl.responseError, clsLogger.LogLevels.Warning);
                throw new clsI3Exception("CPPI failed. " + _cppiCtrl.responseError);
            }

            if (_cppiCtrl.responseError.Trim() != "")
                throw new clsI3Exception(_cppiCtrl.responseError.Trim('\n', '\r', '\t', ' '));

            // Surrounding newlines, tabs and spaces are trimmed from the text returned to callers.
            return _cppiCtrl.responseText.Trim('\n', '\r', '\t', ' ');
        }

        private void CPPIResultHandler()
        {
            // Raised through OnRemoteCmdResultReady, wired in the constructor; setting the flag
            // ends the polling loop in runCPPICommand.
            _answerSynch = true;
            clsLogger.log("Got CPPI answer: " + _cppiCtrl.responseText, clsLogger.LogLevels.Info);
        }
        #endregion

    }
}

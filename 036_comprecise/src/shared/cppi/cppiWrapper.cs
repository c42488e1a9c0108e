using System;
using com.precise.shared.ad_installer_toolkit;
using CPPIAXLib;
using System.Windows.Forms;
using com.precise.shared.logger;
using com.precise.shared.i3exception;
using com.precise.shared.utils;

namespace com.precise.shared.cppi
{
    /// <summary>
    /// This class wraps the use of cppi process.
    /// The goal is that we don't expose unused cppi API to our customers
    /// 
    /// This wrapper is temporary until we can remove cppi process dependencey completly an replace ti whith java process.
    /// </summary>
    public class cppiWrapper
    {
        /// <summary>
        /// Forwarded from the control after the waiting flag is cleared.
        /// </summary>
        public event _IcppiAxCtrlEvents_OnRemoteCmdResultReadyEventHandler OnRemoteCmdResultReady;

        const string USER_ARGUMENT_PREFIX = "-u:\"";
        const string PASSWORD_ARGUMENT_PREFIX = "-p:\"";

        private cppiAxCtrl cppiAxCtrlObj;
        private bool m_bCPPIResponse;
        private bool m_cppiRemoteServiceCreated;

        private bool m_retriedToCreateRemoteService;

        public cppiWrapper()
        {
            cppiAxCtrlObj = new cppiAxCtrl();
            cppiAxCtrlObj.OnRemoteCmdResultReady += new _IcppiAxCtrlEvents_OnRemoteCmdResultReadyEventHandler(cppiAxCtrlObj_OnRemoteCmdResultReady);
        }

        private void cppiAxCtrlObj_OnRemoteCmdResultReady()
        {
            // Clearing this flag ends the wait loop in executeRemoteCmdInternal.
            m_bCPPIResponse = false;
            if (OnRemoteCmdResultReady != null)
            {
                OnRemoteCmdResultReady();
            }
        }

        /// <summary>
        /// Use this function only if you don't mind that the underlying service created new.
        /// This function will the command, and if no response is given, will retry the command 
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public int ExecuteRemoteCmd(string command)
        {
            // The retry flag is reset for each public call, so every command gets exactly one
            // recreate attempt.
            m_retriedToCreateRemoteService = false;
            return executeRemoteCmdInternal(command);            
        }

        private int executeRemoteCmdInternal(string command)
        {
            clsLogger.fine("Cppi executing command, retry as service=" + m_retriedToCreateRemoteService);

            m_bCPPIResponse = true;
            // The 30 second timeout counts from here, including the time spent creating the
            // service.
            DateTime start = DateTime.Now;

            createCppiRemoteService(command);

            int retCode = cppiAxCtrlObj.ExecuteRemoteCmd(command);
            // Pumps messages while waiting, because the result arrives as a control event on the
            // UI thread.
            while (m_bCPPIResponse)
            {
                if ((DateTime.Now.Subtract(start).Ticks / TimeSpan.TicksPerMillisecond) > 30000)
                {
                    if (shouldHandleRecreateService())
                    {
                        clsLogger.fine("Cppi retry recreate service");
                        // On timeout, the service is recreated once and the command rerun, which
                        // restarts the 30 second clock.
                        return executeRemoteCmdInternal(command);
                    }
                    else
                    {
                        // The password is masked before the command text goes into the exception
                        // message.
                        throw new clsI3Exception("CPPI had timeout for " + hidePassword(command));
                    }
                }

                clsUtils.Sleep(10);
                Application.DoEvents();
            }
            // Empty text with non-empty error text means the agent call failed; that also gets the
            // single retry, and otherwise the code is returned as is.
            if (responseText.Equals("") && !responseError.Trim().Equals("")) //That means that call to agent failed
            {
                if (shouldHandleRecreateService())
                {
                    return executeRemoteCmdInternal(command);
                }
            }
            return retCode;
        }

        /// <summary>
        /// Replaces the text inside -p:"..." with ****; without a closing quote, everything after
        /// the prefix is dropped.
        /// </summary>
        private static string hidePassword(string command)
        {
            int passwordStart = command.IndexOf(PASSWORD_ARGUMENT_PREFIX);
            if (passwordStart == -1)
            {
                return command;
            }
            passwordStart += PASSWORD_ARGUMENT_PREFIX.Length;
            int passwordEnd = command.IndexOf('\"', passwordStart);
            string rest = passwordEnd == -1 ? "" : command.Substring(passwordEnd);
            return command.Substring(0, passwordStart) + "****" + rest;
        }

        private bool shouldHandleRecreateService()
        {
            if (!m_retriedToCreateRemoteService)
            {
                m_retriedToCreateRemoteService = true;
                // Clears the created flag so the next attempt builds the service again.
                m_cppiRemoteServiceCreated = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Commands without both -u:" and -p:" run as the logged-in user and need no service.
        /// Otherwise the user, the password and the host (the text before the first space) are
        /// parsed out, and the service is started once per wrapper.
        /// </summary>
        private void createCppiRemoteService(string command)
        {
            int userKeywordStart = command.IndexOf(USER_ARGUMENT_PREFIX);
            int passwordKeywordStart = command.IndexOf(PASSWORD_ARGUMENT_PREFIX);

            // If we do not use roots, we use the current logged in user, so no need to create remote service with 
            // other user credentials. (the remote service is already running with the logged user)
            if (userKeywordStart == -1 || passwordKeywordStart == -1)
            {
            }
            else
            {
                if (m_cppiRemoteServiceCreated)
                {
                    return;
                }

                clsLogger.fine("Start creating Cppi Remote Service");

                userKeywordStart += USER_ARGUMENT_PREFIX.Length;
                passwordKeywordStart += PASSWORD_ARGUMENT_PREFIX.Length;

                string user = command.Substring(userKeywordStart, command.IndexOf('\"', userKeywordStart) - userKeywordStart);
                string password = command.Substring(passwordKeywordStart, command.IndexOf('\"', passwordKeywordStart) - passwordKeywordStart);
                string hostName = command.Substring(0, command.IndexOf(' '));

                LocalSession ls = new LocalSession(hostName, user, password);
                ls.addAccessToFile(LocalSession.CPPI_EXE);
                // Running a heartbeat command under the given account starts the remote service
                // before the real command is sent.
                ls.runCommandImpersonate(LocalSession.CPPI_EXE, hostName + " echo heartbeat");
                m_cppiRemoteServiceCreated = true;

                clsLogger.fine("finish creating Cppi Remote Service");
            }
        }
        
        public String responseError
        {
            get
            {
                return cppiAxCtrlObj.responseError;
            }
        }

        public String responseText
        {
            get
            {
                return cppiAxCtrlObj.responseText;
            }
        }
    }
}

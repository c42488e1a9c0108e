using System;
using com.precise.shared.logger;
using com.precise.shared.i3exception;

namespace com.precise.shared.ad_installer_toolkit
{
    /// <summary>
    /// Session on a remote Unix host: commands run in a shell opened through clsTelnetHandler
    /// (SSH, or telnet when SSH fails) and files are copied by FTP (AbstractSession.copyFiles). A
    /// remote TempDir is created when the session opens and removed by physicalCloseSession.
    /// </summary>
    class TelnetSession : AbstractSession
    {
        private const int CONNECT_TIMEOUT_SECONDS = TIMEOUT_MILLISECONDS / 1000;

        private clsTelnetHandler.clsTelnetHandler m_shell;

        public TelnetSession(string hostname, string user, string password) :
            base(hostname, OSType.Unix, user, password)
        {
            TempDir = "/tmp/precise_" + User.Replace(@"\", "_") + "_" + DateTime.Now.Ticks;
        }

        public override void openConnection()
        {
            ExecutionTimer patientTimer = new ExecutionTimer("Open connection (Telnet)");
            m_shell = new clsTelnetHandler.clsTelnetHandler(Hostname, User, Password);
            if (!m_shell.OpenConnection(CONNECT_TIMEOUT_SECONDS))
            {
                throw new clsI3Exception("Could not open a shell on server " + Hostname);
            }
            m_shell.RunCommand("mkdir -p " + TempDir);
            IsOpen = true;

            patientTimer.end();
        }

        public override void physicalCloseSession()
        {
            // As for CPPI sessions, the session is closed first and a failed cleanup is only
            // logged.
            IsOpen = false;
            try
            {
                m_shell.RunCommand("rm -rf " + TempDir);
                m_shell.CloseConnection();
            }
            catch (Exception e)
            {
                clsLogger.log("Couldn't delete the remote temp directory or close the shell. " + e.Message, clsLogger.LogLevels.Warning);
            }
        }

        /// <summary>
        /// Runs the command in TempDir and returns its output.
        /// </summary>
        protected override string _execute(string command, string arguments)
        {
            ExecutionTimer patientTimer = new ExecutionTimer("Execution (Telnet)");
            string result = m_shell.RunCommand("cd " + TempDir + "; " + command + " " + arguments);
            patientTimer.end();
            return result;
        }
    }
}

/*
 * Base for sessions that run commands and copy files on a host; subclasses supply the connection
 * handling and the raw command run. The public execute and copyFiles methods refuse to run while
 * m_errorMode is set and open the connection on demand. They also keep IsBeingUsed and
 * LastSessionTime up to date. closeSession hands the session back to SessionPool and does not
 * disconnect it. copyPackage pushes each per-database package only once per session and, on Unix,
 * makes sure an unzip tool is present before extracting.
 */
using System;
using System.Collections;
using com.precise.shared.utils;
using com.precise.shared.i3exception;
using com.precise.shared.logger;

namespace com.precise.shared.ad_installer_toolkit
{
    /// <summary>
    /// Performs remote command line. reuses SSH sessions.
    /// </summary>
    public abstract class AbstractSession
    {
        public const int TIMEOUT_MILLISECONDS = 30 * 1000; // 30 seconds

        private string m_hostname;

        private OSType m_osType;

        /// <summary>
        /// NONE marks a flavor that has not been found yet, and the OsFlavor getter fills it in on
        /// the first read.
        /// </summary>
        private OSFlavor m_osFlavor = OSFlavor.NONE;

        private string m_user;

        private string m_password;

        private bool m_sessionOpen = false;

        private bool m_isBeingUsed = false;

        /// <summary>
        /// Working folder on the target that receives package copies. It stays empty until a
        /// subclass or caller sets it.
        /// </summary>
        private string m_tempDir = "";

        private DateTime m_lastSessionTime;

        /// <summary>
        /// While this is true, execute and copyFiles throw instead of running. Nothing in this
        /// class sets it, so only subclasses change it.
        /// </summary>
        protected bool m_errorMode = false;

        /// <summary>
        /// Keys are the DBType names of packages already handled in this session, and the values
        /// are empty strings, so only ContainsKey matters. Every Add is preceded by a ContainsKey
        /// check, which keeps Hashtable from throwing on a duplicate key.
        /// </summary>
        private Hashtable m_copiedPackages;

        /// <summary>
        /// Values go through the property setters, so a null user is stored as an empty string.
        /// </summary>
        public AbstractSession(string hostname, OSType osType, string user, string password)
        {
            Hostname = hostname;
            OsType = osType;
            User = user;
            Password = password;
            m_copiedPackages = new Hashtable();
        }

        /// <summary>
        /// Hostname of remote machine.
        /// </summary>
        public string Hostname
        {
            get { return m_hostname; }
            protected set { m_hostname = value; }
        }

        /// <summary>
        /// OS type of remote machine. N/A for remote.
        /// </summary>
        public OSType OsType
        {
            get { return m_osType; }
            protected set { m_osType = value; }
        }

        /// <summary>
        /// OS flavor of remote machine (OSF1, AIX...). N/A for remote.
        /// </summary>

        public OSFlavor OsFlavor
        {
            // The first read on a non-Windows session runs uname remotely. If the output matches
            // no known flavor, NONE is stored, so uname runs again on the next read.
            get { if (m_osFlavor == OSFlavor.NONE) { m_osFlavor = _generateOsFlavor(); } return m_osFlavor; }
        }

        /// <summary>
        /// user on remote machine.
        /// </summary>
        public string User
        {
            get { return m_user; }
            protected set { if (value == null) m_user = ""; else m_user = value; }
        }

        /// <summary>
        /// password on remote machine.
        /// </summary>
        public string Password
        {
            get { return m_password; }
            protected set { m_password = value; }
        }

        /// <summary>
        /// true iff some command is running in this session
        /// </summary>
        public bool IsBeingUsed
        {
            get { return m_isBeingUsed; }
            protected set { m_isBeingUsed = value; }
        }

        /// <summary>
        /// true iff SSH session is connected
        /// </summary>
        public bool IsOpen
        {
            get { return m_sessionOpen; }
            protected set { m_sessionOpen = value; }
        }

        /// <summary>
        /// last time this session was used to execute something
        /// </summary>
        public DateTime LastSessionTime
        {
            get { return m_lastSessionTime; }
            protected set { m_lastSessionTime = value; }
        }

        public string TempDir
        {
            get { return m_tempDir; }
            set { m_tempDir = value; }
        }

        /// <summary>
        /// Returns the session back to the pool.
        /// </summary>
        public void closeSession()
        {
            // The session stays connected here; physicalCloseSession is the call that actually
            // disconnects.
            SessionPool.returnSession(this);
        }

        /// <summary>
        /// runs a remote command given its script name and a list of input parameters.
        /// </summary>
        public string execute(string command, string arguments)
        {
            // A faulty session fails at once, before any attempt to connect.
            if (m_errorMode)
            {
                clsLogger.log("Session is in faulty mode - cannot execute command.", clsLogger.LogLevels.Warning);
                throw new clsI3Exception("Session is in faulty mode.");
            }

            
            // The connection opens on first use, so callers never need to call openConnection
            // themselves.
            if (!IsOpen)
            {
                clsLogger.log("Session " + this + " opens in execute command.", clsLogger.LogLevels.Fine);
            
                openConnection();
            }

            // IsBeingUsed stays true for the duration of the command. It is cleared on success and
            // also in the catch block before the exception is rethrown.
            IsBeingUsed = true;
            LastSessionTime = DateTime.Now;

            string result;
            try
            {
                result = _execute(command, arguments);
            }
            catch (Exception)
            {
                IsBeingUsed = false;
                throw;
            }

            clsLogger.log("AbstractSession: ran command-line: " + command + " ***** , received: " + result + ".", clsLogger.LogLevels.Info);
            IsBeingUsed = false;

            return result;
        }

        public string copyPackageLocal(DBType db)
        {
            string localFolder = clsUtils.STARTUP_WORKING_DIR + "\\products\\auto-discovery\\installer\\commands\\" + db;

            // A repeat call for the same db skips running the installer and only returns the
            // folder path.
            if (m_copiedPackages.ContainsKey(db.ToString()))
            {
                return localFolder;
            }

            // Runs Win.exe from the local package folder; its output is not used.
            string result = Util.runShellCommand(localFolder, "Win.exe", "");
            m_copiedPackages.Add(db.ToString(), "");

            return localFolder;
        }

        

        /// <summary>
        /// Must run after opening session
        /// 
        /// Input: db whose package to copy; osType: copy the zip file for the system of the current session if
        /// windows or the *nix version if *nix.
        /// </summary>
        /// <param name="db"></param>
        public void copyPackage(DBType db)
        {
            // The db key is recorded only after every step below succeeds, so a failed attempt is
            // tried again in full on the next call.
            if (m_copiedPackages.ContainsKey(db.ToString()))
            {
                return;
            }

            string packageFileName = "";
            // Every OS type other than Unix, including Local, takes the Windows package and the
            // Windows path below.
            if (m_osType == OSType.Unix)
            {
                packageFileName = "Unix.zip";
            }
            else
            {
                packageFileName = "Win.exe";
            }

            string localFolder = clsUtils.STARTUP_WORKING_DIR + "\\products\\auto-discovery\\installer\\commands\\" + db;

            //copy files
            if (m_osType == OSType.Unix)
            {
                //copy file
                try
                {
                    copyFiles(packageFileName, localFolder, TempDir);
                }
                catch (clsI3Exception ex)
                {
                    clsLogger.log("Couldn't copy package files " + packageFileName + " to server " + m_hostname + ". " + ex.Message,
                        clsLogger.LogLevels.Severe);
                    throw;
                }

                //unzip command may not exist - in this case, copy extractor tool
                bool unzipExists = _unzipExists();
                string unzip = "unzip";
                string needPath = "unzip";

                // When no system unzip exists, the flavor-specific extractor is copied into
                // TempDir and invoked as ./unzip. Reading OsFlavor here may run uname on the host.
                if (!unzipExists)
                {
                    unzip = "./unzip";
                    //copy unzip to the remote server

                    string localUnzipFolder = "products\\auto-discovery\\installer\\unzip\\" + OsFlavor;
                    try
                    {
                        // needPath stays "unzip" in both branches; here it names the extractor
                        // file being copied.
                        copyFiles(needPath, localUnzipFolder, TempDir);
                    }
                    catch (clsI3Exception ex)
                    {
                        clsLogger.log("Couldn't copy package files " + packageFileName + " to server " + m_hostname + ". " + ex.Message,
                            clsLogger.LogLevels.Severe);
                        throw;
                    }
                }

                try
                {
                    // Calls _execute directly, which skips execute's faulty-mode check, its open
                    // check and its IsBeingUsed tracking.
                    _execute("chmod 117 ", needPath);
                }
                catch (clsI3Exception ex)
                {
                    clsLogger.log("Couldn't chmod to unzip file " + needPath + " in server " + m_hostname +
                        ". " + ex.Message, clsLogger.LogLevels.Severe);
                    throw;
                }

                try
                {
                    // Extracts the package with whichever unzip command was chosen above.
                    _execute(unzip, packageFileName);
                }
                catch (clsI3Exception ex)
                {
                    clsLogger.log("Couldn't extract package " + packageFileName + " to server " + m_hostname +
                        ". " + ex.Message, clsLogger.LogLevels.Severe);
                    throw;
                }
            }
            else //windows
            {
                // On Windows the package executable is copied and then run; subclasses may
                // override how this is done.
                copyExecuteFiles(packageFileName, localFolder, TempDir);
            }
            
            m_copiedPackages.Add(db.ToString(), "");
        }

            /// <summary>
            /// Copies the required files to host machine.
            /// </summary>
            /// <param name="filename">Name of file</param>
            /// <param name="localPath">Path in local machine</param>
            /// <param name="remotePath">Path in remote machine</param>
            public virtual void copyFiles(string filename, string localPath, string remotePath)
        {
            // Applies the same faulty-mode check and lazy open as execute.
            if (m_errorMode)
            {
                clsLogger.log("Session is in faulty mode - cannot execute command.", clsLogger.LogLevels.Warning);
                throw new clsI3Exception("Session is in faulty mode.");
            }

            if (!IsOpen)
            {
                clsLogger.log("AbstractSession: Session " + this + " opens in copy files command.", clsLogger.LogLevels.Fine);
            
                openConnection();
            }

            ExecutionTimer exe = new ExecutionTimer("Copy files (FTP)");

            IsBeingUsed = true;
            LastSessionTime = DateTime.Now;

            clsLogger.log("AbstractSession: using FTP to transfer file " + filename + " from " + localPath + " to " + remotePath +
                ". Temp dir used: " + TempDir, clsLogger.LogLevels.Info);

            try
            {
                com.precise.shared.ftphandler.clsFTPHandler ftpHandler;
                // A new FTP handler is created for every call, using this session's host and
                // credentials.
                ftpHandler = new com.precise.shared.ftphandler.clsFTPHandler(m_hostname, m_user, m_password);
                ftpHandler.OpenConnection();
                ftpHandler.TransferFiles(filename, localPath, remotePath);
            }
            catch (clsI3Exception ex)
            {
                clsLogger.log("Failed copying files using Ftp. " + ex.Message, clsLogger.LogLevels.Severe);
                throw;
            }

            IsBeingUsed = false;
            exe.end();
        }

        /// <summary>
        /// Copies the file and then runs it by its full path on the target. The run goes through
        /// _execute and not through execute.
        /// </summary>
        public virtual void copyExecuteFiles(string filename, string localPath, string remotePath)
        {
            try
            {
                copyFiles(filename, localPath, remotePath);
            }
            catch (clsI3Exception ex)
            {
                clsLogger.log("Couldn't copy package files " + filename + " to server " + m_hostname + ". " + ex.Message,
                    clsLogger.LogLevels.Severe);
                throw;
            }

            try
            {
                // The path is joined with a backslash, which assumes a Windows target.
                _execute(remotePath + "\\" + filename, "");
            }
            catch (clsI3Exception ex)
            {
                clsLogger.log("Failed executing " + filename + ". " + ex.Message, clsLogger.LogLevels.Severe);
                throw;
            }
        }

        public override string ToString()
        {
            // This text appears in the session log messages.
            return "server " + Hostname + "on " + OsType + ", user: " + User;
        }

        /// <summary>
        /// Implementations should set IsOpen; otherwise execute and copyFiles call this again
        /// before every command.
        /// </summary>
        public abstract void openConnection();

        public abstract void physicalCloseSession();

        /// <summary>
        /// perform the actual execute task with a single command.
        /// </summary>
        /// <param name="command"></param>
        protected abstract string _execute(String command, String arguments);

        private OSFlavor _generateOsFlavor()
        {
            if (OsType == OSType.Windows) return OSFlavor.Windows;

            // Goes through execute, so it opens the session if needed and obeys faulty mode.
            string uname = execute("uname", "");
            uname = clsUtils.lower(uname);
            // Matching runs on lowercase text and in this order, so output that contains several
            // of these names takes the first match.
            if (uname.Contains("aix")) return OSFlavor.AIX;
            if (uname.Contains("linux")) return OSFlavor.Linux;
            if (uname.Contains("sun")) return OSFlavor.SunOS;
            if (uname.Contains("hp")) return OSFlavor.HPUX;
            if (uname.Contains("osf")) return OSFlavor.OSF1;
            return OSFlavor.NONE;
        }

        private bool _unzipExists()
        {
            // Runs a bare unzip and treats cmd's unknown-command message as meaning absent; any
            // other output counts as present.
            if (m_osType == OSType.Windows)
            {
                String response = _execute("unzip", "");
                if (response.Contains("is not recognized as an internal or external command")) return false;
                return true;
            }

            String result;

            try
            {
                // The shell prints "unzip=", then any path from whereis or which that contains a
                // slash, then "EOL". With nothing found, the output holds "unzip=EOL".
                result = _execute("echo unzip=`whereis unzip | grep /; which unzip | grep /`EOL", "");
            }
            catch (clsI3Exception ex)
            {
                clsLogger.log("Couldn't test if unzip exists on remote server. " + ex.Message, clsLogger.LogLevels.Warning);
                // A failed probe counts as unzip missing, so the extractor gets copied.
                return false;
            }

            // Empty output, an empty path between the markers, or a "no unzip" message all mean
            // unzip is absent.
            return !(result.Equals("") || result.Contains("unzip=EOL") || result.Contains("no unzip"));
        }
    }
}

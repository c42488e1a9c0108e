/*
 * Runs commands and copies files on this machine behind the AbstractSession interface. The
 * constructor creates a per-user, timestamped folder under the temporary folder and uses it as
 * TempDir and as the working folder of every process it starts. Commands run through cmd.exe,
 * under the session's user when credentials are given. Copied files and folders are granted full
 * control for that user so the process started as that user can reach them. Opening and closing
 * the session only flip IsOpen.
 */
using System;
using com.precise.shared.utils;
using com.precise.shared.logger;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;

namespace com.precise.shared.ad_installer_toolkit
{
    class LocalSession : AbstractSession
    {
        public static string CPPI_EXE = Path.Combine(clsUtils.STARTUP_WORKING_DIR, "cppi.exe");

        public LocalSession(string hostname, string user, string password) : 
            base(hostname, OSType.Local, user, password)
        {
            // Where there is no machine-wide TEMP (not Windows), the system's temporary folder is taken.
            string temp = Path.DirectorySeparatorChar == '/' ? Path.GetTempPath().TrimEnd('/') :
                System.Environment.GetEnvironmentVariable("TEMP", EnvironmentVariableTarget.Machine);
            string folderName = temp + Path.DirectorySeparatorChar + "precise_" + User.Replace(@"\", "_") + "_" + DateTime.Now.Ticks;
            Directory.CreateDirectory(folderName);
            // Access is granted before the folder becomes TempDir, so processes started as User
            // can work inside it.
            addAccessToDirectory(folderName);
            TempDir = folderName;
        }

        #region DLL import

        private const int LOGON32_PROVIDER_DEFAULT = 0;
        private const int LOGON32_LOGON_INTERACTIVE = 2;

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool LogonUser(String lpszUsername,
            String lpszDomain, String lpszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

        #endregion

        #region SSH Session Management

        public override void openConnection()
        {
            // No real connection is made; marking the session open stops AbstractSession from
            // calling this before every command.
            this.IsOpen = true;
        }

        public override void physicalCloseSession()
        {
            this.IsOpen = false;
        }
        #endregion

        #region Execution Function

        protected override string _execute(String command, String arguments)
        {
            // Where Windows has no cmd.exe to offer, the installer's stand-in beside it interprets the command; the
            // command line goes to it as one quoted word, since Mono splits arguments as a POSIX shell does.
            if (Path.DirectorySeparatorChar == '/')
                return runCommandImpersonate(Path.Combine(clsUtils.STARTUP_WORKING_DIR, "cmd.exe"),
                    "/q /c '" + (command + " " + arguments).Replace("'", "'\\''") + "'");
            // cmd's /q switch turns echo off and /c runs the text and then exits. Command and
            // arguments are joined with a single space and no quoting.
            return runCommandImpersonate(@"cmd.exe", "/q /c " + command + " " + arguments);
        }

        public string runCommandImpersonate(string command, string arguments)
        {
            clsLogger.log("runCommandImpersonate \ncommand: " + command + " \narguments: " + arguments +
                " \nworking folder: " + TempDir, clsLogger.LogLevels.Fine);

            // Only standard output is captured; standard error is not redirected.
            ProcessStartInfo pi = new ProcessStartInfo(command, arguments);
            pi.RedirectStandardOutput = true;
            pi.RedirectStandardError = false;
            pi.RedirectStandardInput = true;
            // Running as another user needs UseShellExecute set to false, and it is set below
            // before Start.
            setCredentials(pi);
            pi.UseShellExecute = false;
            pi.WorkingDirectory = TempDir;
            pi.WindowStyle = ProcessWindowStyle.Hidden;
            pi.CreateNoWindow = true;
            
            Process p = Process.Start(pi);
            
            // Output is read to the end before WaitForExit, so a full output pipe cannot stall the
            // child process.
            string result = p.StandardOutput.ReadToEnd();
            p.WaitForExit();

            clsLogger.log("end runCommandImpersonate result is: " + result, clsLogger.LogLevels.Fine);

            return result;
        }

        private void setCredentials(ProcessStartInfo processStartInfo)
        {
            // With no user or no password, the process runs as the current user.
            if (User == null || User.Length == 0 || Password == null)
                return;

            // A local account comes without a domain part.
            string[] names = User.Split('\\');
            string domain = names.Length > 1 ? names[0] : null;
            string user = names[names.Length - 1];

            SecureString secure_password = new SecureString();

            // ProcessStartInfo.Password takes a SecureString, so the password is copied into one
            // character by character.
            foreach (char singleChar in Password.ToCharArray())
                secure_password.AppendChar(singleChar);

            processStartInfo.Domain = domain;
            processStartInfo.Password = secure_password;
            processStartInfo.UserName = user;
        }
        #endregion

        /// <summary>
        /// Unlike the base version, this runs the file directly and not through cmd, then grants
        /// User full control on remotePath again once the run ends.
        /// </summary>
        public override void copyExecuteFiles(string filename, string localPath, string remotePath)
        {
            copyFiles(filename, localPath, remotePath);
            runCommandImpersonate(Path.Combine(remotePath, filename), "");
            addAccessToDirectory(remotePath);
        }

        public override void copyFiles(string filename, string localPath, string remotePath)
        {
            // A plain local file copy takes the place of the FTP transfer, and an existing target
            // file is overwritten.
            File.Copy(localPath + @"\" + filename, remotePath + "\\" + filename, true);
            addAccessToFile(remotePath + @"\" + filename);
        }

        private void addAccessToDirectory(string folderName)
        {
            // Without a user there is nobody to grant access to. Any failure is logged as a
            // warning and not rethrown, so a copy still succeeds without the grant.
            if ((User == null) || (User.Length == 0)) return;
            try
            {
                DirectoryInfo di = new DirectoryInfo(folderName);
                DirectorySecurity acl = di.GetAccessControl();
                // Adds an Allow rule for full control to the folder's existing access rules.
                acl.AddAccessRule(new FileSystemAccessRule(User, FileSystemRights.FullControl, AccessControlType.Allow));
                di.SetAccessControl(acl);
            }
            catch (Exception e)
            {
                clsLogger.log("addAccessToDirectory method failed. Can not add access permission for user " + User + " to the folder " + folderName, clsLogger.LogLevels.Warning, e);
            }
        }
        public void addAccessToFile(string fileName)
        {
            if ((User == null) || (User.Length == 0)) return;

            try
            {
                FileInfo fi = new FileInfo(fileName);
                FileSecurity acl = fi.GetAccessControl();
                // Same grant as for folders, applied to a single copied file.
                acl.AddAccessRule(new FileSystemAccessRule(User, FileSystemRights.FullControl, AccessControlType.Allow));
                fi.SetAccessControl(acl);
            }
            catch (Exception e)
            {
                clsLogger.log("addAccessToFile method failed. Can not add access permission for user " + User + " to the file " + fileName, clsLogger.LogLevels.Warning, e);
            }
        }
    }
}

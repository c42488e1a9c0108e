using System;
using System.Diagnostics;
using System.IO;
using com.precise.shared.logger;
using com.precise.shared.utils;

namespace com.precise.shared.ad_installer_toolkit
{
    /// <summary>
    /// Runs the detector programs of a package on this machine.
    /// </summary>
    static class Util
    {
        /// <summary>
        /// Runs workDir\exe with the arguments, in workDir, and returns what it wrote to its
        /// standard output once it has ended.
        /// </summary>
        public static string runShellCommand(string workDir, string exe, string arguments)
        {
            clsLogger.log("runShellCommand \ncommand: " + exe + " \nworking folder: " + workDir, clsLogger.LogLevels.Fine);

            // Where Windows has no cmd.exe to offer, the folder is taken as this system's path, and a batch file runs
            // in the installer's cmd.exe stand-in beside it, as Windows runs it in cmd (the line as one quoted word).
            bool noCmd = Path.DirectorySeparatorChar == '/';
            if (noCmd)
                workDir = workDir.Replace('\\', '/');
            ProcessStartInfo pi = new ProcessStartInfo(Path.Combine(workDir, exe), arguments);
            if (noCmd && exe.EndsWith(".bat", StringComparison.OrdinalIgnoreCase))
                pi = new ProcessStartInfo(Path.Combine(clsUtils.STARTUP_WORKING_DIR, "cmd.exe"),
                    "/q /c '" + (Path.Combine(workDir, exe) + " " + arguments).Replace("'", "'\\''") + "'");
            pi.RedirectStandardOutput = true;
            pi.UseShellExecute = false;
            pi.WorkingDirectory = workDir;
            pi.WindowStyle = ProcessWindowStyle.Hidden;
            pi.CreateNoWindow = true;

            using (Process p = Process.Start(pi))
            {
                string result = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                clsLogger.log("end runShellCommand, exit code " + p.ExitCode + ", result is: " + result, clsLogger.LogLevels.Fine);
                return result;
            }
        }
    }
}

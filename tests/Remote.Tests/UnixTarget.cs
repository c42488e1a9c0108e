using System;
using System.IO;
using com.precise.shared.ad_installer_toolkit;

namespace Remote.Tests
{
    /// <summary>The targets that servers.sh sets up on this machine: the Unix user, a fresh folder in its home, the Windows-style user.</summary>
    internal static class UnixTarget
    {
        public const string Host = "127.0.0.1";
        /// <summary>The same machine on a loopback address where telnetd answers and no sshd listens.</summary>
        public const string TelnetOnlyHost = "127.0.0.2";
        public const string User = "apmtest";
        public const string Password = "apmtest1";
        public const string Home = "/home/apmtest";
        /// <summary>This machine by name, where cppi works here rather than over the network.</summary>
        public const string ThisMachine = "localhost";
        /// <summary>The Windows-style host on the same sshd: a user whose shell is the cmd.exe stand-in.</summary>
        public const string WindowsUser = "apmwin";

        /// <summary>Each session kind's target: kind, host, user, password (cmd.exe's Windows host, this machine through
        /// cppi and locally, the Unix host).</summary>
        public static readonly Tuple<OSType, string, string, string>[] Targets =
        {
            Tuple.Create(OSType.Windows, Host, WindowsUser, Password), Tuple.Create(OSType.Windows, ThisMachine, User, Password),
            Tuple.Create(OSType.Local, ThisMachine, "", ""), Tuple.Create(OSType.Unix, Host, User, Password)
        };

        /// <summary>The installer runs its tools (cppi.exe, cmd.exe, the detector packages) from the folder it starts in, its own.</summary>
        public static void StartInInstallerFolder()
        {
            string folder = Path.GetDirectoryName(typeof(UnixTarget).Assembly.Location);
            while (!Directory.Exists(Path.Combine(folder, "036_comprecise")))
                folder = Path.GetDirectoryName(folder);
            Directory.SetCurrentDirectory(Path.Combine(folder, "036_comprecise", "bin"));
            com.precise.shared.utils.clsUtils.STARTUP_WORKING_DIR = Directory.GetCurrentDirectory();
        }

        /// <summary>A new empty folder in the test user's home, owned by that user.</summary>
        public static string NewFolder()
        {
            string path = Path.Combine(Home, "t" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(path);
            System.Diagnostics.Process.Start("chown", User + " " + path).WaitForExit();
            return path;
        }
    }
}

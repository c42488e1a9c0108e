using System;
using System.IO;

namespace Remote.Tests
{
    /// <summary>The Unix target that servers.sh sets up on this machine: its user and a fresh folder in its home.</summary>
    internal static class UnixTarget
    {
        public const string Host = "127.0.0.1";
        public const string User = "apmtest";
        public const string Password = "apmtest1";
        public const string Home = "/home/apmtest";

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

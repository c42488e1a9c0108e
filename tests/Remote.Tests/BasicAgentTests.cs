/*
 * Checks that the Unix basic agent installer copies the agent to a target, starts it, and that the
 * agent then writes to its log. It also checks that a target folder the user cannot create stops
 * the install with an exception. Each agent test works in a folder of its own. It ends by killing
 * every process started from that folder and deleting the folder, so that no running agent
 * outlives the test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using com.precise.shared.clsI3BAInstallerUnix;
using com.precise.shared.i3exception;
using Xunit;

namespace Remote.Tests
{
    public class BasicAgentTests
    {
        /// <summary>
        /// Binding to port 0 lets the OS pick a free loopback port, which is read back and
        /// released. Another process could still take it before the agent binds it.
        /// </summary>
        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Theory]
        [InlineData(UnixTarget.Host)]
        [InlineData(UnixTarget.TelnetOnlyHost)]
        public void UnixBasicAgentIsCopiedRunAndAnswers(string host)
        {
            // The CD's agent for the target's OS (uname -s: Linux), copied beside the tests, with the setup file naming
            // the listener it starts; over SSH and SFTP, or over telnet and FTP where no sshd listens.
            string distribution = Path.Combine(Path.GetDirectoryName(typeof(BasicAgentTests).Assembly.Location), "I3", "distribution");
            string setup = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(setup);
            int port = FreePort();
            // The setup file gives the host and the port the started agent listens on. For
            // example, with host h and port 40123 it is
            // <setup><host-name>h</host-name><IN><port>40123</port></IN></setup>.
            File.WriteAllText(Path.Combine(setup, "setup.xml"), "<setup><host-name>" + host + "</host-name><IN><port>" + port + "</port></IN></setup>");
            // The agent goes into an i3 subfolder, so the cleanup can delete the whole parent
            // folder that NewFolder made.
            string folder = UnixTarget.NewFolder() + "/i3";
            try
            {
                clsI3BAInstallerUnix installer = new clsI3BAInstallerUnix(distribution, host, port, UnixTarget.User,
                    UnixTarget.Password, folder, setup, false, delegate { });
                Assert.True(installer.CreateBasicAgent());
                // The log is read through a local path, so the target's folder must also be
                // visible on this machine.
                Assert.StartsWith("listening", File.ReadAllText(Path.Combine(folder, "agent.log")));
            }
            finally
            {
                // The agent the installer started in the folder.
                foreach (string process in Directory.GetDirectories("/proc"))
                {
                    try
                    {
                        // A process's cmdline names the folder plus a slash only when it was
                        // started from inside that folder. Entries that are not numeric PIDs, or
                        // processes that have already exited, throw and are skipped.
                        if (File.ReadAllText(Path.Combine(process, "cmdline")).Contains(folder + "/")) Process.GetProcessById(int.Parse(Path.GetFileName(process))).Kill();
                    }
                    catch (Exception)
                    {
                        // Not a process, or one that ended.
                    }
                }
                // Deletes the NewFolder folder and everything in it, including the copied agent.
                Directory.Delete(Path.GetDirectoryName(folder), true);
            }
        }

        [Fact]
        public void FolderTheUserCannotCreateStopsTheInstall()
        {
            string distribution = Path.GetTempPath();
            // A folder under /proc cannot be created, so the install must fail before it copies
            // anything. The temp path serves as both the distribution folder and the setup folder.
            clsI3BAInstallerUnix installer = new clsI3BAInstallerUnix(distribution, UnixTarget.Host, FreePort(), UnixTarget.User,
                UnixTarget.Password, "/proc/precise/i3", distribution, false, delegate { });
            // The exception's message must equal the resource string with key 360.
            Assert.Equal(com.precise.shared.resource.clsResource.GetRes("360"), Assert.Throws<clsI3Exception>(() => installer.CreateBasicAgent()).Message);
        }
    }
}

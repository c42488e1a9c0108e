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
        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void UnixBasicAgentIsCopiedRunAndAnswers()
        {
            // The distribution folder holds the agent for the target's OS (uname -s: Linux) and the setup file.
            string distribution = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(distribution);
            File.WriteAllText(Path.Combine(distribution, "psin_ba_Linux"), "#!/bin/sh\necho installed > agent-installed.txt\n");
            File.WriteAllText(Path.Combine(distribution, "setup.xml"), "<setup/>");
            string folder = UnixTarget.NewFolder() + "/i3";

            // The listener the installed agent would start, of the installer CD's version (the CD is copied beside the tests).
            int port = FreePort();
            string bin = Path.GetDirectoryName(typeof(BasicAgentTests).Assembly.Location);
            ProcessStartInfo start = new ProcessStartInfo("mono", "GuiServer.exe -cd . -data " + distribution + " -agent 127.0.0.1:" + port);
            start.WorkingDirectory = bin;
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (Process listener = Process.Start(start))
            {
                try
                {
                    Assert.StartsWith("listening", listener.StandardOutput.ReadLine());
                    clsI3BAInstallerUnix installer = new clsI3BAInstallerUnix(distribution, UnixTarget.Host, port, UnixTarget.User,
                        UnixTarget.Password, folder, distribution, false, delegate { });
                    Assert.True(installer.CreateBasicAgent());
                }
                finally
                {
                    listener.Kill();
                }
            }
            Assert.Equal("<setup/>", File.ReadAllText(Path.Combine(folder, "setup.xml")));
            Assert.Equal("installed\n", File.ReadAllText(Path.Combine(folder, "agent-installed.txt")));
        }

        [Fact]
        public void FolderTheUserCannotCreateStopsTheInstall()
        {
            string distribution = Path.GetTempPath();
            clsI3BAInstallerUnix installer = new clsI3BAInstallerUnix(distribution, UnixTarget.Host, FreePort(), UnixTarget.User,
                UnixTarget.Password, "/proc/precise/i3", distribution, false, delegate { });
            Assert.Equal(com.precise.shared.resource.clsResource.GetRes("360"), Assert.Throws<clsI3Exception>(() => installer.CreateBasicAgent()).Message);
        }
    }
}

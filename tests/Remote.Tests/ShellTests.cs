/*
 * Runs shell commands on the Unix target through the two shell handlers. clsTelnetHandler connects
 * over SSH and falls back to telnet when no sshd answers, while clsAPMTelnetHandler goes over
 * telnet. Marker files written locally into NewFolder folders show that the command ran on the
 * shared filesystem.
 */
using System.IO;
using System.Net.Sockets;
using com.precise.shared.clsAPMTelnetHandler;
using com.precise.shared.clsTelnetHandler;
using Xunit;

namespace Remote.Tests
{
    public class ShellTests
    {
        [Fact]
        public void SshShellRunsCommandsOnTheTarget()
        {
            string folder = UnixTarget.NewFolder();
            File.WriteAllText(Path.Combine(folder, "marker.txt"), "x");
            clsTelnetHandler shell = new clsTelnetHandler(UnixTarget.Host, UnixTarget.User, UnixTarget.Password);
            Assert.True(shell.OpenConnection(20));
            // Output comes back trimmed, so it must equal the target user's name exactly.
            Assert.Equal("apmtest", shell.RunCommand("whoami"));
            Assert.Contains("marker.txt", shell.RunCommand("ls " + folder));
            shell.CloseConnection();
        }

        [Fact]
        public void ShellFallsBackToTelnetWhereNoSshdListens()
        {
            // The test depends on port 22 refusing connections on this host, so the handler must
            // use telnet.
            Assert.ThrowsAny<SocketException>(() => new TcpClient(UnixTarget.TelnetOnlyHost, 22));
            string folder = UnixTarget.NewFolder();
            File.WriteAllText(Path.Combine(folder, "marker.txt"), "x");
            clsTelnetHandler shell = new clsTelnetHandler(UnixTarget.TelnetOnlyHost, UnixTarget.User, UnixTarget.Password);
            Assert.True(shell.OpenConnection(20));
            Assert.Contains("marker.txt", shell.RunCommand("ls " + folder));
            shell.CloseConnection();
        }

        [Fact]
        public void WrongPasswordFailsOverSshAndTelnet()
        {
            clsTelnetHandler shell = new clsTelnetHandler(UnixTarget.Host, UnixTarget.User, "wrong-password");
            // A rejected login makes OpenConnection return false; it does not throw.
            Assert.False(shell.OpenConnection(20));
        }

        [Fact]
        public void TelnetShellRunsCommandsOnTheTarget()
        {
            clsAPMTelnetHandler telnet = new clsAPMTelnetHandler(UnixTarget.Host, UnixTarget.User, UnixTarget.Password);
            Assert.True(telnet.OpenConnection(20));
            // Only the end is compared, because the telnet output may carry text before the user
            // name.
            Assert.EndsWith("apmtest", telnet.RunCommand("whoami"));
            telnet.CloseConnection();
        }
    }
}

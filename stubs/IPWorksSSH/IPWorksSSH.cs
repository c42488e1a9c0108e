// Stand-in for nsoftware IPWorksSSH (nsoftware.IPWorksSSH: Sftp, Sshell), with only the types and members that part
// 036 calls. The work is handed on to SSH.NET: Sftp logs on with an SftpClient, uploads and lists folders; Sshell opens
// an interactive shell (a pseudo-terminal, as a terminal login has) whose output it raises as OnStdout events from a
// reader thread. The server's host key is offered to OnSSHServerAuthentication and used only if the handler accepts it.
// Password authentication is used whenever a password is given (SSH.NET itself tries "none" first).
using System;
using System.IO;
using System.Text;
using System.Threading;
using Renci.SshNet;
using Renci.SshNet.Common;
using Renci.SshNet.Sftp;

namespace nsoftware.IPWorksSSH
{
    /// <summary>
    /// Sftp and Sshell each hold one SSH.NET client, which is null until Logon or Connect succeeds
    /// and is disposed and cleared on Logoff or Disconnect; SshConnection builds the connection
    /// settings and the host-key fingerprint text that both of them use.
    /// </summary>
    public enum SftpSSHAuthModes { amNone, amMultiple, amPassword, amPublicKey, amKeyboardInteractive }

    public class SftpSSHStatusEventArgs : EventArgs { public string Message; }
    public class SftpSSHServerAuthenticationEventArgs : EventArgs { public bool Accept; public string HostKey; public string Fingerprint; }
    public class SftpEndTransferEventArgs : EventArgs { public int Direction; }

    public class SftpDirListEventArgs : EventArgs
    {
        public string DirEntry;
        public string FileName;
        public bool IsDir;
        public long FileSize;
        public string FileTime;
    }

    internal static class SshConnection
    {
        /// <summary>Connection settings for host:port with the user's password (none when empty); timeout in seconds.</summary>
        public static ConnectionInfo Create(string host, int port, string user, string password, int timeout)
        {
            AuthenticationMethod method = string.IsNullOrEmpty(password)
                ? (AuthenticationMethod)new NoneAuthenticationMethod(user ?? "")
                : new PasswordAuthenticationMethod(user ?? "", password);
            ConnectionInfo info = new ConnectionInfo(host, port, user ?? "", method);
            if (timeout > 0)
                info.Timeout = TimeSpan.FromSeconds(timeout);
            return info;
        }

        public static string Hex(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace('-', ':').ToLowerInvariant();
        }

        /// <summary>A local path as the caller writes it (Windows separators) made usable on this system.</summary>
        public static string LocalPath(string path)
        {
            return Path.DirectorySeparatorChar == '/' ? path.Replace('\\', '/') : path;
        }
    }

    public class Sftp
    {
        public delegate void OnSSHStatusHandler(object sender, SftpSSHStatusEventArgs e);
        public delegate void OnSSHServerAuthenticationHandler(object sender, SftpSSHServerAuthenticationEventArgs e);
        public delegate void OnEndTransferHandler(object sender, SftpEndTransferEventArgs e);
        public delegate void OnDirListHandler(object sender, SftpDirListEventArgs e);

        public event OnSSHStatusHandler OnSSHStatus;
        public event OnSSHServerAuthenticationHandler OnSSHServerAuthentication;
        public event OnEndTransferHandler OnEndTransfer;
        public event OnDirListHandler OnDirList;

        private SftpClient client;

        public bool Connected { get { return client != null && client.IsConnected; } }
        public string User { get; set; }
        public string Password { get; set; }
        public string RemoteHost { get; set; }
        /// <summary>
        /// The port is fixed at 22 in this stub, unlike the IPWorksSSH component, whose RemotePort
        /// property can be set.
        /// </summary>
        private const int RemotePort = 22;
        /// <summary>
        /// This stub never reads SSHAuthMode and chooses the method only by whether a password is
        /// set, unlike IPWorksSSH, which picks the authentication method from this property.
        /// </summary>
        public SftpSSHAuthModes SSHAuthMode { get; set; }
        public int Timeout { get; set; }
        public string RemotePath { get; set; }
        public string LocalFile { get; set; }
        public string RemoteFile { get; set; }

        /// <summary>Accepts a "name=value" setting; none of them changes how this stand-in transfers.</summary>
        public string Config(string configurationString) { return ""; }

        public void Logon()
        {
            SftpClient sftp = new SftpClient(SshConnection.Create(RemoteHost, RemotePort, User, Password, Timeout));
            sftp.HostKeyReceived += delegate(object sender, HostKeyEventArgs e)
            {
                SftpSSHServerAuthenticationEventArgs args = new SftpSSHServerAuthenticationEventArgs();
                args.HostKey = Convert.ToBase64String(e.HostKey);
                args.Fingerprint = SshConnection.Hex(e.FingerPrint);
                if (OnSSHServerAuthentication != null)
                    OnSSHServerAuthentication(this, args);
                e.CanTrust = args.Accept;
            };
            Status("Connecting to " + RemoteHost);
            try
            {
                sftp.Connect();
            }
            catch
            {
                sftp.Dispose();
                throw;
            }
            client = sftp;
            Status("Connected; working folder " + client.WorkingDirectory);
        }

        public void Upload()
        {
            if (!Connected)
                throw new InvalidOperationException("Not logged on.");
            using (FileStream input = File.OpenRead(SshConnection.LocalPath(LocalFile)))
                client.UploadFile(input, RemoteName(RemoteFile), true);
            if (OnEndTransfer != null)
                OnEndTransfer(this, new SftpEndTransferEventArgs { Direction = 0 });
        }

        /// <summary>Lists RemotePath: one OnDirList per entry (with an "ls -l" style line), then OnEndTransfer.</summary>
        public void ListDirectoryLong()
        {
            if (!Connected)
                throw new InvalidOperationException("Not logged on.");
            foreach (ISftpFile file in client.ListDirectory(string.IsNullOrEmpty(RemotePath) ? "." : RemotePath))
            {
                bool isDir = file.IsDirectory;
                string line = LongLine(file);
                if (file.IsSymbolicLink && file.Name != "." && file.Name != "..")
                {
                    string target = LinkedFolder(file.FullName);
                    if (target != null)
                    {
                        isDir = true;
                        line += " -> " + target;
                    }
                }
                if (OnDirList != null)
                {
                    SftpDirListEventArgs e = new SftpDirListEventArgs();
                    e.DirEntry = line;
                    e.FileName = file.Name;
                    e.IsDir = isDir;
                    e.FileSize = file.Length;
                    e.FileTime = file.LastWriteTime.ToString("MMM dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                    OnDirList(this, e);
                }
            }
            if (OnEndTransfer != null)
                OnEndTransfer(this, new SftpEndTransferEventArgs { Direction = 1 });
        }

        public void Logoff()
        {
            if (client == null)
                return;
            try
            {
                if (client.IsConnected)
                    client.Disconnect();
            }
            finally
            {
                client.Dispose();
                client = null;
            }
        }

        private string RemoteName(string file)
        {
            if (file.StartsWith("/") || string.IsNullOrEmpty(RemotePath))
                return file;
            return RemotePath.TrimEnd('/') + "/" + file;
        }

        /// <summary>The folder a symbolic link leads to, or null when it leads to no folder.</summary>
        private string LinkedFolder(string path)
        {
            string home = client.WorkingDirectory;
            try
            {
                client.ChangeDirectory(path);
                return client.WorkingDirectory;
            }
            catch (SshException)
            {
                return null;
            }
            finally
            {
                client.ChangeDirectory(home);
            }
        }

        private static string LongLine(ISftpFile f)
        {
            StringBuilder mode = new StringBuilder();
            mode.Append(f.IsDirectory ? 'd' : f.IsSymbolicLink ? 'l' : '-');
            mode.Append(f.OwnerCanRead ? 'r' : '-').Append(f.OwnerCanWrite ? 'w' : '-').Append(f.OwnerCanExecute ? 'x' : '-');
            mode.Append(f.GroupCanRead ? 'r' : '-').Append(f.GroupCanWrite ? 'w' : '-').Append(f.GroupCanExecute ? 'x' : '-');
            mode.Append(f.OthersCanRead ? 'r' : '-').Append(f.OthersCanWrite ? 'w' : '-').Append(f.OthersCanExecute ? 'x' : '-');
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} 1 {1} {2} {3} {4:MMM dd HH:mm} {5}",
                mode, f.UserId, f.GroupId, f.Length, f.LastWriteTime, f.Name);
        }

        private void Status(string message)
        {
            if (OnSSHStatus != null)
                OnSSHStatus(this, new SftpSSHStatusEventArgs { Message = message });
        }
    }

    public class SshellStdoutEventArgs : EventArgs { public string Text; }
    public class SshellSSHServerAuthenticationEventArgs : EventArgs { public bool Accept; public string HostKey; public string Fingerprint; }

    public class Sshell
    {
        public delegate void OnStdoutHandler(object sender, SshellStdoutEventArgs e);
        public delegate void OnSSHServerAuthenticationHandler(object sender, SshellSSHServerAuthenticationEventArgs e);

        public event OnStdoutHandler OnStdout;
        public event OnSSHServerAuthenticationHandler OnSSHServerAuthentication;

        private SshClient client;
        private ShellStream shell;
        private Thread reader;

        public bool Connected { get { return client != null && client.IsConnected; } }
        public string SSHUser { get; set; }
        public string SSHPassword { get; set; }
        public int Timeout { get; set; }

        /// <summary>Logs on and opens the shell; its output arrives through OnStdout.</summary>
        public void Connect(string host, int port)
        {
            SshClient ssh = new SshClient(SshConnection.Create(host, port, SSHUser, SSHPassword, Timeout));
            ssh.HostKeyReceived += delegate(object sender, HostKeyEventArgs e)
            {
                SshellSSHServerAuthenticationEventArgs args = new SshellSSHServerAuthenticationEventArgs();
                args.HostKey = Convert.ToBase64String(e.HostKey);
                args.Fingerprint = SshConnection.Hex(e.FingerPrint);
                if (OnSSHServerAuthentication != null)
                    OnSSHServerAuthentication(this, args);
                e.CanTrust = args.Accept;
            };
            try
            {
                ssh.Connect();
                // A wide terminal, so that long command lines are echoed without wrapping.
                shell = ssh.CreateShellStream("vt100", 1000, 24, 0, 0, 65536);
            }
            catch
            {
                ssh.Dispose();
                throw;
            }
            client = ssh;
            reader = new Thread(ReadOutput);
            reader.IsBackground = true;
            reader.Start(shell);
        }

        /// <summary>Sends a command line to the shell.</summary>
        public void Execute(string command)
        {
            if (!Connected)
                throw new InvalidOperationException("Not connected.");
            shell.WriteLine(command);
            shell.Flush();
        }

        public void Disconnect()
        {
            if (client == null)
                return;
            try
            {
                ShellStream stream = shell;
                shell = null;
                stream.Dispose();
                if (client.IsConnected)
                    client.Disconnect();
            }
            finally
            {
                client.Dispose();
                client = null;
            }
        }

        /// <summary>The text as the terminal shows it: a backspace takes back the character before it (the shell's line
        /// editor writes " \b" and redraws where it wraps its echo).</summary>
        private static string AsShown(string text)
        {
            StringBuilder shown = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (c != '\b')
                    shown.Append(c);
                else if (shown.Length > 0 && shown[shown.Length - 1] != '\n')
                    shown.Length--;
            }
            return shown.ToString();
        }

        private void ReadOutput(object state)
        {
            ShellStream stream = (ShellStream)state;
            Decoder decoder = Encoding.UTF8.GetDecoder();
            byte[] buffer = new byte[8192];
            char[] chars = new char[Encoding.UTF8.GetMaxCharCount(buffer.Length)];
            try
            {
                while (ReferenceEquals(shell, stream))
                {
                    int read = stream.Read(buffer, 0, buffer.Length);
                    if (read == 0)
                    {
                        SshClient ssh = client;
                        if (ssh == null || !ssh.IsConnected)
                            break;
                        Thread.Sleep(20);
                        continue;
                    }
                    int count = decoder.GetChars(buffer, 0, read, chars, 0);
                    if (count > 0 && OnStdout != null)
                    {
                        try
                        {
                            // The text goes through AsShown, so backspaces are applied before
                            // OnStdout sees it, unlike IPWorksSSH, whose OnStdout gives the
                            // shell's output as it was received.
                            OnStdout(this, new SshellStdoutEventArgs { Text = AsShown(new string(chars, 0, count)) });
                        }
                        catch (Exception e)
                        {
                            // The component reports a handler's failure and keeps reading.
                            System.Diagnostics.Trace.WriteLine("Sshell: OnStdout handler failed: " + e.Message);
                        }
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (SshException)
            {
            }
        }
    }
}

// Compile-only stand-in for nsoftware IPWorksSSH (nsoftware.IPWorksSSH: Sftp, Sshell), with only the types and members
// that part 036 calls. Properties hold their values; connecting or transferring throws NotSupportedException until a
// working version replaces this file.
using System;

// Compile-only: the events are declared for the callers to attach to, and nothing raises them yet.
#pragma warning disable CS0067

namespace nsoftware.IPWorksSSH
{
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

        public bool Connected { get; private set; }
        public string User { get; set; }
        public string Password { get; set; }
        public string RemoteHost { get; set; }
        public SftpSSHAuthModes SSHAuthMode { get; set; }
        public int Timeout { get; set; }
        public string RemotePath { get; set; }
        public string LocalFile { get; set; }
        public string RemoteFile { get; set; }

        public string Config(string configurationString) { return ""; }
        public void Logon() { throw new NotSupportedException("SFTP is not available in this build (nsoftware IPWorksSSH stand-in)."); }
        public void Upload() { throw new NotSupportedException("SFTP is not available in this build (nsoftware IPWorksSSH stand-in)."); }
        public void ListDirectoryLong() { throw new NotSupportedException("SFTP is not available in this build (nsoftware IPWorksSSH stand-in)."); }
        public void Logoff() { Connected = false; }
    }

    public class SshellStdoutEventArgs : EventArgs { public string Text; }
    public class SshellSSHServerAuthenticationEventArgs : EventArgs { public bool Accept; public string HostKey; public string Fingerprint; }

    public class Sshell
    {
        public delegate void OnStdoutHandler(object sender, SshellStdoutEventArgs e);
        public delegate void OnSSHServerAuthenticationHandler(object sender, SshellSSHServerAuthenticationEventArgs e);

        public event OnStdoutHandler OnStdout;
        public event OnSSHServerAuthenticationHandler OnSSHServerAuthentication;

        public bool Connected { get; private set; }
        public string SSHUser { get; set; }
        public string SSHPassword { get; set; }
        public int Timeout { get; set; }

        public void Connect(string host, int port) { throw new NotSupportedException("SSH is not available in this build (nsoftware IPWorksSSH stand-in)."); }
        public void Execute(string command) { throw new NotSupportedException("SSH is not available in this build (nsoftware IPWorksSSH stand-in)."); }
        public void Disconnect() { Connected = false; }
    }
}

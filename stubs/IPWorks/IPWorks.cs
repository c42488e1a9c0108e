// Compile-only stand-in for nsoftware IPWorks (nsoftware.IPWorks: Ftp, Telnet), with only the types and members that
// part 036 calls. Properties hold their values; connecting or transferring throws NotSupportedException until a
// working version replaces this file.
using System;

// Compile-only: the events are declared for the callers to attach to, and nothing raises them yet.
#pragma warning disable CS0067

namespace nsoftware.IPWorks
{
    public enum FtpTransferModes { tmDefault, tmASCII, tmBinary }

    public enum TelnetFirewallTypes { fwNone, fwTunnel, fwSOCKS4, fwSOCKS5 }

    public class FtpEndTransferEventArgs : EventArgs
    {
        public int Direction;
    }

    public class FtpDirListEventArgs : EventArgs
    {
        public string DirEntry;
        public string FileName;
        public bool IsDir;
        public long FileSize;
        public string FileTime;
    }

    public class Ftp
    {
        public delegate void OnEndTransferHandler(object sender, FtpEndTransferEventArgs e);
        public delegate void OnDirListHandler(object sender, FtpDirListEventArgs e);

        public event OnEndTransferHandler OnEndTransfer;
        public event OnDirListHandler OnDirList;

        public bool Connected { get; private set; }
        public string RemoteHost { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public string LocalFile { get; set; }
        public string RemoteFile { get; set; }
        public string RemotePath { get; set; }
        public FtpTransferModes TransferMode { get; set; }

        public void Logon() { throw new NotSupportedException("FTP is not available in this build (nsoftware IPWorks stand-in)."); }
        public void Upload() { throw new NotSupportedException("FTP is not available in this build (nsoftware IPWorks stand-in)."); }
        public void ListDirectoryLong() { throw new NotSupportedException("FTP is not available in this build (nsoftware IPWorks stand-in)."); }
        public void Logoff() { Connected = false; }
    }

    public class TelnetDataInEventArgs : EventArgs { public string Text; }
    public class TelnetWillEventArgs : EventArgs { public int OptionCode; }
    public class TelnetDoEventArgs : EventArgs { public int OptionCode; }
    public class TelnetDontEventArgs : EventArgs { public int OptionCode; }
    public class TelnetConnectedEventArgs : EventArgs { public int StatusCode; public string Description; }
    public class TelnetDisconnectedEventArgs : EventArgs { public int StatusCode; public string Description; }
    public class TelnetErrorEventArgs : EventArgs { public int ErrorCode; public string Description; }
    public class TelnetReadyToSendEventArgs : EventArgs { }

    public class Telnet
    {
        public delegate void OnDataInHandler(object sender, TelnetDataInEventArgs e);
        public delegate void OnWillHandler(object sender, TelnetWillEventArgs e);
        public delegate void OnDoHandler(object sender, TelnetDoEventArgs e);
        public delegate void OnDontHandler(object sender, TelnetDontEventArgs e);
        public delegate void OnConnectedHandler(object sender, TelnetConnectedEventArgs e);
        public delegate void OnDisconnectedHandler(object sender, TelnetDisconnectedEventArgs e);
        public delegate void OnErrorHandler(object sender, TelnetErrorEventArgs e);
        public delegate void OnReadyToSendHandler(object sender, TelnetReadyToSendEventArgs e);

        public event OnDataInHandler OnDataIn;
        public event OnWillHandler OnWill;
        public event OnDoHandler OnDo;
        public event OnDontHandler OnDont;
        public event OnConnectedHandler OnConnected;
        public event OnDisconnectedHandler OnDisconnected;
        public event OnErrorHandler OnError;
        public event OnReadyToSendHandler OnReadyToSend;

        private bool connected;

        public string About { get; set; }
        public int FirewallPort { get; set; }
        public TelnetFirewallTypes FirewallType { get; set; }
        public string RemoteHost { get; set; }
        public int Timeout { get; set; }
        public int DontOption { get; set; }
        public int WontOption { get; set; }

        public bool Connected
        {
            get { return connected; }
            set
            {
                if (value)
                    throw new NotSupportedException("Telnet is not available in this build (nsoftware IPWorks stand-in).");
                connected = false;
            }
        }

        public string DataToSend
        {
            set { throw new NotSupportedException("Telnet is not available in this build (nsoftware IPWorks stand-in)."); }
        }
    }
}

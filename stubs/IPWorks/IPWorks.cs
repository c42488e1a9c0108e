// Stand-in for nsoftware IPWorks (nsoftware.IPWorks: Ftp, Telnet), with only the types and members that part 036
// calls. Ftp hands the work on to FluentFTP: it logs on, uploads and lists folders, raising OnDirList for each entry and
// OnEndTransfer when a transfer or listing ends. Telnet is a small client over a TCP socket (port 23): setting Connected
// connects or closes, setting DataToSend sends; a reader thread takes the option negotiation (IAC WILL/WONT/DO/DONT) out
// of the stream, raising OnWill/OnDo/OnDont, and raises OnDataIn with the rest. Setting DontOption or WontOption answers
// with IAC DONT or IAC WONT.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using FluentFTP;

namespace nsoftware.IPWorks
{
    /// <summary>
    /// Each component holds one connection object, which is null until Logon or Connect succeeds
    /// and is cleared again on Logoff or Close; Ftp raises its events on the caller's thread, while
    /// Telnet raises them both on the caller's thread and on its reader thread.
    /// </summary>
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

        private FtpClient client;

        public bool Connected { get { return client != null && client.IsConnected; } }
        public string RemoteHost { get; set; }
        /// <summary>
        /// The port is fixed at 21 in this stub, unlike the IPWorks component, whose RemotePort
        /// property can be set.
        /// </summary>
        private const int RemotePort = 21;
        public string User { get; set; }
        public string Password { get; set; }
        public string LocalFile { get; set; }
        public string RemoteFile { get; set; }
        /// <summary>
        /// This stub only stores RemotePath and joins it onto relative names, so setting it sends
        /// nothing to the server, unlike IPWorks, where setting RemotePath while logged on changes
        /// the server's current folder.
        /// </summary>
        public string RemotePath { get; set; }
        public FtpTransferModes TransferMode { get; set; }

        public void Logon()
        {
            FtpClient ftp = new FtpClient(RemoteHost, RemotePort, User ?? "anonymous", Password ?? "");
            try
            {
                ftp.Connect();
            }
            catch
            {
                ftp.Dispose();
                throw;
            }
            client = ftp;
        }

        /// <summary>Sends LocalFile to RemoteFile (relative names are taken under RemotePath), then OnEndTransfer.</summary>
        public void Upload()
        {
            if (!Connected)
                throw new InvalidOperationException("Not logged on.");
            client.UploadDataType = TransferMode == FtpTransferModes.tmASCII ? FtpDataType.ASCII : FtpDataType.Binary;
            string local = Path.DirectorySeparatorChar == '/' ? LocalFile.Replace('\\', '/') : LocalFile;
            string remote = RemoteFile;
            if (!remote.StartsWith("/") && !string.IsNullOrEmpty(RemotePath))
                remote = RemotePath.TrimEnd('/') + "/" + remote;
            if (client.UploadFile(local, remote, FtpRemoteExists.Overwrite) != FtpStatus.Success)
                throw new IOException("Upload of " + local + " to " + remote + " failed.");
            if (OnEndTransfer != null)
                OnEndTransfer(this, new FtpEndTransferEventArgs { Direction = 0 });
        }

        /// <summary>Lists RemotePath: one OnDirList per entry with the server's listing line, then OnEndTransfer.</summary>
        public void ListDirectoryLong()
        {
            if (!Connected)
                throw new InvalidOperationException("Not logged on.");
            string path = string.IsNullOrEmpty(RemotePath) ? client.GetWorkingDirectory() : RemotePath;
            if (!client.DirectoryExists(path))
                throw new IOException("No such folder: " + path);
            foreach (FtpListItem item in client.GetListing(path))
            {
                if (OnDirList == null)
                    continue;
                FtpDirListEventArgs e = new FtpDirListEventArgs();
                e.DirEntry = item.Input;
                e.FileName = item.Name;
                e.IsDir = item.Type == FtpFileSystemObjectType.Directory;
                e.FileSize = item.Size;
                e.FileTime = item.Modified.ToString("MMM dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                OnDirList(this, e);
            }
            if (OnEndTransfer != null)
                OnEndTransfer(this, new FtpEndTransferEventArgs { Direction = 1 });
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

        private const byte IAC = 255, DONT = 254, DO = 253, WONT = 252, WILL = 251, SB = 250, SE = 240;

        private TcpClient socket;
        private NetworkStream stream;
        private readonly object sendLock = new object();

        public string About { get; set; }
        /// <summary>
        /// FirewallPort and FirewallType are stored but never read in this stub, so the connection
        /// always goes straight to RemoteHost, unlike IPWorks, which routes it through the
        /// configured firewall or proxy.
        /// </summary>
        public int FirewallPort { get; set; }
        public TelnetFirewallTypes FirewallType { get; set; }
        public string RemoteHost { get; set; }
        /// <summary>
        /// The port is fixed at 23 in this stub, unlike the IPWorks component, whose RemotePort
        /// property can be set.
        /// </summary>
        private const int RemotePort = 23;
        public int Timeout { get; set; }

        /// <summary>Setting it refuses the option the server offered (IAC DONT code).</summary>
        public int DontOption { get { return 0; } set { Send(new byte[] { IAC, DONT, (byte)value }); } }

        /// <summary>Setting it declines the option the server asked for (IAC WONT code).</summary>
        public int WontOption { get { return 0; } set { Send(new byte[] { IAC, WONT, (byte)value }); } }

        public bool Connected
        {
            get { return socket != null && socket.Connected; }
            set
            {
                if (value == Connected)
                    return;
                if (value)
                    Connect();
                else
                    Close(0, "Closed");
            }
        }

        /// <summary>Setting it sends the text (IAC bytes doubled).</summary>
        public string DataToSend
        {
            set
            {
                byte[] data = Encoding.UTF8.GetBytes(value);
                MemoryStream escaped = new MemoryStream();
                foreach (byte b in data)
                {
                    escaped.WriteByte(b);
                    if (b == IAC)
                        escaped.WriteByte(IAC);
                }
                Send(escaped.ToArray());
            }
        }

        private void Connect()
        {
            TcpClient tcp = new TcpClient();
            try
            {
                IAsyncResult pending = tcp.BeginConnect(RemoteHost, RemotePort, null, null);
                if (!pending.AsyncWaitHandle.WaitOne(Timeout > 0 ? Timeout * 1000 : System.Threading.Timeout.Infinite))
                    throw new TimeoutException("Timeout connecting to " + RemoteHost + ":" + RemotePort);
                tcp.EndConnect(pending);
            }
            catch
            {
                tcp.Close();
                throw;
            }
            socket = tcp;
            stream = tcp.GetStream();
            Raise(delegate { if (OnConnected != null) OnConnected(this, new TelnetConnectedEventArgs { StatusCode = 0, Description = "OK" }); });
            Raise(delegate { if (OnReadyToSend != null) OnReadyToSend(this, new TelnetReadyToSendEventArgs()); });
            Thread reader = new Thread(Read);
            reader.IsBackground = true;
            reader.Start(tcp);
        }

        private void Close(int status, string description)
        {
            TcpClient tcp = socket;
            socket = null;
            stream = null;
            if (tcp == null)
                return;
            tcp.Close();
            Raise(delegate { if (OnDisconnected != null) OnDisconnected(this, new TelnetDisconnectedEventArgs { StatusCode = status, Description = description }); });
        }

        private void Send(byte[] data)
        {
            NetworkStream s = stream;
            if (s == null)
                throw new InvalidOperationException("Not connected.");
            lock (sendLock)
                s.Write(data, 0, data.Length);
        }

        /// <summary>Reads the server's stream: negotiation commands become events, the rest OnDataIn text.</summary>
        private void Read(object state)
        {
            TcpClient tcp = (TcpClient)state;
            Decoder decoder = Encoding.UTF8.GetDecoder();
            byte[] buffer = new byte[4096];
            MemoryStream text = new MemoryStream();
            int command = 0;        // the pending IAC command byte, IAC alone, or 0
            bool subnegotiation = false;
            try
            {
                NetworkStream input = tcp.GetStream();
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    for (int i = 0; i < read; i++)
                    {
                        byte b = buffer[i];
                        if (command == IAC)
                        {
                            command = 0;
                            if (b == IAC) { if (!subnegotiation) text.WriteByte(IAC); }
                            else if (b == SB) subnegotiation = true;
                            else if (b == SE) subnegotiation = false;
                            else if (b >= WILL && b <= DONT) command = b;
                        }
                        else if (command != 0)
                        {
                            int option = b, verb = command;
                            command = 0;
                            Raise(delegate { Negotiate(verb, option); });
                        }
                        else if (b == IAC)
                            command = IAC;
                        else if (!subnegotiation)
                            text.WriteByte(b);
                    }
                    if (text.Length > 0)
                    {
                        byte[] bytes = text.ToArray();
                        text.SetLength(0);
                        char[] chars = new char[decoder.GetCharCount(bytes, 0, bytes.Length)];
                        decoder.GetChars(bytes, 0, bytes.Length, chars, 0);
                        string data = new string(chars);
                        if (data.Length > 0)
                            Raise(delegate { if (OnDataIn != null) OnDataIn(this, new TelnetDataInEventArgs { Text = data }); });
                    }
                }
            }
            catch (Exception e)
            {
                if (socket == tcp)
                    Raise(delegate { if (OnError != null) OnError(this, new TelnetErrorEventArgs { ErrorCode = 1, Description = e.Message }); });
            }
            if (socket == tcp)
                Close(0, "Connection closed by the server");
        }

        private void Negotiate(int verb, int option)
        {
            if (verb == WILL && OnWill != null)
                OnWill(this, new TelnetWillEventArgs { OptionCode = option });
            else if (verb == DO && OnDo != null)
                OnDo(this, new TelnetDoEventArgs { OptionCode = option });
            else if (verb == DONT && OnDont != null)
                OnDont(this, new TelnetDontEventArgs { OptionCode = option });
        }

        /// <summary>Runs an event handler; a handler's exception is reported and the reading goes on.</summary>
        private static void Raise(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("Telnet: event handler failed: " + e.Message);
            }
        }
    }
}

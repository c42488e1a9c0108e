// Stand-in for the interop assembly of the cppi ActiveX control (CPPIAXLib.cppiAxCtrl), which runs commands on a
// Windows host; only the members part 036 calls. ExecuteRemoteCmd takes the command line the installer builds:
//   \\host [-u:"user" -p:"password"] [-nolog] [-wd:folder] [-cp "local file" | -cx "local file" | command line]
// -cp copies a local file into the working folder (-wd), -cx copies it there and runs it; anything else is a command
// line for the host's command interpreter (cmd), run in the working folder. When the host is this machine (".",
// "localhost" or its name; an address goes through the network, as a UNC path does), the work is done here: the command runs through "cmd.exe /q /c" (on a system without cmd.exe, through the cmd.exe stand-in
// in the current folder, where the installer keeps its tools), and given credentials are checked against this
// machine's accounts (/etc/shadow through crypt(3); on Windows the real control is used instead of this file).
// Any other host is reached through SSH (SSH.NET) with the given user and password: files go by SFTP, commands run
// in the shell the host's SSH server gives (cmd on a Windows host: "cd /d <folder> && <command>"); a Windows path is
// sent to SFTP as the server gives its own folders: "/C:/..." where it names drives, else without the drive letter. When done, responseText holds the output, responseError the errors, and
// OnRemoteCmdResultReady is raised. The return value is 0 when the command could not be run (bad logon, no host).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using Renci.SshNet;

namespace CPPIAXLib
{
    public delegate void _IcppiAxCtrlEvents_OnRemoteCmdResultReadyEventHandler();

    public class cppiAxCtrl
    {
        public event _IcppiAxCtrlEvents_OnRemoteCmdResultReadyEventHandler OnRemoteCmdResultReady;

        public string responseText { get; private set; } = "";
        public string responseError { get; private set; } = "";

        public int ExecuteRemoteCmd(string command)
        {
            int ran;
            try
            {
                RemoteCommand cmd = RemoteCommand.Parse(command);
                string[] result = cmd.IsThisMachine() ? cmd.RunHere() : cmd.RunOverSsh();
                responseText = result[0];
                responseError = result[1];
                ran = 1;
            }
            catch (Exception e)
            {
                responseText = "";
                responseError = e.Message;
                ran = 0;
            }
            if (OnRemoteCmdResultReady != null)
                OnRemoteCmdResultReady();
            return ran;
        }
    }

    internal class RemoteCommand
    {
        public string Host;
        public string User;
        public string Password;
        public string WorkingFolder;
        public string CopyFile;
        public bool Execute;
        public string CommandLine = "";

        public static RemoteCommand Parse(string line)
        {
            RemoteCommand cmd = new RemoteCommand();
            string rest = line.Trim();
            string host = Next(ref rest);
            cmd.Host = host.TrimStart('\\');
            if (cmd.Host.Length == 0)
                throw new ArgumentException("No host in the command line.");
            while (rest.StartsWith("-"))
            {
                string option = Next(ref rest);
                string lower = option.ToLowerInvariant();
                if (lower.StartsWith("-u:")) cmd.User = Unquote(option.Substring(3));
                else if (lower.StartsWith("-p:")) cmd.Password = Unquote(option.Substring(3));
                else if (lower.StartsWith("-wd:")) cmd.WorkingFolder = Unquote(option.Substring(4));
                else if (lower == "-cp" || lower == "-cx")
                {
                    cmd.CopyFile = Unquote(rest);
                    cmd.Execute = lower == "-cx";
                    rest = "";
                }
                else if (lower != "-nolog")
                {
                    rest = option + " " + rest;
                    break;
                }
            }
            rest = rest.Trim();
            if (rest.Length > 1 && rest[0] == '"' && rest[rest.Length - 1] == '"')
                rest = rest.Substring(1, rest.Length - 2);
            cmd.CommandLine = rest;
            return cmd;
        }

        /// <summary>Takes the first word (quotes keep spaces in it) off text.</summary>
        private static string Next(ref string text)
        {
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '"')
                    quoted = !quoted;
                else if (!quoted && text[i] == ' ')
                {
                    string word = text.Substring(0, i);
                    text = text.Substring(i + 1).TrimStart();
                    return word;
                }
            }
            string last = text;
            text = "";
            return last;
        }

        private static string Unquote(string text)
        {
            return text.Trim().Trim('"');
        }

        public bool IsThisMachine()
        {
            string host = Host.ToLowerInvariant();
            return host == "." || host == "localhost" || host == Environment.MachineName.ToLowerInvariant()
                || host == Dns.GetHostName().ToLowerInvariant();
        }

        // ---- on this machine ----

        public string[] RunHere()
        {
            if (!string.IsNullOrEmpty(User))
                LocalLogon.Check(User, Password ?? "");
            string folder = WorkingFolder == null ? Environment.CurrentDirectory : LocalPath(WorkingFolder);
            if (CopyFile != null)
            {
                string source = LocalPath(CopyFile);
                string target = Path.Combine(folder, Path.GetFileName(source));
                File.Copy(source, target, true);
                if (!Execute)
                    return new[] { "", "" };
                return Start(target, "", folder);
            }
            if (Path.DirectorySeparatorChar != '/')
                return Start("cmd.exe", "/q /c " + CommandLine, folder);
            // Mono splits arguments as a POSIX shell does: the command line goes as one quoted word.
            return Start(Path.Combine(Environment.CurrentDirectory, "cmd.exe"), "/q /c '" + CommandLine.Replace("'", "'\\''") + "'", folder);
        }

        private static string LocalPath(string path)
        {
            if (Path.DirectorySeparatorChar != '/')
                return path;
            if (path.Length >= 2 && path[1] == ':' && char.IsLetter(path[0]))
                path = path.Substring(2);
            return path.Replace('\\', '/');
        }

        private static string[] Start(string file, string arguments, string folder)
        {
            ProcessStartInfo start = new ProcessStartInfo(file, arguments);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            start.CreateNoWindow = true;
            start.WorkingDirectory = folder;
            using (Process process = Process.Start(start))
            {
                StringBuilder errors = new StringBuilder();
                process.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs e) { if (e.Data != null) lock (errors) errors.AppendLine(e.Data); };
                process.BeginErrorReadLine();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                lock (errors)
                    return new[] { output, errors.ToString() };
            }
        }

        // ---- on another host ----

        public string[] RunOverSsh()
        {
            // A Windows account ("domain\user", ".\user") logs on as the user it names.
            string user = User == null ? Environment.UserName : User.Substring(User.LastIndexOf('\\') + 1);
            ConnectionInfo info = new ConnectionInfo(Host, 22, user, new PasswordAuthenticationMethod(user, Password ?? ""));
            info.Timeout = TimeSpan.FromSeconds(30);
            if (CopyFile != null)
            {
                string name = Path.GetFileName(LocalPath(CopyFile));
                using (SftpClient sftp = new SftpClient(info))
                {
                    sftp.Connect();
                    using (FileStream input = File.OpenRead(LocalPath(CopyFile)))
                        sftp.UploadFile(input, RemoteName(sftp, WorkingFolder, name), true);
                }
                if (!Execute)
                    return new[] { "", "" };
                CommandLine = name;
            }
            using (SshClient ssh = new SshClient(info))
            {
                ssh.Connect();
                string line = WorkingFolder == null ? CommandLine : "cd /d \"" + WorkingFolder.Trim('"') + "\" && " + CommandLine;
                using (SshCommand run = ssh.RunCommand(line))
                    return new[] { run.Result, run.Error };
            }
        }

        private static string RemoteName(SftpClient sftp, string folder, string name)
        {
            if (string.IsNullOrEmpty(folder))
                return name;
            string path = folder.Trim('"').Replace('\\', '/').TrimEnd('/');
            if (path.Length >= 2 && path[1] == ':' && sftp.WorkingDirectory.IndexOf(':') < 0)
                path = path.Substring(2);
            return (path.StartsWith("/") ? "" : "/") + path + "/" + name;
        }
    }

    /// <summary>Checks a user's password against this machine's accounts, as a Windows logon would.</summary>
    internal static class LocalLogon
    {
        [DllImport("libcrypt.so.1", EntryPoint = "crypt")]
        private static extern IntPtr crypt(string key, string setting);

        public static void Check(string user, string password)
        {
            if (Path.DirectorySeparatorChar != '/')
                return;
            string name = user.Substring(user.LastIndexOf('\\') + 1);
            foreach (string entry in File.ReadAllLines("/etc/shadow"))
            {
                string[] fields = entry.Split(':');
                if (fields.Length < 2 || fields[0] != name)
                    continue;
                IntPtr hashed = crypt(password, fields[1]);
                if (fields[1].Length > 1 && hashed != IntPtr.Zero && Marshal.PtrToStringAnsi(hashed) == fields[1])
                    return;
                break;
            }
            throw new UnauthorizedAccessException("Logon failure: unknown user name or bad password.");
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Installer.Tests
{
    /// <summary>
    /// The GUI server stand-in (stubs/GuiServer) started as its README command does, on free ports of this
    /// machine: a GUI server at localhost:GuiPort and, when asked, a basic agent at localhost:AgentPort. Requests
    /// holds the lines it prints ("port target request-id" ...), so a test sees what the installer sent. Its home (where
    /// it reads what it detects on a server added without an install user, apm-databases.xml) is the test's temporary folder.
    /// </summary>
    internal sealed class Servers : IDisposable
    {
        internal readonly int GuiPort = FreePort();
        internal readonly int AgentPort;
        internal readonly List<string> Requests = new List<string>();
        private readonly Process process;

        internal Servers(string cdRoot, bool agent, params string[] more)
        {
            string data = Path.Combine(Path.GetTempPath(), "guiserver-" + Guid.NewGuid().ToString("N"));
            string args = "GuiServer.exe -cd \"" + cdRoot + "\" -data \"" + data + "\" -gui localhost:" + GuiPort;
            if (agent)
            {
                AgentPort = FreePort();
                args += " -agent localhost:" + AgentPort;
            }
            ProcessStartInfo info = new ProcessStartInfo("mono", args + " " + string.Join(" ", more));
            info.WorkingDirectory = Installer.ProgramFolder;
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["HOME"] = Path.GetDirectoryName(cdRoot);
            process = Process.Start(info);
            ManualResetEvent listening = new ManualResetEvent(false);
            process.OutputDataReceived += delegate(object sender, DataReceivedEventArgs e)
            {
                if (e.Data == null) return;
                lock (Requests) Requests.Add(e.Data);
                if (e.Data.StartsWith("listening:")) listening.Set();
            };
            process.BeginOutputReadLine();
            if (!listening.WaitOne(60000))
            {
                Dispose();
                throw new TimeoutException("the server stand-in did not start: " + args);
            }
        }

        /// <summary>True when the stand-in printed a line holding the text.</summary>
        internal bool Received(string text)
        {
            lock (Requests) return Requests.Exists(line => line.Contains(text));
        }

        internal static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            if (!process.HasExited) process.Kill();
            process.WaitForExit(10000);
        }
    }
}

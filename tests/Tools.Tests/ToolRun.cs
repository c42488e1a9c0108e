using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tools.Tests
{
    /// <summary>
    /// A copy of the repo's I3 root tree (config and the built programs) in a temporary folder, and the tools run on it
    /// as their README commands run them: mono with MONO_IOMAP=all and I3_DOTNET_ROOT_FOLDER, from the root folder.
    /// HOME (the service definitions of the service control stand-in) and the Mono registry are inside the copy.
    /// </summary>
    internal sealed class ToolRun : IDisposable
    {
        internal static readonly string RepoI3Root =
            Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "i3root"));

        internal readonly string Root = Path.Combine(Path.GetTempPath(), "tools-" + Guid.NewGuid().ToString("N"));
        internal readonly int Port = FreePort();
        private readonly System.Collections.Generic.List<Process> started = new System.Collections.Generic.List<Process>();

        internal ToolRun()
        {
            Copy(RepoI3Root, Root);
            Directory.CreateDirectory(PathOf("logs"));
            Directory.CreateDirectory(PathOf("home"));
            string collector = PathOf("products/dotnet/config/Collector.xml");
            File.WriteAllText(collector, File.ReadAllText(collector).Replace("<port>20755</port>", "<port>" + Port + "</port>")
                .Replace("<port32>20752</port32>", "<port32>" + Port + "</port32>"));
        }

        internal string PathOf(string relative)
        {
            return Path.Combine(Root, relative);
        }

        /// <summary>Starts a program of the tree with the arguments; stdout and stderr are read into Output.</summary>
        internal Process Start(string exe, string args, string cwd = null, params string[] env)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + PathOf(exe) + "\" " + args);
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.WorkingDirectory = cwd ?? Root;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["I3_DOTNET_ROOT_FOLDER"] = Root;
            info.EnvironmentVariables["HOME"] = PathOf("home");
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = PathOf("registry");
            for (int i = 0; i + 1 < env.Length; i += 2)
                info.EnvironmentVariables[env[i]] = env[i + 1];
            Process process = Process.Start(info);
            StringBuilder output = new StringBuilder();
            process.OutputDataReceived += (s, e) => { lock (output) output.Append(e.Data).Append('\n'); };
            process.ErrorDataReceived += (s, e) => { lock (output) output.Append(e.Data).Append('\n'); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            outputs[process] = output;
            started.Add(process);
            return process;
        }

        private readonly System.Collections.Generic.Dictionary<Process, StringBuilder> outputs =
            new System.Collections.Generic.Dictionary<Process, StringBuilder>();

        internal string Output(Process process)
        {
            StringBuilder output = outputs[process];
            lock (output) return output.ToString();
        }

        /// <summary>Runs a program to its end and returns its exit code; its output is in output.</summary>
        internal int Run(string exe, string args, out string output, string stdin = null, string cwd = null, params string[] env)
        {
            Process process = Start(exe, args, cwd, env);
            if (stdin != null)
                process.StandardInput.Write(stdin);
            process.StandardInput.Close();
            if (!process.WaitForExit(60000))
                throw new TimeoutException(exe + " " + args);
            process.WaitForExit();
            output = Output(process);
            return process.ExitCode;
        }

        /// <summary>Waits until the output of a started program holds the text.</summary>
        internal void WaitForOutput(Process process, string text, int seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!Output(process).Contains(text))
            {
                if (DateTime.Now > end || process.HasExited)
                    throw new TimeoutException("no " + text + " in " + Output(process));
                Thread.Sleep(100);
            }
        }

        /// <summary>Starts the activity collector (the remoting server) on the run's port and waits until it listens.</summary>
        internal Process StartCollector()
        {
            Process collector = Start("products/dotnet/bin/welsadex_dncol_act.exe", "");
            WaitForPort(collector);
            return collector;
        }

        /// <summary>Waits until the started program listens on the run's port.</summary>
        internal void WaitForPort(Process process)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (true)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", Port)) return;
                }
                catch (SocketException) when (DateTime.Now < end && !process.HasExited)
                {
                    Thread.Sleep(200);
                }
            }
        }

        public void Dispose()
        {
            foreach (Process process in started)
                if (!process.HasExited)
                    process.Kill();
            try { Directory.Delete(Root, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from))
                Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        internal static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}

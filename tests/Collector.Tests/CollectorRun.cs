using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using Xunit;

namespace Collector.Tests
{
    /// <summary>
    /// A temporary I3 root (the repo's config plus the test's own files) and the collector programs started on it as
    /// their README command starts them: mono with I3_DOTNET_ROOT_FOLDER and MONO_IOMAP=all.
    /// </summary>
    internal sealed class CollectorRun : IDisposable
    {
        internal static readonly string RepoI3Root =
            Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "i3root"));
        internal static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

        internal readonly string Root;
        internal readonly int Port = FreePort();
        private Process process;

        internal CollectorRun(string instances, string activity = "", string other = "", string activityCollector = null)
        {
            Root = Path.Combine(Path.GetTempPath(), "collector-" + Guid.NewGuid().ToString("N"));
            string config = Path.Combine(Root, "products", "dotnet", "config");
            Directory.CreateDirectory(config);
            foreach (string file in Directory.GetFiles(Path.Combine(RepoI3Root, "products", "dotnet", "config")))
                File.Copy(file, Path.Combine(config, Path.GetFileName(file)));
            foreach (string dir in new[] { "logs", "products/dotnet/data/activity/sql", "products/dotnet/data/avail",
                "products/dotnet/data/perf", "products/dotnet/support/dncol", "products/dotnet/smartlink/hash" })
                Directory.CreateDirectory(Path.Combine(Root, dir));
            File.WriteAllText(Path.Combine(config, "instances.xml"), "<instances>" + instances + "</instances>");
            File.WriteAllText(Path.Combine(config, "Collector.xml"), "<collector><activity-collector><port>" + Port
                + "</port><port32>" + Port + "</port32>" + activity + "</activity-collector>" + other + "</collector>");
            if (activityCollector != null)
                File.WriteAllText(Path.Combine(config, "ActivityCollector.xml"), activityCollector);
        }

        internal string PathOf(string relative)
        {
            return Path.Combine(Root, relative);
        }

        internal void Start(string exe, params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono",
                "\"" + Path.Combine(Bin, exe) + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")));
            info.UseShellExecute = false;
            info.WorkingDirectory = Bin;
            info.EnvironmentVariables["I3_DOTNET_ROOT_FOLDER"] = Root;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = PathOf("registry");
            process = Process.Start(info);
        }

        /// <summary>Waits until a file of the folder matching the pattern holds the text; returns its content.</summary>
        internal string WaitForFile(string folder, string pattern, string text, int seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                foreach (string file in Directory.GetFiles(PathOf(folder), pattern))
                {
                    string content = File.ReadAllText(file);
                    if (content.Contains(text))
                        return content;
                }
                Assert.False(process != null && process.HasExited, "the program ended");
                Thread.Sleep(200);
            }
            throw new TimeoutException("no " + pattern + " with " + text + " in " + folder);
        }

        public void Dispose()
        {
            if (process != null && !process.HasExited)
                process.Kill();
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static bool channelRegistered;

        /// <summary>The remoting object of a started activity collector, once it answers.</summary>
        internal T Server<T>()
        {
            lock (typeof(CollectorRun))
            {
                if (!channelRegistered)
                {
                    IDictionary props = new Hashtable();
                    props["port"] = 0;
                    BinaryServerFormatterSinkProvider server = new BinaryServerFormatterSinkProvider();
                    server.TypeFilterLevel = TypeFilterLevel.Full;
                    ChannelServices.RegisterChannel(new TcpChannel(props, new BinaryClientFormatterSinkProvider(), server), false);
                    channelRegistered = true;
                }
            }
            object obj = Activator.GetObject(typeof(T), "tcp://127.0.0.1:" + Port + "/Collector");
            DateTime end = DateTime.Now.AddSeconds(30);
            while (true)
            {
                try
                {
                    ((Alvovio.APM.I4DotNet.Collector.Protocol.ICollectorServerExtension)obj).ListClients();
                    return (T)obj;
                }
                catch (Exception) when (DateTime.Now < end && !process.HasExited)
                {
                    Thread.Sleep(200);
                }
            }
        }
    }
}

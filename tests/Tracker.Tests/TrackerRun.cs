/*
 * Hosts the tracker agent for tests in a separate AppDomain on a throwaway I3 root tree. The
 * constructor builds that tree from the repo's config, adding the per-test Collector.xml and
 * ActivityCollector.xml. Run then sets the process environment, creates the domain once and calls
 * a static scenario method inside it through a proxy of this class. Scenarios call the static
 * helpers to bracket work with MethodBegin/MethodEnd as the profiler would, and WaitForFile and
 * WaitFor poll the tree for the agent's output. Dispose unloads the domain and deletes the tree.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xunit;
using TrackerAgent = Alvovio.APM.I4DotNet.Collector.Tracker.Tracker;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tracker.Tests
{
    /// <summary>
    /// Runs Tracker.dll as the profiler loads it: in a fresh AppDomain whose first Tracker call starts the
    /// agent on a temporary I3 root (I3_DOTNET_ROOT_FOLDER, I4NET_INSTANCE=TrackerHost, instance id 7).
    /// </summary>
    internal sealed class TrackerRun : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// Values for the last argument of MethodBegin/MethodEnd; Execute passes DB.
        /// </summary>
        internal const int OTHER = 0, DB = 1, WS = 3;
        /// <summary>
        /// Resolved five levels up from the test binaries' folder; it is only read, as the source
        /// of the config copy.
        /// </summary>
        internal static readonly string RepoI3Root =
            Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "i3root"));

        /// <summary>
        /// A new GUID-named folder under the temp path, so every instance gets its own tree.
        /// </summary>
        internal readonly string Root;
        /// <summary>
        /// Null until the first Run; later Runs reuse it, so the agent starts once per instance.
        /// </summary>
        private AppDomain domain;
        private readonly string collectorXml;

        /// <summary>A copy of the repo's config with the test's Collector.xml (activity-collector and tracker
        /// settings) and the instance's ActivityCollector.xml.</summary>
        internal TrackerRun(string trackerXml = "", string activityXml = "<tracker><threshold>0</threshold></tracker>",
            string collectorXml = "<port>1</port><port32>1</port32>")
        {
            // Stored before WriteCollectorXml runs below, because that method embeds it.
            this.collectorXml = collectorXml;
            Root = Path.Combine(Path.GetTempPath(), "i3root-" + Guid.NewGuid().ToString("N"));
            string config = Path.Combine(Root, "products", "dotnet", "config");
            Copy(Path.Combine(RepoI3Root, "products", "dotnet", "config"), config);
            // The folder name matches I4NET_INSTANCE and the instance named in instances.xml;
            // ActivityCollector.xml is written into it below.
            Directory.CreateDirectory(Path.Combine(config, "TrackerHost"));
            foreach (string dir in new[] { "logs", "products/dotnet/data/activity/clr", "products/dotnet/support/dncol/clr",
                "products/dotnet/smartlink/hash", "products/dotnet/logs" })
                Directory.CreateDirectory(Path.Combine(Root, dir));
            File.WriteAllText(Path.Combine(config, "instances.xml"), "<instances><instance name=\"TrackerHost\" id=\"7\" "
                + "process=\"TrackerHost.exe\" path=\"\" type=\"general\"/></instances>");
            // trackerXml lands inside the tracker element, after the fixed settings.
            WriteCollectorXml(trackerXml);
            File.WriteAllText(Path.Combine(config, "TrackerHost", "ActivityCollector.xml"), "<activity-collector><aggregator>"
                + "<smartlink2-enabled>true</smartlink2-enabled><filtering><enabled>false</enabled></filtering></aggregator>"
                + activityXml + "</activity-collector>");
        }

        /// <summary>
        /// Rewrites the whole Collector.xml on each call, keeping the constructor's collectorXml
        /// and replacing only the extra tracker settings.
        /// </summary>
        internal void WriteCollectorXml(string trackerXml)
        {
            string file = Path.Combine(Root, "products", "dotnet", "config", "Collector.xml");
            File.WriteAllText(file, "<collector><activity-collector>" + collectorXml
                + "<aggregator><agginterval>5</agginterval><flush-wait-interval>1</flush-wait-interval></aggregator>"
                + "<tracker><smartlink-check-debug-interval>1</smartlink-check-debug-interval><connection-attempts>1"
                + "</connection-attempts><exit-delay>0</exit-delay>" + trackerXml + "</tracker></activity-collector></collector>");
        }

        /// <summary>Runs a static scenario method of this assembly inside the tracked AppDomain.</summary>
        internal string Run(Type type, string method)
        {
            // Environment variables are process-wide, so they must be set before the domain exists
            // for the agent in it to see them on its first call.
            if (domain == null)
            {
                Environment.SetEnvironmentVariable("I3_DOTNET_ROOT_FOLDER", Root);
                Environment.SetEnvironmentVariable("I4NET_INSTANCE", "TrackerHost");
                domain = AppDomain.CreateDomain("tracked-" + Path.GetFileName(Root), null,
                    new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            }
            // Creates a second TrackerRun inside the domain through the private bool constructor
            // (hence NonPublic and the single true argument) and returns a proxy to it, which
            // works because the class derives from MarshalByRefObject.
            TrackerRun inDomain = (TrackerRun)domain.CreateInstanceAndUnwrap(typeof(TrackerRun).Assembly.FullName,
                typeof(TrackerRun).FullName, false, BindingFlags.Instance | BindingFlags.NonPublic, null,
                new object[] { true }, null, null);
            // The type goes across by assembly-qualified name, so it is resolved and its method is
            // run in the tracked domain, not here.
            return inDomain.Call(type.AssemblyQualifiedName, method);
        }

        /// <summary>
        /// Does no setup: the in-domain instance leaves Root null and only serves Call.
        /// </summary>
        private TrackerRun(bool inDomain)
        {
        }

        public string Call(string type, string method)
        {
            // Looks up a static method, public or not, and invokes it without arguments; the
            // scenario must take no parameters and return a string or null.
            return (string)Type.GetType(type).GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(null, null);
        }

        internal string[] Files(string folder, string pattern)
        {
            string dir = Path.Combine(Root, folder);
            // A missing folder yields an empty array, so polling can start before the agent
            // creates the folder.
            return Directory.Exists(dir) ? Directory.GetFiles(dir, pattern) : new string[0];
        }

        /// <summary>Waits (at most 40 s) for a file of the folder whose text contains all the given parts.</summary>
        internal string WaitForFile(string folder, string pattern, params string[] parts)
        {
            // 160 rounds of 250 ms give the 40 s limit; an empty parts list accepts the first
            // matching file.
            for (int i = 0; i < 160; i++)
            {
                foreach (string f in Files(folder, pattern))
                {
                    string text = File.ReadAllText(f);
                    if (parts.All(p => text.Contains(p)))
                        return text;
                }
                Thread.Sleep(250);
            }
            throw new Exception("no " + pattern + " in " + folder + " with " + string.Join(", ", parts));
        }

        internal static bool WaitFor(Func<bool> condition)
        {
            // The condition is checked once more after the loop, so the result is false only if it
            // still fails after about 40 s.
            for (int i = 0; i < 160 && !condition(); i++)
                Thread.Sleep(250);
            return condition();
        }

        /// <summary>An ADO.NET command run on an in-memory database, wrapped as the profiler wraps it.</summary>
        internal static void Execute(DbConnection connection, string sql)
        {
            DbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            // The command itself is the instance argument and its runtime type name is the class
            // name, as for a call of ExecuteScalar on that command.
            TrackerAgent.MethodBegin(command, command.GetType().FullName, "ExecuteScalar()", DB);
            command.ExecuteScalar();
            TrackerAgent.MethodEnd(command, command.GetType().FullName, "ExecuteScalar()", DB);
        }

        internal static DbConnection OpenDatabase()
        {
            // Needs the Mono.Data.Sqlite provider to be registered; the in-memory database lasts
            // while the returned connection stays open.
            DbConnection connection = DbProviderFactories.GetFactory("Mono.Data.Sqlite").CreateConnection();
            connection.ConnectionString = "Data Source=:memory:";
            connection.Open();
            return connection;
        }

        internal static void Call(string className, string method, int type, int sleepMs)
        {
            TrackerAgent.MethodBegin(className, method, type);
            // The sleep makes the bracketed call last at least sleepMs milliseconds.
            Thread.Sleep(sleepMs);
            TrackerAgent.MethodEnd(className, method, type);
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from))
                File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(from))
                Copy(d, Path.Combine(to, Path.GetFileName(d)));
        }

        public void Dispose()
        {
            // The domain is unloaded first so the agent running in it stops before its root tree
            // is deleted.
            if (domain != null)
                AppDomain.Unload(domain);
            domain = null;
            Directory.Delete(Root, true);
        }
    }
}

using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Alvovio.APM.I4DotNet.Collector.Aggregator;
using Alvovio.APM.I4DotNet.Collector.Protocol;
using Xunit;

namespace Collector.Tests
{
    public class ServiceJobTests
    {
        private const string ShopWeb = "<instance name=\"Shop\" id=\"7\" process=\"shop.exe\" type=\"web\"/>";
        /// <summary>A static counter of a category this machine lacks, then one of the Process category.</summary>
        private const string StaticCounters = "<static-counters>"
            + "<counter explain-text=\"Gone\" type=\"MAX\" category=\"No Such Category\" name=\"Gone\" instance-string=\"\" I3-instance=\"AnyInstance\"/>"
            + "<counter explain-text=\"Threads\" type=\"MAX\" category=\"Process\" name=\"Thread Count\" instance-string=\"\" I3-instance=\"AnyInstance\"/></static-counters>";

        [Fact]
        public void ActivityCollector_ReplaysItsALoggerArgumentIntoActivityAndSqlSamples()
        {
            using (CollectorRun run = new CollectorRun("<instance name=\"Replay\" id=\"3\" process=\"replay.exe\" type=\"general\"/>",
                "<aggregator><agginterval>2</agginterval><flush-wait-interval>0</flush-wait-interval></aggregator>"))
            {
                string aLogger = run.PathOf("a_logger.log");
                File.WriteAllLines(aLogger, new[] {
                    "1000\tOther\tT5S0\tShop.Cart\tEventBegin\tAdd\t(int)\t \t\t\t",
                    "1050\tDB\tT5S0\tSqlCommand\tEventBegin\tExecuteReader\t\tselect * from items\tshopdb\t\t",
                    "1450\tDB\tT5S0\tSqlCommand\tEventEnd\tExecuteReader\t\tselect * from items\tshopdb\t\t",
                    "1500\tOther\tT5S0\tShop.Cart\tEventEnd\tAdd\t(int)\t \t\t\t" });
                run.Start("welsadex_dncol_act.exe", aLogger);

                string sample = run.WaitForFile("products/dotnet/data/activity", "activity_i3_*_Replay-1_1_*.xml", "Shop.Cart::Add");
                Assert.Contains("name=\"SqlCommand::ExecuteReader\"", sample);
                Assert.Contains("response_count=\"1\"", sample);
                Assert.Contains("<availability><instance name=\"Replay\" id=\"3\"", sample);
                run.WaitForFile("products/dotnet/data/activity/sql", "sql_i3_*_Replay.xml", "<![CDATA[select * from items");
                Assert.NotEmpty(Directory.GetFiles(run.PathOf("products/dotnet/data/activity"), "activity_i3_*.xml_ok"));
                Assert.True(File.Exists(run.PathOf("products/dotnet/support/dncol/last_activity_i3_Replay-1_1_" + System.Net.Dns.GetHostName() + ".xml")));
            }
        }

        /// <summary>With performance counters disabled in the registry, the sample still counts the instance's running processes.</summary>
        [Fact]
        public void ActivityCollector_CountsExecutionsWithPerformanceCountersDisabled()
        {
            using (CollectorRun run = new CollectorRun("<instance name=\"Replay\" id=\"3\" process=\"replay.exe\" type=\"general\"/>",
                "<aggregator><agginterval>2</agginterval><flush-wait-interval>0</flush-wait-interval></aggregator>"))
            {
                string key = run.PathOf("registry/LocalMachine/system/currentcontrolset/services/perfproc/performance");
                Directory.CreateDirectory(key);
                File.WriteAllText(Path.Combine(key, "values.xml"), "<values><value name=\"Disable Performance Counters\" type=\"int\">1</value></values>");
                string aLogger = run.PathOf("a_logger.log");
                File.WriteAllLines(aLogger, new[] {
                    "1000\tOther\tT5S0\tShop.Cart\tEventBegin\tAdd\t(int)\t \t\t\t",
                    "1500\tOther\tT5S0\tShop.Cart\tEventEnd\tAdd\t(int)\t \t\t\t" });
                run.Start("welsadex_dncol_act.exe", aLogger);

                string sample = run.WaitForFile("products/dotnet/data/activity", "activity_i3_*_Replay-1_1_*.xml", "Shop.Cart::Add");
                Assert.Contains("<current-availability><instance name=\"Replay\" id=\"3\" executions=\"0\" />", sample);
            }
        }

        /// <summary>A static counter whose category is missing keeps its slot (-1), so the next one stays second.</summary>
        [Fact]
        public void ActivityCollector_KeepsTheSlotOfAStaticCounterWithoutItsCategory()
        {
            using (CollectorRun run = new CollectorRun("<instance name=\"Replay\" id=\"3\" process=\"replay.exe\" type=\"general\"/>",
                "<aggregator><agginterval>2</agginterval><flush-wait-interval>0</flush-wait-interval></aggregator>"))
            {
                File.WriteAllText(run.PathOf("products/dotnet/config/StaticCounters.xml"), StaticCounters);
                string aLogger = run.PathOf("a_logger.log");
                File.WriteAllLines(aLogger, new[] {
                    "1000\tOther\tT5S0\tShop.Cart\tEventBegin\tAdd\t(int)\t \t\t\t",
                    "1500\tOther\tT5S0\tShop.Cart\tEventEnd\tAdd\t(int)\t \t\t\t" });
                run.Start("welsadex_dncol_act.exe", aLogger);

                XmlDocument sample = new XmlDocument();
                sample.LoadXml(run.WaitForFile("products/dotnet/data/activity", "activity_i3_*_Replay-1_1_*.xml", "<counter-static"));
                XmlNodeList values = sample.SelectNodes("//counter-static/counter-list/counter/@value");
                Assert.Equal(2, values.Count);
                Assert.Equal("-1", values[0].Value);
            }
        }

        [Fact]
        public void ActivityCollector_KeepsAStatementHoldingACdataEndInItsText()
        {
            using (CollectorRun run = new CollectorRun("<instance name=\"Replay\" id=\"3\" process=\"replay.exe\" type=\"general\"/>",
                "<aggregator><agginterval>2</agginterval><flush-wait-interval>0</flush-wait-interval></aggregator>"))
            {
                string aLogger = run.PathOf("a_logger.log");
                File.WriteAllLines(aLogger, new[] {
                    "1000\tOther\tT5S0\tShop.Cart\tEventBegin\tAdd\t(int)\t \t\t\t",
                    "1050\tDB\tT5S0\tSqlCommand\tEventBegin\tExecuteReader\t\tselect ']]>' from items\tshopdb\t\t",
                    "1450\tDB\tT5S0\tSqlCommand\tEventEnd\tExecuteReader\t\tselect ']]>' from items\tshopdb\t\t",
                    "1500\tOther\tT5S0\tShop.Cart\tEventEnd\tAdd\t(int)\t \t\t\t" });
                run.Start("welsadex_dncol_act.exe", aLogger);

                XmlDocument sqls = new XmlDocument();
                sqls.LoadXml(run.WaitForFile("products/dotnet/data/activity/sql", "sql_i3_*_Replay.xml", "from items"));
                Assert.Equal("select ']]>' from items ", sqls.SelectSingleNode("//text").InnerText);
                XmlDocument sample = new XmlDocument();
                sample.LoadXml(run.WaitForFile("products/dotnet/data/activity", "activity_i3_*_Replay-1_1_*.xml", "from items"));
                Assert.Equal("[select ']]>' from items]", sample.SelectSingleNode("//sql_statement/text").InnerText);
            }
        }

        /// <summary>A &lt;sampling&gt; without repeats keeps the default of 10 samples a slice.</summary>
        [Fact]
        public void StatsCollector_WritesAvailabilityPerformanceAndCurrentFiles()
        {
            using (CollectorRun run = new CollectorRun("<instance name=\"Shop\" id=\"7\" process=\"mono-sgen\" type=\"general\"/>",
                "<aggregator><agginterval>2</agginterval></aggregator>", "<stats-collector><sampling/></stats-collector>"))
            {
                run.Start("welsadex_dncol_stats.exe");

                run.WaitForFile("products/dotnet/data/avail", "avail_i3_*.xml", "<instance name=\"Shop\" id=\"7\"");
                run.WaitForFile("products/dotnet/data/avail", "current_i3_*.xml", "<instance name=\"Shop\" id=\"7\"");
                run.WaitForFile("products/dotnet/data/perf", "perf_i3_*.server_stat", "\tProcessor time of the server\tAVG\tProcessor\t% Processor Time\t");
                run.WaitForFile("products/dotnet/data/perf", "perf_i3_*.dynamic_stat", "\tShop\t7\t");
                run.WaitForFile("products/dotnet/support/dncol", "last.perf_*.static_stat", "\tShop\t7\t");
                Assert.NotEmpty(Directory.GetFiles(run.PathOf("products/dotnet/data/avail"), "avail_i3_*.xml_ok"));
            }
        }

        /// <summary>A static counter whose category is missing keeps its column (-1), so the next one stays second.</summary>
        [Fact]
        public void StatsCollector_KeepsTheColumnOfAStaticCounterWithoutItsCategory()
        {
            using (CollectorRun run = new CollectorRun("<instance name=\"Shop\" id=\"7\" process=\"mono-sgen\" type=\"general\"/>",
                "<aggregator><agginterval>2</agginterval></aggregator>"))
            {
                File.WriteAllText(run.PathOf("products/dotnet/config/StaticCounters.xml"), StaticCounters);
                run.Start("welsadex_dncol_stats.exe");

                string stat = run.WaitForFile("products/dotnet/support/dncol", "last.perf_*.static_stat", "\tShop\t7\t");
                Assert.Matches("\tShop\t7\t[0-9]+\t-1\t[0-9.]+\n", stat);
            }
        }

        [Fact]
        public void StatsCollector_LogsTheArgumentsOfAResourceMessage()
        {
            using (CollectorRun run = new CollectorRun("", "<aggregator><agginterval>2</agginterval></aggregator>"))
            {
                run.Start("welsadex_dncol_stats.exe");
                run.WaitForFile("logs", "*.log", "Indepth/.NET agent welsadex_dncol_stats have configured I3 log, I3 root folder is " + run.Root + "\n");
            }
        }

        /// <summary>An AVG process-name counter of an instance with one running process (of 10 perfmon names) is that process's value.</summary>
        [Fact]
        public void StatsCollector_AveragesAProcessNameCounterOverTheRunningProcesses()
        {
            using (CollectorRun run = new CollectorRun("", "<aggregator><agginterval>2</agginterval></aggregator>"))
            {
                Process probe = Probe(run, "avgprobe");
                File.WriteAllText(run.PathOf("products/dotnet/config/instances.xml"), "<instances><instance name=\"Probe\" id=\"5\" process=\"avgprobe\""
                    + " perf-instance-name=\"" + probe.Id + "/avgprobe\" type=\"general\"/></instances>");
                File.WriteAllText(run.PathOf("products/dotnet/config/PerfCounters.xml"), "<perf-counters><server-counters/><dynamic-counters>"
                    + "<counter explain-text=\"Threads\" type=\"AVG\" category=\"Process\" name=\"Thread Count\" instance-string=\"\" I3-instance=\"AnyInstance\"/>"
                    + "</dynamic-counters></perf-counters>");
                run.Start("welsadex_dncol_stats.exe");

                string stat = run.WaitForFile("products/dotnet/data/perf", "perf_i3_*.dynamic_stat", "\tProbe\t5\t");
                Assert.EndsWith("\tThreads\tAVG\tProcess\tThread Count\t1\n", stat);
                probe.Kill();
            }
        }

        /// <summary>A server counter is aggregated per slice: once its process is gone, a later slice's MAX is 0.</summary>
        [Fact]
        public void StatsCollector_AggregatesServerCountersPerSlice()
        {
            using (CollectorRun run = new CollectorRun("", "<aggregator><agginterval>2</agginterval></aggregator>"))
            {
                Process probe = Probe(run, "srvprobe");
                File.WriteAllText(run.PathOf("products/dotnet/config/PerfCounters.xml"), "<perf-counters><server-counters>"
                    + "<counter explain-text=\"Threads\" type=\"MAX\" category=\"Process\" name=\"Thread Count\" instance-string=\"" + probe.Id + "/srvprobe\"/>"
                    + "</server-counters><dynamic-counters/></perf-counters>");
                run.Start("welsadex_dncol_stats.exe");

                run.WaitForFile("products/dotnet/data/perf", "perf_i3_*.server_stat", "\tThreads\tMAX\tProcess\tThread Count\t1\n");
                probe.Kill();
                run.WaitForFile("products/dotnet/data/perf", "perf_i3_*.server_stat", "\tThreads\tMAX\tProcess\tThread Count\t0\n");
            }
        }

        /// <summary>A process of the given name (a copy of sleep in the root) that runs for half a minute.</summary>
        private static Process Probe(CollectorRun run, string name)
        {
            File.Copy("/bin/sleep", run.PathOf(name));
            return Process.Start(new ProcessStartInfo(run.PathOf(name), "30") { UseShellExecute = false });
        }

        /// <summary>The global ActivityCollector.xml gives the SLA levels (1.5 s, 0.8 s) of an instance with no own file.</summary>
        [Fact]
        public void RemotingServer_AggregatesSentEventsWithSlaCountsOnSimulatedTimeslice()
        {
            using (CollectorRun run = new CollectorRun(ShopWeb, "<aggregator><agginterval>3600</agginterval></aggregator>", "",
                "<activity-collector><aggregator><sla>1500</sla><nearsla>800</nearsla></aggregator></activity-collector>"))
            {
                run.Start("welsadex_dncol_act.exe");
                ICollectorServer server = run.Server<ICollectorServer>();
                ICollectorServerExtension control = (ICollectorServerExtension)server;

                var events = new[] { 6.0, 1.0, 0.5 }.SelectMany((seconds, i) => new[] {
                    Url(Utils.EventTypes.EventBegin, 1000 + i * 10000, 0),
                    Url(Utils.EventTypes.EventEnd, 1000 + i * 10000 + (long)(seconds * 1000), (long)(seconds * 10000000)) }).ToList();
                events.InsertRange(1, new[] { Call("Add", Utils.EventTypes.EventBegin, 0), Call("Add", Utils.EventTypes.EventEnd, 3) });
                server.SyncSendEvents("Shop-42_1", events.ToArray());
                Assert.Contains("Shop", control.ListInstances().Cast<string>());
                control.SimulateTimeslice("Shop");

                string sample = run.WaitForFile("products/dotnet/data/activity", "activity_i3_*_Shop-42_1_*.xml", "Web::/shop/cart", 5);
                Assert.Contains("response_count=\"3\"", sample);
                Assert.Contains("name=\"Shop.Cart::Add\"", sample);
                Assert.Contains("exceed_sla_count=\"1\" near_sla_count=\"1\" ok_sla_count=\"1\"", sample.Replace("\" \n", "\" ").Replace("  ", ""));
            }
        }

        private static Event Call(string method, Utils.EventTypes type, double seconds)
        {
            return new Event(0, type, 1100, (long)(seconds * 10000000), Utils.Other, 5, "Shop.Cart", method, " ", " ", " ", 0, " ", " ", " ", 0, " ");
        }

        private static Event Url(Utils.EventTypes type, long time, long duration)
        {
            return new Event(0, type, time, duration, Utils.HTTP, 5, "Web", "/shop/cart", " ", "/shop/cart", "GET", 0, " ", " ", " ", 0, " ");
        }

        [Fact]
        public void RemotingServer_SteersTheRegisteredTrackersForItsControlClients()
        {
            using (CollectorRun run = new CollectorRun(ShopWeb, "<aggregator><agginterval>3600</agginterval></aggregator>"))
            {
                run.Start("welsadex_dncol_act.exe");
                ICollectorServerExtension control = run.Server<ICollectorServerExtension>();
                ICollectorServer server = (ICollectorServer)control;
                FakeTracker tracker = new FakeTracker("Shop-42_1");

                Assert.True(server.Register(tracker));
                Assert.True(control.RegisterExt(new FakeExtension()));
                Assert.Equal(new[] { "Shop-42_1" }, control.ListClients("Shop"));
                Assert.Empty(control.ListClients("Other"));
                control.SetThreshold(250, "Shop");
                control.SetSqlThreshold(40);
                Assert.Equal(250, control.GetThreshold("Shop-42_1"));
                Assert.Equal(40, control.GetSqlThreshold("Shop-42_1"));
                control.SetAsync(true);
                Assert.True(control.GetIsASync("Shop-42_1"));
                control.Flush();
                control.Refresh();
                control.EnableTrackerStubMode(true, "Shop");
                control.EnableTrackerLogger(true);
                control.DisableTracker(true);
                Assert.Equal("flush refresh stub:True logger:True disable:True", tracker.Calls.Trim());

                server.SyncSendEvents("Shop-42_1", new[] { Url(Utils.EventTypes.EventBegin, 1000, 0) });
                ArrayList threads = null;
                for (int i = 0; i < 50 && (threads == null || threads.Count == 0); i++, System.Threading.Thread.Sleep(100))
                    threads = control.ListThreadsConnectedToAppDomain("Shop-42_1");
                Assert.Equal(new ArrayList { 50 }, threads);

                Assert.Throws<ArgumentException>(() => control.GetThreshold("Shop-1_1"));
                Assert.True(server.Unregister("Shop-42_1"));
                Assert.True(control.UnregisterExt("ext-1"));
                Assert.Empty(control.ListClients());
            }
        }

        private sealed class FakeExtension : ClientExtension
        {
            public override string Id { get { return "ext-1"; } set { } }
        }

        /// <summary>Records what the collector asks of a tracker.</summary>
        private sealed class FakeTracker : TrackerClientBase
        {
            internal string Calls = "";
            private string id;
            private long threshold, sqlThreshold;
            private bool async;

            internal FakeTracker(string id) { this.id = id; }
            public override string Id { get { return id; } set { id = value; } }
            public override bool IsAlive() { return true; }
            public override void Flush() { Calls += " flush"; }
            public override void Refresh() { Calls += " refresh"; }
            public override void SetThreshold(int newThreshold) { threshold = newThreshold; }
            public override void SetSqlThreshold(int newSqlThreshold) { sqlThreshold = newSqlThreshold; }
            public override long GetThreshold() { return threshold; }
            public override long GetSqlThreshold() { return sqlThreshold; }
            public override void DisableConnection() { }
            public override void EnableConnection() { }
            public override bool GetIsAsyncMode() { return async; }
            public override void SetAsyncMode(bool isAsync) { async = isAsync; }
            public override void EnableSmartlink(bool enable) { }
            public override void EnableStubLog(bool enable) { Calls += " stub:" + enable; }
            public override void EnableLogger(bool enable) { Calls += " logger:" + enable; }
            public override void DisableTracker(bool enable) { Calls += " disable:" + enable; }
            public override object InitializeLifetimeService() { return null; }
        }
    }
}

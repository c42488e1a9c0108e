/*
 * Integration tests for the tracker agent: each test starts a TrackerRun with Collector.xml
 * fragments, runs a static method of this file inside it, and then checks what the agent wrote
 * (activity XML samples, smartlink .dsa rows, logs) or what that method returned as a string.
 * OrderRun is shared by every TrackerJobTests test through IClassFixture, so one order handler run
 * feeds four checks, and each of those checks waits for its file rather than assuming it already
 * exists. TrackerRuleTests builds a fresh TrackerRun per test for settings that must differ. The
 * .NET Remoting tests register TCP channels on port 0 and read the real URI back from ChannelData.
 * Two tests exercise SimpleLinkedList directly.
 */
using System;
using System.Collections;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Text;
using System.Xml;
using Alvovio.APM.I4DotNet.Collector.Protocol;
using Alvovio.APM.I4DotNet.Collector.Structures;
using Alvovio.APM.I4DotNet.Collector.Tracker;
using Xunit;
using TrackerAgent = Alvovio.APM.I4DotNet.Collector.Tracker.Tracker;
using ProtocolUtils = Alvovio.APM.I4DotNet.Collector.Protocol.Utils;

namespace Tracker.Tests
{
    /// <summary>
    /// One tracked run of an order handler (a web-service method with a renamed helper call and an ADO.NET
    /// command), with smartlink, its debug switch file, Patterns.xml and the stub log on.
    /// </summary>
    public sealed class OrderRun : IDisposable
    {
        /// <summary>
        /// Both fragments are passed to the TrackerRun constructor; the tests below expect
        /// smartlink rows and a Tracker_*.log stub log from this run.
        /// </summary>
        internal readonly TrackerRun Run = new TrackerRun("<smartlink-coloring>true</smartlink-coloring><stub-mode>true</stub-mode>");

        public OrderRun()
        {
            // The pattern rewrites any Order followed by digits to OrderN for calls of type Other,
            // so Validate(Order17) is expected as Validate(OrderN) while the WS call
            // Handle(Order17) keeps its name.
            File.WriteAllText(Path.Combine(Run.Root, "products", "dotnet", "config", "Patterns.xml"), "<config><patterns type=\"Other\">"
                + "<pattern><expression>Order\\d+</expression><replace-with>OrderN</replace-with></pattern></patterns></config>");
            // The switch file is written with no content; HandleOrder then blocks until
            // SmartlinkManager.DebugMode is true before raising any event.
            Directory.CreateDirectory(Path.Combine(Run.Root, "products", "insight", "tacdebug"));
            File.WriteAllText(Path.Combine(Run.Root, "products", "insight", "tacdebug", "7_DN_tac_debug_on"), "");
            // Every file above must exist before this call, because the run starts here and the
            // handler reads the configuration it finds.
            Run.Run(typeof(OrderRun), "HandleOrder");
        }

        internal static string HandleOrder()
        {
            // Without this wait the events could be handled before debug mode is on, and the .dsa
            // row would lack the "@SELECT 40 + 2" debug form that a later test waits for.
            TrackerRun.WaitFor(() => SmartlinkManager.DebugMode);
            using (DbConnection db = TrackerRun.OpenDatabase())
            {
                // Begin and End use the same class, method and type so the nested Validate call
                // and the SQL command fall under one depth-0 invocation.
                TrackerAgent.MethodBegin(null, "Shop.Orders", "Handle(Order17)", TrackerRun.WS);
                // The final argument is the value a threshold is judged against; the 0 and 60
                // cases in Threshold_DropsCallsShorterThanIt show how it is used.
                TrackerRun.Call("Shop.Orders", "Validate(Order17)", TrackerRun.OTHER, 20);
                TrackerRun.Execute(db, "SELECT 40 + 2");
                TrackerAgent.MethodEnd(null, "Shop.Orders", "Handle(Order17)", TrackerRun.WS);
            }
            // Null is returned because this run is only checked through the files it leaves.
            return null;
        }

        public void Dispose()
        {
            Run.Dispose();
        }
    }

    public class TrackerJobTests : IClassFixture<OrderRun>
    {
        private readonly TrackerRun run;

        public TrackerJobTests(OrderRun orders)
        {
            run = orders.Run;
        }

        [Fact]
        public void ActivityFile_HoldsTheInvocationTreeWithSqlAndRenamedCalls()
        {
            XmlDocument sample = new XmlDocument();
            // WaitForFile is given a folder, a file mask and a text; this test expects it to
            // return the content of a match that contains that text.
            sample.LoadXml(run.WaitForFile("products/dotnet/data/activity/clr", "activity_i3_*_TrackerHost-*.xml", "Handle(Order17)"));
            Assert.Equal("7", sample.DocumentElement.GetAttribute("instanceID"));
            XmlElement handle = (XmlElement)sample.SelectSingleNode("//invocation[@name='Shop.Orders::Handle(Order17)']");
            Assert.Equal("0", handle.GetAttribute("depth"));
            Assert.NotNull(handle.SelectSingleNode("invocation[@name='Shop.Orders::Validate(OrderN)']"));
            // The SQL sits under a child invocation whose name contains ExecuteScalar, not
            // directly under Handle.
            XmlNode sql = handle.SelectSingleNode("invocation[contains(@name, 'ExecuteScalar')]//sql_statement");
            Assert.Equal("[data source=:memory:]", sql.SelectSingleNode("connection_string").InnerText);
            // The statement is stored lowercased and in brackets: "SELECT 40 + 2" is written as
            // "[select 40 + 2]".
            Assert.Equal("[select 40 + 2]", sql.SelectSingleNode("text").InnerText);
        }

        [Fact]
        public void SqlStore_IsEmptiedOnceTheSampleIsWritten()
        {
            // Waiting for the sample first means the stored SQL was already consumed when
            // StoredSqls runs.
            run.WaitForFile("products/dotnet/data/activity/clr", "activity_i3_*_TrackerHost-*.xml", "Handle(Order17)");
            // An empty string means GetAllSqls returned null within the wait, as StoredSqls maps
            // null to "".
            Assert.Equal("", run.Run(typeof(TrackerJobTests), "StoredSqls"));
        }

        internal static string StoredSqls()
        {
            // Polls until the aggregation thread's SQL store reports null, which it is expected to
            // do after writing the sample.
            TrackerRun.WaitFor(() => EventTracker.getAggDataThread().getSQLs().GetAllSqls() == null);
            return EventTracker.getAggDataThread().getSQLs().GetAllSqls() ?? "";
        }

        [Fact]
        public void SmartlinkFile_HasTheTransactionRowWithItsOutgoingSqlInDebugForm()
        {
            string dsa = run.WaitForFile("products/dotnet/smartlink", "DN_7_*_5_TrackerHost-*.dsa", "@SELECT 40 + 2");
            // Only the transaction row holds "Handle(Order17)^"; the caret begins its list of
            // outgoing calls.
            string row = dsa.Split('\n').First(l => l.Contains("Handle(Order17)^"));
            // start|end|incoming color|this tier's color|||@class::method then ^outgoing calls
            Assert.Matches(@"^-?[0-9.]+\|[0-9.]+\|S\|-7:[^|]+_[0-9a-f]+\|\|\|@Shop\.Orders::Handle\(Order17\)\^[0-9.]+\|[0-9.]+\|-7:~[^|:]+:[^|]+\|\w+\|\|@SELECT 40 \+ 2", row);
        }

        [Fact]
        public void StubLog_ListsEachBeginAndEnd()
        {
            string log = run.WaitForFile("logs", "Tracker_*.log", "\tEnd\tShop.Orders::Handle(Order17)");
            Assert.Contains("\tBegin\tShop.Orders::Validate(OrderN)", log);
        }
    }

    public class TrackerRuleTests
    {
        [Fact]
        public void Threshold_DropsCallsShorterThanIt()
        {
            // With a threshold of 25, Quick (0) is expected to be dropped and Slow (60) kept.
            using (TrackerRun run = new TrackerRun("", "<tracker><threshold>25</threshold></tracker>"))
            {
                run.Run(typeof(TrackerRuleTests), "Batch");
                string sample = run.WaitForFile("products/dotnet/data/activity/clr", "activity_i3_*.xml", "Shop.Orders::Batch()");
                Assert.Contains("Shop.Orders::Slow()", sample);
                Assert.DoesNotContain("Quick()", sample);
            }
        }

        internal static string Batch()
        {
            TrackerAgent.MethodBegin("Shop.Orders", "Batch()", TrackerRun.OTHER);
            TrackerRun.Call("Shop.Orders", "Quick()", TrackerRun.OTHER, 0);
            TrackerRun.Call("Shop.Orders", "Slow()", TrackerRun.OTHER, 60);
            TrackerAgent.MethodEnd("Shop.Orders", "Batch()", TrackerRun.OTHER);
            return null;
        }

        [Fact]
        public void ALogger_WritesEachEventToItsFile()
        {
            // The test expects the -l argument to produce an a_logger_TrackerHost-*.log with one
            // line per event.
            using (TrackerRun run = new TrackerRun("", "<tracker><threshold>0</threshold></tracker>", "<port>1</port><port32>1</port32><args>-l</args>"))
            {
                run.Run(typeof(TrackerRuleTests), "Batch");
                string log = run.WaitForFile("products/dotnet/logs", "a_logger_TrackerHost-*.log", "MethodName:Slow()");
                Assert.Contains("ClassName:Shop.Orders eventType:PUSH MethodName:Batch()", log);
            }
        }

        [Fact]
        public void SocketMode_SendsTheSampleToTheJCollector()
        {
            // Port 0 lets the system pick a free port, which is read back and written into
            // jc-port.
            TcpListener jc = new TcpListener(IPAddress.Loopback, 0);
            jc.Start();
            try
            {
                using (TrackerRun run = new TrackerRun("", "<tracker><threshold>0</threshold></tracker>", "<port>1</port><port32>1</port32>"
                    + "<jc-comm-type>socket</jc-comm-type><jc-host>127.0.0.1</jc-host><jc-port>" + ((IPEndPoint)jc.LocalEndpoint).Port + "</jc-port>"))
                {
                    run.Run(typeof(TrackerRuleTests), "Batch");
                    // Socket.Poll takes microseconds, so this waits up to 40 seconds for the
                    // tracker to connect.
                    Assert.True(jc.Server.Poll(40000000, SelectMode.SelectRead));
                    StringBuilder received = new StringBuilder();
                    using (TcpClient sender = jc.AcceptTcpClient())
                    using (StreamReader reader = new StreamReader(sender.GetStream(), Encoding.ASCII))
                        for (int c = 0; c >= 0 && !received.ToString().Contains("Shop.Orders::Batch()"); c = reader.Read())
                            received.Append((char)c);
                    Assert.Contains("<sample", received.ToString());
                    // No activity file may appear, showing the sample went over the socket instead
                    // of to disk.
                    Assert.Empty(run.Files("products/dotnet/data/activity/clr", "activity_i3_*"));
                }
            }
            finally
            {
                jc.Stop();
            }
        }

        [Fact]
        public void SocketMode_WritesTheSampleToFilesWhenTheJCollectorIsDown()
        {
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            // Taking a free port and then stopping the listener leaves a port where connections
            // are refused.
            int port = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            using (TrackerRun run = new TrackerRun("", "<tracker><threshold>0</threshold></tracker>", "<port>1</port><port32>1</port32>"
                + "<jc-comm-type>socket</jc-comm-type><jc-host>127.0.0.1</jc-host><jc-port>" + port + "</jc-port>"))
            {
                run.Run(typeof(TrackerRuleTests), "Batch");
                // The sample is expected to reach the activity folder because the socket target
                // refuses connections.
                run.WaitForFile("products/dotnet/data/activity/clr", "activity_i3_*.xml", "Shop.Orders::Batch()");
            }
        }

        [Fact]
        public void CollectorXmlChange_IsReloadedWhileRunning()
        {
            using (TrackerRun run = new TrackerRun())
            {
                Assert.Equal("0", run.Run(typeof(TrackerRuleTests), "SqlThreshold"));
                run.WriteCollectorXml("<sql-threshold>7</sql-threshold>");
                // Moving the write time a minute ahead makes the file's timestamp differ from the
                // one the running tracker last loaded.
                File.SetLastWriteTime(Path.Combine(run.Root, "products", "dotnet", "config", "Collector.xml"), DateTime.Now.AddMinutes(1));
                Assert.Equal("7", run.Run(typeof(TrackerRuleTests), "SqlThresholdAfterReload"));
            }
        }

        internal static string SqlThreshold()
        {
            TrackerRun.Call("Shop.Orders", "Start()", TrackerRun.OTHER, 0);
            return TrackerAgent.SqlThreshold.ToString();
        }

        internal static string SqlThresholdAfterReload()
        {
            TrackerRun.WaitFor(() => TrackerAgent.SqlThreshold == 7);
            return TrackerAgent.SqlThreshold.ToString();
        }

        [Fact]
        public void TrackerClient_IsRegisteredWithTheCollectorAndObeysIt()
        {
            IDictionary props = new Hashtable();
            props["name"] = "collector-test";
            props["port"] = 0;
            // TypeFilterLevel.Full lets the Collector singleton receive the full set of serialized
            // types from tracker clients.
            TcpChannel channel = new TcpChannel(props, null, new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full });
            ChannelServices.RegisterChannel(channel, false);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(Alvovio.APM.I4DotNet.Collector.Aggregator.Collector),
                "Collector", WellKnownObjectMode.Singleton);
            // With port 0, the channel URI is the only place the chosen port can be read from.
            string url = ((ChannelDataStore)channel.ChannelData).ChannelUris[0];
            try
            {
                int port = new Uri(url).Port;
                using (TrackerRun run = new TrackerRun("", "<tracker><threshold>0</threshold></tracker>", "<port>" + port + "</port><port32>" + port + "</port32>"))
                {
                    string clrId = run.Run(typeof(TrackerRuleTests), "ClrId");
                    ICollectorServerExtension collector = (ICollectorServerExtension)Activator.GetObject(typeof(ICollectorServerExtension), url + "/Collector");
                    // The client id from ClrId must match an entry listed for the TrackerHost
                    // process, so registration is checked before the threshold is changed.
                    Assert.True(TrackerRun.WaitFor(() => collector.ListClients("TrackerHost").Contains(clrId)));
                    collector.SetThreshold(123, "TrackerHost");
                    Assert.Equal(123L, collector.GetThreshold(clrId));
                    // Reading Threshold inside the tracked process shows the value set at the
                    // collector reached the client.
                    Assert.Equal("123", run.Run(typeof(TrackerRuleTests), "Threshold"));
                }
            }
            finally
            {
                // The channel named "collector-test" is unregistered even when an assertion fails,
                // since a registered name cannot be registered again in this process.
                ChannelServices.UnregisterChannel(channel);
            }
        }

        [Fact]
        public void SecondSmartlinkManager_WritesItsTransactions()
        {
            using (TrackerRun run = new TrackerRun())
            {
                run.Run(typeof(TrackerRuleTests), "SecondManager");
                // The file name carries the manager name "Second-1", and the row is expected to
                // split the event's "S-7:second" into the "S" and "-7:second" columns.
                run.WaitForFile("products/dotnet/smartlink", "DN_7_*_Second-1.dsa", "|S|-7:second|");
            }
        }

        internal static string SecondManager()
        {
            // One tracked call first, so the agent is running before the second manager is built.
            TrackerRun.Call("Shop.Orders", "Start()", TrackerRun.OTHER, 0);
            SmartlinkManager second = new SmartlinkManager("Second-1");
            // A begin and an end event with the same class and method make one complete
            // transaction for the manager.
            foreach (ProtocolUtils.EventTypes type in new[] { ProtocolUtils.EventTypes.EventBegin, ProtocolUtils.EventTypes.EventEnd })
                second.HandleEvent(new Event(0, type, 1000, 0, ProtocolUtils.WS, 5, "Shop.Orders", "Second()", " ", " ", " ", 0, " ", " ", " ", 0, "S-7:second"));
            return null;
        }

        internal static string ClrId()
        {
            TrackerRun.Call("Shop.Orders", "Start()", TrackerRun.OTHER, 0);
            // Builds the id in the form TrackerHost-<process id>_<app domain id> that the
            // collector lists clients by.
            return "TrackerHost-" + TrackerAgent.ProcessID + "_" + TrackerAgent.appDomainID;
        }

        internal static string Threshold()
        {
            return TrackerAgent.Threshold.ToString();
        }

        [Fact]
        public void RemotingCall_CarriesTheCallersColoringToTheServer()
        {
            using (TrackerRun run = new TrackerRun("<smartlink-coloring>true</smartlink-coloring>"))
            {
                string[] colors = run.Run(typeof(TrackerRuleTests), "RemoteCall").Split('\n');
                // The caller's coloring starts with "S-7:" and holds "~", and the echo must report
                // exactly the same string as incoming.
                Assert.StartsWith("S-7:", colors[0]);
                Assert.Contains("~", colors[0]);
                Assert.Equal(colors[0], colors[1]);
                // the server's transaction row has the caller's coloring as its incoming color
                run.WaitForFile("products/dotnet/smartlink", "DN_7_*.dsa", "|" + colors[0] + "|");
            }
        }

        internal static string RemoteCall()
        {
            IDictionary props = new Hashtable();
            props["port"] = 0;
            // The traced providers are passed as client and server sink providers so both ends run
            // SmartlinkTrace when the channel chains its sinks.
            TcpChannel channel = new TcpChannel(props, new TracedClientProvider(), new TracedServerProvider());
            ChannelServices.RegisterChannel(channel, false);
            // Publishes the echo object at the URI "echo" on the same channel, so the call below
            // goes through the TCP sinks even though both ends are in one process.
            RemotingServices.Marshal(new ColoringEcho(), "echo");
            ColoringEcho echo = (ColoringEcho)Activator.GetObject(typeof(ColoringEcho),
                ((ChannelDataStore)channel.ChannelData).ChannelUris[0] + "/echo");

            TrackerAgent.MethodBegin("Shop.Orders", "Remote()", TrackerRun.OTHER);
            string serverColor = echo.IncomingColoring();
            // The client coloring is read after the remote call but before MethodEnd, while the
            // Remote() transaction is still open.
            string clientColor = TrackerAgent.ColoringInternal;
            TrackerAgent.MethodEnd("Shop.Orders", "Remote()", TrackerRun.OTHER);
            return clientColor + "\n" + serverColor;
        }

        [Fact]
        public void ThreadList_KeepsThreadsAddedAfterTheLastOneWasRemoved()
        {
            SimpleLinkedList threads = new SimpleLinkedList();
            threads.AddToTail("a");
            threads.AddToTail("b");
            SimpleLinkedListIterator i = threads.GetIterator();
            // The first Next moves the iterator onto "b", so Remove takes out the tail element and
            // the list must still link the "c" appended afterwards.
            i.Next();
            i.Remove();
            threads.AddToTail("c");
            ArrayList seen = new ArrayList();
            for (i = threads.GetIterator(); i.HasCurrent(); i.Next())
                seen.Add(i.Current());
            Assert.Equal(new object[] { "a", "c" }, seen.ToArray());
        }

        [Fact]
        public void ThreadList_KeepsAThreadAddedAfterTheHeadWasEmptied()
        {
            SimpleLinkedList threads = new SimpleLinkedList();
            threads.AddToTail("a");
            // Emptying the list through the head must still let a later AddToTail become the new
            // head.
            Assert.Equal("a", threads.RemoveFromHead());
            threads.AddToTail("b");
            Assert.Equal("b", threads.RemoveFromHead());
        }
    }

    /// <summary>The binary formatter sink providers with Tracker.SmartlinkTrace called after their set_Next, where the
    /// profiler injects it.</summary>
    internal class TracedClientProvider : BinaryClientFormatterSinkProvider, IClientChannelSinkProvider
    {
        /// <summary>
        /// Because the class restates IClientChannelSinkProvider, interface calls to Next map to
        /// this new property instead of the base one, so the trace runs whenever the channel sets
        /// it.
        /// </summary>
        public new IClientChannelSinkProvider Next
        {
            get { return base.Next; }
            set { base.Next = value; TrackerAgent.SmartlinkTrace(this, "BinaryClientFormatterSinkProvider", "set_Next", TrackerRun.OTHER); }
        }
    }

    internal class TracedServerProvider : BinaryServerFormatterSinkProvider, IServerChannelSinkProvider
    {
        public new IServerChannelSinkProvider Next
        {
            get { return base.Next; }
            set { base.Next = value; TrackerAgent.SmartlinkTrace(this, "BinaryServerFormatterSinkProvider", "set_Next", TrackerRun.OTHER); }
        }
    }

    public class ColoringEcho : MarshalByRefObject
    {
        public string IncomingColoring()
        {
            // Runs on the server thread handling the remote call and returns the coloring that
            // arrived with the message.
            return TrackerAgent.getThreadInfo().incomingColoring;
        }
    }
}

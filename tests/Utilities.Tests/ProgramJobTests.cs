/*
 * Runs the command-line utilities against temp I3 trees and checks the files and output they
 * leave. The XML edit tool runs as a separate mono process; the counters DDML writer, the deploy
 * package's add and delete instance programs and the instrumentation analysis tool run in-process.
 * The instrumentation tests share one tab-separated trace format and show how the -m and -t limits
 * pick methods. The last test exercises the lock helpers directly.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Alvovio.APM.I4DotNet.Collector.Utils;
using Xunit;

namespace Utilities.Tests
{
    public class ProgramJobTests
    {
        [Fact]
        public void XmlUtils_PrintsUpdatesAddsAndDeletesNodes()
        {
            string root = Program.NewI3Root();
            string config = Path.Combine(root, "products", "dotnet", "config");
            File.WriteAllText(Path.Combine(config, "t.xml"), "<root><a x=\"1\">t</a></root>");
            // The tool resolves -f against the config folder under this root, which is why t.xml
            // is written there while the working folder is the root itself.
            Environment.SetEnvironmentVariable("I3_DOTNET_ROOT_FOLDER", root);
            string output;

            // With only -x, the tool prints the selected node.
            Assert.Equal(0, Program.RunExe("welsadex_xml_utils.exe", root, out output, "-f", "t.xml", "-x", "/root/a"));
            Assert.Contains("<a x=\"1\">t</a>", output);
            // -u sets the selected attribute to 2, and -b first saves the old file as t.bak, which
            // still holds x="1".
            Assert.Equal(0, Program.RunExe("welsadex_xml_utils.exe", root, out output, "-f", "t.xml", "-x", "/root/a/@x", "-u", "2", "-b", "t.bak"));
            // -ae appends the given element under the selected node, and -at then adds attribute
            // k=v to it.
            Assert.Equal(0, Program.RunExe("welsadex_xml_utils.exe", root, out output, "-f", "t.xml", "-x", "/root", "-ae", "<b/>"));
            Assert.Equal(0, Program.RunExe("welsadex_xml_utils.exe", root, out output, "-f", "t.xml", "-x", "/root/b", "-at", "k=v"));
            // -d removes the selected element, so the saved file is left with only <b k="v" />.
            Assert.Equal(0, Program.RunExe("welsadex_xml_utils.exe", root, out output, "-f", "t.xml", "-x", "/root/a", "-d"));

            string saved = File.ReadAllText(Path.Combine(config, "t.xml"));
            Assert.Contains("<b k=\"v\" />", saved);
            Assert.DoesNotContain("<a", saved);
            Assert.Contains("x=\"1\"", File.ReadAllText(Path.Combine(config, "t.bak")));
            // An XPath that selects nothing makes the tool exit with 1.
            Assert.Equal(1, Program.RunExe("welsadex_xml_utils.exe", root, out output, "-f", "t.xml", "-x", "/nowhere"));
        }

        [Fact]
        public void XmlUtils_DeletesTheAttributeAnXPathSelects()
        {
            string root = Program.NewI3Root();
            string config = Path.Combine(root, "products", "dotnet", "config");
            File.WriteAllText(Path.Combine(config, "t.xml"), "<root><a x=\"1\" y=\"2\">t</a></root>");
            Environment.SetEnvironmentVariable("I3_DOTNET_ROOT_FOLDER", root);
            string output;
            // When the XPath selects an attribute, -d removes just that attribute and keeps the
            // element and its other attributes.
            Assert.Equal(0, Program.RunExe("welsadex_xml_utils.exe", root, out output, "-f", "t.xml", "-x", "/root/a/@x", "-d"));
            Assert.Contains("<a y=\"2\">t</a>", File.ReadAllText(Path.Combine(config, "t.xml")));
        }

        [Fact]
        public void Counters_WritesTheExplainDdml()
        {
            string dir = Program.NewI3Root();
            string input = Path.Combine(dir, "PerfCollector.xml"), ddml = Path.Combine(dir, "counters.xml");
            // Two Heap counters share one category and name, to show that only the first one's
            // text is written.
            File.WriteAllText(input, "<perf><dynamic-counters>"
                + "<counter category=\"Memory\" name=\"Heap\" explain-text=\"the heap's size\"/>"
                + "<counter category=\"Memory\" name=\"Heap\" explain-text=\"repeat\"/>"
                + "</dynamic-counters><server-counters>"
                + "<counter category=\"CPU\" name=\"Time\" explain-text=\"busy\"/>"
                + "</server-counters></perf>");
            string output;
            // The arguments are the input file and the DDML file to write.
            Assert.Equal(0, Program.Run("melratec", "Alvovio.APM.I4dotNet.Counters.Counters", dir, out output, input, ddml));
            string text = File.ReadAllText(ddml);
            Assert.StartsWith("<tables-definition product=\"DN\">", text);
            Assert.Contains("DELETE PW_DNCE_COUNTER_EXPLAIN", text);
            // Values go in the order name, category, text, and the apostrophe is doubled inside
            // the quoted SQL literal.
            Assert.Contains("values ('Heap' , 'Memory' , 'the heap''s size')", text);
            Assert.DoesNotContain("repeat", text);
            Assert.Contains("values ('Time' , 'CPU' , 'busy')", text);
            // A missing input file makes Main return -1.
            Assert.Equal(-1, Program.Run("melratec", "Alvovio.APM.I4dotNet.Counters.Counters", dir, out output, Path.Combine(dir, "none.xml"), ddml));
        }

        [Fact]
        public void DeployPackage_AddAndDeleteWriteTheirInstanceFiles()
        {
            string root = Program.NewI3Root();
            File.WriteAllText(Path.Combine(root, "products", "dotnet", "config", "instances.xml"), "<instances/>");
            string output;
            // AddInstance writes NewInstanceData.txt into the working folder, one key and value
            // per line separated by three spaces.
            Program.Run("AddInstance", "DeployPackage.AddNewinstance.AddInstance", root, out output,
                "-type", "general", "-path", @"C:\apps\a.exe", "-instance-name", "i1");
            string added = File.ReadAllText(Path.Combine(root, "NewInstanceData.txt"));
            Assert.Contains("process-name   C:\\apps\\a.exe", added);
            Assert.Contains("agents-amount   1", added);
            Assert.Contains("instance-name   i1", added);

            // The type sql is rejected with a message; its exit code is not checked.
            Program.Run("AddInstance", "DeployPackage.AddNewinstance.AddInstance", root, out output, "-type", "sql");
            Assert.Contains("-type has got a wrong value", output);

            Program.Run("DeleteInstance", "DeployPackage.DeleteInstance.DeleteInstance", root, out output, "-instance-name", "i1");
            string deleted = File.ReadAllText(Path.Combine(root, "DelInstanceData.txt"));
            Assert.Contains("instance-name   i1", deleted);
            Assert.Contains("agents-amount   1", deleted);
            // The option with no value after it is reported as not specified.
            Program.Run("DeleteInstance", "DeployPackage.DeleteInstance.DeleteInstance", root, out output, "-instance-name");
            Assert.Contains("has not been specified", output);
        }

        /// <summary>
        /// Each line has eight tab-separated fields: the third is the number the -m limit is
        /// compared with, the sixth the class, the seventh the event and the eighth the method. Foo
        /// has two EventEnd records, and Sys and Once have one each.
        /// </summary>
        private static string WriteTrace(string dir)
        {
            string file = Path.Combine(dir, "a_logger.txt");
            File.WriteAllText(file,
                "x\ty\t3\tCustom\tz\tMy.Cls\tEventEnd\tFoo(int)\n" +
                "x\ty\t2\tCustom\tz\tMy.Cls\tEventEnd\tFoo(int)\n" +
                "x\ty\t9\tCustom\tz\tMy.Cls\tEventBegin\tFoo(int)\n" +
                "x\ty\t1\tCustom\tz\tSystem.X\tEventEnd\tSys()\n" +
                "x\ty\t4\tCustom\tz\tOther\tEventEnd\tOnce()\n");
            return file;
        }

        [Fact]
        public void InstrumentationAnalysis_CommandLineListsFastMethods()
        {
            string dir = Program.NewI3Root();
            string output;
            // With -m 5 -t 2, Foo's EventEnd values 3 and 2 stay within 5 and reach two records,
            // so My.Cls is listed; its EventBegin value 9 does not count. Other and System.X have
            // one record each, which is below -t 2.
            Program.Run("InstrumentationAnalysis", "InstrumentationAnalysis.Form1", dir, out output, "-a", WriteTrace(dir), "-m", "5", "-t", "2");
            Assert.Contains("<name>My.Cls</name>", output);
            Assert.Contains("<name>Foo</name>", output);
            Assert.DoesNotContain("Other", output);
            Assert.DoesNotContain("System.X", output);
        }

        [Fact]
        public void InstrumentationAnalysis_LeavesOutMethodsWithASlowCall()
        {
            string dir = Program.NewI3Root();
            string trace = Path.Combine(dir, "a_logger.txt");
            // Foo has two records of 1, Late has 9 and 1, and First has 9, 1 and 1.
            File.WriteAllText(trace,
                "x\ty\t1\tCustom\tz\tMy.Cls\tEventEnd\tFoo()\n" +
                "x\ty\t1\tCustom\tz\tMy.Cls\tEventEnd\tFoo()\n" +
                "x\ty\t9\tCustom\tz\tMy.Cls\tEventEnd\tLate()\n" +
                "x\ty\t1\tCustom\tz\tMy.Cls\tEventEnd\tLate()\n" +
                "x\ty\t9\tCustom\tz\tMy.Slow\tEventEnd\tFirst()\n" +
                "x\ty\t1\tCustom\tz\tMy.Slow\tEventEnd\tFirst()\n" +
                "x\ty\t1\tCustom\tz\tMy.Slow\tEventEnd\tFirst()\n");
            string output;
            // A method is left out as soon as one of its EventEnd values exceeds -m 5, however
            // many fast records it has: only Foo remains, and My.Slow drops out along with its
            // only method.
            Program.Run("InstrumentationAnalysis", "InstrumentationAnalysis.Form1", dir, out output, "-a", trace, "-m", "5", "-t", "2");
            Assert.Contains("<name>Foo</name>", output);
            Assert.DoesNotContain("Late", output);
            Assert.DoesNotContain("My.Slow", output);
        }

        [Fact]
        public void InstrumentationAnalysis_WindowShowsTheListInItsOutputBox()
        {
            string dir = Program.NewI3Root();
            Type formType = Assembly.Load("InstrumentationAnalysis").GetType("InstrumentationAnalysis.Form1", true);
            BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
            // guiMode is static; it is set before the form is created and cleared at the end so
            // later command-line runs in this process are not affected.
            formType.GetField("guiMode", all).SetValue(null, true);
            using (Form form = (Form)Activator.CreateInstance(formType))
            {
                form.Show();
                ((TextBox)formType.GetField("millis", all).GetValue(form)).Text = "5";
                ((TextBox)formType.GetField("times", all).GetValue(form)).Text = "1";
                // openFile loads the trace, and button1_Click runs the analysis and writes the
                // list into the output text box.
                formType.GetMethod("openFile", all).Invoke(form, new object[] { WriteTrace(dir) });
                formType.GetMethod("button1_Click", all).Invoke(form, new object[] { null, EventArgs.Empty });
                string shown = ((TextBox)formType.GetField("output", all).GetValue(form)).Text;
                Assert.Contains("<name>Foo</name>", shown);
                // With times at 1, Once's single record is enough to list it.
                Assert.Contains("<name>Once</name>", shown);
            }
            formType.GetField("guiMode", all).SetValue(null, false);
        }

        [Fact]
        public void Locks_WriterUpgradesAReaderAndTimedLockTimesOut()
        {
            ReaderWriterLock rw = new ReaderWriterLock();
            // LockReader and LockWriter return disposables that release their lock on Dispose.
            using (RWLock.LockReader(rw))
            {
                // Taking the writer lock while holding the reader lock upgrades it; disposing the
                // writer goes back to the reader lock alone.
                using (RWLock.LockWriter(rw))
                    Assert.True(rw.IsWriterLockHeld);
                Assert.True(rw.IsReaderLockHeld);
                Assert.False(rw.IsWriterLockHeld);
            }
            Assert.False(rw.IsReaderLockHeld);

            object gate = new object();
            using (TimedLock.Lock(gate))
            {
                Exception thrown = null;
                // A second thread is needed because the test thread already owns gate; it waits
                // 100 ms, and its exception is kept for the assertion on the test thread.
                Thread other = new Thread(() =>
                {
                    try { TimedLock.Lock(gate, TimeSpan.FromMilliseconds(100)).Dispose(); }
                    catch (Exception e) { thrown = e; }
                });
                other.Start();
                other.Join();
                Assert.IsType<LockTimeoutException>(thrown);
            }
        }
    }
}

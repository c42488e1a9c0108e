/*
 * Drives the elnovan collector access client against an activity collector that ToolRun starts. It
 * does this once through the command line, checking the exit code and the reported lines, and once
 * through the window. The window's private text boxes and click handlers are reached by
 * reflection, without showing the form. Each test gets its own ToolRun, whose disposal ends
 * whatever it started.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Alvovio.APM.I4DotNet.Collector.Activity.Control;
using Xunit;

namespace Tools.Tests
{
    /// <summary>007 elnovan: the collector access client, command line and window, against the activity collector.</summary>
    public class AccessClientTests
    {
        /// <summary>
        /// The path is relative to the ToolRun folder and is resolved by ToolRun.
        /// </summary>
        private const string Elnovan = "products/dotnet/bin/elnovan.exe";

        [Fact]
        public void CommandLine_ActsOnAllInstancesOrOnOne()
        {
            using (ToolRun run = new ToolRun())
            {
                // a replayed file is played for the instance named Replay
                System.IO.File.WriteAllText(run.PathOf("products/dotnet/config/instances.xml"),
                    "<instances><instance name=\"Replay\" id=\"3\" process=\"replay.exe\" type=\"general\"/></instances>");
                // The instances file is written before the collector starts.
                run.StartCollector();
                string output;
                // Without -I, each option acts on all instances, as each reported line confirms.
                Assert.Equal(0, run.Run(Elnovan, "-h 127.0.0.1 -st 300 -sst 50 -gt -gst -F -ST -la -rx", out output));
                Assert.Contains(">> Connecting to the collector on 127.0.0.1:" + run.Port, output);
                Assert.Contains(">> Threshold changed to 300 for all instances", output);
                Assert.Contains(">> SqlThreshold changed to 50 for all instances", output);
                Assert.Contains(">> flushing all instances", output);
                Assert.Contains(">> simulating timeslice for all instances", output);
                Assert.Contains(">> number of clients is: 0", output);
                Assert.Contains(">> refreshed collector XML files", output);
                Assert.DoesNotContain("failed", output);

                string replay = run.PathOf("a_logger.log");
                // Two tab-separated records, the begin at 1000 and the end at 1500, for the same
                // Shop.Cart method Add.
                System.IO.File.WriteAllText(replay, "1000\tOther\tT5S0\tShop.Cart\tEventBegin\tAdd\t(int)\t \t\t\t\n"
                    + "1500\tOther\tT5S0\tShop.Cart\tEventEnd\tAdd\t(int)\t \t\t\t\n");
                Assert.Equal(0, run.Run(Elnovan, "-h 127.0.0.1 -rp " + replay, out output));
                Assert.Contains(">> Replayed file " + replay, output);

                // With -I Shop, the same options are reported for that one instance instead.
                Assert.Equal(0, run.Run(Elnovan, "-h 127.0.0.1 -I Shop -st 200 -sst 20 -F -ST", out output));
                Assert.Contains(">> Threshold changed to 200 for instance Shop", output);
                Assert.Contains(">> SqlThreshold changed to 20 for instance Shop", output);
                Assert.Contains(">> flushing instance Shop", output);
                Assert.Contains(">> simulating timeslice for instance Shop", output);
                Assert.DoesNotContain("failed", output);
            }
        }

        [Fact]
        public void CommandLine_ReportsAnUnreachableCollector()
        {
            using (ToolRun run = new ToolRun())
            {
                string output;
                // Nothing listens on the free port. The exit code is not checked, only the
                // reported failure.
                run.Run(Elnovan, "-h 127.0.0.1 -p " + ToolRun.FreePort() + " -la", out output);
                Assert.Contains(">> Failed connecting to the collector", output);
            }
        }

        [Fact]
        public void Window_ConnectsAndRunsEachAction()
        {
            using (ToolRun run = new ToolRun())
            {
                run.StartCollector();
                // The form is never shown; its fields and handlers are used directly.
                Form1 form = new Form1();
                Control("txtHost", form).Text = "127.0.0.1";
                Control("txtPort", form).Text = run.Port.ToString();
                Click("btnConnect_Click", form);
                ComboBox actions = (ComboBox)Control("cmbActions", form);
                TextBox results = (TextBox)Control("txtResults", form);
                Assert.Contains("OUTPUT> Connected to the collector", results.Text);
                for (int i = 0; i < actions.Items.Count; i++)
                {
                    actions.SelectedIndex = i;
                    // Action 9 gets a path that does not exist, so it must report a failed replay.
                    // Actions 11 to 14 get true, and every other action gets 1.
                    Control("txtInput", form).Text = i == 9 ? run.PathOf("no-such-replay.log") : i >= 11 && i <= 14 ? "true" : "1";
                    Click("btnExecute_Click", form);
                }
                Click("btnDisConnect_Click", form);
                string text = results.Text;
                Assert.Contains("OUTPUT> number of clients is : 0", text);
                Assert.Contains("OUTPUT> all clients flushed successfully", text);
                Assert.Contains("OUTPUT> Threshold changed", text);
                Assert.Contains("OUTPUT> timeslice was simulated", text);
                Assert.Contains("OUTPUT> Collector XML files are refreshed", text);
                Assert.Contains("OUTPUT> Failure to replay file.", text);
                Assert.Contains("OUTPUT> Communication set to ASync", text);
                Assert.Contains("OUTPUT> Tracker disabled", text);
                Assert.Contains("OUTPUT> Left the collector", text);
                // No action ran while disconnected, so none reported that a connection is needed.
                Assert.DoesNotContain("must connect", text);
                form.Dispose();
            }
        }

        [Fact]
        public void Window_ConnectsAfterAFailedConnect()
        {
            using (ToolRun run = new ToolRun())
            {
                run.StartCollector();
                Form1 form = new Form1();
                Control("txtHost", form).Text = "127.0.0.1";
                // The first connect goes to a port where nothing listens, so it must fail.
                Control("txtPort", form).Text = ToolRun.FreePort().ToString();
                Click("btnConnect_Click", form);
                Control("txtPort", form).Text = run.Port.ToString();
                // The same form must then connect to the real port, showing that the failed
                // attempt left it reusable.
                Click("btnConnect_Click", form);
                Click("btnDisConnect_Click", form);
                string text = ((TextBox)Control("txtResults", form)).Text;
                form.Dispose();
                Assert.Contains("OUTPUT> Failed connecting to the collector", text);
                Assert.Contains("OUTPUT> Connected to the collector", text);
            }
        }

        private static Control Control(string name, Form1 form)
        {
            // Reads a private control field by name. A misspelt name makes GetField return null,
            // and the call then throws.
            return (Control)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private static void Click(string handler, Form1 form)
        {
            // Calls a private click handler with the form as sender, as a button click would.
            typeof(Form1).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty });
        }
    }
}

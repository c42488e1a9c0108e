/*
 * Drives the command channel tool with one XML request per process run and checks the XML it
 * answers with. Every test goes through Request, which passes the request on the tool's input,
 * insists on exit code 0 and returns the output. Every outcome, failures included, is therefore
 * judged only from the <code> element and the message text in the response.
 */
using System.IO;
using Xunit;

namespace Tools.Tests
{
    /// <summary>029 welsadex_fp_comm: an XML request on stdin, the XML response on stdout.</summary>
    public class CommandChannelTests
    {
        private const string FpComm = "products/dotnet/bin/welsadex_fp_comm.exe";

        private static string Request(ToolRun run, string request)
        {
            string output;
            // The exit code is 0 even for a rejected request, as the error test shows, so a
            // nonzero code fails the test before the response is looked at.
            Assert.Equal(0, run.Run(FpComm, "", out output, request));
            return output;
        }

        [Fact]
        public void GetFileAndSetFile_ReadAndWriteAConfigFile()
        {
            using (ToolRun run = new ToolRun())
            {
                // For the instance global, the children of <body> become the content of
                // products/dotnet/config/my.xml, which the next assertion reads back from disk.
                string output = Request(run, "<r><command>set-file</command><param>global</param><file><name>my.xml</name><body><my><v>1</v></my></body></file></r>");
                Assert.Contains("<code>0</code>", output);
                Assert.Contains("<v>1</v>", File.ReadAllText(run.PathOf("products/dotnet/config/my.xml")));

                output = Request(run, "<r><command>get-file</command><param>global</param><file><name>my.xml</name></file></r>");
                Assert.Contains("<body>", output);
                Assert.Contains("<v>1</v>", output);
                Assert.Contains("<code>0</code>", output);
            }
        }

        [Fact]
        public void Errors_InvalidInstanceMissingNameFileAndCommand()
        {
            using (ToolRun run = new ToolRun())
            {
                // All six requests share one run, so the file written in the first test does not
                // exist here and none.xml is looked up in an unchanged config folder.
                Assert.Contains("<code>24610</code>", Request(run, "<r><command>get-file</command><param>nosuch</param><file><name>a.xml</name></file></r>"));
                string output = Request(run, "<r><command>get-file</command><param>global</param><file></file></r>");
                Assert.Contains("<code>24640</code>", output);
                // Message text comes back XML-escaped, so the element name is matched as
                // &lt;name&gt;.
                Assert.Contains("&lt;name&gt; section not found", output);
                Assert.Contains("<code>24640</code>", Request(run, "<r><command>set-file</command><param>global</param><file><body><a/></body></file></r>"));
                Assert.Contains("<code>24620</code>", Request(run, "<r><command>get-file</command><param>global</param><file><name>none.xml</name></file></r>"));
                Assert.Contains("<code>24630</code>", Request(run, "<r><command>get-current</command><param>global</param></r>"));
                // No collector has been started in this run, so the command is rejected; the last
                // test starts one and gets code 0 for the same request.
                Assert.Contains("<code>24600</code>", Request(run, "<r><command>collector-command</command><param>flush</param></r>"));
            }
        }

        [Fact]
        public void CollectorCommand_RefreshesAndFlushesTheRunningCollector()
        {
            using (ToolRun run = new ToolRun())
            {
                // Must come before the requests, otherwise refresh and flush are rejected as in
                // the error test.
                run.StartCollector();
                Assert.Contains("<code>0</code>", Request(run, "<r><command>collector-command</command><param>refresh</param></r>"));
                Assert.Contains("<code>0</code>", Request(run, "<r><command>collector-command</command><param>flush</param></r>"));
            }
        }
    }
}

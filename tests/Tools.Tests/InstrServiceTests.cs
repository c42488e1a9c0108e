/*
 * Exercises the instrumentation service over TCP and the process runner it relies on. Each service
 * test builds a run whose instrumentation.xml defines instance app1, starts peltevo.exe on the
 * run's port and waits until it listens. It then sends text requests in order on one connection
 * through Send; each reply starts with a numeric status followed by "::". The RunProc test calls
 * CollectorLib directly in this process, so CollectorLib.Init must run before the first call.
 */
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Alvovio.APM.I4DotNet.Collector.Utils;
using Xunit;

namespace Tools.Tests
{
    /// <summary>018 peltevo: the instrumentation service on its TCP port, running instr.exe.</summary>
    public class InstrServiceTests
    {
        /// <summary>
        /// The text after INSTR:: is the argument list for instr.exe: a log file, the instance and
        /// the assembly to instrument.
        /// </summary>
        private const string Module = "INSTR::-log logs/instr.log -instance app1 products/dotnet/bin/welsadex_protocol.dll";

        /// <summary>Sends each request on one connection and returns the replies ("" once the service closed it).</summary>
        private static string[] Send(int port, params string[] requests)
        {
            using (TcpClient client = new TcpClient("127.0.0.1", port))
            {
                NetworkStream stream = client.GetStream();
                string[] replies = new string[requests.Length];
                for (int i = 0; i < requests.Length; i++)
                {
                    byte[] request = Encoding.ASCII.GetBytes(requests[i]);
                    stream.Write(request, 0, request.Length);
                    byte[] reply = new byte[1024];
                    // Each reply is taken from a single Read of at most 1024 bytes, and EXIT gets
                    // no read at all, so its slot is always "".
                    replies[i] = requests[i] == "EXIT" ? "" : Encoding.ASCII.GetString(reply, 0, stream.Read(reply, 0, reply.Length));
                }
                return replies;
            }
        }

        private static ToolRun WithInstance()
        {
            // The caller owns the returned run and disposes it through its using block.
            ToolRun run = new ToolRun();
            File.WriteAllText(run.PathOf("products/dotnet/config/instrumentation.xml"),
                "<instrumentation><instances><instance name=\"app1\"><dlls/><instrument><classes/></instrument></instance></instances></instrumentation>");
            return run;
        }

        [Fact]
        public void Service_RunsInstrAndAnswersEachRequest()
        {
            using (ToolRun run = WithInstance())
            {
                var service = run.Start("products/dotnet/bin/peltevo.exe", "-port " + run.Port + " -timelimit 30");
                run.WaitForPort(service);
                // In order: a valid request, one naming an unknown instance, text without the
                // INSTR:: form and EXIT, whose reply is never read.
                string[] replies = Send(run.Port, Module, "INSTR::-log logs/other.log -instance nosuch a.dll", "HELLO", "EXIT");
                Assert.Equal("0:: SUCCESS\n", replies[0]);
                Assert.Equal("1:: ERROR- Instrumentation Error!\n", replies[1]);
                Assert.Equal("-1:: ERROR - Invalid Input Received!\n", replies[2]);
                Assert.Contains("Instrumented welsadex_protocol", File.ReadAllText(run.PathOf("logs/instr.log")));
            }
        }

        [Fact]
        public void Service_FreesACommandWhoseRunFailed()
        {
            using (ToolRun run = WithInstance())
            {
                var service = run.Start("products/dotnet/bin/peltevo.exe", "-port " + run.Port);
                run.WaitForPort(service);
                string instr = run.PathOf("products/dotnet/bin/instr.exe");
                // With instr.exe moved away the run fails and the service closes the connection
                // with no reply. Restoring the file and connecting again must then succeed, which
                // shows the failed command did not hold up the service.
                File.Move(instr, instr + ".away");
                Assert.Equal("", Send(run.Port, Module)[0]);
                File.Move(instr + ".away", instr);
                Assert.Equal("0:: SUCCESS\n", Send(run.Port, Module)[0]);
            }
        }

        /// <summary>RunProc, which runs instr.exe within the time limit: a long stderr does not block the child, and a child past the limit is stopped.</summary>
        [Fact]
        public void RunProc_ReadsALongStderrAndStopsAChildPastItsTimeout()
        {
            CollectorLib.Init(Path.GetTempPath(), new LogWrapper());
            int rc = -1;
            // The child writes 200000 bytes to stderr before any stdout. Unless stderr is drained
            // while the child runs, the pipe fills and the child blocks, so the thread and the 20
            // second Join turn such a hang into a test failure.
            Thread run = new Thread(() => rc = CollectorLib.RunProc("/bin/sh", "-c \"head -c 200000 /dev/zero >&2; echo out\"", false, true, true, null));
            // A background thread does not keep the test process alive if RunProc never returns.
            run.IsBackground = true;
            run.Start();
            Assert.True(run.Join(20000));
            Assert.Equal(0, rc);
            Assert.Equal("out\n", CollectorLib.StdoutResult);
            Assert.Equal(200000, CollectorLib.StderrResult.Length);

            Stopwatch watch = Stopwatch.StartNew();
            // The 30 second sleep outlasts the limit passed as the last argument, 1000, so a
            // nonzero result well under 20 seconds shows that the child was stopped rather than
            // waited for.
            Assert.NotEqual(0, CollectorLib.RunProc("/bin/sh", "-c \"sleep 30\"", false, false, false, null, 1000));
            Assert.True(watch.ElapsedMilliseconds < 20000);
        }

        [Fact]
        public void Service_EndsWithMinusOneOnAnUnknownArgument()
        {
            using (ToolRun run = new ToolRun())
            {
                string output;
                // An unknown option ends the service with exit status 255, which is how -1 reaches
                // the parent.
                Assert.Equal(255, run.Run("products/dotnet/bin/peltevo.exe", "-bogus 1", out output)); // -1
            }
        }
    }
}

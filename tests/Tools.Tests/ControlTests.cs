/*
 * Runs the control tool against type DNCOL with one operation per run and reads its output, lines
 * that each start with +. Op fixes the type, sets windir to the run's windows folder and asserts
 * the expected exit code. InstallService must come first for any operation that needs the service;
 * without it, status fails. Operations are chained within one run, so each result depends on the
 * ones before it: start changes what status and ivp report, and the second ivp runs after a stop.
 */
using System.IO;
using Xunit;

namespace Tools.Tests
{
    /// <summary>044 welsadex_dncol_control: the STS engine service (through the service control stand-in), logs and IVP.</summary>
    public class ControlTests
    {
        private const string Control = "products/dotnet/bin/welsadex_dncol_control.exe";

        private static string Op(ToolRun run, string op, int rc = 0)
        {
            string output;
            // The first null leaves the tool's input empty and the second leaves the next argument
            // unset; the environment pair makes windir resolve inside the run folder.
            Assert.Equal(rc, run.Run(Control, "-t DNCOL -o " + op, out output, null, null, "windir", run.PathOf("windows")));
            return output;
        }

        /// <summary>Installs the STS engine service as a long sleep.</summary>
        private static void InstallService(ToolRun run)
        {
            Directory.CreateDirectory(run.PathOf("home/.mono/services"));
            // The command sleep 120 keeps a started service alive well past the few operations
            // each test performs.
            File.WriteAllText(run.PathOf("home/.mono/services/welsadex_sts_8.7"), "sleep 120\n");
        }

        [Fact]
        public void StartStatusStop_DriveTheService()
        {
            using (ToolRun run = new ToolRun())
            {
                InstallService(run);
                Assert.Contains("+SUCCESS\n+STOP", Op(run, "status"));
                // Start answers STARTING, not START; only the following status reports START, and
                // the trailing newline in that check keeps +STARTING from matching it.
                Assert.Contains("+SUCCESS\n+STARTING", Op(run, "start"));
                Assert.Contains("+SUCCESS\n+START\n", Op(run, "status"));
                Assert.Contains("+SUCCESS\n+STOP", Op(run, "stop"));
                Assert.Contains("+SUCCESS\n+STOP", Op(run, "status"));
            }
        }

        [Fact]
        public void Status_FailsUnknownWithoutTheService_AndBadArgumentsGiveMinusOne()
        {
            using (ToolRun run = new ToolRun())
            {
                // Without InstallService, status exits with 255 and prints FAIL, an UNKNOWN state
                // and a +24420: line.
                Assert.Contains("+FAIL\n+UNKNOWN\n+24420:", Op(run, "status", 255));
                string output;
                // A type other than DNCOL is rejected outright; the exit status 255 is how -1
                // reaches the parent, since only its low eight bits are kept.
                Assert.Equal(255, run.Run(Control, "-t OTHER -o status", out output)); // -1
                Assert.DoesNotContain("+SUCCESS", output);
            }
        }

        [Fact]
        public void Log_ListsTheStatusAndTheLogFiles()
        {
            using (ToolRun run = new ToolRun())
            {
                InstallService(run);
                Directory.CreateDirectory(run.PathOf("logs/dotnet/app1"));
                File.WriteAllText(run.PathOf("logs/dotnet/app1/dotnet.collector.tracker.trc"), "x");
                File.WriteAllText(run.PathOf("logs/dotnet.sts.log"), "x");
                string output = Op(run, "log");
                // Log output begins with the service state, here STOP because the service was
                // installed but never started.
                Assert.StartsWith("+SUCCESS\n+STOP\n", output);
                // Log paths are relative to the run folder and use backslashes, and each kind of
                // file gets its own code: the sts log under logs and the tracker trace under an
                // application folder get different ones.
                Assert.Contains("+LOG 24950:logs\\dotnet.sts.log", output);
                Assert.Contains("+LOG 24971:logs\\dotnet\\app1\\dotnet.collector.tracker.trc", output);
            }
        }

        [Fact]
        public void Ivp_SucceedsOnAGoodInstallAndListsEachFault()
        {
            using (ToolRun run = new ToolRun())
            {
                InstallService(run);
                Op(run, "start");
                // the profiler i4np.dll, registered in HKCR as Mono's registry keeps it (a path with capitals), the same as the product's copy
                Directory.CreateDirectory(run.PathOf("Profiler"));
                File.WriteAllText(run.PathOf("Profiler/i4np.dll"), "profiler");
                File.WriteAllText(run.PathOf("products/dotnet/bin/i4np.dll"), "profiler");
                string key = run.PathOf("registry/ClassesRoot/clsid/{9ab84088-18e8-42f0-8f8d-e022ae3c4517}/inprocserver32");
                Directory.CreateDirectory(key);
                File.WriteAllText(Path.Combine(key, "values.xml"), "<values><value name=\"\" type=\"string\">"
                    + run.PathOf("Profiler/i4np.dll") + "</value></values>");
                // With the service running, and the registered default value naming a file whose
                // content equals the product's copy, the check must pass with no +FAIL line.
                string output = Op(run, "ivp");
                Assert.Contains("+SUCCESS\n", output);
                Assert.DoesNotContain("+FAIL", output);

                // a bare registered name is found (in the root), but differs from the product's copy
                File.WriteAllText(Path.Combine(key, "values.xml"), "<values><value name=\"\" type=\"string\">i4np.dll</value></values>");
                File.WriteAllText(run.PathOf("i4np.dll"), "profiler");
                File.WriteAllText(run.PathOf("products/dotnet/bin/i4np.dll"), "other");
                File.WriteAllText(run.PathOf("products/dotnet/config/PerfCounters.xml"), "<wrong/>");
                Op(run, "stop");
                output = Op(run, "ivp");
                Assert.Contains("+FAIL\n", output);
                // The bare name resolves to the copy in the run root, whose content differs from
                // the product's; 24405 must appear with its not-registered text and 24406 must
                // not.
                Assert.Contains("+24405: i4np.dll is not registered", output);
                Assert.DoesNotContain("+24406", output);
                // The message keeps its %FILE% and %XMLERROR% placeholders, and the value for FILE
                // follows on a +PARAM line as a path with backslashes.
                Assert.Contains("+24411: Validation of %FILE% failed, %XMLERROR%\n+PARAM FILE=products\\dotnet\\config\\PerfCounters.xml", output);
                Assert.Contains("+24422:", output);
            }
        }
    }
}

/*
 * Runs the instrumentation driver for instance app1, either over a folder or on a single assembly,
 * and checks its console report and exit code. The folder test mixes two assemblies with a file
 * that is not an assembly, and gives only one of the assemblies an instrumented copy in the
 * instance's cache folder.
 */
using System.IO;
using Xunit;

namespace Tools.Tests
{
    /// <summary>041 welsadex_instr_driver.template: invokes each assembly of a folder, or one file.</summary>
    public class InstrDriverTests
    {
        private const string Driver = "products/dotnet/bin/welsadex_instr_driver.template.exe";

        [Fact]
        public void Folder_InvokesEachAssemblyAndReportsTheNotInstrumented()
        {
            using (ToolRun run = new ToolRun())
            {
                Directory.CreateDirectory(run.PathOf("app"));
                File.Copy(run.PathOf("products/dotnet/bin/welsadex_protocol.dll"), run.PathOf("app/welsadex_protocol.dll"));
                File.Copy(run.PathOf("products/dotnet/bin/instr.exe"), run.PathOf("app/instr.exe"));
                File.WriteAllText(run.PathOf("app/native.dll"), "not an assembly");
                // the profiler's instrumented copy of one of them
                Directory.CreateDirectory(run.PathOf("products/dotnet/cache/instr/app1"));
                // The cache subfolder is named after the instance passed with -k, so instr.exe
                // counts as instrumented and welsadex_protocol.dll is reported.
                File.Copy(run.PathOf("app/instr.exe"), run.PathOf("products/dotnet/cache/instr/app1/instr.exe"));
                string output;
                // The exit code stays 0 even though one file is reported as not invoked and
                // another as not instrumented.
                Assert.Equal(0, run.Run(Driver, "-k app1 -f app", out output));
                Assert.Contains("ProcessOperation: 1 dll not invoked", output);
                Assert.Contains("welsadex_protocol.dll not instrumented !!!", output);
                Assert.DoesNotContain("instr.exe not instrumented", output);
            }
        }

        [Fact]
        public void Errors_MissingFileAndFailedLogon()
        {
            using (ToolRun run = new ToolRun())
            {
                string output;
                // A -dll path that does not exist fails the argument check with exit status 255,
                // which is how -1 reaches the parent.
                Assert.Equal(255, run.Run(Driver, "-k app1 -dll nosuch.dll", out output)); // -1
                Assert.Contains("arguments invalid", output);
                // This time the file exists, so the failure comes from logging on as the given
                // user.
                Assert.Equal(255, run.Run(Driver, "-k app1 -dll products/dotnet/bin/welsadex_protocol.dll -user nosuchuser -pwd x", out output));
                Assert.Contains("LogonUser failed", output);
            }
        }
    }
}

/*
 * Runs dotNETmodules against a live process and checks the XML it prints. Modules always sets
 * PROCESSOR_ARCHITECTURE to AMD64, so every run takes the listDLLs.exe path. Its return value is
 * ignored by every caller, so errors are judged from the XML alone.
 */
using System.Diagnostics;
using Xunit;

namespace Tools.Tests
{
    /// <summary>024 dotNETmodules: the .NET assemblies a process has loaded, as XML (64-bit path through listDLLs.exe).</summary>
    public class ModulesTests
    {
        private static int Modules(ToolRun run, string args, out string output)
        {
            // The two nulls leave the input and the following argument unset, ahead of the
            // environment pair.
            return run.Run("products/dotnet/bin/dotNETmodules.exe", args, out output, null, null, "PROCESSOR_ARCHITECTURE", "AMD64");
        }

        [Fact]
        public void Pid_ListsTheAssembliesOfAProcessWithItsUser_AndFiltersModules()
        {
            using (ToolRun run = new ToolRun())
            {
                // the access client waits for Enter when it gets no arguments
                Process app = run.Start("products/dotnet/bin/elnovan.exe", "");
                // Once this line is printed the client is running and blocked on input, so it
                // stays alive for both listings.
                run.WaitForOutput(app, "Got no arguments");
                string output;
                // With /c the output also carries class names, such as CollectorAccess.
                Modules(run, "/pid " + app.Id + " /c", out output);
                // Passing the output as the message shows the whole listing when the pid is
                // missing.
                Assert.True(output.Contains("<process pid=\"" + app.Id + "\""), output);
                Assert.Contains("<module name=\"elnovan.exe\">", output);
                Assert.Contains("<class>CollectorAccess</class>", output);
                Assert.Contains("<module name=\"welsadex_protocol.dll\">", output);
                Assert.Contains("<user>", output);

                // Names after /fi, wildcards included, are left out of the listing, while other
                // modules such as elnovan.exe remain.
                Modules(run, "/pid " + app.Id + " /fi welsadex_* mscorlib.dll", out output);
                Assert.True(output.Contains("<module name=\"elnovan.exe\">"), output);
                Assert.DoesNotContain("welsadex_protocol.dll", output);
                Assert.DoesNotContain("mscorlib.dll", output);
            }
        }

        [Fact]
        public void Errors_UnknownProcessAndMissingLister()
        {
            using (ToolRun run = new ToolRun())
            {
                string output;
                Modules(run, "/pid 999999", out output);
                Assert.Contains("<errMsg>Process 999999 not found</errMsg>", output);
                System.IO.File.Delete(run.PathOf("products/dotnet/install/listDLLs.exe"));
                // This test process is alive, so the failure here comes from the deleted lister
                // and not from the pid.
                Modules(run, "/pid " + Process.GetCurrentProcess().Id, out output);
                Assert.Contains("<errCode>1</errCode>", output);
                Assert.Contains("listDLLs.exe not found", output);
            }
        }
    }
}

/*
 * Checks that ReflectorLauncher lists in Reflector.cfg only the newest .org copy of each file
 * under the instr cache, then starts Reflector.exe. KillReflector finds that Reflector by its
 * command line and a working directory (resolved by ReadLink) equal to the tools folder, and kills
 * it. Only then can the launcher's exit, output and cfg be checked.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Tools.Tests
{
    /// <summary>043 ReflectorLauncher: the newest original (.org) of each instrumented file, Reflector.cfg, Reflector.exe.</summary>
    public class ReflectorLauncherTests
    {
        [Fact]
        public void Launcher_WritesTheNewestOriginalsToTheCfgAndStartsReflector()
        {
            using (ToolRun run = new ToolRun())
            {
                string cache = run.PathOf("products/dotnet/cache/instr/");
                Directory.CreateDirectory(cache + "app1");
                Directory.CreateDirectory(cache + "app2");
                File.Copy(run.PathOf("products/dotnet/bin/welsadex_protocol.dll"), cache + "app1/welsadex_protocol.dll.org");
                File.Copy(run.PathOf("products/dotnet/bin/welsadex_protocol.dll"), cache + "app2/welsadex_protocol.dll.org");
                // Dating app1's copy back a day makes app2's the newest welsadex_protocol.dll.org,
                // so only app2's copy should reach the cfg.
                File.SetLastWriteTime(cache + "app1/welsadex_protocol.dll.org", DateTime.Now.AddDays(-1));
                File.Copy(run.PathOf("products/dotnet/bin/instr.exe"), cache + "app1/instr.exe.org");
                string tools = run.PathOf("products/dotnet/utils/tools");
                // The launcher waits for Reflector.exe, which keeps the launcher's output streams, so only the launcher's own end is awaited
                var launcher = run.Start("products/dotnet/utils/tools/ReflectorLauncher.exe", "", tools);
                // Reflector must be found and killed before the launcher's exit is awaited.
                Assert.True(KillReflector(tools), "Reflector.exe was not started");
                Assert.True(launcher.WaitForExit(60000));
                Assert.Equal(0, launcher.ExitCode);
                Assert.DoesNotContain("Exception", run.Output(launcher));

                string[] cfg = File.ReadAllLines(Path.Combine(tools, "Reflector.cfg"));
                Assert.Equal("[AssemblyLoader]", cfg[3]);
                // Each entry is cut after "instr\" (six characters), e.g.
                // "...\instr\app2\welsadex_protocol.dll.org" gives
                // "app2\welsadex_protocol.dll.org"; sorting makes the check independent of the
                // order the launcher wrote them in.
                Assert.Equal(new[] { "app1\\instr.exe.org", "app2\\welsadex_protocol.dll.org" },
                    new[] { cfg[4], cfg[5] }.Select(l => l.Substring(l.IndexOf("instr\\") + 6)).OrderBy(l => l));
                // The blank line right after the two entries ends the list there.
                Assert.Equal("", cfg[6]);
            }
        }

        /// <summary>Ends the Reflector.exe started from the folder; false when none runs.</summary>
        private static bool KillReflector(string folder)
        {
            // Up to 50 scans, 200 ms apart (about ten seconds), for Reflector to appear.
            for (int tries = 0; tries < 50; tries++)
            {
                foreach (string proc in Directory.GetDirectories("/proc"))
                {
                    int pid;
                    // Only numeric /proc entries are processes.
                    if (!int.TryParse(Path.GetFileName(proc), out pid))
                        continue;
                    try
                    {
                        // Matching the working directory as well as the name picks the Reflector
                        // started from this run's tools folder, not one from another run.
                        if (File.ReadAllText(proc + "/cmdline").Contains("Reflector.exe")
                            && new DirectoryInfo(proc + "/cwd").FullName != null
                            && ReadLink(proc + "/cwd") == folder)
                        {
                            System.Diagnostics.Process.GetProcessById(pid).Kill();
                            return true;
                        }
                    }
                    catch (Exception) { }
                }
                Thread.Sleep(200);
            }
            return false;
        }

        private static string ReadLink(string link)
        {
            // /proc/<pid>/cwd is a symbolic link; readlink prints its target, trimmed of the
            // newline, for comparison with the folder.
            var info = new System.Diagnostics.ProcessStartInfo("readlink", link);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (var p = System.Diagnostics.Process.Start(info))
                return p.StandardOutput.ReadToEnd().Trim();
        }
    }
}

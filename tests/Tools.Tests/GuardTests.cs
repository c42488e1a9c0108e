using System;
using System.IO;
using Alvovio.APM.I4DotNet.Collector.Files;
using Alvovio.APM.I4DotNet.Collector.Utils;
using Xunit;

namespace Tools.Tests
{
    /// <summary>040 garrivel: the watchdog over the two collector processes.</summary>
    public class GuardTests
    {
        private const string Guard = "products/dotnet/bin/garrivel.exe";

        [Fact]
        public void Guard_KillsACollectorOverItsMemoryLimit()
        {
            using (ToolRun run = new ToolRun())
            {
                // a program that stays up (the access client waits for Enter) under the activity collector's name
                string bin = run.PathOf("products/dotnet/bin/");
                File.Copy(bin + "elnovan.exe", bin + "welsadex_dncol_act.exe", true);
                File.Copy(bin + "elnovan.exe.config", bin + "welsadex_dncol_act.exe.config", true);
                var collector = run.Start("products/dotnet/bin/welsadex_dncol_act.exe", "");
                run.WaitForOutput(collector, "Got no arguments");
                string config = run.PathOf("products/dotnet/config/Collector.xml");
                string output;

                Assert.Equal(0, run.Run(Guard, "-runonce -sleep 1", out output));
                Assert.False(collector.HasExited);

                // the guard looks the collector up by name on the whole machine, as on Windows: wait until ours is the only one
                AloneByName("welsadex_dncol_act.exe", collector.Id);
                File.WriteAllText(config, File.ReadAllText(config).Replace("<sampledepth>", "<max-memory-usage-threshold>1</max-memory-usage-threshold><sampledepth>"));
                Assert.Equal(255, run.Run(Guard, "-sleep 1", out output)); // -1
                Assert.True(collector.WaitForExit(10000));
                Assert.Contains("Main: Killing process welsadex_dncol_act.exe", File.ReadAllText(run.PathOf("logs/dotnet.collector.dncol_guard.log")));
            }
        }

        /// <summary>The stats collector's limits keep their defaults where Collector.xml leaves them out, as the shipped one does.</summary>
        [Fact]
        public void Guard_StatsCollectorLimitsKeepTheirDefaultsWhereCollectorXmlLeavesThemOut()
        {
            using (ToolRun run = new ToolRun())
            {
                CollectorXml.Init(run.Root, new LogWrapper(), "garrivel");
                CollectorXml.Load();
                Assert.Equal(100, CollectorXml.StatsMaxMemoryUsage);
                Assert.Equal(50, CollectorXml.StatsMaxCPU_Usage);
            }
        }

        private static void AloneByName(string exe, int pid)
        {
            for (int tries = 0; tries < 300; tries++)
            {
                bool alone = true;
                foreach (string proc in Directory.GetDirectories("/proc"))
                {
                    try
                    {
                        if (Path.GetFileName(proc) != pid.ToString() && File.ReadAllText(proc + "/cmdline").Contains(exe + "\0"))
                            alone = false;
                    }
                    catch (Exception) { }
                }
                if (alone)
                    return;
                System.Threading.Thread.Sleep(200);
            }
        }

        [Fact]
        public void Guard_EndsWithMinusOneOnAnUnknownArgument()
        {
            using (ToolRun run = new ToolRun())
            {
                string output;
                Assert.Equal(255, run.Run(Guard, "-bogus", out output)); // -1
            }
        }
    }
}

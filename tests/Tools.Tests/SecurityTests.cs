/*
 * Runs the security tool for three jobs: naming the owner of each process with a given name,
 * granting and checking full control on a file or folder, and listing IIS 6 application pool
 * identities from a metabase file. Each test builds what the tool inspects inside its own run,
 * except the owner test, which starts a real sleep process.
 */
using System;
using System.IO;
using Xunit;

namespace Tools.Tests
{
    /// <summary>025 welsadex_security: process owner, file and folder ACLs, IIS 6 pool identities.</summary>
    public class SecurityTests
    {
        private const string Security = "products/dotnet/bin/welsadex_security.exe";

        [Fact]
        public void Owner_PrintsTheAccountOfEachProcessOfTheName()
        {
            using (ToolRun run = new ToolRun())
            {
                // This gives the tool at least one process named sleep, owned by the current user.
                var sleeper = System.Diagnostics.Process.Start("sleep", "60");
                try
                {
                    string output;
                    Assert.Equal(0, run.Run(Security, "-owner sleep", out output));
                    Assert.Contains(Environment.MachineName + "\\" + Environment.UserName, output);
                }
                finally
                {
                    // Killed in finally so the sleep does not outlive a failing assertion.
                    sleeper.Kill();
                }
            }
        }

        [Fact]
        public void ModifyThenCheck_GrantsFullControlThatCheckFinds()
        {
            using (ToolRun run = new ToolRun())
            {
                Directory.CreateDirectory(run.PathOf("data"));
                File.WriteAllText(run.PathOf("data.txt"), "x");
                string output;
                // The check runs before any modify, so it shows the starting state; after the
                // modify the same check returns 0.
                Assert.Equal(255, run.Run(Security, "-check -dir data", out output)); // -1: nobody else has full control
                Assert.Equal(0, run.Run(Security, "-modify nobody -dir data", out output));
                Assert.Contains("ACL for directory data was set with full control privileges for user nobody", output);
                Assert.Equal(0, run.Run(Security, "-check -dir data", out output));
                Assert.Contains("user nobody has privileges", output);
                // Files use -file instead of -dir and get the same grant and the same form of
                // message.
                Assert.Equal(0, run.Run(Security, "-modify nobody -file data.txt", out output));
                Assert.Contains("ACL for file data.txt was set with full control privileges for user nobody", output);
            }
        }

        [Fact]
        public void DetectIis6_ListsEachPoolIdentity()
        {
            using (ToolRun run = new ToolRun())
            {
                Directory.CreateDirectory(run.PathOf("windows/system32/inetsrv"));
                File.WriteAllText(run.PathOf("windows/system32/inetsrv/MetaBase.xml"),
                    "<configuration xmlns=\"urn:microsoft-catalog:XML_Metabase_V64_0\"><MBProperty>"
                    + "<IIsApplicationPools Location=\"/LM/W3SVC/AppPools\" AppPoolIdentityType=\"2\"/>"
                    + "<IIsApplicationPool Location=\"/LM/W3SVC/AppPools/Default\"/>"
                    + "<IIsApplicationPool Location=\"/LM/W3SVC/AppPools/Shop\" AppPoolIdentityType=\"3\" WAMUserName=\"shopuser\"/>"
                    + "</MBProperty></configuration>");
                string output;
                // systemroot points at the run's windows folder so the tool reads this
                // MetaBase.xml; the exit code is not checked.
                run.Run(Security, "-detect iis6", out output, null, null, "systemroot", run.PathOf("windows"));
                Assert.Contains("AppPool /LM/W3SVC/AppPools/Default identity type 2 user name=NT AUTHORITY", output);
                Assert.Contains("AppPool /LM/W3SVC/AppPools/Shop identity type 3 user name=shopuser", output);
            }
        }
    }
}

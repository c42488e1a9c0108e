/*
 * Tests the four installer programs (PostInstall, the install handler, the uninstall handler and
 * the SQL handler) by running them against an I3Root and then checking what changed. Each test
 * builds its own I3Root and seeds it as needed: config files through Write or Instances, registry
 * values, environment variables, and a FocalPoint call. Run feeds the program newline-ended "key
 * value" lines on standard input, plus any extra arguments, and returns the exit code together
 * with the output text. Output lines start with "+": +OK, +FAIL, "+code:message" lines, and +PARAM
 * lines that fill that message's %NAME% placeholders. After each run the tests read back
 * instances.xml, instrumentation.xml, the per-instance folders, sql2005.xml, the registry and the
 * copied binaries.
 */
using System.IO;
using Xunit;

namespace Install.Tests
{
    /// <summary>The programs the installer runs for an instance: install, post-install, SQL Server, uninstall.</summary>
    public class InstanceTests
    {
        /// <summary>
        /// Paths are relative to the I3Root; each Run call takes one of these programs.
        /// </summary>
        private const string PostInstall = "products/dotnet/install/PostInstall.exe";
        private const string InstallHandler = "products/dotnet/install/welsadex_install_handler.exe";
        private const string UninstallHandler = "products/dotnet/install/welsadex_uninstall_handler.exe";
        private const string SqlHandler = "products/dotnet/install/welsadex_sql_handler.exe";

        [Fact]
        public void PostInstall_InstallAddsEachTypeAndRefusesASecondWebInstanceForAllSites()
        {
            I3Root i3 = new I3Root();
            string output;
            // An input type of "regular" is stored as type="general" in instances.xml, as the
            // assertions below check. A process-name given with a folder is split:
            // C:\apps\app1.exe becomes process="app1.exe" and path="C:\apps".
            Assert.Equal(0, i3.Run(PostInstall, "instance-id 1\ninstance-name APP1\nprocess-name C:\\apps\\app1.exe\ntype regular\ninstall-mode INSTALL\n", out output));
            Assert.Contains("+OK", output);
            // The application-pool-name Pool1 is stored as parameter="*Pool1*" on the web
            // instance.
            Assert.Equal(0, i3.Run(PostInstall, "instance-id 2\ninstance-name WEB1\nprocess-name w3wp.exe\ntype web\ninstall-mode INSTALL\napplication-pool-name Pool1\n", out output));
            // A SQL Server instance needs config/SQL1/sql2005.xml before its INSTALL; it is copied
            // from the template here, and PostInstall fills in its instance and database names.
            i3.Write("products/dotnet/config/SQL1/sql2005.xml", i3.Read("products/dotnet/utils/templates/sql2005.template.xml"));
            // db-names is a comma-separated list of entries. Only the part after the last
            // backslash is kept, so "Computer1:dbnames\dbnames\db1" becomes db-name db1.
            Assert.Equal(0, i3.Run(PostInstall, "instance-id 3\ninstance-name SQL1\nprocess-name sqlservr.exe\ntype sql-server\ninstall-mode INSTALL\n"
                + "sql-server-instance-name srv1\\INST2\ndb-names Computer1:dbnames\\dbnames\\db1,Computer1:dbnames\\dbnames\\db2\n", out output));

            string instances = i3.Read("products/dotnet/config/instances.xml");
            Assert.Contains("name=\"APP1\" id=\"1\" process=\"app1.exe\" path=\"C:\\apps\" type=\"general\"", instances);
            Assert.Contains("name=\"WEB1\" id=\"2\" process=\"w3wp.exe\" type=\"web\" parameter=\"*Pool1*\"", instances);
            string instrumentation = i3.Read("products/dotnet/config/instrumentation.xml");
            Assert.Contains("<dll name=\"app1.exe\" />", instrumentation);
            Assert.Contains("<name>System.Web.UI.Page</name>", instrumentation);
            Assert.Contains("<instance name=\"SQL1\" tracker=\"TrackerSQL\">", instrumentation);
            // After the installs, instrumentation.xml holds none of the template's "dummy"
            // content, and a .bak copy has been written beside it.
            Assert.DoesNotContain("dummy", instrumentation);
            Assert.True(File.Exists(i3.PathOf("products/dotnet/config/instrumentation.xml.bak")));
            string sql = i3.Read("products/dotnet/config/SQL1/sql2005.xml");
            Assert.Contains("<sql-instance-name>srv1\\INST2</sql-instance-name>", sql);
            Assert.Contains("<db-name>db1</db-name><db-name>db2</db-name>", sql);

            // A web instance without a pool would monitor all the sites that WEB1 already monitors.
            Assert.Equal(1, i3.Run(PostInstall, "instance-id 4\ninstance-name WEB2\nprocess-name w3wp.exe\ntype web\ninstall-mode INSTALL\n", out output));
            // A failure gives exit code 1 and a numbered message line instead of +OK.
            Assert.Contains("+24040:Unable to add instance to Instances.xml.", output);
        }

        [Fact]
        public void PostInstall_EditReplacesAChangedProcessAndUpdatesSqlSettings()
        {
            I3Root i3 = new I3Root();
            // Instances seeds instances.xml with these instance elements, so EDIT has existing
            // entries to change.
            i3.Instances("<instance name=\"APP1\" id=\"1\" process=\"old.exe\" type=\"general\"/>"
                + "<instance name=\"SQL1\" id=\"3\" process=\"sqlservr.exe\" type=\"sql-server\"/>");
            i3.Write("products/dotnet/config/SQL1/sql2005.xml", "<sql2005><sql-instance-name>a</sql-instance-name><db-names><db-name>x</db-name></db-names></sql2005>");
            string output;
            // EDIT matches on instance-id 1 and replaces the process, so no old.exe is left
            // anywhere in the file.
            Assert.Equal(0, i3.Run(PostInstall, "instance-id 1\ninstance-name APP1\nprocess-name new.exe\ntype general\ninstall-mode EDIT\n", out output));
            Assert.Contains("+OK", output);
            string instances = i3.Read("products/dotnet/config/instances.xml");
            Assert.Contains("process=\"new.exe\"", instances);
            Assert.DoesNotContain("old.exe", instances);

            // The "DOM/user:" prefix is dropped like "Computer1:" is, so "DOM/user:dbnames\sales"
            // yields sales. The file's previous values a and x are replaced.
            Assert.Equal(0, i3.Run(PostInstall, "instance-id 3\ninstance-name SQL1\nprocess-name sqlservr.exe\ntype sql-server\ninstall-mode EDIT\n"
                + "sql-server-instance-name b\ndb-names DOM/user:dbnames\\sales\n", out output));
            Assert.Contains("<sql-instance-name>b</sql-instance-name>", i3.Read("products/dotnet/config/SQL1/sql2005.xml"));
            Assert.Contains("<db-name>sales</db-name>", i3.Read("products/dotnet/config/SQL1/sql2005.xml"));

            // Without its sql2005.xml the SQL Server instance cannot be updated.
            File.Delete(i3.PathOf("products/dotnet/config/SQL1/sql2005.xml"));
            // This EDIT gives no sql-server-instance-name or db-names, and the missing file alone
            // causes exit 1 with 24098.
            Assert.Equal(1, i3.Run(PostInstall, "instance-id 3\ninstance-name SQL1\nprocess-name sqlservr.exe\ntype sql-server\ninstall-mode EDIT\n", out output));
            Assert.Contains("+24098:", output);
        }

        [Fact]
        public void PostInstall_KeepsDatabasesGivenWithoutAPrefix()
        {
            I3Root i3 = new I3Root();
            // Only the SQL instance is installed, on a root with no other instances.
            i3.Write("products/dotnet/config/SQL1/sql2005.xml", i3.Read("products/dotnet/utils/templates/sql2005.template.xml"));
            string output;
            // Entries with no "name:" prefix reduce the same way: "dbnames\db1" gives db1.
            Assert.Equal(0, i3.Run(PostInstall, "instance-id 3\ninstance-name SQL1\nprocess-name sqlservr.exe\ntype sql-server\ninstall-mode INSTALL\n"
                + "sql-server-instance-name srv1\ndb-names dbnames\\db1,dbnames\\db2\n", out output));
            Assert.Contains("<db-name>db1</db-name><db-name>db2</db-name>", i3.Read("products/dotnet/config/SQL1/sql2005.xml"));
        }

        [Fact]
        public void InstallHandler_FirstInstanceInstallsTheCollector()
        {
            I3Root i3 = new I3Root();
            i3.FocalPoint("", "");
            // AMD64 makes the handler install the 64-bit variants; the fp_comm assembly-name
            // checks below depend on this setting.
            i3.Environment["PROCESSOR_ARCHITECTURE"] = "AMD64";
            string output;
            // home-dir is the I3Root itself, and that path turns up in the registry,
            // instrumenter.xml and welsadex_sts_init.xml.
            i3.Run(InstallHandler, "home-dir " + i3.Root + "\ninstance-name APP1\nprocess-name app1.exe\ntype regular\ninstall-mode INSTALL\nagents-amount 0\nssl-mode 0\n", out output);
            Assert.Equal("+OK", output.Trim());
            // The first instance puts injdn.dll in the system32 folder under Windir and names it
            // in AppInit_DLLs.
            Assert.True(File.Exists(Path.Combine(i3.Windir, "system32", "injdn.dll")));
            Assert.Equal("injdn.dll", i3.RegistryValue(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Windows", "AppInit_DLLs"));
            Assert.Equal(i3.Root, i3.RegistryValue(@"SOFTWARE\Precise", "Net_Precise_Path"));
            Assert.Contains("path=\"" + i3.Root + "\\products\\dotnet\\bin\\instr.exe\"", i3.Read("products/dotnet/config/instrumenter.xml"));
            Assert.Contains("-Dprecise.root=" + i3.Root + "<", i3.Read("products/dotnet/bin/welsadex_sts_init.xml"));
            Assert.True(File.Exists(i3.PathOf("products/dotnet/config/APP1/ActivityCollector.xml")));
            // 64-bit: the x64 welsadex_fp_comm takes the name, the other one is kept as welsadex_fp_comm32.exe.
            Assert.Equal("welsadex_fp_comm64", System.Reflection.AssemblyName.GetAssemblyName(i3.PathOf("products/dotnet/bin/welsadex_fp_comm.exe")).Name);
            Assert.Equal("welsadex_fp_comm", System.Reflection.AssemblyName.GetAssemblyName(i3.PathOf("products/dotnet/bin/welsadex_fp_comm32.exe")).Name);

            // The Focal Point must answer before anything is installed.
            File.Delete(i3.PathOf("infra/fp_store.xml"));
            // This run has no process-name or install-mode. The 24025 failure comes before any
            // per-instance folder is made, so APP2 has no config directory.
            i3.Run(InstallHandler, "home-dir " + i3.Root + "\ninstance-name APP2\ntype regular\nagents-amount 1\nssl-mode 0\n", out output);
            Assert.Contains("+24025:Unable to communicate with #TP# #FP#.", output);
            Assert.False(Directory.Exists(i3.PathOf("products/dotnet/config/APP2")));
        }

        [Fact]
        public void InstallHandler_SqlServerInstanceReportsTheConnectionFailure()
        {
            I3Root i3 = new I3Root();
            string output;
            // db-names here uses "dbnames=" entries joined by "||", unlike PostInstall's comma
            // list. localhost,1 is a server the handler cannot reach.
            i3.Run(InstallHandler, "home-dir " + i3.Root + "\ninstance-name SQL1\nprocess-name sqlservr.exe\ntype sql-server\ninstall-mode INSTALL\n"
                + "agents-amount 1\nssl-mode 1\nsql-server-instance-name localhost,1\nuserid sa\npassword pwd\ndb-names dbnames=db1||dbnames=db2\n", out output);
            // The whole output is checked: +FAIL, then the code line with %REASON%, then the
            // +PARAM line that fills it.
            Assert.Equal("+FAIL\n+24020:General installation error - %REASON%.\n+PARAM REASON=Error connecting to sql server", output.Trim());
        }

        [Fact]
        public void InstallHandler_ActionItemsAskToReplaceADifferentInjdn()
        {
            I3Root i3 = new I3Root();
            // The system32 injdn.dll now differs in content from the shipped one, which is what
            // leads to the replace items.
            File.WriteAllText(Path.Combine(i3.Windir, "system32", "injdn.dll"), "an older injdn.dll");
            i3.Environment["PROCESSOR_ARCHITECTURE"] = "AMD64";
            string output;
            // The extra -action_items argument makes the handler list what must be done, each item
            // a code line followed by its +PARAM lines, rather than report +OK.
            i3.Run(InstallHandler, "instance-name APP1\ntype regular\n", out output, "-action_items");
            Assert.Contains("+24157:Restart the %INSTANCE% instance (the .NET application).\n+PARAM INSTANCE=APP1", output);
            Assert.Contains("+PARAM FILE1=products\\dotnet\\install\\welsadex_injector.exe -remove", output);
            // On AMD64 both injectors appear with -remove, and the x64 one is also listed with
            // -install.
            Assert.Contains("+PARAM FILE1=products\\dotnet\\install\\welsadex_injector_x64.exe -remove\n+PARAM FILE2=products\\dotnet\\install\\welsadex_injector_x64.exe -install", output);
            Assert.DoesNotContain("+OK", output);
        }

        [Fact]
        public void UninstallHandler_RemovesTheInstanceAndRefreshesTheCollector()
        {
            I3Root i3 = new I3Root();
            i3.FocalPoint("", "");
            i3.Instances("<instance name=\"APP1\" id=\"1\" process=\"app1.exe\" type=\"general\"/><instance name=\"APP2\" id=\"2\" process=\"app2.exe\" type=\"general\"/>");
            // Both instances are listed, so removing APP1 leaves APP2 in place and the removal can
            // be checked by absence.
            i3.Write("products/dotnet/config/instrumentation.xml", "<instrumentation><instances><instance name=\"APP1\"/><instance name=\"APP2\"/></instances></instrumentation>");
            i3.Write("products/dotnet/config/APP1/ActivityCollector.xml", "<activity-collector/>");
            string output;
            Assert.Equal(0, i3.Run(UninstallHandler, "home-dir " + i3.Root + "\ninstance-name APP1\ntype regular\nagents-amount 1\nssl-mode 0\n", out output));
            Assert.Equal("+OK", output.Trim());
            Assert.DoesNotContain("APP1", i3.Read("products/dotnet/config/instances.xml"));
            Assert.DoesNotContain("APP1", i3.Read("products/dotnet/config/instrumentation.xml"));
            // The backup holds instrumentation.xml as it was before APP1 was removed.
            Assert.Contains("APP1", i3.Read("products/dotnet/config/instrumentation.xml.bak"));
            Assert.False(Directory.Exists(i3.PathOf("products/dotnet/config/APP1")));

            // A Focal Point that does not answer is reported, and the local files are still cleaned.
            File.Delete(i3.PathOf("infra/fp_store.xml"));
            // No agents-amount line is given, and the Focal Point store was deleted above.
            i3.Run(UninstallHandler, "home-dir " + i3.Root + "\ninstance-name APP2\ntype regular\nssl-mode 0\n", out output);
            Assert.Contains("+FAIL\n+24025:", output);
            // Although the run reports +FAIL, APP2 is still gone from instances.xml.
            Assert.DoesNotContain("APP2", i3.Read("products/dotnet/config/instances.xml"));
        }

        [Fact]
        public void UninstallHandler_ActionItemsOfTheLastSqlServerInstance()
        {
            I3Root i3 = new I3Root();
            // The value is seeded so the last-instance action items can be seen to delete it, with
            // no "Cannot set registry" output.
            i3.Registry(@"SOFTWARE\Precise", "Net_Precise_Path", i3.Root);
            string output;
            // With agents-amount 0 and a sql-server type, the items cover restarting the SQL
            // Server instance, running welsadex_sql_handler.exe and the last-instance cleanup.
            Assert.Equal(0, i3.Run(UninstallHandler, "instance-name SQL1\ntype sql-server\nagents-amount 0\nssl-mode 1\nsql-server-instance-name srv1\\INST2\n", out output, "-action_items"));
            Assert.Contains("+24162:Restart the SQL Server instance %SQL_INSTANCE%.\n+PARAM SQL_INSTANCE=srv1\\INST2", output);
            Assert.Contains("+PARAM FILE=products\\dotnet\\install\\welsadex_sql_handler.exe", output);
            Assert.Contains("+24160:You have uninstalled the last instance", output);
            Assert.Contains("+PARAM FILE3=products\\dotnet\\install\\welsadex_ungac_all.bat", output);
            Assert.DoesNotContain("Cannot set registry", output);
            Assert.Null(i3.RegistryValue(@"SOFTWARE\Precise", "Net_Precise_Path"));
        }

        [Fact]
        public void SqlHandler_ReinstallAndUninstallReachTheServer()
        {
            I3Root i3 = new I3Root();
            i3.Instances("<instance name=\"SQL1\" id=\"3\" process=\"sqlservr.exe\" type=\"sql-server\"/>");
            // sql2005.xml points at localhost,1, and the -r failure message names that server.
            i3.Write("products/dotnet/config/SQL1/sql2005.xml", "<sql2005><sql-instance-name>localhost,1</sql-instance-name><db-names><db-name>db1</db-name></db-names></sql2005>");
            string output;
            // The exit code is read back as 255, and stdin carries the user and then the password.
            // -r names the instance, whose server comes from its sql2005.xml, while -u names the
            // server directly.
            Assert.Equal(255, i3.Run(SqlHandler, "sa\npwd\n", out output, "-r", "SQL1")); // -1
            Assert.Contains("+FAIL\n+24020:General installation error - %REASON%.\n+PARAM REASON=Error connecting to sql server localhost,1", output);
            Assert.Equal(255, i3.Run(SqlHandler, "sa\npwd\n", out output, "-u", "localhost,1")); // -1
            Assert.Contains("+PARAM REASON=Error connecting to sql server localhost,1", output);

            // An unknown instance, and an instance without its sql2005.xml, stop before any connection.
            i3.Run(SqlHandler, "", out output, "-r", "NOPE");
            Assert.Contains("Instance NOPE does not exists in instances.xml!", output);
            File.Delete(i3.PathOf("products/dotnet/config/SQL1/sql2005.xml"));
            // With the file deleted, -r fails with 24098 and FILE=sql2005.xml before any
            // connection is tried.
            i3.Run(SqlHandler, "sa\npwd\n", out output, "-r", "SQL1");
            Assert.Contains("+24098:Error updating/reading SQL 2005 configuration file %FILE% for instance %INSTANCE%.\n+PARAM FILE=sql2005.xml", output);
        }
    }
}

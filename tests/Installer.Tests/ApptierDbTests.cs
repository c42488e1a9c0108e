using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using com.precise.shared.i3WizardFramework;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// The storage, db2, sql (SQL Server) and sybase apptier wizards, each run in a child process (FormRun) from its
    /// debug command line against the GUI server stand-in with this machine's agent added as localhost: the values
    /// typed reach the server, whose summary the wizard shows; the properties step's rules keep the wizard on the step.
    /// </summary>
    public class ApptierDbTests
    {
        [Fact]
        public void StorageInstallOffersTheTypesOfTheStoragesSetUpAndEndsAtTheFinish()
        {
            string output = Db("DbStorage", "install", "ST", new[] { "ST", "collector-server-machine-name", "127.0.0.1", "storage-type", "EMC" });
            Assert.Contains("server required: stayed", output);
            Assert.Contains("storage-type\tEMC", output);
            Assert.Contains("collector-server-machine-name\tlocalhost", output);
            Assert.Contains("apptier-advanced-open", output);
            Assert.Contains("at the finish", output);
        }

        [Fact]
        public void Db2InstallRefusesAPortOutOfRangeAndSendsTheTypedValues()
        {
            string output = Db("DbDb2", "install", "UD", new[] { "UD", "collector-server-machine-name", "localhost", "db2-instance", "DB2A", "db2-database", "D1",
                "db2-partition", "0", "db2-port", "50000", "db2-user", "u1", "instance-name", "DB2A/D1" });
            Assert.Contains("port 70000: stayed", output);
            Assert.Contains("db2-database\tSAMPLE", output);
            Assert.Contains("db2-instance\tDB2A", output);
            Assert.Contains("db2-port\t50001", output);
            Assert.Contains("db2-user\tdb2inst1", output);
        }

        [Fact]
        public void Db2EditBringsThePortOfTheInstanceChosen()
        {
            string output = Db("DbDb2Edit", "edit", "UD", new[] { "UD", "collector-server-machine-name", "localhost", "db2-instance", "DB2B", "db2-database", "D2",
                "db2-port", "50010", "db2-user", "u2", "instance-name", "DB2B/D2" },
                "collector-server-machine-name", "localhost", "db2-instance", "DB2A", "db2-database", "D1", "db2-partition", "0", "db2-port", "50000", "db2-user", "u1",
                "instance-name", "DB2A/D1", "db2-tablespace", "TS1", "db2-tablespace-container", "/db2/ts1");
            Assert.Contains("port of DB2B: 50010", output);
            Assert.Contains("setup-mode\tedit", output);
            Assert.Contains("db2-instance\tDB2B", output);
            Assert.Contains("apptier-set-advanced", output);
        }

        [Fact]
        public void SqlServerWithWindowsAuthenticationNeedsTheOsAccount()
        {
            string output = Db("DbSql", "install", "SQ", null);
            Assert.Contains("os user required: stayed", output);
            Assert.Contains("instance-name\tSQL1", output);
            Assert.Contains("os-user\tsqlsvc", output);
            Assert.Contains("sqlserver-authentication\tnt", output);
            Assert.Contains("apptier-advanced-open", output);
        }

        [Fact]
        public void SybaseOnAServerWithoutAgentGoesThroughTheOsAuthentication()
        {
            string output = Db("DbSybase", "edit", "SY", null, "collector-server-machine-name", "localhost", "instance-server-machine-name", "syhost",
                "sybase-instance-name", "SYB1", "sybase-port", "5000", "sybase-i3-user", "sa");
            Assert.Contains("domain required: stayed", output);
            Assert.Contains("os-user\tsyuser", output);
            Assert.Contains("sybase-port\t5001", output);
            Assert.Contains("apptier-advanced", output);
        }

        [Fact]
        public void UninstallOfASybaseInstanceRemovesIt()
        {
            string output = Db("DbUninstall", "uninstall", "SY", null, "collector-server-machine-name", "localhost", "instance-server-machine-name", "localhost",
                "sybase-instance-name", "SYB1", "sybase-port", "5000", "sybase-i3-user", "sa");
            Assert.Contains("setup-mode\tuninstall", output);
            Assert.Contains("at the finish", output);
        }

        /// <summary>
        /// The stand-in with this machine's agent added as localhost, the instance set up before (when given) and, for an
        /// edit or uninstall, the instance the wizard opens; the action drives the wizard in a child process. Returns what
        /// the action printed, then the requests the stand-in received.
        /// </summary>
        private static string Db(string action, string mode, string technology, string[] before, params string[] nameValues)
        {
            using (Apptier run = new Apptier())
            {
                if (before != null) run.Setup(before[0], before.Skip(1).ToArray());
                string id = mode == "install" ? "" : run.Setup(technology, nameValues);
                string output = FormRun.Run(run.Installer, action, "debug", mode, "localhost", run.Servers.GuiPort.ToString(), mode == "install" ? "x" : technology, id, "en", "false");
                lock (run.Servers.Requests) return output.Replace("'", "\"") + "\n" + string.Join("\n", run.Servers.Requests);
            }
        }
    }

    /// <summary>The child process's actions of ApptierDbTests.</summary>
    public static partial class FormRun
    {
        private static void DbStorage()
        {
            APM_BaseWizard wizard = DbInstall("ST", "StepStorageProperties");
            // The server is required: Next keeps the step.
            MoreClick(wizard, "btnNext");
            Thread.Sleep(1000);
            Console.WriteLine("server required: " + (MoreAt(wizard, "StepStorageProperties") ? "stayed" : "went on"));
            MoreSelect(wizard, "cmbType", "EMC");
            MoreSelect(wizard, "cmbServers", "localhost");
            MoreAdvanced(wizard, "btnCancel");
            MoreNext(wizard, "StepSummary");
            DbFinish(wizard);
        }

        private static void DbDb2()
        {
            APM_BaseWizard wizard = DbInstall("UD", "StepDB2Properties");
            MoreSelect(wizard, "cmbServer", "localhost");
            // The instances set up on the server are offered; the instance chosen brings its databases.
            MoreSelect(wizard, "cmbInstance", "DB2A");
            MoreSelect(wizard, "cmbPartitionNum", "0");
            MoreType(wizard, "cmbDatabase", "SAMPLE");
            MoreType(wizard, "txtUser", "db2inst1");
            MoreType(wizard, "txtPassword", "pw");
            MoreType(wizard, "txtPort", "70000");
            // A port above 65535: a message, and the step stays.
            wizard.BeginInvoke(new Action(() => ((Button)wizard.Controls["btnNext"]).PerformClick()));
            Click(Find<Form>(f => f.GetType().Name == "frmMessage"), c => c is Button && "Ok".Equals(c.Tag));
            Thread.Sleep(500);
            Console.WriteLine("port 70000: " + (MoreAt(wizard, "StepDB2Properties") ? "stayed" : "went on"));
            MoreType(wizard, "txtPort", "50001");
            MoreNext(wizard, "StepSummary");
            DbFinish(wizard);
        }

        private static void DbDb2Edit()
        {
            APM_BaseWizard wizard = MoreWizard("StepDB2Properties");
            MoreType(wizard, "txtPassword", "pw");
            MoreAdvanced(wizard, "btnOk");
            MoreSelect(wizard, "cmbInstance", "DB2B");
            Wait(() => On(wizard, () => MoreControl(wizard, "txtPort").Text == "50010"), "the port of DB2B");
            Console.WriteLine("port of DB2B: " + On(wizard, () => MoreControl(wizard, "txtPort").Text));
            MoreNext(wizard, "StepSummary");
            MoreSummary(wizard);
        }

        private static void DbSql()
        {
            APM_BaseWizard wizard = DbInstall("SQ", "StepSQLServerProperties");
            MoreSelect(wizard, "cmbCollectorServer", "localhost");
            MoreType(wizard, "cmbInstance", "SQL1");
            MoreSelect(wizard, "cmbConnectUsing", "nt");
            // Windows authentication connects as an OS account: without one, Next keeps the step.
            MoreClick(wizard, "btnNext");
            Thread.Sleep(1000);
            Console.WriteLine("os user required: " + (MoreAt(wizard, "StepSQLServerProperties") ? "stayed" : "went on"));
            MoreType(wizard, "txtOsUser", "sqlsvc");
            MoreType(wizard, "txtOsPassword", "pw");
            MoreType(wizard, "txtOsDomain", "CORP");
            MoreAdvanced(wizard, "btnCancel");
            MoreNext(wizard, "StepSummary");
            DbFinish(wizard);
        }

        private static void DbSybase()
        {
            APM_BaseWizard wizard = MoreWizard("StepSybaseProperties");
            MoreType(wizard, "txtServerPort", "5001");
            MoreType(wizard, "txtPassword", "pw");
            MoreAdvanced(wizard, "btnOk");
            MoreNext(wizard, "BaseStepOsAuthentication");
            MoreType(wizard, "txtUser", "syuser");
            MoreType(wizard, "txtPassword", "pw");
            // The domain is required: Next keeps the step.
            MoreClick(wizard, "btnNext");
            Thread.Sleep(1000);
            Console.WriteLine("domain required: " + (MoreAt(wizard, "BaseStepOsAuthentication") ? "stayed" : "went on"));
            MoreType(wizard, "txtDomain", "CORP");
            MoreNext(wizard, "StepSummary");
            MoreSummary(wizard);
        }

        private static void DbUninstall()
        {
            APM_BaseWizard wizard = MoreWizard("StepUninstallProperties");
            MoreNext(wizard, "StepSummary");
            DbFinish(wizard);
        }

        /// <summary>The new-instance dialog takes the technology, App1 and a new tier; returns the wizard at its properties step.</summary>
        private static APM_BaseWizard DbInstall(string technology, string step)
        {
            Form tea = Find<Form>(f => f.GetType().Name == "dlgNewInstanceDefinition");
            Choose(tea, "cmbTechnology", technology);
            Choose(tea, "cmbEnvironment", "App1");
            // The tier is typed once the environment's tiers are listed (listing them empties the box).
            Wait(() =>
            {
                try
                {
                    On(tea, () => { ((PreciseCombo)tea.Controls.Find("cmbApptier", true)[0]).Text = "Tier1"; ((Button)tea.Controls.Find("btnOk", true)[0]).PerformClick(); });
                    Thread.Sleep(1000);
                    return !tea.IsHandleCreated || On(tea, () => !tea.Visible);
                }
                catch (InvalidOperationException)
                {
                    // The dialog's window is gone.
                    return true;
                }
            }, "the new-instance dialog to close");
            // The recommend step passes on by itself when the tier has nothing to recommend.
            APM_BaseWizard wizard = Find<APM_BaseWizard>(w => MoreAt(w, step) || MoreAt(w, "StepRecommend"));
            Thread.Sleep(1000);
            On(wizard, () => { if (MoreAt(wizard, "StepRecommend") && !wizard.NextEnabled) wizard.MoveNext(); });
            return MoreWizard(step);
        }

        /// <summary>Prints the summary the server sent, installs and prints the finish step, then closes the wizard (which ends the program).</summary>
        private static void DbFinish(APM_BaseWizard wizard)
        {
            Func<string> text = () => On(wizard, () => string.Concat(MoreControl(wizard, "i3Summary1").Controls.Find("txtSummary", true).Select(t => t.Text)));
            Wait(() => text() != "", "the summary");
            Console.WriteLine(text());
            On(wizard, () => ((Button)wizard.Controls["btnNext"]).PerformClick());
            Wait(() => MoreAt(wizard, "StepFinish") || MoreAt(wizard, "StepActionItems"), "the install");
            if (MoreAt(wizard, "StepActionItems")) MoreNext(wizard, "StepFinish");
            Console.WriteLine("at the finish");
            On(wizard, () => wizard.Close());
        }
    }
}

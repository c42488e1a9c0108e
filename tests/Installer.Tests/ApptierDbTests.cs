using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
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
            Assert.Contains("port of DB2A: 50000", output);
            Assert.Contains("port 70000: stayed", output);
            Assert.Contains("db2-database\tSAMPLE", output);
            Assert.Contains("db2-instance\tDB2A", output);
            Assert.Contains("db2-port\t50001", output);
            Assert.Contains("db2-user\tdb2inst1", output);
            Assert.Contains("apptier-get-advanced", output);
        }

        [Fact]
        public void Db2InstanceTypedOnAServerWithoutDb2OpensItsDatabaseAndPartition()
        {
            string output = Db("DbDb2Typed", "install", "UD", null);
            Assert.Contains("database and partition open: True", output);
            Assert.Contains("db2-port\t50002", output);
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
        public void SqlServerAdvancedAfterANextRefusedOpensItsDialog()
        {
            string output = Db("DbSqlAdvanced", "install", "SQ", null);
            Assert.Contains("os domain required: stayed", output);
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

        /// <summary>
        /// The stand-in with this machine's agent added as localhost, the instance set up before (when given) and, for an
        /// edit, the instance the wizard opens; the action drives the wizard in a child process. Returns what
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
            APM_BaseWizard wizard = InsTea("ST", "StepStorageProperties");
            // The server is required: Next keeps the step.
            InsClick(wizard, "btnNext");
            Thread.Sleep(1000);
            Console.WriteLine("server required: " + (InsAt(wizard, "StepStorageProperties") ? "stayed" : "went on"));
            InsSelect(wizard, "cmbType", "EMC");
            InsSelect(wizard, "cmbServers", "localhost");
            DbAdvanced(wizard, "btnCancel");
            InsNext(wizard, "StepSummary");
            InsSummary(wizard, true);
        }

        private static void DbDb2()
        {
            APM_BaseWizard wizard = InsTea("UD", "StepDB2Properties");
            InsSelect(wizard, "cmbServer", "localhost");
            // The instances set up on the server are offered; the instance chosen brings its databases.
            InsSelect(wizard, "cmbInstance", "DB2A");
            Console.WriteLine("port of DB2A: " + On(wizard, () => InsControl(wizard, "txtPort").Text));
            InsSelect(wizard, "cmbPartitionNum", "0");
            InsType(wizard, "cmbDatabase", "SAMPLE");
            InsType(wizard, "txtUser", "db2inst1");
            InsType(wizard, "txtPassword", "pw");
            DbAdvanced(wizard, "btnCancel");
            InsType(wizard, "txtPort", "70000");
            // A port above 65535: a message, and the step stays.
            wizard.BeginInvoke(new Action(() => ((Button)wizard.Controls["btnNext"]).PerformClick()));
            Click(Find<Form>(f => f.GetType().Name == "frmMessage"), c => c is Button && "Ok".Equals(c.Tag));
            Thread.Sleep(500);
            Console.WriteLine("port 70000: " + (InsAt(wizard, "StepDB2Properties") ? "stayed" : "went on"));
            InsType(wizard, "txtPort", "50001");
            InsNext(wizard, "StepSummary");
            InsSummary(wizard, true);
        }

        private static void DbDb2Typed()
        {
            APM_BaseWizard wizard = InsTea("UD", "StepDB2Properties");
            InsSelect(wizard, "cmbServer", "localhost");
            // No DB2 instance was set up there: the instance is typed, and with it its database, partition and port.
            Console.WriteLine("database and partition open: " + On(wizard, () => InsControl(wizard, "cmbDatabase").Enabled && InsControl(wizard, "cmbPartitionNum").Enabled));
            InsType(wizard, "cmbInstance", "DB2B");
            InsType(wizard, "cmbDatabase", "SAMPLE");
            InsType(wizard, "cmbPartitionNum", "0");
            InsType(wizard, "txtPort", "50002");
            InsType(wizard, "txtUser", "db2inst1");
            InsType(wizard, "txtPassword", "pw");
            InsNext(wizard, "StepSummary");
            InsSummary(wizard);
        }

        private static void DbSql()
        {
            APM_BaseWizard wizard = InsTea("SQ", "StepSQLServerProperties");
            InsSelect(wizard, "cmbCollectorServer", "localhost");
            InsType(wizard, "cmbInstance", "SQL1");
            InsSelect(wizard, "cmbConnectUsing", "nt");
            // Windows authentication connects as an OS account: without one, Next keeps the step.
            InsClick(wizard, "btnNext");
            Thread.Sleep(1000);
            Console.WriteLine("os user required: " + (InsAt(wizard, "StepSQLServerProperties") ? "stayed" : "went on"));
            InsType(wizard, "txtOsUser", "sqlsvc");
            InsType(wizard, "txtOsPassword", "pw");
            InsType(wizard, "txtOsDomain", "CORP");
            DbAdvanced(wizard, "btnCancel");
            InsNext(wizard, "StepSummary");
            InsSummary(wizard, true);
        }

        private static void DbSqlAdvanced()
        {
            APM_BaseWizard wizard = InsTea("SQ", "StepSQLServerProperties");
            InsSelect(wizard, "cmbCollectorServer", "localhost");
            InsType(wizard, "cmbInstance", "SQL1");
            InsSelect(wizard, "cmbConnectUsing", "nt");
            InsType(wizard, "txtOsUser", "sqlsvc");
            InsType(wizard, "txtOsPassword", "pw");
            // The OS account without its domain: Next keeps the step; with it, Advanced opens the dialog.
            InsClick(wizard, "btnNext");
            Thread.Sleep(1000);
            InsSettle(wizard);
            Console.WriteLine("os domain required: " + (InsAt(wizard, "StepSQLServerProperties") ? "stayed" : "went on"));
            InsType(wizard, "txtOsPassword", "pw");
            InsType(wizard, "txtOsDomain", "CORP");
            DbAdvanced(wizard, "btnCancel");
            InsNext(wizard, "StepSummary");
            InsSummary(wizard);
        }

        private static void DbSybase()
        {
            APM_BaseWizard wizard = InsWizard("StepSybaseProperties");
            InsType(wizard, "txtServerPort", "5001");
            InsType(wizard, "txtPassword", "pw");
            DbAdvanced(wizard, "btnOk");
            InsNext(wizard, "BaseStepOsAuthentication");
            InsType(wizard, "txtUser", "syuser");
            InsType(wizard, "txtPassword", "pw");
            // The domain is required: Next keeps the step.
            InsClick(wizard, "btnNext");
            Thread.Sleep(1000);
            Console.WriteLine("domain required: " + (InsAt(wizard, "BaseStepOsAuthentication") ? "stayed" : "went on"));
            InsType(wizard, "txtDomain", "CORP");
            InsNext(wizard, "StepSummary");
            InsSummary(wizard);
        }

        // ---- the wizard's steps ----

        /// <summary>Opens the step's advanced dialog and closes it with the button (btnOk or btnCancel).</summary>
        private static void DbAdvanced(APM_BaseWizard wizard, string button)
        {
            InsClick(wizard, "btnAdvance");
            Form dialog = Find<Form>(f => f.GetType().Name.Contains("Advance") && f.Enabled);
            Click(dialog, button);
            Wait(() => On(wizard, () => dialog.IsDisposed || !dialog.Visible), "the advanced dialog to close");
            InsSettle(wizard);
        }
    }
}

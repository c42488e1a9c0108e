using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using com.precise.framework;
using com.precise.shared.BaseControls;
using com.precise.shared.i3WizardFramework;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// The framework installer started from a CD root (one argument) against the stand-in's basic agent on this
    /// machine's own name, driven in a child process (FormRun) as the wizard's close ends the program: the SQL Server
    /// PMDB on a manual Windows install, whose agent the user starts once its files are saved, through progress
    /// (the agent becomes the new FocalPoint and sets up the framework), the licence step and finish; the Oracle PMDB
    /// on a manual Unix install, whose agent of the flavour chosen is saved the same way; and the Oracle PMDB with its
    /// schema and tablespaces dialog on an agent already running, whose licence is refused. The automatic
    /// methods install the agent on the test servers' 127.0.0.1 (TargetStepsTests): Windows through cppi as apmwin, with
    /// SQL Server on Windows authentication and the SQL advanced dialog; Unix over SSH as apmtest, with the Unix advanced
    /// dialog and Oracle on a manual schema, the action item the framework setup leaves.
    /// </summary>
    public class FrameworkCdTests
    {
        [Fact]
        public void CdSqlServerManualWindowsRunsToFinish()
        {
            Installer installer = new Installer();
            string[] input;
            string framework = RunManual(installer, "CdSqlServerManualWindows", "psin_ba_WIN.exe", out input);
            XmlDocument setup = new XmlDocument();
            setup.Load(Path.Combine(input[4], "setup.xml"));
            Assert.Equal(input[1], setup.SelectSingleNode("//IN/port").InnerText);
            Assert.Equal(input[2], setup.SelectSingleNode("//tomcat-port").InnerText);
            Assert.Equal(input[3], setup.SelectSingleNode("//tomcat-shutdown-port").InnerText);
            Assert.Equal(input[0], setup.SelectSingleNode("//host-name").InnerText);
            Assert.Equal(File.ReadAllBytes(Path.Combine(installer.CdRoot, "I3", "distribution", "psin_ba_WIN.exe")), File.ReadAllBytes(Path.Combine(input[4], "psin_ba_WIN.exe")));
            // The agent became the FocalPoint, which set up the framework on the PMDB typed in.
            foreach (string value in new[] { "dbms-type=mssql", "dbms-instance=SQL1", "dbms-database=pmdb", "dbms-dba-user=sa", @"dbms-data-path=C:\data", @"dbms-log-path=C:\log" })
                Assert.Contains(value, framework);
        }

        [Fact]
        public void CdOracleManualUnixRunsToFinish()
        {
            Installer installer = new Installer();
            string[] input;
            string framework = RunManual(installer, "CdOracleManualUnix", "psin_ba_Linux", out input);
            // The ports of the Unix advanced dialog.
            XmlDocument setup = new XmlDocument();
            setup.Load(Path.Combine(input[4], "setup.xml"));
            Assert.Equal(input[1], setup.SelectSingleNode("//IN/port").InnerText);
            Assert.Equal(input[2], setup.SelectSingleNode("//tomcat-port").InnerText);
            Assert.Equal(File.ReadAllBytes(Path.Combine(installer.CdRoot, "I3", "distribution", "psin_ba_Linux")), File.ReadAllBytes(Path.Combine(input[4], "psin_ba_Linux")));
            foreach (string value in new[] { "dbms-type=oracle", "dbms-tablespaces-folder=/u01/oradata" })
                Assert.Contains(value, framework);
        }

        /// <summary>
        /// Runs the child action of a manual install to Finish on what the user types (input: this machine's name, free
        /// listener, GUI and shutdown ports, the agent's folder); the user starts the agent once the CD's agent file named
        /// is saved in that folder. Returns the framework setup the agent, become the FocalPoint, printed.
        /// </summary>
        private static string RunManual(Installer installer, string action, string agentFile, out string[] input)
        {
            string host = Dns.GetHostName(), folder = Path.Combine(installer.Temp, "agent");
            string[] typed = input = new[] { host, Servers.FreePort().ToString(), Servers.FreePort().ToString(), Servers.FreePort().ToString(), folder };
            File.WriteAllLines(Path.Combine(installer.Temp, "input.txt"), typed);
            Servers agent = null;
            ManualResetEvent ended = new ManualResetEvent(false);
            Thread user = new Thread(() =>
            {
                while (!File.Exists(Path.Combine(folder, agentFile)))
                    if (ended.WaitOne(200)) return;
                agent = new Servers(installer.CdRoot, false, "-agent", host + ":" + typed[1]);
            });
            user.Start();
            try
            {
                Assert.Equal("Finish", FormRun.Run(installer, action, installer.CdRoot));
            }
            finally
            {
                ended.Set();
                user.Join();
                if (agent != null) agent.Dispose();
            }
            return agent.Requests.Find(line => line.StartsWith(typed[2] + " framework "));
        }

        [Fact]
        public void CdOracleWithTablespacesRunsToFinishAndTheLicenceIsRefused()
        {
            Installer installer = new Installer();
            string host = Dns.GetHostName();
            int agentPort = Servers.FreePort(), guiPort = Servers.FreePort(), shutdownPort = Servers.FreePort();
            string licence = Path.Combine(installer.Temp, "precise.lic");
            File.WriteAllText(licence, "licence");
            File.WriteAllLines(Path.Combine(installer.Temp, "input.txt"), new[] { host, agentPort.ToString(), guiPort.ToString(), shutdownPort.ToString(), licence });
            // The basic agent already runs on the server: the manual install goes straight on to the FocalPoint.
            using (Servers agent = new Servers(installer.CdRoot, false, "-agent", host + ":" + agentPort))
            {
                Assert.Equal("StepApplyLicense\nFinish", FormRun.Run(installer, "CdOracleWithTablespaces", installer.CdRoot));
                string framework = agent.Requests.Find(line => line.StartsWith(guiPort + " framework "));
                foreach (string value in new[] { "dbms-type=oracle", "dbms-server=" + host, "dbms-instance=ORCL", "dbms-port=1521", "dbms-dba-user=system",
                    "dbms-i3-user=PMDB_USER", @"dbms-tablespaces-folder=C:\oradata", "dbms-tablespace-temp-name=PMDB_TEMP",
                    "dbms-tablespace-temp-file=pmdb_temp.dbf", "dbms-use-bigfile-for-tablespaces=true" })
                    Assert.Contains(value, framework);
                Assert.True(agent.Received(guiPort + " in-license-simple apply-license"));
            }
        }

        [Fact]
        public void CdSqlServerWindowsAuthenticationAutomaticWindowsRunsToFinish()
        {
            Installer installer = new Installer();
            int agentPort = Servers.FreePort(), guiPort = Servers.FreePort(), shutdownPort = Servers.FreePort();
            string name = "t" + Guid.NewGuid().ToString("N").Substring(0, 8), folder = "/Temp/" + name;
            // The SQL Server instance the Windows account logs on to ("~" is how the detectors are told to use it).
            File.WriteAllText(Path.Combine(installer.Temp, "apm-databases.xml"), "<databases><sql-server instance='SQL1' user='~' password='~' edition='Enterprise Edition'"
                + " collation='Latin1_General_CS_AS' data-path='C:\\data' version='Microsoft SQL Server 2008 R2 (RTM) - 10.50.1600.1 (X64)'><database name='master' case-sensitive='true'/></sql-server></databases>");
            File.WriteAllLines(Path.Combine(installer.Temp, "input.txt"), new[] { @"C:\Temp\" + name, agentPort.ToString(), guiPort.ToString(), shutdownPort.ToString(), installer.Temp });
            try
            {
                Assert.Equal("Finish", FormRun.Run(installer, "CdSqlWindowsAuthentication", installer.CdRoot));
                // The agent was copied to the target over cppi and started there, became the FocalPoint and set up the framework.
                string framework = File.ReadAllLines(Path.Combine(folder, "agent.log")).First(line => line.StartsWith(guiPort + " framework "));
                foreach (string value in new[] { "dbms-type=mssql", "dbms-instance=SQL1", "dbms-database=pmdb", "dbms-use-win-authentication=true",
                    "server-machine-service-authentication-user-127.0.0.1=sqlsvc", "server-machine-service-authentication-domain-127.0.0.1=CORP",
                    "dbms-file-groups=PMDB_FG", "dbms-collation=Latin1_General_CS_AS", "dbms-data-size=300", "dbms-data-growth=20", "dbms-log-size=100", "dbms-log-growth=10" })
                    Assert.Contains(value, framework);
            }
            finally
            {
                CdEndAgent(folder);
            }
        }

        [Fact]
        public void CdOracleManualSchemaAutomaticUnixRunsThroughItsActionItemToFinish()
        {
            Installer installer = new Installer();
            int agentPort = Servers.FreePort(), guiPort = Servers.FreePort(), shutdownPort = Servers.FreePort();
            string folder = "/home/apmtest/t" + Guid.NewGuid().ToString("N").Substring(0, 8) + "/precise";
            File.WriteAllLines(Path.Combine(installer.Temp, "input.txt"), new[] { folder, agentPort.ToString(), guiPort.ToString(), shutdownPort.ToString(), installer.Temp });
            try
            {
                // (The program prints what the target's shell answers.)
                Assert.Equal("Finish", FormRun.Run(installer, "CdOracleManualSchemaUnix", installer.CdRoot).Split('\n').Last());
                // The listener bound to the server's address, as the Unix advanced dialog asked.
                Assert.Contains("<bind-listener-address>127.0.0.1</bind-listener-address>", File.ReadAllText(Path.Combine(folder, "setup.xml")));
                string framework = File.ReadAllLines(Path.Combine(folder, "agent.log")).First(line => line.StartsWith(guiPort + " framework "));
                foreach (string value in new[] { "dbms-type=oracle", "dbms-server=127.0.0.1", "dbms-instance=ORCL", "dbms-port=1521", "dbms-version=11g",
                    "dbms-i3-user=PMDB_USER", "dbms-tablespaces-folder=/u01/oradata" })
                    Assert.Contains(value, framework);
            }
            finally
            {
                CdEndAgent(folder);
                Directory.Delete(Path.GetDirectoryName(folder), true);
            }
        }

        /// <summary>Ends the agent started in the folder and removes the folder.</summary>
        internal static void CdEndAgent(string folder)
        {
            foreach (string process in Directory.GetDirectories("/proc"))
            {
                try
                {
                    if (File.ReadAllText(Path.Combine(process, "cmdline")).Contains(folder + "/")) System.Diagnostics.Process.GetProcessById(int.Parse(Path.GetFileName(process))).Kill();
                }
                catch (Exception)
                {
                    // Not a process, or one that ended.
                }
            }
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }
    }

    public static partial class FormRun
    {
        private static void CdOracleWithTablespaces()
        {
            string[] input = File.ReadAllLines(Path.Combine(Path.GetTempPath(), "input.txt"));
            APM_BaseWizard wizard = CdManual(input, true, false);
            CdOracle(wizard, input, @"C:\oradata");
            // The tablespaces dialog: the temporary tablespace, its file and bigfile tablespaces.
            AddServerTests.Post(wizard, () => AddServerTests.Find<Button>(wizard, "BtnAdvanced").PerformClick());
            Form advanced = AddServerTests.Wait(() => AddServerTests.OpenForm("FrmPwAdvancedOracle_tablespaces"));
            // Typed once the dialog shows the names it made from the schema user.
            Wait(() => On(advanced, () => AddServerTests.Find<PreciseCombo>(advanced, "I3ComboTempTablespace").Text) == "PMDB_USER_TMP", "the tablespace names");
            On(advanced, () => AddServerTests.Find<PreciseCombo>(advanced, "I3ComboTempTablespace").Text = "PMDB_TEMP");
            On(advanced, () => AddServerTests.Find<Control>(advanced, "I3EditDatafile").Text = "pmdb_temp.dbf");
            On(advanced, () => AddServerTests.Find<CheckBox>(advanced, "chkUseBigfile").Checked = true);
            // OK once the dialog shows what was typed.
            Wait(() => On(advanced, () => AddServerTests.Find<PreciseCombo>(advanced, "I3ComboTempTablespace").Text + " " + AddServerTests.Find<Control>(advanced, "I3EditDatafile").Text) == "PMDB_TEMP pmdb_temp.dbf", "the typed names");
            AddServerTests.Post(advanced, () => AddServerTests.Find<Button>(advanced, "btnOk").PerformClick());
            AddServerTests.Wait(() => AddServerTests.OpenForm("FrmPwAdvancedOracle_tablespaces") == null ? wizard : null);
            AddServerTests.Next(wizard, "StepSummary");
            AddServerTests.Next(wizard, "StepApplyLicense");
            // The licence is uploaded and refused: the step stays.
            On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditDir").Text = input[4]);
            AddServerTests.Post(wizard, () => AddServerTests.Find<Button>(wizard, "btnNext").PerformClick());
            AddServerTests.AnswerBox(wizard);
            Console.WriteLine(AddServerTests.CurrentStep(wizard));
            CdFinish(wizard);
        }

        /// <summary>From the EULA to the PMDB choice of a manual Windows or Unix install on the framework server and ports typed in.</summary>
        private static APM_BaseWizard CdManual(string[] input, bool agentListens, bool unix)
        {
            CdParameters();
            APM_BaseWizard wizard = Find<APM_BaseWizard>(w => w.Controls["lblStepTitle"].Text != "");
            Installer.On(wizard, () => AddServerTests.Find<RadioButton>(wizard, "RadioBtnAccept").Checked = true);
            AddServerTests.Next(wizard, "StepFramework");
            CdType(AddServerTests.Find<Control>(wizard, "I3ComboServerType"), unix ? "UNIX" : "Windows");
            On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditServerName").Text = input[0]);
            CdNext(wizard, unix ? "StepFrameworkUnixTemplate" : "StepFrameworkWindows");
            // The advanced dialog: the agent's listener and the new FocalPoint's GUI port.
            CdAdvanced(wizard, unix ? "FrmFrameworkAdvancedUnix" : "FrmFrameworkAdvancedWin", CdPorts(input));
            // The listener is checked at the new port: an agent there is told about.
            if (agentListens) AddServerTests.AnswerBox(wizard);
            On(wizard, () => AddServerTests.Find<RadioButton>(wizard, "RadioBtnManual").Checked = true);
            CdNext(wizard, "StepPWSelection");
            return wizard;
        }

        /// <summary>The Oracle PMDB of the framework server (input[0]) with the DBA login, and its schema with the tablespaces folder.</summary>
        private static void CdOracle(APM_BaseWizard wizard, string[] input, string folder)
        {
            On(wizard, () => AddServerTests.Find<RadioButton>(wizard, "RadioBtnOracle").Checked = true);
            CdNext(wizard, "StepOracle");
            PreciseCombo server = AddServerTests.Find<PreciseCombo>(wizard, "I3ComboServer");
            On(wizard, () => server.SelectedIndex = AddServerTests.IndexOf(server, input[0]));
            On(wizard, () => AddServerTests.Find<PreciseCombo>(wizard, "I3ComboSid").Text = "ORCL");
            On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditPort").Text = "1521");
            On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditUser").Text = "system");
            On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditPass").Text = "manager");
            CdNext(wizard, "StepOracleSchema");
            On(wizard, () => AddServerTests.Find<PreciseCombo>(wizard, "I3ComboUser").Text = "PMDB_USER");
            On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditPass").Text = "secret");
            On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditPassConfirm").Text = "secret");
            On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditDir").Text = folder);
        }

        /// <summary>
        /// The Oracle PMDB on a manual Unix install: the agent page's flavour and folder, its files saved, the agent
        /// the user starts answers Next.
        /// </summary>
        private static void CdOracleManualUnix()
        {
            string[] input = File.ReadAllLines(Path.Combine(Path.GetTempPath(), "input.txt"));
            APM_BaseWizard wizard = CdManual(input, false, true);
            CdOracle(wizard, input, "/u01/oradata");
            CdNext(wizard, "StepSummary");
            CdNext(wizard, "StepAgentUnix");
            CdType(AddServerTests.Find<Control>(wizard, "I3ComboFlavor"), "Linux");
            On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditDir").Text = input[4]);
            AddServerTests.Post(wizard, () => AddServerTests.Find<Button>(wizard, "I3BtnSaveFiles").PerformClick());
            AddServerTests.AnswerBox(wizard);
            Wait(() => StepProgress.checkListenerStatus(input[0], int.Parse(input[1])) != ListenerType.NO_LISTENER, "the agent");
            CdNext(wizard, "StepApplyLicense");
            CdFinish(wizard);
        }

        private static void CdSqlServerManualWindows()
        {
            string[] input = File.ReadAllLines(Path.Combine(Path.GetTempPath(), "input.txt"));
            APM_BaseWizard wizard = CdManual(input, false, false);
            On(wizard, () => AddServerTests.Find<RadioButton>(wizard, "RadioBtnSql").Checked = true);
            AddServerTests.Next(wizard, "StepSql");
            // The combos' Text is their own (typed into their text box), not the Control's.
            On(wizard, () => AddServerTests.Find<PreciseCombo>(wizard, "I3ComboInstance").Text = "SQL1");
            On(wizard, () => AddServerTests.Find<PreciseCombo>(wizard, "I3ComboDatabase").Text = "pmdb");
            On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditUser").Text = "sa");
            On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditPass").Text = "pass");
            On(wizard, () => AddServerTests.Find<Control>(wizard, "txtDataPath").Text = @"C:\data");
            On(wizard, () => AddServerTests.Find<Control>(wizard, "txtLogPath").Text = @"C:\log");
            AddServerTests.Next(wizard, "StepSummary");
            CdNext(wizard, "StepAgentWindows");
            On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditDir").Text = input[4]);
            AddServerTests.Post(wizard, () => AddServerTests.Find<Button>(wizard, "I3BtnSaveFiles").PerformClick());
            AddServerTests.AnswerBox(wizard);
            Wait(() => StepProgress.checkListenerStatus(input[0], int.Parse(input[1])) != ListenerType.NO_LISTENER, "the agent");
            CdNext(wizard, "StepApplyLicense");
            CdFinish(wizard);
        }

        /// <summary>Next, then waits for the step once its handlers are done: none is waiting in a DoEvents loop (TargetStepsTests).</summary>
        private static void CdNext(APM_BaseWizard wizard, string step)
        {
            AddServerTests.Post(wizard, () => AddServerTests.Find<Button>(wizard, "btnNext").PerformClick());
            Wait(() => AddServerTests.CurrentStep(wizard) == step && !On(wizard, () => Environment.StackTrace.Contains("DoEvents")), step);
        }

        /// <summary>
        /// From the EULA to the automatic method step of the OS given, for 127.0.0.1 (the test servers) after this machine
        /// was named (the framework server step refuses that address, TargetStepsTests), the folder (input[0]) typed in. The
        /// installer's tools are in its own folder and the detectors run here read the home folder input[4].
        /// </summary>
        private static APM_BaseWizard CdAutomatic(string[] input, string os, string step)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(folder, "036_comprecise"))) folder = Path.GetDirectoryName(folder.TrimEnd('/'));
            Environment.CurrentDirectory = com.precise.shared.utils.clsUtils.STARTUP_WORKING_DIR = Path.Combine(folder, "036_comprecise", "bin");
            Environment.SetEnvironmentVariable("HOME", input[4]);
            CdParameters();
            APM_BaseWizard wizard = Find<APM_BaseWizard>(w => w.Controls["lblStepTitle"].Text != "");
            On(wizard, () => AddServerTests.Find<RadioButton>(wizard, "RadioBtnAccept").Checked = true);
            AddServerTests.Next(wizard, "StepFramework");
            CdType(AddServerTests.Find<Control>(wizard, "I3ComboServerType"), os);
            CdType(AddServerTests.Find<Control>(wizard, "I3EditServerName"), Dns.GetHostName());
            CdNext(wizard, step);
            InstallParameters.FwServerName = "127.0.0.1";
            CdType(AddServerTests.Find<Control>(wizard, "I3EditDir"), input[0]);
            return wizard;
        }

        /// <summary>The advanced dialog of the method step: the agent's listener and the new FocalPoint's ports (input[1..3]).</summary>
        private static string[][] CdPorts(string[] input, params string[][] more)
        {
            return new[] { new[] { "I3EditListenerPort", input[1] }, new[] { "I3EditGuiPort", input[2] }, new[] { "I3EditShutDownPort", input[3] } }.Concat(more).ToArray();
        }

        /// <summary>
        /// Opens the dialog of the step's Advanced button, types the values in its boxes (again, until the dialog has loaded
        /// its own and shows them) and presses OK.
        /// </summary>
        private static void CdAdvanced(APM_BaseWizard wizard, string dialog, string[][] values)
        {
            AddServerTests.Post(wizard, () => AddServerTests.Find<Button>(wizard, "BtnAdvanced").PerformClick());
            Form advanced = AddServerTests.Wait(() => AddServerTests.OpenForm(dialog));
            Wait(() =>
            {
                foreach (string[] value in values) CdType(AddServerTests.Find<Control>(advanced, value[0]), value[1]);
                Thread.Sleep(500);
                return values.All(value => On(advanced, () => CdText(AddServerTests.Find<Control>(advanced, value[0]))) == value[1]);
            }, "the typed values");
            AddServerTests.Post(advanced, () => AddServerTests.Find<Button>(advanced, "btnOk").PerformClick());
            AddServerTests.Wait(() => AddServerTests.OpenForm(dialog) == null ? wizard : null);
        }

        /// <summary>What a box shows: a check box's state, a combo's own text (typed into its text box), another control's Text.</summary>
        private static string CdText(Control box)
        {
            if (box is CheckBox) return ((CheckBox)box).Checked.ToString();
            return box is PreciseCombo ? ((PreciseCombo)box).Text : box.Text;
        }

        /// <summary>Types the text in the box: a combo's item of that value is selected, a check box set.</summary>
        private static void CdType(Control box, string text)
        {
            PreciseCombo combo = box as PreciseCombo;
            On(box, () =>
            {
                if (box is CheckBox) ((CheckBox)box).Checked = bool.Parse(text);
                else if (combo == null) box.Text = text;
                else if (AddServerTests.IndexOf(combo, text) >= 0) combo.SelectedIndex = AddServerTests.IndexOf(combo, text);
                else combo.Text = text;
            });
        }

        /// <summary>
        /// Windows automatic on 127.0.0.1 as apmwin; the PMDB on SQL Server with Windows authentication, a new database
        /// whose file groups, sizes and collation the SQL advanced dialog sets; the login and version checked on this machine.
        /// </summary>
        private static void CdSqlWindowsAuthentication()
        {
            string[] input = File.ReadAllLines(Path.Combine(Path.GetTempPath(), "input.txt"));
            APM_BaseWizard wizard = CdAutomatic(input, "Windows", "StepFrameworkWindows");
            CdAdvanced(wizard, "FrmFrameworkAdvancedWin", CdPorts(input));
            On(wizard, () => AddServerTests.Find<RadioButton>(wizard, "RadioChangeCredentials").Checked = true);
            foreach (string[] value in new[] { new[] { "I3EditDomain", "." }, new[] { "I3EditUser", "apmwin" }, new[] { "I3EditPass", "apmtest1" } })
                CdType(AddServerTests.Find<Control>(wizard, value[0]), value[1]);
            CdNext(wizard, "StepPWSelection");
            On(wizard, () => AddServerTests.Find<RadioButton>(wizard, "RadioBtnSqlWinAuthentication").Checked = true);
            CdNext(wizard, "StepSqlWinAuthentication");
            foreach (string[] value in new[] { new[] { "I3ComboInstance", "SQL1" }, new[] { "I3ComboDatabase", "pmdb" }, new[] { "I3EditDomain", "CORP" },
                new[] { "I3EditUser", "sqlsvc" }, new[] { "I3EditPass", "pw" }, new[] { "txtDataPath", @"C:\data" }, new[] { "txtLogPath", @"C:\log" } })
                CdType(AddServerTests.Find<Control>(wizard, value[0]), value[1]);
            // A new database: its file groups, sizes and collation.
            CdAdvanced(wizard, "FrmPwAdvancedSql", new[] { new[] { "txtFileGroups", "PMDB_FG" }, new[] { "txtDataSize", "300" }, new[] { "txtDataGrowth", "20" },
                new[] { "txtLogSize", "100" }, new[] { "txtLogGrowth", "10" }, new[] { "cmbCollation", "Latin1_General_CS_AS" } });
            // Next checks the login and the version as the Windows account.
            CdNext(wizard, "StepSummary");
            AddServerTests.Post(wizard, () => AddServerTests.Find<Button>(wizard, "btnNext").PerformClick());
            AddServerTests.Wait(() => AddServerTests.CurrentStep(wizard) == "StepApplyLicense" ? wizard : null, 150);
            CdFinish(wizard);
        }

        /// <summary>
        /// Unix automatic on 127.0.0.1 as apmtest, the listener bound to that address (the Unix advanced dialog); the PMDB on
        /// Oracle with a manual schema (its advanced dialog), which the framework setup leaves as an action item.
        /// </summary>
        private static void CdOracleManualSchemaUnix()
        {
            string[] input = File.ReadAllLines(Path.Combine(Path.GetTempPath(), "input.txt"));
            APM_BaseWizard wizard = CdAutomatic(input, "UNIX", "StepFrameworkUnixTemplate");
            CdType(AddServerTests.Find<Control>(wizard, "I3EditUser"), "apmtest");
            CdType(AddServerTests.Find<Control>(wizard, "I3EditPass"), "apmtest1");
            CdAdvanced(wizard, "FrmFrameworkAdvancedUnix", CdPorts(input, new[] { "chkBindAddress", "True" }));
            CdNext(wizard, "StepPWSelection");
            On(wizard, () => AddServerTests.Find<RadioButton>(wizard, "RadioBtnOracle").Checked = true);
            CdNext(wizard, "StepOracle");
            foreach (string[] value in new[] { new[] { "I3ComboServer", "127.0.0.1" }, new[] { "I3ComboSid", "ORCL" }, new[] { "I3EditPort", "1521" } })
                CdType(AddServerTests.Find<Control>(wizard, value[0]), value[1]);
            // The schema is made by hand: the DBA login is not asked for.
            CdAdvanced(wizard, "FrmPwAdvancedOracle_manualSchema", new[] { new[] { "chkManualSchema", "True" }, new[] { "chkUsePartition", "True" }, new[] { "comboDbVersion", "11g" } });
            CdNext(wizard, "StepOracleSchema");
            foreach (string[] value in new[] { new[] { "I3ComboUser", "PMDB_USER" }, new[] { "I3EditPass", "secret" }, new[] { "I3EditPassConfirm", "secret" }, new[] { "I3EditDir", "/u01/oradata" } })
                CdType(AddServerTests.Find<Control>(wizard, value[0]), value[1]);
            CdNext(wizard, "StepSummary");
            AddServerTests.Post(wizard, () => AddServerTests.Find<Button>(wizard, "btnNext").PerformClick());
            AddServerTests.Wait(() => AddServerTests.CurrentStep(wizard) == "StepUninstallActionItems" ? wizard : null, 150);
            // The item is checked and marked performed: none is left, the step goes on by itself.
            CheckBox item = AddServerTests.Wait(() => On(wizard, () => wizard.Controls.Find("ucChkBox", true).FirstOrDefault() as CheckBox));
            On(wizard, () => item.Checked = true);
            Button performed = AddServerTests.Find<Button>(wizard, "btnPerformed");
            AddServerTests.Wait(() => On(wizard, () => performed.Visible && performed.Enabled) ? performed : null);
            AddServerTests.Post(wizard, () => performed.PerformClick());
            AddServerTests.WaitStep(wizard, "StepApplyLicense");
            CdFinish(wizard);
        }

        /// <summary>The licence later, then Finish without launching the GUI.</summary>
        private static void CdFinish(APM_BaseWizard wizard)
        {
            On(wizard, () => AddServerTests.Find<RadioButton>(wizard, "RadioBtnLater").Checked = true);
            AddServerTests.Next(wizard, "StepFinish");
            Console.WriteLine("Finish");
            On(wizard, () => AddServerTests.Find<CheckBox>(wizard, "chkLaunch").Checked = false);
            AddServerTests.Post(wizard, () => AddServerTests.Find<Button>(wizard, "btnNext").PerformClick());
        }

        /// <summary>parameters.xml is read beside the program (Application.StartupPath), here the C# shell's folder: the program's own file is loaded in its place.</summary>
        private static void CdParameters()
        {
            FwParameters parameters = (FwParameters)FormatterServices.GetUninitializedObject(typeof(FwParameters));
            Hashtable values = new Hashtable();
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(Environment.CurrentDirectory, "parameters.xml"));
            foreach (XmlNode node in doc.DocumentElement.ChildNodes) values[node.Name] = node.InnerText;
            typeof(FwParameters).GetField("m_parameters", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(parameters, values);
            typeof(FwParameters).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, parameters);
        }
    }
}

using System;
using System.Collections;
using System.IO;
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
    /// (the agent becomes the new FocalPoint and sets up the framework), the licence step and finish; and the Oracle
    /// PMDB with its schema and tablespaces dialog on an agent already running, whose licence is refused.
    /// </summary>
    public class FrameworkCdTests
    {
        [Fact]
        public void CdSqlServerManualWindowsRunsToFinish()
        {
            Installer installer = new Installer();
            string host = Dns.GetHostName();
            int agentPort = Servers.FreePort(), guiPort = Servers.FreePort(), shutdownPort = Servers.FreePort();
            string folder = Path.Combine(installer.Temp, "agent");
            File.WriteAllText(Path.Combine(installer.CdRoot, "I3", "distribution", "psin_ba_WIN.exe"), "agent");
            // What the user types in the wizard.
            File.WriteAllLines(Path.Combine(installer.Temp, "input.txt"), new[] { host, agentPort.ToString(), guiPort.ToString(), shutdownPort.ToString(), folder });
            Servers agent = null;
            ManualResetEvent ended = new ManualResetEvent(false);
            // The user starts the agent on the server once its files are saved.
            Thread user = new Thread(() =>
            {
                while (!File.Exists(Path.Combine(folder, "psin_ba_WIN.exe")))
                    if (ended.WaitOne(200)) return;
                agent = new Servers(installer.CdRoot, false, "-agent", host + ":" + agentPort);
            });
            user.Start();
            try
            {
                Assert.Equal("Finish", FormRun.Run(installer, "CdSqlServerManualWindows", installer.CdRoot));
            }
            finally
            {
                ended.Set();
                user.Join();
                if (agent != null) agent.Dispose();
            }
            XmlDocument setup = new XmlDocument();
            setup.Load(Path.Combine(folder, "setup.xml"));
            Assert.Equal(agentPort.ToString(), setup.SelectSingleNode("//IN/port").InnerText);
            Assert.Equal(guiPort.ToString(), setup.SelectSingleNode("//tomcat-port").InnerText);
            Assert.Equal(shutdownPort.ToString(), setup.SelectSingleNode("//tomcat-shutdown-port").InnerText);
            Assert.Equal(host, setup.SelectSingleNode("//host-name").InnerText);
            Assert.Equal("agent", File.ReadAllText(Path.Combine(folder, "psin_ba_WIN.exe")));
            // The agent became the FocalPoint, which set up the framework on the PMDB typed in.
            string framework = agent.Requests.Find(line => line.StartsWith(guiPort + " framework "));
            foreach (string value in new[] { "dbms-type=mssql", "dbms-instance=SQL1", "dbms-database=pmdb", "dbms-dba-user=sa", @"dbms-data-path=C:\data", @"dbms-log-path=C:\log" })
                Assert.Contains(value, framework);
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
    }

    public static partial class FormRun
    {
        private static void CdOracleWithTablespaces()
        {
            string[] input = File.ReadAllLines(Path.Combine(Path.GetTempPath(), "input.txt"));
            APM_BaseWizard wizard = CdWindowsManual(input, true);
            On(wizard, () => AddServerTests.Find<RadioButton>(wizard, "RadioBtnOracle").Checked = true);
            AddServerTests.Next(wizard, "StepOracle");
            PreciseCombo server = AddServerTests.Find<PreciseCombo>(wizard, "I3ComboServer");
            On(wizard, () => server.SelectedIndex = AddServerTests.IndexOf(server, input[0]));
            On(wizard, () => AddServerTests.Find<PreciseCombo>(wizard, "I3ComboSid").Text = "ORCL");
            On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditPort").Text = "1521");
            On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditUser").Text = "system");
            On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditPass").Text = "manager");
            AddServerTests.Next(wizard, "StepOracleSchema");
            On(wizard, () => AddServerTests.Find<PreciseCombo>(wizard, "I3ComboUser").Text = "PMDB_USER");
            On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditPass").Text = "secret");
            On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditPassConfirm").Text = "secret");
            On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditDir").Text = @"C:\oradata");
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

        /// <summary>From the EULA to the PMDB choice of a manual Windows install on the framework server and ports typed in.</summary>
        private static APM_BaseWizard CdWindowsManual(string[] input, bool agentListens)
        {
            CdParameters();
            APM_BaseWizard wizard = Find<APM_BaseWizard>(w => w.Controls["lblStepTitle"].Text != "");
            Installer.On(wizard, () => AddServerTests.Find<RadioButton>(wizard, "RadioBtnAccept").Checked = true);
            AddServerTests.Next(wizard, "StepFramework");
            PreciseCombo os = AddServerTests.Find<PreciseCombo>(wizard, "I3ComboServerType");
            On(wizard, () => os.SelectedIndex = AddServerTests.IndexOf(os, "Windows"));
            On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditServerName").Text = input[0]);
            AddServerTests.Next(wizard, "StepFrameworkWindows");
            // The advanced dialog: the agent's listener and the new FocalPoint's GUI port.
            AddServerTests.Post(wizard, () => AddServerTests.Find<Button>(wizard, "BtnAdvanced").PerformClick());
            Form advanced = AddServerTests.Wait(() => AddServerTests.OpenForm("FrmFrameworkAdvancedWin"));
            Wait(() => On(advanced, () => AddServerTests.Find<Control>(advanced, "I3EditListenerPort").Text) == "20702", "the default ports");
            On(advanced, () => AddServerTests.Find<Control>(advanced, "I3EditListenerPort").Text = input[1]);
            On(advanced, () => AddServerTests.Find<Control>(advanced, "I3EditGuiPort").Text = input[2]);
            On(advanced, () => AddServerTests.Find<Control>(advanced, "I3EditShutDownPort").Text = input[3]);
            AddServerTests.Post(advanced, () => AddServerTests.Find<Button>(advanced, "btnOk").PerformClick());
            AddServerTests.Wait(() => AddServerTests.OpenForm("FrmFrameworkAdvancedWin") == null ? wizard : null);
            // The listener is checked at the new port: an agent there is told about.
            if (agentListens) AddServerTests.AnswerBox(wizard);
            On(wizard, () => AddServerTests.Find<RadioButton>(wizard, "RadioBtnManual").Checked = true);
            AddServerTests.Next(wizard, "StepPWSelection");
            return wizard;
        }

        private static void CdSqlServerManualWindows()
        {
            string[] input = File.ReadAllLines(Path.Combine(Path.GetTempPath(), "input.txt"));
            APM_BaseWizard wizard = CdWindowsManual(input, false);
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
            AddServerTests.Next(wizard, "StepAgentWindows");
            On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditDir").Text = input[4]);
            AddServerTests.Post(wizard, () => AddServerTests.Find<Button>(wizard, "I3BtnSaveFiles").PerformClick());
            AddServerTests.AnswerBox(wizard);
            Wait(() => StepProgress.checkListenerStatus(input[0], int.Parse(input[1])) != ListenerType.NO_LISTENER, "the agent");
            AddServerTests.Next(wizard, "StepApplyLicense");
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

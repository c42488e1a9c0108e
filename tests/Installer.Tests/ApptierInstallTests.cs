/*
 * Tests the install mode of several apptier wizards. Each test opens an Apptier run, may seed an
 * instance with Setup, then starts a FormRun action in a child process through FormRun.Run, and
 * asserts on the action's printed lines followed by the requests the GUI server received. The
 * FormRun half holds the actions and the Ins* helpers. InsTea fills the new-instance dialog, or
 * InsWizard waits for an edit, and either hands back the wizard at a named step. InsType,
 * InsSelect, InsClick and InsNext then work the step, each waiting first through InsSettle until
 * the step has no request outstanding. InsSummary comes last: it prints the summary and closes the
 * wizard.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.i3WizardFramework;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// The install mode of the siebel, mq, sdk (file agent) and tuxedo wizards where it differs from their edit (the
    /// detection a new instance asks for), the cluster install of a technology other than web, j2ee and Oracle, and the
    /// os and dotnet advanced dialogs; each run in a child process (FormRun) from its debug command line against the GUI
    /// server stand-in with this machine's agent added as localhost.
    /// </summary>
    public class ApptierInstallTests
    {
        [Fact]
        public void SiebelInstallAsksTheDetailsOfTheServerAndDatabaseChosen()
        {
            // The Oracle instance ORA1 seeded on localhost is what the siebel step offers as its
            // database. The path box must be disabled until the server and instance are chosen,
            // and the choice must send apptier-get-system-details.
            string output = Install("InsSiebel", "install", new[] { "OR", "collector-server-machine-name", "localhost", "instance-name", "ORA1" });
            Assert.Contains("path before: False, after: True", output);
            Assert.Contains("apptier-get-system-details", output);
            Assert.Contains("siebel-database-instance-name\tORA1", output);
            Assert.Contains("siebel-path\t/opt/siebel", output);
            Assert.Contains("siebel-gateway-server\tgw1", output);
        }

        [Fact]
        public void MqInstallTakesThePathsOfTheQueueManagerDetected()
        {
            // The seeded queue manager QM1 carries its home directory and library, which the step
            // fills in once QM1 is chosen.
            string output = Install("InsMq", "install", new[] { "MQ", "collector-server-machine-name", "localhost", "instance-name", "MQ1", "mq-queue-manager-name", "QM1",
                "mq-home-directory", "/opt/mqm", "mq-library", "/opt/mqm/lib" });
            Assert.Contains("queue before: False, after: True", output);
            Assert.Contains("library: /opt/mqm/lib, instance: QM1", output);
            Assert.Contains("mq-home-directory\t/opt/mqm", output);
            // MQ2 is the name the action types over the detected QM1, so this shows the typed
            // name, not the detected one, reaches the server.
            Assert.Contains("instance-name\tMQ2", output);
        }

        [Fact]
        public void SdkFileTechnologyInstallOpensItsServersStep()
        {
            // Nothing is seeded here: the S2 file-agent technology that Install adds is enough to
            // open its servers step, and its code reaches the server as apptier-S2.
            string output = Install("InsSdkFile", "install", null);
            Assert.Contains("setup-process\tapptier-S2", output);
            Assert.Contains("instance-server-machine-name\tlocalhost", output);
            Assert.Contains("instance-name\tSDK2", output);
        }

        [Fact]
        public void TuxedoClusterInstallOpensTheTuxedoWizardWithItsDetectedDomain()
        {
            string output = Install("InsTuxedoCluster", "cluster-install", new[] { "TU", "collector-server-machine-name", "localhost", "instance-name", "DOM1",
                "tuxedo-domain", "DOM1", "tuxedo-directory", "/opt/tux", "tuxedo-config-file", "/opt/tux/ubb", "tuxedo-version", "12" });
            // The action's sort puts StepTuxedoProperties first, so this prefix holds whatever
            // follows. The next assertion rules out the cluster servers step specifically.
            Assert.Contains("steps: StepTuxedoProperties", output);
            Assert.DoesNotContain("StepClusterServers", output);
            Assert.Contains("directory: /opt/tux, config: /opt/tux/ubb, instance: DOM1", output);
            Assert.Contains("tuxedo-config-file\t/opt/tux/ubb", output);
            Assert.Contains("instance-name\tTUX2", output);
        }

        [Fact]
        public void TuxedoClusterEditOpensTheTuxedoWizardOnTheClustersInstance()
        {
            // Uses ApptierWebTests.Run because the cluster has to be built from the requests a
            // cluster install sends: start-installer, apptier-set-instance-data with is-cluster
            // true, then setup.
            using (ApptierWebTests.Run run = new ApptierWebTests.Run())
            {
                // A tuxedo cluster of one instance on localhost, set up as a cluster install's requests do.
                run.Setup("start-installer", "in-setup-progress", "", "setup-process", "apptier-TU", "setup-mode", "install", "environment-name", "Env1", "apptier-name", "Tier1");
                run.Setup("apptier-set-instance-data", "in-setup-progress", "", "is-cluster", "true", "collector-server-machine-name", "localhost", "instance-name", "DOM1",
                    "tuxedo-domain", "DOM1", "tuxedo-directory", "/opt/tux", "tuxedo-config-file", "/opt/tux/ubb", "tuxedo-version", "12");
                run.Setup("setup", "in-setup-progress", "");
                // This Setup's answer is XML. Its cluster-id element becomes the id argument on
                // the cluster-edit command line.
                string id = run.Setup("get-cluster-servers", "in-cluster-streaming", "").SelectSingleNode("//cluster-id").InnerText;
                string output = FormRun.Run(run.Installer, "InsTuxedoClusterEdit", "debug", "cluster-edit", "localhost", run.Servers.GuiPort.ToString(), "TU", id, "en", "false");
                // The cluster edit must fetch the cluster's instance with in-cluster-simple
                // get-cluster-instance before the step can show its directory.
                Assert.True(run.Servers.Received("in-cluster-simple get-cluster-instance"));
                Assert.Contains("directory: /opt/tux, instance: DOM1", output);
                // ubb2 is the config file the edit action types over the seeded /opt/tux/ubb.
                Assert.Contains("tuxedo-config-file\t/opt/tux/ubb2", output);
            }
        }

        [Fact]
        public void OsAdvancedCancelDropsTheAlertsAndOkKeepsThem()
        {
            // The report's first pass prints the tab names and its second the alerts box after
            // Cancel. Expecting False means Cancel dropped the check; install-alerts-customized
            // true means the Ok pass kept it.
            string output = Install("InsOsAdvanced", "install", null);
            Assert.Contains("tabs: tabFocalPoint; after cancel: False", output);
            Assert.Contains("install-alerts-customized\ttrue", output);
        }

        [Fact]
        public void DotNetProcessAdvancedHasNoIisTabAndOkKeepsTheAlerts()
        {
            string output = Install("InsDotNetAdvanced", "install", null);
            Assert.Contains("tabs: tabFocalPoint; after cancel: False", output);
            Assert.Contains("install-alerts-customized\ttrue", output);
            // The regex accepts any non-space folders before /app1/app1.exe, since the browsed
            // file sits under this machine's temp folder.
            Assert.Matches("process-name\t/\\S*/app1/app1.exe", output);
        }

        [Fact]
        public void AspNetInstanceAdvancedHasTheIisTabWhoseOkCarriesThePool()
        {
            string output = Install("InsAspNetAdvanced", "install", new[] { "DN", "collector-server-machine-name", "localhost", "instance-name", "WEB1", "type", "web",
                "application-name", "site/app1", "process-name", "w3wp.exe", "application-pool", "Pool1" });
            Assert.Contains("asp.net: True, instance: WEB1", output);
            // With a pool given, the Ok pass appends ", pool: " with the pool box's text and a
            // newline. An empty box after Cancel leaves "pool: " followed directly by the newline.
            Assert.Contains("tabs: tabFocalPoint,tabIIS; after cancel: False, pool: \n", output);
            Assert.Contains("application-pool\tPool1", output);
            Assert.Contains("application-name\tsite/app1", output);
            // WEB2 is typed over the seeded WEB1, which the step filled in from the chosen
            // w3wp.exe instance.
            Assert.Contains("instance-name\tWEB2", output);
        }

        /// <summary>
        /// The stand-in with this machine's agent added as localhost, an SDK technology S2 (file agent) and the instance
        /// set up before (when given); the action drives the wizard the mode opens in a child process. Returns what the
        /// action printed, then the requests the stand-in received.
        /// </summary>
        /// <summary>A technology this installer has no wizard for ends the program instead of leaving it without a window.</summary>
        [Fact]
        public void InstallOfATechnologyWithoutAWizardEndsTheProgram()
        {
            // Technology ZZ is added with no agent type. InsNoWizard waits for a wizard that never
            // opens, so FormRun.Run is expected to throw with the exit code and the program's
            // message.
            using (Apptier run = new Apptier())
            {
                FormRun.Ask(run.Servers, "in-setup-progress", "add-technology", "technology-name", "New", "technology-code", "ZZ", "agent-type", "");
                Exception e = Assert.ThrowsAny<Exception>(() => FormRun.Run(run.Installer, "InsNoWizard", "debug", "install", "localhost", run.Servers.GuiPort.ToString(), "x", "", "en", "false"));
                Assert.StartsWith("InsNoWizard ended with 1:", e.Message);
                Assert.Contains("Unknown technology code: ZZ", e.Message);
            }
        }

        /// <summary>
        /// Unlike Db, every mode here passes "x" as the technology and an empty id. Each run first
        /// adds technology S2 so the new-instance dialog can offer it.
        /// </summary>
        private static string Install(string action, string mode, string[] before)
        {
            using (Apptier run = new Apptier())
            {
                // Ask sends the add-technology request to the server directly, ahead of any
                // seeding.
                FormRun.Ask(run.Servers, "in-setup-progress", "add-technology", "technology-name", "Sdk2", "technology-code", "S2", "agent-type", "file");
                if (before != null) run.Setup(before[0], before.Skip(1).ToArray());
                // The arguments follow the installer's debug command line: mode, host, GUI port,
                // technology, id, language and a final flag.
                string output = FormRun.Run(run.Installer, action, "debug", mode, "localhost", run.Servers.GuiPort.ToString(), "x", "", "en", "false");
                // Requests is locked because the server may still be appending to it. Single
                // quotes become double so assertions can be written with double quotes.
                lock (run.Servers.Requests) return output.Replace("'", "\"") + "\n" + string.Join("\n", run.Servers.Requests);
            }
        }
    }

    /// <summary>The child process's actions of ApptierInstallTests: each drives its wizard to the summary, prints it and closes the wizard.</summary>
    public static partial class FormRun
    {
        private static void InsNoWizard()
        {
            // StepSummary is never reached: the program is expected to end with exit code 1 while
            // this waits for a wizard.
            InsTea("ZZ", "StepSummary");
        }

        private static void InsSiebel()
        {
            APM_BaseWizard wizard = InsTea("SB", "StepSiebelProperties");
            // Read before any server or instance is chosen, so it can be compared with the state
            // after the choice.
            bool before = On(wizard, () => ((PreciseTextBox)InsControl(wizard, "txtPath")).Enabled);
            InsSelect(wizard, "cmbServer", "localhost");
            InsSelect(wizard, "cmbInstance", "ORA1");
            Console.WriteLine("path before: " + before + ", after: " + On(wizard, () => ((PreciseTextBox)InsControl(wizard, "txtPath")).Enabled));
            InsType(wizard, "txtPath", "/opt/siebel");
            InsType(wizard, "txtEnterprise", "ENT1");
            InsType(wizard, "txtGateway", "gw1");
            InsType(wizard, "txtUsername", "sadmin");
            InsType(wizard, "txtPassword", "pw");
            InsNext(wizard, "StepSummary");
            InsSummary(wizard);
        }

        private static void InsMq()
        {
            APM_BaseWizard wizard = InsTea("MQ", "StepMQProperties");
            // The queue manager list is read as disabled until a server is chosen.
            bool before = On(wizard, () => InsControl(wizard, "cmbQueue").Enabled);
            InsSelect(wizard, "cmbServer", "localhost");
            Console.WriteLine("queue before: " + before + ", after: " + On(wizard, () => InsControl(wizard, "cmbQueue").Enabled));
            InsSelect(wizard, "cmbQueue", "QM1");
            // After QM1 is chosen, the library and instance boxes hold what was detected for it.
            Console.WriteLine(On(wizard, () => "library: " + InsControl(wizard, "txtLib").Text + ", instance: " + InsControl(wizard, "txtInstance").Text));
            InsType(wizard, "txtInstance", "MQ2");
            InsNext(wizard, "StepSummary");
            InsSummary(wizard);
        }

        private static void InsSdkFile()
        {
            // S2 is the file-agent technology that Install adds; its properties step is the no-ARM
            // SDK one.
            APM_BaseWizard wizard = InsTea("S2", "StepSDKNoArmProperties");
            InsSelect(wizard, "cmbServerName", "localhost");
            InsSelect(wizard, "cmbCollectorServer", "localhost");
            InsType(wizard, "txtInstanceName", "SDK2");
            InsNext(wizard, "StepSummary");
            InsSummary(wizard);
        }

        private static void InsTuxedoCluster()
        {
            APM_BaseWizard wizard = InsTea("TU", "StepTuxedoProperties");
            // Field reads the wizard's private m_steps dictionary. StepTuxedoProperties sorts
            // under "", so it prints first and the other step names follow alphabetically.
            Console.WriteLine("steps: " + On(wizard, () => string.Join(",", Field<System.Collections.IDictionary>(wizard, "m_steps").Keys.Cast<string>().OrderBy(k => k == "StepTuxedoProperties" ? "" : k))));
            InsSelect(wizard, "cmbServer", "localhost");
            InsSelect(wizard, "cmbDomain", "DOM1");
            Console.WriteLine(On(wizard, () => "directory: " + InsControl(wizard, "txtDir").Text + ", config: " + InsControl(wizard, "txtConfig").Text
                + ", instance: " + InsControl(wizard, "txtInstance").Text));
            InsType(wizard, "txtInstance", "TUX2");
            InsNext(wizard, "StepSummary");
            InsSummary(wizard);
        }

        private static void InsTuxedoClusterEdit()
        {
            // An edit opens directly on the instance, with no new-instance dialog, so only the
            // wizard is awaited.
            APM_BaseWizard wizard = InsWizard("StepTuxedoProperties");
            Console.WriteLine(On(wizard, () => "directory: " + InsControl(wizard, "txtDir").Text + ", instance: " + InsControl(wizard, "txtInstance").Text));
            InsType(wizard, "txtConfig", "/opt/tux/ubb2");
            InsNext(wizard, "StepSummary");
            InsSummary(wizard);
        }

        private static void InsAspNetAdvanced()
        {
            APM_BaseWizard wizard = InsTea("DN", "StepDotNetProperties");
            InsSelect(wizard, "cmbServers", "localhost");
            InsSelect(wizard, "cmbAspDotNetInstance", "w3wp.exe");
            // Choosing w3wp.exe should select the ASP.NET radio button and fill in the instance
            // name WEB1 from the seeded instance.
            Console.WriteLine(On(wizard, () => "asp.net: " + ((RadioButton)InsControl(wizard, "rbtnAspInstance")).Checked + ", instance: " + InsControl(wizard, "txtInstanceName").Text));
            InsType(wizard, "txtInstanceName", "WEB2");
            InsAlerts(wizard, "Pool1");
            InsNext(wizard, "StepSummary");
            InsSummary(wizard);
        }

        private static void InsOsAdvanced()
        {
            APM_BaseWizard wizard = InsTea("OS", "StepOSProperties");
            InsSelect(wizard, "cmbServers", "localhost");
            InsAlerts(wizard);
            InsNext(wizard, "StepSummary");
            InsSummary(wizard);
        }

        private static void InsDotNetAdvanced()
        {
            APM_BaseWizard wizard = InsTea("DN", "StepDotNetProperties");
            InsSelect(wizard, "cmbServers", "localhost");
            // Switches to a .NET process, whose path is taken from txtNetInstance and the Browse
            // button.
            On(wizard, () => ((RadioButton)InsControl(wizard, "rbtnNet")).Checked = true);
            // Browse: the process chosen in the server's files, from the folder typed.
            string folder = Path.Combine(Path.GetTempPath(), "app1");
            // An empty app1.exe is written so the server's file browser has a file to pick in the
            // typed folder.
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "app1.exe"), "");
            InsType(wizard, "txtNetInstance", folder);
            Browse(wizard, (Button)InsControl(wizard, "btnBrowse"), "app1.exe");
            // Browse finishes only once the box holds the folder joined with app1.exe.
            Wait(() => On(wizard, () => InsControl(wizard, "txtNetInstance").Text == Path.Combine(folder, "app1.exe")), "the process browsed");
            InsType(wizard, "txtInstanceName", "APP1");
            InsAlerts(wizard);
            InsNext(wizard, "StepSummary");
            InsSummary(wizard);
        }

        /// <summary>
        /// The advanced dialog: its tabs printed, the alerts checked (and the application pool chosen, when given) and
        /// cancelled; opened again (printing whether they came back), set again and OK.
        /// </summary>
        private static void InsAlerts(APM_BaseWizard wizard, string pool = null)
        {
            // Built across both passes and printed once, so the tabs and the after-cancel state
            // end up on one line.
            string report = "";
            // Cancel comes first, so the Ok pass can report whether the alerts checked before
            // Cancel came back.
            foreach (string button in new[] { "btnCancel", "btnOk" })
            {
                InsClick(wizard, "btnAdvance");
                Form dialog = Find<Form>(f => f.GetType().Name.Contains("Advance") && f.Enabled);
                // Searched recursively, since the check box sits inside the dialog's tabs.
                CheckBox alerts = On(dialog, () => dialog.Controls.Find("m_chkAlerts", true).OfType<CheckBox>().First());
                // The Cancel pass lists the tab page names; the Ok pass reads the alerts box and,
                // when a pool is given, the pool box.
                report += button == "btnCancel"
                    ? "tabs: " + On(dialog, () => string.Join(",", dialog.Controls.Find("AdvancedTab", true).OfType<TabControl>().First().TabPages.Cast<TabPage>().Select(t => t.Name)))
                    : "; after cancel: " + On(dialog, () => alerts.Checked) + (pool == null ? "" : ", pool: " + On(dialog, () => dialog.Controls.Find("cmbApplicationPool", true)[0].Text) + "\n");
                On(dialog, () => alerts.Checked = true);
                if (pool != null) On(dialog, () => clsBaseApptierWizard.SelectComboByValue((PreciseCombo)dialog.Controls.Find("cmbApplicationPool", true)[0], pool));
                Click(dialog, button);
                // Either outcome counts as closed, whether the dialog was disposed or only hidden.
                Wait(() => On(wizard, () => dialog.IsDisposed || !dialog.Visible), "the advanced dialog to close");
                InsSettle(wizard);
            }
            Console.WriteLine(report);
        }

        /// <summary>The new-instance dialog takes the technology, App1 and its tier Tier1; returns the wizard at the step named.</summary>
        private static APM_BaseWizard InsTea(string technology, string step)
        {
            // Found by type name, since the dialog's class is not referenced here.
            Form tea = Find<Form>(f => f.GetType().Name == "dlgNewInstanceDefinition");
            Choose(tea, "cmbTechnology", technology);
            Choose(tea, "cmbEnvironment", "App1");
            // The tier is typed once the environment's tiers are listed (listing them empties the box: typed and Ok
            // again then; Ok with the tier typed sends the start request, whose answer closes the dialog).
            Wait(() =>
            {
                try
                {
                    On(tea, () =>
                    {
                        PreciseCombo tier = (PreciseCombo)tea.Controls.Find("cmbApptier", true)[0];
                        // Once the box holds Tier1, Ok has already been clicked with it, and the
                        // loop only waits for the dialog to close.
                        if (tier.Text == "Tier1") return;
                        tier.Text = "Tier1";
                        ((Button)tea.Controls.Find("btnOk", true)[0]).PerformClick();
                    });
                    Thread.Sleep(1000);
                    // The dialog counts as closed once its handle is gone or it is hidden. A call
                    // on a destroyed window lands in the catch below.
                    return !tea.IsHandleCreated || On(tea, () => !tea.Visible);
                }
                catch (InvalidOperationException)
                {
                    // The dialog's window is gone.
                    return true;
                }
            }, "the new-instance dialog to close");
            // The start request's answer closes the dialog and opens the wizard.
            return InsWizard(step);
        }

        /// <summary>The wizard, once it shows the step named with its answers.</summary>
        private static APM_BaseWizard InsWizard(string step)
        {
            // The splash closes, and Main's message loop with it, before the wizard shows.
            FieldInfo splash = typeof(com.precise.shared.AppTierInstallerManager.clsAppTierInstaller).GetField("m_splash", BindingFlags.NonPublic | BindingFlags.Static);
            // A null field does not count: the splash must have existed and then been disposed.
            Wait(() => splash.GetValue(null) is Form && ((Form)splash.GetValue(null)).IsDisposed, "the splash to close");
            // The recommend step passes on by itself when the tier has nothing to recommend.
            APM_BaseWizard wizard = Find<APM_BaseWizard>(w => InsAt(w, step) || InsAt(w, "StepRecommend"));
            // Gives the recommend step time to pass on by itself before it is checked.
            Thread.Sleep(1000);
            // If the recommend step is still shown with Next disabled, MoveNext moves past it.
            On(wizard, () => { if (InsAt(wizard, "StepRecommend") && !wizard.NextEnabled) wizard.MoveNext(); });
            Wait(() => InsAt(wizard, step), step);
            InsSettle(wizard);
            return wizard;
        }

        private static bool InsAt(APM_BaseWizard wizard, string step)
        {
            // The step shown is the first control in panelStep. The step named is current when
            // GetStep returns that same object.
            return On(wizard, () => wizard.Controls["panelStep"].Controls.Count > 0 && wizard.GetStep(step) == wizard.Controls["panelStep"].Controls[0]);
        }

        private static Control InsControl(APM_BaseWizard wizard, string name)
        {
            // Looks in the current step first, then in the wizard's own controls, where btnNext
            // and btnAdvance are.
            Control[] found = wizard.Controls["panelStep"].Controls[0].Controls.Find(name, true);
            return found.Length > 0 ? found[0] : wizard.Controls[name];
        }

        /// <summary>Waits until the step shown has had all its answers (a request can follow another's answer).</summary>
        private static void InsSettle(APM_BaseWizard wizard)
        {
            // m_requests is the step's private count of outstanding requests; above zero means an
            // answer is still due.
            Func<bool> busy = () => On(wizard, () => (int)typeof(APM_BaseStep).GetField("m_requests", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(wizard.Controls["panelStep"].Controls[0]) > 0);
            // After each wait the count is checked again 700 ms later, since an answer can start
            // another request.
            do
            {
                Wait(() => !busy(), "the step's answer");
                Thread.Sleep(700);
            }
            while (busy());
        }

        private static void InsType(APM_BaseWizard wizard, string box, string text)
        {
            // Waits first, so a pending answer cannot overwrite the typed text.
            InsSettle(wizard);
            // A PreciseCombo's own Text (it hides the control's) is what the step reads.
            On(wizard, () => { Control c = InsControl(wizard, box); if (c is PreciseCombo) ((PreciseCombo)c).Text = text; else c.Text = text; });
        }

        private static void InsSelect(APM_BaseWizard wizard, string combo, string value)
        {
            InsSettle(wizard);
            // Waits until the combo is enabled and holds items, since its list comes from a server
            // answer.
            Wait(() => On(wizard, () => InsControl(wizard, combo).Enabled && ((PreciseCombo)InsControl(wizard, combo)).Items.Count > 0), combo);
            On(wizard, () => clsBaseApptierWizard.SelectComboByValue((PreciseCombo)InsControl(wizard, combo), value));
            // Settles again because a selection can trigger requests that fill other boxes.
            InsSettle(wizard);
        }

        private static void InsClick(APM_BaseWizard wizard, string button)
        {
            InsSettle(wizard);
            // Clicked without waiting for a step change, so a rule that keeps the step can be
            // observed.
            On(wizard, () => ((Button)InsControl(wizard, button)).PerformClick());
        }

        /// <summary>Next, then waits for the step named.</summary>
        private static void InsNext(APM_BaseWizard wizard, string step)
        {
            InsClick(wizard, "btnNext");
            Wait(() => InsAt(wizard, step), step);
            // The new step can request its own data on arrival, so it is settled before the wizard
            // is returned to the caller.
            InsSettle(wizard);
        }

        /// <summary>
        /// Prints the summary the server sent (and, to install, installs and prints the finish step), then closes the wizard
        /// (which ends the program).
        /// </summary>
        private static void InsSummary(APM_BaseWizard wizard, bool install = false)
        {
            // Joins every txtSummary inside i3Summary1. An empty result means the server's summary
            // has not arrived yet.
            Func<string> text = () => On(wizard, () => string.Concat(InsControl(wizard, "i3Summary1").Controls.Find("txtSummary", true).Select(t => t.Text)));
            Wait(() => text() != "", "the summary");
            Console.WriteLine(text());
            if (install)
            {
                // Next on the summary starts the install.
                On(wizard, () => ((Button)wizard.Controls["btnNext"]).PerformClick());
                Wait(() => InsAt(wizard, "StepFinish") || InsAt(wizard, "StepActionItems"), "the install");
                // The action items step is optional: when it shows, Next leads on to the finish.
                if (InsAt(wizard, "StepActionItems")) InsNext(wizard, "StepFinish");
                Console.WriteLine("at the finish");
            }
            // Closed for every mode, with or without install.
            On(wizard, () => wizard.Close());
        }
    }
}

/*
 * Drives the installer wizard through its screens as a user would, from web-style arguments or
 * from the CD root, and checks where each path ends. Each web test builds its arguments with
 * WebArguments, starts a wizard, picks the install type with Choose, moves through the steps with
 * AddServerTests.Next and the Dialog and Ok helpers, and closes the wizard with Finish. Servers
 * objects listen on free local ports, and the tests use Received to assert which requests reached
 * them, such as attach, detach or install-new-framework. The disconnect and uninstall tests call
 * Connect first, so the alias localhost that Remove names has been connected in the same run.
 */
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using com.precise.shared.encryption;
using com.precise.shared.i3WizardFramework;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// The framework installer started from the web GUI (12 arguments) against the stand-in: Add connects an existing
    /// FocalPoint (a second GUI server of the stand-in) or installs a new one, Remove disconnects or uninstalls it (asking while
    /// its agent is down), each to its finish screen;
    /// and, from a CD path, the rules of the framework server steps.
    /// </summary>
    public class FrameworkTests
    {
        /// <summary>
        /// The Servers object is also given -gui and localhost at a free port, which are the
        /// address and port that Connect then types into the connect step; once Connect finishes,
        /// the GUI server at servers.GuiPort must have received an attach.
        /// </summary>
        [Fact]
        public void WebConnectRunsToItsFinishScreen()
        {
            Installer installer = new Installer();
            int focalPoint = Servers.FreePort();
            using (Servers servers = new Servers(installer.CdRoot, false, "-gui", "localhost:" + focalPoint))
            {
                Connect(installer, servers, focalPoint);
                Assert.True(servers.Received(servers.GuiPort + " in-main-progress-handler attach"));
            }
        }

        /// <summary>
        /// Installs a new framework server on this machine, with a second Servers object answering
        /// as its agent, then removes it after that agent has stopped. The path goes through a
        /// Windows server, a manual agent choice and a SQL repository with a manual schema, so the
        /// install ends on an action-items step that must be marked performed before the finish
        /// screen.
        /// </summary>
        [Fact]
        public void WebInstallOnNewServerRunsThroughItsActionItemsToFinishAndItsUninstallAsksWhileItsAgentIsDown()
        {
            Installer installer = new Installer();
            // One lowercased host name serves as the agent's address, the server name typed into
            // the step and the alias removed later, so all three are the same string.
            string host = Dns.GetHostName().ToLowerInvariant();
            int agentPort = Servers.FreePort();
            // A basic agent already answers on the new server (a stand-in of its own, stopped later): the GUI server
            // uploads the FocalPoint to it and switches it.
            // The installer's folder and parameters.xml as TargetStepsTests sets them (the free space is checked).
            using (new TargetStepsTests())
            using (Servers servers = new Servers(installer.CdRoot, false))
            using (Servers agent = new Servers(installer.CdRoot, false, "-agent", host + ":" + agentPort))
            {
                APM_BaseWizard wizard = installer.StartWizard(WebArguments(installer, servers, "Add"));
                Choose(wizard, "RadioBtnInstI3onMI3");
                AddServerTests.Next(wizard, "StepFramework");
                PreciseCombo os = AddServerTests.Find<PreciseCombo>(wizard, "I3ComboServerType");
                Installer.On(wizard, () => os.SelectedIndex = AddServerTests.IndexOf(os, "Windows"));
                Installer.On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditServerName").Text = host);
                AddServerTests.Next(wizard, "StepFrameworkWindows");
                Form advanced = Dialog(wizard, "BtnAdvanced", "FrmFrameworkAdvancedWin");
                // The listener port must be the agent's port so the step finds the agent answering
                // there; the GUI and shutdown ports get further free ports, so all three differ,
                // as the advanced dialog requires.
                Installer.On(advanced, () => AddServerTests.Find<Control>(advanced, "I3EditListenerPort").Text = agentPort.ToString());
                Installer.On(advanced, () => AddServerTests.Find<Control>(advanced, "I3EditGuiPort").Text = Servers.FreePort().ToString());
                Installer.On(advanced, () => AddServerTests.Find<Control>(advanced, "I3EditShutDownPort").Text = Servers.FreePort().ToString());
                Ok(wizard, advanced);
                // The step tells that a basic agent answers at that port.
                AddServerTests.AnswerBox(wizard);
                Installer.On(wizard, () => AddServerTests.Find<RadioButton>(wizard, "RadioBtnManual").Checked = true);
                AddServerTests.Next(wizard, "StepPWSelection");
                Installer.On(wizard, () => AddServerTests.Find<RadioButton>(wizard, "RadioBtnSql").Checked = true);
                AddServerTests.Next(wizard, "StepSql");
                Installer.On(wizard, () => AddServerTests.Find<PreciseCombo>(wizard, "I3ComboInstance").Text = "SQL1");
                Installer.On(wizard, () => AddServerTests.Find<PreciseCombo>(wizard, "I3ComboDatabase").Text = "precise");
                // Each pair names a control and the text it gets; the foreach variable is a new
                // one on each pass, so each lambda sees its own pair.
                foreach (string[] box in new[] { new[] { "I3EditUser", "sa" }, new[] { "I3EditPass", "pw" }, new[] { "txtDataPath", "C:\\data" }, new[] { "txtLogPath", "C:\\log" } })
                    Installer.On(wizard, () => AddServerTests.Find<Control>(wizard, box[0]).Text = box[1]);
                // A manual schema: the repository is created by hand, an action item of the install.
                Form sql = Dialog(wizard, "BtnAdvanced", "FrmPwAdvancedSql");
                Installer.On(sql, () => AddServerTests.Find<CheckBox>(sql, "chkManualSchema").Checked = true);
                Ok(wizard, sql);
                // Moving from the summary to the action-items step runs the install: by then the
                // GUI server must have received install-new-framework, and the agent must have
                // received the switch request at its own port.
                AddServerTests.Next(wizard, "StepSummary");
                AddServerTests.Next(wizard, "StepUninstallActionItems");
                Assert.True(servers.Received(servers.GuiPort + " in-main-progress-handler install-new-framework"));
                Assert.True(agent.Received(agentPort + " agent in-switch-to-i3fp"));
                // The item is checked and marked performed: none is left, the step goes on by itself.
                CheckBox item = AddServerTests.Wait(() => Installer.On(wizard, () => wizard.Controls.Find("ucChkBox", true).FirstOrDefault() as CheckBox));
                Assert.Contains("dbms-instance=SQL1", Installer.On(wizard, () => string.Concat(item.Parent.Controls.OfType<Label>().Select(l => l.Text))));
                Installer.On(wizard, () => item.Checked = true);
                Button performed = AddServerTests.Find<Button>(wizard, "btnPerformed");
                // The performed button is clicked only once it is both visible and enabled after
                // the item is checked.
                AddServerTests.Wait(() => Installer.On(wizard, () => performed.Visible && performed.Enabled) ? performed : null);
                AddServerTests.Post(wizard, () => performed.PerformClick());
                AddServerTests.WaitStep(wizard, "StepFinish");
                Finish(installer, wizard);
                // The agent is stopped before the uninstall starts, so nothing answers at its port
                // and the uninstall reports no-listener.
                agent.Dispose();
                // Its agent is down: the uninstall asks (uninstall-error); Retry asks again, Ignore goes on to the finish.
                APM_BaseWizard remove = Remove(installer, servers, "RadioBtnUninstI3fromMI3", host);
                AddServerTests.Next(remove, "StepUninstall");
                Form shown = null;
                // Retry comes first, then Ignore. previous keeps the dialog answered last, so the
                // second wait only accepts a dlgUninstallError form other than the one just
                // dismissed.
                foreach (string radio in new[] { "radioRetry", "radioIgnore" })
                {
                    Form previous = shown;
                    shown = AddServerTests.Wait(() => { Form f = AddServerTests.OpenForm("dlgUninstallError"); return f != previous ? f : null; });
                    Form dialog = shown;
                    Assert.Contains("no-listener", Installer.On(dialog, () => AddServerTests.Find<Control>(dialog, "lblError").Text));
                    Installer.On(dialog, () => AddServerTests.Find<RadioButton>(dialog, radio).Checked = true);
                    AddServerTests.Post(dialog, () => AddServerTests.Find<Button>(dialog, "btnOk").PerformClick());
                }
                // The uninstall may stop on its action-items step or go straight to the finish
                // screen; either is accepted, and from the action-items step the test presses Next
                // once more.
                AddServerTests.WaitStep(remove, "StepUninstallActionItems", "StepFinish");
                if (AddServerTests.CurrentStep(remove) == "StepUninstallActionItems") AddServerTests.Next(remove, "StepFinish");
                Finish(installer, remove);
            }
        }

        /// <summary>
        /// Connects the server at localhost, then removes it by choosing disconnect; the GUI server
        /// must receive a detach, and the wizard must end on the connection finish screen.
        /// </summary>
        [Fact]
        public void WebDisconnectRunsToItsFinishScreen()
        {
            Installer installer = new Installer();
            int focalPoint = Servers.FreePort();
            using (Servers servers = new Servers(installer.CdRoot, false, "-gui", "localhost:" + focalPoint))
            {
                Connect(installer, servers, focalPoint);
                APM_BaseWizard wizard = Remove(installer, servers, "RadioBtnDisconnect");
                AddServerTests.Next(wizard, "StepFinishConnection");
                Assert.True(servers.Received(servers.GuiPort + " in-main-progress-handler detach"));
                Finish(installer, wizard);
            }
        }

        /// <summary>
        /// Connects first, then removes by choosing uninstall, and requires that a message
        /// containing " setup", with its leading space, reached the GUI server.
        /// </summary>
        [Fact]
        public void WebUninstallRunsToItsFinishScreen()
        {
            Installer installer = new Installer();
            int focalPoint = Servers.FreePort();
            using (Servers servers = new Servers(installer.CdRoot, false, "-gui", "localhost:" + focalPoint))
            {
                Connect(installer, servers, focalPoint);
                APM_BaseWizard wizard = Remove(installer, servers, "RadioBtnUninstI3fromMI3");
                AddServerTests.Next(wizard, "StepUninstall");
                AddServerTests.WaitStep(wizard, "StepUninstallActionItems", "StepFinish");
                if (AddServerTests.CurrentStep(wizard) == "StepUninstallActionItems") AddServerTests.Next(wizard, "StepFinish");
                Assert.True(servers.Received(" setup"));
                Finish(installer, wizard);
            }
        }

        /// <summary>
        /// Started from the CD root alone, the wizard opens on the licence step, and accepting it
        /// leads to the framework step. Each refusal below leaves the wizard on the same step once
        /// its message box is answered.
        /// </summary>
        [Fact]
        public void CdStepsRefuseLocalOrUnknownServersEqualPortsAndPathsWithoutDrive()
        {
            Installer installer = new Installer();
            APM_BaseWizard wizard = installer.StartWizard(installer.CdRoot);
            try
            {
                Installer.On(wizard, () => AddServerTests.Find<RadioButton>(wizard, "RadioBtnAccept").Checked = true);
                AddServerTests.Next(wizard, "StepFramework");
                PreciseCombo os = AddServerTests.Find<PreciseCombo>(wizard, "I3ComboServerType");
                Installer.On(wizard, () => os.SelectedIndex = AddServerTests.IndexOf(os, "Windows"));
                // The framework server is neither this machine's loopback name nor a name that does not resolve.
                foreach (string name in new[] { "localhost", "no-such-host.invalid" })
                {
                    // Neither localhost nor a name under the reserved .invalid domain is accepted:
                    // Next is posted, the message it raises is answered, and then the step is
                    // checked.
                    Installer.On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditServerName").Text = name);
                    AddServerTests.Post(wizard, () => AddServerTests.Find<Button>(wizard, "btnNext").PerformClick());
                    AddServerTests.AnswerBox(wizard);
                    Assert.Equal("StepFramework", AddServerTests.CurrentStep(wizard));
                }
                // The machine's own host name, unlike localhost, is accepted and leads to the
                // Windows framework step.
                Installer.On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditServerName").Text = Dns.GetHostName());
                AddServerTests.Next(wizard, "StepFrameworkWindows");

                // Listener, GUI and shutdown ports must differ: OK keeps the dialog open until they do.
                AddServerTests.Post(wizard, () => AddServerTests.Find<Button>(wizard, "BtnAdvanced").PerformClick());
                Form advanced = AddServerTests.Wait(() => AddServerTests.OpenForm("FrmFrameworkAdvancedWin"));
                // Copying the GUI port into the listener port makes two ports equal, so OK must
                // raise a message and leave the dialog open.
                string gui = Installer.On(advanced, () => AddServerTests.Find<Control>(advanced, "I3EditGuiPort").Text);
                Installer.On(advanced, () => AddServerTests.Find<Control>(advanced, "I3EditListenerPort").Text = gui);
                AddServerTests.Post(advanced, () => AddServerTests.Find<Button>(advanced, "btnOk").PerformClick());
                AddServerTests.AnswerBox(advanced);
                Assert.NotNull(AddServerTests.OpenForm("FrmFrameworkAdvancedWin"));
                // With another listener port, OK is accepted, and the wait ends once no
                // FrmFrameworkAdvancedWin is open.
                Installer.On(advanced, () => AddServerTests.Find<Control>(advanced, "I3EditListenerPort").Text = "20702");
                AddServerTests.Post(advanced, () => AddServerTests.Find<Button>(advanced, "btnOk").PerformClick());
                AddServerTests.Wait(() => AddServerTests.OpenForm("FrmFrameworkAdvancedWin") == null ? wizard : null);

                // An automatic install needs a Windows folder with its drive.
                Installer.On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditDir").Text = "Precise");
                AddServerTests.Post(wizard, () => AddServerTests.Find<Button>(wizard, "btnNext").PerformClick());
                AddServerTests.AnswerBox(wizard);
                Assert.Equal("StepFrameworkWindows", AddServerTests.CurrentStep(wizard));
                // The step goes on checking the server's ports; any message it still shows is answered.
                for (DateTime quiet = DateTime.Now.AddSeconds(3); DateTime.Now < quiet; System.Threading.Thread.Sleep(200))
                {
                    // Each message found restarts the three-second window, so the loop ends only
                    // after three seconds with no frmMessage open, polling every 200 ms.
                    if (AddServerTests.OpenForm("frmMessage") == null) continue;
                    AddServerTests.AnswerBox(wizard);
                    quiet = DateTime.Now.AddSeconds(3);
                }
            }
            finally
            {
                // The wizard is closed even when an assertion fails.
                installer.Close(wizard);
            }
        }

        /// <summary>Web Add, Connect: the FocalPoint at localhost:port joins the GUI server.</summary>
        private static void Connect(Installer installer, Servers servers, int port)
        {
            APM_BaseWizard wizard = installer.StartWizard(WebArguments(installer, servers, "Add"));
            Choose(wizard, "RadioBtnConnect");
            AddServerTests.Next(wizard, "StepConnectI3");
            Installer.On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditServerName").Text = "localhost");
            Installer.On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditListenerPort").Text = port.ToString());
            Installer.On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditAdminUser").Text = "admin");
            Installer.On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditAdminPass").Text = "admin");
            AddServerTests.Next(wizard, "StepFinishConnection");
            Finish(installer, wizard);
        }

        /// <summary>Web Remove of the FocalPoint "localhost", up to its summary with the radio chosen.</summary>
        private static APM_BaseWizard Remove(Installer installer, Servers servers, string radio, string alias = "localhost")
        {
            // The alias goes into the -Alias argument and names the server to act on; the default,
            // localhost, is the server Connect joins.
            APM_BaseWizard wizard = installer.StartWizard(WebArguments(installer, servers, "Remove", alias));
            Choose(wizard, radio);
            AddServerTests.Next(wizard, "StepUninstallSummary");
            return wizard;
        }

        /// <summary>Waits for the step's radio to show and checks it.</summary>
        private static void Choose(APM_BaseWizard wizard, string radio)
        {
            AddServerTests.WaitStep(wizard, "StepInstallType");
            // The current step is the first control inside panelStep. The radio is read from the
            // step's non-public instance field with that name rather than searched by control
            // name; if no such field exists, GetField returns null and the GetValue call throws.
            Control step = Installer.On(wizard, () => wizard.Controls["panelStep"].Controls[0]);
            RadioButton button = (RadioButton)step.GetType().GetField(radio, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(step);
            // The radio is checked only once it is visible.
            AddServerTests.Wait(() => Installer.On(wizard, () => button.Visible) ? button : null);
            Installer.On(wizard, () => button.Checked = true);
        }

        /// <summary>Clicks the button and waits for the dialog it opens.</summary>
        private static Form Dialog(APM_BaseWizard wizard, string button, string dialog)
        {
            // The click is posted, and the open forms are then searched by the dialog's name until
            // it appears.
            AddServerTests.Post(wizard, () => AddServerTests.Find<Button>(wizard, button).PerformClick());
            return AddServerTests.Wait(() => AddServerTests.OpenForm(dialog));
        }

        /// <summary>Presses the dialog's OK and waits for it to close.</summary>
        private static void Ok(APM_BaseWizard wizard, Form dialog)
        {
            AddServerTests.Post(dialog, () => AddServerTests.Find<Button>(dialog, "btnOk").PerformClick());
            // The lambda yields the wizard once no open form has the dialog's type name, and null
            // while one is still open.
            AddServerTests.Wait(() => AddServerTests.OpenForm(dialog.GetType().Name) == null ? wizard : null);
        }

        /// <summary>Presses Finish; the wizard closes.</summary>
        private static void Finish(Installer installer, APM_BaseWizard wizard)
        {
            // The wizard is marked as not the main wizard before Finish is pressed; the lambda
            // returns true only so that it has a result.
            Installer.On(wizard, () => { wizard.setIsMainWizard(false); return true; });
            AddServerTests.Post(wizard, () => AddServerTests.Find<Button>(wizard, "btnNext").PerformClick());
            // The wizard counts as closed once it is disposed or has no window handle.
            AddServerTests.Wait(() => wizard.IsDisposed || !wizard.IsHandleCreated ? wizard : null);
        }

        /// <summary>
        /// Builds the twelve name%value arguments of a web start: the GUI server at localhost and
        /// servers.GuiPort, the alias to act on, user admin with its password encrypted by
        /// EncryptionMethodI3Internal, and the CD root. startFrom is Add or Remove in these tests.
        /// </summary>
        private static string[] WebArguments(Installer installer, Servers servers, string startFrom, string alias = "localhost")
        {
            return new[] { "-APMInstall%Framework", "-StartFrom%" + startFrom, "-Server%localhost", "-Port%" + servers.GuiPort, "-Alias%" + alias,
                "-Lang%en", "-SSL%false", "-FP%localhost", "-User%admin", "-Pass%" + new EncryptionMethodI3Internal().encrypt("admin"),
                "-CD%" + installer.CdRoot, "-X%x" };
        }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using com.precise.shared.AppTierInstallerManager;
using com.precise.shared.BaseControls;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// The Add-Server wizard (server/) opened over an OS apptier install as the README starts it, against the stand-in,
    /// this machine's own name as the server: the server step's rules and its advanced dialog (OK and Cancel), then a manual
    /// Windows install (setup.xml and the agent saved) through summary, install, action items and finish. The automatic
    /// paths are in the classes below.
    /// </summary>
    public class AddServerTests
    {
        [Fact]
        public void AddServerManualWindowsRunsToFinish()
        {
            Installer installer = new Installer();
            string host = Dns.GetHostName().ToLowerInvariant();
            int agentPort = Servers.FreePort();
            using (Servers servers = new Servers(installer.CdRoot, false, "-agent", host + ":" + agentPort, "-env", "Env1"))
            {
                APM_BaseWizard os;
                APM_BaseWizard wizard = OpenAddServer(servers, "Windows", out os);

                // localhost is refused with a message; the name keeps to its mask.
                Installer.On(wizard, () => Find<Control>(wizard, "I3EditServerName").Text = "localhost");
                Post(wizard, () => Find<Button>(wizard, "btnNext").PerformClick());
                AnswerBox(wizard);
                Assert.Equal("StepServer", CurrentStep(wizard));

                // Manual Windows: setup.xml and the agent saved, the agent answers, the server is added.
                ToMethodStep(wizard, host.ToUpperInvariant(), "dlgAdvancedWindows", agentPort, "StepServerWindows");
                // Back to the server step: the advanced dialog shows the port set there; a service account set with OK
                // goes into setup.xml, a port changed and cancelled does not.
                Post(wizard, () => Find<Button>(wizard, "btnBack").PerformClick());
                WaitStep(wizard, "StepServer");
                Form advanced = Advanced(wizard, "dlgAdvancedWindows");
                Assert.Equal(agentPort.ToString(), Installer.On(advanced, () => Find<Control>(advanced, "I3EditListenerPort").Text));
                Installer.On(advanced, () => Find<CheckBox>(advanced, "I3ChkBoxAgents").Checked = true);
                foreach (string[] box in new[] { new[] { "I3EditUser", "apmwin" }, new[] { "I3EditPass", "apmtest1" }, new[] { "I3EditDomain", "." } })
                    Installer.On(advanced, () => Find<Control>(advanced, box[0]).Text = box[1]);
                Close(wizard, advanced, "btnOk");
                advanced = Advanced(wizard, "dlgAdvancedWindows");
                Installer.On(advanced, () => Find<Control>(advanced, "I3EditListenerPort").Text = Servers.FreePort().ToString());
                Close(wizard, advanced, "btnCancel");
                Next(wizard, "StepServerWindows");
                Installer.On(wizard, () => Find<RadioButton>(wizard, "RadioBtnManual").Checked = true);
                Next(wizard, "StepAgentWin");
                string folder = Path.Combine(installer.Temp, "agent");
                Installer.On(wizard, () => Find<Control>(wizard, "I3EditDir").Text = folder);
                Post(wizard, () => Find<Button>(wizard, "I3BtnSaveFiles").PerformClick());
                AnswerBox(wizard);
                string setup = File.ReadAllText(Path.Combine(folder, "setup.xml"));
                Assert.Contains("<port>" + agentPort + "</port>", setup);
                Assert.Contains("<mode>user</mode><user>apmwin</user>", setup);
                Assert.Equal(File.ReadAllBytes(Path.Combine(installer.CdRoot, "I3", "distribution", "psin_ba_WIN.exe")), File.ReadAllBytes(Path.Combine(folder, "psin_ba_WIN.exe")));
                Next(wizard, "StepSummary");
                Install(servers, os, wizard, host);
            }
        }

        /// <summary>An OS apptier install as the README starts it, its Add button pressed: the Add-Server wizard with the flavor chosen.</summary>
        internal static APM_BaseWizard OpenAddServer(Servers servers, string flavor, out APM_BaseWizard os)
        {
            APM_BaseWizard apptier = os = StartApptierInstall(servers, "OS");
            // The recommend step skips itself when the server suggests no instance.
            while (Wait(() => CurrentStep(apptier) == "StepOSProperties" ? (object)apptier : OpenForm("frmMessage")) != apptier) AnswerBox(apptier);
            Post(apptier, () => Find<Button>(apptier, "btnAdd").PerformClick());
            APM_BaseWizard wizard = Wait(() => APM_BaseWizard.m_instance is com.precise.server.APM_Wizard ? APM_BaseWizard.m_instance : null);
            WaitStep(wizard, "StepServer");
            // Next and Cancel lie in the wizard's own (narrower) window, where the mouse reaches them.
            Assert.True(Installer.On(wizard, () => new[] { "btnNext", "btnCancel" }.All(b => wizard.ClientRectangle.Contains(Find<Button>(wizard, b).Bounds))));
            PreciseCombo flavors = Find<PreciseCombo>(wizard, "I3ComboServerType");
            Wait(() => Installer.On(wizard, () => flavors.Items.Count > 0) ? flavors : null);
            Installer.On(wizard, () => flavors.SelectedIndex = IndexOf(flavors, flavor));
            return wizard;
        }

        /// <summary>The server named, the agent's listener port set in the advanced dialog, then Next to the method step.</summary>
        internal static void ToMethodStep(APM_BaseWizard wizard, string name, string dialog, int agentPort, string step)
        {
            Installer.On(wizard, () => Find<Control>(wizard, "I3EditServerName").Text = name);
            Form advanced = Advanced(wizard, dialog);
            Installer.On(advanced, () => Find<Control>(advanced, "I3EditListenerPort").Text = agentPort.ToString());
            Close(wizard, advanced, "btnOk");
            Next(wizard, step);
        }

        /// <summary>The server step's Advanced button pressed: the dialog it opens.</summary>
        internal static Form Advanced(APM_BaseWizard wizard, string dialog)
        {
            Post(wizard, () => Find<Button>(wizard, "BtnAdvanced").PerformClick());
            return Wait(() => OpenForm(dialog));
        }

        /// <summary>The dialog's button (btnOk, btnCancel) pressed; waits until the dialog is closed.</summary>
        internal static void Close(APM_BaseWizard wizard, Form dialog, string button)
        {
            Post(dialog, () => Find<Button>(dialog, button).PerformClick());
            Wait(() => OpenForm(dialog.GetType().Name) == null ? wizard : null);
        }

        /// <summary>
        /// From the summary: install and action items (handled by the child action when one is given, from the install
        /// step on), finish; the apptier's server combo then offers the server added.
        /// </summary>
        internal static void Install(Servers servers, APM_BaseWizard os, APM_BaseWizard wizard, string host, Action installing = null)
        {
            Next(wizard, "StepInstall");
            if (installing != null) installing();
            WaitStep(wizard, "StepActionItems", "StepFinish");
            if (CurrentStep(wizard) == "StepActionItems") Next(wizard, "StepFinish");
            Assert.True(servers.Received("setup"));
            Post(wizard, () => Find<Button>(wizard, "btnNext").PerformClick());
            PreciseCombo offered = Find<PreciseCombo>(os, "cmbServers");
            Wait(() => Installer.On(os, () => IndexOf(offered, host) >= 0) ? os : null);
            Installer.On(os, () => { os.setIsMainWizard(false); os.Close(); return true; });
        }

        /// <summary>The automatic Unix method for this machine's agent, as apmtest with a password the host refuses, to the summary.</summary>
        internal static APM_BaseWizard ToUnixSummary(Servers servers, string host, int agentPort, out APM_BaseWizard os)
        {
            APM_BaseWizard wizard = OpenAddServer(servers, "UNIX", out os);
            ToMethodStep(wizard, host, "dlgAdvancedUnix", agentPort, "StepServerUnix");
            Installer.On(wizard, () => Find<Control>(wizard, "I3EditDir").Text = "/home/apmtest/precise");
            Installer.On(wizard, () => Find<Control>(wizard, "I3EditUser").Text = "apmtest");
            Installer.On(wizard, () => Find<Control>(wizard, "I3EditPass").Text = "wrong-password");
            Next(wizard, "StepSummary");
            return wizard;
        }

        /// <summary>The install asks for the Unix user and password (ba-user-password dialog): typed in, then OK or Cancel.</summary>
        internal static void AnswerPassword(APM_BaseWizard wizard, string user, string password, string button)
        {
            Form dialog = Wait(() => OpenForm("dlgBAUserPassword"));
            Installer.On(dialog, () => Find<Control>(dialog, "txtUsername").Text = user);
            Installer.On(dialog, () => Find<Control>(dialog, "txtPassword").Text = password);
            Close(wizard, dialog, button);
        }

        /// <summary>Ends the agent the wizard started in the folder (its command line names the folder).</summary>
        internal static void EndAgent(string folder)
        {
            foreach (string process in Directory.GetDirectories("/proc"))
            {
                try
                {
                    if (File.ReadAllText(Path.Combine(process, "cmdline")).Contains(folder)) Process.GetProcessById(int.Parse(Path.GetFileName(process))).Kill();
                }
                catch (Exception)
                {
                    // Not a process, or one already gone.
                }
            }
        }

        /// <summary>Runs the program's Main as "debug install host port" and answers the new-instance dialog with the technology.</summary>
        internal static APM_BaseWizard StartApptierInstall(Servers servers, string technology)
        {
            MethodInfo main = typeof(clsAppTierInstaller).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            string[] args = { "debug", "install", "localhost", servers.GuiPort.ToString(), "x", "", "en", "false" };
            Thread thread = new Thread(() => main.Invoke(null, new object[] { args }));
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            Form dialog = Wait(() => OpenForm("dlgNewInstanceDefinition"));
            PreciseCombo technologies = Find<PreciseCombo>(dialog, "cmbTechnology"), environments = Find<PreciseCombo>(dialog, "cmbEnvironment");
            Wait(() => Installer.On(dialog, () => technologies.Items.Count > 0) ? dialog : null);
            Installer.On(dialog, () => technologies.SelectedIndex = IndexOf(technologies, technology));
            Wait(() => Installer.On(dialog, () => environments.Items.Count > 0) ? dialog : null);
            Installer.On(dialog, () => environments.SelectedIndex = 0);
            Installer.On(dialog, () => Find<PreciseCombo>(dialog, "cmbApptier").Text = "Tier1");
            Post(dialog, () => Find<Button>(dialog, "btnOk").PerformClick());
            return Wait(() => APM_BaseWizard.m_instance != null && APM_BaseWizard.m_instance.IsHandleCreated ? APM_BaseWizard.m_instance : null);
        }

        /// <summary>Clicks Next and waits for the step.</summary>
        internal static void Next(APM_BaseWizard wizard, string step)
        {
            Post(wizard, () => Find<Button>(wizard, "btnNext").PerformClick());
            WaitStep(wizard, step);
        }

        internal static string CurrentStep(APM_BaseWizard wizard)
        {
            return Installer.On(wizard, () => wizard.Controls["panelStep"].Controls.Count == 0 ? "" : wizard.Controls["panelStep"].Controls[0].Name);
        }

        internal static void WaitStep(APM_BaseWizard wizard, params string[] steps)
        {
            Wait(() => Array.IndexOf(steps, CurrentStep(wizard)) >= 0 ? wizard : null);
        }

        /// <summary>Waits for a message box over the form and presses its first button; returns the box's text.</summary>
        internal static string AnswerBox(Form owner)
        {
            Form box = Wait(() => OpenForm("frmMessage"));
            lock (Answered) Answered.Add(box);
            string text = Installer.On(box, () => box.Text);
            Post(box, () => FirstButton(box).PerformClick());
            Wait(() => box.IsDisposed || !Installer.On(box, () => box.Visible) ? owner : null);
            return text;
        }

        private static Button FirstButton(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                Button b = c as Button ?? FirstButton(c);
                if (b != null) return b;
            }
            return null;
        }

        internal static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)Installer.On(parent, () => parent.Controls.Find(name, true)[0]);
        }

        internal static int IndexOf(PreciseCombo combo, string value)
        {
            int i = 0;
            foreach (object item in combo.Items)
            {
                if (combo.getItemValue(item) == value) return i;
                i++;
            }
            return -1;
        }

        /// <summary>Runs the action on the control's thread without waiting (a click that opens a modal form).</summary>
        internal static void Post(Control control, Action action)
        {
            control.BeginInvoke(action);
        }

        /// <summary>The message boxes answered: one closing is not taken for the next.</summary>
        private static readonly System.Collections.Generic.HashSet<Form> Answered = new System.Collections.Generic.HashSet<Form>();

        internal static Form OpenForm(string typeName)
        {
            lock (Answered)
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.GetType().Name == typeName && form.IsHandleCreated && form.Visible && !Answered.Contains(form)) return form;
                }
            }
            return null;
        }

        internal static T Wait<T>(Func<T> function, int seconds = 60) where T : class
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                try
                {
                    T value = function();
                    if (value != null) return value;
                }
                catch (InvalidOperationException)
                {
                }
                Thread.Sleep(200);
            }
            throw new TimeoutException();
        }
    }

    /// <summary>The Add-Server wizard's automatic Windows path, in a class of its own (one installer Main per test host).</summary>
    public class AddServerAutomaticWindowsTests
    {
        [Fact]
        public void AddServerAutomaticWindowsInstallsTheAgentOnThisMachine()
        {
            Installer installer = new Installer();
            string host = Dns.GetHostName().ToLowerInvariant(), folder = Path.Combine(installer.Temp, "precise");
            int agentPort = Servers.FreePort();
            // The installer's tools (cppi.exe, cmd.exe) as TargetStepsTests sets them: the credentials are checked on this machine.
            using (new TargetStepsTests())
            using (Servers servers = new Servers(installer.CdRoot, false, "-env", "Env1"))
            {
                try
                {
                    APM_BaseWizard os;
                    APM_BaseWizard wizard = AddServerTests.OpenAddServer(servers, "Windows", out os);
                    AddServerTests.ToMethodStep(wizard, host, "dlgAdvancedWindows", agentPort, "StepServerWindows");
                    // Automatic into a folder of this machine, as apmtest: a wrong password is refused on the target
                    // (AS58) and the step stays; the right one goes on.
                    Installer.On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditDir").Text = folder);
                    Installer.On(wizard, () => AddServerTests.Find<RadioButton>(wizard, "RadioChangeCredentials").Checked = true);
                    Installer.On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditDomain").Text = ".");
                    Installer.On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditUser").Text = "apmtest");
                    Installer.On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditPass").Text = "wrong-password");
                    AddServerTests.Post(wizard, () => AddServerTests.Find<Button>(wizard, "btnNext").PerformClick());
                    var refused = (com.precise.shared.message.frmMessage)AddServerTests.Wait(() => AddServerTests.OpenForm("frmMessage"));
                    Assert.Equal(clsResource.GetRes("AS58"), Installer.On(refused, () => refused.Message));
                    AddServerTests.AnswerBox(wizard);
                    Assert.Equal("StepServerWindows", AddServerTests.CurrentStep(wizard));
                    Installer.On(wizard, () => AddServerTests.Find<Control>(wizard, "I3EditPass").Text = "apmtest1");
                    AddServerTests.Next(wizard, "StepSummary");
                    AddServerTests.Install(servers, os, wizard, host);
                    Assert.Contains("<port>" + agentPort + "</port>", File.ReadAllText(Path.Combine(folder, "setup.xml")));
                }
                finally
                {
                    AddServerTests.EndAgent(folder);
                }
            }
        }
    }

    /// <summary>The Add-Server wizard's automatic Unix path, in a class of its own (one installer Main per test host).</summary>
    public class AddServerAutomaticUnixTests
    {
        [Fact]
        public void AddServerAutomaticUnixRunsToFinish()
        {
            Installer installer = new Installer();
            string host = Dns.GetHostName().ToLowerInvariant();
            int agentPort = Servers.FreePort();
            // The GUI server installs the agent of an automatic Unix server itself: here it answers already.
            using (Servers servers = new Servers(installer.CdRoot, false, "-agent", host + ":" + agentPort, "-env", "Env1"))
            {
                APM_BaseWizard os;
                APM_BaseWizard wizard = AddServerTests.ToUnixSummary(servers, host, agentPort, out os);
                // The host refuses the login the install needs: the user and password are asked for; OK sends those typed
                // and the install goes on. Installed as apmtest, not root: two action items, the runnable one checked. The
                // copy holds both; Run has the server run the first (it checks the agent), Mark as performed the other;
                // then none is left.
                AddServerTests.Install(servers, os, wizard, host, () =>
                {
                    AddServerTests.AnswerPassword(wizard, "apmtest", "apmtest1", "btnOk");
                    AddServerTests.WaitStep(wizard, "StepActionItems");
                    Func<int, CheckBox[]> items = count => Installer.On(wizard, () =>
                    {
                        CheckBox[] boxes = wizard.Controls.Find("ucChkBox", true).OfType<CheckBox>().ToArray();
                        return boxes.Length == count ? boxes : null;
                    });
                    CheckBox[] shown = AddServerTests.Wait(() => items(2));
                    Assert.True(Installer.On(wizard, () => shown[0].Checked && !shown[1].Checked));
                    AddServerTests.Post(wizard, () => AddServerTests.Find<Button>(wizard, "btnClipboard").PerformClick());
                    string copied = AddServerTests.Wait(() => Installer.On(wizard, () => Clipboard.ContainsText() ? Clipboard.GetText() : null));
                    Assert.Contains("restart the agent at " + host + ":" + agentPort, copied);
                    Assert.Contains("as root: start the agent in /home/apmtest/precise at boot", copied);
                    Press(wizard, "btnRun");
                    CheckBox left = AddServerTests.Wait(() => items(1))[0];
                    Assert.True(servers.Received(" restart " + host + ":" + agentPort + " True"));
                    Assert.Contains("as root", Installer.On(wizard, () => string.Concat(left.Parent.Controls.OfType<Label>().Select(l => l.Text))));
                    Installer.On(wizard, () => left.Checked = true);
                    Assert.False(Installer.On(wizard, () => AddServerTests.Find<Button>(wizard, "btnRun").Enabled));
                    Press(wizard, "btnPerformed");
                    AddServerTests.WaitStep(wizard, "StepFinish");
                });
                Assert.True(servers.Received("server-summary"));
            }
        }

        /// <summary>Presses an action-items button once it is enabled.</summary>
        private static void Press(APM_BaseWizard wizard, string name)
        {
            Button button = AddServerTests.Find<Button>(wizard, name);
            AddServerTests.Wait(() => Installer.On(wizard, () => button.Visible && button.Enabled) ? button : null);
            AddServerTests.Post(wizard, () => button.PerformClick());
        }
    }

    /// <summary>The Add-Server wizard's automatic Unix path, its password asked for and cancelled, in a class of its own (one installer Main per test host).</summary>
    public class AddServerUnixPasswordCancelTests
    {
        [Fact]
        public void CancelledUnixPasswordStopsTheInstall()
        {
            Installer installer = new Installer();
            string host = Dns.GetHostName().ToLowerInvariant();
            int agentPort = Servers.FreePort();
            using (Servers servers = new Servers(installer.CdRoot, false, "-agent", host + ":" + agentPort, "-env", "Env1"))
            {
                APM_BaseWizard os;
                APM_BaseWizard wizard = AddServerTests.ToUnixSummary(servers, host, agentPort, out os);
                AddServerTests.Next(wizard, "StepInstall");
                // Cancel (the right password typed): the install stops with its error told and the step stays, Back on again.
                AddServerTests.AnswerPassword(wizard, "apmtest", "apmtest1", "btnCancel");
                AddServerTests.AnswerBox(wizard);
                Assert.Equal("StepInstall", AddServerTests.CurrentStep(wizard));
                AddServerTests.Wait(() => Installer.On(wizard, () => wizard.BackEnabled) ? wizard : null, 10);
            }
        }
    }
}

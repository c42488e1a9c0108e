using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared.BaseControls;
using com.precise.shared.encryption;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.tea;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// The apptier wizards against the GUI server stand-in, started as the README's debug command line
    /// does: install through the new-instance dialog, edit and uninstall of the instance installed.
    /// </summary>
    public class ApptierTests
    {
        [Fact]
        public void OsInstall()
        {
            using (Apptier run = new Apptier())
            {
                APM_BaseWizard wizard = run.Install("OS", "App1", "Tier1");
                Control step = run.WaitStep(wizard, "StepOSProperties");
                // A server is required: without one, Next stays on the step and asks the server nothing.
                Apptier.Wait(() => run.Servers.Received("apptier-get-servers"));
                run.Next(wizard);
                Thread.Sleep(1000);
                Assert.Same(step, run.WaitStep(wizard, "StepOSProperties"));
                Assert.False(run.Servers.Received("apptier-set-server"));
                run.Select(step, "cmbServers", "localhost");
                run.Next(wizard);
                Assert.Contains("collector-server-machine-name\tlocalhost", run.Summary(wizard));
                run.Finish(wizard);
                Assert.True(run.Servers.Received("setup"));
            }
        }

        [Fact]
        public void OsEdit()
        {
            using (Apptier run = new Apptier())
            {
                string id = run.Setup("OS", "collector-server-machine-name", "localhost");
                APM_BaseWizard wizard = run.Start("edit", "OS", id);
                run.Select(run.WaitStep(wizard, "StepOSProperties"), "cmbServers", "localhost");
                run.Next(wizard);
                Assert.Contains("setup-mode\tedit", run.Summary(wizard));
                run.Finish(wizard);
            }
        }

        [Fact]
        public void OsUninstall()
        {
            using (Apptier run = new Apptier())
            {
                string id = run.Setup("OS", "collector-server-machine-name", "localhost");
                APM_BaseWizard wizard = run.Start("uninstall", "OS", id);
                run.WaitStep(wizard, "StepUninstallProperties");
                run.Next(wizard);
                Assert.Contains("setup-mode\tuninstall", run.Summary(wizard));
                run.Finish(wizard);
                // The server is free for a new OS instance.
                run.Setup("OS", "collector-server-machine-name", "localhost");
            }
        }

        [Fact]
        public void VCenterInstall()
        {
            using (Apptier run = new Apptier())
            {
                APM_BaseWizard wizard = run.Install("VC", "App1", "Tier1");
                Control step = run.WaitStep(wizard, "StepVCProperties");
                run.Select(step, "cmbServers", "localhost");
                run.Select(step, "cmbInstanceServers", "localhost");
                Installer.On(step, () =>
                {
                    step.Controls.Find("txtPort", true)[0].Text = "443";
                    step.Controls.Find("txtLogin", true)[0].Text = "vcadmin";
                    return step.Controls.Find("txtPassword", true)[0].Text = "secret";
                });
                run.Next(wizard);
                string summary = run.Summary(wizard);
                Assert.Contains("vmware-center-user\tvcadmin", summary);
                Assert.Contains("vmware-center-port\t443", summary);
                run.Finish(wizard);
            }
        }

        [Fact]
        public void DotNetInstall()
        {
            using (Apptier run = new Apptier())
            {
                APM_BaseWizard wizard = run.Install("DN", "App1", "Tier1");
                Control step = run.WaitStep(wizard, "StepDotNetProperties");
                run.Select(step, "cmbServers", "localhost");
                Apptier.Wait(() => run.Servers.Received("apptier-set-server"));
                Installer.On(step, () =>
                {
                    ((RadioButton)step.Controls.Find("rbtnNet", true)[0]).Checked = true;
                    step.Controls.Find("txtNetInstance", true)[0].Text = "app1.exe";
                    return step.Controls.Find("txtInstanceName", true)[0].Text = "APP1";
                });
                run.Next(wizard);
                string summary = run.Summary(wizard);
                Assert.Contains("instance-name\tAPP1", summary);
                Assert.Contains("process-name\tapp1.exe", summary);
                run.Finish(wizard);
            }
        }
    }

    /// <summary>
    /// A stand-in with a basic agent on this machine added as a server, and the installer run in one of
    /// the apptier modes on an STA thread of the test.
    /// </summary>
    internal sealed class Apptier : IDisposable
    {
        internal readonly Installer Installer = new Installer();
        internal readonly Servers Servers;

        internal Apptier()
        {
            // Requests of a wizard closed by an earlier test can hold pool threads (their answers wait for its window).
            ThreadPool.SetMinThreads(64, 64);
            Servers = new Servers(Installer.CdRoot, true, "-env", "App1");
            AddServer("localhost", Servers.AgentPort);
        }

        /// <summary>The install mode: the new-instance dialog is answered, then the wizard is returned.</summary>
        internal APM_BaseWizard Install(string technology, string environment, string tier)
        {
            Exception failed = null;
            Thread dialog = new Thread(() =>
            {
              try
              {
                dlgNewInstanceDefinition tea = Wait(() => Application.OpenForms.Cast<Form>().ToArray().OfType<dlgNewInstanceDefinition>().FirstOrDefault(f => f.IsHandleCreated && !f.IsDisposed));
                Select(tea, "cmbTechnology", technology);
                Select(tea, "cmbEnvironment", environment);
                // The tier is typed once the environment's tiers are listed (listing them empties the box).
                Wait(() =>
                {
                    Installer.On(tea, () => ((PreciseCombo)tea.Controls.Find("cmbApptier", true)[0]).Text = tier);
                    Click(tea, "btnOk");
                    Thread.Sleep(1000);
                    return tea.IsDisposed || !tea.IsHandleCreated;
                });
              }
              catch (Exception e)
              {
                  failed = e;
              }
            });
            dialog.IsBackground = true;
            dialog.Start();
            try
            {
                return Installer.StartWizard("debug", "install", "localhost", Servers.GuiPort.ToString(), "x", "", "en", "false");
            }
            catch (TimeoutException e)
            {
                throw new TimeoutException("the new-instance dialog: " + failed, e);
            }
        }

        /// <summary>Runs the installer in the mode (edit, uninstall ...) on the instance.</summary>
        internal APM_BaseWizard Start(string mode, string technology, string id)
        {
            return Installer.StartWizard("debug", mode, "localhost", Servers.GuiPort.ToString(), technology, id, "en", "false");
        }

        /// <summary>Waits until the wizard shows the step of that class, and returns it.</summary>
        internal Control WaitStep(APM_BaseWizard wizard, string type)
        {
            return Wait(() => Installer.On(wizard, () =>
            {
                Control step = wizard.Controls["panelStep"].Controls.Count == 0 ? null : wizard.Controls["panelStep"].Controls[0];
                return step != null && step.GetType().Name == type && wizard.Controls["lblStepTitle"].Text != "" ? step : null;
            }));
        }

        /// <summary>The summary step's text, once the server's answer is shown.</summary>
        internal string Summary(APM_BaseWizard wizard)
        {
            Control step = WaitStep(wizard, "BaseStepSummary");
            return Wait(() => Installer.On(step, () =>
            {
                Control[] text = step.Controls.Find("txtSummary", true);
                return text.Length > 0 && text[0].Text != "" ? text[0].Text : null;
            }));
        }

        /// <summary>Installs from the summary, then closes the wizard from its finish step; the wizard ends its server session.</summary>
        internal void Finish(APM_BaseWizard wizard)
        {
            Next(wizard);
            WaitStep(wizard, "BaseStepFinish");
            Installer.On(wizard, () => { wizard.setIsMainWizard(false); return true; });
            Next(wizard);
            // The wizard's thread ends with it: its state is read from here.
            Wait(() => wizard.IsDisposed || !wizard.IsHandleCreated);
            Wait(() => Servers.Received("parallel-end"));
        }

        /// <summary>Selects the combo's item of that value once the server's answer has filled it.</summary>
        internal void Select(Control parent, string combo, string value)
        {
            PreciseCombo c = (PreciseCombo)Installer.On(parent, () => parent.Controls.Find(combo, true)[0]);
            Wait(() => Installer.On(parent, () =>
            {
                for (int i = 0; i < c.Items.Count; i++)
                {
                    if (c.getItemValue(c.Items.getValueByIndex(i)) == value)
                    {
                        c.SelectedIndex = i;
                        return true;
                    }
                }
                return false;
            }));
        }

        internal void Click(Control parent, string button)
        {
            Installer.On(parent, () => { ((Button)parent.Controls.Find(button, true)[0]).PerformClick(); return true; });
        }

        internal void Next(APM_BaseWizard wizard)
        {
            Click(wizard, "btnNext");
        }

        /// <summary>
        /// Closes the wizard as one that is not the main wizard, and the program's other windows; its Main
        /// goes on running a message loop with no form, on a thread that no longer holds the test process.
        /// </summary>
        internal void Close(APM_BaseWizard wizard)
        {
            Installer.On(wizard, () => { wizard.setIsMainWizard(false); wizard.Close(); return true; });
        }

        internal static T Wait<T>(Func<T> found) where T : class
        {
            DateTime end = DateTime.Now.AddSeconds(60);
            while (DateTime.Now < end)
            {
                T value = found();
                if (value != null) return value;
                Thread.Sleep(200);
            }
            throw new TimeoutException("waited in vain");
        }

        internal static bool Wait(Func<bool> condition)
        {
            return Wait(() => condition() ? "" : null) != null;
        }

        /// <summary>The Add-Server wizard's setup, sent as the installer sends it: the agent at host:port joins the GUI server.</summary>
        private void AddServer(string host, int port)
        {
            Session("setup", "setup-process", "server", "handle-server-machine-name", host, "server-machine-port-" + host, port.ToString());
        }

        /// <summary>An instance installed in App1/Tier1 as the install wizard's requests do; returns the id the server gave it.</summary>
        internal string Setup(string technology, params string[] nameValues)
        {
            string[] process = { "setup-process", "apptier-" + technology, "setup-mode", "install" };
            Session("start-installer", process.Concat(new[] { "environment-name", "App1", "apptier-name", "Tier1" }).ToArray());
            Session("setup", process.Concat(nameValues).ToArray());
            return Session("apptier-summary", "<instance-id/>").SelectSingleNode("//instance-id/selected/rowset/row/instance-id").InnerText;
        }

        /// <summary>Sends the setup handler request with the parameters in a new session, following its progress.</summary>
        private XmlDocument Session(string id, params string[] nameValues)
        {
            string required = nameValues.Length == 1 ? nameValues[0] : "";
            string url = "http://localhost:" + Servers.GuiPort + GuiServer.Program.SERVLET;
            if (cookies == null)
            {
                cookies = new CookieContainer();
                Post(url, "in-infra", "<root name='GUI'><request id='100' desc='user login'><user command='login'><username>admin</username><password>"
                    + new EncryptionMethodI3Internal().encrypt("admin") + "</password></user></request></root>");
                session = Post(url, "in-setup-progress", "<requests><request type='__session_start'/></requests>").SelectSingleNode("//session-id").InnerText;
            }
            string parameters = "";
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
            {
                parameters += "<parameter name='" + nameValues[i] + "' value='" + nameValues[i + 1] + "'/>";
            }
            XmlDocument answer = Post(url, "in-setup-progress", "<requests><request type='gui-setup-handler' id='" + id + "'><parameters>" + parameters
                + "</parameters><required-response-elements>" + required + "</required-response-elements><session-id>" + session + "</session-id></request></requests>");
            while (answer.SelectSingleNode("//progress") != null)
            {
                answer = Post(url, "in-setup-progress", "<requests><request type='__progress'><session-id>" + session + "</session-id></request></requests>");
            }
            Assert.Null(answer.SelectSingleNode("//error"));
            return answer;
        }

        private CookieContainer cookies;
        private string session;

        private XmlDocument Post(string url, string target, string body)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.CookieContainer = cookies;
            request.Headers.Add("TARGET", target);
            byte[] data = Encoding.UTF8.GetBytes(body);
            using (Stream stream = request.GetRequestStream()) stream.Write(data, 0, data.Length);
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(reader.ReadToEnd());
                return doc;
            }
        }

        public void Dispose()
        {
            // The program's windows close on their own threads (a thread may have ended, and Invoke would wait for
            // it for ever); then the message loop of its Main ends, and Main returns.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (form is APM_BaseWizard) ((APM_BaseWizard)form).setIsMainWizard(false);
                if (form.IsHandleCreated) form.BeginInvoke(new Action(form.Close));
            }
            DateTime closing = DateTime.Now.AddSeconds(10);
            Wait(() => Application.OpenForms.Count == 0 || DateTime.Now > closing);
            Thread main = (Thread)typeof(Installer).GetField("thread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Installer);
            if (main != null)
            {
                Quit(main);
                main.Join(10000);
            }
            Servers.Dispose();
        }

        /// <summary>
        /// Ends the message loop of the thread. Mono's Application.Exit posts its quit message to the queue of the
        /// process's first window thread only (an earlier test's), so the message goes to the thread's own queue.
        /// </summary>
        internal static void Quit(Thread thread)
        {
            Assembly forms = typeof(Form).Assembly;
            Type x11 = forms.GetType("System.Windows.Forms.XplatUIX11"), hwndType = forms.GetType("System.Windows.Forms.Hwnd"), msg = forms.GetType("System.Windows.Forms.Msg");
            BindingFlags all = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            object driver = x11.GetMethod("GetInstance", all).Invoke(null, null);
            IntPtr foster = (IntPtr)x11.GetField("FosterParent", all).GetValue(null);
            object hwnd = hwndType.GetMethod("ObjectFromHandle", all).Invoke(null, new object[] { foster });
            FieldInfo queue = hwndType.GetField("queue", all);
            object own = queue.GetValue(hwnd);
            queue.SetValue(hwnd, x11.GetMethod("ThreadQueue", all).Invoke(driver, new object[] { thread }));
            x11.GetMethod("PostMessage", all, null, new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null)
                .Invoke(driver, new object[] { foster, Enum.ToObject(msg, 0x12), IntPtr.Zero, IntPtr.Zero });
            queue.SetValue(hwnd, own);
        }
    }
}

using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared.apptierBase;
using com.precise.shared.BaseControls;
using com.precise.shared.encryption;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.i3WizardFramework;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// The web and j2ee apptier wizards and the cluster modes, each started from its command line (debug form)
    /// against the GUI server stand-in, with a server added to it whose agent answers.
    /// </summary>
    public class ApptierWebTests
    {
        [Fact]
        public void WebInstallOfAJavaServerSendsTheTypedValuesToTheSummary()
        {
            using (Run run = new Run())
            {
                APM_BaseWizard wizard = run.Install("WW");
                run.Select(wizard, "cmbType", "WebLogic");
                run.Select(wizard, "cmbServers", "localhost");
                run.Next(wizard, "StepWebInstanceProperties");
                run.Type(wizard, "txtConfFile", "/opt/weblogic/config.xml");
                run.Type(wizard, "txtInstanceName", "web1");
                run.Next(wizard, "StepWebDomains");
                run.AddDomain(wizard, "8080");
                run.Next(wizard, "StepSummary");
                Assert.Contains("web1", run.Summary(wizard));
                Assert.Contains("8080", run.Summary(wizard));
                run.Finish(wizard);
            }
        }

        /// <summary>A stand-in with an environment and an added server, and the installer started against it.</summary>
        internal sealed class Run : IDisposable
        {
            internal readonly Installer Installer = new Installer();
            internal readonly Servers Servers;
            private APM_BaseWizard m_wizard;

            private readonly int m_secondAgent = Servers.FreePort();

            /// <summary>The stand-in with a server added (localhost) and, when asked, a second one (127.0.0.1).</summary>
            internal Run(bool twoServers = false)
            {
                Servers = new Servers(Installer.CdRoot, true, "-env", "Env1", "-agent", "127.0.0.1:" + m_secondAgent);
                AddServer("localhost", Servers.AgentPort);
                if (twoServers) AddServer("127.0.0.1", m_secondAgent);
            }

            /// <summary>Install mode: the new-instance dialog takes the technology, environment and a new tier.</summary>
            internal APM_BaseWizard Install(string technology, string mode = "install")
            {
                Task.Run(() =>
                {
                    Form dialog = WaitFor(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "dlgNewInstanceDefinition" && f.Visible));
                    WaitFor(() => Installer.On(dialog, () => Combo(dialog, "cmbTechnology").Items.Count > 0));
                    Installer.On(dialog, () => { clsBaseApptierWizard.SelectComboByValue(Combo(dialog, "cmbTechnology"), technology); return true; });
                    WaitFor(() => Installer.On(dialog, () => Combo(dialog, "cmbEnvironment").Items.Count > 0));
                    Installer.On(dialog, () => { clsBaseApptierWizard.SelectComboByValue(Combo(dialog, "cmbEnvironment"), "Env1"); return true; });
                    Thread.Sleep(500);
                    Installer.On(dialog, () => { Combo(dialog, "cmbApptier").Text = "Tier1"; ((Button)dialog.Controls.Find("btnOk", true)[0]).PerformClick(); return true; });
                });
                APM_BaseWizard wizard = Start(mode, technology, "");
                // The recommend step passes on by itself when the tier has nothing to recommend (its
                // answer can come before the step shows: then it is moved on here).
                Thread.Sleep(2000);
                Installer.On(wizard, () => { if (Step(wizard) == wizard.GetStep("StepRecommend") && !wizard.NextEnabled) wizard.MoveNext(); return true; });
                return wizard;
            }

            internal APM_BaseWizard Start(string mode, string technology, string entity)
            {
                m_wizard = Installer.StartWizard("debug", mode, "localhost", Servers.GuiPort.ToString(), technology, entity, "en", "false");
                // Main goes on running its message loop with no form (the program ends by Environment.Exit).
                Thread main = (Thread)typeof(Installer).GetField("thread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Installer);
                if (main.IsAlive) main.IsBackground = true;
                return m_wizard;
            }

            /// <summary>A field of the cluster servers step shown.</summary>
            internal static T Field<T>(APM_BaseWizard wizard, string name)
            {
                return Installer.On(wizard, () => (T)typeof(BaseStepClusterServers).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Step(wizard)));
            }

            internal void Select(APM_BaseWizard wizard, string combo, string value)
            {
                WaitFor(() => Installer.On(wizard, () => Combo(Step(wizard), combo).Items.IndexOf(value) >= 0 && !Busy(wizard)));
                Installer.On(wizard, () => { clsBaseApptierWizard.SelectComboByValue(Combo(Step(wizard), combo), value); return true; });
                WaitFor(() => Installer.On(wizard, () => !Busy(wizard)));
            }

            internal void Type(APM_BaseWizard wizard, string box, string text)
            {
                WaitFor(() => Installer.On(wizard, () => !Busy(wizard)));
                Installer.On(wizard, () => Step(wizard).Controls.Find(box, true)[0].Text = text);
            }

            /// <summary>Next, then waits for the named step.</summary>
            internal void Next(APM_BaseWizard wizard, string step)
            {
                WaitFor(() => Installer.On(wizard, () => !Busy(wizard) && wizard.NextEnabled));
                Installer.On(wizard, () => { ((Button)wizard.Controls["btnNext"]).PerformClick(); return true; });
                WaitFor(() => Installer.On(wizard, () => Step(wizard) == wizard.GetStep(step)));
            }

            /// <summary>From the summary: install, then action items (if any) to the finish step.</summary>
            internal void Finish(APM_BaseWizard wizard, string finish = "StepFinish")
            {
                Installer.On(wizard, () => { ((Button)wizard.Controls["btnNext"]).PerformClick(); return true; });
                WaitFor(() => Installer.On(wizard, () => Step(wizard) == wizard.GetStep(finish) || Step(wizard) == wizard.GetStep("StepActionItems")));
                if (Installer.On(wizard, () => Step(wizard) == wizard.GetStep("StepActionItems"))) Next(wizard, finish);
            }

            /// <summary>The summary as the summary step shows it (under Mono, as text).</summary>
            internal string Summary(APM_BaseWizard wizard)
            {
                return WaitFor(() => Installer.On(wizard, () => { Control[] text = Step(wizard).Controls.Find("txtSummary", true); return text.Length == 0 ? null : text[0].Text; }));
            }

            /// <summary>The domains step's Add: the dialog takes a port on all addresses.</summary>
            internal void AddDomain(APM_BaseWizard wizard, string port)
            {
                Form dialog = Open(wizard, "btnAddDomains", "dlgAddDomains");
                Installer.On(dialog, () => { dialog.Controls.Find("txtSpecificPort", true)[0].Text = port; ((Button)dialog.Controls.Find("btnOk", true)[0]).PerformClick(); return true; });
                WaitFor(() => Installer.On(wizard, () => !dialog.Visible));
            }

            /// <summary>Clicks a button of the step that opens a dialog, and returns the dialog once it shows.</summary>
            internal Form Open(APM_BaseWizard wizard, string button, string dialog)
            {
                WaitFor(() => Installer.On(wizard, () => !Busy(wizard)));
                wizard.BeginInvoke(new Action(() => ((Button)Step(wizard).Controls.Find(button, true)[0]).PerformClick()));
                return WaitFor(() => Installer.On(wizard, () => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == dialog && f.Visible)));
            }

            internal static Control Step(APM_BaseWizard wizard)
            {
                return wizard.Controls["panelStep"].Controls[0];
            }

            internal static PreciseCombo Combo(Control parent, string name)
            {
                return (PreciseCombo)parent.Controls.Find(name, true)[0];
            }

            /// <summary>True while the step shown waits for an answer.</summary>
            private static bool Busy(APM_BaseWizard wizard)
            {
                return (int)typeof(APM_BaseStep).GetField("m_requests", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Step(wizard)) > 0;
            }

            internal static T WaitFor<T>(Func<T> value)
            {
                DateTime end = DateTime.Now.AddSeconds(60);
                while (true)
                {
                    T found = value();
                    if (!Equals(found, default(T))) return found;
                    if (DateTime.Now > end) throw new TimeoutException();
                    Thread.Sleep(200);
                }
            }

            /// <summary>A server added to the GUI server, as the Add-Server wizard's setup adds it: its agent answers.</summary>
            private void AddServer(string host, int agentPort)
            {
                Assert.Null(Setup("setup", "in-setup-progress", "", "setup-process", "server", "handle-server-machine-name", host, "server-machine-port-" + host, agentPort.ToString()).SelectSingleNode("//error"));
            }

            /// <summary>A cluster of one instance on localhost, set up as the cluster install's requests do; returns its id.</summary>
            internal string Cluster(string technology, string name)
            {
                m_session = null;
                Setup("start-installer", "in-setup-progress", "", "setup-process", "apptier-" + technology, "setup-mode", "install", "environment-name", "Env1", "apptier-name", "Tier1");
                Setup("apptier-set-instance-data", "in-setup-progress", "", "is-cluster", "true", "collector-server-machine-name", "localhost", "instance-identifier", name);
                Setup("setup", "in-setup-progress", "");
                return Setup("get-cluster-servers", "in-cluster-streaming", "").SelectSingleNode("//cluster-id").InnerText;
            }

            private CookieContainer m_cookies;
            private string m_session;

            /// <summary>A request in this test's own session of the GUI server, its progress followed to the end.</summary>
            internal XmlDocument Setup(string id, string target, string required, params string[] nameValues)
            {
                if (m_cookies == null)
                {
                    m_cookies = new CookieContainer();
                    Post("in-infra", "<root name='GUI'><request id='100' desc='user login'><user command='login'><username>admin</username><password>"
                        + new EncryptionMethodI3Internal().encrypt("admin") + "</password></user></request></root>");
                }
                if (m_session == null) m_session = Post(target, "<requests><request type='__session_start'/></requests>").SelectSingleNode("//session-id").InnerText;
                string parameters = "";
                for (int i = 0; i + 1 < nameValues.Length; i += 2) parameters += "<parameter name='" + nameValues[i] + "' value='" + nameValues[i + 1] + "'/>";
                XmlDocument answer = Post(target, "<requests><request type='gui-setup-handler' id='" + id + "'><parameters>" + parameters + "</parameters><required-response-elements>"
                    + required + "</required-response-elements><session-id>" + m_session + "</session-id></request></requests>");
                while (answer.SelectSingleNode("//progress") != null)
                {
                    answer = Post(target, "<requests><request type='__progress'><session-id>" + m_session + "</session-id></request></requests>");
                }
                return answer;
            }

            private XmlDocument Post(string target, string body)
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://localhost:" + Servers.GuiPort + "/i3/servlet/com.gardetec.gui.website.CommunicationServlet");
                request.Method = "POST";
                request.CookieContainer = m_cookies;
                request.Headers["TARGET"] = target;
                byte[] data = System.Text.Encoding.UTF8.GetBytes(body);
                using (System.IO.Stream stream = request.GetRequestStream()) stream.Write(data, 0, data.Length);
                using (WebResponse response = request.GetResponse())
                using (System.IO.StreamReader reader = new System.IO.StreamReader(response.GetResponseStream()))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(reader.ReadToEnd());
                    return doc;
                }
            }

            public void Dispose()
            {
                if (m_wizard != null && !m_wizard.IsDisposed)
                {
                    Installer.On(m_wizard, () => { m_wizard.setIsMainWizard(false); m_wizard.Close(); return true; });
                }
                Thread main = (Thread)typeof(Installer).GetField("thread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Installer);
                if (main != null && main.IsAlive) main.IsBackground = true;
                Servers.Dispose();
            }
        }
    }

    /// <summary>A cluster mode of ApptierWebTests, in a class of its own: .ci/run gives each class its own test host, and a
    /// host that has run two installer Mains already can end on a third.</summary>
    public class ApptierWebClusterInstallTests
    {
        /// <summary>A j2ee cluster installed on one server; the cluster servers step adds a second one.</summary>
        [Fact]
        public void J2eeClusterInstallAddsAServerInTheClusterServersStep()
        {
            using (ApptierWebTests.Run run = new ApptierWebTests.Run(true))
            {
                APM_BaseWizard wizard = run.Install("JE", "cluster-install");
                run.Select(wizard, "cmbServer", "localhost");
                run.Select(wizard, "cmbType", "WebLogic");
                run.Type(wizard, "txtInstance", "cluster1");
                run.Next(wizard, "StepSummary");
                run.Finish(wizard, "StepClusterServers");
                PreciseTable all = ApptierWebTests.Run.Field<PreciseTable>(wizard, "m_tableAll"), selected = ApptierWebTests.Run.Field<PreciseTable>(wizard, "m_tableSelected");
                ApptierWebTests.Run.WaitFor(() => Installer.On(wizard, () => selected.Rows.Count == 1 && all.Rows.Count == 1));
                Installer.On(wizard, () => { all.Rows[0].Selected = true; ApptierWebTests.Run.Field<PreciseButton>(wizard, "m_buttonRight").PerformClick(); return true; });
                ApptierWebTests.Run.WaitFor(() => Installer.On(wizard, () => selected.Rows.Count == 2 && all.Rows.Count == 0));
                run.Next(wizard, "BaseStepClusterFinish");
                // The finish step asks for the cluster's name once it shows.
                ApptierWebTests.Run.WaitFor(() => run.Servers.Received("get-cluster-name"));
            }
        }
    }

    /// <summary>The j2ee wizard of ApptierWebTests, in a class of its own (one installer Main per test host).</summary>
    public class ApptierJ2eeTests
    {
        [Fact]
        public void J2eeInstallSendsTheTypedValuesToTheSummary()
        {
            using (ApptierWebTests.Run run = new ApptierWebTests.Run())
            {
                APM_BaseWizard wizard = run.Install("JE");
                run.Select(wizard, "cmbServer", "localhost");
                run.Select(wizard, "cmbType", "Tomcat");
                run.Type(wizard, "txtInstance", "j2ee1");
                run.Next(wizard, "StepSummary");
                Assert.Contains("j2ee1", run.Summary(wizard));
                Assert.Contains("Tomcat", run.Summary(wizard));
                run.Finish(wizard);
            }
        }
    }
}

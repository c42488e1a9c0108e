using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared.BaseControls;
using com.precise.shared.I3BrowserDialog;
using com.precise.shared.i3WizardFramework;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// The web wizard's IIS, Oracle and SAP ABAP instance steps, web edit and uninstall, and the cluster edit, advanced
    /// edit and uninstall of web and j2ee, each run in a child process (FormRun) from its debug command line against the
    /// GUI server stand-in, with localhost and 127.0.0.1 added (their agents answer).
    /// </summary>
    public class ApptierWebMoreTests
    {
        /// <summary>An IIS instance set up before: its version and site are what the server detects on its server.</summary>
        internal static string[] Iis1(string server)
        {
            return new[]
            {
                "collector-server-machine-name", server, "web-type", "IIS", "web-server-version", "IIS7", "web-real-name", "Site1",
                "web-iis-instance-number", "3", "instance-identifier", "iis1"
            };
        }

        [Fact]
        public void IisInstanceTakesTheDetectedSiteAndTheTypedName()
        {
            string summary = Install("WebIis", "localhost");
            Assert.Contains("from the site: iis1 3", summary);
            Assert.Contains("web-real-name\tSite1", summary);
            Assert.Contains("web-iis-instance-number\t3", summary);
            Assert.Contains("instance-identifier\tiis2", summary);
            Assert.Contains("port=\"8081\"", summary);
        }

        [Fact]
        public void OracleInstanceSendsItsConfigurationFile()
        {
            string summary = Install("WebOracle");
            Assert.Matches("web-configuration-file\t/\\S*/ohs/httpd.conf", summary);
            Assert.Contains("instance-identifier\tohs1", summary);
            Assert.Contains("port=\"7777\"", summary);
        }

        [Fact]
        public void SapAbapInstanceSendsItsSystemConnection()
        {
            string summary = Install("WebSap");
            Assert.Contains("user required: stayed", summary);
            Assert.Contains("web-sap-system-name\tPRD", summary);
            Assert.Contains("web-sap-system-number\t01", summary);
            Assert.Contains("web-sap-client-id\t100", summary);
            Assert.Contains("instance-identifier\tsap1", summary);
        }

        /// <summary>The domains step: Next with no port shows the error; a port takes only 1 to 65535 and is required.</summary>
        [Fact]
        public void DomainsNeedAPortInRange()
        {
            string summary = Install("WebDomainRules");
            Assert.Contains("no port: 199", summary);
            Assert.Contains("0: \"\" open", summary);
            Assert.Contains("65536: \"6553\" closed", summary);
            Assert.Contains("port=\"6553\"", summary);
        }

        /// <summary>
        /// A cluster on localhost: its edit adds 127.0.0.1 in the cluster servers step to the cluster finish, its uninstall
        /// removes the cluster and both instances.
        /// </summary>
        [Theory]
        [InlineData("WW")]
        [InlineData("JE")]
        public void ClusterEditAddsAServerThenUninstallRemovesTheCluster(string technology)
        {
            using (ApptierWebTests.Run run = new ApptierWebTests.Run(true))
            {
                string id = run.Cluster(technology, "cluster1");
                string port = run.Servers.GuiPort.ToString();
                Assert.Contains("finish: ", FormRun.Run(run.Installer, "ClusterEdit", "debug", "cluster-edit", "localhost", port, technology, id, "en", "false"));
                Assert.Equal("2", ClusterInstances(run));
                Assert.Contains("collector-server-machine-name\tlocalhost, 127.0.0.1", FormRun.Run(run.Installer, "WebUninstall", "debug", "cluster-uninstall", "localhost", port, technology, id, "en", "false"));
                Assert.Null(ClusterInstances(run));
            }
        }

        /// <summary>The advanced edit of a web cluster starts at its instance properties: the new name reaches the summary, the setup runs to the cluster finish.</summary>
        [Fact]
        public void WebClusterAdvancedEditStartsAtTheInstanceProperties()
        {
            using (ApptierWebTests.Run run = new ApptierWebTests.Run(true))
            {
                string id = run.Cluster("WW", "cluster1");
                string output = FormRun.Run(run.Installer, "ClusterAdvancedEdit", "debug", "cluster-advanced-edit", "localhost", run.Servers.GuiPort.ToString(), "WW", id, "en", "false");
                Assert.Contains("instance-identifier\tcluster2", output);
                Assert.Contains("finish", output);
            }
        }

        /// <summary>The number of instances of the cluster in Env1/Tier1, or null when there is none.</summary>
        private static string ClusterInstances(ApptierWebTests.Run run)
        {
            XmlNode amount = FormRun.Ask(run.Servers, "in-applications-streaming", "get-instances", "environment-name", "Env1", "apptier-name", "Tier1", "is-cluster", "true")
                .SelectSingleNode("//INSTANCES_AMOUNT");
            return amount == null ? null : amount.InnerText;
        }

        /// <summary>The action run in install mode, after the IIS instance iis1 is set up in Env1/Tier1 on the server; returns what it printed.</summary>
        private static string Install(string action, string iis1Server = "127.0.0.1")
        {
            using (ApptierWebTests.Run run = new ApptierWebTests.Run(true))
            {
                FormRun.Setup(run.Servers, "WW", "Env1", "Tier1", Iis1(iis1Server));
                string output = FormRun.Run(run.Installer, action, "debug", "install", "localhost", run.Servers.GuiPort.ToString(), "x", "", "en", "false");
                return output.Replace("'", "\"");
            }
        }
    }

    /// <summary>The single-instance web edit and uninstall of ApptierWebMoreTests, in a class of its own (a host of its own in .ci/run).</summary>
    public class ApptierWebEditTests
    {
        /// <summary>Edit of an IIS instance to the finish (its new name reaches the summary), then its uninstall removes it.</summary>
        [Fact]
        public void WebEditThenUninstall()
        {
            using (ApptierWebTests.Run run = new ApptierWebTests.Run(true))
            {
                run.Setup("start-installer", "in-setup-progress", "", "setup-process", "apptier-WW", "setup-mode", "install", "environment-name", "Env1", "apptier-name", "Tier1");
                run.Setup("setup", "in-setup-progress", "", ApptierWebMoreTests.Iis1("localhost"));
                string id = run.Setup("apptier-get-summary", "in-setup-progress", "<instance-id/>").SelectSingleNode("//instance-id/selected/rowset/row/instance-id").InnerText;
                string edit = FormRun.Run(run.Installer, "WebEdit", "debug", "edit", "localhost", run.Servers.GuiPort.ToString(), "WW", id, "en", "false");
                Assert.Contains("instance-identifier\tiis1b", edit);
                Assert.Contains("web-real-name\tSite1", edit);
                Assert.Contains("finish", edit);
                Assert.Contains("finish", FormRun.Run(run.Installer, "WebUninstall", "debug", "uninstall", "localhost", run.Servers.GuiPort.ToString(), "WW", id, "en", "false"));
                Assert.NotNull(run.Setup("start-installer", "in-setup-progress", "", "setup-process", "apptier-WW", "setup-mode", "edit", "instance-id", id).SelectSingleNode("//error"));
            }
        }
    }

    /// <summary>The child process's actions of ApptierWebMoreTests.</summary>
    public static partial class FormRun
    {
        private static void WebIis()
        {
            APM_BaseWizard wizard = WebInstall("IIS", "StepWebInstancePropertiesIIS");
            MoreSelect(wizard, "cmbWebSiteVersion", "IIS7");
            MoreSelect(wizard, "cmbIISWebSite", "Site1");
            Console.WriteLine("from the site: " + On(wizard, () => MoreControl(wizard, "txtInstanceName").Text) + " " + Field<string>(WebStep(wizard), "strIISInstanceNumber"));
            MoreType(wizard, "txtInstanceName", "iis2");
            MoreNext(wizard, "StepWebDomains");
            WebDomain(wizard, "8081");
            MoreNext(wizard, "StepSummary");
            MoreSummary(wizard);
        }

        private static void WebOracle()
        {
            APM_BaseWizard wizard = WebInstall("Oracle", "StepWebInstancePropertiesOracle");
            // Browse: the server's files, from the folder typed; OK takes the file chosen.
            string folder = Path.Combine(Path.GetTempPath(), "ohs");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "httpd.conf"), "");
            MoreType(wizard, "txtConfFile", folder);
            Browse(wizard, (Button)MoreControl(wizard, "btnBrowseConfFile"), "httpd.conf");
            Wait(() => On(wizard, () => MoreControl(wizard, "txtConfFile").Text == Path.Combine(folder, "httpd.conf")), "the file browsed");
            MoreType(wizard, "txtInstanceName", "ohs1");
            MoreNext(wizard, "StepWebDomains");
            WebDomain(wizard, "7777");
            MoreNext(wizard, "StepSummary");
            MoreSummary(wizard);
        }

        /// <summary>Presses a Browse button; in the server's files, shown from the folder typed, chooses the entry named and OK.</summary>
        internal static void Browse(Control owner, Button button, string name)
        {
            owner.BeginInvoke(new Action(() => button.PerformClick()));
            BrowserDialog browser = Find<BrowserDialog>(f => true);
            TreeView tree = On(browser, () => browser.Controls.Find("i3NetworkBrowserControl1", true).OfType<TreeView>().First());
            Wait(() => On(browser, () => tree.SelectedNode != null && tree.SelectedNode.Nodes.Cast<TreeNode>().Any(n => n.Text == name)), "the folder listed");
            On(browser, () => tree.SelectedNode = tree.SelectedNode.Nodes.Cast<TreeNode>().First(n => n.Text == name));
            Click(browser, "btnOk");
        }

        private static void WebSap()
        {
            APM_BaseWizard wizard = WebInstall("SAPABAP", "StepWebInstancePropertiesSAPABAP");
            // The step's inputs are its fields (they have no names).
            string[] values = { "txtSapSystem", "PRD", "txtAppServer", "sapapp", "txtSystemNumber", "01", "txtPassword", "pw", "txtClient", "100", "txtInstanceName", "sap1", "txtUser", "" };
            MoreSettle(wizard);
            Action<string, string> type = (field, text) => On(wizard, () => { Field<Control>(WebStep(wizard), field).Text = text; });
            for (int i = 0; i < values.Length; i += 2) type(values[i], values[i + 1]);
            // The user is required: Next keeps the step.
            MoreClick(wizard, "btnNext");
            System.Threading.Thread.Sleep(1000);
            Console.WriteLine("user required: " + (MoreAt(wizard, "StepWebInstancePropertiesSAPABAP") ? "stayed" : "went on"));
            type("txtUser", "sapuser");
            MoreNext(wizard, "StepWebDomains");
            WebDomain(wizard, "8000");
            MoreNext(wizard, "StepSummary");
            MoreSummary(wizard);
        }

        private static void WebDomainRules()
        {
            APM_BaseWizard wizard = WebInstall("IIS", "StepWebInstancePropertiesIIS");
            MoreType(wizard, "txtInstanceName", "iis3");
            MoreNext(wizard, "StepWebDomains");
            wizard.BeginInvoke(new Action(() => ((Button)wizard.Controls["btnNext"]).PerformClick()));
            Form message = Find<Form>(f => f.GetType().Name == "frmMessage");
            Console.WriteLine("no port: " + (On(message, () => MoreInner(message).Any(c => c.Text.Contains("199"))) ? "199" : "other"));
            Click(message, c => c is Button && "Ok".Equals(c.Tag));
            Console.WriteLine("0: " + WebDomain(wizard, "0"));
            Console.WriteLine("65536: " + WebDomain(wizard, "65536"));
            MoreNext(wizard, "StepSummary");
            MoreSummary(wizard);
        }

        private static void WebEdit()
        {
            APM_BaseWizard wizard = MoreWizard("StepWebProperties");
            MoreNext(wizard, "StepWebInstancePropertiesIIS");
            MoreType(wizard, "txtInstanceName", "iis1b");
            MoreNext(wizard, "StepWebDomains");
            WebDomain(wizard, "8082");
            MoreNext(wizard, "StepSummary");
            WebFinish(wizard);
        }

        private static void WebUninstall()
        {
            WebFinish(MoreWizard("StepUninstallProperties"));
        }

        private static void ClusterEdit()
        {
            APM_BaseWizard wizard = MoreWizard("StepClusterServers");
            Control step = WebStep(wizard);
            PreciseTable all = Field<PreciseTable>(step, "m_tableAll"), selected = Field<PreciseTable>(step, "m_tableSelected");
            Wait(() => On(wizard, () => all.Rows.Count == 1 && selected.Rows.Count == 1), "the cluster's servers");
            On(wizard, () => { all.Rows[0].Selected = true; Field<PreciseButton>(step, "m_buttonRight").PerformClick(); });
            Wait(() => On(wizard, () => selected.Rows.Count == 2 && all.Rows.Count == 0) && !MoreBusy(wizard), "the server added");
            MoreNext(wizard, "BaseStepClusterFinish");
            Console.WriteLine("finish: " + On(wizard, () => Field<Control>(WebStep(wizard), "labelText").Text));
            On(wizard, () => wizard.Close());
        }

        private static void ClusterAdvancedEdit()
        {
            APM_BaseWizard wizard = MoreWizard("StepWebInstanceProperties");
            MoreSelect(wizard, "cmbType", "WebLogic");
            MoreSelect(wizard, "cmbServers", "localhost");
            MoreType(wizard, "txtInstanceName", "cluster2");
            MoreNext(wizard, "StepSummary");
            WebFinish(wizard);
        }

        /// <summary>Prints the summary, then Next: the setup, its action items (if any) or a cluster's servers, to the finish step; then closes.</summary>
        private static void WebFinish(APM_BaseWizard wizard)
        {
            if (!MoreAt(wizard, "StepSummary")) MoreNext(wizard, "StepSummary");
            Func<string> text = () => On(wizard, () => string.Concat(MoreControl(wizard, "i3Summary1").Controls.Find("txtSummary", true).Select(t => t.Text)));
            Wait(() => text() != "", "the summary");
            Console.WriteLine(text());
            On(wizard, () => ((Button)wizard.Controls["btnNext"]).PerformClick());
            Wait(() => MoreAt(wizard, "StepFinish") || MoreAt(wizard, "StepActionItems") || MoreAt(wizard, "StepClusterServers"), "the setup");
            if (MoreAt(wizard, "StepActionItems")) MoreNext(wizard, "StepFinish");
            if (MoreAt(wizard, "StepClusterServers")) MoreNext(wizard, "BaseStepClusterFinish");
            Console.WriteLine("finish");
            On(wizard, () => wizard.Close());
        }

        /// <summary>Install mode: the new-instance dialog (WW, Env1, Tier1), then the web step's type and server, then Next to the type's step.</summary>
        private static APM_BaseWizard WebInstall(string type, string step)
        {
            Form tea = Find<Form>(f => f.GetType().Name == "dlgNewInstanceDefinition");
            Choose(tea, "cmbTechnology", "WW");
            Choose(tea, "cmbEnvironment", "Env1");
            Choose(tea, "cmbApptier", "Tier1");
            Click(tea, "btnOk");
            // The recommend step passes on by itself when the tier has nothing to recommend (its answer can come
            // before the step shows: then it is moved on here).
            APM_BaseWizard wizard = Find<APM_BaseWizard>(w => w.Controls["panelStep"] != null && w.Controls["panelStep"].Controls.Count > 0);
            Wait(() =>
            {
                if (MoreAt(wizard, "StepWebProperties")) return true;
                System.Threading.Thread.Sleep(1000);
                On(wizard, () => { if (MoreAt(wizard, "StepRecommend") && !MoreBusy(wizard) && !wizard.NextEnabled) wizard.MoveNext(); });
                return false;
            }, "the web step");
            MoreSelect(wizard, "cmbType", type);
            MoreSelect(wizard, "cmbServers", "localhost");
            MoreNext(wizard, step);
            return wizard;
        }

        /// <summary>The domains step's Add: the port typed key by key on all addresses; reports what the box took and whether OK closed the dialog.</summary>
        private static string WebDomain(APM_BaseWizard wizard, string port)
        {
            MoreSettle(wizard);
            wizard.BeginInvoke(new Action(() => ((Button)MoreControl(wizard, "btnAddDomains")).PerformClick()));
            Form dialog = Find<Form>(f => f.Name == "dlgAddDomains");
            TextBox box = On(dialog, () => Field<TextBox>(dialog.Controls.Find("txtSpecificPort", true)[0], "m_textbox"));
            foreach (char key in port)
            {
                KeyPressEventArgs press = new KeyPressEventArgs(key);
                On(dialog, () => { typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { press }); if (!press.Handled) box.SelectedText = key.ToString(); });
            }
            string typed = On(dialog, () => box.Text);
            Click(dialog, "btnOk");
            System.Threading.Thread.Sleep(500);
            bool closed = On(wizard, () => !dialog.Visible);
            if (!closed) Click(dialog, "btnCancel");
            Wait(() => On(wizard, () => !dialog.Visible), "the domain dialog to close");
            return "\"" + typed + "\" " + (closed ? "closed" : "open");
        }

        private static Control WebStep(APM_BaseWizard wizard)
        {
            return On(wizard, () => wizard.Controls["panelStep"].Controls[0]);
        }
    }
}

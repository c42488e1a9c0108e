using System;
using System.Collections;
using System.Collections.Generic;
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
using com.precise.shared.I3BrowserDialog;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;
using com.precise.shared.utils;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// The framework installer's steps that reach the target server, against the test servers on this machine
    /// (tests/Remote.Tests/servers.sh): 127.0.0.1 as apmwin is a remote Windows host (its shell is the cmd.exe
    /// stand-in, C:\Temp there is /Temp), 127.0.0.1 as apmtest a Unix host. The framework server step refuses that
    /// address by its own rule, so the test names this machine there and points the steps after it at 127.0.0.1.
    /// </summary>
    public class TargetStepsTests : IDisposable
    {
        private const string Host = "127.0.0.1", Password = "apmtest1";

        private readonly Installer installer = new Installer();
        private readonly string startupFolder = clsUtils.STARTUP_WORKING_DIR, currentFolder = Environment.CurrentDirectory;
        private APM_BaseWizard wizard;

        public TargetStepsTests()
        {
            // The installer keeps its tools (cppi.exe, cmd.exe, the detector packages) in its own folder and runs from there.
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(folder, "036_comprecise")))
                folder = Path.GetDirectoryName(folder);
            Environment.CurrentDirectory = clsUtils.STARTUP_WORKING_DIR = Path.Combine(folder, "036_comprecise", "bin");
            // parameters.xml is read beside the program (Application.StartupPath), here the test host's folder: the
            // program's own file is loaded in its place.
            FwParameters parameters = (FwParameters)FormatterServices.GetUninitializedObject(typeof(FwParameters));
            Hashtable values = new Hashtable();
            foreach (XmlNode node in Xml(Path.Combine(Installer.ProgramFolder, "parameters.xml")).DocumentElement.ChildNodes)
                values[node.Name] = node.InnerText;
            typeof(FwParameters).GetField("m_parameters", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(parameters, values);
            typeof(FwParameters).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, parameters);
            // A message an earlier run left open holds the lock every message takes.
            foreach (Form message in Application.OpenForms.OfType<com.precise.shared.message.frmMessage>().ToList())
                Installer.On(message, () => { message.Close(); return true; });
        }

        private static XmlDocument Xml(string file)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            return doc;
        }

        public void Dispose()
        {
            if (wizard != null)
            {
                foreach (Form message in Messages())
                    On(() => { message.Close(); return true; });
                installer.Close(wizard);
            }
            clsUtils.STARTUP_WORKING_DIR = startupFolder;
            Environment.CurrentDirectory = currentFolder;
        }

        [Fact]
        public void WindowsCredentialsAreCheckedOnTheTarget()
        {
            string name = "t" + Guid.NewGuid().ToString("N").Substring(0, 8);
            ToTargetStep("Windows", "StepFrameworkWindows");
            On(() => Control<RadioButton>("RadioChangeCredentials").Checked = true);
            Type("I3EditDomain", ".");
            Type("I3EditUser", "apmwin");
            Type("I3EditPass", "wrong-password");
            Type("I3EditDir", "C:\\Temp\\" + name);
            Click("btnNext");
            Assert.Equal(clsResource.GetText("FWmessage7", "#FWmessage7Win#"), CloseMessage());
            WaitStep("StepFrameworkWindows");

            // The folder check that follows creates the folder on the target (C:\Temp there is /Temp).
            Type("I3EditPass", Password);
            Next("StepPWSelection");
            Assert.True(Directory.Exists("/Temp/" + name));
            Directory.Delete("/Temp/" + name, true);
        }

        [Fact]
        public void UnixFolderIsCheckedOnTheTarget()
        {
            string folder = "/home/apmtest/t" + Guid.NewGuid().ToString("N").Substring(0, 8) + "/precise";
            ToTargetStep("UNIX", "StepFrameworkUnixTemplate");
            Type("I3EditUser", "apmtest");
            Type("I3EditPass", Password);
            // A folder the user can't create.
            Type("I3EditDir", "/proc/precise");
            Click("btnNext");
            Assert.Equal(clsResource.GetText("FWInstallationFolderMessage1"), CloseMessage());
            WaitStep("StepFrameworkUnixTemplate");

            Type("I3EditDir", folder);
            Next("StepPWSelection");
            Assert.True(Directory.Exists(folder));
            Directory.Delete(Path.GetDirectoryName(folder), true);
        }

        [Fact]
        public void UnixFolderIsBrowsedOnTheTarget()
        {
            string folder = "/home/apmtest/t" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            try
            {
                ToTargetStep("UNIX", "StepFrameworkUnixTemplate");
                Type("I3EditUser", "apmtest");
                Type("I3EditPass", "wrong-password");
                Type("I3EditDir", folder);
                // A refused login shows the error and opens no browser.
                Click("BtnDir");
                Assert.NotEqual("", CloseMessage());
                WaitStep("StepFrameworkUnixTemplate");
                Assert.Empty(On(() => Application.OpenForms.OfType<BrowserDialog>().Where(dialog => dialog.Visible).ToArray()));
                Type("I3EditPass", Password);
                // The browser opens at the folder, listing what the target holds there; OK takes the folder selected.
                Click("BtnDir");
                BrowserDialog browser = null;
                Wait(() => (browser = Application.OpenForms.OfType<BrowserDialog>().FirstOrDefault()) != null
                    && Installer.On(browser, () => browser.Visible));
                TreeView tree = Installer.On(browser, () => (TreeView)browser.Controls.Find("i3NetworkBrowserControl1", true)[0]);
                Assert.Equal(new[] { "sub" }, Installer.On(browser, () => tree.SelectedNode.Nodes.Cast<TreeNode>().Select(node => node.Text).ToArray()));
                Installer.On(browser, () => { ((Button)browser.Controls.Find("btnOk", true)[0]).PerformClick(); return true; });
                WaitStep("StepFrameworkUnixTemplate");
                Assert.Equal(folder, On(() => Control<Control>("I3EditDir").Text));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void SqlServerIsDiscoveredOnTheTarget()
        {
            using (Databases("/home/apmwin", "<sql-server instance='SQLTEST' user='sa' password='pw' edition='Enterprise Edition' collation='Latin1_General_CS_AS'"
                + " data-path='C:\\data' version='Microsoft SQL Server 2008 R2 (RTM) - 10.50.1600.1 (X64)'><database name='sales' case-sensitive='true'/></sql-server>"))
            {
                ToTargetStep("Windows", "StepFrameworkWindows");
                On(() => Control<RadioButton>("RadioChangeCredentials").Checked = true);
                Type("I3EditDomain", ".");
                Type("I3EditUser", "apmwin");
                Type("I3EditPass", Password);
                string name = "t" + Guid.NewGuid().ToString("N").Substring(0, 8);
                Type("I3EditDir", "C:\\Temp\\" + name);
                Next("StepPWSelection");
                Directory.Delete("/Temp/" + name, true);
                On(() => Control<PreciseRadio>("RadioBtnSql").Checked = true);
                // The step detects the instances as it is shown, the databases as their list drops down.
                Next("StepSql");
                Assert.Equal(new[] { "SQLTEST" }, On(() => Items("I3ComboInstance")));
                On(() => Control<PreciseCombo>("I3ComboInstance").Text = "SQLTEST");
                Type("I3EditUser", "sa");
                Type("I3EditPass", "pw");
                Handler("I3ComboDatabase_QueryPopUp");
                Assert.Equal(new[] { "sales" }, On(() => Items("I3ComboDatabase")));
                On(() => Control<PreciseCombo>("I3ComboDatabase").SelectedIndex = 0);
                // Next checks the login and the version on the target.
                Next("StepSummary");
            }
        }

        [Fact]
        public void OracleIsDiscoveredOnTheTarget()
        {
            using (Databases("/home/apmtest", "<oracle sid='ORCL' home='/u01/oracle'>"
                + "<user name='system' password='manager' privileges='DBA' default-tablespace='SYSTEM' temp-tablespace='TEMP'/>"
                + "<user name='scott' password='tiger' default-tablespace='USERS' temp-tablespace='TEMP'/>"
                + "<tablespace name='TEMP' contents='TEMPORARY' file='/u01/oradata/temp01.dbf'/></oracle>"))
            {
                ToTargetStep("UNIX", "StepFrameworkUnixTemplate");
                Type("I3EditUser", "apmtest");
                Type("I3EditPass", Password);
                string folder = "/home/apmtest/t" + Guid.NewGuid().ToString("N").Substring(0, 8);
                Type("I3EditDir", folder);
                Next("StepPWSelection");
                Directory.Delete(folder, true);
                // The instances are detected when the server is chosen, the users when Next logs on to the instance.
                Next("StepOracle");
                On(() => Control<PreciseCombo>("I3ComboServer").SelectedIndex = 0);
                WaitStep("StepOracle");
                Assert.Equal(new[] { "ORCL" }, On(() => Items("I3ComboSid")));
                On(() => Control<PreciseCombo>("I3ComboSid").Text = "ORCL");
                Type("I3EditPort", "1521");
                Type("I3EditUser", "system");
                Type("I3EditPass", "manager");
                Next("StepOracleSchema");
                Assert.Equal(new[] { "SYSTEM", "SCOTT" }, On(() => Items("I3ComboUser")));
            }
        }

        [Fact]
        public void UnixBasicAgentIsInstalledByTheProgressStep()
        {
            string folder = "/home/apmtest/t" + Guid.NewGuid().ToString("N").Substring(0, 8) + "/precise";
            int port = Servers.FreePort();
            try
            {
                ToTargetStep("UNIX", "StepFrameworkUnixTemplate");
                Type("I3EditUser", "apmtest");
                Type("I3EditPass", Password);
                Type("I3EditDir", folder);
                // The advanced dialog's ports, free ones here; the repository steps are left out.
                InstallParameters.PortListener = port;
                InstallParameters.PortGui = Servers.FreePort();
                InstallParameters.PortGuiControl = Servers.FreePort();
                On(() => ((APM_BaseStep)StartTests.CurrentStep(wizard)).NextStep = "StepProgress");
                Click("btnNext");
                // The agent is copied with the setup file, run, and answers; the progress goes on until the new
                // framework's setup asks for the repository the test left out.
                CloseMessage();
                Assert.Contains("<IN><port>" + port + "</port></IN>", File.ReadAllText(Path.Combine(folder, "setup.xml")));
                Assert.Equal(ListenerType.I3FP_LISTENER, On(() => StepProgress.checkListenerStatus(Host, port)));
            }
            finally
            {
                FrameworkCdTests.CdEndAgent(folder);
                if (Directory.Exists(Path.GetDirectoryName(folder)))
                    Directory.Delete(Path.GetDirectoryName(folder), true);
            }
        }

        // ---- helpers ----------------------------------------------------------------------------------------

        /// <summary>The licence accepted, this machine named as the framework server of the OS given, then the target step
        /// shown for 127.0.0.1.</summary>
        private void ToTargetStep(string os, string step)
        {
            wizard = installer.StartWizard(installer.CdRoot);
            On(() => Control<PreciseRadio>("RadioBtnAccept").Checked = true);
            Next("StepFramework");
            Type("I3EditServerName", Dns.GetHostName());
            On(() => Control<PreciseCombo>("I3ComboServerType").Value = os);
            Next(step);
            InstallParameters.FwServerName = Host;
        }

        /// <summary>Waits for the step named, once no handler of it is running.</summary>
        private void WaitStep(string step)
        {
            Wait(() => On(() =>
            {
                // The wizard's own message loop: no handler waiting in a DoEvents loop, and no message shown.
                string stack = Environment.StackTrace, loop = stack.Substring(0, (stack + "ShowDialog").IndexOf("ShowDialog"));
                return StartTests.CurrentStep(wizard).Name == step && !loop.Contains("DoEvents") && Messages().Length == 0;
            }));
        }

        private void Next(string step)
        {
            Click("btnNext");
            WaitStep(step);
        }

        /// <summary>Runs the current step's handler of that name.</summary>
        private void Handler(string name)
        {
            On(() => StartTests.CurrentStep(wizard).GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(StartTests.CurrentStep(wizard), new object[] { null, EventArgs.Empty }));
        }

        private string[] Items(string combo)
        {
            List<string> items = new List<string>();
            foreach (object item in Control<PreciseCombo>(combo).Items)
                items.Add(item.ToString());
            return items.ToArray();
        }

        /// <summary>The databases the detectors find for the target user (the format is at the top of Detectors.cs).</summary>
        private static IDisposable Databases(string home, string databases)
        {
            string file = Path.Combine(home, "apm-databases.xml");
            File.WriteAllText(file, "<databases>" + databases + "</databases>");
            return new Deleted(file);
        }

        private sealed class Deleted : IDisposable
        {
            private readonly string file;
            internal Deleted(string file) { this.file = file; }
            public void Dispose() { File.Delete(file); }
        }

        private T On<T>(Func<T> function)
        {
            return Installer.On(wizard, function);
        }

        private T Control<T>(string name) where T : Control
        {
            return (T)(name.StartsWith("btn") ? wizard.Controls[name] : StartTests.CurrentStep(wizard).Controls.Find(name, true)[0]);
        }

        private void Type(string box, string text)
        {
            On(() => Control<Control>(box).Text = text);
        }

        /// <summary>Clicks without waiting: the click may show a message, which waits for its answer.</summary>
        private void Click(string button)
        {
            wizard.BeginInvoke((Action)(() => Control<Button>(button).PerformClick()));
        }

        /// <summary>Closes the message the wizard shows and returns its text.</summary>
        private string CloseMessage()
        {
            com.precise.shared.message.frmMessage message = null;
            Wait(() => (message = Messages().FirstOrDefault()) != null);
            return On(() => { string text = message.Message; message.Close(); return text; });
        }

        /// <summary>The messages shown on the wizard's thread.</summary>
        private com.precise.shared.message.frmMessage[] Messages()
        {
            return On(() => Application.OpenForms.OfType<com.precise.shared.message.frmMessage>().Where(message => !message.InvokeRequired && message.Visible).ToArray());
        }

        private static void Wait(Func<bool> condition, int seconds = 120)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException();
                Thread.Sleep(200);
            }
        }
    }
}

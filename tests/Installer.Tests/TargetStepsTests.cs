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
                foreach (Form message in Application.OpenForms.OfType<com.precise.shared.message.frmMessage>().ToList())
                    Installer.On(message, () => { message.Close(); return true; });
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
            Assert.Equal("StepFrameworkWindows", On(() => StartTests.CurrentStep(wizard).Name));

            Type("I3EditPass", Password);
            Click("btnNext");
            Wait(() => On(() => StartTests.CurrentStep(wizard).Name) == "StepPWSelection");
            Assert.True(Directory.Exists("/Temp/" + name));
        }

        // ---- helpers ----------------------------------------------------------------------------------------

        /// <summary>The licence accepted, this machine named as the framework server of the OS given, then the target step
        /// shown for 127.0.0.1.</summary>
        private void ToTargetStep(string os, string step)
        {
            wizard = installer.StartWizard(installer.CdRoot);
            On(() => Control<PreciseRadio>("RadioBtnAccept").Checked = true);
            Click("btnNext");
            Wait(() => On(() => StartTests.CurrentStep(wizard).Name) == "StepFramework");
            Type("I3EditServerName", Dns.GetHostName());
            On(() => Control<PreciseCombo>("I3ComboServerType").Value = os);
            Click("btnNext");
            Wait(() => On(() => StartTests.CurrentStep(wizard).Name) == step);
            InstallParameters.FwServerName = Host;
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
        private static string CloseMessage()
        {
            com.precise.shared.message.frmMessage message = null;
            Wait(() => (message = Application.OpenForms.OfType<com.precise.shared.message.frmMessage>().FirstOrDefault()) != null
                && Installer.On(message, () => message.Visible));
            return Installer.On(message, () => { string text = message.Message; message.Close(); return text; });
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

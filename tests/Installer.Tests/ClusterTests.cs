using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using com.precise.cluster;
using com.precise.shared.AppTierInstallerManager;
using com.precise.shared.BaseControls;
using com.precise.shared.encryption;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// The Oracle cluster form (cluster modes with technology OR) against the server stand-in: create, edit and
    /// delete a cluster of the Oracle instances the apptier setups installed. Every close of the form ends the
    /// program, so each run is a child process (FormRun).
    /// </summary>
    public class ClusterTests
    {
        [Fact]
        public void CreateEditAndDeleteAnOracleCluster()
        {
            Installer installer = new Installer();
            using (Servers servers = new Servers(installer.CdRoot, false, "-env", "E1"))
            {
                // Two instances of database RAC1 and one of its own database.
                FormRun.Setup(servers, "OR", "E1", "T1", "instance-name", "ORA1", "instance-server-machine-name", "host1", "oracle-cluster-name", "RAC1");
                FormRun.Setup(servers, "OR", "E1", "T1", "instance-name", "ORA2", "instance-server-machine-name", "host2", "oracle-cluster-name", "RAC1");
                FormRun.Setup(servers, "OR", "E1", "T1", "instance-name", "ORA3", "instance-server-machine-name", "host3");

                // Create: the new-instance dialog, then name, database RAC1 and both its instances moved right.
                Assert.Equal("", FormRun.Run(installer, "CreateCluster", "debug", "cluster-install", "localhost", servers.GuiPort.ToString(), "OR", "0", "en", "false"));
                XmlNode cluster = FormRun.Ask(servers, "in-applications-streaming", "get-instances", "environment-name", "E1", "apptier-name", "T1", "is-cluster", "true")
                    .SelectSingleNode("//row");
                Assert.Equal("C1", cluster["CLUSTER_NAME"].InnerText);
                Assert.Equal("2", cluster["INSTANCES_AMOUNT"].InnerText);
                string id = cluster["CLUSTER_ID"].InnerText;

                // Edit: the cluster loads with its name and instances; one goes back to the left.
                Assert.Equal("C1 host1/ORA1,host2/ORA2", FormRun.Run(installer, "EditCluster", "debug", "cluster-edit", "localhost", servers.GuiPort.ToString(), "OR", id, "en", "false"));
                Assert.Equal("1", FormRun.Ask(servers, "in-applications-streaming", "get-instances", "environment-name", "E1", "apptier-name", "T1", "is-cluster", "true")
                    .SelectSingleNode("//INSTANCES_AMOUNT").InnerText);

                // Delete: confirmed in the message box.
                Assert.Equal("", FormRun.Run(installer, "DeleteCluster", "debug", "cluster-uninstall", "localhost", servers.GuiPort.ToString(), "OR", id, "en", "false"));
                Assert.Null(FormRun.Ask(servers, "in-applications-streaming", "get-instances", "environment-name", "E1", "apptier-name", "T1", "is-cluster", "true")
                    .SelectSingleNode("//row"));
                Assert.True(servers.Received("in-cluster-simple delete-cluster"));
            }
        }

        [Fact]
        public void OkNeedsANameAndASelectedInstance()
        {
            Installer installer = new Installer();
            using (Servers servers = new Servers(installer.CdRoot, false, "-env", "E1"))
            {
                FormRun.Setup(servers, "OR", "E1", "T1", "instance-name", "ORA1", "instance-server-machine-name", "host1");
                Assert.Equal("False False True", FormRun.Run(installer, "OkRules", "debug", "cluster-install", "localhost", servers.GuiPort.ToString(), "OR", "0", "en", "false"));
            }
        }
    }

    /// <summary>
    /// Runs the program's Main with the README arguments in a child process (Mono's C# shell loading this
    /// assembly), where a FormRun method drives the form through its controls; the form's own close ends the
    /// child. What the method reports is the child's output. Setup and Ask send requests to the stand-in as
    /// the installer does.
    /// </summary>
    public static partial class FormRun
    {
        internal static string Run(Installer installer, string action, params string[] args)
        {
            string script = Path.Combine(installer.Temp, action + ".csx");
            File.WriteAllText(script, "Installer.Tests.FormRun.Child(\"" + action + "\", new string[] { \"" + string.Join("\", \"", args) + "\" });\n");
            ProcessStartInfo info = new ProcessStartInfo("csharp", "-r:System.Windows.Forms -r:System.Xml -r:APMInstanceInstaller.exe -r:Installer.Tests.dll \"" + script + "\"");
            info.WorkingDirectory = Installer.ProgramFolder;
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["TMPDIR"] = installer.Temp;
            using (Process p = Process.Start(info))
            {
                string error = "", output = "";
                p.ErrorDataReceived += (s, e) => { if (e.Data != null) error += e.Data + "\n"; };
                p.OutputDataReceived += (s, e) => { if (e.Data != null) output += e.Data + "\n"; };
                p.BeginErrorReadLine();
                p.BeginOutputReadLine();
                if (!p.WaitForExit(180000)) p.Kill();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new Exception(action + " ended with " + p.ExitCode + ": " + output + error + installer.Log());
                return output.Trim();
            }
        }

        /// <summary>
        /// The child: in a domain with the program's own configuration (its binding redirects), Main on its own
        /// STA thread and the action on this one; the form's close ends the process.
        /// </summary>
        public static void Child(string action, string[] args)
        {
            AppDomain domain = AppDomain.CreateDomain("installer", null, new AppDomainSetup
            {
                ApplicationBase = Environment.CurrentDirectory,
                ConfigurationFile = Path.Combine(Environment.CurrentDirectory, "APMInstanceInstaller.exe.config")
            });
            domain.SetData("action", action);
            domain.SetData("args", args);
            domain.DoCallBack(Drive);
        }

        private static void Drive()
        {
            string action = (string)AppDomain.CurrentDomain.GetData("action");
            string[] args = (string[])AppDomain.CurrentDomain.GetData("args");
            MethodInfo main = typeof(clsAppTierInstaller).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            Thread thread = new Thread(() => main.Invoke(null, new object[] { args }));
            if (action.EndsWith("Application"))
            {
                // Main's steps (its synchronization context off too) without its idle message loop (and splash): under
                // Mono that loop also handles the X events of the applications form's windows, on its own thread.
                thread = new Thread(() =>
                {
                    WindowsFormsSynchronizationContext.AutoInstall = false;
                    Type installer = typeof(clsAppTierInstaller);
                    installer.GetField("m_splash", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new com.precise.shared.clsSplashScreen.Splash());
                    installer.GetMethod("splitCommandLineArray", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
                    new clsAppTierInstaller().launch();
                });
            }
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            try
            {
                typeof(FormRun).GetMethod(action, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                Wait(() => false, "the form to end the program");
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                Environment.Exit(2);
            }
        }

        private static void CreateCluster()
        {
            Form tea = Find<Form>(f => f.GetType().Name == "dlgNewInstanceDefinition");
            Choose(tea, "cmbTechnology", "OR");
            Choose(tea, "cmbEnvironment", "E1");
            Choose(tea, "cmbApptier", "T1");
            Click(tea, "btnOk");
            MainClusterForm form = Find<MainClusterForm>(f => f.Enabled && Field<PreciseCombo>(f, "m_comboDatabase").Items.Count == 2);
            PreciseCombo databases = Field<PreciseCombo>(form, "m_comboDatabase");
            // The selected-instances table shows whole, and a click at the combo's right end hits its drop-down button.
            Assert.True(On(form, () => form.RectangleToScreen(form.ClientRectangle).Contains(Field<PreciseTable>(form, "m_tableSelected").RectangleToScreen(Field<PreciseTable>(form, "m_tableSelected").ClientRectangle))));
            Assert.True(On(form, () => Field<PreciseButton>(databases, "m_comboButton").RectangleToScreen(Field<PreciseButton>(databases, "m_comboButton").ClientRectangle)
                .Contains(databases.PointToScreen(new Point(databases.Width - 4, databases.Height / 2)))));
            On(form, () => { Field<PreciseTextBox>(form, "m_txtName").Text = "C1"; databases.SelectedIndex = databases.Items.IndexOf("RAC1"); });
            Wait(() => On(form, () => form.Enabled && Field<PreciseTable>(form, "m_tableAll").Rows.Count == 2), "the instances of RAC1");
            On(form, () => { Field<PreciseTable>(form, "m_tableAll").SelectAll(); Field<PreciseButton>(form, "m_buttonRight").PerformClick(); });
            Click(form, "btnOk");
        }

        private static void EditCluster()
        {
            MainClusterForm form = Find<MainClusterForm>(f => f.Enabled && Field<PreciseTable>(f, "m_tableSelected").Rows.Count > 0);
            PreciseTable selected = Field<PreciseTable>(form, "m_tableSelected");
            Console.WriteLine(On(form, () => Field<PreciseTextBox>(form, "m_txtName").Text + " " + string.Join(",", Enumerable.Range(0, selected.Rows.Count)
                .Select(i => selected.GetCellValue(i, "server") + "/" + selected.GetCellValue(i, "name")).OrderBy(s => s))));
            On(form, () => { selected.ClearSelection(); selected.Rows[0].Selected = true; Field<PreciseButton>(form, "m_buttonLeft").PerformClick(); });
            Click(form, "btnOk");
        }

        private static void DeleteCluster()
        {
            Form message = Find<Form>(f => f.GetType().Name == "frmMessage");
            Click(message, c => c is Button && "Ok".Equals(c.Tag));
        }

        /// <summary>Ok stays off until a name is typed and an instance is selected: its state after each.</summary>
        private static void OkRules()
        {
            Form tea = Find<Form>(f => f.GetType().Name == "dlgNewInstanceDefinition");
            Choose(tea, "cmbTechnology", "OR");
            Choose(tea, "cmbEnvironment", "E1");
            Choose(tea, "cmbApptier", "T1");
            Click(tea, "btnOk");
            MainClusterForm form = Find<MainClusterForm>(f => f.Enabled && Field<PreciseCombo>(f, "m_comboDatabase").Items.Count == 1);
            Button ok = On(form, () => (Button)form.Controls.Find("btnOk", true)[0]);
            On(form, () => Field<PreciseCombo>(form, "m_comboDatabase").SelectedIndex = 0);
            Wait(() => On(form, () => form.Enabled && Field<PreciseTable>(form, "m_tableAll").Rows.Count == 1), "the instance");
            On(form, () => { Field<PreciseTable>(form, "m_tableAll").SelectAll(); Field<PreciseButton>(form, "m_buttonRight").PerformClick(); });
            string states = On(form, () => ok.Enabled.ToString());
            On(form, () => { Field<PreciseTextBox>(form, "m_txtName").Text = "C1"; Field<PreciseTable>(form, "m_tableSelected").SelectAll(); Field<PreciseButton>(form, "m_buttonLeft").PerformClick(); });
            states += " " + On(form, () => ok.Enabled.ToString());
            On(form, () => { Field<PreciseTable>(form, "m_tableAll").SelectAll(); Field<PreciseButton>(form, "m_buttonRight").PerformClick(); });
            Console.WriteLine(states + " " + On(form, () => ok.Enabled.ToString()));
            Click(form, "btnCancel");
        }

        // ---- driving a form from the child's own thread ----

        internal static T Find<T>(Func<T, bool> ready) where T : Form
        {
            T found = null;
            Wait(() =>
            {
                foreach (Form f in Forms())
                {
                    if (!(f is T) || !f.IsHandleCreated || !f.Visible) continue;
                    // A form whose thread does not answer (the program's splash while it closes) is passed over.
                    try
                    {
                        IAsyncResult asked = f.BeginInvoke(new Func<bool>(() => ready((T)f)));
                        if (asked.AsyncWaitHandle.WaitOne(2000) && (bool)f.EndInvoke(asked)) found = (T)f;
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
                return found != null;
            }, typeof(T).Name);
            return found;
        }

        /// <summary>The open forms, taken under the lock Mono's WinForms holds while a thread adds or removes one.</summary>
        internal static Form[] Forms()
        {
            lock (Application.OpenForms) return Application.OpenForms.Cast<Form>().ToArray();
        }

        internal static void Wait(Func<bool> condition, string what)
        {
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!condition())
            {
                if (DateTime.Now > end) throw new TimeoutException("waited for " + what);
                Thread.Sleep(200);
            }
        }

        internal static T On<T>(Control control, Func<T> function)
        {
            return (T)control.Invoke(function);
        }

        internal static void On(Control control, Action action)
        {
            control.Invoke(action);
        }

        internal static T Field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
                if (field != null) return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        /// <summary>Picks the item shown as text in the named combo, once the combo has it and the form takes input.</summary>
        internal static void Choose(Form form, string combo, string text)
        {
            PreciseCombo box = On(form, () => (PreciseCombo)form.Controls.Find(combo, true)[0]);
            Wait(() => On(form, () => form.Enabled && box.Enabled && Enumerable.Range(0, box.Items.Count).Any(i => box.Items.getValueByIndex(i).ToString() == text)), text + " in " + combo);
            On(form, () => box.SelectedIndex = Enumerable.Range(0, box.Items.Count).First(i => box.Items.getValueByIndex(i).ToString() == text));
        }

        internal static void Click(Form form, string button)
        {
            Click(form, c => c.Name == button);
        }

        /// <summary>Clicks the button once it and the form take input (checked and clicked in one go: a request may disable them).</summary>
        internal static bool Click(Form form, Func<Control, bool> which)
        {
            Wait(() => On(form, () =>
            {
                Button button = form.Enabled ? (Button)All(form).FirstOrDefault(c => which(c) && c.Enabled) : null;
                if (button != null) button.PerformClick();
                return button != null;
            }), "a button of " + form.Name);
            return true;
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control inner in All(child)) yield return inner;
            }
        }

        // ---- requests to the stand-in, as the installer sends them ----

        /// <summary>An apptier setup (installs an instance of the technology in the application's tier), run to its end.</summary>
        internal static void Setup(Servers servers, string technology, string environment, string tier, params string[] nameValues)
        {
            string[] all = new[] { "setup-process", "apptier-" + technology, "setup-mode", "install", "environment-name", environment, "apptier-name", tier }.Concat(nameValues).ToArray();
            WebClient client = Login(servers);
            string session = Post(client, servers, "in-setup-progress", "__session_start").SelectSingleNode("//session-id").InnerText;
            XmlDocument answer = Post(client, servers, "in-setup-progress", "setup", all.Concat(new[] { "session-id", session }).ToArray());
            while (answer.SelectSingleNode("//progress") != null)
            {
                answer = Post(client, servers, "in-setup-progress", "__progress", "session-id", session);
            }
        }

        internal static XmlDocument Ask(Servers servers, string target, string type, params string[] nameValues)
        {
            return Post(Login(servers), servers, target, type, nameValues);
        }

        private static WebClient Login(Servers servers)
        {
            WebClient client = new WebClient();
            client.Headers["TARGET"] = "in-infra";
            client.UploadString("http://localhost:" + servers.GuiPort + "/i3/servlet/com.gardetec.gui.website.CommunicationServlet",
                "<root name='GUI'><request id='100'><user command='login'><username>admin</username><password>" + new EncryptionMethodI3Internal().encrypt("admin") + "</password></user></request></root>");
            client.Headers["Cookie"] = client.ResponseHeaders["Set-Cookie"].Split(';')[0];
            return client;
        }

        private static XmlDocument Post(WebClient client, Servers servers, string target, string type, params string[] nameValues)
        {
            string body = "<requests><request type=\"" + type + "\">";
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
            {
                body += "<" + nameValues[i] + ">" + System.Security.SecurityElement.Escape(nameValues[i + 1]) + "</" + nameValues[i] + ">";
            }
            client.Headers["TARGET"] = target;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(client.UploadString("http://localhost:" + servers.GuiPort + "/i3/servlet/com.gardetec.gui.website.CommunicationServlet", body + "</request></requests>"));
            return doc;
        }
    }
}

using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using com.precise.registry.editor;
using com.precise.shared.AppTierInstallerManager;
using com.precise.shared.BaseControls;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// The registry editor (registry-editor mode) against the GUI server stand-in: the registry's entries are
    /// listed, added, edited and deleted and saved; loggers are added and deleted; an STS instance's statistics
    /// are shown; the thread list opens in the viewer.
    /// </summary>
    public class RegistryTests
    {
        [Fact]
        public void EntriesAreAddedListedAndDeletedInTheXmlEditor()
        {
            using (Servers servers = new Servers(new Installer().CdRoot, false))
            {
                RegistryEditorForm form = Forms.Start<RegistryEditorForm>(servers, "registry-editor");
                try
                {
                    RichTextBox editor = Forms.Get<RichTextBox>(form, "txtEditor");
                    TreeView tree = Forms.Get<TreeView>(form, "treeView1");
                    Forms.Until(form, () => editor.Text.Contains("<registry"));

                    // A new entry typed in the root's XML is saved and listed under the root.
                    Installer.On(form, () => editor.Text = "<registry><servers><server name=\"a\">1</server><server name=\"b\">2</server></servers></registry>");
                    Forms.Click(Forms.Get<Button>(form, "btnSave"));
                    Forms.Until(form, () => tree.Nodes[0].Nodes.Count == 1 && tree.Nodes[0].Nodes[0].Text == "servers");

                    // Go opens a typed path; entries of one name show their name attribute.
                    Installer.On(form, () => Forms.Get<Control>(form, "txtPath").Text = "registry/servers/server(b)");
                    Forms.Click(Forms.Get<Button>(form, "btnGo"));
                    Forms.Until(form, () => tree.SelectedNode.Name == "/registry/servers/server(b)" && editor.Text.Contains(">2<"));

                    // Deleting an entry: the parent saved without it.
                    Installer.On(form, () => tree.SelectedNode = tree.Nodes[0].Nodes[0]);
                    Forms.Until(form, () => editor.Text.Contains("server(a)") || editor.Text.Contains("name=\"a\""));
                    Installer.On(form, () => editor.Text = "<servers><server name=\"a\">1</server></servers>");
                    Forms.Click(Forms.Get<Button>(form, "btnSave"));
                    Forms.Until(form, () => tree.SelectedNode.Nodes.Count == 1 && tree.SelectedNode.Nodes[0].Text == "server" && !editor.Text.Contains("\"b\""));
                }
                finally
                {
                    Forms.Close(form, "RegistryEditorForm_FormClosing");
                }
            }
        }

        [Fact]
        public void TheValueEditorSavesValuesOfFlatEntriesOnly()
        {
            using (Servers servers = new Servers(new Installer().CdRoot, false))
            {
                RegistryEditorForm form = Forms.Start<RegistryEditorForm>(servers, "registry-editor");
                try
                {
                    RichTextBox editor = Forms.Get<RichTextBox>(form, "txtEditor");
                    TreeView tree = Forms.Get<TreeView>(form, "treeView1");
                    Button saveValues = Forms.Get<Button>(form, "btnSaveValues");
                    Forms.Until(form, () => editor.Text.Contains("<registry"));
                    Installer.On(form, () => editor.Text = "<registry><db host=\"h1\"><port>1</port></db><deep><a><b/></a></deep></registry>");
                    Forms.Click(Forms.Get<Button>(form, "btnSave"));
                    Forms.Until(form, () => tree.Nodes[0].Nodes.Count == 2);

                    // A nested child would be lost by the flat tables: the value editor is closed for it.
                    Installer.On(form, () => tree.SelectedNode = tree.Nodes[0].Nodes[1]);
                    Forms.Until(form, () => editor.Text.Contains("<deep>") && !saveValues.Enabled);

                    // A flat entry's attribute and child values are edited in the tables and saved.
                    Installer.On(form, () => tree.SelectedNode = tree.Nodes[0].Nodes[0]);
                    Forms.Until(form, () => editor.Text.Contains("<db") && saveValues.Enabled);
                    PreciseTable attributes = Forms.Get<PreciseTable>(form, "m_tableAttributes"), children = Forms.Get<PreciseTable>(form, "m_tableChildren");
                    Installer.On(form, () =>
                    {
                        Forms.Get<TabControl>(form, "tabControl1").SelectedTab = Forms.Get<TabPage>(form, "tabValueEditor");
                        attributes.Rows[0].Cells[attributes.IndexOf("attributeValue")].Value = "h2";
                        children.Rows[0].Cells[children.IndexOf("childValue")].Value = "2";
                        return true;
                    });
                    Forms.Click(saveValues);
                    Forms.Until(form, () => editor.Text.Contains("host=\"h2\"") && editor.Text.Contains("<port>2</port>"));
                }
                finally
                {
                    Forms.Close(form, "RegistryEditorForm_FormClosing");
                }
            }
        }

        [Fact]
        public void LoggersAreAddedAndDeleted()
        {
            using (Servers servers = new Servers(new Installer().CdRoot, false))
            {
                RegistryEditorForm form = Forms.Start<RegistryEditorForm>(servers, "registry-editor");
                try
                {
                    Forms.Click(Forms.Get<Button>(form, "btnLogs"));
                    Loggers loggers = Forms.Wait(() => Forms.Find<Loggers>());
                    PreciseTable table = Forms.Get<PreciseTable>(loggers, "m_table");

                    Forms.Click(Forms.Get<Button>(loggers, "btnAdd"));
                    LoggerAdd add = Forms.Wait(() => Forms.Find<LoggerAdd>());
                    Installer.On(add, () => Forms.Get<Control>(add, "txtName").Text = "gui.trace");
                    Assert.Equal("gui.trace", Installer.On(add, () => Forms.Get<Control>(add, "txtFile").Text));
                    Forms.Click(Forms.Get<Button>(add, "btnOK"));
                    Forms.Until(loggers, () => table.RowCount == 1 && table.GetCellValue(0, "name") == "gui.trace");

                    Installer.On(loggers, () => table.Rows[0].Selected = true);
                    Forms.Click(Forms.Get<Button>(loggers, "btnDelete"));
                    Forms.Until(loggers, () => table.RowCount == 0);
                }
                finally
                {
                    Forms.Close(form, "RegistryEditorForm_FormClosing");
                }
            }
        }

        [Fact]
        public void StsInstanceStatisticsAndTheThreadListAreShown()
        {
            using (Servers servers = new Servers(new Installer().CdRoot, false))
            {
                // An instance this server set up (an application tier setup session).
                using (WebClient client = new WebClient())
                {
                    string url = "http://localhost:" + servers.GuiPort + "/i3/servlet/com.gardetec.gui.website.CommunicationServlet";
                    client.Headers.Add("TARGET", "in-infra");
                    client.UploadString(url, "<root><request id='100'><user command='login'><username>admin</username><password>"
                        + new com.precise.shared.encryption.EncryptionMethodI3Internal().encrypt("admin") + "</password></user></request></root>");
                    client.Headers.Add("Cookie", client.ResponseHeaders["Set-Cookie"].Split(';')[0]);
                    client.Headers.Add("TARGET", "in-setup-progress");
                    client.UploadString(url, "<requests><request type='setup'><setup-process>apptier-DN</setup-process><instance-name>APP1</instance-name></request></requests>");
                }
                RegistryEditorForm form = Forms.Start<RegistryEditorForm>(servers, "registry-editor");
                try
                {
                    Forms.Click(Forms.Get<Button>(form, "btnSts"));
                    StsInstance sts = Forms.Wait(() => Forms.Find<StsInstance>());
                    PreciseCombo instances = Forms.Get<PreciseCombo>(sts, "cmbInstance");
                    Forms.Until(sts, () => instances.Items.Count == 1);
                    Installer.On(sts, () => instances.SelectedIndex = 0);
                    Forms.Click(Forms.Get<Button>(sts, "btnGet"));
                    Forms.Until(sts, () => Forms.Get<Control>(sts, "txtReport").Text.Contains("instance-name = APP1"));

                    Forms.Click(Forms.Get<Button>(form, "btnListThreads"));
                    Viewer viewer = Forms.Wait(() => Forms.Find<Viewer>());
                    Assert.StartsWith("Thread List", Installer.On(viewer, () => viewer.Text));
                }
                finally
                {
                    Forms.Close(form, "RegistryEditorForm_FormClosing");
                }
            }
        }
    }

    /// <summary>
    /// The forms of the installer's other modes, opened by the program's Main in debug mode (it logs in as
    /// admin/admin) on a thread of the test; they end the process when closed, so Close drops that handler first.
    /// </summary>
    internal static class Forms
    {
        internal static T Start<T>(Servers servers, string mode) where T : Form
        {
            MethodInfo main = typeof(clsAppTierInstaller).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            string[] args = { "debug", mode, "localhost", servers.GuiPort.ToString(), "en", "false" };
            Thread thread = new Thread(() =>
            {
                // A control of Main's thread, through which Close ends Main's message loop (Main then returns).
                mainLoop = new Control();
                mainLoop.CreateControl();
                main.Invoke(null, new object[] { args });
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return Wait(() => Find<T>());
        }

        private static Control mainLoop;

        /// <summary>The shown form of this type, or null.</summary>
        internal static T Find<T>() where T : Form
        {
            try
            {
                return Application.OpenForms.OfType<T>().FirstOrDefault(f => f.IsHandleCreated && !f.IsDisposed && Installer.On(f, () => f.Visible));
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        internal static T Wait<T>(Func<T> found) where T : class
        {
            DateTime end = DateTime.Now.AddSeconds(60);
            for (T value = found(); DateTime.Now < end; value = found())
            {
                if (value != null) return value;
                Thread.Sleep(200);
            }
            throw new TimeoutException("not found: " + typeof(T).Name);
        }

        /// <summary>Waits until the condition, checked on the control's thread, holds.</summary>
        internal static void Until(Control control, Func<bool> condition)
        {
            Wait(() => Installer.On(control, condition) ? "" : null);
        }

        internal static T Get<T>(object owner, string field)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (info != null) return (T)info.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, field);
        }

        /// <summary>Clicks the button on its thread without waiting: a click may open a modal dialog.</summary>
        internal static void Click(Button button)
        {
            Wait(() => Installer.On(button, () => button.Enabled) ? "" : null);
            button.BeginInvoke(new Action(button.PerformClick));
        }

        /// <summary>Closes the form without its closing handler (the method that ends the process).</summary>
        internal static void Close(Form form, string closingHandler)
        {
            MethodInfo handler = form.GetType().GetMethod(closingHandler, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            Installer.On(form, () =>
            {
                form.FormClosing -= (FormClosingEventHandler)Delegate.CreateDelegate(typeof(FormClosingEventHandler), form, handler);
                foreach (Form other in Application.OpenForms.Cast<Form>().Where(f => f != form && !f.InvokeRequired).ToList()) other.Close();
                form.Close();
                return true;
            });
            mainLoop.BeginInvoke(new Action(Application.ExitThread));
        }
    }
}

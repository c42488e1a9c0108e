using System;
using System.Linq;
using System.Windows.Forms;
using com.precise.registry.editor;
using com.precise.shared.BaseControls;
using Xunit;

namespace Installer.Tests
{
    /// <summary>
    /// The registry editor (registry-editor mode) against the GUI server stand-in: the registry's entries are
    /// listed, added, edited, deleted and saved; loggers are added and deleted; an STS instance's statistics are
    /// shown; the thread list opens in the viewer; queries typed in Query PMDB run on the stand-in's PMDB. Each run is
    /// a child process (FormRun) that the editor's close ends.
    /// </summary>
    public class RegistryTests
    {
        [Fact]
        public void EntriesAreAddedListedEditedAndDeleted()
        {
            Assert.Equal("servers | /registry/servers/server(b) 2 | server | h2 2", Run("RegistryEntries"));
        }

        [Fact]
        public void TheValueEditorIsClosedToNestedEntries()
        {
            Assert.Equal("False True", Run("RegistryNestedEntry"));
        }

        [Fact]
        public void AnIllegalNameInTheValueEditorIsToldWhenAnotherEntryIsSelected()
        {
            Assert.Equal("Registry Editor | The xml is not valid | <flat />", Run("RegistryIllegalName"));
        }

        [Fact]
        public void LoggersAreAddedAndDeleted()
        {
            Assert.Equal("gui.trace gui.trace | 0", Run("RegistryLoggers"));
        }

        [Fact]
        public void StsStatisticsAndTheThreadListAreShown()
        {
            Assert.Equal("APP1 | Thread List", Run("RegistryStsAndThreads", "DN", "instance-name", "APP1"));
        }

        [Fact]
        public void PmdbQueriesShowTheRowsUnderTheirColumnNames()
        {
            Assert.Equal("id name | 1 h1 | 2 h2", Run("RegistryQueryPmdb"));
        }

        [Fact]
        public void AFailedPmdbQueryShowsTheServerErrorAndNoRows()
        {
            Assert.Equal("query-failed | ''", Run("RegistryQueryPmdbError"));
        }

        /// <summary>The editor started as its README line does, driven by the action; an apptier setup first when given.</summary>
        private static string Run(string action, params string[] setup)
        {
            Installer installer = new Installer();
            using (Servers servers = new Servers(installer.CdRoot, false))
            {
                if (setup.Length > 0) FormRun.Setup(servers, setup[0], "E1", "T1", setup.Skip(1).ToArray());
                return FormRun.Run(installer, action, "debug", "registry-editor", "localhost", servers.GuiPort.ToString(), "en", "false");
            }
        }
    }

    public static partial class FormRun
    {
        private static RegistryEditorForm Editor()
        {
            return Find<RegistryEditorForm>(f => Field<RichTextBox>(f, "txtEditor").Text.Contains("<registry"));
        }

        /// <summary>Saves the XML typed in the editor and waits for the tree to hold what the server stored.</summary>
        private static void SaveXml(RegistryEditorForm form, string xml, Func<TreeNode, bool> saved)
        {
            TreeView tree = Field<TreeView>(form, "treeView1");
            On(form, () => Field<RichTextBox>(form, "txtEditor").Text = xml);
            Click(form, "btnSave");
            Wait(() => On(form, () => saved(tree.SelectedNode)), "the saved entry");
        }

        /// <summary>Clicks without waiting for the click's end: it may open a modal dialog.</summary>
        private static void Press(Form form, string button)
        {
            Button found = On(form, () => (Button)form.Controls.Find(button, true)[0]);
            Wait(() => On(form, () => found.Enabled), button);
            found.BeginInvoke(new Action(found.PerformClick));
        }

        private static void RegistryEntries()
        {
            RegistryEditorForm form = Editor();
            TreeView tree = Field<TreeView>(form, "treeView1");
            RichTextBox editor = Field<RichTextBox>(form, "txtEditor");
            // Add: new entries typed in the root's XML are listed under it.
            SaveXml(form, "<registry><servers><server name=\"a\">1</server><server name=\"b\">2</server></servers></registry>", n => n.Nodes.Count == 1);
            string report = On(form, () => tree.Nodes[0].Nodes[0].Text);
            // Browse: Go opens a typed path; entries of one name show their name attribute.
            On(form, () => Field<PreciseTextBox>(form, "txtPath").Text = "registry/servers/server(b)");
            Click(form, "btnGo");
            Wait(() => On(form, () => tree.SelectedNode.Name.EndsWith("(b)") && editor.Text.StartsWith("<server name=\"b\">2<")), "server(b)");
            report += " | " + On(form, () => tree.SelectedNode.Name + " " + tree.SelectedNode.Parent.Nodes.Count);
            // Delete: the parent saved without the entry.
            On(form, () => tree.SelectedNode = tree.SelectedNode.Parent);
            Wait(() => On(form, () => editor.Text.StartsWith("<servers>")), "servers");
            SaveXml(form, "<servers><server host=\"h1\"><port>1</port></server></servers>", n => n.Nodes.Count == 1 && n.Nodes[0].Text == "server");
            report += " | " + On(form, () => tree.SelectedNode.Nodes[0].Text);
            // Edit: the value editor's attribute and child values, saved.
            On(form, () => tree.SelectedNode = tree.SelectedNode.Nodes[0]);
            Wait(() => On(form, () => editor.Text.StartsWith("<server host")), "the server entry");
            PreciseTable attributes = Field<PreciseTable>(form, "m_tableAttributes"), children = Field<PreciseTable>(form, "m_tableChildren");
            On(form, () =>
            {
                Field<TabControl>(form, "tabControl1").SelectedIndex = 1;
                attributes.Rows[0].Cells[attributes.IndexOf("attributeValue")].Value = "h2";
                children.Rows[0].Cells[children.IndexOf("childValue")].Value = "2";
            });
            Click(form, "btnSaveValues");
            Wait(() => On(form, () => editor.Text.Contains("h2") && attributes.RowCount > 0), "the saved values");
            Console.WriteLine(report + " | " + On(form, () => attributes.GetCellValue(0, "attributeValue") + " " + children.GetCellValue(0, "childValue")));
            On(form, () => form.Close());
        }

        /// <summary>The value editor's Save is off for an entry with nested children (the flat tables would lose them), on for a flat one.</summary>
        private static void RegistryNestedEntry()
        {
            RegistryEditorForm form = Editor();
            TreeView tree = Field<TreeView>(form, "treeView1");
            Button saveValues = Field<Button>(form, "btnSaveValues");
            SaveXml(form, "<registry><deep><a><b/></a></deep><flat><a>1</a></flat></registry>", n => n.Nodes.Count == 2);
            On(form, () => tree.SelectedNode = tree.Nodes[0].Nodes[0]);
            Wait(() => On(form, () => Field<RichTextBox>(form, "txtEditor").Text.StartsWith("<deep>")), "deep");
            string report = On(form, () => saveValues.Enabled.ToString());
            On(form, () => tree.SelectedNode = tree.Nodes[0].Nodes[1]);
            Wait(() => On(form, () => Field<RichTextBox>(form, "txtEditor").Text.StartsWith("<flat>")), "flat");
            Console.WriteLine(report + " " + On(form, () => saveValues.Enabled));
            On(form, () => form.Close());
        }

        /// <summary>
        /// An attribute renamed to a name XML refuses, then another entry selected: the editor asks to save (Yes), tells
        /// that the XML is not valid and shows the entry selected. The question's caption, the message's first line, the entry.
        /// </summary>
        private static void RegistryIllegalName()
        {
            RegistryEditorForm form = Editor();
            TreeView tree = Field<TreeView>(form, "treeView1");
            RichTextBox editor = Field<RichTextBox>(form, "txtEditor");
            SaveXml(form, "<registry><server host=\"h1\" /><flat /></registry>", n => n.Nodes.Count == 2);
            On(form, () => tree.SelectedNode = tree.Nodes[0].Nodes[0]);
            Wait(() => On(form, () => editor.Text.StartsWith("<server")), "the server entry");
            PreciseTable attributes = Field<PreciseTable>(form, "m_tableAttributes");
            On(form, () =>
            {
                Field<TabControl>(form, "tabControl1").SelectedIndex = 1;
                attributes.Rows[0].Cells[attributes.IndexOf("attributeName")].Value = "host name";
            });
            tree.BeginInvoke(new Action(() => tree.SelectedNode = tree.Nodes[0].Nodes[1]));
            Form question = Find<Form>(f => f.GetType().Name == "frmMessage");
            string report = On(question, () => question.Text);
            Click(question, c => c is Button && "Yes".Equals(c.Tag));
            Form invalid = Find<Form>(f => f.GetType().Name == "MessageBoxForm");
            report += " | " + On(invalid, () => Field<string>(invalid, "msgbox_text")).Split('\r')[0];
            Click(invalid, c => c is Button);
            Wait(() => On(form, () => editor.Text.StartsWith("<flat")), "the flat entry");
            Console.WriteLine(report + " | " + On(form, () => editor.Text.Trim()));
            On(form, () => form.Close());
        }

        private static void RegistryLoggers()
        {
            RegistryEditorForm form = Editor();
            Press(form, "btnLogs");
            Loggers loggers = Find<Loggers>(f => true);
            PreciseTable table = Field<PreciseTable>(loggers, "m_table");
            Press(loggers, "btnAdd");
            LoggerAdd add = Find<LoggerAdd>(f => true);
            // The file name follows the name typed.
            On(add, () => Field<PreciseTextBox>(add, "txtName").Text = "gui.trace");
            string report = On(add, () => Field<PreciseTextBox>(add, "txtName").Text + " " + Field<PreciseTextBox>(add, "txtFile").Text);
            Click(add, "btnOK");
            Wait(() => On(loggers, () => table.RowCount == 1 && table.GetCellValue(0, "name") == "gui.trace"), "the logger");
            On(loggers, () => table.Rows[0].Selected = true);
            Click(loggers, "btnDelete");
            Wait(() => On(loggers, () => loggers.Enabled && table.RowCount == 0), "the logger deleted");
            Console.WriteLine(report + " | " + On(loggers, () => table.RowCount));
            On(form, () => form.Close());
        }

        private static void RegistryStsAndThreads()
        {
            RegistryEditorForm form = Editor();
            Press(form, "btnSts");
            StsInstance sts = Find<StsInstance>(f => Field<PreciseCombo>(f, "cmbInstance").Items.Count == 1);
            On(sts, () => Field<PreciseCombo>(sts, "cmbInstance").SelectedIndex = 0);
            Click(sts, "btnGet");
            Wait(() => On(sts, () => Field<RichTextBox>(sts, "txtReport").Text.Contains("instance-name = APP1")), "the statistics");
            string report = On(sts, () => Field<PreciseCombo>(sts, "cmbInstance").Value);
            Press(form, "btnListThreads");
            Viewer viewer = Find<Viewer>(f => true);
            Console.WriteLine(report + " | " + On(viewer, () => viewer.Text.Substring(0, "Thread List".Length)));
            On(form, () => form.Close());
        }

        /// <summary>A table made, filled and read in one query; the result box's text, its columns separated by " ", its lines by " | ".</summary>
        private static void RegistryQueryPmdb()
        {
            RegistryEditorForm form = Editor();
            QueryPmdb query = Query(form, "create table hosts (id integer, name text); insert into hosts values (2, 'h2'); insert into hosts values (1, 'h1');\n"
                + "select id, name from hosts order by id");
            Console.WriteLine(On(query, () => Field<RichTextBox>(query, "txtResult").Text.TrimEnd('\n').Replace("\t", " ").Replace("\n", " | ")));
            On(form, () => form.Close());
        }

        /// <summary>After a query with rows, one on a table that is not there: the error's caption, then the result box (quoted).</summary>
        private static void RegistryQueryPmdbError()
        {
            RegistryEditorForm form = Editor();
            QueryPmdb query = Query(form, "select 1 as one");
            On(query, () => Field<RichTextBox>(query, "txtQuery").Text = "select * from missing");
            Click(query, "btnRun");
            Form message = Find<Form>(f => f.GetType().Name == "frmMessage");
            string report = On(message, () => message.Text);
            Click(message, c => c is Button && "Ok".Equals(c.Tag));
            Wait(() => On(query, () => Field<Button>(query, "btnRun").Enabled), "the query's end");
            Console.WriteLine(report + " | '" + On(query, () => Field<RichTextBox>(query, "txtResult").Text) + "'");
            On(form, () => form.Close());
        }

        /// <summary>Opens Query PMDB from the editor and runs the query typed; waits, unless told not to, for its rows.</summary>
        private static QueryPmdb Query(RegistryEditorForm form, string text, bool rows = true)
        {
            Press(form, "preciseQueryPmdb");
            QueryPmdb query = Find<QueryPmdb>(f => true);
            On(query, () => Field<RichTextBox>(query, "txtQuery").Text = text);
            Click(query, "btnRun");
            if (rows) Wait(() => On(query, () => Field<RichTextBox>(query, "txtResult").Text != ""), "the rows");
            return query;
        }
    }
}

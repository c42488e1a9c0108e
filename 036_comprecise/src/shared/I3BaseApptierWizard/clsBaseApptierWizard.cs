/*
 * Base form for app-tier setup wizards: it keeps the session, the entity id and the progress
 * requester, and the full constructor starts a ParallelPing over that requester that runs until
 * the form closes. Its static Fill helpers copy a setup response XML into controls. Each helper
 * reads an element's selected row for the current value, its detected rows for the choices, and
 * its enabled node for whether the control can be used. Closing the form stops the pings, then
 * ends them once more with a callback that exits the process when this is the main wizard.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Xml;

using com.precise.shared.BaseControls;
using com.precise.shared.encryption;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.progressRequest;
using com.precise.shared.utils;

namespace com.precise.shared.I3BaseApptierWizard
{
    public class clsBaseApptierWizard : APM_BaseWizard
    {
        /// <summary>
        /// Null or empty means no entity; BaseAppTierWizard.isEdit reads it through EntityId.
        /// </summary>
        private string m_entityId;
        private string strSessionID;
        private clsProgressRequest progReq;
        /// <summary>
        /// Only the full constructor creates and starts it; the parameterless constructor leaves it
        /// null, and FormClosed and StopPings check for that.
        /// </summary>
        private ParallelPing m_ping;
        /// <summary>
        /// Set on the first close, so the ending callback is registered only once.
        /// </summary>
        private bool bCloseWithoutSendEndRequest = false;

        /// <summary>
        /// These are static, so every wizard in the process shares one value rather than holding
        /// its own.
        /// </summary>
        public static string m_environment = "";
        public static string m_technolgy = "";
        public static string m_tier = "";

        /// <summary>
        /// The Fill methods only test for eSelected; every other member, including all the
        /// eDetected aliases, makes them read the detected rows.
        /// </summary>
        public enum ListType
        {
            eDetected,
            eSelected,
            // The names the advanced dialogs and steps use: lists the server offers read the
            // detected rows, lists that hold the instance's own values read the selected rows.
            REGULAR = eDetected,
            NOT_SELECTED = eDetected,
            DETECTED_LIST = eDetected,
            LIST_VIEW = eDetected,
            STANDARD_LIST = eDetected,
            SELECTED = eSelected,
            SELECTED_LIST = eSelected,
            LIST_INDEX = eSelected,
            STRING = eSelected,
            PARAM_NAME = eSelected,
            PARENT_CHILD_TEXT = eSelected,
            XMLList = eSelected
        }

        /// <summary>
        /// Leaves the session, entity and progress requester unset and starts no pings.
        /// </summary>
        public clsBaseApptierWizard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The ping is created last and started at once, with the stored progress requester and
        /// this form.
        /// </summary>
        public clsBaseApptierWizard(clsProgressRequest progressReq, string SessionID, string EntityId, string srcFilesPath, string[] args)
        {
            progReq = progressReq;
            m_entityId = EntityId;
            strSessionID = SessionID;
            strSrcFilesPath = srcFilesPath;
            InitializeComponent();
            m_ping = new ParallelPing(progReq, this);
            m_ping.Start();
        }

        public string SessionID
        {
            get { return strSessionID; }
            set { strSessionID = value; }
        }

        public clsProgressRequest ProgressRequest
        {
            get { return progReq; }
            set { progReq = value; }
        }

        public string EntityId
        {
            get { return m_entityId; }
            set { m_entityId = value; }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "clsBaseApptierWizard";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Walks every item and casts each to clsListItem, so every item must be one; when several
        /// values match, the last match stays selected, and with no match SelectedIndex is left as
        /// it was.
        /// </summary>
        private static void SelectComboByValue(ComboBox combo2Select, object objValue)
        {
            for (int index = 0; index < combo2Select.Items.Count; index++)
            {
                clsListItem item = (clsListItem)combo2Select.Items[index];
                if (item.ListItemValue.Equals(objValue))
                {
                    combo2Select.SelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// The same walk over PreciseCombo items read through getValueByIndex; the combo Fill calls
        /// it with strings from the response and with ForceSelectedText.
        /// </summary>
        public static void SelectComboByValue(PreciseCombo combo2Select, object objValue)
        {
            for (int index = 0; index < combo2Select.Items.Count; index++)
            {
                clsListItem item = (clsListItem)combo2Select.Items.getValueByIndex(index);
                if (item.ListItemValue.Equals(objValue))
                {
                    combo2Select.SelectedIndex = index;
                }
            }
        }

        public static bool IsChecked(XmlDocument ddResponse, string name)
        {
            // For the name port the path is //port/selected/rowset/row/port; only the exact text
            // true counts as checked.
            XmlNode node = ddResponse.SelectSingleNode("//" + name + "/selected/rowset/row/" + name);
            return node.InnerText == "true";
        }

        /// <summary>
        /// A missing selected node leaves Checked unchanged and a missing enabled node leaves
        /// Enabled unchanged; any enabled text other than true disables the box.
        /// </summary>
        public static void Fill(XmlDocument ddResponse, PreciseCheckbox CheckBox2Fill)
        {
            string element = CheckBox2Fill.SetupName;
            XmlNode selectedNode = ddResponse.SelectSingleNode("//" + element + "/selected/rowset/row/" + element);
            if (selectedNode != null)
            {
                CheckBox2Fill.Checked = selectedNode.InnerText == "true";
            }
            XmlNode enabledNode = ddResponse.SelectSingleNode("//" + element + "/enabled");
            if (enabledNode != null)
            {
                CheckBox2Fill.Enabled = false;
                if (enabledNode.InnerText == "true")
                {
                    CheckBox2Fill.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Same rules as the checkbox overload, keyed by the radio button's SetupName.
        /// </summary>
        public static void Fill(XmlDocument ddResponse, PreciseRadio RadioButton2Fill)
        {
            string element = RadioButton2Fill.SetupName;
            XmlNode selectedNode = ddResponse.SelectSingleNode("//" + element + "/selected/rowset/row/" + element);
            if (selectedNode != null)
            {
                RadioButton2Fill.Checked = selectedNode.InnerText == "true";
            }
            XmlNode enabledNode = ddResponse.SelectSingleNode("//" + element + "/enabled");
            if (enabledNode != null)
            {
                RadioButton2Fill.Enabled = false;
                if (enabledNode.InnerText == "true")
                {
                    RadioButton2Fill.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Unlike the checkbox and radio overloads, Enabled is reset to true first, so a response
        /// without an enabled node enables the label.
        /// </summary>
        public static void FillLabel(XmlDocument ddResponse, PreciseLabel Label2Fill, string strElement)
        {
            XmlNode selectedNode = ddResponse.SelectSingleNode("//" + strElement + "/selected/rowset/row/" + strElement);
            if (selectedNode != null)
            {
                Label2Fill.Text = selectedNode.InnerText;
            }
            Label2Fill.Enabled = true;
            XmlNode enabledNode = ddResponse.SelectSingleNode("//" + strElement + "/enabled");
            if (enabledNode != null)
            {
                Label2Fill.Enabled = false;
                if (enabledNode.InnerText == "true")
                {
                    Label2Fill.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Uses the list's SetupName as the element name.
        /// </summary>
        public static void Fill(XmlDocument ddResponse, PreciseListView List2Fill, ListType listViewType, params string[] arrSubItemsTagName)
        {
            Fill(ddResponse, (ListView)List2Fill, List2Fill.SetupName, listViewType, arrSubItemsTagName);
        }

        /// <summary>
        /// Example: the element disks with eSelected gives //disks/selected/rowset/row; each row
        /// becomes one item, whose first tag fills Text and whose later tags add subitems.
        /// </summary>
        public static void Fill(XmlDocument ddResponse, ListView List2Fill, string strElement, ListType listViewType, params string[] arrSubItemsTagName)
        {
            string xpath = "//" + strElement + "/%type%/rowset/row";
            xpath = xpath.Replace("%type%", listViewType == ListType.eSelected ? "selected" : "detected");
            XmlNodeList rows = ddResponse.SelectNodes(xpath);
            if (rows != null)
            {
                // Existing items are cleared before the rows are added, so the list shows exactly
                // the matched rows.
                List2Fill.Items.Clear();
                for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
                {
                    ListViewItem listItem = new ListViewItem();
                    XmlNode row = rows[rowIndex];
                    for (int tagIndex = 0; tagIndex < arrSubItemsTagName.Length; tagIndex++)
                    {
                        XmlNode cell = row.SelectSingleNode(arrSubItemsTagName[tagIndex]);
                        // A missing cell adds nothing, so later values land one column to the left
                        // of their tag.
                        if (cell != null)
                        {
                            if (tagIndex == 0)
                            {
                                listItem.Text = cell.InnerText;
                            }
                            else
                            {
                                listItem.SubItems.Add(cell.InnerText);
                            }
                        }
                    }
                    // The whole row node is kept on the item, so callers can read fields that were
                    // not shown as columns.
                    listItem.Tag = row;
                    List2Fill.Items.Add(listItem);
                }
            }
            XmlNode enabledNode = ddResponse.SelectSingleNode("//" + strElement + "/enabled");
            if (enabledNode != null)
            {
                List2Fill.Enabled = false;
                if (enabledNode.InnerText == "true")
                {
                    List2Fill.Enabled = true;
                }
            }
        }

        public static void Fill(XmlDocument ddResponse, APMControls.GridView DataGrid2Fill, ListType listViewType, string[] arrSubItemsTagName)
        {
            Fill(ddResponse, DataGrid2Fill, DataGrid2Fill.SetupName, listViewType, arrSubItemsTagName);
        }

        /// <summary>
        /// Rows are appended through the grid's RowBuilder without clearing the grid, and Bind runs
        /// even when no row matched.
        /// </summary>
        public static void Fill(XmlDocument ddResponse, APMControls.GridView DataGrid2Fill, string strElement, ListType listViewType, string[] arrSubItemsTagName)
        {
            string xpath = "//" + strElement + "/%type%/rowset/row";
            xpath = xpath.Replace("%type%", listViewType == ListType.eSelected ? "selected" : "detected");
            XmlNodeList rows = ddResponse.SelectNodes(xpath);
            if (rows != null)
            {
                APMControls.RowBuilder rowBuilder = DataGrid2Fill.RowBuilder;
                for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
                {
                    XmlNode row = rows[rowIndex];
                    // Tag i goes to DataTableColumns[i], so the grid needs at least as many
                    // columns as there are tags.
                    for (int tagIndex = 0; tagIndex < arrSubItemsTagName.Length; tagIndex++)
                    {
                        // A missing cell pushes an empty string rather than nothing, which keeps
                        // later cells in their columns.
                        string cellText = "";
                        XmlNode cell = row.SelectSingleNode(arrSubItemsTagName[tagIndex]);
                        if (cell != null)
                        {
                            cellText = cell.InnerText;
                        }
                        pushTextToCell(DataGrid2Fill.DataTableColumns[tagIndex], rowBuilder, cellText);
                    }
                    // Insert closes the row after every tag has pushed a value.
                    rowBuilder.Insert();
                }
            }
            DataGrid2Fill.Bind();
        }

        private static void pushTextToCell(DataColumn column, APMControls.RowBuilder row, string cellText)
        {
            // Compares the full type name, so only Boolean columns are converted; yes or true in
            // any case gives true, and anything else, empty included, gives false.
            if (column.DataType.ToString() == "System.Boolean")
            {
                bool value = clsUtils.lower(cellText).Equals("yes") || clsUtils.lower(cellText).Equals("true");
                row.Push(value);
                return;
            }
            row.Push(cellText);
        }

        /// <summary>
        /// StopPings first ends the pings with no callback; the second End carries the callback,
        /// and the flag makes sure that happens once.
        /// </summary>
        protected override void APM_BaseWizard_FormClosed(object sender, FormClosedEventArgs e)
        {
            StopPings();
            if (!bCloseWithoutSendEndRequest && m_ping != null)
            {
                bCloseWithoutSendEndRequest = true;
                m_ping.End(new ParallelPing.ParallelEndCallback(callbackParallelEnd));
            }
        }

        private void callbackParallelEnd()
        {
            // Only the main wizard ends the process, with exit code 0, when the pings finish;
            // other wizards just close.
            if (IsMainWizard)
            {
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Sets only the enabled state; the selected value is returned to the caller instead of
        /// shown, and is empty when absent.
        /// </summary>
        public static string Fill(XmlDocument ddResponse, PreciseButton Button2Fill, string strElement)
        {
            string selectedText = "";
            XmlNode selectedNode = ddResponse.SelectSingleNode("//" + strElement + "/selected/rowset/row/" + strElement);
            if (selectedNode != null)
            {
                selectedText = selectedNode.InnerText;
            }
            XmlNode enabledNode = ddResponse.SelectSingleNode("//" + strElement + "/enabled");
            if (enabledNode != null)
            {
                Button2Fill.Enabled = false;
                if (enabledNode.InnerText == "true")
                {
                    Button2Fill.Enabled = true;
                }
            }
            return selectedText;
        }

        public static void Fill(XmlDocument ddResponse, PreciseTextBox text)
        {
            // IsPassword picks the path that decrypts the stored value after reading it.
            if (text.IsPassword)
            {
                FillTextBoxPassword(ddResponse, text);
            }
            else
            {
                FillTextBox(ddResponse, text, text.SetupName);
            }
        }

        private static void FillTextBoxPassword(XmlDocument ddResponse, PreciseTextBox passwordText)
        {
            FillTextBox(ddResponse, passwordText, passwordText.SetupName);
            // Null or empty text is not decrypted, so a blank password stays blank.
            if (passwordText.Text != null && passwordText.Text != "")
            {
                EncryptionMethodI3Internal encryption = new EncryptionMethodI3Internal();
                passwordText.Text = encryption.decrypt(passwordText.Text);
            }
        }

        private static void FillTextBox(XmlDocument ddResponse, PreciseTextBox TextBox2Fill, string strElement)
        {
            XmlNode selectedNode = ddResponse.SelectSingleNode("//" + strElement + "/selected/rowset/row/" + strElement);
            if (selectedNode != null)
            {
                TextBox2Fill.Text = selectedNode.InnerText;
            }
            // Enabled defaults to true when the response has no enabled node.
            TextBox2Fill.Enabled = true;
            XmlNode enabledNode = ddResponse.SelectSingleNode("//" + strElement + "/enabled");
            if (enabledNode != null)
            {
                TextBox2Fill.Enabled = false;
                if (enabledNode.InnerText == "true")
                {
                    TextBox2Fill.Enabled = true;
                }
            }
            // The Tag keeps, as a bool, the enabled state the response gave.
            TextBox2Fill.Tag = TextBox2Fill.Enabled;
        }

        public static void Fill(XmlDocument ddResponse, PreciseCombo Combo2Fill)
        {
            // For SetupName server with UseDisplayExtention, the items show server-display and
            // hold server as their value.
            string display = Combo2Fill.SetupName;
            if (Combo2Fill.UseDisplayExtention)
            {
                display += "-display";
            }
            Fill((XmlNode)ddResponse, Combo2Fill, Combo2Fill.SetupName, display, Combo2Fill.SetupName);
        }

        public static void Fill(XmlNode ddResponse, PreciseCombo Combo2Fill, string strElement, string strDisplay, string strValue)
        {
            // Adds the // prefix so that a bare element name searches the whole document.
            if (!strElement.StartsWith("//"))
            {
                strElement = "//" + strElement;
            }
            // With no such element the combo is left untouched, its items included.
            if (ddResponse.SelectSingleNode(strElement) == null)
            {
                return;
            }

            // These name clsListItem's properties, matching the items added below.
            Combo2Fill.ValueMember = "ListItemValue";
            Combo2Fill.DisplayMember = "ListItemDisplay";
            Combo2Fill.Items.Clear();

            XmlNode enabledNode = ddResponse.SelectSingleNode(strElement + "/enabled");
            if (enabledNode != null)
            {
                Combo2Fill.Enabled = false;
                if (enabledNode.InnerText == "true")
                {
                    Combo2Fill.Enabled = true;
                }
            }

            XmlNodeList rows = ddResponse.SelectNodes(strElement + "/detected/rowset/row");
            for (int index = 0; index < rows.Count; index++)
            {
                XmlNode valueNode = rows[index].SelectSingleNode(strValue);
                XmlNode displayNode = rows[index].SelectSingleNode(strDisplay);
                // Rows missing either the value child or the display child are skipped.
                if (valueNode != null && displayNode != null)
                {
                    // Each item keeps a deep copy of its row, detached from the response document.
                    Combo2Fill.Items.Add(new clsListItem(displayNode.InnerText, valueNode.InnerText, rows[index].CloneNode(true)));
                }
            }

            // An empty value name fills the list but selects nothing.
            if (strValue.Equals(""))
            {
                return;
            }

            XmlNode selectedNode = ddResponse.SelectSingleNode(strElement + "/selected/rowset/row/" + strValue);
            // Cleared first, so a failed match can be told apart from the old selection.
            Combo2Fill.SelectedIndex = -1;
            if (selectedNode != null)
            {
                SelectComboByValue(Combo2Fill, selectedNode.InnerText);
                // No item held that value, so it is shown as free text instead.
                if (Combo2Fill.SelectedIndex == -1)
                {
                    Combo2Fill.Text = selectedNode.InnerText;
                }
            }
            // Applied after the response's selection, so ForceSelectedText wins when both are set.
            if (Combo2Fill.ForceSelectedText != null)
            {
                SelectComboByValue(Combo2Fill, Combo2Fill.ForceSelectedText);
                if (Combo2Fill.SelectedIndex == -1)
                {
                    Combo2Fill.Text = Combo2Fill.ForceSelectedText;
                }
            }
        }

        public static string GetParameterPlaceHolder(string strParam)
        {
            // For port this returns %port%.
            return "%" + strParam + "%";
        }

        public void EnableControls(bool enabled, params Control[] controls)
        {
            foreach (Control control in controls)
            {
                // A text box's own Enabled keeps it focusable, read-only and grey; Control's left it white and deaf to clicks.
                if (control is PreciseTextBox)
                    ((PreciseTextBox)control).Enabled = enabled;
                else
                    control.Enabled = enabled;
            }
        }

        /// <summary>
        /// Calls End with no callback, so the process keeps running; FormClosed calls this before
        /// it ends the pings with the exit callback.
        /// </summary>
        public void StopPings()
        {
            if (m_ping != null)
            {
                m_ping.End(null);
            }
        }
    }
}

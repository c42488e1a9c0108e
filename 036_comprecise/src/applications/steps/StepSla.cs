/*
 * Lets the user pick an SLA type and then view and change the SLAs of that type in a table.
 * ActivateStep hides both root panels and requests the types; loadComboCallback then shows either
 * the "not found" panel or the data panel. When it shows the data panel it selects the first type,
 * which through SelectedIndexChanged calls loadTable. loadTableCallback reads the type's flags
 * into m_availability, m_rulesTitle and m_showNonResponding before initTable builds the columns,
 * because the column set depends on them. Every delete and every dialog close calls loadTable
 * again, so the table always reflects the server after a change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using com.precise.shared.resource;
using com.precise.shared.progressRequest;
using System.Xml;
using com.precise.shared.message;
using com.precise.shared.logger;
using com.precise.applications.dialogs;
using System.Drawing;
using com.precise.shared.clsRequest;

namespace com.precise.applications.steps
{
    public class StepSla : BaseApplicationStep
    {
        // Columns
        public const String COLUMN_SLA_NAME = "SLA_NAME";
        /// <summary>
        /// The constant values serve as XML element names in the responses, as table column keys
        /// and, for SLA_NAME and ID, as request parameter names, so they must match what the server
        /// sends and expects.
        /// </summary>
        public const String COLUMN_SLA_AVAILABILITY = "AVAILABILITY";
        public const String COLUMN_SLA_SHOW_NON_RESPONDING = "SHOW_NON_RESPONDING";
        public const String COLUMN_DEFINTION_NAME = "DEFINITION_NAME";
        public const String COLUMN_DEFINITION_ID = "ID";
        public const String COLUMN_DEFINITION_RED = "RED";
        public const String COLUMN_DEFINITION_YELLOW = "YELLOW";
        public const String COLUMN_DEFINITION_NON_RESPONDING = "NON_RESPONDING";
        public const String COLUMN_DEFINITION_PROXY = "PROXY";
        public const String COLUMN_AVAILABILITY_TECHNOLOGY = "TECHNOLOGY";
        public const String COLUMN_AVAILABILITY_INSTANCE_ID = "INSTANCE_ID";
        public const String COLUMN_AVAILABILITY_INSTANCE_NAME = "INSTANCE_NAME";
        public const String COLUMN_AVAILABILITY_SERVER_NAME = "SERVER_NAME";
        public const String COLUMN_AVAILABILITY_SLA = "SLA";

        // Controls
        PrecisePanel m_rootWithData;
        /// <summary>
        /// Only one of the two roots is meant to be visible at a time: the data root when the combo
        /// has types, and this one when it has none.
        /// </summary>
        PrecisePanel m_rootWithoutData;
        PreciseCombo m_combo;
        PreciseTable m_table;
        PreciseButton m_btnAdd;
        PreciseButton m_btnEdit;
        PreciseButton m_btnDelete;
        PrecisePanel m_panelTable;

        // Local variables
        private string m_rulesTitle;
        private bool m_showNonResponding;
        /// <summary>
        /// True when the selected type is an availability type; it decides the columns, which
        /// buttons show, and which dialog Edit and double-click open.
        /// </summary>
        private bool m_availability;
        /// <summary>
        /// Starts empty, so the first load of a named type always builds the table; initTable
        /// compares it with the combo to decide between rebuilding and only clearing rows.
        /// </summary>
        private string m_lastSelectedSlaType = "";

        public StepSla(PreciseMainForm main):base(main, "ApplicationInstallerStepSla")
        {
            setTitleResource("APPLICATIONS_10068");
            setExplanationResource("APPLICATIONS_10069");

            InitControls();

            // Handlers are attached after InitControls because that is where the combo and buttons
            // are created.
            m_combo.SelectedIndexChanged += new EventHandler(m_combo_SelectedIndexChanged);
            // DropDownList stops free text, so SelectedItem is always one of the loaded type
            // names.
            m_combo.DropDownStyle = ComboBoxStyle.DropDownList;

            m_btnAdd.Click += new EventHandler(m_btnAdd_Click);
            m_btnDelete.Click += new EventHandler(m_btnDelete_Click);
            m_btnEdit.Click += new EventHandler(m_btnEdit_Click);
            setNextEnabledByLocationEnabled();
        }

        public void setNextEnabledByLocationEnabled()
        {
            // Next mirrors the main form's location flag; the cast requires the main form to be an
            // ApplicationsForm.
            setButtonNextEnabled(((ApplicationsForm)GetMainForm()).isLocationEnabled());
        }

        private void InitControls()
        {
            m_rootWithData = new PrecisePanel();
            m_rootWithoutData = new PrecisePanel();

            PreciseLabel lblType = new PreciseLabel();
            PreciseLabel lblNotFound = new PreciseLabel();
            PreciseLabel lblAvailable = new PreciseLabel();
            m_panelTable = new PrecisePanel();
            m_combo = new PreciseCombo();

            m_btnAdd = new PreciseButton();
            m_btnEdit = new PreciseButton();
            m_btnDelete = new PreciseButton();

            Controls.Add(m_rootWithData);
            Controls.Add(m_rootWithoutData);

            m_rootWithoutData.Controls.Add(lblNotFound);
            m_rootWithData.Controls.Add(lblAvailable);
            m_rootWithData.Controls.Add(m_combo);
            m_rootWithData.Controls.Add(lblType); 
            m_rootWithData.Controls.Add(m_btnAdd);
            m_rootWithData.Controls.Add(m_btnEdit);
            m_rootWithData.Controls.Add(m_btnDelete);
            m_rootWithData.Controls.Add(m_panelTable);


            // Root
            m_rootWithData.Visible = false;
            m_rootWithData.Location = new Point(0, 0);
            // Both roots take the step's size as it is at construction and are stacked at the same
            // origin.
            m_rootWithData.Size = this.Size;

            // Root
            m_rootWithoutData.Visible = false;
            m_rootWithoutData.Location = new Point(0,0);
            m_rootWithoutData.Size = this.Size;

            // Type
            lblAvailable.Location = new Point(19, 90);
            lblAvailable.Size = new Size(70, 13);
            lblAvailable.Text = clsResource.GetRes("APPLICATIONS_10035");

            // Not Found
            lblNotFound.Location = new Point(100, 200);
            lblNotFound.Size = new Size(300, 300);
            lblNotFound.Text = clsResource.GetRes("APPLICATIONS_10053");

            // Combo
            m_combo.Location = Locator.Right(lblAvailable,7);
            m_combo.Size = new Size(150, 20);

            // Explanation
            lblType.Location = Locator.Right(lblAvailable, m_combo.Width + 30);
            lblType.Size = new Size(300, 20);
            lblType.Text = clsResource.GetRes("APPLICATIONS_10036");




            // Panel Table
            m_panelTable.Location = Locator.Down(lblAvailable, 11);
            m_panelTable.Size = new Size(775, 500);



            // Remove
            m_btnDelete.Location = Locator.AttachToRightByTopAndToBottomByContainer(m_panelTable, m_btnDelete, this, 70);

            // Edit
            SetEditButtonLocationDefault();

            // Add
            m_btnAdd.Location = Locator.AttachToRight(m_btnEdit,10);

            m_btnAdd.Text = clsResource.GetTRes("~ADD");
            m_btnEdit.Text = clsResource.GetTRes("~EDIT");
            m_btnDelete.Text = clsResource.GetTRes("~REMOVE");
        }

        private void SetEditButtonLocationDefault()
        {
            // Kept separate because availability mode moves Edit into Delete's place, and SLA mode
            // must put it back.
            m_btnEdit.Location = Locator.AttachToRight(m_btnDelete, 10);
        }

        public override bool ActivateStep()
        {
            base.ActivateStep();

            // Both panels stay hidden until the asynchronous type request answers, so stale data
            // from an earlier activation is not shown meanwhile.
            m_rootWithData.Visible = false;
            m_rootWithoutData.Visible = false;
            loadCombo();

            return false;
        }

        private void loadCombo()
        {
            Request req = new Request("get-sla-types");
            req.AddParameter("environment-name", ApplicationsForm.EnvironmentName);
            GetMainForm().SendRequest("in-applications-streaming", req, loadComboCallback, true, null, true, false, true, clsLogger.LogLevels.Fine);
        }

        private void loadComboCallback(XmlDocument response)
        {
            // The combo is filled from the SLA_NAME values of the response.
            m_combo.FillFromXml(response, COLUMN_SLA_NAME);

            if (m_combo.Items.Count == 0)
            {
                m_rootWithoutData.Visible = true;
            }
            else
            {
                m_rootWithData.Visible = true;
                // Setting index 0 raises SelectedIndexChanged whenever it changes the selection,
                // which starts loadTable for the first type.
                m_combo.SelectedIndex = 0;
            }
        }

        private void m_combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            loadTable();
        }

        private void loadTable()
        {
            Request req = new Request("get-slas-by-type");
            req.AddParameter(COLUMN_SLA_NAME, (string)m_combo.SelectedItem);
            req.AddParameter("environment-name", ApplicationsForm.EnvironmentName);
            GetMainForm().SendRequest("in-applications-streaming", req, loadTableCallback, true, null, true, false, true, clsLogger.LogLevels.Fine);
        }

        private void loadTableCallback(XmlDocument response)
        {
            // The response is expected to hold an sla-type element with the type's flags alongside
            // the rows to display.
            XmlNode typeNode = response.SelectSingleNode("//sla-type");

            XmlNode slaTypeNameNode = typeNode.SelectSingleNode(COLUMN_SLA_NAME);
            XmlNode slaTypeAvailabilityNode = typeNode.SelectSingleNode(COLUMN_SLA_AVAILABILITY);
     
            m_availability = false;
            // Only the exact text "true" turns availability on; any other value, including empty
            // text, leaves it false.
            if (slaTypeAvailabilityNode.InnerText == "true")
            {
                m_availability = true;
            }

            if (m_availability)
            {
                // Availability rows can only be edited, so Add and Remove are hidden and Edit
                // moves to where Remove was.
                m_btnAdd.Visible = false;
                m_btnDelete.Visible = false;
                m_btnEdit.Location = m_btnDelete.Location;
            }
            else
            {
                m_btnAdd.Visible = true;
                m_btnDelete.Visible = true;
                SetEditButtonLocationDefault();

                XmlNode slaTypeShowNonRespondingNode = typeNode.SelectSingleNode(COLUMN_SLA_SHOW_NON_RESPONDING);
                // The type name becomes the title of the rules column and is passed to DialogSla;
                // in availability mode this and m_showNonResponding keep the values from the last
                // SLA-mode type.
                m_rulesTitle = slaTypeNameNode.InnerText;
                m_showNonResponding = false;
                if (slaTypeShowNonRespondingNode.InnerText == "true")
                {
                    m_showNonResponding = true;
                }
            }
     
            // The flags above must already be set here because initTable picks the columns from
            // them.
            initTable();            
            m_table.Fill(response);            
            // After a fill the selection may be empty, so Edit and Remove are re-enabled only if a
            // row is selected.
            HandleButtons();
        }

        private void initTable()
        {
            String selected = (string)m_combo.SelectedItem;
            // Same type as before, for example a reload after a delete or a dialog: the existing
            // table and columns are kept and only the rows are cleared.
            if (m_lastSelectedSlaType == selected)
            {
                m_table.ClearRows();
                return;
            }
            m_lastSelectedSlaType = selected;

            if (m_table != null)
                m_panelTable.Controls.Remove(m_table);

            m_table = new PreciseTable(GetMainForm(), "all slas");
            m_table.CellDoubleClick += new DataGridViewCellEventHandler(m_table_CellDoubleClick);
            m_panelTable.Controls.Add(m_table);
            m_table.Location = new Point(0, 0);
            m_table.Size = m_panelTable.Size;
            m_table.MultiSelect = false;
            m_table.SelectionChanged += new EventHandler(table_SelectionChanged);
            if (m_availability)
            {
                SetColumnsAvailability();
            }
            else
            {
                SetColumnsSla();
            }
        }
        
        private void m_table_CellDoubleClick (object sender, DataGridViewCellEventArgs e)        
        {
            // Row index -1 is the column header, which must not open a dialog.
            if (e.RowIndex == -1) { return; }
            if (m_table.SelectedRows.Count == 0) { return; }
            if (m_availability)
            {
                openAvailabilityDialog();
            }
            else
            {
                openSlaDialog(true, GetSelectedSlaId());
            }
        }

        private void SetColumnsAvailability()
        {
            m_table.SetHiddenColumn(COLUMN_AVAILABILITY_INSTANCE_ID);
            m_table.SetColumnText("APPLICATIONS_10055", COLUMN_AVAILABILITY_TECHNOLOGY, null, 25);
            m_table.SetColumnText("APPLICATIONS_10056", COLUMN_AVAILABILITY_SERVER_NAME, null, 25);
            m_table.SetColumnText("APPLICATIONS_10057", COLUMN_AVAILABILITY_INSTANCE_NAME, null, 25);
            m_table.SetColumnText("APPLICATIONS_10058", COLUMN_AVAILABILITY_SLA, null, 25);
        }

        private void SetColumnsSla()
        {
            m_table.SetHiddenColumn(COLUMN_DEFINITION_ID);
            // The non-responding column takes width from the others; without it the widths are 22,
            // 28, 15, 15 and proxy 18, with it they are 20, 26, 13, 13, 13 and proxy 13, which sum
            // to 98 either way.
            int shortColumn = 2;

            int proxyShort = 5;
            if (m_showNonResponding == true)
            {
                shortColumn = 0;
                proxyShort = 0;
            }

            m_table.SetColumnText("APPLICATIONS_10030", COLUMN_DEFINTION_NAME, null, 20 + shortColumn);
            // The rules column's header is the type name itself, not a resource key like the other
            // headers.
            m_table.SetColumnText(m_rulesTitle, "RULES", null, 26 + shortColumn, null, true, true);
            m_table.SetColumnText("APPLICATIONS_10031", COLUMN_DEFINITION_YELLOW, null, 13 + shortColumn, null, false, false, true);
            m_table.SetColumnText("APPLICATIONS_10032", COLUMN_DEFINITION_RED, null, 13 + shortColumn, null, false, false, true);

            if (m_showNonResponding == true)
            {
                m_table.SetColumnText("APPLICATIONS_10033", COLUMN_DEFINITION_NON_RESPONDING, null, 13, null, false, false, true);
            }

            m_table.SetColumnText("APPLICATIONS_10034", COLUMN_DEFINITION_PROXY, null, 13 + proxyShort);
        }

        private void table_SelectionChanged(object sender, EventArgs e)
        {
            HandleButtons();
        }

        private void HandleButtons()
        {
            bool enabled = true;
            // Edit and Remove need a selected row; Add is not touched because it never depends on
            // the selection.
            if (m_table.SelectedRows.Count == 0)
            {
                enabled = false;
            }
                       
            m_btnEdit.Enabled = enabled;
            m_btnDelete.Enabled = enabled;
        }

        private void m_btnEdit_Click(object sender, EventArgs e)
        {
            if (m_availability)
            {
                openAvailabilityDialog();
            }
            else
            {
                openSlaDialog(true, GetSelectedSlaId());
            }
        }

        private void m_btnDelete_Click(object sender, EventArgs e)
        {
            deleteSla();
        }

        private void deleteSla()
        {
            // The confirmation shows the selected SLA's name, and answering no leaves everything
            // unchanged.
            if (clsMessage.ShowYesNo("APPLICATIONS_10050", new string[] { GetSelectedSlaName() }, MessageBoxExIcon.Question, GetMainForm()) == false)
            {
                return;
            }
            // send request to delete the selected SLA
            Request req = new Request("delete-sla");
            // The server identifies the SLA by the hidden ID column of the selected row.
            req.AddParameter(StepSla.COLUMN_DEFINITION_ID, this.GetSelectedSlaId());
            // Deletion uses the simple channel rather than the streaming one used for loading, and
            // its callback reloads the table.
            GetMainForm().SendRequest("in-applications-simple", req, deleteSlaCallback, true, null, true, false, true, clsLogger.LogLevels.Fine);
        }

        private void deleteSlaCallback(XmlDocument response)
        {
            loadTable();
        }

        private void m_btnAdd_Click(object sender, EventArgs e)
        {
            // A new SLA is opened with isEdit false and id 0 because there is no row to take an id
            // from.
            openSlaDialog(false, 0);
        }

        private int GetSelectedSlaId()
        {
            string id = m_table.GetSelectedRowColumn(StepSla.COLUMN_DEFINITION_ID);
            // Convert.ToInt32 gives 0 for a null string and throws FormatException for text that
            // is not a number.
            return Convert.ToInt32(id);
        }

        private string GetSelectedSlaName()
        {
            string name = m_table.GetSelectedRowColumn(StepSla.COLUMN_DEFINTION_NAME);
            return name;
        }

        private void openSlaDialog(bool isEdit, int slaId)
        {
            // The dialog gets the current type's rules title and non-responding flag so its fields
            // match the table's columns.
            DialogSla sla = new DialogSla(GetMainForm(), isEdit, slaId, m_rulesTitle, m_showNonResponding);
            sla.ShowDialog(GetMainForm());
            // ShowDialog is modal, so the reload runs only after the dialog closes, whatever its
            // result.
            loadTable();
        }

        private void openAvailabilityDialog()
        {
            // All values are read from the selected row, including the hidden instance id that
            // identifies the instance to the dialog.
            string instanceId = m_table.GetSelectedRowColumn(COLUMN_AVAILABILITY_INSTANCE_ID);
            string sla = m_table.GetSelectedRowColumn(COLUMN_AVAILABILITY_SLA);
            string technology = m_table.GetSelectedRowColumn(COLUMN_AVAILABILITY_TECHNOLOGY);
            string instanceName = m_table.GetSelectedRowColumn(COLUMN_AVAILABILITY_INSTANCE_NAME);
            string serverName = m_table.GetSelectedRowColumn(COLUMN_AVAILABILITY_SERVER_NAME);

            // The dialog title is built from a resource message with the technology, server and
            // instance names filled in as parameters.
            UiMessage title = new UiMessage("APPLICATIONS_10059");
            title.SetParameter("tech", technology);
            title.SetParameter("server", serverName);
            title.SetParameter("instance", instanceName);
            
            DialogAvailability availability = new DialogAvailability(GetMainForm(), instanceId, title.getText(), sla);
            availability.ShowDialog(GetMainForm());
            loadTable();
        }
    }     
}

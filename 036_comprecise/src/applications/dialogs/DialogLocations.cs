/*
 * Builds a dialog for creating or editing a location definition, which is made of a name, a node
 * picked from a combo box, and a list of IP rules. Each rule is either one address or a "from-to"
 * range. When the dialog is shown it asks the server for the node list. The callback fills the
 * combo box and, in edit mode, requests the stored location, whose own callback fills the name,
 * the node and the selected rules. Rules reach the selected table from a server-filtered list or
 * from the From/To boxes, and both paths go through AddToSelected, which validates the addresses,
 * checks their order and rejects overlaps. OK sends every selected rule in one save request;
 * success closes the dialog and an error re-enables the fields.
 */
#region

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest;
using com.precise.shared.logger;
using com.precise.shared.message;
using com.precise.shared.progressRequest;
using com.precise.shared.Shared;

#endregion

namespace com.precise.applications.dialogs
{
    public class DialogLocations : PreciseBaseDialog
    {
        #region Columns
        /// <summary>
        /// Single column key shared by both tables; it is also the parameter name of each rule in
        /// the save request and the element name read from the load response.
        /// </summary>
        public const string COLUMN_RULE = "RULE";
        #endregion

        private IContainer components = null;
        private PreciseLabel lblLocationTitle;
        private PreciseLabel lblLocationNode;
        private PreciseTextBox txtDefinitionName;
        private PreciseButton btnFilter;
        private PreciseTextBox txtFilter;
        private PreciseButton btnAddFree;
        private PreciseButton btnAddFromList;
        private PrecisePanel panelTableSelected;
        private PrecisePanel panelTableAvailable;
        private PreciseTextBox txtFrom;
        private PreciseLabel lblFrom;
        private PreciseTextBox txtTo;
        private PreciseLabel lblTo;
        private PreciseTable m_tableAvailable;
        private PreciseTable m_tableSelected;
        private PreciseButton btnRemove;
        private PreciseCombo cmbNode;
        public const string IP_RANGE_SEPARATOR = "-";
        /// <summary>
        /// Decides the title, whether the stored location is loaded after the nodes, and whether an
        /// ID is sent on save.
        /// </summary>
        private bool m_isEditMode;
        private int m_locationId;

        /// <summary>
        /// Covers the name box and the node combo box; SaveDefinition checks it before anything
        /// else.
        /// </summary>
        private PreciseValidation m_validation;

        /// <summary>
        /// Only builds the controls; tables, handlers and validation are set up by the other
        /// constructor alone.
        /// </summary>
        public DialogLocations()
        {
            InitializeComponent();
        }

        public DialogLocations(PreciseMainForm main, bool isEditMode, int locationId) : base(main)
        {
            m_isEditMode = isEditMode;
            m_locationId = locationId;
            // Must run first, because every later step uses the controls it creates.
            InitializeComponent();
            UpdateLowerSection();
            SetFixedSize();
            InitializeResources();
            Shown += DialogLocations_Shown;
            btnAddFree.Click += btnAddFree_Click;
            btnAddFromList.Click += btnAddFromList_Click;
            btnRemove.Click += btnRemove_Click;
            btnFilter.Click += btnFilter_Click;
            txtFrom.TextChanged += txtFrom_TextChanged;
            txtTo.TextChanged += txtTo_TextChanged;

            // Replaces the designer's Simple style so the node can only be picked from the list.
            cmbNode.DropDownStyle = ComboBoxStyle.DropDownList;
            btnAddFromList.Enabled = false;
            btnRemove.Enabled = false;
            HandleFreeTextButtonEnable();
            txtFrom.SetIp();
            txtTo.SetIp();
       
            // The tables are created here inside the designer panels, so this must come before the
            // SelectionChanged subscriptions, which would otherwise hit null fields.
            InitTable(ref m_tableAvailable, panelTableAvailable, "APPLICATIONS_10104");
            InitTable(ref m_tableSelected, panelTableSelected, "APPLICATIONS_10105");
            m_tableAvailable.SelectionChanged += m_tableAvailable_SelectionChanged;
            m_tableSelected.SelectionChanged += m_tableSelected_SelectionChanged;

            m_tableAvailable.AllowHorizontalScrollBar = false; 
            m_tableSelected.AllowHorizontalScrollBar = false; 

            m_validation = new PreciseValidation();
            m_validation.SetControl(txtDefinitionName);
            m_validation.SetControl(cmbNode);

        }

        /// <summary>
        /// Nodes are requested on Shown rather than in the constructor, so the request starts once
        /// the dialog is visible.
        /// </summary>
        private void DialogLocations_Shown(object sender, EventArgs e)
        {
            LoadNodes();
        }

        private void LoadNodes()
        {
            // Fields stay disabled until the callback; in edit mode they stay disabled until
            // LoadExistingCallback too.
            EnableFields(false);
            Request request = new Request("get-nodes");
            request.AddParameter("environment-name", ApplicationsForm.EnvironmentName);

            GetMainForm().SendRequest("in-applications-simple", request, new CommunicationResponseHandler.DelegateHandlerValidReponse(LoadNodesCallback), true, null, true, false, false, clsLogger.LogLevels.Fine);
        }

        private void LoadNodesCallback(XmlDocument response)
        {
            cmbNode.FillFromXml(response, "PROXY");
            if (m_isEditMode)
            {
                LoadExisting();
            }
            else
            {
                cmbNode.SelectedIndex = 0;
                EnableFields(true);
            }
        }

        private void LoadExisting()
        {
            Request request = new Request("get-location");
            request.AddParameter("ID", m_locationId);

            GetMainForm().SendRequest("in-applications-simple", request, new CommunicationResponseHandler.DelegateHandlerValidReponse(LoadExistingCallback), true, null, true, false, true, clsLogger.LogLevels.Fine);
        }

        private void LoadExistingCallback(XmlDocument response)
        {
            txtDefinitionName.Text = response.SelectSingleNode("//DEFINITION_NAME").InnerText;
            // Setting Text selects the node by its displayed name rather than by index.
            cmbNode.Text = response.SelectSingleNode("//PROXY").InnerText;

            // Each RULE element becomes one selected row holding the rule string as stored, range
            // separator included.
            XmlNodeList nodeList = response.SelectNodes("//RULE");
            foreach (XmlNode xmlNode in nodeList)
            {
                Hashtable row = new Hashtable();
                row[COLUMN_RULE] = xmlNode.InnerText;
                m_tableSelected.AddRow(row);
            }

            EnableFields(true);
        }

        private void m_tableSelected_SelectionChanged(object sender, EventArgs e)
        {
            btnRemove.Enabled = (m_tableSelected.SelectedRows.Count > 0);
        }

        private void m_tableAvailable_SelectionChanged(object sender, EventArgs e)
        {
            btnAddFromList.Enabled = (m_tableAvailable.SelectedRows.Count > 0);
        }

        /// <summary>
        /// Only checks that both boxes are non-empty; the address format is checked on click by
        /// AddToSelected.
        /// </summary>
        private void HandleFreeTextButtonEnable()
        {
            if (txtFrom.Text == "" || txtTo.Text == "")
            {
                btnAddFree.Enabled = false;
            }
            else
            {
                btnAddFree.Enabled = true;
            }
        }

        private void txtTo_TextChanged(object sender, System.EventArgs e)
        {
            HandleFreeTextButtonEnable();
        }

        private void txtFrom_TextChanged(object sender, System.EventArgs e)
        {
            HandleFreeTextButtonEnable();
        }

        /// <summary>
        /// Asks the server for the chosen node's rules that match the filter text; the callback
        /// replaces the available list.
        /// </summary>
        private void btnFilter_Click(object sender, EventArgs e)
        {
            Request request = new Request("get-location-rules-filtered");
            request.AddParameter("PROXY", cmbNode.Text);
            request.AddParameter("environment-name", ApplicationsForm.EnvironmentName);
            request.AddParameter("filter", txtFilter.Text);

            EnableFields(false);
            GetMainForm().SendRequest("in-applications-simple", request, new CommunicationResponseHandler.DelegateHandlerValidReponse(FillTableFromFilterCallback), true, null, true, false, true, clsLogger.LogLevels.Fine);
        }

        private void FillTableFromFilterCallback(XmlDocument response)
        {
            EnableFields(true);
            // Cleared first so that repeated filters replace the rows instead of adding to them.
            m_tableAvailable.ClearRows();
            m_tableAvailable.Fill(response, null);
        }

        /// <summary>
        /// Removes every selected rule; the first one removed while both boxes are empty is copied
        /// back into From/To so it can be edited and re-added.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (this.m_tableSelected.SelectedRows.Count < 1)
            {
                return;
            }

            foreach (DataGridViewRow row in m_tableSelected.SelectedRows)
            {
                string rule = m_tableSelected.GetCellValue(row.Index, COLUMN_RULE);
                string from;
                string to;
                if (rule.IndexOf(IP_RANGE_SEPARATOR) == -1)
                {
                    from = rule;
                    to = rule;
                }
                else
                {
                    from = rule.Substring(0, rule.IndexOf(IP_RANGE_SEPARATOR));
                    to = rule.Substring(from.Length + IP_RANGE_SEPARATOR.Length);
                }
                // Once the boxes are filled by an earlier row, later rows in the same loop no
                // longer overwrite them.
                if(txtFrom.Text == "" && txtTo.Text == "") 
                {
                    txtFrom.Text = from;
                    txtTo.Text = to;
                }
                m_tableSelected.RemoveRow(row);
            }
        }

        private void btnAddFromList_Click(object sender, EventArgs e)
        {
            if (m_tableAvailable.SelectedRows.Count == 0)
            {
                return;
            }

            // Each row is added on its own, so one rejected row shows its error and the loop goes
            // on with the next.
            foreach (DataGridViewRow row in m_tableAvailable.SelectedRows)
            {
                string rule = m_tableAvailable.GetCellValue(row.Index, COLUMN_RULE);
               
                // The cell value is passed as both ends, so it is validated and stored as a single
                // address.
                AddToSelected(rule, rule);

            }
        }

        private void btnAddFree_Click(object sender, EventArgs e)
        {
            AddToSelected(txtFrom.Text, txtTo.Text);
        }

        /// <summary>
        /// Delegates the check to IPUtils with the second argument as given; on failure it shows an
        /// error naming the address and returns false.
        /// </summary>
        private bool isValidIP(string ip)
        {
            if(IPUtils.isValidIp(ip, 223))
            {
                return true;
            }else
            {
                UiMessage uiMsg = new UiMessage("APPLICATIONS_10084");
                uiMsg.SetParameter("ip", ip);
                clsMessage.ShowError(uiMsg, GetMainForm());
                return false;
            }
        }

        /// <summary>
        /// Adds a rule only if both ends are valid, start is not above end, and the rule overlaps
        /// no existing row; each failure shows an error and adds nothing.
        /// </summary>
        private void AddToSelected(string fromValue, string toValue)
        {
            if (!isValidIP(fromValue) || !isValidIP(toValue))
            {
                return;
            }

            long from = IPUtils.convertIpToLong(fromValue);
            long to = IPUtils.convertIpToLong(toValue);

            if (from > to)
            {
                clsMessage.ShowError("APPLICATIONS_10082", GetMainForm());
                return;
            }

            // The first overlapping rule found is named in the error and stops the add.
            for (int i = 0; i < m_tableSelected.Rows.Count; i++)
            {
                string rule = m_tableSelected.GetCellValue(i, COLUMN_RULE);

                if (alreadyInRange(from, to, rule))
                {
                    UiMessage uiMsg = new UiMessage("APPLICATIONS_10083");
                    uiMsg.SetParameter("rule", rule);
                    clsMessage.ShowError(uiMsg, GetMainForm());
                    return;
                }
            }

            Hashtable row = new Hashtable();
            // Equal ends are stored without the separator, the same single-address form that
            // removal and overlap checks parse back.
            if(fromValue.Equals(toValue))
            {
                row[COLUMN_RULE] = fromValue;
            }
            else
            {
                row[COLUMN_RULE] = fromValue + IP_RANGE_SEPARATOR + toValue;
            }
            
            m_tableSelected.AddRow(row);

            // Clearing the boxes fires TextChanged, which disables the add-free button again.
            txtFrom.Text = "";
            txtTo.Text = "";
        }

        private bool alreadyInRange(long from, long to, string rule)
        {

            string firstIp;
            string secondIp;
            if (rule.IndexOf(IP_RANGE_SEPARATOR) == -1)
            {
                firstIp = rule;
                secondIp = rule;
            }
            else
            {
                firstIp = rule.Substring(0, rule.IndexOf(IP_RANGE_SEPARATOR));
                secondIp = rule.Substring(firstIp.Length + IP_RANGE_SEPARATOR.Length);
            }

            long firstIpLong = IPUtils.convertIpToLong(firstIp);
            long secondIpLong = IPUtils.convertIpToLong(secondIp);

            // The new start lies inside the existing range.
            if (from >= firstIpLong && from <= secondIpLong)
            {
                return true;
            }

            // The new end lies inside the existing range.
            if (to >= firstIpLong && to <= secondIpLong)
            {
                return true;
            }

            // The new range fully contains the existing one, the only overlap the two endpoint
            // tests miss.
            if (from <= firstIpLong && to >= secondIpLong)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The title depends on the mode; the add buttons lose their "&gt;" text and get the
        /// "right_" image prefix instead.
        /// </summary>
        private void InitializeResources()
        {
            if (m_isEditMode)
            {
                SetTitle("APPLICATIONS_10080");
            }
            else
            {
                SetTitle("APPLICATIONS_10079");
            }
            UiMessage uiMessage = new UiMessage("APPLICATIONS_10081");
            SetExplanationDirect(uiMessage.getText());
            btnAddFromList.Text = "";
            btnAddFree.Text = "";
            btnAddFree.SetImagePrefix("right_");
            btnAddFromList.SetImagePrefix("right_");
        }

        /// <summary>
        /// Takes the table by ref so the caller's field receives the new instance; it fills the
        /// panel and has one RULE column with full-row selection, so clicking any cell selects the
        /// row.
        /// </summary>
        private void InitTable(ref PreciseTable table, PrecisePanel panel, string headerResource)
        {
            table = new PreciseTable(this, "locations");
            panel.Controls.Add(table);
            table.Size = panel.Size;
            table.Location = new Point(0, 0);
            table.SetColumnText(headerResource, COLUMN_RULE, null, 97, null, true, false, false);
            table.ResizeColumns(false);
            table.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }

        /// <summary>
        /// The dialog is not closed here; only the save success callback closes it.
        /// </summary>
        protected override void btnOK_Click(object sender, EventArgs e)
        {
            SaveDefinition();
        }

        private void SaveDefinition()
        {
            // A failed validation does nothing here; an empty rule list shows an error instead of
            // sending.
            if(!m_validation.Validate())
            {
               
            }
            else if (m_tableSelected.Rows.Count == 0)
            {
                clsMessage.ShowError("APPLICATIONS_10052", this);
            }
            else
            {
                Request request = new Request("save-location");
                request.AddParameter("environment-name", ApplicationsForm.EnvironmentName);
                request.AddParameter("DEFINITION_NAME", txtDefinitionName.Text);
                request.AddParameter("is-edit", m_isEditMode);
                request.AddParameter("PROXY", cmbNode.Text );
                if (m_isEditMode)
                {
                    request.AddParameter("ID", m_locationId);
                }
                // Each rule goes as its own CDATA RULE parameter, in table order.
                for (int i = 0; i < m_tableSelected.Rows.Count; i++)
                {
                    string rule = m_tableSelected.GetCellValue(i, COLUMN_RULE);
                    request.AddParameterCdata(COLUMN_RULE, rule);
                }
               

                // Disabled so that no second save can start while this one is pending.
                EnableFields(false);
                // An error handler is passed so that a failed save re-enables the fields and keeps
                // the dialog open with its data.
                GetMainForm().SendRequest("in-applications-simple", request, new CommunicationResponseHandler.DelegateHandlerValidReponse(SaveDefinitionCallback), false, new CommunicationResponseHandler.DelegateHandlerErrorReponse(SaveDefinitionErrorCallback), true, false, true, clsLogger.LogLevels.Fine);
            }
        }

        private void SaveDefinitionCallback(XmlDocument response)
        {
            Close();
        }

        private void SaveDefinitionErrorCallback(string response)
        {
            EnableFields(true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; the combo box style set here is overridden in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogLocations));
            this.lblLocationTitle = new PreciseLabel();
            this.lblLocationNode = new PreciseLabel();
            this.txtDefinitionName = new PreciseTextBox();
            this.txtFilter = new PreciseTextBox();
            this.btnFilter = new PreciseButton();
            this.panelTableAvailable = new PrecisePanel();
            this.panelTableSelected = new PrecisePanel();
            this.btnAddFromList = new PreciseButton();
            this.btnAddFree = new PreciseButton();
            this.txtFrom = new PreciseTextBox();
            this.lblFrom = new PreciseLabel();
            this.lblTo = new PreciseLabel();
            this.txtTo = new PreciseTextBox();
            this.btnRemove = new PreciseButton();
            this.cmbNode = new PreciseCombo();
            this.panelContent.SuspendLayout();
            this.SuspendLayout();
            this.panelContent.Controls.Add(this.panelTableAvailable);
            this.panelContent.Controls.Add(this.lblLocationTitle);
            this.panelContent.Controls.Add(this.txtFilter);
            this.panelContent.Controls.Add(this.lblLocationNode);
            this.panelContent.Controls.Add(this.txtDefinitionName);
            this.panelContent.Controls.Add(this.cmbNode);
            this.panelContent.Controls.SetChildIndex(this.cmbNode, 0);
            this.panelContent.Controls.SetChildIndex(this.txtDefinitionName, 0);
            this.panelContent.Controls.SetChildIndex(this.lblLocationNode, 0);
            this.panelContent.Controls.SetChildIndex(this.txtFilter, 0);
            this.panelContent.Controls.SetChildIndex(this.lblLocationTitle, 0);
            this.panelContent.Controls.SetChildIndex(this.panelTableAvailable, 0);
            this.lblLocationTitle.DoGotFocus = false;
            this.lblLocationTitle.DrawBorder = false;
            this.lblLocationTitle.EnableChangeColor = false;
            this.lblLocationTitle.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.lblLocationTitle.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.lblLocationTitle.ForeColor = Color.FromArgb(78, 105, 152);
            this.lblLocationTitle.Location = new Point(19, 80);
            this.lblLocationTitle.Name = "lblLocationTitle";
            this.lblLocationTitle.ShowFocus = false;
            this.lblLocationTitle.Size = new Size(175, 13);
            this.lblLocationTitle.TabIndex = 8;
            this.lblLocationTitle.TabStop = false;
            this.lblLocationTitle.Text = "Location:";
            this.lblLocationNode.AutoSize = true;
            this.lblLocationNode.DoGotFocus = false;
            this.lblLocationNode.DrawBorder = false;
            this.lblLocationNode.EnableChangeColor = false;
            this.lblLocationNode.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.lblLocationNode.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.lblLocationNode.ForeColor = Color.FromArgb(78, 105, 152);
            this.lblLocationNode.Location = new Point(19, 105);
            this.lblLocationNode.Name = "lblLocationNode";
            this.lblLocationNode.ShowFocus = false;
            this.lblLocationNode.Size = new Size(35, 13);
            this.lblLocationNode.TabIndex = 9;
            this.lblLocationNode.TabStop = false;
            this.lblLocationNode.Text = "Node:";
            this.txtDefinitionName.BackColor = Color.White;
            this.txtDefinitionName.CharacterCasing = CharacterCasing.Normal;
            this.txtDefinitionName.DoGotFocus = false;
            this.txtDefinitionName.DrawBorder = true;
            this.txtDefinitionName.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.txtDefinitionName.ForeColor = Color.White;
            this.txtDefinitionName.Location = new Point(200, 80);
            this.txtDefinitionName.MaxLength = 100;
            this.txtDefinitionName.Name = "txtDefinitionName";
            this.txtDefinitionName.PasswordChar = '\0';
            this.txtDefinitionName.SelectionLength = 0;
            this.txtDefinitionName.SelectionStart = 0;
            this.txtDefinitionName.Size = new Size(266, 18);
            this.txtDefinitionName.TabIndex = 10;
            this.txtFilter.BackColor = Color.White;
            this.txtFilter.CharacterCasing = CharacterCasing.Normal;
            this.txtFilter.DoGotFocus = false;
            this.txtFilter.DrawBorder = true;
            this.txtFilter.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.txtFilter.ForeColor = Color.White;
            this.txtFilter.Location = new Point(19, 177);
            this.txtFilter.MaxLength = 15;
            this.txtFilter.Name = "txtFilter";
            this.txtFilter.PasswordChar = '\0';
            this.txtFilter.SelectionLength = 0;
            this.txtFilter.SelectionStart = 0;
            this.txtFilter.Size = new Size(116, 18);
            this.txtFilter.TabIndex = 12;
            this.btnFilter.AllowResize = false;
            this.btnFilter.BackColor = Color.Transparent;
            this.btnFilter.BackgroundImage = (Image)resources.GetObject("btnFilter.BackgroundImage");
            this.btnFilter.FlatAppearance.BorderSize = 0;
            this.btnFilter.FlatStyle = FlatStyle.Flat;
            this.btnFilter.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.btnFilter.ForeColor = Color.FromArgb(90, 99, 160);
            this.btnFilter.Location = new Point(141, 225);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Size = new Size(81, 18);
            this.btnFilter.TabIndex = 13;
            this.btnFilter.Text = "Filter";
            this.btnFilter.UseVisualStyleBackColor = true;
            this.panelTableAvailable.BackColor = Color.Gray;
            this.panelTableAvailable.DoGotFocus = false;
            this.panelTableAvailable.DrawBorder = false;
            this.panelTableAvailable.Location = new Point(19, 201);
            this.panelTableAvailable.Name = "panelTableAvailable";
            this.panelTableAvailable.Size = new Size(203, 193);
            this.panelTableAvailable.TabIndex = 14;
            this.panelTableSelected.BackColor = Color.Gray;
            this.panelTableSelected.DoGotFocus = false;
            this.panelTableSelected.DrawBorder = false;
            this.panelTableSelected.Location = new Point(263, 249);
            this.panelTableSelected.Name = "panelTableSelected";
            this.panelTableSelected.Size = new Size(203, 242);
            this.panelTableSelected.TabIndex = 15;
            this.btnAddFromList.AllowResize = true;
            this.btnAddFromList.BackColor = Color.Transparent;
            this.btnAddFromList.BackgroundImage = (Image)resources.GetObject("btnAddFromList.BackgroundImage");
            this.btnAddFromList.FlatAppearance.BorderSize = 0;
            this.btnAddFromList.FlatStyle = FlatStyle.Flat;
            this.btnAddFromList.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.btnAddFromList.ForeColor = Color.FromArgb(90, 99, 160);
            this.btnAddFromList.Location = new Point(229, 357);
            this.btnAddFromList.Name = "btnAddFromList";
            this.btnAddFromList.Size = new Size(23, 18);
            this.btnAddFromList.TabIndex = 16;
            this.btnAddFromList.Text = ">";
            this.btnAddFromList.UseVisualStyleBackColor = true;
            this.btnAddFree.AllowResize = true;
            this.btnAddFree.BackColor = Color.Transparent;
            this.btnAddFree.BackgroundImage = (Image)resources.GetObject("btnAddFree.BackgroundImage");
            this.btnAddFree.FlatAppearance.BorderSize = 0;
            this.btnAddFree.FlatStyle = FlatStyle.Flat;
            this.btnAddFree.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.btnAddFree.ForeColor = Color.FromArgb(90, 99, 160);
            this.btnAddFree.Location = new Point(229, 473);
            this.btnAddFree.Name = "btnAddFree";
            this.btnAddFree.Size = new Size(23, 18);
            this.btnAddFree.TabIndex = 17;
            this.btnAddFree.Text = ">";
            this.btnAddFree.UseVisualStyleBackColor = true;
            this.txtFrom.BackColor = Color.White;
            this.txtFrom.CharacterCasing = CharacterCasing.Normal;
            this.txtFrom.DoGotFocus = false;
            this.txtFrom.DrawBorder = true;
            this.txtFrom.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.txtFrom.ForeColor = Color.White;
            this.txtFrom.Location = new Point(19, 473);
            this.txtFrom.MaxLength = 15;
            this.txtFrom.Name = "txtFrom";
            this.txtFrom.PasswordChar = '\0';
            this.txtFrom.SelectionLength = 0;
            this.txtFrom.SelectionStart = 0;
            this.txtFrom.Size = new Size(95, 18);
            this.txtFrom.TabIndex = 18;
            this.lblFrom.AutoSize = true;
            this.lblFrom.DoGotFocus = false;
            this.lblFrom.DrawBorder = false;
            this.lblFrom.EnableChangeColor = false;
            this.lblFrom.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.lblFrom.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.lblFrom.ForeColor = Color.FromArgb(78, 105, 152);
            this.lblFrom.Location = new Point(19, 448);
            this.lblFrom.Name = "lblFrom";
            this.lblFrom.ShowFocus = false;
            this.lblFrom.Size = new Size(34, 13);
            this.lblFrom.TabIndex = 19;
            this.lblFrom.TabStop = false;
            this.lblFrom.Text = "From:";
            this.lblTo.AutoSize = true;
            this.lblTo.DoGotFocus = false;
            this.lblTo.DrawBorder = false;
            this.lblTo.EnableChangeColor = false;
            this.lblTo.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.lblTo.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.lblTo.ForeColor = Color.FromArgb(78, 105, 152);
            this.lblTo.Location = new Point(125, 448);
            this.lblTo.Name = "lblTo";
            this.lblTo.ShowFocus = false;
            this.lblTo.Size = new Size(21, 13);
            this.lblTo.TabIndex = 20;
            this.lblTo.TabStop = false;
            this.lblTo.Text = "To:";
            this.txtTo.BackColor = Color.White;
            this.txtTo.CharacterCasing = CharacterCasing.Normal;
            this.txtTo.DoGotFocus = false;
            this.txtTo.DrawBorder = true;
            this.txtTo.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.txtTo.ForeColor = Color.White;
            this.txtTo.Location = new Point(127, 473);
            this.txtTo.MaxLength = 15;
            this.txtTo.Name = "txtTo";
            this.txtTo.PasswordChar = '\0';
            this.txtTo.SelectionLength = 0;
            this.txtTo.SelectionStart = 0;
            this.txtTo.Size = new Size(95, 18);
            this.txtTo.TabIndex = 21;
            this.btnRemove.AllowResize = false;
            this.btnRemove.BackColor = Color.Transparent;
            this.btnRemove.BackgroundImage = (Image)resources.GetObject("btnRemove.BackgroundImage");
            this.btnRemove.FlatAppearance.BorderSize = 0;
            this.btnRemove.FlatStyle = FlatStyle.Flat;
            this.btnRemove.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.btnRemove.ForeColor = Color.FromArgb(90, 99, 160);
            this.btnRemove.Location = new Point(385, 500);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new Size(81, 18);
            this.btnRemove.TabIndex = 28;
            this.btnRemove.Text = "Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.cmbNode.BackColor = Color.Transparent;
            this.cmbNode.DropDownStyle = ComboBoxStyle.Simple;
            this.cmbNode.Location = new Point(200, 105);
            this.cmbNode.Name = "cmbNode";
            this.cmbNode.SelectedIndex = -1;
            this.cmbNode.Size = new Size(266, 18);
            this.cmbNode.TabIndex = 11;
            this.cmbNode.Value = "";
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(478, 581);
            this.Controls.Add(this.btnAddFree);
            this.Controls.Add(this.panelTableSelected);
            this.Controls.Add(this.lblTo);
            this.Controls.Add(this.btnAddFromList);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnFilter);
            this.Controls.Add(this.txtFrom);
            this.Controls.Add(this.lblFrom);
            this.Controls.Add(this.txtTo);
            this.Name = "DialogLocations";
            this.Text = "DialogLocations";
            this.Load += this.DialogLocations_Load;
            this.Controls.SetChildIndex(this.panelContent, 0);
            this.Controls.SetChildIndex(this.txtTo, 0);
            this.Controls.SetChildIndex(this.lblFrom, 0);
            this.Controls.SetChildIndex(this.txtFrom, 0);
            this.Controls.SetChildIndex(this.btnFilter, 0);
            this.Controls.SetChildIndex(this.btnRemove, 0);
            this.Controls.SetChildIndex(this.btnAddFromList, 0);
            this.Controls.SetChildIndex(this.lblTo, 0);
            this.Controls.SetChildIndex(this.panelTableSelected, 0);
            this.Controls.SetChildIndex(this.btnAddFree, 0);
            this.panelContent.ResumeLayout(false);
            this.panelContent.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Empty; loading starts in the Shown handler instead.
        /// </summary>
        private void DialogLocations_Load(object sender, EventArgs e)
        {

        }
    }
}

/*
 * A dialog that creates or edits an SLA definition: a name, a node, yellow, red and optional
 * non-responding thresholds, and a list of rule strings. The constructor builds the controls,
 * wires the handlers and sets the input masks. Showing the dialog starts a chain of requests:
 * nodes are loaded first, and in edit mode the stored definition is loaded after that. The user
 * fills the left table through the filter request and moves rules into the right table, either
 * from that list or as free text. Every rule passes through AddToSelected, which keeps the right
 * table free of duplicates. OK validates the input, requires at least one rule and sends save-sla;
 * success closes the dialog and an error re-enables it.
 */
#region NAMESPACES

using System;
using System.Windows.Forms;
using System.Xml;
using System.Collections;
using System.Drawing;
using com.precise.shared.resource;
using com.precise.shared.message;
using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using com.precise.shared.logger;

#endregion NAMESPACES

namespace com.precise.applications.dialogs
{
    /// <summary>
    /// Summary description for DialogSla.
    /// </summary>
    public class DialogSla : PreciseBaseDialog
    {
        #region FIELDS

        /// <summary>
        /// One name serves as the column key of both tables, as the XML element read for stored
        /// rules and as the repeated parameter name in the save request, so changing it changes all
        /// three.
        /// </summary>
        public const string COLUMN_RULE = "RULE";

        /// <summary>
        /// When false, the non-responding controls are hidden and the stored NON_RESPONDING value
        /// is not read, but txtNonResponding is still validated and its text is still sent on save.
        /// </summary>
        private bool m_showNonResponding;

        /// <summary>
        /// Left-hand table, filled only by FillTableFromFilterCallback and cleared on every filter.
        /// </summary>
        private PreciseTable m_tableAvailable;

        /// <summary>
        /// Right-hand table holding the rules that SaveDefinition sends, in row order.
        /// </summary>
        private PreciseTable m_tableSelected;

        /// <summary>
        /// Shown in the technology label and the explanation text, and sent as SLA_NAME on save and
        /// filter.
        /// </summary>
        private string m_slaType;
        /// <summary>
        /// Read only in edit mode, both to load the definition and as the ID parameter on save.
        /// </summary>
        private int m_slaId;
        /// <summary>
        /// Chooses the dialog title, whether LoadExisting runs after the nodes load, and whether ID
        /// is sent on save.
        /// </summary>
        private bool m_isEdit;

        /// <summary>
        /// Checked first in SaveDefinition; a failed check stops the save before any request is
        /// built.
        /// </summary>
        private PreciseValidation m_validation;

        private PreciseLabel lblTechnologyTitle;
        private PreciseLabel lblTechnologyValue;
        private PreciseTextBox txtDefinitionName;
        private PreciseLabel lblSlaTitle;
        private PreciseLabel lblNodeTitle;
        private PreciseCombo cmbNode;
        private PreciseTextBox txtNonResponding;
        private PreciseLabel lblYellow;
        private PreciseLabel lblRed;
        private PreciseLabel lblNonResponding;
        private PrecisePanel panelTableSelected;
        private PrecisePanel panelTableAvailable;
        private PreciseTextBox txtYellow;
        private PreciseTextBox txtRed;
        private PreciseLabel lblSeconds1;
        private PreciseLabel lblSeconds2;
        private PreciseLabel lblSeconds3;
        private PreciseLabel lblFreeText;
        private PreciseTextBox txtFreeText;
        private PreciseButton btnRemove;
        private PreciseButton btnAddFree;
        private PreciseButton btnAddFromList;
        private PreciseButton btnFilter;
        private PreciseTextBox txtFilter;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion FIELDS

        #region CONSTRUCTORS

        /// <summary>
        /// Default constructor
        /// </summary>
        private DialogSla()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Being private, this constructor can be called only from inside the class, and it
            // skips the field setup, handlers and tables that the public constructor adds.
            UpdateLowerSection();
        }

        //----------------------------------------------------------------------

        /// <summary>
        /// Creates the dialog for a new or an existing SLA definition.
        /// </summary>
        /// <param name="main"></param>
        /// <param name="isEditMode"></param>
        /// <param name="slaId"></param>
        /// <param name="slaType"></param>
        /// <param name="showNonResponding"></param>
        public DialogSla(PreciseMainForm main, bool isEditMode, int slaId, string slaType, bool showNonResponding)
            : base(main)
        {
            // The fields are set before InitializeResources runs, because it reads m_isEdit and
            // m_slaType.
            m_slaType = slaType;
            m_slaId = slaId;
            m_isEdit = isEditMode;
            m_showNonResponding = showNonResponding;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // Loading nodes is deferred until the dialog is shown, so the request and its
            // callbacks act on a visible form.
            Shown += new EventHandler(DialogSla_Shown);

            UpdateLowerSection();


            SetFixedSize();
            InitializeResources();

            btnAddFree.Click += new EventHandler(btnAddFree_Click);
            btnAddFromList.Click += new EventHandler(btnAddFromList_Click);
            btnRemove.Click += new EventHandler(btnRemove_Click);
            btnFilter.Click += new EventHandler(btnFilter_Click);

            txtFreeText.TextChanged += new EventHandler(txtFreeText_TextChanged);

            // This overrides the Simple style set by the designer, so the node can only be picked
            // from the list.
            cmbNode.DropDownStyle = ComboBoxStyle.DropDownList;
            
            // Both move buttons start disabled because no row is selected yet; the
            // SelectionChanged handlers enable them later.
            btnAddFromList.Enabled = false;
            btnRemove.Enabled = false;

            // Starts the free-text add button disabled, since the text box is empty at this point.
            HandleFreeTextButtonEnable();

            // InitTable creates the tables through ref, so they must exist before the
            // SelectionChanged subscriptions below.
            InitTable(ref m_tableAvailable, this.panelTableAvailable, "APPLICATIONS_10048");
            InitTable(ref m_tableSelected, this.panelTableSelected, "APPLICATIONS_10049");

            m_tableAvailable.SelectionChanged += new EventHandler(m_tableAvailable_SelectionChanged);
            m_tableSelected.SelectionChanged += new EventHandler(m_tableSelected_SelectionChanged);

            m_tableAvailable.AllowHorizontalScrollBar = false;
            m_tableSelected.AllowHorizontalScrollBar = false;

            // Only visibility changes here; the hidden box stays registered with m_validation.
            lblNonResponding.Visible = showNonResponding;
            txtNonResponding.Visible = showNonResponding;
            lblSeconds3.Visible = showNonResponding;

            m_validation = new PreciseValidation();
            m_validation.SetControl(this.txtDefinitionName);
            m_validation.SetControl(this.cmbNode);
            m_validation.SetControl(this.txtRed);
            m_validation.SetControl(this.txtYellow);
            m_validation.SetControl(this.txtNonResponding);
            
            // Up to six digits, optionally followed by a point and up to two decimals. For
            // example, "123456.78" and "12." match but "1234567" does not, and the empty string
            // matches because every part is optional.
            txtRed.SetMaskRegularExpression(@"^(\d{0,6}(\.\d{0,2})?)$");
            txtYellow.SetMaskRegularExpression(@"^(\d{0,6}(\.\d{0,2})?)$");
            txtNonResponding.SetMaskRegularExpression(@"^(\d{0,6}(\.\d{0,2})?)$");
            // The name is limited to 100 characters and the free text and filter to 1024; "." does
            // not match a line break.
            txtDefinitionName.SetMaskRegularExpression(@"^.{0,100}$");
            txtFreeText.SetMaskRegularExpression(@"^.{0,1024}$");
            txtFilter.SetMaskRegularExpression(@"^.{0,1024}$");

        }
        #endregion CONSTRUCTORS

        #region FUNCS

        private void DialogSla_Shown(object sender, EventArgs e)
        {
            LoadNodes();
        }

        private void m_tableSelected_SelectionChanged(object sender, EventArgs e)
        {
            this.btnRemove.Enabled = this.m_tableSelected.SelectedRows.Count > 0;
        }

        private void m_tableAvailable_SelectionChanged(object sender, EventArgs e)
        {
            this.btnAddFromList.Enabled = this.m_tableAvailable.SelectedRows.Count > 0;
        }

        /// <summary>
        /// Fields stay disabled until a callback re-enables them. In new mode that is
        /// LoadNodesCallback; in edit mode it is LoadExistingCallback, reached through
        /// LoadExisting.
        /// </summary>
        private void LoadNodes()
        {
            EnableFields(false);
            Request request = new Request("get-nodes");
            request.AddParameter("environment-name", ApplicationsForm.EnvironmentName);
            GetMainForm().SendRequest("in-applications-simple",
                                      request, 
                                      new CommunicationResponseHandler.DelegateHandlerValidReponse(LoadNodesCallback), 
                                      true, 
                                      null, 
                                      true, 
                                      false, 
                                      false, 
                                      clsLogger.LogLevels.Fine);
        }

        private void LoadNodesCallback(XmlDocument response)
        {
            // Each PROXY element of the response becomes one combo item.
            this.cmbNode.FillFromXml(response, "PROXY");
            if (this.m_isEdit)
            {
                this.LoadExisting();
            }
            else
            {
                // New definitions start on the first node in the list.
                this.cmbNode.SelectedIndex = 0;
                EnableFields(true);
            }
        }

        private void LoadExisting()
        {
            EnableFields(false);

            // The stored definition is fetched by its numeric ID.
            Request request = new Request("get-sla");
            request.AddParameter("ID", this.m_slaId);

            GetMainForm().SendRequest("in-applications-simple",
                                      request, 
                                      new CommunicationResponseHandler.DelegateHandlerValidReponse(LoadExistingCallback), 
                                      true, 
                                      null, 
                                      true, 
                                      false, 
                                      true, 
                                      clsLogger.LogLevels.Fine);
        }

        private void LoadExistingCallback(XmlDocument response)
        {
            // The "//" XPath takes the first matching element anywhere in the response, so each
            // element read here must be present.
            this.txtDefinitionName.Text = response.SelectSingleNode("//DEFINITION_NAME").InnerText;
            this.cmbNode.Text = response.SelectSingleNode("//PROXY").InnerText;
            this.txtRed.Text = response.SelectSingleNode("//RED").InnerText;
            this.txtYellow.Text = response.SelectSingleNode("//YELLOW").InnerText;
            if (this.m_showNonResponding)
            {
                this.txtNonResponding.Text = response.SelectSingleNode("//NON_RESPONDING").InnerText;
            }

            // Stored rules are added in document order through AddToSelected, so a rule repeated
            // in the response shows only once.
            XmlNodeList rules = response.SelectNodes("//" + COLUMN_RULE);
            foreach (XmlNode node in rules)
            {
                this.AddToSelected(node.InnerText);
            }

            // Fields are re-enabled only after every value and rule has been filled in.
            EnableFields(true);
        }

        private void InitializeResources()
        {
            if (this.m_isEdit)
            {
                SetTitle("APPLICATIONS_10039");
            }

            else
            {
                SetTitle("APPLICATIONS_10038");
            }


            // The explanation text comes from a resource message with the SLA parameter replaced
            // by m_slaType.
            UiMessage message = new UiMessage("APPLICATIONS_10037");
            message.SetParameter("SLA", this.m_slaType);
            SetExplanationDirect(message.getText());


            this.lblTechnologyTitle.Text = clsResource.GetRes("APPLICATIONS_10040");
            this.lblTechnologyValue.Text = this.m_slaType;
            this.lblSlaTitle.Text = clsResource.GetRes("APPLICATIONS_10041");
            this.lblNodeTitle.Text = clsResource.GetRes("APPLICATIONS_10042");
            this.lblFreeText.Text = clsResource.GetRes("APPLICATIONS_10043");

            this.lblYellow.Text = clsResource.GetRes("APPLICATIONS_10044");
            this.lblRed.Text = clsResource.GetRes("APPLICATIONS_10045");
            this.lblNonResponding.Text = clsResource.GetRes("APPLICATIONS_10046");
            this.lblSeconds1.Text = clsResource.GetRes("APPLICATIONS_10047");
            // All three seconds labels share the text of one resource.
            this.lblSeconds2.Text = this.lblSeconds1.Text;
            this.lblSeconds3.Text = this.lblSeconds1.Text;

            this.btnRemove.Text = clsResource.GetTRes("~REMOVE");
            this.btnFilter.Text = clsResource.GetRes("APPLICATIONS_10051");

            // The two add buttons show no text and display an image chosen by the "right_" prefix
            // instead.
            this.btnAddFromList.Text = "";
            this.btnAddFree.Text = "";
            this.btnAddFree.SetImagePrefix("right_");
            this.btnAddFromList.SetImagePrefix("right_");
        }

        /// <summary>
        /// The ref parameter lets the new table be stored into the caller's field. The table is
        /// sized to the panel as it is at this moment, placed at its origin, and given one column
        /// keyed COLUMN_RULE under the given header resource, with multi-row, full-row selection.
        /// </summary>
        private void InitTable(ref PreciseTable table, PrecisePanel panel, string headerResource)
        {
            table = new PreciseTable(this, "sla");
            panel.Controls.Add(table);
            table.Size = panel.Size;
            table.Location = new Point(0, 0);
            table.SetColumnText(headerResource,
                                COLUMN_RULE,
                                null,
                                97,
                                null,
                                true,
                                false,
                                false);

            table.ResizeColumns(false);

            table.MultiSelect = true;
            table.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }

        /// <summary>
        /// Each selected rule is copied, not moved, so it stays in the available table. A rule
        /// already in the selected table is skipped by AddToSelected.
        /// </summary>
        private void btnAddFromList_Click(object sender, EventArgs e)
        {
            if (m_tableAvailable.SelectedRows.Count == 0)
            {
                return;
            } 

            foreach (DataGridViewRow row in m_tableAvailable.SelectedRows)
            {
                string value = this.m_tableAvailable.GetCellValue(row.Index, COLUMN_RULE);
                AddToSelected(value);

            }
        }

        private void txtFreeText_TextChanged(object sender, EventArgs e)
        {
            HandleFreeTextButtonEnable();
        }

        /// <summary>
        /// Any non-empty text enables the button, including text made only of spaces.
        /// </summary>
        private void HandleFreeTextButtonEnable()
        {
            if (this.txtFreeText.Text == "")
            {
                this.btnAddFree.Enabled = false; 
            }
            else
            {
                this.btnAddFree.Enabled = true; 
            }
        }

        private void btnAddFree_Click(object sender, EventArgs e)
        {
            // Clearing the text fires TextChanged, which disables the button again.
            this.AddToSelected(this.txtFreeText.Text);
            this.txtFreeText.Text = "";
        }

        /// <summary>
        /// Scans the selected rows with a case-sensitive exact match, so "Rule" and "rule" are both
        /// kept while an exact repeat is ignored. Each add costs time in proportion to the number
        /// of rows.
        /// </summary>
        private void AddToSelected(string value)
        {
            for (int i = 0; i < m_tableSelected.Rows.Count; i++)
            {
                string curentValue = this.m_tableSelected.GetCellValue(i, COLUMN_RULE);
                if (curentValue == value)
                {
                    return;
                }
            }

            // A row is passed to AddRow as a Hashtable keyed by column name.
            Hashtable newRow = new Hashtable();
            newRow[COLUMN_RULE] = value;

            m_tableSelected.AddRow(newRow);
        }

        /// <summary>
        /// The base handler is not called, so OK never closes the dialog directly; only
        /// SaveDefinitionCallback closes it.
        /// </summary>
        protected override void btnOK_Click(object sender, EventArgs e)
        {
            this.SaveDefinition();
        }

        private void SaveDefinition()
        {
            if (!this.m_validation.Validate())
            {
                return;
            }

            // An empty rule list shows an error and sends nothing.
            if (m_tableSelected.Rows.Count == 0)
            {
                clsMessage.ShowError("APPLICATIONS_10052", this);
                return;
            }

            Request request = new Request("save-sla");
            request.AddParameter("environment-name", ApplicationsForm.EnvironmentName);
            request.AddParameter("SLA_NAME", this.m_slaType);
            request.AddParameter("DEFINITION_NAME", this.txtDefinitionName.Text);
            // The is-edit flag is sent in both modes, while ID is added only when editing.
            request.AddParameter("is-edit", this.m_isEdit);
			request.AddParameter("YELLOW", this.txtYellow.Text);
			request.AddParameter("RED", this.txtRed.Text);
			request.AddParameter("NON_RESPONDING", this.txtNonResponding.Text);
            request.AddParameter("PROXY", this.cmbNode.Text);

            if (this.m_isEdit)
            {
                request.AddParameter("ID", this.m_slaId);
            }

            // Each rule becomes its own CDATA parameter under the same name, in table order, so
            // characters such as "<" and "&" in free text are kept as typed.
            for (int i = 0; i < m_tableSelected.Rows.Count; i++)
            {
                string rule = this.m_tableSelected.GetCellValue(i, COLUMN_RULE);
                request.AddParameterCdata(COLUMN_RULE, rule);
            }



            // Unlike the load requests, this one passes an error handler, so a failed save
            // re-enables the fields and a successful one closes the dialog.
            EnableFields(false);
            GetMainForm().SendRequest("in-applications-simple",
                                      request, 
                                      new CommunicationResponseHandler.DelegateHandlerValidReponse(this.SaveDefinitionCallback), 
                                      false, 
                                      new CommunicationResponseHandler.DelegateHandlerErrorReponse(this.SaveDefinitionErrorCallback), 
                                      true, 
                                      false, 
                                      true, 
                                      clsLogger.LogLevels.Fine);


        }

        private void SaveDefinitionCallback(XmlDocument response)
        {
            this.Close();
        }

        private void SaveDefinitionErrorCallback(string response)
        {
            EnableFields(true);
        }

        /// <summary>
        /// Removes every selected row from the selected table only; the available table is
        /// untouched.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (m_tableSelected.SelectedRows.Count == 0)
            {
                return;
            }

            foreach (DataGridViewRow row in m_tableSelected.SelectedRows)
            {
                m_tableSelected.RemoveRow(row);
            }
        }

        private void btnFilter_Click(object sender, EventArgs e)
        {
            // The filter text is sent exactly as typed, empty or not, together with the SLA type
            // and the currently chosen node.
            Request request = new Request("get-available-rules-filtered");
            request.AddParameter("SLA_NAME", this.m_slaType);
            request.AddParameter("PROXY", this.cmbNode.Text);
            request.AddParameter("environment-name", ApplicationsForm.EnvironmentName);
            request.AddParameter("filter", this.txtFilter.Text);

            this.EnableFields(false);
            GetMainForm().SendRequest("in-applications-simple",
                                      request, 
                                      new CommunicationResponseHandler.DelegateHandlerValidReponse(this.FillTableFromFilterCallback), 
                                      true, 
                                      null, 
                                      true, 
                                      false, 
                                      true, 
                                      clsLogger.LogLevels.Fine);

        }

        /// <summary>
        /// Each filter result replaces the whole available list. Rules already selected can appear
        /// in it again, and adding them a second time is ignored.
        /// </summary>
        private void FillTableFromFilterCallback(XmlDocument response)
        {
            this.EnableFields(true);

            m_tableAvailable.ClearRows();
            m_tableAvailable.Fill(response,null);
        }

        #endregion

        #region CLASS DEFINITION
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The designer container is released only when disposing is true; the base class is
            // called in both cases.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSla));
            this.lblTechnologyTitle = new com.precise.shared.BaseControls.PreciseLabel();
            this.lblTechnologyValue = new com.precise.shared.BaseControls.PreciseLabel();
            this.lblNodeTitle = new com.precise.shared.BaseControls.PreciseLabel();
            this.lblSlaTitle = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtDefinitionName = new com.precise.shared.BaseControls.PreciseTextBox();
            this.cmbNode = new com.precise.shared.BaseControls.PreciseCombo();
            this.panelTableAvailable = new com.precise.shared.BaseControls.PrecisePanel();
            this.panelTableSelected = new com.precise.shared.BaseControls.PrecisePanel();
            this.lblNonResponding = new com.precise.shared.BaseControls.PreciseLabel();
            this.lblRed = new com.precise.shared.BaseControls.PreciseLabel();
            this.lblYellow = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtNonResponding = new com.precise.shared.BaseControls.PreciseTextBox();
            this.lblSeconds3 = new com.precise.shared.BaseControls.PreciseLabel();
            this.lblSeconds2 = new com.precise.shared.BaseControls.PreciseLabel();
            this.lblSeconds1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtRed = new com.precise.shared.BaseControls.PreciseTextBox();
            this.txtYellow = new com.precise.shared.BaseControls.PreciseTextBox();
            this.lblFreeText = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtFreeText = new com.precise.shared.BaseControls.PreciseTextBox();
            this.btnRemove = new com.precise.shared.BaseControls.PreciseButton();
            this.btnAddFromList = new com.precise.shared.BaseControls.PreciseButton();
            this.btnAddFree = new com.precise.shared.BaseControls.PreciseButton();
            this.txtFilter = new com.precise.shared.BaseControls.PreciseTextBox();
            this.btnFilter = new com.precise.shared.BaseControls.PreciseButton();
            this.panelContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelContent
            // 
            this.panelContent.Controls.Add(this.btnAddFree);
            this.panelContent.Controls.Add(this.btnAddFromList);
            this.panelContent.Controls.Add(this.btnRemove);
            this.panelContent.Controls.Add(this.btnFilter);
            this.panelContent.Controls.Add(this.txtFreeText);
            this.panelContent.Controls.Add(this.lblFreeText);
            this.panelContent.Controls.Add(this.txtYellow);
            this.panelContent.Controls.Add(this.txtRed);
            this.panelContent.Controls.Add(this.lblSeconds1);
            this.panelContent.Controls.Add(this.lblSeconds2);
            this.panelContent.Controls.Add(this.lblSeconds3);
            this.panelContent.Controls.Add(this.txtNonResponding);
            this.panelContent.Controls.Add(this.lblYellow);
            this.panelContent.Controls.Add(this.lblRed);
            this.panelContent.Controls.Add(this.lblNonResponding);
            this.panelContent.Controls.Add(this.panelTableSelected);
            this.panelContent.Controls.Add(this.panelTableAvailable);
            this.panelContent.Controls.Add(this.cmbNode);
            this.panelContent.Controls.Add(this.txtDefinitionName);
            this.panelContent.Controls.Add(this.txtFilter);
            this.panelContent.Controls.Add(this.lblSlaTitle);
            this.panelContent.Controls.Add(this.lblNodeTitle);
            this.panelContent.Controls.Add(this.lblTechnologyValue);
            this.panelContent.Controls.Add(this.lblTechnologyTitle);
            this.panelContent.Size = new System.Drawing.Size(473, 513);
            this.panelContent.Controls.SetChildIndex(this.lblTechnologyTitle, 0);
            this.panelContent.Controls.SetChildIndex(this.lblTechnologyValue, 0);
            this.panelContent.Controls.SetChildIndex(this.lblNodeTitle, 0);
            this.panelContent.Controls.SetChildIndex(this.lblSlaTitle, 0);
            this.panelContent.Controls.SetChildIndex(this.txtFilter, 0);
            this.panelContent.Controls.SetChildIndex(this.txtDefinitionName, 0);
            this.panelContent.Controls.SetChildIndex(this.cmbNode, 0);
            this.panelContent.Controls.SetChildIndex(this.panelTableAvailable, 0);
            this.panelContent.Controls.SetChildIndex(this.panelTableSelected, 0);
            this.panelContent.Controls.SetChildIndex(this.lblNonResponding, 0);
            this.panelContent.Controls.SetChildIndex(this.lblRed, 0);
            this.panelContent.Controls.SetChildIndex(this.lblYellow, 0);
            this.panelContent.Controls.SetChildIndex(this.txtNonResponding, 0);
            this.panelContent.Controls.SetChildIndex(this.lblSeconds3, 0);
            this.panelContent.Controls.SetChildIndex(this.lblSeconds2, 0);
            this.panelContent.Controls.SetChildIndex(this.lblSeconds1, 0);
            this.panelContent.Controls.SetChildIndex(this.txtRed, 0);
            this.panelContent.Controls.SetChildIndex(this.txtYellow, 0);
            this.panelContent.Controls.SetChildIndex(this.lblFreeText, 0);
            this.panelContent.Controls.SetChildIndex(this.txtFreeText, 0);
            this.panelContent.Controls.SetChildIndex(this.btnFilter, 0);
            this.panelContent.Controls.SetChildIndex(this.btnRemove, 0);
            this.panelContent.Controls.SetChildIndex(this.btnAddFromList, 0);
            this.panelContent.Controls.SetChildIndex(this.btnAddFree, 0);
            // 
            // lblTechnologyTitle
            // 
            this.lblTechnologyTitle.AutoSize = true;
            this.lblTechnologyTitle.DoGotFocus = false;
            this.lblTechnologyTitle.DrawBorder = false;
            this.lblTechnologyTitle.EnableChangeColor = false;
            this.lblTechnologyTitle.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblTechnologyTitle.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lblTechnologyTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lblTechnologyTitle.Location = new System.Drawing.Point(19, 77);
            this.lblTechnologyTitle.Name = "lblTechnologyTitle";
            this.lblTechnologyTitle.ShowFocus = false;
            this.lblTechnologyTitle.Size = new System.Drawing.Size(64, 13);
            this.lblTechnologyTitle.TabIndex = 8;
            this.lblTechnologyTitle.TabStop = false;
            this.lblTechnologyTitle.Text = "technology:";
            // 
            // lblTechnologyValue
            // 
            this.lblTechnologyValue.DoGotFocus = false;
            this.lblTechnologyValue.DrawBorder = false;
            this.lblTechnologyValue.EnableChangeColor = false;
            this.lblTechnologyValue.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblTechnologyValue.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lblTechnologyValue.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lblTechnologyValue.Location = new System.Drawing.Point(200, 77);
            this.lblTechnologyValue.Name = "lblTechnologyValue";
            this.lblTechnologyValue.ShowFocus = false;
            this.lblTechnologyValue.Size = new System.Drawing.Size(254, 13);
            this.lblTechnologyValue.TabIndex = 9;
            this.lblTechnologyValue.TabStop = false;
            this.lblTechnologyValue.Text = "the technology";
            // 
            // lblNodeTitle
            // 
            this.lblNodeTitle.AutoSize = true;
            this.lblNodeTitle.DoGotFocus = false;
            this.lblNodeTitle.DrawBorder = false;
            this.lblNodeTitle.EnableChangeColor = false;
            this.lblNodeTitle.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblNodeTitle.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lblNodeTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lblNodeTitle.Location = new System.Drawing.Point(19, 128);
            this.lblNodeTitle.Name = "lblNodeTitle";
            this.lblNodeTitle.ShowFocus = false;
            this.lblNodeTitle.Size = new System.Drawing.Size(33, 13);
            this.lblNodeTitle.TabIndex = 10;
            this.lblNodeTitle.TabStop = false;
            this.lblNodeTitle.Text = "node:";
            // 
            // lblSlaTitle
            // 
            this.lblSlaTitle.AutoSize = true;
            this.lblSlaTitle.DoGotFocus = false;
            this.lblSlaTitle.DrawBorder = false;
            this.lblSlaTitle.EnableChangeColor = false;
            this.lblSlaTitle.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblSlaTitle.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lblSlaTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lblSlaTitle.Location = new System.Drawing.Point(19, 103);
            this.lblSlaTitle.Name = "lblSlaTitle";
            this.lblSlaTitle.ShowFocus = false;
            this.lblSlaTitle.Size = new System.Drawing.Size(50, 13);
            this.lblSlaTitle.TabIndex = 11;
            this.lblSlaTitle.TabStop = false;
            this.lblSlaTitle.Text = "slaName";
            // 
            // txtDefinitionName
            // 
            this.txtDefinitionName.BackColor = System.Drawing.Color.White;
            this.txtDefinitionName.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtDefinitionName.DoGotFocus = false;
            this.txtDefinitionName.DrawBorder = true;
            this.txtDefinitionName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtDefinitionName.ForeColor = System.Drawing.Color.White;
            this.txtDefinitionName.Location = new System.Drawing.Point(200, 103);
            this.txtDefinitionName.MaxLength = 32767;
            this.txtDefinitionName.Name = "txtDefinitionName";
            this.txtDefinitionName.PasswordChar = '\0';
            this.txtDefinitionName.SelectionLength = 0;
            this.txtDefinitionName.SelectionStart = 0;
            this.txtDefinitionName.Size = new System.Drawing.Size(254, 18);
            this.txtDefinitionName.TabIndex = 1;
            // 
            // cmbNode
            // 
            this.cmbNode.BackColor = System.Drawing.Color.Transparent;
            this.cmbNode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.cmbNode.Location = new System.Drawing.Point(200, 128);
            this.cmbNode.Name = "cmbNode";
            this.cmbNode.SelectedIndex = -1;
            this.cmbNode.Size = new System.Drawing.Size(254, 18);
            this.cmbNode.TabIndex = 2;
            this.cmbNode.Value = "";
            // 
            // panelTableAvailable
            // 
            this.panelTableAvailable.BackColor = System.Drawing.Color.Gray;
            this.panelTableAvailable.DoGotFocus = false;
            this.panelTableAvailable.DrawBorder = false;
            this.panelTableAvailable.Location = new System.Drawing.Point(19, 230);
            this.panelTableAvailable.Name = "panelTableAvailable";
            this.panelTableAvailable.Size = new System.Drawing.Size(194, 143);
            this.panelTableAvailable.TabIndex = 14;
            // 
            // panelTableSelected
            // 
            this.panelTableSelected.BackColor = System.Drawing.Color.Gray;
            this.panelTableSelected.DoGotFocus = false;
            this.panelTableSelected.DrawBorder = false;
            this.panelTableSelected.Location = new System.Drawing.Point(261, 230);
            this.panelTableSelected.Name = "panelTableSelected";
            this.panelTableSelected.Size = new System.Drawing.Size(194, 168);
            this.panelTableSelected.TabIndex = 15;
            // 
            // lblNonResponding
            // 
            this.lblNonResponding.AutoSize = true;
            this.lblNonResponding.DoGotFocus = false;
            this.lblNonResponding.DrawBorder = false;
            this.lblNonResponding.EnableChangeColor = false;
            this.lblNonResponding.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblNonResponding.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lblNonResponding.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lblNonResponding.Location = new System.Drawing.Point(19, 481);
            this.lblNonResponding.Name = "lblNonResponding";
            this.lblNonResponding.ShowFocus = false;
            this.lblNonResponding.Size = new System.Drawing.Size(178, 13);
            this.lblNonResponding.TabIndex = 16;
            this.lblNonResponding.TabStop = false;
            this.lblNonResponding.Text = "non responding value description";
            // 
            // lblRed
            // 
            this.lblRed.AutoSize = true;
            this.lblRed.DoGotFocus = false;
            this.lblRed.DrawBorder = false;
            this.lblRed.EnableChangeColor = false;
            this.lblRed.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblRed.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lblRed.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lblRed.Location = new System.Drawing.Point(19, 456);
            this.lblRed.Name = "lblRed";
            this.lblRed.ShowFocus = false;
            this.lblRed.Size = new System.Drawing.Size(113, 13);
            this.lblRed.TabIndex = 17;
            this.lblRed.TabStop = false;
            this.lblRed.Text = "red value description";
            // 
            // lblYellow
            // 
            this.lblYellow.AutoSize = true;
            this.lblYellow.DoGotFocus = false;
            this.lblYellow.DrawBorder = false;
            this.lblYellow.EnableChangeColor = false;
            this.lblYellow.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblYellow.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lblYellow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lblYellow.Location = new System.Drawing.Point(19, 431);
            this.lblYellow.Name = "lblYellow";
            this.lblYellow.ShowFocus = false;
            this.lblYellow.Size = new System.Drawing.Size(129, 13);
            this.lblYellow.TabIndex = 18;
            this.lblYellow.TabStop = false;
            this.lblYellow.Text = "yellow value description";
            // 
            // txtNonResponding
            // 
            this.txtNonResponding.BackColor = System.Drawing.Color.White;
            this.txtNonResponding.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtNonResponding.DoGotFocus = false;
            this.txtNonResponding.DrawBorder = true;
            this.txtNonResponding.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtNonResponding.ForeColor = System.Drawing.Color.White;
            this.txtNonResponding.Location = new System.Drawing.Point(200, 481);
            this.txtNonResponding.MaxLength = 32767;
            this.txtNonResponding.Name = "txtNonResponding";
            this.txtNonResponding.PasswordChar = '\0';
            this.txtNonResponding.SelectionLength = 0;
            this.txtNonResponding.SelectionStart = 0;
            this.txtNonResponding.Size = new System.Drawing.Size(88, 18);
            this.txtNonResponding.TabIndex = 6;
            // 
            // lblSeconds3
            // 
            this.lblSeconds3.AutoSize = true;
            this.lblSeconds3.DoGotFocus = false;
            this.lblSeconds3.DrawBorder = false;
            this.lblSeconds3.EnableChangeColor = false;
            this.lblSeconds3.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblSeconds3.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lblSeconds3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lblSeconds3.Location = new System.Drawing.Point(297, 481);
            this.lblSeconds3.Name = "lblSeconds3";
            this.lblSeconds3.ShowFocus = false;
            this.lblSeconds3.Size = new System.Drawing.Size(48, 13);
            this.lblSeconds3.TabIndex = 20;
            this.lblSeconds3.TabStop = false;
            this.lblSeconds3.Text = "seconds";
            // 
            // lblSeconds2
            // 
            this.lblSeconds2.AutoSize = true;
            this.lblSeconds2.DoGotFocus = false;
            this.lblSeconds2.DrawBorder = false;
            this.lblSeconds2.EnableChangeColor = false;
            this.lblSeconds2.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblSeconds2.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lblSeconds2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lblSeconds2.Location = new System.Drawing.Point(297, 456);
            this.lblSeconds2.Name = "lblSeconds2";
            this.lblSeconds2.ShowFocus = false;
            this.lblSeconds2.Size = new System.Drawing.Size(48, 13);
            this.lblSeconds2.TabIndex = 21;
            this.lblSeconds2.TabStop = false;
            this.lblSeconds2.Text = "seconds";
            // 
            // lblSeconds1
            // 
            this.lblSeconds1.AutoSize = true;
            this.lblSeconds1.DoGotFocus = false;
            this.lblSeconds1.DrawBorder = false;
            this.lblSeconds1.EnableChangeColor = false;
            this.lblSeconds1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblSeconds1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lblSeconds1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lblSeconds1.Location = new System.Drawing.Point(297, 431);
            this.lblSeconds1.Name = "lblSeconds1";
            this.lblSeconds1.ShowFocus = false;
            this.lblSeconds1.Size = new System.Drawing.Size(48, 13);
            this.lblSeconds1.TabIndex = 22;
            this.lblSeconds1.TabStop = false;
            this.lblSeconds1.Text = "seconds";
            // 
            // txtRed
            // 
            this.txtRed.BackColor = System.Drawing.Color.White;
            this.txtRed.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtRed.DoGotFocus = false;
            this.txtRed.DrawBorder = true;
            this.txtRed.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtRed.ForeColor = System.Drawing.Color.White;
            this.txtRed.Location = new System.Drawing.Point(200, 456);
            this.txtRed.MaxLength = 32767;
            this.txtRed.Name = "txtRed";
            this.txtRed.PasswordChar = '\0';
            this.txtRed.SelectionLength = 0;
            this.txtRed.SelectionStart = 0;
            this.txtRed.Size = new System.Drawing.Size(88, 18);
            this.txtRed.TabIndex = 5;
            // 
            // txtYellow
            // 
            this.txtYellow.BackColor = System.Drawing.Color.White;
            this.txtYellow.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtYellow.DoGotFocus = false;
            this.txtYellow.DrawBorder = true;
            this.txtYellow.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtYellow.ForeColor = System.Drawing.Color.White;
            this.txtYellow.Location = new System.Drawing.Point(200, 431);
            this.txtYellow.MaxLength = 32767;
            this.txtYellow.Name = "txtYellow";
            this.txtYellow.PasswordChar = '\0';
            this.txtYellow.SelectionLength = 0;
            this.txtYellow.SelectionStart = 0;
            this.txtYellow.Size = new System.Drawing.Size(88, 18);
            this.txtYellow.TabIndex = 4;
            // 
            // lblFreeText
            // 
            this.lblFreeText.AutoSize = true;
            this.lblFreeText.DoGotFocus = false;
            this.lblFreeText.DrawBorder = false;
            this.lblFreeText.EnableChangeColor = false;
            this.lblFreeText.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblFreeText.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lblFreeText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lblFreeText.Location = new System.Drawing.Point(19, 379);
            this.lblFreeText.Name = "lblFreeText";
            this.lblFreeText.ShowFocus = false;
            this.lblFreeText.Size = new System.Drawing.Size(46, 13);
            this.lblFreeText.TabIndex = 25;
            this.lblFreeText.TabStop = false;
            this.lblFreeText.Text = "free text";
            // 
            // txtFreeText
            // 
            this.txtFreeText.BackColor = System.Drawing.Color.White;
            this.txtFreeText.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtFreeText.DoGotFocus = false;
            this.txtFreeText.DrawBorder = true;
            this.txtFreeText.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtFreeText.ForeColor = System.Drawing.Color.White;
            this.txtFreeText.Location = new System.Drawing.Point(98, 379);
            this.txtFreeText.MaxLength = 32767;
            this.txtFreeText.Name = "txtFreeText";
            this.txtFreeText.PasswordChar = '\0';
            this.txtFreeText.SelectionLength = 0;
            this.txtFreeText.SelectionStart = 0;
            this.txtFreeText.Size = new System.Drawing.Size(115, 18);
            this.txtFreeText.TabIndex = 26;
            // 
            // btnRemove
            // 
            this.btnRemove.AllowResize = false;
            this.btnRemove.BackColor = System.Drawing.Color.Transparent;
            this.btnRemove.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRemove.BackgroundImage")));
            this.btnRemove.FlatAppearance.BorderSize = 0;
            this.btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRemove.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnRemove.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnRemove.Location = new System.Drawing.Point(374, 406);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(81, 18);
            this.btnRemove.TabIndex = 27;
            this.btnRemove.Text = "remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            // 
            // btnAddFromList
            // 
            this.btnAddFromList.AllowResize = true;
            this.btnAddFromList.BackColor = System.Drawing.Color.Transparent;
            this.btnAddFromList.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAddFromList.BackgroundImage")));
            this.btnAddFromList.FlatAppearance.BorderSize = 0;
            this.btnAddFromList.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddFromList.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAddFromList.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnAddFromList.Location = new System.Drawing.Point(225, 285);
            this.btnAddFromList.Name = "btnAddFromList";
            this.btnAddFromList.Size = new System.Drawing.Size(23, 18);
            this.btnAddFromList.TabIndex = 28;
            this.btnAddFromList.Text = ">";
            this.btnAddFromList.UseVisualStyleBackColor = true;
            // 
            // btnAddFree
            // 
            this.btnAddFree.AllowResize = true;
            this.btnAddFree.BackColor = System.Drawing.Color.Transparent;
            this.btnAddFree.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAddFree.BackgroundImage")));
            this.btnAddFree.FlatAppearance.BorderSize = 0;
            this.btnAddFree.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddFree.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAddFree.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnAddFree.Location = new System.Drawing.Point(225, 379);
            this.btnAddFree.Name = "btnAddFree";
            this.btnAddFree.Size = new System.Drawing.Size(23, 18);
            this.btnAddFree.TabIndex = 29;
            this.btnAddFree.Text = ">";
            this.btnAddFree.UseVisualStyleBackColor = true;
            // 
            // txtFilter
            // 
            this.txtFilter.BackColor = System.Drawing.Color.White;
            this.txtFilter.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtFilter.DoGotFocus = false;
            this.txtFilter.DrawBorder = true;
            this.txtFilter.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtFilter.ForeColor = System.Drawing.Color.White;
            this.txtFilter.Location = new System.Drawing.Point(19, 201);
            this.txtFilter.MaxLength = 32767;
            this.txtFilter.Name = "txtFilter";
            this.txtFilter.PasswordChar = '\0';
            this.txtFilter.SelectionLength = 0;
            this.txtFilter.SelectionStart = 0;
            this.txtFilter.Size = new System.Drawing.Size(111, 18);
            this.txtFilter.TabIndex = 3;
            // 
            // btnFilter
            // 
            this.btnFilter.AllowResize = false;
            this.btnFilter.BackColor = System.Drawing.Color.Transparent;
            this.btnFilter.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnFilter.BackgroundImage")));
            this.btnFilter.FlatAppearance.BorderSize = 0;
            this.btnFilter.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFilter.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnFilter.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnFilter.Location = new System.Drawing.Point(137, 201);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Size = new System.Drawing.Size(81, 18);
            this.btnFilter.TabIndex = 27;
            this.btnFilter.Text = "filter";
            this.btnFilter.UseVisualStyleBackColor = true;
            // 
            // DialogSla
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(473, 644);
            this.Name = "DialogSla";
            this.Text = "DialogSla";
            this.panelContent.ResumeLayout(false);
            this.panelContent.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion


    }
}

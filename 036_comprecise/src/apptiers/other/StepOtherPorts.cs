/*
 * A wizard step where the user builds a table of static port ranges, each a from/to pair. When the
 * step is shown it asks the server for the stored ranges, and GetPorts_CBF replaces the table rows
 * with the reply. The two text boxes feed btnAdd_Click, which appends a range only if from is not
 * above to and the exact pair is not listed yet; btnRemove_Click drops the selected rows. Next
 * does not advance at once: OnNext sends the rows for validation, and SetPorts_CBF picks the
 * following step and calls base.OnNext only after a successful reply.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.precise.shared.i3WizardFramework;

using com.precise.shared.apptierBase;
using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;
using com.precise.shared.message;
using System.Xml;




namespace com.precise.apptiers.other
{
    public class StepOtherPorts : BaseApptierStep
    {
        public const string STEP_NAME = "StepOtherPorts";
        /// <summary>
        /// Field name used three ways: as the required field when loading, as the complex parameter
        /// that carries the built list when validating, and as the key FillByParameter reads from
        /// the load reply.
        /// </summary>
        const string OTHER_STATIC_PORTS = "other-static-ports";
        private const string COLUMN_FROM = "from";
        private const string COLUMN_TO = "to";
        private PreciseButton btnAdd;
        private PreciseLabel lblFrom;
        private PreciseLabel lblHeader;
        private PreciseLabel label1;
        private PreciseButton btnRemove;
        private PreciseTextBox txtFromPort;
        private PreciseTextBox txtToPort;
        /// <summary>
        /// Raw reply of a successful validation request; within this class it is assigned only in
        /// SetPorts_CBF.
        /// </summary>
        public string strSetInstanceDataRes;

        PreciseTable m_tblSelectedPorts;

        /// <summary>
        /// Set true whenever either port box loses focus; the MouseDown handlers clear it on the
        /// first click, so only that click selects the whole text.
        /// </summary>
        private bool bSelectPort = true;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides layout, this gives the step its name, default Previous and Next steps, and the
        /// ShowingStep hook; the NextStep set here is only a default, since SetPorts_CBF overwrites
        /// it before advancing.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepOtherPorts));
            this.btnAdd = new com.precise.shared.BaseControls.PreciseButton();
            this.lblFrom = new com.precise.shared.BaseControls.PreciseLabel();
            this.lblHeader = new com.precise.shared.BaseControls.PreciseLabel();
            this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.btnRemove = new com.precise.shared.BaseControls.PreciseButton();
            this.txtFromPort = new com.precise.shared.BaseControls.PreciseTextBox();
            this.txtToPort = new com.precise.shared.BaseControls.PreciseTextBox();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Size = new System.Drawing.Size(505, 10);
            // 
            // btnAdd
            // 
            this.btnAdd.AllowResize = false;
            this.btnAdd.BackColor = System.Drawing.Color.Transparent;
            this.btnAdd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdd.BackgroundImage")));
            this.btnAdd.FlatAppearance.BorderSize = 0;
            this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdd.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnAdd.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnAdd.Location = new System.Drawing.Point(544, 56);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(81, 18);
            this.btnAdd.TabIndex = 3;
            this.btnAdd.Text = "~80";
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // lblFrom
            // 
            this.lblFrom.BackColor = System.Drawing.Color.Transparent;
            this.lblFrom.DrawBorder = false;
            this.lblFrom.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblFrom.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblFrom.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lblFrom.Location = new System.Drawing.Point(19, 56);
            this.lblFrom.Name = "lblFrom";
            this.lblFrom.Size = new System.Drawing.Size(57, 14);
            this.lblFrom.TabIndex = 64;
            this.lblFrom.Text = "~3523Port";
            // 
            // lblHeader
            // 
            this.lblHeader.BackColor = System.Drawing.Color.Transparent;
            this.lblHeader.DrawBorder = false;
            this.lblHeader.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblHeader.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lblHeader.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lblHeader.Location = new System.Drawing.Point(19, 19);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(606, 30);
            this.lblHeader.TabIndex = 62;
            this.lblHeader.Text = "~3522Port";
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.DrawBorder = false;
            this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label1.Location = new System.Drawing.Point(317, 56);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(57, 14);
            this.label1.TabIndex = 67;
            this.label1.Text = "~3524Port";
            // 
            // btnRemove
            // 
            this.btnRemove.AllowResize = false;
            this.btnRemove.BackColor = System.Drawing.Color.Transparent;
            this.btnRemove.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRemove.BackgroundImage")));
            this.btnRemove.FlatAppearance.BorderSize = 0;
            this.btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRemove.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnRemove.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnRemove.Location = new System.Drawing.Point(473, 388);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(81, 18);
            this.btnRemove.TabIndex = 4;
            this.btnRemove.Text = "~86";
            this.btnRemove.UseVisualStyleBackColor = false;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // txtFromPort
            // 
            this.txtFromPort.BackColor = System.Drawing.Color.White;
            this.txtFromPort.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtFromPort.DrawBorder = true;
            this.txtFromPort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtFromPort.ForeColor = System.Drawing.Color.White;
            this.txtFromPort.Location = new System.Drawing.Point(92, 56);
            this.txtFromPort.MaxLength = 5;
            this.txtFromPort.Name = "txtFromPort";
            this.txtFromPort.PasswordChar = '\0';
            this.txtFromPort.SelectionLength = 0;
            this.txtFromPort.SelectionStart = 0;
            this.txtFromPort.Size = new System.Drawing.Size(126, 18);
            this.txtFromPort.TabIndex = 1;
            this.txtFromPort.TextChanged += new System.EventHandler(this.txtFromPort_TextChanged);
            this.txtFromPort.Leave += new System.EventHandler(this.txtFromPort_Leave);
            this.txtFromPort.Enter += new System.EventHandler(this.txtFromPort_Enter);
            // 
            // txtToPort
            // 
            this.txtToPort.BackColor = System.Drawing.Color.White;
            this.txtToPort.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtToPort.DrawBorder = true;
            this.txtToPort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtToPort.ForeColor = System.Drawing.Color.White;
            this.txtToPort.Location = new System.Drawing.Point(394, 56);
            this.txtToPort.MaxLength = 5;
            this.txtToPort.Name = "txtToPort";
            this.txtToPort.PasswordChar = '\0';
            this.txtToPort.SelectionLength = 0;
            this.txtToPort.SelectionStart = 0;
            this.txtToPort.Size = new System.Drawing.Size(126, 18);
            this.txtToPort.TabIndex = 2;
            this.txtToPort.TextChanged += new System.EventHandler(this.txtToPort_TextChanged);
            this.txtToPort.Leave += new System.EventHandler(this.txtToPort_Leave);
            this.txtToPort.Enter += new System.EventHandler(this.txtToPort_Enter);
            // 
            // StepOtherPorts
            // 
            this.Controls.Add(this.txtToPort);
            this.Controls.Add(this.txtFromPort);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.lblFrom);
            this.Controls.Add(this.lblHeader);
            this.Name = STEP_NAME;
            this.NextStep = "StepOtherMonitor";
            this.PreviousStep = "StepOtherProperties";
            this.StepDescription = "~OTPort";
            this.StepTitle = "~OTTitle";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepOtherPorts_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.lblHeader, 0);
            this.Controls.SetChildIndex(this.lblFrom, 0);
            this.Controls.SetChildIndex(this.btnAdd, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.btnRemove, 0);
            this.Controls.SetChildIndex(this.txtFromPort, 0);
            this.Controls.SetChildIndex(this.txtToPort, 0);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;

        #region Ctor
        public StepOtherPorts(APM_Wizard wizard)
            : base(wizard)
        {
            InitializeComponent();
            // Runs before the ports table exists, so it covers only the controls built by
            // InitializeComponent.
            clsResource.TranslateControls(this.Controls);

            m_tblSelectedPorts = new PreciseTable(wizard, "ports");
            this.Controls.Add(m_tblSelectedPorts);

            m_tblSelectedPorts.MultiSelect = true;
            m_tblSelectedPorts.Size = new System.Drawing.Size(lblHeader.Width, 240);
            // The table spans the header's width and is placed relative to lblFrom with an offset
            // of 11; btnRemove is then lined up under it at btnAdd's X.
            m_tblSelectedPorts.Location = Locator.Down(lblFrom, 11);
            m_tblSelectedPorts.SetColumnText(
                "3523Port", COLUMN_FROM, null, 50, null, false, false, true);
            m_tblSelectedPorts.SetColumnText(
                "3524Port", COLUMN_TO, null, 50, null, false, false, true);

            m_tblSelectedPorts.RowsSelectionChanged += new PreciseTable.RowsSelectionChangeHandler(tblSelectedPorts_SelectionChanged);

            btnRemove.Location = new Point(btnAdd.Location.X, Locator.Down(m_tblSelectedPorts, 7).Y);

            // The pattern accepts whole numbers from 1 to 65535 with no leading zero: 65535
            // matches the first branch and 8080 matches [1-9]\d{0,3}, while 0, 065 and 65536 match
            // none.
            txtFromPort.SetMaskRegularExpression("^(6553[0-5]|655[0-2]\\d|65[0-4]\\d\\d|6[0-4]\\d{3}|[1-5]\\d{4}|[1-9]\\d{0,3}|1)$");
            txtToPort.SetMaskRegularExpression("^(6553[0-5]|655[0-2]\\d|65[0-4]\\d\\d|6[0-4]\\d{3}|[1-5]\\d{4}|[1-9]\\d{0,3}|1)$");
        }
        #endregion Ctor

        #region Step functions
        private void StepOtherPorts_ShowingStep(object sender, ShowStepEventArgs e)
        {
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PORTS);

            // Add starts disabled because only the port boxes' TextChanged handlers enable it,
            // once both hold text.
            btnAdd.Enabled = false;

            PreviousStep = "StepOtherProperties";

            // GetPorts_CBF turns the busy display off again, whether the reply is OK or not.
            DisplayCommunicationInProgress(true);
            SetupRequest request = new SetupRequest("apptier-get-static-ports");

            request.AddRequiredField(OTHER_STATIC_PORTS);
            
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(),
                                    true, new
                                    clsRequest.RequestCallback(GetPorts_CBF), Wizard.SessionID, "", Wizard);
        }
        /// <summary>
        /// Overrides the wizard's Next so that, once CheckFields passes, it only sends the list for
        /// validation; advancing happens in SetPorts_CBF, so a rejected list keeps the user on this
        /// step.
        /// </summary>
        public override void OnNext()
        {
            if (!CheckFields())
            {
                return;
            }

            SetupRequest request = new SetupRequest("apptier-validate-ports");

            request.AddParameter("install-network", true);

            request.AddParameterComplex(OTHER_STATIC_PORTS, BuildStaticPorts());

            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(),
                                    true, new
                                    clsRequest.RequestCallback(SetPorts_CBF), Wizard.SessionID, "", Wizard);
        }
        /// <summary>
        /// Returns false and shows an error when the table has no rows; any list with at least one
        /// range passes.
        /// </summary>
        bool CheckFields()
        {
            if (m_tblSelectedPorts.Rows.Count == 0)
            {
                string msg = clsResource.GetRes("137");

                string title = "137";

                string strOK = clsResource.GetRes("OK");

                ListView objListView = new ListView();
                objListView.Items.Add(strOK, "Ok");

                clsMessage objMsg = new clsMessage();
                objMsg.Show(msg, title,
                    objListView, MessageBoxExIcon.Error, Wizard);
                return false;
            }

            return true;
        }
        string BuildStaticPorts()
        {
            ListViewItem lvItem = new ListViewItem();

            string szStaticPort = "";
            string oneparam = "<parameter from='%from%' to='%to%' />";

            for (int j = 0; j < m_tblSelectedPorts.Rows.Count; ++j)
            { 
                szStaticPort += oneparam.
                    Replace("%from%", m_tblSelectedPorts.GetCellValue(j,COLUMN_FROM)).
                    Replace("%to%", m_tblSelectedPorts.GetCellValue(j, COLUMN_TO));
            }

            return szStaticPort;
        }

        /// <summary>
        /// A non-OK reply leaves the step in place with NextStep unchanged; on OK the reply is kept
        /// and the next step depends on the install type chosen on StepOtherProperties.
        /// </summary>
        private void SetPorts_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState state =
                clsProgressRequest.CheckResponse(strResponse);

            if (state!= clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            strSetInstanceDataRes = strResponse;

            // Example: strInstallType "remote" leads to StepOtherMonitor; any other value, null
            // included, goes straight to StepSummary.
            if (((StepOtherProperties)(Wizard.GetStep("StepOtherProperties"))).strInstallType == "remote")
            {
                NextStep = "StepOtherMonitor";
            }
            else
            {
                NextStep = "StepSummary";
            }

            // Only here does the wizard move on, after NextStep has been chosen.
            base.OnNext();
        }
        #endregion Step functions

        /// <summary>
        /// Rows are cleared before filling so that showing the step again does not duplicate them;
        /// a non-OK reply leaves the existing rows untouched.
        /// </summary>
        private void GetPorts_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState state =
                clsProgressRequest.CheckResponse(strResponse);

            if (state != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strResponse);
            this.m_tblSelectedPorts.ClearRows();
            this.m_tblSelectedPorts.FillByParameter(doc, OTHER_STATIC_PORTS, null, OTHER_STATIC_PORTS);

        }

        private void txtFromPort_Leave(object sender, EventArgs e)
        {
            bSelectPort = true;
        }

        private void txtFromPort_MouseDown(object sender, MouseEventArgs e)
        {
            if (bSelectPort)
            {
                bSelectPort = false;
                txtFromPort.Focus();
                txtFromPort.SelectAll();
            }
        }

        /// <summary>
        /// Selecting all on entry means typing replaces the previous port instead of appending to
        /// it, which matters because MaxLength is 5.
        /// </summary>
        private void txtFromPort_Enter(object sender, EventArgs e)
        {
            txtFromPort.Focus();
            txtFromPort.SelectAll();
        }

        private void txtToPort_Enter(object sender, EventArgs e)
        {
            txtToPort.Focus();
            txtToPort.SelectAll();
        }

        private void txtToPort_Leave(object sender, EventArgs e)
        {
            bSelectPort = true;
        }

        private void txtToPort_MouseDown(object sender, MouseEventArgs e)
        {
            if (bSelectPort)
            {
                bSelectPort = false;
                txtToPort.Focus();
                txtToPort.SelectAll();
            }
        }

        /// <summary>
        /// This relies on both boxes holding text, since the TextChanged handlers enable the button
        /// only then. Equal values are allowed, which gives a one-port range such as 443–443.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (int.Parse(txtFromPort.Text) <= int.Parse(txtToPort.Text))
            {
                bool bInc = true;

                for (int i = 0; i < m_tblSelectedPorts.Rows.Count; i++)
                {
                    string szFrom = m_tblSelectedPorts.GetCellValue(i,COLUMN_FROM);
                    string szTo = m_tblSelectedPorts.GetCellValue(i, COLUMN_TO);
                    // Only an exact text match counts as a duplicate: re-adding 80–90 is silently
                    // ignored and leaves the boxes filled, while an overlapping 85–95 is still
                    // added.
                    if (szFrom == txtFromPort.Text && szTo == txtToPort.Text)
                    {
                        bInc = false;
                        break;
                    }
                }

                if (bInc)
                {
                    Hashtable hash = new Hashtable();
                    hash[COLUMN_FROM] = txtFromPort.Text;
                    hash[COLUMN_TO] = txtToPort.Text;
                    m_tblSelectedPorts.AddRow(hash);
                    // Clearing the boxes resets the inputs for the next range, and Add stays off
                    // until both are typed again.
                    txtFromPort.Text = "";
                    txtToPort.Text = "";
                    btnAdd.Enabled = false;
                }
            }
            else
            {
                // Reached when from exceeds to, for example 90 and 80; the boxes keep their text
                // so the user can correct them.
                string msg = clsResource.GetRes("135");

                string title = "135";

                string strOK = clsResource.GetRes("OK");

                ListView objListView = new ListView();
                objListView.Items.Add(strOK, "Ok");

                clsMessage objMsg = new clsMessage();
                objMsg.Show(msg, title,
                    objListView, MessageBoxExIcon.Error, Wizard);
            }
        }

        private void txtFromPort_TextChanged(object sender, EventArgs e)
        {
            // Same rule in both boxes: Add is enabled only while both are non-empty.
            btnAdd.Enabled = txtFromPort.Text != "" && txtToPort.Text != "";
        }

        private void txtToPort_TextChanged(object sender, EventArgs e)
        {
            btnAdd.Enabled = txtFromPort.Text != "" && txtToPort.Text != "";
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.DataGridViewSelectedRowCollection rowCollection = m_tblSelectedPorts.SelectedRows;
            foreach (System.Windows.Forms.DataGridViewRow row in rowCollection)
            {
                m_tblSelectedPorts.RemoveRow(row);
            }
        }

        private void tblSelectedPorts_SelectionChanged(int[] RowsIndex)
        {
            // The index array is ignored; Remove is usable only while SelectedRows holds at least
            // one row.
            btnRemove.Enabled = m_tblSelectedPorts.SelectedRows.Count > 0;
        }
    }
}

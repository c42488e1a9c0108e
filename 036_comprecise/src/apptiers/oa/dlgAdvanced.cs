/*
 * Advanced-settings dialog for the OA tier, with the shared general tab and an optional RAC tab
 * where instances are moved between a detected list and a selected list. On load, the XML held in
 * strAdvancedResponse fills the general tab and both lists. OK validates the current tab, then
 * posts the general settings and the selected instances. The dialog closes only when the server
 * callback reports success. Switching tabs is blocked while the current tab fails validation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared;
using com.precise.shared.apptierBase;
using com.precise.shared.BaseControls;
using com.precise.shared.progressRequest;
using com.precise.shared.clsRequest;
using com.precise.shared.resource;
using com.precise.shared.I3BaseApptierWizard;


namespace com.precise.apptiers.oa
{
    public class dlgAdvanced : clsBaseApptierAdvancedDialog
    {
        /// <summary>
        /// XML that the caller sets before the form loads; null or empty skips filling the general
        /// tab and both lists.
        /// </summary>
        public string strAdvancedResponse = null;
        private bool m_includeRac;
        /// <summary>
        /// Tab index captured on load and reapplied after filling; -1 means nothing is reapplied.
        /// </summary>
        private int intSelectedTab = -1;
        private clsBaseApptierWizard m_wizard;
        #region Designer fields

        private PreciseTabPage tabRAC;
        private PreciseLabel label1;
        private PreciseLabel label4;
        private PreciseLabel label3;
        private PreciseListView lvSelected;
        private ColumnHeader colSelectedInstance;
        private PreciseButton btnRACRemove;
        private PreciseButton btnRACAdd;
        private PreciseListView lvDetected;
        private ColumnHeader colDetectedInstance;
        private ColumnHeader colDetectedServer;
        private ColumnHeader colSelectedServer;
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructors

        public dlgAdvanced(bool includeRac, clsBaseApptierWizard Wizard)
            : base(GeneralTab.GeneralTabMode.WITHOUT_FOCAL, Wizard)
        {
            m_includeRac = includeRac;
            m_wizard = Wizard;

            InitializeComponent();
            clsResource.TranslateControls(Controls);

            // Without RAC the tab is removed, and FillElements also skips both lists, so they stay
            // empty.
            if (!m_includeRac)
            {
                AdvancedTab.TabPages.Remove(tabRAC);
            }
            this.Text = clsResource.GetRes("117Title");
            // None keeps OK from closing the dialog at once; SetAdvancedOK_CBF sets DialogResult
            // only after the server accepts the change.
            btnOk.DialogResult = DialogResult.None;
            // 
            // lvSelected
            // 
            lvSelected.SetupName = "oa-rac-instances";
            lvDetected.SetupName = lvSelected.SetupName;
            btnRACAdd.Text = "";
            btnRACRemove.Text = "";
            btnRACAdd.SetImagePrefix("right_");
            btnRACRemove.SetImagePrefix("left_");
        }

        #endregion

        private void dlgAdvanced_Load(object sender, EventArgs e)
        {
            initHelpParams(m_wizard.strSrcFilesPath, "OA_advanced");
            intSelectedTab = (int)SelectedIndex;
            FillElements();
        }

        private void FillElements()
        {
            if (strAdvancedResponse != null && strAdvancedResponse != "")
            {
                XmlDocument ddResponse = new XmlDocument();
                // With no resolver, loading the XML cannot pull in external entities or DTDs.
                ddResponse.XmlResolver = null;

                ddResponse.LoadXml(strAdvancedResponse);

                getGeneralTab().Fill(ddResponse);
                //
                // fill RAC tab
                //
                if (m_includeRac)
                {
                    clsBaseApptierWizard.Fill(ddResponse, lvDetected, clsBaseApptierWizard.ListType.NOT_SELECTED, "name", "server");
                    clsBaseApptierWizard.Fill(ddResponse, lvSelected, clsBaseApptierWizard.ListType.SELECTED, "name", "server");
                }
            }
            if (intSelectedTab != -1)
            {
                AdvancedTab.SelectedIndex = intSelectedTab;
            }

        }

        private void btnRACAdd_Click(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection lvDetectedSelectedItems = lvDetected.SelectedItems;

            // Each item is removed from its list before being added to the other, because a
            // ListViewItem can belong to only one ListView at a time and adding it elsewhere first
            // throws.
            foreach (ListViewItem item in lvDetectedSelectedItems)
            {
                lvDetected.Items.Remove(item);
                lvSelected.Items.Add(item);
            }
        }

        private void btnRACRemove_Click(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection lvDetectedSelectedItems = lvSelected.SelectedItems;

            foreach (ListViewItem item in lvDetectedSelectedItems)
            {
                lvSelected.Items.Remove(item);
                lvDetected.Items.Add(item);
            }

        }

        #region setAdvancedOK
        private void btnOk_Click(object sender, EventArgs e)
        {
            // Validation checks only the tab now shown; other tabs were checked when they were
            // left, through AdvancedTab_Deselecting.
            if (!isScreenValid(AdvancedTab.SelectedTab.Name))
            {
                return;
            }
            SetupRequest sr = new SetupRequest("apptier-advanced-ok");

            // Only the selected list is sent, using the name and server keys; detected items are
            // not part of the request.
            sr.AddParameterComplex(lvSelected, "name", "server");

            getGeneralTab().UpdateSetRequest(sr);

            m_wizard.ProgressRequest.SendProgressRequest(sr.GetData(), true, new clsRequest.RequestCallback(SetAdvancedOK_CBF), m_wizard.SessionID, "", this);
        }

        private void SetAdvancedOK_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            // Any response other than RESPONSE_OK leaves DialogResult unset, so the dialog stays
            // open for another try.
            clsProgressRequest.ResponseState res = clsProgressRequest.CheckResponse(strResponse);
            if (res == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                this.DialogResult = DialogResult.OK;
            }
        }
        #endregion

        private void lvSelected_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Remove is enabled only while something in the selected list is selected; the
            // detected list does the same for Add.
            btnRACRemove.Enabled = lvSelected.SelectedItems.Count > 0;
        }

        private void lvDetected_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnRACAdd.Enabled = lvDetected.SelectedItems.Count > 0;
        }


        private void AdvancedTab_Deselecting(object sender, TabControlCancelEventArgs e)
        {
            // Cancelling keeps the user on a tab whose input fails validation.
            if (!isScreenValid(e.TabPage.Name))
            {
                e.Cancel = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(dlgAdvanced));
            this.tabRAC = new com.precise.shared.BaseControls.PreciseTabPage();
            this.label4 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label3 = new com.precise.shared.BaseControls.PreciseLabel();
            this.lvSelected = new com.precise.shared.BaseControls.PreciseListView();
            this.colSelectedInstance = new System.Windows.Forms.ColumnHeader();
            this.colSelectedServer = new System.Windows.Forms.ColumnHeader();
            this.btnRACRemove = new com.precise.shared.BaseControls.PreciseButton();
            this.btnRACAdd = new com.precise.shared.BaseControls.PreciseButton();
            this.lvDetected = new com.precise.shared.BaseControls.PreciseListView();
            this.colDetectedInstance = new System.Windows.Forms.ColumnHeader();
            this.colDetectedServer = new System.Windows.Forms.ColumnHeader();
            this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.AdvancedTab.SuspendLayout();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.tabRAC.SuspendLayout();
            this.SuspendLayout();
            // 
            // AdvancedTab
            // 
            this.AdvancedTab.Controls.Add(this.tabRAC);
            this.AdvancedTab.Deselecting += new System.Windows.Forms.TabControlCancelEventHandler(this.AdvancedTab_Deselecting);
            // 
            // btnCancel
            // 
            this.btnCancel.FlatAppearance.BorderSize = 0;
            // 
            // btnOk
            // 
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.FlatAppearance.BorderSize = 0;
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new System.Drawing.Size(57, 14);
            // 
            // tabRAC
            // 
            this.tabRAC.BackColor = System.Drawing.Color.White;
            this.tabRAC.Controls.Add(this.label4);
            this.tabRAC.Controls.Add(this.label3);
            this.tabRAC.Controls.Add(this.lvSelected);
            this.tabRAC.Controls.Add(this.btnRACRemove);
            this.tabRAC.Controls.Add(this.btnRACAdd);
            this.tabRAC.Controls.Add(this.lvDetected);
            this.tabRAC.Location = new System.Drawing.Point(4, 25);
            this.tabRAC.Name = "tabRAC";
            this.tabRAC.Size = new System.Drawing.Size(464, 358);
            this.tabRAC.TabIndex = 0;
            this.tabRAC.Text = "RAC";
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.DrawBorder = false;
            this.label4.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label4.Location = new System.Drawing.Point(256, 19);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(171, 20);
            this.label4.TabIndex = 69;
            this.label4.Text = "~3494";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.DrawBorder = false;
            this.label3.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label3.Location = new System.Drawing.Point(19, 19);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(195, 20);
            this.label3.TabIndex = 68;
            this.label3.Text = "~3493";
            // 
            // lvSelected
            // 
            this.lvSelected.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colSelectedInstance,
            this.colSelectedServer});
            this.lvSelected.GridLines = true;
            this.lvSelected.HideSelection = false;
            this.lvSelected.Location = new System.Drawing.Point(250, 44);
            this.lvSelected.Name = "lvSelected";
            this.lvSelected.Size = new System.Drawing.Size(195, 295);
            this.lvSelected.TabIndex = 67;
            this.lvSelected.UseCompatibleStateImageBehavior = false;
            this.lvSelected.View = System.Windows.Forms.View.Details;
            this.lvSelected.SelectedIndexChanged += new System.EventHandler(this.lvSelected_SelectedIndexChanged);
            // 
            // colSelectedInstance
            // 
            this.colSelectedInstance.Text = "Instance";
            this.colSelectedInstance.Width = 100;
            // 
            // colSelectedServer
            // 
            this.colSelectedServer.Text = "Server";
            this.colSelectedServer.Width = 100;
            // 
            // btnRACRemove
            // 
            this.btnRACRemove.AllowResize = true;
            this.btnRACRemove.BackColor = System.Drawing.Color.Transparent;
            this.btnRACRemove.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRACRemove.BackgroundImage")));
            this.btnRACRemove.FlatAppearance.BorderSize = 0;
            this.btnRACRemove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRACRemove.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnRACRemove.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
            this.btnRACRemove.Location = new System.Drawing.Point(221, 196);
            this.btnRACRemove.Name = "btnRACRemove";
            this.btnRACRemove.Size = new System.Drawing.Size(19, 18);
            this.btnRACRemove.TabIndex = 66;
            this.btnRACRemove.Text = "<<";
            this.btnRACRemove.UseVisualStyleBackColor = false;
            this.btnRACRemove.Click += new System.EventHandler(this.btnRACRemove_Click);
            // 
            // btnRACAdd
            // 
            this.btnRACAdd.AllowResize = true;
            this.btnRACAdd.BackColor = System.Drawing.Color.Transparent;
            this.btnRACAdd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRACAdd.BackgroundImage")));
            this.btnRACAdd.FlatAppearance.BorderSize = 0;
            this.btnRACAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRACAdd.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnRACAdd.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
            this.btnRACAdd.Location = new System.Drawing.Point(221, 152);
            this.btnRACAdd.Name = "btnRACAdd";
            this.btnRACAdd.Size = new System.Drawing.Size(19, 18);
            this.btnRACAdd.TabIndex = 65;
            this.btnRACAdd.Text = ">>";
            this.btnRACAdd.UseVisualStyleBackColor = false;
            this.btnRACAdd.Click += new System.EventHandler(this.btnRACAdd_Click);
            // 
            // lvDetected
            // 
            this.lvDetected.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colDetectedInstance,
            this.colDetectedServer});
            this.lvDetected.GridLines = true;
            this.lvDetected.HideSelection = false;
            this.lvDetected.Location = new System.Drawing.Point(19, 44);
            this.lvDetected.Name = "lvDetected";
            this.lvDetected.Size = new System.Drawing.Size(195, 295);
            this.lvDetected.TabIndex = 64;
            this.lvDetected.UseCompatibleStateImageBehavior = false;
            this.lvDetected.View = System.Windows.Forms.View.Details;
            this.lvDetected.SelectedIndexChanged += new System.EventHandler(this.lvDetected_SelectedIndexChanged);
            // 
            // colDetectedInstance
            // 
            this.colDetectedInstance.Text = "Instance";
            this.colDetectedInstance.Width = 100;
            // 
            // colDetectedServer
            // 
            this.colDetectedServer.Text = "Server";
            this.colDetectedServer.Width = 100;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.SystemColors.Window;
            this.label1.DrawBorder = false;
            this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label1.Location = new System.Drawing.Point(11, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(441, 26);
            this.label1.TabIndex = 88;
            this.label1.Text = "~3705";
            // 
            // dlgAdvanced
            // 
            this.ClientSize = new System.Drawing.Size(480, 517);
            this.Name = "dlgAdvanced";
            this.Load += new System.EventHandler(this.dlgAdvanced_Load);
            this.AdvancedTab.ResumeLayout(false);
            this.panelContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabRAC.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}

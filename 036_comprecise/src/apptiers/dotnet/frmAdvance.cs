/*
 * Advanced-settings dialog for a .NET tier. It fills the general tab and the application-pool
 * combo from an XML response passed in by the caller, and checks each tab before the user leaves
 * it. On OK it sends the settings through the progress request and closes only once the reply is
 * OK.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared.apptierBase;
using com.precise.shared.BaseControls;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;

namespace com.precise.apptiers.dotnet
{
    /// <summary>
    /// Advanced dialog for a .NET instance: the general tab and, for an ASP.NET web instance, the
    /// IIS tab with the application pool. Filled from the apptier-get-advanced response and sent
    /// back as one "apptier-advanced-ok" request.
    /// </summary>
    public class frmAdvance : clsBaseApptierAdvancedDialog
    {
        public const string APPLICATION_POOL = "application-pool";

        public PreciseTabPage tabIIS;
        private PreciseLabel lblApplicationPool;
        private PreciseCombo cmbApplicationPool;
        private clsProgressRequest progReq;
        /// <summary>
        /// Raw XML from the caller; null or empty leaves the controls at their designer defaults.
        /// </summary>
        private string m_response;
        private System.ComponentModel.IContainer components = null;

        public frmAdvance(string sessionId, clsProgressRequest progressReq, clsBaseApptierWizard oWizard, string response)
            : base(GeneralTab.GeneralTabMode.ALL, oWizard)
        {
            // The controls exist only after InitializeComponent, so the setup name and translation
            // must come after it.
            InitializeComponent();
            // The setup name is set before Load passes the combo to Fill and before OK passes it
            // to AddParameter.
            cmbApplicationPool.SetupName = APPLICATION_POOL;
            clsResource.TranslateControls(Controls);
            Text = clsResource.GetRes("117Title");
            progReq = progressReq;
            m_response = response;
        }

        private void frmAdvance_Load(object sender, EventArgs e)
        {
            initHelpParams(Wizard.strSrcFilesPath, "DN_advanced");
            if (m_response != null && m_response != "")
            {
                XmlDocument doc = new XmlDocument();
                // LoadXml throws XmlException on text that is not well-formed, and Load then stops
                // before the pool combo is filled.
                doc.LoadXml(m_response);
                getGeneralTab().Fill(doc);
                clsBaseApptierWizard.Fill(doc, cmbApplicationPool);
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Only the tab in view is checked here; the other tabs were checked when the user left
            // them, in AdvancedTab_Deselecting.
            if (!isScreenValid(AdvancedTab.SelectedTab.Name))
            {
                return;
            }
            SetupRequest request = new SetupRequest("apptier-advanced-ok");
            request.SetPopup(SetupRequest.PopupType.OK);
            // The IIS tab is removed for a general .NET process, and then the pool is not sent.
            if (AdvancedTab.TabPages.Contains(tabIIS))
            {
                request.AddParameter(cmbApplicationPool);
            }
            getGeneralTab().UpdateSetRequest(request);
            // The indicator stays on until SetAdvanced_CBF turns it off.
            DisplayCommunicationInProgress(true);
            progReq.SendProgressRequest(request.GetData(), true, new com.precise.shared.clsRequest.clsRequest.RequestCallback(SetAdvanced_CBF), Wizard.SessionID, "", this);
        }

        private void SetAdvanced_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            // Only an OK reply closes the dialog; btnOk has DialogResult None in the designer, so
            // after any other reply the form stays open for another try.
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void AdvancedTab_Deselecting(object sender, TabControlCancelEventArgs e)
        {
            if (!isScreenValid(e.TabPage.Name))
            {
                // Cancelling keeps the user on the tab until it passes isScreenValid.
                e.Cancel = true;
            }
        }

        #region Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: tabIIS and its label and combo are added to AdvancedTab, and the
        /// Deselecting, Click and Load handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabIIS = new com.precise.shared.BaseControls.PreciseTabPage();
            this.lblApplicationPool = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbApplicationPool = new com.precise.shared.BaseControls.PreciseCombo();
            this.AdvancedTab.SuspendLayout();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.tabIIS.SuspendLayout();
            this.SuspendLayout();
            // 
            // AdvancedTab
            // 
            this.AdvancedTab.Controls.Add(this.tabIIS);
            this.AdvancedTab.Deselecting += new System.Windows.Forms.TabControlCancelEventHandler(this.AdvancedTab_Deselecting);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // tabIIS
            // 
            this.tabIIS.BackColor = System.Drawing.Color.White;
            this.tabIIS.Controls.Add(this.lblApplicationPool);
            this.tabIIS.Controls.Add(this.cmbApplicationPool);
            this.tabIIS.Location = new System.Drawing.Point(4, 25);
            this.tabIIS.Name = "tabIIS";
            this.tabIIS.Size = new System.Drawing.Size(464, 358);
            this.tabIIS.TabIndex = 0;
            this.tabIIS.Text = "IIS";
            // 
            // lblApplicationPool
            // 
            this.lblApplicationPool.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lblApplicationPool.Location = new System.Drawing.Point(19, 19);
            this.lblApplicationPool.Name = "lblApplicationPool";
            this.lblApplicationPool.Size = new System.Drawing.Size(170, 18);
            this.lblApplicationPool.Text = "Application pool:";
            // 
            // cmbApplicationPool
            // 
            this.cmbApplicationPool.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbApplicationPool.Location = new System.Drawing.Point(200, 19);
            this.cmbApplicationPool.Name = "cmbApplicationPool";
            this.cmbApplicationPool.Size = new System.Drawing.Size(245, 18);
            this.cmbApplicationPool.TabIndex = 1;
            // 
            // frmAdvance
            // 
            this.ClientSize = new System.Drawing.Size(480, 517);
            this.Name = "frmAdvance";
            this.Load += new System.EventHandler(this.frmAdvance_Load);
            this.AdvancedTab.ResumeLayout(false);
            this.panelContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabIIS.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}

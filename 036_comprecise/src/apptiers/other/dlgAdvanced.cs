/*
 * Advanced-settings dialog for an "other" tier; the caller sets the XML response and the
 * local-monitoring flag before showing it. On load it fills the general tab and enables alert
 * customization by that flag. On OK it checks the tab, sends the settings through the wizard's
 * progress request, and closes only on an OK reply.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared.apptierBase;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;

namespace com.precise.apptiers.other
{
    /// <summary>
    /// Advanced dialog for an "other" instance: the general tab, filled from the "apptier-advanced"
    /// open response and sent back as "apptier-advanced" with popup OK.
    /// </summary>
    public class dlgAdvanced : clsBaseApptierAdvancedDialog
    {
        /// <summary>
        /// Set by the caller before the form loads; it is read only in dlgAdvanced_Load, so later
        /// changes have no effect.
        /// </summary>
        public string strAdvancedResponse;
        /// <summary>
        /// Defaults to true, so alert customization stays enabled unless setIsLocalMonitoing(false)
        /// is called before Load.
        /// </summary>
        private bool m_isLocalMonitoring = true;
        private System.ComponentModel.IContainer components = null;

        public dlgAdvanced(clsBaseApptierWizard oWizard)
            : base(GeneralTab.GeneralTabMode.WITHOUT_FOCAL, oWizard)
        {
            InitializeComponent();
            clsResource.TranslateControls(Controls);
            Text = clsResource.GetRes("117Title");
        }

        /// <summary>
        /// Alerts customization applies to a locally monitored instance only.
        /// </summary>
        public void setIsLocalMonitoing(bool isLocal)
        {
            m_isLocalMonitoring = isLocal;
        }

        private void dlgAdvanced_Load(object sender, EventArgs e)
        {
            initHelpParams(Wizard.strSrcFilesPath, "OT_advanced");
            if (strAdvancedResponse != null && strAdvancedResponse != "")
            {
                XmlDocument doc = new XmlDocument();
                // LoadXml throws on text that is not well-formed XML, and the alert setting below
                // then does not run.
                doc.LoadXml(strAdvancedResponse);
                getGeneralTab().Fill(doc);
            }
            // Applied whether or not a response was given.
            getGeneralTab().setAlertsCustomizeEnable(m_isLocalMonitoring);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (!isScreenValid(AdvancedTab.SelectedTab.Name))
            {
                return;
            }
            SetupRequest request = new SetupRequest("apptier-advanced");
            request.SetPopup(SetupRequest.PopupType.OK);
            getGeneralTab().UpdateSetRequest(request);
            DisplayCommunicationInProgress(true);
            // This dialog sends through the wizard's own ProgressRequest rather than a progress
            // request passed to its constructor.
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new com.precise.shared.clsRequest.clsRequest.RequestCallback(SetAdvanced_CBF), Wizard.SessionID, "", this);
        }

        private void SetAdvanced_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            // A reply that is not OK leaves the dialog open; btnOk's DialogResult None keeps a
            // click from closing it.
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void AdvancedTab_Deselecting(object sender, TabControlCancelEventArgs e)
        {
            // Cancelling keeps the user on a tab that fails isScreenValid.
            if (!isScreenValid(e.TabPage.Name))
            {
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
        /// Designer wiring: on top of the base dialog, only the Deselecting, Click and Load
        /// handlers, btnOk's DialogResult and the client size are set.
        /// </summary>
        private void InitializeComponent()
        {
            this.AdvancedTab.SuspendLayout();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // AdvancedTab
            // 
            this.AdvancedTab.Deselecting += new System.Windows.Forms.TabControlCancelEventHandler(this.AdvancedTab_Deselecting);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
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
            this.ResumeLayout(false);
        }
        #endregion
    }
}

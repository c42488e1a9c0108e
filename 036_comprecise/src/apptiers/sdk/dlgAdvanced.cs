/*
 * Shows the SDK collector's advanced settings dialog on top of the shared advanced dialog, with
 * the general tab in WITHOUT_FOCAL mode. The constructor lays out and translates the controls and
 * sets the window title from a resource. The Load event wired in InitializeComponent sets the help
 * parameters for the dialog.
 */
#region Usings

using System;
using System.Windows.Forms;

using com.precise.shared;
using com.precise.shared.resource;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.BaseControls;
using com.precise.shared.apptierBase;
using com.precise.shared.progressRequest;
using com.precise.shared.clsRequest;
#endregion

namespace com.precise.apptiers.sdk
{
    /// <summary>
    /// Advanced settings dialog.
    /// </summary>
    public class dlgAdvanced : clsBaseApptierAdvancedDialog
    {
        #region Class members

        /// <summary>
        /// Public and read by FillElements, which treats null and the empty string alike as no
        /// response.
        /// </summary>
        public String strAdvancedResponse;
        private clsProgressRequest progReq;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        #endregion

        /// <summary>
        /// constructor
        /// </summary>
        public dlgAdvanced(clsBaseApptierWizard Wizard, String sessionId)
            : base(GeneralTab.GeneralTabMode.WITHOUT_FOCAL,
            Wizard)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            clsResource.TranslateControls(Controls);

            // Set after InitializeComponent, which assigns a designer title, so the resource text
            // replaces it.
            Text = clsResource.GetRes("117Title");

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            AdvancedTab.SuspendLayout();
            panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // AdvancedTab
            // 
            this.AdvancedTab.SelectedTab = null;
            // 
            // dlgAdvanced
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.ClientSize = new System.Drawing.Size(480, 517);
            this.Name = "dlgAdvanced";
            this.Text = "frmNetworkAdvencedDlg";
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

        /// <summary>
        /// Sets the same help parameters as dlgAdvanced_Load, then takes the wizard's progress
        /// request and runs FillElements.
        /// </summary>
        private void frmSDKAdvancedDlg_Load(object sender, EventArgs e)
        {
            initHelpParams(Wizard.strSrcFilesPath, "SD_advanced");
            progReq = Wizard.ProgressRequest;
            FillElements();
        }

        // fill all the elements
        private void FillElements()
        {
            if (strAdvancedResponse != null && strAdvancedResponse != "")
            {
            }
        }

        private void dlgAdvanced_Load(object sender, System.EventArgs e)
        {
            initHelpParams(Wizard.strSrcFilesPath, "SD_advanced");
        }
    }
}

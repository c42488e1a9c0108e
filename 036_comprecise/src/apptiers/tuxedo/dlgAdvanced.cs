/*
 * A settings dialog for this apptier that reads its current values from an XML response string
 * when it loads and sends changed values back as one "apptier-set-network" request when the user
 * clicks OK. On load, FillElements parses strAdvancedResponse and copies its values into the
 * network checkbox and the general tab, so strAdvancedResponse has to be assigned before the form
 * is shown. On OK, the selected tab is validated, the request is sent asynchronously through the
 * wizard's progress request, and SetAdvancedOK_CBF closes the dialog only when the response checks
 * as OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Xml;

using com.precise.shared.BaseControls;
using com.precise.shared.apptierBase;
using com.precise.shared.resource;
using com.precise.shared.progressRequest;
using com.precise.shared.I3BaseApptierWizard;


namespace com.precise.apptiers.tuxedo 
{
    public class dlgAdvanced : clsBaseApptierAdvancedDialog 
    {
        public dlgAdvanced(clsBaseApptierWizard Wizard):
                            base (GeneralTab.GeneralTabMode.WITHOUT_FOCAL, Wizard)
        {
            InitializeComponent();

            m_wizard = Wizard;

            clsResource.TranslateControls(this.Controls);
            Text = clsResource.GetRes("117Title");
            chkNetwork.SetupName = "install-network";
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // If the tab the user is on fails validation, nothing is sent and the dialog stays
            // open.
            if (!isScreenValid(AdvancedTab.SelectedTab.Name))
                return;

            // The in-progress display is turned off again in SetAdvancedOK_CBF when the response
            // arrives.
            DisplayCommunicationInProgress(true);
            SetupRequest req = new SetupRequest("apptier-set-network");
            req.SetPopup(SetupRequest.PopupType.OK);

            
            req.AddParameter(chkNetwork);
            
            // The general tab adds its own fields to the same request, so the network flag and the
            // general settings travel in one call.
            this.getGeneralTab().UpdateSetRequest(req);

            this.m_wizard.ProgressRequest.SendProgressRequest(
                            req.GetData(),
                            true, // Show Progress
                            new com.precise.shared.clsRequest.clsRequest.RequestCallback(SetAdvancedOK_CBF),
                            this.m_wizard.SessionID,
                            "", // Title
                            this);

        }

        private void SetAdvancedOK_CBF(String strResponse) 
        {
            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);

           
            // Setting DialogResult on a modal form closes it, so any state other than RESPONSE_OK
            // leaves the dialog open and the user can retry.
            if (state == clsProgressRequest.ResponseState.RESPONSE_OK) 
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void dlgAdvanced_Load(object sender, EventArgs e)
        {
            initHelpParams(m_wizard.strSrcFilesPath, "TU_advanced");
            FillElements();
        }

        void FillElements()
        {
            // With a null or empty response, the controls keep their designer defaults.
            if (strAdvancedResponse == null || strAdvancedResponse == "") return;

            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            // A response that is not well-formed XML makes LoadXml throw, and the controls are
            // then left unfilled.
            document.LoadXml(strAdvancedResponse);

            clsBaseApptierWizard.Fill(document, chkNetwork);
            getGeneralTab().Fill(document);
        }

        #region Code Imported From 6.3
        private void AdvancedTab_Deselecting(object sender, TabControlCancelEventArgs e)
        {
            // Cancelling the deselect keeps the user on an invalid tab until it is corrected.
            if (!isScreenValid(e.TabPage.Name)) e.Cancel = true;            
        }
        public void UpdateGetRequest(SetupRequest request)
        {
            // Lists the same fields that btnOk_Click sends, in the same order (checkbox first,
            // then the general tab), but as required fields for a get request.
            request.AddRequiredField(chkNetwork);      
            getGeneralTab().UpdateGetRequest(request);
        }
#endregion Imported From 6.3
        #region Members and Declarations
        //Members
        private PreciseTabPage tabNetwork;
        private PreciseLabel label13;
        public PreciseCheckbox chkNetwork;
        public String strAdvancedResponse;
        private clsBaseApptierWizard m_wizard;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Windows Form Designer generated code

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.tabNetwork = new PreciseTabPage();
            this.label13 = new PreciseLabel();
            this.chkNetwork = new PreciseCheckbox();
            this.AdvancedTab.SuspendLayout();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.tabNetwork.SuspendLayout();
            this.SuspendLayout();
            // 
            // AdvancedTab
            // 
            this.AdvancedTab.Controls.Add(this.tabNetwork);
            this.AdvancedTab.Deselecting += new TabControlCancelEventHandler(this.AdvancedTab_Deselecting);
            // 
            // btnCancel
            // 
            this.btnCancel.FlatAppearance.BorderSize = 0;
            // 
            // btnOk
            // 
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.FlatAppearance.BorderSize = 0;
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new Size(57, 14);
            // 
            // tabNetwork
            // 
            this.tabNetwork.BackColor = Color.White;
            this.tabNetwork.Controls.Add(this.label13);
            this.tabNetwork.Controls.Add(this.chkNetwork);
            this.tabNetwork.Location = new Point(4, 25);
            this.tabNetwork.Name = "tabNetwork";
            this.tabNetwork.Size = new Size(464, 358);
            this.tabNetwork.TabIndex = 0;
            this.tabNetwork.Text = "Network";
            // 
            // label13
            // 
            this.label13.BackColor = Color.Transparent;
            this.label13.DoGotFocus = false;
            this.label13.DrawBorder = false;
            this.label13.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.label13.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.label13.ForeColor = Color.FromArgb(((Int32)(((Byte)(78)))), ((Int32)(((Byte)(105)))), ((Int32)(((Byte)(152)))));
            this.label13.Location = new Point(19, 19);
            this.label13.Name = "label13";
            this.label13.ShowFocus = true;
            this.label13.Size = new Size(426, 32);
            this.label13.TabIndex = 36;
            this.label13.TabStop = false;
            this.label13.Text = "~3348";
            // 
             // chkNetwork
            // 
            this.chkNetwork.FlatStyle = FlatStyle.Flat;
            this.chkNetwork.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.chkNetwork.Location = new Point(19, 56);
            this.chkNetwork.Name = "chkNetwork";
            this.chkNetwork.Size = new Size(426, 18);
            this.chkNetwork.TabIndex = 1;
            this.chkNetwork.Text = "~3349";
            // 
            // dlgAdvanced
            // 
            this.ClientSize = new Size(480, 517);
            this.Name = "dlgAdvanced";
            this.Text = "~Advanced";
            this.Load += new EventHandler(this.dlgAdvanced_Load);
            this.AdvancedTab.ResumeLayout(false);
            this.panelContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabNetwork.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}

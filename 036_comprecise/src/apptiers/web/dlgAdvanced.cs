/*
 * Advanced-settings dialog for the web app tier, built on the shared advanced dialog with its
 * general tab. The static BuildGetAdvancedRequest builds the "apptier-get-advanced" request. The
 * caller puts the XML reply in m_getAdvanceResponse, and on Load that reply fills the general tab
 * and the two install-option checkboxes. OK validates the current tab, sends an
 * "apptier-set-advanced" request and closes the dialog only when the server answers RESPONSE_OK.
 * In cluster mode the tab pages of a dlgDomainsAdvanced are moved into this dialog, and its fill,
 * load and request-building work is chained into each of these steps.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using com.precise.shared.BaseControls;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.apptierBase;
using System.Xml;
using System.Drawing;

using com.precise.shared.resource;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.clsRequest;

using com.precise.shared.progressRequest;

namespace com.precise.apptiers.web
{
    public class dlgAdvanced : clsBaseApptierAdvancedDialog
    {

        private PreciseTabPage tabMonitoringOptions;
        private PreciseCheckbox chkNetwork;
        private PreciseTabPage xtraTabPage1;
        private PreciseCheckbox chkDynamicInst;
        /// <summary>
        /// Field names the get request asks for; the same names are given to the checkboxes as
        /// SetupName.
        /// </summary>
        private const string ADVANCE_DIALOG_INSTALL_NETWORK = "install-network";
        private const string ADVANCE_DIALOG_DYNAMIC_INSTRUMENTATION = "install-dynamic-instrumentation";

        private const string ADVANCE_DIALOG_WEB_SERVER_BITS = "web-server-bits";
        
        private PreciseLabel preciseLabel2;
        private PreciseLabel preciseLabel1;
        /// <summary>
        /// XML reply to the get-advanced request; it must be set before the dialog loads, and null
        /// or empty leaves the controls unfilled.
        /// </summary>
        public string m_getAdvanceResponse;
        /// <summary>
        /// Selects cluster mode, which merges the domain tabs and adds domain fields to both
        /// requests.
        /// </summary>
        private bool m_isCluster;
        /// <summary>
        /// Created only in cluster mode and null otherwise; only its tab pages move here, and the
        /// instance stays in use for filling and building requests.
        /// </summary>
        private dlgDomainsAdvanced m_domainsAdvanced;
        // Required designer variable.
		private System.ComponentModel.IContainer components = null;

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion /* Dispose */

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.tabMonitoringOptions = new com.precise.shared.BaseControls.PreciseTabPage();
            this.preciseLabel2 = new com.precise.shared.BaseControls.PreciseLabel();
            this.preciseLabel1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.chkDynamicInst = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.chkNetwork = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.xtraTabPage1 = new com.precise.shared.BaseControls.PreciseTabPage();
            this.AdvancedTab.SuspendLayout();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.tabMonitoringOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // AdvancedTab
            // 
            this.AdvancedTab.Controls.Add(this.tabMonitoringOptions);
            this.AdvancedTab.Location = new System.Drawing.Point(3, 3);
            this.AdvancedTab.Size = new System.Drawing.Size(472, 463);
            this.AdvancedTab.TabIndex = 1;
            this.AdvancedTab.Deselecting += new System.Windows.Forms.TabControlCancelEventHandler(this.AdvancedTab_Deselecting);
            // 
            // btnCancel
            // 
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.Location = new System.Drawing.Point(384, 562);
            // 
            // btnOk
            // 
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.Location = new System.Drawing.Point(290, 562);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.FlatAppearance.BorderSize = 0;
            this.btnHelp.Location = new System.Drawing.Point(19, 562);
            // 
            // panelContainer
            // 
            this.panelContainer.Size = new System.Drawing.Size(478, 477);
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new System.Drawing.Size(57, 14);
            // 
            // tabMonitoringOptions
            // 
            this.tabMonitoringOptions.BackColor = System.Drawing.Color.White;
            this.tabMonitoringOptions.Controls.Add(this.preciseLabel2);
            this.tabMonitoringOptions.Controls.Add(this.preciseLabel1);
            this.tabMonitoringOptions.Controls.Add(this.chkDynamicInst);
            this.tabMonitoringOptions.Controls.Add(this.chkNetwork);
            this.tabMonitoringOptions.Location = new System.Drawing.Point(4, 25);
            this.tabMonitoringOptions.Name = "tabMonitoringOptions";
            this.tabMonitoringOptions.Padding = new System.Windows.Forms.Padding(3);
            this.tabMonitoringOptions.Size = new System.Drawing.Size(464, 434);
            this.tabMonitoringOptions.TabIndex = 0;
            this.tabMonitoringOptions.Text = "~MonitoringOptions";
            // 
            // preciseLabel2
            // 
            this.preciseLabel2.DoGotFocus = false;
            this.preciseLabel2.DrawBorder = false;
            this.preciseLabel2.EnableChangeColor = false;
            this.preciseLabel2.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.preciseLabel2.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.preciseLabel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.preciseLabel2.Location = new System.Drawing.Point(19, 69);
            this.preciseLabel2.Name = "preciseLabel2";
            this.preciseLabel2.ShowFocus = true;
            this.preciseLabel2.Size = new System.Drawing.Size(423, 17);
            this.preciseLabel2.TabIndex = 39;
            this.preciseLabel2.TabStop = false;
            this.preciseLabel2.Text = "~2947_MonitoringDesc";
            // 
            // preciseLabel1
            // 
            this.preciseLabel1.DoGotFocus = false;
            this.preciseLabel1.DrawBorder = false;
            this.preciseLabel1.EnableChangeColor = false;
            this.preciseLabel1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.preciseLabel1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.preciseLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.preciseLabel1.Location = new System.Drawing.Point(19, 19);
            this.preciseLabel1.Name = "preciseLabel1";
            this.preciseLabel1.ShowFocus = true;
            this.preciseLabel1.Size = new System.Drawing.Size(423, 17);
            this.preciseLabel1.TabIndex = 38;
            this.preciseLabel1.TabStop = false;
            this.preciseLabel1.Text = "~2945_MonitoringDesc";
            // 
            // chkDynamicInst
            // 
            this.chkDynamicInst.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkDynamicInst.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkDynamicInst.Location = new System.Drawing.Point(19, 94);
            this.chkDynamicInst.Name = "chkDynamicInst";
            this.chkDynamicInst.Size = new System.Drawing.Size(185, 18);
            this.chkDynamicInst.TabIndex = 25;
            this.chkDynamicInst.Text = "~2947_MonitoringOptions";
            // 
            // chkNetwork
            // 
            this.chkNetwork.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkNetwork.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkNetwork.Location = new System.Drawing.Point(19, 44);
            this.chkNetwork.Name = "chkNetwork";
            this.chkNetwork.Size = new System.Drawing.Size(185, 19);
            this.chkNetwork.TabIndex = 2;
            this.chkNetwork.Text = "~2945_MonitoringOptions";
            // 
            // xtraTabPage1
            // 
            this.xtraTabPage1.BackColor = System.Drawing.Color.White;
            this.xtraTabPage1.Location = new System.Drawing.Point(0, 0);
            this.xtraTabPage1.Name = "xtraTabPage1";
            this.xtraTabPage1.Size = new System.Drawing.Size(463, 433);
            this.xtraTabPage1.TabIndex = 0;
            // 
            // dlgAdvanced
            // 
            this.ClientSize = new System.Drawing.Size(480, 602);
            this.Name = "dlgAdvanced";
            this.Text = "Advanced";
            this.Load += new System.EventHandler(this.dlgAdvanced_Load);
            this.AdvancedTab.ResumeLayout(false);
            this.panelContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabMonitoringOptions.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
        /// <summary>
        /// 
        /// </summary>
        public dlgAdvanced(clsBaseApptierWizard Wizard, string sessionId, bool isCluster) 
            : base(GeneralTab.GeneralTabMode.ALL,
            Wizard)
        {
            this.m_isCluster = isCluster;
            InitializeComponent();

            // Move the domain tabs into this dialog
            if (m_isCluster)
            {
                m_domainsAdvanced = new dlgDomainsAdvanced(Wizard, Wizard.SessionID);
                // Adding a page to this tab control takes it out of the source collection, so
                // index 0 is always the next page and the pages keep their order; the loop ends
                // when the source is empty.
                while (m_domainsAdvanced.AdvancedTab.TabPages.Count > 0)
                {
                    AdvancedTab.TabPages.Add(m_domainsAdvanced.AdvancedTab.TabPages[0]);
                }
            }

		    //Translate & Load the xml
            clsResource.TranslateControls(this.Controls);
            
            //Set Dialog Title
            this.Text = clsResource.GetRes("117Title");


            // With None, clicking OK does not close the dialog; SetAdvancedCallback sets
            // DialogResult to OK only after the server accepts the settings.
            btnOk.DialogResult = DialogResult.None;
            // These names match the fields requested in BuildGetAdvancedRequest, so the filled and
            // submitted values line up with them.
            chkNetwork.SetupName = ADVANCE_DIALOG_INSTALL_NETWORK;
            chkDynamicInst.SetupName = ADVANCE_DIALOG_DYNAMIC_INSTRUMENTATION;

            if (m_isCluster)
            {
                m_domainsAdvanced.m_getAdvancedResponse = m_getAdvanceResponse;
                m_domainsAdvanced.FillElements();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public static SetupRequest BuildGetAdvancedRequest(bool isCluster)
        {
            // Static, so the request can be built and sent before any dialog exists. It collects
            // the general-tab fields, the two install options and, in cluster mode, the domain
            // fields.
            SetupRequest dlg = new SetupRequest("apptier-get-advanced");

            dlg.SetPopup(SetupRequest.PopupType.OPEN);

            // From Base Class GeneralTab
            GeneralTab.UpdateGetRequest(dlg, GeneralTab.GeneralTabMode.ALL);
            // Install Options BEGIN
            dlg.AddRequiredField(ADVANCE_DIALOG_INSTALL_NETWORK);
            dlg.AddRequiredField(ADVANCE_DIALOG_DYNAMIC_INSTRUMENTATION);
            // Install Options END

            if (isCluster)
            {
                dlgDomainsAdvanced.BuildGetAdvancedRequest(dlg);

            }
            return dlg;
        }


        /// <summary>
        /// 
        /// </summary>
        private void dlgAdvanced_Load(object sender, EventArgs e)
        {
            // Fills the controls first, then runs the domain dialog's load handler directly for
            // the moved pages.
            initHelpParams(Wizard.strSrcFilesPath, "WWMain_advanced");

            FillElements();

            if (m_isCluster)
            {
                m_domainsAdvanced.dlgDomainsAdvanced_Load(sender, e);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private void FillElements()
        {
            // Parsing is skipped when the reply is null or empty, and the controls keep their
            // designer defaults.
            if (m_getAdvanceResponse != null && m_getAdvanceResponse != "")
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities in the reply are not fetched.
                doc.XmlResolver = null;
                doc.LoadXml(m_getAdvanceResponse);

                getGeneralTab().Fill(doc);

                clsBaseApptierWizard.Fill(doc, chkNetwork);
                clsBaseApptierWizard.Fill(doc, chkDynamicInst);
   
                if (m_isCluster)
                {
                    m_domainsAdvanced.m_getAdvancedResponse = m_getAdvanceResponse;
                    m_domainsAdvanced.FillElements();
                }
            }

            // -1 means no tab was preselected; otherwise the tab at that index opens first.
            if (SelectedIndex != -1)
            {
                AdvancedTab.SelectedIndex = SelectedIndex;
            }


        }

     
        /// <summary>
        /// 
        /// </summary>
        private void SendAdvanceRequest(string strRequest)
        {
            // Turns on the in-progress display; SetAdvancedCallback turns it off when the reply
            // arrives.
            DisplayCommunicationInProgress(true);

            Wizard.ProgressRequest.SendProgressRequest(strRequest, true, SetAdvancedCallback,
                Wizard.SessionID, "", this);

        }
        /// <summary>
        /// 
        /// </summary>
        private string BuildSetAdvancedRequest()
        {
            // Combines the general-tab values, the domain values in cluster mode and both
            // checkboxes, adds a "force-advanced" field, and returns the serialized request text.
            SetupRequest dlg;

            dlg = new SetupRequest("apptier-set-advanced");
            dlg.SetPopup(SetupRequest.PopupType.OK);

            getGeneralTab().UpdateSetRequest(dlg);

            if (m_isCluster)
            {
                m_domainsAdvanced.BuildSetAdvancedRequest(dlg);
            }

            dlg.AddParameter(chkNetwork);
            dlg.AddParameter(chkDynamicInst);


            dlg.AddRequiredField("force-advanced");

            return dlg.GetData();
        }
        /// <summary>
        /// 
        /// </summary>
        private void SetAdvancedCallback(string strResponse)
        {
            // The progress display is cleared whatever the result. Only RESPONSE_OK sets
            // DialogResult to OK, so on any other state the dialog stays open.
            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState eState;

            eState = clsProgressRequest.CheckResponse(strResponse);

            if (eState == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                DialogResult = DialogResult.OK;
            }

        }
        /// <summary>
        /// 
        /// </summary>
        private  void btnOk_Click(object sender, EventArgs e)
        {
            //Validate the Screen
            if (!isScreenValid(AdvancedTab.SelectedTab.Name) ||
                !isAdvancedValid(AdvancedTab.SelectedTab.Name))
            {
                // Any validation failure on the selected tab stops here, and no set request is
                // sent.
                return;
            }


            string strRequest;
            strRequest = BuildSetAdvancedRequest();

            SendAdvanceRequest(strRequest);

        }


        /// <summary>
        /// 
        /// </summary>
        private bool isAdvancedValid(string strTab)
        {

            // The tab name is not used; the dialog-wide validation object decides.
            return  m_validation.Validate();


        }

       
      
        /// <summary>
        /// 
        /// </summary>
        private void chkInstrumentation_CheckedChanged(object sender, EventArgs e)
        {
            SetupRequest dlg;

            dlg = new SetupRequest("apptier-get-client-collector");
            dlg.AddParameter(chkDynamicInst);
            DisplayCommunicationInProgress(true);

            Wizard.ProgressRequest.SendProgressRequest(dlg.GetData(), true, SetCientCollectorCallback, Wizard.SessionID, "", this);
        }

     

        /// <summary>
        /// 
        /// </summary>
        private void SetCientCollectorCallback(string strResponse)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(strResponse);
            DisplayCommunicationInProgress(false);

        }

        /// <summary>
        /// e.TabPage is the page being left. Cancelling keeps the user on a page that fails
        /// validation until it is corrected.
        /// </summary>
        private void AdvancedTab_Deselecting(object sender, TabControlCancelEventArgs e)
        {
            //Validate the Screen
            if (!isScreenValid(e.TabPage.Name) ||
                !isAdvancedValid(e.TabPage.Name))
            {
                e.Cancel = true;
            }
        }
    }

    /// <summary>
    /// this class was created since we had a problem in displaying the 
    /// image correctly in the datagrid and we could not save the image in the xml
    /// </summary>
    internal class DataGridSSLImageCell : DataGridViewImageCell
    {
        /// <summary>
        /// Bitmaps cached once per cell; ToString compares against these exact instances.
        /// </summary>
        Bitmap imgOK = WizardResource.ok;
        Bitmap imgEmpty = WizardResource.empty;


        /// <summary>
        /// 
        /// </summary>
        protected override bool SetValue(int rowIndex, object value)
        {
            // Case-insensitive match: "Yes" or "TRUE" stores imgOK, and any other text, such as
            // "no", stores imgEmpty.
            if (String.Compare(value.ToString(), "YES", true) == 0 || String.Compare(value.ToString(), "true", true) == 0)
                value = imgOK;
            else
                value = imgEmpty;
            return base.SetValue(rowIndex, value);

        }

        /// <summary>
        /// 
        /// </summary>
        public override string ToString()
        {
            // Compares references, not pixels, so only the imgOK instance stored by SetValue
            // yields "true".
            if ((Bitmap)this.Value == imgOK)
                return "true";
            else
                return "false";

        }


    } // DataGridSSLImageCell
}

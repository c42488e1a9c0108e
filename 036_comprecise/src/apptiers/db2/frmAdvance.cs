/*
 * Advanced-settings dialog for a DB2 app tier: the caller sets m_strResponse, and Load parses it
 * to fill the general, interpoint, tablespace and storage controls. The OK button validates,
 * builds an "apptier-set-advanced" request from those controls and sends it asynchronously, and
 * the dialog closes only when the server's reply checks out. Picking a tablespace or ticking the
 * storage box asks the server for a matching value and fills the related text box. The two "..."
 * buttons open a remote file browser on strServerName.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared.resource;
using com.precise.shared.apptierBase;
using com.precise.shared.I3BrowserDialog;
using clsButton = com.precise.shared.BaseControls.PreciseButton;
using cmbCombo = com.precise.shared.BaseControls.PreciseCombo;
using chkCheck = com.precise.shared.BaseControls.PreciseCheckbox;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using nsoftware.IPWorksSSH;
using txtText = com.precise.shared.BaseControls.PreciseTextBox;
using I3BaseApptierWizard = com.precise.shared.I3BaseApptierWizard;

namespace com.precise.apptiers.db2 {
    public partial class frmAdvance : clsBaseApptierAdvancedDialog {
        /// <summary>
        /// The string arguments are the setup field names the base dialog uses for its interpoint
        /// controls. The SetupName assignments below bind the local controls to the constants that
        /// addAdvancedRequiredFields also requests.
        /// </summary>
        public frmAdvance(string sessionId, clsProgressRequest progressReq, I3BaseApptierWizard.clsBaseApptierWizard oWizard, string server)
            : base(GeneralTab.GeneralTabMode.ALL, oWizard, "install-sap-inter-point",
            "db2-sap-system-name", "db2-sap-default-application-server",
            "db2-sap-system-number", "db2-sap-user", "db2-sap-encrypted-password", "db2-sap-client-id") {
            InitializeComponent();
            // Every tab switch goes through AdvancedTab_Deselecting, which can cancel it when the
            // page being left fails validation.
            AdvancedTab.Deselecting += new TabControlCancelEventHandler(AdvancedTab_Deselecting);
            cmbTablespaceName.SetupName = TABLESPACE;
            txtTablespaceContainer.SetupName=TABLESPACE_CONTAINER;
            txtStorage.SetupName = SYM_API_PATH;
            chkStorageExt.SetupName = DB2_STORAGE;

            strServerName = server;

            clsResource.TranslateControls(this.Controls);

            this.Text = clsResource.GetRes("117Title");


            // This label is built here rather than in InitializeComponent because it lives on the
            // interpoint tab supplied by the base class. Its text is a resource entry that is
            // passed through TranslateString.
            lbl3257 = new com.precise.shared.BaseControls.PreciseLabel();

            getInterpointTab().Add(lbl3257);

            this.lbl3257.BackColor = System.Drawing.Color.Transparent;
            this.lbl3257.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lbl3257.Location = new System.Drawing.Point(19, 19);
            this.lbl3257.Name = "lbl3257";
            this.lbl3257.Size = new System.Drawing.Size(436, 31);
            this.lbl3257.TabIndex = 36;
            this.lbl3257.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            string txt = clsResource.GetRes("3257_UD");
            lbl3257.Text = clsResource.TranslateString(txt);
        }

        /// <summary>
        /// Must hold the XML setup response before the form loads, because frmAdvance_Load parses
        /// it with LoadXml.
        /// </summary>
        public string m_strResponse;

        String strServerName = "";

        /// <summary>
        /// Turns on the progress indicator and sends the request asynchronously. The reply arrives
        /// in SetAdvancedCallBackFunc, with this form as the owner.
        /// </summary>
        private void SendSetAdvanceRequest(string strRequest) {
            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(strRequest, true, SetAdvancedCallBackFunc, Wizard.SessionID, "", this);
        }

        /// <summary>
        /// The indicator is cleared on every reply. DialogResult is set to OK only on RESPONSE_OK,
        /// which closes the modal dialog; otherwise it stays open. btnOk's DialogResult is None, so
        /// clicking alone never closes it.
        /// </summary>
        private void SetAdvancedCallBackFunc(string strResponse) {

            DisplayCommunicationInProgress(false);

            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK) {
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Setup field names, used both as control SetupNames and as required fields.
        /// </summary>
        public const string TABLESPACE = "db2-tablespace";
        public const string TABLESPACE_CONTAINER = "db2-tablespace-container";
        public const string SYM_API_PATH = "symmetric-api-path";
        public const string DB2_STORAGE = "install-storage";

        /// <summary>
        /// The selected tab is checked first, then the tablespace validation. Either failure
        /// returns before any request is built or sent.
        /// </summary>
        void btnOk_Click(object sender, EventArgs e) {
            if (!isScreenValid(AdvancedTab.SelectedTab.Name)) {
                return;
            }
            if (!ValidateTablespaceTab()) {
                return;
            }
            String strRequest = BuilAdvanceRequest();
            SendSetAdvanceRequest(strRequest);
        }

        /// <summary>
        /// The four local controls are added as parameters, then the interpoint and general tabs
        /// append their own fields. The "verify-advanced" required field and the OK popup type go
        /// with the request, and GetData returns the serialized text that is sent.
        /// </summary>
        private String BuilAdvanceRequest() {
            SetupRequest set = new SetupRequest("apptier-set-advanced");
            set.SetPopup(SetupRequest.PopupType.OK);
            set.AddRequiredField("verify-advanced");

            set.AddParameter(cmbTablespaceName);
            set.AddParameter(txtTablespaceContainer);
            set.AddParameter(chkStorageExt);
            set.AddParameter(txtStorage);

            getInterpointTab().UpdateRequest(set);
            getGeneralTab().UpdateSetRequest(set);

            return set.GetData();

        }

        private void frmAdvance_Load(object sender, EventArgs e) {

            // Help is set up before parsing, so it is in place even if the fill returns early.
            initHelpParams(this.Wizard.strSrcFilesPath, "DB_advanced");

            XmlDocument ddResponse = new XmlDocument();
            ddResponse.LoadXml(m_strResponse);
            fillElements(ddResponse);
        }

        private void fillElements(XmlDocument ddResponse) {

            // An empty document leaves every control as it was designed.
            if (ddResponse.InnerXml == "") {
                return;
            }

            getGeneralTab().Fill(ddResponse);
            I3BaseApptierWizard.clsBaseApptierWizard.Fill(ddResponse, cmbTablespaceName);
            I3BaseApptierWizard.clsBaseApptierWizard.Fill(ddResponse, txtTablespaceContainer);
            I3BaseApptierWizard.clsBaseApptierWizard.Fill(ddResponse, txtStorage);
            I3BaseApptierWizard.clsBaseApptierWizard.Fill(ddResponse, getInterpointTab().getSAPSystem());
            I3BaseApptierWizard.clsBaseApptierWizard.Fill(ddResponse, getInterpointTab().getAppServer());
            I3BaseApptierWizard.clsBaseApptierWizard.Fill(ddResponse, getInterpointTab().getSystemNumber());
            I3BaseApptierWizard.clsBaseApptierWizard.Fill(ddResponse, getInterpointTab().getUsername());
            I3BaseApptierWizard.clsBaseApptierWizard.Fill(ddResponse, getInterpointTab().getPassword());
            I3BaseApptierWizard.clsBaseApptierWizard.Fill(ddResponse, getInterpointTab().getSystemClient());
            I3BaseApptierWizard.clsBaseApptierWizard.Fill(ddResponse, chkStorageExt);
            I3BaseApptierWizard.clsBaseApptierWizard.Fill(ddResponse, getInterpointTab().getCheck());
            // The enable logic runs after all values are filled, so the enabled state of the
            // storage and interpoint controls matches the loaded checkbox states.
            ctrlStorageLogic();
            getInterpointTab().InterpointTabLogic();
            // Validation is registered only after filling, and only for the two tablespace
            // controls.
            m_validation.SetControl(txtTablespaceContainer);
            m_validation.SetControl(cmbTablespaceName);
        }

        /// <summary>
        /// Each change of the selected tablespace asks the server for that tablespace's container.
        /// Unlike the other requests, this one passes Wizard as the owner rather than this form.
        /// </summary>
        private void cmbTablespaceName_SelectedIndexChanged(object sender, EventArgs e) {
            DisplayCommunicationInProgress(true);
            SetupRequest request = new SetupRequest("apptier-get-tablespace-container");
            request.AddParameter(cmbTablespaceName);
            request.AddRequiredField(txtTablespaceContainer);
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, FillTablespaceContainer, Wizard.SessionID, "", Wizard);
        }

        private void FillTablespaceContainer(string strResponse) {
            DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK) {
                XmlDocument ddResponse = new XmlDocument();
                ddResponse.LoadXml(strResponse);
                I3BaseApptierWizard.clsBaseApptierWizard.Fill(ddResponse, txtTablespaceContainer);
                // The browse button follows whatever enabled state the fill left on the container
                // box.
                btnBrowse.Enabled = txtTablespaceContainer.Enabled;
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e) {
            BrowserDialog brw = new BrowserDialog(Wizard);
            // The browser connects through the wizard's proxy to strServerName and starts at the
            // current container text. The false flag here differs from btnStorage_Click, which
            // passes true.
            int proxyId = BaseAppTierWizard.getProxyId(Wizard.ProgressRequest, Wizard.SessionID, Wizard);
            brw.ConnectToBA(proxyId, strServerName, Wizard.ProgressRequest.StrOpenConnection, txtTablespaceContainer.Text, false, "");
            brw.ShowDialog();
            // The text box takes brw.Result once the dialog closes.
            txtTablespaceContainer.Text = brw.Result;
        }

        private void chkStorageExt_CheckedChanged(object sender, EventArgs e) {
            // Enablement is updated first. Only checking the box fetches a default API path;
            // unchecking disables the box but keeps its text.
            ctrlStorageLogic();

            if (chkStorageExt.Checked) {
                SetupRequest request = new SetupRequest("apptier-get-emc-api-path");
                request.AddParameter(chkStorageExt);
                request.AddRequiredField(txtStorage);
                DisplayCommunicationInProgress(true);
                Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, EMC_API_PathCallback, Wizard.SessionID, "", this);
            }
        }
        private void EMC_API_PathCallback(string strResponse) {
            DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK) {
                XmlDocument ddResponse = new XmlDocument();
                ddResponse.LoadXml(strResponse);
                I3BaseApptierWizard.clsBaseApptierWizard.Fill(ddResponse, txtStorage);
            }
        }

        private void btnStorage_Click(object sender, EventArgs e) {
            int proxyId = BaseAppTierWizard.getProxyId(Wizard.ProgressRequest, Wizard.SessionID, Wizard);
            BrowserDialog brw = new BrowserDialog(Wizard);
            brw.ConnectToBA(proxyId, strServerName, Wizard.ProgressRequest.StrOpenConnection, txtStorage.Text, true, "");
            brw.ShowDialog();
            txtStorage.Text = brw.Result;
        }

        /// <summary>
        /// The storage text box and its browse button are always enabled together, matching the
        /// checkbox.
        /// </summary>
        private void ctrlStorageLogic() {
            txtStorage.Enabled = chkStorageExt.Checked;
            btnStorage.Enabled = chkStorageExt.Checked;
        }


        /// <summary>
        /// e.TabPage is the page being left. If it fails screen or tablespace validation, the
        /// switch is cancelled.
        /// </summary>
        void AdvancedTab_Deselecting(object sender, TabControlCancelEventArgs e) {
            if (!isScreenValid(e.TabPage.Name)) {
                e.Cancel = true;
                return;
            } else if (!ValidateTablespaceTab()) {
                e.Cancel = true;
                return;
            }
        }

        private bool ValidateTablespaceTab() {
            if (m_validation.Validate()) {
                return true;
            } else {
                // The handler is detached while the code moves to index 2. Otherwise that
                // programmatic switch would raise Deselecting and run validation again on the tab
                // being left. The handler is attached again straight after.
                AdvancedTab.Deselecting -= new TabControlCancelEventHandler(AdvancedTab_Deselecting);
                AdvancedTab.SelectedIndex = 2;
                AdvancedTab.Deselecting += new TabControlCancelEventHandler(AdvancedTab_Deselecting);
                return false;
            }
        }

        /// <summary>
        /// Lets code outside the dialog ask the server for the values this dialog later fills: the
        /// four local fields plus the interpoint tab's fields.
        /// </summary>
        public void addAdvancedRequiredFields(SetupRequest request) {
            request.AddRequiredField(TABLESPACE);
            request.AddRequiredField(TABLESPACE_CONTAINER);
            request.AddRequiredField(SYM_API_PATH);
            request.AddRequiredField(DB2_STORAGE);
            getInterpointTab().UpdateGetRequest(request);
        }

    }
}

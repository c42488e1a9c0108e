/*
 * Edits a storage tier's advanced settings: a database file path picked through a remote file
 * browser, a gatekeeper address and port, and ASM user, password, instance, port and home. On
 * load, the XML in AdvancedResponse fills the controls while m_inLoad keeps the change handlers
 * from sending server requests. Checking ASM sends get-asm-instances, and picking an instance
 * sends get-asm-instance-port; their callbacks fill the dependent controls from the reply. OK
 * validates, builds an apptier-advanced-ok request and sends it, and the dialog closes with OK
 * only when the server's reply checks out as RESPONSE_OK.
 */
using com.precise.shared.I3BaseApptierWizard;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using com.precise.shared.I3BrowserDialog;
using com.precise.shared.progressRequest;
using com.precise.shared.clsRequest;
using com.precise.shared.apptierBase;
using com.precise.shared.resource;
using com.precise.shared.BaseControls;
using System.Xml;


namespace com.precise.apptiers.storage
{
    public partial class dlgAdvanced : com.precise.shared.apptierBase.clsBaseApptierAdvancedDialog
    {
        /// <summary>
        /// Must hold XML text before the form loads, because dlgAdvanced_Load passes it straight to
        /// XmlDocument.LoadXml, which throws on malformed input.
        /// </summary>
        public string AdvancedResponse;
        /// <summary>
        /// Server handed to the file browser's ConnectToBA when the database file is browsed.
        /// </summary>
        private string m_server;
        private clsBaseApptierWizard m_wizard;
        /// <summary>
        /// True only while FillElements loads saved values, so the CheckedChanged and
        /// SelectedIndexChanged handlers fired by filling send no requests.
        /// </summary>
        private bool m_inLoad = false;

        public dlgAdvanced(clsBaseApptierWizard Wizard, string sessionId, string server)
            : base(GeneralTab.GeneralTabMode.ALL, Wizard)
        {
            InitializeComponent();
            this.m_wizard = Wizard;
            m_server = server;
            this.m_validation = new PreciseValidation();
            clsResource.TranslateControls(this.Controls);
            this.Text = clsResource.GetRes("117Title");

            // With DialogResult.None, clicking OK does not close the dialog by itself;
            // SetAdvanced_CBF sets DialogResult only after the server accepts the request.
            btnOk.DialogResult = DialogResult.None;

            // init data members
            this.txtDatabaseFile.SetupName = "emc-database-file";
            // These setup names, together with the one just above, tie each control to a named
            // setting; the same control objects are later passed to Fill, AddParameter and
            // AddRequiredField.
            this.chkGate.SetupName = "emc-gatekeeper-enabled";
            this.txtGateIp.SetupName = "emc-gatekeeper-ip";
            this.txtGatePort.SetupName = "emc-gatekeeper-port";
            this.chkAsm.SetupName = "emc-asm-enabled";
            this.txtAsmUser.SetupName = "emc-asm-user";
            this.txtAsmPassword.SetupName = "emc-asm-encrypted-password";
            this.txtAsmPassword.IsPassword = true;
            this.cmbAsmInstance.SetupName = "emc-asm-instance";
            this.cmbAsmPort.SetupName = "emc-asm-port";
            this.txtAsmHome.SetupName = "emc-asm-home";

            // add event listeners
            chkAsm.CheckedChanged += new EventHandler(chkAsm_CheckedChanged);
            chkGate.CheckedChanged += new EventHandler(chkGate_CheckedChanged);
            cmbAsmInstance.SelectedIndexChanged += new EventHandler(cmbAsmInstance_SelectedValueChanged);
            // Each tab must pass isValid before the user can leave it.
            AdvancedTab.Deselecting += new TabControlCancelEventHandler(AdvancedTab_Deselecting);

            // input validation
            this.cmbAsmPort.SetMaskRegularExpression("^(6553[0-5]|655[0-2]\\d|65[0-4]\\d\\d|6[0-4]\\d{3}|[1-5]\\d{4}|[1-9]\\d{0,3}|1)$");
            // The pattern accepts whole numbers from 1 to 65535 without leading zeros, here and
            // for cmbAsmPort above: 65535 matches 6553[0-5], 443 matches [1-9]\d{0,3}, while
            // 65536, 0 and 080 match no branch.
            this.txtGatePort.SetMaskRegularExpression("^(6553[0-5]|655[0-2]\\d|65[0-4]\\d\\d|6[0-4]\\d{3}|[1-5]\\d{4}|[1-9]\\d{0,3}|1)$");
            // Only the controls registered here are checked by m_validation.Validate in isValid.
            m_validation.SetControl(txtAsmPassword);
            m_validation.SetControl(txtAsmUser);
            m_validation.SetControl(txtDatabaseFile);
            m_validation.SetControl(txtGateIp);
            m_validation.SetControl(txtGatePort);
            m_validation.SetControl(cmbAsmInstance);
            m_validation.SetControl(cmbAsmPort);
        }

        #region Event Handlers
        private void cmbAsmInstance_SelectedValueChanged(object sender, EventArgs e)
        {
            // populate asm port
            if (m_inLoad) return;
            // The request sends the selected instance and asks for port and home back;
            // GetPortCallback writes them into the controls.
            SetupRequest sr = new SetupRequest("get-asm-instance-port");
            sr.AddParameter(this.cmbAsmInstance);
            sr.AddRequiredField(this.cmbAsmPort);
            sr.AddRequiredField(this.txtAsmHome);
            DisplayCommunicationInProgress(true);
            m_wizard.ProgressRequest.SendProgressRequest(sr.GetData(), true, new clsRequest.RequestCallback(GetPortCallback), m_wizard.SessionID, "", this);
        }

        private void GetPortCallback(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState res = clsProgressRequest.CheckResponse(strResponse);
            // On any other response state, port and home keep their current values; the progress
            // display is already off.
            if (res != clsProgressRequest.ResponseState.RESPONSE_OK) return;
            XmlDocument ddResponse = new XmlDocument();
            ddResponse.LoadXml(strResponse);
            clsBaseApptierWizard.Fill(ddResponse, this.cmbAsmPort);
            clsBaseApptierWizard.Fill(ddResponse, this.txtAsmHome);
        }

        private void chkGate_CheckedChanged(object sender, EventArgs e)
        {
            HandleGateEnable();
        }

        private void chkAsm_CheckedChanged(object sender, EventArgs e)
        {
            HandleAsmEnable();
        }

        private void HandleGateEnable()
        {
            bool enable = chkGate.Checked;
            txtGateIp.Enabled = enable;
            txtGatePort.Enabled = enable;
            lblGateIp.Enabled = enable;
            lblGatePort.Enabled = enable;
        }

        private void HandleAsmEnable()
        {
            bool enable = chkAsm.Checked;
            txtAsmUser.Enabled = enable;
            txtAsmPassword.Enabled = enable;
            cmbAsmInstance.Enabled = enable;
            cmbAsmPort.Enabled = enable;
            txtAsmHome.Enabled = enable;
            lblAsmUser.Enabled = enable;
            lblAsmPassword.Enabled = enable;
            lblAsmInstance.Enabled = enable;
            lblAsmPort.Enabled = enable;

            // During load, only the enabled states are applied, so filling chkAsm starts no
            // instance lookup.
            if (m_inLoad) return;

            // If the checkbox itself stays disabled, as the designer leaves it unless filling
            // enables it, the ASM tab is removed instead of querying the server.
            if (chkAsm.Enabled)
            {
                if (enable && !m_inLoad)
                {
                    // Sends the checkbox state and asks for the instance list, port and home;
                    // GetAsmCallback fills all three.
                    SetupRequest sr = new SetupRequest("get-asm-instances");
                    sr.AddParameter(this.chkAsm);
                    sr.AddRequiredField(this.cmbAsmInstance);
                    sr.AddRequiredField(this.cmbAsmPort);
                    sr.AddRequiredField(this.txtAsmHome);
                    DisplayCommunicationInProgress(true);
                    m_wizard.ProgressRequest.SendProgressRequest(
                        sr.GetData(), true, new clsRequest.RequestCallback(GetAsmCallback), m_wizard.SessionID, "", this);
                }
            }
            else
            {
                AdvancedTab.TabPages.Remove(this.tabEmcAsm);
            }
        }

        private void GetAsmCallback(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState res = clsProgressRequest.CheckResponse(strResponse);
            if (res != clsProgressRequest.ResponseState.RESPONSE_OK) return;
            XmlDocument ddResponse = new XmlDocument();
            ddResponse.LoadXml(strResponse);
            clsBaseApptierWizard.Fill(ddResponse, this.cmbAsmInstance);
            clsBaseApptierWizard.Fill(ddResponse, this.cmbAsmPort);
            clsBaseApptierWizard.Fill(ddResponse, this.txtAsmHome);
        }

        private void dlgAdvanced_Load(object sender, EventArgs e)
        {
            // Ties the help button to the STORAGE_advanced topic under the wizard's source path.
            this.initHelpParams(m_wizard.strSrcFilesPath, "STORAGE_advanced");
            XmlDocument ddResponse = new XmlDocument();
            ddResponse.LoadXml(this.AdvancedResponse);
            FillElements(ddResponse);
        }

        private bool isValid()
        {
            bool ok = m_validation.Validate();
            // Screen checks run only for the selected tab, so Deselecting validates the tab being
            // left and OK validates the tab on screen.
            bool scriptsOk = isScreenValid(AdvancedTab.SelectedTab.Name);
            return ok && scriptsOk;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Invalid input leaves the dialog open, since btnOk carries DialogResult.None.
            if (!isValid()) return;
            string strRequest = BuildAdvanceRequest();
            SendAdvanceRequest(strRequest);
        }

        private void FillElements(XmlDocument ddResponse)
        {
            // An empty document returns before HandleAsmEnable and HandleGateEnable, so the ASM
            // tab stays and every control keeps its designer state.
            if (ddResponse.InnerXml == "") return;
            this.getGeneralTab().Fill(ddResponse);
            clsBaseApptierWizard.Fill(ddResponse, this.txtDatabaseFile);
            // The browse button takes whatever enabled state the text box has after filling.
            this.btnDatabaseFile.Enabled = this.txtDatabaseFile.Enabled;
            // The general tab and database file are filled before the flag is raised; from here
            // on, fills can fire the change handlers, which must not send requests.
            m_inLoad = true;
            clsBaseApptierWizard.Fill(ddResponse, this.chkGate);
            clsBaseApptierWizard.Fill(ddResponse, this.txtGateIp);
            clsBaseApptierWizard.Fill(ddResponse, this.txtGatePort);
            clsBaseApptierWizard.Fill(ddResponse, this.chkAsm);
            clsBaseApptierWizard.Fill(ddResponse, this.txtAsmUser);
            clsBaseApptierWizard.Fill(ddResponse, this.txtAsmPassword);
            clsBaseApptierWizard.Fill(ddResponse, this.cmbAsmInstance);
            clsBaseApptierWizard.Fill(ddResponse, this.cmbAsmPort);
            clsBaseApptierWizard.Fill(ddResponse, this.txtAsmHome);
            m_inLoad = false;
            // This runs with m_inLoad already false, so a filled, enabled and checked chkAsm sends
            // get-asm-instances right after load, and a disabled one removes the ASM tab.
            HandleAsmEnable();
            HandleGateEnable();
        }

        private string BuildAdvanceRequest()
        {
            SetupRequest sr = new SetupRequest("apptier-advanced-ok");
            sr.SetPopup(SetupRequest.PopupType.OK);
            this.getGeneralTab().UpdateSetRequest(sr);
            sr.AddParameter(this.txtDatabaseFile);
            sr.AddParameter(this.chkGate);
            // Gatekeeper address and port go out only when the box is checked; otherwise only the
            // checkbox state is sent. The ASM group below follows the same rule.
            if (this.chkGate.Checked)
            {
                sr.AddParameter(this.txtGateIp);
                sr.AddParameter(this.txtGatePort);
            }

            sr.AddParameter(this.chkAsm);
            if (this.chkAsm.Checked)
            {
                sr.AddParameter(this.txtAsmUser);
                sr.AddParameter(this.txtAsmPassword);
                sr.AddParameter(this.cmbAsmInstance);
                sr.AddParameter(this.cmbAsmPort);
                sr.AddParameter(this.txtAsmHome);
            }

            return sr.GetData();
        }

        private void SendAdvanceRequest(string strRequest)
        {
            DisplayCommunicationInProgress(true);
            m_wizard.ProgressRequest.SendProgressRequest(strRequest, true, new clsRequest.RequestCallback(SetAdvanced_CBF), m_wizard.SessionID, "", this);
        }

        private void SetAdvanced_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState res = clsProgressRequest.CheckResponse(strResponse);
            if (res != clsProgressRequest.ResponseState.RESPONSE_OK) return;
            // Setting DialogResult closes the modal dialog with OK; any other response state
            // leaves it open for another attempt.
            this.DialogResult = DialogResult.OK;
        }

        private void AdvancedTab_Deselecting(object sender, TabControlCancelEventArgs e)
        {
            if (!isValid())
            {
                // Cancelling keeps the current tab selected until its input is valid.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Adds every setting control as a required field, whether or not its group is checked,
        /// unlike BuildAdvanceRequest, which leaves out unchecked groups.
        /// </summary>
        public void AddRequiredFields(SetupRequest request)
        {
            request.AddRequiredField(this.txtDatabaseFile);
            request.AddRequiredField(this.chkGate);
            request.AddRequiredField(this.txtGateIp);
            request.AddRequiredField(this.txtGatePort);
            request.AddRequiredField(this.chkAsm);
            request.AddRequiredField(this.txtAsmUser);
            request.AddRequiredField(this.txtAsmPassword);
            request.AddRequiredField(this.cmbAsmInstance);
            request.AddRequiredField(this.cmbAsmPort);
            request.AddRequiredField(this.txtAsmHome);
        }
        #endregion
        private void btnDatabaseFile_Click(object sender, EventArgs e)
        {
            BrowserDialog BFileTileDlg;
            BFileTileDlg = new BrowserDialog(this.Wizard);
            // A proxy id is fetched through the wizard before the browser connects to m_server,
            // starting at the current file text.
            int proxy_id = BaseAppTierWizard.getProxyId(this.Wizard.ProgressRequest, this.Wizard.SessionID, this.Wizard);

            BFileTileDlg.ConnectToBA(proxy_id, m_server, this.Wizard.ProgressRequest.StrOpenConnection, this.txtDatabaseFile.Text, true, "");
            BFileTileDlg.ShowDialog();
            // The text is replaced with the browser's Result however the browser was closed.
            this.txtDatabaseFile.Text = BFileTileDlg.Result;
        }
    }
}

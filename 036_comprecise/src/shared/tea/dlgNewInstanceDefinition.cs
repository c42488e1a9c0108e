/*
 * Lets the user pick a technology, then an environment, then an app tier, each list loaded from
 * the server once the previous choice is made, and finally asks the server to start an install.
 * Load sends the technology request; each callback fills its combo, and that combo's
 * SelectedIndexChanged handler sends the next request. OK stores the three choices in static
 * fields of clsBaseApptierWizard and sends a start-installer request; the dialog closes only from
 * that request's callback. Choosing the ADDSDK entry opens dlgAddNewTechnology through a second
 * requestor and reloads the technology list when it returns OK.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using com.precise.shared.BaseControls;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.apptierBase;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;

namespace com.precise.shared.tea
{
    public partial class dlgNewInstanceDefinition : com.precise.shared.i3WizardFramework.APM_BaseDialog
    {
        private string m_sessionId;
        private string strServerURL;
        private string strTreeSessionId;
        private clsBaseApptierWizard baseWizard;
        /// <summary>
        /// Shared with the caller; used for every request except those of the add-technology
        /// dialog.
        /// </summary>
        private clsProgressRequest m_requestor;
        /// <summary>
        /// Clone of m_requestor with service id "in-sdk" and the same host, port and protocol,
        /// handed only to dlgAddNewTechnology.
        /// </summary>
        private clsProgressRequest progReqSDK;
        private PreciseValidation m_validation;
        private string m_technology;
        private string m_sdkAgentType;
        private string strSDKTechDis;
        private bool m_isCluster;
        /// <summary>
        /// Read by FormClosing: while false, a close with DialogResult OK is cancelled. Set false
        /// when OK is clicked and true only in startInstallCallBack.
        /// </summary>
        private bool blnClose = true;

        public dlgNewInstanceDefinition(bool isCluster, string SessionID, clsProgressRequest ProgressRequest,
                                        string Technology, string ServerURL, string TreeSessionId)
        {
            m_isCluster = isCluster;
            InitializeComponent();
            // OK closes the dialog from its callbacks, as in the other dialogs: a button result would close it
            // (Mono) before the click handler has asked the server.
            btnOk.DialogResult = DialogResult.None;
            clsResource.TranslateControls(this.Controls);

            m_validation = new PreciseValidation();
            m_validation.SetControl(cmbTechnology);
            m_validation.SetControl(cmbEnvironment);
            // These three combos are what Validate checks when OK is clicked.
            m_validation.SetControl(cmbApptier);

            baseWizard = new clsBaseApptierWizard();
            m_technology = Technology;
            m_sessionId = SessionID;
            strServerURL = ServerURL;
            strTreeSessionId = TreeSessionId;
            m_requestor = ProgressRequest;

            progReqSDK = m_requestor.Clone();
            progReqSDK.setServiceId("in-sdk");
            progReqSDK.Host = m_requestor.Host;
            progReqSDK.Port = m_requestor.Port;
            progReqSDK.Protocol = m_requestor.Protocol;

            string title;
            if (m_isCluster)
            {
                title = clsResource.GetRes("CLUSTER_10003");
            }
            else
            {
                title = clsResource.GetRes("AddNewInstance");
            }
            this.Text = title;
            lblTitle.Text = title;

            cmbApptier.SetupName = "apptier-name";
            cmbEnvironment.SetupName = "environment-name";
            cmbTechnology.SetupName = "technology-code";
            cmbTechnology.UseDisplayExtention = true;
        }

        private void dlgNewInstanceDefinition_Load(object sender, EventArgs e)
        {
            Activate();
            if (m_isCluster)
            {
                initHelpParams(strServerURL, "new_instance_definition_cluster");
            }
            else
            {
                initHelpParams(strServerURL, "NewInstanceDefinition");
            }
            // Starts the chain; the environment and app tier combos stay empty until a technology
            // and then an environment are chosen.
            sendGetTechnologiesRequest();
        }

        private void sendGetTechnologiesRequest()
        {
            // Turned off again at the start of FillTechnologyCombo.
            DisplayCommunicationInProgress(true);
            Request req = new Request("setup-get-technolgies");
            req.AddParameter("tree-session-id", strTreeSessionId);
            req.AddParameter("is-cluster", m_isCluster);
            m_requestor.SendProgressRequest(req.GetData(), true,
                new com.precise.shared.clsRequest.clsRequest.RequestCallback(FillTechnologyCombo), m_sessionId, "", (Form)this);
        }

        private void FillTechnologyCombo(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            // A failed reply exits the whole application, not just this dialog.
            if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                Application.Exit();
            }

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(strResponse);
            cmbTechnology.SetMaxDisplayedItemsBeforeScroll(18);
            clsBaseApptierWizard.Fill(xml, cmbTechnology);
            cmbTechnology.Focus();
        }

        private void clearAllCombos()
        {
            cmbApptier.Items.Clear();
            cmbEnvironment.Items.Clear();
            cmbTechnology.Items.Clear();
        }

        private void cmbTechnology_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The ADDSDK entry is not a technology: OK stays disabled until a real one is chosen,
            // and sendEnvironmentRequest re-enables it.
            if (cmbTechnology.Value == "ADDSDK")
            {
                btnOk.Enabled = false;
                openAddNewTechnologyDialog();
            }
            else
            {
                sendEnvironmentRequest();
            }
        }

        private void sendEnvironmentRequest()
        {
            // Skips the request when the selection is cleared, as openAddNewTechnologyDialog does
            // when it resets the index to -1.
            if (cmbTechnology.SelectedIndex != -1)
            {
                btnOk.Enabled = true;
                DisplayCommunicationInProgress(true);
                Request req = new Request("setup-get-environments");
                req.AddParameter(cmbTechnology);
                m_requestor.SendProgressRequest(req.GetData(), true,
                    new com.precise.shared.clsRequest.clsRequest.RequestCallback(FillEnvCombo), m_sessionId, "", (Form)this);
            }
        }

        private void FillEnvCombo(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            // A failed reply leaves the environment combo as it was.
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument xml = new XmlDocument();
                xml.LoadXml(strResponse);
                clsBaseApptierWizard.Fill(xml, cmbEnvironment);
            }
        }

        private void cmbEnvironment_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A cleared environment selection sends nothing.
            if (cmbEnvironment.SelectedIndex != -1)
            {
                sendApptierRequest();
            }
        }

        private void sendApptierRequest()
        {
            DisplayCommunicationInProgress(true);
            Request req = new Request("setup-get-apptiers");
            req.AddParameter(cmbEnvironment);
            req.AddParameter(cmbTechnology);
            m_requestor.SendProgressRequest(req.GetData(), true,
                new com.precise.shared.clsRequest.clsRequest.RequestCallback(fillApptierCombo), m_sessionId, "", (Form)this);
        }

        private void fillApptierCombo(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument xml = new XmlDocument();
                xml.LoadXml(strResponse);
                clsBaseApptierWizard.Fill(xml, cmbApptier);
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The static fields are set before the server answers, so they hold these choices even
            // if the start request fails.
            if (m_validation.Validate())
            {
                clsBaseApptierWizard.m_technolgy = cmbTechnology.Value;
                clsBaseApptierWizard.m_tier = cmbApptier.Value;
                clsBaseApptierWizard.m_environment = cmbEnvironment.Value;

                SetupRequest req = SetupRequest.GetStartInstallerRequest(SetupRequest.SetupMode.INSTALL, cmbTechnology.Value);
                req.AddParameter(cmbEnvironment);
                req.AddParameter(cmbApptier);
                req.AddRequiredField("agent-type");
                clsBaseApptierWizard.m_environment = cmbEnvironment.Value;

                // Blocks any OK close until startInstallCallBack has a successful reply.
                blnClose = false;
                DisplayCommunicationInProgress(true);
                m_requestor.SendProgressRequest(req.GetData(), true,
                    new com.precise.shared.clsRequest.clsRequest.RequestCallback(startInstallCallBack), m_sessionId, "", (Form)this);
            }
            else
            {
                // With blnClose false, setting DialogResult to OK starts a close that FormClosing
                // cancels, so the dialog stays open.
                blnClose = false;
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// On a failed reply the dialog stays open with blnClose still false, so only a close with
        /// another result ends it.
        /// </summary>
        private void startInstallCallBack(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                m_technology = cmbTechnology.Value;
                // The selected item's XML must have an AGENT_TYPE node; a non-empty value is kept,
                // together with the display text, for SdkAgentType and SDKTechologyDisplay, while
                // an empty one leaves both as they were.
                string agentType = ((clsListItem)cmbTechnology.SelectedItem).XmlItem.SelectSingleNode("AGENT_TYPE").InnerText;
                if (agentType != "")
                {
                    m_sdkAgentType = agentType;
                    strSDKTechDis = ((clsListItem)cmbTechnology.SelectedItem).XmlItem.SelectSingleNode("technology-code-display").InnerText;
                }
                blnClose = true;
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Holds the constructor's technology until a start request succeeds, then the chosen
        /// technology code.
        /// </summary>
        public string Techology
        {
            get { return m_technology; }
        }

        public string SdkAgentType
        {
            get { return m_sdkAgentType; }
        }

        public string SDKTechologyDisplay
        {
            get { return strSDKTechDis; }
        }

        private void dlgNewInstanceDefinition_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK && !blnClose)
            {
                e.Cancel = true;
            }
        }

        private void openAddNewTechnologyDialog()
        {
            // Uses progReqSDK so the add-technology requests go to the "in-sdk" service.
            dlgAddNewTechnology dlg = new dlgAddNewTechnology(progReqSDK, m_sessionId, strServerURL);
            dlg.StartPosition = FormStartPosition.Manual;
            dlg.Location = Locator.Center(this, dlg);
            dlg.ShowDialog();
            DialogResult result = dlg.DialogResult;
            dlg.Dispose();

            // Clears the ADDSDK selection whatever the outcome; sendEnvironmentRequest sends
            // nothing for index -1.
            cmbTechnology.SelectedIndex = -1;
            if (result == DialogResult.OK)
            {
                // After a technology was added, all three combos are emptied and the technology
                // list is reloaded from the server.
                clearAllCombos();
                sendGetTechnologiesRequest();
            }
        }
    }
}

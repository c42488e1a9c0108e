/*
 * Shows the advanced settings dialog for the J2EE tier wizard, which holds a network option with a
 * list of ports and an option to reuse another instance's configuration. On load, the controls are
 * filled from the XML in strAdvancedResponse, and the previously selected tab is restored.
 * Pressing OK checks the current tab and the port list, then sends an "apptier-advanced-ok"
 * request with the control values through the wizard's progress request. The dialog closes with OK
 * only when the callback sees RESPONSE_OK. Leaving a tab is cancelled while that tab is invalid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared.apptierBase;
using com.precise.shared.BaseControls;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.message;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;


namespace com.precise.apptiers.j2ee
{
    public partial class dlgAdvanced : clsBaseApptierAdvancedDialog
    {
        public const string NETWORK = "install-network";
        public const string NETWORK_PORTS = "network-ports";
        public const string J2EE_IS_SHARED_CONFIGURATION = "j2ee-use-shared-configuration";
        public const string J2EE_SHARED_CONFIGURATION_INSTANCE = "j2ee-shared-configuration-instance-id";

        private PreciseTabPage tabNetwork;
        private PreciseLabel label1;
        public PreciseCheckbox chkNetwork;

        private Panel panel2;
        private PreciseButton btnRemove;
        private PreciseButton btnAddTxt;
        private PreciseLabel lbl2624;
        private PreciseListView lvSelectedPorts;
        private ColumnHeader colSelectedPorts;
        private PreciseTextBox txtPort;
        private PreciseTabPage tabSharedConfiguration;
        public PreciseCheckbox chkUseOtherConfiguration;
        private PreciseLabel label2;
        private PreciseLabel label6;
        public PreciseCombo cmbInstances;
        /// <summary>
        /// XML response that should be set before Load; when it is null or empty, the controls keep
        /// their designer defaults.
        /// </summary>
        public string strAdvancedResponse;

        /// <summary>
        /// Taken from the wizard in the Load handler, so btnOk_Click relies on the dialog having
        /// loaded first.
        /// </summary>
        private clsProgressRequest progReq;

        public dlgAdvanced(clsBaseApptierWizard Wizard , string sessionId) : base(GeneralTab.GeneralTabMode.WITHOUT_FOCAL, Wizard)
        {
            InitializeComponent();
            this.lvSelectedPorts.SetupName = NETWORK_PORTS;
            this.chkNetwork.SetupName = NETWORK;
            this.chkUseOtherConfiguration.SetupName = J2EE_IS_SHARED_CONFIGURATION;
            this.cmbInstances.SetupName = J2EE_SHARED_CONFIGURATION_INSTANCE;
            cmbInstances.UseDisplayExtention = true;

            clsResource.TranslateControls(Controls);
            Text = clsResource.GetRes("117Title");
            // With DialogResult None, pressing OK does not close the dialog; only
            // SetAdvancedOK_CBF sets OK, after the request succeeds.
            btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            
            btnAddTxt.Text = "";
            btnAddTxt.SetImagePrefix("right_");
            txtPort.TextChanged += new EventHandler(txtPort_TextChanged);
            // The pattern admits whole numbers from 1 to 65535 without leading zeros. For example,
            // 8080 matches the four-digit branch, while 65536 fails because 6553 must be followed
            // by a digit from 0 to 5.
            txtPort.SetMaskRegularExpression(@"^(6553[0-5]|655[0-2]\d|65[0-4]\d\d|6[0-4]\d{3}|[1-5]\d{4}|[1-9]\d{0,3}|1)$");
        }

        void txtPort_TextChanged(object sender, EventArgs e)
        {
            // Add stays clickable only while the box holds text; this handler is wired here rather
            // than in the designer.
            btnAddTxt.Enabled = txtPort.Text != "";
        }

        private void dlgAdvanced_Load(object sender, EventArgs e)
        {
            progReq = Wizard.ProgressRequest;
            initHelpParams(Wizard.strSrcFilesPath , "JE_advanced");
            FillElements();
        }

        private void FillElements()
        {
            if (strAdvancedResponse != null && strAdvancedResponse != "")
            {
                XmlDocument XmlResponseDoc = new XmlDocument();                
                XmlResponseDoc.LoadXml (strAdvancedResponse);
                getGeneralTab().Fill(XmlResponseDoc);
                clsBaseApptierWizard.Fill(XmlResponseDoc, chkNetwork);
                clsBaseApptierWizard.Fill(XmlResponseDoc, lvSelectedPorts, clsBaseApptierWizard.ListType.STRING, "port");
                clsBaseApptierWizard.Fill(XmlResponseDoc, cmbInstances);
                clsBaseApptierWizard.Fill(XmlResponseDoc, chkUseOtherConfiguration);
                // The combo and port panel take their enabled state from the loaded checkboxes,
                // the same way their CheckedChanged handlers set it.
                cmbInstances.Enabled = this.chkUseOtherConfiguration.Checked;

                panel2.Enabled = chkNetwork.Checked;
            }
            
            // SelectedIndex is inherited, and -1 leaves the tab control on its default tab.
            if (SelectedIndex != -1)
                AdvancedTab.SelectedIndex = SelectedIndex;
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection LstItems = lvSelectedPorts.SelectedItems;
            foreach (ListViewItem item in LstItems)
            {
                lvSelectedPorts.Items.Remove(item);
            }
        }

        /// <summary>
        /// Duplicates are detected by exact text comparison. Adding 80 when 80 is already listed
        /// returns early, leaving the typed text and an enabled button.
        /// </summary>
        private void btnAddTxt_Click(object sender, EventArgs e)
        {
            //Return in case that value is exsit
            foreach (ListViewItem item in lvSelectedPorts.Items)
            {
                if (item.Text == txtPort.Text)
                    return;
            }
            //Add value if wasn't exists
            lvSelectedPorts.Items.Add(txtPort.Text);
            // Clearing the text prepares the box for the next port, and Add is disabled until
            // something new is typed.
            txtPort.Text = "";
            btnAddTxt.Enabled = false;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            //if Tabs are not Valid on close ==> Return
            if (!isScreenValid(AdvancedTab.SelectedTab.Name))
                return;

            if (CheckFields())
            {   
                DisplayCommunicationInProgress(true);
                SetupRequest request = new SetupRequest("apptier-advanced-ok");
                request.SetPopup(SetupRequest.PopupType.OK);

                request.AddParameter(chkNetwork);
                request.AddParameter(chkUseOtherConfiguration);
                request.AddParameter(cmbInstances);
                // Each port is sent under "port", the same name FillElements uses to read the list
                // back.
                request.AddParameterComplex(lvSelectedPorts, "port");
                getGeneralTab().UpdateSetRequest(request);
                
                // The reply is handled by SetAdvancedOK_CBF, which decides whether the dialog
                // closes.
                progReq.SendProgressRequest (request.GetData () , true , new com.precise.shared.clsRequest.clsRequest.RequestCallback(SetAdvancedOK_CBF), Wizard.SessionID,"",this);
            }
        }

        
        private bool CheckFields()
        {
            // Enabling network with an empty port list shows error 36407 and stops the request
            // from being sent.
            if (chkNetwork.Checked && lvSelectedPorts.Items.Count == 0)
            {
                String strMessage = clsResource.GetRes("36407");
                String title = "36407";
                String btnLable = clsResource.GetRes("OK");
                ListView BottonList = new ListView();
                BottonList.Items.Add(btnLable, "Ok");
                clsMessage message = new clsMessage();
                message.Show(strMessage, title, BottonList, MessageBoxExIcon.Error, this);
                return false;
            }

            return true;
        }


        private void SetAdvancedOK_CBF(string strResponse)
        {
            // The progress display is cleared for every reply. On any state other than
            // RESPONSE_OK, the dialog stays open for another try.
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState reponse = clsProgressRequest.CheckResponse(strResponse);

            if (reponse == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        void lvSelectedPorts_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnRemove.Enabled = lvSelectedPorts.SelectedItems.Count > 0;
        }

        private void chkNetwork_CheckedChanged(object sender, EventArgs e)
        {
            panel2.Enabled = chkNetwork.Checked;
        }

        private void AdvancedTab_Deselecting(object sender, TabControlCancelEventArgs e)
        {
            // e.TabPage is the tab being left, so an invalid tab keeps the focus.
            if (!isScreenValid(e.TabPage.Name))
                e.Cancel = true;
        }

        private void chkUserOtherConfiguration_CheckedChanged(object sender, EventArgs e)
        {
            this.cmbInstances.Enabled = this.chkUseOtherConfiguration.Checked;
        }

    }
}

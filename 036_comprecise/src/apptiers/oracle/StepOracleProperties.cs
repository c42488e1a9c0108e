/*
 * Collects an Oracle instance's settings (server, SID, home directory, version, port, DBA user,
 * password and connect-as mode) by sending setup requests through Wizard.ProgressRequest and
 * filling the controls from the XML responses. When the step is shown with ReloadStep set, it
 * either loads the existing values with an edit request or lists servers and options for a new
 * instance. Picking a server asks for its SIDs and keeps that response in ddDetectedInstance.
 * Picking a SID then takes its home directory and version from that document and asks for its
 * ports. OnNext validates, sends the instance data and advances only from the callback after an OK
 * response; every request turns the progress display on, and every callback turns it off before
 * checking the response.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using com.precise.shared;
using com.precise.shared.BaseControls;
using com.precise.shared.progressRequest;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.apptierBase;
using com.precise.shared.resource;
using com.precise.shared.clsRequest;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.I3BrowserDialog;

namespace com.precise.apptiers.oracle
{
    /// <summary>
    /// The step which collects the Oracle instance properties
    /// </summary>
    public partial class StepOracleProperties : BaseApptierStep
    {	
		public const string STEP_NAME = "StepOracleProperties";
        /// <summary>
        /// Holds the controls that OnNext checks; cmbServers is registered as required with its own
        /// message, the others with SetControl's defaults.
        /// </summary>
        private PreciseValidation m_validation;
		/// <summary>
		/// Public copy of the raw "apptier-set-instance-data" response, assigned only after that
		/// response checks as OK.
		/// </summary>
		public string strDetectedI3UsersResponse = "";
		/// <summary>
		/// Gates the SID request on server selection changes; nothing in this class sets it to
		/// false, so every selection change sends a request.
		/// </summary>
		private bool bSendGetSIDRequest = true;
        #region GUI Elements Declaration

        private PreciseCombo cmbServers;
        private PreciseCombo cmbVersions;
        private PreciseCombo cmbSID;
        private PreciseTextBox txtUser;
        private PreciseCombo cmbConnectAs;
        private PreciseTextBox txtPassword;
        private PreciseLabel lbl2622;
        private PreciseLabel lbl2626;
        private PreciseLabel lbl2625;
        private PreciseLabel lbl2624;
        private PreciseLabel lbl2623;
        private PreciseLabel lblDbaDesc;
        private PreciseLabel lbl2628;
        private PreciseLabel lbl2629;
        private PreciseLabel lbl2631;
        private PreciseTextBox txtHomeDir;
        private PreciseButton btnBrowseOracleHome;
        private PreciseCombo cmbPort;
        private PreciseButton btnAdd;
        #endregion
        #region Init Functions
		public StepOracleProperties(APM_BaseWizard myWizard) : base (myWizard)
		{
            InitializeComponent();


            // Clears the designer's placeholder; the real text comes from the DBA_DESC element
            // through FillLabel in either load callback.
            lblDbaDesc.Text = "";

            m_validation = new PreciseValidation();
            m_validation.SetControl(cmbServers, true, clsResource.GetRes("APPLICATIONS_10097"));

            // Each SetupName is the XML element name used by AddParameter, AddRequiredField, Fill
            // and the XPath in cmbSID_SelectedIndexChanged, so changing one breaks both the
            // request and the lookup.
            cmbConnectAs.SetupName = "oracle-connect-as";
            cmbVersions.SetupName = "oracle-version";
            cmbVersions.UseDisplayExtention= true;
            txtUser.SetupName = "oracle-dba-user";
            txtHomeDir.SetupName = "oracle-home";
            cmbPort.SetupName = "oracle-port";
            cmbServers.SetupName = "collector-server-machine-name";
            cmbSID.SetupName = "instance-name";
            txtPassword.SetupName = "oracle-dba-encrypted-password";
			txtPassword.IsPassword = true;

			// Accepts 1 to 65535 with no leading zeros: "65535" matches the first branch, while
			// "65536", "0" and "080" match no branch.
			cmbPort.SetMaskRegularExpression( "^(6553[0-5]|655[0-2]\\d|65[0-4]\\d\\d|6[0-4]\\d{3}|[1-5]\\d{4}|[1-9]\\d{0,3}|1)$" );

            m_validation.SetControl(txtHomeDir);
            m_validation.SetControl(txtPassword);
            m_validation.SetControl(txtUser);
            m_validation.SetControl(cmbPort);
            m_validation.SetControl(cmbConnectAs);
			m_validation.SetControl(cmbSID);
			m_validation.SetControl(cmbVersions);

		}
		#endregion
		#region properties
		private const string CONNECTAS_SYSDBA = "SYSDBA";
        private const string CONNECTAS_NORMAL = "Normal";
        /// <summary>
        /// Element name for the DBA description text, requested as a bare field because no control
        /// carries it.
        /// </summary>
        private const string DBA_DESC = "oracle-dba-user-text";

        /// <summary>
        /// SID detection response for the selected server; it is replaced on each server change and
        /// is null until the first OK response.
        /// </summary>
        private XmlDocument ddDetectedInstance;
        /// <summary>
        /// Instance id taken from Wizard.EntityId on reload and sent with the edit request.
        /// </summary>
        private string strInstanceID;
		#endregion


		private void StepOracleProperties_ShowingStep(object sender, ShowStepEventArgs e)
		{
            LblTextDesc.Visible = false;
			Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PROPERTIES);
			// The load runs once per reload; ReloadStep is cleared before any request goes out, so
			// showing the step again does not resend.
			if (ReloadStep)
			{
                clsResource.TranslateControls(Controls);
                ReloadStep = false;
                // Must be set before SendEditRequest, which reads it.
                strInstanceID = Wizard.EntityId;
                
                if (Wizard.isEdit())
                {
                    SendEditRequest();
                }
                else
                {
                    // Locks server-dependent inputs for a new instance; FillInstanceCombo enables
                    // port, home directory and browse again once a server's SIDs arrive.
                    Wizard.EnableControls(false, cmbConnectAs, cmbServers, cmbPort, txtHomeDir,btnBrowseOracleHome ,cmbSID,cmbVersions);   
                    GetCombosResponse();
                }
			}
		}

        public override void OnNext()
        {
            // On failed validation nothing is sent and the step does not move.
            if (m_validation.Validate())
            {
                StepOraclei3User oraclei3UserStep = (StepOraclei3User)Wizard.GetStep("StepOraclei3User");
                SetupRequest setInstanceData = new SetupRequest("apptier-set-instance-data");
                setInstanceData.AddParameter(this.cmbSID);
                setInstanceData.AddParameter(this.txtHomeDir);
                setInstanceData.AddParameter(this.cmbVersions);
                setInstanceData.AddParameter(this.cmbPort);
                setInstanceData.AddParameter(this.txtUser);
                setInstanceData.AddParameter(this.txtPassword);
                setInstanceData.AddParameter(this.cmbConnectAs);
                
                // Asks for the next step's user fields too, so the saved response carries its
                // data.
                setInstanceData.AddRequiredField(oraclei3UserStep.rbNewUser);
                setInstanceData.AddRequiredField(oraclei3UserStep.txtUserName);
                setInstanceData.AddRequiredField("oracle-i3-user");
                setInstanceData.AddRequiredField("oracle-i3-encrypted-password");

                
                DisplayCommunicationInProgress(true);

                // The step is not advanced here; SetInstanceDataCallBackFunc does that after the
                // response checks OK.
                Wizard.ProgressRequest.SendProgressRequest(setInstanceData.GetData(), true,
                                                            new clsRequest.RequestCallback(SetInstanceDataCallBackFunc),
                                                            Wizard.SessionID,
                                                            "", Wizard);
                //if "apptier-set-instance-data" returns valid response -then do next
                
            }
        }


        private void SetInstanceDataCallBackFunc(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState _state = new clsProgressRequest.ResponseState();

            _state = clsProgressRequest.CheckResponse(strResponse);

            // A non-OK response leaves the wizard on this step and keeps
            // strDetectedI3UsersResponse unchanged.
            if (_state != clsProgressRequest.ResponseState.RESPONSE_OK) //if bad response do nothing
                return;

            strDetectedI3UsersResponse = strResponse; //if good response save the data
			// Makes StepOraclei3User reload on its next show so it picks up the new response.
			Wizard.GetStep("StepOraclei3User").ReloadStep = true;
            base.OnNext();//and next

        }

		private void GetCombosResponse()
		{
			// New-instance load: asks for the current credentials, the server list, versions,
			// connect-as options and the DBA description; port, home directory and SID come later
			// from the server and SID selections.
			SetupRequest getCombos = new SetupRequest("apptier-get-servers");
            getCombos.AddRequiredField(txtUser);
            getCombos.AddRequiredField(txtPassword);
            getCombos.AddRequiredField(cmbServers);
            getCombos.AddRequiredField(cmbVersions);
            getCombos.AddRequiredField(cmbConnectAs);
            getCombos.AddRequiredField(DBA_DESC);


			DisplayCommunicationInProgress(true);

			Wizard.ProgressRequest.SendProgressRequest(getCombos.GetData(), true, 
										new clsRequest.RequestCallback(FillServersCombo),
										Wizard.SessionID,
										"", Wizard);
		}

		private void SendEditRequest()
		{
			// Edit load: sends the instance id in EDIT mode and asks for every field except the
			// SID.
			SetupRequest getCombos = new SetupRequest("apptier-edit");

			getCombos.AddParameter("instance-id", strInstanceID);
			getCombos.AddParameterSetupMode(SetupRequest.SetupMode.EDIT);
			getCombos.AddRequiredField(cmbServers);
			getCombos.AddRequiredField(txtHomeDir);
			getCombos.AddRequiredField(cmbVersions);
            getCombos.AddRequiredField(cmbPort);
            getCombos.AddRequiredField(txtUser);
            getCombos.AddRequiredField(txtPassword);
            getCombos.AddRequiredField(cmbConnectAs);
            getCombos.AddRequiredField(DBA_DESC);

			DisplayCommunicationInProgress(true);

            Wizard.ProgressRequest.SendProgressRequest(getCombos.GetData(), true,
										new clsRequest.RequestCallback(EditCallback),
										Wizard.SessionID,
										"", Wizard);
		}

		
		private void EditCallback(string strResponse)
		{
			DisplayCommunicationInProgress(false);
			clsProgressRequest.ResponseState _state = new clsProgressRequest.ResponseState();

			_state = clsProgressRequest.CheckResponse(strResponse);

			if(_state != clsProgressRequest.ResponseState.RESPONSE_OK)
				return;

            XmlDocument ddFile = new XmlDocument();
			ddFile.LoadXml(strResponse);

            clsBaseApptierWizard.Fill(ddFile, cmbConnectAs);
            clsBaseApptierWizard.Fill(ddFile, cmbVersions);
            clsBaseApptierWizard.Fill(ddFile, txtUser);
            clsBaseApptierWizard.Fill(ddFile, txtPassword);
            clsBaseApptierWizard.Fill(ddFile, txtHomeDir);
            clsBaseApptierWizard.Fill(ddFile, cmbPort);
            // The browse button follows whatever enabled state Fill gave the home directory box.
            btnBrowseOracleHome.Enabled = txtHomeDir.Enabled;

			// When the response has an "enabled" child under the port element, only the exact text
			// "true" enables cmbPort; without that node the port keeps its state.
			if(ddFile.SelectSingleNode("//" + cmbPort.SetupName + "/enabled") != null)
			{
				cmbPort.Enabled = (ddFile.SelectSingleNode("//" + cmbPort.SetupName + "/enabled").InnerText == "true");
			}


			clsBaseApptierWizard.Fill(ddFile, cmbServers);
            // The add-server button is filled from the server element, not from an element of its
            // own.
            clsBaseApptierWizard.Fill(ddFile, btnAdd, cmbServers.SetupName);

            clsBaseApptierWizard.FillLabel(ddFile, lblDbaDesc,DBA_DESC);
		}


        private void FillServersCombo(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState _state = new clsProgressRequest.ResponseState();

            _state = clsProgressRequest.CheckResponse(strResponse);

            if (_state != clsProgressRequest.ResponseState.RESPONSE_OK)
                return;

            XmlDocument ddFile = new XmlDocument();
            ddFile.LoadXml(strResponse);

            clsBaseApptierWizard.Fill(ddFile, cmbConnectAs);
            clsBaseApptierWizard.Fill(ddFile, cmbVersions);


            clsBaseApptierWizard.Fill(ddFile, cmbServers);
            clsBaseApptierWizard.Fill(ddFile, txtUser);
            clsBaseApptierWizard.Fill(ddFile, txtPassword);
            clsBaseApptierWizard.Fill(ddFile, btnAdd, cmbServers.SetupName);

            clsBaseApptierWizard.FillLabel(ddFile, lblDbaDesc, DBA_DESC);
            // Falls back to SYSDBA when the response selected no connect-as item.
            if (this.cmbConnectAs.SelectedIndex == -1)
            {
                cmbConnectAs.Text = CONNECTAS_SYSDBA;
            }

        }

        private void cmbServers_SelectedIndexChanged(object sender, EventArgs e)
        {
			if (bSendGetSIDRequest)
			{
				GetOracleSID();
			}
        }



        private void GetOracleSID()
        {
            SetupRequest getDir = new SetupRequest("apptier-set-server");
            getDir.AddParameter(cmbServers);
            // Sends the chosen server and asks for its SIDs; this request alone also passes
            // DetectingInProgress as a progress callback.
            getDir.AddRequiredField(cmbSID);

            DisplayCommunicationInProgress(true);

            Wizard.ProgressRequest.SendProgressRequest(getDir.GetData(), true,
                                        new clsRequest.RequestCallback(FillInstanceCombo),
                                        Wizard.SessionID,
                                        "", Wizard,
                                        new clsProgressRequest.ProgressRequestCallback(DetectingInProgress));
        }

        private void GetOraclePort()
        {
            SetupRequest getDir = new SetupRequest("apptier-get-instance-ports");
            getDir.AddParameter(cmbSID);
            // Ports are requested for the SID text, whether it was picked or typed.
            getDir.AddRequiredField(cmbPort);

            DisplayCommunicationInProgress(true);

            Wizard.ProgressRequest.SendProgressRequest(getDir.GetData(), true,
                                        new clsRequest.RequestCallback(FillPortCombo),
                                        Wizard.SessionID,
                                        "", Wizard);
        }


        private void FillInstanceCombo(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState _state = new clsProgressRequest.ResponseState();

            _state = clsProgressRequest.CheckResponse(strResponse);

            if (_state != clsProgressRequest.ResponseState.RESPONSE_OK)
                return;

            ddDetectedInstance = new XmlDocument();
            ddDetectedInstance.LoadXml(strResponse);

            // Clears the previous server's SID, port, home directory and version so none of them
            // carry over to the new server.
            cmbSID.Text = "";
            cmbPort.Text = "";
            txtHomeDir.Text = "";
            cmbVersions.SelectedIndex = -1;

            // Port and home directory become editable by hand once detection answers.
            Wizard.EnableControls(true, cmbPort, txtHomeDir, btnBrowseOracleHome);

            clsBaseApptierWizard.Fill(ddDetectedInstance, cmbSID);
        }

        private void FillPortCombo(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState _state = new clsProgressRequest.ResponseState();

            _state = clsProgressRequest.CheckResponse(strResponse);

            if (_state != clsProgressRequest.ResponseState.RESPONSE_OK)
                return;

            XmlDocument ddFile = new XmlDocument();
            ddFile.LoadXml(strResponse);
            clsBaseApptierWizard.Fill(ddFile, cmbPort);
        }

        private void cmbSID_SelectedIndexChanged(object sender, EventArgs e)
        {
			// With SetupName "instance-name" and text "ORCL" this reads
			// "//instance-name/detected/rowset/row[instance-name='ORCL']".
			string nodeStr = "//" + cmbSID.SetupName + "/detected/rowset/row[" + cmbSID.SetupName + "='" + cmbSID.Text +"']";
			XmlNode currNode = ddDetectedInstance.SelectSingleNode(nodeStr);

			// A SID that matches no detected row changes nothing and sends no port request.
			if(currNode == null)
				return;
			

            // The home directory is overwritten only when the row carries that element.
            if (currNode.SelectSingleNode(txtHomeDir.SetupName) != null) txtHomeDir.Text = currNode.SelectSingleNode(txtHomeDir.SetupName).InnerText;
			// Clears the old version first, then selects the version value from the row.
			cmbVersions.SelectedIndex = -1;
			clsBaseApptierWizard.SelectComboByValue(cmbVersions, currNode.SelectSingleNode(cmbVersions.SetupName).InnerText);
			// Runs after home directory and version are set, so FillPortCombo only has to fill the
			// port.
			GetOraclePort();
		}

       

        private void cmbConnectAs_SelectedIndexChanged(object sender, EventArgs e)
        {
            // "Normal" forces the user to SYS and locks it; any other text unlocks the box but
            // leaves its current text.
            if (cmbConnectAs.Text == CONNECTAS_NORMAL)
            {
                txtUser.Text = "SYS";
                txtUser.Enabled = false;
            }
            else
                txtUser.Enabled = true;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // After the add-server dialog returns OK, the full load runs again so the server list
            // is refreshed.
            DialogResult ddResult = BaseAppTierWizard.addServerWizardWrapper(Wizard, null, cmbServers);
            if (ddResult == DialogResult.OK)
            {
                this.GetCombosResponse();
            }

        }

        private void btnBrowseOracleHome_Click(object sender, EventArgs e)
        {
            // Opens the remote folder browser on the selected server, starting at the current home
            // directory, and writes its Result back to txtHomeDir.
            int proxy = BaseAppTierWizard.getProxyId(Wizard.ProgressRequest, Wizard.SessionID, Wizard);
            BrowserDialog brw = new BrowserDialog(Wizard);
            brw.ConnectToBA(proxy, cmbServers.Text, Wizard.ProgressRequest.StrOpenConnection, txtHomeDir.Text, false, "");
            brw.ShowDialog();
            txtHomeDir.Text = brw.Result;
            
        }
        public string getServerName()
        {
            // Returns the combo's displayed text.
            return this.cmbServers.Text;
        }
    }
}

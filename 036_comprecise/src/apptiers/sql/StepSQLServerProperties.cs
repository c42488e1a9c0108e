/*
 * Wizard step that collects the SQL Server instance, collector server, SQL authentication and OS
 * credentials for an app tier, and checks them with the server through asynchronous setup
 * requests. When shown with ReloadStep set, it loads values into the controls through FillScreen,
 * by entity id in edit mode and otherwise from the server's defaults. Next and Advanced first
 * validate the screen, set m_isNext or m_isAdvanced, and start a chain: an optional
 * listener-credential lookup, a check-os-required request, then an apptier-verify-instance request
 * whose callback either advances the wizard or opens the advanced dialog. Changing the collector
 * or the authentication method runs the same check-os-required request with no pending action.
 * Each request turns on a progress state that its callback turns off, and the OS credentials sent
 * come either from the text boxes or from stored listener credentials, depending on the checkbox.
 */
namespace com.precise.apptiers.sql
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml;
    using com.precise.shared;
    using com.precise.shared.BaseControls;
    using com.precise.shared.apptierBase;
    using com.precise.shared.clsRequest;
    using com.precise.shared.encryption;
    using com.precise.shared.message;
    using System.Drawing.Drawing2D;
    using com.precise.shared.progressRequest;
    using com.precise.shared.utils;
    using com.precise.shared.I3BaseApptierWizard;
    using com.precise.shared.resource;

    public class StepSQLServerProperties : BaseApptierStep
    {
        public const string STEP_NAME = "StepSQLServerProperties";
        /// <summary>
        /// Advanced dialog tab that was open when the dialog last closed; -1 until the dialog has
        /// closed once, and reapplied each time the dialog opens.
        /// </summary>
        private int iSelectedTab = -1;
        /// <summary>
        /// When true, opening the collector drop-down fetches the server list first; the fetch
        /// callback sets it false so that the reopened list is let through, and that open sets it
        /// back to true.
        /// </summary>
        private bool bSendMonitorRequest = true;
        private PreciseValidation m_validation;
        /// <summary>
        /// Pending-action flags set by OnNext and btnAdvance_Click; SendOsRequiredCallback reads
        /// them to decide whether to send the verify-instance request, and validation failures
        /// clear them.
        /// </summary>
        private bool m_isNext = false;
        private bool m_isAdvanced = false;
        /// <summary>
        /// Mirrors the listener-credentials checkbox: set in use_listener_cred_ and reset by a
        /// failed IsScreenValid.
        /// </summary>
        private bool m_useLsnr = false;
        /// <summary>
        /// True while the authentication combo value is "nt" (compared in lower case); starts true.
        /// </summary>
        private bool m_isNt = true;
        /// <summary>
        /// Listener credentials stored by SendListenerCredCB: the user, the password (kept
        /// encrypted until a request is built), the domain, and the mode "user" or "local".
        /// </summary>
        private string m_lsnrUsername;
        private string m_lsnrPasswordEncrypted;
        private string m_lsnrDomain;
        private string m_lsnrMode;
        /// <summary>
        /// Suffix of the check-os-required request name; for example "next" gives
        /// "check-os-required-next". It is stored because the listener lookup callback resumes the
        /// chain later.
        /// </summary>
        private string m_reqId;
        /// <summary>
        /// Built anew for each open in SendAdvancedOpenRequest and disposed in
        /// AdvancedOpenCallBack.
        /// </summary>
        private frmAdvance m_advanced;
        public bool Use_Listener_Cred = false;
        private PreciseLabel lbl3202;
        private PreciseCombo cmbInstance;
        private PreciseLabel lbl3245;
        private PreciseCombo cmbCollectorServer;
        private PreciseCombo cmbConnectUsing;
        private PreciseLabel lbl3224;
        private PreciseLabel lbl3225;
        private PreciseLabel lbl3228;
        private PreciseTextBox txtLogin;
        private PreciseTextBox txtPassword;
        private PreciseButton btnAdvance;
        private PreciseLabel lbl3223;
        private PreciseLabel lbl3229;
        private PreciseButton btnAdd;
        private PreciseTextBox txtOsPassword;
        private PreciseTextBox txtOsDomain;
        private PreciseLabel labelDomain;
        private PreciseLabel labelPassword;
        private PreciseTextBox txtOsUser;
        private PreciseLabel labelUser;
        private PreciseLabel label1;
        private PreciseLabel useListenerCred;
        private PreciseCheckbox sqlcheck;
        private Panel panelOs;
        private PreciseLabel lbl3246;
        private Panel panelCollector;
        private IContainer components = null;

        public StepSQLServerProperties(com.precise.shared.i3WizardFramework.APM_BaseWizard myWizard)
            : base(myWizard)
        {
            this.InitializeComponent();
            this.cmbInstance.AutoFilter = false;
            // SetupName is the key each control is sent under and filled from; the listener
            // branches below also pass these names directly with their own values.
            this.txtLogin.SetupName = "sqlserver-i3-user";
            this.cmbInstance.SetupName = "instance-name";
            this.cmbCollectorServer.SetupName = "collector-server-machine-name";
            this.cmbConnectUsing.SetupName = "sqlserver-authentication";
            this.cmbConnectUsing.UseDisplayExtention = true;
            this.txtPassword.SetupName = "sqlserver-i3-encrypted-password";
            this.txtPassword.IsPassword = true;
            this.txtOsDomain.SetupName = "os-domain";
            this.txtOsPassword.SetupName = "os-encrypted-password";
            this.txtOsPassword.IsPassword = true;
            this.txtOsUser.SetupName = "os-user";
            // Hooked here rather than in InitializeComponent; outside edit mode a new selection
            // reruns the OS-required check with id "server-change".
            this.cmbCollectorServer.SelectedIndexChanged += new EventHandler(this.cmbCollectorServer_OnChange);


            clsResource.TranslateControls(Controls);            
            this.m_validation = new PreciseValidation();
            this.NextStep = "StepSummary";
            // Instance, collector and SQL login are always validated; IsScreenValid adds or
            // removes the three OS fields on each call.
            this.m_validation.SetControl(this.cmbInstance);
            this.m_validation.SetControl(this.cmbCollectorServer);
            this.m_validation.SetControl(this.txtLogin);
        }
        /// <summary>
        /// Check OS Required...
        /// </summary>
        private void cmbCollectorServer_OnChange(object sender, EventArgs e)
        {
            // In edit mode a collector change sends nothing.
            if (Wizard.isEdit())
            {
            }
            else
            {
                SendOsRequired("server-change");
            }
            
        }

        /// <summary>
        /// Runs each time the step is shown. The server request is sent only when ReloadStep is
        /// set, and the flag is cleared first so that later shows keep what the user typed.
        /// </summary>
        private void StepSQLServerProperties_ShowingStep(object sender, com.precise.shared.i3WizardFramework.ShowStepEventArgs e)
        {
            // selecting 4500 (sqlserver) so that left bar is set
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PROPERTIES);

            //Hide the text desc. because we want to replace it with the instructions.
            this.LblTextDesc.Visible = false;

            if (ReloadStep)
            {
                ReloadStep = false;
                // Edit mode loads the saved tier by entity id; otherwise the server supplies the
                // collector, instance and authentication values.
                if (Wizard.isEdit())
                {
                    SendEditRequest();
                }
                else
                {
                    SendApptierPropertiesRequest();
                }
            }
        }

        /// <summary>
        /// Asks for the stored values of seven fields: collector, instance, authentication, SQL
        /// login and the three OS fields. The SQL password is not among them.
        /// </summary>
        private void SendEditRequest()
        {
            this.DisplayCommunicationInProgress(true);

            SetupRequest request = new SetupRequest("apptier-edit");
            request.AddParameter("instance-id", Wizard.EntityId);
            request.AddParameterSetupMode(SetupRequest.SetupMode.EDIT);
            request.AddRequiredField(this.cmbCollectorServer);
            request.AddRequiredField(this.cmbInstance);
            request.AddRequiredField(this.cmbConnectUsing);
            request.AddRequiredField(this.txtLogin);
            request.AddRequiredField(this.txtOsUser);
            request.AddRequiredField(this.txtOsPassword);
            request.AddRequiredField(this.txtOsDomain);

            // FillScreen handles the response on callback and clears the progress state set above.
            this.Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(this.FillScreen), this.Wizard.SessionID, "", Wizard);
        }

        private void SendApptierPropertiesRequest()
        {
            this.DisplayCommunicationInProgress(true);

            // New-tier path: only the collector, instance and authentication are requested.
            SetupRequest request = new SetupRequest("apptier-get-apptier-properties");
            request.AddRequiredField(this.cmbCollectorServer);
            request.AddRequiredField(this.cmbInstance);
            request.AddRequiredField(this.cmbConnectUsing);
            this.Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(this.FillScreen), this.Wizard.SessionID, "", Wizard);
        }

        /// <summary>
        /// Shared callback for both load requests; a non-OK response clears progress and leaves
        /// every control as it was.
        /// </summary>
        private void FillScreen(string strResponse)
        {
            this.DisplayCommunicationInProgress(false);

            if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            XmlDocument xmlResponse = new XmlDocument();
            xmlResponse.LoadXml(strResponse);
            clsBaseApptierWizard.Fill(xmlResponse, txtLogin);
            clsBaseApptierWizard.Fill(xmlResponse, cmbInstance);
            clsBaseApptierWizard.Fill(xmlResponse, cmbCollectorServer);
            clsBaseApptierWizard.Fill(xmlResponse, cmbConnectUsing);
            clsBaseApptierWizard.Fill(xmlResponse, btnAdd, cmbCollectorServer.SetupName);
            clsBaseApptierWizard.Fill(xmlResponse, txtOsUser);
            clsBaseApptierWizard.Fill(xmlResponse, txtOsDomain);
            // The OS password box is not filled here; it takes the enabled state that the fill
            // gave the OS user box.
            txtOsPassword.Enabled = txtOsUser.Enabled;

            this.panelCollector.Visible = true;

        }

        /// <summary>
        /// Validates without the OS fields, then runs the same OS-required chain as Next with id
        /// "advanced"; the dialog opens only after verify-instance succeeds.
        /// </summary>
        private void btnAdvance_Click(object sender, EventArgs e)
        {
            if (!IsScreenValid(false))
                return;

            m_isAdvanced = true;
            SendOsRequired("advanced");
           
            
        }

        /// <summary>
        /// Overrides the base Next: base.OnNext is called only from SetInstanceDataCallBackNext,
        /// after the OS check and the instance verification have both succeeded.
        /// </summary>
        public override void OnNext()
        {

            if (!IsScreenValid(false))
                return;

            m_isNext = true;
            SendOsRequired("next");
        }

        private void SendApptierSetInstanceDataRequest(bool isNext)
        {
            // Builds apptier-verify-instance, with "-next" appended for Next; the instance name is
            // sent upper-cased through clsUtils.upper.
            string apptierVerifyName = "apptier-verify-instance";
            if (isNext) apptierVerifyName += "-next";

            SetupRequest request = new SetupRequest(apptierVerifyName);
            request.AddParameter(this.cmbInstance.SetupName, clsUtils.upper( this.cmbInstance.Text));
            request.AddParameter(cmbCollectorServer);
            request.AddParameter(cmbConnectUsing);
            request.AddParameter(txtLogin);
            request.AddParameter(txtPassword);
            // OS credentials come from the text boxes unless listener credentials are in use; in
            // that case the stored listener user and domain are sent, and the password is
            // decrypted here and passed to AddParameterPassword.
            if (!(m_useLsnr))
            {
                request.AddParameter(txtOsUser);
                request.AddParameter(txtOsPassword);
                request.AddParameter(txtOsDomain);
            }
            else if (m_useLsnr)
            {
                request.AddParameter(txtOsUser.SetupName, m_lsnrUsername);
                                
                EncryptionMethodI3Internal encrypt = new EncryptionMethodI3Internal();
                string s = encrypt.decrypt(this.m_lsnrPasswordEncrypted);

                request.AddParameterPassword(txtOsPassword.SetupName, s);
                request.AddParameter(txtOsDomain.SetupName, m_lsnrDomain);

            }
            
            DisplayCommunicationInProgress(true);
            // Only the Next variant asks for force-advanced and verify-advanced back. Its callback
            // hands control to the base wizard, while the other variant's callback opens the
            // advanced dialog.
            if (isNext)
            {
                request.AddRequiredField("force-advanced");
                request.AddRequiredField("verify-advanced");
                this.Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(this.SetInstanceDataCallBackNext), this.Wizard.SessionID, "", Wizard);
            }
            else
            {
                this.Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(this.SetInstanceDataCallBackAdvanced), this.Wizard.SessionID, "", Wizard);
            }
        }



        /// <summary>
        /// On a non-OK response the step stays where it is and nothing is retried.
        /// </summary>
        private void SetInstanceDataCallBackNext(string response)
        {
            this.DisplayCommunicationInProgress(false);

            if (clsProgressRequest.CheckResponse(response) != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            base.OnNext();
        }


        private void SetInstanceDataCallBackAdvanced(string strResponse)
        {

            this.DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                this.SendAdvancedOpenRequest();
            }
        }

        /// <summary>
        /// A new frmAdvance is made for each open with the collector name, and it adds its own
        /// required fields to the request. GeneralTab then adds the general-tab fields in ALL mode
        /// before the OPEN popup request goes out.
        /// </summary>
        private void SendAdvancedOpenRequest()
        {
            DisplayCommunicationInProgress(true);
            SetupRequest request = new SetupRequest("apptier-advanced-open");
            m_advanced = new frmAdvance(Wizard.SessionID, Wizard.ProgressRequest, this.Wizard, cmbCollectorServer.Text);            
            m_advanced.AdvancedTab.SelectedIndex = iSelectedTab;
            m_advanced.addAdvancedRequiredFields(request);
            request.SetPopup(SetupRequest.PopupType.OPEN);
            GeneralTab.UpdateGetRequest(request, GeneralTab.GeneralTabMode.ALL);
            this.Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(this.AdvancedOpenCallBack), this.Wizard.SessionID, "",Wizard);
        }

        /// <summary>
        /// Shows the dialog modally only after the open request succeeds, saves the selected tab
        /// for the next open, then disposes the dialog. Any result other than OK sends a CANCEL
        /// popup request; on OK nothing more is sent from here.
        /// </summary>
        private void AdvancedOpenCallBack(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                this.m_advanced.m_response = strResponse;
                this.m_advanced.AdvancedTab.SelectedIndex = iSelectedTab;
                this.m_advanced.ShowDialog();
                DialogResult res = m_advanced.DialogResult;
                iSelectedTab = m_advanced.AdvancedTab.SelectedIndex;
                this.m_advanced.Dispose();
                if (res != DialogResult.OK)
                {
                    SetupRequest request = new SetupRequest("apptier-advanced-open");
                    request.SetPopup(SetupRequest.PopupType.CANCEL);
                    DisplayCommunicationInProgress(true);
                    this.Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(this.SetAdvancedCallBackFunc), this.Wizard.SessionID, "", Wizard);
                }
            }
        }

        /// <summary>
        /// Only clears the progress state of the cancel request.
        /// </summary>
        private void SetAdvancedCallBackFunc(string strResponse)
        {
            DisplayCommunicationInProgress(false);
        }

        /// <summary>
        /// includeOsAuthentication adds the three OS fields to the validator or removes them, and
        /// that set persists between calls. A failed check also turns listener credentials off; if
        /// the box was checked, its CheckedChanged handler then clears the OS boxes.
        /// </summary>
        private bool IsScreenValid(bool includeOsAuthentication)
        {
            if (includeOsAuthentication)
            {
                m_validation.SetControl(this.txtOsDomain);
                m_validation.SetControl(this.txtOsPassword);
                m_validation.SetControl(this.txtOsUser);
            }
            else
            {
                m_validation.ClearControl(this.txtOsDomain);
                m_validation.ClearControl(this.txtOsPassword);
                m_validation.ClearControl(this.txtOsUser);
            }

            bool result = m_validation.Validate();
            if (!result)
            {
                sqlcheck.Checked = false;
                m_useLsnr = false;

            }
            return result;
        }

        /// <summary>
        /// Asks the collector for the listener's credentials; SendListenerCredCB continues with
        /// SendOsRequiredCred.
        /// </summary>
        private void SendGetListenerCredentials()
        {
            SetupRequest request = new SetupRequest("check-os-required-get-listener-credentials");
            request.AddParameter(cmbCollectorServer);
            request.AddParameter(cmbConnectUsing);
            request.AddParameter("use-listener-credentials", "true");


            DisplayCommunicationInProgress(true);
            // The detecting progress callback is passed only for background checks; during a
            // pending Next or Advanced it is null.
            clsProgressRequest.ProgressRequestCallback detectingCallback = DetectingInProgress;
            if (m_isAdvanced || m_isNext)
                detectingCallback = null;
            this.Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(this.SendListenerCredCB), this.Wizard.SessionID, "", Wizard
                , detectingCallback);
        }

        /// <summary>
        /// Reads authentication/mode. "user" stores the listener user, encrypted password and
        /// domain; any other value sets mode "local" and keeps any earlier stored values. Both
        /// cases then resume with the OS-required request.
        /// </summary>
        private void SendListenerCredCB(string response)
        {
            DisplayCommunicationInProgress(false);
            

            if (clsProgressRequest.CheckResponse(response) != clsProgressRequest.ResponseState.RESPONSE_OK)
            {                
                return;
            }
            XmlDocument xmlResponse = new XmlDocument();
            xmlResponse.LoadXml(response);

            XmlNode status = xmlResponse.SelectSingleNode("//responses/response/authentication/mode");
            string Value = status.InnerText;

            if (Value == "user")
            {
                m_lsnrMode = "user";
                XmlNode lsnrUser = xmlResponse.SelectSingleNode("//responses/response/authentication/user");
                XmlNode lsnrPassword = xmlResponse.SelectSingleNode("//responses/response/authentication/password");
                XmlNode lsnrDomain = xmlResponse.SelectSingleNode("//responses/response/authentication/domain");

                this.m_lsnrUsername = lsnrUser.InnerText;
                this.m_lsnrPasswordEncrypted = lsnrPassword.InnerText;
                this.m_lsnrDomain = lsnrDomain.InnerText;
            }
            else
            {
                m_lsnrMode = "local";
            }
            this.SendOsRequiredCred();
            


        }


        /// <summary>
        /// Entry point for every OS-required check ("server-change", "method-change", "next",
        /// "advanced"). With no collector value or empty instance text it returns without sending
        /// anything.
        /// </summary>
        private void SendOsRequired(string requestId)
        {

            if (cmbCollectorServer.Value == "")
                return;

            if (cmbInstance.Text == "")
                return;

            m_reqId = requestId;
            // The listener lookup runs first only under NT authentication with the box checked and
            // a user-driven id; "server-change" never triggers it and uses whatever listener
            // values are already stored.
            if ((m_useLsnr) && ((requestId == "next") || (requestId == "method-change") || (requestId == "advanced")) && m_isNt)
            {
                SendGetListenerCredentials();
            }

            else
            {
                SendOsRequiredCred();
            }
         
           
        }
        /// <summary>
        /// Chooses the OS credentials for check-os-required-&lt;id&gt; in this order: the typed
        /// values, then stored listener credentials in mode "user"; otherwise, under NT, nothing is
        /// sent and the user is asked to type them.
        /// </summary>
        private void SendOsRequiredCred()
        {


            SetupRequest request = new SetupRequest("check-os-required-" + this.m_reqId);
            request.AddParameter(cmbCollectorServer);
            request.AddParameter(cmbConnectUsing);
            

            // Typed values are used unless NT and the listener are both on, and only when the user
            // box is non-empty. For example, NT with the box unchecked and user "svc" sends the
            // typed user, password and domain. SQL authentication with the listener off and an
            // empty user box falls through every branch and sends no OS fields.
            if ((!(m_isNt && m_useLsnr)) && (!txtOsUser.Text.Equals("")))
            {
                
                request.AddParameter(this.txtOsUser);
                request.AddParameter(this.txtOsPassword);
                request.AddParameter(this.txtOsDomain);
            }
            else if(m_useLsnr && this.m_lsnrMode == "user")
            {
                request.AddParameter(txtOsUser.SetupName, m_lsnrUsername);

                EncryptionMethodI3Internal encrypt = new EncryptionMethodI3Internal();
                string s = encrypt.decrypt(this.m_lsnrPasswordEncrypted);

                request.AddParameterPassword(txtOsPassword.SetupName, s);

                request.AddParameter(txtOsDomain.SetupName, m_lsnrDomain);
            }
            else if (m_isNt && this.m_lsnrMode != "user")
            {
                txtOsPassword.Enabled = true;
                txtOsDomain.Enabled = true;
                txtOsUser.Enabled = true;
                if (m_useLsnr)
                    clsMessage.ShowWarning("23050", Wizard, true, false);
                if (!IsScreenValid(true))
                {
                    sqlcheck.Checked = false;
                }
                // Nothing is sent: the Next or Advanced that asked is over.
                m_isNext = m_isAdvanced = false;
                return;
            }
            
            // The instance name is upper-cased as in the verify request.
            request.AddParameter(this.cmbInstance.SetupName, clsUtils.upper(this.cmbInstance.Text));
           

            
            // The OS fields are requested back so that SendOsRequiredCallback can fill them.
            request.AddRequiredField(this.txtOsUser);
            request.AddRequiredField(this.txtOsPassword);
            request.AddRequiredField(this.txtOsDomain);            
            
            DisplayCommunicationInProgress(true);
            clsProgressRequest.ProgressRequestCallback detectingCallback = DetectingInProgress;
            if (m_isAdvanced || m_isNext)
                detectingCallback = null;
            this.Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(this.SendOsRequiredCallback), this.Wizard.SessionID, "", Wizard
                , detectingCallback);
        }


        /// <summary>
        /// Fills the OS boxes from the response only when the listener box is unchecked, then
        /// validates, requiring the OS fields unless the box is checked; a failure drops any
        /// pending action. With a pending Next or Advanced it goes on to verify-instance.
        /// </summary>
        private void SendOsRequiredCallback(string response)
        {
            DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(response) != clsProgressRequest.ResponseState.RESPONSE_OK)
            {                
                return;
            }
            

            XmlDocument xmlClientRequest = new XmlDocument();
            xmlClientRequest.LoadXml(response);
            // Saved before the fill so that the password the user typed survives it.
            var tempOSpassword = txtOsPassword.Text;

            if(!sqlcheck.Checked)
            { 
            clsBaseApptierWizard.Fill(xmlClientRequest, txtOsUser);
            clsBaseApptierWizard.Fill(xmlClientRequest, txtOsPassword);            
            clsBaseApptierWizard.Fill(xmlClientRequest, txtOsDomain);
            }

            if (sqlcheck.Checked == true)
            {
                if (!IsScreenValid(false))
                {
                    m_isNext = false;
                    m_isAdvanced = false;
                    return;
                }


            }
            else
            {
                if (!IsScreenValid(true))
                {
                    m_isNext = false;
                    m_isAdvanced = false;
                    return;
                }
            }
            //Recovering OSpwd for advanced click issue
            txtOsPassword.Text = tempOSpassword;

            if (m_isNext || m_isAdvanced)
            {
                // Copied before both flags are cleared. The copy picks the verify variant, and the
                // clear ensures a later background check does not continue into verification.
                bool isNext = m_isNext;
                m_isNext = false;
                m_isAdvanced = false;
                if (sqlcheck.Checked == true)
                {
                    if (IsScreenValid(false))
                    {
                        SendApptierSetInstanceDataRequest(isNext);
                    }
                }
                else
                {
                    if (IsScreenValid(true))
                    {
                        SendApptierSetInstanceDataRequest(isNext);
                    }
                }
            }
            

        }

        

        private void cmbConnectUsing_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A value of "nt" in any letter case disables the SQL login and password boxes and
            // enables the listener checkbox. Any other value enables them, disables the checkbox
            // and enables the OS boxes. Both paths then rerun the OS-required check.
            string value = cmbConnectUsing.Value;

            if (clsUtils.lower(value) == "nt")
            {
                txtLogin.Enabled = false;
                txtPassword.Enabled = false;
                m_isNt = true;
                sqlcheck.Enabled = true;
                if (m_useLsnr)
                {
                    txtOsPassword.Enabled = true;
                    txtOsDomain.Enabled = true;
                    txtOsUser.Enabled = true;
                }
               

            }
            else
            {
                txtLogin.Enabled = true;
                txtPassword.Enabled = true;                
                m_isNt = false;
                sqlcheck.Enabled = false;
                txtOsPassword.Enabled = true;
                txtOsDomain.Enabled = true;
                txtOsUser.Enabled = true;
            }

            SendOsRequired("method-change");
        }


        /// <summary>
        /// Fetches the collector list for the drop-down. With a blank instance (after Trim) it
        /// sends apptier-get-apptier-properties instead of apptier-get-server.
        /// </summary>
        private void GetCollectorServer()
        {
            this.DisplayCommunicationInProgress(true);

            SetupRequest request = new SetupRequest("apptier-get-server");
            
            //if last/second attempts were on SQLO, for any instance, entering empty instance name then fails firstime..
            //So added code to workaround..
            if (cmbInstance.Text.Trim().Equals(""))
                request = new SetupRequest("apptier-get-apptier-properties");


            request.AddParameter(this.cmbInstance);
            request.AddRequiredField(this.cmbCollectorServer);
            this.Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(this.GetCollectorServerCallback), this.Wizard.SessionID, "", Wizard);
        }

        /// <summary>
        /// After a successful fill it sets bSendMonitorRequest false and opens the drop-down again,
        /// so cmbCollectorServer_QueryPopUp does not start a second fetch.
        /// </summary>
        private void GetCollectorServerCallback(string response)
        {
            this.DisplayCommunicationInProgress(false);

            if (clsProgressRequest.CheckResponse(response) != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            XmlDocument xmlResponse = new XmlDocument();
            xmlResponse.LoadXml(response);
            clsBaseApptierWizard.Fill(xmlResponse, cmbCollectorServer);
            clsBaseApptierWizard.Fill(xmlResponse, btnAdd, cmbCollectorServer.SetupName);
            bSendMonitorRequest = false;
            cmbCollectorServer.DroppedDown = true;
        }

        /// <summary>
        /// Runs the shared add-server wizard against the collector combo; nothing further is done
        /// with an OK result.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            DialogResult res = BaseAppTierWizard.addServerWizardWrapper(Wizard, null, this.cmbCollectorServer);
            if (res == DialogResult.OK)
            {
            }
        }

        /// <summary>
        /// Nothing happens in edit mode. Otherwise, with the flag true, the list is closed and a
        /// fetch starts; the callback sets the flag false and opens the list. An open with the flag
        /// false stays open and sets the flag back to true, so the next user open fetches again.
        /// </summary>
        private void cmbCollectorServer_QueryPopUp(object sender, EventArgs e)
        {
            if (Wizard.isEdit())
            {
            }
            else if (bSendMonitorRequest)
            {
                cmbCollectorServer.DroppedDown = false;
                GetCollectorServer();
            }
            else
                bSendMonitorRequest = true;
        }

        private void sql_ChecBox(object sender, EventArgs e)
        {
            use_listener_cred_();
            
        }
        /// <summary>
        /// Checking turns listener credentials on and locks the OS boxes. Unchecking unlocks them
        /// and also clears their text, so any typed OS credentials are lost. ThreeState is forced
        /// off either way.
        /// </summary>
        private void use_listener_cred_()
        {
            if (sqlcheck.Checked == true)
            {
            m_useLsnr = true;
            txtOsDomain.Enabled = false;
            txtOsPassword.Enabled = false;
            txtOsUser.Enabled = false;
            }
            else
            {
            txtOsDomain.Enabled = true;
            txtOsPassword.Enabled = true;
            txtOsUser.Enabled = true;
            txtOsDomain.Text = "";
            txtOsUser.Text = "";
            txtOsPassword.Text = "";
            m_useLsnr = false;
            }

            sqlcheck.ThreeState = false;
        }
       
        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer components only on an explicit Dispose, then lets the base class
        /// finish.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: panelOs holds the OS user, password and domain boxes with their labels,
        /// and panelCollector holds the collector combo and the add-server button. It also wires
        /// the checkbox, authentication combo, drop-down, button and ShowingStep handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepSQLServerProperties));
            this.lbl3202 = new PreciseLabel();
            this.sqlcheck = new PreciseCheckbox();
            this.useListenerCred = new PreciseLabel();
            this.cmbInstance = new PreciseCombo();
            this.lbl3245 = new PreciseLabel();
            this.cmbCollectorServer = new PreciseCombo();            
            this.cmbConnectUsing = new PreciseCombo();
            this.lbl3224 = new PreciseLabel();
            this.lbl3225 = new PreciseLabel();
            this.lbl3228 = new PreciseLabel();
            this.txtLogin = new PreciseTextBox();
            this.txtPassword = new PreciseTextBox();
            this.btnAdvance = new PreciseButton();
            this.lbl3223 = new PreciseLabel();
            this.lbl3229 = new PreciseLabel();
            this.btnAdd = new PreciseButton();
            this.txtOsPassword = new PreciseTextBox();
            this.txtOsDomain = new PreciseTextBox();
            this.labelDomain = new PreciseLabel();
            this.labelPassword = new PreciseLabel();
            this.txtOsUser = new PreciseTextBox();
            this.labelUser = new PreciseLabel();
            this.label1 = new PreciseLabel();
            this.panelOs = new System.Windows.Forms.Panel();
            this.lbl3246 = new PreciseLabel();
            this.panelCollector = new System.Windows.Forms.Panel();
            this.panelOs.SuspendLayout();
            this.panelCollector.SuspendLayout();
            this.SuspendLayout();
            //
            // LblTextDesc
            //
            this.LblTextDesc.Location = new System.Drawing.Point(23, 0);
            this.LblTextDesc.Size = new System.Drawing.Size(512, 23);
            // 
            // lbl3202
            // 
            this.lbl3202.BackColor = System.Drawing.Color.Transparent;
            this.lbl3202.DoGotFocus = false;
            this.lbl3202.DrawBorder = false;
            this.lbl3202.EnableChangeColor = false;
            this.lbl3202.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl3202.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl3202.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl3202.Location = new System.Drawing.Point(19, 56);
            this.lbl3202.Name = "lbl3202";
            this.lbl3202.ShowFocus = true;
            this.lbl3202.Size = new System.Drawing.Size(276, 15);
            this.lbl3202.TabIndex = 20;
            this.lbl3202.TabStop = false;
            this.lbl3202.Text = "~3202";
            //
            // sqlcheck
            //
            this.sqlcheck.FlatStyle = FlatStyle.Flat;
            this.sqlcheck.Font = new Font("Arial", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.sqlcheck.Location = new Point(300, 420);
            this.sqlcheck.Name = "sqlcheck";
            this.sqlcheck.Size = new Size(44, 18);
            this.sqlcheck.TabIndex = 70;
            this.sqlcheck.Text = " ";
            this.sqlcheck.CheckedChanged += new EventHandler(this.sql_ChecBox);
            // 
            // useListenerCred
            // 
            this.useListenerCred.BackColor = System.Drawing.Color.Transparent;
            this.useListenerCred.DoGotFocus = false;
            this.useListenerCred.DrawBorder = false;
            this.useListenerCred.EnableChangeColor = false;
            this.useListenerCred.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.useListenerCred.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.useListenerCred.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.useListenerCred.Location = new System.Drawing.Point(19, 420);
            this.useListenerCred.Name = "useListenerCred";
            this.useListenerCred.ShowFocus = true;
            this.useListenerCred.Size = new System.Drawing.Size(276, 14);
            this.useListenerCred.TabIndex = 50;
            this.useListenerCred.TabStop = false;
            this.useListenerCred.Text = "Use Listener Credentials";
            //
            // cmbInstance
            //
            this.cmbInstance.BackColor = System.Drawing.Color.Transparent;
            this.cmbInstance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.cmbInstance.DroppedDown = false;
            this.cmbInstance.Location = new System.Drawing.Point(300, 56);
            this.cmbInstance.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.cmbInstance.Name = "cmbInstance";
            this.cmbInstance.SelectedIndex = -1;
            this.cmbInstance.Size = new System.Drawing.Size(325, 18);
            this.cmbInstance.TabIndex = 0;
            this.cmbInstance.Value = "";
            // 
            // lbl3245
            // 
            this.lbl3245.BackColor = System.Drawing.Color.Transparent;
            this.lbl3245.DoGotFocus = false;
            this.lbl3245.DrawBorder = false;
            this.lbl3245.EnableChangeColor = false;
            this.lbl3245.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl3245.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.lbl3245.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lbl3245.Location = new System.Drawing.Point(19, 0);
            this.lbl3245.Name = "lbl3245";
            this.lbl3245.ShowFocus = true;
            this.lbl3245.Size = new System.Drawing.Size(606, 15);
            this.lbl3245.TabIndex = 21;
            this.lbl3245.TabStop = false;
            this.lbl3245.Text = "~3245";
            // 
            // cmbCollectorServer
            // 
            this.cmbCollectorServer.BackColor = System.Drawing.Color.Transparent;
            this.cmbCollectorServer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCollectorServer.DroppedDown = false;
            this.cmbCollectorServer.Location = new System.Drawing.Point(300, 25);
            this.cmbCollectorServer.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.cmbCollectorServer.Name = "cmbCollectorServer";
            this.cmbCollectorServer.SelectedIndex = -1;
            this.cmbCollectorServer.Size = new System.Drawing.Size(237, 18);
            this.cmbCollectorServer.TabIndex = 888;
            this.cmbCollectorServer.Value = "";
            this.cmbCollectorServer.DropDown += new EventHandler(this.cmbCollectorServer_QueryPopUp);
            // 
            // cmbConnectUsing
            // 
            this.cmbConnectUsing.BackColor = System.Drawing.Color.Transparent;
            this.cmbConnectUsing.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbConnectUsing.DroppedDown = false;
            this.cmbConnectUsing.Location = new System.Drawing.Point(300, 166);
            this.cmbConnectUsing.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.cmbConnectUsing.Name = "cmbConnectUsing";
            this.cmbConnectUsing.SelectedIndex = -1;
            this.cmbConnectUsing.Size = new System.Drawing.Size(325, 18);
            this.cmbConnectUsing.TabIndex = 3;
            this.cmbConnectUsing.Value = "";
            this.cmbConnectUsing.SelectedIndexChanged += new EventHandler(this.cmbConnectUsing_SelectedIndexChanged);
            // 
            // lbl3224
            // 
            this.lbl3224.BackColor = System.Drawing.Color.Transparent;
            this.lbl3224.DoGotFocus = false;
            this.lbl3224.DrawBorder = false;
            this.lbl3224.EnableChangeColor = false;
            this.lbl3224.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl3224.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.lbl3224.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lbl3224.Location = new System.Drawing.Point(19, 141);
            this.lbl3224.Name = "lbl3224";
            this.lbl3224.ShowFocus = true;
            this.lbl3224.Size = new System.Drawing.Size(606, 15);
            this.lbl3224.TabIndex = 27;
            this.lbl3224.TabStop = false;
            this.lbl3224.Text = "~3224";
            // 
            // lbl3225
            // 
            this.lbl3225.BackColor = System.Drawing.Color.Transparent;
            this.lbl3225.DoGotFocus = false;
            this.lbl3225.DrawBorder = false;
            this.lbl3225.EnableChangeColor = false;
            this.lbl3225.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl3225.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl3225.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl3225.Location = new System.Drawing.Point(19, 166);
            this.lbl3225.Name = "lbl3225";
            this.lbl3225.ShowFocus = true;
            this.lbl3225.Size = new System.Drawing.Size(276, 14);
            this.lbl3225.TabIndex = 28;
            this.lbl3225.TabStop = false;
            this.lbl3225.Text = "~3225";
            // 
            // lbl3228
            // 
            this.lbl3228.BackColor = System.Drawing.Color.Transparent;
            this.lbl3228.DoGotFocus = false;
            this.lbl3228.DrawBorder = false;
            this.lbl3228.EnableChangeColor = false;
            this.lbl3228.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl3228.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl3228.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl3228.Location = new System.Drawing.Point(19, 191);
            this.lbl3228.Name = "lbl3228";
            this.lbl3228.ShowFocus = true;
            this.lbl3228.Size = new System.Drawing.Size(276, 14);
            this.lbl3228.TabIndex = 29;
            this.lbl3228.TabStop = false;
            this.lbl3228.Text = "~3228";
            // 
            // txtLogin
            // 
            this.txtLogin.BackColor = System.Drawing.Color.White;
            this.txtLogin.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtLogin.DoGotFocus = false;
            this.txtLogin.DrawBorder = true;
            this.txtLogin.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtLogin.ForeColor = System.Drawing.Color.White;
            this.txtLogin.Location = new System.Drawing.Point(300, 191);
            this.txtLogin.MaxLength = 256;
            this.txtLogin.Name = "txtLogin";
            this.txtLogin.PasswordChar = '\0';
            this.txtLogin.SelectionLength = 0;
            this.txtLogin.SelectionStart = 0;
            this.txtLogin.Size = new System.Drawing.Size(325, 18);
            this.txtLogin.TabIndex = 4;
            // 
            // txtPassword
            // 
            this.txtPassword.BackColor = System.Drawing.Color.White;
            this.txtPassword.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtPassword.DoGotFocus = false;
            this.txtPassword.DrawBorder = true;
            this.txtPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtPassword.ForeColor = System.Drawing.Color.White;
            this.txtPassword.Location = new System.Drawing.Point(300, 216);
            this.txtPassword.MaxLength = 256;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.SelectionLength = 0;
            this.txtPassword.SelectionStart = 0;
            this.txtPassword.Size = new System.Drawing.Size(325, 18);
            this.txtPassword.TabIndex = 5;
            // 
            // btnAdvance
            // 
            this.btnAdvance.AllowResize = false;
            this.btnAdvance.BackColor = System.Drawing.Color.Transparent;
            this.btnAdvance.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdvance.BackgroundImage")));
            this.btnAdvance.FlatAppearance.BorderSize = 0;
            this.btnAdvance.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdvance.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAdvance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnAdvance.Location = new System.Drawing.Point(544, 443);
            this.btnAdvance.Name = "btnAdvance";
            this.btnAdvance.Size = new System.Drawing.Size(81, 18);
            this.btnAdvance.TabIndex = 9;
            this.btnAdvance.Text = "~ADVANCED";
            this.btnAdvance.UseVisualStyleBackColor = false;
            this.btnAdvance.Click += new System.EventHandler(this.btnAdvance_Click);
            // 
            // lbl3223
            // 
            this.lbl3223.BackColor = System.Drawing.Color.Transparent;
            this.lbl3223.DoGotFocus = false;
            this.lbl3223.DrawBorder = false;
            this.lbl3223.EnableChangeColor = false;
            this.lbl3223.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl3223.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl3223.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl3223.Location = new System.Drawing.Point(19, 25);
            this.lbl3223.Name = "lbl3223";
            this.lbl3223.ShowFocus = true;
            this.lbl3223.Size = new System.Drawing.Size(276, 14);
            this.lbl3223.TabIndex = 39;
            this.lbl3223.TabStop = false;
            this.lbl3223.Text = "~3223";
            // 
            // lbl3229
            // 
            this.lbl3229.BackColor = System.Drawing.Color.Transparent;
            this.lbl3229.DoGotFocus = false;
            this.lbl3229.DrawBorder = false;
            this.lbl3229.EnableChangeColor = false;
            this.lbl3229.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl3229.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl3229.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl3229.Location = new System.Drawing.Point(19, 216);
            this.lbl3229.Name = "lbl3229";
            this.lbl3229.ShowFocus = true;
            this.lbl3229.Size = new System.Drawing.Size(275, 14);
            this.lbl3229.TabIndex = 40;
            this.lbl3229.TabStop = false;
            this.lbl3229.Text = "~3229";
            // 
            // btnAdd
            // 
            this.btnAdd.AllowResize = false;
            this.btnAdd.BackColor = System.Drawing.Color.Transparent;
            this.btnAdd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdd.BackgroundImage")));
            this.btnAdd.FlatAppearance.BorderSize = 0;
            this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdd.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAdd.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnAdd.Location = new System.Drawing.Point(544, 25);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(81, 18);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "~AddServer";
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // txtOsPassword
            // 
            this.txtOsPassword.BackColor = System.Drawing.Color.White;
            this.txtOsPassword.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtOsPassword.DoGotFocus = false;
            this.txtOsPassword.DrawBorder = true;
            this.txtOsPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtOsPassword.ForeColor = System.Drawing.Color.White;
            this.txtOsPassword.Location = new System.Drawing.Point(300, 62);
            this.txtOsPassword.MaxLength = 32767;
            this.txtOsPassword.Name = "txtOsPassword";
            this.txtOsPassword.PasswordChar = '*';
            this.txtOsPassword.SelectionLength = 0;
            this.txtOsPassword.SelectionStart = 0;
            this.txtOsPassword.Size = new System.Drawing.Size(325, 18);
            this.txtOsPassword.TabIndex = 7;
            // 
            // txtOsDomain
            // 
            this.txtOsDomain.BackColor = System.Drawing.Color.White;
            this.txtOsDomain.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtOsDomain.DoGotFocus = false;
            this.txtOsDomain.DrawBorder = true;
            this.txtOsDomain.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtOsDomain.ForeColor = System.Drawing.Color.White;
            this.txtOsDomain.Location = new System.Drawing.Point(300, 87);
            this.txtOsDomain.MaxLength = 32767;
            this.txtOsDomain.Name = "txtOsDomain";
            this.txtOsDomain.PasswordChar = '\0';
            this.txtOsDomain.SelectionLength = 0;
            this.txtOsDomain.SelectionStart = 0;
            this.txtOsDomain.Size = new System.Drawing.Size(325, 18);
            this.txtOsDomain.TabIndex = 8;
            // 
            // labelDomain
            // 
            this.labelDomain.BackColor = System.Drawing.Color.Transparent;
            this.labelDomain.DoGotFocus = false;
            this.labelDomain.DrawBorder = false;
            this.labelDomain.EnableChangeColor = false;
            this.labelDomain.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelDomain.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.labelDomain.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.labelDomain.Location = new System.Drawing.Point(19, 87);
            this.labelDomain.Name = "labelDomain";
            this.labelDomain.ShowFocus = true;
            this.labelDomain.Size = new System.Drawing.Size(275, 14);
            this.labelDomain.TabIndex = 98;
            this.labelDomain.TabStop = false;
            this.labelDomain.Text = "~3233";
            // 
            // labelPassword
            // 
            this.labelPassword.BackColor = System.Drawing.Color.Transparent;
            this.labelPassword.DoGotFocus = false;
            this.labelPassword.DrawBorder = false;
            this.labelPassword.EnableChangeColor = false;
            this.labelPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelPassword.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.labelPassword.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.labelPassword.Location = new System.Drawing.Point(19, 62);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.ShowFocus = true;
            this.labelPassword.Size = new System.Drawing.Size(275, 14);
            this.labelPassword.TabIndex = 96;
            this.labelPassword.TabStop = false;
            this.labelPassword.Text = "~3232";
            // 
            // txtOsUser
            // 
            this.txtOsUser.BackColor = System.Drawing.Color.White;
            this.txtOsUser.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtOsUser.DoGotFocus = false;
            this.txtOsUser.DrawBorder = true;
            this.txtOsUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtOsUser.ForeColor = System.Drawing.Color.White;
            this.txtOsUser.Location = new System.Drawing.Point(300, 37);
            this.txtOsUser.MaxLength = 32767;
            this.txtOsUser.Name = "txtOsUser";
            this.txtOsUser.PasswordChar = '\0';
            this.txtOsUser.SelectionLength = 0;
            this.txtOsUser.SelectionStart = 0;
            this.txtOsUser.Size = new System.Drawing.Size(325, 18);
            this.txtOsUser.TabIndex = 6;
            // 
            // labelUser
            // 
            this.labelUser.BackColor = System.Drawing.Color.Transparent;
            this.labelUser.DoGotFocus = false;
            this.labelUser.DrawBorder = false;
            this.labelUser.EnableChangeColor = false;
            this.labelUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelUser.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.labelUser.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.labelUser.Location = new System.Drawing.Point(19, 37);
            this.labelUser.Name = "labelUser";
            this.labelUser.ShowFocus = true;
            this.labelUser.Size = new System.Drawing.Size(275, 14);
            this.labelUser.TabIndex = 95;
            this.labelUser.TabStop = false;
            this.labelUser.Text = "~3231";
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.DoGotFocus = false;
            this.label1.DrawBorder = false;
            this.label1.EnableChangeColor = false;
            this.label1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label1.Location = new System.Drawing.Point(19, 0);
            this.label1.Name = "label1";
            this.label1.ShowFocus = true;
            this.label1.Size = new System.Drawing.Size(606, 30);
            this.label1.TabIndex = 100;
            this.label1.TabStop = false;
            this.label1.Text = "~3226";
            this.panelOs.Controls.Add(this.label1);
            this.panelOs.Controls.Add(this.labelUser);
            this.panelOs.Controls.Add(this.txtOsPassword);
            this.panelOs.Controls.Add(this.txtOsUser);
            this.panelOs.Controls.Add(this.txtOsDomain);
            this.panelOs.Controls.Add(this.labelPassword);
            this.panelOs.Controls.Add(this.labelDomain);
            this.panelOs.Location = new System.Drawing.Point(0, 288);
            this.panelOs.Name = "panelOs";
            this.panelOs.Size = new System.Drawing.Size(644, 131);
            this.panelOs.TabIndex = 101;
            // 
            // lbl3246
            // 
            this.lbl3246.BackColor = System.Drawing.Color.Transparent;
            this.lbl3246.DoGotFocus = false;
            this.lbl3246.DrawBorder = false;
            this.lbl3246.EnableChangeColor = false;
            this.lbl3246.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl3246.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.lbl3246.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lbl3246.Location = new System.Drawing.Point(19, 19);
            this.lbl3246.Name = "lbl3246";
            this.lbl3246.ShowFocus = true;
            this.lbl3246.Size = new System.Drawing.Size(606, 27);
            this.lbl3246.TabIndex = 102;
            this.lbl3246.TabStop = false;
            this.lbl3246.Text = "~3246";
            this.panelCollector.Controls.Add(this.lbl3245);
            this.panelCollector.Controls.Add(this.lbl3223);
            this.panelCollector.Controls.Add(this.cmbCollectorServer);
            this.panelCollector.Controls.Add(this.btnAdd);
            this.panelCollector.Location = new System.Drawing.Point(0, 81);
            this.panelCollector.Name = "panelCollector";
            this.panelCollector.Size = new System.Drawing.Size(644, 47);
            this.panelCollector.TabIndex = 102;
            // 
            // StepSQLServerProperties
            //             
            this.Controls.Add(this.panelCollector);
            this.Controls.Add(this.lbl3246);
            this.Controls.Add(this.panelOs);
            this.Controls.Add(this.lbl3229);
            this.Controls.Add(this.btnAdvance);
            this.Controls.Add(this.sqlcheck);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.txtLogin);
            this.Controls.Add(this.lbl3228);
            this.Controls.Add(this.useListenerCred);
            this.Controls.Add(this.lbl3225);
            this.Controls.Add(this.lbl3224);
            this.Controls.Add(this.cmbConnectUsing);
            this.Controls.Add(this.lbl3202);
            this.Controls.Add(this.cmbInstance);
            this.Name = STEP_NAME;
            this.NextStep = "StepSummary";
            this.Padding = new System.Windows.Forms.Padding(0);
            this.StepDescription = "~93";
            this.StepTitle = "~94";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepSQLServerProperties_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.cmbInstance, 0);
            this.Controls.SetChildIndex(this.lbl3202, 0);
            this.Controls.SetChildIndex(this.cmbConnectUsing, 0);
            this.Controls.SetChildIndex(this.lbl3224, 0);
            this.Controls.SetChildIndex(this.lbl3225, 0);
            this.Controls.SetChildIndex(this.useListenerCred, 0);
            this.Controls.SetChildIndex(this.lbl3228, 0);
            this.Controls.SetChildIndex(this.txtLogin, 0);
            this.Controls.SetChildIndex(this.txtPassword, 0);
            this.Controls.SetChildIndex(this.sqlcheck, 0);
            this.Controls.SetChildIndex(this.btnAdvance, 0);
            this.Controls.SetChildIndex(this.lbl3229, 0);
            this.Controls.SetChildIndex(this.panelOs, 0);
            this.Controls.SetChildIndex(this.lbl3246, 0);
            this.Controls.SetChildIndex(this.panelCollector, 0);             
            this.panelOs.ResumeLayout(false);
            this.panelCollector.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}

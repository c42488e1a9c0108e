/*
 * Drives a wizard page where the user chooses automatic or manual handling for a Unix server and,
 * for automatic, enters a user, password and installation folder. Each time the page is shown,
 * ShowingStep reads the session, progress requester and server name; when ReloadStep is set it
 * also resets the fields and fills them from the earlier server step's XML response. OnNext
 * validates the fields and sends an asynchronous request whose callback picks the next page: a
 * summary request leads to StepSummary, a manual request to StepAgentUnix. The enable flags
 * captured during reload decide which fields SetFieldsState may enable in automatic mode.
 */
using System;
using com.precise.shared.apptierBase;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.I3BrowserDialog;
using com.precise.shared.logger;
using com.precise.shared.resource;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using com.precise.shared.BaseControls;
using System.Windows.Forms;
using System.Xml;

namespace com.precise.server
{
    /// <summary>
    /// Exposes an API to the specific installer. Required to have.
    /// </summary>
    public partial class StepServerUnix : BaseServerStep
    {
        public const string STEP_NAME = "StepServerUnix";

        /// <summary>
        /// Holds the raw response of the manual OS-type request, written by GetOSTypeCallBackFunc
        /// just before moving to StepAgentUnix.
        /// </summary>
        public string detectedResponseGetOSType = "";
        string strSessionID = null;
        clsProgressRequest progReq = null;
        string serverName = null;
        /// <summary>
        /// These three flags stay true until a reload in ShowingStep copies the fields' Enabled
        /// states into them; SetFieldsState and checkEnableBtnDir then never enable a field the
        /// server response left disabled.
        /// </summary>
        private bool enableI3EditUser = true;
        private bool enableI3EditPass = true;
        private bool enableI3EditDir = true;
        private PreciseValidation m_validation;

        #region C'tor/d'tor
        public StepServerUnix(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            InitializeComponent();
            // Overrides the designer's '\0' so the password field shows asterisks.
            I3EditPass.PasswordChar = '*';
            // Runs after InitializeComponent so that every control and its designer text exists to
            // be translated.
            clsResource.TranslateControls(Controls);
            
            m_validation = new PreciseValidation();

            // Only these three fields are checked by m_validation.Validate in OnNext; the radio
            // buttons are not registered.
            m_validation.SetControl(I3EditUser);
            m_validation.SetControl(I3EditPass);
            m_validation.SetControl(I3EditDir);
        }
        #endregion

        #region Events
        /// <summary>
        /// Main function when step is shown
        /// </summary>
        private void StepServerUnix_ShowingStep(object sender, ShowStepEventArgs e)
        {

            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_METHOD);

            strSessionID = ((APM_Wizard)Wizard).SessionID;
            progReq = ((APM_Wizard)Wizard).ProgressRequest;
            serverName = StepServer.ServerName;

            // The password is cleared on every showing, not only on reload, so coming back to this
            // page always asks for it again.
            I3EditPass.Text = "";
            
            // Each setup name ends with the current server name, so for a server "srv1" the user
            // field becomes "server-machine-install-user-srv1".
            I3EditDir.SetupName = "server-machine-installation-folder-"+serverName;
            I3EditUser.SetupName = "server-machine-install-user-" + serverName;
            I3EditPass.SetupName = "server-machine-install-encrypted-password-" + serverName;
            I3EditPass.IsPassword = true;

            if (ReloadStep)
            {
                // Cleared at once so the reset and refill below run a single time until ReloadStep
                // is set to true again.
                ReloadStep = false;
                
                //init UI
                RadioBtnAuto.Checked = true;
                // Runs before the Fill calls, so it applies the enable flags left from the
                // previous reload (or the initial true values), not the ones captured below.
                SetFieldsState();
                I3EditUser.Text = "";
                I3EditDir.Text = "";
                
                string detectedResponse = ((StepServer)Wizard.GetStep("StepServer")).detectedResponseSetServerData;
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(detectedResponse);
                clsBaseApptierWizard.Fill(doc, I3EditDir);
                clsBaseApptierWizard.Fill(doc, I3EditUser);
                string passEncrypted = I3EditPass.Text;
                clsBaseApptierWizard.Fill(doc, I3EditPass);
                I3EditPass.Text = passEncrypted;


                //define enable/disable states after server check
                enableI3EditPass = I3EditPass.Enabled;
                // Reads Enabled after the Fill calls, keeping whatever state they leave as the
                // limit for automatic mode.
                enableI3EditUser = I3EditUser.Enabled;
                enableI3EditDir = I3EditDir.Enabled;
                
                this.DisplayCommunicationInProgress(false);
            }
            // Runs on every showing because the password was just cleared, which disables the
            // browse button until a password is typed again.
            checkEnableBtnDir();

        }//StepServerUnix_ShowingStep()

        #region Next/Back

        /// <summary>
        /// Sorts out the string so that the validation for inappropriate charachters 
        /// wont fail on the directory field
        /// </summary>
        private void setScreenValidation()
        {
            // Trimming happens before Validate, so " /opt/app " is checked and sent as "/opt/app".
            I3EditDir.Text = I3EditDir.Text.Trim();
        }

        /// <summary>
        /// If selected radio btn for auto detection:
        //  validate required parameters and send the request to get the detected data.
        /// If selected radio btn for manual:
        //  invoke Unix step filling.
        /// </summary>
        public override void OnNext()
        {
            setScreenValidation();

            // On failed validation nothing is sent and the page stays as it is.
            if (m_validation.Validate() == false)
               return;

            if (RadioBtnAuto.Checked)
            {
                SetupRequest spSum = new SetupRequest("server-summary");
                spSum.AddParameter(I3EditDir);
                spSum.AddParameter(I3EditUser);
                spSum.AddParameter(I3EditPass);
                spSum.AddRequiredField("summary");

                DisplayCommunicationInProgress(true);
                // The call returns before the answer; the page only moves on inside
                // GetSummaryCallBackFunc.
                progReq.SendProgressRequest(spSum.GetData(), true, new clsRequest.RequestCallback(GetSummaryCallBackFunc), strSessionID, "", Wizard);
            }//if
            else
            {
                SetupRequest spOsTypeMan = new SetupRequest("server-manual-unix");
                spOsTypeMan.AddRequiredField("os-type");
                // The requested field name carries the server name, just like the setup names set
                // in ShowingStep.
                spOsTypeMan.AddRequiredField("server-machine-secured-protocol-"+serverName);
                DisplayCommunicationInProgress(true);
                progReq.SendProgressRequest(spOsTypeMan.GetData(), true, new clsRequest.RequestCallback(GetOSTypeCallBackFunc), strSessionID, "", Wizard);
            }//else

        }//OnNext()

        #endregion

        /// <summary>
        /// Handles detection request for that step.
        /// Activated Only in AUTO detection.
        /// </summary>
        /// <param name="strResponse">The operation's response or error string</param>
        private void GetSummaryCallBackFunc(string strResponse)
        {
            // Turned off before the response check so the page leaves its busy display even when
            // the request failed.
            this.DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);
            if (state != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                // On any response other than RESPONSE_OK the page stays where it is and NextStep
                // is left unchanged.
                return;
            }

            //init next step
            ((StepSummary)Wizard.GetStep("StepSummary")).GetSummaryResponse = strResponse;
            NextStep = "StepSummary";
            // Sets the summary page's back target to this page, because the summary can also be
            // reached from other pages.
            Wizard.GetStep("StepSummary").PreviousStep = Name;
            base.OnNext();
        }

        /// <summary>
        /// Handles detection request for OS type.
        /// Activated only in MANUAL detection.
        /// </summary>
        /// <param name="strResponse">The operation's response or error string</param>
        private void GetOSTypeCallBackFunc(string strResponse)
        {
            this.DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);
            if (state != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            //go to UNIX steps (task list getting)
            detectedResponseGetOSType = strResponse;
            // Forces StepAgentUnix to rebuild from the new response when it is shown.
            Wizard.GetStep("StepAgentUnix").ReloadStep = true;
            NextStep = "StepAgentUnix";
            Wizard.GetStep("StepAgentUnix").PreviousStep = Name;
            base.OnNext();
        }

        /// <summary>
        /// Defines users input fields state (enable/disable) according to radio buttons state.
        /// </summary>
        private void SetFieldsState()
        {
            // Automatic mode restores the states captured at reload; manual mode disables every
            // input and its labels regardless of those flags.
            if (RadioBtnAuto.Checked)
            {
                I3EditUser.Enabled = enableI3EditUser;
                LblUser.Enabled = enableI3EditUser;

                I3EditPass.Enabled = enableI3EditPass;
                LblPass.Enabled = enableI3EditPass;

                I3EditDir.Enabled = enableI3EditDir;
                lblDirDesc.Enabled = enableI3EditDir;
                LblDir.Enabled = enableI3EditDir;

            }//if(RadioBtnAuto.Checked)
            else
            {
                I3EditUser.Enabled = false;
                LblUser.Enabled = false;

                I3EditPass.Enabled = false;
                LblPass.Enabled = false;

                I3EditDir.Enabled = false;
                lblDirDesc.Enabled = false;
                LblDir.Enabled = false;
            }//else
            checkEnableBtnDir();

        }//SetFieldsState()

        private void checkEnableBtnDir()
        {
            // Examples: manual mode disables the button; automatic mode with user "root" and a
            // password of spaces disables it as well, since the trimmed password is empty; with
            // both filled in, the button follows enableI3EditDir.
            if (RadioBtnManual.Checked)
            {
                BtnDir.Enabled = false;
            }
            else
            {
                if (I3EditUser.Text.Trim() != "" && I3EditPass.Text.Trim() != "")
                {
                    BtnDir.Enabled = enableI3EditDir;
                }
                else
                {
                    BtnDir.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Called for Auto/Manual selection.
        /// </summary>
        private void RadioBtnAuto_CheckedChanged(object sender, EventArgs e)
        {
            SetFieldsState();
        }

        /// <summary>
        /// Opens the folder browser dialog and sets on screen the result.
        /// </summary>
        private void BtnDir_Click(object sender, EventArgs e)
        {
            BrowserDialog browsDlg = new BrowserDialog(Wizard);

            // Only the result of ConnectToUnix reaches the check below, since every other path
            // returns first.
            bool ret = true;
            if (I3EditUser.Text.Trim() != ""
                && I3EditPass.Text.Trim() != ""
                && RadioBtnAuto.Checked)
            {
                DisplayCommunicationInProgress(true);
                // Runs synchronously between the two busy-display calls; a false result skips the
                // browser dialog without a message.
                ret = browsDlg.ConnectToUnix(this.serverName, I3EditUser.Text, I3EditPass.Text, I3EditDir.Text, false, "");
                DisplayCommunicationInProgress(false);
            }
            else
            {
                //in manual detection or without user/pass can't connect
                return;
            }

            if (ret == true)
            {
                // A cancelled dialog leaves the folder field unchanged.
                browsDlg.ShowDialog();
                if (browsDlg.DialogResult == DialogResult.OK)
                {
                    I3EditDir.Text = browsDlg.Result;
                }
            }
        }
        #endregion //Events

        #region UI
        /// <summary>
        /// Both text handlers re-check the browse button so it turns on or off while the user
        /// types.
        /// </summary>
        private void I3EditUser_TextChanged(object sender, EventArgs e)
        {
            checkEnableBtnDir();
        }

        private void I3EditPass_TextChanged(object sender, EventArgs e)
        {

            checkEnableBtnDir();
        }
        #endregion
    }//class StepServerUnix
}//namespace

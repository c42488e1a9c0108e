/*
 * Lets the user enter a SAP ABAP web instance's server version, SAP connection fields and instance
 * name, and sends them to the setup service. When the step is shown with ReloadStep set, it asks
 * for the current values and fills the controls from the answer. Next validates the fields, sends
 * the values and, on a good answer, hands the whole response to the domains step before moving on.
 * The Advanced button sends the same values with an advanced-get request and opens dlgAdvanced on
 * the answer. If that dialog is not closed with OK, a cancel request is sent. Each request turns
 * the progress display on, and its callback turns it off again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using com.precise.shared.apptierBase;
using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;

namespace com.precise.apptiers.web
{
    /// <summary>
    /// Wizard step for the properties of a SAP ABAP web instance: the web server version, the SAP
    /// system connection (system, application server, system number, user, password, client) and
    /// the instance name. It loads them with the instance step's apptier-get-properties-data and
    /// sends them with the apptier wizards' apptier-set-instance-data, whose answer goes to the
    /// domains step, as the IIS and Oracle steps do.
    /// </summary>
    public class StepWebInstancePropertiesSAPABAP : BaseApptierStep
    {
        /// <summary>
        /// Used as this control's Name and given to the next step as its PreviousStep, so Back from
        /// there returns here.
        /// </summary>
        public const string STEP_NAME = "StepWebInstancePropertiesSAPABAP";

        private PreciseValidation m_validation;
        /// <summary>
        /// Tab the advanced dialog showed when it was last closed; -1 until it has been opened
        /// once, and carried over to the next opening.
        /// </summary>
        private int iSelectedTab = -1;

        private PreciseCombo cmbWebSiteVersion;
        private PreciseTextBox txtSapSystem;
        private PreciseTextBox txtAppServer;
        private PreciseTextBox txtSystemNumber;
        private PreciseTextBox txtUser;
        private PreciseTextBox txtPassword;
        private PreciseTextBox txtClient;
        private PreciseTextBox txtInstanceName;
        private PreciseButton btnAdvanced;
        private System.ComponentModel.IContainer components = null;

        public StepWebInstancePropertiesSAPABAP(APM_BaseWizard myWizard) : base(myWizard)
        {
            InitializeComponent();

            // Each control gets the setup parameter name it stands for before any request below is
            // built from it.
            cmbWebSiteVersion.SetupName = APM_Wizard.PARAMETER_WEB_SERVER_VERSION;
            txtSapSystem.SetupName = APM_Wizard.PARAMETER_SAP_SYSTEM_NAME;
            txtAppServer.SetupName = APM_Wizard.PARAMETER_SAP_DEFAULT_APPLICATION_SERVER;
            txtSystemNumber.SetupName = APM_Wizard.PARAMETER_SAP_SYSTEM_NUMBER;
            txtUser.SetupName = APM_Wizard.PARAMETER_SAP_USER;
            txtPassword.SetupName = APM_Wizard.PARAMETER_SAP_ENCRYPTED_PASSWORD;
            txtPassword.IsPassword = true;
            txtClient.SetupName = APM_Wizard.PARAMETER_SAP_CLIENT_ID;
            txtInstanceName.SetupName = APM_Wizard.PARAMETER_INSTANCE_IDENTIFIER;

            // Same masks as the SAP fields of the interpoint tab.
            txtSapSystem.CharacterCasing = CharacterCasing.Upper;
            // Upper-case and at most three characters, so typing "abc" gives "ABC".
            txtSapSystem.MaxLength = 3;
            // The pattern also accepts an empty text, so a partial entry is allowed while typing;
            // MaxLength caps it at two digits, e.g. "07".
            txtSystemNumber.SetMaskRegularExpression("^[0-9]{0,2}$");
            txtSystemNumber.MaxLength = 2;
            txtClient.SetMaskRegularExpression("^[0-9]{0,3}$");
            txtClient.MaxLength = 3;

            // Runs after InitializeComponent, so the labels that AddRow created are among the
            // controls translated.
            clsResource.TranslateControls(this.Controls);

            // Only these seven controls are checked by Validate in OnNext and btnAdvanced_Click;
            // txtPassword is not registered.
            m_validation = new PreciseValidation();
            m_validation.SetControl(txtInstanceName);
            m_validation.SetControl(cmbWebSiteVersion);
            m_validation.SetControl(txtSapSystem);
            m_validation.SetControl(txtAppServer);
            m_validation.SetControl(txtSystemNumber);
            m_validation.SetControl(txtUser);
            m_validation.SetControl(txtClient);

            txtInstanceName.SetEmptyTextLabelDefault();
        }

        private void StepWebInstancePropertiesSAPABAP_ShowingStep(object sender, ShowStepEventArgs e)
        {
            // The left bar is updated on every showing, even when nothing is reloaded.
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_APPLICATION);
            if (ReloadStep)
            {
                // Cleared before sending, so later showings keep the user's edits and fetch
                // nothing until ReloadStep is set again.
                ReloadStep = false;
                // Asks for the current value of each of the eight fields; GetSapData_CBF fills
                // them from the answer.
                SetupRequest request = new SetupRequest("apptier-get-properties-data");
                request.AddRequiredField(cmbWebSiteVersion);
                request.AddRequiredField(txtSapSystem);
                request.AddRequiredField(txtAppServer);
                request.AddRequiredField(txtSystemNumber);
                request.AddRequiredField(txtUser);
                request.AddRequiredField(txtPassword);
                request.AddRequiredField(txtClient);
                request.AddRequiredField(txtInstanceName);

                DisplayCommunicationInProgress(true);
                // Asynchronous: the fields keep their values until the callback runs.
                Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(GetSapData_CBF), Wizard.SessionID, "", Wizard);
            }
        }

        private void GetSapData_CBF(string strResponse)
        {
            // The progress display is turned off before the check, so it also goes off on an error
            // answer, which leaves the controls as they were.
            DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument response = new XmlDocument();
                response.LoadXml(strResponse);
                clsBaseApptierWizard.Fill(response, cmbWebSiteVersion);
                clsBaseApptierWizard.Fill(response, txtSapSystem);
                clsBaseApptierWizard.Fill(response, txtAppServer);
                clsBaseApptierWizard.Fill(response, txtSystemNumber);
                clsBaseApptierWizard.Fill(response, txtUser);
                clsBaseApptierWizard.Fill(response, txtPassword);
                clsBaseApptierWizard.Fill(response, txtClient);
                clsBaseApptierWizard.Fill(response, txtInstanceName);
            }
        }

        /// <summary>
        /// Shared by OnNext and btnAdvanced_Click, so both requests carry the same eight values,
        /// the password included.
        /// </summary>
        private void FillSetRequestParameters(SetupRequest request)
        {
            request.AddParameter(cmbWebSiteVersion);
            request.AddParameter(txtSapSystem);
            request.AddParameter(txtAppServer);
            request.AddParameter(txtSystemNumber);
            request.AddParameter(txtUser);
            request.AddParameter(txtPassword);
            request.AddParameter(txtClient);
            request.AddParameter(txtInstanceName);
        }

        public override void OnNext()
        {
            // An invalid field keeps the wizard on this step, and nothing is sent.
            if (!m_validation.Validate())
            {
                return;
            }
            SetupRequest request = new SetupRequest("apptier-set-instance-data");
            FillSetRequestParameters(request);
            // The domains step parses the ports from this response.
            request.AddRequiredField("force-advanced");
            request.AddRequiredField(APM_Wizard.PARAMETER_WEB_PORTS);
            request.AddRequiredField(APM_Wizard.PARAMETER_WEB_PORTS_DESCRIPTION);

            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(SetSapData_CBF), Wizard.SessionID, "", Wizard);
        }

        private void SetSapData_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                ((StepWebDomains)Wizard.GetStep("StepWebDomains")).strResponseDomainPorts = strResponse;
                Wizard.GetStep(NextStep).PreviousStep = STEP_NAME;
                base.OnNext();
            }
        }

        private void btnAdvanced_Click(object sender, EventArgs e)
        {
            // Same check as Next, so the advanced request is sent only when the registered fields
            // pass.
            if (!m_validation.Validate())
            {
                return;
            }
            // Starts from dlgAdvanced's own request and adds this step's values as they are typed,
            // before Next has sent them.
            SetupRequest request = dlgAdvanced.BuildGetAdvancedRequest(false);
            FillSetRequestParameters(request);
            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(OpenAdvanceDialogCallBackFunc), Wizard.SessionID, "", Wizard);
        }

        private void OpenAdvanceDialogCallBackFunc(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            // On an error answer the dialog is not opened and iSelectedTab keeps its value.
            if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }
            dlgAdvanced dlg = new dlgAdvanced(Wizard, Wizard.SessionID, false);
            dlg.m_getAdvanceResponse = strResponse;
            // Reopens the tab shown last time, or -1 on the first opening.
            dlg.AdvancedTab.SelectedIndex = iSelectedTab;
            dlg.ShowDialog();
            DialogResult result = dlg.DialogResult;
            // Read while the dialog still exists, before Dispose.
            iSelectedTab = dlg.AdvancedTab.SelectedIndex;
            dlg.Dispose();

            // Any result other than OK, such as closing the window, sends
            // apptier-get-advanced-cancel as a CANCEL popup; on OK nothing more is sent from this
            // step.
            if (result != DialogResult.OK)
            {
                SetupRequest request = new SetupRequest("apptier-get-advanced-cancel");
                request.SetPopup(SetupRequest.PopupType.CANCEL);
                DisplayCommunicationInProgress(true);
                Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(SetAdvancedCallBackFunc), Wizard.SessionID, "", Wizard);
            }
        }

        private void SetAdvancedCallBackFunc(string strResponse)
        {
            // Only turns off the progress display; the answer to the cancel request is not read.
            DisplayCommunicationInProgress(false);
        }

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// One label and one input per row, from y = 44 down in steps of 25.
        /// </summary>
        private void AddRow(Control input, string labelText, int row)
        {
            // The label at x = 19 and the input at x = 300 share the row's y; row 3 gives y = 44 +
            // 3 * 25 = 119 and an input TabIndex of 4.
            PreciseLabel label = new PreciseLabel();
            label.BackColor = Color.Transparent;
            label.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            label.Location = new Point(19, 44 + row * 25);
            label.Size = new Size(275, 14);
            label.TabStop = false;
            label.Text = labelText;
            input.Location = new Point(300, 44 + row * 25);
            input.Size = new Size(325, 18);
            // Rows 0 to 7 get tab indices 1 to 8, which is why btnAdvanced takes 9.
            input.TabIndex = row + 1;
            this.Controls.Add(label);
            this.Controls.Add(input);
        }

        /// <summary>
        /// Builds the eight rows in order, and the row number sets both position and tab order, so
        /// inserting a field means renumbering the rows after it. The last row sits at y = 219,
        /// above btnAdvanced at 266.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmbWebSiteVersion = new PreciseCombo();
            this.txtSapSystem = new PreciseTextBox();
            this.txtAppServer = new PreciseTextBox();
            this.txtSystemNumber = new PreciseTextBox();
            this.txtUser = new PreciseTextBox();
            this.txtPassword = new PreciseTextBox();
            this.txtClient = new PreciseTextBox();
            this.txtInstanceName = new PreciseTextBox();
            this.btnAdvanced = new PreciseButton();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Size = new Size(606, 16);
            this.LblTextDesc.Text = "~29301";
            this.cmbWebSiteVersion.DropDownStyle = ComboBoxStyle.DropDownList;
            this.txtPassword.PasswordChar = '*';
            AddRow(this.cmbWebSiteVersion, "~2937_InstacePropertiesGeneral", 0);
            AddRow(this.txtSapSystem, "~2934_InstacePropertiesSAPABAP", 1);
            AddRow(this.txtAppServer, "~SAPWithApplicationServer", 2);
            AddRow(this.txtSystemNumber, "~2937_InstacePropertiesSAPABAPSystemNumber", 3);
            AddRow(this.txtUser, "~2937_InstacePropertiesSAPABAPUserName", 4);
            AddRow(this.txtPassword, "~2937_InstacePropertiesSAPABAPPassword", 5);
            AddRow(this.txtClient, "~2937_InstacePropertiesSAPABAPSAPSystemClient", 6);
            AddRow(this.txtInstanceName, "~2938_InstaceProperties", 7);
            // 
            // btnAdvanced
            // 
            this.btnAdvanced.BackColor = Color.Transparent;
            this.btnAdvanced.FlatAppearance.BorderSize = 0;
            this.btnAdvanced.FlatStyle = FlatStyle.Flat;
            this.btnAdvanced.Location = new Point(544, 266);
            this.btnAdvanced.Name = "btnAdvanced";
            this.btnAdvanced.Size = new Size(81, 18);
            this.btnAdvanced.TabIndex = 9;
            this.btnAdvanced.Text = "~ADVANCED";
            this.btnAdvanced.Click += new EventHandler(this.btnAdvanced_Click);
            this.Controls.Add(this.btnAdvanced);
            // 
            // StepWebInstancePropertiesSAPABAP
            // 
            this.Name = STEP_NAME;
            this.NextStep = "StepWebDomains";
            this.PreviousStep = "StepWebProperties";
            this.StepDescription = "~WWProp";
            this.StepTitle = "~WWTitle";
            this.ShowingStep += new ShowStepEventHandler(this.StepWebInstancePropertiesSAPABAP_ShowingStep);
            this.ResumeLayout(false);
        }
        #endregion
    }
}

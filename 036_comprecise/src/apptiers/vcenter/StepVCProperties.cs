/*
 * Collects the vCenter connection settings for one wizard step and exchanges them with the server
 * as setup requests. When the step is shown with ReloadStep set, it loads stored values in edit
 * mode, or the server lists otherwise, and the callbacks fill the controls from the XML reply.
 * Next and Advanced both validate the screen and send the entered values first. Next advances only
 * after an OK reply, while Advanced then requests the popup data and shows the dialog. Each
 * request turns the progress display on and its callback turns it off.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using com.precise.shared.utils;
using com.precise.shared.BaseControls;
using com.precise.shared.encryption;
using com.precise.shared.resource;
using com.precise.shared.apptierBase;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.apptiers.vcenter;

namespace com.precise.apptiers.vcenter
{
    public class StepVCProperties : BaseApptierStep
    {
        public const String STEP_NAME = "StepVCProperties";

        private const String GET_ADVANCED_REQUEST = "apptier-get-advanced";
        private const String COLLECTOR_SERVER_MACHINE_NAME = "collector-server-machine-name";
        private const String INSTANCE_SERVER_MACHINE_NAME = "instance-server-machine-name";
        private const String VMWARE_CENTER_USER = "vmware-center-user";
        private const String VMWARE_CENTER_PORT = "vmware-center-port";
        private const String VMWARE_CENTER_ENCRYPTED_PASSWORD = "vmware-center-encrypted-password";
        private const String INSTANCE_NAME = "instance-name";
        private const String USE_SSL_CONFIGURATION = "vmware-center-use-ssl-configuration";
        private const String SSL_USE_CERTIFICATE = "vmware-center-ssl-use-certificate";

        /// <summary>
        /// Assigned only in the ShowingStep handler when ReloadStep is set. Every send in this
        /// class goes through it, so no request can be made before the step has been shown once.
        /// </summary>
        private clsProgressRequest progReq;
        private int iSelectedTab = -1;                      //will keep the last tab selected in the Advanced popup.

        PreciseValidation m_validation = null;
        private PreciseLabel lbl415;
        private PreciseCombo cmbServers;
        private PreciseButton btnAdd;
        private PreciseButton btnAdvance;
        private PreciseLabel lbl3229;
        private PreciseTextBox txtPassword;
        private PreciseTextBox txtLogin;
        private PreciseLabel lbl3228;
        private PreciseLabel lbl5110;
        private PreciseCombo cmbInstanceServers;
        private PreciseLabel lbl4352;
        private PreciseTextBox txtPort;
        private PreciseLabel lbl4365;
        public PreciseCheckbox chkUseCertificate;
        public PreciseCheckbox chkUseSsl;
        EncryptionMethodI3Internal i3Encryption = null;
        private System.ComponentModel.IContainer components = null;

        #region Begin-Setup operations

        /// <summary>
        /// After the designer controls exist, each one gets the SetupName that the SetupRequest and
        /// Fill calls below use for it. The port box gets its input pattern, the password box is
        /// flagged as a password, the texts are translated, and the five non-checkbox inputs are
        /// registered for validation.
        /// </summary>
        public StepVCProperties(APM_BaseWizard myWizard) : base(myWizard)
        {
            InitializeComponent();

            //Set the Precise Control Names
            cmbServers.SetupName = COLLECTOR_SERVER_MACHINE_NAME;
            cmbInstanceServers.SetupName = INSTANCE_SERVER_MACHINE_NAME;
            txtPort.SetupName = VMWARE_CENTER_PORT;
            // Matches whole numbers from 1 to 65535 with no leading zero. For example, "8080"
            // matches through the [1-9]\d{0,3} branch, and "65535" through 6553[0-5]. "0", "065"
            // and "65536" match no branch.
            txtPort.SetMaskRegularExpression(@"^(6553[0-5]|655[0-2]\d|65[0-4]\d\d|6[0-4]\d{3}|[1-5]\d{4}|[1-9]\d{0,3}|1)$");
            txtLogin.SetupName = VMWARE_CENTER_USER;            
            chkUseSsl.SetupName = USE_SSL_CONFIGURATION;
            chkUseCertificate.SetupName = SSL_USE_CERTIFICATE;
            txtPassword.SetupName = VMWARE_CENTER_ENCRYPTED_PASSWORD;            
            txtPassword.IsPassword = true;

            // Runs after InitializeComponent, so every child control already exists when its text
            // is translated.
            clsResource.TranslateControls(this.Controls);

            i3Encryption = new EncryptionMethodI3Internal();

            // The SSL and certificate checkboxes are not registered, so IsScreenValid checks only
            // the combos, login, password and port.
            m_validation = new PreciseValidation();
            m_validation.SetControl(cmbInstanceServers);
            m_validation.SetControl(cmbServers);
            m_validation.SetControl(txtLogin);
            m_validation.SetControl(txtPassword);
            m_validation.SetControl(txtPort);            
        }

        /// <summary>
        /// The left-bar marker is updated on every showing, but the server is queried only while
        /// ReloadStep is true. Edit mode loads the entity's saved values; otherwise the server and
        /// instance lists are fetched.
        /// </summary>
        private void StepVCProperties_ShowingStep(object sender, ShowStepEventArgs e)
        {
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PROPERTIES);
            if (ReloadStep)
            {
                // Cleared before any request goes out, so showing the step again (for example
                // after Back) keeps what the user typed instead of reloading it.
                ReloadStep = false;
                progReq = Wizard.ProgressRequest;

                if (Wizard.isEdit()) SendEditRequest();
                else GetCombosResponse();
            }
        }

        #endregion

        #region Edit Wizard

        /// <summary>
        /// Asks for the stored settings of the entity in Wizard.EntityId. The required fields name
        /// the six controls whose values EditCallbackFunc fills. The password is not requested, so
        /// it stays empty in edit mode until it is retyped.
        /// </summary>
        private void SendEditRequest()
        {
            DisplayCommunicationInProgress(true);
            SetupRequest req = new SetupRequest("apptier-edit");
            req.AddParameterSetupMode(SetupRequest.SetupMode.EDIT);
            req.AddParameter("instance-id", Wizard.EntityId);
            req.AddRequiredField(cmbServers);
            req.AddRequiredField(cmbInstanceServers);
            req.AddRequiredField(txtPort);
            req.AddRequiredField(txtLogin);
            req.AddRequiredField(chkUseSsl);
            req.AddRequiredField(chkUseCertificate);

            progReq.SendProgressRequest(req.GetData(), true, EditCallbackFunc, Wizard.SessionID, "", Wizard);
        }

        /// <summary>
        /// On any reply other than RESPONSE_OK, only the progress display is cleared and the
        /// controls keep their values. The instance combo is filled before port and login. If
        /// filling it raises SelectedIndexChanged, the handler's clearing happens before those
        /// boxes get their values.
        /// </summary>
        private void EditCallbackFunc(String strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState response = clsProgressRequest.CheckResponse(strResponse);
            if (response == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(strResponse);
                clsBaseApptierWizard.Fill(doc, cmbServers);
                clsBaseApptierWizard.Fill(doc, cmbInstanceServers);
                clsBaseApptierWizard.Fill(doc, txtPort);
                clsBaseApptierWizard.Fill(doc, txtLogin);
                // The Add button is filled under the server combo's field name, not under a name
                // of its own.
                clsBaseApptierWizard.Fill(doc, btnAdd, cmbServers.SetupName);
                clsBaseApptierWizard.Fill(doc, chkUseSsl);
                clsBaseApptierWizard.Fill(doc, chkUseCertificate);
            }
        }

        #endregion

        #region Standard Wizard


        /// <summary>
        /// Used both on a first showing outside edit mode and after the Add-server dialog closes
        /// with OK, so the combos are refilled with the new server.
        /// </summary>
        private void GetCombosResponse()
        {
            DisplayCommunicationInProgress(true);
            SetupRequest req = new SetupRequest("apptier-get-servers");
            req.AddRequiredField(cmbServers);
            req.AddRequiredField(cmbInstanceServers);
            req.AddRequiredField(chkUseSsl);

            progReq.SendProgressRequest(req.GetData(), true, FillServersCombo, Wizard.SessionID, "", Wizard);
        }

        private void FillServersCombo(String strResponse)
        {
            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState response = clsProgressRequest.CheckResponse(strResponse);
            if (response == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(strResponse);
                clsBaseApptierWizard.Fill(doc, cmbServers);
                clsBaseApptierWizard.Fill(doc, cmbInstanceServers);
                clsBaseApptierWizard.Fill(doc, txtPort);
                clsBaseApptierWizard.Fill(doc, txtLogin);
                clsBaseApptierWizard.Fill(doc, btnAdd, cmbServers.SetupName);
                clsBaseApptierWizard.Fill(doc, chkUseSsl);
                clsBaseApptierWizard.Fill(doc, chkUseCertificate);
            }
        }

        #endregion

        #region OnNext

        /// <summary>
        /// Does not call base.OnNext here. The step advances only from SetServerCallBackFunc, once
        /// the server has accepted the values, so an invalid screen or a failed reply leaves the
        /// user on this step.
        /// </summary>
        public override void OnNext()
        {
            if (IsScreenValid())
            {
                DisplayCommunicationInProgress(true);
                SetupRequest request;

                request = getServerServerRequest();

                progReq.SendProgressRequest(request.GetData(), true, SetServerCallBackFunc, Wizard.SessionID, "", Wizard);
            }
        }

        /// <summary>
        /// Shared by Next and Advanced. It is the only request that carries the password, along
        /// with the values of all seven inputs.
        /// </summary>
        private SetupRequest getServerServerRequest()
        {
            SetupRequest request = new SetupRequest("apptier-set-server");
            request.AddParameter(cmbServers);
            request.AddParameter(cmbInstanceServers);
            request.AddParameter(txtPort);
            request.AddParameter(txtLogin);
            request.AddParameter(txtPassword);
            request.AddParameter(chkUseSsl);
            request.AddParameter(chkUseCertificate);

            return request;
        }

        private void SetServerCallBackFunc(String strResponse)
        {
            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState response = clsProgressRequest.CheckResponse(strResponse);
            if (response == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                base.OnNext();
            }
        }

        #endregion

        private bool IsScreenValid()
        {
            return m_validation.Validate();
        }

        /// <summary>
        /// The add-server wrapper is given the wizard and the server combo. The lists are fetched
        /// again only when it returns DialogResult.OK; any other result leaves the combos as they
        /// are.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            DialogResult result = BaseAppTierWizard.addServerWizardWrapper(Wizard, null, cmbServers);
            if (result == DialogResult.OK)
                GetCombosResponse();
        }

        /// <summary>
        /// Sends the same set-server request as Next. The advanced popup is requested only from its
        /// OK callback, so nothing opens while the screen is invalid or the save fails.
        /// </summary>
        private void btnAdvance_Click(object sender, EventArgs e)
        {
            if (IsScreenValid())
            {
                DisplayCommunicationInProgress(true);
                SetupRequest request;

                request = getServerServerRequest();

                progReq.SendProgressRequest(request.GetData(), true, OpenAdvanced_CBF, Wizard.SessionID, "", Wizard);
            }
        }


        private void OpenAdvanced_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState response = clsProgressRequest.CheckResponse(strResponse);
            if (response == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                // The indicator was just cleared for the finished request and is turned on again
                // for the popup request that follows.
                DisplayCommunicationInProgress(true);

                SetupRequest Req = new SetupRequest(GET_ADVANCED_REQUEST);
                Req.SetPopup(SetupRequest.PopupType.OPEN);
                Req.AddRequiredField("vmware-center-exclude-servers");

                progReq.SendProgressRequest(Req.GetData(), true, AdvancedOpen_CBF, Wizard.SessionID, "", Wizard);
            }
        }

                
        /// <summary>
        /// Shows the advanced dialog modally with the reply XML. No further request follows an OK
        /// close. Any other result sends a CANCEL popup request on the same request name, and its
        /// callback only clears the progress display.
        /// </summary>
        private void AdvancedOpen_CBF(String strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState response = clsProgressRequest.CheckResponse(strResponse);
            if (response == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                dlgAdvanced DlgAdvanced = new dlgAdvanced(strResponse, Wizard, Wizard.SessionID);
                // Restores the tab from the last time the dialog closed. On the first opening this
                // is the initial -1.
                DlgAdvanced.AdvancedTab.SelectedIndex = iSelectedTab;
                DlgAdvanced.ShowDialog();
                DialogResult result = DlgAdvanced.DialogResult;
                // Read after ShowDialog returns, so the next opening starts on the tab the user
                // left.
                iSelectedTab = DlgAdvanced.AdvancedTab.SelectedIndex;

                DlgAdvanced = null;

                if (result != DialogResult.OK)
                {
                    DisplayCommunicationInProgress(true);
                    SetupRequest Req = new SetupRequest(GET_ADVANCED_REQUEST);
                    Req.SetPopup(SetupRequest.PopupType.CANCEL);

                    progReq.SendProgressRequest(Req.GetData(), true, SetAdvanced_CBF, Wizard.SessionID, "", Wizard);
                }
            }
        }

        private void SetAdvanced_CBF(String strResponse)
        {
            DisplayCommunicationInProgress(false);
        }

        
        /// <summary>
        /// Changing the instance server empties port, login and password, so values typed for one
        /// server are not sent with another.
        /// </summary>
        private void cmbInstanceServers_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtPort.Text = "";
            txtLogin.Text = "";
            txtPassword.Text = "";
        }

        /// <summary>
        /// The certificate option can be changed only while SSL is checked. Its Checked value is
        /// not reset here, so it is still sent in requests while disabled.
        /// </summary>
        private void chkUseSsl_CheckedChanged(object sender, EventArgs e)
        {
            chkUseCertificate.Enabled = chkUseSsl.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places the labels and inputs, and wires the Add, Advanced, instance-change
        /// and SSL handlers plus ShowingStep. It also sets StepSummary as the step that follows
        /// this one.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepVCProperties));
            this.lbl415 = new PreciseLabel();
            this.cmbServers = new PreciseCombo();
            this.btnAdd = new PreciseButton();
            this.btnAdvance = new PreciseButton();
            this.lbl3229 = new PreciseLabel();
            this.txtPassword = new PreciseTextBox();
            this.txtLogin = new PreciseTextBox();
            this.lbl3228 = new PreciseLabel();
            this.lbl5110 = new PreciseLabel();
            this.cmbInstanceServers = new PreciseCombo();
            this.lbl4352 = new PreciseLabel();
            this.txtPort = new PreciseTextBox();
            this.lbl4365 = new PreciseLabel();
            this.chkUseCertificate = new PreciseCheckbox();
            this.chkUseSsl = new PreciseCheckbox();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Size = new System.Drawing.Size(606, 16);
            this.LblTextDesc.Text = "~5111";
            // 
            // lbl415
            // 
            this.lbl415.BackColor = System.Drawing.Color.Transparent;
            this.lbl415.DoGotFocus = false;
            this.lbl415.DrawBorder = false;
            this.lbl415.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl415.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl415.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lbl415.Location = new System.Drawing.Point(19, 44);
            this.lbl415.Name = "lbl415";
            this.lbl415.ShowFocus = true;
            this.lbl415.Size = new System.Drawing.Size(275, 14);
            this.lbl415.TabIndex = 20;
            this.lbl415.TabStop = false;
            this.lbl415.Text = "~415";
            // 
            // cmbServers
            // 
            this.cmbServers.BackColor = System.Drawing.Color.Transparent;
            this.cmbServers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbServers.Location = new System.Drawing.Point(300, 44);
            this.cmbServers.Name = "cmbServers";
            this.cmbServers.SelectedIndex = -1;
            this.cmbServers.Size = new System.Drawing.Size(237, 18);
            this.cmbServers.TabIndex = 18;
            this.cmbServers.Value = "";
            // 
            // btnAdd
            // 
            this.btnAdd.AllowResize = false;
            this.btnAdd.BackColor = System.Drawing.Color.Transparent;
            this.btnAdd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdd.BackgroundImage")));
            this.btnAdd.FlatAppearance.BorderSize = 0;
            this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdd.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAdd.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
            this.btnAdd.Location = new System.Drawing.Point(544, 44);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(81, 18);
            this.btnAdd.TabIndex = 19;
            this.btnAdd.Text = "~AddServer";
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnAdvance
            // 
            this.btnAdvance.AllowResize = false;
            this.btnAdvance.BackColor = System.Drawing.Color.Transparent;
            this.btnAdvance.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdvance.BackgroundImage")));
            this.btnAdvance.FlatAppearance.BorderSize = 0;
            this.btnAdvance.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdvance.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAdvance.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
            this.btnAdvance.Location = new System.Drawing.Point(544, 291);
            this.btnAdvance.Name = "btnAdvance";
            this.btnAdvance.Size = new System.Drawing.Size(81, 18);
            this.btnAdvance.TabIndex = 24;
            this.btnAdvance.Text = "~ADVANCED";
            this.btnAdvance.UseVisualStyleBackColor = false;
            this.btnAdvance.Click += new System.EventHandler(this.btnAdvance_Click);
            // 
            // lbl3229
            // 
            this.lbl3229.BackColor = System.Drawing.Color.Transparent;
            this.lbl3229.DoGotFocus = false;
            this.lbl3229.DrawBorder = false;
            this.lbl3229.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl3229.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl3229.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lbl3229.Location = new System.Drawing.Point(19, 169);
            this.lbl3229.Name = "lbl3229";
            this.lbl3229.ShowFocus = true;
            this.lbl3229.Size = new System.Drawing.Size(275, 14);
            this.lbl3229.TabIndex = 46;
            this.lbl3229.TabStop = false;
            this.lbl3229.Text = "~3229";
            // 
            // txtPassword
            // 
            this.txtPassword.BackColor = System.Drawing.Color.White;
            this.txtPassword.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtPassword.DoGotFocus = false;
            this.txtPassword.DrawBorder = true;
            this.txtPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtPassword.ForeColor = System.Drawing.Color.White;
            this.txtPassword.Location = new System.Drawing.Point(300, 169);
            this.txtPassword.MaxLength = 32767;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.SelectionLength = 0;
            this.txtPassword.SelectionStart = 0;
            this.txtPassword.Size = new System.Drawing.Size(325, 18);
            this.txtPassword.TabIndex = 23;
            // 
            // txtLogin
            // 
            this.txtLogin.BackColor = System.Drawing.Color.White;
            this.txtLogin.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtLogin.DoGotFocus = false;
            this.txtLogin.DrawBorder = true;
            this.txtLogin.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtLogin.ForeColor = System.Drawing.Color.White;
            this.txtLogin.Location = new System.Drawing.Point(300, 144);
            this.txtLogin.MaxLength = 32767;
            this.txtLogin.Name = "txtLogin";
            this.txtLogin.PasswordChar = '\0';
            this.txtLogin.SelectionLength = 0;
            this.txtLogin.SelectionStart = 0;
            this.txtLogin.Size = new System.Drawing.Size(325, 18);
            this.txtLogin.TabIndex = 22;
            // 
            // lbl3228
            // 
            this.lbl3228.BackColor = System.Drawing.Color.Transparent;
            this.lbl3228.DoGotFocus = false;
            this.lbl3228.DrawBorder = false;
            this.lbl3228.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl3228.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl3228.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lbl3228.Location = new System.Drawing.Point(19, 144);
            this.lbl3228.Name = "lbl3228";
            this.lbl3228.ShowFocus = true;
            this.lbl3228.Size = new System.Drawing.Size(275, 14);
            this.lbl3228.TabIndex = 45;
            this.lbl3228.TabStop = false;
            this.lbl3228.Text = "~3228";
            // 
            // lbl5110
            // 
            this.lbl5110.BackColor = System.Drawing.Color.Transparent;
            this.lbl5110.DoGotFocus = false;
            this.lbl5110.DrawBorder = false;
            this.lbl5110.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl5110.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.lbl5110.ForeColor = System.Drawing.Color.FromArgb(78, 105, 152);
            this.lbl5110.Location = new System.Drawing.Point(19, 69);
            this.lbl5110.Name = "lbl5110";
            this.lbl5110.ShowFocus = true;
            this.lbl5110.Size = new System.Drawing.Size(606, 15);
            this.lbl5110.TabIndex = 44;
            this.lbl5110.TabStop = false;
            this.lbl5110.Text = "~5110";
            // 
            // cmbInstanceServers
            // 
            this.cmbInstanceServers.BackColor = System.Drawing.Color.Transparent;
            this.cmbInstanceServers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.cmbInstanceServers.Location = new System.Drawing.Point(300, 94);
            this.cmbInstanceServers.Name = "cmbInstanceServers";
            this.cmbInstanceServers.SelectedIndex = -1;
            this.cmbInstanceServers.Size = new System.Drawing.Size(325, 18);
            this.cmbInstanceServers.TabIndex = 20;
            this.cmbInstanceServers.Value = "";
            this.cmbInstanceServers.SelectedIndexChanged += new System.EventHandler(this.cmbInstanceServers_SelectedIndexChanged);
            // 
            // lbl4352
            // 
            this.lbl4352.BackColor = System.Drawing.Color.Transparent;
            this.lbl4352.DoGotFocus = false;
            this.lbl4352.DrawBorder = false;
            this.lbl4352.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl4352.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl4352.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lbl4352.Location = new System.Drawing.Point(19, 94);
            this.lbl4352.Name = "lbl4352";
            this.lbl4352.ShowFocus = true;
            this.lbl4352.Size = new System.Drawing.Size(275, 14);
            this.lbl4352.TabIndex = 48;
            this.lbl4352.TabStop = false;
            this.lbl4352.Text = "~4352";
            // 
            // txtPort
            // 
            this.txtPort.BackColor = System.Drawing.Color.White;
            this.txtPort.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtPort.DoGotFocus = false;
            this.txtPort.DrawBorder = true;
            this.txtPort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtPort.ForeColor = System.Drawing.Color.White;
            this.txtPort.Location = new System.Drawing.Point(300, 119);
            this.txtPort.MaxLength = 32767;
            this.txtPort.Name = "txtPort";
            this.txtPort.PasswordChar = '\0';
            this.txtPort.SelectionLength = 0;
            this.txtPort.SelectionStart = 0;
            this.txtPort.Size = new System.Drawing.Size(325, 18);
            this.txtPort.TabIndex = 21;
            // 
            // lbl4365
            // 
            this.lbl4365.BackColor = System.Drawing.Color.Transparent;
            this.lbl4365.DoGotFocus = false;
            this.lbl4365.DrawBorder = false;
            this.lbl4365.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl4365.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl4365.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lbl4365.Location = new System.Drawing.Point(19, 119);
            this.lbl4365.Name = "lbl4365";
            this.lbl4365.ShowFocus = true;
            this.lbl4365.Size = new System.Drawing.Size(275, 14);
            this.lbl4365.TabIndex = 50;
            this.lbl4365.TabStop = false;
            this.lbl4365.Text = "~4365";
            // 
            // chkUseCertificate
            // 
            this.chkUseCertificate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkUseCertificate.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkUseCertificate.Location = new System.Drawing.Point(38, 219);
            this.chkUseCertificate.Name = "chkUseCertificate";
            this.chkUseCertificate.Size = new System.Drawing.Size(587, 18);
            this.chkUseCertificate.TabIndex = 10;
            this.chkUseCertificate.Text = "~UseCertificate";
            // 
            // chkUseSsl
            // 
            this.chkUseSsl.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkUseSsl.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkUseSsl.Location = new System.Drawing.Point(19, 194);
            this.chkUseSsl.Name = "chkUseSsl";
            this.chkUseSsl.Size = new System.Drawing.Size(606, 18);
            this.chkUseSsl.TabIndex = 61;
            this.chkUseSsl.Text = "~UseSSL";
            this.chkUseSsl.CheckedChanged += new System.EventHandler(this.chkUseSsl_CheckedChanged);
            // 
            // StepVCProperties
            // 
            this.Controls.Add(this.chkUseCertificate);
            this.Controls.Add(this.chkUseSsl);
            this.Controls.Add(this.txtPort);
            this.Controls.Add(this.lbl4365);
            this.Controls.Add(this.lbl4352);
            this.Controls.Add(this.cmbInstanceServers);
            this.Controls.Add(this.lbl3229);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.txtLogin);
            this.Controls.Add(this.lbl3228);
            this.Controls.Add(this.lbl5110);
            this.Controls.Add(this.btnAdvance);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.cmbServers);
            this.Controls.Add(this.lbl415);
            this.Name = STEP_NAME;
            this.NextStep = "StepSummary";
            this.StepDescription = "~93";
            this.StepTitle = "~VCTitle";
            this.ShowingStep += new ShowStepEventHandler(this.StepVCProperties_ShowingStep);
            this.Controls.SetChildIndex(this.lbl415, 0);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.cmbServers, 0);
            this.Controls.SetChildIndex(this.btnAdd, 0);
            this.Controls.SetChildIndex(this.btnAdvance, 0);
            this.Controls.SetChildIndex(this.lbl5110, 0);
            this.Controls.SetChildIndex(this.lbl3228, 0);
            this.Controls.SetChildIndex(this.txtLogin, 0);
            this.Controls.SetChildIndex(this.txtPassword, 0);
            this.Controls.SetChildIndex(this.lbl3229, 0);
            this.Controls.SetChildIndex(this.cmbInstanceServers, 0);
            this.Controls.SetChildIndex(this.lbl4352, 0);
            this.Controls.SetChildIndex(this.lbl4365, 0);
            this.Controls.SetChildIndex(this.txtPort, 0);
            this.Controls.SetChildIndex(this.chkUseSsl, 0);
            this.Controls.SetChildIndex(this.chkUseCertificate, 0);
            this.ResumeLayout(false);
        }
    }
}

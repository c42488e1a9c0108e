/*
 * Runs the wizard step where the user picks a new or an existing Oracle account and its password,
 * then sends that choice to the app tier. When shown with ReloadStep set, the step fills its
 * controls from the XML that StepOracleProperties stored in strDetectedI3UsersResponse. The
 * Advanced button sends an open request, and its callback shows dlgAdvanced. If that dialog ends
 * with anything but OK, a cancel request follows. Next validates the fields and sends
 * "apptier-set-i3-user", and the callback picks the next step from the schema text in the
 * response. The two radio buttons decide which pair of user and password boxes is enabled and
 * sent.
 */
using System;
using System.Windows.Forms;

using com.precise.shared.apptierBase;
using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.encryption;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.message;
using System.Drawing;
using System.Xml;
using System.ComponentModel;


namespace com.precise.apptiers.oracle
{
    public class StepOraclei3User : BaseApptierStep
    {
        //Steps names
        public const string STEP_NAME = "StepOraclei3User";
        //step field names
        private const string SCHEMA_TEXT    = "oracle-schema-text";
        /// <summary>
        /// Both txtUserName and txtExistUser carry this setup name, so the request holds the user
        /// under one key whichever box getUserTextBox returns.
        /// </summary>
        public const string I3_USER = "oracle-i3-user";
        /// <summary>
        /// Both password boxes share this setup name, in the same way as I3_USER for the user
        /// boxes.
        /// </summary>
        public const string I3_ENCRYPTED_PASSWORD = "oracle-i3-encrypted-password";

        /// <summary>
        /// Holds the five text boxes registered in the constructor; CheckFields returns its
        /// Validate result.
        /// </summary>
        private PreciseValidation       m_validation;

        //encryption
        //----------------------------------------------
        private EncryptionMethodI3Internal                          i3Encryption;


        //UI
        //-----------------------------------------------
        private dlgAdvanced m_advanced;
        /// <summary>
        /// Remembers the dlgAdvanced tab between openings. It is -1 until the dialog has closed
        /// once, and is applied to each new dialog before that dialog is shown.
        /// </summary>
        private int iSelectedTab = -1;
        /// <summary>
        /// Reset to empty on every OK reply to "apptier-set-i3-user", then set to the returned
        /// schema text when there is one.
        /// </summary>
        public string strSchema = "";
        private Panel panel1;
        private PreciseButton btnFindUser;
        private PreciseLabel label1;
        private PreciseLabel lbl2629;
        private PreciseTextBox txtConfirmPwd;
        private PreciseTextBox txtPassword;
        private PreciseLabel lbl2631;
        private PreciseButton btnAdvance;
        private PreciseRadio rbExistUser;
        public PreciseRadio rbNewUser;
        private PreciseTextBox txtExistPassword;
        private PreciseLabel lblExistPassword;
        private PreciseLabel lblExistUser;
        public PreciseTextBox txtUserName;
        private PreciseTextBox txtExistUser;
        private PreciseLabel label2;
            /// <summary> 
            /// Required designer variable.
            /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent must run first, because every later line uses the controls it
        /// creates.
        /// </summary>
        public StepOraclei3User(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            InitializeComponent();
            
            i3Encryption = new EncryptionMethodI3Internal();

            // Translation runs after the controls exist, so texts such as "~2702" set in
            // InitializeComponent are replaced.
            clsResource.TranslateControls(this.Controls);

            m_validation = new PreciseValidation();

            //setting user options
            //-------------------------
            rbNewUser.SetupName = "oracle-create-new-user";
            // Setup names tie each control to a field key in requests and in the detected XML read
            // by clsBaseApptierWizard.Fill.
            txtUserName.SetupName = I3_USER;
            txtExistUser.SetupName = I3_USER;

            //setting password options
            //-------------------------
            txtPassword.SetupName = I3_ENCRYPTED_PASSWORD;
            txtPassword.IsPassword = true;
            txtExistPassword.SetupName = I3_ENCRYPTED_PASSWORD;
            txtExistPassword.IsPassword = true;

            //validation
            //----------------------
            m_validation.SetControl(txtConfirmPwd);
            m_validation.SetControl(txtExistPassword);
            m_validation.SetControl(txtExistUser);
            m_validation.SetControl(txtPassword);
            m_validation.SetControl(txtUserName);
        }

        /// <summary>
        /// The left bar is updated on every show. The fields are refilled only while ReloadStep is
        /// true, and clearing that flag keeps the user's edits on later visits.
        /// </summary>
        private void StepOraclei3User_ShowingStep(object sender, ShowStepEventArgs e)
        {
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_SCHEMA);
            
            if (!ReloadStep)
                return;

            ReloadStep = false;

            // Both new-user password boxes are cleared together, so the match check in OnNext
            // starts from two empty values.
            txtPassword.Text = "";
            txtConfirmPwd.Text = "";

            // Fill all relevant fields according to detected data
            string strOracleTab = ((StepOracleProperties)Wizard.GetStep("StepOracleProperties")).strDetectedI3UsersResponse;
            XmlDocument xmlDoc = new System.Xml.XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities. Malformed XML
            // still throws XmlException, and nothing here catches it.
            xmlDoc.XmlResolver = null;

            xmlDoc.LoadXml(strOracleTab);
            // The radio is filled first because its Checked state decides which pair of boxes is
            // filled next.
            clsBaseApptierWizard.Fill(xmlDoc, rbNewUser);

            if (rbNewUser.Checked)
            {
                clsBaseApptierWizard.Fill(xmlDoc, txtUserName);
            }
            else
            {
                // Checking rbExistUser raises CheckedChanged, which runs setUserBoxes and enables
                // the existing-user boxes.
                rbExistUser.Checked = true;

                clsBaseApptierWizard.Fill(xmlDoc, txtExistUser);
                clsBaseApptierWizard.Fill(xmlDoc, txtExistPassword);
            }
            DisplayCommunicationInProgress(false);


        }
        /// <summary>
        /// The Advanced dialog opens only after a server reply; this handler just validates the
        /// fields, builds the dialog and sends the open request.
        /// </summary>
        private void btnAdvance_Click(object sender, EventArgs e)
        {
            if (!CheckFields())
                return;

            String hostname = ((StepOracleProperties)Wizard.GetStep("StepOracleProperties")).getServerName();
            m_advanced = new dlgAdvanced(hostname, Wizard);

            // Passes on the tab remembered from the last time the dialog closed.
            m_advanced.AdvancedTab.SelectedIndex = iSelectedTab;

            //send dialog open request
            SetupRequest requset = new SetupRequest("apptier-get-advanced");
            requset.SetPopup(SetupRequest.PopupType.OPEN);
            // The user and password come from whichever pair the radio buttons currently select.
            requset.AddParameter(getUserTextBox());
            requset.AddParameter(getPasswordTextBox());
            m_advanced.UpdateGetRequest(requset);

            // Each request turns the busy display on here, and its callback turns it off.
            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(requset.GetData(),
                                        true,
                                        new clsRequest.RequestCallback(OpenAdvanceDialogCallBackFunc),
                                        Wizard.SessionID, "", Wizard);
        }

        /// <summary>
        /// Called with the reply to the open request. The busy display is cleared first, so a
        /// non-OK reply still leaves the step usable, but the dialog is then never shown.
        /// </summary>
        private void OpenAdvanceDialogCallBackFunc(string strResponse)
        {
            //re-enable command button
            DisplayCommunicationInProgress(false);

            //check response
            clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);
            if (state != clsProgressRequest.ResponseState.RESPONSE_OK)
                return;

            // The reply is handed to the dialog before ShowDialog so the dialog can use it.
            m_advanced.strAdvancedResponse = strResponse;

            //show dialog
            m_advanced.ShowDialog();
            DialogResult dr = m_advanced.DialogResult;
            // The tab index is read before Dispose, for the next opening.
            iSelectedTab = m_advanced.AdvancedTab.SelectedIndex;
            m_advanced.Dispose();

            // OK ends the exchange. Any other result, such as Cancel or closing the window, sends
            // a popup CANCEL request for the same action.
            if (dr == DialogResult.OK)
            {
                return;
            }

            //send dialog cancel request
            SetupRequest cancelRequest = new SetupRequest("apptier-get-advanced");
            cancelRequest.SetPopup(SetupRequest.PopupType.CANCEL);
            DisplayCommunicationInProgress(true);

            Wizard.ProgressRequest.SendProgressRequest(cancelRequest.GetData(),
                                        true,
                                        new clsRequest.RequestCallback(SetAdvancedCallBackFunc),
                                        Wizard.SessionID, "", Wizard);
        }

        /// <summary>
        /// Only clears the busy display; the cancel reply is not checked.
        /// </summary>
        private void SetAdvancedCallBackFunc(string strResponse)
        {
            DisplayCommunicationInProgress(false);
        }



        /// <summary>
        /// Leaving the step is deferred: nothing moves on here, and base.OnNext runs only in
        /// SetI3UserCallBackFunc after an OK reply.
        /// </summary>
        public override void OnNext()
        {
            if (!CheckFields())
                return;
            // txtConfirmPwd is enabled only in new-user mode, so existing-user passwords skip this
            // check. For example, "abc" against "abd" shows message 762 and stays on the step.
            if (txtConfirmPwd.Enabled && txtConfirmPwd.Text != txtPassword.Text)
            {
                string text = clsResource.GetRes("762");
                String MessageID = "762";
                string strButtonText = clsResource.GetRes("OK");
                // The ListView is the message's button list, here a single item with the
                // translated text and key "Ok".
                System.Windows.Forms.ListView lstView = new ListView();
                lstView.Items.Add(strButtonText, "Ok");
                clsMessage m = new clsMessage();
                m.Show(text, MessageID, lstView, MessageBoxExIcon.Error, Wizard);
                return;
            }

            //Send direct to appTier
            SetupRequest setupRequest = new SetupRequest("apptier-set-i3-user");
            setupRequest.AddParameter(getUserTextBox());
            setupRequest.AddParameter(getPasswordTextBox());
            // rbNewUser is sent as well, so the app tier receives the new-or-existing choice along
            // with the user and password.
            setupRequest.AddParameter(rbNewUser);
            // SCHEMA_TEXT is the key that SetI3UserCallBackFunc later reads with GetSelectedValue.
            setupRequest.AddRequiredField(SCHEMA_TEXT);
            setupRequest.AddRequiredField("force-advanced");
            setupRequest.AddRequiredField("verify-advanced");

            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(setupRequest.GetData(), true, new clsRequest.RequestCallback(SetI3UserCallBackFunc), Wizard.SessionID, "", Wizard);
        }
        
        /// <summary>
        /// A non-OK reply returns before NextStep or strSchema change, so the wizard stays on this
        /// step.
        /// </summary>
        private void SetI3UserCallBackFunc(String strResponse)
        {

            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState iResponseState;
            iResponseState = clsProgressRequest.CheckResponse(strResponse);
            if (iResponseState != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            strSchema = "";
            SetupResponse response = new SetupResponse(strResponse);
            String selectedValue = response.GetSelectedValue(SCHEMA_TEXT);
            // Null and "" are treated alike. A reply with schema text "APP" leads to
            // StepOracleSchema with strSchema "APP"; an empty value leads to StepSummary.
            if (selectedValue != null &&  selectedValue != "")
            {
                // A non-empty schema sends the wizard to schema selection; otherwise NextStep
                // is set to StepSummary.
                strSchema = selectedValue;
                NextStep = "StepOracleSchema";
            }
            else
            {
                NextStep = "StepSummary";
            }

            // Navigation happens only here, after NextStep has been chosen.
            base.OnNext();
        }
        
        private bool CheckFields()
        {
            return m_validation.Validate();
        }

        /// <summary>
        /// If the existing-user box has text, it becomes the search filter and a search is sent
        /// before the dialog opens. The name is copied back only on OK.
        /// </summary>
        private void btnFindUser_Click(object sender, EventArgs e)
        {
            dlgFindUser dlg = new dlgFindUser(Wizard);
            if (txtExistUser.Text != "")
            {
                dlg.setFilterText(txtExistUser.Text);
                dlg.sendFindRequest();
            }
            // Manual positioning is needed for the Location from Locator.Center to take effect.
            dlg.StartPosition = FormStartPosition.Manual;
            dlg.Location = Locator.Center(Wizard, dlg);
            dlg.ShowDialog();
            if (dlg.DialogResult.Equals(DialogResult.OK))
                txtExistUser.Text = dlg.selectedUserName;

            dlg.Dispose();
        }
        /// <summary>
        /// Both radio buttons' CheckedChanged events are wired to this handler.
        /// </summary>
        private void setUserBoxes(object sender, System.EventArgs e)
        {
            SetRbRelatedvariables();
        }
        /// <summary>
        /// rbNewUser.Checked picks the pair: true gives the new-user boxes, and false gives the
        /// existing-user ones. getPasswordTextBox follows the same rule.
        /// </summary>
        private PreciseTextBox getUserTextBox()
        {
            if (rbNewUser.Checked)
                return txtUserName;
            return txtExistUser;
        }
        private PreciseTextBox getPasswordTextBox()
        {
            if (rbNewUser.Checked)
                return txtPassword;
            return txtExistPassword;
        }
        /// <summary>
        /// The two groups are always opposites: enabling one pair disables the other. In
        /// existing-user mode, btnFindUser is on only while rbNewUser itself is enabled.
        /// </summary>
        private void SetRbRelatedvariables()
        {
            // Only new user option is enabled
            if (rbNewUser.Checked)
            {
                txtUserName.Enabled = true;
                txtPassword.Enabled = true;
                txtConfirmPwd.Enabled = true;

                txtExistUser.Enabled = false;
                txtExistPassword.Enabled = false;
                btnFindUser.Enabled = false;
            }
            //Only ExistUser option is enabled
            else
            {
                txtExistUser.Enabled = true;
                txtExistPassword.Enabled = true;
                btnFindUser.Enabled = true;

                txtUserName.Enabled = false;
                txtPassword.Enabled = false;
                txtConfirmPwd.Enabled = false;

                //in upgrade - no new user option, so find user is disabled too
                if (!rbNewUser.Enabled)
                    btnFindUser.Enabled = false;
            }
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose and only if it was created; the
            // base class then disposes the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepOraclei3User));
            this.panel1 = new System.Windows.Forms.Panel();
            this.txtExistUser = new PreciseTextBox();
            this.txtUserName = new PreciseTextBox();
            this.lblExistPassword = new PreciseLabel();
            this.lblExistUser = new PreciseLabel();
            this.txtExistPassword = new PreciseTextBox();
            this.rbExistUser = new PreciseRadio();
            this.rbNewUser = new PreciseRadio();
            this.btnFindUser = new PreciseButton();
            this.label1 = new PreciseLabel();
            this.lbl2629 = new PreciseLabel();
            this.txtConfirmPwd = new PreciseTextBox();
            this.txtPassword = new PreciseTextBox();
            this.lbl2631 = new PreciseLabel();
            this.btnAdvance = new PreciseButton();
            this.label2 = new PreciseLabel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Location = new System.Drawing.Point(19, 19);
            this.LblTextDesc.Text = "~2702";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.txtExistUser);
            this.panel1.Controls.Add(this.txtUserName);
            this.panel1.Controls.Add(this.lblExistPassword);
            this.panel1.Controls.Add(this.lblExistUser);
            this.panel1.Controls.Add(this.txtExistPassword);
            this.panel1.Controls.Add(this.rbExistUser);
            this.panel1.Controls.Add(this.rbNewUser);
            this.panel1.Controls.Add(this.btnFindUser);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.lbl2629);
            this.panel1.Controls.Add(this.txtConfirmPwd);
            this.panel1.Controls.Add(this.txtPassword);
            this.panel1.Controls.Add(this.lbl2631);
            this.panel1.Location = new System.Drawing.Point(0, 81);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(644, 222);
            this.panel1.TabIndex = 32;
            // 
            // txtExistUser
            // 
            this.txtExistUser.BackColor = System.Drawing.Color.White;
            this.txtExistUser.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtExistUser.DrawBorder = true;
            this.txtExistUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtExistUser.ForeColor = System.Drawing.Color.White;
            this.txtExistUser.Location = new System.Drawing.Point(300, 172);
            this.txtExistUser.MaxLength = 30;
            this.txtExistUser.Name = "txtExistUser";
            this.txtExistUser.PasswordChar = '\0';
            this.txtExistUser.SelectionLength = 0;
            this.txtExistUser.SelectionStart = 0;
            this.txtExistUser.Size = new System.Drawing.Size(237, 18);
            this.txtExistUser.TabIndex = 5;
            // 
            // txtUserName
            // 
            this.txtUserName.BackColor = System.Drawing.Color.White;
            this.txtUserName.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtUserName.DrawBorder = true;
            this.txtUserName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtUserName.ForeColor = System.Drawing.Color.White;
            this.txtUserName.Location = new System.Drawing.Point(300, 25);
            this.txtUserName.MaxLength = 30;
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.PasswordChar = '\0';
            this.txtUserName.SelectionLength = 0;
            this.txtUserName.SelectionStart = 0;
            this.txtUserName.Size = new System.Drawing.Size(325, 18);
            this.txtUserName.TabIndex = 1;
            // 
            // lblExistPassword
            // 
            this.lblExistPassword.AutoSize = true;
            this.lblExistPassword.BackColor = System.Drawing.Color.Transparent;
            this.lblExistPassword.DrawBorder = false;
            this.lblExistPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblExistPassword.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblExistPassword.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lblExistPassword.Location = new System.Drawing.Point(38, 197);
            this.lblExistPassword.Name = "lblExistPassword";
            this.lblExistPassword.Size = new System.Drawing.Size(40, 14);
            this.lblExistPassword.TabIndex = 45;
            this.lblExistPassword.Text = "~2704";
            // 
            // lblExistUser
            // 
            this.lblExistUser.AutoSize = true;
            this.lblExistUser.BackColor = System.Drawing.Color.Transparent;
            this.lblExistUser.DrawBorder = false;
            this.lblExistUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblExistUser.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblExistUser.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lblExistUser.Location = new System.Drawing.Point(38, 172);
            this.lblExistUser.Name = "lblExistUser";
            this.lblExistUser.Size = new System.Drawing.Size(40, 14);
            this.lblExistUser.TabIndex = 44;
            this.lblExistUser.Text = "~2703";
            // 
            // txtExistPassword
            // 
            this.txtExistPassword.BackColor = System.Drawing.Color.White;
            this.txtExistPassword.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtExistPassword.DrawBorder = true;
            this.txtExistPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtExistPassword.ForeColor = System.Drawing.Color.White;
            this.txtExistPassword.Location = new System.Drawing.Point(300, 197);
            this.txtExistPassword.MaxLength = 30;
            this.txtExistPassword.Name = "txtExistPassword";
            this.txtExistPassword.PasswordChar = '*';
            this.txtExistPassword.SelectionLength = 0;
            this.txtExistPassword.SelectionStart = 0;
            this.txtExistPassword.Size = new System.Drawing.Size(325, 18);
            this.txtExistPassword.TabIndex = 7;
            // 
            // rbExistUser
            // 
            this.rbExistUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.rbExistUser.Location = new System.Drawing.Point(19, 147);
            this.rbExistUser.Name = "rbExistUser";
            this.rbExistUser.Size = new System.Drawing.Size(78, 18);
            this.rbExistUser.TabIndex = 4;
            this.rbExistUser.Text = "~2710";
            this.rbExistUser.CheckedChanged += new System.EventHandler(this.setUserBoxes);
            // 
            // rbNewUser
            // 
            this.rbNewUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.rbNewUser.Location = new System.Drawing.Point(19, 0);
            this.rbNewUser.Name = "rbNewUser";
            this.rbNewUser.Size = new System.Drawing.Size(78, 18);
            this.rbNewUser.TabIndex = 0;
            this.rbNewUser.Text = "~2709";
            this.rbNewUser.CheckedChanged += new System.EventHandler(this.setUserBoxes);
            // 
            // btnFindUser
            // 
            this.btnFindUser.AllowResize = false;
            this.btnFindUser.BackColor = System.Drawing.Color.Transparent;
            this.btnFindUser.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnFindUser.BackgroundImage")));
            this.btnFindUser.FlatAppearance.BorderSize = 0;
            this.btnFindUser.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFindUser.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnFindUser.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
            this.btnFindUser.Location = new System.Drawing.Point(544, 172);
            this.btnFindUser.Name = "btnFindUser";
            this.btnFindUser.Size = new System.Drawing.Size(81, 18);
            this.btnFindUser.TabIndex = 6;
            this.btnFindUser.Text = "~2711";
            this.btnFindUser.UseVisualStyleBackColor = false;
            this.btnFindUser.Click += new System.EventHandler(this.btnFindUser_Click);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.DrawBorder = false;
            this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.label1.Location = new System.Drawing.Point(38, 75);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(113, 14);
            this.label1.TabIndex = 36;
            this.label1.Text = "~2705";
            // 
            // lbl2629
            // 
            this.lbl2629.BackColor = System.Drawing.Color.Transparent;
            this.lbl2629.DrawBorder = false;
            this.lbl2629.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl2629.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl2629.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lbl2629.Location = new System.Drawing.Point(38, 50);
            this.lbl2629.Name = "lbl2629";
            this.lbl2629.Size = new System.Drawing.Size(102, 14);
            this.lbl2629.TabIndex = 37;
            this.lbl2629.Text = "~2704";
            // 
            // txtConfirmPwd
            // 
            this.txtConfirmPwd.BackColor = System.Drawing.Color.White;
            this.txtConfirmPwd.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtConfirmPwd.DrawBorder = true;
            this.txtConfirmPwd.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtConfirmPwd.ForeColor = System.Drawing.Color.White;
            this.txtConfirmPwd.Location = new System.Drawing.Point(300, 75);
            this.txtConfirmPwd.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.txtConfirmPwd.MaxLength = 30;
            this.txtConfirmPwd.Name = "txtConfirmPwd";
            this.txtConfirmPwd.PasswordChar = '*';
            this.txtConfirmPwd.SelectionLength = 0;
            this.txtConfirmPwd.SelectionStart = 0;
            this.txtConfirmPwd.Size = new System.Drawing.Size(325, 18);
            this.txtConfirmPwd.TabIndex = 3;
            // 
            // txtPassword
            // 
            this.txtPassword.BackColor = System.Drawing.Color.White;
            this.txtPassword.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtPassword.DrawBorder = true;
            this.txtPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtPassword.ForeColor = System.Drawing.Color.White;
            this.txtPassword.Location = new System.Drawing.Point(300, 50);
            this.txtPassword.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.txtPassword.MaxLength = 30;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.SelectionLength = 0;
            this.txtPassword.SelectionStart = 0;
            this.txtPassword.Size = new System.Drawing.Size(325, 18);
            this.txtPassword.TabIndex = 2;
            // 
            // lbl2631
            // 
            this.lbl2631.BackColor = System.Drawing.Color.Transparent;
            this.lbl2631.DrawBorder = false;
            this.lbl2631.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl2631.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl2631.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lbl2631.Location = new System.Drawing.Point(38, 25);
            this.lbl2631.Name = "lbl2631";
            this.lbl2631.Size = new System.Drawing.Size(102, 14);
            this.lbl2631.TabIndex = 35;
            this.lbl2631.Text = "~2703";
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
            this.btnAdvance.Location = new System.Drawing.Point(544, 347);
            this.btnAdvance.Name = "btnAdvance";
            this.btnAdvance.Size = new System.Drawing.Size(81, 18);
            this.btnAdvance.TabIndex = 8;
            this.btnAdvance.Text = "~ADVANCED";
            this.btnAdvance.UseVisualStyleBackColor = false;
            this.btnAdvance.Click += new System.EventHandler(this.btnAdvance_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.DrawBorder = false;
            this.label2.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label2.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(78, 105, 152);
            this.label2.Location = new System.Drawing.Point(19, 347);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(37, 13);
            this.label2.TabIndex = 46;
            this.label2.Text = "~5030";
            // 
            // StepOraclei3User
            // 
            this.Controls.Add(this.label2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnAdvance);
            this.FirstLoadStep = false;
            this.Name = "StepOraclei3User";
            this.NextStep = "StepSummary";
            this.PreviousStep = "StepOracleProperties";
            this.StepDescription = "~orUser";
            this.StepTitle = "~orInstall";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepOraclei3User_ShowingStep);
            this.Controls.SetChildIndex(this.btnAdvance, 0);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

       }
}

/*
 * Shows and submits a server machine's advanced listener and service-account settings in a modal
 * wizard dialog. On Load it reads the session and progress-request objects from the owning wizard,
 * tags each input with a setup name suffixed by the server name, and fills the inputs from the XML
 * in strAdvancedResponse. OK validates the text boxes, packs the values into a
 * "server-set-advanced" setup request and sends it asynchronously; the dialog closes only when the
 * callback sees a successful response. Checkbox handlers enable or disable the dependent inputs
 * and keep the communication-relay and bind-address options mutually exclusive.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.BaseControls;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.apptierBase;
using com.precise.shared.resource;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using com.precise.shared.logger;

namespace com.precise.server
{
    public class dlgAdvancedWindows : APM_BaseDialog
    {
        private PreciseCheckbox I3ChkBoxCommRelay;
        private PreciseTextBox I3EditListenerPort;
        private PreciseLabel LblPort;
        protected PreciseLabel LblTextDesc;
        private PreciseTextBox I3EditId;
        private PreciseCheckbox I3ChkBoxMultListeners;
        private PreciseLabel labelId;
        private PreciseTextBox I3EditDomain;
        private PreciseLabel lblDomain;
        private PreciseTextBox I3EditPass;
        private PreciseLabel lblPass;
        private PreciseTextBox I3EditUser;
        private PreciseCheckbox I3ChkBoxAgents;
        private PreciseLabel lblUser;
        protected PreciseLabel LblListenerText;
        protected PreciseLabel LblSecuredText;
        private PreciseCheckbox chkBindAddress;
        private PreciseCheckbox chkSecured;
        protected PreciseLabel preciseLabel1;
        /// <summary>
        /// XML from an earlier response, set by the caller before the dialog is shown; null or
        /// empty leaves the designer defaults in place.
        /// </summary>
        public String strAdvancedResponse;
        private clsProgressRequest progReq;
        private String strSessionID;
        private String serverName;
        /// <summary>
        /// Must be an APM_Wizard before Load runs, because the Load handler casts it to reach the
        /// help path, session ID and progress request.
        /// </summary>
        public APM_BaseWizard Wizard;
        /// <summary>
        /// Validates the five text boxes registered in the constructor; OK stops at CheckFields if
        /// it fails.
        /// </summary>
        private PreciseValidation m_validation;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout; the relay checkbox and the user, password, domain and Id boxes start
        /// disabled until FillElements or the checkbox handlers enable them.
        /// </summary>
        private void InitializeComponent()
        {
            this.I3ChkBoxCommRelay = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.I3EditListenerPort = new com.precise.shared.BaseControls.PreciseTextBox();
            this.LblPort = new com.precise.shared.BaseControls.PreciseLabel();
            this.LblTextDesc = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3EditId = new com.precise.shared.BaseControls.PreciseTextBox();
            this.I3ChkBoxMultListeners = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.labelId = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3EditDomain = new com.precise.shared.BaseControls.PreciseTextBox();
            this.lblDomain = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3EditPass = new com.precise.shared.BaseControls.PreciseTextBox();
            this.lblPass = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3EditUser = new com.precise.shared.BaseControls.PreciseTextBox();
            this.I3ChkBoxAgents = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.lblUser = new com.precise.shared.BaseControls.PreciseLabel();
            this.LblListenerText = new com.precise.shared.BaseControls.PreciseLabel();
            this.LblSecuredText = new com.precise.shared.BaseControls.PreciseLabel();
            this.chkSecured = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.chkBindAddress = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.preciseLabel1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();

            this.btnCancel.FlatAppearance.BorderSize=0;
			this.btnCancel.Location = new System.Drawing.Point(384, 511);
        
			this.btnOk.FlatAppearance.BorderSize=0;
			this.btnOk.Location = new System.Drawing.Point(290, 511);
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
        
			this.btnHelp.FlatAppearance.BorderSize=0;
			this.btnHelp.Location = new System.Drawing.Point(19, 511);
        

            this.panelContainer.Controls.Add(this.preciseLabel1);
            this.panelContainer.Controls.Add(this.chkBindAddress);
            this.panelContainer.Controls.Add(this.LblSecuredText);
            this.panelContainer.Controls.Add(this.chkSecured);
            this.panelContainer.Controls.Add(this.I3EditId);
            this.panelContainer.Controls.Add(this.I3ChkBoxMultListeners);
            this.panelContainer.Controls.Add(this.labelId);
            this.panelContainer.Controls.Add(this.I3EditDomain);
            this.panelContainer.Controls.Add(this.lblDomain);
            this.panelContainer.Controls.Add(this.I3EditPass);
            this.panelContainer.Controls.Add(this.lblPass);
            this.panelContainer.Controls.Add(this.I3EditUser);
            this.panelContainer.Controls.Add(this.I3ChkBoxAgents);
            this.panelContainer.Controls.Add(this.lblUser);
            this.panelContainer.Controls.Add(this.LblListenerText);
            this.panelContainer.Controls.Add(this.I3ChkBoxCommRelay);
            this.panelContainer.Controls.Add(this.I3EditListenerPort);
            this.panelContainer.Controls.Add(this.LblPort);
            this.panelContainer.Controls.Add(this.LblTextDesc);
            this.panelContainer.Size = new System.Drawing.Size(478, 440);

            this.lblTitle.Size = new System.Drawing.Size(57, 14);
            this.lblTitle.Text = "~117Title";

            this.pbxGrayLine.Location = new System.Drawing.Point(0, 491);

            this.I3ChkBoxCommRelay.Enabled = false;
            this.I3ChkBoxCommRelay.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.I3ChkBoxCommRelay.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3ChkBoxCommRelay.Location = new System.Drawing.Point(19, 69);
            this.I3ChkBoxCommRelay.Name = "I3ChkBoxCommRelay";
            this.I3ChkBoxCommRelay.Size = new System.Drawing.Size(81, 18);
            this.I3ChkBoxCommRelay.TabIndex = 1;
            this.I3ChkBoxCommRelay.Text = "~AS12";
            this.I3ChkBoxCommRelay.CheckedChanged += new System.EventHandler(this.I3ChkBoxCommRelay_CheckedChanged);
            
			this.I3EditListenerPort.BackColor = System.Drawing.Color.White;
			this.I3EditListenerPort.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.I3EditListenerPort.DoGotFocus = false;
			this.I3EditListenerPort.DrawBorder = true;
			this.I3EditListenerPort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.I3EditListenerPort.ForeColor = System.Drawing.Color.White;
			this.I3EditListenerPort.Location = new System.Drawing.Point(200, 44);
			this.I3EditListenerPort.MaxLength = 5;
			this.I3EditListenerPort.Name = "I3EditListenerPort";
			this.I3EditListenerPort.PasswordChar = '\0';
			this.I3EditListenerPort.SelectionLength = 0;
			this.I3EditListenerPort.SelectionStart = 0;
			this.I3EditListenerPort.Size = new System.Drawing.Size(261, 18);
			this.I3EditListenerPort.TabIndex = 0;
        
			this.LblPort.DoGotFocus = false;
			this.LblPort.DrawBorder = false;
			this.LblPort.EnableChangeColor = false;
			this.LblPort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.LblPort.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.LblPort.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.LblPort.Location = new System.Drawing.Point(19, 44);
			this.LblPort.Name = "LblPort";
			this.LblPort.ShowFocus = true;
			this.LblPort.Size = new System.Drawing.Size(175, 14);
			this.LblPort.TabIndex = 38;
			this.LblPort.TabStop = false;
			this.LblPort.Text = "~AS11";
        
			this.LblTextDesc.DoGotFocus = false;
			this.LblTextDesc.DrawBorder = false;
			this.LblTextDesc.EnableChangeColor = false;
			this.LblTextDesc.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.LblTextDesc.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
			this.LblTextDesc.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(78)), ((System.Byte)(105)), ((System.Byte)(152)));
			this.LblTextDesc.Location = new System.Drawing.Point(19, 19);
			this.LblTextDesc.Name = "LblTextDesc";
			this.LblTextDesc.ShowFocus = true;
			this.LblTextDesc.Size = new System.Drawing.Size(442, 15);
			this.LblTextDesc.TabIndex = 37;
			this.LblTextDesc.TabStop = false;
			this.LblTextDesc.Text = "~AS15";
            
			this.I3EditId.BackColor = System.Drawing.Color.White;
			this.I3EditId.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.I3EditId.DoGotFocus = false;
			this.I3EditId.DrawBorder = true;
			this.I3EditId.Enabled = false;
			this.I3EditId.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.I3EditId.ForeColor = System.Drawing.Color.White;
			this.I3EditId.Location = new System.Drawing.Point(200, 311);
			this.I3EditId.MaxLength = 30;
			this.I3EditId.Name = "I3EditId";
			this.I3EditId.PasswordChar = '\0';
			this.I3EditId.SelectionLength = 0;
			this.I3EditId.SelectionStart = 0;
			this.I3EditId.Size = new System.Drawing.Size(261, 18);
			this.I3EditId.TabIndex = 7;
        
			this.I3ChkBoxMultListeners.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.I3ChkBoxMultListeners.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.I3ChkBoxMultListeners.Location = new System.Drawing.Point(19, 286);
			this.I3ChkBoxMultListeners.Name = "I3ChkBoxMultListeners";
			this.I3ChkBoxMultListeners.Size = new System.Drawing.Size(81, 18);
			this.I3ChkBoxMultListeners.TabIndex = 6;
			this.I3ChkBoxMultListeners.Text = "~AS22";
			this.I3ChkBoxMultListeners.CheckedChanged += new System.EventHandler(this.I3ChkBoxMultListeners_CheckedChanged);
        
			this.labelId.DoGotFocus = false;
			this.labelId.DrawBorder = false;
			this.labelId.EnableChangeColor = true;
			this.labelId.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.labelId.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.labelId.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.labelId.Location = new System.Drawing.Point(38, 311);
			this.labelId.Name = "labelId";
			this.labelId.ShowFocus = true;
			this.labelId.Size = new System.Drawing.Size(156, 14);
			this.labelId.TabIndex = 51;
			this.labelId.TabStop = false;
			this.labelId.Text = "~AS23";
        
			this.I3EditDomain.BackColor = System.Drawing.Color.White;
			this.I3EditDomain.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.I3EditDomain.DoGotFocus = false;
			this.I3EditDomain.DrawBorder = true;
			this.I3EditDomain.Enabled = false;
			this.I3EditDomain.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.I3EditDomain.ForeColor = System.Drawing.Color.White;
			this.I3EditDomain.Location = new System.Drawing.Point(200, 194);
			this.I3EditDomain.MaxLength = 32767;
			this.I3EditDomain.Name = "I3EditDomain";
			this.I3EditDomain.PasswordChar = '\0';
			this.I3EditDomain.SelectionLength = 0;
			this.I3EditDomain.SelectionStart = 0;
			this.I3EditDomain.Size = new System.Drawing.Size(261, 18);
			this.I3EditDomain.TabIndex = 5;
        
			this.lblDomain.DoGotFocus = false;
			this.lblDomain.DrawBorder = false;
			this.lblDomain.EnableChangeColor = true;
			this.lblDomain.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lblDomain.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.lblDomain.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.lblDomain.Location = new System.Drawing.Point(38, 194);
			this.lblDomain.Name = "lblDomain";
			this.lblDomain.ShowFocus = true;
			this.lblDomain.Size = new System.Drawing.Size(156, 14);
			this.lblDomain.TabIndex = 49;
			this.lblDomain.TabStop = false;
			this.lblDomain.Text = "~AS20";
        
			this.I3EditPass.BackColor = System.Drawing.Color.White;
			this.I3EditPass.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.I3EditPass.DoGotFocus = false;
			this.I3EditPass.DrawBorder = true;
			this.I3EditPass.Enabled = false;
			this.I3EditPass.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.I3EditPass.ForeColor = System.Drawing.Color.White;
			this.I3EditPass.Location = new System.Drawing.Point(200, 169);
			this.I3EditPass.MaxLength = 32767;
			this.I3EditPass.Name = "I3EditPass";
			this.I3EditPass.PasswordChar = '\0';
			this.I3EditPass.SelectionLength = 0;
			this.I3EditPass.SelectionStart = 0;
			this.I3EditPass.Size = new System.Drawing.Size(261, 18);
			this.I3EditPass.TabIndex = 4;
        
			this.lblPass.DoGotFocus = false;
			this.lblPass.DrawBorder = false;
			this.lblPass.EnableChangeColor = true;
			this.lblPass.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lblPass.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.lblPass.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.lblPass.Location = new System.Drawing.Point(38, 169);
			this.lblPass.Name = "lblPass";
			this.lblPass.ShowFocus = true;
			this.lblPass.Size = new System.Drawing.Size(156, 14);
			this.lblPass.TabIndex = 47;
			this.lblPass.TabStop = false;
			this.lblPass.Text = "~AS19";
        
			this.I3EditUser.BackColor = System.Drawing.Color.White;
			this.I3EditUser.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.I3EditUser.DoGotFocus = false;
			this.I3EditUser.DrawBorder = true;
			this.I3EditUser.Enabled = false;
			this.I3EditUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.I3EditUser.ForeColor = System.Drawing.Color.White;
			this.I3EditUser.Location = new System.Drawing.Point(200, 144);
			this.I3EditUser.MaxLength = 32767;
			this.I3EditUser.Name = "I3EditUser";
			this.I3EditUser.PasswordChar = '\0';
			this.I3EditUser.SelectionLength = 0;
			this.I3EditUser.SelectionStart = 0;
			this.I3EditUser.Size = new System.Drawing.Size(261, 18);
			this.I3EditUser.TabIndex = 3;
        
			this.I3ChkBoxAgents.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.I3ChkBoxAgents.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.I3ChkBoxAgents.Location = new System.Drawing.Point(19, 119);
			this.I3ChkBoxAgents.Name = "I3ChkBoxAgents";
			this.I3ChkBoxAgents.Size = new System.Drawing.Size(117, 18);
			this.I3ChkBoxAgents.TabIndex = 2;
			this.I3ChkBoxAgents.Text = "~AS17_Short";
			this.I3ChkBoxAgents.CheckedChanged += new System.EventHandler(this.I3ChkBoxAgents_CheckedChanged);
        
			this.lblUser.DoGotFocus = false;
			this.lblUser.DrawBorder = false;
			this.lblUser.EnableChangeColor = true;
			this.lblUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lblUser.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.lblUser.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.lblUser.Location = new System.Drawing.Point(38, 144);
			this.lblUser.Name = "lblUser";
			this.lblUser.ShowFocus = true;
			this.lblUser.Size = new System.Drawing.Size(156, 14);
			this.lblUser.TabIndex = 44;
			this.lblUser.TabStop = false;
			this.lblUser.Text = "~AS18";
        
			this.LblListenerText.DoGotFocus = false;
			this.LblListenerText.DrawBorder = false;
			this.LblListenerText.EnableChangeColor = false;
			this.LblListenerText.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.LblListenerText.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
			this.LblListenerText.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(78)), ((System.Byte)(105)), ((System.Byte)(152)));
			this.LblListenerText.Location = new System.Drawing.Point(19, 219);
			this.LblListenerText.Name = "LblListenerText";
			this.LblListenerText.ShowFocus = true;
			this.LblListenerText.Size = new System.Drawing.Size(442, 60);
			this.LblListenerText.TabIndex = 43;
			this.LblListenerText.TabStop = false;
			this.LblListenerText.Text = "~AS21";
        
			this.LblSecuredText.DoGotFocus = false;
			this.LblSecuredText.DrawBorder = false;
			this.LblSecuredText.EnableChangeColor = false;
			this.LblSecuredText.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.LblSecuredText.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
			this.LblSecuredText.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(78)), ((System.Byte)(105)), ((System.Byte)(152)));
			this.LblSecuredText.Location = new System.Drawing.Point(19, 336);
			this.LblSecuredText.Name = "LblSecuredText";
			this.LblSecuredText.ShowFocus = true;
			this.LblSecuredText.Size = new System.Drawing.Size(442, 30);
			this.LblSecuredText.TabIndex = 52;
			this.LblSecuredText.TabStop = false;
			this.LblSecuredText.Text = "~AS14WIN";
        
			this.chkSecured.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkSecured.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.chkSecured.Location = new System.Drawing.Point(19, 373);
			this.chkSecured.Name = "chkSecured";
			this.chkSecured.Size = new System.Drawing.Size(81, 18);
			this.chkSecured.TabIndex = 8;
			this.chkSecured.Text = "~AS13";
        
			this.chkBindAddress.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkBindAddress.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.chkBindAddress.Location = new System.Drawing.Point(19, 398);
			this.chkBindAddress.Name = "chkBindAddress";
			this.chkBindAddress.Size = new System.Drawing.Size(81, 18);
			this.chkBindAddress.TabIndex = 53;
			this.chkBindAddress.Text = "~AS24";
			this.chkBindAddress.CheckedChanged += new System.EventHandler(this.chkBindAddress_CheckedChanged);
        
			this.preciseLabel1.DoGotFocus = false;
			this.preciseLabel1.DrawBorder = false;
			this.preciseLabel1.EnableChangeColor = false;
			this.preciseLabel1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.preciseLabel1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
			this.preciseLabel1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(78)), ((System.Byte)(105)), ((System.Byte)(152)));
			this.preciseLabel1.Location = new System.Drawing.Point(19, 94);
			this.preciseLabel1.Name = "preciseLabel1";
			this.preciseLabel1.ShowFocus = true;
			this.preciseLabel1.Size = new System.Drawing.Size(442, 15);
			this.preciseLabel1.TabIndex = 54;
			this.preciseLabel1.TabStop = false;
			this.preciseLabel1.Text = "~AS17_Long";
        
            this.ClientSize = new System.Drawing.Size(480, 551);
            this.DialogDescription = "~117Title";
            this.Name = "dlgAdvancedWindows";
            this.Text = "~117Title";
            this.Load += new System.EventHandler(this.dlgAdvancedUnix_Load);
            this.panelContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;

        public dlgAdvancedWindows()
        {
            InitializeComponent();
            this.Text = clsResource.GetRes("117Title");
            I3EditPass.PasswordChar = '*';
            // Allows up to 30 letters, digits, underscores or hyphens, matching the box's
            // MaxLength of 30; an empty Id also matches.
            I3EditId.SetMaskRegularExpression(@"^[A-Za-z0-9_-]{0,30}$");

            // Runs after InitializeComponent so every created control is passed in.
            clsResource.TranslateControls(this.Controls);
            // With None, clicking OK does not close the dialog; only OpenAdvanceDialogCallBackFunc
            // sets DialogResult.OK after a good response.
            btnOk.DialogResult = DialogResult.None;

            m_validation = new PreciseValidation();
            m_validation.SetControl(I3EditUser);
            m_validation.SetControl(I3EditPass);
            m_validation.SetControl(I3EditListenerPort);
            m_validation.SetControl(I3EditId);
            m_validation.SetControl(I3EditDomain);
        }

        private void dlgAdvancedUnix_Load(object sender, System.EventArgs e)
        {

            initHelpParams(((APM_Wizard)Wizard).strSrcFilesPath, "ASAdvancedWindows");
            strSessionID = ((APM_Wizard)Wizard).SessionID;
            progReq = ((APM_Wizard)Wizard).ProgressRequest;
            serverName = StepServer.ServerName;
            // Each setup name ends with the server name; btnOk_Click sends the agents value under
            // I3ChkBoxAgents.SetupName, so the names must be set before FillElements and OK.
            I3ChkBoxCommRelay.SetupName = "server-machine-use-communication-relay-" + serverName;
            chkSecured.SetupName = "server-machine-secured-protocol-" + serverName;
            I3EditListenerPort.SetupName = "server-machine-port-" + serverName;
            I3ChkBoxAgents.SetupName = "server-machine-service-authentication-mode-" + serverName;
            I3EditUser.SetupName = "server-machine-service-authentication-user-" + serverName;
            I3EditPass.SetupName = "server-machine-service-authentication-encrypted-password-" + serverName;
            I3EditPass.IsPassword = true;
            I3EditDomain.SetupName = "server-machine-service-authentication-domain-" + serverName;
            I3EditId.SetupName = "server-machine-service-unique-id-" + serverName;
            chkBindAddress.SetupName = "server-machine-bind-listener-address-" + serverName;
            // Runs last, after the setup names and session data are in place.
            FillElements();
        }

        private void FillElements()
        {
            // With no saved response the fields keep their designer defaults; only the relay and
            // bind-address states are applied.
            if (strAdvancedResponse == null || strAdvancedResponse == "")
            {
                PortRelatedEnabledLogic();
                return;
            }
            //Parse XML
            XmlDocument response = new XmlDocument();
            response.LoadXml(strAdvancedResponse);

            //Fill fields
            clsBaseApptierWizard.Fill(response, I3ChkBoxCommRelay);
            clsBaseApptierWizard.Fill(response, chkSecured);
            clsBaseApptierWizard.Fill(response, chkBindAddress);
            clsBaseApptierWizard.Fill(response, I3EditListenerPort);
            clsBaseApptierWizard.Fill(response, I3EditUser);
            clsBaseApptierWizard.Fill(response, I3EditPass);
            clsBaseApptierWizard.Fill(response, I3EditDomain);
            clsBaseApptierWizard.Fill(response, I3EditId);

            // Applied after filling, so if the saved XML checks both relay and bind address, the
            // relay wins and bind address is cleared.
            PortRelatedEnabledLogic();

            // A saved Id implies multiple listeners. SetIdEnabled is also called directly because
            // CheckedChanged fires only when Checked actually changes.
            if (I3EditId.Text != "")
            {
                I3ChkBoxMultListeners.Checked = true;
                SetIdEnabled(true);
            }
            else
            {
                I3ChkBoxMultListeners.Checked = false;
                SetIdEnabled(false);
            }
            // A saved user name implies user-account authentication; the direct call covers the
            // case where Checked was already at the target value.
            if (I3EditUser.Text != "")
            {
                I3ChkBoxAgents.Checked = true;
                SetAccountEnable(true);
            }
            else
            {
                I3ChkBoxAgents.Checked = false;
                SetAccountEnable(false);
            }
        }

        private void SetIdEnabled(bool enabled)
        {
            I3EditId.Enabled = enabled;
            labelId.Enabled = enabled;
        }

        private void SetAccountEnable(bool enabled)
        {
            I3EditUser.Enabled = enabled;
            I3EditPass.Enabled = enabled;
            I3EditDomain.Enabled = enabled;
            lblUser.Enabled = enabled;
            lblPass.Enabled = enabled;
            lblDomain.Enabled = enabled;
        }

        private void btnOk_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (!CheckFields())
                {
                    return;
                }
                // Sent under the agents checkbox's setup name instead of its checked state: "user"
                // when checked, otherwise "localsystem".
                String serviceAutentication = "";
                if (I3ChkBoxAgents.Checked)
                {
                    serviceAutentication = "user";
                }
                else
                {
                    serviceAutentication = "localsystem";
                }
                SetupRequest req = new SetupRequest("server-set-advanced");
                req.SetPopup(SetupRequest.PopupType.OK);
                req.AddParameter(chkSecured);
                req.AddParameter(chkBindAddress);
                req.AddParameter(I3ChkBoxCommRelay);
                req.AddParameter(I3EditListenerPort);
                req.AddParameter(I3ChkBoxAgents.SetupName, serviceAutentication);
                // The Id is sent whether or not the multiple-listeners box is checked.
                req.AddParameter(I3EditId);
                // Credentials are sent only for user-account authentication.
                if (I3ChkBoxAgents.Checked)
                {
                    req.AddParameter(I3EditUser);
                    req.AddParameter(I3EditPass);
                    req.AddParameter(I3EditDomain);
                }
                //Show communication In Progress Screen
                DisplayCommunicationInProgress(true);
                // The request goes out asynchronously; the result arrives in
                // OpenAdvanceDialogCallBackFunc, not here.
                progReq.SendProgressRequest(req.GetData(), true, new clsRequest.RequestCallback(OpenAdvanceDialogCallBackFunc), strSessionID, "", this.Wizard);
            }
            catch (Exception exc)
            {
                // Any exception while building or sending is logged, and the dialog stays open.
                clsLogger.log("Exception in function btnOk_Click: " + exc.Message, clsLogger.LogLevels.Severe, exc);
            }
        }

        /// <summary>
        /// Hides the progress display for every response; any state other than RESPONSE_OK leaves
        /// the dialog open so the user can retry or cancel.
        /// </summary>
        private void OpenAdvanceDialogCallBackFunc(String strResponse)
        {
            //Hide the communiation in progress
            DisplayCommunicationInProgress(false);
            //Hanlde Response,
            clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);
            if (state == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                this.DialogResult = DialogResult.OK;
            }
        }
        
        private bool CheckFields()
        {
            return m_validation.Validate();
        }

        private void I3ChkBoxAgents_CheckedChanged(object sender, EventArgs e)
        {
            if (I3ChkBoxAgents.Checked)
            {
                SetAccountEnable(true);
            }
            else
            {
                SetAccountEnable(false);
            }
        }

        private void I3ChkBoxMultListeners_CheckedChanged(object sender, EventArgs e)
        {
            if (I3ChkBoxMultListeners.Checked)
            {
                SetIdEnabled(true);
            }
            else
            {
                SetIdEnabled(false);
            }
        }

        private void I3ChkBoxCommRelay_CheckedChanged(object sender, EventArgs e)
        {
            PortRelatedEnabledLogic();
        }

        private void chkBindAddress_CheckedChanged(object sender, EventArgs e)
        {
            PortRelatedEnabledLogic();
        }

        /// <summary>
        /// Setting Checked here raises the checkbox handlers, which call back into this method. For
        /// example, with relay checked and bind checked, clearing bind re-enters with bind
        /// unchecked, leaving relay enabled and bind disabled; back in the outer call, bind is
        /// unchecked, so relay stays enabled.
        /// </summary>
        private void PortRelatedEnabledLogic()
        {
            //If checkbox of communication relay is enable we can't active bind address to any IP, in other words they are mutual exclusive options
            if (I3ChkBoxCommRelay.Checked)
            {
                chkBindAddress.Checked = false;
                chkBindAddress.Enabled = false;
            }
            else
            {
                chkBindAddress.Enabled = true;
            }
            //If checkbox of bind addresss is enable we can't active bind communication relay, in other words they are mutual exclusive options
            if (chkBindAddress.Checked)
            {
                I3ChkBoxCommRelay.Checked = false;
                I3ChkBoxCommRelay.Enabled = false;
            }
            else
            {
                I3ChkBoxCommRelay.Enabled = true;
            }
        }
    }
}

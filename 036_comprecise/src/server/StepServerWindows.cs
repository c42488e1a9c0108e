/*
 * Drives the wizard page for installing on a Windows server, where the user picks automatic or
 * manual installation, current or other domain credentials, and an installation folder. On each
 * show it clears the static credential fields. When ReloadStep is set it also works out whether
 * the server is this machine, fills the folder from the StepServer response, and forces manual
 * mode if that response marks the server's secured protocol. Radio clicks and text edits go
 * through SetFieldsState, SetCredentialsFieldsState and checkEnableBtnDir to keep the enabled
 * states consistent. OnNext stores the static values, then takes one of two paths: the automatic
 * path checks the credentials and waits for an asynchronous summary reply before moving on, while
 * the manual path moves straight to StepAgentWin.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Net;
using System.Xml;
using com.precise.shared;
using com.precise.shared.logger;
using com.precise.shared.apptierBase;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.clsRequest;
using com.precise.shared.message;
using com.precise.shared.progressRequest;
using com.precise.shared.I3BrowserDialog;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.utils;
using com.precise.shared.resource;
using com.precise.shared.BaseControls;
using com.precise.shared.ad_installer_toolkit;
using com.precise.shared.encryption;

namespace com.precise.server
{
    /// <summary>
    /// Wizard step whose user-visible state is the radios and edit boxes, with the results copied
    /// into the static fields in OnNext.
    /// </summary>
    public class StepServerWindows : BaseServerStep
    {

        /// <summary>
        /// Used as the control's Name, which is also what OnNext writes as the PreviousStep of the
        /// next step.
        /// </summary>
        public const string STEP_NAME = "StepServerWindows";
        public string detectedResponseGetOSType = "";
        /// <summary>
        /// Copy of I3EditDir.Enabled taken right after the server data fills the box, so later
        /// enable toggles restore that value instead of forcing the box on.
        /// </summary>
        private bool enableI3EditDir = true;
        /// <summary>
        /// Set only by setIsLocal; false unless name resolution shows a matching first address.
        /// </summary>
        private bool isLocalServer = false;
        /// <summary>
        /// Reset to false on every show and set to true only in GetSummaryCallBackFunc, so it is
        /// true only after an automatic summary request succeeds.
        /// </summary>
        public bool  WinAutoInstallation = false;
        /// <summary>
        /// Static, so the choice outlives this instance; it is true only when the
        /// current-credentials radio was both enabled and checked at OnNext.
        /// </summary>
        public static bool UseCurrentCredentials = false;
        /// <summary>
        /// the current Domain User
        /// </summary>
        public static string User;

        /// <summary>
        /// Filled with the typed password in OnNext, or with an empty string when current
        /// credentials are used or when the step is shown again.
        /// </summary>
        public static string Password;
        /// <summary>
        /// The trimmed folder text as it stood when OnNext passed validation.
        /// </summary>
        public static string InstallationFolder;

        private string strSessionID;
        private clsProgressRequest progReq;
        private EncryptionMethodI3Internal i3Encryption;
        private string serverName;

        private PreciseValidation m_validation;

        private System.ComponentModel.IContainer components = null;
        private PreciseLabel lblDirDesc;
        private PreciseLabel LblDir;
        private PreciseLabel LblPass;
        private PreciseLabel LblUser;
        private System.Windows.Forms.Panel panelInstallType;
        private PreciseRadio RadioBtnAuto;
        private PreciseRadio RadioBtnManual;
        private PreciseRadio RadioChangeCredentials;
        private PreciseRadio RadioCurrCredentials;
        private PreciseLabel LblDomain;
        private PreciseLabel preciseLabel1;
        private PreciseTextBox I3EditUser;
        private PreciseTextBox I3EditDomain;
        private PreciseTextBox I3EditPass;
        private PreciseTextBox I3EditDir;
        private PreciseButton BtnDir;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Besides placing controls it wires the auto, change-credentials and
        /// browse handlers and sets the default NextStep and PreviousStep. Every SetChildIndex call
        /// uses index 0, so each call moves its control to the front and I3EditUser ends up
        /// topmost.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepServerWindows));
            this.lblDirDesc = new PreciseLabel();
            this.LblDir = new PreciseLabel();
            this.LblPass = new PreciseLabel();
            this.LblUser = new PreciseLabel();
            this.panelInstallType = new System.Windows.Forms.Panel();
            this.RadioBtnAuto = new PreciseRadio();
            this.RadioBtnManual = new PreciseRadio();
            this.RadioChangeCredentials = new PreciseRadio();
            this.RadioCurrCredentials = new PreciseRadio();
            this.LblDomain = new PreciseLabel();
            this.preciseLabel1 = new PreciseLabel();
            this.I3EditUser = new PreciseTextBox();
            this.I3EditDomain = new PreciseTextBox();
            this.I3EditPass = new PreciseTextBox();
            this.I3EditDir = new PreciseTextBox();
            this.BtnDir = new PreciseButton();
            this.panelInstallType.SuspendLayout();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Location = new System.Drawing.Point(241, 556);
            this.LblTextDesc.Size = new System.Drawing.Size(431, 65);
            // 
            // lblDirDesc
            // 
            this.lblDirDesc.DoGotFocus = false;
            this.lblDirDesc.DrawBorder = false;
            this.lblDirDesc.EnableChangeColor = true;
            this.lblDirDesc.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblDirDesc.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.lblDirDesc.ForeColor = System.Drawing.Color.FromArgb(78, 105, 152);
            this.lblDirDesc.Location = new System.Drawing.Point(38, 231);
            this.lblDirDesc.Name = "lblDirDesc";
            this.lblDirDesc.ShowFocus = true;
            this.lblDirDesc.Size = new System.Drawing.Size(406, 30);
            this.lblDirDesc.TabIndex = 29;
            this.lblDirDesc.TabStop = false;
            this.lblDirDesc.Text = "~AS53";
            // 
            // LblDir
            // 
            this.LblDir.DoGotFocus = false;
            this.LblDir.DrawBorder = false;
            this.LblDir.EnableChangeColor = true;
            this.LblDir.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblDir.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblDir.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.LblDir.Location = new System.Drawing.Point(38, 268);
            this.LblDir.Name = "LblDir";
            this.LblDir.ShowFocus = true;
            this.LblDir.Size = new System.Drawing.Size(156, 15);
            this.LblDir.TabIndex = 28;
            this.LblDir.TabStop = false;
            this.LblDir.Text = "~AS54";
            // 
            // LblPass
            // 
            this.LblPass.DoGotFocus = false;
            this.LblPass.DrawBorder = false;
            this.LblPass.EnableChangeColor = true;
            this.LblPass.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblPass.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblPass.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.LblPass.Location = new System.Drawing.Point(57, 171);
            this.LblPass.Name = "LblPass";
            this.LblPass.ShowFocus = true;
            this.LblPass.Size = new System.Drawing.Size(137, 15);
            this.LblPass.TabIndex = 20;
            this.LblPass.TabStop = false;
            this.LblPass.Text = "~AS19";
            // 
            // LblUser
            // 
            this.LblUser.DoGotFocus = false;
            this.LblUser.DrawBorder = false;
            this.LblUser.EnableChangeColor = true;
            this.LblUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblUser.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblUser.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.LblUser.Location = new System.Drawing.Point(57, 146);
            this.LblUser.Name = "LblUser";
            this.LblUser.ShowFocus = true;
            this.LblUser.Size = new System.Drawing.Size(137, 14);
            this.LblUser.TabIndex = 19;
            this.LblUser.TabStop = false;
            this.LblUser.Text = "~AS18";
            // 
            // panelInstallType
            // 
            this.panelInstallType.Controls.Add(this.RadioBtnAuto);
            this.panelInstallType.Controls.Add(this.RadioBtnManual);
            this.panelInstallType.Location = new System.Drawing.Point(0, 71);
            this.panelInstallType.Name = "panelInstallType";
            this.panelInstallType.Size = new System.Drawing.Size(444, 415);
            this.panelInstallType.TabIndex = 30;
            // 
            // RadioBtnAuto
            // 
            this.RadioBtnAuto.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.RadioBtnAuto.Location = new System.Drawing.Point(19, 0);
            this.RadioBtnAuto.Name = "RadioBtnAuto";
            this.RadioBtnAuto.Size = new System.Drawing.Size(81, 18);
            this.RadioBtnAuto.TabIndex = 1;
            this.RadioBtnAuto.Text = "~AS52";
            this.RadioBtnAuto.CheckedChanged += new System.EventHandler(this.RadioBtnAuto_CheckedChanged);
            // 
            // RadioBtnManual
            // 
            this.RadioBtnManual.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.RadioBtnManual.Location = new System.Drawing.Point(19, 267);
            this.RadioBtnManual.Name = "RadioBtnManual";
            this.RadioBtnManual.Size = new System.Drawing.Size(81, 18);
            this.RadioBtnManual.TabIndex = 0;
            this.RadioBtnManual.Text = "~AS51";
            // 
            // RadioChangeCredentials
            // 
            this.RadioChangeCredentials.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.RadioChangeCredentials.Location = new System.Drawing.Point(38, 121);
            this.RadioChangeCredentials.Name = "RadioChangeCredentials";
            this.RadioChangeCredentials.Size = new System.Drawing.Size(81, 18);
            this.RadioChangeCredentials.TabIndex = 3;
            this.RadioChangeCredentials.Text = "~AS57";
            this.RadioChangeCredentials.CheckedChanged += new System.EventHandler(this.RadioChangeCredentials_CheckedChanged);
            // 
            // RadioCurrCredentials
            // 
            this.RadioCurrCredentials.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.RadioCurrCredentials.Location = new System.Drawing.Point(38, 96);
            this.RadioCurrCredentials.Name = "RadioCurrCredentials";
            this.RadioCurrCredentials.Size = new System.Drawing.Size(187, 18);
            this.RadioCurrCredentials.TabIndex = 2;
            this.RadioCurrCredentials.Text = "~WindowsCurrCredentials";
            // 
            // LblDomain
            // 
            this.LblDomain.DoGotFocus = false;
            this.LblDomain.DrawBorder = false;
            this.LblDomain.EnableChangeColor = true;
            this.LblDomain.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblDomain.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblDomain.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.LblDomain.Location = new System.Drawing.Point(57, 196);
            this.LblDomain.Name = "LblDomain";
            this.LblDomain.ShowFocus = true;
            this.LblDomain.Size = new System.Drawing.Size(137, 15);
            this.LblDomain.TabIndex = 32;
            this.LblDomain.TabStop = false;
            this.LblDomain.Text = "~AS20";
            // 
            // preciseLabel1
            // 
            this.preciseLabel1.DoGotFocus = false;
            this.preciseLabel1.DrawBorder = false;
            this.preciseLabel1.EnableChangeColor = false;
            this.preciseLabel1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.preciseLabel1.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.preciseLabel1.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.preciseLabel1.Location = new System.Drawing.Point(19, 19);
            this.preciseLabel1.Name = "preciseLabel1";
            this.preciseLabel1.ShowFocus = true;
            this.preciseLabel1.Size = new System.Drawing.Size(425, 45);
            this.preciseLabel1.TabIndex = 33;
            this.preciseLabel1.TabStop = false;
            this.preciseLabel1.Text = "~AS55";
            // 
            // I3EditUser
            // 
            this.I3EditUser.BackColor = System.Drawing.Color.White;
            this.I3EditUser.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditUser.DoGotFocus = false;
            this.I3EditUser.DrawBorder = true;
            this.I3EditUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditUser.ForeColor = System.Drawing.Color.White;
            this.I3EditUser.Location = new System.Drawing.Point(200, 146);
            this.I3EditUser.MaxLength = 32767;
            this.I3EditUser.Name = "I3EditUser";
            this.I3EditUser.PasswordChar = '\0';
            this.I3EditUser.SelectionLength = 0;
            this.I3EditUser.SelectionStart = 0;
            this.I3EditUser.Size = new System.Drawing.Size(244, 18);
            this.I3EditUser.TabIndex = 4;
            this.I3EditUser.TextChanged += new System.EventHandler(this.I3EditDomain_TextChanged);
            // 
            // I3EditDomain
            // 
            this.I3EditDomain.BackColor = System.Drawing.Color.White;
            this.I3EditDomain.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditDomain.DoGotFocus = false;
            this.I3EditDomain.DrawBorder = true;
            this.I3EditDomain.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditDomain.ForeColor = System.Drawing.Color.White;
            this.I3EditDomain.Location = new System.Drawing.Point(200, 196);
            this.I3EditDomain.MaxLength = 32767;
            this.I3EditDomain.Name = "I3EditDomain";
            this.I3EditDomain.PasswordChar = '\0';
            this.I3EditDomain.SelectionLength = 0;
            this.I3EditDomain.SelectionStart = 0;
            this.I3EditDomain.Size = new System.Drawing.Size(244, 18);
            this.I3EditDomain.TabIndex = 6;
            this.I3EditDomain.TextChanged += new System.EventHandler(this.I3EditDomain_TextChanged);
            // 
            // I3EditPass
            // 
            this.I3EditPass.BackColor = System.Drawing.Color.White;
            this.I3EditPass.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditPass.DoGotFocus = false;
            this.I3EditPass.DrawBorder = true;
            this.I3EditPass.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditPass.ForeColor = System.Drawing.Color.White;
            this.I3EditPass.Location = new System.Drawing.Point(200, 171);
            this.I3EditPass.MaxLength = 32767;
            this.I3EditPass.Name = "I3EditPass";
            this.I3EditPass.PasswordChar = '\0';
            this.I3EditPass.SelectionLength = 0;
            this.I3EditPass.SelectionStart = 0;
            this.I3EditPass.Size = new System.Drawing.Size(244, 18);
            this.I3EditPass.TabIndex = 5;
            this.I3EditPass.TextChanged += new System.EventHandler(this.I3EditDomain_TextChanged);
            // 
            // I3EditDir
            // 
            this.I3EditDir.BackColor = System.Drawing.Color.White;
            this.I3EditDir.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditDir.DoGotFocus = false;
            this.I3EditDir.DrawBorder = true;
            this.I3EditDir.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditDir.ForeColor = System.Drawing.Color.White;
            this.I3EditDir.Location = new System.Drawing.Point(200, 268);
            this.I3EditDir.MaxLength = 32767;
            this.I3EditDir.Name = "I3EditDir";
            this.I3EditDir.PasswordChar = '\0';
            this.I3EditDir.SelectionLength = 0;
            this.I3EditDir.SelectionStart = 0;
            this.I3EditDir.Size = new System.Drawing.Size(210, 18);
            this.I3EditDir.TabIndex = 7;
            // 
            // BtnDir
            // 
            this.BtnDir.AllowResize = true;
            this.BtnDir.BackColor = System.Drawing.Color.Transparent;
            this.BtnDir.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("BtnDir.BackgroundImage")));
            this.BtnDir.FlatAppearance.BorderSize = 0;
            this.BtnDir.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnDir.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.BtnDir.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
            this.BtnDir.Location = new System.Drawing.Point(417, 268);
            this.BtnDir.Name = "BtnDir";
            this.BtnDir.Size = new System.Drawing.Size(25, 18);
            this.BtnDir.TabIndex = 8;
            this.BtnDir.Text = "...";
            this.BtnDir.UseVisualStyleBackColor = false;
            this.BtnDir.Click += new System.EventHandler(this.BtnDir_Click);
            // 
            // StepServerWindows
            // 
            this.Controls.Add(this.I3EditUser);
            this.Controls.Add(this.I3EditDomain);
            this.Controls.Add(this.I3EditPass);
            this.Controls.Add(this.I3EditDir);
            this.Controls.Add(this.BtnDir);
            this.Controls.Add(this.preciseLabel1);
            this.Controls.Add(this.LblDomain);
            this.Controls.Add(this.RadioChangeCredentials);
            this.Controls.Add(this.RadioCurrCredentials);
            this.Controls.Add(this.lblDirDesc);
            this.Controls.Add(this.LblDir);
            this.Controls.Add(this.LblPass);
            this.Controls.Add(this.LblUser);
            this.Controls.Add(this.panelInstallType);
            this.Name = STEP_NAME;
            this.NextStep = "StepSummary";
            this.PreviousStep = "StepServer";
            this.StepDescription = "~ASSubTitle";
            this.StepTitle = "~ASInstall";
            this.ShowingStep += new ShowStepEventHandler(this.StepServerWindows_ShowingStep);
            this.Controls.SetChildIndex(this.panelInstallType, 0);
            this.Controls.SetChildIndex(this.LblUser, 0);
            this.Controls.SetChildIndex(this.LblPass, 0);
            this.Controls.SetChildIndex(this.LblDir, 0);
            this.Controls.SetChildIndex(this.lblDirDesc, 0);
            this.Controls.SetChildIndex(this.RadioCurrCredentials, 0);
            this.Controls.SetChildIndex(this.RadioChangeCredentials, 0);
            this.Controls.SetChildIndex(this.LblDomain, 0);
            this.Controls.SetChildIndex(this.preciseLabel1, 0);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.BtnDir, 0);
            this.Controls.SetChildIndex(this.I3EditDir, 0);
            this.Controls.SetChildIndex(this.I3EditPass, 0);
            this.Controls.SetChildIndex(this.I3EditDomain, 0);
            this.Controls.SetChildIndex(this.I3EditUser, 0);
            this.panelInstallType.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public StepServerWindows(APM_BaseWizard myWizard)
            : base(myWizard)
        {

            InitializeComponent();

            // The designer sets PasswordChar to '\0', so masking is turned on here, after
            // InitializeComponent.
            I3EditPass.PasswordChar = '*';
            

            i3Encryption = new EncryptionMethodI3Internal();

            // Runs after InitializeComponent so every designer-created control exists when the
            // collection is passed in.
            clsResource.TranslateControls(this.Controls);

            m_validation = new PreciseValidation();
            m_validation.SetControl(I3EditUser);
            m_validation.SetControl(I3EditPass);
            m_validation.SetControl(I3EditDomain);
            m_validation.SetControl(I3EditDir);
           I3EditUser.SetMaskRegularExpression(@"^[A-Za-z0-9$#\-_.]+$");
        }

        private void StepServerWindows_ShowingStep(object sender, ShowStepEventArgs e)
        {

            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_METHOD);
           
            // Session and progress request are read from the wizard on every show, not cached from
            // the constructor.
            strSessionID = ((APM_Wizard)Wizard).SessionID;
            progReq = ((APM_Wizard)Wizard).ProgressRequest;

            serverName = StepServer.ServerName;

            
            
            // The password and static credentials are cleared on every show, even when ReloadStep
            // is false, so returning to this step always requires the password again.
            I3EditPass.Text = "";
            WinAutoInstallation = false;
            
            
            // reset the static params, since the user can return to a previous step and try again with new credentials
            UseCurrentCredentials = false;
            User = "";
            Password = "";

            this.RadioCurrCredentials.Text = clsResource.GetText("WindowsCurrCredentials", Environment.UserDomainName + "\\" + Environment.UserName);

            // Per-server key; for server "srv1" it becomes
            // "server-machine-installation-folder-srv1".
            I3EditDir.SetupName = "server-machine-installation-folder-" + serverName;

            if (ReloadStep)
            {

                setIsLocal();

                ReloadStep = false;
                // Runs before Fill, so SetDirEnabled here still uses the previous enableI3EditDir.
                // The enableAutoInstall call below runs SetFieldsState again with the fresh value.
                SetFieldsState();
                I3EditDir.Text = "";

                string detectedResponseSetServerData = ((StepServer)Wizard.GetStep("StepServer")).detectedResponseSetServerData;
                XmlDocument detectedResponseSetServerDataXML = new XmlDocument();
                // LoadXml throws on malformed XML and nothing in this handler catches it.
                detectedResponseSetServerDataXML.LoadXml(detectedResponseSetServerData);

                clsBaseApptierWizard.Fill(detectedResponseSetServerDataXML, I3EditDir);

                // save Dir's Enabled prop to use in enableDisable func.
                this.enableI3EditDir = this.I3EditDir.Enabled;
                

                SetupResponse setupResponse = new SetupResponse(detectedResponseSetServerData);
                // A true secured-protocol flag for this server disables automatic installation and
                // selects manual; anything else selects automatic with current credentials.
                if (setupResponse.GetSelectedValueAsBool("server-machine-secured-protocol-" + serverName)) {
                    enableAutoInstall(false);
                }
                else
                    enableAutoInstall(true);

                if (RadioBtnManual.Checked == true)
                    SetDirEnabled(false);

                DisplayCommunicationInProgress(false);
            }

            checkEnableBtnDir();// enable or disable the BtnDir depending on the current input
        }

        private void SetDirEnabled(bool enabled)
        {
            this.I3EditDir.Enabled = enabled;
            this.lblDirDesc.Enabled = enabled;
            this.LblDir.Enabled = enabled;
        }

        // determine if the server in question is local
        private void setIsLocal() {
            // Defaults to remote so that any failure below leaves the server treated as not local.
            this.isLocalServer = false;
            try {
                IPAddress[] localIPAdrs = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
                IPAddress[] serverIPAdrs = Dns.GetHostEntry(this.serverName).AddressList;

                //check if they're the same IP adrs'
                if (localIPAdrs[0].ToString().Equals(serverIPAdrs[0].ToString()))
                    this.isLocalServer = true;
            }
            catch (Exception e) {
                clsLogger.log("Failed in function setIsLocal: " + e.Message, clsLogger.LogLevels.Severe, e);
            }

        }

        private void setScreenValidation()
        {
             //set screen validation

            I3EditDir.Text = I3EditDir.Text.Trim();
        }

        public override void OnNext()
        {
            
            // Trims the folder before validation, so surrounding spaces are neither validated nor
            // stored.
            setScreenValidation();

            if (!m_validation.Validate())
            {
                return;
            }

		InstallationFolder = I3EditDir.Text;
		// In manual mode both credential radios are disabled, so this is false there even if the
		// current-credentials radio is still checked.
		UseCurrentCredentials = RadioCurrCredentials.Enabled && RadioCurrCredentials.Checked;

		if (UseCurrentCredentials)
		{
			User = "";
			Password = "";
		} else {
		        // Joined as domain, backslash, user; for example domain "CORP" and user "svc" give
		        // "CORP\svc".
		        User = I3EditDomain.Text + "\\" + I3EditUser.Text;
		        Password = I3EditPass.Text;
		}

		
            if (RadioBtnAuto.Checked) //we have automatic installation
            {
                
                    // A synchronous check that shows its own error box on failure, so returning
                    // here is enough to keep the user on the step.
                    if (verifyServerCredentials())
                    {
                        SetupRequest setupRequest = new SetupRequest("server-summary-auto");
                        setupRequest.AddParameter("server-machine-windows-automatic-" + serverName, true);
                        setupRequest.AddRequiredField("summary");
                        DisplayCommunicationInProgress(true);
                    
                        // Asynchronous: the step does not advance here; GetSummaryCallBackFunc
                        // does it when the reply arrives.
                        progReq.SendProgressRequest(setupRequest.GetData(), true, new clsRequest.RequestCallback((GetSummaryCallBackFunc)), strSessionID, "", Wizard);

                    }
                    else
                        return;
                    
                
            }
            else 
            {
                    // Setting the next step's PreviousStep makes Back from StepAgentWin return
                    // here.
                    NextStep = "StepAgentWin";
                    // set the next's step previous step
                    Wizard.GetStep("StepAgentWin").PreviousStep = this.Name;
                    base.OnNext();
                
            }
        }


        private void GetSummaryCallBackFunc(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            // On any state other than RESPONSE_OK the user stays on this step. The progress
            // display is already cleared one line above.
            clsProgressRequest.ResponseState isAllRight = clsProgressRequest.CheckResponse(strResponse);

            if (isAllRight != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            ((StepSummary)Wizard.GetStep("StepSummary")).GetSummaryResponse = strResponse;
            // The reply is handed to StepSummary before base.OnNext, so that step has it when it
            // is shown.
            NextStep = "StepSummary";

            // set the next's step previous step
            Wizard.GetStep("StepSummary").PreviousStep = this.Name;
		    // Only the automatic installation gets here, whether or not the server data fixed the folder.
		    WinAutoInstallation = true;
		    
            base.OnNext();
        }

        private void SetFieldsState() {
            
            // Automatic mode enables the credential radios and lets the folder follow
            // enableI3EditDir. Manual mode disables the folder, the account fields and both
            // credential radios.
            if (RadioBtnAuto.Checked == true) {

                RadioCurrCredentials.Enabled = true;
                RadioChangeCredentials.Enabled = true;

                SetCredentialsFieldsState();
                SetDirEnabled(this.enableI3EditDir);

            }
            else
            {
                SetDirEnabled(false);
                SetAccountEnabled(false);
                RadioCurrCredentials.Enabled = false;
                RadioChangeCredentials.Enabled = false;

            }

            checkEnableBtnDir();// enable or disable the BtnDir depending on the current input
        }

        private void SetAccountEnabled(bool enabled)
        {
            this.I3EditUser.Enabled = enabled;
            this.I3EditPass.Enabled = enabled;
            this.I3EditDomain.Enabled = enabled;
            this.LblUser.Enabled = enabled;
            this.LblPass.Enabled = enabled;
            this.LblDomain.Enabled = enabled;
        }

        

        private void SetCredentialsFieldsState()
        {
            // Account fields are editable only with "change credentials"; current credentials need
            // no typed account.
            if (RadioChangeCredentials.Checked)
            { 
                SetAccountEnabled(true);
 

            }
            else
            {
                 SetAccountEnabled(false);
  
            }

            checkEnableBtnDir();// enable or disable the BtnDir depending on the current input
        }

        #region events handeling

        private void RadioBtnAuto_CheckedChanged(object sender, EventArgs e)
        {
            SetFieldsState();
        }

        private void RadioChangeCredentials_CheckedChanged(object sender, EventArgs e)
        {
            SetCredentialsFieldsState();
        }
        
        private void BtnDir_Click(object sender, EventArgs e) {
            BrowserDialog dialog = new BrowserDialog(Wizard);
            
            DisplayCommunicationInProgress(true);

            // for a local server, need only to search for the dirs
            if (this.isLocalServer) {
                // A local server needs no credentials to browse, so the dialog connects to this
                // machine directly.
                dialog.ConnectToLocalWindow(this.I3EditDir.Text, false, false, false, "");
            }
            else {
                // Because && binds tighter than ||, this reads: all three fields non-blank with
                // both automatic and change-credentials checked, or current credentials checked.
                // If neither holds, the dialog is still shown without connecting.
                if ((I3EditUser.Text.Trim() != "")
                && (I3EditPass.Text.Trim() != "") && (I3EditDomain.Text.Trim() != "")
                    && (this.RadioBtnAuto.Checked && this.RadioChangeCredentials.Checked) || this.RadioCurrCredentials.Checked
                    )
                {
                    // Pumps the message loop 99 times with a 1 ms sleep each time, so the form can
                    // repaint the progress display before the blocking connect.
                    for (int i = 1; i < 100; i++)
                    {

                        System.Windows.Forms.Application.DoEvents();
                        clsUtils.Sleep(1);          

                    }

                    // A null user asks the dialog to connect with the current credentials.
                    string user = null;
                    if (this.RadioChangeCredentials.Checked) {
                        user = I3EditDomain.Text + "\\" + I3EditUser.Text;
                    }
                    

                    dialog.ConnectToRemoteWindow(serverName, user, I3EditPass.Text, I3EditDir.Text, false, "");
                }


            }

            DisplayCommunicationInProgress(false);
            dialog.ShowDialog();

            // Only an OK result replaces the folder text; cancelling leaves it unchanged.
            if (dialog.DialogResult == DialogResult.OK)
            {

                I3EditDir.Text = dialog.Result;
            }

        }//end BtnDir_Click


        #endregion events handeling

        /// <summary>
        /// verify the server credentials by sending detect request
        /// </summary>
        /// <returns>true - cred's are valid, else - false</returns>
        private bool verifyServerCredentials() {
            string user, pass;
            bool isCredValid = false;
            XmlDocument xDoc;
            XmlNode nodeRes;

            try {

                xDoc = new XmlDocument();

                Application.DoEvents(); //to let the form refresh itself
                DisplayCommunicationInProgress( true);

                // determine which credentials to use
                if (this.RadioChangeCredentials.Checked) {
                    user = this.I3EditDomain.Text + "\\" + this.I3EditUser.Text;
                    pass = this.I3EditPass.Text;
                }
                else {
                    user = null;
                    pass = null;
                }

                clsLogger.log("In function verifyServerCredentials for Windows (" + serverName + " , "+ user +")", clsLogger.LogLevels.Fine);

                xDoc = ADInstallerServices.verifyServerCredentials(serverName,OSType.Windows, user, pass);

                isCredValid = false;
                //analyze the result
                if (xDoc != null) {
                    // The descendant search ("//verify") finds the flag under any row. The
                    // comparison is case-insensitive, so "True" counts as valid; a missing node
                    // counts as invalid.
                    nodeRes = xDoc.SelectSingleNode("//responses/response/verify/detected/rowset/row//verify");
                    if (nodeRes != null && clsUtils.lower(nodeRes.InnerText).Equals("true")) {
                        isCredValid = true;
                    }
                    
                }
                clsLogger.log("Finished function verifyServerCredentials for Windows. Result: "+isCredValid.ToString(), clsLogger.LogLevels.Info);

            }
            catch (Exception e) {

                // Any exception, including one from the service call, is logged and treated as
                // invalid credentials.
                clsLogger.log("Failed in function verifyServerCredentials for Windows. Error: " + e.Message, clsLogger.LogLevels.Severe, e);
                
                isCredValid = false;
            }
            finally
            {
                DisplayCommunicationInProgress(false);

                // This runs in finally, so the error message appears for both a negative answer
                // and a caught exception.
                if (!isCredValid)
                {
                    clsMessage msg = new clsMessage();
                    ListView btns = new ListView();
                    string okButton = clsResource.GetRes("OK");
                    btns.Items.Add(okButton, "btnOk");

                    msg.Show(clsResource.GetRes("AS58"), clsResource.GetTRes("~AS59"), btns, MessageBoxExIcon.Error, null);
                    
                }
            }
            return isCredValid;

        }//end verifyServerCredentials

        private void enableAutoInstall(bool bEnable)
        {
            if (bEnable) {
                this.RadioBtnAuto.Enabled = true;
                this.RadioBtnAuto.Checked = true;
                this.RadioCurrCredentials.Enabled = true;
                this.RadioCurrCredentials.Checked = true;
                SetFieldsState();
            }
            else {
                // Unchecks automatic before disabling it and then checks manual, so exactly one
                // install mode stays selected.
                this.RadioBtnAuto.Checked = false;
                this.RadioBtnAuto.Enabled = false;
                this.RadioBtnManual.Enabled = true;
                this.RadioBtnManual.Checked = true;
                SetFieldsState();
            }

        }

        private void checkEnableBtnDir()
        {
            // Manual mode never browses, whatever the other fields hold.
            if (RadioBtnManual.Checked == true)
            {
                BtnDir.Enabled = false;
                return;
            }

            // A local server needs no credentials, so the button simply follows the folder box's
            // saved enabled state.
            if (isLocalServer == true)
                BtnDir.Enabled = enableI3EditDir;
            else
            {
               // A remote server needs either current credentials or change-credentials with user,
               // password and domain all non-blank. Even then the button is enabled only if the
               // folder box was enabled.
               if (((RadioChangeCredentials.Checked == true && I3EditUser.Text.Trim() != "")
                  && (I3EditPass.Text.Trim() != "") && (I3EditDomain.Text.Trim() != ""))
                || (RadioCurrCredentials.Checked == true))
                {
                        BtnDir.Enabled = enableI3EditDir;
                }
                else
                     BtnDir.Enabled = false; 
            }

        }



        private void I3EditUser_TextChanged(object sender, EventArgs e)
        {
            checkEnableBtnDir();
        }

        private void I3EditPass_TextChanged(object sender, EventArgs e)
        {
            checkEnableBtnDir();
        }

        /// <summary>
        /// The designer wires the user, password and domain boxes to this handler, so every edit in
        /// any of them rechecks the browse button.
        /// </summary>
        private void I3EditDomain_TextChanged(object sender, EventArgs e)
        {
            checkEnableBtnDir();
        }
       
    }
}//end com.precise.server

/*
 * A wizard dialog that edits the advanced Windows framework install settings: the listener, GUI
 * and shutdown ports, service authentication credentials, a service suffix and a bind-address
 * flag. OnLoad copies the values from InstallParameters into the controls and sets the port masks.
 * The checkbox handlers enable or reset the fields that depend on them. The OK click writes the
 * values back only after validateData passes, then relinks two wizard steps. Wizard must be
 * assigned before the dialog loads, because the Load handler and ShowErrorMsg read it.
 */
#region

using System;
using System.Windows.Forms;
using com.precise.shared;
using com.precise.shared.BaseControls;
using com.precise.shared.i3WizardFramework;
using System.ComponentModel;
using resource=com.precise.shared.resource;
using logger=com.precise.shared.logger;
using message=com.precise.shared.message;

#endregion

namespace com.precise.framework
{
	public class FrmFrameworkAdvancedWin : APM_BaseDialog
	{
		public const string STEP_NAME = "FrmFrameworkAdvancedWin";
		public APM_BaseWizard Wizard;
		private PreciseValidation m_validation;
		private PreciseTextBox I3EditListenerPort;
		private PreciseLabel LblPW;
		protected PreciseLabel LblTextDesc;
		private PreciseTextBox I3EditShutDownPort;
		private PreciseLabel lblShutDownPort;
		private PreciseTextBox I3EditGuiPort;
		private PreciseLabel lblPortNum;
		protected PreciseLabel LblGuiText;
		private PreciseTextBox I3EditDomain;
		private PreciseLabel label5;
		private PreciseTextBox I3EditPass;
		private PreciseLabel label3;
		private PreciseTextBox I3EditUser;
		private PreciseCheckbox I3ChkBoxAgents;
		private PreciseLabel label4;
		private PreciseTextBox I3EditId;
		private PreciseCheckbox I3ChkBoxMultListeners;
		private PreciseLabel label6;
		protected PreciseLabel LblListenerText;
		protected PreciseLabel LblAgentsText;
		private PreciseCheckbox chkBindAddress;
        private bool firstLoadDialog = true;
        private System.ComponentModel.IContainer components = null;
        private PreciseLabel preciseLabel1;

		public FrmFrameworkAdvancedWin()
		{
			InitializeComponent();

			resource.clsResource.TranslateControls(Controls);
			Text = resource.clsResource.GetTRes(Text);
			I3EditPass.PasswordChar = '*';
			// Allows letters, digits, underscore and hyphen, from zero up to 30 characters, which
			// agrees with the designer's MaxLength of 30.
			I3EditId.SetMaskRegularExpression("^[A-Za-z0-9_-]{0,30}$");
			
			// With None the OK button no longer closes the dialog by itself, so a failed
			// validation keeps it open; btnOk_Click sets DialogResult to OK only on success.
			btnOk.DialogResult = DialogResult.None;
			
			// Registers the seven text boxes that validateData and both checkbox handlers check
			// through Validate.
			m_validation = new PreciseValidation();
			m_validation.SetControl(I3EditDomain);
			m_validation.SetControl(I3EditGuiPort);
			m_validation.SetControl(I3EditShutDownPort);
			m_validation.SetControl(I3EditId);
			m_validation.SetControl(I3EditListenerPort);
			m_validation.SetControl(I3EditPass);					
			m_validation.SetControl(I3EditUser);												
		}

        /// <summary>
        /// This class only stores the flag and never reads it.
        /// </summary>
        [
        DefaultValue(true),
        Description("Gets/Sets the property that says if this is the first time the dialog ia loaded"),
        Browsable(true),
        Category("Wizard Advanced")
        ]
        public bool FirstLoadDialog
        {
            get { return firstLoadDialog; }
            set { firstLoadDialog = value; }
        }

		private void FrmFrameworkAdvancedWin_Load(object sender, EventArgs e)
		{
			initHelpParams(Wizard.strSrcFilesPath, "FrameworkWin_advanced");			
		}
						
		private void btnOk_Click(object sender, EventArgs e)
		{
			// The port texts are parsed with Convert.ToInt32 only after validation, and the masks
			// set in OnLoad restrict them to 1–65535.
			bool exitOk = validateData();

			if(exitOk)
			{
				DialogResult = DialogResult.OK;
				InstallParameters.PortListener = Convert.ToInt32(I3EditListenerPort.Text);
				InstallParameters.ServiceAuthenticationIsUsed = I3ChkBoxAgents.Checked;
				InstallParameters.ServiceAuthenticationUser = I3EditUser.Text;
				InstallParameters.ServiceAuthenticationClearPassword = I3EditPass.Text;
				InstallParameters.ServiceAuthenticationDomain = I3EditDomain.Text;
				InstallParameters.ServiceSuffixUse = I3ChkBoxMultListeners.Checked;
				InstallParameters.ServiceSuffix = I3EditId.Text; 
				InstallParameters.PortGui = Convert.ToInt32(I3EditGuiPort.Text);
				InstallParameters.PortGuiControl = Convert.ToInt32(I3EditShutDownPort.Text);
				InstallParameters.BindAddress = chkBindAddress.Checked;

				// Sends the wizard straight from StepFrameworkWindows to StepPWSelection, with the
				// back link pointing the other way.
				Wizard.GetStep("StepFrameworkWindows").NextStep = "StepPWSelection"; 
				Wizard.GetStep("StepPWSelection").PreviousStep = "StepFrameworkWindows";												
			}
		}
		
		private void ChkBoxAgents_CheckedChanged(object sender, EventArgs e)
		{
			if(I3ChkBoxAgents.Checked)
			{
				I3EditUser.Enabled = true;
				I3EditPass.Enabled = true;
				I3EditDomain.Enabled = true;
			}
			else
			{
				// Unchecking empties user, password and domain before disabling them, so
				// btnOk_Click stores empty credentials, and then re-runs validation on the emptied
				// fields.
				I3EditUser.Text = "";
				I3EditPass.Text = "";
				I3EditDomain.Text = "";

				I3EditUser.Enabled = false;
				I3EditPass.Enabled = false;
				I3EditDomain.Enabled = false;
                m_validation.Validate();
			}
		}

		private void ChkBoxListeners_CheckedChanged(object sender, EventArgs e)
		{
			if(I3ChkBoxMultListeners.Checked)
			{
				I3EditId.Enabled = true;				
			}
			else
			{
				// Unchecking restores the suffix stored in InstallParameters instead of clearing
				// it.
				I3EditId.Text = InstallParameters.ServiceSuffix;
				I3EditId.Enabled = false;
                m_validation.Validate();
			}
		}
		
		protected override void OnLoad(EventArgs e)
		{
			try
			{
				// base.OnLoad raises Load, which runs FrmFrameworkAdvancedWin_Load and its help
				// setup before the fields are filled.
				base.OnLoad(e);
				LblGuiText.Visible = true;
				lblPortNum.Visible = true;
				lblShutDownPort.Visible = true;
				I3EditGuiPort.Visible = true;
				I3EditShutDownPort.Visible = true;				
				chkBindAddress.Visible = true;

				I3EditListenerPort.Text = Convert.ToString(InstallParameters.PortListener); 
				I3EditGuiPort.Text = Convert.ToString(InstallParameters.PortGui); ;
				I3EditShutDownPort.Text = Convert.ToString(InstallParameters.PortGuiControl);
				// Setting Checked fires ChkBoxAgents_CheckedChanged only when the value changes,
				// so a false value leaves the designer's disabled fields as they are.
				I3ChkBoxAgents.Checked = InstallParameters.ServiceAuthenticationIsUsed;
				I3EditUser.Text = InstallParameters.ServiceAuthenticationUser;
				I3EditPass.Text = InstallParameters.ServiceAuthenticationClearPassword;
				I3EditDomain.Text = InstallParameters.ServiceAuthenticationDomain; 
				I3ChkBoxMultListeners.Checked = InstallParameters.ServiceSuffixUse;
				I3EditId.Text = InstallParameters.ServiceSuffix;
				chkBindAddress.Checked = InstallParameters.BindAddress;
				// Accepts 1–65535 with no leading zero: 65535 matches the first branch, 65529 the
				// second, and 8080 matches [1-9]\d{0,3}.
				I3EditGuiPort.SetMaskRegularExpression("^(6553[0-5]|655[0-2]\\d|65[0-4]\\d\\d|6[0-4]\\d{3}|[1-5]\\d{4}|[1-9]\\d{0,3}|1)$");
				I3EditShutDownPort.SetMaskRegularExpression("^(6553[0-5]|655[0-2]\\d|65[0-4]\\d\\d|6[0-4]\\d{3}|[1-5]\\d{4}|[1-9]\\d{0,3}|1)$");
				I3EditListenerPort.SetMaskRegularExpression("^(6553[0-5]|655[0-2]\\d|65[0-4]\\d\\d|6[0-4]\\d{3}|[1-5]\\d{4}|[1-9]\\d{0,3}|1)$");
			}			
			catch (Exception ex)
			{
				// Any failure while filling the fields is shown to the user and logged as Severe
				// under message FWmessage4.
				string strError = resource.clsResource.GetText(new[] {"FWmessage4"});				
                ShowErrorMsg(strError + ": " + ex.Message);
				logger.clsLogger.log(strError + " FrmFrameworkAdvancedWin: " + ex.Message, logger.clsLogger.LogLevels.Severe, ex);				
			}
		}		

		/// <summary>
		/// Runs the registered validators first, then compares the three port texts in pairs. For
		/// example, a listener port of 8080 and a GUI port of 8080 give FWmessage25. The masks
		/// forbid leading zeros, so string equality here matches numeric equality.
		/// </summary>
		private bool validateData()
		{			
			string strError;

			if(!m_validation.Validate())
				return false;

			if(I3EditListenerPort.Text == I3EditGuiPort.Text)
			{				
				strError = resource.clsResource.GetText(new[] {"FWmessage25"});				
				ShowErrorMsg(strError);
				return false;
			}

			if(I3EditGuiPort.Text == I3EditShutDownPort.Text)
			{				
				strError = resource.clsResource.GetText(new[] {"FWmessage24"});
                ShowErrorMsg(strError);
				return false;
			}

			if(I3EditListenerPort.Text == I3EditShutDownPort.Text)
			{	
				strError = resource.clsResource.GetText(new[] {"FWmessage26"});
                ShowErrorMsg(strError);
				return false;
			}

			return true;
		}
        /// <summary>
        /// Passes a one-item ListView holding the localized OK text as the button list, and shows
        /// the message with an error icon, using the Wizard as title source and owner.
        /// </summary>
        private void ShowErrorMsg(string strMessage)
        {
            message.clsMessage msg = new message.clsMessage();
            string strMsgText = resource.clsResource.GetRes("OK");
            ListView lv = new ListView();
            lv.Items.Add(strMsgText, "Ok");
            msg.Show(strMessage, Wizard.Text, lv, message.MessageBoxExIcon.Error, Wizard);
        }



		/// <summary>
		/// Clicking the authentication label toggles the checkbox, which in turn runs
		/// ChkBoxAgents_CheckedChanged.
		/// </summary>
		private void preciseLabel1_Click(object sender, EventArgs e)
		{
			this.I3ChkBoxAgents.Checked = !this.I3ChkBoxAgents.Checked;
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
#region Windows Form Designer generated code

        /// <summary>
        /// Builds and places the controls. The user, password, domain and ID fields start disabled,
        /// and the OK, checkbox, label and Load handlers are wired up here.
        /// </summary>
        private void InitializeComponent()
        {
            this.I3EditListenerPort = new com.precise.shared.BaseControls.PreciseTextBox();
            this.LblPW = new com.precise.shared.BaseControls.PreciseLabel();
            this.LblTextDesc = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3EditShutDownPort = new com.precise.shared.BaseControls.PreciseTextBox();
            this.lblShutDownPort = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3EditGuiPort = new com.precise.shared.BaseControls.PreciseTextBox();
            this.lblPortNum = new com.precise.shared.BaseControls.PreciseLabel();
            this.LblGuiText = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3EditDomain = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label5 = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3EditPass = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label3 = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3EditUser = new com.precise.shared.BaseControls.PreciseTextBox();
            this.I3ChkBoxAgents = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.label4 = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3EditId = new com.precise.shared.BaseControls.PreciseTextBox();
            this.I3ChkBoxMultListeners = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.label6 = new com.precise.shared.BaseControls.PreciseLabel();
            this.LblListenerText = new com.precise.shared.BaseControls.PreciseLabel();
            this.LblAgentsText = new com.precise.shared.BaseControls.PreciseLabel();
            this.chkBindAddress = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.preciseLabel1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.Location = new System.Drawing.Point(384, 549);
            // 
            // btnOk
            // 
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.Location = new System.Drawing.Point(290, 549);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.FlatAppearance.BorderSize = 0;
            this.btnHelp.Location = new System.Drawing.Point(19, 549);
            // 
            // panelContainer
            // 
            this.panelContainer.Controls.Add(this.preciseLabel1);
            this.panelContainer.Controls.Add(this.chkBindAddress);
            this.panelContainer.Controls.Add(this.I3EditId);
            this.panelContainer.Controls.Add(this.I3ChkBoxMultListeners);
            this.panelContainer.Controls.Add(this.label6);
            this.panelContainer.Controls.Add(this.LblListenerText);
            this.panelContainer.Controls.Add(this.I3EditDomain);
            this.panelContainer.Controls.Add(this.label5);
            this.panelContainer.Controls.Add(this.I3EditPass);
            this.panelContainer.Controls.Add(this.label3);
            this.panelContainer.Controls.Add(this.I3EditUser);
            this.panelContainer.Controls.Add(this.I3ChkBoxAgents);
            this.panelContainer.Controls.Add(this.label4);
            this.panelContainer.Controls.Add(this.LblAgentsText);
            this.panelContainer.Controls.Add(this.I3EditShutDownPort);
            this.panelContainer.Controls.Add(this.lblShutDownPort);
            this.panelContainer.Controls.Add(this.I3EditGuiPort);
            this.panelContainer.Controls.Add(this.lblPortNum);
            this.panelContainer.Controls.Add(this.LblGuiText);
            this.panelContainer.Controls.Add(this.I3EditListenerPort);
            this.panelContainer.Controls.Add(this.LblPW);
            this.panelContainer.Controls.Add(this.LblTextDesc);
            this.panelContainer.Size = new System.Drawing.Size(478, 478);
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new System.Drawing.Size(57, 14);
            this.lblTitle.Text = "~117Title";
            // 
            // pbxGrayLine
            // 
            this.pbxGrayLine.Location = new System.Drawing.Point(0, 529);
            // 
            // I3EditListenerPort
            // 
            this.I3EditListenerPort.BackColor = System.Drawing.Color.White;
            this.I3EditListenerPort.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditListenerPort.DrawBorder = true;
            this.I3EditListenerPort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.I3EditListenerPort.ForeColor = System.Drawing.Color.White;
            this.I3EditListenerPort.Location = new System.Drawing.Point(200, 56);
            this.I3EditListenerPort.MaxLength = 5;
            this.I3EditListenerPort.Name = "I3EditListenerPort";
            this.I3EditListenerPort.PasswordChar = '\0';
            this.I3EditListenerPort.SelectionLength = 0;
            this.I3EditListenerPort.SelectionStart = 0;
            this.I3EditListenerPort.Size = new System.Drawing.Size(259, 18);
            this.I3EditListenerPort.TabIndex = 23;
            // 
            // LblPW
            // 
            this.LblPW.AutoSize = true;
            this.LblPW.BackColor = System.Drawing.Color.Transparent;
            this.LblPW.DrawBorder = false;
            this.LblPW.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.LblPW.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblPW.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblPW.Location = new System.Drawing.Point(19, 56);
            this.LblPW.Name = "LblPW";
            this.LblPW.ShowFocus = true;
            this.LblPW.Size = new System.Drawing.Size(139, 14);
            this.LblPW.TabIndex = 21;
            this.LblPW.TabStop = false;
            this.LblPW.Text = "~AdvancedListenerPort";
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.BackColor = System.Drawing.Color.Transparent;
            this.LblTextDesc.DrawBorder = false;
            this.LblTextDesc.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.LblTextDesc.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.LblTextDesc.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.LblTextDesc.Location = new System.Drawing.Point(19, 19);
            this.LblTextDesc.Name = "LblTextDesc";
            this.LblTextDesc.ShowFocus = true;
            this.LblTextDesc.Size = new System.Drawing.Size(442, 13);
            this.LblTextDesc.TabIndex = 20;
            this.LblTextDesc.TabStop = false;
            this.LblTextDesc.Text = "~AdvancedDesc1";
            // 
            // I3EditShutDownPort
            // 
            this.I3EditShutDownPort.BackColor = System.Drawing.Color.White;
            this.I3EditShutDownPort.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditShutDownPort.DrawBorder = true;
            this.I3EditShutDownPort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.I3EditShutDownPort.ForeColor = System.Drawing.Color.White;
            this.I3EditShutDownPort.Location = new System.Drawing.Point(200, 131);
            this.I3EditShutDownPort.MaxLength = 5;
            this.I3EditShutDownPort.Name = "I3EditShutDownPort";
            this.I3EditShutDownPort.PasswordChar = '\0';
            this.I3EditShutDownPort.SelectionLength = 0;
            this.I3EditShutDownPort.SelectionStart = 0;
            this.I3EditShutDownPort.Size = new System.Drawing.Size(259, 18);
            this.I3EditShutDownPort.TabIndex = 41;
            // 
            // lblShutDownPort
            // 
            this.lblShutDownPort.AutoSize = true;
            this.lblShutDownPort.BackColor = System.Drawing.Color.Transparent;
            this.lblShutDownPort.DrawBorder = false;
            this.lblShutDownPort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblShutDownPort.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblShutDownPort.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lblShutDownPort.Location = new System.Drawing.Point(19, 131);
            this.lblShutDownPort.Name = "lblShutDownPort";
            this.lblShutDownPort.ShowFocus = true;
            this.lblShutDownPort.Size = new System.Drawing.Size(153, 14);
            this.lblShutDownPort.TabIndex = 40;
            this.lblShutDownPort.TabStop = false;
            this.lblShutDownPort.Text = "~AdvancedShutDownPort";
            // 
            // I3EditGuiPort
            // 
            this.I3EditGuiPort.BackColor = System.Drawing.Color.White;
            this.I3EditGuiPort.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditGuiPort.DrawBorder = true;
            this.I3EditGuiPort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.I3EditGuiPort.ForeColor = System.Drawing.Color.White;
            this.I3EditGuiPort.Location = new System.Drawing.Point(200, 106);
            this.I3EditGuiPort.MaxLength = 5;
            this.I3EditGuiPort.Name = "I3EditGuiPort";
            this.I3EditGuiPort.PasswordChar = '\0';
            this.I3EditGuiPort.SelectionLength = 0;
            this.I3EditGuiPort.SelectionStart = 0;
            this.I3EditGuiPort.Size = new System.Drawing.Size(259, 18);
            this.I3EditGuiPort.TabIndex = 39;
            // 
            // lblPortNum
            // 
            this.lblPortNum.AutoSize = true;
            this.lblPortNum.BackColor = System.Drawing.Color.Transparent;
            this.lblPortNum.DrawBorder = false;
            this.lblPortNum.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblPortNum.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblPortNum.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lblPortNum.Location = new System.Drawing.Point(19, 106);
            this.lblPortNum.Name = "lblPortNum";
            this.lblPortNum.ShowFocus = true;
            this.lblPortNum.Size = new System.Drawing.Size(113, 14);
            this.lblPortNum.TabIndex = 37;
            this.lblPortNum.TabStop = false;
            this.lblPortNum.Text = "~AdvancedPortGui";
            // 
            // LblGuiText
            // 
            this.LblGuiText.BackColor = System.Drawing.Color.Transparent;
            this.LblGuiText.DrawBorder = false;
            this.LblGuiText.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.LblGuiText.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.LblGuiText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.LblGuiText.Location = new System.Drawing.Point(19, 81);
            this.LblGuiText.Name = "LblGuiText";
            this.LblGuiText.ShowFocus = true;
            this.LblGuiText.Size = new System.Drawing.Size(442, 13);
            this.LblGuiText.TabIndex = 36;
            this.LblGuiText.TabStop = false;
            this.LblGuiText.Text = "~AdvancedGuiPortDesc";
            // 
            // I3EditDomain
            // 
            this.I3EditDomain.BackColor = System.Drawing.Color.White;
            this.I3EditDomain.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditDomain.DrawBorder = true;
            this.I3EditDomain.Enabled = false;
            this.I3EditDomain.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.I3EditDomain.ForeColor = System.Drawing.Color.White;
            this.I3EditDomain.Location = new System.Drawing.Point(200, 290);
            this.I3EditDomain.MaxLength = 32767;
            this.I3EditDomain.Name = "I3EditDomain";
            this.I3EditDomain.PasswordChar = '\0';
            this.I3EditDomain.SelectionLength = 0;
            this.I3EditDomain.SelectionStart = 0;
            this.I3EditDomain.Size = new System.Drawing.Size(259, 18);
            this.I3EditDomain.TabIndex = 50;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.DrawBorder = false;
            this.label5.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label5.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label5.Location = new System.Drawing.Point(38, 290);
            this.label5.Name = "label5";
            this.label5.ShowFocus = true;
            this.label5.Size = new System.Drawing.Size(56, 14);
            this.label5.TabIndex = 49;
            this.label5.TabStop = false;
            this.label5.Text = "~Domain";
            // 
            // I3EditPass
            // 
            this.I3EditPass.BackColor = System.Drawing.Color.White;
            this.I3EditPass.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditPass.DrawBorder = true;
            this.I3EditPass.Enabled = false;
            this.I3EditPass.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.I3EditPass.ForeColor = System.Drawing.Color.White;
            this.I3EditPass.Location = new System.Drawing.Point(200, 265);
            this.I3EditPass.MaxLength = 32767;
            this.I3EditPass.Name = "I3EditPass";
            this.I3EditPass.PasswordChar = '\0';
            this.I3EditPass.SelectionLength = 0;
            this.I3EditPass.SelectionStart = 0;
            this.I3EditPass.Size = new System.Drawing.Size(259, 18);
            this.I3EditPass.TabIndex = 48;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.DrawBorder = false;
            this.label3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label3.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label3.Location = new System.Drawing.Point(38, 265);
            this.label3.Name = "label3";
            this.label3.ShowFocus = true;
            this.label3.Size = new System.Drawing.Size(68, 14);
            this.label3.TabIndex = 47;
            this.label3.TabStop = false;
            this.label3.Text = "~Password";
            // 
            // I3EditUser
            // 
            this.I3EditUser.BackColor = System.Drawing.Color.White;
            this.I3EditUser.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditUser.DrawBorder = true;
            this.I3EditUser.Enabled = false;
            this.I3EditUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.I3EditUser.ForeColor = System.Drawing.Color.White;
            this.I3EditUser.Location = new System.Drawing.Point(200, 240);
            this.I3EditUser.MaxLength = 32767;
            this.I3EditUser.Name = "I3EditUser";
            this.I3EditUser.PasswordChar = '\0';
            this.I3EditUser.SelectionLength = 0;
            this.I3EditUser.SelectionStart = 0;
            this.I3EditUser.Size = new System.Drawing.Size(259, 18);
            this.I3EditUser.TabIndex = 46;
            // 
            // I3ChkBoxAgents
            // 
            this.I3ChkBoxAgents.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.I3ChkBoxAgents.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.I3ChkBoxAgents.Location = new System.Drawing.Point(19, 201);
            this.I3ChkBoxAgents.Name = "I3ChkBoxAgents";
            this.I3ChkBoxAgents.Size = new System.Drawing.Size(16, 14);
            this.I3ChkBoxAgents.TabIndex = 45;
            this.I3ChkBoxAgents.CheckedChanged += new System.EventHandler(this.ChkBoxAgents_CheckedChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.DrawBorder = false;
            this.label4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label4.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label4.Location = new System.Drawing.Point(38, 240);
            this.label4.Name = "label4";
            this.label4.ShowFocus = true;
            this.label4.Size = new System.Drawing.Size(73, 14);
            this.label4.TabIndex = 44;
            this.label4.TabStop = false;
            this.label4.Text = "~UserName";
            // 
            // I3EditId
            // 
            this.I3EditId.BackColor = System.Drawing.Color.White;
            this.I3EditId.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditId.DrawBorder = true;
            this.I3EditId.Enabled = false;
            this.I3EditId.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.I3EditId.ForeColor = System.Drawing.Color.White;
            this.I3EditId.Location = new System.Drawing.Point(200, 407);
            this.I3EditId.MaxLength = 30;
            this.I3EditId.Name = "I3EditId";
            this.I3EditId.PasswordChar = '\0';
            this.I3EditId.SelectionLength = 0;
            this.I3EditId.SelectionStart = 0;
            this.I3EditId.Size = new System.Drawing.Size(259, 18);
            this.I3EditId.TabIndex = 54;
            // 
            // I3ChkBoxMultListeners
            // 
            this.I3ChkBoxMultListeners.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.I3ChkBoxMultListeners.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.I3ChkBoxMultListeners.Location = new System.Drawing.Point(19, 382);
            this.I3ChkBoxMultListeners.Name = "I3ChkBoxMultListeners";
            this.I3ChkBoxMultListeners.Size = new System.Drawing.Size(197, 18);
            this.I3ChkBoxMultListeners.TabIndex = 53;
            this.I3ChkBoxMultListeners.Text = "~AdvancedWinMultiListener";
            this.I3ChkBoxMultListeners.CheckedChanged += new System.EventHandler(this.ChkBoxListeners_CheckedChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.DrawBorder = false;
            this.label6.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label6.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label6.Location = new System.Drawing.Point(38, 407);
            this.label6.Name = "label6";
            this.label6.ShowFocus = true;
            this.label6.Size = new System.Drawing.Size(143, 14);
            this.label6.TabIndex = 52;
            this.label6.TabStop = false;
            this.label6.Text = "~AdvancedWinUniqueId";
            // 
            // LblListenerText
            // 
            this.LblListenerText.BackColor = System.Drawing.Color.Transparent;
            this.LblListenerText.DrawBorder = false;
            this.LblListenerText.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.LblListenerText.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.LblListenerText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.LblListenerText.Location = new System.Drawing.Point(19, 315);
            this.LblListenerText.Name = "LblListenerText";
            this.LblListenerText.ShowFocus = true;
            this.LblListenerText.Size = new System.Drawing.Size(442, 60);
            this.LblListenerText.TabIndex = 51;
            this.LblListenerText.TabStop = false;
            this.LblListenerText.Text = "~AdvancedWinDesc2";
            // 
            // LblAgentsText
            // 
            this.LblAgentsText.BackColor = System.Drawing.Color.Transparent;
            this.LblAgentsText.DrawBorder = false;
            this.LblAgentsText.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.LblAgentsText.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.LblAgentsText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.LblAgentsText.Location = new System.Drawing.Point(19, 156);
            this.LblAgentsText.Name = "LblAgentsText";
            this.LblAgentsText.ShowFocus = true;
            this.LblAgentsText.Size = new System.Drawing.Size(442, 45);
            this.LblAgentsText.TabIndex = 43;
            this.LblAgentsText.TabStop = false;
            this.LblAgentsText.Text = "~AdvancedWinDesc1";
            // 
            // chkBindAddress
            // 
            this.chkBindAddress.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkBindAddress.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.chkBindAddress.Location = new System.Drawing.Point(19, 432);
            this.chkBindAddress.Name = "chkBindAddress";
            this.chkBindAddress.Size = new System.Drawing.Size(130, 18);
            this.chkBindAddress.TabIndex = 55;
            this.chkBindAddress.Text = "~AdvancedBind";
            // 
            // preciseLabel1
            // 
            this.preciseLabel1.BackColor = System.Drawing.Color.Transparent;
            this.preciseLabel1.DrawBorder = false;
            this.preciseLabel1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.preciseLabel1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.preciseLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.preciseLabel1.Location = new System.Drawing.Point(36, 201);
            this.preciseLabel1.Name = "preciseLabel1";
            this.preciseLabel1.ShowFocus = true;
            this.preciseLabel1.Size = new System.Drawing.Size(423, 30);
            this.preciseLabel1.TabIndex = 56;
            this.preciseLabel1.TabStop = false;
            this.preciseLabel1.Text = "~AdvancedWinAuthentication";
            this.preciseLabel1.Click += new System.EventHandler(this.preciseLabel1_Click);
            // 
            // FrmFrameworkAdvancedWin
            // 
            this.ClientSize = new System.Drawing.Size(480, 589);
            this.DialogDescription = "~117Title";
            this.Name = "FrmFrameworkAdvancedWin";
            this.Text = "~117Title";
            this.Load += new System.EventHandler(this.FrmFrameworkAdvancedWin_Load);
            this.panelContainer.ResumeLayout(false);
            this.panelContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
#endregion
}

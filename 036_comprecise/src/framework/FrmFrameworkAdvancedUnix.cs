/*
 * Lets the user edit the listener, GUI and shutdown ports and a bind-address flag held in
 * InstallParameters. OnLoad copies the stored values into the boxes, and the Leave handlers turn
 * an emptied box into "0". OK checks that the three texts differ pairwise and parse as integers
 * before writing them back. The caller must set Wizard before the dialog loads, because help
 * setup, error messages and step linking all go through it.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.message;
using com.precise.shared.BaseControls;
using com.precise.shared.resource;
using com.precise.shared.logger;
using Microsoft.Win32;
using System.Drawing;


namespace com.precise.framework
{
	public class FrmFrameworkAdvancedUnix : APM_BaseDialog
	{

		/// <summary>
		/// Also used as the form's Name in InitializeComponent.
		/// </summary>
		public const string STEP_NAME = "FrmFrameworkAdvancedUnix";

		public APM_BaseWizard Wizard;
		protected PreciseLabel LblTextDesc;
		private PreciseTextBox I3EditListenerPort;
		private PreciseLabel LblPort;
		private PreciseTextBox I3EditShutDownPort;
		private PreciseLabel lblShutDownPort;
		private PreciseTextBox I3EditGuiPort;
		private PreciseLabel lblPortNum;
		protected PreciseLabel LblGuiText;
		private PreciseCheckbox chkBindAddress;

		private bool firstLoadDialog = true;
		public string hostName = "";
		private System.ComponentModel.IContainer components = null;

		public FrmFrameworkAdvancedUnix()
		{
			InitializeComponent();

			// Translate Controls
			clsResource.TranslateControls(this.Controls);
			// Designer texts are resource keys such as "~117Title", so they can only be translated
			// after InitializeComponent has built the controls; the form caption needs its own
			// call.
			this.Text = clsResource.GetTRes(this.Text);
			
			// Keeps the OK click from closing the form on its own; btnOk_Click sets DialogResult
			// only after the checks pass.
			btnOk.DialogResult = DialogResult.None;
			
		}

		
		[Browsable(true),
		Description("Gets/Sets the property that says if this is the first time the dialog ia loaded"),
		Category("Wizard Advanced"),
		DefaultValue(true)]
		public bool FirstLoadDialog
		{
			get { return firstLoadDialog; }
			set { firstLoadDialog = value; }
		}

		private void FrmFrameworkAdvancedUnix_Load(object sender, EventArgs e)
		{
			this.initHelpParams(Wizard.strSrcFilesPath, "FrameworkUnix_advanced"); 
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			bool validate;
		
			validate = validateData();						

			if(validate)
			{
				// validateData only compares the three strings and does not check that they are
				// numbers, so they are parsed here before anything is set.
				int portListener, portGui, portGuiControl;
				if(!int.TryParse(I3EditListenerPort.Text, out portListener) ||
					!int.TryParse(I3EditGuiPort.Text, out portGui) ||
					!int.TryParse(I3EditShutDownPort.Text, out portGuiControl))
				{
					return;
				}
				DialogResult = DialogResult.OK;
				InstallParameters.PortListener = portListener;
				InstallParameters.PortGui = portGui;
				InstallParameters.PortGuiControl = portGuiControl;
				InstallParameters.BindAddress = this.chkBindAddress.Checked;

				// Links the two steps to each other, so Next from the template step goes to
				// StepPWSelection and Back from there returns to the template step.
				Wizard.GetStep("StepFrameworkUnixTemplate").NextStep = "StepPWSelection";
				Wizard.GetStep("StepPWSelection").PreviousStep = "StepFrameworkUnixTemplate";
			}
		}

		private void I3EditListenerPort_Leave(object sender, System.EventArgs e)
		{
			// An emptied box becomes "0". If two boxes are both emptied, both read "0" and
			// validateData rejects them as equal.
			if(this.I3EditListenerPort.Text == "")
			{
				this.I3EditListenerPort.Text = "0";
			}
		}

		private void I3EditGuiPort_Leave(object sender, System.EventArgs e)
		{
			if(this.I3EditGuiPort.Text == "")
			{
				this.I3EditGuiPort.Text = "0";
			}
		}

		private void I3EditShutDownPort_Leave(object sender, System.EventArgs e)
		{
			if(this.I3EditShutDownPort.Text == "")
			{
				this.I3EditShutDownPort.Text = "0";
			}
		}
	
		protected override void  OnLoad(EventArgs e)
		{
			try
			{
				// base.OnLoad raises Load, which runs FrmFrameworkAdvancedUnix_Load and reads
				// Wizard.strSrcFilesPath, so a null Wizard ends up in the catch below.
				base.OnLoad(e);
				
				// The designer leaves the bind-address box hidden and disabled, so it is shown and
				// enabled here on every load.
				LblGuiText.Visible = true;
				lblPortNum.Visible = true;
				lblShutDownPort.Visible = true;
				this.I3EditGuiPort.Visible = true;
				this.I3EditShutDownPort.Visible = true;
				chkBindAddress.Visible = true;
				chkBindAddress.Enabled = true;

				this.I3EditListenerPort.Text = Convert.ToString(InstallParameters.PortListener);
				this.I3EditGuiPort.Text = Convert.ToString(InstallParameters.PortGui);
				this.I3EditShutDownPort.Text = Convert.ToString(InstallParameters.PortGuiControl);
				this.chkBindAddress.Checked = InstallParameters.BindAddress;
				
			}
			catch(Exception ex)
			{
				string error;
				error = clsResource.GetText("FWmessage4");
				ShowErrorMsg(error + ": " + ex.Message);
				clsLogger.log(error + " FrmFrameworkAdvancedUnix: " + ex.Message, clsLogger.LogLevels.Severe, ex);
			}
		}

		private bool validateData()
		{
			string strErrorMsg;

			// The three checks compare the texts pairwise and stop at the first clash, each with
			// its own message. For example, listener "8080" and GUI "8080" fail this first check
			// even if the shutdown port repeats as well.
			if(I3EditListenerPort.Text == I3EditGuiPort.Text)
			{
				strErrorMsg = clsResource.GetText("FWmessage25");
				ShowErrorMsg(strErrorMsg);
				return false;
			}

			if(I3EditGuiPort.Text == I3EditShutDownPort.Text)
			{
				strErrorMsg = clsResource.GetText("FWmessage24");
				ShowErrorMsg(strErrorMsg);
				return false;
			}

			if(I3EditListenerPort.Text == I3EditShutDownPort.Text)
			{
				strErrorMsg = clsResource.GetText("FWmessage26");
				ShowErrorMsg(strErrorMsg);
				return false;
			}

			return true;
		}

		private void ShowErrorMsg(string strMessage)
		{
			clsMessage Message = new clsMessage();
			string strOk = com.precise.shared.resource.clsResource.GetRes("OK");
			// The ListView only carries the button list for clsMessage, holding one item with the
			// translated OK text.
			ListView ButtonList = new ListView();
			ButtonList.Items.Add(strOk,"Ok");
			Message.Show(strMessage, Wizard.Text, ButtonList, MessageBoxExIcon.Error, Wizard);
		}

		
		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.LblTextDesc = new com.precise.shared.BaseControls.PreciseLabel();
			this.I3EditListenerPort = new com.precise.shared.BaseControls.PreciseTextBox();
			this.LblPort = new com.precise.shared.BaseControls.PreciseLabel();
			this.I3EditShutDownPort = new com.precise.shared.BaseControls.PreciseTextBox();
			this.lblShutDownPort = new com.precise.shared.BaseControls.PreciseLabel();
			this.I3EditGuiPort = new com.precise.shared.BaseControls.PreciseTextBox();
			this.lblPortNum = new com.precise.shared.BaseControls.PreciseLabel();
			this.LblGuiText = new com.precise.shared.BaseControls.PreciseLabel();
			this.chkBindAddress = new com.precise.shared.BaseControls.PreciseCheckbox();
			this.panelContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.FlatAppearance.BorderSize = 0;
			// 
			// btnOk
			// 
			this.btnOk.FlatAppearance.BorderSize = 0;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.FlatAppearance.BorderSize = 0;
			// 
			// panelContainer
			// 
			this.panelContainer.Controls.Add(this.chkBindAddress);
			this.panelContainer.Controls.Add(this.I3EditShutDownPort);
			this.panelContainer.Controls.Add(this.lblShutDownPort);
			this.panelContainer.Controls.Add(this.I3EditGuiPort);
			this.panelContainer.Controls.Add(this.lblPortNum);
			this.panelContainer.Controls.Add(this.LblGuiText);
			this.panelContainer.Controls.Add(this.I3EditListenerPort);
			this.panelContainer.Controls.Add(this.LblPort);
			this.panelContainer.Controls.Add(this.LblTextDesc);
			// 
			// lblTitle
			// 
			this.lblTitle.Size = new System.Drawing.Size(57, 14);
			this.lblTitle.Text = "~117Title";
			// 
			// LblTextDesc
			// 
			this.LblTextDesc.BackColor = System.Drawing.Color.Transparent;
			this.LblTextDesc.DrawBorder = false;
			this.LblTextDesc.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.LblTextDesc.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
			this.LblTextDesc.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(78)), ((System.Byte)(105)), ((System.Byte)(152)));
			this.LblTextDesc.Location = new System.Drawing.Point(19, 19);
			this.LblTextDesc.Name = "LblTextDesc";
			this.LblTextDesc.ShowFocus = true;
			this.LblTextDesc.Size = new System.Drawing.Size(442, 13);
			this.LblTextDesc.TabIndex = 6;
			this.LblTextDesc.TabStop = false;
			this.LblTextDesc.Text = "~AdvancedDesc1";			
			// 
			// I3EditListenerPort
			// 
			this.I3EditListenerPort.BackColor = System.Drawing.Color.White;
			this.I3EditListenerPort.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.I3EditListenerPort.DrawBorder = true;
			this.I3EditListenerPort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.I3EditListenerPort.ForeColor = System.Drawing.Color.White;
			this.I3EditListenerPort.Location = new System.Drawing.Point(200, 56);
			this.I3EditListenerPort.MaxLength = 5;
			this.I3EditListenerPort.Name = "I3EditListenerPort";
			this.I3EditListenerPort.PasswordChar = '\0';
			this.I3EditListenerPort.SelectionLength = 0;
			this.I3EditListenerPort.SelectionStart = 0;
			this.I3EditListenerPort.Size = new System.Drawing.Size(261, 18);
			this.I3EditListenerPort.TabIndex = 22;
			this.I3EditListenerPort.Leave += new System.EventHandler(this.I3EditListenerPort_Leave);
			// 
			// LblPort
			// 
			this.LblPort.AutoSize = true;
			this.LblPort.BackColor = System.Drawing.Color.Transparent;
			this.LblPort.DrawBorder = false;
			this.LblPort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.LblPort.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.LblPort.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.LblPort.Location = new System.Drawing.Point(19, 56);
			this.LblPort.Name = "LblPort";
			this.LblPort.ShowFocus = true;
			this.LblPort.Size = new System.Drawing.Size(139, 14);
			this.LblPort.TabIndex = 20;
			this.LblPort.TabStop = false;
			this.LblPort.Text = "~AdvancedListenerPort";
			// 
			// I3EditShutDownPort
			// 
			this.I3EditShutDownPort.BackColor = System.Drawing.Color.White;
			this.I3EditShutDownPort.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.I3EditShutDownPort.DrawBorder = true;
			this.I3EditShutDownPort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.I3EditShutDownPort.ForeColor = System.Drawing.Color.White;
			this.I3EditShutDownPort.Location = new System.Drawing.Point(200, 143);
			this.I3EditShutDownPort.MaxLength = 5;
			this.I3EditShutDownPort.Name = "I3EditShutDownPort";
			this.I3EditShutDownPort.PasswordChar = '\0';
			this.I3EditShutDownPort.SelectionLength = 0;
			this.I3EditShutDownPort.SelectionStart = 0;
			this.I3EditShutDownPort.Size = new System.Drawing.Size(261, 18);
			this.I3EditShutDownPort.TabIndex = 42;
			this.I3EditShutDownPort.Leave += new System.EventHandler(this.I3EditShutDownPort_Leave);
			// 
			// lblShutDownPort
			// 
			this.lblShutDownPort.AutoSize = true;
			this.lblShutDownPort.BackColor = System.Drawing.Color.Transparent;
			this.lblShutDownPort.DrawBorder = false;
			this.lblShutDownPort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lblShutDownPort.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.lblShutDownPort.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.lblShutDownPort.Location = new System.Drawing.Point(19, 143);
			this.lblShutDownPort.Name = "lblShutDownPort";
			this.lblShutDownPort.ShowFocus = true;
			this.lblShutDownPort.Size = new System.Drawing.Size(153, 14);
			this.lblShutDownPort.TabIndex = 41;
			this.lblShutDownPort.TabStop = false;
			this.lblShutDownPort.Text = "~AdvancedShutDownPort";
			// 
			// I3EditGuiPort
			// 
			this.I3EditGuiPort.BackColor = System.Drawing.Color.White;
			this.I3EditGuiPort.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.I3EditGuiPort.DrawBorder = true;
			this.I3EditGuiPort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.I3EditGuiPort.ForeColor = System.Drawing.Color.White;
			this.I3EditGuiPort.Location = new System.Drawing.Point(200, 118);
			this.I3EditGuiPort.MaxLength = 5;
			this.I3EditGuiPort.Name = "I3EditGuiPort";
			this.I3EditGuiPort.PasswordChar = '\0';
			this.I3EditGuiPort.SelectionLength = 0;
			this.I3EditGuiPort.SelectionStart = 0;
			this.I3EditGuiPort.Size = new System.Drawing.Size(261, 18);
			this.I3EditGuiPort.TabIndex = 40;
			this.I3EditGuiPort.Leave += new System.EventHandler(this.I3EditGuiPort_Leave);
			// 
			// lblPortNum
			// 
			this.lblPortNum.AutoSize = true;
			this.lblPortNum.BackColor = System.Drawing.Color.Transparent;
			this.lblPortNum.DrawBorder = false;
			this.lblPortNum.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lblPortNum.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.lblPortNum.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.lblPortNum.Location = new System.Drawing.Point(19, 118);
			this.lblPortNum.Name = "lblPortNum";
			this.lblPortNum.ShowFocus = true;
			this.lblPortNum.Size = new System.Drawing.Size(113, 14);
			this.lblPortNum.TabIndex = 39;
			this.lblPortNum.TabStop = false;
			this.lblPortNum.Text = "~AdvancedPortGui";
			// 
			// LblGuiText
			// 
			this.LblGuiText.BackColor = System.Drawing.Color.Transparent;
			this.LblGuiText.DrawBorder = false;
			this.LblGuiText.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.LblGuiText.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
			this.LblGuiText.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(78)), ((System.Byte)(105)), ((System.Byte)(152)));
			this.LblGuiText.Location = new System.Drawing.Point(19, 81);
			this.LblGuiText.Name = "LblGuiText";
			this.LblGuiText.ShowFocus = true;
			this.LblGuiText.Size = new System.Drawing.Size(442, 30);
			this.LblGuiText.TabIndex = 37;
			this.LblGuiText.TabStop = false;
			this.LblGuiText.Text = "~AdvancedGuiPortDesc";
			// 
			// chkBindAddress
			// 
			this.chkBindAddress.Enabled = false;
			this.chkBindAddress.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkBindAddress.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.chkBindAddress.Location = new System.Drawing.Point(19, 167);
			this.chkBindAddress.Name = "chkBindAddress";
			this.chkBindAddress.Size = new System.Drawing.Size(130, 18);
			this.chkBindAddress.TabIndex = 44;
			this.chkBindAddress.Text = "~AdvancedBind";
			this.chkBindAddress.Visible = false;
			// 
			// FrmFrameworkAdvancedUnix
			// 
			this.ClientSize = new System.Drawing.Size(480, 517);
			this.DialogDescription = "~117Title";
			this.Name = STEP_NAME;
			this.Text = "~117Title";
			this.Load += new System.EventHandler(this.FrmFrameworkAdvancedUnix_Load);
			this.panelContainer.ResumeLayout(false);
			this.panelContainer.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}

/*
 * Wizard step that collects a server name, GUI port, admin credentials and an SSL choice, copies
 * them onto the wizard, and logs in before letting the user move on. On validation the server name
 * is lower-cased and the registered controls are checked. The values are then stored, with the
 * password encrypted. StepFramework is set to come back here, and a login that fails or throws
 * cancels the step change.
 */
#region Using directives

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using com.precise.shared.resource;
using com.precise.shared.logger;
using com.precise.shared.utils;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.BaseControls;
using com.precise.shared.apptierBase;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared;

#endregion

namespace com.precise.framework
{
	public class StepMI3Params : APM_BaseInteriorStep
	{
		public const string STEP_NAME = "StepMI3Params";

		private PreciseValidation m_validation;
		private PreciseLabel label2;
		private PreciseLabel label1;
		private PreciseTextBox I3EditMI3ServerName;
		private PreciseTextBox I3EditMI3GuiPort;
		private PreciseLabel label3;
		private PreciseLabel label4;
		protected PreciseTextBox I3EditAdminUser;
		private PreciseTextBox I3EditAdminPass;
		protected PreciseCheckbox I3ChkBoxSsl;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public StepMI3Params(APM_BaseWizard myWizard) : base(myWizard)
		{			
			InitializeComponent();

			StepTitle = Wizard.Text;

			clsResource.TranslateControls(this.Controls);

            I3EditAdminPass.PasswordChar = '*';

			// The SSL checkbox is not registered, so only the four text boxes take part in
			// m_validation.Validate().
			m_validation = new PreciseValidation();
			m_validation.SetControl(I3EditAdminPass);
			m_validation.SetControl(I3EditAdminUser);
			m_validation.SetControl(I3EditMI3GuiPort);
			m_validation.SetControl(I3EditMI3ServerName);
		}

		private void StepMI3Params_ShowingStep(object sender, ShowStepEventArgs e)
		{
			I3EditMI3ServerName.Focus();
        }

		private void StepMI3Params_ValidateStep(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Lower-casing happens before Validate, so the check and the stored name both use the
			// lower-case form.
			I3EditMI3ServerName.Text = clsUtils.lower(I3EditMI3ServerName.Text);

			// The port text later goes through Convert.ToInt32. Its mask in InitializeComponent
			// matches only 1 to 65535: for example 8080 matches [1-9]\d{0,3} and 65535 matches
			// 6553[0-5], while 0 and 65536 match no branch.
			if(!m_validation.Validate()) 
			{
				e.Cancel = true;
				return;
			}

            ((APM_Wizard)Wizard).MI3ServerName = clsUtils.lower(I3EditMI3ServerName.Text);
            ((APM_Wizard)Wizard).MI3GuiPort = Convert.ToInt32(I3EditMI3GuiPort.Text);
            ((APM_Wizard)Wizard).adminUser = I3EditAdminUser.Text;
            ((APM_Wizard)Wizard).adminPassEncrypted = ((APM_Wizard)Wizard).i3Encryption.encrypt(I3EditAdminPass.Text);

            if (I3ChkBoxSsl.Checked)
            {
                ((APM_Wizard)Wizard).strProtocol = "https";
            }
            else
            {
                ((APM_Wizard)Wizard).strProtocol = "http";
            }

			// Makes Back from StepFramework return to this step, whichever path led here.
			Wizard.GetStep("StepFramework").PreviousStep = Name;

			// Login runs last, after every value is on the wizard, so a false result or an
			// exception keeps the user on this step.
			bool createSuccess = createSession();
			if(!createSuccess)
			{
				e.Cancel = true;
			}
		}		

		/// <summary>
		/// Shows the communication indicator and then calls the wizard's Login. If Login throws, it
		/// hides the indicator, logs the message at Severe level and returns false instead of
		/// rethrowing.
		/// </summary>
		private bool createSession()
		{
			bool loginSuccess = false;
			try
			{
				DisplayCommunicationInProgress(true);
                loginSuccess = ((APM_Wizard)Wizard).Login();
			}
			catch (Exception ex)
			{
				DisplayCommunicationInProgress(false);
				clsLogger.log("login request failed: " + ex.Message, clsLogger.LogLevels.Severe, ex);
				loginSuccess = false;
			}			
			return loginSuccess;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null) 
				{
					components.Dispose();
				}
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
            this.label2 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3EditMI3ServerName = new com.precise.shared.BaseControls.PreciseTextBox();
            this.I3EditMI3GuiPort = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label3 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label4 = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3EditAdminUser = new com.precise.shared.BaseControls.PreciseTextBox();
            this.I3EditAdminPass = new com.precise.shared.BaseControls.PreciseTextBox();
            this.I3ChkBoxSsl = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Size = new System.Drawing.Size(531, 60);
            this.LblTextDesc.Text = "~MI3ParamsDesc";
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label2.Location = new System.Drawing.Point(20, 149);
            this.label2.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(160, 20);
            this.label2.TabIndex = 33;
            this.label2.Text = "~UninstallParamsGuiPort";
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.Location = new System.Drawing.Point(20, 122);
            this.label1.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(160, 20);
            this.label1.TabIndex = 32;
            this.label1.Text = "~ServerNameOrIP";
            // 
            // I3EditMI3ServerName
            // 
            this.I3EditMI3ServerName.Location = new System.Drawing.Point(186, 122);
            this.I3EditMI3ServerName.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3EditMI3ServerName.Name = "I3EditMI3ServerName";
            this.I3EditMI3ServerName.SetMaskRegularExpression("^[A-Za-z0-9_\\-\\.]+$");
            this.I3EditMI3ServerName.Size = new System.Drawing.Size(365, 20);
            this.I3EditMI3ServerName.TabIndex = 0;
            // 
            // I3EditMI3GuiPort
            // 
            this.I3EditMI3GuiPort.Location = new System.Drawing.Point(186, 149);
            this.I3EditMI3GuiPort.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3EditMI3GuiPort.Name = "I3EditMI3GuiPort";
            this.I3EditMI3GuiPort.SetMaskRegularExpression("^(6553[0-5]|655[0-2]\\d|65[0-4]\\d\\d|6[0-4]\\d{3}|[1-5]\\d{4}|[1-9]\\d{0,3}|1)$");
            this.I3EditMI3GuiPort.MaxLength = 5;
            this.I3EditMI3GuiPort.Size = new System.Drawing.Size(100, 20);
            this.I3EditMI3GuiPort.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label3.Location = new System.Drawing.Point(20, 203);
            this.label3.Margin = new System.Windows.Forms.Padding(0, 0, 6, 14);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(160, 20);
            this.label3.TabIndex = 37;
            this.label3.Text = "~MI3ParamsPassword";
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Location = new System.Drawing.Point(20, 176);
            this.label4.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(160, 20);
            this.label4.TabIndex = 36;
            this.label4.Text = "~MI3ParamsUser";
            // 
            // I3EditAdminUser
            // 
            this.I3EditAdminUser.Location = new System.Drawing.Point(186, 176);
            this.I3EditAdminUser.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3EditAdminUser.Name = "I3EditAdminUser";
            this.I3EditAdminUser.Size = new System.Drawing.Size(365, 20);
            this.I3EditAdminUser.TabIndex = 2;
            // 
            // I3EditAdminPass
            // 
            this.I3EditAdminPass.Location = new System.Drawing.Point(186, 203);
            this.I3EditAdminPass.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3EditAdminPass.Name = "I3EditAdminPass";
            this.I3EditAdminPass.Size = new System.Drawing.Size(365, 20);
            this.I3EditAdminPass.TabIndex = 3;
            // 
            // I3ChkBoxSsl
            // 
            this.I3ChkBoxSsl.Location = new System.Drawing.Point(20, 237);
            this.I3ChkBoxSsl.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.I3ChkBoxSsl.Name = "I3ChkBoxSsl";
            this.I3ChkBoxSsl.Text = "~I3UsingSsl";
            this.I3ChkBoxSsl.Size = new System.Drawing.Size(76, 19);
            this.I3ChkBoxSsl.TabIndex = 38;
            // 
            // StepMI3Params
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.Controls.Add(this.I3ChkBoxSsl);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.I3EditAdminUser);
            this.Controls.Add(this.I3EditAdminPass);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.I3EditMI3ServerName);
            this.Controls.Add(this.I3EditMI3GuiPort);
            this.Name = STEP_NAME;
            this.NextStep = "StepFramework";
            this.PreviousStep = "StepInstallType";
            this.StepDescription = "~MI3ParamsDescription";
            this.ValidateStep += new System.ComponentModel.CancelEventHandler(this.StepMI3Params_ValidateStep);
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepMI3Params_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.I3EditMI3GuiPort, 0);
            this.Controls.SetChildIndex(this.I3EditMI3ServerName, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.I3EditAdminPass, 0);
            this.Controls.SetChildIndex(this.I3EditAdminUser, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.I3ChkBoxSsl, 0);
            this.ResumeLayout(false);
        }
        #endregion
    }
}

/*
 * Shows a translated welcome text and license in a wizard step and keeps the user there until they
 * accept it. The constructor builds the controls, translates them, loads the license lines and
 * selects "not accept". Each time the step is shown, it marks this step in the left bar and
 * disables Back. If the wizard was opened from CD, it routes Next to StepFramework. It also
 * matches Next to the current radio choice. Validation shows an error and cancels while "not
 * accept" is checked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Xml.XPath;

using com.precise.shared;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;
using com.precise.shared.BaseControls;
using APMControls;


using Microsoft.Win32;

namespace com.precise.framework
{
    public class StepWelcomeLicense : APM_BaseInteriorStep
    {
        /// <summary>
        /// Serves as both the step's Name and its own PreviousStep in InitializeComponent.
        /// </summary>
        public const string STEP_NAME = "StepWelcomeLicense";

        #region member variables
        //
        // UI controls
        //
        private com.precise.shared.BaseControls.PreciseRadio RadioBtnAccept;
        private com.precise.shared.BaseControls.PreciseRadio RadioBtnNotAccept;
        private APMControls.MemoEdit RTxtBoxEULA;
        private com.precise.shared.BaseControls.PreciseLabel LblText;
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructor

        public StepWelcomeLicense(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            // The controls must exist before translation and the license load touch them.
            InitializeComponent();

            this.StepTitle = Wizard.Text;

            // translate the translatable controls.
            clsResource.TranslateControls(this.Controls);

            // read license from the resources
            StepLicense_Read_FileEULA();

            // Starting on "not accept" means Next stays disabled until the user chooses to accept.
            RadioBtnNotAccept.Checked = true;
        }
        #endregion

        #region step events
        private void RadioBtnAccept_CheckedChanged(object sender, EventArgs e)
        {
            // Only the accept button has a handler, because the two radios are exclusive and its
            // Checked change covers both choices.
            if (RadioBtnAccept.Checked == true)
            {
                Wizard.NextEnabled = true;
            }
            else
            {
                Wizard.NextEnabled = false;
            }
        }

        private void StepWelcomeLicense_ShowingStep(object sender, ShowStepEventArgs e)
        {
            this.Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_WELCOME_LICENSE);

            this.Wizard.BackEnabled = false;

            // Both flags are cleared here, so focusing "not accept" happens only once per time
            // ReloadStep is set.
            if (this.ReloadStep)
            {
                RadioBtnNotAccept.Focus();

                this.FirstLoadStep = false;
                this.ReloadStep = false;
            }
            //handle the next step based on input after Step is shown
            HandleNextStep();

            // Revisiting the step keeps the earlier choice, so Next is set again from the radios.
            if (RadioBtnNotAccept.Checked == true)
            {
                Wizard.NextEnabled = false;
            }
            else
            {
                Wizard.NextEnabled = true;
            }

        }

        private void HandleNextStep()
        {
            // When not opened from CD, NextStep keeps the "StepInstallType" set in
            // InitializeComponent.
            if (!((APM_Wizard)Wizard).openFromCD)
            {
            }
            else
            {
                this.NextStep = "StepFramework";
                // Pointing StepFramework back here makes its Back return to this step.
                Wizard.GetStep("StepFramework").PreviousStep = this.Name;

                ((APM_Wizard)Wizard).IsMainInstall = true;
            }
        }

        //----------------------------------------------
        //validate step
        private void StepWelcomeLicense_ValidateStep(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (RadioBtnNotAccept.Checked == true)
            {
                string strMsg = clsResource.GetText("FWmessage8");
                ((APM_Wizard)Wizard).ShowErrorMsg(strMsg);
                // Cancelling keeps the wizard on this step.
                e.Cancel = true;
            }
        }
        #endregion

        #region methods

        //----------------------------------------------------------------------
        //
        // read license from the resources
        //
        private void StepLicense_Read_FileEULA()
        {
            // Splitting on '\n' alone leaves any '\r' at the end of each line.
            this.RTxtBoxEULA.Lines = FwResources.EULA.Split('\n');
        }
        #endregion

        #region designer

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer generated code.
        /// </summary>
        private void InitializeComponent()
        {
            this.RadioBtnAccept = new com.precise.shared.BaseControls.PreciseRadio();
            this.RadioBtnNotAccept = new com.precise.shared.BaseControls.PreciseRadio();
            this.RTxtBoxEULA = new APMControls.MemoEdit();
            this.LblText = new com.precise.shared.BaseControls.PreciseLabel();
            ((System.ComponentModel.ISupportInitialize)(this.RTxtBoxEULA.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Text = "~WelcomeTitle1";
            // 
            // RadioBtnAccept
            // 
            this.RadioBtnAccept.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.RadioBtnAccept.Location = new System.Drawing.Point(19, 529);
            this.RadioBtnAccept.Margin = new System.Windows.Forms.Padding(0, 0, 0, 13);
            this.RadioBtnAccept.Name = "RadioBtnAccept";
            this.RadioBtnAccept.Size = new System.Drawing.Size(131, 19);
            this.RadioBtnAccept.TabIndex = 1;
            this.RadioBtnAccept.Text = "~LicenseAccept";
            this.RadioBtnAccept.CheckedChanged += new System.EventHandler(this.RadioBtnAccept_CheckedChanged);
            // 
            // RadioBtnNotAccept
            // 
            this.RadioBtnNotAccept.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.RadioBtnNotAccept.Location = new System.Drawing.Point(19, 555);
            this.RadioBtnNotAccept.Margin = new System.Windows.Forms.Padding(0);
            this.RadioBtnNotAccept.Name = "RadioBtnNotAccept";
            this.RadioBtnNotAccept.Size = new System.Drawing.Size(150, 19);
            this.RadioBtnNotAccept.TabIndex = 2;
            this.RadioBtnNotAccept.Text = "~LicenseNotAccept";
            // 
            // RTxtBoxEULA
            // 
            this.RTxtBoxEULA.Location = new System.Drawing.Point(19, 234);
            this.RTxtBoxEULA.Margin = new System.Windows.Forms.Padding(0, 0, 0, 24);
            this.RTxtBoxEULA.Name = "RTxtBoxEULA";
            this.RTxtBoxEULA.Properties.Appearance.BackColor = System.Drawing.Color.White;
            this.RTxtBoxEULA.Properties.Appearance.Options.UseBackColor = true;
            this.RTxtBoxEULA.Properties.ReadOnly = true;
            this.RTxtBoxEULA.Size = new System.Drawing.Size(606, 288);
            this.RTxtBoxEULA.TabIndex = 0;
            // 
            // LblText
            // 
            this.LblText.BackColor = System.Drawing.Color.Transparent;
            this.LblText.DoGotFocus = false;
            this.LblText.DrawBorder = false;
            this.LblText.EnableChangeColor = false;
            this.LblText.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblText.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.LblText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.LblText.Location = new System.Drawing.Point(18, 50);
            this.LblText.Margin = new System.Windows.Forms.Padding(0);
            this.LblText.Name = "LblText";
            this.LblText.ShowFocus = false;
            this.LblText.Size = new System.Drawing.Size(606, 170);
            this.LblText.TabIndex = 5;
            this.LblText.TabStop = false;
            this.LblText.Text = "~WelcomeDesc1";
            // 
            // StepWelcomeLicense
            // 
            this.Controls.Add(this.LblText);
            this.Controls.Add(this.RadioBtnNotAccept);
            this.Controls.Add(this.RadioBtnAccept);
            this.Controls.Add(this.RTxtBoxEULA);
            this.Name = STEP_NAME;
            this.NextStep = "StepInstallType";
            this.PreviousStep = STEP_NAME;
            this.StepDescription = "~LicenseTitle";
            this.ValidateStep += new System.ComponentModel.CancelEventHandler(this.StepWelcomeLicense_ValidateStep);
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepWelcomeLicense_ShowingStep);
            this.Controls.SetChildIndex(this.RTxtBoxEULA, 0);
            this.Controls.SetChildIndex(this.RadioBtnAccept, 0);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.RadioBtnNotAccept, 0);
            this.Controls.SetChildIndex(this.LblText, 0);
            ((System.ComponentModel.ISupportInitialize)(this.RTxtBoxEULA.Properties)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}

/*
 * A wizard step that lets the user either upload a chosen license file and have the server apply
 * it, or skip straight on to the finish step. Each time the step is shown it sets the navigation
 * and makes its own copy of the wizard's progress requestor with a license service id. On Next,
 * the apply path checks that the file exists, uploads it under a fixed name, then sends an apply
 * request naming that upload. The wizard advances only on an OK response, and the busy indicator
 * is switched on and off around each network stage.
 */
using System;
using System.Windows.Forms;
using System.IO;

using com.precise.shared;
using com.precise.shared.resource;
using com.precise.shared.message;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.BaseControls;
using com.precise.shared.httpfiletransfer;
using com.precise.shared.progressRequest;
using com.precise.shared.clsRequest;

/// <summary>
/// Interior step to finish up Apply License and move to the final finish step.
/// </summary>
namespace com.precise.framework
{
    public class StepApplyLicense : APM_BaseInteriorStep
    {
        #region base member overrides
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        public const string STEP_NAME = "StepApplyLicense";

        /// <summary>
        /// The placeholder is filled with UPLOAD_LICENSE_FILE, so the request names the same file
        /// the upload stores, under distribution/.
        /// </summary>
        private const string APPLY_LICENSE_REQUEST =
            "<requests><request type=\"apply-license\" >" +
            "<file name=\"distribution/{0}\"/></request></requests>";
        /// <summary>
        /// The upload and the apply request both use this name; they must match for the server to
        /// find the uploaded file.
        /// </summary>
        private const string UPLOAD_LICENSE_FILE = "license.lic";

        private com.precise.shared.BaseControls.PreciseRadio RadioBtnApplyLicense;
        private com.precise.shared.BaseControls.PreciseRadio RadioBtnLater;
        private com.precise.shared.BaseControls.PreciseTextBox I3EditDir;
        private com.precise.shared.BaseControls.PreciseButton I3BtnDir;
        private com.precise.shared.BaseControls.PreciseLabel LblDirectory;

        /// <summary>
        /// This is assigned in the ShowingStep handler, and OnNext uses it, so it is only set once
        /// the step has been shown.
        /// </summary>
        private clsProgressRequest m_applyLicenseRequestor;
        private PreciseValidation m_validation;

        private System.ComponentModel.IContainer components = null;

        public StepApplyLicense(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            InitializeComponent();
            // Wizard based on APM_BaseWizard will show product name as first in wiz header.
            // Override base by setting text to whole title instead of just product.
            this.StepTitle = this.Wizard.Text;
            clsResource.TranslateControls(this.Controls);
            // This makes applying the license the default choice.
            RadioBtnApplyLicense.Checked = true;

            m_validation = new PreciseValidation();
            // Validation is bound to the path box, and OnNext consults it before acting on either
            // option.
            m_validation.SetControl(I3EditDir);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepApplyLicense));
            this.RadioBtnApplyLicense = new com.precise.shared.BaseControls.PreciseRadio();
            this.RadioBtnLater = new com.precise.shared.BaseControls.PreciseRadio();
            this.I3EditDir = new com.precise.shared.BaseControls.PreciseTextBox();
            this.I3BtnDir = new com.precise.shared.BaseControls.PreciseButton();
            this.LblDirectory = new com.precise.shared.BaseControls.PreciseLabel();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Text = "~ApplyLicenseDesc";
            // 
            // RadioBtnApplyLicense
            // 
            this.RadioBtnApplyLicense.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.RadioBtnApplyLicense.Location = new System.Drawing.Point(19, 44);
            this.RadioBtnApplyLicense.Margin = new System.Windows.Forms.Padding(0, 0, 0, 13);
            this.RadioBtnApplyLicense.Name = "RadioBtnApplyLicense";
            this.RadioBtnApplyLicense.Size = new System.Drawing.Size(143, 20);
            this.RadioBtnApplyLicense.TabIndex = 0;
            this.RadioBtnApplyLicense.Text = "~ApplyLicenseBtn";
            this.RadioBtnApplyLicense.CheckedChanged += new System.EventHandler(this.RadioBtnApplyLicense_CheckedChanged);
            // 
            // RadioBtnLater
            // 
            this.RadioBtnLater.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.RadioBtnLater.Location = new System.Drawing.Point(19, 94);
            this.RadioBtnLater.Margin = new System.Windows.Forms.Padding(0, 0, 0, 13);
            this.RadioBtnLater.Name = "RadioBtnLater";
            this.RadioBtnLater.Size = new System.Drawing.Size(171, 20);
            this.RadioBtnLater.TabIndex = 3;
            this.RadioBtnLater.Text = "~ApplyLicenseLaterBtn";
            this.RadioBtnLater.CheckedChanged += new System.EventHandler(this.RadioBtnLater_CheckedChanged);
            // 
            // I3EditDir
            // 
            this.I3EditDir.BackColor = System.Drawing.Color.White;
            this.I3EditDir.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditDir.DoGotFocus = false;
            this.I3EditDir.DrawBorder = true;
            this.I3EditDir.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditDir.ForeColor = System.Drawing.Color.White;
            this.I3EditDir.Location = new System.Drawing.Point(300, 69);
            this.I3EditDir.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.I3EditDir.MaxLength = 32767;
            this.I3EditDir.Name = "I3EditDir";
            this.I3EditDir.PasswordChar = '\0';
            this.I3EditDir.SelectionLength = 0;
            this.I3EditDir.SelectionStart = 0;
            this.I3EditDir.Size = new System.Drawing.Size(296, 18);
            this.I3EditDir.TabIndex = 1;
            // 
            // I3BtnDir
            // 
            this.I3BtnDir.AllowResize = true;
            this.I3BtnDir.BackColor = System.Drawing.Color.Transparent;
            this.I3BtnDir.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("I3BtnDir.BackgroundImage")));
            this.I3BtnDir.FlatAppearance.BorderSize = 0;
            this.I3BtnDir.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.I3BtnDir.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3BtnDir.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.I3BtnDir.Location = new System.Drawing.Point(603, 69);
            this.I3BtnDir.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3BtnDir.Name = "I3BtnDir";
            this.I3BtnDir.Size = new System.Drawing.Size(22, 18);
            this.I3BtnDir.TabIndex = 2;
            this.I3BtnDir.Text = "...";
            this.I3BtnDir.UseVisualStyleBackColor = false;
            this.I3BtnDir.Click += new System.EventHandler(this.I3BtnDir_Click);
            // 
            // LblDirectory
            // 
            this.LblDirectory.BackColor = System.Drawing.Color.Transparent;
            this.LblDirectory.DoGotFocus = false;
            this.LblDirectory.DrawBorder = false;
            this.LblDirectory.EnableChangeColor = false;
            this.LblDirectory.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblDirectory.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblDirectory.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblDirectory.Location = new System.Drawing.Point(38, 69);
            this.LblDirectory.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.LblDirectory.Name = "LblDirectory";
            this.LblDirectory.ShowFocus = true;
            this.LblDirectory.Size = new System.Drawing.Size(235, 20);
            this.LblDirectory.TabIndex = 4;
            this.LblDirectory.TabStop = false;
            this.LblDirectory.Text = "~ApplyLicenseLocation";
            // 
            // StepApplyLicense
            // 
            this.Controls.Add(this.LblDirectory);
            this.Controls.Add(this.I3EditDir);
            this.Controls.Add(this.I3BtnDir);
            this.Controls.Add(this.RadioBtnLater);
            this.Controls.Add(this.RadioBtnApplyLicense);
            this.Name = STEP_NAME;
            this.StepDescription = "~ApplyLicenseTitleDesc";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepApplyLicense_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.RadioBtnApplyLicense, 0);
            this.Controls.SetChildIndex(this.RadioBtnLater, 0);
            this.Controls.SetChildIndex(this.I3BtnDir, 0);
            this.Controls.SetChildIndex(this.I3EditDir, 0);
            this.Controls.SetChildIndex(this.LblDirectory, 0);
            this.ResumeLayout(false);

        }

        #endregion

        #region Event Handlers

        private void StepApplyLicense_ShowingStep(object sender, ShowStepEventArgs e)
        {
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_APPLY_LICENSE);
            NextStep = "StepFinish";
            // With no previous step and Back disabled, the user cannot return from here.
            PreviousStep = "";
            this.Wizard.BackEnabled = false;
            clsResource.TranslateControls(this.Controls);

            // The service id below is set on this cloned requestor, which the transfer and apply
            // calls then use.
            m_applyLicenseRequestor = ((APM_Wizard)this.Wizard).ProgressRequest.Clone();
            m_applyLicenseRequestor.setServiceId("in-license-simple");
        }

        private void I3BtnDir_Click(object sender, EventArgs e)
        {
            OpenFileDialog licensedialog = new OpenFileDialog();
            licensedialog.Title = clsResource.GetRes("ApplyLicenseDialog");
            licensedialog.InitialDirectory = I3EditDir.Text;
            licensedialog.Filter = "Precise license (*.lic)|*.lic";

            // Any result other than Cancel stores the selected path in the box.
            if (licensedialog.ShowDialog(this) != DialogResult.Cancel)
            {
                I3EditDir.Text = licensedialog.FileName;
            }
            licensedialog.Dispose();
        }

        public override void OnNext()
        {
            // When validation fails nothing happens, and the wizard stays on this step.
            if (!m_validation.Validate())
            {
            }
            else if (RadioBtnLater.Checked)
            {
                base.OnNext();
            }
            else
            {
                // A missing file shows an error and returns before the busy indicator is turned
                // on.
                if (!checkFileExist()) return;

                DisplayCommunicationInProgress(true);

                // The upload goes to the same host, port and protocol as the requestor, and
                // completion is reported to transferFileCallback.
                clsHttpFileTransfer.SimpleFileTransfer(
                    Wizard,
                    m_applyLicenseRequestor.Host, m_applyLicenseRequestor.Port, m_applyLicenseRequestor.Protocol,
                    I3EditDir.Text, transferFileCallback, UPLOAD_LICENSE_FILE);
            }
        }

        private bool checkFileExist()
        {
            FileInfo licenseFile = new FileInfo(I3EditDir.Text);

            if (licenseFile.Exists)
                return true;
            else
            {
                clsMessage.ShowError("ApplyLicenseFileDoesNotExist", new string[] { I3EditDir.Text }, Wizard);
                return false;
            }
        }

        private void transferFileCallback(bool success)
        {
            // The callback may run off the UI thread, so it re-invokes itself with the same flag
            // on the thread that owns the control.
            if (this.InvokeRequired)
            {
                clsHttpFileTransfer.CompleteCallback cb = new clsHttpFileTransfer.CompleteCallback(transferFileCallback);
                // The UI may only be updated on the thread that owns the control
                this.Invoke(cb, new object[] { success });
            }
            else
            {
                this.DisplayCommunicationInProgress(false);

                // On a failed upload, the indicator is cleared and no apply request is sent, so
                // the user stays on this step.
                if (!success) return;

                DisplayCommunicationInProgress(true);

                String request = String.Format(APPLY_LICENSE_REQUEST, UPLOAD_LICENSE_FILE);
                m_applyLicenseRequestor.SendProgressRequest(request, true, applyLicenseCallback, null, Wizard);
            }
        }

        private void applyLicenseCallback(string response)
        {
            DisplayCommunicationInProgress(false);

            // Any state other than RESPONSE_OK leaves the wizard on this step, so the user can
            // retry or choose later.
            clsProgressRequest.ResponseState res = clsProgressRequest.CheckResponse(response);

            if (res != clsProgressRequest.ResponseState.RESPONSE_OK)
                return;
            else
                base.OnNext();
        }

        private void RadioBtnApplyLicense_CheckedChanged(object sender, EventArgs e)
        {
            setFieldEnabled();
        }

        private void RadioBtnLater_CheckedChanged(object sender, EventArgs e)
        {
            setFieldEnabled();
        }

        private void setFieldEnabled()
        {
            // Both radio handlers call this, so the path box and browse button stay enabled only
            // while the apply option is checked.
            Boolean enabled = RadioBtnApplyLicense.Checked;
            I3EditDir.Enabled = I3BtnDir.Enabled = enabled;
        }

        #endregion
    }
}

/*
 * A dialog step that collects Windows or Unix logon details for one server, checks them remotely
 * and records them in the credentials XML held by the wizard's "StepOracle" step. On Load it shows
 * ServerName, sets which fields are enabled, and then looks for an existing Row for that server to
 * decide whether it is in edit mode. The radio buttons drive SetFieldsState and
 * SetCredentialsFieldsState, which enable one panel's inputs and re-run validation. OK validates
 * the enabled inputs, calls verifyServerCredentials, and only on success either appends a new Row
 * or overwrites the matching one.
 */
using System;
using System.Windows.Forms;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.logger;
using com.precise.shared;
using com.precise.shared.message;
using com.precise.shared.resource;
using com.precise.shared.utils;
using com.precise.shared.BaseControls;
using System.Xml;
using System.Drawing;
using com.precise.shared.ad_installer_toolkit;
using nsoftware.IPWorksSSH;

namespace com.precise.framework
{
    public class StepCredentials : APM_BaseDialog
    {
        public const string STEP_NAME = "StepCredentials";
        /// <summary>
        /// Together with ELEMENTSUFFIX this builds the path for the verify response; for "verify"
        /// it gives "//responses/response/verify/detected/rowset/row//verify".
        /// </summary>
        private const string ELEMENTPREFIX = "//responses/response/";
        private const string ELEMENTSUFFIX = "/detected/rowset/row";
        /// <summary>
        /// Set only by initEditMode when a Row for this server already exists. saveDataStep reads
        /// it to choose between updating that row and appending a new one.
        /// </summary>
        private bool openedInEditMode = false;
        protected PreciseLabel LblTextDesc;

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, and only if one was
        /// created. The base dialog's cleanup always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The Windows panel sits at the top with the current/change credential
        /// radios, and the Unix radio and panel sit below it. Display texts hold '~'-prefixed keys,
        /// which the constructor passes through clsResource.TranslateControls. This method also
        /// wires the radio, OK and Load handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.LblTextDesc = new com.precise.shared.BaseControls.PreciseLabel();
            this.label3 = new PreciseLabel();
            this.radioUnix = new com.precise.shared.BaseControls.PreciseRadio();
            this.radioWindows = new com.precise.shared.BaseControls.PreciseRadio();
            this.panelUnix = new System.Windows.Forms.Panel();
            this.I3EditPassUnix = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label2 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3EditUserUnix = new com.precise.shared.BaseControls.PreciseTextBox();
            this.panelWindows = new System.Windows.Forms.Panel();
            this.I3EditDomain = new com.precise.shared.BaseControls.PreciseTextBox();
            this.RadioCurrCredentials = new com.precise.shared.BaseControls.PreciseRadio();
            this.RadioChangeCredentials = new com.precise.shared.BaseControls.PreciseRadio();
            this.LblUser = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3EditUser = new com.precise.shared.BaseControls.PreciseTextBox();
            this.LblPass = new com.precise.shared.BaseControls.PreciseLabel();
            this.LblDomain = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3EditPass = new com.precise.shared.BaseControls.PreciseTextBox();
            this.lblServerName = new com.precise.shared.BaseControls.PreciseLabel();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.panelUnix.SuspendLayout();
            this.panelWindows.SuspendLayout();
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
            this.panelContainer.Controls.Add(this.lblServerName);
            this.panelContainer.Controls.Add(this.label3);
            this.panelContainer.Controls.Add(this.radioUnix);
            this.panelContainer.Controls.Add(this.radioWindows);
            this.panelContainer.Controls.Add(this.panelUnix);
            this.panelContainer.Controls.Add(this.panelWindows);
            this.panelContainer.Controls.Add(this.LblTextDesc);
            this.lblTitle.Size = new System.Drawing.Size(69, 14);
            this.lblTitle.Text = "~CredentialsDialogTitle";
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.BackColor = System.Drawing.Color.Transparent;
            this.LblTextDesc.DoGotFocus = false;
            this.LblTextDesc.DrawBorder = false;
            this.LblTextDesc.EnableChangeColor = false;
            this.LblTextDesc.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblTextDesc.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.LblTextDesc.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.LblTextDesc.Location = new System.Drawing.Point(19, 19);
            this.LblTextDesc.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.LblTextDesc.Name = "LblTextDesc";
            this.LblTextDesc.ShowFocus = true;
            this.LblTextDesc.Size = new System.Drawing.Size(442, 30);
            this.LblTextDesc.TabIndex = 53;
            this.LblTextDesc.TabStop = false;
            this.LblTextDesc.Text = "~CredentialsTitle";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.DoGotFocus = false;
            this.label3.DrawBorder = false;
            this.label3.EnableChangeColor = false;
            this.label3.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label3.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label3.Location = new System.Drawing.Point(19, 56);
            this.label3.Margin = new System.Windows.Forms.Padding(0);
            this.label3.Name = "label3";
            this.label3.ShowFocus = true;
            this.label3.Size = new System.Drawing.Size(174, 20);
            this.label3.TabIndex = 58;
            this.label3.TabStop = false;
            this.label3.Text = "~711";
            // 
            // radioUnix
            // 
            this.radioUnix.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.radioUnix.Location = new System.Drawing.Point(15, 234);
            this.radioUnix.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.radioUnix.Name = "radioUnix";
            this.radioUnix.Size = new System.Drawing.Size(71, 19);
            this.radioUnix.TabIndex = 55;
            this.radioUnix.Text = "~502";
            this.radioUnix.CheckedChanged += new System.EventHandler(this.RadioChangeCredentials_CheckedChanged);
            // 
            // radioWindows
            // 
            this.radioWindows.Checked = true;
            this.radioWindows.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.radioWindows.Location = new System.Drawing.Point(19, 81);
            this.radioWindows.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.radioWindows.Name = "radioWindows";
            this.radioWindows.Size = new System.Drawing.Size(71, 19);
            this.radioWindows.TabIndex = 54;
            this.radioWindows.TabStop = true;
            this.radioWindows.Text = "~561";
            this.radioWindows.CheckedChanged += new System.EventHandler(this.radioWindows_CheckedChanged);
            // 
            // panelUnix
            // 
            this.panelUnix.Controls.Add(this.I3EditPassUnix);
            this.panelUnix.Controls.Add(this.label2);
            this.panelUnix.Controls.Add(this.label1);
            this.panelUnix.Controls.Add(this.I3EditUserUnix);
            this.panelUnix.Location = new System.Drawing.Point(34, 259);
            this.panelUnix.Margin = new System.Windows.Forms.Padding(0);
            this.panelUnix.Name = "panelUnix";
            this.panelUnix.Size = new System.Drawing.Size(430, 100);
            this.panelUnix.TabIndex = 56;
            // 
            // I3EditPassUnix
            // 
            this.I3EditPassUnix.BackColor = System.Drawing.Color.White;
            this.I3EditPassUnix.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditPassUnix.DoGotFocus = false;
            this.I3EditPassUnix.DrawBorder = true;
            this.I3EditPassUnix.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditPassUnix.ForeColor = System.Drawing.Color.White;
            this.I3EditPassUnix.Location = new System.Drawing.Point(166, 25);
            this.I3EditPassUnix.Margin = new System.Windows.Forms.Padding(0, 0, 0, 24);
            this.I3EditPassUnix.MaxLength = 32767;
            this.I3EditPassUnix.Name = "I3EditPassUnix";
            this.I3EditPassUnix.PasswordChar = '*';
            this.I3EditPassUnix.SelectionLength = 0;
            this.I3EditPassUnix.SelectionStart = 0;
            this.I3EditPassUnix.Size = new System.Drawing.Size(261, 18);
            this.I3EditPassUnix.TabIndex = 18;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.DoGotFocus = false;
            this.label2.DrawBorder = false;
            this.label2.EnableChangeColor = false;
            this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label2.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Margin = new System.Windows.Forms.Padding(0);
            this.label2.Name = "label2";
            this.label2.ShowFocus = true;
            this.label2.Size = new System.Drawing.Size(120, 20);
            this.label2.TabIndex = 16;
            this.label2.TabStop = false;
            this.label2.Text = "~UserName";
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.DoGotFocus = false;
            this.label1.DrawBorder = false;
            this.label1.EnableChangeColor = false;
            this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label1.Location = new System.Drawing.Point(0, 25);
            this.label1.Margin = new System.Windows.Forms.Padding(0);
            this.label1.Name = "label1";
            this.label1.ShowFocus = true;
            this.label1.Size = new System.Drawing.Size(120, 20);
            this.label1.TabIndex = 19;
            this.label1.TabStop = false;
            this.label1.Text = "~Password";
            // 
            // I3EditUserUnix
            // 
            this.I3EditUserUnix.BackColor = System.Drawing.Color.White;
            this.I3EditUserUnix.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditUserUnix.DoGotFocus = false;
            this.I3EditUserUnix.DrawBorder = true;
            this.I3EditUserUnix.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditUserUnix.ForeColor = System.Drawing.Color.White;
            this.I3EditUserUnix.Location = new System.Drawing.Point(166, 0);
            this.I3EditUserUnix.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3EditUserUnix.MaxLength = 32767;
            this.I3EditUserUnix.Name = "I3EditUserUnix";
            this.I3EditUserUnix.PasswordChar = '\0';
            this.I3EditUserUnix.SelectionLength = 0;
            this.I3EditUserUnix.SelectionStart = 0;
            this.I3EditUserUnix.Size = new System.Drawing.Size(261, 18);
            this.I3EditUserUnix.TabIndex = 17;
            // 
            // panelWindows
            // 
            this.panelWindows.Controls.Add(this.I3EditDomain);
            this.panelWindows.Controls.Add(this.RadioCurrCredentials);
            this.panelWindows.Controls.Add(this.RadioChangeCredentials);
            this.panelWindows.Controls.Add(this.LblUser);
            this.panelWindows.Controls.Add(this.I3EditUser);
            this.panelWindows.Controls.Add(this.LblPass);
            this.panelWindows.Controls.Add(this.LblDomain);
            this.panelWindows.Controls.Add(this.I3EditPass);
            this.panelWindows.Location = new System.Drawing.Point(34, 106);
            this.panelWindows.Margin = new System.Windows.Forms.Padding(0);
            this.panelWindows.Name = "panelWindows";
            this.panelWindows.Size = new System.Drawing.Size(430, 121);
            this.panelWindows.TabIndex = 57;
            // 
            // I3EditDomain
            // 
            this.I3EditDomain.BackColor = System.Drawing.Color.White;
            this.I3EditDomain.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditDomain.DoGotFocus = false;
            this.I3EditDomain.DrawBorder = true;
            this.I3EditDomain.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditDomain.ForeColor = System.Drawing.Color.White;
            this.I3EditDomain.Location = new System.Drawing.Point(166, 100);
            this.I3EditDomain.Margin = new System.Windows.Forms.Padding(0, 0, 0, 20);
            this.I3EditDomain.MaxLength = 32767;
            this.I3EditDomain.Name = "I3EditDomain";
            this.I3EditDomain.PasswordChar = '\0';
            this.I3EditDomain.SelectionLength = 0;
            this.I3EditDomain.SelectionStart = 0;
            this.I3EditDomain.Size = new System.Drawing.Size(264, 18);
            this.I3EditDomain.TabIndex = 6;
            // 
            // RadioCurrCredentials
            // 
            this.RadioCurrCredentials.Checked = true;
            this.RadioCurrCredentials.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.RadioCurrCredentials.Location = new System.Drawing.Point(0, 0);
            this.RadioCurrCredentials.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.RadioCurrCredentials.Name = "RadioCurrCredentials";
            this.RadioCurrCredentials.Size = new System.Drawing.Size(187, 19);
            this.RadioCurrCredentials.TabIndex = 2;
            this.RadioCurrCredentials.TabStop = true;
            this.RadioCurrCredentials.Text = "~WindowsCurrCredentials";
            this.RadioCurrCredentials.CheckedChanged += new System.EventHandler(this.radioWindows_CheckedChanged);
            // 
            // RadioChangeCredentials
            // 
            this.RadioChangeCredentials.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.RadioChangeCredentials.Location = new System.Drawing.Point(0, 25);
            this.RadioChangeCredentials.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.RadioChangeCredentials.Name = "RadioChangeCredentials";
            this.RadioChangeCredentials.Size = new System.Drawing.Size(207, 19);
            this.RadioChangeCredentials.TabIndex = 3;
            this.RadioChangeCredentials.Text = "~WindowsChangeCredentials";
            this.RadioChangeCredentials.CheckedChanged += new System.EventHandler(this.radioWindows_CheckedChanged);
            // 
            // LblUser
            // 
            this.LblUser.BackColor = System.Drawing.Color.Transparent;
            this.LblUser.DoGotFocus = false;
            this.LblUser.DrawBorder = false;
            this.LblUser.EnableChangeColor = false;
            this.LblUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblUser.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblUser.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblUser.Location = new System.Drawing.Point(19, 50);
            this.LblUser.Margin = new System.Windows.Forms.Padding(0);
            this.LblUser.Name = "LblUser";
            this.LblUser.ShowFocus = true;
            this.LblUser.Size = new System.Drawing.Size(120, 20);
            this.LblUser.TabIndex = 2;
            this.LblUser.TabStop = false;
            this.LblUser.Text = "~UserName";
            // 
            // I3EditUser
            // 
            this.I3EditUser.BackColor = System.Drawing.Color.White;
            this.I3EditUser.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditUser.DoGotFocus = false;
            this.I3EditUser.DrawBorder = true;
            this.I3EditUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditUser.ForeColor = System.Drawing.Color.White;
            this.I3EditUser.Location = new System.Drawing.Point(166, 50);
            this.I3EditUser.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3EditUser.MaxLength = 32767;
            this.I3EditUser.Name = "I3EditUser";
            this.I3EditUser.PasswordChar = '\0';
            this.I3EditUser.SelectionLength = 0;
            this.I3EditUser.SelectionStart = 0;
            this.I3EditUser.Size = new System.Drawing.Size(264, 18);
            this.I3EditUser.TabIndex = 4;
            // 
            // LblPass
            // 
            this.LblPass.BackColor = System.Drawing.Color.Transparent;
            this.LblPass.DoGotFocus = false;
            this.LblPass.DrawBorder = false;
            this.LblPass.EnableChangeColor = false;
            this.LblPass.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblPass.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblPass.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblPass.Location = new System.Drawing.Point(19, 75);
            this.LblPass.Margin = new System.Windows.Forms.Padding(0);
            this.LblPass.Name = "LblPass";
            this.LblPass.ShowFocus = true;
            this.LblPass.Size = new System.Drawing.Size(120, 20);
            this.LblPass.TabIndex = 3;
            this.LblPass.TabStop = false;
            this.LblPass.Text = "~Password";
            // 
            // LblDomain
            // 
            this.LblDomain.BackColor = System.Drawing.Color.Transparent;
            this.LblDomain.DoGotFocus = false;
            this.LblDomain.DrawBorder = false;
            this.LblDomain.EnableChangeColor = false;
            this.LblDomain.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblDomain.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblDomain.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblDomain.Location = new System.Drawing.Point(19, 100);
            this.LblDomain.Margin = new System.Windows.Forms.Padding(0);
            this.LblDomain.Name = "LblDomain";
            this.LblDomain.ShowFocus = true;
            this.LblDomain.Size = new System.Drawing.Size(168, 20);
            this.LblDomain.TabIndex = 12;
            this.LblDomain.TabStop = false;
            this.LblDomain.Text = "~Domain";
            // 
            // I3EditPass
            // 
            this.I3EditPass.BackColor = System.Drawing.Color.White;
            this.I3EditPass.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditPass.DoGotFocus = false;
            this.I3EditPass.DrawBorder = true;
            this.I3EditPass.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditPass.ForeColor = System.Drawing.Color.White;
            this.I3EditPass.Location = new System.Drawing.Point(166, 75);
            this.I3EditPass.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3EditPass.MaxLength = 32767;
            this.I3EditPass.Name = "I3EditPass";
            this.I3EditPass.PasswordChar = '*';
            this.I3EditPass.SelectionLength = 0;
            this.I3EditPass.SelectionStart = 0;
            this.I3EditPass.Size = new System.Drawing.Size(264, 18);
            this.I3EditPass.TabIndex = 5;
            // 
            // lblServerName
            // 
            this.lblServerName.AutoSize = true;
            this.lblServerName.BackColor = System.Drawing.Color.Transparent;
            this.lblServerName.DoGotFocus = false;
            this.lblServerName.DrawBorder = false;
            this.lblServerName.EnableChangeColor = false;
            this.lblServerName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblServerName.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblServerName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lblServerName.Location = new System.Drawing.Point(193, 56);
            this.lblServerName.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.lblServerName.Name = "lblServerName";
            this.lblServerName.ShowFocus = true;
            this.lblServerName.Size = new System.Drawing.Size(48, 20);
            this.lblServerName.TabIndex = 59;
            this.lblServerName.TabStop = false;
            // 
            // StepCredentials
            // 
            this.ClientSize = new System.Drawing.Size(480, 517);
            this.Name = STEP_NAME;
            this.Load += new System.EventHandler(this.StepCredentials_Load);
            this.panelContainer.ResumeLayout(false);
            this.panelContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panelUnix.ResumeLayout(false);
            this.panelWindows.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Stays null unless something adds components, so Dispose checks for null before using it.
        /// </summary>
        System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Wizard must be assigned before anything that reads it. The five text boxes are
        /// registered with m_validation so that Validate checks all of them together.
        /// </summary>
        public StepCredentials(APM_BaseWizard wizard)
        {
            this.Wizard = wizard;
            InitializeComponent();
            DialogResult = System.Windows.Forms.DialogResult.None;			
            clsResource.TranslateControls(this.Controls);
	        this.I3EditPass.PasswordChar='*';
	        this.I3EditPassUnix.PasswordChar='*';
            m_validation = new PreciseValidation();
            m_validation.SetControl(I3EditDomain);
            m_validation.SetControl(I3EditPass);
            m_validation.SetControl(I3EditPassUnix);
            m_validation.SetControl(I3EditUser);
            m_validation.SetControl(I3EditUserUnix);
            
            initHelpParams(wizard.strSrcFilesPath, "FrmPwAdvancedOracle_Credentials");
        }

        /// <summary>
        /// Also wired to radioUnix.CheckedChanged, so it runs when the OS choice changes as well as
        /// for this radio.
        /// </summary>
        protected void RadioChangeCredentials_CheckedChanged(object sender, EventArgs e)
        {
            SetCredentialsFieldsState();
            if (RadioCurrCredentials.Checked)
                m_validation.Validate();
        }

        /// <summary>
        /// Shared by the OS radio and both credential-mode radios, so any of them recomputes the
        /// full enabled state.
        /// </summary>
        private void radioWindows_CheckedChanged(object sender, EventArgs e)
        {
            SetFieldsState();
        }

        /// <summary>
        /// Edit mode rewrites the existing Row in place. Otherwise a new Row is appended, so the
        /// same server gets one row either way.
        /// </summary>
        private void saveDataStep()
        {
            if (openedInEditMode)
                updateCredentialsRow();
            else
                saveCrdentialsToXml();
        }

        /// <summary>
        /// The Windows user, password and domain inputs are enabled only when "change credentials"
        /// is chosen and the Windows panel itself is enabled. It reads panelWindows.Enabled, so
        /// SetFieldsState must set the panels before calling it.
        /// </summary>
        private void SetCredentialsFieldsState()
        {
            if (RadioChangeCredentials.Checked && panelWindows.Enabled)
            {
                this.I3EditUser.Enabled = true;
                this.I3EditPass.Enabled = true;
                this.I3EditDomain.Enabled = true;
                this.LblUser.Enabled = true;
                this.LblPass.Enabled = true;
                this.LblDomain.Enabled = true;
            }
            else
            {
                this.I3EditUser.Enabled = false;
                this.I3EditPass.Enabled = false;
                this.I3EditDomain.Enabled = false;
                this.LblUser.Enabled = false;
                this.LblPass.Enabled = false;
                this.LblDomain.Enabled = false;
            }
            m_validation.Validate();
        }

        /// <summary>
        /// Enables exactly one of the two panels according to radioWindows. It then refreshes the
        /// Windows inner fields and makes the Unix text boxes follow their panel.
        /// </summary>
        private void SetFieldsState()
        {
            if (radioWindows.Checked)
            {
			    this.panelWindows.Enabled = true;
                this.panelUnix.Enabled = false;
            }
            else
            {
			    this.panelWindows.Enabled = false;
                this.panelUnix.Enabled = true;
            }
            SetCredentialsFieldsState();
            this.I3EditUserUnix.Enabled = I3EditPassUnix.Enabled = panelUnix.Enabled;
            m_validation.Validate();
        }

        /// <summary>
        /// Returns true only when the service returns a document whose verify node exists and reads
        /// "true" in any letter case. A null document, a missing node or any exception gives false.
        /// The progress display is switched off on both the success and the exception path.
        /// </summary>
        private bool verifyServerCredentials()
        {
            string serverName = "";

            try
            {
                XmlDocument xmlDoc = new XmlDocument(); 
                // Pumps pending window messages before the blocking call so the dialog can repaint
                // first.
                Application.DoEvents();
                this.DisplayCommunicationInProgress(true);
                serverName = lblServerName.Text;

                if (radioWindows.Checked)
                {
					string userName;
					string password;

					if (RadioChangeCredentials.Checked)
					{
						userName = I3EditDomain.Text + "\\" + I3EditUser.Text;
						password = I3EditPass.Text;
					}
					else	// In case the current credentials by default is windows
					{
						// Null user and password tell the service to use the current Windows
						// logon, as the else branch's comment states.
						userName = null;
						password = null;
					}

					// Only the server and user name are logged. The password is never written to
					// the log.
					clsLogger.log("In function verifyServerCredentials for Windows. (" + serverName + " , " + userName + ")",
                    clsLogger.LogLevels.Fine);

                    xmlDoc = ADInstallerServices.verifyServerCredentials(serverName, OSType.Windows, userName, password);
                }
                else
                {
					string userName = I3EditUserUnix.Text ;
					string password = I3EditPassUnix.Text;

					clsLogger.log("In function verifyServerCredentials for Unix. (" + serverName + " , " + userName + ")",
                    clsLogger.LogLevels.Fine);
                    
					xmlDoc = ADInstallerServices.verifyServerCredentials(serverName, OSType.Unix, userName, password);
                }

				bool credentialsVerified = false;

                if (xmlDoc != null)
                {
                    XmlNode verifyNode = xmlDoc.SelectSingleNode(ELEMENTPREFIX + "verify" + ELEMENTSUFFIX + "//verify");
                    if (verifyNode != null && clsUtils.lower(verifyNode.InnerText).Equals("true"))
                    {
                        credentialsVerified = true;
                    }
                    else
                        credentialsVerified = false;
                }
                else
                    credentialsVerified = false;
 
                this.DisplayCommunicationInProgress(false);

                clsLogger.log("Finished function verifyServerCredentials. Result: " + credentialsVerified.ToString(),
                    clsLogger.LogLevels.Info);
                
                return credentialsVerified;
            }
            catch (Exception ex)
            {
                 this.DisplayCommunicationInProgress(false);
                clsLogger.log("Failed in function verifyServerCredentials. Error: " + ex.Message, clsLogger.LogLevels.Severe, ex);
                return false;
            }
          
        }

        /// <summary>
        /// Static because the static callback responseYesNO writes it. The value is therefore
        /// shared by every instance of this dialog.
        /// </summary>
        private static string YesNoAnswer = "";
        /// <summary>
        /// Shows the message without blocking and then polls every 1 ms until responseYesNO stores
        /// a reply. "n" maps to false, and any other reply maps to true.
        /// </summary>
        public bool ShowYesNoErrorMsg(string strMessage)
        {
            YesNoAnswer = "";
            ShowYesNoErrorMsgAsync(strMessage);
            while (YesNoAnswer.Equals(""))
            {
                clsUtils.Sleep(1);
            }
            if (YesNoAnswer.Equals("n"))
                return false;
            return true;

        }
        public void ShowYesNoErrorMsgAsync(string strMessage)
        {
            clsMessage MsgObj = new clsMessage();
            ListView BtnsList = new ListView();
            BtnsList.Items.Add(clsResource.GetRes("YES"), "y");
            BtnsList.Items.Add(clsResource.GetRes("NO"), "n");
            // The y/n keys attached to the buttons are what reach responseYesNO and end the
            // polling loop in ShowYesNoErrorMsg.
            MsgObj.Show(strMessage, this.Wizard.Text, BtnsList, MessageBoxExIcon.Error, new frmMessage.MessageCallback(StepCredentials.responseYesNO), this);
        }

        public void ShowErrorMsg(string strMessage)
        {
            clsMessage MsgObj = new clsMessage();
            ListView BtnsList = new ListView();
            BtnsList.Items.Add(clsResource.GetRes("OK"), "Ok");
            MsgObj.Show(strMessage, this.Wizard.Text, BtnsList, MessageBoxExIcon.Error, this);
        }

        public static bool responseYesNO(string strResponseMsg)
        {
            YesNoAnswer = strResponseMsg;
            return true;
        }

        /// <summary>
        /// Appends a Row with serverName, user, password, domain, serverType and changeCredentials
        /// under the document's first child. For Windows the text-box values are stored even when
        /// current credentials are chosen. Unix rows store an empty domain and "False". On failure
        /// it logs the error and shows an info message instead of throwing.
        /// </summary>
        private void saveCrdentialsToXml()
        {
            try
            {
                XmlNode node = ((StepOracle)(Wizard.GetStep("StepOracle"))).ServersCredentialsXmlDoc.FirstChild;
                XmlNode currServerNode = ((StepOracle)(Wizard.GetStep("StepOracle"))).ServersCredentialsXmlDoc.CreateElement("Row");

                createNewNode(currServerNode, "serverName", lblServerName.Text);
                if (radioWindows.Checked)
                {
                    createNewNode(currServerNode, "user", I3EditUser.Text);
                    createNewNode(currServerNode, "password", I3EditPass.Text);
                    createNewNode(currServerNode, "domain", I3EditDomain.Text);
                    createNewNode(currServerNode, "serverType", "Windows");
                    if (this.RadioChangeCredentials.Checked)
                        createNewNode(currServerNode, "changeCredentials", "True");
                    else
                        createNewNode(currServerNode, "changeCredentials", "False");
                }
                else
                {
                    createNewNode(currServerNode, "user", I3EditUserUnix.Text);
                    createNewNode(currServerNode, "password", I3EditPassUnix.Text);
                    createNewNode(currServerNode, "domain", "");
                    createNewNode(currServerNode, "serverType", "UNIX");
                    createNewNode(currServerNode,"changeCredentials","False");
                }

                node.AppendChild(currServerNode);
            }
            catch (Exception exp)
            {
                clsLogger.log("Failed saving credentials xml file: " + exp.Message, clsLogger.LogLevels.Severe,exp);
                ((APM_Wizard)this.Wizard).ShowInfoMsg(clsResource.GetText("OracleOpenWizardFailed"));
            }
        }

        /// <summary>
        /// The element is created from the same document that owns currServerNode, so AppendChild
        /// accepts it.
        /// </summary>
        private void createNewNode(XmlNode currServerNode, string NodeName, string NodeText)
        {
            XmlNode childNode = ((StepOracle)(Wizard.GetStep("StepOracle"))).ServersCredentialsXmlDoc.CreateElement(NodeName);
            childNode.InnerText = NodeText;
            currServerNode.AppendChild(childNode);
        }

        /// <summary>
        /// Matches the Row whose serverName equals the label text. The outcome is copied to
        /// StepOracle.openedInEditMode so that step can see it. Setting the radios here fires their
        /// CheckedChanged handlers, which refresh the enabled fields.
        /// </summary>
        private void initEditMode()
        {
            XmlElement xmlRoot = ((StepOracle)(Wizard.GetStep("StepOracle"))).ServersCredentialsXmlDoc.DocumentElement;
            XmlNode openedNode = xmlRoot.SelectSingleNode("//Root/Row[serverName='" + this.lblServerName.Text + "']/serverName");
            if (openedNode != null)
                openedInEditMode = true;
            ((StepOracle)(Wizard.GetStep("StepOracle"))).openedInEditMode = openedInEditMode;

            if (openedInEditMode)
            {
                // All five child elements are read without a null check, so the matching Row is
                // expected to contain every one of them.
                string serverType = xmlRoot.SelectSingleNode("//Root/Row[serverName='" + this.lblServerName.Text + "']/serverType").InnerText;
                string isChange = xmlRoot.SelectSingleNode("//Root/Row[serverName='" + this.lblServerName.Text + "']/changeCredentials").InnerText;
                string user = xmlRoot.SelectSingleNode("//Root/Row[serverName='" + this.lblServerName.Text + "']/user").InnerText;
                string password = xmlRoot.SelectSingleNode("//Root/Row[serverName='" + this.lblServerName.Text + "']/password").InnerText;
                string domain = xmlRoot.SelectSingleNode("//Root/Row[serverName='" + this.lblServerName.Text + "']/domain").InnerText;

                // Any serverType other than "Windows" is loaded as Unix. Windows user, password
                // and domain are filled in only when changeCredentials is "True".
                if (serverType.Equals("Windows"))
                {
                    radioWindows.Checked = true;
                    if (isChange.Equals("True"))
                    {
                        I3EditUser.Text = user;
                        I3EditPass.Text = password;
                        I3EditDomain.Text = domain;
                        RadioChangeCredentials.Checked = true;
                    }
                    else
                        RadioCurrCredentials.Checked = true;
                }
                else
                {
                    radioUnix.Checked = true;
                    I3EditUserUnix.Text = user;
                    I3EditPassUnix.Text = password;
                }
            }
        }

        /// <summary>
        /// Overwrites each field of the existing Row, using the same values saveCrdentialsToXml
        /// would write for the current selections.
        /// </summary>
        private void updateCredentialsRow()
        {
            XmlElement xmlRoot = ((StepOracle)(Wizard.GetStep("StepOracle"))).ServersCredentialsXmlDoc.DocumentElement;
            XmlNode node = xmlRoot.SelectSingleNode("//Root/Row[serverName='" + this.lblServerName.Text + "']/serverType");

            if (radioWindows.Checked)
            {
                node.InnerText = "Windows";
                node = xmlRoot.SelectSingleNode("//Root/Row[serverName='" + this.lblServerName.Text + "']/changeCredentials");
                if (RadioChangeCredentials.Checked)
                    node.InnerText = "True";
                else
                    node.InnerText = "False";
                node = xmlRoot.SelectSingleNode("//Root/Row[serverName='" + this.lblServerName.Text + "']/user");
                node.InnerText = I3EditUser.Text;
                node = xmlRoot.SelectSingleNode("//Root/Row[serverName='" + this.lblServerName.Text + "']/password");
                node.InnerText = I3EditPass.Text;
                node = xmlRoot.SelectSingleNode("//Root/Row[serverName='" + this.lblServerName.Text + "']/domain");
                node.InnerText = I3EditDomain.Text;
            }
            else
            {
                node.InnerText = "UNIX";
                node = xmlRoot.SelectSingleNode("//Root/Row[serverName='" + this.lblServerName.Text + "']/user");
                node.InnerText = this.I3EditUserUnix.Text;
                node = xmlRoot.SelectSingleNode("//Root/Row[serverName='" + this.lblServerName.Text + "']/password");
                node.InnerText = this.I3EditPassUnix.Text;
                node = xmlRoot.SelectSingleNode("//Root/Row[serverName='" + this.lblServerName.Text + "']/changeCredentials");
                node.InnerText = "False";
                node = xmlRoot.SelectSingleNode("//Root/Row[serverName='" + this.lblServerName.Text + "']/domain");
                node.InnerText = "";
            }
        }

        /// <summary>
        /// Resetting DialogResult to None keeps the dialog open unless verification succeeds. Input
        /// validation runs only when text fields are in use, meaning Windows with "change
        /// credentials" or Unix. The current-logon path goes straight to verification.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.None;

            if (radioWindows.Checked && RadioChangeCredentials.Checked)
            {
                if (!m_validation.Validate())
                    return;
            }
            if (radioUnix.Checked)
            {
                if (!m_validation.Validate())
                    return;
            }
            bool verifySucceeded = verifyServerCredentials();
            if (!verifySucceeded)
            {
                // The token chosen here is passed to FWmessage7, so the error text names the
                // operating system that failed.
                string strOther = "#FWmessage7Unix#";
                if (radioWindows.Checked)
                {
                    strOther = "#FWmessage7Win#";
                }
                string errMsg = clsResource.GetText("FWmessage7", strOther);
                ShowErrorMsg(errMsg);
            }
            else
            {
                // Saving comes before setting OK, so the credentials XML is updated before the
                // dialog closes with success.
                saveDataStep();
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        /// <summary>
        /// The server label must be filled first, because initEditMode uses it to find the Row.
        /// SetFieldsState sets the default state, and initEditMode may then override it with stored
        /// values.
        /// </summary>
        private void StepCredentials_Load(object sender, EventArgs e)
        {
            lblServerName.Text = this.ServerName;
            I3EditUser.Focus();
            this.RadioCurrCredentials.Text = clsResource.GetText("WindowsCurrCredentials", System.Environment.UserDomainName + "\\" + System.Environment.UserName);
            this.SetFieldsState();
            initEditMode();
        }
        /// <summary>
        /// Read in Load to fill lblServerName. Nothing in this class assigns it.
        /// </summary>
        public string ServerName;
        private PreciseLabel label1;
        private PreciseTextBox I3EditUserUnix;
        private PreciseLabel label2;
        private PreciseTextBox I3EditPassUnix;
        private PreciseRadio radioUnix;
        private PreciseLabel label3;
        private PreciseRadio radioWindows;
        private System.Windows.Forms.Panel panelUnix;
        private PreciseRadio RadioCurrCredentials;
        private PreciseRadio RadioChangeCredentials;
        private PreciseLabel LblUser;
        private PreciseTextBox I3EditUser;
        private PreciseLabel LblPass;
        private PreciseLabel LblDomain;
        private PreciseTextBox I3EditDomain;
        private System.Windows.Forms.Panel panelWindows;
        private PreciseTextBox I3EditPass;
        /// <summary>
        /// Created in the constructor. It covers all five text boxes and is re-run after every
        /// field-state change and before verification.
        /// </summary>
        private PreciseValidation m_validation;
        PreciseLabel lblServerName;
        /// <summary>
        /// Assigned in the constructor. It supplies the "StepOracle" step through GetStep and the
        /// caption text for message boxes.
        /// </summary>
        private APM_BaseWizard Wizard;
}
}

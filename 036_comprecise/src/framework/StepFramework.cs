/*
 * Wizard step that collects the framework server's host name and its type (Windows or UNIX). When
 * the step is shown with ReloadStep set, it fills the type list and loads both values from
 * InstallParameters. Editing the name marks the dependent steps for reload. Validation normalises
 * the name, runs the control validators, rejects the loopback names and requires a DNS lookup to
 * succeed, then picks the next step from the chosen type. Saving writes type and name back into
 * InstallParameters. A browse button fills the directory box, but the directory controls start
 * hidden.
 */
using System;
using System.Collections.Generic;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.BaseControls;
using com.precise.shared.resource;
using com.precise.shared;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.precise.shared.message;
using System.Net;
using com.precise.shared.utils;
using com.precise.shared.logger;
using com.precise.shared.progressRequest;
using com.precise.shared.apptierBase;
using com.precise.shared.ad_installer_toolkit;
using com.precise.shared.ad_installer_toolkit.commands;
using System.Runtime.CompilerServices;

namespace com.precise.framework
{
    public class StepFramework : APM_BaseInteriorStep
    {
	/// <summary>
	/// Assigned as this control's Name, so SaveDataStep's this.Name is this value when it becomes
	/// the UNIX template step's PreviousStep.
	/// </summary>
	public const string STEP_NAME = "StepFramework";
        public string serverNumber = "";

        private IContainer components = null;

        private PreciseLabel label1;
        private PreciseLabel label2;
        protected PreciseTextBox I3EditServerName;
        protected PreciseCombo I3ComboServerType;
        private PreciseLabel LblDir;
        private PreciseTextBox I3EditDir;
        private PreciseButton BtnDir;
        private PreciseLabel lblPreciseDirectoryDesc;

        /// <summary>
        /// Checks the three controls registered in the constructor; a false result from Validate
        /// cancels the step.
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

        private void InitializeComponent()
        {
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepFramework));
		this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
		this.label2 = new com.precise.shared.BaseControls.PreciseLabel();
		this.I3ComboServerType = new com.precise.shared.BaseControls.PreciseCombo();
		this.I3EditServerName = new com.precise.shared.BaseControls.PreciseTextBox();
		this.LblDir = new com.precise.shared.BaseControls.PreciseLabel();
		this.I3EditDir = new com.precise.shared.BaseControls.PreciseTextBox();
		this.BtnDir = new com.precise.shared.BaseControls.PreciseButton();
		this.lblPreciseDirectoryDesc = new com.precise.shared.BaseControls.PreciseLabel();
		this.SuspendLayout();
		// 
		// LblTextDesc
		// 
		this.LblTextDesc.Text = "~FrameworkDesc2";
		// 
		// label1
		// 
		this.label1.BackColor = System.Drawing.Color.Transparent;
		this.label1.DoGotFocus = false;
		this.label1.DrawBorder = false;
		this.label1.EnableChangeColor = false;
		this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
		this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
		this.label1.ForeColor = System.Drawing.Color.Black;
		this.label1.Location = new System.Drawing.Point(19, 44);
		this.label1.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
		this.label1.Name = "label1";
		this.label1.ShowFocus = false;
		this.label1.Size = new System.Drawing.Size(184, 20);
		this.label1.TabIndex = 2;
		this.label1.TabStop = false;
		this.label1.Text = "~ServerNameOrIP";
		// 
		// label2
		// 
		this.label2.BackColor = System.Drawing.Color.Transparent;
		this.label2.DoGotFocus = false;
		this.label2.DrawBorder = false;
		this.label2.EnableChangeColor = false;
		this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
		this.label2.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
		this.label2.ForeColor = System.Drawing.Color.Black;
		this.label2.Location = new System.Drawing.Point(19, 69);
		this.label2.Margin = new System.Windows.Forms.Padding(0, 0, 6, 0);
		this.label2.Name = "label2";
		this.label2.ShowFocus = false;
		this.label2.Size = new System.Drawing.Size(184, 20);
		this.label2.TabIndex = 3;
		this.label2.TabStop = false;
		this.label2.Text = "~ServerType";
		// 
		// I3ComboServerType
		// 
		this.I3ComboServerType.BackColor = System.Drawing.Color.Transparent;
		this.I3ComboServerType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.I3ComboServerType.DroppedDown = false;
		this.I3ComboServerType.Location = new System.Drawing.Point(300, 69);
		this.I3ComboServerType.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
		this.I3ComboServerType.Name = "I3ComboServerType";
		this.I3ComboServerType.SelectedIndex = -1;
		this.I3ComboServerType.Size = new System.Drawing.Size(325, 18);
		this.I3ComboServerType.TabIndex = 1;
		this.I3ComboServerType.Value = "";
		// 
		// I3EditServerName
		// 
		this.I3EditServerName.BackColor = System.Drawing.Color.White;
		this.I3EditServerName.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
		this.I3EditServerName.DoGotFocus = false;
		this.I3EditServerName.DrawBorder = true;
		this.I3EditServerName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
		this.I3EditServerName.ForeColor = System.Drawing.Color.White;
		this.I3EditServerName.Location = new System.Drawing.Point(300, 44);
		this.I3EditServerName.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
		this.I3EditServerName.MaxLength = 32767;
		this.I3EditServerName.Name = "I3EditServerName";
		this.I3EditServerName.PasswordChar = '\0';
		this.I3EditServerName.SelectionLength = 0;
		this.I3EditServerName.SelectionStart = 0;
		this.I3EditServerName.Size = new System.Drawing.Size(325, 18);
		this.I3EditServerName.TabIndex = 0;
		this.I3EditServerName.TextChanged += new System.EventHandler(this.I3EditServerName_TextChanged);
		// 
		// LblDir
		// 
		this.LblDir.BackColor = System.Drawing.Color.Transparent;
		this.LblDir.DoGotFocus = false;
		this.LblDir.DrawBorder = false;
		this.LblDir.EnableChangeColor = false;
		this.LblDir.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
		this.LblDir.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
		this.LblDir.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
		this.LblDir.Location = new System.Drawing.Point(19, 119);
		this.LblDir.Margin = new System.Windows.Forms.Padding(0, 0, 6, 0);
		this.LblDir.Name = "LblDir";
		this.LblDir.ShowFocus = true;
		this.LblDir.Size = new System.Drawing.Size(120, 20);
		this.LblDir.TabIndex = 20;
		this.LblDir.TabStop = false;
		this.LblDir.Text = "~InstallationDir";
		this.LblDir.Visible = false;
		// 
		// I3EditDir
		// 
		this.I3EditDir.BackColor = System.Drawing.Color.White;
		this.I3EditDir.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
		this.I3EditDir.DoGotFocus = false;
		this.I3EditDir.DrawBorder = true;
		this.I3EditDir.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
		this.I3EditDir.ForeColor = System.Drawing.Color.White;
		this.I3EditDir.Location = new System.Drawing.Point(300, 119);
		this.I3EditDir.Margin = new System.Windows.Forms.Padding(0, 0, 6, 14);
		this.I3EditDir.MaxLength = 32767;
		this.I3EditDir.Name = "I3EditDir";
		this.I3EditDir.PasswordChar = '\0';
		this.I3EditDir.SelectionLength = 0;
		this.I3EditDir.SelectionStart = 0;
		this.I3EditDir.Size = new System.Drawing.Size(296, 18);
		this.I3EditDir.TabIndex = 18;
		this.I3EditDir.Visible = false;
		// 
		// BtnDir
		// 
		this.BtnDir.AllowResize = true;
		this.BtnDir.BackColor = System.Drawing.Color.Transparent;
		this.BtnDir.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("BtnDir.BackgroundImage")));
		this.BtnDir.FlatAppearance.BorderSize = 0;
		this.BtnDir.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		this.BtnDir.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
		this.BtnDir.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
		this.BtnDir.Location = new System.Drawing.Point(603, 119);
		this.BtnDir.Margin = new System.Windows.Forms.Padding(0, 0, 0, 14);
		this.BtnDir.Name = "BtnDir";
		this.BtnDir.Size = new System.Drawing.Size(22, 18);
		this.BtnDir.TabIndex = 19;
		this.BtnDir.Text = "...";
		this.BtnDir.UseVisualStyleBackColor = false;
		this.BtnDir.Visible = false;
		this.BtnDir.Click += new System.EventHandler(this.BtnDir_Click);
		// 
		// lblPreciseDirectoryDesc
		// 
		this.lblPreciseDirectoryDesc.BackColor = System.Drawing.Color.Transparent;
		this.lblPreciseDirectoryDesc.DoGotFocus = false;
		this.lblPreciseDirectoryDesc.DrawBorder = false;
		this.lblPreciseDirectoryDesc.EnableChangeColor = false;
		this.lblPreciseDirectoryDesc.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
		this.lblPreciseDirectoryDesc.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
		this.lblPreciseDirectoryDesc.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
		this.lblPreciseDirectoryDesc.Location = new System.Drawing.Point(19, 89);
		this.lblPreciseDirectoryDesc.Margin = new System.Windows.Forms.Padding(0, 0, 0, 14);
		this.lblPreciseDirectoryDesc.Name = "lblPreciseDirectoryDesc";
		this.lblPreciseDirectoryDesc.ShowFocus = true;
		this.lblPreciseDirectoryDesc.Size = new System.Drawing.Size(479, 22);
		this.lblPreciseDirectoryDesc.TabIndex = 25;
		this.lblPreciseDirectoryDesc.TabStop = false;
		this.lblPreciseDirectoryDesc.Text = "~PreciseDirectory";
		this.lblPreciseDirectoryDesc.Visible = false;
		// 
		// StepFramework
		// 
		this.Controls.Add(this.lblPreciseDirectoryDesc);
		this.Controls.Add(this.LblDir);
		this.Controls.Add(this.I3EditDir);
		this.Controls.Add(this.BtnDir);
		this.Controls.Add(this.I3ComboServerType);
		this.Controls.Add(this.I3EditServerName);
		this.Controls.Add(this.label2);
		this.Controls.Add(this.label1);
		this.Name = STEP_NAME;
		this.NextStep = "StepFrameworkWindows";
		this.PreviousStep = "StepInstallType";
		this.StepDescription = "~FrameworkTitle";
		this.SaveDataStep += new System.EventHandler(this.StepFramework_SaveDataStep);
		this.ValidateStep += new System.ComponentModel.CancelEventHandler(this.StepFramework_ValidateStep);
		this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepFramework_ShowingStep);
		this.Controls.SetChildIndex(this.LblTextDesc, 0);
		this.Controls.SetChildIndex(this.label1, 0);
		this.Controls.SetChildIndex(this.label2, 0);
		this.Controls.SetChildIndex(this.I3EditServerName, 0);
		this.Controls.SetChildIndex(this.I3ComboServerType, 0);
		this.Controls.SetChildIndex(this.BtnDir, 0);
		this.Controls.SetChildIndex(this.I3EditDir, 0);
		this.Controls.SetChildIndex(this.LblDir, 0);
		this.Controls.SetChildIndex(this.lblPreciseDirectoryDesc, 0);
		this.ResumeLayout(false);

        }

	public StepFramework(APM_BaseWizard myWizard) : base(myWizard)
        {
            InitializeComponent();
            this.StepTitle = this.Wizard.Text;
            // The pattern allows only letters, digits, underscore, hyphen and dot, so "db-01.corp"
            // matches and "db 01" does not.
            I3EditServerName.SetMaskRegularExpression(@"^[A-Za-z0-9_\-\.]+$");
            // Runs after InitializeComponent so the "~"-prefixed texts assigned there are in place
            // to be translated.
            clsResource.TranslateControls(this.Controls);
            m_validation = new PreciseValidation();           
            m_validation.SetControl(I3EditServerName);
            m_validation.SetControl(I3ComboServerType);
            m_validation.SetControl(I3EditDir);
        }

        private void I3EditServerName_TextChanged(object sender, EventArgs e)
        {
            // Any edit, even one that is undone, flags all four dependent steps so they reload
            // with the new server the next time they are shown.
            Wizard.GetStep(StepSql.STEP_NAME).ReloadStep = true;
            Wizard.GetStep(StepOracle.STEP_NAME).ReloadStep = true;
            Wizard.GetStep(StepFrameworkUnixTemplate.STEP_NAME).ReloadStep = true;
            Wizard.GetStep(StepFrameworkWindows.STEP_NAME).ReloadStep = true;
        }

        private void StepFramework_ValidateStep(object sender, CancelEventArgs e)
        {                
            // The trimmed text is passed through clsUtils.lower and written back before any check,
            // so the comparisons below and the later save use that form.
            I3EditServerName.Text = clsUtils.lower(I3EditServerName.Text.Trim());

            if (!m_validation.Validate())             
            {                
                e.Cancel = true;
            }
            else
            {
                // Exact comparison on the normalised text, so a name like "localhost.localdomain"
                // is not caught here.
                if (I3EditServerName.Text.Equals("localhost") ||
                    I3EditServerName.Text.Equals("127.0.0.1"))
                {
                    ShowErrorMsg(clsResource.GetText("messageLocalhost"));
                    I3EditServerName.Focus();
                    e.Cancel = true;
                }
                else
                {
                    // Check if server name can be resolved
                    IPAddress[] address;
                    try
                    {
                        // GetHostEntry throws when the name cannot be resolved; the catch logs at
                        // Severe, shows the message with the exception text, refocuses the box and
                        // cancels.
                        address = Dns.GetHostEntry(clsUtils.lower(I3EditServerName.Text)).AddressList;
                    }
                    catch (Exception ex)
                    {
                        string tmp = clsResource.GetText("FWmessage5");
                        clsLogger.log(tmp + ". Failed in function Dns.GetHostEntry: " + ex.Message, clsLogger.LogLevels.Severe, ex);
                        ShowErrorMsg(tmp + "\r\n" + ex.Message);
                        I3EditServerName.Focus();
                        e.Cancel = true;
                    }
                    // Runs whether or not the lookup threw, so NextStep follows the selected type
                    // even when the step is cancelled.
                    setNextStep();
                }
            }
        }

        //Is listener exists
        private bool isListenerExists()
        {
            DisplayCommunicationInProgress(true);
            // The directory box is passed to the status check; afterwards the browse button's
            // Enabled is copied from the box so the two stay in step.
            ListenerType listenerType = StepProgress.checkListenerStatus(I3EditServerName.Text, InstallParameters.PortListener, I3EditDir);
            DisplayCommunicationInProgress(false);
            BtnDir.Enabled = I3EditDir.Enabled;
            // Any listener type other than NO_LISTENER counts as present.
            return listenerType == ListenerType.NO_LISTENER ? false : true;
        }

        // Verify Folder (only windows)
        bool verifyFolder()
        {
            string serverSymbolicName = "";
            // Pending UI messages are processed before the progress display is switched on.
            Application.DoEvents();
            DisplayCommunicationInProgress(true);
            serverSymbolicName = InstallParameters.FwServerName;
            clsLogger.log("In function verifyInstallationFolder for Windows. (" + serverSymbolicName + " )",
                          clsLogger.LogLevels.Fine);
            // The session is looked up by the saved FwServerName, not the current text box, with
            // OSType.Local.
            AbstractSession session = SessionPool.getSession(serverSymbolicName, OSType.Local, null, null);
            VerifyFolder commVerifyInstallFolder = new VerifyFolder(session);
            commVerifyInstallFolder.addParam("INSTALLATION_FOLDER", I3EditDir.Text);

            // The verify call is given the wizard and the "required-fw-disk-space" parameter as a
            // long.
            bool ans = commVerifyInstallFolder.Verify(Wizard, FwParameters.getInstance().getParameterLong("required-fw-disk-space"));
            DisplayCommunicationInProgress(false);
            return ans;
        }

        private void setNextStep()
        {
            // Exact, case-sensitive match against the two list items; any other text leaves
            // NextStep unchanged, which starts as "StepFrameworkWindows".
            if (I3ComboServerType.Text.CompareTo("Windows") == 0)
            {
                NextStep = StepFrameworkWindows.STEP_NAME;
            }
            else if (I3ComboServerType.Text.CompareTo("UNIX") == 0)
            {
                NextStep = StepFrameworkUnixTemplate.STEP_NAME;
            }
        }

        private void StepFramework_ShowingStep(object sender, ShowStepEventArgs e)
        {
            Wizard.LeftBarStepSetCurrent(((APM_Wizard)Wizard).getServerStepName());
            I3EditServerName.Focus();
            // Items are added only while ReloadStep is true, and the flag is cleared at the end of
            // this block.
            if (ReloadStep)
            {
                I3ComboServerType.Items.AddRange(new object[] { "Windows", 
																		"UNIX" });
                I3EditServerName.Text = InstallParameters.FwServerName;
                I3ComboServerType.Value = InstallParameters.FwServerType;
                FirstLoadStep = false;
                ReloadStep = false;
            }
        }

        /// <summary>
        /// Shifts the control down by heightOffset pixels (up if negative) and makes it visible;
        /// e.g. Y 119 with offset 25 becomes 144.
        /// </summary>
        private void updateLocation(Control control, int heightOffset)
        {
            control.Location = new System.Drawing.Point(control.Location.X, control.Location.Y + heightOffset);
            control.Visible = true;
        }


        private void StepFramework_SaveDataStep(object sender, EventArgs e)
        {
            InstallParameters.FwServerType = I3ComboServerType.Value;
            // The server type is stored first, then setDefaultsInstallationFolder is called.
            InstallParameters.setDefaultsInstallationFolder();

            if (clsUtils.lower(I3EditServerName.Text.Trim()).Equals("localhost"))
            {
                string servername = I3EditServerName.Text;
                I3EditServerName.Text = Dns.GetHostEntry(Dns.GetHostName()).HostName;
                I3EditServerName.Text = servername;
            }
            else
                I3EditServerName.Text = clsUtils.lower(I3EditServerName.Text);

            InstallParameters.FwServerName = I3EditServerName.Text;                
            // Makes Back on the UNIX template step return to this step.
            Wizard.GetStep(StepFrameworkUnixTemplate.STEP_NAME).PreviousStep = this.Name;
        }

        /// <summary>
        /// Shows strMessage in an error box titled with the wizard's text, with a single translated
        /// OK button.
        /// </summary>
        public void ShowErrorMsg(string strMessage)
        {
            clsMessage message = new clsMessage();
            string M_Text_OK = clsResource.GetRes("OK");
            ListView ButtonsList = new ListView();
            ButtonsList.Items.Add(M_Text_OK, "Ok");
            message.Show(strMessage, this.Wizard.Text, ButtonsList, MessageBoxExIcon.Error, null);
        }

        private void BtnDir_Click(object sender, EventArgs e)
        {
            // The dialog is opened at the current directory text; the box is updated only when the
            // dialog returns OK.
            com.precise.shared.I3BrowserDialog.BrowserDialog dialog = new com.precise.shared.I3BrowserDialog.BrowserDialog(Wizard);
            DisplayCommunicationInProgress(true);
            dialog.ConnectToLocalWindow(I3EditDir.Text, false, false, false, "");
            DisplayCommunicationInProgress(false);

            dialog.ShowDialog();
            if (dialog.DialogResult == DialogResult.OK)
            {
                I3EditDir.Text = dialog.Result;
            }
        }    
}
}

/*
 * Runs a wizard step that gathers an output directory, plus a password in secured mode, and asks
 * the wizard to produce setup files for a Windows agent. Each time the step is shown, it reads the
 * detected server data XML kept by the StepServer step, decides secured mode from it, renumbers
 * the instruction labels and shows or hides the password controls. The save button is enabled only
 * while the required fields hold non-blank text, and clicking it waits on the wizard's response
 * flags. Going next first pings the server; only a good ping leads to a summary request, and only
 * a good summary hands its response to StepSummary and advances.
 */
#region Imports

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.Xml;
using com.precise.shared.utils;
using com.precise.shared.progressRequest;
using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.apptierBase;
using com.precise.shared.I3BrowserDialog;
using com.precise.shared.resource;
using com.precise.shared.encryption;


#endregion

namespace com.precise.server
{
    public class StepAgentWin : BaseServerStep
    {
        #region Controls declaration
        public const string STEP_NAME = "StepAgentWin";

        private PreciseTextBox I3EditDir;
        private PreciseButton I3BtnDir;
        private PreciseLabel labelD;
        private PreciseLabel LblText3;
        private PreciseLabel labelC;
        private PreciseLabel LblText2;
        private PreciseLabel labelB;
        private PreciseButton I3BtnSaveFiles;
        private PreciseLabel LblDirectory;
        private PreciseLabel LblText1;
        private PreciseLabel labelA;
        private PreciseTextBox txtSecuredPassword;
        private PreciseLabel LblSecured;
        private PreciseLabel labelE;
        private PreciseLabel lblText4;
        private PreciseLabel lblPassword;
        private PreciseLabel lblSecureCommand;
        private PreciseLabel labelF;
        #endregion
        
        /// <summary>
        /// Copied from the wizard in the showing handler and sent with every request this step
        /// makes.
        /// </summary>
        private string strSessionID;

        private XmlDocument ddResponse;
        /// <summary>
        /// Set in the showing handler and read by SetBtnSaveFiles and the save handler, so it must
        /// be assigned before either of them runs.
        /// </summary>
        public bool m_blnSecuredMode;
        clsProgressRequest progReq;
        /// <summary>
        /// Created once in the constructor and used to encrypt the password text before it goes
        /// into GetSetupXml.
        /// </summary>
        EncryptionMethodI3Internal i3Encryption;
        /// <summary>
        /// Refreshed from StepServer each time the step is shown; it forms part of the XPath that
        /// decides secured mode.
        /// </summary>
        string serverName;

        #region Control code
        protected override void Dispose(bool disposing)
        {

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }


            base.Dispose(disposing);

        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepAgentWin));
            this.I3EditDir = new PreciseTextBox();
            this.I3BtnDir = new PreciseButton();
            this.labelD = new PreciseLabel();
            this.LblText3 = new PreciseLabel();
            this.labelC = new PreciseLabel();
            this.LblText2 = new PreciseLabel();
            this.labelB = new PreciseLabel();
            this.I3BtnSaveFiles = new PreciseButton();
            this.LblDirectory = new PreciseLabel();
            this.LblText1 = new PreciseLabel();
            this.labelA = new PreciseLabel();
            this.txtSecuredPassword = new PreciseTextBox();
            this.LblSecured = new PreciseLabel();
            this.labelE = new PreciseLabel();
            this.lblText4 = new PreciseLabel();
            this.lblPassword = new PreciseLabel();
            this.lblSecureCommand = new PreciseLabel();
            this.labelF = new PreciseLabel();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Size = new System.Drawing.Size(427, 15);
            this.LblTextDesc.Text = "~AS25";
            // 
            // I3EditDir
            // 
            this.I3EditDir.BackColor = Color.White;
            this.I3EditDir.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditDir.DoGotFocus = false;
            this.I3EditDir.DrawBorder = true;
            this.I3EditDir.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.I3EditDir.ForeColor = Color.White;
            this.I3EditDir.Location = new System.Drawing.Point(200, 143);
            this.I3EditDir.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.I3EditDir.MaxLength = 32767;
            this.I3EditDir.Name = "I3EditDir";
            this.I3EditDir.PasswordChar = '\0';
            this.I3EditDir.SelectionLength = 0;
            this.I3EditDir.SelectionStart = 0;
            this.I3EditDir.Size = new System.Drawing.Size(214, 18);
            this.I3EditDir.TabIndex = 1;
            this.I3EditDir.TextChanged += new System.EventHandler(this.I3EditDir_TextChanged);
            // 
            // I3BtnDir
            // 
            this.I3BtnDir.AllowResize = true;
            this.I3BtnDir.BackColor = System.Drawing.Color.Transparent;
            this.I3BtnDir.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("I3BtnDir.BackgroundImage")));
            this.I3BtnDir.FlatAppearance.BorderSize = 0;
            this.I3BtnDir.FlatStyle = FlatStyle.Flat;
            this.I3BtnDir.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.I3BtnDir.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
            this.I3BtnDir.Location = new System.Drawing.Point(421, 143);
            this.I3BtnDir.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3BtnDir.Name = "I3BtnDir";
            this.I3BtnDir.Size = new System.Drawing.Size(25, 18);
            this.I3BtnDir.TabIndex = 2;
            this.I3BtnDir.Text = "...";
            this.I3BtnDir.UseVisualStyleBackColor = false;
            this.I3BtnDir.Click += new System.EventHandler(this.I3BtnDir_Click);
            // 
            // labelD
            // 
            this.labelD.DoGotFocus = false;
            this.labelD.DrawBorder = false;
            this.labelD.EnableChangeColor = false;
            this.labelD.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.labelD.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.labelD.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.labelD.Location = new System.Drawing.Point(19, 218);
            this.labelD.Margin = new System.Windows.Forms.Padding(0, 0, 0, 14);
            this.labelD.Name = "labelD";
            this.labelD.ShowFocus = true;
            this.labelD.Size = new System.Drawing.Size(19, 15);
            this.labelD.TabIndex = 20;
            this.labelD.TabStop = false;
            this.labelD.Text = "D";
            // 
            // LblText3
            // 
            this.LblText3.DoGotFocus = false;
            this.LblText3.DrawBorder = false;
            this.LblText3.EnableChangeColor = false;
            this.LblText3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.LblText3.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.LblText3.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.LblText3.Location = new System.Drawing.Point(38, 218);
            this.LblText3.Margin = new System.Windows.Forms.Padding(0, 0, 0, 14);
            this.LblText3.Name = "LblText3";
            this.LblText3.ShowFocus = true;
            this.LblText3.Size = new System.Drawing.Size(408, 45);
            this.LblText3.TabIndex = 19;
            this.LblText3.TabStop = false;
            this.LblText3.Text = "~AS42";
            // 
            // labelC
            // 
            this.labelC.DoGotFocus = false;
            this.labelC.DrawBorder = false;
            this.labelC.EnableChangeColor = false;
            this.labelC.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.labelC.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.labelC.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.labelC.Location = new System.Drawing.Point(19, 193);
            this.labelC.Margin = new System.Windows.Forms.Padding(0, 0, 0, 14);
            this.labelC.Name = "labelC";
            this.labelC.ShowFocus = true;
            this.labelC.Size = new System.Drawing.Size(19, 15);
            this.labelC.TabIndex = 18;
            this.labelC.TabStop = false;
            this.labelC.Text = "C";
            // 
            // LblText2
            // 
            this.LblText2.DoGotFocus = false;
            this.LblText2.DrawBorder = false;
            this.LblText2.EnableChangeColor = false;
            this.LblText2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.LblText2.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.LblText2.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.LblText2.Location = new System.Drawing.Point(38, 193);
            this.LblText2.Margin = new System.Windows.Forms.Padding(0, 0, 0, 14);
            this.LblText2.Name = "LblText2";
            this.LblText2.ShowFocus = true;
            this.LblText2.Size = new System.Drawing.Size(407, 15);
            this.LblText2.TabIndex = 17;
            this.LblText2.TabStop = false;
            this.LblText2.Text = "~AS41";
            // 
            // labelB
            // 
            this.labelB.DoGotFocus = false;
            this.labelB.DrawBorder = false;
            this.labelB.EnableChangeColor = false;
            this.labelB.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.labelB.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.labelB.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.labelB.Location = new System.Drawing.Point(19, 106);
            this.labelB.Name = "labelB";
            this.labelB.ShowFocus = true;
            this.labelB.Size = new System.Drawing.Size(19, 15);
            this.labelB.TabIndex = 16;
            this.labelB.TabStop = false;
            this.labelB.Text = "B";
            // 
            // I3BtnSaveFiles
            // 
            this.I3BtnSaveFiles.AllowResize = false;
            this.I3BtnSaveFiles.BackColor = System.Drawing.Color.Transparent;
            this.I3BtnSaveFiles.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("I3BtnSaveFiles.BackgroundImage")));
            this.I3BtnSaveFiles.Enabled = false;
            this.I3BtnSaveFiles.FlatAppearance.BorderSize = 0;
            this.I3BtnSaveFiles.FlatStyle = FlatStyle.Flat;
            this.I3BtnSaveFiles.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.I3BtnSaveFiles.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
            this.I3BtnSaveFiles.Location = new System.Drawing.Point(365, 168);
            this.I3BtnSaveFiles.Margin = new System.Windows.Forms.Padding(0);
            this.I3BtnSaveFiles.Name = "I3BtnSaveFiles";
            this.I3BtnSaveFiles.Size = new System.Drawing.Size(81, 18);
            this.I3BtnSaveFiles.TabIndex = 3;
            this.I3BtnSaveFiles.Text = "~AS33";
            this.I3BtnSaveFiles.UseVisualStyleBackColor = false;
            this.I3BtnSaveFiles.Click += new System.EventHandler(this.I3BtnSaveFiles_Click);
            // 
            // LblDirectory
            // 
            this.LblDirectory.DoGotFocus = false;
            this.LblDirectory.DrawBorder = false;
            this.LblDirectory.EnableChangeColor = false;
            this.LblDirectory.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.LblDirectory.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblDirectory.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.LblDirectory.Location = new System.Drawing.Point(38, 143);
            this.LblDirectory.Margin = new System.Windows.Forms.Padding(0);
            this.LblDirectory.Name = "LblDirectory";
            this.LblDirectory.ShowFocus = true;
            this.LblDirectory.Size = new System.Drawing.Size(153, 14);
            this.LblDirectory.TabIndex = 14;
            this.LblDirectory.TabStop = false;
            this.LblDirectory.Text = "~AS28";
            // 
            // LblText1
            // 
            this.LblText1.DoGotFocus = false;
            this.LblText1.DrawBorder = false;
            this.LblText1.EnableChangeColor = false;
            this.LblText1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.LblText1.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.LblText1.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.LblText1.Location = new System.Drawing.Point(38, 106);
            this.LblText1.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.LblText1.Name = "LblText1";
            this.LblText1.ShowFocus = true;
            this.LblText1.Size = new System.Drawing.Size(415, 30);
            this.LblText1.TabIndex = 13;
            this.LblText1.TabStop = false;
            this.LblText1.Text = "~AS40";
            // 
            // labelA
            // 
            this.labelA.DoGotFocus = false;
            this.labelA.DrawBorder = false;
            this.labelA.EnableChangeColor = false;
            this.labelA.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.labelA.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.labelA.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.labelA.Location = new System.Drawing.Point(19, 44);
            this.labelA.Name = "labelA";
            this.labelA.ShowFocus = true;
            this.labelA.Size = new System.Drawing.Size(19, 15);
            this.labelA.TabIndex = 34;
            this.labelA.TabStop = false;
            this.labelA.Text = "A";
            // 
            // txtSecuredPassword
            // 
            this.txtSecuredPassword.BackColor = Color.White;
            this.txtSecuredPassword.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtSecuredPassword.DoGotFocus = false;
            this.txtSecuredPassword.DrawBorder = true;
            this.txtSecuredPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtSecuredPassword.ForeColor = Color.White;
            this.txtSecuredPassword.Location = new System.Drawing.Point(200, 81);
            this.txtSecuredPassword.Margin = new System.Windows.Forms.Padding(0);
            this.txtSecuredPassword.MaxLength = 8;
            this.txtSecuredPassword.Name = "txtSecuredPassword";
            this.txtSecuredPassword.PasswordChar = '*';
            this.txtSecuredPassword.SelectionLength = 0;
            this.txtSecuredPassword.SelectionStart = 0;
            this.txtSecuredPassword.Size = new System.Drawing.Size(246, 18);
            this.txtSecuredPassword.TabIndex = 0;
            this.txtSecuredPassword.TextChanged += new System.EventHandler(this.txtSecuredPassword_TextChanged);
            // 
            // LblSecured
            // 
            this.LblSecured.DoGotFocus = false;
            this.LblSecured.DrawBorder = false;
            this.LblSecured.EnableChangeColor = false;
            this.LblSecured.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.LblSecured.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.LblSecured.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.LblSecured.Location = new System.Drawing.Point(38, 44);
            this.LblSecured.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.LblSecured.Name = "LblSecured";
            this.LblSecured.ShowFocus = true;
            this.LblSecured.Size = new System.Drawing.Size(408, 30);
            this.LblSecured.TabIndex = 32;
            this.LblSecured.TabStop = false;
            this.LblSecured.Text = "~AS39";
            // 
            // labelE
            // 
            this.labelE.DoGotFocus = false;
            this.labelE.DrawBorder = false;
            this.labelE.EnableChangeColor = false;
            this.labelE.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.labelE.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.labelE.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.labelE.Location = new System.Drawing.Point(19, 270);
            this.labelE.Margin = new System.Windows.Forms.Padding(0, 0, 0, 14);
            this.labelE.Name = "labelE";
            this.labelE.ShowFocus = true;
            this.labelE.Size = new System.Drawing.Size(19, 15);
            this.labelE.TabIndex = 31;
            this.labelE.TabStop = false;
            this.labelE.Text = "E";
            // 
            // lblText4
            // 
            this.lblText4.DoGotFocus = false;
            this.lblText4.DrawBorder = false;
            this.lblText4.EnableChangeColor = false;
            this.lblText4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblText4.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.lblText4.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lblText4.Location = new System.Drawing.Point(38, 270);
            this.lblText4.Margin = new System.Windows.Forms.Padding(0, 0, 0, 14);
            this.lblText4.Name = "lblText4";
            this.lblText4.ShowFocus = true;
            this.lblText4.Size = new System.Drawing.Size(408, 30);
            this.lblText4.TabIndex = 35;
            this.lblText4.TabStop = false;
            this.lblText4.Text = "depend on secured mode";
            // 
            // lblPassword
            // 
            this.lblPassword.DoGotFocus = false;
            this.lblPassword.DrawBorder = false;
            this.lblPassword.EnableChangeColor = false;
            this.lblPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblPassword.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblPassword.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lblPassword.Location = new System.Drawing.Point(38, 81);
            this.lblPassword.Margin = new System.Windows.Forms.Padding(0);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.ShowFocus = true;
            this.lblPassword.Size = new System.Drawing.Size(153, 14);
            this.lblPassword.TabIndex = 14;
            this.lblPassword.TabStop = false;
            this.lblPassword.Text = "~AS39Field";
            // 
            // lblSecureCommand
            // 
            this.lblSecureCommand.DoGotFocus = false;
            this.lblSecureCommand.DrawBorder = false;
            this.lblSecureCommand.EnableChangeColor = false;
            this.lblSecureCommand.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblSecureCommand.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.lblSecureCommand.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lblSecureCommand.Location = new System.Drawing.Point(38, 307);
            this.lblSecureCommand.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.lblSecureCommand.Name = "lblSecureCommand";
            this.lblSecureCommand.ShowFocus = true;
            this.lblSecureCommand.Size = new System.Drawing.Size(408, 60);
            this.lblSecureCommand.TabIndex = 32;
            this.lblSecureCommand.TabStop = false;
            this.lblSecureCommand.Text = "~AS67";
            // 
            // labelF
            // 
            this.labelF.DoGotFocus = false;
            this.labelF.DrawBorder = false;
            this.labelF.EnableChangeColor = false;
            this.labelF.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.labelF.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.labelF.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.labelF.Location = new System.Drawing.Point(19, 307);
            this.labelF.Name = "labelF";
            this.labelF.ShowFocus = true;
            this.labelF.Size = new System.Drawing.Size(19, 15);
            this.labelF.TabIndex = 34;
            this.labelF.TabStop = false;
            this.labelF.Text = "F";
            // 
            // StepAgentWin
            // 
            this.Controls.Add(this.lblText4);
            this.Controls.Add(this.labelF);
            this.Controls.Add(this.labelA);
            this.Controls.Add(this.txtSecuredPassword);
            this.Controls.Add(this.lblSecureCommand);
            this.Controls.Add(this.LblSecured);
            this.Controls.Add(this.labelE);
            this.Controls.Add(this.I3EditDir);
            this.Controls.Add(this.I3BtnDir);
            this.Controls.Add(this.labelD);
            this.Controls.Add(this.LblText3);
            this.Controls.Add(this.labelC);
            this.Controls.Add(this.LblText2);
            this.Controls.Add(this.labelB);
            this.Controls.Add(this.I3BtnSaveFiles);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.LblDirectory);
            this.Controls.Add(this.LblText1);
            this.Name = STEP_NAME;
            this.NextStep = "StepAgentWin2";
            this.StepDescription = "~ASSubTitle";
            this.StepTitle = "~ASInstall";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepAgentWin_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.LblText1, 0);
            this.Controls.SetChildIndex(this.LblDirectory, 0);
            this.Controls.SetChildIndex(this.lblPassword, 0);
            this.Controls.SetChildIndex(this.I3BtnSaveFiles, 0);
            this.Controls.SetChildIndex(this.labelB, 0);
            this.Controls.SetChildIndex(this.LblText2, 0);
            this.Controls.SetChildIndex(this.labelC, 0);
            this.Controls.SetChildIndex(this.LblText3, 0);
            this.Controls.SetChildIndex(this.labelD, 0);
            this.Controls.SetChildIndex(this.I3BtnDir, 0);
            this.Controls.SetChildIndex(this.I3EditDir, 0);
            this.Controls.SetChildIndex(this.labelE, 0);
            this.Controls.SetChildIndex(this.LblSecured, 0);
            this.Controls.SetChildIndex(this.lblSecureCommand, 0);
            this.Controls.SetChildIndex(this.txtSecuredPassword, 0);
            this.Controls.SetChildIndex(this.labelA, 0);
            this.Controls.SetChildIndex(this.labelF, 0);
            this.Controls.SetChildIndex(this.lblText4, 0);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Constructor

        public StepAgentWin(APM_BaseWizard myWizard)
            : base(myWizard)
        {

            // This call is required by the Windows Form Designer.
            InitializeComponent();
            i3Encryption = new EncryptionMethodI3Internal();

        }
        #endregion

        private void StepAgentWin_ShowingStep(object sender, ShowStepEventArgs e)
        {
            //set current step on left pane..
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_MANUAL);

            //Translate step's controls
            clsResource.TranslateControls(this.Controls);

            strSessionID = ((APM_Wizard)Wizard).SessionID;

            //Send progress request
            progReq = ((APM_Wizard)Wizard).ProgressRequest;

            serverName = StepServer.ServerName;

            // Replaces the "StepAgentWin2" set in InitializeComponent, so advancing from this step
            // leads to StepSummary.
            NextStep = "StepSummary";

            //The xml response from gettig the data from the detected server
            string strDetectedResponseSetServerData = ((StepServer)Wizard.GetStep("StepServer")).detectedResponseSetServerData;

            ddResponse = new XmlDocument();
            // The detected server data must be well-formed XML, or LoadXml throws before any label
            // is set.
            ddResponse.LoadXml(strDetectedResponseSetServerData);

            lblText4.Text = clsResource.GetRes("AS43");

            int intLabel = 1;
            // Only the exact text "true" selects secured mode; any other value leaves it off. For
            // example, serverName "srv1" gives the path
            // //server-machine-secured-protocol-srv1/selected/rowset/row/server-machine-secured-protocol-srv1.
            if (ddResponse.SelectSingleNode("//server-machine-secured-protocol-" + serverName + "/selected/rowset/row/server-machine-secured-protocol-" + serverName).InnerText == "true")
            {
                m_blnSecuredMode = true;
                // In secured mode the six labels A to F are numbered 1 to 6 in order.
                labelA.Text = Convert.ToString(intLabel++);
                labelB.Text = Convert.ToString(intLabel++);
                labelC.Text = Convert.ToString(intLabel++);
                labelD.Text = Convert.ToString(intLabel++);
                labelE.Text = Convert.ToString(intLabel++);
                labelF.Text = Convert.ToString(intLabel++);
                lblSecureCommand.Text = clsResource.GetRes("AS67");
            }
            else
            {
                m_blnSecuredMode = false;
                // Without secured mode only B to E are numbered, 1 to 4, because A and F go with
                // the password and secure command lines that are hidden below.
                labelB.Text = Convert.ToString(intLabel++);
                labelC.Text = Convert.ToString(intLabel++);
                labelD.Text = Convert.ToString(intLabel++);
                labelE.Text = Convert.ToString(intLabel++);
            }
            LblSecured.Visible = m_blnSecuredMode;
            // A single chained assignment sets the same visibility on all five controls, so they
            // appear or disappear together with the mode.
            lblSecureCommand.Visible = labelF.Visible =  lblPassword.Visible = txtSecuredPassword.Visible = labelA.Visible = m_blnSecuredMode;

            // This runs last because the save button's rule depends on the mode decided above.
            SetBtnSaveFiles();
        }

        /// <summary>
        /// Ask user to select a directory 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void I3BtnDir_Click(object sender, EventArgs e)
        {
            //Show dialog
            BrowserDialog dlgGetFolder = new BrowserDialog(this.Wizard);
            // The progress display covers only the connection to the local window, not the time
            // the dialog stays open.
            DisplayCommunicationInProgress(true);
            dlgGetFolder.ConnectToLocalWindow(I3EditDir.Text, true, true, false, "");
            DisplayCommunicationInProgress(false);
            dlgGetFolder.ShowDialog();

            //If user pressed OK then I3EditDir is the selected directory
            if (dlgGetFolder.DialogResult == DialogResult.OK)
            {
                // Setting Text fires I3EditDir_TextChanged, which re-evaluates whether saving is
                // allowed.
                I3EditDir.Text = dlgGetFolder.Result;
            }
        }

        /// <summary>
        /// Only allow to save if directory selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void I3EditDir_TextChanged(object sender, EventArgs e)
        {
            SetBtnSaveFiles();
        }

        /// <summary>
        /// Only allow to save if valid directory specified
        /// </summary>
        private void SetBtnSaveFiles()
        {
            if (m_blnSecuredMode)
            {
                // Trim makes whitespace-only input count as empty, so a directory of "   " keeps
                // the button disabled.
                I3BtnSaveFiles.Enabled = (I3EditDir.Text.Trim() != "" && txtSecuredPassword.Text.Trim() != "");
            }
            else               
            {
                I3BtnSaveFiles.Enabled = (I3EditDir.Text.Trim() != "");
            }
        }

        private void I3BtnSaveFiles_Click(object sender, EventArgs e)
        {
            // The password is encrypted before it is passed on, even when secured mode is off and
            // the field is hidden.
            DisplayCommunicationInProgress(true);
            ((APM_Wizard)Wizard).GetSetupXml(m_blnSecuredMode , serverName, strSessionID, i3Encryption.encrypt(txtSecuredPassword.Text) ,I3EditDir.Text, ServerType.WINDOWS, "");
            // The wizard's responseArrived and errorOccur flags are checked every 100 ms, and the
            // method returns only once one of them is true.
            while (!((APM_Wizard)Wizard).responseArrived && !((APM_Wizard)Wizard).errorOccur)
            {
                clsUtils.Sleep(100);
            }
            DisplayCommunicationInProgress(false);
        }

        /// <summary>
        /// Build the URL of a request to the server, including the local IP address
        /// </summary>
        /// <param name="I3ServerName"></param>
        /// <param name="ServerPort"></param>
        /// <param name="Target"></param>
        /// <param name="strMessageCode"></param>
        /// <param name="strRequest"></param>
        /// <returns></returns>
        private string setBAConnection(string I3ServerName, string ServerPort, string Target, string strMessageCode, string strRequest)
        {
            IPAddress[] vIpaddrs;
            IPHostEntry hostEntry;
            String hostName;
            String LocalIP;

            string result;

            hostName = Dns.GetHostName();
            hostEntry = Dns.GetHostEntry(hostName);
            vIpaddrs = hostEntry.AddressList;
            // The first entry of the local host's address list is the one reported as CLIENT_IP.
            LocalIP = vIpaddrs[0].ToString();
            // XMLLEN is the character count of strRequest, and compression and encryption are
            // marked false in the query string.
            result = ((APM_Wizard)Wizard).protocol + "://" + I3ServerName + ":" + ServerPort + "/precise/server?MSGCODE=" + strMessageCode +
                 "&TARGET=" + Target + "&COMPRESS=false&CRYPT=false&XMLLEN=" + strRequest.Length +
                 "&CLIENT_IP=" + LocalIP + "&CLIENT_PRODUCT=GUI&APPVER=1";
            return result;
        }

        private void txtSecuredPassword_TextChanged(object sender, EventArgs e)
        {
            SetBtnSaveFiles();
        }

        public override void OnNext()
        {
            //Get the server host name.
            string serverName = StepServer.ServerName;

            //Check connection with server
            SetupRequest request = new SetupRequest("server-ping");
            // The required field carries the server name as a suffix, matching the naming of the
            // XML path used when the step is shown.
            request.AddRequiredField("server-ping-" + serverName);

            string strRequestForCheckConnection = request.GetData();

            DisplayCommunicationInProgress(true);
            // The reply arrives in PingCallBackFunc, so OnNext returns before any response has
            // been checked.
            progReq.SendProgressRequest(strRequestForCheckConnection, true, new clsRequest.RequestCallback(this.PingCallBackFunc), strSessionID, "", Wizard);
        }

        private void PingCallBackFunc(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState status = clsProgressRequest.CheckResponse(strResponse);

            if (status != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                // A failed ping leaves the wizard on this step, with the progress display already
                // switched off.
                return;
            }

            DisplayCommunicationInProgress(true);
            SetupRequest request = new SetupRequest("server-summary-manual");
            request.AddRequiredField("summary");

            // This chains the second request, whose reply is handled in GetSummaryCallBackFunc.
            progReq.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(this.GetSummaryCallBackFunc), strSessionID, "", Wizard);
        }

        private void GetSummaryCallBackFunc(string strResponse)
        {
            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState status = clsProgressRequest.CheckResponse(strResponse);

            if (status != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            ((StepSummary)Wizard.GetStep("StepSummary")).GetSummaryResponse = strResponse;
            // StepSummary is told this step came before it, so going back from the summary returns
            // here.
            Wizard.GetStep("StepSummary").PreviousStep = this.Name;

            // The base advance runs only after both the ping and the summary requests returned
            // RESPONSE_OK.
            base.OnNext();
        }
    }
}

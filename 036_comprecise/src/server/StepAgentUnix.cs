/*
 * Drives the wizard page for a manual agent install on a UNIX server. Each time it is shown, it
 * parses the set-server data left by StepServer. That data fills the OS flavor combo and supplies
 * a secured-protocol flag, which decides whether the password items appear and how the step labels
 * are numbered. The user picks a directory and a flavor, plus a password in secured mode, then
 * saves the setup files through the wizard's GetSetupXml. Next sends a server-ping request, then a
 * summary request, and only after both succeed does it hand the summary to StepSummary and
 * advance.
 */
#region Usings
using System;
using System.Data;
using System.Windows.Forms;
using System.Xml;

using com.precise.shared.apptierBase;
using com.precise.shared.clsRequest;
using com.precise.shared.encryption;
using com.precise.shared.progressRequest;
using com.precise.shared.utils;
using com.precise.shared.I3BrowserDialog;
using com.precise.shared.i3WizardFramework;

using com.precise.shared.I3BaseApptierWizard;
#endregion
namespace com.precise.server
{
    public class StepAgentUnix : BaseServerStep
    {
        public const string STEP_NAME = "StepAgentUnix";
		#region Private Fields
        private string strSessionID;
        private clsProgressRequest progReq;
        /// <summary>
        /// Rebuilt on every showing from StepServer's detectedResponseSetServerData; it feeds both
        /// the flavor combo and the secured-protocol lookup.
        /// </summary>
        public XmlDocument ddResponse;
        // UNIX secured access mode
        public bool m_securedMode;
        /// <summary>
        /// Copied from StepServer.ServerName on each showing and spliced into the XPath and into
        /// the ping field name, so it must match the server the XML was built for.
        /// </summary>
        private string serverName;
        /// <summary>
        /// Encrypts the password text before it is handed to GetSetupXml.
        /// </summary>
        private EncryptionMethodI3Internal i3Encryption;
        #endregion

        #region Class Ctor
        protected StepAgentUnix()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }
        public StepAgentUnix(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Sets the setup name and display option the combo uses when clsBaseApptierWizard.Fill
            // loads it from ddResponse.
            I3ComboFlavor.SetupName = "os-type";
            I3ComboFlavor.UseDisplayExtention = true;
            i3Encryption = new EncryptionMethodI3Internal();
        }
        #endregion

        #region Step Override
        private void StepAgentUnix_ShowingStep(object sender, ShowStepEventArgs e)
        {
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_MANUAL);
            com.precise.shared.resource.clsResource.TranslateControls(Controls);

            
            // Session and progress request are reread from the wizard on every showing, so later
            // requests go out with the current session.
            strSessionID = ((APM_Wizard)Wizard).SessionID;
            progReq = ((APM_Wizard)Wizard).ProgressRequest;
            serverName = StepServer.ServerName;
            this.NextStep = "StepSummary";
            // Requires StepServer to have run already; LoadXml needs this string to be well-formed
            // XML.
            string xmlSetServerData = ((StepServer)Wizard.GetStep("StepServer")).detectedResponseSetServerData;
            this.ddResponse = new XmlDocument();
            this.ddResponse.LoadXml(xmlSetServerData);
            clsBaseApptierWizard.Fill(this.ddResponse, this.I3ComboFlavor);
            // A few initializations
            int counter = 1;
            // For a server named "srv1" the path is
            // //server-machine-secured-protocol-srv1/selected/rowset/row/server-machine-secured-protocol-srv1.
            // The node must exist, because its InnerText is read next.
            XmlNode secured = ddResponse.SelectSingleNode("//server-machine-secured-protocol-" + serverName + "/selected/rowset/row/server-machine-secured-protocol-" + serverName);
            // The string comparison is exact and case-sensitive, so only "true" selects secured
            // mode.
            if (secured.InnerText == "true")
            {
                m_securedMode = true;
                // In secured mode labels A to G read 1 to 7. Otherwise A and F are hidden, and B,
                // C, D, E and G read 1 to 5, so G shows 5.
                labelA.Text = Convert.ToString(counter++);
                labelB.Text = Convert.ToString(counter++);
                labelC.Text = Convert.ToString(counter++);
                labelD.Text = Convert.ToString(counter++);
                labelE.Text = Convert.ToString(counter++);
                labelF.Text = Convert.ToString(counter++);
                labelG.Text = Convert.ToString(counter++);
            }
            else
            {
                m_securedMode = false;
                labelB.Text = Convert.ToString(counter++);
                labelC.Text = Convert.ToString(counter++);
                labelD.Text = Convert.ToString(counter++);
                labelE.Text = Convert.ToString(counter++);
                labelG.Text = Convert.ToString(counter++);
            }
            // if not mode sequred then hide 'password' items
            labelA.Visible = m_securedMode;
            lblPass.Visible = m_securedMode;
            labelF.Visible = m_securedMode;
            LblTextA.Visible = m_securedMode;
            LblTextF.Visible = m_securedMode;
            txtSecuredPassword.Visible = m_securedMode;
            // Save starts disabled on each showing until one of the TextChanged or
            // SelectedIndexChanged handlers reruns HandleSaveButton.
            I3BtnSaveFiles.Enabled = false;
        }
        // Select Directorey
        private void I3BtnDir_Click(object sender, EventArgs e)
        {
            BrowserDialog browse = new BrowserDialog(Wizard);
            // The progress display covers only the connection to the local window; it is turned
            // off before the modal dialog opens.
            DisplayCommunicationInProgress(true);
            browse.ConnectToLocalWindow(I3EditDir.Text, true, true, false, "");
            DisplayCommunicationInProgress(false);
            browse.ShowDialog();
            if (browse.DialogResult == DialogResult.OK)
            {
                I3EditDir.Text = browse.Result;
            }
        }
        private void I3EditDir_TextChanged(object sender, EventArgs e)
        {
            HandleSaveButton();
        }
        private void I3ComboFlavor_SelectedIndexChanged(object sender, EventArgs e)
        {
            HandleSaveButton();
        }
        /// <summary>
        /// Directory and flavor are trimmed before the empty check but the password is not, so a
        /// password of spaces still enables Save in secured mode.
        /// </summary>
        private void HandleSaveButton()
        {
            if (m_securedMode)
            {
                I3BtnSaveFiles.Enabled = ((I3EditDir.Text.Trim() != "" && I3ComboFlavor.Text.Trim() != "") && txtSecuredPassword.Text != "");
            }
            else
            {
                I3BtnSaveFiles.Enabled = ((I3EditDir.Text.Trim() != "" && I3ComboFlavor.Text.Trim() != ""));
            }
        }
        private void I3BtnSaveFiles_Click(object sender, EventArgs e)
        {
            DisplayCommunicationInProgress(true);
            ((APM_Wizard)Wizard).GetSetupXml(m_securedMode, serverName, strSessionID, i3Encryption.encrypt(txtSecuredPassword.Text), I3EditDir.Text, ServerType.UNIX, I3ComboFlavor.Text);
            // Polls the wizard's responseArrived and errorOccur flags every 100 ms on the calling
            // thread, and leaves the loop only when one of them becomes true.
            while (!((APM_Wizard)Wizard).responseArrived && !((APM_Wizard)Wizard).errorOccur)
            {
                clsUtils.Sleep(100);
            }
            DisplayCommunicationInProgress(false);
        }
        private void txtSecuredPassword_TextChanged(object sender, EventArgs e)
        {
            HandleSaveButton();
        }
        /// <summary>
        /// Does not advance by itself; navigation happens only at the end of the ping and summary
        /// callback chain.
        /// </summary>
        public override void OnNext()
        {
            SetupRequest r = new SetupRequest("server-ping");
            r.AddRequiredField("server-ping-" + serverName);
            DisplayCommunicationInProgress(true);
            progReq.SendProgressRequest(r.GetData(), true, new clsRequest.RequestCallback(this.PingCallBackFunc), strSessionID, "", Wizard);
        }
        // Call CallBack Function
        void PingCallBackFunc(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            // On any state other than RESPONSE_OK the step stays put, with the progress display
            // already cleared.
            clsProgressRequest.ResponseState myResponse = clsProgressRequest.CheckResponse(strResponse);
            if (myResponse != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                // Error in insert
                return;
            }
            // The summary request is sent only after a successful ping, so the two calls always
            // run in this order.
            SetupRequest r = new SetupRequest("server-summary-manual");
            r.AddRequiredField("summary");
            DisplayCommunicationInProgress(true);
            progReq.SendProgressRequest(r.GetData(), true, new clsRequest.RequestCallback(this.GetSummaryCallBackFunc), strSessionID, "", Wizard);
        }
        void GetSummaryCallBackFunc(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState myResponse = clsProgressRequest.CheckResponse(strResponse);
            if (myResponse != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                // Error in insert
                return;
            }
            ((StepSummary)Wizard.GetStep("StepSummary")).GetSummaryResponse = strResponse;
            // StepSummary gets the raw summary response and this step as its previous step, so
            // going back from the summary returns here. base.OnNext runs last, after both are set.
            Wizard.GetStep("StepSummary").PreviousStep = this.Name;
            base.OnNext();
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only a true disposing call releases the designer container; the base class is always
            // disposed.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Controls

        private com.precise.shared.BaseControls.PreciseCombo I3ComboFlavor;
        private com.precise.shared.BaseControls.PreciseLabel label3;
        private com.precise.shared.BaseControls.PreciseTextBox I3EditDir;
        private com.precise.shared.BaseControls.PreciseButton I3BtnDir;
        private com.precise.shared.BaseControls.PreciseLabel labelD;
        private com.precise.shared.BaseControls.PreciseLabel LblTextD;
        private com.precise.shared.BaseControls.PreciseLabel labelC;
        private com.precise.shared.BaseControls.PreciseLabel LblTextC;
        private com.precise.shared.BaseControls.PreciseLabel labelB;
        private com.precise.shared.BaseControls.PreciseButton I3BtnSaveFiles;
        private com.precise.shared.BaseControls.PreciseLabel LblDirectory;
        private com.precise.shared.BaseControls.PreciseLabel LblTextB;
        private com.precise.shared.BaseControls.PreciseLabel labelE;
        private com.precise.shared.BaseControls.PreciseTextBox txtSecuredPassword;
        private com.precise.shared.BaseControls.PreciseLabel LblTextA;
        private com.precise.shared.BaseControls.PreciseLabel labelA;
        private com.precise.shared.BaseControls.PreciseLabel LblTextE;
        private com.precise.shared.BaseControls.PreciseLabel LblTextF;
        private com.precise.shared.BaseControls.PreciseLabel labelF;
        private com.precise.shared.BaseControls.PreciseLabel LblTextG;
        private com.precise.shared.BaseControls.PreciseLabel labelG;
        private com.precise.shared.BaseControls.PreciseLabel lblPass;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Generated Code

        /// <summary>
        /// Designer layout: the password box takes up to 8 characters masked with '*', and Save
        /// starts disabled. Each SetChildIndex(…, 0) moves that control to the front, so the one
        /// set last ends up frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepAgentUnix));
            this.I3ComboFlavor = new com.precise.shared.BaseControls.PreciseCombo();
            this.label3 = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3EditDir = new com.precise.shared.BaseControls.PreciseTextBox();
            this.I3BtnDir = new com.precise.shared.BaseControls.PreciseButton();
            this.labelD = new com.precise.shared.BaseControls.PreciseLabel();
            this.LblTextD = new com.precise.shared.BaseControls.PreciseLabel();
            this.labelC = new com.precise.shared.BaseControls.PreciseLabel();
            this.LblTextC = new com.precise.shared.BaseControls.PreciseLabel();
            this.labelB = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3BtnSaveFiles = new com.precise.shared.BaseControls.PreciseButton();
            this.LblDirectory = new com.precise.shared.BaseControls.PreciseLabel();
            this.LblTextB = new com.precise.shared.BaseControls.PreciseLabel();
            this.labelE = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtSecuredPassword = new com.precise.shared.BaseControls.PreciseTextBox();
            this.LblTextA = new com.precise.shared.BaseControls.PreciseLabel();
            this.labelA = new com.precise.shared.BaseControls.PreciseLabel();
            this.LblTextE = new com.precise.shared.BaseControls.PreciseLabel();
            this.LblTextF = new com.precise.shared.BaseControls.PreciseLabel();
            this.labelF = new com.precise.shared.BaseControls.PreciseLabel();
            this.LblTextG = new com.precise.shared.BaseControls.PreciseLabel();
            this.labelG = new com.precise.shared.BaseControls.PreciseLabel();
            this.lblPass = new com.precise.shared.BaseControls.PreciseLabel();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Location = new System.Drawing.Point(20, 18);
            // 
            // I3ComboFlavor
            // 
            this.I3ComboFlavor.BackColor = System.Drawing.Color.Transparent;
            this.I3ComboFlavor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.I3ComboFlavor.DroppedDown = false;
            this.I3ComboFlavor.Location = new System.Drawing.Point(200, 143);
            this.I3ComboFlavor.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3ComboFlavor.Name = "I3ComboFlavor";
            this.I3ComboFlavor.SelectedIndex = -1;
            this.I3ComboFlavor.Size = new System.Drawing.Size(247, 18);
            this.I3ComboFlavor.TabIndex = 3;
            this.I3ComboFlavor.Value = "";
            this.I3ComboFlavor.SelectedIndexChanged += new System.EventHandler(this.I3ComboFlavor_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.DoGotFocus = false;
            this.label3.DrawBorder = false;
            this.label3.EnableChangeColor = false;
            this.label3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label3.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))); this.label3.Location = new System.Drawing.Point(38, 143);
            this.label3.Name = "label3";
            this.label3.ShowFocus = true;
            this.label3.Size = new System.Drawing.Size(159, 16);
            this.label3.TabIndex = 23;
            this.label3.TabStop = false;
            this.label3.Text = "~AS29";
            // 
            // I3EditDir
            // 
            this.I3EditDir.BackColor = System.Drawing.Color.White;
            this.I3EditDir.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditDir.DoGotFocus = false;
            this.I3EditDir.DrawBorder = true;
            this.I3EditDir.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditDir.ForeColor = System.Drawing.Color.White;
            this.I3EditDir.Location = new System.Drawing.Point(200, 118);
            this.I3EditDir.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.I3EditDir.MaxLength = 32767;
            this.I3EditDir.Name = "I3EditDir";
            this.I3EditDir.PasswordChar = '\0';
            this.I3EditDir.SelectionLength = 0;
            this.I3EditDir.SelectionStart = 0;
            this.I3EditDir.Size = new System.Drawing.Size(215, 18);
            this.I3EditDir.TabIndex = 1;
            this.I3EditDir.TextChanged += new System.EventHandler(this.I3EditDir_TextChanged);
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
            this.I3BtnDir.Location = new System.Drawing.Point(422, 118);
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
            this.labelD.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelD.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.labelD.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.labelD.Location = new System.Drawing.Point(19, 218);
            this.labelD.Name = "labelD";
            this.labelD.ShowFocus = true;
            this.labelD.Size = new System.Drawing.Size(19, 15);
            this.labelD.TabIndex = 20;
            this.labelD.TabStop = false;
            this.labelD.Text = "D";
            // 
            // LblTextD
            // 
            this.LblTextD.DoGotFocus = false;
            this.LblTextD.DrawBorder = false;
            this.LblTextD.EnableChangeColor = false;
            this.LblTextD.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblTextD.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.LblTextD.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.LblTextD.Location = new System.Drawing.Point(38, 218);
            this.LblTextD.Margin = new System.Windows.Forms.Padding(0);
            this.LblTextD.Name = "LblTextD";
            this.LblTextD.ShowFocus = true;
            this.LblTextD.Size = new System.Drawing.Size(409, 75);
            this.LblTextD.TabIndex = 19;
            this.LblTextD.TabStop = false;
            this.LblTextD.Text = "~AS31";
            // 
            // labelC
            // 
            this.labelC.DoGotFocus = false;
            this.labelC.DrawBorder = false;
            this.labelC.EnableChangeColor = false;
            this.labelC.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelC.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.labelC.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.labelC.Location = new System.Drawing.Point(19, 193);
            this.labelC.Name = "labelC";
            this.labelC.ShowFocus = true;
            this.labelC.Size = new System.Drawing.Size(19, 15);
            this.labelC.TabIndex = 18;
            this.labelC.TabStop = false;
            this.labelC.Text = "C";
            // 
            // LblTextC
            // 
            this.LblTextC.DoGotFocus = false;
            this.LblTextC.DrawBorder = false;
            this.LblTextC.EnableChangeColor = false;
            this.LblTextC.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblTextC.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.LblTextC.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.LblTextC.Location = new System.Drawing.Point(38, 193);
            this.LblTextC.Name = "LblTextC";
            this.LblTextC.ShowFocus = true;
            this.LblTextC.Size = new System.Drawing.Size(409, 15);
            this.LblTextC.TabIndex = 17;
            this.LblTextC.TabStop = false;
            this.LblTextC.Text = "~AS30";
            // 
            // labelB
            // 
            this.labelB.DoGotFocus = false;
            this.labelB.DrawBorder = false;
            this.labelB.EnableChangeColor = false;
            this.labelB.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelB.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.labelB.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.labelB.Location = new System.Drawing.Point(19, 81);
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
            this.I3BtnSaveFiles.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.I3BtnSaveFiles.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3BtnSaveFiles.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.I3BtnSaveFiles.Location = new System.Drawing.Point(366, 168);
            this.I3BtnSaveFiles.Margin = new System.Windows.Forms.Padding(0);
            this.I3BtnSaveFiles.Name = "I3BtnSaveFiles";
            this.I3BtnSaveFiles.Size = new System.Drawing.Size(81, 18);
            this.I3BtnSaveFiles.TabIndex = 4;
            this.I3BtnSaveFiles.Text = "~AS33";
            this.I3BtnSaveFiles.UseVisualStyleBackColor = false;
            this.I3BtnSaveFiles.Click += new System.EventHandler(this.I3BtnSaveFiles_Click);
            // 
            // LblDirectory
            // 
            this.LblDirectory.DoGotFocus = false;
            this.LblDirectory.DrawBorder = false;
            this.LblDirectory.EnableChangeColor = false;
            this.LblDirectory.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblDirectory.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblDirectory.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblDirectory.Location = new System.Drawing.Point(38, 118);
            this.LblDirectory.Name = "LblDirectory";
            this.LblDirectory.ShowFocus = true;
            this.LblDirectory.Size = new System.Drawing.Size(159, 14);
            this.LblDirectory.TabIndex = 14;
            this.LblDirectory.TabStop = false;
            this.LblDirectory.Text = "~AS28";
            // 
            // LblTextB
            // 
            this.LblTextB.DoGotFocus = false;
            this.LblTextB.DrawBorder = false;
            this.LblTextB.EnableChangeColor = false;
            this.LblTextB.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblTextB.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.LblTextB.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.LblTextB.Location = new System.Drawing.Point(38, 81);
            this.LblTextB.Name = "LblTextB";
            this.LblTextB.ShowFocus = true;
            this.LblTextB.Size = new System.Drawing.Size(409, 30);
            this.LblTextB.TabIndex = 13;
            this.LblTextB.TabStop = false;
            this.LblTextB.Text = "~AS27";
            // 
            // labelE
            // 
            this.labelE.DoGotFocus = false;
            this.labelE.DrawBorder = false;
            this.labelE.EnableChangeColor = false;
            this.labelE.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelE.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.labelE.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.labelE.Location = new System.Drawing.Point(19, 296);
            this.labelE.Name = "labelE";
            this.labelE.ShowFocus = true;
            this.labelE.Size = new System.Drawing.Size(19, 15);
            this.labelE.TabIndex = 26;
            this.labelE.TabStop = false;
            this.labelE.Text = "E";
            // 
            // txtSecuredPassword
            // 
            this.txtSecuredPassword.BackColor = System.Drawing.Color.White;
            this.txtSecuredPassword.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtSecuredPassword.DoGotFocus = false;
            this.txtSecuredPassword.DrawBorder = true;
            this.txtSecuredPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtSecuredPassword.ForeColor = System.Drawing.Color.White;
            this.txtSecuredPassword.Location = new System.Drawing.Point(200, 56);
            this.txtSecuredPassword.Margin = new System.Windows.Forms.Padding(0);
            this.txtSecuredPassword.MaxLength = 8;
            this.txtSecuredPassword.Name = "txtSecuredPassword";
            this.txtSecuredPassword.PasswordChar = '*';
            this.txtSecuredPassword.SelectionLength = 0;
            this.txtSecuredPassword.SelectionStart = 0;
            this.txtSecuredPassword.Size = new System.Drawing.Size(247, 18);
            this.txtSecuredPassword.TabIndex = 0;
            this.txtSecuredPassword.TextChanged += new System.EventHandler(this.txtSecuredPassword_TextChanged);
            // 
            // LblTextA
            // 
            this.LblTextA.DoGotFocus = false;
            this.LblTextA.DrawBorder = false;
            this.LblTextA.EnableChangeColor = false;
            this.LblTextA.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblTextA.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.LblTextA.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.LblTextA.Location = new System.Drawing.Point(38, 19);
            this.LblTextA.Margin = new System.Windows.Forms.Padding(0);
            this.LblTextA.Name = "LblTextA";
            this.LblTextA.ShowFocus = true;
            this.LblTextA.Size = new System.Drawing.Size(402, 30);
            this.LblTextA.TabIndex = 27;
            this.LblTextA.TabStop = false;
            this.LblTextA.Text = "~AS26";
            // 
            // labelA
            // 
            this.labelA.DoGotFocus = false;
            this.labelA.DrawBorder = false;
            this.labelA.EnableChangeColor = false;
            this.labelA.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelA.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.labelA.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.labelA.Location = new System.Drawing.Point(19, 19);
            this.labelA.Name = "labelA";
            this.labelA.ShowFocus = true;
            this.labelA.Size = new System.Drawing.Size(19, 15);
            this.labelA.TabIndex = 29;
            this.labelA.TabStop = false;
            this.labelA.Text = "A";
            // 
            // LblTextE
            // 
            this.LblTextE.DoGotFocus = false;
            this.LblTextE.DrawBorder = false;
            this.LblTextE.EnableChangeColor = false;
            this.LblTextE.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblTextE.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.LblTextE.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.LblTextE.Location = new System.Drawing.Point(38, 296);
            this.LblTextE.Margin = new System.Windows.Forms.Padding(0);
            this.LblTextE.Name = "LblTextE";
            this.LblTextE.ShowFocus = true;
            this.LblTextE.Size = new System.Drawing.Size(409, 15);
            this.LblTextE.TabIndex = 30;
            this.LblTextE.TabStop = false;
            this.LblTextE.Text = "~AS32";
            // 
            // LblTextF
            // 
            this.LblTextF.DoGotFocus = false;
            this.LblTextF.DrawBorder = false;
            this.LblTextF.EnableChangeColor = false;
            this.LblTextF.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblTextF.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.LblTextF.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.LblTextF.Location = new System.Drawing.Point(38, 321);
            this.LblTextF.Margin = new System.Windows.Forms.Padding(0);
            this.LblTextF.Name = "LblTextF";
            this.LblTextF.ShowFocus = true;
            this.LblTextF.Size = new System.Drawing.Size(409, 60);
            this.LblTextF.TabIndex = 32;
            this.LblTextF.TabStop = false;
            this.LblTextF.Text = "~AS35";
            // 
            // labelF
            // 
            this.labelF.DoGotFocus = false;
            this.labelF.DrawBorder = false;
            this.labelF.EnableChangeColor = false;
            this.labelF.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelF.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.labelF.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.labelF.Location = new System.Drawing.Point(19, 321);
            this.labelF.Name = "labelF";
            this.labelF.ShowFocus = true;
            this.labelF.Size = new System.Drawing.Size(19, 15);
            this.labelF.TabIndex = 31;
            this.labelF.TabStop = false;
            this.labelF.Text = "F";
            // 
            // LblTextG
            // 
            this.LblTextG.DoGotFocus = false;
            this.LblTextG.DrawBorder = false;
            this.LblTextG.EnableChangeColor = false;
            this.LblTextG.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblTextG.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.LblTextG.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.LblTextG.Location = new System.Drawing.Point(38, 388);
            this.LblTextG.Margin = new System.Windows.Forms.Padding(0);
            this.LblTextG.Name = "LblTextG";
            this.LblTextG.ShowFocus = true;
            this.LblTextG.Size = new System.Drawing.Size(409, 15);
            this.LblTextG.TabIndex = 34;
            this.LblTextG.TabStop = false;
            this.LblTextG.Text = "~AS36";
            // 
            // labelG
            // 
            this.labelG.DoGotFocus = false;
            this.labelG.DrawBorder = false;
            this.labelG.EnableChangeColor = false;
            this.labelG.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelG.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.labelG.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.labelG.Location = new System.Drawing.Point(19, 388);
            this.labelG.Name = "labelG";
            this.labelG.ShowFocus = true;
            this.labelG.Size = new System.Drawing.Size(19, 15);
            this.labelG.TabIndex = 33;
            this.labelG.TabStop = false;
            this.labelG.Text = "G";
            // 
            // lblPass
            // 
            this.lblPass.DoGotFocus = false;
            this.lblPass.DrawBorder = false;
            this.lblPass.EnableChangeColor = false;
            this.lblPass.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblPass.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblPass.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))); this.lblPass.Location = new System.Drawing.Point(38, 56);
            this.lblPass.Name = "lblPass";
            this.lblPass.ShowFocus = true;
            this.lblPass.Size = new System.Drawing.Size(159, 14);
            this.lblPass.TabIndex = 35;
            this.lblPass.TabStop = false;
            this.lblPass.Text = "~AS68";
            // 
            // StepAgentUnix
            // 
            this.Controls.Add(this.lblPass);
            this.Controls.Add(this.LblTextG);
            this.Controls.Add(this.labelG);
            this.Controls.Add(this.LblTextF);
            this.Controls.Add(this.labelF);
            this.Controls.Add(this.LblTextE);
            this.Controls.Add(this.labelA);
            this.Controls.Add(this.txtSecuredPassword);
            this.Controls.Add(this.LblTextA);
            this.Controls.Add(this.labelE);
            this.Controls.Add(this.I3ComboFlavor);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.I3EditDir);
            this.Controls.Add(this.I3BtnDir);
            this.Controls.Add(this.labelD);
            this.Controls.Add(this.LblTextD);
            this.Controls.Add(this.labelC);
            this.Controls.Add(this.LblTextC);
            this.Controls.Add(this.labelB);
            this.Controls.Add(this.I3BtnSaveFiles);
            this.Controls.Add(this.LblDirectory);
            this.Controls.Add(this.LblTextB);
            this.Name = STEP_NAME;
            this.StepDescription = "~ASSubTitle";
            this.StepTitle = "~ASInstall";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepAgentUnix_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.LblTextB, 0);
            this.Controls.SetChildIndex(this.LblDirectory, 0);
            this.Controls.SetChildIndex(this.I3BtnSaveFiles, 0);
            this.Controls.SetChildIndex(this.labelB, 0);
            this.Controls.SetChildIndex(this.LblTextC, 0);
            this.Controls.SetChildIndex(this.labelC, 0);
            this.Controls.SetChildIndex(this.LblTextD, 0);
            this.Controls.SetChildIndex(this.labelD, 0);
            this.Controls.SetChildIndex(this.I3BtnDir, 0);
            this.Controls.SetChildIndex(this.I3EditDir, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.I3ComboFlavor, 0);
            this.Controls.SetChildIndex(this.labelE, 0);
            this.Controls.SetChildIndex(this.LblTextA, 0);
            this.Controls.SetChildIndex(this.txtSecuredPassword, 0);
            this.Controls.SetChildIndex(this.labelA, 0);
            this.Controls.SetChildIndex(this.LblTextE, 0);
            this.Controls.SetChildIndex(this.labelF, 0);
            this.Controls.SetChildIndex(this.LblTextF, 0);
            this.Controls.SetChildIndex(this.labelG, 0);
            this.Controls.SetChildIndex(this.LblTextG, 0);
            this.Controls.SetChildIndex(this.lblPass, 0);
            this.ResumeLayout(false);
        }

        #endregion
    }
}

/*
 * Collects the schema user, its password (typed twice) and a tablespace data-file folder as one
 * wizard step, and copies them into InstallParameters when the step is saved. On each showing, the
 * step restores saved values and decides whether the folder browse button is usable. The browse
 * button opens a local, UNIX or remote Windows folder browser depending on where the database
 * server resolves and on credentials taken from StepOracle. Validation checks the fields, the
 * password match and, over the network, that the folder exists. The detection XML
 * (responseDiscoverInstanceDetails), the first-load user name (userDefaultValue) and the
 * m_tablespacesChanged latch are shared by the temp-tablespace and tablespace-grid logic.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Net;

using com.precise.shared.i3WizardFramework;
using com.precise.shared.utils;
using com.precise.shared.resource;
using com.precise.shared.BaseControls;
using com.precise.shared.I3BrowserDialog;


namespace com.precise.framework
{
    /// <summary>
    /// Wizard step placed between StepOracle and StepSummary; its behaviour is driven by the
    /// ShowingStep, ValidateStep and SaveDataStep handlers wired in InitializeComponent.
    /// </summary>
    public class StepOracleSchema : APM_BaseInteriorStep
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Used as the control Name, so SaveDataStep hands this value to StepSummary as its
        /// previous step.
        /// </summary>
        public const string STEP_NAME = "StepOracleSchema";
        private PreciseLabel LblPass;
        private PreciseTextBox I3EditPass;
        private PreciseLabel label1;
        public PreciseCombo I3ComboUser;
        private PreciseLabel LblUser;
        private PreciseLabel LblDir;
        private PreciseTextBox I3EditPassConfirm;
        private PreciseLabel label4;
        public PreciseTextBox I3EditDir;
        public PreciseButton BtnDir;
        /// <summary>
        /// Element names used to build the XPath lookups into the detection XML.
        /// </summary>
        private const string NODE_USER = "user";
        private const string NODE_DEFAULT_TEMP_TABLESPACE = "default-temp-tablespace";
        /// <summary>
        /// Set from outside; the next ShowingStep drops the detection data, user list and folder,
        /// then sets it back to false.
        /// </summary>
        public bool clearStep = false;
        /// <summary>
        /// Latches to true once the Advanced dialog leaves values that differ from the defaults;
        /// nothing in this class resets it, so later saves stop overwriting the tablespace
        /// settings.
        /// </summary>
        private bool m_tablespacesChanged = false;
        private PreciseButton BtnAdvanced;

        /// <summary>
        /// May be null after clearStep runs; both temp-tablespace lookups check for null before
        /// querying it.
        /// </summary>
        private XmlDocument responseDiscoverInstanceDetails; // obtendra el detalle sobre la instacia Oracle.
        private PreciseValidation m_validation;

        /// <summary>
        /// Recomputed on every browse click; decides whether any browser is opened at all.
        /// </summary>
        private bool openBrowseFromDetection;
        /// <summary>
        /// User name captured on the first load only; the default grid replaces this text with the
        /// user currently in the combo.
        /// </summary>
        private string userDefaultValue;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is null unless designer components were added, so the check avoids
            // disposing nothing.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepOracleSchema));
            this.LblPass = new PreciseLabel();
            this.I3EditPass = new PreciseTextBox();
            this.label1 = new PreciseLabel();
            this.I3ComboUser = new PreciseCombo();
            this.LblUser = new PreciseLabel();
            this.LblDir = new PreciseLabel();
            this.I3EditPassConfirm = new PreciseTextBox();
            this.label4 = new PreciseLabel();
            this.I3EditDir = new PreciseTextBox();
            this.BtnDir = new PreciseButton();
            this.BtnAdvanced = new PreciseButton();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Text = "~752";
            // 
            // LblPass
            // 
            this.LblPass.BackColor = System.Drawing.Color.Transparent;
            this.LblPass.DoGotFocus = false;
            this.LblPass.DrawBorder = false;
            this.LblPass.EnableChangeColor = false;
            this.LblPass.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblPass.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblPass.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblPass.Location = new System.Drawing.Point(19, 69);
            this.LblPass.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.LblPass.Name = "LblPass";
            this.LblPass.ShowFocus = true;
            this.LblPass.Size = new System.Drawing.Size(260, 20);
            this.LblPass.TabIndex = 3;
            this.LblPass.TabStop = false;
            this.LblPass.Text = "~710";
            // 
            // I3EditPass
            // 
            this.I3EditPass.BackColor = System.Drawing.Color.White;
            this.I3EditPass.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditPass.DoGotFocus = false;
            this.I3EditPass.DrawBorder = true;
            this.I3EditPass.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditPass.ForeColor = System.Drawing.Color.White;
            this.I3EditPass.Location = new System.Drawing.Point(300, 69);
            this.I3EditPass.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3EditPass.MaxLength = 32767;
            this.I3EditPass.Name = "I3EditPass";
            this.I3EditPass.PasswordChar = '\0';
            this.I3EditPass.SelectionLength = 0;
            this.I3EditPass.SelectionStart = 0;
            this.I3EditPass.Size = new System.Drawing.Size(325, 18);
            this.I3EditPass.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.DoGotFocus = false;
            this.label1.DrawBorder = false;
            this.label1.EnableChangeColor = false;
            this.label1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label1.Location = new System.Drawing.Point(19, 119);
            this.label1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 14);
            this.label1.Name = "label1";
            this.label1.ShowFocus = true;
            this.label1.Size = new System.Drawing.Size(606, 30);
            this.label1.TabIndex = 18;
            this.label1.TabStop = false;
            this.label1.Text = "~756";
            // 
            // I3ComboUser
            // 
            this.I3ComboUser.BackColor = System.Drawing.Color.Transparent;
            this.I3ComboUser.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.I3ComboUser.Location = new System.Drawing.Point(300, 44);
            this.I3ComboUser.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3ComboUser.Name = "I3ComboUser";
            this.I3ComboUser.SelectedIndex = -1;
            this.I3ComboUser.Size = new System.Drawing.Size(325, 18);
            this.I3ComboUser.TabIndex = 0;
            this.I3ComboUser.Value = "";
            this.I3ComboUser.SelectedIndexChanged += new System.EventHandler(this.I3ComboUser_SelectedIndexChanged);
            // 
            // LblUser
            // 
            this.LblUser.BackColor = System.Drawing.Color.Transparent;
            this.LblUser.DoGotFocus = false;
            this.LblUser.DrawBorder = false;
            this.LblUser.EnableChangeColor = false;
            this.LblUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblUser.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblUser.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblUser.Location = new System.Drawing.Point(19, 44);
            this.LblUser.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.LblUser.Name = "LblUser";
            this.LblUser.ShowFocus = true;
            this.LblUser.Size = new System.Drawing.Size(260, 20);
            this.LblUser.TabIndex = 25;
            this.LblUser.TabStop = false;
            this.LblUser.Text = "~709";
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
            this.LblDir.Location = new System.Drawing.Point(20, 159);
            this.LblDir.Margin = new System.Windows.Forms.Padding(0, 0, 6, 0);
            this.LblDir.Name = "LblDir";
            this.LblDir.ShowFocus = true;
            this.LblDir.Size = new System.Drawing.Size(259, 18);
            this.LblDir.TabIndex = 32;
            this.LblDir.TabStop = false;
            this.LblDir.Text = "~767";
            // 
            // I3EditPassConfirm
            // 
            this.I3EditPassConfirm.BackColor = System.Drawing.Color.White;
            this.I3EditPassConfirm.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditPassConfirm.DoGotFocus = false;
            this.I3EditPassConfirm.DrawBorder = true;
            this.I3EditPassConfirm.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditPassConfirm.ForeColor = System.Drawing.Color.White;
            this.I3EditPassConfirm.Location = new System.Drawing.Point(300, 94);
            this.I3EditPassConfirm.Margin = new System.Windows.Forms.Padding(0, 0, 0, 24);
            this.I3EditPassConfirm.MaxLength = 32767;
            this.I3EditPassConfirm.Name = "I3EditPassConfirm";
            this.I3EditPassConfirm.PasswordChar = '\0';
            this.I3EditPassConfirm.SelectionLength = 0;
            this.I3EditPassConfirm.SelectionStart = 0;
            this.I3EditPassConfirm.Size = new System.Drawing.Size(325, 18);
            this.I3EditPassConfirm.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.DoGotFocus = false;
            this.label4.DrawBorder = false;
            this.label4.EnableChangeColor = false;
            this.label4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label4.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label4.Location = new System.Drawing.Point(19, 94);
            this.label4.Margin = new System.Windows.Forms.Padding(0, 0, 6, 24);
            this.label4.Name = "label4";
            this.label4.ShowFocus = true;
            this.label4.Size = new System.Drawing.Size(260, 20);
            this.label4.TabIndex = 34;
            this.label4.TabStop = false;
            this.label4.Text = "~755";
            // 
            // I3EditDir
            // 
            this.I3EditDir.BackColor = System.Drawing.Color.White;
            this.I3EditDir.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditDir.DoGotFocus = false;
            this.I3EditDir.DrawBorder = true;
            this.I3EditDir.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditDir.ForeColor = System.Drawing.Color.White;
            this.I3EditDir.Location = new System.Drawing.Point(300, 159);
            this.I3EditDir.Margin = new System.Windows.Forms.Padding(0, 0, 6, 0);
            this.I3EditDir.MaxLength = 32767;
            this.I3EditDir.Name = "I3EditDir";
            this.I3EditDir.PasswordChar = '\0';
            this.I3EditDir.SelectionLength = 0;
            this.I3EditDir.SelectionStart = 0;
            this.I3EditDir.Size = new System.Drawing.Size(296, 18);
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
            this.BtnDir.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.BtnDir.Location = new System.Drawing.Point(600, 159);
            this.BtnDir.Margin = new System.Windows.Forms.Padding(0);
            this.BtnDir.Name = "BtnDir";
            this.BtnDir.Size = new System.Drawing.Size(22, 18);
            this.BtnDir.TabIndex = 8;
            this.BtnDir.Text = "...";
            this.BtnDir.UseVisualStyleBackColor = false;
            this.BtnDir.Click += new System.EventHandler(this.BtnDir_Click);
            // 
            // BtnAdvanced
            // 
            this.BtnAdvanced.AllowResize = false;
            this.BtnAdvanced.BackColor = System.Drawing.Color.Transparent;
            this.BtnAdvanced.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("BtnAdvanced.BackgroundImage")));
            this.BtnAdvanced.FlatAppearance.BorderSize = 0;
            this.BtnAdvanced.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnAdvanced.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.BtnAdvanced.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.BtnAdvanced.Location = new System.Drawing.Point(544, 216);
            this.BtnAdvanced.Margin = new System.Windows.Forms.Padding(0);
            this.BtnAdvanced.Name = "BtnAdvanced";
            this.BtnAdvanced.Size = new System.Drawing.Size(81, 18);
            this.BtnAdvanced.TabIndex = 39;
            this.BtnAdvanced.Text = "~Advanced";
            this.BtnAdvanced.UseVisualStyleBackColor = false;
            this.BtnAdvanced.Click += new System.EventHandler(this.BtnAdvanced_Click);
            // 
            // StepOracleSchema
            // 
            this.Controls.Add(this.BtnAdvanced);
            this.Controls.Add(this.I3EditDir);
            this.Controls.Add(this.BtnDir);
            this.Controls.Add(this.I3EditPassConfirm);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.LblDir);
            this.Controls.Add(this.I3ComboUser);
            this.Controls.Add(this.LblUser);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.I3EditPass);
            this.Controls.Add(this.LblPass);
            this.Name = STEP_NAME;
            this.NextStep = "StepSummary";
            this.PreviousStep = "StepOracle";
            this.StepDescription = "~SqlTitle";
            this.SaveDataStep += new System.EventHandler(this.StepOracleSchema_SaveDataStep);
            this.ValidateStep += new System.ComponentModel.CancelEventHandler(this.StepOracleSchema_ValidateStep);
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepOracleSchema_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.LblPass, 0);
            this.Controls.SetChildIndex(this.I3EditPass, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.LblUser, 0);
            this.Controls.SetChildIndex(this.I3ComboUser, 0);
            this.Controls.SetChildIndex(this.LblDir, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.I3EditPassConfirm, 0);
            this.Controls.SetChildIndex(this.BtnDir, 0);
            this.Controls.SetChildIndex(this.I3EditDir, 0);
            this.Controls.SetChildIndex(this.BtnAdvanced, 0);
            this.ResumeLayout(false);

        }
        #endregion

        //---------------------------------------------------------------------

        public StepOracleSchema(APM_BaseWizard myWizard)
            : base (myWizard)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Runs after InitializeComponent, so every control that the designer created already
            // exists.
            StepTitle = Wizard.Text;

            // Translates the texts of the controls the designer just created.
            com.precise.shared.resource.clsResource.TranslateControls(this.Controls);

			// The designer leaves PasswordChar as '\0' (no masking); both password boxes are
			// masked here instead.
			I3EditPass.PasswordChar = '*';
			I3EditPassConfirm.PasswordChar = '*';

			// Starts as an empty document, so XPath lookups return null until detection data is
			// assigned.
			responseDiscoverInstanceDetails = new XmlDocument();
            
            // The registered controls are all checked by the single Validate() call in
            // ValidateStep.
            m_validation = new PreciseValidation();
            m_validation.SetControl(I3EditDir);
            m_validation.SetControl(I3EditPass);
            m_validation.SetControl(I3EditPassConfirm);
            m_validation.SetControl(I3ComboUser);
            // Accepts 1 to 19 characters: a letter or digit first, then letters, digits, $, # or
            // _. "PW_1" matches; "_PW" does not.
            I3ComboUser.SetMaskRegularExpression("^[A-Za-z0-9][A-Za-z0-9$#_]{0,18}$");

        }
        /// <summary>
        /// Assigned by other steps with detection results; ShowingStep also sets it to null when
        /// clearStep is set.
        /// </summary>
        public XmlDocument ResponseDiscoverInstanceDetails
        {
            get
            {
                return responseDiscoverInstanceDetails;
            }
            set
            {
                responseDiscoverInstanceDetails = value;
            }
        }

        /// <summary>
        /// A browser is offered only when the database server is the framework server or StepOracle
        /// ran detection; the first DNS address of this host is then compared with the server's to
        /// pick a local or remote browser.
        /// </summary>
        private void BtnDir_Click(object sender, EventArgs e)
        {
            openBrowseFromDetection = false;
            string PWdbServer = InstallParameters.PwOracleServer;
            if (PWdbServer == InstallParameters.FwServerName)
            {
                openBrowseFromDetection = true;
            }
            else
            {
                if (((StepOracle)((APM_Wizard)Wizard).GetStep("StepOracle")).PerformDetectionFromWizard)
                {
                    openBrowseFromDetection = true;
                }
            }

            if (openBrowseFromDetection)
            {
                // Only the first entry of each address list takes part in the comparison below.
                IPAddress[] localhostAddresses = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
                IPAddress[] remoteAddresses = Dns.GetHostEntry(PWdbServer).AddressList;

                if (localhostAddresses[0].ToString().Equals(remoteAddresses[0].ToString()))
                {
                    LocalBrowse(false);
                }
                else
                {
                    serverParams serverParams = new serverParams();
                    getServerDetailsFromDetection(serverParams);
                    if ((serverParams.serverUser != null) 
                        && !serverParams.useCurrentCredentials 
                        && (serverParams.manualInstall || serverParams.serverUser.Equals("") || serverParams.serverPassword.Equals("")))
                    {
                    }
                    else if (serverParams.os.Equals("UNIX"))
                    {
                        // os is "UNIX" whenever StepOracle reported a non-Windows OS type.
                        UnixBrowse(PWdbServer, serverParams);
                    }
                    else
                    {
                        WinRemoteBrowse(PWdbServer, serverParams);
                    }
                }
            }
       }

        /// <summary>
        /// Picks the temp tablespace for the chosen user: a detected default-temp-tablespace if the
        /// detection XML lists one for that user, otherwise the fixed default name. A later save
        /// can still replace this through updateTablespacesValues.
        /// </summary>
        private void I3ComboUser_SelectedIndexChanged(object sender, EventArgs e)
        {
           if (I3ComboUser.Text.Equals(""))
           {
               InstallParameters.PwOracleTempTablespaceName = "PRECISE_PMDB_TMP";
           }
          else
          {
              if (responseDiscoverInstanceDetails != null)
              {
                    // For combo text "PW" this yields
                    // //responses/response/user/detected/rowset/row[user='PW'].
                    string xpath = "//responses/response/" + NODE_USER + "/" + "detected/rowset/row" + "[" + NODE_USER + "='" + I3ComboUser.Text + "']";
                    XmlNode oracleUserNode = responseDiscoverInstanceDetails.SelectSingleNode(xpath);
                    if (oracleUserNode != null)
                    {
                        if (oracleUserNode.SelectSingleNode(NODE_DEFAULT_TEMP_TABLESPACE) != null)
                        {
                            InstallParameters.PwOracleTempTablespaceName = oracleUserNode.SelectSingleNode(NODE_DEFAULT_TEMP_TABLESPACE).InnerText;
                            // Returning here skips the fixed fallback below.
                            return;
                        }
                    }

                }
                InstallParameters.PwOracleTempTablespaceName = "PRECISE_PMDB_TMP";
          }
        }
        /// <summary>
        /// Checks run in order and the first failure cancels the step, so the network folder check
        /// runs only when the fields are valid and both passwords match.
        /// </summary>
        private void StepOracleSchema_ValidateStep(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!m_validation.Validate())
            {
                e.Cancel = true;
            }
            else if (I3EditPass.Text != I3EditPassConfirm.Text) 
            {
                ((APM_Wizard)this.Wizard).ShowErrorMsg(clsResource.GetText("FWmessage10"));
                I3EditPassConfirm.Focus();
                e.Cancel = true;
            }
            else if (!checkFolderExits())
            {
                ((APM_Wizard)this.Wizard).ShowErrorMsg(clsResource.GetText("FWmessageVerifyDataFilesFolderExist"));
                I3EditDir.Focus();
                e.Cancel = true;
            }
       }

        /// <summary>
        /// True when either the schema or the whole installation is set to manual.
        /// </summary>
        private bool isManual()
        {
            if (InstallParameters.PwManualSchema)
            {
                return true;
            }
            else if (InstallParameters.InstallationIsManual)
            {
                return true;
            }
            return false;
            
        }

        /// <summary>
        /// Returns true without contacting the server when browsing is disabled, when the path
        /// starts with "+", or for manual installs. Otherwise it asks the server whether the folder
        /// exists and returns true only when the answer reads "true".
        /// </summary>
        private bool checkFolderExits()
        {
             if (!BtnDir.Enabled || I3EditDir.Text.Substring(0, 1).Equals("+") || isManual())
             {
                  return true;
             }
             else
             {
                 string serverName = InstallParameters.PwOracleServer;
                 serverParams serverParams = new serverParams();
                
                 IPAddress[] localhostAddresses = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
                 IPAddress[] remoteAddresses = Dns.GetHostEntry(serverName).AddressList;

                 // When the first addresses match, the server is this host and is treated as
                 // Windows without asking StepOracle.
                 if (localhostAddresses[0].ToString().Equals(remoteAddresses[0].ToString()))
                 {
                     serverParams.os = "Windows";
                 }
                 else
                 {
                     getServerDetailsFromDetection(serverParams);                   
                 }

                 com.precise.shared.ad_installer_toolkit.OSType osType = com.precise.shared.ad_installer_toolkit.OSType.Windows;
                 if (serverParams.os.Equals("UNIX"))
                 {
                     osType = com.precise.shared.ad_installer_toolkit.OSType.Unix;
                 }

                 // The progress display is shown around the blocking server call.
                 DisplayCommunicationInProgress(true);
                 XmlDocument responseVerifyFolderExist = com.precise.shared.ad_installer_toolkit.ADInstallerServices.verifyFolderExist(serverName, osType , serverParams.serverUser, serverParams.serverPassword, I3EditDir.Text);
                 DisplayCommunicationInProgress(false);


                if (responseVerifyFolderExist == null)
                {
                  return false;
                }
                // Selects a verify element nested inside another verify element, e.g.
                // <verify><verify>TRUE</verify></verify>; the comparison is case-insensitive, so
                // that returns true.
                XmlNode answer = responseVerifyFolderExist.SelectSingleNode("//verify/.//verify");
                if (answer== null)
                {
                    // A response without that element is logged at warning level and counts as the
                    // folder not existing.
                    com.precise.shared.logger.clsLogger.log("Error return fromIn function verifyFolderExist for Unix. (" + serverName + " , " + serverParams.serverUser + ") Details:\n" + responseVerifyFolderExist.InnerText, com.precise.shared.logger.clsLogger.LogLevels.Warning);
                    return false;
                }
                else
                {

                    return answer.InnerText.Equals("true", StringComparison.InvariantCultureIgnoreCase);
                }
            }
        }
        
        /// <summary>
        /// Runs every time the step is shown: marks the left bar, focuses the user box, applies
        /// clearStep and ReloadStep, then re-evaluates the browse button.
        /// </summary>
        private void StepOracleSchema_ShowingStep(object sender, com.precise.shared.i3WizardFramework.ShowStepEventArgs e)
        {
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PMDB_PROPERTIES);

            I3ComboUser.Focus();

            if (clearStep)
            {
                // se usa cuando se cambia de detection este dato
                ResponseDiscoverInstanceDetails = null;

                // The folder is cleared too, so a path that belongs to the previous server is not
                // kept.
                I3ComboUser.Items.Clear();
                I3EditDir.Text = "";
                clearStep = false;
            }

            // Copies saved values into the controls; the password goes into both boxes so the
            // match check in ValidateStep passes.
            if (ReloadStep == true)
            {
                I3ComboUser.Text = InstallParameters.PwOracleI3User;
                I3EditPass.Text = InstallParameters.PwOracleI3Password;
                I3EditPassConfirm.Text = InstallParameters.PwOracleI3Password;
                // Only the first load records the user name, so later reloads keep the original
                // name that the grid replacement looks for.
                if (FirstLoadStep)
                {
                    userDefaultValue = InstallParameters.PwOracleI3User;
                }
                // A blank saved folder leaves whatever the box already holds.
                if (!InstallParameters.PwOracleTablespacesFolder.Trim().Equals(""))
                {
                    I3EditDir.Text = InstallParameters.PwOracleTablespacesFolder;
                }
                FirstLoadStep = false;
                ReloadStep = false;
            }

            // Re-evaluated on every showing because the server and detection settings in
            // StepOracle can change between visits.
            checkEnableBtnDir();
        }

        /// <summary>
        /// Writes the control values into InstallParameters and refreshes the tablespace defaults
        /// for the current user.
        /// </summary>
        private void StepOracleSchema_SaveDataStep(object sender, System.EventArgs e)
        {
            InstallParameters.PwOracleI3User = I3ComboUser.Text;
            InstallParameters.PwOracleI3Password = I3EditPass.Text;
            InstallParameters.PwOracleTablespacesFolder = I3EditDir.Text;
            // Does nothing once the Advanced dialog has changed the tablespace values.
            updateTablespacesValues();

            //Se actualiza el valor del paso anterior a summary
            Wizard.GetStep("StepSummary").PreviousStep = this.Name;

        }

        /// <summary>
        /// Opens the browser on the local machine at the current folder; only an OK result replaces
        /// the folder text.
        /// </summary>
        private void LocalBrowse(bool setByDefault)
        {
            //Lanzamos el dialogo browser
            BrowserDialog fileBrowser = new BrowserDialog(Wizard);
            DisplayCommunicationInProgress(true);
            fileBrowser.ConnectToLocalWindow(I3EditDir.Text, false, false, false, "");
            DisplayCommunicationInProgress(false);

            fileBrowser.ShowDialog();
            if (fileBrowser.DialogResult == DialogResult.OK)
                I3EditDir.Text = fileBrowser.Result;
        }

        /// <summary>
        /// If the UNIX connection fails, no dialog is shown and the folder stays unchanged.
        /// </summary>
        private void UnixBrowse(string PWdbServer, serverParams serverParameters)
        {
            //Lanzamos el dialogo browser
            BrowserDialog fileBrowser = new BrowserDialog(Wizard);
            DisplayCommunicationInProgress(true);
            bool connected = fileBrowser.ConnectToUnix(PWdbServer, serverParameters.serverUser, serverParameters.serverPassword, I3EditDir.Text, false, "");
            DisplayCommunicationInProgress(false);

            if (!connected)
            {
                return;
            }

            fileBrowser.ShowDialog();
            if (fileBrowser.DialogResult == DialogResult.OK)
                I3EditDir.Text = fileBrowser.Result;
        }

        private void WinRemoteBrowse(string PWdbServer, serverParams serverParameters)
        {
            //Lanzamos el dialogo browser
            BrowserDialog fileBrowser = new BrowserDialog(Wizard);

            DisplayCommunicationInProgress(true);
            // Runs 99 times, pumping window messages between clsUtils.Sleep(1) calls so the
            // progress display shown above is drawn before the blocking connect call.
            for (int i=1; i<100; i++)
            {
                System.Windows.Forms.Application.DoEvents();
                clsUtils.Sleep(1);
            }

            fileBrowser.ConnectToRemoteWindow(PWdbServer, serverParameters.serverUser, serverParameters.serverPassword, I3EditDir.Text, false, "");
            DisplayCommunicationInProgress(false);
            fileBrowser.ShowDialog();
            if (fileBrowser.DialogResult == DialogResult.OK)
               I3EditDir.Text = fileBrowser.Result;
        }

        private void getServerDetails(serverParams serverParameters)
        {
            serverParameters.os = InstallParameters.FwServerType;

            if (serverParameters.os.Equals("UNIX"))
            {
                if (InstallParameters.InstallationIsManual)
                {
                    serverParameters.manualInstall = true;
                    serverParameters.serverUser = "";
                    serverParameters.serverPassword = ""; 
                }
                else
                {
                    serverParameters.manualInstall = false;
                    serverParameters.serverUser = InstallParameters.InstallationUser;
                    serverParameters.serverPassword = InstallParameters.InstallationPassword;
                }
                serverParameters.useCurrentCredentials = false;
            }
            else
            {
                if (InstallParameters.InstallationIsManual)
                {
                    serverParameters.manualInstall = true;
                    serverParameters.useCurrentCredentials = false;
                    serverParameters.serverUser = "";
                    serverParameters.serverPassword = "";
                }
                else
                {
                    serverParameters.manualInstall = false;
                    if (InstallParameters.InstallationCurrentCredentialsIsUsed)
                    {
                        serverParameters.useCurrentCredentials = true;
                        // A null user marks current-credential use; the checks in
                        // checkEnableBtnDir and BtnDir_Click never disable browsing for it.
                        serverParameters.serverUser = null;
                        serverParameters.serverPassword = "";
                    }
                    else
                    {
                        serverParameters.useCurrentCredentials = false;
                        string serverUser = InstallParameters.InstallationUser;
                        serverParameters.serverPassword = InstallParameters.InstallationPassword;
                        string domainName = InstallParameters.InstallationDomain;

                        // For domain "DOM" and user "inst" this gives "DOM\inst".
                        serverParameters.serverUser = domainName + "\\" + serverUser;
                    }
                }
            }
        }

        /// <summary>
        /// For a remote database server, the button follows whether StepOracle ran detection. For
        /// the local server, it is disabled when a non-null user is set and current credentials are
        /// not used, and either the install is manual or the user or password is empty.
        /// </summary>
        private void checkEnableBtnDir()
        {
            // se habilita si es remoto y se ha llamado al detection
            string PWdbServer = InstallParameters.PwOracleServer;

            if (!PWdbServer.Equals(InstallParameters.FwServerName))
            {
                if (((StepOracle)((APM_Wizard)Wizard).GetStep("StepOracle")).PerformDetectionFromWizard)
                {
                    BtnDir.Enabled=true;
                }
                else
                {
                    BtnDir.Enabled=false;
                }
            }
            else
            {
                serverParams serverParams = new serverParams();
                getServerDetails(serverParams);
                 // Trace: Windows with current credentials gives a null user, so the button is
                 // enabled; a manual UNIX install gives user "", so it is disabled.
                 if ((serverParams.serverUser != null)
                         && !serverParams.useCurrentCredentials
                         && (serverParams.manualInstall || serverParams.serverUser.Equals("") || serverParams.serverPassword.Equals("")))
                 {
                    BtnDir.Enabled = false;
                 }
                 else
                 {
                     BtnDir.Enabled = true;
                 }
            }

        }

   /// <summary>
   /// Fills serverParams from the credentials StepOracle holds; manualInstall is always false here.
   /// </summary>
   private void getServerDetailsFromDetection(serverParams serverParameters)
        {
            
           string wdServer = "";
           string wdServerUser = "";
           string wdServerPassword = "";
           com.precise.shared.ad_installer_toolkit.OSType osType = com.precise.shared.ad_installer_toolkit.OSType.Windows;
            ((StepOracle)((APM_Wizard)Wizard).GetStep("StepOracle")).SetParametersFromCredentialsWizard(ref wdServer, ref osType, ref wdServerUser, ref wdServerPassword);

            serverParameters.manualInstall = false;
            if (osType.Equals(com.precise.shared.ad_installer_toolkit.OSType.Windows))
            {
                serverParameters.os = "Windows";
                // Current credentials are assumed only on Windows when StepOracle returns both
                // user and password as null.
                serverParameters.useCurrentCredentials = (wdServerUser == null) && (wdServerPassword == null);   
            }
            else
            {
                serverParameters.os = "UNIX";
                serverParameters.useCurrentCredentials = false;
            }
            serverParameters.serverUser = wdServerUser;
            serverParameters.serverPassword = wdServerPassword;

        }

        /// <summary>
        /// Fills the defaults first (unless they are already changed) so the dialog opens with
        /// them, shows the dialog modally and centred, then compares the results with the defaults
        /// to decide whether to latch m_tablespacesChanged.
        /// </summary>
        private void BtnAdvanced_Click(object sender, EventArgs e)
        {
            updateTablespacesValues();
            FrmPwAdvancedOracle_tablespaces advancedForm = new FrmPwAdvancedOracle_tablespaces(this);
            advancedForm.StartPosition = FormStartPosition.Manual;
            advancedForm.Location = Locator.Center(this.Wizard, advancedForm);
            advancedForm.ShowDialog();
            advancedForm.Dispose();


            // This literal must match the one in updateTablespacesValues character for character;
            // otherwise an unchanged grid would still set the latch.
            if (InstallParameters.PwOracleTablespacesGrid != 
                ("##ROW##$$COLUMN$$PRECISE_PMDB_TAB_LARGE$$COLUMN$$64$$COLUMN$$512$$COLUMN$$2048"+
                    "##ROW##$$COLUMN$$PRECISE_PMDB_TAB_MEDIUM$$COLUMN$$64$$COLUMN$$512$$COLUMN$$512"+
                    "##ROW##$$COLUMN$$PRECISE_PMDB_TAB_SMALL$$COLUMN$$64$$COLUMN$$512$$COLUMN$$256"+
                    "##ROW##$$COLUMN$$PRECISE_PMDB_TAB_STS$$COLUMN$$32$$COLUMN$$1024$$COLUMN$$256"+
                    "##ROW##$$COLUMN$$PRECISE_PMDB_IND_LARGE$$COLUMN$$64$$COLUMN$$512$$COLUMN$$1024"+
                    "##ROW##$$COLUMN$$PRECISE_PMDB_IND_MEDIUM$$COLUMN$$64$$COLUMN$$512$$COLUMN$$256"+
                    "##ROW##$$COLUMN$$PRECISE_PMDB_IND_SMALL$$COLUMN$$64$$COLUMN$$512$$COLUMN$$80"+
                    "##ROW##$$COLUMN$$PRECISE_PMDB_TAB_INFRA$$COLUMN$$64$$COLUMN$$512$$COLUMN$$80").Replace(userDefaultValue, I3ComboUser.Text))
            {
                m_tablespacesChanged = true;
            }


            string defaultTempName = defaultTempTablespaceName();
            if (InstallParameters.PwOracleTempTablespaceName != defaultTempName)
            {
                m_tablespacesChanged = true;
            }

            // The expected file is the temp name plus ".dbf"; for default name "PW_TMP" it is
            // "PW_TMP.dbf".
            if (InstallParameters.PwOracleTempTablespaceFile != (defaultTempName + ".dbf"))
            {
                m_tablespacesChanged = true;
            }

        }

        /// <summary>
        /// Writes the default tablespace grid, temp tablespace name and temp file name, unless
        /// m_tablespacesChanged is set. The grid is one string of eight rows, each starting with
        /// "##ROW##" and split into cells by "$$COLUMN$$". Every substring equal to
        /// userDefaultValue is replaced with the current combo text.
        /// </summary>
        private void updateTablespacesValues()
        {
            if (m_tablespacesChanged)
            {
                return;
            }

            //Grid de ID y tamaños de tablespace en INLINE
            InstallParameters.PwOracleTablespacesGrid =
            ("##ROW##$$COLUMN$$PRECISE_PMDB_TAB_LARGE$$COLUMN$$64$$COLUMN$$512$$COLUMN$$2048" +
            "##ROW##$$COLUMN$$PRECISE_PMDB_TAB_MEDIUM$$COLUMN$$64$$COLUMN$$512$$COLUMN$$512" +
            "##ROW##$$COLUMN$$PRECISE_PMDB_TAB_SMALL$$COLUMN$$64$$COLUMN$$512$$COLUMN$$256" +
            "##ROW##$$COLUMN$$PRECISE_PMDB_TAB_STS$$COLUMN$$32$$COLUMN$$1024$$COLUMN$$256" +
            "##ROW##$$COLUMN$$PRECISE_PMDB_IND_LARGE$$COLUMN$$64$$COLUMN$$512$$COLUMN$$1024" +
            "##ROW##$$COLUMN$$PRECISE_PMDB_IND_MEDIUM$$COLUMN$$64$$COLUMN$$512$$COLUMN$$256" +
            "##ROW##$$COLUMN$$PRECISE_PMDB_IND_SMALL$$COLUMN$$64$$COLUMN$$512$$COLUMN$$80" +
            "##ROW##$$COLUMN$$PRECISE_PMDB_TAB_INFRA$$COLUMN$$64$$COLUMN$$512$$COLUMN$$80").Replace(userDefaultValue, I3ComboUser.Text);

            // This overrides any name that I3ComboUser_SelectedIndexChanged chose; the file name
            // is derived after it, so both stay consistent.
            InstallParameters.PwOracleTempTablespaceName = defaultTempTablespaceName();
            InstallParameters.PwOracleTempTablespaceFile = InstallParameters.PwOracleTempTablespaceName + ".dbf";
        }

        /// <summary>
        /// A detected user keeps its existing default temporary tablespace; any other user gets
        /// its name + "_TMP".
        /// </summary>
        private string defaultTempTablespaceName()
        {
            string xpath = "//responses/response/" + NODE_USER + "/" + "detected/rowset/row" + "[" + NODE_USER + "='" + I3ComboUser.Text + "']";
            // Either missing piece (no detection XML, no row for the user, no temp element) falls
            // through to the "_TMP" name.
            XmlNode oracleUserNode = (responseDiscoverInstanceDetails == null) ? null : responseDiscoverInstanceDetails.SelectSingleNode(xpath);
            XmlNode tempTablespaceNode = (oracleUserNode == null) ? null : oracleUserNode.SelectSingleNode(NODE_DEFAULT_TEMP_TABLESPACE);
            if (tempTablespaceNode == null)
            {
                // For combo text "PW" with no detected temp tablespace, this returns "PW_TMP".
                return I3ComboUser.Text + "_TMP";
            }
            return tempTablespaceNode.InnerText;
        }


    }

}

/*
 * Drives the wizard step that puts the Windows agent executable into a directory the user picks,
 * then checks that the listener answers before moving on. The Save button trims the typed path,
 * writes the setup file there, and then either copies the executable from the installation media
 * or fetches it through the wizard, depending on IsMainInstall. The executable is fetched only
 * when IsMainInstall is false, and StepInstallType resets that flag to false on each validation.
 * The host name and listener port passed in through initializeParams are what OnNext uses to check
 * the listener.
 */
namespace com.precise.framework
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using System.ComponentModel;

    using com.precise.shared;
    using com.precise.shared.I3BrowserDialog;
    using com.precise.server;

    using com.precise.shared.BaseControls;
    using com.precise.shared.utils;
    using com.precise.shared.resource;
    using com.precise.shared.logger;
    using com.precise.shared.i3WizardFramework;

    public class StepAgentWindows : APM_BaseInteriorStep
    {
        public const string STEP_NAME = "StepAgentWindows"; 
        /// <summary>
        /// Used both as the file name under the media's distribution folder and as the name written
        /// into the chosen directory.
        /// </summary>
        private const string BA_IS_WIN_EXE = "psin_ba_WIN.exe";

        private PreciseValidation     m_validation;
        private PreciseLabel LblText1;
        private PreciseLabel LblDirectory;
        private PreciseButton I3BtnSaveFiles;
        private PreciseLabel LblText2;
        private PreciseLabel LblText3;
        private PreciseButton I3BtnDir;
        private PreciseTextBox I3EditDir;
        private PreciseLabel label3;
        private PreciseLabel label5;
        private String os = "";
        private String hostName = "";
        private int ListenerPort = 0;
        private String installDir = "";
        private int GuiPort = 0;
        private int ShutDownPort = 0;
        /// <summary>
        /// Disposed in Dispose only when non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public StepAgentWindows(APM_BaseWizard myWizard) : base(myWizard)
        {
            InitializeComponent();
            StepTitle = Wizard.Text;
            clsResource.TranslateControls(this.Controls);
           

            // The validator is bound to the directory box, so the Save click does nothing unless
            // that box passes validation.
            m_validation = new PreciseValidation();
            m_validation.SetControl(I3EditDir);

            
        }

        private void StepAgentWindows_ShowingStep(object sender, ShowStepEventArgs e)
        {
            // Marks the listener-installation entry as current in the left bar each time this step
            // is shown.
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_LISTENER_INSTALLATION);            
            I3EditDir.Focus();
        }

        /// <summary>
        /// Only stores values; of these, hostName and ListenerPort are read by OnNext when the user
        /// presses Next.
        /// </summary>
        public void initializeParams(String osStr, String installDirStr,
                                    String hostNameStr,  int ListenerPortStr, 
                                    int GuiPortStr,
                                    int ShutDownPortStr)
        {
            os = osStr;
            installDir = installDirStr;
            hostName = hostNameStr;
            ListenerPort = ListenerPortStr;
            GuiPort = GuiPortStr;
            ShutDownPort = ShutDownPortStr;
        }

        private void I3BtnDir_Click(object sender, System.EventArgs e)
        {
            BrowserDialog i3Browser = new BrowserDialog(this.Wizard);
            // The busy indicator covers only the connection to the local window, not the time the
            // dialog is open.
            DisplayCommunicationInProgress(true);
            i3Browser.ConnectToLocalWindow(this.I3EditDir.Text, true, true, false, "");
            DisplayCommunicationInProgress(false);
            i3Browser.ShowDialog();
            // The text box is changed only on OK, so cancelling keeps whatever path was typed.
            if(i3Browser.DialogResult == DialogResult.OK)
            {
                this.I3EditDir.Text = i3Browser.Result;
            }
        }

		private void I3BtnSaveFiles_Click(object sender, System.EventArgs e)
		{
            try
            {
                if (m_validation.Validate())
                {
                    string strI3Installdir = I3EditDir.Text;
                    // Drops one trailing separator: "C:\agent\" becomes "C:\agent", while
                    // "C:\agent\\" keeps one. On an empty string both sides are -1, so
                    // Substring(0, -1) throws and the catch below reports it.
                    if (strI3Installdir.LastIndexOf(System.IO.Path.DirectorySeparatorChar) == strI3Installdir.Length - 1)
                    {
                        strI3Installdir = strI3Installdir.Substring(0, strI3Installdir.Length - 1);
                    }

                    string strI3Conf = strI3Installdir;
                    // The setup file must exist before the executable is placed; a false result is
                    // turned into an exception so the shared catch logs and reports it.
                    bool bSuccess = ((APM_Wizard)Wizard).CreateSetupFile(strI3Conf);
                    if (!bSuccess)
                        throw new Exception("CreateSetupFile Failed");
                    
                    if (((APM_Wizard)Wizard).IsMainInstall)
                    {
                        // Built as media path, "distribution", file name, joined by the platform
                        // separator.
                        string source = ((APM_Wizard)Wizard).CdInstallationFilesPath +
                                        System.IO.Path.DirectorySeparatorChar + "distribution" + System.IO.Path.DirectorySeparatorChar +
                                        BA_IS_WIN_EXE;
                        
                        String target = strI3Installdir + System.IO.Path.DirectorySeparatorChar + BA_IS_WIN_EXE;
                        // Overwrite is true, so saving twice to the same directory replaces the
                        // earlier copy.
                        System.IO.File.Copy(source, target, true);	   
                        com.precise.server.APM_Wizard.ShowBaSavedMessage(strI3Installdir, BA_IS_WIN_EXE, Wizard);
                    }
                    else
                    {
                        DisplayCommunicationInProgress(true);
                        bool agentFilesCreated = ((APM_Wizard)Wizard).GetPsinBAFile(strI3Installdir,BA_IS_WIN_EXE, false);
                        DisplayCommunicationInProgress(false);
                        // A failed fetch is logged as severe and shown, but no exception is
                        // thrown.
                        if (!agentFilesCreated)
                        {                            
                            String errorMsg = clsResource.GetText("FWmessage27");
                            clsLogger.log(errorMsg, clsLogger.LogLevels.Severe);
                            ((APM_Wizard)Wizard).ShowErrorMsg(errorMsg);                   
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                String errorMsg = clsResource.GetText("FWmessage27");
                // The log gets the exception text appended, while the user sees only the resource
                // message.
                clsLogger.log(errorMsg + exp.Message, clsLogger.LogLevels.Severe, exp);
                ((APM_Wizard)Wizard).ShowErrorMsg(errorMsg);
            }
		}


        public override void OnNext()
        {
            DisplayCommunicationInProgress(true);
            // The busy indicator stays on while the listener at hostName:ListenerPort is probed.
            ListenerType retVal = StepProgress.checkListenerStatus(hostName, ListenerPort);
            DisplayCommunicationInProgress(false);
            // With no listener the step stays put and shows the proxy-related error; any other
            // result lets the wizard advance.
            if (retVal == ListenerType.NO_LISTENER)
            {
                ((APM_Wizard)Wizard).ShowErrorMsg(clsResource.GetText("FWmessage30WithProxy"));
            }
            else
            {
                ((StepProgress)(Wizard.GetStep("StepProgress"))).bShowManualScreen = false;
                // The manual screen flag on StepProgress is cleared before advancing, because
                // StepProgress is the next step.
                base.OnNext();
            }
        }


        #region Visual Studio component

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepAgentWindows));
            this.LblText1 = new PreciseLabel();
            this.LblDirectory = new PreciseLabel();
            this.I3BtnSaveFiles = new PreciseButton();
            this.LblText2 = new PreciseLabel();
            this.LblText3 = new PreciseLabel();
            this.I3BtnDir = new PreciseButton();
            this.I3EditDir = new PreciseTextBox();
            this.label3 = new PreciseLabel();
            this.label5 = new PreciseLabel();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Text = "~AgentDesc";
            // 
            // LblText1
            // 
            this.LblText1.BackColor = System.Drawing.Color.Transparent;
            this.LblText1.DoGotFocus = false;
            this.LblText1.DrawBorder = false;
            this.LblText1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblText1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblText1.ForeColor = System.Drawing.Color.FromArgb( ((System.Byte)(78)), ((System.Byte)(105)), ((System.Byte)(152)));
            this.LblText1.Location = new System.Drawing.Point(19, 44);
            this.LblText1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 14);
            this.LblText1.Name = "LblText1";
            this.LblText1.ShowFocus = true;
            this.LblText1.Size = new System.Drawing.Size(606, 30);
            this.LblText1.TabIndex = 1;
            this.LblText1.TabStop = false;
            this.LblText1.Text = "~AgentSaveDesc";
            // 
            // LblDirectory
            // 
            this.LblDirectory.BackColor = System.Drawing.Color.Transparent;
            this.LblDirectory.DoGotFocus = false;
            this.LblDirectory.DrawBorder = false;
            this.LblDirectory.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblDirectory.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblDirectory.ForeColor = System.Drawing.Color.FromArgb( ((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
            this.LblDirectory.Location = new System.Drawing.Point(19, 81);
            this.LblDirectory.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.LblDirectory.Name = "LblDirectory";
            this.LblDirectory.ShowFocus = true;
            this.LblDirectory.Size = new System.Drawing.Size(245, 20);
            this.LblDirectory.TabIndex = 2;
            this.LblDirectory.TabStop = false;
            this.LblDirectory.Text = "~AgentDir";
            // 
            // I3BtnSaveFiles
            // 
            this.I3BtnSaveFiles.AllowResize = false;
            this.I3BtnSaveFiles.BackColor = System.Drawing.Color.Transparent;
            this.I3BtnSaveFiles.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("I3BtnSaveFiles.BackgroundImage")));
            this.I3BtnSaveFiles.FlatAppearance.BorderSize = 0;
            this.I3BtnSaveFiles.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.I3BtnSaveFiles.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3BtnSaveFiles.ForeColor = System.Drawing.Color.FromArgb( ((System.Byte)(90)), ((System.Byte)(99)), ((System.Byte)(160)));
            this.I3BtnSaveFiles.Location = new System.Drawing.Point(544, 106);
            this.I3BtnSaveFiles.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.I3BtnSaveFiles.Name = "I3BtnSaveFiles";
            this.I3BtnSaveFiles.Size = new System.Drawing.Size(81, 18);
            this.I3BtnSaveFiles.TabIndex = 2;
            this.I3BtnSaveFiles.Text = "~AgentSave";
            this.I3BtnSaveFiles.UseVisualStyleBackColor = false;
            this.I3BtnSaveFiles.Click += new System.EventHandler(this.I3BtnSaveFiles_Click);
            // 
            // LblText2
            // 
            this.LblText2.BackColor = System.Drawing.Color.Transparent;
            this.LblText2.DoGotFocus = false;
            this.LblText2.DrawBorder = false;
            this.LblText2.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblText2.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblText2.ForeColor = System.Drawing.Color.FromArgb( ((System.Byte)(78)), ((System.Byte)(105)), ((System.Byte)(152)));
            this.LblText2.Location = new System.Drawing.Point(19, 131);
            this.LblText2.Margin = new System.Windows.Forms.Padding(0, 0, 0, 14);
            this.LblText2.Name = "LblText2";
            this.LblText2.ShowFocus = true;
            this.LblText2.Size = new System.Drawing.Size(606, 15);
            this.LblText2.TabIndex = 5;
            this.LblText2.TabStop = false;
            this.LblText2.Text = "~AgentWinDesc1";
            // 
            // LblText3
            // 
            this.LblText3.BackColor = System.Drawing.Color.Transparent;
            this.LblText3.DoGotFocus = false;
            this.LblText3.DrawBorder = false;
            this.LblText3.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblText3.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblText3.ForeColor = System.Drawing.Color.FromArgb( ((System.Byte)(78)), ((System.Byte)(105)), ((System.Byte)(152)));
            this.LblText3.Location = new System.Drawing.Point(19, 156);
            this.LblText3.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.LblText3.Name = "LblText3";
            this.LblText3.ShowFocus = true;
            this.LblText3.Size = new System.Drawing.Size(606, 45);
            this.LblText3.TabIndex = 7;
            this.LblText3.TabStop = false;
            this.LblText3.Text = "~AgentWinDesc2";
            // 
            // I3BtnDir
            // 
            this.I3BtnDir.AllowResize = true;
            this.I3BtnDir.BackColor = System.Drawing.Color.Transparent;
            this.I3BtnDir.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("I3BtnDir.BackgroundImage")));
            this.I3BtnDir.FlatAppearance.BorderSize = 0;
            this.I3BtnDir.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.I3BtnDir.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3BtnDir.ForeColor = System.Drawing.Color.FromArgb( ((System.Byte)(90)), ((System.Byte)(99)), ((System.Byte)(160)));
            this.I3BtnDir.Location = new System.Drawing.Point(603, 81);
            this.I3BtnDir.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3BtnDir.Name = "I3BtnDir";
            this.I3BtnDir.Size = new System.Drawing.Size(22, 18);
            this.I3BtnDir.TabIndex = 1;
            this.I3BtnDir.Text = "...";
            this.I3BtnDir.UseVisualStyleBackColor = false;
            this.I3BtnDir.Click += new System.EventHandler(this.I3BtnDir_Click);
            // 
            // I3EditDir
            // 
            this.I3EditDir.BackColor = System.Drawing.Color.White;
            this.I3EditDir.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditDir.DoGotFocus = false;
            this.I3EditDir.DrawBorder = true;
            this.I3EditDir.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditDir.ForeColor = System.Drawing.Color.White;
            this.I3EditDir.Location = new System.Drawing.Point(300, 81);
            this.I3EditDir.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.I3EditDir.MaxLength = 32767;
            this.I3EditDir.Name = "I3EditDir";
            this.I3EditDir.PasswordChar = '\0';
            this.I3EditDir.SelectionLength = 0;
            this.I3EditDir.SelectionStart = 0;
            this.I3EditDir.Size = new System.Drawing.Size(296, 18);
            this.I3EditDir.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.DoGotFocus = false;
            this.label3.DrawBorder = false;
            this.label3.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label3.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label3.ForeColor = System.Drawing.Color.FromArgb( ((System.Byte)(78)), ((System.Byte)(105)), ((System.Byte)(152)));
            this.label3.Location = new System.Drawing.Point(19, 233);
            this.label3.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.label3.Name = "label3";
            this.label3.ShowFocus = true;
            this.label3.Size = new System.Drawing.Size(606, 25);
            this.label3.TabIndex = 11;
            this.label3.TabStop = false;
            this.label3.Text = "~AgentFinish";
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.DoGotFocus = false;
            this.label5.DrawBorder = false;
            this.label5.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label5.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label5.ForeColor = System.Drawing.Color.FromArgb( ((System.Byte)(78)), ((System.Byte)(105)), ((System.Byte)(152)));
            this.label5.Location = new System.Drawing.Point(19, 208);
            this.label5.Margin = new System.Windows.Forms.Padding(0, 0, 0, 14);
            this.label5.Name = "label5";
            this.label5.ShowFocus = true;
            this.label5.Size = new System.Drawing.Size(606, 15);
            this.label5.TabIndex = 10;
            this.label5.TabStop = false;
            this.label5.Text = "~AgentWinDesc3";
            // 
            // Type
            // 
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.I3EditDir);
            this.Controls.Add(this.I3BtnDir);
            this.Controls.Add(this.LblText3);
            this.Controls.Add(this.LblText2);
            this.Controls.Add(this.I3BtnSaveFiles);
            this.Controls.Add(this.LblDirectory);
            this.Controls.Add(this.LblText1);
            this.Name = STEP_NAME;
            this.NextStep = "StepProgress"; // set next and previous step
            this.PreviousStep = "StepSummary";
            this.StepDescription = "~AgentWinTitle";
            this.ShowingStep += new ShowStepEventHandler(StepAgentWindows_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.LblText1, 0);
            this.Controls.SetChildIndex(this.LblDirectory, 0);
            this.Controls.SetChildIndex(this.I3BtnSaveFiles, 0);
            this.Controls.SetChildIndex(this.LblText2, 0);
            this.Controls.SetChildIndex(this.LblText3, 0);
            this.Controls.SetChildIndex(this.I3BtnDir, 0);
            this.Controls.SetChildIndex(this.I3EditDir, 0);
            this.Controls.SetChildIndex(this.label5, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.ResumeLayout(false);


        }
        #endregion



        #endregion

    }
}

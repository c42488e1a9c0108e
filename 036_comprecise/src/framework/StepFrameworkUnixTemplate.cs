/*
 * A wizard step that collects the Unix user, password and installation folder for the framework
 * server, and lets the user choose automatic or manual installation. When the step is shown with
 * ReloadStep set, it loads its fields from InstallParameters, resets navigation and runs a
 * listener check. That check decides whether Next is enabled and whether the folder box is usable,
 * and its result is cached in nextEnable and dirEnabledState so SetFieldsState and later showings
 * can reuse it. In automatic mode, validation runs local checks first, then a remote credential
 * check, then a remote folder check, and cancels navigation at the first failure. Saving writes
 * the fields back to InstallParameters.
 */
namespace com.precise.framework
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.XPath;
    using com.precise.shared;
    using com.precise.shared.BaseControls;
    using com.precise.shared.I3BrowserDialog;
    using com.precise.shared.i3WizardFramework;
    using com.precise.shared.logger;
    using com.precise.shared.message;
    using com.precise.shared.resource;
    using com.precise.shared.utils;

    /// <summary>
    /// StepFramework
    /// </summary>
    public class StepFrameworkUnixTemplate : com.precise.shared.i3WizardFramework.APM_BaseInteriorStep
    {
        #region Fields

        /// <summary>
        /// i3fp_hostName
        /// </summary>
        private string i3fp_hostName;

        /// <summary>
        /// STEP_NAME
        /// </summary>
        public const string STEP_NAME = "StepFrameworkUnixTemplate";

        /// <summary>
        /// YesNoAnswer
        /// </summary>
        private static string YesNoAnswer;

        /// <summary>
        /// m_validation
        /// </summary>
        private PreciseValidation m_validation;

        /// <summary>
        /// LblUser
        /// </summary>
        private PreciseLabel LblUser;

        /// <summary>
        /// LblPass
        /// </summary>
        private PreciseLabel LblPass;

        /// <summary>
        /// I3EditUser
        /// </summary>
        private PreciseTextBox I3EditUser;

        /// <summary>
        /// BtnAdvanced
        /// </summary>
        private PreciseButton BtnAdvanced;

        /// <summary>
        /// RadioBtnManual
        /// </summary>
        private PreciseRadio RadioBtnManual;

        /// <summary>
        /// RadioBtnAuto
        /// </summary>
        private PreciseRadio RadioBtnAuto;

        /// <summary>
        /// nextEnable
        /// </summary>
        private bool nextEnable = true;

        /// <summary>
        /// I3EditPass
        /// </summary>
        private PreciseTextBox I3EditPass;

        /// <summary>
        /// BtnDir
        /// </summary>
        private PreciseButton BtnDir;

        /// <summary>
        /// LblText
        /// </summary>
        private PreciseLabel LblText;

        /// <summary>
        /// dirEnabledState
        /// </summary>
        private bool dirEnabledState = true;

        /// <summary>
        /// label1
        /// </summary>
        private PreciseLabel label1;

        /// <summary>
        /// I3EditDir
        /// </summary>
        private com.precise.shared.BaseControls.PreciseTextBox I3EditDir;

        /// <summary>
        /// m_firstChange
        /// </summary>
        private bool m_firstChange = true;

        /// <summary>
        /// components
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Methods

        /// <summary>
        /// This method is DPA's Step constructor.
        /// </summary>
        /// <param name="myWizard">Indicates the calling wizard.</param>
        public StepFrameworkUnixTemplate(com.precise.shared.i3WizardFramework.APM_BaseWizard myWizard)
            : base(myWizard)
        {
            // InitializeComponent must run first, since every following line works on the controls
            // it creates.
            this.InitializeComponent();
            this.StepTitle = this.Wizard.Text;
            com.precise.shared.resource.clsResource.TranslateControls(this.Controls);
            // The designer sets PasswordChar to '\0' for all three text boxes, so the password is
            // masked here instead.
            this.I3EditPass.PasswordChar = '*';

            // The three text boxes are registered together, so each later Validate call covers
            // user, password and folder at once.
            this.m_validation = new PreciseValidation();
            this.m_validation.SetControl(this.I3EditDir);
            this.m_validation.SetControl(this.I3EditPass);
            this.m_validation.SetControl(this.I3EditUser);
        }

        /// <summary>
        /// BtnAdvanced_Click
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void BtnAdvanced_Click(object sender, EventArgs e)
        {
            // The advanced dialog gets the host name loaded at the last reload and m_firstChange,
            // which stays true until this step first passes validation.
            FrmFrameworkAdvancedUnix frm = new FrmFrameworkAdvancedUnix();
            frm.Wizard = this.Wizard;
            frm.Name = "FrmFrameworkAdvancedUnix";
            frm.hostName = this.i3fp_hostName;
            frm.FirstLoadDialog = this.m_firstChange;
            // Manual start position lets Locator.Center place the dialog over the wizard instead
            // of where Windows Forms would put it.
            frm.StartPosition = FormStartPosition.Manual;
            frm.Location = Locator.Center(this.Wizard, frm);

            frm.ShowDialog();
            frm.Dispose();
            if (frm.DialogResult == DialogResult.OK)
            {
                // On OK the listener check is rerun before SetFieldsState, because SetFieldsState
                // reads the dirEnabledState that the check refreshes.
                this.callCheckListener();
                this.SetFieldsState();
            }
        }

        /// <summary>
        /// RadioBtnAuto_CheckedChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void RadioBtnAuto_CheckedChanged(object sender, EventArgs e)
        {
            // Only Auto's CheckedChanged is wired, and it fires when Auto is checked or unchecked,
            // so it handles a switch in either direction; Validate is run only after a switch to
            // Manual.
            this.SetFieldsState();
            if (this.RadioBtnManual.Checked)
            {
                this.m_validation.Validate();
            }
        }

        /// <summary>
        /// BtnDir_Click
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void BtnDir_Click(object sender, EventArgs e)
        {
            BrowserDialog fileBrowser = new BrowserDialog(this.Wizard);
            bool tryAgain = true;
            string host = InstallParameters.FwServerName;
            // Browsing needs a non-blank user and password and Auto mode; otherwise the handler
            // returns without connecting or opening the dialog.
            if ((!I3EditUser.Text.Trim().Equals("")) && (!I3EditPass.Text.Trim().Equals("")) && this.RadioBtnAuto.Checked)
            {
                DisplayCommunicationInProgress(true);
                // The connection result decides whether the browser is shown; the progress
                // indicator is on only for the duration of this call.
                tryAgain = fileBrowser.ConnectToUnix(host, I3EditUser.Text, I3EditPass.Text, I3EditDir.Text, false, "");
                DisplayCommunicationInProgress(false);
            }
            else 
            {
                return;
            }

            if (tryAgain)
            {
                // On OK the chosen remote path replaces the folder text; on cancel the text is
                // left unchanged.
                fileBrowser.ShowDialog();

                if (fileBrowser.DialogResult.Equals(DialogResult.OK))
                {
                    this.I3EditDir.Text = fileBrowser.Result;
                }
            }
        }

        /// <summary>
        /// I3EditUser_TextChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void I3EditUser_TextChanged(object sender, EventArgs e)
        {
            // Editing credentials marks the SQL and Oracle steps for reload and re-evaluates
            // whether the browse button may be enabled.
            this.MarkReloadSteps();
            this.checkEnableBtnDir();
        }

        /// <summary>
        /// I3EditPass_TextChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void I3EditPass_TextChanged(object sender, EventArgs e)
        {
            this.MarkReloadSteps();
            this.checkEnableBtnDir();
        }

        /// <summary>
        /// StepFrameworkUnix_ValidateStep
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void StepFrameworkUnixTemplate_ValidateStep(object sender, CancelEventArgs e)
        {
            // NOTE: When Manual is checked, we don't want to verify any of this
            if (this.RadioBtnAuto.Checked)
            {
                // Trimming writes back into the control, so the path check, the remote checks and
                // the later save all see the trimmed value.
                I3EditDir.Text = I3EditDir.Text.Trim();
                if (!this.m_validation.Validate())
                {
                    e.Cancel = true;
                    return;
                }
                string message;
                // The local path-format check runs before any remote call, so a malformed path
                // never opens a session.
                if (!com.precise.shared.utils.clsUtils.IsVaildUnixPath(this.I3EditDir.Text))
                {
                    message = com.precise.shared.resource.clsResource.GetText(new string[] { "FWmessageUnixPath" });
                    this.ShowErrorMsg(message);
                    e.Cancel = true;
                    return;
                }
                // Credentials are verified before the folder check, because verifyFolder opens its
                // session with these same credentials.
                bool haveRequiredCredentials = verifyServerCredentials();
                if (!haveRequiredCredentials)
                {
                    message = com.precise.shared.resource.clsResource.GetText(new string[] { "FWmessage7", "#FWmessage7Unix#" });
                    this.ShowErrorMsg(message);
                    e.Cancel = true;
                    return;
                }
                if (!verifyFolder())
                {
                    e.Cancel = true;
                    return;
                }
            }
            // Reached only when Manual is selected or all automatic checks pass; after this the
            // advanced dialog is no longer told it is loading for the first time.
            m_firstChange = false;
        }

        /// <summary>
        /// verifyFolder
        /// </summary>
        /// <returns>bool</returns>
        private bool verifyFolder()
        {
            string server = "";
            // DoEvents lets pending UI messages run before the blocking remote calls that follow.
            Application.DoEvents();
            DisplayCommunicationInProgress(true);
            server = InstallParameters.FwServerName;
            string user = this.I3EditUser.Text;
            string pass = this.I3EditPass.Text;
            // The session is taken from a pool keyed by server, OS type, user and password, not
            // created here.
            com.precise.shared.ad_installer_toolkit.AbstractSession session = com.precise.shared.ad_installer_toolkit.SessionPool.getSession(server, com.precise.shared.ad_installer_toolkit.OSType.Unix, user, pass);
            com.precise.shared.ad_installer_toolkit.commands.VerifyFolder verifyFolderCommand = new com.precise.shared.ad_installer_toolkit.commands.VerifyFolder(session);
            verifyFolderCommand.addParam("INSTALLATION_FOLDER", I3EditDir.Text);
            // Verify is passed the wizard and the required disk space read from the
            // "required-fw-disk-space" parameter; its result is returned unchanged as the step's
            // folder verdict.
            bool verifyFolderResult = verifyFolderCommand.Verify(Wizard, FwParameters.getInstance().getParameterLong("required-fw-disk-space"));
            DisplayCommunicationInProgress(false);
            return verifyFolderResult;
        }

        /// <summary>
        /// StepFramework_ShowingStep
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void StepFrameworkUnixTemplate_ShowingStep(object sender, ShowStepEventArgs e)
        {
            // Marks the installation-method entry as current in the wizard's left bar.
            this.Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_METHOD);
            this.I3EditUser.Focus();

            // On reload, the fields are filled from InstallParameters, navigation is reset, and
            // the listener check and field states are refreshed. Both flags are then cleared so
            // later showings take the else branch.
            if (this.ReloadStep)
            {
                this.i3fp_hostName = InstallParameters.FwServerName;
                this.RadioBtnManual.Checked = InstallParameters.InstallationIsManual;
                this.RadioBtnAuto.Checked = !InstallParameters.InstallationIsManual;
                this.I3EditUser.Text = InstallParameters.InstallationUser;
                this.I3EditPass.Text = InstallParameters.InstallationPassword;
                this.I3EditDir.Text = InstallParameters.FwServerInstallationFolder;
                //reset nextStep & prevStep (if step changed in middle)
                this.NextStep = "StepPWSelection";
                // StepPWSelection's PreviousStep is pointed at this step, so Back from there
                // returns here.
                this.Wizard.GetStep("StepPWSelection").PreviousStep = this.Name;
                this.callCheckListener();
                this.SetFieldsState();
                this.FirstLoadStep = false;
                this.ReloadStep = false;
            }
            else
            {
                // Without a reload, Next is restored from the result cached by the last listener
                // check.
                this.Wizard.NextEnabled = this.nextEnable;
            }
            this.checkEnableBtnDir();
        }

        /// <summary>
        /// StepSaveDataFrameworkUnix_SaveStep
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void StepFrameworkUnixTemplate_SaveDataStep(object sender, EventArgs e)
        {
            // The blank check is required: for empty text LastIndexOf returns -1, which equals
            // Length - 1 = -1, and Substring(0, -1) would throw.
            if (I3EditDir.Text.Trim() != "")
            {
                // Removes one trailing separator; with '/' as the separator, "/opt/app/" becomes
                // "/opt/app", while "/opt/app//" only becomes "/opt/app/".
                if (I3EditDir.Text.LastIndexOf(Path.DirectorySeparatorChar) == I3EditDir.Text.Length - 1)
                {
                    I3EditDir.Text = I3EditDir.Text.Substring(0, I3EditDir.Text.Length - 1);
                }
            }
            // All four values are stored in either mode, so credentials typed before switching to
            // Manual are still saved.
            InstallParameters.InstallationIsManual = RadioBtnManual.Checked;
            InstallParameters.InstallationUser = I3EditUser.Text;
            InstallParameters.InstallationPassword = I3EditPass.Text;
            InstallParameters.FwServerInstallationFolder = I3EditDir.Text;
        }

        /// <summary>
        /// SetFieldsState
        /// </summary>
        private void SetFieldsState()
        {
            // Everything is enabled first, then the mode overrides it. Auto leaves the folder box
            // to the last listener result; Manual disables all three boxes.
            this.I3EditUser.Enabled = true;
            this.I3EditPass.Enabled = true;
            this.I3EditDir.Enabled = true;

            if (this.RadioBtnAuto.Checked)
            {
                this.I3EditUser.Enabled = true;
                this.I3EditPass.Enabled = true;
                this.I3EditDir.Enabled = this.dirEnabledState;
            }
            else
            {
                this.I3EditUser.Enabled = false;
                this.I3EditPass.Enabled = false;
                this.I3EditDir.Enabled = false;
            }

            this.checkEnableBtnDir();
        }
        
        /// <summary>
        /// Returns true only when the remote service answers and reports success; any exception is
        /// logged with server and user and is treated as failure.
        /// </summary>
        private bool verifyServerCredentials()
        {
            string server = "";
            bool boolVal = false;
            XmlDocument result;
            XmlNode valueNode;
            com.precise.shared.ad_installer_toolkit.OSType osType = com.precise.shared.ad_installer_toolkit.OSType.Unix;
            Application.DoEvents();
            DisplayCommunicationInProgress(true);
            server = InstallParameters.FwServerName;
            try
            {
                clsLogger.log("in function verifyServerCredentials for Unix(" + server + "," + this.I3EditUser.Text + ")", clsLogger.LogLevels.Fine);
                result = com.precise.shared.ad_installer_toolkit.ADInstallerServices.verifyServerCredentials(server, osType, this.I3EditUser.Text, this.I3EditPass.Text);
            }
            catch (Exception ex)
            {
                clsLogger.log("Failed in function verifyServerCredentials for Unix(" + server + "," + this.I3EditUser.Text + "): " + ex.Message, clsLogger.LogLevels.Severe, ex);
                result = null;
            }
            if (result != null)
            {
                // Success requires a verify node under this path whose text, lowercased, equals
                // "true". A missing node, any other text or a null result all give false.
                valueNode = result.SelectSingleNode("//responses/response/verify/detected/rowset/row//verify");
                if ((valueNode != null) && (clsUtils.lower(valueNode.InnerText).Equals("true")))
                {
                    boolVal = true;
                }
                else
                {
                    boolVal = false;
                }
            }
            else
            {
                boolVal = false;
            }
            DisplayCommunicationInProgress(false);
            return boolVal;
        }

        /// <summary>
        /// MarkReloagSteps
        /// </summary>
        private void MarkReloadSteps()
        {
            // Steps are looked up by name, so these names must match the steps registered in the
            // wizard.
            this.Wizard.GetStep("StepSql").ReloadStep = true;
            this.Wizard.GetStep("StepOracle").ReloadStep = true;
        }

        /// <summary>
        /// call Check Listener
        /// </summary>
        private void callCheckListener()
        {
            bool itFail = false;
            bool oldDirStatus = I3EditDir.Enabled;
            // The listener port comes from InstallParameters.PortListener and is passed as a
            // string.
            string portNumber = Convert.ToString(InstallParameters.PortListener);
            DisplayCommunicationInProgress(true);
            // CheckListener returns true on failure and receives I3EditDir, so it may change that
            // box's enabled state; the value saved before the call is used to detect such a
            // change.
            itFail = ((APM_Wizard)Wizard).CheckListener(i3fp_hostName, portNumber, false, I3EditDir);
            DisplayCommunicationInProgress(false);
            if (itFail)
            {
                ((APM_Wizard)Wizard).NextEnabled = false;
            }
            else
            {
                ((APM_Wizard)Wizard).NextEnabled = true;
            }

            // If the check has just re-enabled a disabled folder box, its old text is cleared so
            // the user enters a fresh path.
            if (!oldDirStatus && I3EditDir.Enabled)
            {
                I3EditDir.Text = "";
            }
            // Both results are cached so SetFieldsState and later non-reload showings can apply
            // them without running the check again.
            this.dirEnabledState = I3EditDir.Enabled;
            this.nextEnable = !itFail;
        }

        /// <summary>
        /// checkEnableBtnDir
        /// </summary>
        private void checkEnableBtnDir()
        {
            // The browse button first follows the folder box, then Manual disables it, then it
            // requires non-blank user and password. For example, in Auto with an enabled folder
            // box, user "root" and password "  ", the button stays disabled.
            BtnDir.Enabled = this.I3EditDir.Enabled;
            if (!BtnDir.Enabled)
            {
                return;
            }
            if (RadioBtnManual.Checked == true)
            {
                BtnDir.Enabled = false;
                return;
            }
            if (!I3EditUser.Text.Trim().Equals("") && !I3EditPass.Text.Trim().Equals(""))
            {
                BtnDir.Enabled = true;
            }
            else
            {
                BtnDir.Enabled = false;
            }
        }

        /// <summary>
        /// ShowErrorMsg
        /// </summary>
        /// <param name="strMessage">strMessage</param>
        public void ShowErrorMsg(string strMessage)
        {
            // Shows a modal error box titled with the wizard's text and a single translated OK
            // choice.
            clsMessage msg = new clsMessage();
            ListView lvys = new ListView();
            string ok = clsResource.GetRes("OK");
            lvys.Items.Add(ok, "Ok");
            msg.Show(strMessage, this.Wizard.Text, lvys, MessageBoxExIcon.Error, this.Wizard);
        }

        /// <summary>
        /// ShowYesNoErrorMsg
        /// </summary>
        /// <param name="strMessage">strMessage</param>
        /// <returns>bool</returns>
        public bool ShowYesNoErrorMsg(string strMessage)
        {
            // The shared static answer is reset, the message is shown with a callback, and the
            // loop polls until responseYesNO stores a value. "n" returns false, and any other
            // answer returns true.
            YesNoAnswer = "";
            this.ShowYesNoErrorMsgAsync(strMessage);

            while (YesNoAnswer.Equals(""))
            {
                clsUtils.Sleep(1);
            }
            if (YesNoAnswer.Equals("n"))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// ShowYesNoErrorMsgAsync
        /// </summary>
        /// <param name="strMessage">strMessage</param>
        public void ShowYesNoErrorMsgAsync(string strMessage)
        {
            clsMessage msg = new clsMessage();
            ListView lvys = new ListView();
            string yes = clsResource.GetRes("YES");
            lvys.Items.Add(yes, "y");
            string no = clsResource.GetRes("NO");
            lvys.Items.Add(no, "n");

            // Each choice is added with "y" or "n" as its second argument, and responseYesNO is
            // passed as the callback that receives the user's response.
            msg.Show(strMessage, this.Wizard.Text, lvys, MessageBoxExIcon.Error, new frmMessage.MessageCallback(responseYesNO), this.Wizard);
        }

        /// <summary>
        /// responseYesNO
        /// </summary>
        /// <param name="strResponseMsg">strResponseMsg</param>
        /// <returns>bool</returns>
        public static bool responseYesNO(string strResponseMsg)
        {
            // Stores the response in the static field that ShowYesNoErrorMsg polls, which ends its
            // wait loop.
            YesNoAnswer = strResponseMsg;
            return true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">indicates whether to dispose.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepFrameworkUnixTemplate));
            this.LblUser = new com.precise.shared.BaseControls.PreciseLabel();
            this.LblPass = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3EditUser = new com.precise.shared.BaseControls.PreciseTextBox();
            this.BtnAdvanced = new com.precise.shared.BaseControls.PreciseButton();
            this.RadioBtnManual = new com.precise.shared.BaseControls.PreciseRadio();
            this.RadioBtnAuto = new com.precise.shared.BaseControls.PreciseRadio();
            this.I3EditPass = new com.precise.shared.BaseControls.PreciseTextBox();
            this.BtnDir = new com.precise.shared.BaseControls.PreciseButton();
            this.LblText = new com.precise.shared.BaseControls.PreciseLabel();
            this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3EditDir = new com.precise.shared.BaseControls.PreciseTextBox();
            this.SuspendLayout();

            // LblTextDesc
            this.LblTextDesc.Size = new System.Drawing.Size(606, 45);
            this.LblTextDesc.Text = "~FrameworkUnixDesc1";

            // LblUser
            this.LblUser.BackColor = System.Drawing.Color.Transparent;
            this.LblUser.DoGotFocus = false;
            this.LblUser.DrawBorder = false;
            this.LblUser.EnableChangeColor = false;
            this.LblUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblUser.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblUser.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblUser.Location = new System.Drawing.Point(38, 91);
            this.LblUser.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.LblUser.Name = "LblUser";
            this.LblUser.ShowFocus = true;
            this.LblUser.Size = new System.Drawing.Size(120, 20);
            this.LblUser.TabIndex = 2;
            this.LblUser.TabStop = false;
            this.LblUser.Text = "~UserName";

            // LblPass
            this.LblPass.BackColor = System.Drawing.Color.Transparent;
            this.LblPass.DoGotFocus = false;
            this.LblPass.DrawBorder = false;
            this.LblPass.EnableChangeColor = false;
            this.LblPass.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblPass.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblPass.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblPass.Location = new System.Drawing.Point(38, 116);
            this.LblPass.Margin = new System.Windows.Forms.Padding(0, 0, 6, 24);
            this.LblPass.Name = "LblPass";
            this.LblPass.ShowFocus = true;
            this.LblPass.Size = new System.Drawing.Size(120, 20);
            this.LblPass.TabIndex = 3;
            this.LblPass.TabStop = false;
            this.LblPass.Text = "~Password";

            // I3EditUser
            this.I3EditUser.BackColor = System.Drawing.Color.White;
            this.I3EditUser.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditUser.DoGotFocus = false;
            this.I3EditUser.DrawBorder = true;
            this.I3EditUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditUser.ForeColor = System.Drawing.Color.White;
            this.I3EditUser.Location = new System.Drawing.Point(300, 91);
            this.I3EditUser.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3EditUser.MaxLength = 32767;
            this.I3EditUser.Name = "I3EditUser";
            this.I3EditUser.PasswordChar = '\0';
            this.I3EditUser.SelectionLength = 0;
            this.I3EditUser.SelectionStart = 0;
            this.I3EditUser.Size = new System.Drawing.Size(325, 18);
            this.I3EditUser.TabIndex = 2;
            this.I3EditUser.TextChanged += new System.EventHandler(this.I3EditUser_TextChanged);

            // BtnAdvanced
            this.BtnAdvanced.AllowResize = false;
            this.BtnAdvanced.BackColor = System.Drawing.Color.Transparent;
            this.BtnAdvanced.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("BtnAdvanced.BackgroundImage")));
            this.BtnAdvanced.FlatAppearance.BorderSize = 0;
            this.BtnAdvanced.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnAdvanced.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.BtnAdvanced.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.BtnAdvanced.Location = new System.Drawing.Point(544, 271);
            this.BtnAdvanced.Margin = new System.Windows.Forms.Padding(0);
            this.BtnAdvanced.Name = "BtnAdvanced";
            this.BtnAdvanced.Size = new System.Drawing.Size(81, 18);
            this.BtnAdvanced.TabIndex = 6;
            this.BtnAdvanced.Text = "~Advanced";
            this.BtnAdvanced.UseVisualStyleBackColor = false;
            this.BtnAdvanced.Click += new System.EventHandler(this.BtnAdvanced_Click);
            
            // RadioBtnManual
            this.RadioBtnManual.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.RadioBtnManual.Location = new System.Drawing.Point(19, 203);
            this.RadioBtnManual.Margin = new System.Windows.Forms.Padding(0, 0, 0, 13);
            this.RadioBtnManual.Name = "RadioBtnManual";
            this.RadioBtnManual.Size = new System.Drawing.Size(124, 18);
            this.RadioBtnManual.TabIndex = 0;
            this.RadioBtnManual.Text = "~ManualInstall";

            // RadioBtnAuto
            this.RadioBtnAuto.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.RadioBtnAuto.Location = new System.Drawing.Point(19, 66);
            this.RadioBtnAuto.Margin = new System.Windows.Forms.Padding(0, 0, 0, 13);
            this.RadioBtnAuto.Name = "RadioBtnAuto";
            this.RadioBtnAuto.Size = new System.Drawing.Size(108, 18);
            this.RadioBtnAuto.TabIndex = 1;
            this.RadioBtnAuto.Text = "~AutoInstall";
            this.RadioBtnAuto.CheckedChanged += new System.EventHandler(this.RadioBtnAuto_CheckedChanged);

            // I3EditPass
            this.I3EditPass.BackColor = System.Drawing.Color.White;
            this.I3EditPass.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditPass.DoGotFocus = false;
            this.I3EditPass.DrawBorder = true;
            this.I3EditPass.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditPass.ForeColor = System.Drawing.Color.White;
            this.I3EditPass.Location = new System.Drawing.Point(300, 116);
            this.I3EditPass.Margin = new System.Windows.Forms.Padding(0, 0, 0, 24);
            this.I3EditPass.MaxLength = 32767;
            this.I3EditPass.Name = "I3EditPass";
            this.I3EditPass.PasswordChar = '\0';
            this.I3EditPass.SelectionLength = 0;
            this.I3EditPass.SelectionStart = 0;
            this.I3EditPass.Size = new System.Drawing.Size(325, 18);
            this.I3EditPass.TabIndex = 3;
            this.I3EditPass.TextChanged += new System.EventHandler(this.I3EditPass_TextChanged);
            
            // BtnDir
            this.BtnDir.AllowResize = true;
            this.BtnDir.BackColor = System.Drawing.Color.Transparent;
            this.BtnDir.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("BtnDir.BackgroundImage")));
            this.BtnDir.FlatAppearance.BorderSize = 0;
            this.BtnDir.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnDir.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.BtnDir.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.BtnDir.Location = new System.Drawing.Point(603, 178);
            this.BtnDir.Margin = new System.Windows.Forms.Padding(0);
            this.BtnDir.Name = "BtnDir";
            this.BtnDir.Size = new System.Drawing.Size(22, 18);
            this.BtnDir.TabIndex = 5;
            this.BtnDir.Text = "...";
            this.BtnDir.UseVisualStyleBackColor = false;
            this.BtnDir.Click += new System.EventHandler(this.BtnDir_Click);

            // LblText
            this.LblText.BackColor = System.Drawing.Color.Transparent;
            this.LblText.DoGotFocus = false;
            this.LblText.DrawBorder = false;
            this.LblText.EnableChangeColor = false;
            this.LblText.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblText.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblText.Location = new System.Drawing.Point(38, 178);
            this.LblText.Margin = new System.Windows.Forms.Padding(0, 0, 6, 0);
            this.LblText.Name = "LblText";
            this.LblText.ShowFocus = true;
            this.LblText.Size = new System.Drawing.Size(120, 20);
            this.LblText.TabIndex = 15;
            this.LblText.TabStop = false;
            this.LblText.Text = "~InstallationDir";
            
            // label1
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.DoGotFocus = false;
            this.label1.DrawBorder = false;
            this.label1.EnableChangeColor = false;
            this.label1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label1.Location = new System.Drawing.Point(38, 141);
            this.label1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 14);
            this.label1.Name = "label1";
            this.label1.ShowFocus = true;
            this.label1.Size = new System.Drawing.Size(481, 30);
            this.label1.TabIndex = 18;
            this.label1.TabStop = false;
            this.label1.Text = "~InstallationDirDesc";
            
            // I3EditDir
            this.I3EditDir.BackColor = System.Drawing.Color.White;
            this.I3EditDir.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditDir.DoGotFocus = false;
            this.I3EditDir.DrawBorder = true;
            this.I3EditDir.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditDir.ForeColor = System.Drawing.Color.White;
            this.I3EditDir.Location = new System.Drawing.Point(300, 178);
            this.I3EditDir.Margin = new System.Windows.Forms.Padding(0, 0, 6, 14);
            this.I3EditDir.MaxLength = 32767;
            this.I3EditDir.Name = "I3EditDir";
            this.I3EditDir.PasswordChar = '\0';
            this.I3EditDir.SelectionLength = 0;
            this.I3EditDir.SelectionStart = 0;
            this.I3EditDir.Size = new System.Drawing.Size(296, 18);
            this.I3EditDir.TabIndex = 4;

            this.Controls.Add(this.I3EditDir);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.BtnDir);
            this.Controls.Add(this.LblText);
            this.Controls.Add(this.I3EditPass);
            this.Controls.Add(this.RadioBtnAuto);
            this.Controls.Add(this.RadioBtnManual);
            this.Controls.Add(this.BtnAdvanced);
            this.Controls.Add(this.I3EditUser);
            this.Controls.Add(this.LblPass);
            this.Controls.Add(this.LblUser);
            this.Name = STEP_NAME;
            this.StepDescription = "~FrameworkUnixTitle";
            this.SaveDataStep += new System.EventHandler(this.StepFrameworkUnixTemplate_SaveDataStep);
            this.ValidateStep += new System.ComponentModel.CancelEventHandler(this.StepFrameworkUnixTemplate_ValidateStep);
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepFrameworkUnixTemplate_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.LblUser, 0);
            this.Controls.SetChildIndex(this.LblPass, 0);
            this.Controls.SetChildIndex(this.I3EditUser, 0);
            this.Controls.SetChildIndex(this.BtnAdvanced, 0);
            this.Controls.SetChildIndex(this.RadioBtnManual, 0);
            this.Controls.SetChildIndex(this.RadioBtnAuto, 0);
            this.Controls.SetChildIndex(this.I3EditPass, 0);
            this.Controls.SetChildIndex(this.LblText, 0);
            this.Controls.SetChildIndex(this.BtnDir, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.I3EditDir, 0);
            this.ResumeLayout(false);
        }

        #endregion

    }
}

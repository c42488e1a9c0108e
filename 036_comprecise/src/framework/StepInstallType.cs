/*
 * Lets the user pick how a node is handled, adding or removing, and routes the wizard to the
 * matching next step. When shown, it hides all four radios, logs in and sends an
 * "add-node-settings" request. SettingsCallback then reveals either the add pair or the remove
 * pair, based on the wizard's pressedAdd flag and the server's allow-add value. On validation, the
 * checked radio sets NextStep. For uninstall and disconnect, prepareForSummary logs in again,
 * starts a progress request and waits for it, then sets the links and title of the uninstall
 * summary step. With no radio checked, for example after a failed login or a rejected response,
 * Next is cancelled.
 */
namespace com.precise.framework
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Data;
    using System.Windows.Forms;
    using System.Xml;

    using com.precise.shared;
    using com.precise.shared.BaseControls;
    using com.precise.shared.resource;
    using com.precise.shared.i3WizardFramework;
    using com.precise.shared.clsRequest;
    using com.precise.shared.progressRequest;
    using com.precise.server;


    public class StepInstallType : APM_BaseInteriorStep 
    {
        public const string STEP_NAME = "StepInstallType";
        private PreciseRadio RadioBtnInstI3onMI3;
        private PreciseRadio RadioBtnConnect;
        private PreciseRadio RadioBtnUninstI3fromMI3;
        private PreciseRadio RadioBtnDisconnect;
        private PreciseLabel lblDesc1;
        private PreciseLabel lblDesc2;
        private System.ComponentModel.IContainer components = null;

        public StepInstallType(APM_BaseWizard myWizard) : base(myWizard)
        {
            InitializeComponent();
            StepTitle = Wizard.Text;
            clsResource.TranslateControls(this.Controls);
        }

        private void StepInstallType_ShowingStep(object sender, ShowStepEventArgs e)
        {
            // Must have for the Wizard framework...
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_INSTALL_PROPERTIES);
            APM_Wizard myWiz = (APM_Wizard)Wizard;
            
            // An add run starts from an empty left bar.
            if (myWiz.pressedAdd)
            {
                Wizard.LeftBarClearAll();
            }

            // Other oninit callls
            if (ReloadStep)
            {
                ReloadStep = false;

                LblTextDesc.Text = clsResource.GetTRes("~InstallTypeDesc");
                // All radios are hidden and unchecked before login, so a choice left from an
                // earlier showing cannot pass validation if the login or the request fails.
                setAdd(false, false);
                setRemove(false);

                // first do login
                bool loginDone = myWiz.Login();

                // On a failed login no radio becomes visible, so no branch in validation matches
                // and Next is cancelled.
                if (!loginDone)
                    return;

                Request reqPayload = new Request("add-node-settings");
                clsRequest _request = myWiz.GetRequest("in-setup-simple");
                _request.SendRequest(reqPayload.GetData(), true, myWiz, new clsRequest.RequestCallback(SettingsCallback));
            }
        }

        private void SettingsCallback(string Response)
        {
            // The busy indicator is cleared before the response check, so it is cleared even when
            // the response is rejected.
            DisplayCommunicationInProgress(false);

            // On a non-OK response the radios stay hidden and unchecked, so validation cancels
            // Next.
            if (clsProgressRequest.CheckResponse(Response) != clsProgressRequest.ResponseState.RESPONSE_OK)
                return;

            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(Response);
            // The element is mandatory; its value decides whether the install option can be
            // chosen.
            bool allowAdd = com.precise.shared.Shared.XmlUtility.GetChildTextMandatoryAsBool(xDoc, "//allow-add");
            
            APM_Wizard myWiz = (APM_Wizard)Wizard;
            if (myWiz.pressedAdd)
            {
                setAdd(true, allowAdd);
                setResourcesAdd();
            }
            else
            {
                setRemove(true);
                setResourcesRemove();
            }
        }
        
        // if required go to next step.
        private void StepInstall_ValidateStep(object sender, CancelEventArgs e)
        {               
            APM_Wizard myWiz = (APM_Wizard)Wizard;
            // Reset on every validation; StepAgentWindows reads this flag and, when it is false,
            // fetches the executable through the wizard instead of copying it from the media.
            myWiz.IsMainInstall = false;
            
            if (RadioBtnInstI3onMI3.Checked)
            {
                NextStep = "StepFramework";

                // Points the framework step back here, so Back from there returns to this step.
                Wizard.GetStep("StepFramework").PreviousStep = this.Name;
                
                // Builds the left bar for the install path in display order; the PMDB installation
                // entry is left out on purpose.
                Wizard.LeftBarStepAdd(APM_Wizard.LEFT_BAR_STEP_SERVER, false, false);
                Wizard.LeftBarStepAdd(APM_Wizard.LEFT_BAR_STEP_METHOD, false, false);
                
                // skipping LEFT_BAR_STEP_PMDB_INSTALLATION
                Wizard.LeftBarStepAdd(APM_Wizard.LEFT_BAR_STEP_PMDB_TYPE, false, false);
                Wizard.LeftBarStepAdd(APM_Wizard.LEFT_BAR_STEP_PMDB_PROPERTIES, false, false);
                
                Wizard.LeftBarStepAdd(APM_Wizard.LEFT_BAR_STEP_SUMMARY, false, false);
                Wizard.LeftBarStepAdd(APM_Wizard.LEFT_BAR_STEP_LISTENER_INSTALLATION, false, false);
                Wizard.LeftBarStepAdd(APM_Wizard.LEFT_BAR_STEP_FOCAL_INSTALLATION, false, false);
                Wizard.LeftBarStepAdd(APM_Wizard.LEFT_BAR_STEP_ACTION_ITEMS, false, false);
                Wizard.LeftBarStepAdd(APM_Wizard.LEFT_BAR_STEP_FINISH, false, false);
            }
            else if (RadioBtnUninstI3fromMI3.Checked)
            {
                // NextStep is set before prepareForSummary, which may still cancel the move if
                // login fails.
                NextStep = "StepUninstallSummary";

                prepareForSummary(e, "in-setup-progress", "StepUninstall", "~DescriptionUninstallNode");

            }
            else if (RadioBtnConnect.Checked)
            {
                NextStep = "StepConnectI3";
            }
            else if (RadioBtnDisconnect.Checked)
            {
                // Disconnect sends a different message code and points the summary at the
                // disconnect progress step, while sharing the same summary screen as uninstall.
                string msgCode = "in-main-progress-handler";
                prepareForSummary(e, msgCode, "StepProgressDisconnect", "~DescriptionDisconnectingNode");
                NextStep = "StepUninstallSummary";
            }
            else
            {
                // Reached when no radio is checked, which is the state left by a failed login or a
                // rejected settings response.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Used by the uninstall and disconnect branches: logs in, starts the progress request to
        /// the main server, waits for it, then sets the summary step's back link, forward step and
        /// title.
        /// </summary>
        private void prepareForSummary(CancelEventArgs e, string msgcode, string summaryNextStep, string titleRes)
        {
            bool loginDone = ((APM_Wizard)Wizard).Login();

            if (!loginDone)
            {
                DisplayCommunicationInProgress(false);
                e.Cancel = true;
            }
            else
            {
                ((APM_Wizard)Wizard).InitProgReq(((APM_Wizard)Wizard).MI3ServerName, ((APM_Wizard)Wizard).MI3GuiPort, msgcode, ((APM_Wizard)Wizard).strProtocol);
                // Blocks here, polling in 10 ms steps, until the wizard sets
                // blnSetupRequestArrived; the values copied next are read only after that point.
                while (!((APM_Wizard)Wizard).blnSetupRequestArrived)
                    shared.utils.clsUtils.Sleep(10);
                ((APM_Wizard)Wizard).strI3fpServerName = ((APM_Wizard)Wizard).i3FpServerName;

                StepUninstallSummary summary = (StepUninstallSummary)Wizard.GetStep("StepUninstallSummary");
                // The summary's Back always returns here, whichever branch called.
                summary.PreviousStep = STEP_NAME;

                summary.NextStep = summaryNextStep;
                summary.StepTitle = clsResource.GetTRes(titleRes);
            }
        }

        /// <summary>
        /// With setVisible false both add radios are hidden and unchecked. With setVisible true and
        /// setEnabled true, install is checked, enabled and focused. With setVisible true and
        /// setEnabled false, connect is checked and install plus its description are disabled.
        /// </summary>
        private void setAdd(bool setVisible, bool setEnabled)
        {
        
            RadioBtnInstI3onMI3.Visible = setVisible;
            RadioBtnConnect.Visible = setVisible;

            if (setVisible)
            {
                RadioBtnInstI3onMI3.Checked = setEnabled;
                RadioBtnConnect.Checked = !setEnabled;
            
                RadioBtnInstI3onMI3.Enabled = setEnabled;
                // The label colour is switched on only here, so the install description greys out
                // when that option is disabled.
                lblDesc1.EnableChangeColor = true;
                lblDesc1.Enabled = setEnabled;
                if (setEnabled)
                    RadioBtnInstI3onMI3.Focus();
            }
            else
            {
                RadioBtnInstI3onMI3.Checked = false;
                RadioBtnConnect.Checked = false;
            }
        }

        /// <summary>
        /// Uninstall is the default choice when the remove pair is shown.
        /// </summary>
        private void setRemove(bool setVisible)
        {
            RadioBtnUninstI3fromMI3.Visible = setVisible;
            RadioBtnDisconnect.Visible = setVisible;
            
            if (setVisible)
            {
                RadioBtnUninstI3fromMI3.Checked = true;
                RadioBtnUninstI3fromMI3.Focus();
            }
            else
            {
                RadioBtnUninstI3fromMI3.Checked = false;
                RadioBtnDisconnect.Checked = false;
            }
        }

        /// <summary>
        /// The two description labels are reused; their texts depend on whether the add or the
        /// remove pair is shown.
        /// </summary>
        private void setResourcesAdd()
        {
            StepTitle = clsResource.GetTRes("~DescriptionAddNode");
            StepDescription = clsResource.GetTRes("~InstallTypeTitleAdd");
            lblDesc1.Text = clsResource.GetRes("InstallTypeInstI3onMI3Desc");
            lblDesc2.Text = clsResource.GetRes("InstallTypeConnectDesc");
        }

        private void setResourcesRemove()
        {
            StepTitle = clsResource.GetTRes("~DescriptionDelNode");
            StepDescription = clsResource.GetTRes("~InstallTypeTitleDel");
            lblDesc1.Text = clsResource.GetRes("InstallTypeUninstI3fromMI3Desc");
            lblDesc2.Text = clsResource.GetRes("InstallTypeDisconnectDesc");
        }   

        #region Visual Studio component

        /// <summary>
        /// Frees the designer container, if one exists, before the base class cleans up.
        /// </summary>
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
            RadioBtnInstI3onMI3 = new PreciseRadio();
            RadioBtnConnect = new PreciseRadio();
            RadioBtnUninstI3fromMI3 = new PreciseRadio();
            RadioBtnDisconnect = new PreciseRadio();
            lblDesc1 = new PreciseLabel();
            lblDesc2 = new PreciseLabel();
            SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Text = "~InstallTypeDesc1";
            // 
            // RadioBtnInstI3onMI3
            // 
            this.RadioBtnInstI3onMI3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.RadioBtnInstI3onMI3.Location = new System.Drawing.Point(20, 44);
            this.RadioBtnInstI3onMI3.Margin = new System.Windows.Forms.Padding(0, 0, 0, 13);
            this.RadioBtnInstI3onMI3.Name = "RadioBtnInstI3onMI3";
            this.RadioBtnInstI3onMI3.Size = new System.Drawing.Size(194, 20);
            this.RadioBtnInstI3onMI3.TabIndex = 0;
            this.RadioBtnInstI3onMI3.Text = "~InstallTypeInstI3onMI3Btn";
            this.RadioBtnInstI3onMI3.Visible = false;
            // 
            // RadioBtnConnect
            // 
            this.RadioBtnConnect.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.RadioBtnConnect.Location = new System.Drawing.Point(19, 94);
            this.RadioBtnConnect.Margin = new System.Windows.Forms.Padding(0, 0, 0, 13);
            this.RadioBtnConnect.Name = "RadioBtnConnect";
            this.RadioBtnConnect.Size = new System.Drawing.Size(175, 20);
            this.RadioBtnConnect.TabIndex = 1;
            this.RadioBtnConnect.Text = "~InstallTypeConnectBtn";
            this.RadioBtnConnect.Visible = false;
            // 
            // RadioBtnUninstI3fromMI3
            // 
            this.RadioBtnUninstI3fromMI3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.RadioBtnUninstI3fromMI3.Location = new System.Drawing.Point(19, 44);
            this.RadioBtnUninstI3fromMI3.Margin = new System.Windows.Forms.Padding(0, 0, 0, 13);
            this.RadioBtnUninstI3fromMI3.Name = "RadioBtnUninstI3fromMI3";
            this.RadioBtnUninstI3fromMI3.Size = new System.Drawing.Size(220, 20);
            this.RadioBtnUninstI3fromMI3.TabIndex = 0;
            this.RadioBtnUninstI3fromMI3.Text = "~InstallTypeUninstI3fromMI3Btn";
            this.RadioBtnUninstI3fromMI3.Visible = false;
            // 
            // RadioBtnDisconnect
            // 
            this.RadioBtnDisconnect.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.RadioBtnDisconnect.Location = new System.Drawing.Point(19, 94);
            this.RadioBtnDisconnect.Margin = new System.Windows.Forms.Padding(0, 0, 0, 13);
            this.RadioBtnDisconnect.Name = "RadioBtnDisconnect";
            this.RadioBtnDisconnect.Size = new System.Drawing.Size(190, 20);
            this.RadioBtnDisconnect.TabIndex = 1;
            this.RadioBtnDisconnect.Text = "~InstallTypeDisconnectBtn";
            this.RadioBtnDisconnect.Visible = false;
            // 
            // lblDesc1
            // 
            this.lblDesc1.DoGotFocus = false;
            this.lblDesc1.DrawBorder = false;
            this.lblDesc1.EnableChangeColor = false;
            this.lblDesc1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lblDesc1.Location = new System.Drawing.Point(19, 69);
            this.lblDesc1.Name = "lblDesc1";
            this.lblDesc1.ShowFocus = true;
            this.lblDesc1.Size = new System.Drawing.Size(606, 13);
            this.lblDesc1.TabIndex = 2;
            this.lblDesc1.TabStop = false;
            this.lblDesc1.Text = "Desc1";
            // 
            // lblDesc2
            // 
            this.lblDesc2.DoGotFocus = false;
            this.lblDesc2.DrawBorder = false;
            this.lblDesc2.EnableChangeColor = false;
            this.lblDesc2.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lblDesc2.Location = new System.Drawing.Point(19, 119);
            this.lblDesc2.Name = "lblDesc2";
            this.lblDesc2.ShowFocus = true;
            this.lblDesc2.Size = new System.Drawing.Size(606, 30);
            this.lblDesc2.TabIndex = 2;
            this.lblDesc2.TabStop = false;
            this.lblDesc2.Text = "Desc2";
            // 
            // Type
            // 
            this.Controls.Add(this.lblDesc2);
            this.Controls.Add(this.lblDesc1);
            this.Controls.Add(this.RadioBtnDisconnect);
            this.Controls.Add(this.RadioBtnUninstI3fromMI3);
            this.Controls.Add(this.RadioBtnConnect);
            this.Controls.Add(this.RadioBtnInstI3onMI3);
            this.Name = STEP_NAME;
            this.NextStep = "StepFramework";
            this.PreviousStep = "StepWelcomeLicense";
            this.StepDescription = "~InstallTypeTitle";
            this.ValidateStep += new System.ComponentModel.CancelEventHandler(this.StepInstall_ValidateStep);
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepInstallType_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.RadioBtnInstI3onMI3, 0);
            this.Controls.SetChildIndex(this.RadioBtnConnect, 0);
            this.Controls.SetChildIndex(this.RadioBtnUninstI3fromMI3, 0);
            this.Controls.SetChildIndex(this.RadioBtnDisconnect, 0);
            this.Controls.SetChildIndex(this.lblDesc1, 0);
            this.Controls.SetChildIndex(this.lblDesc2, 0);
            ResumeLayout(false);
        }
        #endregion



        #endregion

    }
}

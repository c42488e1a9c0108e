/*
 * Collects the server name or IP, listener port, admin user and password for one wizard step. The
 * constructor sets up masks, password hiding and validation, and the show handler rebuilds the
 * left bar. The validate handler lowercases the server name, checks the fields, then checks by DNS
 * lookup that the name resolves, cancelling the move on any failure. The save handler copies the
 * four values, with the host lowercased, into the StepProgressConnect step.
 */
using System;
using System.ComponentModel;
using System.Net;
using com.precise.shared.resource;
using com.precise.shared.utils;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.logger;

namespace com.precise.framework
{

    public partial class StepConnectI3 : com.precise.shared.i3WizardFramework.APM_BaseInteriorStep
    {
        public const string STEP_NAME = "StepConnectI3";
        private const string SESSION_ID= "%session-id%";

        #region Validation stuff
       com.precise.shared.BaseControls.PreciseValidation m_validation;
        #endregion Validation stuff
       public StepConnectI3(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            InitializeComponent();

            // This replaces the StepTitle resource key set in InitializeComponent, so it has to
            // run after that call.
            StepTitle = this.Wizard.Text;
            // Runs after InitializeComponent, so the texts set in the designer already exist to be
            // translated.
            clsResource.TranslateControls(this.Controls);

            // The designer leaves PasswordChar as '\0'; the password is only masked from here on.
            I3EditAdminPass.PasswordChar = '*';
            // Accepts 1 to 65535 with no leading zeros: "8080" matches [1-9]\d{0,3}, "65535"
            // matches 6553[0-5], while "65536", "70000" and "0080" match no branch.
            I3EditListenerPort.SetMaskRegularExpression(@"^(6553[0-5]|655[0-2]\d|65[0-4]\d\d|6[0-4]\d{3}|[1-5]\d{4}|[1-9]\d{0,3}|1)$");
            
            #region Validation stuff

            // All four text boxes are registered, so the Validate call in the validate handler
            // covers each of them.
            m_validation = new com.precise.shared.BaseControls.PreciseValidation();
            m_validation.SetControl(I3EditAdminPass);
            m_validation.SetControl(I3EditListenerPort);
            m_validation.SetControl(I3EditServerName);
            m_validation.SetControl(I3EditAdminUser);

            #endregion Validation stuff
        }

        private void StepConnectI3_ShowingStep(object sender, ShowStepEventArgs e)
        {
            // Clearing first means each show of the step rebuilds the list rather than adding the
            // four entries again.
            Wizard.LeftBarClearAll();

            // These are resource keys for the left-bar entries; LEFT_BAR_STEP_INSTALL_PROPERTIES must
            // match the key passed to LeftBarStepSetCurrent.
            Wizard.LeftBarStepAdd(APM_Wizard.LEFT_BAR_STEP_INSTALL_PROPERTIES, false, false);
            Wizard.LeftBarStepAdd(APM_Wizard.LEFT_BAR_STEP_INSTALL, false, false);
            Wizard.LeftBarStepAdd(APM_Wizard.LEFT_BAR_STEP_ACTION_ITEMS, false, false);
            Wizard.LeftBarStepAdd(APM_Wizard.LEFT_BAR_STEP_FINISH, false, false);
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_INSTALL_PROPERTIES);

            setNextButtonText();
            this.I3EditServerName.Focus();
        }
        private void setNextButtonText()
        {
            Wizard.SummaryButtonText = clsResource.GetRes("ConnectButton");
            NextStep = this.NextStep;
        }

        //################################################################
        private void StepConnectI3_ValidateStep(object sender, System.ComponentModel.CancelEventArgs e)
        {
            
            I3EditServerName.Text = clsUtils.lower(I3EditServerName.Text);


            // A failed check cancels the move before any network lookup is tried.
            if (!m_validation.Validate())
            {
                e.Cancel = true;
                return;
            }

            try
            {
                // Only whether the lookup succeeds matters. Dns.GetHostEntry throws when the name
                // cannot be resolved, and the catch block handles that.
                IPAddress[] ipaddr = Dns.GetHostEntry(clsUtils.lower(I3EditServerName.Text)).AddressList;
            }
            catch(Exception m_excp)
            {
                string l_msg;
                l_msg = clsResource.GetText(@"FWmessage5");
                // The message is logged as Severe together with the exception, and the same text
                // is shown to the user.
                clsLogger.log(l_msg + ". Failed in function Dns.GetHostEntry: " + m_excp.Message, clsLogger.LogLevels.Severe, m_excp);
                ((APM_Wizard)this.Wizard).ShowErrorMsg(l_msg + ": "+ m_excp.Message);
                I3EditServerName.Focus();
                e.Cancel = true;
            }
        }

        //################################################################
        private void StepConnectI3_SaveDataStep(object sender, EventArgs e)
        {
            ((StepProgressConnect)Wizard.GetStep("StepProgressConnect")).i3ProxyHost = clsUtils.lower(I3EditServerName.Text);
            ((StepProgressConnect)Wizard.GetStep("StepProgressConnect")).i3ProxyPort = I3EditListenerPort.Text;
            ((StepProgressConnect)Wizard.GetStep("StepProgressConnect")).i3ProxyAdminUser = I3EditAdminUser.Text;
            ((StepProgressConnect)Wizard.GetStep("StepProgressConnect")).i3ProxyAdminPass = I3EditAdminPass.Text;
        }
    }
}

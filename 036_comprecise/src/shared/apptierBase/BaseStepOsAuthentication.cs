/*
 * Wizard step that collects an OS user, domain and password. Each time the step is shown, it
 * asynchronously requests the stored values, fills the boxes from the reply and blanks the
 * password. Next validates the user and domain, sends all three values, and moves on through
 * base.OnNext only after an OK reply. SetNextStep lets another step route the wizard to this step,
 * or past it, depending on a flag in a server response.
 */
using System.ComponentModel;
using System.Drawing;
using com.precise.shared.BaseControls;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.clsRequest;
using com.precise.shared.resource;
using com.precise.shared.progressRequest;
using com.precise.shared.i3WizardFramework;

namespace com.precise.shared.apptierBase
{
    public class BaseStepOsAuthentication : BaseApptierStep
    {
        /// <summary>
        /// Used as the control's Name and as the target that SetNextStep assigns.
        /// </summary>
        public const string STEP_NAME = "BaseStepOsAuthentication";
        /// <summary>
        /// Key passed to LeftBarStepSetCurrent when the step is shown.
        /// </summary>
        public const string LEFT_BAR_STEP_OS_AUTHENTICATION         = "4524";
        /// <summary>
        /// Response field that SetNextStep reads as a boolean.
        /// </summary>
        public const string OS_REQUIRED                             = "os-required";


        /// <summary>
        /// Covers only the domain and user boxes.
        /// </summary>
        private PreciseValidation m_validation;

        private object mutex = new object();
        #region GUI Stuff
        private PreciseTextBox txtPassword;
        private PreciseTextBox txtDomain;
        PreciseLabel labelDomain;
        PreciseLabel labelPassword;    private PreciseTextBox txtUser;
        private PreciseLabel labelUser;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
 
        private System.ComponentModel.Container components = null;
        #endregion GUI Stuff

        private BaseStepOsAuthentication()
        {
        }

        public BaseStepOsAuthentication(string PreviousStep, string NextStep, string StepTitleResource, string ExplanationResource,
                                         APM_BaseWizard myWizard)            : base(myWizard)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Runs after InitializeComponent so that it sees the controls created there.
            clsResource.TranslateControls(Controls);

            this.PreviousStep = PreviousStep;
            this.NextStep = NextStep;
            
            StepTitle = clsResource.GetRes(StepTitleResource);
            StepDescription = "~3234";
            LblTextDesc.Text = clsResource.GetRes(ExplanationResource);

            m_validation = new PreciseValidation();
            m_validation.SetControl(txtDomain);
            m_validation.SetControl(txtUser);

            
            // The stored values are fetched again every time the step is shown.
            ShowingStep += new ShowStepEventHandler(BaseStepOsAuthentication_ShowingStep);
            txtPassword.IsPassword = true;

            txtPassword.SetupName = "os-encrypted-password";
            txtUser.SetupName = "os-user";
            txtDomain.SetupName = "os-domain";

            txtUser.SetMaskRegularExpression(PreciseTextBox.REGEX_USER);
            

        }

        /// <summary>
        /// Marks the left bar, lists the three boxes in a get request, shows the progress display,
        /// and sends; GetAuthenticationCallback handles the reply.
        /// </summary>
        void BaseStepOsAuthentication_ShowingStep(object sender, ShowStepEventArgs e)
        {
            Wizard.LeftBarStepSetCurrent(LEFT_BAR_STEP_OS_AUTHENTICATION);

            SetupRequest req = new SetupRequest("apptier-get-authentication");

            req.AddRequiredField(txtUser);
            req.AddRequiredField(txtDomain);
            req.AddRequiredField(txtPassword);

            DisplayCommunicationInProgress(true);

            Wizard.ProgressRequest.SendProgressRequest(req.GetData(), true, new clsRequest.clsRequest.RequestCallback(GetAuthenticationCallback),
                                                       Wizard.SessionID, "", Wizard);
        }


        private void GetAuthenticationCallback(string strResponse)
        {
            // The progress display is hidden before the check, so it also goes away on a failed
            // reply, which leaves the boxes as they were.
            DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strResponse);

            clsBaseApptierWizard.Fill(doc, txtUser);
            clsBaseApptierWizard.Fill(doc, txtDomain);

            // The password is filled and then blanked, so the box is empty after every fetch.
            clsBaseApptierWizard.Fill(doc, txtPassword);
            txtPassword.Text = "";
        }





        #region events

        /// <summary>
        /// Does not call base.OnNext itself; on success the step only advances from
        /// SetAuthenticationCallback, and on a failed validation it stays put.
        /// </summary>
        public override void OnNext()
        {
            if (m_validation.Validate())
            {
                SetAuthentication();
            }
        }
        #endregion events


        #region request

        /// <summary>
        /// Sends the user, domain and password in one set request.
        /// </summary>
        private void SetAuthentication()
        {
            SetupRequest req = new SetupRequest("apptier-set-authentication");
            
            req.AddParameter(txtUser);
            req.AddParameter(txtDomain);
            
            req.AddParameter(txtPassword);

            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(req.GetData(), true, new clsRequest.clsRequest.RequestCallback(SetAuthenticationCallback),
                                                       Wizard.SessionID, "", Wizard);
        }

        private void SetAuthenticationCallback(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            // Reached only after an OK reply; otherwise the wizard stays on this step.
            base.OnNext();
        }
        #endregion request

        /// <summary>
        /// If the reply is not OK, returns false and leaves step.NextStep unchanged. When
        /// OS_REQUIRED is true, step is routed to this step; otherwise it goes to this step's own
        /// NextStep, skipping the authentication step.
        /// </summary>
        public bool SetNextStep(BaseAppTierWizard wizard, BaseApptierStep step, string response)
        {
            if (clsProgressRequest.CheckResponse(response) != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return false;
            }

            SetupResponse oResponse = new SetupResponse(response);

            if (oResponse.GetSelectedValueAsBool(OS_REQUIRED))
            {

                step.NextStep = STEP_NAME;
            }
            else
            {
                step.NextStep = NextStep;
            }

            return true;
        }
        #region GUI
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each SetChildIndex(…, 0) call moves a control to the front, so the last one,
        /// txtPassword, ends up frontmost; the height of 18 given in each Size is the height
        /// PreciseTextBox enforces anyway.
        /// </summary>
        private void InitializeComponent()
        {

            this.txtPassword = new PreciseTextBox();
            this.txtDomain = new PreciseTextBox();
            this.labelDomain = new PreciseLabel();
            this.labelPassword = new PreciseLabel();
            this.txtUser = new PreciseTextBox();
            this.labelUser = new PreciseLabel();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Size = new System.Drawing.Size(606, 30);
            // 
            // txtPassword
            // 
            this.txtPassword.BackColor = System.Drawing.Color.White;
            this.txtPassword.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtPassword.DoGotFocus = false;
            this.txtPassword.DrawBorder = true;
            this.txtPassword.ForeColor = System.Drawing.Color.White;
            this.txtPassword.Location = new System.Drawing.Point(300, 81);
            this.txtPassword.MaxLength = 32767;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.SelectionLength = 0;
            this.txtPassword.SelectionStart = 0;
            this.txtPassword.Size = new System.Drawing.Size(325, 18);
            this.txtPassword.TabIndex = 91;
            // 
            // txtDomain
            // 
            this.txtDomain.BackColor = System.Drawing.Color.White;
            this.txtDomain.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtDomain.DoGotFocus = false;
            this.txtDomain.DrawBorder = true;
            this.txtDomain.ForeColor = System.Drawing.Color.White;
            this.txtDomain.Location = new System.Drawing.Point(300, 106);
            this.txtDomain.MaxLength = 32767;
            this.txtDomain.Name = "txtDomain";
            this.txtDomain.PasswordChar = '\0';
            this.txtDomain.SelectionLength = 0;
            this.txtDomain.SelectionStart = 0;
            this.txtDomain.Size = new System.Drawing.Size(325, 18);
            this.txtDomain.TabIndex = 93;
            // 
            // labelDomain
            // 
            this.labelDomain.BackColor = System.Drawing.Color.Transparent;
            this.labelDomain.DoGotFocus = false;
            this.labelDomain.DrawBorder = false;
            this.labelDomain.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelDomain.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.labelDomain.Location = new System.Drawing.Point(19, 106);
            this.labelDomain.Name = "labelDomain";
            this.labelDomain.ShowFocus = true;
            this.labelDomain.Size = new System.Drawing.Size(275, 14);
            this.labelDomain.TabIndex = 92;
            this.labelDomain.TabStop = false;
            this.labelDomain.Text = "~3233";
            // 
            // labelPassword
            // 
            this.labelPassword.BackColor = System.Drawing.Color.Transparent;
            this.labelPassword.DoGotFocus = false;
            this.labelPassword.DrawBorder = false;
            this.labelPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelPassword.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.labelPassword.Location = new System.Drawing.Point(19, 81);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.ShowFocus = true;
            this.labelPassword.Size = new System.Drawing.Size(275, 14);
            this.labelPassword.TabIndex = 90;
            this.labelPassword.TabStop = false;
            this.labelPassword.Text = "~3232";
            // 
            // txtUser
            // 
            this.txtUser.BackColor = System.Drawing.Color.White;
            this.txtUser.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtUser.DoGotFocus = false;
            this.txtUser.DrawBorder = true;
            this.txtUser.ForeColor = System.Drawing.Color.White;
            this.txtUser.Location = new System.Drawing.Point(300, 56);
            this.txtUser.MaxLength = 32767;
            this.txtUser.Name = "txtUser";
            this.txtUser.PasswordChar = '\0';
            this.txtUser.SelectionLength = 0;
            this.txtUser.SelectionStart = 0;
            this.txtUser.Size = new System.Drawing.Size(325, 18);
            this.txtUser.TabIndex = 88;
            // 
            // labelUser
            // 
            this.labelUser.BackColor = System.Drawing.Color.Transparent;
            this.labelUser.DoGotFocus = false;
            this.labelUser.DrawBorder = false;
            this.labelUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelUser.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.labelUser.Location = new System.Drawing.Point(19, 56);
            this.labelUser.Name = "labelUser";
            this.labelUser.ShowFocus = true;
            this.labelUser.Size = new System.Drawing.Size(275, 14);
            this.labelUser.TabIndex = 89;
            this.labelUser.TabStop = false;
            this.labelUser.Text = "~3231";
            // 
            // BaseStepOsAuthentication
            // 
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.txtDomain);
            this.Controls.Add(this.labelDomain);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.txtUser);
            this.Controls.Add(this.labelUser);
            this.Name = STEP_NAME;
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.labelUser, 0);
            this.Controls.SetChildIndex(this.txtUser, 0);
            this.Controls.SetChildIndex(this.labelPassword, 0);
            this.Controls.SetChildIndex(this.labelDomain, 0);
            this.Controls.SetChildIndex(this.txtDomain, 0);
            this.Controls.SetChildIndex(this.txtPassword, 0);
            this.ResumeLayout(false);

        }
        #endregion GUI

    }
}

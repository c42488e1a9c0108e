/*
 * Shows a wizard step with one drop-down for the servlet's J2EE instance. Each time the step is
 * shown, ShowingStep sends an "apptier-get-servlet-details" request, and GetServletData_CBF fills
 * the combo from the XML reply and enables its panel. On Next, the step requires a non-empty
 * selection and sends it in an "apptier-set-servlet-details" request. SetServletData_CBF then
 * moves to the summary step only on an OK response. Every request turns the communication
 * indicator on, and its callback turns it off first.
 */
#region Usings

using System;
using System.Windows.Forms;
using System.Xml;

using com.precise.shared;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;
using com.precise.shared.BaseControls;
using com.precise.shared.apptierBase;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.progressRequest;
using com.precise.shared.clsRequest;

#endregion

namespace com.precise.apptiers.oa
{
    /// <summary>
    /// Part of the Apps collector setup wizard
    /// Forms listener step: selects the J2EE instance of the servlet.
    /// </summary>
    public class StepOAFormsListener : BaseApptierStep
    {
        #region Controls

        private Panel panel1;

        public PreciseCombo cmbJVM;
        private PreciseLabel label6;
        #endregion
        #region Consts
        public const string STEP_NAME = "StepOAFormsListener";
        #endregion

        #region Class Members
        private System.ComponentModel.IContainer components = null;
        #endregion
        #region CTOR
        /// constructor
        /// <param name="myWizard">the wizard</param>
        public StepOAFormsListener(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            InitializeComponent();

            // Translation runs after InitializeComponent so that it covers the controls created
            // there, including those whose Text is a resource key.
            clsResource.TranslateControls(Controls);
            //Set the fields obligation

            cmbJVM.SetupName = "j2ee-instance-name";
        }
        #endregion


        /// <summary>
        /// Runs on every show, not only the first, so the combo is requested again each time the
        /// step appears; PreviousStep and NextStep are also reset here.
        /// </summary>
        private void StepOAFormsListener_ShowingStep(object sender, ShowStepEventArgs e)
        {
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_INSIGHT);
            PreviousStep = "StepOAProperties";
            NextStep = "StepSummary";

            DisplayCommunicationInProgress(true);
            SetupRequest request = new SetupRequest("apptier-get-servlet-details");
            request.AddRequiredField(cmbJVM);
            // The reply is passed to GetServletData_CBF, which clears the indicator set just
            // above.
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true,
                new clsRequest.RequestCallback(GetServletData_CBF),
                    Wizard.SessionID, "", Wizard);
        }
        private void GetServletData_CBF(String strResponse)
        {
            // The indicator is cleared before the state check so that it is also turned off for
            // failed responses.
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState state =
                clsProgressRequest.CheckResponse(strResponse);
            if (state != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                // On a non-OK reply this method neither fills the combo nor enables panel1,
                // leaving the combo as it was.
                return;
            }
            XmlDocument document = new XmlDocument();
            document.LoadXml(strResponse);
            clsBaseApptierWizard.Fill(document, cmbJVM);
            panel1.Enabled = true;
        }


        /// <summary>
        /// Handles next step
        /// </summary>
        public override void OnNext()
        {
            // An empty combo text makes Next do nothing, and this method shows no message.
            if (!CheckFields())
            {
                return;
            }

            // The save request carries the combo through AddParameter, where the show request
            // listed it with AddRequiredField.
            SetupRequest request = new SetupRequest("apptier-set-servlet-details");
            request.AddParameter(cmbJVM);
            DisplayCommunicationInProgress(true);

            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true,
                new clsRequest.RequestCallback(SetServletData_CBF),
                    Wizard.SessionID, "", Wizard);
        }

        /// <summary>
        /// Moves on when the servlet details were saved
        /// </summary>
        /// <param name="strResponse">the server response</param>
        private void SetServletData_CBF(String strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState state =
                clsProgressRequest.CheckResponse(strResponse);
            // Any other state keeps the wizard on this step, and the user can press Next again.
            if (state == clsProgressRequest.ResponseState.RESPONSE_OK)
            {

                // NextStep is set again right before base.OnNext, so the move goes to the summary
                // even if NextStep changed after the step was shown.
                NextStep = "StepSummary";
                base.OnNext();
            }
        }


        #region Functions
        /// <summary>
        /// Check that the user entered all the mandatory fields. 
        /// </summary>
        /// <returns>return if the fields are fitted</returns>
        private bool CheckFields()
        {
            // Only the exact empty string counts as missing; a text made of spaces passes.
            if (cmbJVM.Text == "")
            {
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on explicit disposal; base.Dispose runs in
            // both cases.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmbJVM = new com.precise.shared.BaseControls.PreciseCombo();
            this.label6 = new com.precise.shared.BaseControls.PreciseLabel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Location = new System.Drawing.Point(19, 19);
            this.LblTextDesc.Size = new System.Drawing.Size(606, 31);
            this.LblTextDesc.Text = "~3483";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cmbJVM);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Location = new System.Drawing.Point(0, 56);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(644, 51);
            this.panel1.TabIndex = 88;
            // 
            // cmbJVM
            // 
            this.cmbJVM.BackColor = System.Drawing.Color.Transparent;
            this.cmbJVM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbJVM.Location = new System.Drawing.Point(300, 0);
            this.cmbJVM.Name = "cmbJVM";
            this.cmbJVM.SelectedIndex = -1;
            this.cmbJVM.Size = new System.Drawing.Size(325, 18);
            this.cmbJVM.TabIndex = 2;
            this.cmbJVM.Value = "";
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.White;
            this.label6.DrawBorder = false;
            this.label6.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label6.Location = new System.Drawing.Point(19, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(198, 23);
            this.label6.TabIndex = 87;
            this.label6.Text = "~3484";
            // 
            // StepOAFormsListener
            // 
            this.Controls.Add(this.panel1);
            this.Name = "StepOAFormsListener";
            this.StepDescription = "~OALis";
            this.StepTitle = "~OATitle";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepOAFormsListener_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}

/*
 * Runs a wizard step that collects connection settings for a Sybase instance: a collector server,
 * instance server, instance name, port, user and password. Each time the step is shown with
 * ReloadStep set, it asks the server either for the stored values of the entity being edited or
 * just for the collector server list, and FillScreen copies the XML reply into the controls. Next
 * and Advanced both validate first and then send every field, including the password, in an
 * asynchronous request. Next hands the reply to the OS authentication step to decide whether to
 * move on, while Advanced opens a modal dialog. Adding a server re-requests the collector list,
 * and iSelectedTab carries the dialog's last tab between openings.
 */
using System;
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using com.precise.shared.i3WizardFramework;
using System.Xml;
using com.precise.shared.apptierBase;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.clsRequest;   

namespace com.precise.apptiers.sybase
{ 
    public partial class StepSybaseProperties : BaseApptierStep
    {
        /// <summary>
        /// The designer assigns this constant to the step's Name.
        /// </summary>
        public const string STEP_NAME = "StepSybaseProperties";
        /// <summary>
        /// Only the controls passed to SetControl in the constructor are checked by IsScreenValid;
        /// txtPassword is never registered, so an empty password passes validation.
        /// </summary>
        private PreciseValidation m_validation = null;
        /// <summary>
        /// Holds the advanced dialog's last selected tab so the next opening starts on it; the
        /// first opening applies -1.
        /// </summary>
        private int iSelectedTab = -1;
                
        
        public StepSybaseProperties(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            InitializeComponent();
            clsResource.TranslateControls(Controls);

            m_validation = new PreciseValidation();

            txtPassword.IsPassword = true;
            // The SetupName strings are the field names these controls carry; FillScreen also
            // passes cmbServerCollector.SetupName explicitly to fill btnAdd.
            txtPassword.SetupName = "sybase-i3-encrypted-password";
            cmbServerCollector.SetupName = "collector-server-machine-name";
            txtServerInstance.SetupName = "instance-server-machine-name";
            txtInstance.SetupName = "sybase-instance-name";
            txtServerPort.SetupName = "sybase-port";
            txtUser.SetupName = "sybase-i3-user";

            txtInstance.SetEmptyTextLabelDefault();

            m_validation.SetControl(cmbServerCollector);            
            m_validation.SetControl(txtInstance);
            m_validation.SetControl(txtServerInstance);
            m_validation.SetControl(txtServerPort);                        
            m_validation.SetControl(txtUser);   

        }

        //****************************************************************
        private void StepSybaseProperties_ShowingStep(object sender, ShowStepEventArgs e)
        {
            LblTextDesc.Visible = false;
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PROPERTIES);

            // The reload flag is cleared before the request is sent, so showing the step again
            // does not re-query until something sets ReloadStep back to true.
            if (!ReloadStep)
                return;

            ReloadStep = false;

            if (Wizard.isEdit())
            {
                SendEditRequest();
            }
            else
            {
                SendApptierPropertiesRequest();
            }

        }
        //**************************************************************
        private void SendEditRequest()
        {
            // Asks for the five stored fields of the entity named by EntityId; the password is not
            // among the requested fields.
            SetupRequest request = new SetupRequest("apptier-edit");
            request.AddParameter("instance-id", Wizard.EntityId);
            request.AddParameterSetupMode(SetupRequest.SetupMode.EDIT);
            request.AddRequiredField(txtInstance);
            request.AddRequiredField(txtServerInstance);
            request.AddRequiredField(cmbServerCollector);
            request.AddRequiredField(txtServerPort);
            request.AddRequiredField(txtUser);            
            DisplayCommunicationInProgress(true);
            // The reply arrives asynchronously in FillScreen, which also switches the progress
            // display off.
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, FillScreen, Wizard.SessionID, "", Wizard);
        }

        //*********************************************************************
        private void SendApptierPropertiesRequest()
        {
            DisplayCommunicationInProgress(true);
            // In new mode only the collector server list is needed, so the text fields keep
            // whatever the user typed.
            SetupRequest request = new SetupRequest("apptier-get-servers");
            request.AddRequiredField(cmbServerCollector);
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, FillScreen, Wizard.SessionID, "", Wizard);
        }

        //*****************************************************************
        private void FillScreen(string strResponse)
        {
            // The progress display is turned off before the response check, so a failed reply does
            // not leave it showing.
            DisplayCommunicationInProgress(false);

            // On any state other than RESPONSE_OK the controls are left unchanged.
            if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
                return;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(strResponse);
            clsBaseApptierWizard.Fill(xmlDoc, cmbServerCollector);
            // btnAdd is filled from the same collector field as the combo.
            clsBaseApptierWizard.Fill(xmlDoc, btnAdd, cmbServerCollector.SetupName);

            // The text fields are overwritten from the reply only in edit mode.
            if (Wizard.isEdit())
            {
                clsBaseApptierWizard.Fill(xmlDoc,txtServerInstance);
                clsBaseApptierWizard.Fill(xmlDoc, txtInstance);
                clsBaseApptierWizard.Fill(xmlDoc, txtServerPort);
                clsBaseApptierWizard.Fill(xmlDoc, txtUser);                
            }

        }

        //***************************************************************************
        private void btnAdvance_Click(object sender, EventArgs e)
        {
            if (!IsScreenValid())
                return;

            SendApptierAdvanced();
        }

        //*******************************************************
        public override void OnNext()
        {
            // base.OnNext is not called here; the move to the next step happens later in
            // SetInstanceDataCallBackNext, and only if the OS authentication step agrees.
            if (!IsScreenValid())
                return;

            SendApptierVerifyInstance();
        }
        //*****************************************************************
        private void SendApptierVerifyInstance()
        {
            DisplayCommunicationInProgress(true);
            SetupRequest request = new SetupRequest("apptier-verify-instance");
            request.AddParameter(cmbServerCollector);
            request.AddParameter(txtServerInstance);
            request.AddParameter(txtInstance);
            request.AddParameter(txtServerPort);
            request.AddParameter(txtUser);
            request.AddParameter(txtPassword);
            // Requests these two values back in the reply, which is then passed as a whole to the
            // OS authentication step.
            request.AddRequiredField("force-advanced");
            request.AddRequiredField("os-required");
           
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, SetInstanceDataCallBackNext, Wizard.SessionID, "", Wizard);
        }
        //*********************************************************
        private void SendApptierAdvanced()
        {
            DisplayCommunicationInProgress(true);
            SetupRequest request = new SetupRequest("apptier-advanced");
            request.SetPopup(SetupRequest.PopupType.OPEN);
            request.AddParameter(cmbServerCollector);
            request.AddParameter(txtServerInstance);
            request.AddParameter(txtInstance);
            request.AddParameter(txtServerPort);
            request.AddParameter(txtUser);
            request.AddParameter(txtPassword);
            // Adds the general tab's fields in ALL mode to the same request before it is sent.
            GeneralTab.UpdateGetRequest(request, GeneralTab.GeneralTabMode.ALL);                                

            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, AdvancedOpenCallBack, Wizard.SessionID, "", Wizard);
        }
        //*********************************************************
        private void SetInstanceDataCallBackNext(string response)
        {
            DisplayCommunicationInProgress(false);
            
            // Looks up the step registered as "BaseStepOsAuthentication" and casts it, so that
            // step must be a StepSybaseOsAuthentication; this callback does not run CheckResponse
            // itself.
            StepSybaseOsAuthentication stepNext = (StepSybaseOsAuthentication)Wizard.GetStep("BaseStepOsAuthentication");
            // The wizard advances only when SetNextStep returns true.
            if (stepNext.SetNextStep(Wizard, this, response) == true)
                base.OnNext();
        }
        //*********************************************************
        private void AdvancedOpenCallBack(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
                return;

            frmAdvance frm = new frmAdvance(Wizard, strResponse);            
            // Restores the tab the user last viewed.
            frm.AdvancedTab.SelectedIndex = iSelectedTab;
            frm.ShowDialog();
            DialogResult dialogRes = frm.DialogResult;
            // The tab index and the dialog result are read before Dispose, after which the form
            // must not be used.
            iSelectedTab = frm.AdvancedTab.SelectedIndex;
            frm.Dispose();

            // Any result other than OK, such as closing or cancelling, sends an apptier-advanced
            // request marked CANCEL; on OK nothing more is sent from here.
            if (dialogRes != DialogResult.OK)
            {
                SetupRequest request = new SetupRequest("apptier-advanced");
                request.SetPopup(SetupRequest.PopupType.CANCEL);
                DisplayCommunicationInProgress(true);

                Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, SetAdvancedCallBackFunc, Wizard.SessionID, "", Wizard);
            }
        }

        //******************************************************************************
        private void SetAdvancedCallBackFunc(string strResponse)
        {
            // Only clears the progress display; the cancel reply's content is ignored.
            DisplayCommunicationInProgress(false);
            return;
        }       

        //************************************************
        private bool IsScreenValid()
        {
            return m_validation.Validate();
        }

        //*******************************************************
        private void btnAdd_Click(object sender, EventArgs e)
        {
            DialogResult dialogRes;
            dialogRes = BaseAppTierWizard.addServerWizardWrapper(Wizard, null, cmbServerCollector);
            // On OK the collector list is requested again so FillScreen refills the combo,
            // including any newly added server.
            if (dialogRes == DialogResult.OK)
                SendApptierPropertiesRequest();
        }


    }
}

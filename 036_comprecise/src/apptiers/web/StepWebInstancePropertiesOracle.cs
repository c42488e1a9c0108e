/*
 * Runs one application-tier wizard step that collects properties for a web instance from
 * server-supplied data. When the step is shown with ReloadStep set, it clears the fields and sends
 * "apptier-get-oracle-as-data"; the callback fills the detected-instance list, the web server
 * versions, the file paths, the instance name and a note label. Selection changes form a chain of
 * server requests: the web server version refills the application combo, and the application
 * refills the application version combo. Picking a detected instance copies that instance's XML
 * values into the fields. Next validates, sends "apptier-set-oracle-as-data", and passes the
 * response to StepWebDomains. Every request goes through Wizard.ProgressRequest with a callback,
 * and every callback first turns off the in-progress display.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using com.precise.apptiers.web;
using com.precise.shared;
using com.precise.shared.BaseControls;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.resource;
using com.precise.shared.apptierBase;
using com.precise.shared.progressRequest;
using com.precise.shared.I3BrowserDialog;
using com.precise.shared.clsRequest;

namespace com.precise.apptiers.web
{
    /// <summary>
    /// In this step the user can give properties to the instance (instance name, web site version etc.)
    /// </summary>
    public class StepWebInstancePropertiesOracle : BaseApptierStep
    {
        /// <summary>
        /// The step name
        /// </summary>
        public const string STEP_NAME = "StepWebInstancePropertiesOracle";

        /// <summary>
        /// The validation controller
        /// </summary>
        private PreciseValidation m_validation;

        /// <summary>
        /// Tab index of the advanced dialog, kept between openings. It starts at -1 and is pushed
        /// into the dialog before it is shown, then read back after it closes, so reopening the
        /// dialog returns to the last tab used.
        /// </summary>
        private int iSelectedTab = -1;
        private PreciseCombo cmbDetectedInstances;
        private PreciseTextBox txtIntegratedFile;
        private PreciseButton btnBrowseIntegratedFile;
        private PreciseCombo cmbWebSiteVersion;
        private PreciseCombo cmbApplication;
        private PreciseCombo cmbApplicationVersion;
        private PreciseTextBox txtInstanceName;
        private PreciseButton btnAdvanced;
        private PreciseLabel label1;
        private PreciseLabel label2;
        private PreciseLabel label3;
        private PreciseLabel label4;
        private PreciseLabel label5;
        private PreciseLabel label6;
        private PreciseLabel label7;
        private PreciseLabel label8;
        private IContainer components = null;

        /// <summary>
        /// Creates the step
        /// </summary>
        /// <param name="myWizard">The parent wizard</param>
        public StepWebInstancePropertiesOracle(com.precise.shared.i3WizardFramework.APM_BaseWizard myWizard)
            : base(myWizard)
        {
            // The SetupName assignments below must come after this call, because txtConfFile and
            // the other controls only exist once InitializeComponent has created them.
            this.InitializeComponent();
            // Each SetupName is the XML element name used in three places: when a control is named
            // as a required field or parameter, when Fill populates it, and when
            // cmbDetectedInstances_SelectedIndexChanged looks up child nodes of the chosen
            // instance.
            this.cmbWebSiteVersion.SetupName = "web-server-version";
            this.cmbApplication.SetupName = "web-application-used";
            this.cmbApplicationVersion.SetupName = "web-application-used-version";
            this.txtInstanceName.SetupName = "instance-identifier";
            this.cmbDetectedInstances.SetupName = "web-detected-web-site";
            this.txtConfFile.SetupName = "web-configuration-file";
            this.txtIntegratedFile.SetupName = "web-apache-configuration-file";

            // Runs after InitializeComponent so that every designer-created control is present in
            // this.Controls when it is translated.
            clsResource.TranslateControls(this.Controls); //Translate controls
            // Only these five controls are registered, so IsScreenValid never checks
            // txtIntegratedFile or cmbDetectedInstances.
            this.m_validation = new PreciseValidation();
             this.m_validation.SetControl(this.txtConfFile);
            this.m_validation.SetControl(this.txtInstanceName);
            this.m_validation.SetControl(this.cmbWebSiteVersion);
            this.m_validation.SetControl(this.cmbApplication);
            this.m_validation.SetControl(this.cmbApplicationVersion);
            // Clears the designer placeholder text; the real note only appears when
            // GetOracleData_CBF calls FillLabel with the OA_NOTE element.
            lblOaNote.Text = "";

            this.txtInstanceName.SetEmptyTextLabelDefault();

        }

        /// <summary>
        /// Executed when the step is being shown in the wizard
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StepWebInstanceProperties_ShowingStep(object sender, com.precise.shared.i3WizardFramework.ShowStepEventArgs e)
        {
            // Marks the application entry as current in the wizard's left bar each time the step
            // is shown, whether or not data is reloaded.
            this.Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_APPLICATION);

            //"Synchronize" the data with the wizard
            this.Wizard.SessionID = this.Wizard.SessionID;
            this.Wizard.ProgressRequest = this.Wizard.ProgressRequest;

            // ReloadStep gates both the reset and the fetch. It is cleared here, so showing the
            // step again without the flag keeps the user's entries and sends no request.
            if (this.ReloadStep == true)
            {
                this.txtInstanceName.Text = txtConfFile.Text = "";
                // Setting the indices to -1 fires the SelectedIndexChanged handlers, but each one
                // returns early on empty Text, so no chained request is sent during the reset.
                this.cmbDetectedInstances.SelectedIndex = this.cmbWebSiteVersion.SelectedIndex = this.cmbApplication.SelectedIndex = this.cmbApplicationVersion.SelectedIndex = -1;
                // Nothing in this class sets these combos back to Enabled, so whether they become
                // usable depends on what the Fill calls in the callback do.
                this.cmbWebSiteVersion.Enabled = this.cmbApplication.Enabled = this.cmbDetectedInstances.Enabled = this.cmbApplicationVersion.Enabled = false;
                this.ReloadStep = false;

                // Only the first-level fields are requested here; cmbApplication and
                // cmbApplicationVersion are filled later by the chained requests that selections
                // trigger.
                SetupRequest Request = new SetupRequest("apptier-get-oracle-as-data");
                Request.AddRequiredField(cmbWebSiteVersion);
                Request.AddRequiredField(txtInstanceName);
                Request.AddRequiredField(cmbDetectedInstances);
                Request.AddRequiredField(txtIntegratedFile);
                Request.AddRequiredField(txtConfFile);
                Request.AddRequiredField(OA_NOTE);

                
                // Turned off again at the start of GetOracleData_CBF, which runs when the
                // asynchronous response arrives.
                DisplayCommunicationInProgress(true);
                Wizard.ProgressRequest.SendProgressRequest(Request.GetData(), true, new clsRequest.RequestCallback(GetOracleData_CBF), Wizard.SessionID, "", this.Wizard);
            }
        }
       /// <summary>
       /// Element name for the note text. It is passed as a plain string both in the request and to
       /// FillLabel, because the label has no SetupName.
       /// </summary>
       const string OA_NOTE= "web-oa-clarification";

       /// <summary>
       /// Handles the response to the initial data request. On any status other than RESPONSE_OK
       /// nothing is filled, so the fields stay cleared and the combos stay disabled.
       /// </summary>
       private void GetOracleData_CBF(string strResponse)
       {
           this.DisplayCommunicationInProgress(false);
           clsProgressRequest.ResponseState RespnseStatus = clsProgressRequest.CheckResponse(strResponse); //Get the response status (error / ok)

           if (RespnseStatus == clsProgressRequest.ResponseState.RESPONSE_OK)
           {
               XmlDocument xmlDoc = new XmlDocument();
               xmlDoc.LoadXml(strResponse);

               //Fill the combos with the data.
               clsBaseApptierWizard.Fill(xmlDoc, cmbWebSiteVersion);
               clsBaseApptierWizard.Fill(xmlDoc, txtInstanceName);
               clsBaseApptierWizard.Fill(xmlDoc, cmbDetectedInstances);
                   clsBaseApptierWizard.Fill(xmlDoc, txtConfFile);
                   // Each browse button takes the Enabled state that Fill left on its text box, so
                   // a path field that Fill disabled also has its browse button disabled.
                   btnBrowseConfFile.Enabled = txtConfFile.Enabled;

                   clsBaseApptierWizard.Fill(xmlDoc, txtIntegratedFile);
                   btnBrowseIntegratedFile.Enabled = txtIntegratedFile.Enabled;
                   clsBaseApptierWizard.FillLabel(xmlDoc, lblOaNote, OA_NOTE);
               
           }
       }


        /// <summary>
        /// Set the additional fields according to the web server value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbWebSiteVersion_SelectedIndexChanged(object sender, EventArgs e)
        {
            
            // Empty Text means no selection (for example after the reset in the showing handler),
            // and in that case no request is sent. Otherwise the chosen version is sent as a
            // parameter, and the server is asked for the application list.
            if (this.cmbWebSiteVersion.Text != "")
            {
                SetupRequest Request = new SetupRequest("apptier-set-web-server-version");
                Request.AddParameter(cmbWebSiteVersion);
                Request.AddRequiredField(cmbApplication);

                DisplayCommunicationInProgress(true);
                Wizard.ProgressRequest.SendProgressRequest(Request.GetData(), true, new clsRequest.RequestCallback(SetWebServerVersionCallback), Wizard.SessionID, "", this.Wizard);
            }
            
        }


        /// <summary>
        /// Refill the  web application combo with the relevant data
        /// </summary>
        /// <param name="strResponse"></param>
        private void SetWebServerVersionCallback(string strResponse)
        {
            this.DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState RespnseStatus = clsProgressRequest.CheckResponse(strResponse); //Get the response status (error / ok)

            if (RespnseStatus == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(strResponse);
                // Only cmbApplication is refilled; the application version combo is not cleared
                // here.
                clsBaseApptierWizard.Fill(xmlDoc, cmbApplication);
            }
        }

        /// <summary>
        /// According to the selection of the application(pronto or oa) , need to set the pronto / OA dependent fields
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbApplication_SelectedIndexChanged(object sender, EventArgs e)
        {
            
            // Second link of the chain: a non-empty application selection asks the server for the
            // matching versions. An empty selection sends nothing.
            if (this.cmbApplication.Text != "")
            {
                SetupRequest Request = new SetupRequest("apptier-set-application");
                Request.AddParameter(cmbApplication);
                Request.AddRequiredField(cmbApplicationVersion);

                DisplayCommunicationInProgress(true);
                Wizard.ProgressRequest.SendProgressRequest(Request.GetData(), true, new clsRequest.RequestCallback(SetWebApplicationCallback), Wizard.SessionID, "", this.Wizard);
            }
        }

        /// <summary>
        /// Refill the  web application version combo with the relevant data
        /// </summary>
        /// <param name="strResponse"></param>
        private void SetWebApplicationCallback(string strResponse)
        {
            this.DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState RespnseStatus = clsProgressRequest.CheckResponse(strResponse); //Get the response status (error / ok)

            if (RespnseStatus == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(strResponse);
                // Last link of the chain; nothing further is requested when cmbApplicationVersion
                // changes.
                clsBaseApptierWizard.Fill(xmlDoc, cmbApplicationVersion);
            }
        }

        /// <summary>
        /// According to the selected instance, fill the relevant fields
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbDetectedInstances_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.cmbDetectedInstances.Text != "")
            {
                // The selected item carries its own XML node in XmlItem, so the field values come
                // from that node, not from another server call.
                clsListItem SelectedInstance = (clsListItem)cmbDetectedInstances.SelectedItem; //We want to get the values back

                // Each value is copied only when the child element named by the target's SetupName
                // exists. Example: an item with an instance-identifier child but no
                // web-configuration-file child replaces the instance name and leaves the
                // configuration file text unchanged.
                if (SelectedInstance.XmlItem.SelectSingleNode(this.txtInstanceName.SetupName) != null)
                {
                    this.txtInstanceName.Text = SelectedInstance.XmlItem.SelectSingleNode(this.txtInstanceName.SetupName).InnerText;
                }

                if (SelectedInstance.XmlItem.SelectSingleNode(this.txtConfFile.SetupName) != null)
                {
                    this.txtConfFile.Text = SelectedInstance.XmlItem.SelectSingleNode(this.txtConfFile.SetupName).InnerText;
                }
                if (SelectedInstance.XmlItem.SelectSingleNode(this.txtIntegratedFile.SetupName) != null)
                {
                    this.txtIntegratedFile.Text = SelectedInstance.XmlItem.SelectSingleNode(this.txtIntegratedFile.SetupName).InnerText;
                }
                if (SelectedInstance.XmlItem.SelectSingleNode(this.cmbWebSiteVersion.SetupName) != null)
                {
                    // Selects the matching entry by value. If this changes the selection,
                    // cmbWebSiteVersion_SelectedIndexChanged runs and starts the application
                    // request chain.
                    clsBaseApptierWizard.SelectComboByValue(this.cmbWebSiteVersion, SelectedInstance.XmlItem.SelectSingleNode(this.cmbWebSiteVersion.SetupName).InnerText);
                }

            }
            
        }

        /// <summary>
        /// Shared by the advanced request and the Next request. Only the application version, the
        /// two file paths and the instance name are sent here; the web server version and the
        /// application were already sent by the chained set requests.
        /// </summary>
        private void FillSetRequestParameters(SetupRequest request)
        {
            request.AddParameter(cmbApplicationVersion);
            request.AddParameter(txtConfFile);
            request.AddParameter(txtIntegratedFile);
            request.AddParameter(txtInstanceName);
        }

        private void btnAdvanced_Click(object sender, EventArgs e)
        {
            // An invalid screen blocks the advanced dialog as well as Next.
            if (!this.IsScreenValid())
                return;

            // dlgAdvanced builds the base request, and the current field values are added to it
            // before it is sent.
            SetupRequest Request = dlgAdvanced.BuildGetAdvancedRequest(false);
            FillSetRequestParameters(Request);
            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(Request.GetData(), true, new clsRequest.RequestCallback(OpenAdvanceDialogCallBackFunc), Wizard.SessionID, "", this.Wizard);
        }

        /// <summary>
        /// The dialog is opened only after the server returned RESPONSE_OK, and it receives that
        /// response through m_getAdvanceResponse before ShowDialog.
        /// </summary>
        private void OpenAdvanceDialogCallBackFunc(string strResponse)
        {
            this.DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState RespnseStatus = clsProgressRequest.CheckResponse(strResponse); //Get the response status (error / ok)

            if (RespnseStatus == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                dlgAdvanced dlg = new dlgAdvanced(Wizard, Wizard.SessionID, false);
                dlg.m_getAdvanceResponse = strResponse;
                dlg.AdvancedTab.SelectedIndex = iSelectedTab;

                dlg.ShowDialog();

                // The result and the tab index are read before Dispose, so the saved tab and the
                // cancel decision come from the closed dialog.
                DialogResult NPDialogResult = dlg.DialogResult;
                
                iSelectedTab = dlg.AdvancedTab.SelectedIndex;

                dlg.Dispose();

                // Any result other than OK (Cancel, or closing the window) tells the server to
                // discard the advanced changes with a cancel-popup request. OK sends nothing
                // further from this step.
                if (NPDialogResult != DialogResult.OK)
                {
                    SetupRequest Request = new SetupRequest("apptier-get-advanced-cancel");
                    Request.SetPopup(SetupRequest.PopupType.CANCEL);
                    DisplayCommunicationInProgress(true);
                    Wizard.ProgressRequest.SendProgressRequest(Request.GetData(), true, new clsRequest.RequestCallback(SetAdvancedCallBackFunc), Wizard.SessionID, "", this.Wizard);
                }
            }
        }

        /// <summary>
        /// Only ends the progress display; the cancel response is not examined.
        /// </summary>
        private void SetAdvancedCallBackFunc(string strResponse)
        {
            this.DisplayCommunicationInProgress(false);
        }


        /// <summary>
        /// Go to the next step in the wizard
        /// </summary>
        public override void OnNext()
        {
            // Returns without sending anything, so the wizard stays on this step until all five
            // registered controls pass validation.
            if (!this.IsScreenValid())
                return;

            SetupRequest Request = new SetupRequest("apptier-set-oracle-as-data");
            FillSetRequestParameters(Request);

            // These fields are named by literal string because no control on this step holds them;
            // their values come back in the response that StepWebDomains parses.
            Request.AddRequiredField("force-advanced");
            Request.AddRequiredField("web-ports");
           Request.AddRequiredField("web-ports-description");


            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(Request.GetData(), true, new clsRequest.RequestCallback(SetOracleData_CBF), Wizard.SessionID, "", this.Wizard);

        }

        private bool IsScreenValid()
        {
            // Validate controls.
            return this.m_validation.Validate();
        }

        /// <summary>
        /// Goes To the StepWebDomains
        /// </summary>
        /// <param name="strResponse"></param>
        private void SetOracleData_CBF(string strResponse)
        {
            // Reached after the Next request. Navigation happens only on RESPONSE_OK; any other
            // status keeps the wizard on this step.
            this.DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState RespnseStatus = clsProgressRequest.CheckResponse(strResponse); //Get the response status (error / ok)

            if (RespnseStatus == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                //Send  the response to StepWebDomains, so it will parse the xml and fill the relevant data
                ((StepWebDomains)this.Wizard.GetStep("StepWebDomains")).strResponseDomainPorts = strResponse;

                // NextStep is set to "StepWebDomains" in InitializeComponent. Setting PreviousStep
                // on it makes that step's Back return here.
                this.Wizard.GetStep(this.NextStep).PreviousStep = STEP_NAME;
                base.OnNext();
            }
        }

        /// <summary>
        /// Opens a remote file browser on the configured server, starting at the current path.
        /// Result is assigned without any check, so whatever the dialog leaves there replaces the
        /// text.
        /// </summary>
        private void btnBrowseConfFile_Click(object sender, EventArgs e)
        {

            string m_strServerName = ((APM_Wizard)Wizard).m_serverName;
            BrowserDialog oFileBrowser = new BrowserDialog(Wizard);

            // The proxy id is fetched on every click, before the browser connects.
            int iProxyId = BaseAppTierWizard.getProxyId(this.Wizard.ProgressRequest, this.Wizard.SessionID, this.Wizard);

            oFileBrowser.ConnectToBA(iProxyId, m_strServerName, this.Wizard.ProgressRequest.StrOpenConnection, txtConfFile.Text, true, "");
            oFileBrowser.ShowDialog();

            txtConfFile.Text = oFileBrowser.Result;
        }

        /// <summary>
        /// Same flow as btnBrowseConfFile_Click, but it reads and writes txtIntegratedFile.
        /// </summary>
        private void btnBrowseIntegratedFile_Click(object sender, EventArgs e)
        {
            string m_strServerName = ((APM_Wizard)Wizard).m_serverName;
            int iProxyId = BaseAppTierWizard.getProxyId(this.Wizard.ProgressRequest, this.Wizard.SessionID, this.Wizard);
            BrowserDialog oFileBrowser = new BrowserDialog(Wizard);

            oFileBrowser.ConnectToBA(iProxyId, m_strServerName, this.Wizard.ProgressRequest.StrOpenConnection, txtIntegratedFile.Text, true, "");
            oFileBrowser.ShowDialog();

            txtIntegratedFile.Text = oFileBrowser.Result;

        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is only disposed when it was created and disposal is explicit;
            // base.Dispose always runs afterwards.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepWebInstancePropertiesOracle));
            this.cmbDetectedInstances = new com.precise.shared.BaseControls.PreciseCombo();
            this.txtIntegratedFile = new com.precise.shared.BaseControls.PreciseTextBox();
            this.btnBrowseIntegratedFile = new com.precise.shared.BaseControls.PreciseButton();
            this.cmbWebSiteVersion = new com.precise.shared.BaseControls.PreciseCombo();
            this.cmbApplication = new com.precise.shared.BaseControls.PreciseCombo();
            this.cmbApplicationVersion = new com.precise.shared.BaseControls.PreciseCombo();
            this.txtInstanceName = new com.precise.shared.BaseControls.PreciseTextBox();
            this.btnAdvanced = new com.precise.shared.BaseControls.PreciseButton();
            this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label2 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label3 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label4 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label5 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label6 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label7 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label8 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label9 = new com.precise.shared.BaseControls.PreciseLabel();
            this.btnBrowseConfFile = new com.precise.shared.BaseControls.PreciseButton();
            this.txtConfFile = new com.precise.shared.BaseControls.PreciseTextBox();
            this.lblOaNote = new com.precise.shared.BaseControls.PreciseLabel();
            this.SuspendLayout();
            // 
            // LblTextDesc
            //
            this.LblTextDesc.Location = new System.Drawing.Point(43, 516);
            this.LblTextDesc.Size = new System.Drawing.Size(561, 15);
            // 
            // cmbDetectedInstances
            // 
            this.cmbDetectedInstances.BackColor = System.Drawing.Color.Transparent;
            this.cmbDetectedInstances.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDetectedInstances.Location = new System.Drawing.Point(300, 108);
            this.cmbDetectedInstances.Name = "cmbDetectedInstances";
            this.cmbDetectedInstances.SelectedIndex = -1;
            this.cmbDetectedInstances.Size = new System.Drawing.Size(325, 18);
            this.cmbDetectedInstances.TabIndex = 1;
            this.cmbDetectedInstances.Value = "";
            this.cmbDetectedInstances.SelectedIndexChanged += new System.EventHandler(this.cmbDetectedInstances_SelectedIndexChanged);
            // 
            // txtIntegratedFile
            // 
            this.txtIntegratedFile.BackColor = System.Drawing.Color.White;
            this.txtIntegratedFile.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtIntegratedFile.DoGotFocus = false;
            this.txtIntegratedFile.DrawBorder = true;
            this.txtIntegratedFile.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtIntegratedFile.ForeColor = System.Drawing.Color.White;
            this.txtIntegratedFile.Location = new System.Drawing.Point(300, 158);
            this.txtIntegratedFile.MaxLength = 32767;
            this.txtIntegratedFile.Name = "txtIntegratedFile";
            this.txtIntegratedFile.PasswordChar = '\0';
            this.txtIntegratedFile.SelectionLength = 0;
            this.txtIntegratedFile.SelectionStart = 0;
            this.txtIntegratedFile.Size = new System.Drawing.Size(297, 18);
            this.txtIntegratedFile.TabIndex = 4;
            // 
            // btnBrowseIntegratedFile
            // 
            this.btnBrowseIntegratedFile.AllowResize = true;
            this.btnBrowseIntegratedFile.BackColor = System.Drawing.Color.Transparent;
            this.btnBrowseIntegratedFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnBrowseIntegratedFile.BackgroundImage")));
            this.btnBrowseIntegratedFile.FlatAppearance.BorderSize = 0;
            this.btnBrowseIntegratedFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBrowseIntegratedFile.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnBrowseIntegratedFile.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnBrowseIntegratedFile.Location = new System.Drawing.Point(603, 158);
            this.btnBrowseIntegratedFile.Name = "btnBrowseIntegratedFile";
            this.btnBrowseIntegratedFile.Size = new System.Drawing.Size(22, 18);
            this.btnBrowseIntegratedFile.TabIndex = 5;
            this.btnBrowseIntegratedFile.Text = "...";
            this.btnBrowseIntegratedFile.UseVisualStyleBackColor = false;
            this.btnBrowseIntegratedFile.Click += new System.EventHandler(this.btnBrowseIntegratedFile_Click);
            // 
            // cmbWebSiteVersion
            // 
            this.cmbWebSiteVersion.BackColor = System.Drawing.Color.Transparent;
            this.cmbWebSiteVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbWebSiteVersion.Location = new System.Drawing.Point(300, 183);
            this.cmbWebSiteVersion.Name = "cmbWebSiteVersion";
            this.cmbWebSiteVersion.SelectedIndex = -1;
            this.cmbWebSiteVersion.Size = new System.Drawing.Size(325, 18);
            this.cmbWebSiteVersion.TabIndex = 6;
            this.cmbWebSiteVersion.Value = "";
            this.cmbWebSiteVersion.SelectedIndexChanged += new System.EventHandler(this.cmbWebSiteVersion_SelectedIndexChanged);
            // 
            // cmbApplication
            // 
            this.cmbApplication.BackColor = System.Drawing.Color.Transparent;
            this.cmbApplication.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbApplication.Location = new System.Drawing.Point(300, 208);
            this.cmbApplication.Name = "cmbApplication";
            this.cmbApplication.SelectedIndex = -1;
            this.cmbApplication.Size = new System.Drawing.Size(325, 18);
            this.cmbApplication.TabIndex = 7;
            this.cmbApplication.Value = "";
            this.cmbApplication.SelectedIndexChanged += new System.EventHandler(this.cmbApplication_SelectedIndexChanged);
            // 
            // cmbApplicationVersion
            // 
            this.cmbApplicationVersion.BackColor = System.Drawing.Color.Transparent;
            this.cmbApplicationVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbApplicationVersion.Location = new System.Drawing.Point(300, 233);
            this.cmbApplicationVersion.Name = "cmbApplicationVersion";
            this.cmbApplicationVersion.SelectedIndex = -1;
            this.cmbApplicationVersion.Size = new System.Drawing.Size(325, 18);
            this.cmbApplicationVersion.TabIndex = 8;
            this.cmbApplicationVersion.Value = "";
            // 
            // txtInstanceName
            // 
            this.txtInstanceName.BackColor = System.Drawing.Color.White;
            this.txtInstanceName.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtInstanceName.DoGotFocus = false;
            this.txtInstanceName.DrawBorder = true;
            this.txtInstanceName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtInstanceName.ForeColor = System.Drawing.Color.White;
            this.txtInstanceName.Location = new System.Drawing.Point(300, 283);
            this.txtInstanceName.MaxLength = 32767;
            this.txtInstanceName.Name = "txtInstanceName";
            this.txtInstanceName.PasswordChar = '\0';
            this.txtInstanceName.SelectionLength = 0;
            this.txtInstanceName.SelectionStart = 0;
            this.txtInstanceName.Size = new System.Drawing.Size(325, 18);
            this.txtInstanceName.TabIndex = 9;
            // 
            // btnAdvanced
            // 
            this.btnAdvanced.AllowResize = false;
            this.btnAdvanced.BackColor = System.Drawing.Color.Transparent;
            this.btnAdvanced.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdvanced.BackgroundImage")));
            this.btnAdvanced.FlatAppearance.BorderSize = 0;
            this.btnAdvanced.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdvanced.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAdvanced.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnAdvanced.Location = new System.Drawing.Point(544, 355);
            this.btnAdvanced.Name = "btnAdvanced";
            this.btnAdvanced.Size = new System.Drawing.Size(81, 18);
            this.btnAdvanced.TabIndex = 10;
            this.btnAdvanced.Text = "~ADVANCED";
            this.btnAdvanced.UseVisualStyleBackColor = false;
            this.btnAdvanced.Click += new System.EventHandler(this.btnAdvanced_Click);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.DoGotFocus = false;
            this.label1.DrawBorder = false;
            this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label1.Location = new System.Drawing.Point(19, 183);
            this.label1.Name = "label1";
            this.label1.ShowFocus = true;
            this.label1.Size = new System.Drawing.Size(267, 13);
            this.label1.TabIndex = 23;
            this.label1.TabStop = false;
            this.label1.Text = "~2937_InstacePropertiesOracle";
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.DoGotFocus = false;
            this.label2.DrawBorder = false;
            this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label2.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label2.Location = new System.Drawing.Point(19, 208);
            this.label2.Name = "label2";
            this.label2.ShowFocus = true;
            this.label2.Size = new System.Drawing.Size(267, 13);
            this.label2.TabIndex = 24;
            this.label2.TabStop = false;
            this.label2.Text = "~2936_InstaceProperties";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.DoGotFocus = false;
            this.label3.DrawBorder = false;
            this.label3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label3.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label3.Location = new System.Drawing.Point(19, 158);
            this.label3.Name = "label3";
            this.label3.ShowFocus = true;
            this.label3.Size = new System.Drawing.Size(267, 18);
            this.label3.TabIndex = 25;
            this.label3.TabStop = false;
            this.label3.Text = "~2933_InstacePropertiesOracle";
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.DoGotFocus = false;
            this.label4.DrawBorder = false;
            this.label4.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label4.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label4.Location = new System.Drawing.Point(19, 19);
            this.label4.Name = "label4";
            this.label4.ShowFocus = true;
            this.label4.Size = new System.Drawing.Size(606, 30);
            this.label4.TabIndex = 26;
            this.label4.TabStop = false;
            this.label4.Text = "~2938_InstacePropertiesOracle";
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.DoGotFocus = false;
            this.label5.DrawBorder = false;
            this.label5.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label5.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label5.Location = new System.Drawing.Point(19, 108);
            this.label5.Name = "label5";
            this.label5.ShowFocus = true;
            this.label5.Size = new System.Drawing.Size(275, 13);
            this.label5.TabIndex = 27;
            this.label5.TabStop = false;
            this.label5.Text = "~2934_InstacePropertiesOracle";
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.DoGotFocus = false;
            this.label6.DrawBorder = false;
            this.label6.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label6.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label6.Location = new System.Drawing.Point(19, 233);
            this.label6.Name = "label6";
            this.label6.ShowFocus = true;
            this.label6.Size = new System.Drawing.Size(267, 13);
            this.label6.TabIndex = 28;
            this.label6.TabStop = false;
            this.label6.Text = "~2937_InstaceProperties";
            // 
            // label7
            // 
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.DoGotFocus = false;
            this.label7.DrawBorder = false;
            this.label7.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label7.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label7.Location = new System.Drawing.Point(19, 283);
            this.label7.Name = "label7";
            this.label7.ShowFocus = true;
            this.label7.Size = new System.Drawing.Size(267, 13);
            this.label7.TabIndex = 29;
            this.label7.TabStop = false;
            this.label7.Text = "~2938_InstaceProperties";
            // 
            // label8
            // 
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.DoGotFocus = false;
            this.label8.DrawBorder = false;
            this.label8.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label8.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label8.Location = new System.Drawing.Point(19, 258);
            this.label8.Name = "label8";
            this.label8.ShowFocus = true;
            this.label8.Size = new System.Drawing.Size(606, 15);
            this.label8.TabIndex = 30;
            this.label8.TabStop = false;
            this.label8.Text = "~2939_InstaceProperties";
            // 
            // label9
            // 
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.DoGotFocus = false;
            this.label9.DrawBorder = false;
            this.label9.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label9.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label9.Location = new System.Drawing.Point(19, 133);
            this.label9.Name = "label9";
            this.label9.ShowFocus = true;
            this.label9.Size = new System.Drawing.Size(267, 13);
            this.label9.TabIndex = 33;
            this.label9.TabStop = false;
            this.label9.Text = "~2936_InstacePropertiesOracle";
            // 
            // btnBrowseConfFile
            // 
            this.btnBrowseConfFile.AllowResize = true;
            this.btnBrowseConfFile.BackColor = System.Drawing.Color.Transparent;
            this.btnBrowseConfFile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnBrowseConfFile.BackgroundImage")));
            this.btnBrowseConfFile.FlatAppearance.BorderSize = 0;
            this.btnBrowseConfFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBrowseConfFile.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnBrowseConfFile.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnBrowseConfFile.Location = new System.Drawing.Point(603, 133);
            this.btnBrowseConfFile.Name = "btnBrowseConfFile";
            this.btnBrowseConfFile.Size = new System.Drawing.Size(22, 18);
            this.btnBrowseConfFile.TabIndex = 3;
            this.btnBrowseConfFile.Text = "...";
            this.btnBrowseConfFile.UseVisualStyleBackColor = false;
            this.btnBrowseConfFile.Click += new System.EventHandler(this.btnBrowseConfFile_Click);
            // 
            // txtConfFile
            // 
            this.txtConfFile.BackColor = System.Drawing.Color.White;
            this.txtConfFile.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtConfFile.DoGotFocus = false;
            this.txtConfFile.DrawBorder = true;
            this.txtConfFile.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtConfFile.ForeColor = System.Drawing.Color.White;
            this.txtConfFile.Location = new System.Drawing.Point(300, 133);
            this.txtConfFile.MaxLength = 32767;
            this.txtConfFile.Name = "txtConfFile";
            this.txtConfFile.PasswordChar = '\0';
            this.txtConfFile.SelectionLength = 0;
            this.txtConfFile.SelectionStart = 0;
            this.txtConfFile.Size = new System.Drawing.Size(297, 18);
            this.txtConfFile.TabIndex = 2;
            // 
            // lblOaNote
            // 
            this.lblOaNote.BackColor = System.Drawing.Color.Transparent;
            this.lblOaNote.DoGotFocus = false;
            this.lblOaNote.DrawBorder = false;
            this.lblOaNote.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblOaNote.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lblOaNote.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lblOaNote.Location = new System.Drawing.Point(20, 56);
            this.lblOaNote.Name = "lblOaNote";
            this.lblOaNote.ShowFocus = true;
            this.lblOaNote.Size = new System.Drawing.Size(605, 45);
            this.lblOaNote.TabIndex = 34;
            this.lblOaNote.TabStop = false;
            this.lblOaNote.Text = "notice to OA application";
            // 
            // StepWebInstancePropertiesOracle
            // 
            this.Controls.Add(this.lblOaNote);
            this.Controls.Add(this.btnBrowseConfFile);
            this.Controls.Add(this.txtConfFile);
            this.Controls.Add(this.txtInstanceName);
            this.Controls.Add(this.cmbApplicationVersion);
            this.Controls.Add(this.cmbApplication);
            this.Controls.Add(this.cmbWebSiteVersion);
            this.Controls.Add(this.btnBrowseIntegratedFile);
            this.Controls.Add(this.txtIntegratedFile);
            this.Controls.Add(this.cmbDetectedInstances);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnAdvanced);
            this.Controls.Add(this.label4);
            this.Name = STEP_NAME;
            this.NextStep = "StepWebDomains";
            this.PreviousStep = "StepWebProperties";
            this.StepDescription = "~WWProp";
            this.StepTitle = "~WWTitle";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepWebInstanceProperties_ShowingStep);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.btnAdvanced, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.label5, 0);
            this.Controls.SetChildIndex(this.label6, 0);
            this.Controls.SetChildIndex(this.label7, 0);
            this.Controls.SetChildIndex(this.label8, 0);
            this.Controls.SetChildIndex(this.label9, 0);
            this.Controls.SetChildIndex(this.cmbDetectedInstances, 0);
            this.Controls.SetChildIndex(this.txtIntegratedFile, 0);
            this.Controls.SetChildIndex(this.btnBrowseIntegratedFile, 0);
            this.Controls.SetChildIndex(this.cmbWebSiteVersion, 0);
            this.Controls.SetChildIndex(this.cmbApplication, 0);
            this.Controls.SetChildIndex(this.cmbApplicationVersion, 0);
            this.Controls.SetChildIndex(this.txtInstanceName, 0);
            this.Controls.SetChildIndex(this.txtConfFile, 0);
            this.Controls.SetChildIndex(this.btnBrowseConfFile, 0);
            this.Controls.SetChildIndex(this.lblOaNote, 0);
            this.ResumeLayout(false);
        }
        /// <summary>
        /// These controls are created in InitializeComponent like the fields declared at the top;
        /// txtConfFile and lblOaNote are also used by the constructor and the callbacks.
        /// </summary>
        private PreciseTextBox txtConfFile;
        private PreciseButton btnBrowseConfFile;
        private PreciseLabel label9;
        private PreciseLabel lblOaNote;

        #endregion
    }

}

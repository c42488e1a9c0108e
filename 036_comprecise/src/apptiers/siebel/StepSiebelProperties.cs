/*
 * Collects the connection settings for an application tier (server, database instance, path,
 * gateway, enterprise, user and password) in a wizard step, and exchanges them with a server
 * through asynchronous progress requests. On its first showing the step either requests the stored
 * values of an existing instance (edit mode) or requests the server and instance lists. Choosing
 * both a server and an instance then requests the path and enterprise details. Each request is
 * sent through one shared progress request object, and its reply arrives in a matching callback
 * that hides the in-progress display and acts only on an OK response. Next and the advanced button
 * both validate the screen and send the same verify request; the wizard moves on, or the advanced
 * dialog opens, only after that request succeeds.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using com.precise.shared;
using com.precise.shared.apptierBase;
using com.precise.shared.i3WizardFramework;
using System.Diagnostics;
using com.precise.shared.resource;
using com.precise.shared.BaseControls;
using com.precise.shared.encryption;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.progressRequest;
using System.Xml;
using System.Data;
using com.precise.shared.clsRequest;
using com.precise.shared.I3BrowserDialog;

namespace com.precise.apptiers.siebel
{
    public class StepSiebelProperties : BaseApptierStep
    {
        #region Constants
        public const string STEP_NAME = "StepSiebelProperties";
        /// <summary>
        /// Used for two requests: one with an OPEN popup type that fetches the advanced settings,
        /// and one with a CANCEL popup type sent when the advanced dialog is cancelled.
        /// </summary>
        private const string GET_ADVANCED_REQUEST = "apptier-get-advanced";

        //parameter names for send to server
        private const string USER = "siebel-user";
        private const string PATH = "siebel-path";
        private const string GATEWAY = "siebel-gateway-server";
        private const string INSTANCE_NAME = "instance-name";
        private const string PASSWORD = "siebel-encrypted-password";
        private const string SERVER_NAME = "collector-server-machine-name";

        private const string SIEBEL_DATABASE_INSTANCE_NAME = "siebel-database-instance-name";
        
        #endregion Constants

        #region Fields
        /// <summary>
        /// Tab index of the advanced dialog, kept between openings. It is -1 until the dialog has
        /// closed once, is applied before each showing and is read back after each close.
        /// </summary>
        private int iSelectedTab = -1;
        /// <summary>
        /// Taken from Wizard.ProgressRequest in the showing handler when ReloadStep is set. Every
        /// request in this class is sent through it, so it is null until that handler has run.
        /// </summary>
        private clsProgressRequest progReq;
        private PreciseValidation m_validation;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Used only to decrypt the password filled in during edit mode.
        /// </summary>
        private EncryptionMethodI3Internal i3Encryption;
        private PreciseTextBox txtEnterprise;
        private PreciseLabel label5;
        private PreciseButton btnPath;
        private PreciseTextBox txtPath;
        private PreciseLabel lbl2624;
        public PreciseCombo cmbInstance;
        private PreciseLabel label1;
        public PreciseCombo cmbServer;
        private PreciseLabel lbl2622;
        private PreciseTextBox txtUsername;
        private PreciseLabel label2;
        private PreciseTextBox txtPassword;
        private PreciseLabel label4;
        private PreciseTextBox txtGateway;
        private PreciseLabel label6;
        private PreciseButton btnAdd;
        private PreciseButton btnAdvance;
        private PreciseLabel label7;
      
     
        #endregion Fields

        #region Properties
        #endregion Properties

        #region Constructors

        public StepSiebelProperties(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            // Must run first, because the lines below set properties on the controls it creates.
            InitializeComponent();
            this.cmbServer.SetupName = SERVER_NAME;
            this.cmbInstance.SetupName = SIEBEL_DATABASE_INSTANCE_NAME;
            this.txtPath.SetupName = PATH;
            this.txtGateway.SetupName = GATEWAY;
            this.txtEnterprise.SetupName = INSTANCE_NAME;
            this.txtUsername.SetupName = USER;
            this.txtPassword.SetupName = PASSWORD;
            // Each input control now carries its parameter name from the constants above. Request
            // building and Fill calls then take the control itself or its SetupName.
            i3Encryption = new EncryptionMethodI3Internal();

            clsResource.TranslateControls(this.Controls);
            this.m_validation = new PreciseValidation();
            
            
            // Six controls are registered for validation; txtPassword is not registered, so
            // IsScreenValid does not check it.
            this.m_validation.SetControl(cmbServer);
            this.m_validation.SetControl(cmbInstance);
            this.m_validation.SetControl(txtEnterprise);
            this.m_validation.SetControl(txtGateway);
            this.m_validation.SetControl(txtPath);
            this.m_validation.SetControl(txtUsername);
        }

        private void StepSiebelProperties_ShowingStep(object sender, ShowStepEventArgs e)
        {
            this.LblTextDesc.Visible = false;
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PROPERTIES);
            // The work below runs only while ReloadStep is true, and the flag is cleared first.
            // Later showings therefore send no requests and keep the values already entered.
            if (ReloadStep)
            {
                ReloadStep = false;
                progReq = Wizard.ProgressRequest;
                if (Wizard.isEdit())
                {
                    //apptier edit mode
                    this.StartEditMode();
                }
                else
                {
                    // In create mode the path box and its browse button start disabled. GetServers
                    // then loads the server and instance lists.
                    Wizard.EnableControls(false, this.txtPath, this.btnPath);
                    GetServers();
                }
            }
        }
        #endregion Events
        #region Sending Requests-Functions 
        /// <summary>
        /// Asks for the server and instance lists; AddRequiredField names the controls whose data
        /// the reply should carry. Also called again after Add Server returns OK, so the combo is
        /// refilled.
        /// </summary>
        private void GetServers()
        {
            DisplayCommunicationInProgress(true);
            SetupRequest xmlReq = new SetupRequest("apptier-get-servers");
            xmlReq.AddRequiredField(cmbServer);
            xmlReq.AddRequiredField(this.cmbInstance);
            progReq.SendProgressRequest(xmlReq.GetData(), true, new clsRequest.RequestCallback(GetServers_CBF), Wizard.SessionID, string.Empty, Wizard);

        }

        /// <summary>
        /// Fills both combos and the Add Server button from one reply. On any state other than
        /// RESPONSE_OK, only the progress display is hidden and nothing is filled.
        /// </summary>
        private void GetServers_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState state;
            state = clsProgressRequest.CheckResponse(strResponse);
            if (state == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(strResponse);
                clsBaseApptierWizard.Fill(xmldoc, cmbServer);
                clsBaseApptierWizard.Fill(xmldoc, cmbInstance);
                clsBaseApptierWizard.Fill(xmldoc, btnAdd, cmbServer.SetupName);
            }
        }
        /// <summary>
        /// Handles the reply to afterCombosFill: fills the path box, the browse button (keyed by
        /// txtPath's setup name) and the enterprise box.
        /// </summary>
        private void SetServer_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState state;
            state = clsProgressRequest.CheckResponse(strResponse);
            if (state == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(strResponse);
                clsBaseApptierWizard.Fill(xmldoc, txtPath);
                clsBaseApptierWizard.Fill(xmldoc, btnPath, txtPath.SetupName);
                clsBaseApptierWizard.Fill(xmldoc, txtEnterprise);
            }
        }
        /// <summary>
        /// Overrides Next without calling base at once. base.OnNext runs in SetInstanceData_CBF
        /// only after the verify request returns OK, and an invalid screen sends nothing, so the
        /// step stays put.
        /// </summary>
        public override void OnNext()
        {
            if (IsScreenValid())
            {
                DisplayCommunicationInProgress(true);

                SetupRequest xmlReq = this.createVerifyInstanceRequest();
                progReq.SendProgressRequest(xmlReq.GetData(), true, new clsRequest.RequestCallback(SetInstanceData_CBF), Wizard.SessionID, string.Empty, Wizard);
            }
        }

        /// <summary>
        /// Shared by Next and the advanced button, so both verify the same five values. The
        /// password goes through AddParameterPassword, and neither combo is included.
        /// </summary>
        private SetupRequest createVerifyInstanceRequest()
        {
            SetupRequest xmlReq = new SetupRequest("apptier-verify-instance");
            xmlReq.AddParameter(this.txtUsername);
            xmlReq.AddParameterPassword(this.txtPassword);
            xmlReq.AddParameter(this.txtPath);
            xmlReq.AddParameter(this.txtGateway);
            xmlReq.AddParameter(this.txtEnterprise);
            return xmlReq;
        }

        /// <summary>
        /// Identifies the instance by Wizard.EntityId, marks the request as EDIT mode, and lists
        /// all seven inputs as required so the reply can refill them.
        /// </summary>
        private void StartEditMode()
        {
            DisplayCommunicationInProgress(true);
            SetupRequest xmlReq = new SetupRequest("apptier-edit");
            xmlReq.AddParameter("instance-id", Wizard.EntityId);
            xmlReq.AddParameterSetupMode(com.precise.shared.apptierBase.SetupRequest.SetupMode.EDIT);
            xmlReq.AddRequiredField(this.cmbServer);
            xmlReq.AddRequiredField(this.cmbInstance);
            xmlReq.AddRequiredField(this.txtUsername);
            xmlReq.AddRequiredField(this.txtPassword);
            xmlReq.AddRequiredField(this.txtPath);
            xmlReq.AddRequiredField(this.txtGateway);
            xmlReq.AddRequiredField(this.txtEnterprise);
            progReq.SendProgressRequest(xmlReq.GetData(), true, new clsRequest.RequestCallback(GetEditInstanceData_CBF), Wizard.SessionID, string.Empty, Wizard);
        }

        #endregion End Sending Requests-Functions

        #region Callback -Functions
        private void SetInstanceData_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState state;
            state = clsProgressRequest.CheckResponse(strResponse);
            if (state == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                Debug.WriteLine("Got instance data and details");
                base.OnNext();
            }
        }
        /// <summary>
        /// Refills every input and the Add Server button from the edit reply.
        /// </summary>
        private void GetEditInstanceData_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState state;
            state = clsProgressRequest.CheckResponse(strResponse);
            if (state == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(strResponse);
                clsBaseApptierWizard.Fill(xmldoc, cmbServer);
                clsBaseApptierWizard.Fill(xmldoc, cmbInstance);
                clsBaseApptierWizard.Fill(xmldoc, txtPath);

                clsBaseApptierWizard.Fill(xmldoc, txtEnterprise);
                clsBaseApptierWizard.Fill(xmldoc, txtUsername);
                clsBaseApptierWizard.Fill(xmldoc, txtPassword);
                // The filled password is decrypted in place. This has to come after the Fill
                // above, which puts the stored value into the box.
                this.txtPassword.Text = i3Encryption.decrypt(txtPassword.Text);

                clsBaseApptierWizard.Fill(xmldoc, txtGateway);

                clsBaseApptierWizard.Fill(xmldoc, btnAdd, cmbServer.SetupName);
            }
        }
        #endregion
        #region Events

        private void cmbServer_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.afterCombosFill();
        }

        /// <summary>
        /// Sends a request only when both combos have a selection. For example, with a server
        /// chosen but the instance index still -1, nothing is sent; choosing the instance then
        /// fires this handler again and the request goes out. Unlike the other requests, this one
        /// also passes DetectingInProgress as a progress callback.
        /// </summary>
        private void afterCombosFill()
        {
            if ((cmbInstance.SelectedIndex != -1) && (cmbServer.SelectedIndex != -1))
            {
                DisplayCommunicationInProgress(true);
                // Creating get Page Data Request Xml.
                SetupRequest xmlReq = new SetupRequest("apptier-get-system-details");
                xmlReq.AddParameter(cmbServer);
                xmlReq.AddParameter(cmbInstance);
                //paths
                xmlReq.AddRequiredField(this.txtEnterprise);
                xmlReq.AddRequiredField(this.txtPath);
                // Sending Request.
                this.progReq.SendProgressRequest(
                    xmlReq.GetData(),
                    true,
                    new clsRequest.RequestCallback(this.SetServer_CBF),
                    this.Wizard.SessionID,
                    string.Empty,
                    this.Wizard,
                    new clsProgressRequest.ProgressRequestCallback(this.DetectingInProgress));
            }
        }

        /// <summary>
        /// Same validation and verify request as Next, but the reply goes to a callback that opens
        /// the advanced settings instead of advancing.
        /// </summary>
        private void btnAdvance_Click(object sender, EventArgs e)
        {

            if (IsScreenValid())
            {
                DisplayCommunicationInProgress(true);
                SetupRequest xmlReq = createVerifyInstanceRequest();
                progReq.SendProgressRequest(xmlReq.GetData(), true, new clsRequest.RequestCallback(SetInstanceDataAdv_CBF), Wizard.SessionID, string.Empty, Wizard);
            }
        }

        /// <summary>
        /// Second link of the advanced chain: once the verify reply is OK, the progress display is
        /// shown again and the advanced settings are requested with an OPEN popup type, without the
        /// focal part of the general tab.
        /// </summary>
        private void SetInstanceDataAdv_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState state;
            state = clsProgressRequest.CheckResponse(strResponse);
            if (state == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                DisplayCommunicationInProgress(true);
                Debug.WriteLine("Got instance data and details");
                SetupRequest xmlReq = new SetupRequest(GET_ADVANCED_REQUEST);
                GeneralTab.UpdateGetRequest(xmlReq, GeneralTab.GeneralTabMode.WITHOUT_FOCAL);
                xmlReq.SetPopup(SetupRequest.PopupType.OPEN);
                progReq.SendProgressRequest(xmlReq.GetData(), true, new clsRequest.RequestCallback(OpenAdvanceDialog_CBF), Wizard.SessionID, string.Empty, Wizard);
            }
        }

        /// <summary>
        /// Hands the raw reply to the modal dialog and restores the last used tab. The result and
        /// tab index are read before Dispose. Cancel sends a CANCEL request so the open popup is
        /// closed; OK sends nothing, and any other result does nothing.
        /// </summary>
        private void OpenAdvanceDialog_CBF(string strResponse)
        {

            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState state;
            state = clsProgressRequest.CheckResponse(strResponse);
            if (state == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                DisplayCommunicationInProgress(false);
                dlgAdvanced advanced = new dlgAdvanced(this.Wizard, this.Wizard.SessionID);
                advanced.strAdvancedResponse = strResponse;
                advanced.AdvancedTab.SelectedIndex = iSelectedTab;
                advanced.ShowDialog();
                DialogResult dialogRes = advanced.DialogResult;
                iSelectedTab = advanced.AdvancedTab.SelectedIndex;
                advanced.Dispose();


                if (dialogRes == DialogResult.Cancel)
                {
                    DisplayCommunicationInProgress(true);
                    SetupRequest xmlReq = new SetupRequest(GET_ADVANCED_REQUEST);
                    xmlReq.SetPopup(SetupRequest.PopupType.CANCEL);
                    progReq.SendProgressRequest(xmlReq.GetData(), true, new clsRequest.RequestCallback(SetAdvancedCancel_CBF), this.Wizard.SessionID, string.Empty, this.Wizard);
                }
                else if (dialogRes == DialogResult.OK)
                {
                    DisplayCommunicationInProgress(false);
                }
            }
        }

        /// <summary>
        /// True only when every registered control passes m_validation.
        /// </summary>
        private bool IsScreenValid()
        {
            return m_validation.Validate();
        }
        /// <summary>
        /// The cancel reply's content is not inspected; the callback only hides the progress
        /// display.
        /// </summary>
        private void SetAdvancedCancel_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);
        }
        #endregion Events

        private void cmbInstance_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.afterCombosFill();
        }

        /// <summary>
        /// Runs the add-server wizard; the server list is reloaded only when it returns OK.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            DialogResult res = BaseAppTierWizard.addServerWizardWrapper(Wizard, null, cmbServer);
            if (res == DialogResult.OK)
            {
                this.GetServers();
            }
        }

        /// <summary>
        /// Connects the browser dialog, through the proxy id, to the machine named in cmbServer,
        /// starting at the current path. After the dialog closes, txtPath takes bd.Result; the
        /// value returned by ShowDialog is not checked.
        /// </summary>
        private void btnPath_Click(object sender, EventArgs e)
        {
            BrowserDialog bd = new BrowserDialog(this.Wizard);
            int proxyID = BaseAppTierWizard.getProxyId(this.progReq, Wizard.SessionID, this.Wizard);
            bd.ConnectToBA(proxyID, cmbServer.Text, this.progReq.StrOpenConnection, txtPath.Text, false, "");
            bd.ShowDialog();
            txtPath.Text = bd.Result;
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components container when disposing is true, then lets the
            // base class dispose the rest.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout for the step: controls run top to bottom with labels at x 19 and inputs
        /// at x 300. Tab order is server, Add Server, instance, path, browse, enterprise, user,
        /// password, gateway, then Advanced. Texts beginning with ~ are set here, and the
        /// constructor passes all controls to TranslateControls afterwards. NextStep is set to
        /// StepSummary.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepSiebelProperties));
            this.txtEnterprise = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label5 = new com.precise.shared.BaseControls.PreciseLabel();
            this.btnPath = new com.precise.shared.BaseControls.PreciseButton();
            this.txtPath = new com.precise.shared.BaseControls.PreciseTextBox();
            this.lbl2624 = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbInstance = new com.precise.shared.BaseControls.PreciseCombo();
            this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbServer = new com.precise.shared.BaseControls.PreciseCombo();
            this.lbl2622 = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtUsername = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label2 = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtPassword = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label4 = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtGateway = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label6 = new com.precise.shared.BaseControls.PreciseLabel();
            this.btnAdd = new com.precise.shared.BaseControls.PreciseButton();
            this.btnAdvance = new com.precise.shared.BaseControls.PreciseButton();
            this.label7 = new com.precise.shared.BaseControls.PreciseLabel();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Location = new System.Drawing.Point(17, 12);
            this.LblTextDesc.Visible = false;
            // 
            // txtEnterprise
            // 
            this.txtEnterprise.BackColor = System.Drawing.Color.White;
            this.txtEnterprise.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtEnterprise.DoGotFocus = false;
            this.txtEnterprise.DrawBorder = true;
            this.txtEnterprise.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtEnterprise.ForeColor = System.Drawing.Color.White;
            this.txtEnterprise.Location = new System.Drawing.Point(300, 94);
            this.txtEnterprise.MaxLength = 32767;
            this.txtEnterprise.Name = "txtEnterprise";
            this.txtEnterprise.PasswordChar = '\0';
            this.txtEnterprise.SelectionLength = 0;
            this.txtEnterprise.SelectionStart = 0;
            this.txtEnterprise.Size = new System.Drawing.Size(325, 18);
            this.txtEnterprise.TabIndex = 6;
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.DoGotFocus = false;
            this.label5.DrawBorder = false;
            this.label5.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label5.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label5.Location = new System.Drawing.Point(19, 94);
            this.label5.Name = "label5";
            this.label5.ShowFocus = true;
            this.label5.Size = new System.Drawing.Size(275, 14);
            this.label5.TabIndex = 69;
            this.label5.TabStop = false;
            this.label5.Text = "~3924";
            // 
            // btnPath
            // 
            this.btnPath.AllowResize = true;
            this.btnPath.BackColor = System.Drawing.Color.Transparent;
            this.btnPath.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPath.BackgroundImage")));
            this.btnPath.FlatAppearance.BorderSize = 0;
            this.btnPath.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPath.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnPath.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnPath.Location = new System.Drawing.Point(601, 69);
            this.btnPath.Name = "btnPath";
            this.btnPath.Size = new System.Drawing.Size(24, 18);
            this.btnPath.TabIndex = 5;
            this.btnPath.Text = "...";
            this.btnPath.UseVisualStyleBackColor = false;
            this.btnPath.Click += new System.EventHandler(this.btnPath_Click);
            // 
            // txtPath
            // 
            this.txtPath.BackColor = System.Drawing.Color.White;
            this.txtPath.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtPath.DoGotFocus = false;
            this.txtPath.DrawBorder = true;
            this.txtPath.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtPath.ForeColor = System.Drawing.Color.White;
            this.txtPath.Location = new System.Drawing.Point(300, 69);
            this.txtPath.MaxLength = 32767;
            this.txtPath.Name = "txtPath";
            this.txtPath.PasswordChar = '\0';
            this.txtPath.SelectionLength = 0;
            this.txtPath.SelectionStart = 0;
            this.txtPath.Size = new System.Drawing.Size(296, 18);
            this.txtPath.TabIndex = 4;
            // 
            // lbl2624
            // 
            this.lbl2624.BackColor = System.Drawing.Color.Transparent;
            this.lbl2624.DoGotFocus = false;
            this.lbl2624.DrawBorder = false;
            this.lbl2624.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl2624.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl2624.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl2624.Location = new System.Drawing.Point(19, 69);
            this.lbl2624.Name = "lbl2624";
            this.lbl2624.ShowFocus = true;
            this.lbl2624.Size = new System.Drawing.Size(275, 14);
            this.lbl2624.TabIndex = 66;
            this.lbl2624.TabStop = false;
            this.lbl2624.Text = "~3929";
            // 
            // cmbInstance
            // 
            this.cmbInstance.BackColor = System.Drawing.Color.Transparent;
            this.cmbInstance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbInstance.Location = new System.Drawing.Point(300, 44);
            this.cmbInstance.Name = "cmbInstance";
            this.cmbInstance.SelectedIndex = -1;
            this.cmbInstance.Size = new System.Drawing.Size(325, 18);
            this.cmbInstance.TabIndex = 3;
            this.cmbInstance.Value = "";
            this.cmbInstance.SelectedIndexChanged += new System.EventHandler(this.cmbInstance_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.DoGotFocus = false;
            this.label1.DrawBorder = false;
            this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label1.Location = new System.Drawing.Point(19, 44);
            this.label1.Name = "label1";
            this.label1.ShowFocus = true;
            this.label1.Size = new System.Drawing.Size(275, 14);
            this.label1.TabIndex = 63;
            this.label1.TabStop = false;
            this.label1.Text = "~siebelStepPorpertiesInstance";
            // 
            // cmbServer
            // 
            this.cmbServer.BackColor = System.Drawing.Color.Transparent;
            this.cmbServer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbServer.Location = new System.Drawing.Point(300, 19);
            this.cmbServer.Name = "cmbServer";
            this.cmbServer.SelectedIndex = -1;
            this.cmbServer.Size = new System.Drawing.Size(238, 18);
            this.cmbServer.TabIndex = 1;
            this.cmbServer.Value = "";
            this.cmbServer.SelectedIndexChanged += new System.EventHandler(this.cmbServer_SelectedIndexChanged);
            // 
            // lbl2622
            // 
            this.lbl2622.BackColor = System.Drawing.Color.Transparent;
            this.lbl2622.DoGotFocus = false;
            this.lbl2622.DrawBorder = false;
            this.lbl2622.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl2622.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl2622.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl2622.Location = new System.Drawing.Point(19, 19);
            this.lbl2622.Name = "lbl2622";
            this.lbl2622.ShowFocus = true;
            this.lbl2622.Size = new System.Drawing.Size(275, 14);
            this.lbl2622.TabIndex = 61;
            this.lbl2622.TabStop = false;
            this.lbl2622.Text = "~3922";
            // 
            // txtUsername
            // 
            this.txtUsername.BackColor = System.Drawing.Color.White;
            this.txtUsername.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtUsername.DoGotFocus = false;
            this.txtUsername.DrawBorder = true;
            this.txtUsername.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtUsername.ForeColor = System.Drawing.Color.White;
            this.txtUsername.Location = new System.Drawing.Point(300, 144);
            this.txtUsername.MaxLength = 32767;
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.PasswordChar = '\0';
            this.txtUsername.SelectionLength = 0;
            this.txtUsername.SelectionStart = 0;
            this.txtUsername.Size = new System.Drawing.Size(323, 18);
            this.txtUsername.TabIndex = 7;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.DoGotFocus = false;
            this.label2.DrawBorder = false;
            this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label2.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label2.Location = new System.Drawing.Point(19, 144);
            this.label2.Name = "label2";
            this.label2.ShowFocus = true;
            this.label2.Size = new System.Drawing.Size(275, 14);
            this.label2.TabIndex = 72;
            this.label2.TabStop = false;
            this.label2.Text = "~3926";
            // 
            // txtPassword
            // 
            this.txtPassword.BackColor = System.Drawing.Color.White;
            this.txtPassword.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtPassword.DoGotFocus = false;
            this.txtPassword.DrawBorder = true;
            this.txtPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtPassword.ForeColor = System.Drawing.Color.White;
            this.txtPassword.Location = new System.Drawing.Point(300, 169);
            this.txtPassword.MaxLength = 32767;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.SelectionLength = 0;
            this.txtPassword.SelectionStart = 0;
            this.txtPassword.Size = new System.Drawing.Size(325, 18);
            this.txtPassword.TabIndex = 8;
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.DoGotFocus = false;
            this.label4.DrawBorder = false;
            this.label4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label4.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label4.Location = new System.Drawing.Point(19, 169);
            this.label4.Name = "label4";
            this.label4.ShowFocus = true;
            this.label4.Size = new System.Drawing.Size(275, 14);
            this.label4.TabIndex = 74;
            this.label4.TabStop = false;
            this.label4.Text = "~3927";
            // 
            // txtGateway
            // 
            this.txtGateway.BackColor = System.Drawing.Color.White;
            this.txtGateway.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtGateway.DoGotFocus = false;
            this.txtGateway.DrawBorder = true;
            this.txtGateway.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtGateway.ForeColor = System.Drawing.Color.White;
            this.txtGateway.Location = new System.Drawing.Point(300, 194);
            this.txtGateway.MaxLength = 32767;
            this.txtGateway.Name = "txtGateway";
            this.txtGateway.PasswordChar = '\0';
            this.txtGateway.SelectionLength = 0;
            this.txtGateway.SelectionStart = 0;
            this.txtGateway.Size = new System.Drawing.Size(325, 18);
            this.txtGateway.TabIndex = 9;
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.DoGotFocus = false;
            this.label6.DrawBorder = false;
            this.label6.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label6.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label6.Location = new System.Drawing.Point(19, 194);
            this.label6.Name = "label6";
            this.label6.ShowFocus = true;
            this.label6.Size = new System.Drawing.Size(275, 14);
            this.label6.TabIndex = 76;
            this.label6.TabStop = false;
            this.label6.Text = "~3928";
            // 
            // btnAdd
            // 
            this.btnAdd.AllowResize = false;
            this.btnAdd.BackColor = System.Drawing.Color.Transparent;
            this.btnAdd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdd.BackgroundImage")));
            this.btnAdd.FlatAppearance.BorderSize = 0;
            this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdd.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAdd.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnAdd.Location = new System.Drawing.Point(544, 19);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(81, 18);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "~AddServer";
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnAdvance
            // 
            this.btnAdvance.AllowResize = false;
            this.btnAdvance.BackColor = System.Drawing.Color.Transparent;
            this.btnAdvance.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdvance.BackgroundImage")));
            this.btnAdvance.FlatAppearance.BorderSize = 0;
            this.btnAdvance.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdvance.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAdvance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnAdvance.Location = new System.Drawing.Point(544, 266);
            this.btnAdvance.Name = "btnAdvance";
            this.btnAdvance.Size = new System.Drawing.Size(81, 18);
            this.btnAdvance.TabIndex = 10;
            this.btnAdvance.Text = "~ADVANCED";
            this.btnAdvance.UseVisualStyleBackColor = false;
            this.btnAdvance.Click += new System.EventHandler(this.btnAdvance_Click);
            // 
            // label7
            // 
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.DoGotFocus = false;
            this.label7.DrawBorder = false;
            this.label7.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label7.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label7.Location = new System.Drawing.Point(19, 119);
            this.label7.Name = "label7";
            this.label7.ShowFocus = true;
            this.label7.Size = new System.Drawing.Size(606, 15);
            this.label7.TabIndex = 77;
            this.label7.TabStop = false;
            this.label7.Text = "~3925";
            // 
            // StepSiebelProperties
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.btnAdvance);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.txtGateway);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtUsername);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtEnterprise);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.btnPath);
            this.Controls.Add(this.txtPath);
            this.Controls.Add(this.lbl2624);
            this.Controls.Add(this.cmbInstance);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbServer);
            this.Controls.Add(this.lbl2622);
            this.Controls.Add(this.label7);
            this.Name = "StepSiebelProperties";
            this.NextStep = "StepSummary";
            this.StepDescription = "~SBProp";
            this.StepTitle = "~SBTitle";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepSiebelProperties_ShowingStep);
            this.Controls.SetChildIndex(this.label7, 0);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.lbl2622, 0);
            this.Controls.SetChildIndex(this.cmbServer, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.cmbInstance, 0);
            this.Controls.SetChildIndex(this.lbl2624, 0);
            this.Controls.SetChildIndex(this.txtPath, 0);
            this.Controls.SetChildIndex(this.btnPath, 0);
            this.Controls.SetChildIndex(this.label5, 0);
            this.Controls.SetChildIndex(this.txtEnterprise, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.txtUsername, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.txtPassword, 0);
            this.Controls.SetChildIndex(this.label6, 0);
            this.Controls.SetChildIndex(this.txtGateway, 0);
            this.Controls.SetChildIndex(this.btnAdd, 0);
            this.Controls.SetChildIndex(this.btnAdvance, 0);
            this.ResumeLayout(false);

        }
        #endregion
    }
}

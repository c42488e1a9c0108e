/*
 * Collects the connection details of a replication server for the install wizard: host, instance,
 * port, user, password, sql.ini path and a collector server picked from a combo box. When the step
 * is shown with ReloadStep set, it asks the backend for data: apptier-edit in edit mode,
 * apptier-get-servers otherwise. FillScreen then fills the controls from the XML reply. Next
 * validates the fields and sends a detect-rssd request; its callback stores the returned RSSD
 * instance and database and lets the OS authentication step decide whether the wizard advances.
 * The Advanced button sends the same fields to open a popup dialog, and sends a cancel request
 * when that dialog is not confirmed.
 */
using System.ComponentModel;
using com.precise.shared;
using System.Windows.Forms;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;
using com.precise.shared.apptierBase;
using com.precise.shared.progressRequest;
using com.precise.shared.clsRequest;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.encryption;
using System.Xml;
using com.precise.shared.I3BrowserDialog;
using com.precise.shared.BaseControls;

namespace com.precise.apptiers.sybaseReplication
{
    /// <summary>
    /// This class manage Properties of Replication Server for install wizard.
    /// </summary>
    public class StepSybaseReplicationProperties : BaseApptierStep
    {
        /// <summary>
        /// Assigned as this control's Name at the end of InitializeComponent.
        /// </summary>
        public const string STEP_NAME = "StepSybaseReplicationProperties";

        /// <summary>
        /// Used twice: with PopupType.OPEN to open the advanced dialog and with PopupType.CANCEL
        /// after that dialog is dismissed without OK.
        /// </summary>
        private const string GET_ADVANCED_REQUEST = "apptier-get-advanced";
        /// <summary>
        /// The constructor assigns each of these keys as the SetupName of one control; the requests
        /// and FillScreen are handed the controls themselves.
        /// </summary>
        private const string COLLECTOR_SERVER_MACHINE_NAME = "collector-server-machine-name";
        private const string INSTANCE_SERVER_MACHINE_NAME = "instance-server-machine-name";
        private const string SYBASE_PORT = "sybase-replication-server-port";
        private const string INSTANCE_NAME = "sybase-replication-server-instance-name";
        private const string SYBASE_USER = "sybase-replication-server-i3-user";
        private const string SYBASE_ENCRYPTED_PASSWORD = "sybase-replication-server-i3-encrypted-password";
        private const string SYBASE_SQL_INI_PATH = "sybase-replication-server-sql-ini-path";

        /// <summary>
        /// Holds the controls checked before Next and Advanced; txtPassword is not registered with
        /// it.
        /// </summary>
        private PreciseValidation m_validation = null;
        /// <summary>
        /// Starts at -1, before the advanced dialog has been closed once; afterwards it remembers
        /// the last selected tab so the dialog reopens on it.
        /// </summary>
        private int iSelectedTab = -1;
        private EncryptionMethodI3Internal i3Encryption = null;
        /// <summary>
        /// These stay empty strings until a detect-rssd reply passes CheckResponse; a failed reply
        /// leaves whatever the previous successful one stored.
        /// </summary>
        public string sybase_replication_server_rssd_instance = "";
        public string sybase_replication_server_rssd_database = "";

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="myWizard">paaaed , parent wizard</param>
        public StepSybaseReplicationProperties(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            // Must run first, because it creates the controls that the following lines configure.
            InitializeComponent();

            //set setup names
            txtRSHost.SetupName = INSTANCE_SERVER_MACHINE_NAME;
            txtRSInstance.SetupName = INSTANCE_NAME;
            txtPort.SetupName = SYBASE_PORT;
            txtUser.SetupName = SYBASE_USER;
            txtSQLPath.SetupName = SYBASE_SQL_INI_PATH;
            cmbServers.SetupName = COLLECTOR_SERVER_MACHINE_NAME;

            i3Encryption = new EncryptionMethodI3Internal();
            clsResource.TranslateControls(Controls);
            m_validation = new PreciseValidation();

            //set the password to be password
            txtPassword.IsPassword = true;
            txtPassword.SetupName = SYBASE_ENCRYPTED_PASSWORD;

            // Only these six controls are validated, so an empty password does not block Next or
            // Advanced.
            m_validation.SetControl(cmbServers);
            m_validation.SetControl(txtPort);
            m_validation.SetControl(txtRSHost);
            m_validation.SetControl(txtRSInstance);
            m_validation.SetControl(txtSQLPath);
            m_validation.SetControl(txtUser);

            // Each alternative covers one part of 1..65535. For example, "443" matches
            // [1-9]\d{0,3} and "65000" matches 65[0-4]\d\d. "65536" fails because 6553[0-5] caps
            // the last digit, and "0" or "080" match no branch.
            txtPort.SetMaskRegularExpression("^(6553[0-5]|655[0-2]\\d|65[0-4]\\d\\d|6[0-4]\\d{3}|[1-5]\\d{4}|[1-9]\\d{0,3}|1)$");//Numbers between 1 to 65535 - standard pattern
            // The host must have one or more letters, digits, underscores, hyphens or dots;
            // "db-01.local" passes and "db 01" fails on the space.
            txtRSHost.SetMaskRegularExpression("^[A-Za-z0-9_\\-\\.]+$");
        }

        #region Events Methods

        /// <summary>
        /// Sets the current left bar step and, when the step has to be reloaded, requests the data for the screen.
        /// </summary>
        /// <param name="sender">Envoking Object (this step)</param>
        /// <param name="e">Object Event Args</param>
        private void StepSybaseReplicationProperties_ShowingStep(object sender, ShowStepEventArgs e)
        {
            LblTextDesc.Visible = false;
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PROPERTIES);
            // ReloadStep is cleared before the request is sent, so showing the step again keeps
            // what the user typed instead of reloading it.
            if (ReloadStep)
            {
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
        }

        /// <summary>
        /// Sends apptier-get-advanced request with data to open dialog - to be executed when the advanced button is clicked
        /// </summary>
        /// <param name="sender">Envoking Object (btnAdvance)</param>
        /// <param name="e">Object Event Args</param>
        private void btnAdvance_Click(object sender, System.EventArgs e)
        {
            // If validation fails, nothing is sent and no progress indicator appears.
            if (m_validation.Validate())
            {
                DisplayCommunicationInProgress(true);
                SetupRequest req = new SetupRequest(GET_ADVANCED_REQUEST);
                req.SetPopup(SetupRequest.PopupType.OPEN);
                req.AddParameter(txtRSHost);
                req.AddParameter(cmbServers);
                req.AddParameter(txtRSInstance);
                req.AddParameter(txtPort);
                req.AddParameter(txtUser);
                req.AddParameterPassword(txtPassword);
                req.AddParameter(txtSQLPath);
                // GeneralTab adds to the same request in WITHOUT_FOCAL mode before it is sent.
                GeneralTab.UpdateGetRequest(req, GeneralTab.GeneralTabMode.WITHOUT_FOCAL);
                // The reply arrives in AdvancedOpenCallBack, which hides the progress indicator
                // shown above.
                Wizard.ProgressRequest.SendProgressRequest(req.GetData(), true, new clsRequest.RequestCallback(AdvancedOpenCallBack), Wizard.SessionID, "", Wizard);
            }
        }

        /// <summary>
        /// Validates the input and sends apptier-sybase-replication-server-detect-rssd request.
        /// </summary>
        public override void OnNext()
        {
            // Leaving the step is deferred: base.OnNext is only reached from
            // SetInstanceDataCallBackNext after the reply arrives.
            if (m_validation.Validate())
            {
                SendApptierVerifyInstance();
            }
        }

        /// <summary>
        /// Sends apptier-sybase-replication-server-detect-rssd, which detects the RSSD instance and database
        /// of the replication server.
        /// </summary>
        private void SendApptierVerifyInstance()
        {
            DisplayCommunicationInProgress(true);
            SetupRequest req = new SetupRequest("apptier-sybase-replication-server-detect-rssd");
            req.AddParameter(txtRSHost);
            req.AddParameter(cmbServers);
            req.AddParameter(txtRSInstance);
            req.AddParameter(txtPort);
            req.AddParameter(txtUser);
            req.AddParameter(txtSQLPath);
            req.AddParameter(txtPassword);
            // These required fields ask the reply to carry the named values; the two RSSD values
            // are read back in SetInstanceDataCallBackNext.
            req.AddRequiredField("force-advanced");
            req.AddRequiredField("os-required");
            req.AddRequiredField("sybase-replication-server-rssd-instance");
            req.AddRequiredField("sybase-replication-server-rssd-database");
            Wizard.ProgressRequest.SendProgressRequest(req.GetData(), true, new clsRequest.RequestCallback(SetInstanceDataCallBackNext), Wizard.SessionID, "", Wizard);
        }

        /// <summary>
        /// Parses the xml response, and proceeds to the next step accordingly.
        /// </summary>
        /// <param name="response">xml formatted response</param>
        private void SetInstanceDataCallBackNext(string response)
        {
            DisplayCommunicationInProgress(false);
            // A failed reply skips storing the RSSD values, but the OS authentication step below
            // is still consulted with that same response.
            if (clsProgressRequest.CheckResponse(response) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                SetupResponse setupResponse = new SetupResponse(response);

                sybase_replication_server_rssd_instance = setupResponse.GetSelectedValue("sybase-replication-server-rssd-instance");
                sybase_replication_server_rssd_database = setupResponse.GetSelectedValue("sybase-replication-server-rssd-database");
            }

            // let the OS authentication step configure the next step according to the response.
            StepSybaseReplicationOsAuthentication stepOs = (StepSybaseReplicationOsAuthentication)Wizard.GetStep("BaseStepOsAuthentication");
            // SetNextStep receives the raw response whatever its state; only when it returns true
            // does the wizard advance, otherwise it stays on this step.
            if (stepOs.SetNextStep(Wizard, this, response))
            {
                base.OnNext();
            }
        }

        /// <summary>
        /// Parses the xml response and opens the Advance popup.
        /// If the popup is not confirmed, a cancel request is sent.
        /// </summary>
        /// <param name="strResponse">xml formatted response from apptier-get-advanced</param>
        private void AdvancedOpenCallBack(string strResponse)
        {
            DisplayCommunicationInProgress(false);

            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                frmAdvance frm = new frmAdvance(Wizard.SessionID, Wizard.ProgressRequest, Wizard, strResponse);
                // Restores the tab chosen the last time; on the first opening this is -1.
                frm.AdvancedTab.SelectedIndex = iSelectedTab;
                frm.ShowDialog();

                DialogResult dialogResult = frm.DialogResult;
                // The result and the tab index are read before Dispose, because the form is not
                // used after that.
                iSelectedTab = frm.AdvancedTab.SelectedIndex;

                frm.Dispose();

                // Any result other than OK, including closing the window, sends the cancel
                // request; after OK nothing more is sent from here.
                if (dialogResult != DialogResult.OK)
                {
                    DisplayCommunicationInProgress(true);
                    SetupRequest req = new SetupRequest(GET_ADVANCED_REQUEST);
                    req.SetPopup(SetupRequest.PopupType.CANCEL);
                    Wizard.ProgressRequest.SendProgressRequest(req.GetData(), true, new clsRequest.RequestCallback(SetAdvancedCallBackFunc), Wizard.SessionID, "", Wizard);
                }
            }
        }

        /// <summary>
        /// This function is for inner use.
        /// </summary>
        /// <param name="strResponse">XML formatted response for sent usage</param>
        private void SetAdvancedCallBackFunc(string strResponse)
        {
            // Only hides the progress indicator; the content of the cancel reply is ignored.
            DisplayCommunicationInProgress(false);
        }

        /// <summary>
        /// Execute special logic when adding a server (if there is one) in the combo box
        /// Triggered after user click on the 'Add Server' button.
        /// </summary>
        /// <param name="sender">Envoking Object (btnAddServer)</param>
        /// <param name="e">Object Event Args</param>
        private void btnAdd_Click(object sender, System.EventArgs e)
        {
            // The combo box is passed so the wrapper can work with the server list; null is passed
            // as the second argument.
            DialogResult ret = BaseAppTierWizard.addServerWizardWrapper(Wizard, null, cmbServers);

            //refreshing server combo box if there has been changes this will cause to resend the get properties command.
            if (ret == DialogResult.OK)
            {
                // Reloads the server list through apptier-get-servers, whose reply goes through
                // FillScreen like the first load.
                SendApptierPropertiesRequest();
            }
        }

        /// <summary>
        /// Occurs when you click to browse the SQL.Ini path button.
        /// </summary>
        /// <param name="sender">Envoking Object (btnBrowseSQL)</param>
        /// <param name="e">Object Event Args</param>
        private void btnBrowseSQLIni_Click(object sender, System.EventArgs e)
        {
            BrowserDialog BrowFrm = new BrowserDialog(Wizard);
            // The browse dialog connects through this proxy to the machine selected in cmbServers,
            // starting from the path currently typed.
            int proxyID = BaseAppTierWizard.getProxyId(Wizard.ProgressRequest, Wizard.SessionID, Wizard);
            BrowFrm.ConnectToBA(proxyID, cmbServers.Value, Wizard.ProgressRequest.StrOpenConnection, txtSQLPath.Text, true, "");
            BrowFrm.ShowDialog();
            // Whatever Result holds after the dialog closes replaces the path text.
            txtSQLPath.Text = BrowFrm.Result;
        }

        #region Other Methods

        /// <summary>
        /// Sends apptier-edit request.
        /// </summary>
        private void SendEditRequest()
        {
            DisplayCommunicationInProgress(true);
            SetupRequest req = new SetupRequest("apptier-edit");
            // Edit mode identifies the existing entity by Wizard.EntityId and asks for its stored
            // values. The password is not among the required fields, so FillScreen never fills it.
            req.AddParameterSetupMode(SetupRequest.SetupMode.EDIT);
            req.AddParameter("instance-id", Wizard.EntityId);
            req.AddRequiredField(txtRSInstance);
            req.AddRequiredField(txtRSHost);
            req.AddRequiredField(cmbServers);
            req.AddRequiredField(txtPort);
            req.AddRequiredField(txtUser);
            req.AddRequiredField(txtSQLPath);
            Wizard.ProgressRequest.SendProgressRequest(req.GetData(), true, new clsRequest.RequestCallback(FillScreen), Wizard.SessionID, "", Wizard);
        }

        /// <summary>
        /// Sends apptier-get-servers request.
        /// </summary>
        private void SendApptierPropertiesRequest()
        {
            DisplayCommunicationInProgress(true);

            SetupRequest req = new SetupRequest("apptier-get-servers");
            // In the non-edit case only the server list is requested; the text fields keep their
            // contents.
            req.AddRequiredField(cmbServers);
            Wizard.ProgressRequest.SendProgressRequest(req.GetData(), true, new clsRequest.RequestCallback(FillScreen), Wizard.SessionID, "", Wizard);
        }

        /// <summary>
        /// Function to popualte data in the Step's Screen.
        /// </summary>
        /// <param name="strResponse">xml formatted response from apptier-get-servers or apptier-edit</param>
        private void FillScreen(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            // A failed reply leaves every control as it was.
            if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(strResponse);
                // The combo box is filled in both modes; the text fields are filled only in edit
                // mode.
                clsBaseApptierWizard.Fill(xmlDoc, cmbServers);

                if (Wizard.isEdit())
                {
                    clsBaseApptierWizard.Fill(xmlDoc, txtRSHost);
                    clsBaseApptierWizard.Fill(xmlDoc, txtRSInstance);
                    clsBaseApptierWizard.Fill(xmlDoc, txtPort);
                    clsBaseApptierWizard.Fill(xmlDoc, txtUser);
                    clsBaseApptierWizard.Fill(xmlDoc, txtSQLPath);
                }
            }
        }
        #endregion

        #endregion

        #region Auto Generated Methods - Init

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose, not on finalization.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepSybaseReplicationProperties));
            this.lbl4122 = new PreciseLabel();
            this.lbl4124 = new PreciseLabel();
            this.cmbServers = new PreciseCombo();
            this.lbl4125 = new PreciseLabel();
            this.btnAdvance = new PreciseButton();
            this.txtRSHost = new PreciseTextBox();
            this.txtRSInstance = new PreciseTextBox();
            this.lbl4130 = new PreciseLabel();
            this.txtPort = new PreciseTextBox();
            this.lbl4123 = new PreciseLabel();
            this.btnAdd = new PreciseButton();
            this.lbl3229 = new PreciseLabel();
            this.txtPassword = new PreciseTextBox();
            this.txtUser = new PreciseTextBox();
            this.lbl3228 = new PreciseLabel();
            this.btnBrowseSQLIni = new PreciseButton();
            this.txtSQLPath = new PreciseTextBox();
            this.label1 = new PreciseLabel();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Location = new System.Drawing.Point(20, 4);
            this.LblTextDesc.Size = new System.Drawing.Size(512, 33);
            // 
            // lbl4122
            // 
            this.lbl4122.BackColor = System.Drawing.Color.Transparent;
            this.lbl4122.DoGotFocus = false;
            this.lbl4122.DrawBorder = false;
            this.lbl4122.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl4122.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl4122.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl4122.Location = new System.Drawing.Point(19, 19);
            this.lbl4122.Name = "lbl4122";
            this.lbl4122.ShowFocus = true;
            this.lbl4122.Size = new System.Drawing.Size(275, 14);
            this.lbl4122.TabIndex = 20;
            this.lbl4122.TabStop = false;
            this.lbl4122.Text = "~5100";
            // 
            // lbl4124
            // 
            this.lbl4124.BackColor = System.Drawing.Color.Transparent;
            this.lbl4124.DoGotFocus = false;
            this.lbl4124.DrawBorder = false;
            this.lbl4124.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl4124.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.lbl4124.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lbl4124.Location = new System.Drawing.Point(19, 191);
            this.lbl4124.Name = "lbl4124";
            this.lbl4124.ShowFocus = true;
            this.lbl4124.Size = new System.Drawing.Size(606, 30);
            this.lbl4124.TabIndex = 21;
            this.lbl4124.TabStop = false;
            this.lbl4124.Text = "~5103";
            // 
            // cmbServers
            // 
            this.cmbServers.BackColor = System.Drawing.Color.Transparent;
            this.cmbServers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbServers.Location = new System.Drawing.Point(296, 228);
            this.cmbServers.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.cmbServers.Name = "cmbServers";
            this.cmbServers.SelectedIndex = -1;
            this.cmbServers.Size = new System.Drawing.Size(241, 18);
            this.cmbServers.TabIndex = 6;
            this.cmbServers.Value = "";
            // 
            // lbl4125
            // 
            this.lbl4125.BackColor = System.Drawing.Color.Transparent;
            this.lbl4125.DoGotFocus = false;
            this.lbl4125.DrawBorder = false;
            this.lbl4125.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl4125.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl4125.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl4125.Location = new System.Drawing.Point(19, 228);
            this.lbl4125.Name = "lbl4125";
            this.lbl4125.ShowFocus = true;
            this.lbl4125.Size = new System.Drawing.Size(267, 14);
            this.lbl4125.TabIndex = 28;
            this.lbl4125.TabStop = false;
            this.lbl4125.Text = "~5104";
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
            this.btnAdvance.Location = new System.Drawing.Point(544, 325);
            this.btnAdvance.Name = "btnAdvance";
            this.btnAdvance.Size = new System.Drawing.Size(81, 18);
            this.btnAdvance.TabIndex = 10;
            this.btnAdvance.Text = "~ADVANCED";
            this.btnAdvance.UseVisualStyleBackColor = false;
            this.btnAdvance.Click += new System.EventHandler(this.btnAdvance_Click);
            // 
            // txtRSHost
            // 
            this.txtRSHost.BackColor = System.Drawing.Color.White;
            this.txtRSHost.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtRSHost.DoGotFocus = false;
            this.txtRSHost.DrawBorder = true;
            this.txtRSHost.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtRSHost.ForeColor = System.Drawing.Color.White;
            this.txtRSHost.Location = new System.Drawing.Point(300, 19);
            this.txtRSHost.MaxLength = 32767;
            this.txtRSHost.Name = "txtRSHost";
            this.txtRSHost.PasswordChar = '\0';
            this.txtRSHost.SelectionLength = 0;
            this.txtRSHost.SelectionStart = 0;
            this.txtRSHost.Size = new System.Drawing.Size(325, 18);
            this.txtRSHost.TabIndex = 1;
            // 
            // txtRSInstance
            // 
            this.txtRSInstance.BackColor = System.Drawing.Color.White;
            this.txtRSInstance.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtRSInstance.DoGotFocus = false;
            this.txtRSInstance.DrawBorder = true;
            this.txtRSInstance.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtRSInstance.ForeColor = System.Drawing.Color.White;
            this.txtRSInstance.Location = new System.Drawing.Point(300, 44);
            this.txtRSInstance.MaxLength = 32767;
            this.txtRSInstance.Name = "txtRSInstance";
            this.txtRSInstance.PasswordChar = '\0';
            this.txtRSInstance.SelectionLength = 0;
            this.txtRSInstance.SelectionStart = 0;
            this.txtRSInstance.Size = new System.Drawing.Size(325, 18);
            this.txtRSInstance.TabIndex = 2;
            // 
            // lbl4130
            // 
            this.lbl4130.BackColor = System.Drawing.Color.Transparent;
            this.lbl4130.DoGotFocus = false;
            this.lbl4130.DrawBorder = false;
            this.lbl4130.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl4130.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl4130.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl4130.Location = new System.Drawing.Point(19, 44);
            this.lbl4130.Name = "lbl4130";
            this.lbl4130.ShowFocus = true;
            this.lbl4130.Size = new System.Drawing.Size(275, 14);
            this.lbl4130.TabIndex = 42;
            this.lbl4130.TabStop = false;
            this.lbl4130.Text = "~5101";
            // 
            // txtPort
            // 
            this.txtPort.BackColor = System.Drawing.Color.White;
            this.txtPort.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtPort.DoGotFocus = false;
            this.txtPort.DrawBorder = true;
            this.txtPort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtPort.ForeColor = System.Drawing.Color.White;
            this.txtPort.Location = new System.Drawing.Point(300, 69);
            this.txtPort.MaxLength = 32767;
            this.txtPort.Name = "txtPort";
            this.txtPort.PasswordChar = '\0';
            this.txtPort.SelectionLength = 0;
            this.txtPort.SelectionStart = 0;
            this.txtPort.Size = new System.Drawing.Size(325, 18);
            this.txtPort.TabIndex = 3;
            // 
            // lbl4123
            // 
            this.lbl4123.BackColor = System.Drawing.Color.Transparent;
            this.lbl4123.DoGotFocus = false;
            this.lbl4123.DrawBorder = false;
            this.lbl4123.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl4123.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl4123.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl4123.Location = new System.Drawing.Point(19, 69);
            this.lbl4123.Name = "lbl4123";
            this.lbl4123.ShowFocus = true;
            this.lbl4123.Size = new System.Drawing.Size(275, 14);
            this.lbl4123.TabIndex = 44;
            this.lbl4123.TabStop = false;
            this.lbl4123.Text = "~5102";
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
            this.btnAdd.Location = new System.Drawing.Point(544, 228);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(81, 18);
            this.btnAdd.TabIndex = 7;
            this.btnAdd.Text = "~AddServer";
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // lbl3229
            // 
            this.lbl3229.BackColor = System.Drawing.Color.Transparent;
            this.lbl3229.DoGotFocus = false;
            this.lbl3229.DrawBorder = false;
            this.lbl3229.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl3229.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl3229.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl3229.Location = new System.Drawing.Point(19, 119);
            this.lbl3229.Name = "lbl3229";
            this.lbl3229.ShowFocus = true;
            this.lbl3229.Size = new System.Drawing.Size(275, 14);
            this.lbl3229.TabIndex = 100;
            this.lbl3229.TabStop = false;
            this.lbl3229.Text = "~3229";
            // 
            // txtPassword
            // 
            this.txtPassword.BackColor = System.Drawing.Color.White;
            this.txtPassword.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtPassword.DoGotFocus = false;
            this.txtPassword.DrawBorder = true;
            this.txtPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtPassword.ForeColor = System.Drawing.Color.White;
            this.txtPassword.Location = new System.Drawing.Point(300, 119);
            this.txtPassword.MaxLength = 32767;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.SelectionLength = 0;
            this.txtPassword.SelectionStart = 0;
            this.txtPassword.Size = new System.Drawing.Size(325, 18);
            this.txtPassword.TabIndex = 5;
            // 
            // txtUser
            // 
            this.txtUser.BackColor = System.Drawing.Color.White;
            this.txtUser.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtUser.DoGotFocus = false;
            this.txtUser.DrawBorder = true;
            this.txtUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtUser.ForeColor = System.Drawing.Color.White;
            this.txtUser.Location = new System.Drawing.Point(300, 94);
            this.txtUser.MaxLength = 32767;
            this.txtUser.Name = "txtUser";
            this.txtUser.PasswordChar = '\0';
            this.txtUser.SelectionLength = 0;
            this.txtUser.SelectionStart = 0;
            this.txtUser.Size = new System.Drawing.Size(325, 18);
            this.txtUser.TabIndex = 4;
            // 
            // lbl3228
            // 
            this.lbl3228.BackColor = System.Drawing.Color.Transparent;
            this.lbl3228.DoGotFocus = false;
            this.lbl3228.DrawBorder = false;
            this.lbl3228.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl3228.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl3228.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl3228.Location = new System.Drawing.Point(19, 94);
            this.lbl3228.Name = "lbl3228";
            this.lbl3228.ShowFocus = true;
            this.lbl3228.Size = new System.Drawing.Size(275, 14);
            this.lbl3228.TabIndex = 97;
            this.lbl3228.TabStop = false;
            this.lbl3228.Text = "~3228";
            // 
            // btnBrowseSQLIni
            // 
            this.btnBrowseSQLIni.AllowResize = true;
            this.btnBrowseSQLIni.BackColor = System.Drawing.Color.Transparent;
            this.btnBrowseSQLIni.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnBrowseSQLIni.BackgroundImage")));
            this.btnBrowseSQLIni.FlatAppearance.BorderSize = 0;
            this.btnBrowseSQLIni.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBrowseSQLIni.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnBrowseSQLIni.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnBrowseSQLIni.Location = new System.Drawing.Point(598, 253);
            this.btnBrowseSQLIni.Name = "btnBrowseSQLIni";
            this.btnBrowseSQLIni.Size = new System.Drawing.Size(27, 18);
            this.btnBrowseSQLIni.TabIndex = 9;
            this.btnBrowseSQLIni.Text = "...";
            this.btnBrowseSQLIni.UseVisualStyleBackColor = false;
            this.btnBrowseSQLIni.Click += new System.EventHandler(this.btnBrowseSQLIni_Click);
            // 
            // txtSQLPath
            // 
            this.txtSQLPath.BackColor = System.Drawing.Color.White;
            this.txtSQLPath.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtSQLPath.DoGotFocus = false;
            this.txtSQLPath.DrawBorder = true;
            this.txtSQLPath.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtSQLPath.ForeColor = System.Drawing.Color.White;
            this.txtSQLPath.Location = new System.Drawing.Point(296, 253);
            this.txtSQLPath.MaxLength = 32767;
            this.txtSQLPath.Name = "txtSQLPath";
            this.txtSQLPath.PasswordChar = '\0';
            this.txtSQLPath.SelectionLength = 0;
            this.txtSQLPath.SelectionStart = 0;
            this.txtSQLPath.Size = new System.Drawing.Size(295, 18);
            this.txtSQLPath.TabIndex = 8;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.DoGotFocus = false;
            this.label1.DrawBorder = false;
            this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label1.Location = new System.Drawing.Point(19, 253);
            this.label1.Name = "label1";
            this.label1.ShowFocus = true;
            this.label1.Size = new System.Drawing.Size(267, 14);
            this.label1.TabIndex = 103;
            this.label1.TabStop = false;
            this.label1.Text = "~5105";
            // 
            // StepSybaseReplicationProperties
            // 
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnBrowseSQLIni);
            this.Controls.Add(this.txtSQLPath);
            this.Controls.Add(this.lbl3229);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.txtUser);
            this.Controls.Add(this.lbl3228);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.txtPort);
            this.Controls.Add(this.lbl4123);
            this.Controls.Add(this.txtRSInstance);
            this.Controls.Add(this.lbl4130);
            this.Controls.Add(this.txtRSHost);
            this.Controls.Add(this.btnAdvance);
            this.Controls.Add(this.lbl4125);
            this.Controls.Add(this.cmbServers);
            this.Controls.Add(this.lbl4124);
            this.Controls.Add(this.lbl4122);
            this.Name = STEP_NAME;
            this.NextStep = "StepSybaseReplicationASE";
            this.StepDescription = "~syrPrp";
            this.StepTitle = "~syrInstall";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepSybaseReplicationProperties_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.lbl4122, 0);
            this.Controls.SetChildIndex(this.lbl4124, 0);
            this.Controls.SetChildIndex(this.cmbServers, 0);
            this.Controls.SetChildIndex(this.lbl4125, 0);
            this.Controls.SetChildIndex(this.btnAdvance, 0);
            this.Controls.SetChildIndex(this.txtRSHost, 0);
            this.Controls.SetChildIndex(this.lbl4130, 0);
            this.Controls.SetChildIndex(this.txtRSInstance, 0);
            this.Controls.SetChildIndex(this.lbl4123, 0);
            this.Controls.SetChildIndex(this.txtPort, 0);
            this.Controls.SetChildIndex(this.btnAdd, 0);
            this.Controls.SetChildIndex(this.lbl3228, 0);
            this.Controls.SetChildIndex(this.txtUser, 0);
            this.Controls.SetChildIndex(this.txtPassword, 0);
            this.Controls.SetChildIndex(this.lbl3229, 0);
            this.Controls.SetChildIndex(this.txtSQLPath, 0);
            this.Controls.SetChildIndex(this.btnBrowseSQLIni, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Controls created in InitializeComponent; the constructor and the handlers refer to the
        /// inputs by these fields.
        /// </summary>
        private PreciseLabel lbl4122;
        private PreciseLabel lbl4124;
        private PreciseCombo cmbServers;
        private PreciseLabel lbl4125;
        private PreciseButton btnAdvance;
        private PreciseTextBox txtRSHost;
        private PreciseTextBox txtRSInstance;
        private PreciseLabel lbl4130;
        private PreciseTextBox txtPort;
        private PreciseLabel lbl4123;
        private PreciseButton btnAdd;
        private PreciseLabel lbl3229;
        private PreciseTextBox txtPassword;
        private PreciseTextBox txtUser;
        private PreciseLabel lbl3228;
        private PreciseButton btnBrowseSQLIni;
        private PreciseTextBox txtSQLPath;
        private PreciseLabel label1;
        #endregion
    }
}

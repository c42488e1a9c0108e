/*
 * A wizard step that collects the settings of a Tuxedo instance: collector server, domain,
 * version, directory, configuration file and instance name. The first showing, or any showing
 * while ReloadStep is set, loads data. In edit mode an "apptier-edit" request fetches the stored
 * values. Otherwise the dependent controls are disabled and the server and version lists are
 * requested. Each request sent through Wizard.ProgressRequest turns the busy display on, and its
 * callback turns it off first and ignores replies that are not OK. Choosing a server requests the
 * detected domains, which drive the auto-filled fields, and Next advances only after the server
 * accepts "apptier-set-instance-data".
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using com.precise.apptiers.tuxedo;
using com.precise.shared;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;

using System.Xml;

using com.precise.shared.apptierBase;
using com.precise.shared.BaseControls;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.progressRequest;

namespace com.precise.apptiers.tuxedo
{
    public class StepTuxedoProperties : BaseApptierStep
    {
        #region Constructor
        /// <summary>
        /// Each SetupName names the request field for its control, and the same string is used as a
        /// child element name in the XPath lookups of SetServer_CBF and
        /// cmbDomain_SelectedIndexChanged, so it must match the server's XML.
        /// </summary>
        public StepTuxedoProperties(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            InitializeComponent();
            clsResource.TranslateControls(this.Controls);

            m_validation = new PreciseValidation();

            txtInstance.SetupName = "instance-name"; txtInstance.SetEmptyTextLabelDefault();
            cmbServer.SetupName = "collector-server-machine-name";
            cmbVersion.SetupName = "tuxedo-version"; cmbVersion.UseDisplayExtention = true;
            txtDir.SetupName = "tuxedo-directory";
            txtConfig.SetupName = "tuxedo-config-file";
            cmbDomain.SetupName = "tuxedo-domain";

            // Configure all validations
            m_validation.SetControl(txtConfig);
            // cmbDomain gets a SetupName but is not registered, so IsScreenValid does not check
            // it.
            m_validation.SetControl(txtDir);
            m_validation.SetControl(txtInstance);
            m_validation.SetControl(cmbServer);
            m_validation.SetControl(cmbVersion);
        }
        #endregion

        /// <summary>
        /// Also assigned as the control's Name in InitializeComponent.
        /// </summary>
        public const string STEP_NAME = "StepTuxedoProperties";

        PreciseValidation m_validation;
        /// <summary>
        /// Raw reply of the last apptier-set-instance-data request that came back OK, stored just
        /// before base.OnNext.
        /// </summary>
        public string strSetInstanceDataRes;

        #region Step Events
        /// <summary>
        /// The left bar and hidden description are set on every showing, but loading happens only
        /// while ReloadStep is set, and it is cleared at once so later showings keep the entered
        /// values.
        /// </summary>
        void StepTuxedoProperties_ShowingStep(object sender, ShowStepEventArgs e)
        {
            LblTextDesc.Visible = false;

            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PROPERTIES);

            if (!ReloadStep)
                return;
            ReloadStep = false;

            if (Wizard.isEdit())
            {
                StartEditMode();
            }
            else
            {
                // SetServer_CBF later enables txtConfig, cmdConfig, txtDir and cmdDir once a
                // server's domains arrive.
                Wizard.EnableControls(false, cmbVersion, cmbDomain, txtConfig, cmdConfig, txtDir, cmdDir);
                GetServers();
            }

        }

        /// <summary>
        /// get the tuxedo instances
        /// </summary>
        void GetServers()
        {
            // Install-mode request whose reply supplies the cmbServer and cmbVersion options;
            // btnAddServer_Click reuses it to reload after a server is added.
            SetupRequest req = new SetupRequest("apptier-get-servers");
            req.AddParameterSetupMode(SetupRequest.SetupMode.INSTALL);
            req.AddRequiredField(cmbServer);
            req.AddRequiredField(cmbVersion);
            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(req.GetData(), true, GetServers_CBF, Wizard.SessionID, "", Wizard);
        }

        /// <summary>
        /// On a reply that is not OK the combos keep their previous items.
        /// </summary>
        void GetServers_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
                return;
            XmlDocument xmlRet = new XmlDocument();
            xmlRet.LoadXml(strResponse);
            clsBaseApptierWizard.Fill(xmlRet, cmbServer);
            clsBaseApptierWizard.Fill(xmlRet, cmbVersion);
            clsBaseApptierWizard.Fill(xmlRet, btnAdd, cmbServer.SetupName);
        }

        /// <summary>
        /// Get the tuxedo domain based on the seted server
        /// </summary>
        void SetServer_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
                return;
            XmlDocument xmlRet = new XmlDocument();
            xmlRet.LoadXml(strResponse);

            // Stored before cmbDomain is filled, so that cmbDomain_SelectedIndexChanged finds it
            // if the fill changes the selection.
            ddDetectedInstance = xmlRet;// keep the detected list to set other attributs
            clsBaseApptierWizard.Fill(xmlRet, cmbDomain);

            Wizard.EnableControls(true, txtConfig, cmdConfig, txtDir, cmdDir);

            if (!Wizard.isEdit()) {
                // For a domain text of "DOM1" this selects
                // //tuxedo-domain/detected/rowset/row[tuxedo-domain='DOM1']; with no such row the
                // fields stay as they were.
                String strXpath= "//tuxedo-domain/detected/rowset/row[tuxedo-domain='"+cmbDomain.Text+"']";
                XmlNode instance = ddDetectedInstance.SelectSingleNode(strXpath);
                if(instance == null)
                    return;
                // The matched row must contain tuxedo-directory, tuxedo-config-file and
                // tuxedo-version children, since SelectSingleNode returns null for a missing one.
                txtDir.Text = instance.SelectSingleNode(txtDir.SetupName).InnerText;
                txtConfig.Text = instance.SelectSingleNode(txtConfig.SetupName).InnerText;
                
                clsBaseApptierWizard.SelectComboByValue(cmbVersion, instance.SelectSingleNode(cmbVersion.SetupName).InnerText);
              
                
            }
        }

        /// <summary>
        /// Send information
        /// </summary>
        public override void OnNext()
        {
            // A failed validation sends nothing, and the wizard moves on only from
            // SetInstanceData_CBF.
            if (!IsScreenValid())
                return;
            SetupRequest req = new SetupRequest("apptier-set-instance-data");
            req.AddParameter(txtInstance);
            req.AddParameter(cmbVersion);
            req.AddParameter(txtDir);
            req.AddParameter(txtConfig);
            req.AddParameter(cmbDomain);

            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(req.GetData(), true,SetInstanceData_CBF, Wizard.SessionID, "", Wizard);
        }

        #region Start Edit Mode

        void StartEditMode()
        {
            // Identifies the instance by Wizard.EntityId and asks for all six field values, which
            // GetEditInstanceData_CBF puts into the controls.
            SetupRequest req = new SetupRequest("apptier-edit");
            req.AddParameter("instance-id", Wizard.EntityId);
            req.AddParameterSetupMode(SetupRequest.SetupMode.EDIT);
            req.AddRequiredField(cmbServer);
            req.AddRequiredField(txtInstance);
            req.AddRequiredField(cmbVersion);
            req.AddRequiredField(txtDir);
            req.AddRequiredField(txtConfig);
            req.AddRequiredField(cmbDomain);

            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(req.GetData(), true, GetEditInstanceData_CBF, Wizard.SessionID, "", Wizard);
        }
        #endregion
        #region CallBacks

        /// <summary>
        /// Send information
        /// </summary>
        void SetInstanceData_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
                return;
            // With a reply that is not OK, base.OnNext is not reached and the step stays on
            // screen.
            strSetInstanceDataRes = strResponse;
            base.OnNext();
        }

        #region Get Edit Instance Data
        void GetEditInstanceData_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);

            if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
                return;
            XmlDocument xmlRet = new XmlDocument();
            xmlRet.LoadXml(strResponse);
            // cmbDomain is requested in StartEditMode but is not filled from this reply.
            clsBaseApptierWizard.Fill(xmlRet, cmbVersion);
            clsBaseApptierWizard.Fill(xmlRet, txtDir);
            clsBaseApptierWizard.Fill(xmlRet, txtConfig);
            clsBaseApptierWizard.Fill(xmlRet, cmbServer);
            clsBaseApptierWizard.Fill(xmlRet, btnAdd, cmbServer.SetupName);
            clsBaseApptierWizard.Fill(xmlRet, txtInstance);
        }
        #endregion
        #endregion
        #endregion
        #region Functions
        bool IsScreenValid()
        {
            return m_validation.Validate();
        }
        #endregion
        #region Control Events
        /// <summary>
        /// Fires on every server selection change and sends the chosen server. The reply is handled
        /// by SetServer_CBF, and DetectingInProgress is passed as an extra argument to this send
        /// only.
        /// </summary>
        private void cmbServer_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetupRequest req = new SetupRequest("apptier-set-server");
            req.AddParameter(cmbServer);
            req.AddRequiredField(cmbDomain);


            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(req.GetData(), true, SetServer_CBF, Wizard.SessionID, "", Wizard, DetectingInProgress);
        }
        /// <summary>
        /// A fresh dlgAdvanced is built on each click and opened on the tab recorded in
        /// iSelectedTab. The dialog adds its own fields through UpdateGetRequest, and it is shown
        /// only once the OPEN popup request returns.
        /// </summary>
        void btnAdvance_Click(object sender, EventArgs e)
        {
            if (!IsScreenValid())
                return;

            DisplayCommunicationInProgress(true);

            m_advanced = new dlgAdvanced(Wizard);

            m_advanced.AdvancedTab.SelectedIndex = iSelectedTab;

            SetupRequest req = new SetupRequest("apptier-advanced");
            req.AddParameter(txtInstance);
            m_advanced.UpdateGetRequest(req);
            req.SetPopup(SetupRequest.PopupType.OPEN);
            
            Wizard.ProgressRequest.SendProgressRequest(req.GetData(), true, OpenAdvanceDialog_CBF, Wizard.SessionID, "", Wizard);

        }

        /// <summary>
        /// The reply state is not checked here. The dialog is shown modally, and its result,
        /// checkbox state and selected tab are read before Dispose so the tab can be restored on
        /// the next opening.
        /// </summary>
        void OpenAdvanceDialog_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            m_advanced.ShowDialog();
            DialogResult res = m_advanced.DialogResult;
            Boolean bChecked = m_advanced.chkNetwork.Checked;
            iSelectedTab = m_advanced.AdvancedTab.SelectedIndex;
            m_advanced.Dispose();

            // A cancelled dialog is reported with a CANCEL popup request, whose callback only
            // clears the busy display. OK just clears it here.
            if (res == DialogResult.Cancel)
            {
                DisplayCommunicationInProgress(true);
                    
                    SetupRequest req = new SetupRequest("apptier-advanced");
                    req.SetPopup(SetupRequest.PopupType.CANCEL);
                    Wizard.ProgressRequest.SendProgressRequest(req.GetData(), true, SetAdvancedCancel_CBF, Wizard.SessionID, "", Wizard);
            }
            else if (res == DialogResult.OK)
            {
                    DisplayCommunicationInProgress(false);
            }

        }

        void SetAdvancedCancel_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);

        }

        /// <summary>
        /// In edit mode the domain change does nothing. Otherwise the domain's detected row must
        /// exist in ddDetectedInstance, so SetServer_CBF must have stored a reply. The directory,
        /// configuration and version are then copied from the selected item's XmlItem, and an empty
        /// version clears the version selection to -1.
        /// </summary>
        private void cmbDomain_SelectedIndexChanged(object sender, EventArgs e)
        {

            if (Wizard.isEdit())
                return;
            string strXpath = "//" + cmbDomain.SetupName + "/detected/rowset/row[" + cmbDomain.SetupName + "='" + cmbDomain.Text + "']";
            XmlNode instance = ddDetectedInstance.SelectSingleNode(strXpath);
            if (instance != null)
            {
                txtDir.Text = ((clsListItem)cmbDomain.SelectedItem).XmlItem.SelectSingleNode(txtDir.SetupName).InnerText;
                txtConfig.Text = ((clsListItem)cmbDomain.SelectedItem).XmlItem.SelectSingleNode(txtConfig.SetupName).InnerText;

                if(((clsListItem)cmbDomain.SelectedItem).XmlItem.SelectSingleNode(cmbVersion.SetupName).InnerText =="")
                    cmbVersion.SelectedIndex=-1;
                else
                    clsBaseApptierWizard.SelectComboByValue(cmbVersion, ((clsListItem)cmbDomain.SelectedItem).XmlItem.SelectSingleNode(cmbVersion.SetupName).InnerText);
            }
            // Runs whether or not a detected row was found, so picking domain "DOM1" sets the
            // instance name to "DOM1".
            txtInstance.Text = cmbDomain.Text;
        }
        /// <summary>
        /// The shared add-server wizard works on cmbServer, and only an OK result reloads the
        /// server list.
        /// </summary>
        private void btnAddServer_Click(object sender, EventArgs e)
        {
            // add a new server
            DialogResult res = BaseAppTierWizard.addServerWizardWrapper(Wizard, null,cmbServer);
            if (res == DialogResult.OK)//new server added and selected
                GetServers();
        }

        /// <summary>
        /// Opens a remote browser on the selected server through a proxy id, starting at the
        /// current txtDir. The boolean argument is false here and true in cmdConfig_Click, and
        /// txtDir takes frmBrowser.Result however the dialog closed.
        /// </summary>
        private void cmdDir_Click(object sender, EventArgs e)
        {
            shared.I3BrowserDialog.BrowserDialog frmBrowser = new shared.I3BrowserDialog.BrowserDialog(Wizard);
            int Id = BaseAppTierWizard.getProxyId(Wizard.ProgressRequest, Wizard.SessionID, Wizard);
            frmBrowser.ConnectToBA(Id, cmbServer.Text, Wizard.ProgressRequest.StrOpenConnection, txtDir.Text, false, "");
            frmBrowser.ShowDialog();
            txtDir.Text = frmBrowser.Result;
        }

        /// <summary>
        /// Same as cmdDir_Click but for txtConfig, with the boolean argument set to true.
        /// </summary>
        private void cmdConfig_Click(object sender, EventArgs e)
        {
            shared.I3BrowserDialog.BrowserDialog frmBrowser = new shared.I3BrowserDialog.BrowserDialog(Wizard);
            int Id = BaseAppTierWizard.getProxyId(Wizard.ProgressRequest, Wizard.SessionID, Wizard);
            frmBrowser.ConnectToBA(Id, cmbServer.Text, Wizard.ProgressRequest.StrOpenConnection, txtConfig.Text, true, "");
            frmBrowser.ShowDialog();
            txtConfig.Text = frmBrowser.Result;
        }


        #endregion
        #region Designer
		#region Form Designer
		private IContainer components = null;
		/// <summary>
		/// Designer components are released only when disposing, while base.Dispose runs in every
		/// case.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Creates and places the controls, wires the combo, button and ShowingStep handlers, and
		/// sets NextStep to "StepSummary". It must run before the constructor assigns SetupName
		/// values.
		/// </summary>
		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepTuxedoProperties));
            this.cmbServer = new com.precise.shared.BaseControls.PreciseCombo();
            this.lbl2622 = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbDomain = new com.precise.shared.BaseControls.PreciseCombo();
            this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbVersion = new com.precise.shared.BaseControls.PreciseCombo();
            this.label2 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label3 = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmdDir = new com.precise.shared.BaseControls.PreciseButton();
            this.txtDir = new com.precise.shared.BaseControls.PreciseTextBox();
            this.lbl2624 = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmdConfig = new com.precise.shared.BaseControls.PreciseButton();
            this.txtConfig = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label4 = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtInstance = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label5 = new com.precise.shared.BaseControls.PreciseLabel();
            this.btnAdvance = new com.precise.shared.BaseControls.PreciseButton();
            this.btnAdd = new com.precise.shared.BaseControls.PreciseButton();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Location = new System.Drawing.Point(18, 533);
            // 
            // cmbServer
            // 
            this.cmbServer.BackColor = System.Drawing.Color.Transparent;
            this.cmbServer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbServer.Location = new System.Drawing.Point(300, 19);
            this.cmbServer.Name = "cmbServer";
            this.cmbServer.SelectedIndex = -1;
            this.cmbServer.Size = new System.Drawing.Size(237, 18);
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
            this.lbl2622.Size = new System.Drawing.Size(275, 13);
            this.lbl2622.TabIndex = 46;
            this.lbl2622.TabStop = false;
            this.lbl2622.Text = "~3322";
            // 
            // cmbDomain
            // 
            this.cmbDomain.BackColor = System.Drawing.Color.Transparent;
            this.cmbDomain.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDomain.Location = new System.Drawing.Point(300, 45);
            this.cmbDomain.Name = "cmbDomain";
            this.cmbDomain.SelectedIndex = -1;
            this.cmbDomain.Size = new System.Drawing.Size(325, 18);
            this.cmbDomain.TabIndex = 3;
            this.cmbDomain.Value = "";
            this.cmbDomain.SelectedIndexChanged += new System.EventHandler(this.cmbDomain_SelectedIndexChanged);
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
            this.label1.TabIndex = 48;
            this.label1.TabStop = false;
            this.label1.Text = "~3322InstanceCombo";
            // 
            // cmbVersion
            // 
            this.cmbVersion.BackColor = System.Drawing.Color.Transparent;
            this.cmbVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbVersion.Location = new System.Drawing.Point(300, 169);
            this.cmbVersion.Name = "cmbVersion";
            this.cmbVersion.SelectedIndex = -1;
            this.cmbVersion.Size = new System.Drawing.Size(324, 18);
            this.cmbVersion.TabIndex = 9;
            this.cmbVersion.Value = "";
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.DoGotFocus = false;
            this.label2.DrawBorder = false;
            this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label2.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label2.Location = new System.Drawing.Point(19, 169);
            this.label2.Name = "label2";
            this.label2.ShowFocus = true;
            this.label2.Size = new System.Drawing.Size(275, 14);
            this.label2.TabIndex = 50;
            this.label2.TabStop = false;
            this.label2.Text = "~3326";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.DoGotFocus = false;
            this.label3.DrawBorder = false;
            this.label3.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label3.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label3.Location = new System.Drawing.Point(19, 69);
            this.label3.Name = "label3";
            this.label3.ShowFocus = true;
            this.label3.Size = new System.Drawing.Size(606, 16);
            this.label3.TabIndex = 52;
            this.label3.TabStop = false;
            this.label3.Text = "~3323Desc";
            // 
            // cmdDir
            // 
            this.cmdDir.AllowResize = true;
            this.cmdDir.BackColor = System.Drawing.Color.Transparent;
            this.cmdDir.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdDir.BackgroundImage")));
            this.cmdDir.FlatAppearance.BorderSize = 0;
            this.cmdDir.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdDir.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cmdDir.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.cmdDir.Location = new System.Drawing.Point(600, 119);
            this.cmdDir.Name = "cmdDir";
            this.cmdDir.Size = new System.Drawing.Size(25, 18);
            this.cmdDir.TabIndex = 6;
            this.cmdDir.Text = "...";
            this.cmdDir.UseVisualStyleBackColor = false;
            this.cmdDir.Click += new System.EventHandler(this.cmdDir_Click);
            // 
            // txtDir
            // 
            this.txtDir.BackColor = System.Drawing.Color.White;
            this.txtDir.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtDir.DoGotFocus = false;
            this.txtDir.DrawBorder = true;
            this.txtDir.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtDir.ForeColor = System.Drawing.Color.White;
            this.txtDir.Location = new System.Drawing.Point(300, 119);
            this.txtDir.MaxLength = 32767;
            this.txtDir.Name = "txtDir";
            this.txtDir.PasswordChar = '\0';
            this.txtDir.SelectionLength = 0;
            this.txtDir.SelectionStart = 0;
            this.txtDir.Size = new System.Drawing.Size(293, 18);
            this.txtDir.TabIndex = 5;
            // 
            // lbl2624
            // 
            this.lbl2624.BackColor = System.Drawing.Color.Transparent;
            this.lbl2624.DoGotFocus = false;
            this.lbl2624.DrawBorder = false;
            this.lbl2624.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl2624.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl2624.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl2624.Location = new System.Drawing.Point(19, 119);
            this.lbl2624.Name = "lbl2624";
            this.lbl2624.ShowFocus = true;
            this.lbl2624.Size = new System.Drawing.Size(275, 14);
            this.lbl2624.TabIndex = 54;
            this.lbl2624.TabStop = false;
            this.lbl2624.Text = "~3324";
            // 
            // cmdConfig
            // 
            this.cmdConfig.AllowResize = true;
            this.cmdConfig.BackColor = System.Drawing.Color.Transparent;
            this.cmdConfig.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdConfig.BackgroundImage")));
            this.cmdConfig.FlatAppearance.BorderSize = 0;
            this.cmdConfig.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmdConfig.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cmdConfig.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.cmdConfig.Location = new System.Drawing.Point(600, 144);
            this.cmdConfig.Name = "cmdConfig";
            this.cmdConfig.Size = new System.Drawing.Size(25, 18);
            this.cmdConfig.TabIndex = 8;
            this.cmdConfig.Text = "...";
            this.cmdConfig.UseVisualStyleBackColor = false;
            this.cmdConfig.Click += new System.EventHandler(this.cmdConfig_Click);
            // 
            // txtConfig
            // 
            this.txtConfig.BackColor = System.Drawing.Color.White;
            this.txtConfig.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtConfig.DoGotFocus = false;
            this.txtConfig.DrawBorder = true;
            this.txtConfig.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtConfig.ForeColor = System.Drawing.Color.White;
            this.txtConfig.Location = new System.Drawing.Point(300, 144);
            this.txtConfig.MaxLength = 32767;
            this.txtConfig.Name = "txtConfig";
            this.txtConfig.PasswordChar = '\0';
            this.txtConfig.SelectionLength = 0;
            this.txtConfig.SelectionStart = 0;
            this.txtConfig.Size = new System.Drawing.Size(293, 18);
            this.txtConfig.TabIndex = 7;
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.DoGotFocus = false;
            this.label4.DrawBorder = false;
            this.label4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label4.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label4.Location = new System.Drawing.Point(19, 144);
            this.label4.Name = "label4";
            this.label4.ShowFocus = true;
            this.label4.Size = new System.Drawing.Size(275, 14);
            this.label4.TabIndex = 57;
            this.label4.TabStop = false;
            this.label4.Text = "~3325";
            // 
            // txtInstance
            // 
            this.txtInstance.BackColor = System.Drawing.Color.White;
            this.txtInstance.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtInstance.DoGotFocus = false;
            this.txtInstance.DrawBorder = true;
            this.txtInstance.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtInstance.ForeColor = System.Drawing.Color.White;
            this.txtInstance.Location = new System.Drawing.Point(300, 94);
            this.txtInstance.MaxLength = 32767;
            this.txtInstance.Name = "txtInstance";
            this.txtInstance.PasswordChar = '\0';
            this.txtInstance.SelectionLength = 0;
            this.txtInstance.SelectionStart = 0;
            this.txtInstance.Size = new System.Drawing.Size(325, 18);
            this.txtInstance.TabIndex = 4;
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
            this.label5.TabIndex = 60;
            this.label5.TabStop = false;
            this.label5.Text = "~3323";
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
            this.btnAdvance.Location = new System.Drawing.Point(544, 241);
            this.btnAdvance.Name = "btnAdvance";
            this.btnAdvance.Size = new System.Drawing.Size(81, 18);
            this.btnAdvance.TabIndex = 10;
            this.btnAdvance.Text = "~ADVANCED";
            this.btnAdvance.UseVisualStyleBackColor = false;
            this.btnAdvance.Click += new System.EventHandler(this.btnAdvance_Click);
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
            this.btnAdd.Click += new System.EventHandler(this.btnAddServer_Click);
            // 
            // StepTuxedoProperties
            // 
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnAdvance);
            this.Controls.Add(this.txtInstance);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cmdConfig);
            this.Controls.Add(this.txtConfig);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmdDir);
            this.Controls.Add(this.txtDir);
            this.Controls.Add(this.lbl2624);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbVersion);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmbDomain);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lbl2622);
            this.Controls.Add(this.cmbServer);
            this.Name = STEP_NAME;
            this.NextStep = "StepSummary";
            this.StepDescription = "~TUProp";
            this.StepTitle = "~TUTitle";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepTuxedoProperties_ShowingStep);
            this.Controls.SetChildIndex(this.cmbServer, 0);
            this.Controls.SetChildIndex(this.lbl2622, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.cmbDomain, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.cmbVersion, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.lbl2624, 0);
            this.Controls.SetChildIndex(this.txtDir, 0);
            this.Controls.SetChildIndex(this.cmdDir, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.txtConfig, 0);
            this.Controls.SetChildIndex(this.cmdConfig, 0);
            this.Controls.SetChildIndex(this.label5, 0);
            this.Controls.SetChildIndex(this.txtInstance, 0);
            this.Controls.SetChildIndex(this.btnAdvance, 0);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.btnAdd, 0);
            this.ResumeLayout(false);

		}

		#endregion

        #endregion

        /// <summary>
        /// The three combos are public, while the other controls are private.
        /// </summary>
        public PreciseCombo cmbServer;
        private PreciseLabel lbl2622;
        public PreciseCombo cmbDomain;
        private PreciseLabel label1;
        public PreciseCombo cmbVersion;
        private PreciseLabel label2;
        private PreciseLabel label3;
        private PreciseButton cmdDir;
        private PreciseTextBox txtDir;
        private PreciseLabel lbl2624;
        private PreciseButton cmdConfig;
        private PreciseTextBox txtConfig;
        private PreciseLabel label4;
        private PreciseTextBox txtInstance;
        private PreciseLabel label5;
        private PreciseButton btnAdvance;
        private PreciseButton btnAdd;
        /// <summary>
        /// Starts at -1 and keeps the tab last selected in the advanced dialog across openings.
        /// </summary>
        int iSelectedTab = -1;
        /// <summary>
        /// Reply of the last OK apptier-set-server request, and null until the first one arrives.
        /// </summary>
        XmlDocument ddDetectedInstance;
        /// <summary>
        /// Created in btnAdvance_Click and disposed in OpenAdvanceDialog_CBF after its values are
        /// read.
        /// </summary>
        private dlgAdvanced m_advanced;
    }
}

/*
 * Drives one wizard step that collects the properties of an application-tier instance: server,
 * detected application, type, version, home path, a node-manager flag and an instance identifier.
 * The layout and texts change depending on whether the step is for a cluster. Each control's
 * SetupName serves as the field name in SetupRequest messages and as the element name that
 * clsBaseApptierWizard.Fill reads from the XML responses. In new mode, the handlers form a chain:
 * picking a server requests detected applications, picking an application sets the type, and the
 * type change requests versions. Edit mode loads all stored values in one request, and those
 * handlers return early so nothing chains. Next and Advanced both validate first and send the
 * current values before moving on or opening the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Xml;

using com.precise.shared;
using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using com.precise.shared.apptierBase;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.I3BrowserDialog;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.resource;


namespace com.precise.apptiers.j2ee
{
    /// <summary>
    /// Every request below runs through progReq with a callback, and every callback switches the
    /// in-progress display off again.
    /// </summary>
    public class StepJ2EEProperties : BaseApptierStep
    {
        public const string STEP_NAME = "StepJ2EEProperties";

        /// <summary>
        /// The same request name is sent with popup type OPEN to open the advanced dialog and with
        /// popup type CANCEL when that dialog is cancelled.
        /// </summary>
        private const string GET_ADVANCED_REQUEST = "apptier-get-advanced";

        /// <summary>
        /// Besides being SetupNames, these strings are also looked up as child elements of a
        /// detected application's item XML in cmbApplications_SelectedIndexChanged.
        /// </summary>
        private const string IDENTIFIER = "instance-identifier";
        private const string DETECTED_APPLICATIONS = "j2ee-application-instance";
        private const string J2EE_VERSION = "j2ee-version";
        private const string J2EE_HOME = "j2ee-java-home";
        private const string J2EE_STARTED_BY_NODE = "j2ee-weblogic-started-by-node-manager";


        /// <summary>
        /// Assigned from Wizard.ProgressRequest only when the step is shown with ReloadStep set;
        /// every request method below sends through it.
        /// </summary>
        clsProgressRequest progReq;
        /// <summary>
        /// Covers server, version, type and instance only; Next and Advanced both refuse to proceed
        /// when it fails.
        /// </summary>
        PreciseValidation m_validation;
        private PreciseTextBox txtInstance;
        private PreciseLabel labelIdentifierName;
        public PreciseCombo cmbType;
        private PreciseLabel label1;
        public PreciseCombo cmbServer;
        private PreciseLabel lbl2622;
        private PreciseButton btnAdvance;
        private PreciseLabel label2;
        public PreciseCombo cmbVersion;
        private PreciseButton btnAdd;
        public PreciseCombo cmbApplications;
        private PreciseLabel label3;
        private PreciseButton btnHome;
        private PreciseTextBox txtHome;
        private PreciseLabel lbl2624;
        private PreciseLabel labelIdentifierDesc;
        private PreciseCheckbox chkStartedByNode;
        private Panel panelProperties;
        private Panel panelName;
        private PreciseLabel labelClusterExplanation;
        private Panel panelClusterExplain;
        private PreciseLabel lblWeblogicStartedByDesc;

        /// <summary>
        /// Fixed at construction; chooses the panel layout, label texts, step description, left bar
        /// entry and help index.
        /// </summary>
        bool m_isCluster;

        // Save the currently selected tab
        private int iSelectedTab = -1;

        /// <summary>
        /// A one-shot value: the application handler stores it, and GetVersionsCallback selects it
        /// in cmbVersion and then resets it to "".
        /// </summary>
        private String strDetectedVersion = "";

        private System.ComponentModel.IContainer components = null;


        public StepJ2EEProperties(bool isCluster, APM_BaseWizard myWizard)
            : base(myWizard)
        {
            m_isCluster = isCluster;

            // Must run before the SetupName assignments and layout moves below, because it creates
            // the controls they touch.
            InitializeComponent();   
                   
            this.Name = STEP_NAME;

            txtInstance.SetupName = IDENTIFIER;
            cmbServer.SetupName = "collector-server-machine-name";
            chkStartedByNode.SetupName = J2EE_STARTED_BY_NODE;
            cmbApplications.SetupName = DETECTED_APPLICATIONS;
            cmbType.SetupName = "j2ee-type";
            cmbVersion.SetupName = J2EE_VERSION;
            txtHome.SetupName = J2EE_HOME;

            txtInstance.SetEmptyTextLabelDefault();

            clsResource.TranslateControls(Controls);

            // In cluster - insert the following note & move some fields down
            if (m_isCluster)
            {
                // Move name, cluster notification and properties down
                panelName.Location = new Point(0, 19);
                // Cluster order from top to bottom is identifier panel, cluster note, then
                // properties, each placed below the previous one by Locator.Down.
                panelClusterExplain.Location = Locator.Down(panelName, 42);
                panelProperties.Location = Locator.Down(panelClusterExplain, 25);

                labelIdentifierDesc.Text = clsResource.GetRes("CLUSTER_10010");
                labelIdentifierName.Text = clsResource.GetRes("CLUSTER_10011");
                labelClusterExplanation.Text = clsResource.GetRes("CLUSTER_10012");

                StepDescription = clsResource.GetRes("JEPropCluster");

                // Replaces the designer position of 395; the button sits lower here than in the
                // single-instance layout (345) because the panels are pushed down.
                btnAdvance.Location = new Point(548, 400);
            }
            else
            {
                // The single-instance layout reverses the order: properties at the top, the
                // identifier panel below them, and the cluster note hidden.
                panelProperties.Location = new Point(0, 0);
                panelName.Location = Locator.Down(panelProperties, 50);
                panelClusterExplain.Visible = false;

                labelIdentifierDesc.Text = clsResource.GetRes("3639");
                labelIdentifierName.Text = clsResource.GetRes("3625");

                StepDescription = clsResource.GetRes("JEProp");

                btnAdvance.Location = new Point(548, 345);
            }

            // Name the steps in the Left Bar
            APM_Wizard.SetStepTitle(this, m_isCluster);

            // The identifier also gets a mask that accepts only letters, digits, underscore,
            // hyphen and dot, so "app_1.0" passes and "my app" does not.
            m_validation = new PreciseValidation();
            m_validation.SetControl(cmbServer);
            m_validation.SetControl(cmbVersion);
            m_validation.SetControl(cmbType);
            m_validation.SetControl(txtInstance);

            //no white spaces.
            txtInstance.SetMaskRegularExpression(@"^[A-Za-z0-9_\-\.]+$");
        }//C.tor
        /// <summary>
        /// Cluster mode has its own help key; otherwise the base step decides.
        /// </summary>
        public override string  GetHelpIndex()
        {
            if (m_isCluster)
                return "j2ee_cluster_properties";
            else
                return base.GetHelpIndex();
        }
        #region events
        /// <summary>
        /// The ReloadStep guard means the data is loaded once per reload rather than on every
        /// visit, so values the user has already entered survive moving back and forth between
        /// steps.
        /// </summary>
        private void StepJ2EEProperties_ShowingStep(object sender, ShowStepEventArgs e)
        {
            LblTextDesc.Visible = false;
            if (m_isCluster)
            {
                Wizard.LeftBarStepSetCurrent("CLUSTER_10024");
            }
            else
            {
                Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PROPERTIES);
            }

            if (ReloadStep)
            {
                 ReloadStep = false;
                
                progReq = Wizard.ProgressRequest;

				if (Wizard.isEdit())
				{
					StartEditMode();
				}
				else
				{
					// In new mode the dependent controls stay disabled until detection runs;
					// GetDetectedCallback later enables btnAdvance and makes btnHome follow
					// txtHome.
					Wizard.EnableControls(false, cmbApplications, cmbType, cmbVersion, txtHome, btnAdvance, btnHome);
                    GetServers();
                }
            
        }//if ReloadStep

        }
        #endregion

        #region Buttons
        /// <summary>
        /// The step does not advance here: base.OnNext is called only from SetInstanceData_CBF, and
        /// only after the server answers OK.
        /// </summary>
        public override void OnNext()
        {
            if (!IsScreenValid()) return;

            DisplayCommunicationInProgress(true);
            SetupRequest sRequest = new SetupRequest("apptier-set-instance-data"); 

            // Apptier Fields
            sRequest.AddParameter(cmbServer);
            sRequest.AddParameter(txtInstance);
            sRequest.AddParameter(cmbVersion);
            sRequest.AddParameter(txtHome);
            sRequest.AddParameter(cmbApplications);
            sRequest.AddParameter(chkStartedByNode);
            sRequest.AddRequiredField("force-advanced");

            progReq.SendProgressRequest(sRequest.GetData(), true, new clsRequest.RequestCallback(SetInstanceData_CBF), Wizard.SessionID, string.Empty, Wizard);

        }//onNext

        private bool IsScreenValid()
        {
            return m_validation.Validate();
        }
        #endregion

        #region getData
        /// <summary>
        /// Also called again after the add-server wizard returns OK, so the server list is
        /// refreshed with the new entry.
        /// </summary>
        private void GetServers()
        {
            DisplayCommunicationInProgress(true);

            SetupRequest sRequest = new SetupRequest("apptier-get-servers");
            sRequest.AddParameter("is-cluster", m_isCluster);
            sRequest.AddRequiredField(cmbServer);
            sRequest.AddRequiredField(cmbType);
            sRequest.AddRequiredField(txtInstance);
            
            progReq.SendProgressRequest(sRequest.GetData(), true, new clsRequest.RequestCallback(GetServersCallback), Wizard.SessionID, string.Empty, Wizard);

        }//GetServers

        /// <summary>
        /// On a failed response only the progress display is cleared, and the controls keep their
        /// current contents.
        /// </summary>
        private void GetServersCallback(string strResponse)
        {
            if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                DisplayCommunicationInProgress(false);
                return;
            }
   
            // fill in the controls
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strResponse);
            clsBaseApptierWizard.Fill(doc, txtInstance);
            clsBaseApptierWizard.Fill(doc, cmbType);
            clsBaseApptierWizard.Fill(doc, cmbServer);
            // btnAdd's state is filled from the response element that belongs to the server field,
            // not from an element of its own.
            clsBaseApptierWizard.Fill(doc, btnAdd, cmbServer.SetupName);

            DisplayCommunicationInProgress(false);
        }//GetServersCallback
        #endregion
        /// START EDIT MODE 

        private void StartEditMode()
		{
			// Sends the entity id with SetupMode.EDIT and asks for every field in one round trip;
			// GetEditCallback fills them all.
			DisplayCommunicationInProgress(true);

			SetupRequest sRequest = new SetupRequest("apptier-edit"); 

			sRequest.AddParameter("instance-id", Wizard.EntityId);	

			sRequest.AddParameterSetupMode(SetupRequest.SetupMode.EDIT);
			sRequest.AddRequiredField(cmbServer);
			sRequest.AddRequiredField(txtInstance);
            sRequest.AddRequiredField(cmbVersion);
            sRequest.AddRequiredField(cmbType);
            sRequest.AddRequiredField(txtHome);
            sRequest.AddRequiredField(chkStartedByNode);
            sRequest.AddRequiredField(cmbApplications);
            
			progReq.SendProgressRequest(sRequest.GetData(), true, new clsRequest.RequestCallback(GetEditCallback), Wizard.SessionID, string.Empty, Wizard);
		}

        /// <summary>
        /// The progress display is cleared whatever the outcome; on any response other than OK the
        /// wizard stays on this step.
        /// </summary>
        private void SetInstanceData_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState resp = clsProgressRequest.CheckResponse(strResponse);
            if (resp == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                    base.OnNext();
            }
        }
        


        /// <summary>
        /// Filling combos here does not start detection or version requests, because those
        /// SelectedIndexChanged handlers return when Wizard.isEdit() is true.
        /// </summary>
        private void GetEditCallback(string strResponse)
		{
			DisplayCommunicationInProgress(false);
			clsProgressRequest.ResponseState resp = clsProgressRequest.CheckResponse(strResponse);
			if (resp != clsProgressRequest.ResponseState.RESPONSE_OK) return;

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(strResponse);
            clsBaseApptierWizard.Fill(doc, txtInstance);
			clsBaseApptierWizard.Fill(doc, cmbServer);
            clsBaseApptierWizard.Fill(doc, btnAdd, cmbServer.SetupName);
            clsBaseApptierWizard.Fill(doc, chkStartedByNode);
            clsBaseApptierWizard.Fill(doc, cmbApplications);
            clsBaseApptierWizard.Fill(doc, cmbType);
            // Forces the first entry to be selected when the response gave any items; an empty
            // list leaves the selection as it is.
            if (cmbType.Items.Count > 0)
            {
                cmbType.SelectedIndex = 0;
            }

            clsBaseApptierWizard.Fill(doc, cmbVersion);
            if (cmbVersion.Items.Count > 0)
            {
                cmbVersion.SelectedIndex = 0;
            }

            clsBaseApptierWizard.Fill(doc, txtHome);
            // btnHome takes its state from the home field's response element, the same pairing
            // used for btnAdd and the server field.
            clsBaseApptierWizard.Fill(doc, btnHome, txtHome.SetupName);

		}//GetEditCallback
        #region Advance
        /// <summary>
        /// Sends the current field values together with the general tab data, and asks for the
        /// network and shared-configuration fields; the response becomes the dialog's input.
        /// </summary>
        private void btnAdvance_Click(object sender, EventArgs e)
        {
            if (!IsScreenValid()) return;

            DisplayCommunicationInProgress(true);
            SetupRequest sRequest = new SetupRequest(GET_ADVANCED_REQUEST);
            sRequest.AddParameter(cmbServer);
            sRequest.AddParameter(cmbVersion);
            sRequest.AddParameter(txtInstance);
            sRequest.AddParameter(cmbApplications);
            sRequest.AddParameter(txtHome);
            sRequest.AddParameter(chkStartedByNode);

			GeneralTab.UpdateGetRequest(sRequest, GeneralTab.GeneralTabMode.ALL);

            sRequest.SetPopup(SetupRequest.PopupType.OPEN);

            sRequest.AddRequiredField("install-network");
            sRequest.AddRequiredField("network-ports");

            sRequest.AddRequiredField("j2ee-shared-configuration-instance-id");
            sRequest.AddRequiredField("j2ee-use-shared-configuration");            

            progReq.SendProgressRequest(sRequest.GetData(), true, new clsRequest.RequestCallback(OpenAdvanceDialog_CBF), Wizard.SessionID, string.Empty, Wizard);

        }//btnAdvance_Click

        /// <summary>
        /// The dialog is modal; the selected tab and DialogResult are read before Dispose, and only
        /// a Cancel result sends the follow-up CANCEL request.
        /// </summary>
        private void OpenAdvanceDialog_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
                return;
            dlgAdvanced advanced = new dlgAdvanced(Wizard, Wizard.SessionID);
            advanced.strAdvancedResponse = strResponse;
            advanced.AdvancedTab.SelectedIndex = iSelectedTab;
            advanced.SelectedIndex = iSelectedTab;
            advanced.ShowDialog();
            iSelectedTab = advanced.AdvancedTab.SelectedIndex;
            System.Windows.Forms.DialogResult result = advanced.DialogResult;
            advanced.Dispose();
            DisplayCommunicationInProgress(false);
            if (result == DialogResult.Cancel)
            {
                DisplayCommunicationInProgress(true);
                SetupRequest sRequest = new SetupRequest(GET_ADVANCED_REQUEST);
                sRequest.SetPopup(SetupRequest.PopupType.CANCEL);
                progReq.SendProgressRequest(sRequest.GetData(), true, new clsRequest.RequestCallback(SetAdvancedCancel_CBF), Wizard.SessionID, string.Empty, Wizard);
            

            }
        }//OpenAdvanceDialog_CBF

        /// <summary>
        /// Only clears the progress display; this response is not checked.
        /// </summary>
        private void SetAdvancedCancel_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);
        }

        #endregion

        #region Detected
        /// <summary>
        /// Runs in new mode after a server is chosen; it fills the flag, the application list and
        /// the home path from the detection result.
        /// </summary>
        private void GetDetectedCallback(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
                return;

            // fill in the controls
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strResponse);
            clsBaseApptierWizard.Fill(doc, chkStartedByNode);
            clsBaseApptierWizard.Fill(doc, cmbApplications);
            clsBaseApptierWizard.Fill(doc, txtHome);

            // The browse button is enabled exactly when the filled home box is, and the Advanced
            // button becomes usable only once detection has succeeded.
            btnHome.Enabled = txtHome.Enabled;
            btnAdvance.Enabled = true;
        }

        /// <summary>
        /// The application handler sets the index to -1 before selecting a type by value, so this
        /// handler fires even when the same type is chosen again.
        /// </summary>
        private void cmbType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores the deselection step of that reset, which would otherwise send a request
            // with no type.
            if (cmbType.SelectedIndex == -1)
                return;

			if (Wizard.isEdit()) 
				return;
			
			DisplayCommunicationInProgress(true);

			// Sends the chosen type and application and asks for the version list and the
			// node-manager flag.
			SetupRequest sRequest = new SetupRequest("apptier-get-versions");
			sRequest.AddParameter(cmbType);
			sRequest.AddParameter(cmbApplications);
			sRequest.AddRequiredField(cmbVersion);
            sRequest.AddRequiredField(chkStartedByNode);
			
			progReq.SendProgressRequest(sRequest.GetData(), true, new clsRequest.RequestCallback(GetVersionsCallback), Wizard.SessionID, string.Empty, Wizard);
		
        }//cmbType_SelectedIndexChanged

        private void GetVersionsCallback(string strResponse)
		{
			clsProgressRequest.ResponseState resp = clsProgressRequest.CheckResponse(strResponse);
			if (resp != clsProgressRequest.ResponseState.RESPONSE_OK)
			{
				DisplayCommunicationInProgress(false);
                return;
			}
			// fill in the controls
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(strResponse);
            clsBaseApptierWizard.Fill(doc, cmbVersion);
            clsBaseApptierWizard.Fill(doc, chkStartedByNode);

            // Applies the version remembered from a detected application; clearing it afterwards
            // stops a later manual type change from forcing the same version again.
            if (strDetectedVersion != "")
            {
                clsBaseApptierWizard.SelectComboByValue(cmbVersion, strDetectedVersion);
                strDetectedVersion = "";
            }
            DisplayCommunicationInProgress(false);
		}//GetVersionsCallback

        /// <summary>
        /// The home path is cleared even in edit mode, but only new mode requests detection,
        /// passing DetectingInProgress as an extra progress callback.
        /// </summary>
        private void cmbServer_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtHome.Text = "";
            if (Wizard.isEdit()) return;

            DisplayCommunicationInProgress(true);

            SetupRequest sRequest = new SetupRequest("apptier-get-detected-applications");
            sRequest.AddParameter(cmbServer);
            sRequest.AddRequiredField(cmbApplications);
            sRequest.AddRequiredField(txtHome);

            progReq.SendProgressRequest(sRequest.GetData(), true, new clsRequest.RequestCallback(GetDetectedCallback), Wizard.SessionID, string.Empty, Wizard, new clsProgressRequest.ProgressRequestCallback(DetectingInProgress));
        }//cmbServer_SelectedIndexChanged

        #endregion


        /// <summary>
        /// The add-server wizard is given cmbServer; the list is reloaded only when that wizard
        /// returns OK.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            DialogResult res = BaseAppTierWizard.addServerWizardWrapper(Wizard, null, cmbServer);
            if (res == DialogResult.OK)
            {
                GetServers();
            }
        }

        /// <summary>
        /// As in the server handler, the home path is cleared before the edit-mode check, so it is
        /// blanked in edit mode too.
        /// </summary>
        private void cmbApplications_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtHome.Text = "";
            if (Wizard.isEdit()) return;

            // If there is detected application - populate the java home, version and type
            // by it.
            clsListItem appItem = (clsListItem)cmbApplications.SelectedItem;
            if (appItem == null) return;
            XmlNode appNode = appItem.XmlItem;
            // Only items whose XML carries the detected-application element copy their values; for
            // any other item the home stays empty and type, version and flag are left alone.
            if (appNode.SelectSingleNode(DETECTED_APPLICATIONS) != null)
            {
                txtHome.Text = appNode.SelectSingleNode(J2EE_HOME).InnerText;
                strDetectedVersion = appNode.SelectSingleNode(J2EE_VERSION).InnerText;
                // Update started by node manager
                string strStartedByNode = appNode.SelectSingleNode(J2EE_STARTED_BY_NODE).InnerText;
                // Empty text leaves the box unchecked; any other text goes to bool.Parse, which
                // accepts "true" or "false" in any letter case and throws otherwise.
                if (!strStartedByNode.Equals(""))
                    chkStartedByNode.Checked = bool.Parse(strStartedByNode);
                else
                    chkStartedByNode.Checked = false;

                cmbType.SelectedIndex = -1; // We set the text now, and we want to call CmbType_SelectedIndexChanged
                clsBaseApptierWizard.SelectComboByValue(cmbType, appNode.SelectSingleNode("j2ee-type").InnerText);                
            }
        }

        /// <summary>
        /// The browser connects to the selected server by its displayed name and opens at the
        /// current home path; its Result overwrites txtHome however the dialog was closed.
        /// </summary>
        private void btnHome_Click(object sender, EventArgs e)
        {
            BrowserDialog bd = new BrowserDialog(Wizard);
            int Proxyid = BaseAppTierWizard.getProxyId(progReq,Wizard.SessionID,Wizard);
            bd.ConnectToBA(Proxyid, cmbServer.Text, progReq.StrOpenConnection, txtHome.Text, false, "");
            bd.ShowDialog();

            txtHome.Text = bd.Result;

        }//btnHome_Click


        
        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Frees the designer components container only on explicit disposal; the base class
            // handles the rest.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }//Dispose
        /// <summary>
        /// Designer layout: the applications combo, the home box, the browse button and the flag
        /// start disabled, and the constructor then replaces the panel locations and btnAdvance's
        /// position set here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(StepJ2EEProperties));
            this.txtInstance = new PreciseTextBox();
            this.labelIdentifierName = new PreciseLabel();
            this.cmbType = new PreciseCombo();
            this.label1 = new PreciseLabel();
            this.cmbServer = new PreciseCombo();
            this.lbl2622 = new PreciseLabel();
            this.btnAdvance = new PreciseButton();
            this.label2 = new PreciseLabel();
            this.cmbVersion = new PreciseCombo();
            this.btnAdd = new PreciseButton();
            this.cmbApplications = new PreciseCombo();
            this.label3 = new PreciseLabel();
            this.btnHome = new PreciseButton();
            this.txtHome = new PreciseTextBox();
            this.lbl2624 = new PreciseLabel();
            this.labelIdentifierDesc = new PreciseLabel();
            this.chkStartedByNode = new PreciseCheckbox();
            this.panelProperties = new Panel();
            this.lblWeblogicStartedByDesc = new PreciseLabel();
            this.labelClusterExplanation = new PreciseLabel();
            this.panelName = new Panel();
            this.panelClusterExplain = new Panel();
            this.panelProperties.SuspendLayout();
            this.panelName.SuspendLayout();
            this.panelClusterExplain.SuspendLayout();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Location = new System.Drawing.Point(16, 9);
            this.LblTextDesc.Size = new System.Drawing.Size(555, 12);
            this.LblTextDesc.Visible = false;
            // 
            // txtInstance
            // 
            this.txtInstance.BackColor = System.Drawing.Color.White;
            this.txtInstance.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtInstance.DoGotFocus = false;
            this.txtInstance.DrawBorder = true;
            this.txtInstance.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtInstance.ForeColor = System.Drawing.Color.White;
            this.txtInstance.Location = new System.Drawing.Point(300, 39);
            this.txtInstance.MaxLength = 32767;
            this.txtInstance.Name = "txtInstance";
            this.txtInstance.PasswordChar = '\0';
            this.txtInstance.SelectionLength = 0;
            this.txtInstance.SelectionStart = 0;
            this.txtInstance.Size = new System.Drawing.Size(329, 18);
            this.txtInstance.TabIndex = 12;
            // 
            // labelIdentifierName
            // 
            this.labelIdentifierName.BackColor = System.Drawing.Color.Transparent;
            this.labelIdentifierName.DoGotFocus = false;
            this.labelIdentifierName.DrawBorder = false;
            this.labelIdentifierName.EnableChangeColor = false;
            this.labelIdentifierName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelIdentifierName.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.labelIdentifierName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.labelIdentifierName.Location = new System.Drawing.Point(19, 39);
            this.labelIdentifierName.Name = "labelIdentifierName";
            this.labelIdentifierName.ShowFocus = false;
            this.labelIdentifierName.Size = new System.Drawing.Size(189, 19);
            this.labelIdentifierName.TabIndex = 73;
            this.labelIdentifierName.TabStop = false;
            this.labelIdentifierName.Text = "identifier name";
            // 
            // cmbType
            // 
            this.cmbType.BackColor = System.Drawing.Color.Transparent;
            this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbType.Location = new System.Drawing.Point(300, 68);
            this.cmbType.Name = "cmbType";
            this.cmbType.SelectedIndex = -1;
            this.cmbType.Size = new System.Drawing.Size(329, 18);
            this.cmbType.TabIndex = 4;
            this.cmbType.Value = "";
            this.cmbType.SelectedIndexChanged += new System.EventHandler(this.cmbType_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.DoGotFocus = false;
            this.label1.DrawBorder = false;
            this.label1.EnableChangeColor = false;
            this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label1.Location = new System.Drawing.Point(19, 69);
            this.label1.Name = "label1";
            this.label1.ShowFocus = false;
            this.label1.Size = new System.Drawing.Size(236, 17);
            this.label1.TabIndex = 63;
            this.label1.TabStop = false;
            this.label1.Text = "~3623";
            // 
            // cmbServer
            // 
            this.cmbServer.BackColor = System.Drawing.Color.Transparent;
            this.cmbServer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbServer.Location = new System.Drawing.Point(300, 19);
            this.cmbServer.Name = "cmbServer";
            this.cmbServer.SelectedIndex = -1;
            this.cmbServer.Size = new System.Drawing.Size(243, 18);
            this.cmbServer.TabIndex = 1;
            this.cmbServer.Value = "";
            this.cmbServer.SelectedIndexChanged += new System.EventHandler(this.cmbServer_SelectedIndexChanged);
            // 
            // lbl2622
            // 
            this.lbl2622.BackColor = System.Drawing.Color.Transparent;
            this.lbl2622.DoGotFocus = false;
            this.lbl2622.DrawBorder = false;
            this.lbl2622.EnableChangeColor = false;
            this.lbl2622.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl2622.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl2622.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl2622.Location = new System.Drawing.Point(19, 19);
            this.lbl2622.Name = "lbl2622";
            this.lbl2622.ShowFocus = false;
            this.lbl2622.Size = new System.Drawing.Size(236, 17);
            this.lbl2622.TabIndex = 61;
            this.lbl2622.TabStop = false;
            this.lbl2622.Text = "~3622";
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
            this.btnAdvance.Location = new System.Drawing.Point(548, 395);
            this.btnAdvance.Name = "btnAdvance";
            this.btnAdvance.Size = new System.Drawing.Size(81, 18);
            this.btnAdvance.TabIndex = 13;
            this.btnAdvance.Text = "~ADVANCED";
            this.btnAdvance.UseVisualStyleBackColor = false;
            this.btnAdvance.Click += new System.EventHandler(this.btnAdvance_Click);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.DoGotFocus = false;
            this.label2.DrawBorder = false;
            this.label2.EnableChangeColor = false;
            this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label2.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label2.Location = new System.Drawing.Point(19, 94);
            this.label2.Name = "label2";
            this.label2.ShowFocus = false;
            this.label2.Size = new System.Drawing.Size(236, 17);
            this.label2.TabIndex = 63;
            this.label2.TabStop = false;
            this.label2.Text = "~3624";
            // 
            // cmbVersion
            // 
            this.cmbVersion.BackColor = System.Drawing.Color.Transparent;
            this.cmbVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbVersion.Location = new System.Drawing.Point(300, 94);
            this.cmbVersion.Name = "cmbVersion";
            this.cmbVersion.SelectedIndex = -1;
            this.cmbVersion.Size = new System.Drawing.Size(329, 18);
            this.cmbVersion.TabIndex = 5;
            this.cmbVersion.Value = "";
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
            this.btnAdd.Location = new System.Drawing.Point(548, 19);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(81, 18);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "~AddServer";
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // cmbApplications
            // 
            this.cmbApplications.BackColor = System.Drawing.Color.Transparent;
            this.cmbApplications.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbApplications.Enabled = false;
            this.cmbApplications.Location = new System.Drawing.Point(300, 44);
            this.cmbApplications.Name = "cmbApplications";
            this.cmbApplications.SelectedIndex = -1;
            this.cmbApplications.Size = new System.Drawing.Size(329, 18);
            this.cmbApplications.TabIndex = 3;
            this.cmbApplications.Value = "";
            this.cmbApplications.SelectedIndexChanged += new System.EventHandler(this.cmbApplications_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.DoGotFocus = false;
            this.label3.DrawBorder = false;
            this.label3.EnableChangeColor = false;
            this.label3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label3.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label3.Location = new System.Drawing.Point(19, 44);
            this.label3.Name = "label3";
            this.label3.ShowFocus = false;
            this.label3.Size = new System.Drawing.Size(236, 17);
            this.label3.TabIndex = 76;
            this.label3.TabStop = false;
            this.label3.Text = "~36400";
            // 
            // btnHome
            // 
            this.btnHome.AllowResize = true;
            this.btnHome.BackColor = System.Drawing.Color.Transparent;
            this.btnHome.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnHome.BackgroundImage")));
            this.btnHome.Enabled = false;
            this.btnHome.FlatAppearance.BorderSize = 0;
            this.btnHome.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHome.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnHome.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnHome.Location = new System.Drawing.Point(603, 119);
            this.btnHome.Name = "btnHome";
            this.btnHome.Size = new System.Drawing.Size(26, 18);
            this.btnHome.TabIndex = 7;
            this.btnHome.Text = "...";
            this.btnHome.UseVisualStyleBackColor = false;
            this.btnHome.Click += new System.EventHandler(this.btnHome_Click);
            // 
            // txtHome
            // 
            this.txtHome.BackColor = System.Drawing.Color.White;
            this.txtHome.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtHome.DoGotFocus = false;
            this.txtHome.DrawBorder = true;
            this.txtHome.Enabled = false;
            this.txtHome.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtHome.ForeColor = System.Drawing.Color.White;
            this.txtHome.Location = new System.Drawing.Point(300, 119);
            this.txtHome.MaxLength = 32767;
            this.txtHome.Name = "txtHome";
            this.txtHome.PasswordChar = '\0';
            this.txtHome.SelectionLength = 0;
            this.txtHome.SelectionStart = 0;
            this.txtHome.Size = new System.Drawing.Size(297, 18);
            this.txtHome.TabIndex = 6;
            // 
            // lbl2624
            // 
            this.lbl2624.BackColor = System.Drawing.Color.Transparent;
            this.lbl2624.DoGotFocus = false;
            this.lbl2624.DrawBorder = false;
            this.lbl2624.EnableChangeColor = false;
            this.lbl2624.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl2624.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl2624.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl2624.Location = new System.Drawing.Point(19, 119);
            this.lbl2624.Name = "lbl2624";
            this.lbl2624.ShowFocus = false;
            this.lbl2624.Size = new System.Drawing.Size(236, 17);
            this.lbl2624.TabIndex = 79;
            this.lbl2624.TabStop = false;
            this.lbl2624.Text = "~36401";
            // 
            // labelIdentifierDesc
            // 
            this.labelIdentifierDesc.BackColor = System.Drawing.Color.Transparent;
            this.labelIdentifierDesc.DoGotFocus = false;
            this.labelIdentifierDesc.DrawBorder = false;
            this.labelIdentifierDesc.EnableChangeColor = false;
            this.labelIdentifierDesc.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelIdentifierDesc.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.labelIdentifierDesc.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.labelIdentifierDesc.Location = new System.Drawing.Point(19, 0);
            this.labelIdentifierDesc.Name = "labelIdentifierDesc";
            this.labelIdentifierDesc.ShowFocus = false;
            this.labelIdentifierDesc.Size = new System.Drawing.Size(625, 33);
            this.labelIdentifierDesc.TabIndex = 84;
            this.labelIdentifierDesc.TabStop = false;
            this.labelIdentifierDesc.Text = "identifier short text";
            // 
            // chkStartedByNode
            // 
            this.chkStartedByNode.Enabled = false;
            this.chkStartedByNode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkStartedByNode.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkStartedByNode.Location = new System.Drawing.Point(19, 190);
            this.chkStartedByNode.Name = "chkStartedByNode";
            this.chkStartedByNode.Size = new System.Drawing.Size(227, 18);
            this.chkStartedByNode.TabIndex = 11;
            this.chkStartedByNode.Text = "~36404_WeblogicStartedByNode";
            // 
            // panelProperties
            // 
            this.panelProperties.Controls.Add(this.lblWeblogicStartedByDesc);
            this.panelProperties.Controls.Add(this.txtHome);
            this.panelProperties.Controls.Add(this.chkStartedByNode);
            this.panelProperties.Controls.Add(this.lbl2622);
            this.panelProperties.Controls.Add(this.cmbServer);
            this.panelProperties.Controls.Add(this.label1);
            this.panelProperties.Controls.Add(this.btnHome);
            this.panelProperties.Controls.Add(this.cmbType);
            this.panelProperties.Controls.Add(this.label2);
            this.panelProperties.Controls.Add(this.lbl2624);
            this.panelProperties.Controls.Add(this.cmbVersion);
            this.panelProperties.Controls.Add(this.cmbApplications);
            this.panelProperties.Controls.Add(this.btnAdd);
            this.panelProperties.Controls.Add(this.label3);
            this.panelProperties.Location = new System.Drawing.Point(0, 71);
            this.panelProperties.Name = "panelProperties";
            this.panelProperties.Size = new System.Drawing.Size(644, 212);
            this.panelProperties.TabIndex = 85;
            // 
            // lblWeblogicStartedByDesc
            // 
            this.lblWeblogicStartedByDesc.BackColor = System.Drawing.Color.Transparent;
            this.lblWeblogicStartedByDesc.DoGotFocus = false;
            this.lblWeblogicStartedByDesc.DrawBorder = false;
            this.lblWeblogicStartedByDesc.EnableChangeColor = false;
            this.lblWeblogicStartedByDesc.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblWeblogicStartedByDesc.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.lblWeblogicStartedByDesc.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lblWeblogicStartedByDesc.Location = new System.Drawing.Point(19, 144);
            this.lblWeblogicStartedByDesc.Name = "lblWeblogicStartedByDesc";
            this.lblWeblogicStartedByDesc.ShowFocus = false;
            this.lblWeblogicStartedByDesc.Size = new System.Drawing.Size(610, 40);
            this.lblWeblogicStartedByDesc.TabIndex = 88;
            this.lblWeblogicStartedByDesc.TabStop = false;
            this.lblWeblogicStartedByDesc.Text = "~36404_WeblogicStartedByDesc";
            // 
            // labelClusterExplanation
            // 
            this.labelClusterExplanation.BackColor = System.Drawing.Color.Transparent;
            this.labelClusterExplanation.DoGotFocus = false;
            this.labelClusterExplanation.DrawBorder = false;
            this.labelClusterExplanation.EnableChangeColor = false;
            this.labelClusterExplanation.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelClusterExplanation.FontType = PreciseLabel.LabelType.SMALL_BLUE;
            this.labelClusterExplanation.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.labelClusterExplanation.Location = new System.Drawing.Point(19, 0);
            this.labelClusterExplanation.Name = "labelClusterExplanation";
            this.labelClusterExplanation.ShowFocus = false;
            this.labelClusterExplanation.Size = new System.Drawing.Size(606, 35);
            this.labelClusterExplanation.TabIndex = 85;
            this.labelClusterExplanation.TabStop = false;
            this.labelClusterExplanation.Text = "cluster explanation";
            // 
            // panelName
            // 
            this.panelName.Controls.Add(this.labelIdentifierName);
            this.panelName.Controls.Add(this.txtInstance);
            this.panelName.Controls.Add(this.labelIdentifierDesc);
            this.panelName.Location = new System.Drawing.Point(0, 309);
            this.panelName.Name = "panelName";
            this.panelName.Size = new System.Drawing.Size(644, 61);
            this.panelName.TabIndex = 86;
            // 
            // panelClusterExplain
            // 
            this.panelClusterExplain.Controls.Add(this.labelClusterExplanation);
            this.panelClusterExplain.Location = new System.Drawing.Point(0, 30);
            this.panelClusterExplain.Name = "panelClusterExplain";
            this.panelClusterExplain.Size = new System.Drawing.Size(644, 35);
            this.panelClusterExplain.TabIndex = 86;
            // 
            // StepJ2EEProperties
            // 
            this.Controls.Add(this.panelClusterExplain);
            this.Controls.Add(this.btnAdvance);
            this.Controls.Add(this.panelName);
            this.Controls.Add(this.panelProperties);
            this.Name = "StepJ2EEProperties";
            this.NextStep = "StepSummary";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepJ2EEProperties_ShowingStep);
            this.Controls.SetChildIndex(this.panelProperties, 0);
            this.Controls.SetChildIndex(this.panelName, 0);
            this.Controls.SetChildIndex(this.btnAdvance, 0);
            this.Controls.SetChildIndex(this.panelClusterExplain, 0);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.panelProperties.ResumeLayout(false);
            this.panelName.ResumeLayout(false);
            this.panelClusterExplain.ResumeLayout(false);
            this.ResumeLayout(false);
            
        }//InitializeComponent
        #endregion
    }
}

/*
 * Collects the settings of an MQ instance in one wizard step, and talks to the server through
 * asynchronous setup requests, each answered in a matching _CBF callback. When the step is shown
 * it either loads an existing instance in edit mode or fetches the list of servers. Choosing a
 * server detects its queue managers, and choosing a queue manager fills the home, library and
 * instance fields from that detection reply. Next verifies the entries and moves to StepSummary
 * only after an OK reply, while Advanced first saves the instance and then opens a dialog.
 * APM_Wizard hosts this step as its first step.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared.apptierBase;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using com.precise.shared.i3WizardFramework;
using BaseControls = com.precise.shared.BaseControls;

namespace com.precise.apptiers.mq
{
    public class StepMQProperties : BaseApptierStep
    {
        public const string STEP_NAME = "StepMQProperties";
        private BaseControls.PreciseTextBox txtInstance;
        private BaseControls.PreciseLabel label5;
        private BaseControls.PreciseButton cmdLib;
        private BaseControls.PreciseTextBox txtLib;
        private BaseControls.PreciseLabel label4;
        private BaseControls.PreciseButton cmdHome;
        private BaseControls.PreciseTextBox txtHome;
        private BaseControls.PreciseLabel lbl2624;
        private BaseControls.PreciseLabel label3;
        public BaseControls.PreciseCombo cmbQueue;
        private BaseControls.PreciseLabel label1;
        public BaseControls.PreciseCombo cmbServer;
        private BaseControls.PreciseLabel lbl2622;
        private System.ComponentModel.IContainer components = null;

        private BaseControls.PreciseButton btnAdvance;
        private BaseControls.PreciseButton btnAdd;
        private BaseControls.PreciseValidation m_validation;
        private System.Xml.XmlDocument ddQueue;
        /// <summary>
        /// Created anew for each Advanced round trip in SetAdvancedData_CBF and disposed in
        /// OpenAdvanceDialog_CBF once the dialog closes.
        /// </summary>
        private dlgAdvanced m_advanced;
        /// <summary>
        /// Remembers the tab the user last viewed in the advanced dialog, so the next open starts
        /// there; -1 is what the first open receives.
        /// </summary>
        private int iSelectedTab = -1;

        public StepMQProperties(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            InitializeComponent();

            this.Name = STEP_NAME;
            // Has to follow InitializeComponent, because it walks the controls that method
            // creates.
            com.precise.shared.resource.clsResource.TranslateControls(this.Controls);

            m_validation = new BaseControls.PreciseValidation();
            // These setup names are the keys used in requests and in the reply XML: the XPath in
            // cmbQueue_SelectedIndexChanged and the Fill calls look values up by them, and
            // "collector-server-machine-name" is sent by that literal name when detecting queue
            // managers.
            txtInstance.SetupName = "instance-name";
            cmbServer.SetupName = "collector-server-machine-name";
            cmbQueue.SetupName = "mq-queue-manager-name";
            txtHome.SetupName = "mq-home-directory";
            txtLib.SetupName = "mq-library";

            txtInstance.SetEmptyTextLabelDefault();
            // IsScreenValid checks these five controls before both Next and Advanced send
            // anything.
            m_validation.SetControl(txtHome);
            m_validation.SetControl(txtInstance);
            m_validation.SetControl(txtLib);
            m_validation.SetControl(cmbQueue);
            m_validation.SetControl(cmbServer);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
          System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepMQProperties));
          this.txtInstance = new com.precise.shared.BaseControls.PreciseTextBox();
          this.label5 = new com.precise.shared.BaseControls.PreciseLabel();
          this.cmdLib = new com.precise.shared.BaseControls.PreciseButton();
          this.txtLib = new com.precise.shared.BaseControls.PreciseTextBox();
          this.label4 = new com.precise.shared.BaseControls.PreciseLabel();
          this.cmdHome = new com.precise.shared.BaseControls.PreciseButton();
          this.txtHome = new com.precise.shared.BaseControls.PreciseTextBox();
          this.lbl2624 = new com.precise.shared.BaseControls.PreciseLabel();
          this.label3 = new com.precise.shared.BaseControls.PreciseLabel();
          this.cmbQueue = new com.precise.shared.BaseControls.PreciseCombo();
          this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
          this.cmbServer = new com.precise.shared.BaseControls.PreciseCombo();
          this.lbl2622 = new com.precise.shared.BaseControls.PreciseLabel();
          this.btnAdvance = new com.precise.shared.BaseControls.PreciseButton();
          this.btnAdd = new com.precise.shared.BaseControls.PreciseButton();
          this.SuspendLayout();
          // 
          // LblTextDesc
          // 
          this.LblTextDesc.Location = new System.Drawing.Point(12, 10);
          this.LblTextDesc.Size = new System.Drawing.Size(670, 9);
          // 
          // txtInstance
          // 
          this.txtInstance.BackColor = System.Drawing.Color.White;
          this.txtInstance.CharacterCasing = CharacterCasing.Normal;
          this.txtInstance.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
          this.txtInstance.ForeColor = System.Drawing.Color.White;
          this.txtInstance.Location = new System.Drawing.Point(300, 141);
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
          this.label5.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
          this.label5.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
          this.label5.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
          this.label5.Location = new System.Drawing.Point(19, 141);
          this.label5.Name = "label5";
          this.label5.Size = new System.Drawing.Size(255, 15);
          this.label5.TabIndex = 73;
          this.label5.Text = "~3824";
          // 
          // cmdLib
          // 
          this.cmdLib.AllowResize = true;
          this.cmdLib.BackColor = System.Drawing.Color.Transparent;
          this.cmdLib.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdLib.BackgroundImage")));
          this.cmdLib.FlatAppearance.BorderSize = 0;
          this.cmdLib.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
          this.cmdLib.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
          this.cmdLib.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
          this.cmdLib.Location = new System.Drawing.Point(600, 191);
          this.cmdLib.Name = "cmdLib";
          this.cmdLib.Size = new System.Drawing.Size(25, 18);
          this.cmdLib.TabIndex = 8;
          this.cmdLib.Text = "...";
          this.cmdLib.UseVisualStyleBackColor = false;
          this.cmdLib.Click += new System.EventHandler(this.cmdLib_Click);
          // 
          // txtLib
          // 
          this.txtLib.BackColor = System.Drawing.Color.White;
          this.txtLib.CharacterCasing = CharacterCasing.Normal;
          this.txtLib.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
          this.txtLib.ForeColor = System.Drawing.Color.White;
          this.txtLib.Location = new System.Drawing.Point(300, 191);
          this.txtLib.MaxLength = 32767;
          this.txtLib.Name = "txtLib";
          this.txtLib.PasswordChar = '\0';
          this.txtLib.SelectionLength = 0;
          this.txtLib.SelectionStart = 0;
          this.txtLib.Size = new System.Drawing.Size(295, 18);
          this.txtLib.TabIndex = 7;
          // 
          // label4
          // 
          this.label4.BackColor = System.Drawing.Color.Transparent;
          this.label4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
          this.label4.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
          this.label4.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
          this.label4.Location = new System.Drawing.Point(19, 191);
          this.label4.Name = "label4";
          this.label4.Size = new System.Drawing.Size(255, 15);
          this.label4.TabIndex = 70;
          this.label4.Text = "~3826";
          // 
          // cmdHome
          // 
          this.cmdHome.AllowResize = true;
          this.cmdHome.BackColor = System.Drawing.Color.Transparent;
          this.cmdHome.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdHome.BackgroundImage")));
          this.cmdHome.FlatAppearance.BorderSize = 0;
          this.cmdHome.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
          this.cmdHome.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
          this.cmdHome.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
          this.cmdHome.Location = new System.Drawing.Point(600, 166);
          this.cmdHome.Name = "cmdHome";
          this.cmdHome.Size = new System.Drawing.Size(25, 18);
          this.cmdHome.TabIndex = 6;
          this.cmdHome.Text = "...";
          this.cmdHome.UseVisualStyleBackColor = false;
          this.cmdHome.Click += new System.EventHandler(this.cmdHome_Click);
          // 
          // txtHome
          // 
          this.txtHome.BackColor = System.Drawing.Color.White;
          this.txtHome.CharacterCasing = CharacterCasing.Normal;
          this.txtHome.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
          this.txtHome.ForeColor = System.Drawing.Color.White;
          this.txtHome.Location = new System.Drawing.Point(300, 166);
          this.txtHome.MaxLength = 32767;
          this.txtHome.Name = "txtHome";
          this.txtHome.PasswordChar = '\0';
          this.txtHome.SelectionLength = 0;
          this.txtHome.SelectionStart = 0;
          this.txtHome.Size = new System.Drawing.Size(295, 18);
          this.txtHome.TabIndex = 5;
          // 
          // lbl2624
          // 
          this.lbl2624.BackColor = System.Drawing.Color.Transparent;
          this.lbl2624.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
          this.lbl2624.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
          this.lbl2624.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
          this.lbl2624.Location = new System.Drawing.Point(19, 166);
          this.lbl2624.Name = "lbl2624";
          this.lbl2624.Size = new System.Drawing.Size(255, 15);
          this.lbl2624.TabIndex = 67;
          this.lbl2624.Text = "~3825";
          // 
          // label3
          // 
          this.label3.BackColor = System.Drawing.Color.Transparent;
          this.label3.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
          this.label3.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
          this.label3.ForeColor = System.Drawing.Color.FromArgb(78, 105, 152);
          this.label3.Location = new System.Drawing.Point(19, 116);
          this.label3.Name = "label3";
          this.label3.Size = new System.Drawing.Size(606, 17);
          this.label3.TabIndex = 65;
          this.label3.Text = "~3827";
          // 
          // cmbQueue
          // 
          this.cmbQueue.BackColor = System.Drawing.Color.Transparent;
          this.cmbQueue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
          this.cmbQueue.Location = new System.Drawing.Point(300, 44);
          this.cmbQueue.Name = "cmbQueue";
          this.cmbQueue.SelectedIndex = -1;
          this.cmbQueue.Size = new System.Drawing.Size(325, 18);
          this.cmbQueue.TabIndex = 3;
          this.cmbQueue.Value = "";
          this.cmbQueue.TextChanged += new System.EventHandler(this.cmbQueue_TextChanged);
          this.cmbQueue.SelectedIndexChanged += new System.EventHandler(this.cmbQueue_SelectedIndexChanged);
          // 
          // label1
          // 
          this.label1.BackColor = System.Drawing.Color.Transparent;
          this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
          this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
          this.label1.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
          this.label1.Location = new System.Drawing.Point(19, 44);
          this.label1.Name = "label1";
          this.label1.Size = new System.Drawing.Size(255, 15);
          this.label1.TabIndex = 63;
          this.label1.Text = "~3823";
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
          this.lbl2622.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
          this.lbl2622.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
          this.lbl2622.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
          this.lbl2622.Location = new System.Drawing.Point(19, 19);
          this.lbl2622.Name = "lbl2622";
          this.lbl2622.Size = new System.Drawing.Size(255, 15);
          this.lbl2622.TabIndex = 61;
          this.lbl2622.Text = "~3822";
          // 
          // btnAdvance
          // 
          this.btnAdvance.AllowResize = false;
          this.btnAdvance.BackColor = System.Drawing.Color.Transparent;
          this.btnAdvance.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdvance.BackgroundImage")));
          this.btnAdvance.FlatAppearance.BorderSize = 0;
          this.btnAdvance.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
          this.btnAdvance.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
          this.btnAdvance.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
          this.btnAdvance.Location = new System.Drawing.Point(544, 263);
          this.btnAdvance.Name = "btnAdvance";
          this.btnAdvance.Size = new System.Drawing.Size(81, 18);
          this.btnAdvance.TabIndex = 9;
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
          this.btnAdd.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
          this.btnAdd.Location = new System.Drawing.Point(544, 19);
          this.btnAdd.Name = "btnAdd";
          this.btnAdd.Size = new System.Drawing.Size(81, 18);
          this.btnAdd.TabIndex = 2;
          this.btnAdd.Text = "~AddServer";
          this.btnAdd.UseVisualStyleBackColor = false;
          this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
          // 
          // StepMQProperties
          // 
          this.Controls.Add(this.btnAdd);
          this.Controls.Add(this.btnAdvance);
          this.Controls.Add(this.txtInstance);
          this.Controls.Add(this.label5);
          this.Controls.Add(this.cmdLib);
          this.Controls.Add(this.txtLib);
          this.Controls.Add(this.label4);
          this.Controls.Add(this.cmdHome);
          this.Controls.Add(this.txtHome);
          this.Controls.Add(this.lbl2624);
          this.Controls.Add(this.label3);
          this.Controls.Add(this.cmbQueue);
          this.Controls.Add(this.label1);
          this.Controls.Add(this.cmbServer);
          this.Controls.Add(this.lbl2622);
          this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
          this.Name = STEP_NAME;
          this.NextStep = "StepSummary";
          this.StepDescription = "~MQProp";
          this.StepTitle = "~MQTitle";
          this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepMQProperties_ShowingStep);
          this.Controls.SetChildIndex(this.LblTextDesc, 0);
          this.Controls.SetChildIndex(this.lbl2622, 0);
          this.Controls.SetChildIndex(this.cmbServer, 0);
          this.Controls.SetChildIndex(this.label1, 0);
          this.Controls.SetChildIndex(this.cmbQueue, 0);
          this.Controls.SetChildIndex(this.label3, 0);
          this.Controls.SetChildIndex(this.lbl2624, 0);
          this.Controls.SetChildIndex(this.txtHome, 0);
          this.Controls.SetChildIndex(this.cmdHome, 0);
          this.Controls.SetChildIndex(this.label4, 0);
          this.Controls.SetChildIndex(this.txtLib, 0);
          this.Controls.SetChildIndex(this.cmdLib, 0);
          this.Controls.SetChildIndex(this.label5, 0);
          this.Controls.SetChildIndex(this.txtInstance, 0);
          this.Controls.SetChildIndex(this.btnAdvance, 0);
          this.Controls.SetChildIndex(this.btnAdd, 0);
          this.ResumeLayout(false);

        }
        #endregion

        private void StepMQProperties_ShowingStep(Object sender, ShowStepEventArgs e)
        {
            LblTextDesc.Visible = false;
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PROPERTIES);
            // ReloadStep makes the server load happen once per reload request, so coming back to
            // the step keeps what the user entered.
            if (ReloadStep == false)
                return;
            // Cleared before any request goes out, so a second ShowingStep cannot send the load
            // again.
            ReloadStep = false;

            if (Wizard.isEdit())
                StartEditMode();
            else
            {
                // The inputs stay disabled until DetectQueue_CBF re-enables them after a server
                // has been chosen and its queue managers detected.
                Wizard.EnableControls(false, cmbQueue, cmbServer, cmdHome, txtHome, txtLib, btnAdvance, cmdLib);
                GetServers();
            }
        }

        public override void OnNext()
        {
            if (IsScreenValid() == false)
                return;
            // This only verifies the entries; the step advances later, in SetInstanceData_CBF, and
            // only if the reply is OK.
            SetupRequest reqpar = new SetupRequest("apptier-verify-instance");
            reqpar.AddParameter(txtInstance);
            reqpar.AddParameter(cmbServer);
            reqpar.AddParameter(cmbQueue);
            reqpar.AddParameter(txtHome);
            reqpar.AddParameter(txtLib);

            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(reqpar.GetData(), true, new clsRequest.RequestCallback(SetInstanceData_CBF),
                                                       Wizard.SessionID, "", Wizard);
        }

        private void GetServers()
        {
            SetupRequest reqpar = new SetupRequest("apptier-get-servers");
            reqpar.AddParameterSetupMode(SetupRequest.SetupMode.INSTALL);
            // The reply is read back into cmbServer by GetServers_CBF. btnAdd_Click also calls
            // this method again to refresh the list after a server has been added.
            reqpar.AddRequiredField(cmbServer);

            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(reqpar.GetData(), true, new clsRequest.RequestCallback(GetServers_CBF),
                                                       Wizard.SessionID, "", Wizard);
        }

        private void GetServers_CBF(String strResponse)
        {
          // stop "Communication is in progress"
          DisplayCommunicationInProgress(false);
          // A reply that is not OK leaves the combo as it was, and the progress display has
          // already been stopped above.
          if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
            return;
          XmlDocument xmlServers = new XmlDocument();
          xmlServers.LoadXml(strResponse);
          clsBaseApptierWizard.Fill(xmlServers, cmbServer);
          // btnAdd is filled from the same reply, keyed by the server combo's setup name.
          clsBaseApptierWizard.Fill(xmlServers, btnAdd, cmbServer.SetupName);
        }
        private void DetectQueue_CBF(String strResponse)
        {
          // stop "Communication is in progress"
          DisplayCommunicationInProgress(false);
          if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
            return;
          // Kept in a field because cmbQueue_SelectedIndexChanged searches it later; each server
          // change replaces it.
          ddQueue = new XmlDocument();
          ddQueue.LoadXml(strResponse);

          // In edit mode the enabled state of the controls is left alone.
          if (!Wizard.isEdit())
            Wizard.EnableControls(true, cmbQueue, cmbServer, cmdHome, txtHome, txtLib, btnAdvance, cmdLib);
          clsBaseApptierWizard.Fill(ddQueue, cmbQueue);
        }
        private void StartEditMode()
        {
          SetupRequest reqpar = new SetupRequest("apptier-edit");
          // Identifies the existing instance by the wizard's entity id, and lists the fields whose
          // stored values GetEdit_CBF fills back in.
          reqpar.AddParameter("instance-id", Wizard.EntityId);
          reqpar.AddParameterSetupMode(SetupRequest.SetupMode.EDIT);
          reqpar.AddRequiredField(txtInstance);
          reqpar.AddRequiredField(cmbServer);
          reqpar.AddRequiredField(cmbQueue);
          reqpar.AddRequiredField(txtHome);
          reqpar.AddRequiredField(txtLib);
          DisplayCommunicationInProgress(true);
          Wizard.ProgressRequest.SendProgressRequest(reqpar.GetData(), true, new clsRequest.RequestCallback(GetEdit_CBF),
                                                     Wizard.SessionID, "", Wizard);
        }
        private void SetInstanceData_CBF(String strResponse)
        {
          // stop "Communication is in progress"
          DisplayCommunicationInProgress(false);
          if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
            return;
          // NextStep is reset before base.OnNext so the move always goes to the summary step.
          NextStep = "StepSummary";
          base.OnNext();
        }

        private void SetAdvancedData_CBF(String strResponse)
        {
          // stop "Communication is in progress"
          DisplayCommunicationInProgress(false);
          if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
            return;
          //open the dialog
          m_advanced = new dlgAdvanced(Wizard, Wizard.SessionID);
          // Restores the tab from the previous open of the dialog.
          m_advanced.AdvancedTab.SelectedIndex = iSelectedTab;

          SetupRequest lget = m_advanced.GetAdvancedRequest();
          Wizard.ProgressRequest.SendProgressRequest(lget.GetData(), true, new clsRequest.RequestCallback(OpenAdvanceDialog_CBF),
                                                            Wizard.SessionID, "", Wizard);
        }
        private void OpenAdvanceDialog_CBF(String strResponse)
        {
          // The raw reply is handed to the dialog without a CheckResponse test.
          m_advanced.strAdvancedResponse = strResponse;
          // ShowDialog blocks until the user closes the dialog, so its result and the selected tab
          // are read right after it returns, and before Dispose.
          m_advanced.ShowDialog();
          DialogResult result = m_advanced.DialogResult;

          iSelectedTab = m_advanced.AdvancedTab.SelectedIndex;
          m_advanced.Dispose();

          // A cancel is reported to the server as an advanced-open request of popup type CANCEL,
          // and the progress display stops in SetAdvancedCancel_CBF. Results other than OK or
          // Cancel change nothing here.
          if (result == DialogResult.Cancel)
          {
            SetupRequest lget = new SetupRequest("apptier-advanced-open");
            lget.SetPopup(SetupRequest.PopupType.CANCEL);
            Wizard.ProgressRequest.SendProgressRequest(lget.GetData(), true, new clsRequest.RequestCallback(SetAdvancedCancel_CBF),
                                                              Wizard.SessionID, "", Wizard);
          }
          else if (result == DialogResult.OK)
          {
            DisplayCommunicationInProgress(false);
          }
        }
        private void GetEdit_CBF(String strResponse)
        {
          DisplayCommunicationInProgress(false);
          if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
            return;
          XmlDocument xmlPropValues = new XmlDocument();
          // Fills the text fields, the browse buttons and the server combo from the stored
          // instance. The browse buttons and btnAdd are keyed by the setup names of their text box
          // or combo.
          xmlPropValues.LoadXml(strResponse);
          clsBaseApptierWizard.Fill(xmlPropValues, txtInstance);
          clsBaseApptierWizard.Fill(xmlPropValues, txtHome);
          clsBaseApptierWizard.Fill(xmlPropValues, cmdHome, txtHome.SetupName);
          clsBaseApptierWizard.Fill(xmlPropValues, txtLib);
          clsBaseApptierWizard.Fill(xmlPropValues, cmdLib, txtLib.SetupName);
          clsBaseApptierWizard.Fill(xmlPropValues, cmbServer);
          clsBaseApptierWizard.Fill(xmlPropValues, btnAdd, cmbServer.SetupName);
        }
        private bool IsScreenValid()
        {
            return m_validation.Validate();
        }

        private void cmbQueue_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Is it OK?
            if (!cmbQueue.Enabled)
                return;
            // Select Queue Manager data
            String strXPath = "//" + cmbQueue.SetupName + "/detected/rowset/row[" + cmbQueue.SetupName + "='" +
                              cmbQueue.Text + "']";

            // Finds the detected row whose queue-manager column equals the chosen name. For
            // example, with text QM1 the path is
            // //mq-queue-manager-name/detected/rowset/row[mq-queue-manager-name='QM1'].
            XmlNode itemNode = ddQueue.SelectSingleNode(strXPath);
            // A name that was typed rather than picked from the list may match no row, and then
            // the fields are left as they are.
            if (itemNode == null)
                return;
            // Fill parameters
            txtLib.Text = itemNode.SelectSingleNode(txtLib.SetupName).InnerText;
            // The library and home values come from child elements of the matched row, named after
            // the text boxes' setup names.
            txtHome.Text = itemNode.SelectSingleNode(txtHome.SetupName).InnerText;
            txtInstance.Text = cmbQueue.Text;
        }

        private void cmbServer_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each new server choice asks for its queue managers, and DetectQueue_CBF replaces
            // ddQueue and the combo list with the result.
            SetupRequest reqpar = new SetupRequest("apptier-detect-queue-managers");
            reqpar.AddParameter("collector-server-machine-name", cmbServer);
            reqpar.AddRequiredField(cmbQueue);

            DisplayCommunicationInProgress(true);
            // Unlike the other requests, this one also passes DetectingInProgress as a progress
            // callback.
            Wizard.ProgressRequest.SendProgressRequest(reqpar.GetData(), true, new clsRequest.RequestCallback(DetectQueue_CBF),
                                                       Wizard.SessionID, "", Wizard,
                                                       new clsProgressRequest.ProgressRequestCallback(DetectingInProgress));
        }

        private void btnAdvance_Click(object sender, EventArgs e)
        {
            // Is it OK?
            if (IsScreenValid() == false)
                return;
            // Unlike OnNext, which only verifies, this stores the instance with
            // apptier-set-instance before the advanced dialog opens.
            SetupRequest reqpar = new SetupRequest("apptier-set-instance");
            reqpar.AddParameter(txtInstance);
            reqpar.AddParameter(cmbServer);
            reqpar.AddParameter(cmbQueue);
            reqpar.AddParameter(txtHome);
            reqpar.AddParameter(txtLib);

            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(reqpar.GetData(), true, new clsRequest.RequestCallback(SetAdvancedData_CBF),
                                                       Wizard.SessionID, "", Wizard);
        }

        private void SetAdvancedCancel_CBF(String strResponse)
        {
            DisplayCommunicationInProgress(false);
        }

        private void cmbQueue_TextChanged(object sender, EventArgs e)
        {
            if(!cmbQueue.Enabled)
                return;
            // Makes the instance name follow whatever is typed into or picked in the queue-manager
            // combo, which keeps overwriting any earlier instance name.
            txtInstance.Text = cmbQueue.Text;
        }

      private void btnAdd_Click(object sender, EventArgs e)
      {
        // The server list is fetched again only when the add-server wizard returns OK.
        DialogResult result = BaseAppTierWizard.addServerWizardWrapper(Wizard, null, cmbServer);

        if (result == DialogResult.OK)
          GetServers();
      }

      private void cmdHome_Click(object sender, EventArgs e)
      {
        com.precise.shared.I3BrowserDialog.BrowserDialog dlgBrowse = new com.precise.shared.I3BrowserDialog.BrowserDialog(Wizard);
        // Opens a remote file browser on the chosen server through a proxy, starting at the
        // current home path, and writes its result back into txtHome.
        int proxy_id = BaseAppTierWizard.getProxyId(Wizard.ProgressRequest, Wizard.SessionID, Wizard);
        dlgBrowse.ConnectToBA(proxy_id, cmbServer.Text, Wizard.ProgressRequest.StrOpenConnection, txtHome.Text, false, "");
        dlgBrowse.ShowDialog();
        txtHome.Text = dlgBrowse.Result;
      }

      private void cmdLib_Click(object sender, EventArgs e)
      {
        // Does the same as cmdHome_Click for the library path, except that the proxy id is fetched
        // before the dialog is created.
        int proxy_id = BaseAppTierWizard.getProxyId(Wizard.ProgressRequest, Wizard.SessionID, Wizard);

        com.precise.shared.I3BrowserDialog.BrowserDialog dlgBrowse = new com.precise.shared.I3BrowserDialog.BrowserDialog(Wizard);
        dlgBrowse.ConnectToBA(proxy_id, cmbServer.Text, Wizard.ProgressRequest.StrOpenConnection, txtLib.Text, false, "");
        dlgBrowse.ShowDialog();
        txtLib.Text = dlgBrowse.Result;
      }
    }

    /// <summary>
    /// Hosts the MQ properties step, which the base constructor receives as its step name together
    /// with the "MQTitle" and "MQ" keys.
    /// </summary>
    public class APM_Wizard : BaseAppTierWizard
    {
        public APM_Wizard(clsProgressRequest progressReq, String SessionID,
                             String InstanceID, String srcFilesPath, string[] args)
            : base(progressReq, SessionID, InstanceID, srcFilesPath, args, "MQTitle", StepMQProperties.STEP_NAME, "MQ")
        {
            // The step itself is created only when the wizard raises LoadSteps, and is added under
            // STEP_NAME, which matches FirstStepName.
            LoadSteps += new EventHandler(APM_Wizard_LoadSteps);
            FirstStepName = StepMQProperties.STEP_NAME;
            LeftBarAddStandard();
        }
        private void APM_Wizard_LoadSteps(object sender, EventArgs e)
        {
            AddStep(StepMQProperties.STEP_NAME, new StepMQProperties(this));
        }
    }

}

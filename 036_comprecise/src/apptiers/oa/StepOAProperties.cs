/*
 * Runs one wizard page where the user chooses a server, an Oracle SID, an Insight option, a form
 * mode, a form server, an instance and an instance name, all filled from asynchronous setup
 * requests. On a fresh showing, a chain of requests runs: the servers list, then the Insight
 * add-on, then the form modes, then the form servers, with each callback starting the next
 * request. Selection changes outside edit mode start follow-up lookups: SIDs for a server,
 * instances for a form server, a name for an instance. In edit mode a single request fills every
 * field instead. Next and Advanced both validate, send all values, then either pick the following
 * step from the Insight and mode choices or open the advanced dialog, remembering its last tab
 * across openings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using System.Xml;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.apptierBase;
using com.precise.shared.progressRequest;

namespace com.precise.apptiers.oa
{
    /// <summary>
    /// BaseApptierStep supplies Wizard, ReloadStep, NextStep and DisplayCommunicationInProgress.
    /// This class only ties the controls to setup requests and their callbacks.
    /// </summary>
    public class StepOAProperties: BaseApptierStep
    {
        /// <summary>
        /// Assigned as the control's Name in InitializeComponent.
        /// </summary>
        public const string STEP_NAME = "StepOAProperties";

        #region Data Members
        /// <summary>
        /// Disposed in Dispose when disposing is true. InitializeComponent never assigns it, so it
        /// stays null unless set elsewhere.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// The public combos are read into requests through AddParameter and refilled from response
        /// XML by clsBaseApptierWizard.Fill, under the SetupName each one gets in the constructor.
        /// </summary>
        public shared.BaseControls.PreciseCombo cmbListenerMode;
        private shared.BaseControls.PreciseLabel labelMode;
        public shared.BaseControls.PreciseCombo cmbServer;
        private shared.BaseControls.PreciseLabel lbl2622;
        public shared.BaseControls.PreciseCombo cmbInstances;
        private shared.BaseControls.PreciseLabel label5;
        public shared.BaseControls.PreciseCombo cmbFormServer;
        private shared.BaseControls.PreciseLabel label6;
        private shared.BaseControls.PreciseLabel label7;
        private shared.BaseControls.PreciseLabel label8;
        private shared.BaseControls.PreciseButton btnAdvance;
        private shared.BaseControls.PreciseLabel label1;
        public shared.BaseControls.PreciseCombo cmbSID;
        private shared.BaseControls.PreciseTextBox txtInstanceName;
        private shared.BaseControls.PreciseButton btnAdd;
        private shared.BaseControls.PreciseLabel label4;
        /// <summary>
        /// Central switch of the page: its state enables the mode combo, toggles cmbFormServer
        /// between list and free-text styles, feeds the install-network flag and picks the next
        /// step.
        /// </summary>
        private shared.BaseControls.PreciseCheckbox chkInsight;
        private shared.BaseControls.PreciseLabel label9;

        /// <summary>
        /// Set only in SetInstanceDataCallback, to "none", "servlet" or "listener", just before
        /// moving on.
        /// </summary>
        public string strMode;
        /// <summary>
        /// Validates the six controls registered in the constructor. Next and Advanced both stop
        /// when Validate returns false.
        /// </summary>
        private shared.BaseControls.PreciseValidation m_validation;

        //List all custom data members here:
        private int iSelectedTab = -1;
		#endregion

        /// <summary>
        /// Recomputed on every SID selection from the selected item's "rac" node, and passed to
        /// dlgAdvanced when the advanced dialog opens.
        /// </summary>
        public bool m_includeRac = false;

		#region Constructors and Destructor
        /// <summary>
        /// SetupName strings are the keys the controls are sent and filled under.
        /// clsBaseApptierWizard.Fill is also given cmbFormServer.SetupName explicitly to fill
        /// btnAdd.
        /// </summary>
        public StepOAProperties(APM_BaseWizard myWizard) : base(myWizard)
		{
			InitializeComponent();

            // Runs after InitializeComponent, so every control it walks already exists and carries
            // its designer text.
            shared.resource.clsResource.TranslateControls(this.Controls);

			m_validation = new shared.BaseControls.PreciseValidation();
            this.chkInsight.SetupName = "install-insight";
			this.cmbFormServer.SetupName = "instance-server-machine-name";
			this.cmbServer.SetupName = "collector-server-machine-name";
			this.cmbSID.SetupName = "oracle-instance-name";
			this.cmbListenerMode.SetupName = "oa-form-mode";
            this.cmbListenerMode.UseDisplayExtention = true;
			this.cmbInstances.SetupName = "oa-real-instance-name";
			this.txtInstanceName.SetupName = "instance-name";
			this.txtInstanceName.SetEmptyTextLabelDefault();

			//Register validation
			m_validation.SetControl(this.txtInstanceName);
			// chkInsight is not registered, so validation never blocks on the Insight choice.
			m_validation.SetControl(this.cmbFormServer);
			m_validation.SetControl(this.cmbInstances);
			m_validation.SetControl(this.cmbListenerMode);
			m_validation.SetControl(this.cmbServer);
			m_validation.SetControl(this.cmbSID);
		}
		#endregion
        
        #region Dispose & InitializeComponent
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		/// <summary>
		/// Besides layout, this wires the SelectedIndexChanged, Click, CheckedChanged and
		/// ShowingStep handlers that drive the whole request chain.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepOAProperties));
			this.cmbListenerMode = new shared.BaseControls.PreciseCombo();
			this.labelMode = new shared.BaseControls.PreciseLabel();
			this.cmbServer = new shared.BaseControls.PreciseCombo();
			this.lbl2622 = new shared.BaseControls.PreciseLabel();
			this.cmbInstances = new shared.BaseControls.PreciseCombo();
			this.label5 = new shared.BaseControls.PreciseLabel();
			this.cmbFormServer = new shared.BaseControls.PreciseCombo();
			this.label6 = new shared.BaseControls.PreciseLabel();
			this.label7 = new shared.BaseControls.PreciseLabel();
			this.label8 = new shared.BaseControls.PreciseLabel();
			this.btnAdvance = new shared.BaseControls.PreciseButton();
			this.label1 = new shared.BaseControls.PreciseLabel();
			this.cmbSID = new shared.BaseControls.PreciseCombo();
			this.txtInstanceName = new shared.BaseControls.PreciseTextBox();
			this.btnAdd = new shared.BaseControls.PreciseButton();
			this.label4 = new shared.BaseControls.PreciseLabel();
		    this.chkInsight = new shared.BaseControls.PreciseCheckbox();
		    this.label9 = new shared.BaseControls.PreciseLabel();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Location = new System.Drawing.Point(19, 16);
            this.LblTextDesc.Size = new System.Drawing.Size(606, 16);
            
            this.LblTextDesc.Text = "~3422";
            // 
            // cmbListenerMode
            // 
            this.cmbListenerMode.BackColor = System.Drawing.Color.Transparent;
            this.cmbListenerMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbListenerMode.Location = new System.Drawing.Point(300, 157);
            this.cmbListenerMode.Name = "cmbListenerMode";
            this.cmbListenerMode.SelectedIndex = -1;
            this.cmbListenerMode.Size = new System.Drawing.Size(325, 18);
            this.cmbListenerMode.TabIndex = 7;
            this.cmbListenerMode.Value = "";
            this.cmbListenerMode.SelectedIndexChanged += new System.EventHandler(this.cmbListenerMode_SelectedIndexChanged);
            // 
            // labelMode
            // 
            this.labelMode.BackColor = System.Drawing.Color.Transparent;
            this.labelMode.DrawBorder = true;
            this.labelMode.FontType = shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.labelMode.Location = new System.Drawing.Point(19, 156);
            this.labelMode.Name = "labelMode";
            this.labelMode.Size = new System.Drawing.Size(275, 15);
            this.labelMode.TabIndex = 78;
            this.labelMode.Text = "~3430";
            // 
            // cmbServer
            // 
            this.cmbServer.BackColor = System.Drawing.Color.Transparent;
            this.cmbServer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbServer.Location = new System.Drawing.Point(300, 44);
            this.cmbServer.Name = "cmbServer";
            this.cmbServer.SelectedIndex = -1;
            this.cmbServer.Size = new System.Drawing.Size(325, 18);
            this.cmbServer.TabIndex = 1;
            this.cmbServer.Value = "";
            this.cmbServer.SelectedIndexChanged += new System.EventHandler(this.cmbServer_SelectedIndexChanged);
            // 
            // lbl2622
            // 
            this.lbl2622.BackColor = System.Drawing.Color.Transparent;
            this.lbl2622.DrawBorder = true;
            this.lbl2622.FontType = shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl2622.Location = new System.Drawing.Point(19, 44);
            this.lbl2622.Name = "lbl2622";
            this.lbl2622.Size = new System.Drawing.Size(275, 14);
            this.lbl2622.TabIndex = 74;
            this.lbl2622.Text = "~34230";
            // 
            // cmbInstances
            // 
            this.cmbInstances.BackColor = System.Drawing.Color.Transparent;
            this.cmbInstances.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbInstances.Location = new System.Drawing.Point(300, 243);
            this.cmbInstances.Name = "cmbInstances";
            this.cmbInstances.SelectedIndex = -1;
            this.cmbInstances.Size = new System.Drawing.Size(325, 18);
            this.cmbInstances.TabIndex = 5;
            this.cmbInstances.Value = "";
            this.cmbInstances.SelectedIndexChanged += new System.EventHandler(this.cmbInstances_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.DrawBorder = true;
            this.label5.FontType = shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label5.Location = new System.Drawing.Point(19, 243);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(219, 14);
            this.label5.TabIndex = 84;
            this.label5.Text = "~3427InstanceCombo";
            // 
            // cmbFormServer
            // 
            this.cmbFormServer.BackColor = System.Drawing.Color.Transparent;
            this.cmbFormServer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFormServer.Location = new System.Drawing.Point(300, 219);
            this.cmbFormServer.Name = "cmbFormServer";
            this.cmbFormServer.SelectedIndex = -1;
            this.cmbFormServer.Size = new System.Drawing.Size(237, 18);
            this.cmbFormServer.TabIndex = 3;
            this.cmbFormServer.Value = "";
            this.cmbFormServer.SelectedIndexChanged += new System.EventHandler(this.cmbFormServer_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.DrawBorder = true;
            this.label6.FontType = shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label6.Location = new System.Drawing.Point(19, 218);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(275, 15);
            this.label6.TabIndex = 82;
            this.label6.Text = "~3426";
            // 
            // label7
            // 
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.DrawBorder = true;
            this.label7.FontType = shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label7.Location = new System.Drawing.Point(19, 267);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(606, 16);
            this.label7.TabIndex = 86;
            this.label7.Text = "~3427_Properties";
            // 
            // label8
            // 
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.DrawBorder = true;
            this.label8.FontType = shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label8.Location = new System.Drawing.Point(19, 293);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(275, 14);
            this.label8.TabIndex = 87;
            this.label8.Text = "~3427";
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
            this.btnAdvance.Location = new System.Drawing.Point(544, 365);
            this.btnAdvance.Name = "btnAdvance";
            this.btnAdvance.Size = new System.Drawing.Size(81, 18);
            this.btnAdvance.TabIndex = 8;
            this.btnAdvance.Text = "~ADVANCED";
            this.btnAdvance.UseVisualStyleBackColor = false;
            this.btnAdvance.Click += new System.EventHandler(this.btnAdvance_Click);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.DrawBorder = true;
            this.label1.FontType = shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label1.Location = new System.Drawing.Point(19, 69);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(275, 14);
            this.label1.TabIndex = 76;
            this.label1.Text = "~3424";
            // 
            // cmbSID
            // 
            this.cmbSID.BackColor = System.Drawing.Color.Transparent;
            this.cmbSID.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSID.Location = new System.Drawing.Point(300, 69);
            this.cmbSID.Name = "cmbSID";
            this.cmbSID.SelectedIndex = -1;
            this.cmbSID.Size = new System.Drawing.Size(325, 18);
            this.cmbSID.TabIndex = 2;
            this.cmbSID.Value = "";
            this.cmbSID.SelectedIndexChanged += new System.EventHandler(this.cmbSID_SelectedIndexChanged);
            // 
            // txtInstanceName
            // 
            this.txtInstanceName.BackColor = System.Drawing.Color.White;
            this.txtInstanceName.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtInstanceName.DrawBorder = true;
            this.txtInstanceName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtInstanceName.ForeColor = System.Drawing.Color.White;
            this.txtInstanceName.Location = new System.Drawing.Point(300, 293);
            this.txtInstanceName.MaxLength = 32767;
            this.txtInstanceName.Name = "txtInstanceName";
            this.txtInstanceName.PasswordChar = '\0';
            this.txtInstanceName.SelectionLength = 0;
            this.txtInstanceName.SelectionStart = 0;
            this.txtInstanceName.Size = new System.Drawing.Size(325, 18);
            this.txtInstanceName.TabIndex = 6;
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
            this.btnAdd.Location = new System.Drawing.Point(544, 219);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(81, 18);
            this.btnAdd.TabIndex = 4;
            this.btnAdd.Text = "~AddServer";
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.DrawBorder = true;
            this.label4.FontType = shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label4.Location = new System.Drawing.Point(19, 182);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(606, 30);
            this.label4.TabIndex = 88;
            this.label4.Text = "~3425";
            // 
            // chkInsight
            // 
            this.chkInsight.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkInsight.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkInsight.Location = new System.Drawing.Point(19, 132);
            this.chkInsight.Name = "chkInsight";
            this.chkInsight.Size = new System.Drawing.Size(78, 18);
            this.chkInsight.TabIndex = 89;
            this.chkInsight.Text = "~3482";
            this.chkInsight.CheckedChanged += new System.EventHandler(this.chkInsight_CheckedChanged);
            // 
            // label9
            // 
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.DrawBorder = true;
            this.label9.FontType = shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label9.Location = new System.Drawing.Point(19, 93);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(606, 32);
            this.label9.TabIndex = 90;
            this.label9.Text = "~3483";
            // 
            // StepOAProperties
            // 
            this.Controls.Add(this.label9);
            this.Controls.Add(this.chkInsight);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.txtInstanceName);
            this.Controls.Add(this.btnAdvance);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.cmbInstances);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cmbFormServer);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.cmbListenerMode);
            this.Controls.Add(this.labelMode);
            this.Controls.Add(this.cmbSID);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbServer);
            this.Controls.Add(this.lbl2622);
            this.Controls.Add(this.label7);
            this.Name = StepOAProperties.STEP_NAME;
            this.StepDescription = "~OAProp";
            this.StepTitle = "~OATitle";
            this.ShowingStep += new shared.i3WizardFramework.ShowStepEventHandler(this.StepOAProperties_ShowingStep);
            this.Controls.SetChildIndex(this.label7, 0);
            this.Controls.SetChildIndex(this.lbl2622, 0);
            this.Controls.SetChildIndex(this.cmbServer, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.cmbSID, 0);
            this.Controls.SetChildIndex(this.labelMode, 0);
            this.Controls.SetChildIndex(this.cmbListenerMode, 0);
            this.Controls.SetChildIndex(this.label6, 0);
            this.Controls.SetChildIndex(this.cmbFormServer, 0);
            this.Controls.SetChildIndex(this.label5, 0);
            this.Controls.SetChildIndex(this.cmbInstances, 0);
            this.Controls.SetChildIndex(this.label8, 0);
            this.Controls.SetChildIndex(this.btnAdvance, 0);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.txtInstanceName, 0);
            this.Controls.SetChildIndex(this.btnAdd, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.chkInsight, 0);
            this.Controls.SetChildIndex(this.label9, 0);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Runs on every showing. The left-bar marker is always updated, but the rest runs only
        /// while ReloadStep is true. Clearing it keeps the user's entries when they come back from
        /// a later step.
        /// </summary>
        private void StepOAProperties_ShowingStep(object sender, ShowStepEventArgs e)
		{
			Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PROPERTIES);

			if (!ReloadStep)
			{
				return;
			}
			ReloadStep = false;

			// Default target only. SetInstanceDataCallback overwrites it from the Insight and mode
			// choices before navigating.
			this.NextStep = "StepOAFormsListener";
            // Dependent controls follow the current text. For example, with an empty cmbServer the
            // SID combo stays disabled.
            cmbSID.Enabled = cmbServer.Text != "";
			cmbInstances.Enabled = (cmbFormServer.Text != "");
			// The chained assignment gives the name box and the mode combo the same enabled state.
			txtInstanceName.Enabled = cmbListenerMode.Enabled = cmbInstances.Text != "";
			
			// Edit loads all fields in one request and skips the fresh-install chain entirely.
			if (Wizard.isEdit())
			{
				StartEditMode();
				return;
			}

			// Starts the chain GetServersList, GetInsightAddOn, GetOaFormModes and
			// GetFormServersList, each started from the previous callback.
			GetServersList();
		}

        /// <summary>
        /// Sends the Insight state and the install-network flag computed from current controls, and
        /// asks for cmbFormServer. It ends the initial chain and is re-run when Insight or the mode
        /// changes outside edit mode.
        /// </summary>
        private void GetFormServersList()
        {
            bool bNetwork = isInstallNetwork();
            SetupRequest request = new SetupRequest("apptier-get-form-servers");
            request.AddParameter(chkInsight);
			request.AddParameter("install-network", isInstallNetwork());
            request.AddRequiredField(cmbFormServer);
            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, GetFormServersCallback, Wizard.SessionID, "", Wizard);
        }

        /// <summary>
        /// True only when a mode value is set, Insight is checked and the mode is not servlet. For
        /// example, Insight checked with mode "forms_servlet" gives false, and Insight unchecked
        /// gives false for any mode.
        /// </summary>
        private bool isInstallNetwork()
        {
            bool isInsight = chkInsight.Checked;
            string listenerMode = cmbListenerMode.Value;
            return (listenerMode != "" && isInsight != false && !isServletMode());
        }
        /// <summary>
        /// Compares the combo's Value, not its displayed text, against "forms_servlet".
        /// </summary>
        private bool isServletMode()
        {
            string listenerMode = cmbListenerMode.Value;
            return listenerMode == "forms_servlet";

        }
        /// <summary>
        /// Like every callback here, it clears the progress display first and returns without
        /// touching the controls when the response is not RESPONSE_OK.
        /// </summary>
        private void GetFormServersCallback(string strResponse)
        {
            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState responseState = clsProgressRequest.CheckResponse(strResponse);
            if (responseState != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strResponse);

            clsBaseApptierWizard.Fill(doc, cmbFormServer);

			// btnAdd is filled from the same response, keyed by the form-server field name.
			clsBaseApptierWizard.Fill(doc, btnAdd, cmbFormServer.SetupName);

            // The mode combo and its label are usable only when Insight is both enabled and
            // checked.
            if (chkInsight.Enabled && chkInsight.Checked)
            {
                labelMode.Enabled = true;
                cmbListenerMode.Enabled = true;
            }
            else {
                labelMode.Enabled = false;
                cmbListenerMode.Enabled = false;
            }
        }

        /// <summary>
        /// Asks the server for the Insight checkbox's state; the callback continues the chain.
        /// </summary>
        private void GetInsightAddOn()
        {
            SetupRequest request = new SetupRequest("apptier-get-insight-addon");
            request.AddRequiredField(this.chkInsight);
            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, GetInsightAddOnCallback, Wizard.SessionID, "", Wizard);
        }

        private void GetInsightAddOnCallback(string strResponse)
        {
            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState responseState = clsProgressRequest.CheckResponse(strResponse);
            if (responseState != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strResponse);

            clsBaseApptierWizard.Fill(doc, chkInsight);
            // Checked forces the form server to be picked from the list. Unchecked allows free
            // text, sets the instance to "Other" and makes the name editable.
            if( chkInsight.Checked){
                cmbFormServer.DropDownStyle = ComboBoxStyle.DropDownList;
            } else {
                cmbFormServer.DropDownStyle = ComboBoxStyle.DropDown;
                this.cmbInstances.Text = "Other";
                this.txtInstanceName.Enabled = true;
            }
            // Continues the chain to the form modes, whose callback then loads the form servers.
            GetOaFormModes();
            
            
        }

        /// <summary>
        /// Requested in INSTALL setup mode. Also re-run after the add-server wizard returns OK,
        /// which restarts the whole chain.
        /// </summary>
        private void GetServersList()
        {
            SetupRequest request = new SetupRequest("apptier-get-servers");
            request.AddParameterSetupMode(SetupRequest.SetupMode.INSTALL);
            request.AddRequiredField(cmbServer);
            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, GetServersListCallback, Wizard.SessionID, "", Wizard);
        }

        private void GetServersListCallback(string strResponse)
        {
            DisplayCommunicationInProgress(false);

			clsProgressRequest.ResponseState responseState = clsProgressRequest.CheckResponse(strResponse);
            if (responseState != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strResponse);

            clsBaseApptierWizard.Fill(doc, cmbServer);
            // Whether the dependent controls open depends on whether Fill left any server text in
            // cmbServer.
            setControlsEnableMode(cmbServer.Text != "");
            GetInsightAddOn();
        }

        /// <summary>
        /// Enables or disables the dependent group together. cmbFormServer and btnAdd are not part
        /// of it.
        /// </summary>
        private void setControlsEnableMode(bool enable)
        {
            cmbSID.Enabled = enable;
            setControlsEnableModeInsight(enable);
            cmbInstances.Enabled = enable;
            txtInstanceName.Enabled = enable;
        }

        private void setControlsEnableModeInsight(bool enable)
        {
            chkInsight.Enabled = enable;
            cmbListenerMode.Enabled = enable;
        }
        #region Edit mode

        /// <summary>
        /// Sends the entity id from Wizard.EntityId in EDIT mode and asks for all seven fields at
        /// once, so no per-selection lookups are needed.
        /// </summary>
        private void StartEditMode()
        {
            SetupRequest request = new SetupRequest("apptier-edit");
            request.AddParameter("instance-id", Wizard.EntityId);
            request.AddParameterSetupMode(SetupRequest.SetupMode.EDIT);
            request.AddRequiredField(cmbServer);
            request.AddRequiredField(cmbFormServer);
            request.AddRequiredField(cmbSID);
            request.AddRequiredField(chkInsight);
            request.AddRequiredField(cmbInstances);
            request.AddRequiredField(txtInstanceName);
            request.AddRequiredField(cmbListenerMode);
            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, StartEditModeCallback, Wizard.SessionID, "", Wizard);
        }

        private void StartEditModeCallback(string strResponse)
        {
            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState responseState = clsProgressRequest.CheckResponse(strResponse);
            if (responseState != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strResponse);

            clsBaseApptierWizard.Fill(doc, cmbServer);
            clsBaseApptierWizard.Fill(doc, cmbSID);

            clsBaseApptierWizard.Fill(doc, cmbFormServer);

            clsBaseApptierWizard.Fill(doc, btnAdd, cmbFormServer.SetupName);

            clsBaseApptierWizard.Fill(doc, chkInsight);
            clsBaseApptierWizard.Fill(doc, cmbListenerMode);
            clsBaseApptierWizard.Fill(doc, this.cmbInstances);
            clsBaseApptierWizard.Fill(doc, this.txtInstanceName);

            // Same rule as the form-server callback: the mode combo is open only when Insight is
            // enabled and checked.
            if (chkInsight.Enabled && chkInsight.Checked)
            {
                labelMode.Enabled = true;
                cmbListenerMode.Enabled = true;
            }
            else {
                labelMode.Enabled = false;
                cmbListenerMode.Enabled = false;
            }
        }
		#endregion

        /// <summary>
        /// In edit mode a server change fetches no SIDs, so the list stays as StartEditModeCallback
        /// loaded it.
        /// </summary>
        private void cmbServer_SelectedIndexChanged(object sender, System.EventArgs e)
        {
			if (Wizard.isEdit()) 
			{
				return;
			}
			GetOracleSid();
        }

        /// <summary>
        /// Sends the selected server and asks for cmbSID. It is the only request here that also
        /// passes DetectingInProgress to SendProgressRequest.
        /// </summary>
        private void GetOracleSid()
        {

            SetupRequest request = new SetupRequest("apptier-get-server-oracle-instances");
            request.AddParameter(cmbServer);
            request.AddRequiredField(cmbSID);

            DisplayCommunicationInProgress(true);

            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, GetOracleSidCallback, Wizard.SessionID, "", Wizard, DetectingInProgress);
        }

        /// <summary>
        /// Enables the instance list from the form-server text before filling it. The name box is
        /// enabled afterwards from the instance text Fill leaves.
        /// </summary>
        private void GetOracleApplicationInstancesCallback(string strResponse)
        {
            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState responseState = clsProgressRequest.CheckResponse(strResponse);
            if (responseState != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(strResponse);

            this.cmbInstances.Enabled = (this.cmbFormServer.Text != "");

            clsBaseApptierWizard.Fill(xmlDoc, this.cmbInstances);

            this.txtInstanceName.Enabled = (this.cmbInstances.Text != "");
        }

        /// <summary>
        /// Only refills the SID list; m_includeRac changes through cmbSID's selection handler.
        /// </summary>
        private void GetOracleSidCallback(string strResponse)
        {
            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState responseState = clsProgressRequest.CheckResponse(strResponse);
            if (responseState != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(strResponse);

            clsBaseApptierWizard.Fill(xmlDoc, cmbSID);
        }

        /// <summary>
        /// Outside edit mode, each form-server change reloads the instance list for that server.
        /// </summary>
        private void cmbFormServer_SelectedIndexChanged(object sender, EventArgs e)
        {
			if (Wizard.isEdit()) 
			{
				return;
			}
			GetOracleApplicationInstances();
        }

        /// <summary>
        /// Sends the chosen form server and asks for cmbInstances.
        /// </summary>
        private void GetOracleApplicationInstances()
        {
			SetupRequest request = new SetupRequest("apptier-detect-instances");
			request.AddParameter(cmbFormServer);
			request.AddRequiredField(cmbInstances);

            DisplayCommunicationInProgress(true);

            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, GetOracleApplicationInstancesCallback, Wizard.SessionID, "", Wizard);
        }

        /// <summary>
        /// Outside edit mode, each instance change requests a suggested instance name.
        /// </summary>
        private void cmbInstances_SelectedIndexChanged(object sender, EventArgs e)
        {
			if (Wizard.isEdit()) 
			{
				return;
			}
			GetInstanceName();
        }

        /// <summary>
        /// Sends the chosen instance and asks for txtInstanceName.
        /// </summary>
        private void GetInstanceName()
        {
            SetupRequest request = new SetupRequest("apptier-get-instance-name");
            request.AddParameter(cmbInstances);
            request.AddRequiredField(this.txtInstanceName);

			DisplayCommunicationInProgress(true);

			Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, GetInstanceNameCallback, Wizard.SessionID, "", Wizard);
		}

        private void GetInstanceNameCallback(string strResponse)
        {
            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState responseState = clsProgressRequest.CheckResponse(strResponse);
            if (responseState != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(strResponse);
            // The instance text is written first, then Fill applies the response on top of it.
            this.txtInstanceName.Text = this.cmbInstances.Text;
            clsBaseApptierWizard.Fill(xmlDoc, this.txtInstanceName);
        }
		/// <summary>
		/// Asks for the list of form modes; its callback fills the mode combo and then requests the
		/// form servers.
		/// </summary>
		private void GetOaFormModes()
		{
			SetupRequest request = new SetupRequest("apptier-get-form-modes");
			request.AddRequiredField(cmbListenerMode);

			DisplayCommunicationInProgress(true);

			Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, GetOaFormModesCallback, Wizard.SessionID, "", Wizard);
		}
		private void GetOaFormModesCallback(string strResponse)
		{
			DisplayCommunicationInProgress(false);

			clsProgressRequest.ResponseState responseState = clsProgressRequest.CheckResponse(strResponse);
			if (responseState != clsProgressRequest.ResponseState.RESPONSE_OK)
			{
				return;
			}

			XmlDocument doc = new XmlDocument();
		    doc.LoadXml(strResponse);

		    clsBaseApptierWizard.Fill(doc, cmbListenerMode);
            GetFormServersList();
		}
        /// <summary>
        /// Fill all Forms field to the shared setup request
        /// </summary>
        /// <param name="request">Setup request </param>
        private void FillAllFields(SetupRequest request)
        {
			// The install-network flag is recomputed at send time, so it always reflects the
			// current Insight and mode choices.
			request.AddParameter(cmbFormServer);
            request.AddParameter(cmbSID);
            request.AddParameter(this.cmbListenerMode);
            request.AddParameter(this.chkInsight);
            request.AddParameter(cmbServer);
            request.AddParameter(this.txtInstanceName);
            request.AddParameter(this.cmbInstances);
			request.AddParameter("install-network", isInstallNetwork());
        }
        #region Next button

        /// <summary>
        /// Navigation does not happen here. base.OnNext is called only from SetInstanceDataCallback
        /// once the server accepts the data, so a failed response keeps the user on this step.
        /// </summary>
        public override void OnNext()
        {
            if (!this.IsScreenValid())
                return;
            SetInstanceDataOnNext();
        }

        private void SetInstanceDataOnNext()
        {
            SetupRequest request = new SetupRequest("apptier-set-instance-data");
            FillAllFields(request);

            DisplayCommunicationInProgress(true);

			Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, SetInstanceDataCallback, Wizard.SessionID, "", Wizard);
		}

        private void SetInstanceDataCallback(string strResponse)
        {
            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState responseState = clsProgressRequest.CheckResponse(strResponse);
            
            if (responseState != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }
            // Insight off leads to StepSummary with mode "none". Servlet mode leads to
            // StepOAFormsListener. Any other mode, including an empty value with Insight on, leads
            // to StepOANetwork as "listener".
            if (!chkInsight.Checked)
            {
                this.NextStep = "StepSummary";
                strMode = "none";
            }
            else if (isServletMode())
            {
                strMode = "servlet";
                this.NextStep = "StepOAFormsListener";
            }
            else {
                strMode = "listener";
                this.NextStep = "StepOANetwork";
            }
            // Called last so the base class sees the NextStep chosen above.
            base.OnNext();
       }

        private bool IsScreenValid()
        {
            return this.m_validation.Validate();
        }

		#endregion

        #region Advanced

        /// <summary>
        /// Advanced button handler
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">Event arguments</param>
        private void btnAdvance_Click(object sender, EventArgs e)
        {
            // Uses the same validation as Next. The dialog opens only after the server accepts the
            // current values in a first request.
            if(!IsScreenValid())
                return;
            SetInstanceDataBeforeAdvance();
        }

        private void SetInstanceDataBeforeAdvance()
        {
            // Marked as opening a popup, matching the CANCEL marker sent by SetAdvancedCancel if
            // the dialog is dismissed.
            SetupRequest request = new SetupRequest("set-instance-data-before-advanced");
            request.SetPopup(SetupRequest.PopupType.OPEN);
            FillAllFields(request);

            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, SetInstanceDataBeforeAdvancedCallback, Wizard.SessionID, "", Wizard);
        }

        private void SetInstanceDataBeforeAdvancedCallback(string strResponse)
        {
            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState responseState = clsProgressRequest.CheckResponse(strResponse);
            if (responseState != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            // The progress display goes back on for a second request that fetches the advanced
            // data, including "oa-rac-instances".
            DisplayCommunicationInProgress(true);
            SetupRequest request = new SetupRequest("apptier-get-advanced");
            request.SetPopup(SetupRequest.PopupType.OPEN);
            GeneralTab.UpdateGetRequest(request, GeneralTab.GeneralTabMode.WITHOUT_FOCAL);
            request.AddRequiredField("oa-rac-instances");
            
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, OpenAdvanceDialog_CBF, Wizard.SessionID, "", Wizard);
        }

        private void OpenAdvanceDialog_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);

            clsProgressRequest.ResponseState responseState = clsProgressRequest.CheckResponse(strResponse);
            if (responseState != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            // The dialog gets the raw response and the RAC flag. The tab index is restored from
            // iSelectedTab (-1 the first time) and saved after closing, so the next opening shows
            // the same tab.
            dlgAdvanced dialog = new dlgAdvanced(m_includeRac, Wizard);
            dialog.strAdvancedResponse = strResponse;
            dialog.AdvancedTab.SelectedIndex = this.iSelectedTab;
            dialog.ShowDialog();

            DialogResult result = dialog.DialogResult;
            this.iSelectedTab = dialog.AdvancedTab.SelectedIndex;
            // Disposed only after its result and selected tab have been read.
            dialog.Dispose();

            // Cancel sends a cancel request and OK only clears the progress display. Any other
            // result does nothing more.
            if (result == DialogResult.Cancel)
            {
                SetAdvancedCancel();
            }
            else if (result == DialogResult.OK)
            {
                DisplayCommunicationInProgress(false);
            }
        }

        /// <summary>
        /// Tells the server the advanced popup was cancelled. Its callback ignores the response and
        /// only clears the progress display.
        /// </summary>
        private void SetAdvancedCancel()
        {
            SetupRequest request = new SetupRequest("apptier-set-advanced-cancel");
            request.SetPopup(SetupRequest.PopupType.CANCEL);

            DisplayCommunicationInProgress(true);
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, SetAdvancedCancelCallback, Wizard.SessionID, "", Wizard);
        }

        private void SetAdvancedCancelCallback(string strResponse)
        {
            DisplayCommunicationInProgress(false);
        }
        #endregion

        private void cmbSID_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each SID list item carries its source XML node; its "rac" child decides whether the
            // advanced dialog is opened with the RAC option. No selected item or an item
            // without a "rac" node leaves the option off.
            shared.I3BaseApptierWizard.clsListItem sidItem = this.cmbSID.SelectedItem as shared.I3BaseApptierWizard.clsListItem;
            XmlNode racNode = (sidItem == null || sidItem.XmlItem == null) ? null : sidItem.XmlItem.SelectSingleNode("rac");
            string sRac = (racNode == null) ? null : racNode.InnerText;
            // The match is exact: an item with rac text "true" gives true, while "TRUE" or any
            // other text gives false.
            m_includeRac = (sRac == "true" ? true : false);
        }

        /// <summary>
        /// Opens the add-server wizard with cmbServer. On OK the server list is reloaded, which
        /// reruns the full install chain down to the form servers.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            DialogResult res = com.precise.shared.apptierBase.BaseAppTierWizard.addServerWizardWrapper(Wizard, null, cmbServer);
			if (res == DialogResult.OK)
			{
                GetServersList();
			}
        }

        /// <summary>
        /// The control-state changes happen even in edit mode; only the form-server reload is
        /// skipped there.
        /// </summary>
        private void chkInsight_CheckedChanged(object sender, EventArgs e)
        {
	        labelMode.Enabled = chkInsight.Enabled && chkInsight.Checked;
            cmbListenerMode.Enabled = chkInsight.Enabled && chkInsight.Checked;
            if (chkInsight.Enabled && chkInsight.Checked)
            {
                cmbFormServer.DropDownStyle = ComboBoxStyle.DropDownList;
                // Switching to list style also clears any selected free text left from DropDown
                // style.
                cmbFormServer.SelectedText = "";
            }
            else
            {
                cmbFormServer.DropDownStyle = ComboBoxStyle.DropDown;
            }
            if (Wizard.isEdit())
                return;
            GetFormServersList();
           
        }

        /// <summary>
        /// The mode feeds the install-network flag, so a mode change reloads the form servers
        /// outside edit mode.
        /// </summary>
        private void cmbListenerMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Wizard.isEdit())
                return;
            GetFormServersList();
        }
    }
}

/*
 * Drives one wizard step that collects an instance name, server, library path and library version.
 * When the step is shown for a reload, it asks the server either for the existing instance data
 * (edit mode) or for the server and version lists. The response callbacks fill the controls from
 * the returned XML. On Next, the four inputs are validated and sent as "set-instance-data". The
 * wizard advances only after that reply reports RESPONSE_OK. Each request shows the progress
 * indicator, and its callback clears it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using com.precise.shared.apptierBase;
using com.precise.shared.progressRequest;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.I3BrowserDialog;
using com.precise.shared.resource;

namespace com.precise.apptiers.sdk
{
	public class StepSDKArmProperties : BaseApptierStep
	{
		public const string STEP_NAME = "StepSDKArmProperties";
		/// <summary>
		/// Keys assigned in the constructor as the SetupName of the four input controls; the path
		/// and server keys are also passed when filling the buttons.
		/// </summary>
		private const string INSTANCE_NAME = "instance-name";
		private const string INSTANCE_SERVER = "instance-server-machine-name";
		private const string SDK_LIBRERY = "sdk-library-path";
		private const string SDK_LIBRERY_VERSION = "sdk-library-version";

		/// <summary>
		/// Assigned from the wizard only on the first reloading show, so every request sender and
		/// the browse handler need the step to have been shown first.
		/// </summary>
		private clsProgressRequest progReq;
		private PreciseValidation m_validation;

		private System.ComponentModel.IContainer components = null;
		private PreciseTextBox txtInstanceName;
		public PreciseCombo cmbCollectionVersion;
		public PreciseCombo cmbServerName;
		private PreciseLabel lblDisplay;
		private PreciseLabel lbl2624;
		private PreciseLabel lbl2622;
		private PreciseButton cmdDir;
		private PreciseTextBox txtCollectionPath;
		private PreciseLabel label1;
		private PreciseButton btnAdd;

		public StepSDKArmProperties(com.precise.shared.i3WizardFramework.APM_BaseWizard myWizard)
			: base(myWizard)
		{
			// Must run before the SetupName assignments below, because it creates the controls
			// they touch.
			InitializeComponent();
			// Setup Controls
			txtInstanceName.SetupName = INSTANCE_NAME;
			txtCollectionPath.SetupName = SDK_LIBRERY;
			cmbCollectionVersion.SetupName = SDK_LIBRERY_VERSION;
			cmbServerName.SetupName = INSTANCE_SERVER;
			clsResource.TranslateControls(Controls);

			// Set Validation
			m_validation = new PreciseValidation();
			// All four inputs are registered, so IsScreenValid fails if any of them fails
			// validation.
			m_validation.SetControl(cmbServerName);
			m_validation.SetControl(cmbCollectionVersion);
			m_validation.SetControl(txtCollectionPath);
			m_validation.SetControl(txtInstanceName);

		}


		private void StepSDKArmProperties_ShowingStep(object sender, com.precise.shared.i3WizardFramework.ShowStepEventArgs e)
		{
			NextStep = "StepSummary";
			Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PROPERTIES);
			LblTextDesc.Visible = false;

			// ReloadStep is cleared before loading, so later shows of the step keep the user's
			// entries and send no new request until something sets it true again.
			if (ReloadStep)
			{
				ReloadStep = false;
				progReq = Wizard.ProgressRequest;
				// Browse stays disabled until the server selection changes with a non-empty server
				// name (see cmbServerName_SelectedIndexChanged).
				cmdDir.Enabled = false;

				// Edit mode loads the saved instance values, which also fill the server and
				// version lists; otherwise only the lists are fetched.
				if (Wizard.isEdit())
				{
					StartEditMode();
				}
				else
				{
					GetServers();
				}
			}

		}
		public override void OnNext()
		{
			// On failed validation nothing is sent and the step stays put.
			if (IsScreenValid())
			{
				DisplayCommunicationInProgress(true);
				SetupRequest XmlCommand = new SetupRequest("set-instance-data");
				XmlCommand.AddParameter(txtInstanceName);
				XmlCommand.AddParameter(cmbServerName);
				XmlCommand.AddParameter(cmbCollectionVersion);
				XmlCommand.AddParameter(txtCollectionPath);

				// Send request
				progReq.SendProgressRequest(XmlCommand.GetData(), true, new com.precise.shared.clsRequest.clsRequest.RequestCallback(SetInstanceData_CBF), Wizard.SessionID, "", Wizard);
			}
		}

		#region Command passers :
		/// <summary>
		/// Also called again after a server is added, to refresh the lists.
		/// </summary>
		private void GetServers()
		{
			DisplayCommunicationInProgress(true);
			SetupRequest XmlCommand = new SetupRequest("apptier-get-servers");
			XmlCommand.AddRequiredField(cmbServerName);
			XmlCommand.AddRequiredField(cmbCollectionVersion);
			progReq.SendProgressRequest(XmlCommand.GetData(), true, new com.precise.shared.clsRequest.clsRequest.RequestCallback(GetServers_CBF), Wizard.SessionID, "", Wizard);
		}
		private void StartEditMode()
		{
			DisplayCommunicationInProgress(true);
			SetupRequest XmlCommand = new SetupRequest("apptier-edit");
			XmlCommand.AddParameter("instance-id", Wizard.EntityId);
			XmlCommand.AddParameterSetupMode(SetupRequest.SetupMode.EDIT);
			XmlCommand.AddRequiredField(cmbServerName);
			XmlCommand.AddRequiredField(cmbCollectionVersion);
			XmlCommand.AddRequiredField(txtCollectionPath);
			XmlCommand.AddRequiredField(txtInstanceName);
			progReq.SendProgressRequest(XmlCommand.GetData(), true, new com.precise.shared.clsRequest.clsRequest.RequestCallback(GetEdit_CBF), Wizard.SessionID, "", Wizard);
		}
		#endregion
		private bool IsScreenValid()
		{
			return m_validation.Validate();
		}
		#region call back functions :
		/// <summary>
		/// Clears the progress indicator before checking the reply. Any state other than
		/// RESPONSE_OK leaves the wizard on this step.
		/// </summary>
		private void SetInstanceData_CBF(string strResponse)
		{
			DisplayCommunicationInProgress(false);

			clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);
			if (state == clsProgressRequest.ResponseState.RESPONSE_OK)
			{
				base.OnNext();
			}
		}
		private void GetServers_CBF(string strResponse)
		{
			DisplayCommunicationInProgress(false);
			clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);
			if (state == clsProgressRequest.ResponseState.RESPONSE_OK)
			{
				System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
				doc.LoadXml(strResponse);
				clsBaseApptierWizard.Fill(doc, cmbServerName);
				clsBaseApptierWizard.Fill(doc, cmbCollectionVersion);
				clsBaseApptierWizard.Fill(doc, btnAdd, cmbServerName.SetupName);
			}
		}
		/// <summary>
		/// Unlike GetServers_CBF, this also fills the name and path fields and the browse button,
		/// keyed by the path setup name.
		/// </summary>
		private void GetEdit_CBF(string strResponse)
		{
			DisplayCommunicationInProgress(false);
			clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);
			if (state == clsProgressRequest.ResponseState.RESPONSE_OK)
			{
				System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
				doc.LoadXml(strResponse);
				clsBaseApptierWizard.Fill(doc, txtInstanceName);
				clsBaseApptierWizard.Fill(doc, txtCollectionPath);
				clsBaseApptierWizard.Fill(doc, cmbCollectionVersion);
				clsBaseApptierWizard.Fill(doc, cmbServerName);
				clsBaseApptierWizard.Fill(doc, cmdDir, txtCollectionPath.SetupName);
				clsBaseApptierWizard.Fill(doc, btnAdd, cmbServerName.SetupName);
			}

		}
		#endregion
		#region Events :
		private void cmdDir_Click(object sender, EventArgs e)
		{

			BrowserDialog browser = new BrowserDialog(base.Wizard);
			int proxyid = BaseAppTierWizard.getProxyId(progReq, Wizard.SessionID, Wizard);
			// Browses on the currently selected server, starting from the current path text.
			browser.ConnectToBA(proxyid, cmbServerName.Text, progReq.StrOpenConnection, txtCollectionPath.Text, true, "");
			browser.ShowDialog();
			// Whatever the dialog leaves in Result replaces the path text.
			txtCollectionPath.Text = browser.Result;
		}
		private void cmbServerName_SelectedIndexChanged(object sender, EventArgs e)
		{
			// For example, an empty server name disables browse even when the path box is enabled.
			cmdDir.Enabled = (cmbServerName.Text != "" && txtCollectionPath.Enabled);
		}
		#endregion

		private void btnAdd_Click(object sender, EventArgs e)
		{
			// Reloading the lists only on OK means that cancelling keeps the current selection
			// untouched.
			DialogResult nRes = BaseAppTierWizard.addServerWizardWrapper(Wizard, null, cmbServerName);
			if (nRes == DialogResult.OK)
			{
				GetServers();
			}
		}

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Disposes designer components only during explicit disposal, not from a finalizer.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepSDKArmProperties));
            this.txtInstanceName = new com.precise.shared.BaseControls.PreciseTextBox();
            this.cmbCollectionVersion = new com.precise.shared.BaseControls.PreciseCombo();
            this.cmbServerName = new com.precise.shared.BaseControls.PreciseCombo();
            this.lblDisplay = new com.precise.shared.BaseControls.PreciseLabel();
            this.lbl2624 = new com.precise.shared.BaseControls.PreciseLabel();
            this.lbl2622 = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmdDir = new com.precise.shared.BaseControls.PreciseButton();
            this.txtCollectionPath = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.btnAdd = new com.precise.shared.BaseControls.PreciseButton();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Location = new System.Drawing.Point(20, 13);
            // 
            // txtInstanceName
            // 
            this.txtInstanceName.BackColor = System.Drawing.Color.White;
            this.txtInstanceName.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtInstanceName.DoGotFocus = false;
            this.txtInstanceName.DrawBorder = true;
            this.txtInstanceName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtInstanceName.ForeColor = System.Drawing.Color.White;
            this.txtInstanceName.Location = new System.Drawing.Point(300, 43);
            this.txtInstanceName.MaxLength = 32767;
            this.txtInstanceName.Name = "txtInstanceName";
            this.txtInstanceName.PasswordChar = '\0';
            this.txtInstanceName.SelectionLength = 0;
            this.txtInstanceName.SelectionStart = 0;
            this.txtInstanceName.Size = new System.Drawing.Size(321, 18);
            this.txtInstanceName.TabIndex = 2;
            // 
            // cmbCollectionVersion
            // 
            this.cmbCollectionVersion.BackColor = System.Drawing.Color.Transparent;
            this.cmbCollectionVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCollectionVersion.Location = new System.Drawing.Point(300, 94);
            this.cmbCollectionVersion.Name = "cmbCollectionVersion";
            this.cmbCollectionVersion.SelectedIndex = -1;
            this.cmbCollectionVersion.Size = new System.Drawing.Size(321, 18);
            this.cmbCollectionVersion.TabIndex = 5;
            this.cmbCollectionVersion.Value = "";
            // 
            // cmbServerName
            // 
            this.cmbServerName.BackColor = System.Drawing.Color.Transparent;
            this.cmbServerName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbServerName.Location = new System.Drawing.Point(300, 19);
            this.cmbServerName.Name = "cmbServerName";
            this.cmbServerName.SelectedIndex = -1;
            this.cmbServerName.Size = new System.Drawing.Size(237, 18);
            this.cmbServerName.TabIndex = 1;
            this.cmbServerName.Value = "";
            this.cmbServerName.SelectedIndexChanged += new System.EventHandler(this.cmbServerName_SelectedIndexChanged);
            // 
            // lblDisplay
            // 
            this.lblDisplay.BackColor = System.Drawing.Color.Transparent;
            this.lblDisplay.DoGotFocus = false;
            this.lblDisplay.DrawBorder = false;
            this.lblDisplay.EnableChangeColor = false;
            this.lblDisplay.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblDisplay.Location = new System.Drawing.Point(19, 94);
            this.lblDisplay.Name = "lblDisplay";
            this.lblDisplay.ShowFocus = true;
            this.lblDisplay.Size = new System.Drawing.Size(275, 14);
            this.lblDisplay.TabIndex = 69;
            this.lblDisplay.TabStop = false;
            this.lblDisplay.Text = "~4355";
            // 
            // lbl2624
            // 
            this.lbl2624.BackColor = System.Drawing.Color.Transparent;
            this.lbl2624.DoGotFocus = false;
            this.lbl2624.DrawBorder = false;
            this.lbl2624.EnableChangeColor = false;
            this.lbl2624.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl2624.Location = new System.Drawing.Point(19, 44);
            this.lbl2624.Name = "lbl2624";
            this.lbl2624.ShowFocus = true;
            this.lbl2624.Size = new System.Drawing.Size(275, 14);
            this.lbl2624.TabIndex = 68;
            this.lbl2624.TabStop = false;
            this.lbl2624.Text = "~4353";
            // 
            // lbl2622
            // 
            this.lbl2622.BackColor = System.Drawing.Color.Transparent;
            this.lbl2622.DoGotFocus = false;
            this.lbl2622.DrawBorder = false;
            this.lbl2622.EnableChangeColor = false;
            this.lbl2622.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl2622.Location = new System.Drawing.Point(19, 19);
            this.lbl2622.Name = "lbl2622";
            this.lbl2622.ShowFocus = true;
            this.lbl2622.Size = new System.Drawing.Size(275, 14);
            this.lbl2622.TabIndex = 67;
            this.lbl2622.TabStop = false;
            this.lbl2622.Text = "~4352";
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
            this.cmdDir.Location = new System.Drawing.Point(596, 69);
            this.cmdDir.Name = "cmdDir";
            this.cmdDir.Size = new System.Drawing.Size(25, 18);
            this.cmdDir.TabIndex = 4;
            this.cmdDir.Text = "...";
            this.cmdDir.UseVisualStyleBackColor = false;
            this.cmdDir.Click += new System.EventHandler(this.cmdDir_Click);
            // 
            // txtCollectionPath
            // 
            this.txtCollectionPath.BackColor = System.Drawing.Color.White;
            this.txtCollectionPath.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtCollectionPath.DoGotFocus = false;
            this.txtCollectionPath.DrawBorder = true;
            this.txtCollectionPath.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtCollectionPath.ForeColor = System.Drawing.Color.White;
            this.txtCollectionPath.Location = new System.Drawing.Point(300, 69);
            this.txtCollectionPath.MaxLength = 32767;
            this.txtCollectionPath.Name = "txtCollectionPath";
            this.txtCollectionPath.PasswordChar = '\0';
            this.txtCollectionPath.SelectionLength = 0;
            this.txtCollectionPath.SelectionStart = 0;
            this.txtCollectionPath.Size = new System.Drawing.Size(289, 18);
            this.txtCollectionPath.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.DoGotFocus = false;
            this.label1.DrawBorder = false;
            this.label1.EnableChangeColor = false;
            this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label1.Location = new System.Drawing.Point(19, 69);
            this.label1.Name = "label1";
            this.label1.ShowFocus = true;
            this.label1.Size = new System.Drawing.Size(275, 14);
            this.label1.TabIndex = 74;
            this.label1.TabStop = false;
            this.label1.Text = "~4354";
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
            this.btnAdd.TabIndex = 78;
            this.btnAdd.Text = "~AddServer";
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // StepSDKArmProperties
            // 
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.cmdDir);
            this.Controls.Add(this.txtCollectionPath);
            this.Controls.Add(this.txtInstanceName);
            this.Controls.Add(this.cmbCollectionVersion);
            this.Controls.Add(this.cmbServerName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblDisplay);
            this.Controls.Add(this.lbl2624);
            this.Controls.Add(this.lbl2622);
            this.Name = "StepSDKArmProperties";
            this.StepDescription = "~SDKProp";
            this.StepTitle = "~SDKTitle";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepSDKArmProperties_ShowingStep);
            this.Controls.SetChildIndex(this.lbl2622, 0);
            this.Controls.SetChildIndex(this.lbl2624, 0);
            this.Controls.SetChildIndex(this.lblDisplay, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.cmbServerName, 0);
            this.Controls.SetChildIndex(this.cmbCollectionVersion, 0);
            this.Controls.SetChildIndex(this.txtInstanceName, 0);
            this.Controls.SetChildIndex(this.txtCollectionPath, 0);
            this.Controls.SetChildIndex(this.cmdDir, 0);
            this.Controls.SetChildIndex(this.btnAdd, 0);
            this.ResumeLayout(false);

		}
		#endregion

	}
}

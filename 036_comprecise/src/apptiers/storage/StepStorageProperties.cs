/*
 * Wizard step that picks a storage type and a collector server for an app tier. The first showing
 * after ReloadStep is set loads the combos: in edit mode from the instance's saved values,
 * otherwise from the install-mode server list. Next and Advanced both validate the server combo
 * and then send both combo values. Next moves on only after a reply with an OK state. Advanced
 * sends a second request that opens a dialog, and closing that dialog with anything but OK sends a
 * cancel request. Each request turns on the communication-in-progress display, and its callback
 * turns it off first.
 */
using System;
using System.Xml;
using System.Windows.Forms;

using com.precise.shared.BaseControls;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.apptierBase;
using com.precise.shared.clsRequest;
using com.precise.shared.logger;
using com.precise.shared.message;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;
using com.precise.shared.utils;
using com.precise.shared.I3BaseApptierWizard;
using System.ComponentModel;

namespace com.precise.apptiers.storage
{
	public class StepStorageProperties : BaseApptierStep
	{
		/// <summary>
		/// Also used as the control's Name.
		/// </summary>
		public const string STEP_NAME="StepStorageProperties";
		/// <summary>
		/// Request id used both to open the advanced popup and to cancel it.
		/// </summary>
		public const string ADVANCED_OPEN="apptier-advanced-open";
		private com.precise.shared.BaseControls.PreciseLabel lbl2622;
		private com.precise.shared.BaseControls.PreciseCombo cmbServers;
		private com.precise.shared.BaseControls.PreciseButton btnAdd;
		private com.precise.shared.BaseControls.PreciseButton btnAdvance;
		private com.precise.shared.BaseControls.PreciseLabel label1;
		private com.precise.shared.BaseControls.PreciseCombo cmbType;
		private com.precise.shared.BaseControls.PreciseLabel label2;
		private com.precise.shared.BaseControls.PreciseLabel label3;
		private com.precise.shared.BaseControls.PreciseLabel preciseLabel1;		
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Copied from Wizard.EntityId whenever the step reloads, and sent as the instance id in
		/// edit mode.
		/// </summary>
		private string strInstanceID;
		/// <summary>
		/// Checks only cmbServers, as set up in the constructor; cmbType is never validated.
		/// </summary>
		private PreciseValidation m_validation;
		/// <summary>
		/// Starts at -1 and keeps the advanced dialog's last selected tab, so a later opening shows
		/// that same tab again.
		/// </summary>
		private int iSelectedTab = -1;
		/// <summary>
		/// A new dialog is created for each opening and disposed once it closes.
		/// </summary>
		private dlgAdvanced m_advanced;

		public StepStorageProperties(APM_BaseWizard myWizard) :base(myWizard)
		{
			InitializeComponent();
			clsResource.TranslateControls(this.Controls);
			m_validation = new PreciseValidation();
			m_validation.SetControl(cmbServers);
			// cmbServers.SetupName is also the name the add button is filled against in both fill
			// callbacks.
			cmbServers.SetupName = "collector-server-machine-name";
			cmbType.SetupName = "storage-type";
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepStorageProperties));
			this.lbl2622 = new com.precise.shared.BaseControls.PreciseLabel();
			this.cmbServers = new com.precise.shared.BaseControls.PreciseCombo();
			this.btnAdd = new com.precise.shared.BaseControls.PreciseButton();
			this.btnAdvance = new com.precise.shared.BaseControls.PreciseButton();
			this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
			this.cmbType = new com.precise.shared.BaseControls.PreciseCombo();
			this.label2 = new com.precise.shared.BaseControls.PreciseLabel();
			this.label3 = new com.precise.shared.BaseControls.PreciseLabel();
			this.preciseLabel1 = new com.precise.shared.BaseControls.PreciseLabel();
			this.SuspendLayout();
			// 
			// LblTextDesc
			// 
			this.LblTextDesc.Size = new System.Drawing.Size(606, 30);
			// 
			// lbl2622
			// 
			this.lbl2622.BackColor = System.Drawing.Color.Transparent;
			this.lbl2622.DoGotFocus = false;
			this.lbl2622.DrawBorder = false;
			this.lbl2622.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lbl2622.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.lbl2622.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.lbl2622.Location = new System.Drawing.Point(19, 131);
			this.lbl2622.Name = "lbl2622";
			this.lbl2622.ShowFocus = true;
			this.lbl2622.Size = new System.Drawing.Size(276, 14);
			this.lbl2622.TabIndex = 20;
			this.lbl2622.TabStop = false;
			this.lbl2622.Text = "~Storage_005";
			// 
			// cmbServers
			// 
			this.cmbServers.BackColor = System.Drawing.Color.Transparent;
			this.cmbServers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbServers.Location = new System.Drawing.Point(300, 131);
			this.cmbServers.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.cmbServers.Name = "cmbServers";
			this.cmbServers.SelectedIndex = -1;
			this.cmbServers.Size = new System.Drawing.Size(237, 18);
			this.cmbServers.TabIndex = 19;
			this.cmbServers.Value = "";
			this.cmbServers.SelectedIndexChanged += new System.EventHandler(this.cmbServers_SelectedIndexChanged);
			// 
			// btnAdd
			// 
			this.btnAdd.AllowResize = false;
			this.btnAdd.BackColor = System.Drawing.Color.Transparent;
			this.btnAdd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdd.BackgroundImage")));
			this.btnAdd.FlatAppearance.BorderSize = 0;
			this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnAdd.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.btnAdd.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(90)), ((System.Byte)(99)), ((System.Byte)(160)));
			this.btnAdd.Location = new System.Drawing.Point(544, 131);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(81, 18);
			this.btnAdd.TabIndex = 40;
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
			this.btnAdvance.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(90)), ((System.Byte)(99)), ((System.Byte)(160)));
			this.btnAdvance.Location = new System.Drawing.Point(544, 203);
			this.btnAdvance.Name = "btnAdvance";
			this.btnAdvance.Size = new System.Drawing.Size(81, 18);
			this.btnAdvance.TabIndex = 41;
			this.btnAdvance.Text = "~ADVANCED";
			this.btnAdvance.UseVisualStyleBackColor = false;
			this.btnAdvance.Click += new System.EventHandler(this.btnAdvance_Click);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.DoGotFocus = false;
			this.label1.DrawBorder = false;
			this.label1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
			this.label1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(78)), ((System.Byte)(105)), ((System.Byte)(152)));
			this.label1.Location = new System.Drawing.Point(19, 106);
			this.label1.Name = "label1";
			this.label1.ShowFocus = true;
			this.label1.Size = new System.Drawing.Size(606, 18);
			this.label1.TabIndex = 42;
			this.label1.TabStop = false;
			this.label1.Text = "~Storage_004";
			// 
			// cmbType
			// 
			this.cmbType.BackColor = System.Drawing.Color.Transparent;
			this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbType.Location = new System.Drawing.Point(300, 81);
			this.cmbType.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.cmbType.Name = "cmbType";
			this.cmbType.SelectedIndex = -1;
			this.cmbType.Size = new System.Drawing.Size(325, 18);
			this.cmbType.TabIndex = 43;
			this.cmbType.Value = "";
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.DoGotFocus = false;
			this.label2.DrawBorder = false;
			this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label2.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.label2.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(19, 81);
			this.label2.Name = "label2";
			this.label2.ShowFocus = true;
			this.label2.Size = new System.Drawing.Size(276, 18);
			this.label2.TabIndex = 44;
			this.label2.TabStop = false;
			this.label2.Text = "~Storage_003";
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.DoGotFocus = false;
			this.label3.DrawBorder = false;
			this.label3.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label3.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
			this.label3.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(78)), ((System.Byte)(105)), ((System.Byte)(152)));
			this.label3.Location = new System.Drawing.Point(19, 56);
			this.label3.Name = "label3";
			this.label3.ShowFocus = true;
			this.label3.Size = new System.Drawing.Size(606, 18);
			this.label3.TabIndex = 45;
			this.label3.TabStop = false;
			this.label3.Text = "~Storage_002";
			// 
			// preciseLabel1
			// 
			this.preciseLabel1.BackColor = System.Drawing.Color.Transparent;
			this.preciseLabel1.DoGotFocus = false;
			this.preciseLabel1.DrawBorder = false;
			this.preciseLabel1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.preciseLabel1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
			this.preciseLabel1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(78)), ((System.Byte)(105)), ((System.Byte)(152)));
			this.preciseLabel1.Location = new System.Drawing.Point(19, 19);
			this.preciseLabel1.Name = "preciseLabel1";
			this.preciseLabel1.ShowFocus = true;
			this.preciseLabel1.Size = new System.Drawing.Size(606, 30);
			this.preciseLabel1.TabIndex = 46;
			this.preciseLabel1.TabStop = false;
			this.preciseLabel1.Text = "~Storage_001";
			// 
			// StepStorageProperties
			// 
			this.Controls.Add(this.preciseLabel1);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.cmbType);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnAdvance);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.cmbServers);
			this.Controls.Add(this.lbl2622);
			this.Name = STEP_NAME;
			this.StepDescription = "~Storage_020";
			this.StepTitle = "~Storage_019";
			this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepStorageProperties_ShowingStep);
			this.Controls.SetChildIndex(this.lbl2622, 0);
			this.Controls.SetChildIndex(this.LblTextDesc, 0);
			this.Controls.SetChildIndex(this.cmbServers, 0);
			this.Controls.SetChildIndex(this.btnAdd, 0);
			this.Controls.SetChildIndex(this.btnAdvance, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.cmbType, 0);
			this.Controls.SetChildIndex(this.label2, 0);
			this.Controls.SetChildIndex(this.label3, 0);
			this.Controls.SetChildIndex(this.preciseLabel1, 0);
			this.ResumeLayout(false);

		}
		#endregion

		private void StepStorageProperties_ShowingStep(object sender, ShowStepEventArgs e)
		{
			LblTextDesc.Visible = false;
			Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PROPERTIES);
			
			// The data loads only once per ReloadStep. The flag is cleared before the request is
			// sent, so showing the step again does not fetch it a second time.
			if (!ReloadStep)
				return;
			ReloadStep = false;
			strInstanceID = Wizard.EntityId;
			// Edit mode reads the existing instance's values; install mode only lists the servers
			// and types.
			if (Wizard.isEdit())
				SendEditRequest();
			else
				GetCombosResponse();
		}
		private void SendEditRequest()
		{
			SetupRequest request = new SetupRequest("apptier-edit");
			request.AddParameter("instance-id",strInstanceID);
			request.AddParameterSetupMode(SetupRequest.SetupMode.EDIT);
			request.AddRequiredField(cmbType);
			request.AddRequiredField(cmbServers);
		
			// The matching DisplayCommunicationInProgress(false) is the first call in
			// EditCallbackFunc.
			DisplayCommunicationInProgress(true);
			Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(EditCallbackFunc), Wizard.SessionID, "", this.Wizard);
		}

		private void EditCallbackFunc(string strResponse)
		{
			DisplayCommunicationInProgress(false);
			clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);
			// On a reply that is not OK the combos keep whatever they held before, and only the
			// progress display has been cleared.
			if (state != clsProgressRequest.ResponseState.RESPONSE_OK)
				return;
			XmlDocument responseXml = new XmlDocument();
			responseXml.LoadXml(strResponse);		
			clsBaseApptierWizard.Fill(responseXml, cmbType);
			clsBaseApptierWizard.Fill(responseXml, cmbServers);
			clsBaseApptierWizard.Fill(responseXml, btnAdd, cmbServers.SetupName);
		}

		/// <summary>
		/// Also called after the add-server wizard ends with OK, so the combos are filled again
		/// from the server.
		/// </summary>
		private void GetCombosResponse()
		{
			SetupRequest request = new SetupRequest("apptier-get-servers");
			request.AddParameterSetupMode(SetupRequest.SetupMode.INSTALL);
			request.AddRequiredField(cmbServers);
			request.AddRequiredField(cmbType);
			
			DisplayCommunicationInProgress(true);
			Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(FillServersCombo), Wizard.SessionID, "", this.Wizard);			
		}

		private void FillServersCombo(string strResponse)
		{			
			DisplayCommunicationInProgress(false);
			clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);
			if (state != clsProgressRequest.ResponseState.RESPONSE_OK)
				return;
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(strResponse);
			clsBaseApptierWizard.Fill(doc, cmbType);
			clsBaseApptierWizard.Fill(doc, cmbServers);
			clsBaseApptierWizard.Fill(doc, btnAdd, cmbServers.SetupName);
		}

		public override void OnNext()
		{
			// An invalid screen sends nothing, and base.OnNext runs only inside
			// SetServerCallBackFunc.
			if (!IsScreenValid())
				return;
			SetupRequest request = GetSetFieldsRequest("apptier-set-server");
			DisplayCommunicationInProgress(true);
			Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(SetServerCallBackFunc), Wizard.SessionID, "", this.Wizard);
		}
		private void SetServerCallBackFunc(string strResponse)
		{
			DisplayCommunicationInProgress(false);
			clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);
			if (state != clsProgressRequest.ResponseState.RESPONSE_OK)
				return;
			base.OnNext();
		}
		
		private void cmbServers_SelectedIndexChanged(object sender, EventArgs e)
		{
			// NextStep is cleared first and set to "StepSummary" only while the server combo
			// passes validation.
			NextStep = "";
			if (IsScreenValid())
				NextStep = "StepSummary";
		}
		private bool IsScreenValid()
		{
			return m_validation.Validate();
		}
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			DialogResult dr;
			// The add-server wizard is given cmbServers and the current wizard.
			dr = BaseAppTierWizard.addServerWizardWrapper(Wizard,null,this.cmbServers);
			if (dr == DialogResult.OK)
				GetCombosResponse();
		}

		private void btnAdvance_Click(object sender, System.EventArgs e)
		{
			if (!IsScreenValid())
				return;
			// The chosen values are saved under their own request id before the advanced popup is
			// asked for.
			SetupRequest request = GetSetFieldsRequest("apptier-set-server-before-advanced");
			DisplayCommunicationInProgress(true);
			Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(OpenAdvancedCallback), Wizard.SessionID, "", this.Wizard);
		}

		/// <summary>
		/// Builds the request that Next and Advanced share: the given id with both combo values as
		/// parameters.
		/// </summary>
		private SetupRequest GetSetFieldsRequest(string id)
		{
			SetupRequest request = new SetupRequest(id);
			request.AddParameter(cmbServers);
			request.AddParameter(cmbType);
			return request;
		}

		private void OpenAdvancedCallback(string strResponse)
		{
			DisplayCommunicationInProgress(false);
			if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
				return;
			// The open request gets the OPEN popup type and the general tab's fields in ALL mode.
			// The dialog, built with the selected server, then adds its own required fields.
			SetupRequest openRequest = new SetupRequest(ADVANCED_OPEN);
			openRequest.SetPopup(SetupRequest.PopupType.OPEN);
			GeneralTab.UpdateGetRequest(openRequest, GeneralTab.GeneralTabMode.ALL);
			m_advanced = new dlgAdvanced(Wizard, Wizard.SessionID, cmbServers.Value); 
			m_advanced.AddRequiredFields(openRequest);
			DisplayCommunicationInProgress(true);
			Wizard.ProgressRequest.SendProgressRequest(openRequest.GetData(), true, new clsRequest.RequestCallback(AdvancedOpenCallback), Wizard.SessionID, "", this.Wizard);
		}

		private void AdvancedOpenCallback(string strResponse)
		{
			DisplayCommunicationInProgress(false);
			if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
				return;
			m_advanced.AdvancedResponse = strResponse;
			// The dialog receives the raw response before it is shown; on the first opening the
			// tab index is -1.
			m_advanced.AdvancedTab.SelectedIndex = iSelectedTab;
			m_advanced.ShowDialog();
			DialogResult res = m_advanced.DialogResult;
			// The tab is read before Dispose so the next opening can restore it.
			iSelectedTab = m_advanced.AdvancedTab.SelectedIndex;
			m_advanced.Dispose();
			// OK needs no further request; any other result tells the server to cancel the popup.
			if (res == DialogResult.OK)
				return;			
			SetupRequest getData = new SetupRequest(ADVANCED_OPEN); 
			getData.SetPopup(SetupRequest.PopupType.CANCEL);
			DisplayCommunicationInProgress(true);
			Wizard.ProgressRequest.SendProgressRequest(getData.GetData(), true, new clsRequest.RequestCallback(SetAdvanced_CBF), Wizard.SessionID, "", this.Wizard);
		}

		private void SetAdvanced_CBF(string strResponse)
		{
			// The reply is not checked; the callback only ends the progress display.
			DisplayCommunicationInProgress(false);
		}
	}
}

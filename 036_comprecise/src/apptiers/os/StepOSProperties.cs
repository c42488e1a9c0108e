/*
 * Lets the user choose the server machine for this tier in a wizard step, with every server
 * exchange done as an asynchronous progress request whose callback continues the flow. On first
 * display it loads the data: the edit request in edit mode, the server list otherwise. Both
 * callbacks fill cmbServers and btnAdd from the XML response. Next validates the combo, sends the
 * chosen server and advances only once the reply is OK. The Advanced button chains three steps: it
 * sends the server, opens the advanced dialog from a second response, and sends a cancel request
 * when that dialog ends without OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared.apptierBase;
using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;

namespace com.precise.apptiers.os
{
	public class StepOSProperties : BaseApptierStep
	{
		#region Public Members

		/// <summary>
		/// Name of the step
		/// </summary>
        public const string STEP_NAME = "StepOSProperties";

		#endregion

		#region Private Members

		/// <summary>
		/// Validation control
		/// </summary>
		private PreciseValidation m_validation = null;

		/// <summary>
		/// Id of the edited instance
		/// </summary>
        private string strInstanceID = null;

		/// <summary>
		/// Keeps the advanced dialog's selected tab index between openings, starting at -1, so
		/// reopening the dialog shows the tab the user left.
		/// </summary>
		private int iSelectedTab = -1;

		#endregion
        
        #region Constructor

        public StepOSProperties(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            InitializeComponent();

            clsResource.TranslateControls(this.Controls);

            m_validation = new PreciseValidation();

            // The validator checks only cmbServers, so IsScreenValid depends on this combo alone.
            m_validation.SetControl(cmbServers);

            // This setup name also selects the data that the callbacks fill into btnAdd.
            cmbServers.SetupName = "collector-server-machine-name";           

        }

        #endregion
        #region Private Events

        /// <summary>
        /// The step can be reloaded several times by the wizard, use reloadstep to
        /// differenciate the first load of the step and set the defaults values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StepOSProperties_ShowingStep(object sender, ShowStepEventArgs e)
        {
			Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_PROPERTIES);
			
            // The handler runs on every display and always updates the left bar, but data is
            // requested only while ReloadStep is set; clearing it here stops a return to this step
            // from reloading the combo and losing the user's choice.
            if (!ReloadStep) return;

			ReloadStep = false;

			// SendEditRequest reads strInstanceID, so it must be set before the branch.
			strInstanceID = Wizard.EntityId;

			if (Wizard.isEdit())
			{
				SendEditRequest();
			}
			else
			{
				GetCombosResponse();
			}

		}

		private void SendEditRequest()
		{
			SetupRequest server = new SetupRequest("apptier-edit");

			server.AddParameter("instance-id", strInstanceID);             

			server.AddParameterSetupMode(SetupRequest.SetupMode.EDIT);

            server.AddRequiredField(cmbServers);

			// Every callback turns the indicator off before checking the response, so a failed
			// reply still clears it.
			DisplayCommunicationInProgress(true);

			Wizard.ProgressRequest.SendProgressRequest(server.GetData(), true, new clsRequest.RequestCallback(EditCallbackFunc), Wizard.SessionID, "", Wizard);

		}

		private void EditCallbackFunc(string strResponse)
		{
			DisplayCommunicationInProgress(false);

			clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);

			// On a non-OK response the combo is left as it was.
			if (state != clsProgressRequest.ResponseState.RESPONSE_OK)
				return;

			XmlDocument dom = new XmlDocument();
			dom.LoadXml(strResponse);
			clsBaseApptierWizard.Fill(dom, cmbServers);
			clsBaseApptierWizard.Fill(dom, btnAdd, cmbServers.SetupName);


		}

		/// <summary>
		/// Get the server list through the request layer
		/// </summary>
		private void GetCombosResponse()
		{
			SetupRequest server = new SetupRequest("apptier-get-servers");

			server.AddParameterSetupMode(SetupRequest.SetupMode.INSTALL);

			server.AddRequiredField(cmbServers);

			DisplayCommunicationInProgress(true);

			Wizard.ProgressRequest.SendProgressRequest(server.GetData(), true, new clsRequest.RequestCallback(FillServersCombo), Wizard.SessionID, "", Wizard);

		}


		/// <summary>
		/// Callback function that fill the combobox of servers
		/// </summary>
		/// <param name="strResponse"></param>
		private void FillServersCombo(string strResponse)
		{
			DisplayCommunicationInProgress(false);

			clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);

			if (state != clsProgressRequest.ResponseState.RESPONSE_OK)
				return;

			XmlDocument dom = new XmlDocument();
			dom.LoadXml(strResponse);
			clsBaseApptierWizard.Fill(dom, cmbServers);
			clsBaseApptierWizard.Fill(dom, btnAdd, cmbServers.SetupName);
		}

		public override void OnNext()
		{
			// On an invalid screen no request is sent and the wizard stays on this step.
			if (!IsScreenValid())
				return;

			SetupRequest server = new SetupRequest("apptier-set-server");

			server.AddParameter(cmbServers);

			DisplayCommunicationInProgress(true);

			Wizard.ProgressRequest.SendProgressRequest(server.GetData(), true, new clsRequest.RequestCallback(SetServerCallBackFunc), Wizard.SessionID, "", Wizard);
		}

		private void SetServerCallBackFunc(string strResponse)
		{
			DisplayCommunicationInProgress(false);

			clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);

			if (state == clsProgressRequest.ResponseState.RESPONSE_OK)
			{
				// Advancing is deferred to this callback, so the wizard moves on only after the
				// server accepts the selection.
				base.OnNext();
			}

		}


		/// <summary>
		/// Change combobox selected index
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cmbServers_SelectedIndexChanged(object sender, EventArgs e)
		{
			// NextStep is cleared first, so an invalid selection leaves no next step; a valid one
			// points to "StepSummary".
			NextStep = "";
			if (IsScreenValid())
			{
				NextStep = "StepSummary";
			}
		}

		/// <summary>
		/// Validate the screen 
		/// </summary>
		/// <returns></returns>
		private bool IsScreenValid()
		{
            return m_validation.Validate();
        }

		private void btnAdd_Click(object sender, EventArgs e)
		{
			// After the add-server wizard returns OK, the list is fetched again, always in INSTALL
			// mode, so the new server appears in the combo.
			DialogResult result = BaseAppTierWizard.addServerWizardWrapper(Wizard, null, cmbServers);

			if (result == DialogResult.OK)
			{
				GetCombosResponse();
			}
		}


		private void btnAdvance_Click(object sender, EventArgs e)
		{
			if (!IsScreenValid()) 
				return;

			SetupRequest server = new SetupRequest("apptier-set-server-next");

			server.AddParameter(cmbServers);

			DisplayCommunicationInProgress(true);

			Wizard.ProgressRequest.SendProgressRequest(server.GetData(), true, new clsRequest.RequestCallback(OpenAdvanced_CBF), Wizard.SessionID, "", Wizard);
		}

		private void OpenAdvanced_CBF(string strResponse)
		{
			DisplayCommunicationInProgress(false);

			if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
				return;


			// This second request is built only after the set-server-next reply is OK, so the
			// dialog opens with the chosen server already sent.
			SetupRequest sReq = new SetupRequest("apptier-advanced-open");

			sReq.SetPopup(SetupRequest.PopupType.OPEN);

			GeneralTab.UpdateGetRequest(sReq, GeneralTab.GeneralTabMode.WITHOUT_FOCAL);

			DisplayCommunicationInProgress(true);

			Wizard.ProgressRequest.SendProgressRequest(sReq.GetData(), true, new clsRequest.RequestCallback(AdvancedOpen_CBF), Wizard.SessionID, "", Wizard);
		}

		private void AdvancedOpen_CBF(string strResponse)
		{
			DisplayCommunicationInProgress(false);

			if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
				return;

			dlgAdvanced dlgAdvanced = new dlgAdvanced(strResponse,Wizard,Wizard.SessionID);

			// ShowDialog blocks, so the tab index is read back after it returns and before
			// Dispose.
			dlgAdvanced.AdvancedTab.SelectedIndex = iSelectedTab;

			dlgAdvanced.ShowDialog();

			DialogResult dResult = dlgAdvanced.DialogResult;

			iSelectedTab = dlgAdvanced.AdvancedTab.SelectedIndex;

			dlgAdvanced.Dispose();

			// An OK result ends the chain; any other result tells the server the popup was
			// cancelled.
			if (dResult == DialogResult.OK)
				return;

			SetupRequest sReq = new SetupRequest("apptier-advanced-open");

			sReq.SetPopup(SetupRequest.PopupType.CANCEL);

			DisplayCommunicationInProgress(true);

			Wizard.ProgressRequest.SendProgressRequest(sReq.GetData(), true, new clsRequest.RequestCallback(SetAdvanced_CBF), Wizard.SessionID, "", Wizard);
		}
		private void SetAdvanced_CBF(string strResponse)
		{
			// Only hides the progress indicator; the cancel response is not inspected.
			DisplayCommunicationInProgress(false);
			
		}
		#endregion


		#region Dispose container

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				
				// Disposes the designer container when one was created.
				if (components != null)
				{
                    components.Dispose();
                }
			}
			base.Dispose(disposing);
		}


		#endregion

        private PreciseLabel lbl2622;
        private PreciseCombo cmbServers;
        private PreciseButton btnAdd;
        private PreciseButton btnAdvance;
        private IContainer components = null;
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepOSProperties));
            this.lbl2622 = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbServers = new com.precise.shared.BaseControls.PreciseCombo();
            this.btnAdd = new com.precise.shared.BaseControls.PreciseButton();
            this.btnAdvance = new com.precise.shared.BaseControls.PreciseButton();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Location = new System.Drawing.Point(19, 19);
            this.LblTextDesc.Size = new System.Drawing.Size(528, 16);
            this.LblTextDesc.Text = "~414";
            // 
            // lbl2622
            // 
            this.lbl2622.BackColor = System.Drawing.Color.Transparent;
            this.lbl2622.DrawBorder = false;
            this.lbl2622.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl2622.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl2622.Location = new System.Drawing.Point(19, 44);
            this.lbl2622.Name = "lbl2622";
            this.lbl2622.Size = new System.Drawing.Size(92, 14);
            this.lbl2622.TabIndex = 20;
            this.lbl2622.Text = "~415";
            // 
            // cmbServers
            // 
            this.cmbServers.BackColor = System.Drawing.Color.Transparent;
            this.cmbServers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbServers.Location = new System.Drawing.Point(300, 44);
            this.cmbServers.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.cmbServers.Name = "cmbServers";
            this.cmbServers.SelectedIndex = -1;
            this.cmbServers.Size = new System.Drawing.Size(240, 18);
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
            this.btnAdd.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnAdd.Location = new System.Drawing.Point(544, 44);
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
            this.btnAdvance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnAdvance.Location = new System.Drawing.Point(544, 116);
            this.btnAdvance.Name = "btnAdvance";
            this.btnAdvance.Size = new System.Drawing.Size(81, 18);
            this.btnAdvance.TabIndex = 41;
            this.btnAdvance.Text = "~ADVANCED";
            this.btnAdvance.UseVisualStyleBackColor = false;
            this.btnAdvance.Click += new System.EventHandler(this.btnAdvance_Click);
            // 
            // StepOSProperties
            // 
            this.Controls.Add(this.btnAdvance);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.cmbServers);
            this.Controls.Add(this.lbl2622);
            this.Name = "StepOSProperties";
            this.StepDescription = "~OSProp";
            this.StepTitle = "~OSTitle";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepOSProperties_ShowingStep);
            this.Controls.SetChildIndex(this.lbl2622, 0);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.cmbServers, 0);
            this.Controls.SetChildIndex(this.btnAdd, 0);
            this.Controls.SetChildIndex(this.btnAdvance, 0);
            this.ResumeLayout(false);

        }
    }
}

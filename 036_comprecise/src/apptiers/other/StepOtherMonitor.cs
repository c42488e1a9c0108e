/*
 * Wizard step in which the user chooses remote servers by moving them between a detected list and
 * a selected list. Each time the step is shown, it asks the server for the remote-server lists,
 * and GetRemote_CBF fills both lists from the one reply. The Add and Remove buttons move the
 * highlighted items across and are enabled only while the matching list has a selection. OnNext
 * requires at least one selected server and sends them for validation. The step advances to the
 * summary only if SetRemote_CBF receives an OK response.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared.apptierBase;
using com.precise.shared.resource;
using com.precise.shared.progressRequest;
using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest;
using com.precise.shared.I3BaseApptierWizard;
namespace com.precise.apptiers.other
{
	public class StepOtherMonitor : com.precise.shared.apptierBase.BaseApptierStep { 
	
		#region members
		public const string STEP_NAME = "StepOtherMonitor";
		
		/// <summary>
		/// One name serves three uses: the field requested on show, the complex parameter sent on
		/// Next, and the node that Fill reads both lists from.
		/// </summary>
		private const string REMOTE_SERVERS = "other-remote-servers";

		private PreciseButton btnRemove;
		private PreciseButton btnAdd;
		private ListView lstDetected;
		private ColumnHeader colDetected;
		private ListView lstSelected;
		private ColumnHeader colSelected;
		private PreciseLabel label3;
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Constructor & init
		public StepOtherMonitor(com.precise.shared.i3WizardFramework.APM_BaseWizard myWizard) : base(myWizard)
		{	
			InitializeComponent();
			clsResource.TranslateControls(Controls);
		}


		private void StepOtherMonitor_ShowingStep(object sender, com.precise.shared.i3WizardFramework.ShowStepEventArgs e)
		{
			Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_MONITORING);

			// Both buttons start disabled on every show. The SelectedIndexChanged handlers enable
			// them again once the user highlights an item.
			btnAdd.Enabled		  = false;
			btnRemove.Enabled = false;

			PreviousStep = StepOtherPorts.STEP_NAME;

			DisplayCommunicationInProgress(true);
			SetupRequest reqDD = new SetupRequest("apptier-get-remote-servers");
			reqDD.AddRequiredField(REMOTE_SERVERS);
			// The request is asynchronous. The lists are filled later in GetRemote_CBF, and the
			// progress display stays on until then.
			Wizard.ProgressRequest.SendProgressRequest(reqDD.GetData(), true, new clsRequest.RequestCallback(GetRemote_CBF), Wizard.SessionID, "", Wizard);
			
			// The designer's ">" and "<" captions are cleared, and an image prefix is set on each
			// button instead.
			btnAdd.Text			= "";
			btnAdd.SetImagePrefix("right_");
			btnRemove.Text			= "";
			btnRemove.SetImagePrefix("left_");
		}


		#endregion
	
		/// <summary>
		/// Go to next step
		/// </summary>
		public override void OnNext()
		{			
			// With an empty selected list, Next does nothing: no request is sent and no step
			// change happens.
			if(!CheckFields())
			{
                return;
			}
			SetupRequest reqDD = new SetupRequest("apptier-validate-remote-servers");
			reqDD.AddParameterComplex(REMOTE_SERVERS, BuildRemoteServers()); 
			DisplayCommunicationInProgress(true);
			Wizard.ProgressRequest.SendProgressRequest(reqDD.GetData(), true, new clsRequest.RequestCallback(SetRemote_CBF), Wizard.SessionID,"", Wizard);
		}

		private void SetRemote_CBF(string strResponse)
		{
			DisplayCommunicationInProgress(false);
			clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);
			if (state == clsProgressRequest.ResponseState.RESPONSE_OK)
			{
				// NextStep is set just before base.OnNext so the wizard moves to the summary. If
				// the reply is not OK, the user stays on this step.
				NextStep = BaseStepSummary.STEP_NAME;
				base.OnNext();
			}
		}

		private string BuildRemoteServers()
		{
			int i;
			ListViewItem item = new ListViewItem();
			string strResponse = "";
			string strTemplate = "<parameter remote-server='%server%' />";

			for(i=0; i < lstSelected.Items.Count; i++)
			{
				strResponse += strTemplate.Replace("%server%",lstSelected.Items[i].Text);
			}

			return strResponse;
		}

		private void GetRemote_CBF(string strResponse)
		{
			DisplayCommunicationInProgress(false);
			clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);
			// On a failed reply, both lists keep whatever they showed before.
			if (state != clsProgressRequest.ResponseState.RESPONSE_OK)
			{
				return;
			}

			XmlDocument response = new XmlDocument();
            response.LoadXml(strResponse);
            
			// Both lists are cleared before filling, so showing the step again replaces the
			// entries rather than duplicating them. The two Fill calls use the same reply and
			// differ only in ListType.
			lstDetected.Items.Clear();
			clsBaseApptierWizard.Fill(response, this.lstDetected, REMOTE_SERVERS, clsBaseApptierWizard.ListType.DETECTED_LIST, new string[]{"remote-server"});

            lstSelected.Items.Clear();
            clsBaseApptierWizard.Fill(response, this.lstSelected, REMOTE_SERVERS, clsBaseApptierWizard.ListType.SELECTED_LIST, new string[] { "remote-server" });
		}

		private bool CheckFields()
		{
			bool valid = (lstSelected.Items.Count > 0);
            return valid;
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			System.Windows.Forms.ListView.SelectedListViewItemCollection items = lstDetected.SelectedItems;

			foreach(ListViewItem item in items)
			{
				// Each item is removed from its source list before it is added to the other,
				// because a ListViewItem cannot belong to two ListViews at once.
				lstDetected.Items.Remove(item);
				lstSelected.Items.Add(item);
			}
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			System.Windows.Forms.ListView.SelectedListViewItemCollection items = lstSelected.SelectedItems;

			foreach(ListViewItem item in items)
			{
				lstSelected.Items.Remove(item);
				lstDetected.Items.Add(item);
			}
		}

		private void lstDetected_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Keeps Add enabled only while something in the detected list is highlighted.
			btnAdd.Enabled = (lstDetected.SelectedItems.Count > 0);
		}

		private void lstSelected_SelectedIndexChanged(object sender, EventArgs e)
		{
			btnRemove.Enabled = (lstSelected.SelectedItems.Count > 0);
		}
        /// <summary>
        /// Dispose of resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepOtherMonitor));
            this.btnRemove = new PreciseButton();
            this.btnAdd = new PreciseButton();
            this.lstDetected = new System.Windows.Forms.ListView();
            this.colDetected = new System.Windows.Forms.ColumnHeader();
            this.lstSelected = new System.Windows.Forms.ListView();
            this.colSelected = new System.Windows.Forms.ColumnHeader();
            this.label3 = new PreciseLabel();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Size = new System.Drawing.Size(538, 13);
            // 
            // btnRemove
            // 
            this.btnRemove.AllowResize = true;
            this.btnRemove.BackColor = System.Drawing.Color.Transparent;
            this.btnRemove.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRemove.BackgroundImage")));
            this.btnRemove.FlatAppearance.BorderSize = 0;
            this.btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRemove.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnRemove.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnRemove.Location = new System.Drawing.Point(313, 205);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.btnRemove.Size = new System.Drawing.Size(18, 18);
            this.btnRemove.TabIndex = 21;
            this.btnRemove.Text = "<";
            this.btnRemove.UseVisualStyleBackColor = false;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.AllowResize = true;
            this.btnAdd.BackColor = System.Drawing.Color.Transparent;
            this.btnAdd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdd.BackgroundImage")));
            this.btnAdd.FlatAppearance.BorderSize = 0;
            this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdd.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAdd.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnAdd.Location = new System.Drawing.Point(313, 162);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(18, 18);
            this.btnAdd.TabIndex = 20;
            this.btnAdd.Text = ">";
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // lstDetected
            // 
            this.lstDetected.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colDetected});
            this.lstDetected.GridLines = true;
            this.lstDetected.HideSelection = false;
            this.lstDetected.Location = new System.Drawing.Point(19, 56);
            this.lstDetected.Name = "lstDetected";
            this.lstDetected.Size = new System.Drawing.Size(273, 336);
            this.lstDetected.TabIndex = 18;
            this.lstDetected.UseCompatibleStateImageBehavior = false;
            this.lstDetected.View = System.Windows.Forms.View.Details;
            this.lstDetected.SelectedIndexChanged += new System.EventHandler(this.lstDetected_SelectedIndexChanged);
            // 
            // colDetected
            // 
            this.colDetected.Text = "Detected Servers";
            this.colDetected.Width = 273;
            // 
            // lstSelected
            // 
            this.lstSelected.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colSelected});
            this.lstSelected.GridLines = true;
            this.lstSelected.HideSelection = false;
            this.lstSelected.Location = new System.Drawing.Point(352, 56);
            this.lstSelected.Name = "lstSelected";
            this.lstSelected.Size = new System.Drawing.Size(273, 336);
            this.lstSelected.TabIndex = 22;
            this.lstSelected.UseCompatibleStateImageBehavior = false;
            this.lstSelected.View = System.Windows.Forms.View.Details;
            this.lstSelected.SelectedIndexChanged += new System.EventHandler(this.lstSelected_SelectedIndexChanged);
            // 
            // colSelected
            // 
            this.colSelected.Text = "Selected Servers";
            this.colSelected.Width = 273;
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.DrawBorder = false;
            this.label3.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label3.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label3.Location = new System.Drawing.Point(19, 19);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(606, 30);
            this.label3.TabIndex = 63;
            this.label3.Text = "~3552";
            // 
            // StepOtherMonitor
            // 
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lstSelected);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.lstDetected);
            this.Name = StepOtherMonitor.STEP_NAME;
            this.NextStep = BaseStepSummary.STEP_NAME;
            this.PreviousStep = StepOtherPorts.STEP_NAME;
            this.StepDescription = "~OTMon";
            this.StepTitle = "~OTTitle";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepOtherMonitor_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.lstDetected, 0);
            this.Controls.SetChildIndex(this.btnAdd, 0);
            this.Controls.SetChildIndex(this.btnRemove, 0);
            this.Controls.SetChildIndex(this.lstSelected, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.ResumeLayout(false);

		}
		#endregion

	}
}

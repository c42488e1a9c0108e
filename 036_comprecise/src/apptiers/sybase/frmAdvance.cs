/*
 * Shows an advanced-settings dialog for a Sybase tier. Its general tab is filled on load from an
 * XML reply string passed to the constructor. Pressing OK checks the selected tab, builds an
 * "apptier-advanced" request from the general tab, and sends it through the wizard's
 * progress-request object with the wizard's session. The dialog closes with OK only when the
 * asynchronous callback sees a successful reply; a failed reply leaves it open.
 */
#region Imports

using System;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared;
using com.precise.shared.apptierBase;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.resource;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.progressRequest;
using com.precise.shared.clsRequest;

#endregion

namespace com.precise.apptiers.sybase
{
	public class frmAdvance : clsBaseApptierAdvancedDialog
	{
		private System.ComponentModel.IContainer components = null;

		#region members

		/// <summary>
		/// Raw XML passed in by the caller and parsed only in the Load handler, so it must be
		/// well-formed XML by then or LoadXml throws.
		/// </summary>
		private string strResponse;
		clsBaseApptierWizard m_wizard;

		#endregion

		#region Constructors
		public frmAdvance( clsBaseApptierWizard oWizard
			, string Response ):base(com.precise.shared.apptierBase.GeneralTab.GeneralTabMode.ALL, oWizard)
		{
			InitializeComponent();
			clsResource.TranslateControls( Controls );

			Text = clsResource.GetRes("117Title");
			strResponse = Response;
			m_wizard = oWizard;
		}
		#endregion

		#region Methods

		private void SendSetAdvanceRequest(string strRequest)
		{
			DisplayCommunicationInProgress(true);
			m_wizard.ProgressRequest.SendProgressRequest(strRequest, true, new clsRequest.RequestCallback(SetAdvancedCallBackFunc), m_wizard.SessionID, "", this);
		}

		/// <summary>
		/// The parameter hides the strResponse field: it is the server's reply to the set request,
		/// not the settings loaded at startup. Setting DialogResult on a modal form closes it, so
		/// this is the only path that closes the dialog through OK.
		/// </summary>
		private void SetAdvancedCallBackFunc(string strResponse)
		{
			DisplayCommunicationInProgress(false);

			if (clsProgressRequest.CheckResponse(strResponse) == clsProgressRequest.ResponseState.RESPONSE_OK)
			{
				DialogResult = DialogResult.OK;
			}

		}
		#endregion
		#region Event handling
		private void btnOk_Click(object sender, EventArgs e)
		{
			if(!isScreenValid( AdvancedTab.SelectedTab.Name ))
			{
				return;
			}   

			string advancedRequest = BuilAdvanceRequest();
			SendSetAdvanceRequest(advancedRequest);
		}

		private string BuilAdvanceRequest()
		{
			com.precise.shared.apptierBase.SetupRequest request = new com.precise.shared.apptierBase.SetupRequest("apptier-advanced");
			request.SetPopup( com.precise.shared.apptierBase.SetupRequest.PopupType.OK );
			getGeneralTab().UpdateSetRequest(request);
			return request.GetData();
		}

		private void fillElements(  System.Xml.XmlDocument ddResponse )
		{
			if( ddResponse.InnerXml != "" )
			{
				getGeneralTab().Fill( ddResponse );
			}
		}
		#endregion
		#region Event handling
		/// <summary>
		/// adding custom help code
		/// </summary>
		private void frmAdvance_Load(object sender, EventArgs e)
		{
			initHelpParams( Wizard.strSrcFilesPath, "SY_advanced");
			XmlDocument xmlResponse = new XmlDocument(); 
			xmlResponse.LoadXml(strResponse);
			fillElements( xmlResponse );
		}
		#endregion
		#region Designer generated code
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose (disposing);
		}

		/// <summary>
		/// btnOk's DialogResult is None, so a click does not close the form before the server's
		/// reply reaches the callback.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// AdvancedTab
			// 
			this.AdvancedTab.Location = new System.Drawing.Point(3, 3);
			// 
			// btnCancel
			// 
			this.btnCancel.FlatAppearance.BorderSize = 0;
			this.btnCancel.Location = new System.Drawing.Point(384, 491);
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
			this.btnOk.FlatAppearance.BorderSize = 0;
			this.btnOk.Location = new System.Drawing.Point(301, 491);
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.FlatAppearance.BorderSize = 0;
			this.btnHelp.Location = new System.Drawing.Point(19, 491);
			// 
			// panelContainer
			// 
			this.panelContainer.Size = new System.Drawing.Size(478, 406);
			// 
			// frmAdvance
			// 
			this.ClientSize = new System.Drawing.Size(480, 531);
			this.Name = "frmAdvance";
			this.Text = "frmAdvance";
			this.Load += new System.EventHandler(this.frmAdvance_Load);
			this.panelContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}

/*
 * Shows an advanced-settings dialog with a general tab and a clients tab, where the user moves
 * client entries (number and language) between a detected list and a selected list. When the focal
 * server changes, the dialog requests the client lists from the server and fills both list views
 * from the reply. On OK it validates the current tab, then sends a set request that carries the
 * selected clients and the general tab's fields. It closes only when the callback gets an OK
 * response. The caller should set strAdvancedResponse before the form loads so the general tab can
 * be prefilled.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using com.precise.shared;
using com.precise.shared.BaseControls;
using com.precise.shared.resource;
using System.Xml;
using com.precise.shared.progressRequest;
using com.precise.shared.apptierBase;
using com.precise.shared.I3BaseApptierWizard;

namespace com.precise.apptiers.sap
{
	public class dlgAdvanced : clsBaseApptierAdvancedDialog
	{
		/// <summary>
		/// Used both as the parameter name in the set request and as the required field and element
		/// name when the lists are filled from a response.
		/// </summary>
		private const string CLIENTS = "clients";
		
		private System.ComponentModel.IContainer components = null;
		private PreciseTabPage tabClients;
		private PreciseButton btnRemoveClients;
		private PreciseButton btnAddClients;
		private System.Windows.Forms.ListView lstSelectedClients;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ListView lstDetectedClients;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private PreciseLabel label5;
		private PreciseLabel label6;
		private PreciseLabel label7;
		/// <summary>
		/// XML read on Load to prefill the general tab; if it is null or empty, nothing is filled.
		/// </summary>
		public string strAdvancedResponse;
		private clsBaseApptierWizard m_wizard;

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
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager res = new System.ComponentModel.ComponentResourceManager(typeof(dlgAdvanced));
			this.tabClients = new PreciseTabPage();
			this.label5 = new PreciseLabel();
			this.label6 = new PreciseLabel();
			this.label7 = new PreciseLabel();
			this.btnRemoveClients = new PreciseButton();
			this.btnAddClients = new PreciseButton();
			this.lstSelectedClients = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.lstDetectedClients = new System.Windows.Forms.ListView();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.AdvancedTab.SuspendLayout();
			this.panelContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			this.panel1.SuspendLayout();
			this.tabClients.SuspendLayout();
			this.SuspendLayout();
			// 
			// BaseControlPanel
			// 
			this.AdvancedTab.Controls.Add(this.tabClients);
			this.AdvancedTab.Deselecting += new System.Windows.Forms.TabControlCancelEventHandler(this.AdvancedTab_Deselecting);
			// 
			// btnCancel
			// 
			this.btnCancel.FlatAppearance.BorderSize = 0;
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
			this.btnOk.FlatAppearance.BorderSize = 0;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.FlatAppearance.BorderSize = 0;
			// 
			// panelContainer
			// 
			this.panelContainer.Size = new System.Drawing.Size(478, 396);
			// 
			// lblTitle
			// 
			this.lblTitle.Size = new System.Drawing.Size(57, 14);
			// 
			// tabClients
			// 
			this.tabClients.BackColor = System.Drawing.Color.White;
			this.tabClients.Controls.Add(this.label5);
			this.tabClients.Controls.Add(this.label6);
			this.tabClients.Controls.Add(this.label7);
			this.tabClients.Controls.Add(this.btnRemoveClients);
			this.tabClients.Controls.Add(this.btnAddClients);
			this.tabClients.Controls.Add(this.lstSelectedClients);
			this.tabClients.Controls.Add(this.lstDetectedClients);
			this.tabClients.Location = new System.Drawing.Point(4, 25);
			this.tabClients.Name = "tabClients";
			this.tabClients.Size = new System.Drawing.Size(464, 358);
			this.tabClients.TabIndex = 0;
			this.tabClients.Text = "~128";
			// 
			// label5
			// 
			this.label5.BackColor = System.Drawing.Color.Transparent;
			this.label5.DrawBorder = false;
			this.label5.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label5.FontType = PreciseLabel.LabelType.SMALL_BLUE;
			this.label5.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(78)), ((System.Byte)(105)), ((System.Byte)(152)));
			this.label5.Location = new System.Drawing.Point(245, 44);
			this.label5.Name = "label5";
			this.label5.ShowFocus = true;
			this.label5.Size = new System.Drawing.Size(196, 13);
			this.label5.TabIndex = 32;
			this.label5.TabStop = false;
			this.label5.Text = "~SP1002";
			// 
			// label6
			// 
			this.label6.BackColor = System.Drawing.Color.Transparent;
			this.label6.DrawBorder = false;
			this.label6.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label6.FontType = PreciseLabel.LabelType.SMALL_BLUE;
			this.label6.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(78)), ((System.Byte)(105)), ((System.Byte)(152)));
			this.label6.Location = new System.Drawing.Point(19, 44);
			this.label6.Name = "label6";
			this.label6.ShowFocus = true;
			this.label6.Size = new System.Drawing.Size(192, 13);
			this.label6.TabIndex = 31;
			this.label6.TabStop = false;
			this.label6.Text = "~SP1001";
			// 
			// label7
			// 
			this.label7.BackColor = System.Drawing.Color.Transparent;
			this.label7.DrawBorder = false;
			this.label7.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label7.FontType = PreciseLabel.LabelType.SMALL_BLUE;
			this.label7.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(78)), ((System.Byte)(105)), ((System.Byte)(152)));
			this.label7.Location = new System.Drawing.Point(19, 19);
			this.label7.Name = "label7";
			this.label7.ShowFocus = true;
			this.label7.Size = new System.Drawing.Size(426, 15);
			this.label7.TabIndex = 30;
			this.label7.TabStop = false;
			this.label7.Text = "~SP1000";
			// 
			// btnRemoveClients
			// 
			this.btnRemoveClients.AllowResize = true;
			this.btnRemoveClients.BackColor = System.Drawing.Color.Transparent;
			this.btnRemoveClients.BackgroundImage = ((System.Drawing.Image)(res.GetObject("btnRemoveClients.BackgroundImage")));
			this.btnRemoveClients.FlatAppearance.BorderSize = 0;
			this.btnRemoveClients.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnRemoveClients.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.btnRemoveClients.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(90)), ((System.Byte)(99)), ((System.Byte)(160)));
			this.btnRemoveClients.Location = new System.Drawing.Point(224, 200);
			this.btnRemoveClients.Name = "btnRemoveClients";
			this.btnRemoveClients.Size = new System.Drawing.Size(18, 18);
			this.btnRemoveClients.TabIndex = 17;
			this.btnRemoveClients.Text = "<";
			this.btnRemoveClients.UseVisualStyleBackColor = false;
			this.btnRemoveClients.Click += new System.EventHandler(this.btnRemoveClients_Click);
			// 
			// btnAddClients
			// 
			this.btnAddClients.AllowResize = true;
			this.btnAddClients.BackColor = System.Drawing.Color.Transparent;
			this.btnAddClients.BackgroundImage = ((System.Drawing.Image)(res.GetObject("btnAddClients.BackgroundImage")));
			this.btnAddClients.FlatAppearance.BorderSize = 0;
			this.btnAddClients.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnAddClients.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.btnAddClients.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(90)), ((System.Byte)(99)), ((System.Byte)(160)));
			this.btnAddClients.Location = new System.Drawing.Point(224, 159);
			this.btnAddClients.Name = "btnAddClients";
			this.btnAddClients.Size = new System.Drawing.Size(18, 18);
			this.btnAddClients.TabIndex = 16;
			this.btnAddClients.Text = ">";
			this.btnAddClients.UseVisualStyleBackColor = false;
			this.btnAddClients.Click += new System.EventHandler(this.btnAddClients_Click);
			// 
			// lstSelectedClients
			// 
			this.lstSelectedClients.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
			this.lstSelectedClients.GridLines = true;
			this.lstSelectedClients.HideSelection = false;
			this.lstSelectedClients.Location = new System.Drawing.Point(245, 69);
			this.lstSelectedClients.Name = "lstSelectedClients";
			this.lstSelectedClients.Size = new System.Drawing.Size(200, 270);
			this.lstSelectedClients.TabIndex = 19;
			this.lstSelectedClients.UseCompatibleStateImageBehavior = false;
			this.lstSelectedClients.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Number";
			this.columnHeader1.Width = 121;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Language";
			this.columnHeader2.Width = 75;
			// 
			// lstDetectedClients
			// 
			this.lstDetectedClients.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader4,
            this.columnHeader5});
			this.lstDetectedClients.GridLines = true;
			this.lstDetectedClients.HideSelection = false;
			this.lstDetectedClients.Location = new System.Drawing.Point(19, 69);
			this.lstDetectedClients.Name = "lstDetectedClients";
			this.lstDetectedClients.Size = new System.Drawing.Size(200, 270);
			this.lstDetectedClients.TabIndex = 18;
			this.lstDetectedClients.UseCompatibleStateImageBehavior = false;
			this.lstDetectedClients.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Number";
			this.columnHeader4.Width = 121;
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "Language";
			this.columnHeader5.Width = 75;
			// 
			// dlgAdvanced
			// 
			this.ClientSize = new System.Drawing.Size(480, 509);
			this.Name = "dlgAdvanced";
			this.Text = "~Advanced";
			this.Load += new System.EventHandler(this.frmSapAdvancedDlg_Load);
			this.AdvancedTab.ResumeLayout(false);
			this.panelContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.tabClients.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// After translating the controls, the constructor hooks the focal-server change to a
		/// clients fetch, and the arrow buttons switch from text to images.
		/// </summary>
		public dlgAdvanced(clsBaseApptierWizard Wizard) : base(GeneralTab.GeneralTabMode.ALL, Wizard)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			m_wizard = Wizard;
			clsResource.TranslateControls(this.Controls);
			this.Text = clsResource.GetRes("117Title");

			this.getGeneralTab().addFocalChangedEvent(new System.EventHandler(this.cmbFocalServer_SelectedIndexChanged));
			
			btnAddClients.Text = "";
			btnRemoveClients.Text = "";
			btnAddClients.SetImagePrefix("right_");
			btnRemoveClients.SetImagePrefix("left_");

		}
		private void FillElements()
		{
			if(this.strAdvancedResponse == null || strAdvancedResponse == "")
				return ;	
			
			XmlDocument document = new XmlDocument();
			document.LoadXml(this.strAdvancedResponse);

			//Fill General ////////////////////////////////////////////////
			this.getGeneralTab().Fill(document);
			// Runs after Fill, so the clients tab follows whatever focal server was loaded.
			tabEnabled();
		}

		private void frmSapAdvancedDlg_Load(object sender, System.EventArgs e)
		{
			this.initHelpParams(m_wizard.strSrcFilesPath,"SP_advanced");
			FillElements();
		}
		private bool ItemExistInList(object objToFind,ListBox.ObjectCollection lstColl)
		{
			for (int i=0;i<lstColl.Count;i++)
			{
				if (objToFind.Equals(lstColl[i])) 
					return true;
			}
			return false;
		}
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// An invalid current tab stops the request; the OK button's DialogResult is None, so
			// the dialog stays open.
			if (!base.isScreenValid(AdvancedTab.SelectedTab.Name))
				return ;
			
			// The progress display is turned off again in SetAdvancedOK_CBF when the reply
			// arrives.
			DisplayCommunicationInProgress(true);
			SetupRequest request = new SetupRequest("apptier-set-advanced");
			request.SetPopup(SetupRequest.PopupType.OK);
			request.AddParameterComplex(CLIENTS,this.SelectedClients());
			getGeneralTab().UpdateSetRequest(request);
			m_wizard.ProgressRequest.SendProgressRequest(request.GetData(),true,new com.precise.shared.clsRequest.clsRequest.RequestCallback(SetAdvancedOK_CBF),m_wizard.SessionID,"",this);
		}
		
		private string SelectedClients()
		{
			string ret = "";
			string tmp;
			XmlNode tmpNode;
			foreach (Object obj in lstSelectedClients.Items)
			{
				ListViewItem temp = (ListViewItem)obj;
				tmp = "<parameter number='%number%' lang='%lang%' />";
				tmpNode = (XmlNode)temp.Tag;

				tmp = tmp.Replace("%number%",temp.SubItems[0].Text);
				tmp = tmp.Replace("%lang%",temp.SubItems[1].Text);
				ret += tmp;
			}
			return ret;
		}
		private void tabEnabled()
		{
			bool enable = !getGeneralTab().isFocalServerEmpty();
			// The clients tab stays disabled while no focal server is chosen, because the client
			// lists come from that server.
			tabClients.Enabled = enable;
		}

		private void SetAdvancedOK_CBF(string strResponse)
		{
			DisplayCommunicationInProgress(false);
			clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);
   
			// Any other response state leaves the dialog open so the user can retry.
			if (state == clsProgressRequest.ResponseState.RESPONSE_OK)
			{
				this.DialogResult = DialogResult.OK;
				this.Close();

			}
		}


		private void btnAddClients_Click(object sender, System.EventArgs e)
		{
			ListView.SelectedListViewItemCollection selected = this.lstDetectedClients.SelectedItems;
			foreach (ListViewItem currentItem in selected)
			{
				// Each item is removed before it is added, because a ListViewItem can belong to
				// only one ListView at a time.
				lstDetectedClients.Items.Remove(currentItem);
				this.lstSelectedClients.Items.Add(currentItem);
			}
		}

		private void btnRemoveClients_Click(object sender, System.EventArgs e)
		{
			ListView.SelectedListViewItemCollection selected = this.lstSelectedClients.SelectedItems;
			foreach (ListViewItem currentItem in selected)
			{
				lstSelectedClients.Items.Remove(currentItem);
				this.lstDetectedClients.Items.Add(currentItem);
			}
		}

		private void AdvancedTab_Deselecting(object sender, System.Windows.Forms.TabControlCancelEventArgs e)
		{
			// Keeps the user on a tab whose input fails validation.
			if (!base.isScreenValid(e.TabPage.Name))
				e.Cancel = true;
		}

		private void cmbFocalServer_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The request carries the general tab's current values and asks for the clients field
			// in the reply.
			SetupRequest request = new SetupRequest("apptier-set-clients-servers-adv");
			getGeneralTab().UpdateSetRequest(request);
			request.AddRequiredField(CLIENTS);
			DisplayCommunicationInProgress(true);
			m_wizard.ProgressRequest.SendProgressRequest(request.GetData(),true,new com.precise.shared.clsRequest.clsRequest.RequestCallback(fillClientsServersList),m_wizard.SessionID,"",this);
		}
		private void fillClientsServersList(string strResponse)
		{
			DisplayCommunicationInProgress(false);
			clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(strResponse);
			if (state != clsProgressRequest.ResponseState.RESPONSE_OK) return;

			XmlDocument xml = new XmlDocument();
			xml.LoadXml(strResponse);
			XmlDocument clientsDoc = xml;
			
			// Both lists are filled from the same clients element using the number and lang
			// attributes, with a different list type for each.
			clsBaseApptierWizard.Fill(clientsDoc,this.lstDetectedClients,CLIENTS,clsBaseApptierWizard.ListType.LIST_VIEW,"number","lang");
			clsBaseApptierWizard.Fill(clientsDoc,this.lstSelectedClients,CLIENTS,clsBaseApptierWizard.ListType.LIST_INDEX,"number","lang");
			tabEnabled();
		}
	}
}

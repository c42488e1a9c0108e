/*
 * Modal dialog that collects a web root folder and two checkbox options, lets the user browse a
 * remote file system for the folder, and exposes the choices through read-only properties after it
 * closes. Values are copied from the controls only when the add button is pressed. Callers should
 * therefore check that GetStatus is "ok" before using GetPath, GetSubFolder or GetBackup, which
 * otherwise keep their empty or false defaults.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using com.precise.shared.resource;
using com.precise.shared.progressRequest;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.BaseControls;
using com.precise.shared.I3BrowserDialog;
using com.precise.shared.apptierBase;
using com.precise.shared.I3BaseApptierWizard;

namespace com.precise.apptiers.web
{
	/// <summary>
	/// Summary description for dlgAddWebInst.
	/// </summary>

	public class dlgAddWebInst : APM_BaseDialog
	{
		private string strSessionID;
		private clsProgressRequest progReq;
		private clsBaseApptierWizard m_wizard;

		private string m_strRoot = "";
		private bool m_blnSubFolder = false;
		private bool m_blnBackup = false;
		/// <summary>
		/// Stays "close" unless btnOk_Click runs, so it is the only sign that the other results
		/// were filled in.
		/// </summary>
		private string m_strStatus = "close";
		private string m_strServer = "";
		private string m_strConnection = "";
		private PreciseLabel label5;
		private PreciseCheckbox chkSubFolder;
		private PreciseButton btnBrowseWebRoot;
		private PreciseTextBox txtWebRoot;
		private PreciseLabel lbl2622;
		private PreciseCheckbox chkBackup;
		private System.ComponentModel.IContainer components = null;

		public dlgAddWebInst(string sessionId, clsProgressRequest progressReq, clsBaseApptierWizard Wizard,
							string strServer, string strConnection)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            clsResource.TranslateControls(this.Controls);
            this.Text = clsResource.GetRes("WWAddWebInst");
			lblTitle.Text = clsResource.GetRes("WWAddWebInstTitle");

			txtWebRoot.Text = "";
			m_strServer = strServer;
			m_strConnection = strConnection;

			strSessionID = sessionId;
			progReq = progressReq;
			m_wizard = Wizard;
			// A manual start position lets the Location computed on the next line take effect
			// instead of a default placement.
			StartPosition = FormStartPosition.Manual;

			this.Location = Locator.Center(Wizard, this);
		}

		public bool GetSubFolder
		{
			get { return m_blnSubFolder; }
		}

		public bool GetBackup
		{
			get { return m_blnBackup; }
		}

		public string GetStatus
		{
			get { return m_strStatus; }
		}

		public string GetPath
		{
			get { return m_strRoot; }
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			m_strRoot = txtWebRoot.Text;
			m_blnBackup = chkBackup.Checked;
			m_blnSubFolder = chkSubFolder.Checked;

			m_strStatus = "ok";
			this.Close();
		}

		private void btnBrowseWebRoot_Click(object sender, System.EventArgs e)
		{
			BrowserDialog brw = new BrowserDialog(m_wizard);
			// A proxy id is fetched on each browse. The browser opens at whatever is typed in
			// txtWebRoot, and once it closes its Result replaces the text box content.
			int proxyID = BaseAppTierWizard.getProxyId(progReq, strSessionID, m_wizard);
			brw.ConnectToBA(proxyID, m_strServer, m_strConnection, txtWebRoot.Text, false, "");
			brw.ShowDialog();
			txtWebRoot.Text = brw.Result;
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(dlgAddWebInst));
            this.label5 = new com.precise.shared.BaseControls.PreciseLabel();
            this.chkSubFolder = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.btnBrowseWebRoot = new com.precise.shared.BaseControls.PreciseButton();
            this.txtWebRoot = new com.precise.shared.BaseControls.PreciseTextBox();
            this.lbl2622 = new com.precise.shared.BaseControls.PreciseLabel();
            this.chkBackup = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.Location = new System.Drawing.Point(389, 222);
            this.btnCancel.Text = "~CLOSE";
            // 
            // btnOk
            // 
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.Location = new System.Drawing.Point(290, 222);
            this.btnOk.Text = "~ADD";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.FlatAppearance.BorderSize = 0;
            this.btnHelp.Location = new System.Drawing.Point(19, 222);
            this.btnHelp.Visible = false;
            // 
            // panelContainer
            // 
            this.panelContainer.Controls.Add(this.chkBackup);
            this.panelContainer.Controls.Add(this.chkSubFolder);
            this.panelContainer.Controls.Add(this.btnBrowseWebRoot);
            this.panelContainer.Controls.Add(this.txtWebRoot);
            this.panelContainer.Controls.Add(this.lbl2622);
            this.panelContainer.Controls.Add(this.label5);
            this.panelContainer.Size = new System.Drawing.Size(478, 151);
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new System.Drawing.Size(69, 14);
            // 
            // pbxGrayLine
            // 
            this.pbxGrayLine.Location = new System.Drawing.Point(0, 202);
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.DoGotFocus = false;
            this.label5.DrawBorder = false;
            this.label5.EnableChangeColor = false;
            this.label5.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label5.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label5.Location = new System.Drawing.Point(19, 19);
            this.label5.Name = "label5";
            this.label5.ShowFocus = true;
            this.label5.Size = new System.Drawing.Size(440, 13);
            this.label5.TabIndex = 31;
            this.label5.TabStop = false;
            this.label5.Text = "~WebInstrumantationTitle";         
            // 
            // chkSubFolder
            // 
            this.chkSubFolder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkSubFolder.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkSubFolder.Location = new System.Drawing.Point(19, 69);
            this.chkSubFolder.Name = "chkSubFolder";
            this.chkSubFolder.Size = new System.Drawing.Size(183, 18);
            this.chkSubFolder.TabIndex = 3;
            this.chkSubFolder.Text = "~WebAddInstrumantation";
            // 
            // btnBrowseWebRoot
            // 
            this.btnBrowseWebRoot.AllowResize = true;
            this.btnBrowseWebRoot.BackColor = System.Drawing.Color.Transparent;
            this.btnBrowseWebRoot.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnBrowseWebRoot.BackgroundImage")));
            this.btnBrowseWebRoot.FlatAppearance.BorderSize = 0;
            this.btnBrowseWebRoot.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBrowseWebRoot.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnBrowseWebRoot.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnBrowseWebRoot.Location = new System.Drawing.Point(435, 43);
            this.btnBrowseWebRoot.Name = "btnBrowseWebRoot";
            this.btnBrowseWebRoot.Size = new System.Drawing.Size(24, 18);
            this.btnBrowseWebRoot.TabIndex = 2;
            this.btnBrowseWebRoot.Text = "...";
            this.btnBrowseWebRoot.UseVisualStyleBackColor = false;
            this.btnBrowseWebRoot.Click += new System.EventHandler(this.btnBrowseWebRoot_Click);
            // 
            // txtWebRoot
            // 
            this.txtWebRoot.BackColor = System.Drawing.Color.White;
            this.txtWebRoot.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtWebRoot.DoGotFocus = false;
            this.txtWebRoot.DrawBorder = true;
            this.txtWebRoot.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtWebRoot.ForeColor = System.Drawing.Color.White;
            this.txtWebRoot.Location = new System.Drawing.Point(200, 44);
            this.txtWebRoot.MaxLength = 32767;
            this.txtWebRoot.Name = "txtWebRoot";
            this.txtWebRoot.PasswordChar = '\0';
            this.txtWebRoot.SelectionLength = 0;
            this.txtWebRoot.SelectionStart = 0;
            this.txtWebRoot.Size = new System.Drawing.Size(227, 18);
            this.txtWebRoot.TabIndex = 1;
            // 
            // lbl2622
            // 
            this.lbl2622.BackColor = System.Drawing.Color.Transparent;
            this.lbl2622.DoGotFocus = false;
            this.lbl2622.DrawBorder = false;
            this.lbl2622.EnableChangeColor = false;
            this.lbl2622.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl2622.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl2622.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl2622.Location = new System.Drawing.Point(19, 44);
            this.lbl2622.Name = "lbl2622";
            this.lbl2622.ShowFocus = true;
            this.lbl2622.Size = new System.Drawing.Size(163, 17);
            this.lbl2622.TabIndex = 49;
            this.lbl2622.TabStop = false;
            this.lbl2622.Text = "~WebInstrumantationFolder";
            // 
            // chkBackup
            // 
            this.chkBackup.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkBackup.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkBackup.Location = new System.Drawing.Point(19, 94);
            this.chkBackup.Name = "chkBackup";
            this.chkBackup.Size = new System.Drawing.Size(211, 18);
            this.chkBackup.TabIndex = 4;
            this.chkBackup.Text = "~WebAddInstrumantationSave";            
            // 
            // dlgAddWebInst
            // 
            this.ClientSize = new System.Drawing.Size(480, 262);
            this.Name = "dlgAddWebInst";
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

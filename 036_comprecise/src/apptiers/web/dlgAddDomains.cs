/*
 * Shows a dialog that collects one web binding: either all IP addresses or one specific IP, plus a
 * port, a host header and an SSL flag. The caller passes a mode. When the mode is "edit", Load
 * copies the values already set through the Get* properties into the controls, so those properties
 * must be set before the form loads. On OK, the validator checks the IP and port boxes. If they
 * pass, the entered values go back into the properties, the status becomes "ok" and the form
 * closes with DialogResult.OK.
 */
#region Using
using System;
using System.Windows.Forms;

using com.precise.shared.i3WizardFramework;
using com.precise.shared.BaseControls;
using com.precise.shared.resource;
using com.precise.shared;
#endregion //Using
namespace com.precise.apptiers.web
{
	public class dlgAddDomains : com.precise.shared.i3WizardFramework.APM_BaseDialog
	{
		private PreciseValidation m_validation;		
		private PreciseCheckbox chkSpecificSSL;
		private PreciseTextBox txtSpecificHostHeader;
		private PreciseLabel label7;
		private PreciseLabel label6;
		private PreciseLabel label5;
		private PreciseRadio optSpecificIP;
		private PreciseRadio optAllIP;
		private PreciseTextBox txtIP;
		private PreciseTextBox txtSpecificPort;

		private string m_strIP = "";
		private string m_strPort = "";
		private string m_strHost = "";
		private bool m_blnSSL = false;
		/// <summary>
		/// Stays "close" unless btnOk_Click succeeds, so callers can read it to tell OK from a
		/// cancel.
		/// </summary>
		private string m_strStatus = "close";
		private string m_strMode = "";
		private bool bSelectPort = true;

        public string GetIP
		{
			set { m_strIP = value; }
			get { return m_strIP; }
		}
		public string GetPort
		{
			set { m_strPort = value; }
			get { return m_strPort; }
		}
		public string GetStatus
		{
			set { m_strStatus = value; }
			get { return m_strStatus; }
		}
		public string GetHost
		{
			set { m_strHost = value; }
			get { return m_strHost; }
		}
		public bool GetSSL
		{
			set { m_blnSSL = value; }
			get { return m_blnSSL; }
		}
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		public dlgAddDomains(string strMode, Control owner)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Accepts 1 to 65535 with no leading zeros. For example, 65535 matches the first
			// branch, while 65536, 0 and 080 all fail.
			txtSpecificPort.SetMaskRegularExpression(@"^(6553[0-5]|655[0-2]\d|65[0-4]\d\d|6[0-4]\d{3}|[1-5]\d{4}|[1-9]\d{0,3}|1)$");
			txtIP.SetIp();
			//translate the controls
			clsResource.TranslateControls(this.Controls);
			this.Text = clsResource.GetRes("WWAddDomains"); //Domains		
			optAllIP.Checked = true;
			// Because optAllIP was checked just above, the IP box starts disabled.
			txtIP.Enabled = optSpecificIP.Checked;
			// Initialize the validator
			m_validation = new PreciseValidation();
			m_strMode = strMode;
            m_validation.SetControl(txtIP);
            m_validation.SetControl(txtSpecificPort);

            //Set location with respect to the owner form.
            this.StartPosition = FormStartPosition.Manual;
            this.Location = Locator.Center(owner, this);

		}

		private void optSpecificIP_CheckedChanged(object sender, System.EventArgs e)
		{
			txtIP.Enabled = optSpecificIP.Checked;
		}
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			//Validation is wrong so quit event
			if (!(IsScreenValid()))
			{
				return;
			}
			// "ALL" is the value stored when no single IP is chosen, and SetEditData checks for
			// the same value when it loads data.
			m_strIP = (optAllIP.Checked ? "ALL" : txtIP.Text);
			m_strPort = txtSpecificPort.Text;
			m_strHost = txtSpecificHostHeader.Text;
			m_blnSSL = chkSpecificSSL.Checked;
			m_strStatus = "ok";
			// The designer sets btnOk's DialogResult to None, so the form closes only here, after
			// validation has passed.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		private bool IsScreenValid()
		{
			return(m_validation.Validate());
		}

		private void optAllIP_CheckedChanged(object sender, System.EventArgs e)
		{
			txtIP.Enabled = optSpecificIP.Checked;
		}

		private void txtSpecificPort_Enter(object sender, System.EventArgs e)
		{
			txtSpecificPort.Focus();
			txtSpecificPort.SelectAll();
		}

		/// <summary>
		/// Only the first mouse-down after the field gains focus selects all of its text; later
		/// clicks place the caret normally until Leave resets the flag.
		/// </summary>
		private void txtSpecificPort_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(bSelectPort)
			{
				bSelectPort = false;
				txtSpecificPort.Focus();
				txtSpecificPort.SelectAll();
			}
			
		}

		private void txtSpecificPort_Leave(object sender, System.EventArgs e)
		{
			bSelectPort = true;
		}

		public void SetEditData()
		{
			if(m_strIP == "ALL")
			{
				optAllIP.Checked = true;
			}
			else
			{
				optSpecificIP.Checked = true;
				txtIP.Text = m_strIP;
			}
			txtSpecificPort.Text = m_strPort;
			txtSpecificHostHeader.Text = m_strHost;
			chkSpecificSSL.Checked = m_blnSSL;
		}

		private void dlgAddDomains_Load(object sender, System.EventArgs e)
		{
			// The comparison is case-sensitive, so any mode other than exactly "edit" leaves the
			// defaults from the constructor.
			if(m_strMode == "edit")
			{
				SetEditData();
			}

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkSpecificSSL = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.txtSpecificHostHeader = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label7 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label6 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label5 = new com.precise.shared.BaseControls.PreciseLabel();
            this.optSpecificIP = new com.precise.shared.BaseControls.PreciseRadio();
            this.optAllIP = new com.precise.shared.BaseControls.PreciseRadio();
            this.txtIP = new com.precise.shared.BaseControls.PreciseTextBox();
            this.txtSpecificPort = new com.precise.shared.BaseControls.PreciseTextBox();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.Location = new System.Drawing.Point(389, 321);
            this.btnCancel.Text = "~CLOSE";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.Location = new System.Drawing.Point(290, 321);
            this.btnOk.Text = "~ADD";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.FlatAppearance.BorderSize = 0;
            this.btnHelp.Location = new System.Drawing.Point(19, 321);
            this.btnHelp.Visible = false;
            // 
            // panelContainer
            // 
            this.panelContainer.Controls.Add(this.txtSpecificPort);
            this.panelContainer.Controls.Add(this.txtIP);
            this.panelContainer.Controls.Add(this.chkSpecificSSL);
            this.panelContainer.Controls.Add(this.txtSpecificHostHeader);
            this.panelContainer.Controls.Add(this.label7);
            this.panelContainer.Controls.Add(this.label6);
            this.panelContainer.Controls.Add(this.label5);
            this.panelContainer.Controls.Add(this.optSpecificIP);
            this.panelContainer.Controls.Add(this.optAllIP);
            this.panelContainer.Size = new System.Drawing.Size(478, 236);
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new System.Drawing.Size(0, 15);
            this.lblTitle.Text = "";
            // 
            // pbxGrayLine
            // 
            this.pbxGrayLine.Location = new System.Drawing.Point(0, 301);
            // 
            // chkSpecificSSL
            // 
            this.chkSpecificSSL.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkSpecificSSL.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkSpecificSSL.Location = new System.Drawing.Point(19, 191);
            this.chkSpecificSSL.Name = "chkSpecificSSL";
            this.chkSpecificSSL.Size = new System.Drawing.Size(143, 18);
            this.chkSpecificSSL.TabIndex = 6;
            this.chkSpecificSSL.Text = "~2935_DomainsC";
            // 
            // txtSpecificHostHeader
            // 
            this.txtSpecificHostHeader.BackColor = System.Drawing.Color.White;
            this.txtSpecificHostHeader.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtSpecificHostHeader.DoGotFocus = false;
            this.txtSpecificHostHeader.DrawBorder = true;
            this.txtSpecificHostHeader.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtSpecificHostHeader.ForeColor = System.Drawing.Color.White;
            this.txtSpecificHostHeader.Location = new System.Drawing.Point(200, 166);
            this.txtSpecificHostHeader.MaxLength = 32767;
            this.txtSpecificHostHeader.Name = "txtSpecificHostHeader";
            this.txtSpecificHostHeader.PasswordChar = '\0';
            this.txtSpecificHostHeader.SelectionLength = 0;
            this.txtSpecificHostHeader.SelectionStart = 0;
            this.txtSpecificHostHeader.Size = new System.Drawing.Size(256, 18);
            this.txtSpecificHostHeader.TabIndex = 5;
            // 
            // label7
            // 
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.DoGotFocus = false;
            this.label7.DrawBorder = false;
            this.label7.EnableChangeColor = false;
            this.label7.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label7.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label7.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
            this.label7.Location = new System.Drawing.Point(19, 166);
            this.label7.Name = "label7";
            this.label7.ShowFocus = true;
            this.label7.Size = new System.Drawing.Size(175, 14);
            this.label7.TabIndex = 32;
            this.label7.TabStop = false;
            this.label7.Text = "~2934_DomainsC";
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.DoGotFocus = false;
            this.label6.DrawBorder = false;
            this.label6.EnableChangeColor = false;
            this.label6.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label6.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label6.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
            this.label6.Location = new System.Drawing.Point(19, 141);
            this.label6.Name = "label6";
            this.label6.ShowFocus = true;
            this.label6.Size = new System.Drawing.Size(178, 14);
            this.label6.TabIndex = 30;
            this.label6.TabStop = false;
            this.label6.Text = "~2933_DomainsC";
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.DoGotFocus = false;
            this.label5.DrawBorder = false;
            this.label5.EnableChangeColor = false;
            this.label5.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label5.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(78)), ((System.Byte)(105)), ((System.Byte)(152)));
            this.label5.Location = new System.Drawing.Point(19, 19);
            this.label5.Name = "label5";
            this.label5.ShowFocus = true;
            this.label5.Size = new System.Drawing.Size(437, 13);
            this.label5.TabIndex = 31;
            this.label5.TabStop = false;
            this.label5.Text = "~2936_Domains";
            // 
            // optSpecificIP
            // 
            this.optSpecificIP.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.optSpecificIP.Location = new System.Drawing.Point(19, 69);
            this.optSpecificIP.Name = "optSpecificIP";
            this.optSpecificIP.Size = new System.Drawing.Size(216, 18);
            this.optSpecificIP.TabIndex = 2;
            this.optSpecificIP.Text = "~2932_Domains_RadioSpecific";
            this.optSpecificIP.CheckedChanged += new System.EventHandler(this.optSpecificIP_CheckedChanged);
            // 
            // optAllIP
            // 
            this.optAllIP.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.optAllIP.Location = new System.Drawing.Point(19, 44);
            this.optAllIP.Name = "optAllIP";
            this.optAllIP.Size = new System.Drawing.Size(187, 18);
            this.optAllIP.TabIndex = 1;
            this.optAllIP.Text = "~2932_Domains_RadioAll";
            this.optAllIP.CheckedChanged += new System.EventHandler(this.optAllIP_CheckedChanged);
            // 
            // txtIP
            // 
            this.txtIP.BackColor = System.Drawing.Color.White;
            this.txtIP.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtIP.DoGotFocus = false;
            this.txtIP.DrawBorder = true;
            this.txtIP.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtIP.ForeColor = System.Drawing.Color.White;
            this.txtIP.Location = new System.Drawing.Point(200, 69);
            this.txtIP.MaxLength = 32767;
            this.txtIP.Name = "txtIP";
            this.txtIP.PasswordChar = '\0';
            this.txtIP.SelectionLength = 0;
            this.txtIP.SelectionStart = 0;
            this.txtIP.Size = new System.Drawing.Size(256, 18);
            this.txtIP.TabIndex = 3;
            // 
            // txtSpecificPort
            // 
            this.txtSpecificPort.BackColor = System.Drawing.Color.White;
            this.txtSpecificPort.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtSpecificPort.DoGotFocus = false;
            this.txtSpecificPort.DrawBorder = true;
            this.txtSpecificPort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtSpecificPort.ForeColor = System.Drawing.Color.White;
            this.txtSpecificPort.Location = new System.Drawing.Point(200, 141);
            this.txtSpecificPort.MaxLength = 5;
            this.txtSpecificPort.Name = "txtSpecificPort";
            this.txtSpecificPort.PasswordChar = '\0';
            this.txtSpecificPort.SelectionLength = 0;
            this.txtSpecificPort.SelectionStart = 0;
            this.txtSpecificPort.Size = new System.Drawing.Size(256, 18);
            this.txtSpecificPort.TabIndex = 4;
            // 
            // dlgAddDomains
            // 
            this.ClientSize = new System.Drawing.Size(480, 361);
            this.DialogDescription = "";
            this.Name = "dlgAddDomains";
            this.Text = "~WWAddDomains";
            this.Load += new System.EventHandler(this.dlgAddDomains_Load);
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

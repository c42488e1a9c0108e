namespace com.precise.apptiers.oracle
{
    partial class StepOracleProperties
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
			System.ComponentModel.ComponentResourceManager res = new System.ComponentModel.ComponentResourceManager(typeof(StepOracleProperties));
			this.cmbServers = new com.precise.shared.BaseControls.PreciseCombo();
			this.cmbVersions = new com.precise.shared.BaseControls.PreciseCombo();
			this.cmbSID = new com.precise.shared.BaseControls.PreciseCombo();
			this.txtUser = new com.precise.shared.BaseControls.PreciseTextBox();
			this.cmbConnectAs = new com.precise.shared.BaseControls.PreciseCombo();
			this.txtPassword = new com.precise.shared.BaseControls.PreciseTextBox();
			this.lbl2622 = new com.precise.shared.BaseControls.PreciseLabel();
			this.lbl2626 = new com.precise.shared.BaseControls.PreciseLabel();
			this.lbl2625 = new com.precise.shared.BaseControls.PreciseLabel();
			this.lbl2624 = new com.precise.shared.BaseControls.PreciseLabel();
			this.lbl2623 = new com.precise.shared.BaseControls.PreciseLabel();
			this.lblDbaDesc = new com.precise.shared.BaseControls.PreciseLabel();
			this.lbl2628 = new com.precise.shared.BaseControls.PreciseLabel();
			this.lbl2629 = new com.precise.shared.BaseControls.PreciseLabel();
			this.lbl2631 = new com.precise.shared.BaseControls.PreciseLabel();
			this.txtHomeDir = new com.precise.shared.BaseControls.PreciseTextBox();
			this.btnBrowseOracleHome = new com.precise.shared.BaseControls.PreciseButton();
			this.cmbPort = new com.precise.shared.BaseControls.PreciseCombo();
			this.btnAdd = new com.precise.shared.BaseControls.PreciseButton();
			this.SuspendLayout();
			this.LblTextDesc.Location = new System.Drawing.Point(20, 0);
			this.LblTextDesc.Visible = false;
			// 
			// cmbServers
			// 
			this.cmbServers.BackColor = System.Drawing.Color.Transparent;
			this.cmbServers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbServers.Location = new System.Drawing.Point(300, 19);
			this.cmbServers.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.cmbServers.Name = "cmbServers";
			this.cmbServers.SelectedIndex = -1;
			this.cmbServers.Size = new System.Drawing.Size(237, 18);
			this.cmbServers.TabIndex = 1;
			this.cmbServers.Value = "";
			this.cmbServers.SelectedIndexChanged += new System.EventHandler(this.cmbServers_SelectedIndexChanged);
			// 
			// cmbVersions
			// 
			this.cmbVersions.BackColor = System.Drawing.Color.Transparent;
			this.cmbVersions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbVersions.Location = new System.Drawing.Point(300, 94);
			this.cmbVersions.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.cmbVersions.Name = "cmbVersions";
			this.cmbVersions.SelectedIndex = -1;
			this.cmbVersions.Size = new System.Drawing.Size(325, 18);
			this.cmbVersions.TabIndex = 6;
			this.cmbVersions.Value = "";
			// 
			// cmbSID
			// 
			this.cmbSID.BackColor = System.Drawing.Color.Transparent;
			this.cmbSID.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
			this.cmbSID.Location = new System.Drawing.Point(300, 44);
			this.cmbSID.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.cmbSID.Name = "cmbSID";
			this.cmbSID.SelectedIndex = -1;
			this.cmbSID.Size = new System.Drawing.Size(325, 18);
			this.cmbSID.TabIndex = 3;
			this.cmbSID.Value = "";
			this.cmbSID.SelectedIndexChanged += new System.EventHandler(this.cmbSID_SelectedIndexChanged);
			// 
			// txtUser
			// 
			this.txtUser.BackColor = System.Drawing.Color.White;
			this.txtUser.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.txtUser.DrawBorder = true;
			this.txtUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.txtUser.ForeColor = System.Drawing.Color.White;
			this.txtUser.Location = new System.Drawing.Point(300, 228);
			this.txtUser.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.txtUser.MaxLength = 30;
			this.txtUser.Name = "txtUser";
			this.txtUser.PasswordChar = '\0';
			this.txtUser.SelectionLength = 0;
			this.txtUser.SelectionStart = 0;
			this.txtUser.Size = new System.Drawing.Size(325, 18);
			this.txtUser.TabIndex = 8;
			// 
			// cmbConnectAs
			// 
			this.cmbConnectAs.BackColor = System.Drawing.Color.Transparent;
			this.cmbConnectAs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
			this.cmbConnectAs.Location = new System.Drawing.Point(300, 277);
			this.cmbConnectAs.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.cmbConnectAs.Name = "cmbConnectAs";
			this.cmbConnectAs.SelectedIndex = -1;
			this.cmbConnectAs.Size = new System.Drawing.Size(325, 18);
			this.cmbConnectAs.TabIndex = 10;
			this.cmbConnectAs.Value = "";
			this.cmbConnectAs.SelectedIndexChanged += new System.EventHandler(this.cmbConnectAs_SelectedIndexChanged);
			// 
			// txtPassword
			// 
			this.txtPassword.BackColor = System.Drawing.Color.White;
			this.txtPassword.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.txtPassword.DrawBorder = true;
			this.txtPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.txtPassword.ForeColor = System.Drawing.Color.White;
			this.txtPassword.Location = new System.Drawing.Point(300, 252);
			this.txtPassword.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.txtPassword.MaxLength = 30;
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.SelectionLength = 0;
			this.txtPassword.SelectionStart = 0;
			this.txtPassword.Size = new System.Drawing.Size(325, 18);
			this.txtPassword.TabIndex = 9;
			// 
			// lbl2622
			// 
			this.lbl2622.BackColor = System.Drawing.Color.Transparent;
			this.lbl2622.DrawBorder = false;
			this.lbl2622.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lbl2622.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.lbl2622.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.lbl2622.Location = new System.Drawing.Point(19, 19);
			this.lbl2622.Margin = new System.Windows.Forms.Padding(0);
			this.lbl2622.Name = "lbl2622";
			this.lbl2622.Size = new System.Drawing.Size(275, 14);
			this.lbl2622.TabIndex = 18;
			this.lbl2622.Text = "~2622";
			// 
			// lbl2626
			// 
			this.lbl2626.BackColor = System.Drawing.Color.Transparent;
			this.lbl2626.DrawBorder = false;
			this.lbl2626.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lbl2626.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.lbl2626.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.lbl2626.Location = new System.Drawing.Point(19, 119);
			this.lbl2626.Name = "lbl2626";
			this.lbl2626.Size = new System.Drawing.Size(275, 14);
			this.lbl2626.TabIndex = 19;
			this.lbl2626.Text = "~2626";
			// 
			// lbl2625
			// 
			this.lbl2625.BackColor = System.Drawing.Color.Transparent;
			this.lbl2625.DrawBorder = false;
			this.lbl2625.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lbl2625.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.lbl2625.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.lbl2625.Location = new System.Drawing.Point(19, 94);
			this.lbl2625.Name = "lbl2625";
			this.lbl2625.Size = new System.Drawing.Size(276, 14);
			this.lbl2625.TabIndex = 20;
			this.lbl2625.Text = "~2625";
			// 
			// lbl2624
			// 
			this.lbl2624.BackColor = System.Drawing.Color.Transparent;
			this.lbl2624.DrawBorder = false;
			this.lbl2624.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lbl2624.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.lbl2624.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.lbl2624.Location = new System.Drawing.Point(19, 69);
			this.lbl2624.Name = "lbl2624";
			this.lbl2624.Size = new System.Drawing.Size(275, 14);
			this.lbl2624.TabIndex = 21;
			this.lbl2624.Text = "~2624";
			// 
			// lbl2623
			// 
			this.lbl2623.BackColor = System.Drawing.Color.Transparent;
			this.lbl2623.DrawBorder = false;
			this.lbl2623.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lbl2623.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.lbl2623.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.lbl2623.Location = new System.Drawing.Point(19, 44);
			this.lbl2623.Name = "lbl2623";
			this.lbl2623.Size = new System.Drawing.Size(275, 14);
			this.lbl2623.TabIndex = 22;
			this.lbl2623.Text = "~2623";
			// 
			// lblDbaDesc
			// 
			this.lblDbaDesc.BackColor = System.Drawing.Color.Transparent;
			this.lblDbaDesc.DrawBorder = false;
			this.lblDbaDesc.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lblDbaDesc.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
			this.lblDbaDesc.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
			this.lblDbaDesc.Location = new System.Drawing.Point(19, 191);
			this.lblDbaDesc.Name = "lblDbaDesc";
			this.lblDbaDesc.Size = new System.Drawing.Size(606, 30);
			this.lblDbaDesc.TabIndex = 23;
			this.lblDbaDesc.Text = "dba desc";
			// 
			// lbl2628
			// 
			this.lbl2628.BackColor = System.Drawing.Color.Transparent;
			this.lbl2628.DrawBorder = false;
			this.lbl2628.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lbl2628.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.lbl2628.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.lbl2628.Location = new System.Drawing.Point(19, 227);
			this.lbl2628.Name = "lbl2628";
			this.lbl2628.Size = new System.Drawing.Size(275, 15);
			this.lbl2628.TabIndex = 24;
			this.lbl2628.Text = "~2628";
			// 
			// lbl2629
			// 
			this.lbl2629.BackColor = System.Drawing.Color.Transparent;
			this.lbl2629.DrawBorder = false;
			this.lbl2629.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lbl2629.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.lbl2629.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.lbl2629.Location = new System.Drawing.Point(19, 252);
			this.lbl2629.Name = "lbl2629";
			this.lbl2629.Size = new System.Drawing.Size(275, 14);
			this.lbl2629.TabIndex = 25;
			this.lbl2629.Text = "~2629";
			// 
			// lbl2631
			// 
			this.lbl2631.BackColor = System.Drawing.Color.Transparent;
			this.lbl2631.DrawBorder = false;
			this.lbl2631.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lbl2631.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.lbl2631.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.lbl2631.Location = new System.Drawing.Point(19, 277);
			this.lbl2631.Name = "lbl2631";
			this.lbl2631.Size = new System.Drawing.Size(275, 14);
			this.lbl2631.TabIndex = 26;
			this.lbl2631.Text = "~2631";
			// 
			// txtHomeDir
			// 
			this.txtHomeDir.BackColor = System.Drawing.Color.White;
			this.txtHomeDir.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.txtHomeDir.DrawBorder = true;
			this.txtHomeDir.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.txtHomeDir.ForeColor = System.Drawing.Color.White;
			this.txtHomeDir.Location = new System.Drawing.Point(300, 69);
			this.txtHomeDir.MaxLength = 32767;
			this.txtHomeDir.Name = "txtHomeDir";
			this.txtHomeDir.PasswordChar = '\0';
			this.txtHomeDir.SelectionLength = 0;
			this.txtHomeDir.SelectionStart = 0;
			this.txtHomeDir.Size = new System.Drawing.Size(291, 18);
			this.txtHomeDir.TabIndex = 4;
			//
			// btnBrowseOracleHome
			//
			this.btnBrowseOracleHome.AllowResize = true;
			this.btnBrowseOracleHome.BackColor = System.Drawing.Color.Transparent;
			this.btnBrowseOracleHome.BackgroundImage = ((System.Drawing.Image)(res.GetObject("btnBrowseOracleHome.BackgroundImage")));
			this.btnBrowseOracleHome.FlatAppearance.BorderSize = 0;
			this.btnBrowseOracleHome.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnBrowseOracleHome.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.btnBrowseOracleHome.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
			this.btnBrowseOracleHome.Location = new System.Drawing.Point(598, 69);
			this.btnBrowseOracleHome.Name = "btnBrowseOracleHome";
			this.btnBrowseOracleHome.Size = new System.Drawing.Size(27, 18);
			this.btnBrowseOracleHome.TabIndex = 5;
			this.btnBrowseOracleHome.Text = "...";
			this.btnBrowseOracleHome.UseVisualStyleBackColor = false;
			this.btnBrowseOracleHome.Click += new System.EventHandler(this.btnBrowseOracleHome_Click);
			// 
			// cmbPort
			// 
			this.cmbPort.BackColor = System.Drawing.Color.Transparent;
			this.cmbPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
			this.cmbPort.Location = new System.Drawing.Point(300, 119);
			this.cmbPort.Name = "cmbPort";
			this.cmbPort.SelectedIndex = -1;
			this.cmbPort.Size = new System.Drawing.Size(325, 18);
			this.cmbPort.TabIndex = 7;
			this.cmbPort.Value = "";
			// 
			// btnAdd
			// 
			this.btnAdd.AllowResize = false;
			this.btnAdd.BackColor = System.Drawing.Color.Transparent;
			this.btnAdd.BackgroundImage = ((System.Drawing.Image)(res.GetObject("btnAdd.BackgroundImage")));
			this.btnAdd.FlatAppearance.BorderSize = 0;
			this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnAdd.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.btnAdd.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
			this.btnAdd.Location = new System.Drawing.Point(544, 19);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(81, 18);
			this.btnAdd.TabIndex = 2;
			this.btnAdd.Text = "~AddServer";
			this.btnAdd.UseVisualStyleBackColor = false;
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// StepOracleProperties
			// 
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.cmbPort);
			this.Controls.Add(this.btnBrowseOracleHome);
			this.Controls.Add(this.txtHomeDir);
			this.Controls.Add(this.lbl2631);
			this.Controls.Add(this.lbl2629);
			this.Controls.Add(this.lbl2628);
			this.Controls.Add(this.lblDbaDesc);
			this.Controls.Add(this.lbl2623);
			this.Controls.Add(this.lbl2624);
			this.Controls.Add(this.lbl2625);
			this.Controls.Add(this.lbl2626);
			this.Controls.Add(this.lbl2622);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.txtUser);
			this.Controls.Add(this.cmbConnectAs);
			this.Controls.Add(this.cmbSID);
			this.Controls.Add(this.cmbVersions);
			this.Controls.Add(this.cmbServers);
			this.Name = "StepOracleProperties";
            this.NextStep = "StepOraclei3User";
            this.StepDescription = "~orPrp";
            this.StepTitle = "~orInstall";
			this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepOracleProperties_ShowingStep);
			this.Controls.SetChildIndex(this.cmbServers, 0);
			this.Controls.SetChildIndex(this.LblTextDesc, 0);
			this.Controls.SetChildIndex(this.cmbVersions, 0);
			this.Controls.SetChildIndex(this.cmbSID, 0);
			this.Controls.SetChildIndex(this.cmbConnectAs, 0);
			this.Controls.SetChildIndex(this.txtUser, 0);
			this.Controls.SetChildIndex(this.txtPassword, 0);
			this.Controls.SetChildIndex(this.lbl2622, 0);
			this.Controls.SetChildIndex(this.lbl2626, 0);
			this.Controls.SetChildIndex(this.lbl2625, 0);
			this.Controls.SetChildIndex(this.lbl2624, 0);
			this.Controls.SetChildIndex(this.lbl2623, 0);
			this.Controls.SetChildIndex(this.lblDbaDesc, 0);
			this.Controls.SetChildIndex(this.lbl2628, 0);
			this.Controls.SetChildIndex(this.lbl2629, 0);
			this.Controls.SetChildIndex(this.lbl2631, 0);
			this.Controls.SetChildIndex(this.txtHomeDir, 0);
			this.Controls.SetChildIndex(this.btnBrowseOracleHome, 0);
			this.Controls.SetChildIndex(this.cmbPort, 0);
			this.Controls.SetChildIndex(this.btnAdd, 0);
			this.ResumeLayout(false);
		}

		#endregion

    }
}

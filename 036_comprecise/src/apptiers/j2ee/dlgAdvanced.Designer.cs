namespace com.precise.apptiers.j2ee
{
    partial class dlgAdvanced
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(dlgAdvanced));
            this.tabNetwork = new com.precise.shared.BaseControls.PreciseTabPage();
            this.panel2 = new System.Windows.Forms.Panel();
            this.txtPort = new com.precise.shared.BaseControls.PreciseTextBox();
            this.btnRemove = new com.precise.shared.BaseControls.PreciseButton();
            this.btnAddTxt = new com.precise.shared.BaseControls.PreciseButton();
            this.lbl2624 = new com.precise.shared.BaseControls.PreciseLabel();
            this.lvSelectedPorts = new com.precise.shared.BaseControls.PreciseListView();
            this.colSelectedPorts = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.chkNetwork = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.tabSharedConfiguration = new com.precise.shared.BaseControls.PreciseTabPage();
            this.cmbInstances = new com.precise.shared.BaseControls.PreciseCombo();
            this.label2 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label6 = new com.precise.shared.BaseControls.PreciseLabel();
            this.chkUseOtherConfiguration = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.AdvancedTab.SuspendLayout();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.tabNetwork.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tabSharedConfiguration.SuspendLayout();
            this.SuspendLayout();
            // 
            // AdvancedTab
            // 
            this.AdvancedTab.Controls.Add(this.tabNetwork);
            this.AdvancedTab.Controls.Add(this.tabSharedConfiguration);
            this.AdvancedTab.Deselecting += new System.Windows.Forms.TabControlCancelEventHandler(this.AdvancedTab_Deselecting);
            // 
            // btnCancel
            // 
            this.btnCancel.FlatAppearance.BorderSize = 0;
            // 
            // btnOk
            // 
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.FlatAppearance.BorderSize = 0;
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new System.Drawing.Size(57, 14);
            // 
            // tabNetwork
            // 
            this.tabNetwork.BackColor = System.Drawing.Color.White;
            this.tabNetwork.Controls.Add(this.panel2);
            this.tabNetwork.Controls.Add(this.chkNetwork);
            this.tabNetwork.Location = new System.Drawing.Point(4, 25);
            this.tabNetwork.Name = "tabNetwork";
            this.tabNetwork.Size = new System.Drawing.Size(464, 358);
            this.tabNetwork.TabIndex = 0;
            this.tabNetwork.Text = "~36408";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.txtPort);
            this.panel2.Controls.Add(this.btnRemove);
            this.panel2.Controls.Add(this.btnAddTxt);
            this.panel2.Controls.Add(this.lbl2624);
            this.panel2.Controls.Add(this.lvSelectedPorts);
            this.panel2.Location = new System.Drawing.Point(0, 41);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(464, 305);
            this.panel2.TabIndex = 35;
            // 
            // txtPort
            // 
            this.txtPort.BackColor = System.Drawing.Color.White;
            this.txtPort.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtPort.DrawBorder = true;
            this.txtPort.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtPort.ForeColor = System.Drawing.Color.White;
            this.txtPort.Location = new System.Drawing.Point(19, 34);
            this.txtPort.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.txtPort.MaxLength = 32767;
            this.txtPort.Name = "txtPort";
            this.txtPort.PasswordChar = '\0';
            this.txtPort.SelectionLength = 0;
            this.txtPort.SelectionStart = 0;
            this.txtPort.Size = new System.Drawing.Size(139, 18);
            this.txtPort.TabIndex = 2;
            // 
            // btnRemove
            // 
            this.btnRemove.AllowResize = false;
            this.btnRemove.BackColor = System.Drawing.Color.Transparent;
            this.btnRemove.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRemove.BackgroundImage")));
            this.btnRemove.Enabled = false;
            this.btnRemove.FlatAppearance.BorderSize = 0;
            this.btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRemove.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnRemove.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnRemove.Location = new System.Drawing.Point(364, 274);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(81, 18);
            this.btnRemove.TabIndex = 4;
            this.btnRemove.Text = "~REMOVE";
            this.btnRemove.UseVisualStyleBackColor = false;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAddTxt
            // 
            this.btnAddTxt.AllowResize = true;
            this.btnAddTxt.BackColor = System.Drawing.Color.Transparent;
            this.btnAddTxt.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAddTxt.BackgroundImage")));
            this.btnAddTxt.Enabled = false;
            this.btnAddTxt.FlatAppearance.BorderSize = 0;
            this.btnAddTxt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddTxt.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAddTxt.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnAddTxt.Location = new System.Drawing.Point(166, 34);
            this.btnAddTxt.Name = "btnAddTxt";
            this.btnAddTxt.Size = new System.Drawing.Size(28, 18);
            this.btnAddTxt.TabIndex = 3;
            this.btnAddTxt.Text = ">>";
            this.btnAddTxt.UseVisualStyleBackColor = false;
            this.btnAddTxt.Click += new System.EventHandler(this.btnAddTxt_Click);
            // 
            // lbl2624
            // 
            this.lbl2624.BackColor = System.Drawing.Color.Transparent;
            this.lbl2624.DrawBorder = false;
            this.lbl2624.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl2624.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lbl2624.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lbl2624.Location = new System.Drawing.Point(19, 9);
            this.lbl2624.Name = "lbl2624";
            this.lbl2624.ShowFocus = true;
            this.lbl2624.Size = new System.Drawing.Size(175, 18);
            this.lbl2624.TabIndex = 77;
            this.lbl2624.TabStop = false;
            this.lbl2624.Text = "~3704";
            // 
            // lvSelectedPorts
            // 
            this.lvSelectedPorts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colSelectedPorts});
            this.lvSelectedPorts.GridLines = true;
            this.lvSelectedPorts.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvSelectedPorts.HideSelection = false;
            this.lvSelectedPorts.Location = new System.Drawing.Point(200, 9);
            this.lvSelectedPorts.Name = "lvSelectedPorts";
            this.lvSelectedPorts.Size = new System.Drawing.Size(245, 258);
            this.lvSelectedPorts.TabIndex = 74;
            this.lvSelectedPorts.UseCompatibleStateImageBehavior = false;
            this.lvSelectedPorts.View = System.Windows.Forms.View.Details;
            this.lvSelectedPorts.SelectedIndexChanged += new System.EventHandler(this.lvSelectedPorts_SelectedIndexChanged);
            // 
            // colSelectedPorts
            // 
            this.colSelectedPorts.Width = 258;
            // 
            // chkNetwork
            // 
            this.chkNetwork.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkNetwork.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkNetwork.Location = new System.Drawing.Point(19, 19);
            this.chkNetwork.Name = "chkNetwork";
            this.chkNetwork.Size = new System.Drawing.Size(78, 18);
            this.chkNetwork.TabIndex = 1;
            this.chkNetwork.Text = "~3702";
            this.chkNetwork.CheckedChanged += new System.EventHandler(this.chkNetwork_CheckedChanged);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.DrawBorder = false;
            this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label1.Location = new System.Drawing.Point(5, 20);
            this.label1.Name = "label1";
            this.label1.ShowFocus = true;
            this.label1.Size = new System.Drawing.Size(452, 32);
            this.label1.TabIndex = 34;
            this.label1.TabStop = false;
            this.label1.Text = "~3705";
            // 
            // tabSharedConfiguration
            // 
            this.tabSharedConfiguration.BackColor = System.Drawing.Color.White;
            this.tabSharedConfiguration.Controls.Add(this.cmbInstances);
            this.tabSharedConfiguration.Controls.Add(this.label2);
            this.tabSharedConfiguration.Controls.Add(this.label6);
            this.tabSharedConfiguration.Controls.Add(this.chkUseOtherConfiguration);
            this.tabSharedConfiguration.Location = new System.Drawing.Point(4, 25);
            this.tabSharedConfiguration.Name = "tabSharedConfiguration";
            this.tabSharedConfiguration.Size = new System.Drawing.Size(464, 358);
            this.tabSharedConfiguration.TabIndex = 1;
            this.tabSharedConfiguration.Text = "~36420_SharedConfiguration";
            // 
            // cmbInstances
            // 
            this.cmbInstances.BackColor = System.Drawing.Color.Transparent;
            this.cmbInstances.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbInstances.Enabled = false;
            this.cmbInstances.Location = new System.Drawing.Point(200, 144);
            this.cmbInstances.Name = "cmbInstances";
            this.cmbInstances.SelectedIndex = -1;
            this.cmbInstances.Size = new System.Drawing.Size(245, 18);
            this.cmbInstances.TabIndex = 87;
            this.cmbInstances.Value = "";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.DrawBorder = false;
            this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label2.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label2.Location = new System.Drawing.Point(38, 144);
            this.label2.Name = "label2";
            this.label2.ShowFocus = true;
            this.label2.Size = new System.Drawing.Size(174, 14);
            this.label2.TabIndex = 86;
            this.label2.TabStop = false;
            this.label2.Text = "~36423_SharedConfiguration";
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.DrawBorder = false;
            this.label6.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label6.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label6.Location = new System.Drawing.Point(19, 19);
            this.label6.Name = "label6";
            this.label6.ShowFocus = true;
            this.label6.Size = new System.Drawing.Size(426, 92);
            this.label6.TabIndex = 85;
            this.label6.TabStop = false;
            this.label6.Text = "~36421_SharedConfiguration";
            // 
            // chkUseOtherConfiguration
            // 
            this.chkUseOtherConfiguration.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkUseOtherConfiguration.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkUseOtherConfiguration.Location = new System.Drawing.Point(19, 117);
            this.chkUseOtherConfiguration.Name = "chkUseOtherConfiguration";
            this.chkUseOtherConfiguration.Size = new System.Drawing.Size(205, 18);
            this.chkUseOtherConfiguration.TabIndex = 2;
            this.chkUseOtherConfiguration.Text = "~36422_SharedConfiguration";
            this.chkUseOtherConfiguration.CheckedChanged += new System.EventHandler(this.chkUserOtherConfiguration_CheckedChanged);
            // 
            // dlgAdvanced
            // 
            this.ClientSize = new System.Drawing.Size(480, 517);
            this.Name = "dlgAdvanced";
            this.Load += new System.EventHandler(this.dlgAdvanced_Load);
            this.AdvancedTab.ResumeLayout(false);
            this.panelContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabNetwork.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.tabSharedConfiguration.ResumeLayout(false);
            this.tabSharedConfiguration.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}

namespace com.precise.apptiers.vcenter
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
            if (disposing && components != null)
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
            this.tabExclude = new com.precise.shared.BaseControls.PreciseTabPage();
            this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtServer = new com.precise.shared.BaseControls.PreciseTextBox();
            this.pnlTable = new System.Windows.Forms.Panel();
            this.lblExcludeDesc = new com.precise.shared.BaseControls.PreciseLabel();
            this.btnRemove = new com.precise.shared.BaseControls.PreciseButton();
            this.btnAdd = new com.precise.shared.BaseControls.PreciseButton();
            this.AdvancedTab.SuspendLayout();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.tabExclude.SuspendLayout();
            this.SuspendLayout();
            // 
            // AdvancedTab
            // 
            this.AdvancedTab.Controls.Add(this.tabExclude);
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
            // tabExclude
            // 
            this.tabExclude.BackColor = System.Drawing.Color.White;
            this.tabExclude.Controls.Add(this.label1);
            this.tabExclude.Controls.Add(this.txtServer);
            this.tabExclude.Controls.Add(this.pnlTable);
            this.tabExclude.Controls.Add(this.lblExcludeDesc);
            this.tabExclude.Controls.Add(this.btnRemove);
            this.tabExclude.Controls.Add(this.btnAdd);
            this.tabExclude.Location = new System.Drawing.Point(4, 25);
            this.tabExclude.Name = "tabExclude";
            this.tabExclude.Size = new System.Drawing.Size(464, 358);
            this.tabExclude.TabIndex = 0;
            this.tabExclude.Text = "~Exclude";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.DoGotFocus = false;
            this.label1.DrawBorder = false;
            this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label1.Location = new System.Drawing.Point(19, 71);
            this.label1.Name = "label1";
            this.label1.ShowFocus = true;
            this.label1.Size = new System.Drawing.Size(122, 14);
            this.label1.TabIndex = 26;
            this.label1.TabStop = false;
            this.label1.Text = "~VClblExcludeServer";
            // 
            // txtServer
            // 
            this.txtServer.BackColor = System.Drawing.Color.White;
            this.txtServer.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtServer.DoGotFocus = false;
            this.txtServer.DrawBorder = true;
            this.txtServer.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtServer.ForeColor = System.Drawing.Color.White;
            this.txtServer.Location = new System.Drawing.Point(200, 71);
            this.txtServer.MaxLength = 32767;
            this.txtServer.Name = "txtServer";
            this.txtServer.PasswordChar = '\0';
            this.txtServer.SelectionLength = 0;
            this.txtServer.SelectionStart = 0;
            this.txtServer.Size = new System.Drawing.Size(157, 18);
            this.txtServer.TabIndex = 25;
            // 
            // pnlTable
            // 
            this.pnlTable.Location = new System.Drawing.Point(19, 96);
            this.pnlTable.Name = "pnlTable";
            this.pnlTable.Size = new System.Drawing.Size(427, 216);
            this.pnlTable.TabIndex = 24;
            // 
            // lblExcludeDesc
            // 
            this.lblExcludeDesc.DoGotFocus = false;
            this.lblExcludeDesc.DrawBorder = false;
            this.lblExcludeDesc.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblExcludeDesc.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lblExcludeDesc.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lblExcludeDesc.Location = new System.Drawing.Point(19, 19);
            this.lblExcludeDesc.Name = "lblExcludeDesc";
            this.lblExcludeDesc.ShowFocus = true;
            this.lblExcludeDesc.Size = new System.Drawing.Size(426, 45);
            this.lblExcludeDesc.TabIndex = 23;
            this.lblExcludeDesc.TabStop = false;
            this.lblExcludeDesc.Text = "~VClblExcludeDesc";
            // 
            // btnRemove
            // 
            this.btnRemove.AllowResize = false;
            this.btnRemove.BackColor = System.Drawing.Color.Transparent;
            this.btnRemove.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRemove.BackgroundImage")));
            this.btnRemove.FlatAppearance.BorderSize = 0;
            this.btnRemove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRemove.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnRemove.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnRemove.Location = new System.Drawing.Point(365, 318);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(81, 18);
            this.btnRemove.TabIndex = 7;
            this.btnRemove.Text = "~REMOVE";
            this.btnRemove.UseVisualStyleBackColor = false;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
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
            this.btnAdd.Location = new System.Drawing.Point(364, 71);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(81, 18);
            this.btnAdd.TabIndex = 5;
            this.btnAdd.Text = "~ADD";
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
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
            this.tabExclude.ResumeLayout(false);
            this.tabExclude.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private com.precise.shared.BaseControls.PreciseTabPage tabExclude;
        private com.precise.shared.BaseControls.PreciseButton btnRemove;
        private com.precise.shared.BaseControls.PreciseButton btnAdd;
        private com.precise.shared.BaseControls.PreciseLabel lblExcludeDesc;
        private com.precise.shared.BaseControls.PreciseLabel label1;
        private com.precise.shared.BaseControls.PreciseTextBox txtServer;
        private System.Windows.Forms.Panel pnlTable;
    }
}

using System.Drawing;
using clsButton = com.precise.shared.BaseControls.PreciseButton;
using cmbCombo = com.precise.shared.BaseControls.PreciseCombo;
using chkCheck = com.precise.shared.BaseControls.PreciseCheckbox;
using com.precise.shared.resource;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using txtText = com.precise.shared.BaseControls.PreciseTextBox;
using BaseControls = com.precise.shared.BaseControls;

namespace com.precise.apptiers.db2
{
    partial class frmAdvance
    {
        private ColumnHeader colServerDetected;
        private ColumnHeader colAppServerDetected;
        private ColumnHeader colRouting;
        private ColumnHeader colServer;
        private ColumnHeader colAppServer;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        private ColumnHeader columnHeader6;
        private ColumnHeader columnHeader7;
        private ColumnHeader columnHeader8;
        private ColumnHeader columnHeader9;
        private ColumnHeader columnHeader10;
        private ColumnHeader columnHeader11;
        private ColumnHeader columnHeader12;
        private ColumnHeader columnHeader13;
        private ColumnHeader colAvailable;
        private com.precise.shared.BaseControls.PreciseLabel lbl3257;
        private com.precise.shared.BaseControls.PreciseTabPage tabPage1;
        private BaseControls.PreciseLabel label1;
        private BaseControls.PreciseTextBox txtTablespaceContainer;
        private BaseControls.PreciseCombo cmbTablespaceName;
        private BaseControls.PreciseLabel label3;
        private BaseControls.PreciseButton btnBrowse;
        private com.precise.shared.BaseControls.PreciseTabPage tabStorage;
        private com.precise.shared.BaseControls.PreciseButton btnStorage;
        private BaseControls.PreciseTextBox txtStorage;
        private BaseControls.PreciseCheckbox chkStorageExt;
        private com.precise.shared.BaseControls.PreciseLabel lblTablespace;
        private com.precise.shared.BaseControls.PreciseLabel label8;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing ) {
            if ( disposing && ( components != null ) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAdvance));
            this.colServerDetected = new System.Windows.Forms.ColumnHeader();
            this.colAppServerDetected = new System.Windows.Forms.ColumnHeader();
            this.colRouting = new System.Windows.Forms.ColumnHeader();
            this.colServer = new System.Windows.Forms.ColumnHeader();
            this.colAppServer = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader12 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader13 = new System.Windows.Forms.ColumnHeader();
            this.colAvailable = new System.Windows.Forms.ColumnHeader();
            this.tabPage1 = new com.precise.shared.BaseControls.PreciseTabPage();
            this.lblTablespace = new com.precise.shared.BaseControls.PreciseLabel();
            this.btnBrowse = new com.precise.shared.BaseControls.PreciseButton();
            this.txtTablespaceContainer = new com.precise.shared.BaseControls.PreciseTextBox();
            this.cmbTablespaceName = new com.precise.shared.BaseControls.PreciseCombo();
            this.label3 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.tabStorage = new com.precise.shared.BaseControls.PreciseTabPage();
            this.label8 = new com.precise.shared.BaseControls.PreciseLabel();
            this.btnStorage = new com.precise.shared.BaseControls.PreciseButton();
            this.txtStorage = new com.precise.shared.BaseControls.PreciseTextBox();
            this.chkStorageExt = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.AdvancedTab.SuspendLayout();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabStorage.SuspendLayout();
            this.SuspendLayout();
            // 
            // AdvancedTab
            // 
            this.AdvancedTab.Controls.Add(this.tabPage1);
            this.AdvancedTab.Controls.Add(this.tabStorage);
            this.AdvancedTab.Size = new System.Drawing.Size(472, 383);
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
            this.panelContainer.Size = new System.Drawing.Size(478, 388);
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new System.Drawing.Size(57, 14);
            // 
            // pbxGrayLine
            // 
            this.pbxGrayLine.Location = new System.Drawing.Point(0, 455);
            // 
            // pictureBox3
            // 
            this.pictureBox3.Location = new System.Drawing.Point(0, 33);
            this.pictureBox3.Size = new System.Drawing.Size(480, 10);
            // 
            // panel1
            // 
            this.panel1.Size = new System.Drawing.Size(480, 35);
            // 
            // colServerDetected
            // 
            this.colServerDetected.Text = "Server";
            this.colServerDetected.Width = 55;
            // 
            // colAppServerDetected
            // 
            this.colAppServerDetected.Text = "App. Server";
            this.colAppServerDetected.Width = 74;
            // 
            // colRouting
            // 
            this.colRouting.Text = "Routing String";
            this.colRouting.Width = 80;
            // 
            // colServer
            // 
            this.colServer.Text = "Server";
            this.colServer.Width = 86;
            // 
            // colAppServer
            // 
            this.colAppServer.Text = "App. Server";
            this.colAppServer.Width = 111;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Server";
            this.columnHeader1.Width = 55;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "App. Server";
            this.columnHeader2.Width = 74;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Routing String";
            this.columnHeader3.Width = 80;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Server";
            this.columnHeader4.Width = 86;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "App. Server";
            this.columnHeader5.Width = 111;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Server";
            this.columnHeader6.Width = 55;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "App. Server";
            this.columnHeader7.Width = 74;
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "Routing String";
            this.columnHeader8.Width = 80;
            // 
            // columnHeader9
            // 
            this.columnHeader9.Text = "Server";
            this.columnHeader9.Width = 86;
            // 
            // columnHeader10
            // 
            this.columnHeader10.Text = "App. Server";
            this.columnHeader10.Width = 111;
            // 
            // columnHeader11
            // 
            this.columnHeader11.Text = "Monitored Database";
            this.columnHeader11.Width = 210;
            // 
            // columnHeader12
            // 
            this.columnHeader12.Text = "Available Database";
            this.columnHeader12.Width = 200;
            // 
            // columnHeader13
            // 
            this.columnHeader13.Text = "Available Database";
            this.columnHeader13.Width = 200;
            // 
            // colAvailable
            // 
            this.colAvailable.Text = "Available Database";
            this.colAvailable.Width = 200;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.lblTablespace);
            this.tabPage1.Controls.Add(this.btnBrowse);
            this.tabPage1.Controls.Add(this.txtTablespaceContainer);
            this.tabPage1.Controls.Add(this.cmbTablespaceName);
            this.tabPage1.Controls.Add(this.label3);
            this.tabPage1.Location = new System.Drawing.Point(4, 25);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(464, 354);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "~116";
            this.tabPage1.BackColor = System.Drawing.Color.White;
            // 
            // lblTablespace
            // 
            this.lblTablespace.AutoSize = true;
            this.lblTablespace.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblTablespace.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblTablespace.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lblTablespace.Location = new System.Drawing.Point(19, 19);
            this.lblTablespace.Name = "lblTablespace";
            this.lblTablespace.Size = new System.Drawing.Size(40, 14);
            this.lblTablespace.TabIndex = 4;
            this.lblTablespace.Text = "~5011";
            // 
            // btnBrowse
            // 
            this.btnBrowse.BackColor = System.Drawing.Color.Transparent;
            this.btnBrowse.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnBrowse.BackgroundImage")));
            this.btnBrowse.FlatAppearance.BorderSize = 0;
            this.btnBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBrowse.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnBrowse.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnBrowse.Location = new System.Drawing.Point(418, 44);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(27, 18);
            this.btnBrowse.TabIndex = 3;
            this.btnBrowse.AllowResize = true;
            this.btnBrowse.Text = "...";
            this.btnBrowse.UseVisualStyleBackColor = false;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // txtTablespaceContainer
            // 
            this.txtTablespaceContainer.BackColor = System.Drawing.Color.White;
            this.txtTablespaceContainer.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtTablespaceContainer.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtTablespaceContainer.ForeColor = System.Drawing.Color.White;
            this.txtTablespaceContainer.Location = new System.Drawing.Point(200, 44);
            this.txtTablespaceContainer.MaxLength = 32767;
            this.txtTablespaceContainer.Name = "txtTablespaceContainer";
            this.txtTablespaceContainer.PasswordChar = '\0';
            this.txtTablespaceContainer.SelectionLength = 0;
            this.txtTablespaceContainer.SelectionStart = 0;
            this.txtTablespaceContainer.Size = new System.Drawing.Size(214, 18);
            this.txtTablespaceContainer.TabIndex = 2;
            // 
            // cmbTablespaceName
            // 
            this.cmbTablespaceName.BackColor = System.Drawing.Color.Transparent;
            this.cmbTablespaceName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.cmbTablespaceName.Location = new System.Drawing.Point(200, 19);
            this.cmbTablespaceName.Name = "cmbTablespaceName";
            this.cmbTablespaceName.SelectedIndex = -1;
            this.cmbTablespaceName.Size = new System.Drawing.Size(245, 18);
            this.cmbTablespaceName.TabIndex = 1;
            this.cmbTablespaceName.Value = "";
            this.cmbTablespaceName.SelectedIndexChanged += new System.EventHandler(this.cmbTablespaceName_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label3.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label3.Location = new System.Drawing.Point(18, 44);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(40, 14);
            this.label3.TabIndex = 2;
            this.label3.Text = "~5012";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label1.Location = new System.Drawing.Point(3, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(37, 14);
            this.label1.TabIndex = 0;
            this.label1.Text = "~5010";
            // 
            // tabStorage
            // 
            this.tabStorage.Controls.Add(this.label8);
            this.tabStorage.Controls.Add(this.btnStorage);
            this.tabStorage.Controls.Add(this.txtStorage);
            this.tabStorage.Controls.Add(this.chkStorageExt);
            this.tabStorage.Location = new System.Drawing.Point(4, 25);
            this.tabStorage.Name = "tabStorage";
            this.tabStorage.Size = new System.Drawing.Size(464, 354);
            this.tabStorage.TabIndex = 1;
            this.tabStorage.Text = "~6";
            this.tabStorage.BackColor = System.Drawing.Color.White;
            // 
            // label8
            // 
            this.label8.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label8.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label8.Location = new System.Drawing.Point(19, 19);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(426, 40);
            this.label8.TabIndex = 7;
            this.label8.Text = "~2697";
            // 
            // btnStorage
            // 
            this.btnStorage.BackColor = System.Drawing.Color.Transparent;
            this.btnStorage.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnStorage.BackgroundImage")));
            this.btnStorage.FlatAppearance.BorderSize = 0;
            this.btnStorage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStorage.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnStorage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnStorage.Location = new System.Drawing.Point(418, 80);
            this.btnStorage.Name = "btnStorage";
            this.btnStorage.Size = new System.Drawing.Size(27, 18);
            this.btnStorage.TabIndex = 3;
            this.btnStorage.AllowResize = true;
            this.btnStorage.Text = "...";
            this.btnStorage.UseVisualStyleBackColor = false;
            this.btnStorage.Click += new System.EventHandler(this.btnStorage_Click);
            // 
            // txtStorage
            // 
            this.txtStorage.BackColor = System.Drawing.Color.White;
            this.txtStorage.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtStorage.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtStorage.ForeColor = System.Drawing.Color.White;
            this.txtStorage.Location = new System.Drawing.Point(200, 80);
            this.txtStorage.MaxLength = 32767;
            this.txtStorage.Name = "txtStorage";
            this.txtStorage.PasswordChar = '\0';
            this.txtStorage.SelectionLength = 0;
            this.txtStorage.SelectionStart = 0;
            this.txtStorage.Size = new System.Drawing.Size(211, 18);
            this.txtStorage.TabIndex = 2;
            // 
            // chkStorageExt
            // 
            this.chkStorageExt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkStorageExt.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.chkStorageExt.Location = new System.Drawing.Point(19, 80);
            this.chkStorageExt.Name = "chkStorageExt";
            this.chkStorageExt.Size = new System.Drawing.Size(78, 18);
            this.chkStorageExt.TabIndex = 1;
            this.chkStorageExt.Text = "~2696";
            this.chkStorageExt.CheckedChanged += new System.EventHandler(this.chkStorageExt_CheckedChanged);
            // 
            // frmAdvance
            // 
            this.ClientSize = new System.Drawing.Size(480, 517);
            this.Name = "frmAdvance";
            this.Text = "frmAdvance";
            this.Load += new System.EventHandler(this.frmAdvance_Load);
            this.AdvancedTab.ResumeLayout(false);
            this.panelContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabStorage.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}

using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using com.precise.shared.resource;
using com.precise.shared.BaseControls;

namespace com.precise.apptiers.storage
{
    partial class dlgAdvanced
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(dlgAdvanced));
            this.tabEmc = new com.precise.shared.BaseControls.PreciseTabPage();
            this.preciseLabel2 = new com.precise.shared.BaseControls.PreciseLabel();
            this.lblGatePort = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtGatePort = new com.precise.shared.BaseControls.PreciseTextBox();
            this.lblGateIp = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtGateIp = new com.precise.shared.BaseControls.PreciseTextBox();
            this.chkGate = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.txtDatabaseFile = new com.precise.shared.BaseControls.PreciseTextBox();
            this.btnDatabaseFile = new com.precise.shared.BaseControls.PreciseButton();
            this.lbl2624 = new com.precise.shared.BaseControls.PreciseLabel();
            this.tabEmcAsm = new com.precise.shared.BaseControls.PreciseTabPage();
            this.txtAsmHome = new com.precise.shared.BaseControls.PreciseTextBox();
            this.preciseLabel1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.lblDbaDesc = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtAsmPassword = new com.precise.shared.BaseControls.PreciseTextBox();
            this.cmbAsmPort = new com.precise.shared.BaseControls.PreciseCombo();
            this.lblAsmPort = new com.precise.shared.BaseControls.PreciseLabel();
            this.lblAsmUser = new com.precise.shared.BaseControls.PreciseLabel();
            this.lblAsmPassword = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbAsmInstance = new com.precise.shared.BaseControls.PreciseCombo();
            this.lblAsmInstance = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtAsmUser = new com.precise.shared.BaseControls.PreciseTextBox();
            this.chkAsm = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.AdvancedTab.SuspendLayout();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.tabEmc.SuspendLayout();
            this.tabEmcAsm.SuspendLayout();
            this.SuspendLayout();
            // 
            // AdvancedTab
            // 
            this.AdvancedTab.Controls.Add(this.tabEmc);
            this.AdvancedTab.Controls.Add(this.tabEmcAsm);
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
            // tabEmc
            // 
            this.tabEmc.BackColor = System.Drawing.Color.White;
            this.tabEmc.Controls.Add(this.preciseLabel2);
            this.tabEmc.Controls.Add(this.lblGatePort);
            this.tabEmc.Controls.Add(this.txtGatePort);
            this.tabEmc.Controls.Add(this.lblGateIp);
            this.tabEmc.Controls.Add(this.txtGateIp);
            this.tabEmc.Controls.Add(this.chkGate);
            this.tabEmc.Controls.Add(this.txtDatabaseFile);
            this.tabEmc.Controls.Add(this.btnDatabaseFile);
            this.tabEmc.Controls.Add(this.lbl2624);
            this.tabEmc.Location = new System.Drawing.Point(4, 25);
            this.tabEmc.Name = "tabEmc";
            this.tabEmc.Size = new System.Drawing.Size(464, 358);
            this.tabEmc.TabIndex = 0;
            this.tabEmc.Text = "~Storage_006";
            // 
            // preciseLabel2
            // 
            this.preciseLabel2.BackColor = System.Drawing.Color.Transparent;
            this.preciseLabel2.DoGotFocus = false;
            this.preciseLabel2.DrawBorder = false;
            this.preciseLabel2.EnableChangeColor = false;
            this.preciseLabel2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.preciseLabel2.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.preciseLabel2.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.preciseLabel2.Location = new System.Drawing.Point(19, 19);
            this.preciseLabel2.Name = "preciseLabel2";
            this.preciseLabel2.ShowFocus = true;
            this.preciseLabel2.Size = new System.Drawing.Size(426, 18);
            this.preciseLabel2.TabIndex = 90;
            this.preciseLabel2.TabStop = false;
            this.preciseLabel2.Text = "~Storage_014_Long";
            // 
            // lblGatePort
            // 
            this.lblGatePort.BackColor = System.Drawing.Color.Transparent;
            this.lblGatePort.DoGotFocus = false;
            this.lblGatePort.DrawBorder = false;
            this.lblGatePort.EnableChangeColor = false;
            this.lblGatePort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblGatePort.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblGatePort.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lblGatePort.Location = new System.Drawing.Point(19, 156);
            this.lblGatePort.Name = "lblGatePort";
            this.lblGatePort.ShowFocus = true;
            this.lblGatePort.Size = new System.Drawing.Size(145, 19);
            this.lblGatePort.TabIndex = 89;
            this.lblGatePort.TabStop = false;
            this.lblGatePort.Text = "~Storage_018";
            // 
            // txtGatePort
            // 
            this.txtGatePort.BackColor = System.Drawing.Color.White;
            this.txtGatePort.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtGatePort.DoGotFocus = false;
            this.txtGatePort.DrawBorder = true;
            this.txtGatePort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtGatePort.ForeColor = System.Drawing.Color.White;
            this.txtGatePort.Location = new System.Drawing.Point(200, 156);
            this.txtGatePort.MaxLength = 32767;
            this.txtGatePort.Name = "txtGatePort";
            this.txtGatePort.PasswordChar = '\0';
            this.txtGatePort.SelectionLength = 0;
            this.txtGatePort.SelectionStart = 0;
            this.txtGatePort.Size = new System.Drawing.Size(245, 18);
            this.txtGatePort.TabIndex = 88;
            // 
            // lblGateIp
            // 
            this.lblGateIp.BackColor = System.Drawing.Color.Transparent;
            this.lblGateIp.DoGotFocus = false;
            this.lblGateIp.DrawBorder = false;
            this.lblGateIp.EnableChangeColor = false;
            this.lblGateIp.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblGateIp.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblGateIp.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lblGateIp.Location = new System.Drawing.Point(19, 131);
            this.lblGateIp.Name = "lblGateIp";
            this.lblGateIp.ShowFocus = true;
            this.lblGateIp.Size = new System.Drawing.Size(145, 19);
            this.lblGateIp.TabIndex = 87;
            this.lblGateIp.TabStop = false;
            this.lblGateIp.Text = "~Storage_017";
            // 
            // txtGateIp
            // 
            this.txtGateIp.BackColor = System.Drawing.Color.White;
            this.txtGateIp.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtGateIp.DoGotFocus = false;
            this.txtGateIp.DrawBorder = true;
            this.txtGateIp.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtGateIp.ForeColor = System.Drawing.Color.White;
            this.txtGateIp.Location = new System.Drawing.Point(200, 131);
            this.txtGateIp.MaxLength = 32767;
            this.txtGateIp.Name = "txtGateIp";
            this.txtGateIp.PasswordChar = '\0';
            this.txtGateIp.SelectionLength = 0;
            this.txtGateIp.SelectionStart = 0;
            this.txtGateIp.Size = new System.Drawing.Size(245, 18);
            this.txtGateIp.TabIndex = 86;
            // 
            // chkGate
            // 
            this.chkGate.Enabled = false;
            this.chkGate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkGate.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkGate.Location = new System.Drawing.Point(19, 106);
            this.chkGate.Name = "chkGate";
            this.chkGate.Size = new System.Drawing.Size(121, 18);
            this.chkGate.TabIndex = 83;
            this.chkGate.Text = "~Storage_015";
            // 
            // txtDatabaseFile
            // 
            this.txtDatabaseFile.BackColor = System.Drawing.Color.White;
            this.txtDatabaseFile.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtDatabaseFile.DoGotFocus = false;
            this.txtDatabaseFile.DrawBorder = true;
            this.txtDatabaseFile.Enabled = false;
            this.txtDatabaseFile.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtDatabaseFile.ForeColor = System.Drawing.Color.White;
            this.txtDatabaseFile.Location = new System.Drawing.Point(200, 44);
            this.txtDatabaseFile.MaxLength = 32767;
            this.txtDatabaseFile.Name = "txtDatabaseFile";
            this.txtDatabaseFile.PasswordChar = '\0';
            this.txtDatabaseFile.SelectionLength = 0;
            this.txtDatabaseFile.SelectionStart = 0;
            this.txtDatabaseFile.Size = new System.Drawing.Size(213, 18);
            this.txtDatabaseFile.TabIndex = 80;
            // 
            // btnDatabaseFile
            // 
            this.btnDatabaseFile.AllowResize = true;
            this.btnDatabaseFile.BackColor = System.Drawing.Color.Transparent;
            this.btnDatabaseFile.BackgroundImage = ((System.Drawing.Image)(componentResourceManager.GetObject("btnDatabaseFile.BackgroundImage")));
            this.btnDatabaseFile.Enabled = false;
            this.btnDatabaseFile.FlatAppearance.BorderSize = 0;
            this.btnDatabaseFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDatabaseFile.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnDatabaseFile.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
            this.btnDatabaseFile.Location = new System.Drawing.Point(419, 44);
            this.btnDatabaseFile.Name = "btnDatabaseFile";
            this.btnDatabaseFile.Size = new System.Drawing.Size(26, 18);
            this.btnDatabaseFile.TabIndex = 81;
            this.btnDatabaseFile.Text = "...";
            this.btnDatabaseFile.UseVisualStyleBackColor = false;
            this.btnDatabaseFile.Click += new System.EventHandler(this.btnDatabaseFile_Click);
            // 
            // lbl2624
            // 
            this.lbl2624.BackColor = System.Drawing.Color.Transparent;
            this.lbl2624.DoGotFocus = false;
            this.lbl2624.DrawBorder = false;
            this.lbl2624.EnableChangeColor = false;
            this.lbl2624.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl2624.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl2624.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lbl2624.Location = new System.Drawing.Point(19, 44);
            this.lbl2624.Name = "lbl2624";
            this.lbl2624.ShowFocus = true;
            this.lbl2624.Size = new System.Drawing.Size(175, 18);
            this.lbl2624.TabIndex = 82;
            this.lbl2624.TabStop = false;
            this.lbl2624.Text = "~Storage_014_Short";
            // 
            // tabEmcAsm
            // 
            this.tabEmcAsm.BackColor = System.Drawing.Color.White;
            this.tabEmcAsm.Controls.Add(this.txtAsmHome);
            this.tabEmcAsm.Controls.Add(this.preciseLabel1);
            this.tabEmcAsm.Controls.Add(this.lblDbaDesc);
            this.tabEmcAsm.Controls.Add(this.txtAsmPassword);
            this.tabEmcAsm.Controls.Add(this.cmbAsmPort);
            this.tabEmcAsm.Controls.Add(this.lblAsmPort);
            this.tabEmcAsm.Controls.Add(this.lblAsmUser);
            this.tabEmcAsm.Controls.Add(this.lblAsmPassword);
            this.tabEmcAsm.Controls.Add(this.cmbAsmInstance);
            this.tabEmcAsm.Controls.Add(this.lblAsmInstance);
            this.tabEmcAsm.Controls.Add(this.txtAsmUser);
            this.tabEmcAsm.Controls.Add(this.chkAsm);
            this.tabEmcAsm.Location = new System.Drawing.Point(4, 25);
            this.tabEmcAsm.Name = "tabEmcAsm";
            this.tabEmcAsm.Size = new System.Drawing.Size(464, 358);
            this.tabEmcAsm.TabIndex = 1;
            this.tabEmcAsm.Text = "~Storage_007"; ;
            // 
            // txtAsmHome
            // 
            this.txtAsmHome.BackColor = System.Drawing.Color.White;
            this.txtAsmHome.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtAsmHome.DoGotFocus = false;
            this.txtAsmHome.DrawBorder = true;
            this.txtAsmHome.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtAsmHome.ForeColor = System.Drawing.Color.White;
            this.txtAsmHome.Location = new System.Drawing.Point(200, 94);
            this.txtAsmHome.MaxLength = 32767;
            this.txtAsmHome.Name = "txtAsmHome";
            this.txtAsmHome.PasswordChar = '\0';
            this.txtAsmHome.SelectionLength = 0;
            this.txtAsmHome.SelectionStart = 0;
            this.txtAsmHome.Size = new System.Drawing.Size(245, 18);
            this.txtAsmHome.TabIndex = 84;
            // 
            // preciseLabel1
            // 
            this.preciseLabel1.BackColor = System.Drawing.Color.Transparent;
            this.preciseLabel1.DoGotFocus = false;
            this.preciseLabel1.DrawBorder = false;
            this.preciseLabel1.EnableChangeColor = false;
            this.preciseLabel1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.preciseLabel1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.preciseLabel1.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.preciseLabel1.Location = new System.Drawing.Point(19, 94);
            this.preciseLabel1.Name = "preciseLabel1";
            this.preciseLabel1.ShowFocus = true;
            this.preciseLabel1.Size = new System.Drawing.Size(175, 19);
            this.preciseLabel1.TabIndex = 83;
            this.preciseLabel1.TabStop = false;
            this.preciseLabel1.Text = "~Storage_021";
            // 
            // lblDbaDesc
            // 
            this.lblDbaDesc.BackColor = System.Drawing.Color.Transparent;
            this.lblDbaDesc.DoGotFocus = false;
            this.lblDbaDesc.DrawBorder = false;
            this.lblDbaDesc.EnableChangeColor = false;
            this.lblDbaDesc.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblDbaDesc.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lblDbaDesc.ForeColor = System.Drawing.Color.FromArgb(78, 105, 152);
            this.lblDbaDesc.Location = new System.Drawing.Point(19, 166);
            this.lblDbaDesc.Name = "lblDbaDesc";
            this.lblDbaDesc.ShowFocus = true;
            this.lblDbaDesc.Size = new System.Drawing.Size(425, 40);
            this.lblDbaDesc.TabIndex = 82;
            this.lblDbaDesc.TabStop = false;
            this.lblDbaDesc.Text = "~Storage_011";
            // 
            // txtAsmPassword
            // 
            this.txtAsmPassword.BackColor = System.Drawing.Color.White;
            this.txtAsmPassword.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtAsmPassword.DoGotFocus = false;
            this.txtAsmPassword.DrawBorder = true;
            this.txtAsmPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtAsmPassword.ForeColor = System.Drawing.Color.White;
            this.txtAsmPassword.Location = new System.Drawing.Point(200, 237);
            this.txtAsmPassword.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.txtAsmPassword.MaxLength = 30;
            this.txtAsmPassword.Name = "txtAsmPassword";
            this.txtAsmPassword.PasswordChar = '*';
            this.txtAsmPassword.SelectionLength = 0;
            this.txtAsmPassword.SelectionStart = 0;
            this.txtAsmPassword.Size = new System.Drawing.Size(245, 18);
            this.txtAsmPassword.TabIndex = 81;
            // 
            // cmbAsmPort
            // 
            this.cmbAsmPort.BackColor = System.Drawing.Color.Transparent;
            this.cmbAsmPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cmbAsmPort.DroppedDown = false;
            this.cmbAsmPort.Enabled = false;
            this.cmbAsmPort.Location = new System.Drawing.Point(200, 69);
            this.cmbAsmPort.Name = "cmbAsmPort";
            this.cmbAsmPort.SelectedIndex = -1;
            this.cmbAsmPort.Size = new System.Drawing.Size(245, 18);
            this.cmbAsmPort.TabIndex = 80;
            this.cmbAsmPort.Value = "";
            // 
            // lblAsmPort
            // 
            this.lblAsmPort.BackColor = System.Drawing.Color.Transparent;
            this.lblAsmPort.DoGotFocus = false;
            this.lblAsmPort.DrawBorder = false;
            this.lblAsmPort.EnableChangeColor = false;
            this.lblAsmPort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblAsmPort.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblAsmPort.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lblAsmPort.Location = new System.Drawing.Point(19, 69);
            this.lblAsmPort.Name = "lblAsmPort";
            this.lblAsmPort.ShowFocus = true;
            this.lblAsmPort.Size = new System.Drawing.Size(175, 19);
            this.lblAsmPort.TabIndex = 79;
            this.lblAsmPort.TabStop = false;
            this.lblAsmPort.Text = "~Storage_010";
            // 
            // lblAsmUser
            // 
            this.lblAsmUser.BackColor = System.Drawing.Color.Transparent;
            this.lblAsmUser.DoGotFocus = false;
            this.lblAsmUser.DrawBorder = false;
            this.lblAsmUser.EnableChangeColor = false;
            this.lblAsmUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblAsmUser.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblAsmUser.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lblAsmUser.Location = new System.Drawing.Point(19, 212);
            this.lblAsmUser.Name = "lblAsmUser";
            this.lblAsmUser.ShowFocus = true;
            this.lblAsmUser.Size = new System.Drawing.Size(175, 19);
            this.lblAsmUser.TabIndex = 78;
            this.lblAsmUser.TabStop = false;
            this.lblAsmUser.Text = "~Storage_012";
            // 
            // lblAsmPassword
            // 
            this.lblAsmPassword.BackColor = System.Drawing.Color.Transparent;
            this.lblAsmPassword.DoGotFocus = false;
            this.lblAsmPassword.DrawBorder = false;
            this.lblAsmPassword.EnableChangeColor = false;
            this.lblAsmPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblAsmPassword.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblAsmPassword.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lblAsmPassword.Location = new System.Drawing.Point(19, 237);
            this.lblAsmPassword.Name = "lblAsmPassword";
            this.lblAsmPassword.ShowFocus = true;
            this.lblAsmPassword.Size = new System.Drawing.Size(175, 19);
            this.lblAsmPassword.TabIndex = 77;
            this.lblAsmPassword.TabStop = false;
            this.lblAsmPassword.Text = "~Storage_013";
            // 
            // cmbAsmInstance
            // 
            this.cmbAsmInstance.BackColor = System.Drawing.Color.Transparent;
            this.cmbAsmInstance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cmbAsmInstance.DroppedDown = false;
            this.cmbAsmInstance.Enabled = false;
            this.cmbAsmInstance.Location = new System.Drawing.Point(200, 44);
            this.cmbAsmInstance.Name = "cmbAsmInstance";
            this.cmbAsmInstance.SelectedIndex = -1;
            this.cmbAsmInstance.Size = new System.Drawing.Size(245, 18);
            this.cmbAsmInstance.TabIndex = 76;
            this.cmbAsmInstance.Value = "";
            // 
            // lblAsmInstance
            // 
            this.lblAsmInstance.BackColor = System.Drawing.Color.Transparent;
            this.lblAsmInstance.DoGotFocus = false;
            this.lblAsmInstance.DrawBorder = false;
            this.lblAsmInstance.EnableChangeColor = false;
            this.lblAsmInstance.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblAsmInstance.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblAsmInstance.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lblAsmInstance.Location = new System.Drawing.Point(19, 44);
            this.lblAsmInstance.Name = "lblAsmInstance";
            this.lblAsmInstance.ShowFocus = true;
            this.lblAsmInstance.Size = new System.Drawing.Size(175, 19);
            this.lblAsmInstance.TabIndex = 75;
            this.lblAsmInstance.TabStop = false;
            this.lblAsmInstance.Text = "~Storage_009";
            // 
            // txtAsmUser
            // 
            this.txtAsmUser.BackColor = System.Drawing.Color.White;
            this.txtAsmUser.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtAsmUser.DoGotFocus = false;
            this.txtAsmUser.DrawBorder = true;
            this.txtAsmUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtAsmUser.ForeColor = System.Drawing.Color.White;
            this.txtAsmUser.Location = new System.Drawing.Point(200, 213);
            this.txtAsmUser.MaxLength = 32767;
            this.txtAsmUser.Name = "txtAsmUser";
            this.txtAsmUser.PasswordChar = '\0';
            this.txtAsmUser.SelectionLength = 0;
            this.txtAsmUser.SelectionStart = 0;
            this.txtAsmUser.Size = new System.Drawing.Size(245, 18);
            this.txtAsmUser.TabIndex = 74;
            // 
            // chkAsm
            // 
            this.chkAsm.Enabled = false;
            this.chkAsm.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkAsm.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkAsm.Location = new System.Drawing.Point(19, 19);
            this.chkAsm.Name = "chkAsm";
            this.chkAsm.Size = new System.Drawing.Size(121, 18);
            this.chkAsm.TabIndex = 12;
            this.chkAsm.Text = "~Storage_008";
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
            this.tabEmc.ResumeLayout(false);
            this.tabEmcAsm.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        public com.precise.shared.BaseControls.PreciseCombo cmbAsmPort;
        public com.precise.shared.BaseControls.PreciseCombo cmbAsmInstance;
        private com.precise.shared.BaseControls.PreciseTabPage tabEmc;
        private com.precise.shared.BaseControls.PreciseTabPage tabEmcAsm;
        private com.precise.shared.BaseControls.PreciseCheckbox chkAsm;
        private com.precise.shared.BaseControls.PreciseLabel lblAsmInstance;
        private com.precise.shared.BaseControls.PreciseTextBox txtAsmUser;
        private com.precise.shared.BaseControls.PreciseLabel lblAsmPort;
        private com.precise.shared.BaseControls.PreciseLabel lblAsmUser;
        private com.precise.shared.BaseControls.PreciseLabel lblAsmPassword;
        private com.precise.shared.BaseControls.PreciseTextBox txtAsmPassword;
        private com.precise.shared.BaseControls.PreciseLabel lblDbaDesc;
        private com.precise.shared.BaseControls.PreciseTextBox txtDatabaseFile;
        private com.precise.shared.BaseControls.PreciseButton btnDatabaseFile;
        private com.precise.shared.BaseControls.PreciseLabel lbl2624;
        private com.precise.shared.BaseControls.PreciseLabel lblGatePort;
        private com.precise.shared.BaseControls.PreciseTextBox txtGatePort;
        private com.precise.shared.BaseControls.PreciseLabel lblGateIp;
        private com.precise.shared.BaseControls.PreciseTextBox txtGateIp;
        private com.precise.shared.BaseControls.PreciseCheckbox chkGate;
        private com.precise.shared.BaseControls.PreciseLabel preciseLabel2;
        private com.precise.shared.BaseControls.PreciseTextBox txtAsmHome;
        private com.precise.shared.BaseControls.PreciseLabel preciseLabel1;
    }
}

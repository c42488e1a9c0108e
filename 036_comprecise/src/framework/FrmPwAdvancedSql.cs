/*
 * A tabbed dialog for advanced SQL Server settings: manual schema with partitioning and database
 * version, file groups, and collation and sizes for a new database. OnLoad copies the shared
 * InstallParameters values into the controls, and the OK handler validates the input and writes it
 * back, so the dialog edits that shared state in place. The wizard given to the constructor
 * supplies help parameters and fills the collation list from an XML response. The tab chosen by
 * removeNewDatabaseTab is applied only in OnLoad, so that call has to come before the dialog is
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using com.precise.shared.resource;
using com.precise.shared.BaseControls;
using com.precise.shared.i3WizardFramework;
using System.Security.Principal;

using com.precise.shared;


namespace com.precise.framework
{
    public class FrmPwAdvancedSql : APM_BaseDialog
    {
        private System.ComponentModel.IContainer components = null;

        private PreciseTabControl tabSqlPwAdvanced;
        private PreciseTabPage tabManualSchema;
        public PreciseCheckbox chkManualSchema;
        public PreciseCheckbox chkUsePartition;
        protected PreciseCombo comboDbVersion;
        private PreciseLabel labelPwDbVersion;
        private PreciseTabPage tabFileGroups;
        private PreciseLabel label2;
        private PreciseLabel label1;
        private PreciseTextBox txtFileGroups;
        private PreciseLabel label3;
        private PreciseTabPage tabNewDatabaseParameters;
        private PreciseLabel label5;
        private PreciseLabel label4;
        protected PreciseCombo cmbCollation;
        private PreciseTextBox txtLogSize;
        private PreciseLabel label8;
        private PreciseTextBox txtDataGrowth;
        private PreciseLabel label7;
        private PreciseTextBox txtDataSize;
        private PreciseLabel label6;
        private PreciseTextBox txtLogGrowth;
        private PreciseLabel label9;

        private PreciseValidation m_validation;
        private APM_Wizard m_wizard;

        /// <summary>
        /// Tab index that OnLoad selects; it is 0 unless removeNewDatabaseTab(false) sets it to 2.
        /// </summary>
        private int m_SelectedIndex;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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
            this.tabSqlPwAdvanced = new com.precise.shared.BaseControls.PreciseTabControl();
            this.tabManualSchema = new com.precise.shared.BaseControls.PreciseTabPage();
            this.label3 = new com.precise.shared.BaseControls.PreciseLabel();
            this.chkUsePartition = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.comboDbVersion = new com.precise.shared.BaseControls.PreciseCombo();
            this.labelPwDbVersion = new com.precise.shared.BaseControls.PreciseLabel();
            this.chkManualSchema = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.tabFileGroups = new com.precise.shared.BaseControls.PreciseTabPage();
            this.txtFileGroups = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label2 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.tabNewDatabaseParameters = new com.precise.shared.BaseControls.PreciseTabPage();
            this.txtLogGrowth = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label9 = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtLogSize = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label8 = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtDataGrowth = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label7 = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtDataSize = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label5 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label6 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label4 = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbCollation = new com.precise.shared.BaseControls.PreciseCombo();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.tabSqlPwAdvanced.SuspendLayout();
            this.tabManualSchema.SuspendLayout();
            this.tabFileGroups.SuspendLayout();
            this.tabNewDatabaseParameters.SuspendLayout();
            this.SuspendLayout();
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
            // panelContainer
            // 
            this.panelContainer.Controls.Add(this.tabSqlPwAdvanced);
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new System.Drawing.Size(57, 14);
            this.lblTitle.Text = "~117Title";
            // 
            // tabSqlPwAdvanced
            // 
            this.tabSqlPwAdvanced.Controls.Add(this.tabManualSchema);
            this.tabSqlPwAdvanced.Controls.Add(this.tabFileGroups);
            this.tabSqlPwAdvanced.Controls.Add(this.tabNewDatabaseParameters);
            this.tabSqlPwAdvanced.Location = new System.Drawing.Point(0, 0);
            this.tabSqlPwAdvanced.Margin = new System.Windows.Forms.Padding(0);
            this.tabSqlPwAdvanced.Name = "tabSqlPwAdvanced";
            this.tabSqlPwAdvanced.Padding = new System.Drawing.Point(0, 0);
            this.tabSqlPwAdvanced.SelectedIndex = 0;
            this.tabSqlPwAdvanced.Size = new System.Drawing.Size(478, 389);
            this.tabSqlPwAdvanced.TabIndex = 0;
            this.tabSqlPwAdvanced.Text = "tabManualSchema";
            this.tabSqlPwAdvanced.Deselecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabSqlPwAdvanced_Deselecting);
            // 
            // tabManualSchema
            // 
            this.tabManualSchema.BackColor = System.Drawing.Color.White;
            this.tabManualSchema.Controls.Add(this.label3);
            this.tabManualSchema.Controls.Add(this.chkUsePartition);
            this.tabManualSchema.Controls.Add(this.comboDbVersion);
            this.tabManualSchema.Controls.Add(this.labelPwDbVersion);
            this.tabManualSchema.Controls.Add(this.chkManualSchema);
            this.tabManualSchema.Location = new System.Drawing.Point(4, 25);
            this.tabManualSchema.Name = "tabManualSchema";
            this.tabManualSchema.Size = new System.Drawing.Size(470, 360);
            this.tabManualSchema.TabIndex = 0;
            this.tabManualSchema.Text = "~manualSchemaTab";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.DoGotFocus = false;
            this.label3.DrawBorder = false;
            this.label3.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label3.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label3.Location = new System.Drawing.Point(19, 19);
            this.label3.Margin = new System.Windows.Forms.Padding(0);
            this.label3.Name = "label3";
            this.label3.ShowFocus = true;
            this.label3.Size = new System.Drawing.Size(438, 30);
            this.label3.TabIndex = 44;
            this.label3.TabStop = false;
            this.label3.Text = "~TabManualSchemaDesc";
            // 
            // chkUsePartition
            // 
            this.chkUsePartition.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkUsePartition.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkUsePartition.Location = new System.Drawing.Point(38, 81);
            this.chkUsePartition.Margin = new System.Windows.Forms.Padding(0);
            this.chkUsePartition.Name = "chkUsePartition";
            this.chkUsePartition.Size = new System.Drawing.Size(144, 18);
            this.chkUsePartition.TabIndex = 41;
            this.chkUsePartition.Text = "~usePartitionDesc";
            // 
            // comboDbVersion
            // 
            this.comboDbVersion.BackColor = System.Drawing.Color.Transparent;
            this.comboDbVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboDbVersion.Location = new System.Drawing.Point(38, 131);
            this.comboDbVersion.Margin = new System.Windows.Forms.Padding(0);
            this.comboDbVersion.Name = "comboDbVersion";
            this.comboDbVersion.SelectedIndex = -1;
            this.comboDbVersion.Size = new System.Drawing.Size(245, 18);
            this.comboDbVersion.TabIndex = 43;
            this.comboDbVersion.Value = "";
            // 
            // labelPwDbVersion
            // 
            this.labelPwDbVersion.BackColor = System.Drawing.Color.Transparent;
            this.labelPwDbVersion.DoGotFocus = false;
            this.labelPwDbVersion.DrawBorder = false;
            this.labelPwDbVersion.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labelPwDbVersion.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.labelPwDbVersion.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.labelPwDbVersion.Location = new System.Drawing.Point(38, 106);
            this.labelPwDbVersion.Margin = new System.Windows.Forms.Padding(0);
            this.labelPwDbVersion.Name = "labelPwDbVersion";
            this.labelPwDbVersion.ShowFocus = true;
            this.labelPwDbVersion.Size = new System.Drawing.Size(260, 20);
            this.labelPwDbVersion.TabIndex = 42;
            this.labelPwDbVersion.TabStop = false;
            this.labelPwDbVersion.Text = "~pwDbVersionDesc";
            // 
            // chkManualSchema
            // 
            this.chkManualSchema.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkManualSchema.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkManualSchema.Location = new System.Drawing.Point(19, 56);
            this.chkManualSchema.Name = "chkManualSchema";
            this.chkManualSchema.Size = new System.Drawing.Size(165, 18);
            this.chkManualSchema.TabIndex = 37;
            this.chkManualSchema.Text = "~manualSchemaDesc";
            this.chkManualSchema.CheckedChanged += new System.EventHandler(this.chkManualSchema_CheckedChanged);
            // 
            // tabFileGroups
            // 
            this.tabFileGroups.BackColor = System.Drawing.Color.White;
            this.tabFileGroups.Controls.Add(this.txtFileGroups);
            this.tabFileGroups.Controls.Add(this.label2);
            this.tabFileGroups.Controls.Add(this.label1);
            this.tabFileGroups.Location = new System.Drawing.Point(4, 25);
            this.tabFileGroups.Name = "tabFileGroups";
            this.tabFileGroups.Size = new System.Drawing.Size(470, 360);
            this.tabFileGroups.TabIndex = 1;
            this.tabFileGroups.Text = "~fileGroupsTab";
            // 
            // txtFileGroups
            // 
            this.txtFileGroups.BackColor = System.Drawing.Color.White;
            this.txtFileGroups.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtFileGroups.DoGotFocus = false;
            this.txtFileGroups.DrawBorder = true;
            this.txtFileGroups.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtFileGroups.ForeColor = System.Drawing.Color.White;
            this.txtFileGroups.Location = new System.Drawing.Point(200, 44);
            this.txtFileGroups.Margin = new System.Windows.Forms.Padding(0);
            this.txtFileGroups.MaxLength = 32767;
            this.txtFileGroups.Name = "txtFileGroups";
            this.txtFileGroups.PasswordChar = '\0';
            this.txtFileGroups.SelectionLength = 0;
            this.txtFileGroups.SelectionStart = 0;
            this.txtFileGroups.Size = new System.Drawing.Size(257, 18);
            this.txtFileGroups.TabIndex = 47;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.DoGotFocus = false;
            this.label2.DrawBorder = false;
            this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label2.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label2.Location = new System.Drawing.Point(19, 44);
            this.label2.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.label2.Name = "label2";
            this.label2.ShowFocus = true;
            this.label2.Size = new System.Drawing.Size(99, 14);
            this.label2.TabIndex = 43;
            this.label2.TabStop = false;
            this.label2.Text = "~fileGroupsField";
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.DoGotFocus = false;
            this.label1.DrawBorder = false;
            this.label1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label1.Location = new System.Drawing.Point(19, 19);
            this.label1.Margin = new System.Windows.Forms.Padding(0);
            this.label1.Name = "label1";
            this.label1.ShowFocus = true;
            this.label1.Size = new System.Drawing.Size(438, 13);
            this.label1.TabIndex = 43;
            this.label1.TabStop = false;
            this.label1.Text = "~fileGroupsDesc";
            // 
            // tabNewDatabaseParameters
            // 
            this.tabNewDatabaseParameters.BackColor = System.Drawing.Color.White;
            this.tabNewDatabaseParameters.Controls.Add(this.txtLogGrowth);
            this.tabNewDatabaseParameters.Controls.Add(this.label9);
            this.tabNewDatabaseParameters.Controls.Add(this.txtLogSize);
            this.tabNewDatabaseParameters.Controls.Add(this.label8);
            this.tabNewDatabaseParameters.Controls.Add(this.txtDataGrowth);
            this.tabNewDatabaseParameters.Controls.Add(this.label7);
            this.tabNewDatabaseParameters.Controls.Add(this.txtDataSize);
            this.tabNewDatabaseParameters.Controls.Add(this.label5);
            this.tabNewDatabaseParameters.Controls.Add(this.label6);
            this.tabNewDatabaseParameters.Controls.Add(this.label4);
            this.tabNewDatabaseParameters.Controls.Add(this.cmbCollation);
            this.tabNewDatabaseParameters.Location = new System.Drawing.Point(4, 25);
            this.tabNewDatabaseParameters.Name = "tabNewDatabaseParameters";
            this.tabNewDatabaseParameters.Size = new System.Drawing.Size(470, 360);
            this.tabNewDatabaseParameters.TabIndex = 2;
            this.tabNewDatabaseParameters.Text = "~newDatabaseTab";
            // 
            // txtLogGrowth
            // 
            this.txtLogGrowth.BackColor = System.Drawing.Color.White;
            this.txtLogGrowth.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtLogGrowth.DoGotFocus = false;
            this.txtLogGrowth.DrawBorder = true;
            this.txtLogGrowth.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtLogGrowth.ForeColor = System.Drawing.Color.White;
            this.txtLogGrowth.Location = new System.Drawing.Point(200, 144);
            this.txtLogGrowth.MaxLength = 32767;
            this.txtLogGrowth.Name = "txtLogGrowth";
            this.txtLogGrowth.PasswordChar = '\0';
            this.txtLogGrowth.SelectionLength = 0;
            this.txtLogGrowth.SelectionStart = 0;
            this.txtLogGrowth.Size = new System.Drawing.Size(257, 18);
            this.txtLogGrowth.TabIndex = 52;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.DoGotFocus = false;
            this.label9.DrawBorder = false;
            this.label9.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label9.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label9.Location = new System.Drawing.Point(19, 144);
            this.label9.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.label9.Name = "label9";
            this.label9.ShowFocus = true;
            this.label9.Size = new System.Drawing.Size(110, 14);
            this.label9.TabIndex = 51;
            this.label9.TabStop = false;
            this.label9.Text = "~pwSqlLogGrowth";
            // 
            // txtLogSize
            // 
            this.txtLogSize.BackColor = System.Drawing.Color.White;
            this.txtLogSize.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtLogSize.DoGotFocus = false;
            this.txtLogSize.DrawBorder = true;
            this.txtLogSize.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtLogSize.ForeColor = System.Drawing.Color.White;
            this.txtLogSize.Location = new System.Drawing.Point(200, 119);
            this.txtLogSize.MaxLength = 32767;
            this.txtLogSize.Name = "txtLogSize";
            this.txtLogSize.PasswordChar = '\0';
            this.txtLogSize.SelectionLength = 0;
            this.txtLogSize.SelectionStart = 0;
            this.txtLogSize.Size = new System.Drawing.Size(257, 18);
            this.txtLogSize.TabIndex = 52;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.DoGotFocus = false;
            this.label8.DrawBorder = false;
            this.label8.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label8.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label8.Location = new System.Drawing.Point(19, 119);
            this.label8.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.label8.Name = "label8";
            this.label8.ShowFocus = true;
            this.label8.Size = new System.Drawing.Size(94, 14);
            this.label8.TabIndex = 51;
            this.label8.TabStop = false;
            this.label8.Text = "~pwSqlLogSize";
            // 
            // txtDataGrowth
            // 
            this.txtDataGrowth.BackColor = System.Drawing.Color.White;
            this.txtDataGrowth.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtDataGrowth.DoGotFocus = false;
            this.txtDataGrowth.DrawBorder = true;
            this.txtDataGrowth.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtDataGrowth.ForeColor = System.Drawing.Color.White;
            this.txtDataGrowth.Location = new System.Drawing.Point(200, 94);
            this.txtDataGrowth.MaxLength = 32767;
            this.txtDataGrowth.Name = "txtDataGrowth";
            this.txtDataGrowth.PasswordChar = '\0';
            this.txtDataGrowth.SelectionLength = 0;
            this.txtDataGrowth.SelectionStart = 0;
            this.txtDataGrowth.Size = new System.Drawing.Size(257, 18);
            this.txtDataGrowth.TabIndex = 50;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.DoGotFocus = false;
            this.label7.DrawBorder = false;
            this.label7.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label7.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label7.Location = new System.Drawing.Point(19, 94);
            this.label7.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.label7.Name = "label7";
            this.label7.ShowFocus = true;
            this.label7.Size = new System.Drawing.Size(116, 14);
            this.label7.TabIndex = 49;
            this.label7.TabStop = false;
            this.label7.Text = "~pwSqlDataGrowth";
            // 
            // txtDataSize
            // 
            this.txtDataSize.BackColor = System.Drawing.Color.White;
            this.txtDataSize.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtDataSize.DoGotFocus = false;
            this.txtDataSize.DrawBorder = true;
            this.txtDataSize.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtDataSize.ForeColor = System.Drawing.Color.White;
            this.txtDataSize.Location = new System.Drawing.Point(200, 69);
            this.txtDataSize.MaxLength = 32767;
            this.txtDataSize.Name = "txtDataSize";
            this.txtDataSize.PasswordChar = '\0';
            this.txtDataSize.SelectionLength = 0;
            this.txtDataSize.SelectionStart = 0;
            this.txtDataSize.Size = new System.Drawing.Size(257, 18);
            this.txtDataSize.TabIndex = 48;
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.DoGotFocus = false;
            this.label5.DrawBorder = false;
            this.label5.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label5.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label5.Location = new System.Drawing.Point(19, 19);
            this.label5.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.label5.Name = "label5";
            this.label5.ShowFocus = true;
            this.label5.Size = new System.Drawing.Size(438, 13);
            this.label5.TabIndex = 46;
            this.label5.TabStop = false;
            this.label5.Text = "~newDatabaseDesc";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.DoGotFocus = false;
            this.label6.DrawBorder = false;
            this.label6.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label6.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label6.Location = new System.Drawing.Point(19, 69);
            this.label6.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.label6.Name = "label6";
            this.label6.ShowFocus = true;
            this.label6.Size = new System.Drawing.Size(99, 14);
            this.label6.TabIndex = 45;
            this.label6.TabStop = false;
            this.label6.Text = "~pwSqlDataSize";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.DoGotFocus = false;
            this.label4.DrawBorder = false;
            this.label4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label4.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label4.Location = new System.Drawing.Point(19, 44);
            this.label4.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
            this.label4.Name = "label4";
            this.label4.ShowFocus = true;
            this.label4.Size = new System.Drawing.Size(153, 14);
            this.label4.TabIndex = 45;
            this.label4.TabStop = false;
            this.label4.Text = "~pwSqlDatabaseCollation";
            // 
            // cmbCollation
            // 
            this.cmbCollation.BackColor = System.Drawing.Color.Transparent;
            this.cmbCollation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCollation.Location = new System.Drawing.Point(200, 44);
            this.cmbCollation.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.cmbCollation.Name = "cmbCollation";
            this.cmbCollation.SelectedIndex = -1;
            this.cmbCollation.Size = new System.Drawing.Size(257, 18);
            this.cmbCollation.TabIndex = 44;
            this.cmbCollation.Value = "";
            // 
            // FrmPwAdvancedSql
            // 
            this.ClientSize = new System.Drawing.Size(480, 517);
            this.DialogDescription = "~117Title";
            this.Name = "FrmPwAdvancedSql";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Text = "~117Title";
            this.panelContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabSqlPwAdvanced.ResumeLayout(false);
            this.tabManualSchema.ResumeLayout(false);
            this.tabFileGroups.ResumeLayout(false);
            this.tabFileGroups.PerformLayout();
            this.tabNewDatabaseParameters.ResumeLayout(false);
            this.tabNewDatabaseParameters.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        public FrmPwAdvancedSql(APM_Wizard wizard)
        {
            InitializeComponent();
            // The version list is fixed, and the chosen entry is read and written through Value.
            comboDbVersion.Items.AddRange(new object[] { "2005", "2008", "2012", "2014" });
            txtLogGrowth.SetMaskRegularExpression("^[0-9]+$");
            txtLogSize.SetMaskRegularExpression("^[0-9]+$");
            txtDataGrowth.SetMaskRegularExpression("^[0-9]+$");
            // Data size must be a whole number of at least 3: either one digit from 3 to 9, or
            // several digits with no leading zero. For example "3" and "10" match, but "2" and
            // "05" do not. The other three fields accept any string of digits, including "0".
            txtDataSize.SetMaskRegularExpression("^([3-9]|[1-9][0-9]+)$");

            // Control texts such as "~117Title" are resource keys resolved here; the form's own
            // Text is resolved on its own.
            clsResource.TranslateControls(this.Controls);
            this.Text = clsResource.GetTRes(this.Text);

            m_validation = new PreciseValidation();
            setValidationControls();

            // Validate checks these controls both on OK and on every tab switch, so they count
            // even when they sit on a tab that is not shown.
            m_validation.SetControl(txtDataGrowth);
            m_validation.SetControl(txtDataSize);
            m_validation.SetControl(txtFileGroups);
            m_validation.SetControl(txtLogGrowth);
            m_validation.SetControl(txtLogSize);
            m_validation.SetControl(comboDbVersion);
            m_validation.SetControl(cmbCollation);

            this.initHelpParams(wizard.strSrcFilesPath, "FrmPwAdvancedSql");

            m_wizard = wizard;
            m_SelectedIndex = 0;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {


            if (!m_validation.Validate())
            {
                // Setting DialogResult to None keeps the dialog open and returns before anything
                // is written to InstallParameters.
                this.DialogResult = System.Windows.Forms.DialogResult.None;
                return;
            }


            InstallParameters.PwManualSchema = chkManualSchema.Checked;
            InstallParameters.PwPartitioned = chkUsePartition.Checked;
            InstallParameters.PwVersion = comboDbVersion.Value;
            InstallParameters.PwSqlFileGroup = txtFileGroups.Text;
            // Collation is saved from the combo's Text, while the version is saved from Value.
            InstallParameters.PwSqlCollation = cmbCollation.Text;
            InstallParameters.PwSqlDataSize = txtDataSize.Text;
            InstallParameters.PwSqlDataGrowth = txtDataGrowth.Text;
            InstallParameters.PwSqlLogSize = txtLogSize.Text;
            InstallParameters.PwSqlLogGrowth = txtLogGrowth.Text;
        }

        public void fillCollationCombo(XmlDocument response)
        {
            // Each row found at this path supplies its "collation" column as one combo entry.
            m_wizard.FillComboFW(response, cmbCollation, "//responses/response/collation/detected/rowset/row", "collation", "");
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.chkManualSchema.Checked = InstallParameters.PwManualSchema;
            this.chkUsePartition.Checked = InstallParameters.PwPartitioned;
            this.comboDbVersion.Value = InstallParameters.PwVersion;
            this.txtFileGroups.Text = InstallParameters.PwSqlFileGroup;

            // Called directly because CheckedChanged does not fire when the loaded value equals
            // the checkbox's current state.
            setManualSchemaDependants(this.chkManualSchema.Checked);

            this.cmbCollation.Text = InstallParameters.PwSqlCollation;
            this.txtDataSize.Text = InstallParameters.PwSqlDataSize;
            this.txtDataGrowth.Text = InstallParameters.PwSqlDataGrowth;
            this.txtLogSize.Text = InstallParameters.PwSqlLogSize;
            this.txtLogGrowth.Text = InstallParameters.PwSqlLogGrowth;

            // Opens the new-database tab when removeNewDatabaseTab(false) was called; otherwise
            // opens the first tab.
            this.tabSqlPwAdvanced.SelectedIndex = m_SelectedIndex;

          
        }

        private void setManualSchemaDependants(bool enable)
        {
            this.chkUsePartition.Enabled = enable;
            this.labelPwDbVersion.Enabled = enable;
            this.comboDbVersion.Enabled = enable;
        }

        private void chkManualSchema_CheckedChanged(object sender, EventArgs e)
        {

            setValidationControls();

            setManualSchemaDependants(this.chkManualSchema.Checked);
        }

        private void setValidationControls()
        {           

        }

        private void tabSqlPwAdvanced_Deselecting(object sender, TabControlCancelEventArgs e)
        {
            // Cancelling Deselecting keeps the user on the current tab while any registered
            // control fails validation.
            if (!m_validation.Validate())
                e.Cancel = true;
        }

        /// <summary>
        /// Passing true removes the new-database tab and disables collation, leaving the selected
        /// index unchanged. Passing false enables collation and makes OnLoad open index 2.
        /// </summary>
        public void removeNewDatabaseTab(bool removeTab)
        {
            if(removeTab)
            {
                this.cmbCollation.Enabled = false;
                tabSqlPwAdvanced.TabPages.Remove(tabNewDatabaseParameters);
            }
            else
            {
                this.cmbCollation.Enabled = true;
                m_SelectedIndex = 2;
            }
            
        }

    }

}

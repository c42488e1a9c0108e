/*
 * Wizard dialog where the user chooses whether the Oracle schema is created manually and, if so,
 * whether it is partitioned and which database version it targets. OnLoad copies the stored
 * InstallParameters values into the controls, and the OK handler writes them back. The
 * manual-schema checkbox enables or disables the partition and version controls. The version combo
 * is validated only when manual schema is checked.
 */
using System;
using System.Windows.Forms;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;


namespace com.precise.framework
{
	/// <summary>
	/// Summary description for AdvancedOracle.
	/// </summary>
	public class FrmPwAdvancedOracle_manualSchema : com.precise.shared.i3WizardFramework.APM_BaseDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>

		private com.precise.shared.BaseControls.PreciseValidation m_validation;
		private com.precise.shared.BaseControls.PreciseTabControl xtraTabControl1;
		private com.precise.shared.BaseControls.PreciseTabPage tabManualSchema;
		public com.precise.shared.BaseControls.PreciseCheckbox chkManualSchema;
		public com.precise.shared.BaseControls.PreciseCheckbox checkBox1;
		private APMControls.GridView tblServers;
		private System.Data.DataColumn clmTablespace;
		private System.Data.DataColumn clmInitialSize;
		private System.Data.DataColumn clmUnifomSize;
		public com.precise.shared.BaseControls.PreciseCheckbox chkUsePartition;

		private System.ComponentModel.IContainer components = null;
        protected com.precise.shared.BaseControls.PreciseCombo comboDbVersion;
        private com.precise.shared.BaseControls.PreciseLabel labelPwDbVersion;
        private com.precise.shared.BaseControls.PreciseLabel label3;

		public FrmPwAdvancedOracle_manualSchema(APM_BaseWizard wizard)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // Items are added here, before OnLoad assigns the stored version, so that value can
            // match an entry.
            comboDbVersion.Items.AddRange(new object[] {
            "9i",
            "10g",
            "11g",
            "12c"});
            
			// Replaces the resource keys in the control texts and in the caption with translated
			// strings.
			clsResource.TranslateControls(this.Controls);
			Text = clsResource.GetTRes(Text);

			m_validation = new com.precise.shared.BaseControls.PreciseValidation();
            // Only the version combo is registered, so Validate checks just that control.
            m_validation.SetControl(comboDbVersion);
            

			initHelpParams(wizard.strSrcFilesPath, "FrmPwAdvancedOracle_manualSchema");
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
            if (chkManualSchema.Checked)
            {
                if (!m_validation.Validate())
                {
                    // Clears the result the OK click would return, so the dialog stays open and
                    // nothing is saved.
                    this.DialogResult = DialogResult.None;
                    return;
                }
            }
            InstallParameters.PwManualSchema = chkManualSchema.Checked;
			InstallParameters.PwPartitioned=chkUsePartition.Checked;
            // Partition and version are saved even when manual schema is off; the disabled
            // controls keep their values.
            InstallParameters.PwVersion = comboDbVersion.Value;
		}

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            chkManualSchema.Checked = InstallParameters.PwManualSchema;
            chkUsePartition.Checked = InstallParameters.PwPartitioned;
            comboDbVersion.Value = InstallParameters.PwVersion;

            // Called directly because setting Checked to its current value raises no
            // CheckedChanged event. For example, if the stored value is false and the box is
            // already unchecked, the dependent controls would otherwise stay enabled.
            setManualSchemaDependants(chkManualSchema.Checked);
        }

        private void setManualSchemaDependants(bool enable)
        {
            chkUsePartition.Enabled = enable;
            labelPwDbVersion.Enabled = enable;
            comboDbVersion.Enabled = enable;
        }

        private void chkManualSchema_CheckedChanged(object sender, EventArgs e)
        {
            setManualSchemaDependants(chkManualSchema.Checked);
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not from the finalizer.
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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.xtraTabControl1 = new com.precise.shared.BaseControls.PreciseTabControl();
            this.tabManualSchema = new com.precise.shared.BaseControls.PreciseTabPage();
            this.label3 = new com.precise.shared.BaseControls.PreciseLabel();
            this.chkUsePartition = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.comboDbVersion = new com.precise.shared.BaseControls.PreciseCombo();
            this.labelPwDbVersion = new com.precise.shared.BaseControls.PreciseLabel();
            this.chkManualSchema = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.checkBox1 = new com.precise.shared.BaseControls.PreciseCheckbox();
            this.tblServers = new APMControls.GridView();
            this.clmTablespace = new System.Data.DataColumn();
            this.clmInitialSize = new System.Data.DataColumn();
            this.clmUnifomSize = new System.Data.DataColumn();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.xtraTabControl1.SuspendLayout();
            this.tabManualSchema.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tblServers)).BeginInit();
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
            this.panelContainer.Controls.Add(this.xtraTabControl1);
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new System.Drawing.Size(57, 14);
            this.lblTitle.Text = "~117Title";
            // 
            // xtraTabControl1
            // 
            this.xtraTabControl1.Controls.Add(this.tabManualSchema);
            this.xtraTabControl1.Location = new System.Drawing.Point(0, 0);
            this.xtraTabControl1.Name = "xtraTabControl1";
            this.xtraTabControl1.SelectedIndex = 0;
            this.xtraTabControl1.Size = new System.Drawing.Size(478, 392);
            this.xtraTabControl1.TabIndex = 8;
            this.xtraTabControl1.Text = "tabManualSchema";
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
            this.tabManualSchema.Size = new System.Drawing.Size(470, 363);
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
            this.label3.Size = new System.Drawing.Size(437, 30);
            this.label3.TabIndex = 45;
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
            this.chkUsePartition.TabIndex = 38;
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
            this.comboDbVersion.TabIndex = 40;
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
            this.labelPwDbVersion.TabIndex = 39;
            this.labelPwDbVersion.TabStop = false;
            this.labelPwDbVersion.Text = "~pwDbVersionDesc";
            // 
            // chkManualSchema
            // 
            this.chkManualSchema.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkManualSchema.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkManualSchema.Location = new System.Drawing.Point(19, 56);
            this.chkManualSchema.Margin = new System.Windows.Forms.Padding(0);
            this.chkManualSchema.Name = "chkManualSchema";
            this.chkManualSchema.Size = new System.Drawing.Size(165, 18);
            this.chkManualSchema.TabIndex = 37;
            this.chkManualSchema.Text = "~manualSchemaDesc";
            this.chkManualSchema.CheckedChanged += new System.EventHandler(this.chkManualSchema_CheckedChanged);
            // 
            // checkBox1
            // 
            this.checkBox1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBox1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.checkBox1.Location = new System.Drawing.Point(7, 24);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(78, 18);
            this.checkBox1.TabIndex = 37;
            this.checkBox1.Text = "~9999";
            // 
            // tblServers
            // 
            this.tblServers.Appearance.FixedLine.Options.UseTextOptions = true;
            this.tblServers.Appearance.FixedLine.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.tblServers.Appearance.HeaderPanel.Options.UseBorderColor = true;
            this.tblServers.Appearance.HeaderPanel.Options.UseFont = true;
            this.tblServers.Appearance.HeaderPanel.Options.UseTextOptions = true;
            this.tblServers.Name = "tblServers";
            this.tblServers.OptionsCustomization.AllowColumnMoving = false;
            this.tblServers.OptionsCustomization.AllowFilter = false;
            this.tblServers.OptionsCustomization.AllowGroup = false;
            this.tblServers.OptionsCustomization.AllowSort = false;
            this.tblServers.OptionsSelection.UseIndicatorForSelection = false;
            this.tblServers.OptionsView.EnableAppearanceEvenRow = true;
            this.tblServers.OptionsView.EnableAppearanceOddRow = true;
            this.tblServers.OptionsView.ShowGroupPanel = false;
            // 
            // clmTablespace
            // 
            this.clmTablespace.ColumnName = "~Tablespace";
            this.clmTablespace.ReadOnly = true;
            // 
            // clmInitialSize
            // 
            this.clmInitialSize.ColumnName = "~InitialSize";
            // 
            // clmUnifomSize
            // 
            this.clmUnifomSize.ColumnName = "~UniformSize";
            // 
            // FrmPwAdvancedOracle_manualSchema
            // 
            this.ClientSize = new System.Drawing.Size(480, 517);
            this.DialogDescription = "~117Title";
            this.Name = "FrmPwAdvancedOracle_manualSchema";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "~117Title";
            this.panelContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.xtraTabControl1.ResumeLayout(false);
            this.tabManualSchema.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tblServers)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}

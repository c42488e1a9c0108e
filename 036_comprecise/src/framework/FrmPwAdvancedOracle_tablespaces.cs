/*
 * Edits tablespace settings for an Oracle schema wizard step, reading and storing them in static
 * InstallParameters fields. The constructor defines the grid columns, translates texts and sets up
 * help for the step. OnLoad copies the stored values into the controls, fills the temp tablespace
 * combo from discovered instance details, then restores the name and file texts. The OK click
 * writes the control values back. Typing in the combo proposes a datafile name, while picking from
 * its list clears and disables the datafile box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using DevExpress.XtraGrid.Columns;
using APMControls;
using com.precise.shared.BaseControls;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;

namespace com.precise.framework
{
	/// <summary>
	/// Summary description for FrmPwAdvancedOracle_tablespaces.
	/// </summary>
	public class FrmPwAdvancedOracle_tablespaces : APM_BaseDialog
	{
		public const string DIALOG_NAME = "FrmPwAdvancedOracle_tablespaces";

		/// <summary>
		/// Kept for OnLoad, which needs the step's wizard and its discovery response.
		/// </summary>
		StepOracleSchema m_step;
		/// <summary>
		/// Required designer variable.
		/// </summary>

		private com.precise.shared.BaseControls.PreciseTabControl xtraTabControl1;
		public com.precise.shared.BaseControls.PreciseCheckbox checkBox1;
		private com.precise.shared.BaseControls.PreciseTabPage tabTablespaces;
		private APMControls.GridView tblServers;

		private APMControls.GridControl tablespacesGridControl;
		private APMControls.GridView tblTablespaces;
		private DataColumn clmTablespace;
		private DataColumn clmInitialSize;
		private DataColumn clmUnifomSize;
		private PreciseLabel lblTablespacesDesc;
		private com.precise.shared.BaseControls.PreciseLabel label2;
		private com.precise.shared.BaseControls.PreciseTextBox I3EditDatafile;
		protected com.precise.shared.BaseControls.PreciseCombo I3ComboTempTablespace;
		private com.precise.shared.BaseControls.PreciseLabel label3;
		private com.precise.shared.BaseControls.PreciseLabel label1;
		public com.precise.shared.BaseControls.PreciseCheckbox chkUseBigfile;
		private System.ComponentModel.IContainer components = null;

		public FrmPwAdvancedOracle_tablespaces(StepOracleSchema step)
		{
			InitializeComponent();

			// Four columns: a string name and three int sizes; Bind and AllowEditForAllColumns
			// come after SetColumns, so they act on these columns.
			tblTablespaces.SetColumns(new Column[] {
													   new Column("colTableSpacename", clsResource.GetRes("TablespaceColumnName"), typeof(string), 37, false, 30),
													   new Column("colInitialSize", clsResource.GetRes("TablespaceColumnInitialSize"), typeof(int), 20, false),
													   new Column("colExtentSize", clsResource.GetRes("TablespaceColumnExtentSize"), typeof(int), 22, false),
													   new Column("colUniformSize", clsResource.GetRes("TablespaceColumnUniformSize"), typeof(int), 21, false)
												   });
			tblTablespaces.Bind();
			tblTablespaces.AllowEditForAllColumns(true);

			clsResource.TranslateControls(this.Controls);
			// The form's own caption is not part of this.Controls, so it is translated separately.
			this.Text = clsResource.GetTRes(this.Text);

			m_step = step;
			initHelpParams(step.Wizard.strSrcFilesPath, DIALOG_NAME);
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// Values are stored only here, so closing the dialog any other way leaves
			// InstallParameters as they were.
			InstallParameters.PwOracleTablespacesGrid = InstallParameters.getGridViewData(tablespacesGridControl);
			InstallParameters.PwOracleTempTablespaceName = I3ComboTempTablespace.Text;
			InstallParameters.PwOracleTempTablespaceFile = I3EditDatafile.Text;
			InstallParameters.PwOracleUseBigfileForTablespaces = chkUseBigfile.Checked;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			// Runs after base.OnLoad, so each opening shows the values last saved by OK.
			InstallParameters.setGridViewData(tablespacesGridControl, InstallParameters.PwOracleTablespacesGrid);
			I3ComboTempTablespace.Text = InstallParameters.PwOracleTempTablespaceName;
			I3EditDatafile.Text = InstallParameters.PwOracleTempTablespaceFile;
			chkUseBigfile.Checked = InstallParameters.PwOracleUseBigfileForTablespaces;

			APM_Wizard wizard = (APM_Wizard)this.m_step.Wizard;
			// get information about instances
			if (m_step.ResponseDiscoverInstanceDetails != null)  
			{
				// Fills the combo from the detected temp tablespace rows, reading the
				// "temp-tablespace" field of each row.
				wizard.FillComboFW(m_step.ResponseDiscoverInstanceDetails, I3ComboTempTablespace, 
					"//responses/response/temp-tablespace/detected/rowset/row", "temp-tablespace", "");
			}

			// these individual settings are re-assigned after the combo has been filled
			I3ComboTempTablespace.Text = InstallParameters.PwOracleTempTablespaceName;
			I3EditDatafile.Text = InstallParameters.PwOracleTempTablespaceFile;
		}

		private void I3ComboTempTablespace_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Picking a listed tablespace empties and locks the datafile box; only typed text
			// enables it again, through the TextChanged handler.
			I3EditDatafile.Text = "";
			I3EditDatafile.Enabled = false;
		}

		private void I3ComboTempTablespace_TextChanged(object sender, EventArgs e)
		{
			// When the text equals the selected text, it is treated as a list pick and left alone;
			// otherwise typing "TEMP2" enables the box and sets it to "TEMP2.dbf".
			if (I3ComboTempTablespace.SelectedText == I3ComboTempTablespace.Text)
			{
				// skip, not really changed, it was selected from the list

			}
			else
			{
				I3EditDatafile.Enabled = true;
				I3EditDatafile.Text = I3ComboTempTablespace.Text + ".dbf";
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer components are released only on an explicit Dispose, not on
			// finalization.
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
			this.tabTablespaces = new com.precise.shared.BaseControls.PreciseTabPage();
			this.chkUseBigfile = new com.precise.shared.BaseControls.PreciseCheckbox();
			this.label2 = new com.precise.shared.BaseControls.PreciseLabel();
			this.I3EditDatafile = new com.precise.shared.BaseControls.PreciseTextBox();
			this.I3ComboTempTablespace = new com.precise.shared.BaseControls.PreciseCombo();
			this.label3 = new com.precise.shared.BaseControls.PreciseLabel();
			this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
			this.lblTablespacesDesc = new com.precise.shared.BaseControls.PreciseLabel();
			this.tablespacesGridControl = new APMControls.GridControl();
			this.tblTablespaces = new APMControls.GridView();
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
			this.tabTablespaces.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.tablespacesGridControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tblTablespaces)).BeginInit();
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
			this.xtraTabControl1.Controls.Add(this.tabTablespaces);
			this.xtraTabControl1.Location = new System.Drawing.Point(0, 0);
			this.xtraTabControl1.Margin = new System.Windows.Forms.Padding(0);
			this.xtraTabControl1.Name = "xtraTabControl1";
			this.xtraTabControl1.SelectedIndex = 0;
			this.xtraTabControl1.Size = new System.Drawing.Size(478, 392);
			this.xtraTabControl1.TabIndex = 8;
			this.xtraTabControl1.Text = "tabManualSchema";
			// 
			// tabTablespaces
			// 
			this.tabTablespaces.BackColor = System.Drawing.Color.White;
			this.tabTablespaces.Controls.Add(this.chkUseBigfile);
			this.tabTablespaces.Controls.Add(this.label2);
			this.tabTablespaces.Controls.Add(this.I3EditDatafile);
			this.tabTablespaces.Controls.Add(this.I3ComboTempTablespace);
			this.tabTablespaces.Controls.Add(this.label3);
			this.tabTablespaces.Controls.Add(this.label1);
			this.tabTablespaces.Controls.Add(this.lblTablespacesDesc);
			this.tabTablespaces.Controls.Add(this.tablespacesGridControl);
			this.tabTablespaces.Location = new System.Drawing.Point(4, 25);
			this.tabTablespaces.Name = "tabTablespaces";
			this.tabTablespaces.Size = new System.Drawing.Size(470, 363);
			this.tabTablespaces.TabIndex = 0;
			this.tabTablespaces.Text = "~tablespaceTab";
			// 
			// chkUseBigfile
			// 
			this.chkUseBigfile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkUseBigfile.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.chkUseBigfile.Location = new System.Drawing.Point(19, 56);
			this.chkUseBigfile.Margin = new System.Windows.Forms.Padding(0);
			this.chkUseBigfile.Name = "chkUseBigfile";
			this.chkUseBigfile.Size = new System.Drawing.Size(71, 18);
			this.chkUseBigfile.TabIndex = 48;
			this.chkUseBigfile.Text = "~768";
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.DoGotFocus = false;
			this.label2.DrawBorder = false;
			this.label2.EnableChangeColor = false;
			this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label2.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.label2.Location = new System.Drawing.Point(19, 314);
			this.label2.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
			this.label2.Name = "label2";
			this.label2.ShowFocus = true;
			this.label2.Size = new System.Drawing.Size(175, 20);
			this.label2.TabIndex = 47;
			this.label2.TabStop = false;
			this.label2.Text = "~765";
			// 
			// I3EditDatafile
			// 
			this.I3EditDatafile.BackColor = System.Drawing.Color.White;
			this.I3EditDatafile.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this.I3EditDatafile.DoGotFocus = false;
			this.I3EditDatafile.DrawBorder = true;
			this.I3EditDatafile.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.I3EditDatafile.ForeColor = System.Drawing.Color.White;
			this.I3EditDatafile.Location = new System.Drawing.Point(200, 314);
			this.I3EditDatafile.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
			this.I3EditDatafile.MaxLength = 32767;
			this.I3EditDatafile.Name = "I3EditDatafile";
			this.I3EditDatafile.PasswordChar = '\0';
			this.I3EditDatafile.SelectionLength = 0;
			this.I3EditDatafile.SelectionStart = 0;
			this.I3EditDatafile.Size = new System.Drawing.Size(256, 18);
			this.I3EditDatafile.TabIndex = 44;
			// 
			// I3ComboTempTablespace
			// 
			this.I3ComboTempTablespace.BackColor = System.Drawing.Color.Transparent;
			this.I3ComboTempTablespace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
			this.I3ComboTempTablespace.Location = new System.Drawing.Point(200, 289);
			this.I3ComboTempTablespace.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
			this.I3ComboTempTablespace.Name = "I3ComboTempTablespace";
			this.I3ComboTempTablespace.SelectedIndex = -1;
			this.I3ComboTempTablespace.Size = new System.Drawing.Size(256, 18);
			this.I3ComboTempTablespace.TabIndex = 43;
			this.I3ComboTempTablespace.Value = "";
			this.I3ComboTempTablespace.TextChanged += new System.EventHandler(this.I3ComboTempTablespace_TextChanged);
			this.I3ComboTempTablespace.SelectedIndexChanged += new System.EventHandler(this.I3ComboTempTablespace_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.DoGotFocus = false;
			this.label3.DrawBorder = false;
			this.label3.EnableChangeColor = false;
			this.label3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label3.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
			this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.label3.Location = new System.Drawing.Point(19, 289);
			this.label3.Margin = new System.Windows.Forms.Padding(0, 0, 6, 7);
			this.label3.Name = "label3";
			this.label3.ShowFocus = true;
			this.label3.Size = new System.Drawing.Size(209, 20);
			this.label3.TabIndex = 46;
			this.label3.TabStop = false;
			this.label3.Text = "~764";
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.DoGotFocus = false;
			this.label1.DrawBorder = false;
			this.label1.EnableChangeColor = false;
			this.label1.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
			this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
			this.label1.Location = new System.Drawing.Point(19, 264);
			this.label1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 14);
			this.label1.Name = "label1";
			this.label1.ShowFocus = true;
			this.label1.Size = new System.Drawing.Size(437, 13);
			this.label1.TabIndex = 45;
			this.label1.TabStop = false;
			this.label1.Text = "~764Desc";
			// 
			// lblTablespacesDesc
			// 
			this.lblTablespacesDesc.BackColor = System.Drawing.Color.Transparent;
			this.lblTablespacesDesc.DoGotFocus = false;
			this.lblTablespacesDesc.DrawBorder = false;
			this.lblTablespacesDesc.EnableChangeColor = false;
			this.lblTablespacesDesc.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lblTablespacesDesc.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
			this.lblTablespacesDesc.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
			this.lblTablespacesDesc.Location = new System.Drawing.Point(19, 19);
			this.lblTablespacesDesc.Margin = new System.Windows.Forms.Padding(0);
			this.lblTablespacesDesc.Name = "lblTablespacesDesc";
			this.lblTablespacesDesc.ShowFocus = true;
			this.lblTablespacesDesc.Size = new System.Drawing.Size(437, 30);
			this.lblTablespacesDesc.TabIndex = 42;
			this.lblTablespacesDesc.TabStop = false;
			this.lblTablespacesDesc.Text = "~tablespaceDesc";
			// 
			// tablespacesGridControl
			// 
			this.tablespacesGridControl.EmbeddedNavigator.Name = "";
			this.tablespacesGridControl.Location = new System.Drawing.Point(19, 81);
			this.tablespacesGridControl.MainView = this.tblTablespaces;
			this.tablespacesGridControl.Margin = new System.Windows.Forms.Padding(0);
			this.tablespacesGridControl.Name = "tablespacesGridControl";
			this.tablespacesGridControl.Size = new System.Drawing.Size(437, 176);
			this.tablespacesGridControl.TabIndex = 10;
			this.tablespacesGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.tblTablespaces});
			// 
			// tblTablespaces
			// 
			this.tblTablespaces.Appearance.FixedLine.Options.UseTextOptions = true;
			this.tblTablespaces.Appearance.FixedLine.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
			this.tblTablespaces.Appearance.HeaderPanel.Options.UseBorderColor = true;
			this.tblTablespaces.Appearance.HeaderPanel.Options.UseFont = true;
			this.tblTablespaces.Appearance.HeaderPanel.Options.UseTextOptions = true;
			this.tblTablespaces.GridControl = this.tablespacesGridControl;
			this.tblTablespaces.Name = "tblTablespaces";
			this.tblTablespaces.OptionsCustomization.AllowColumnMoving = false;
			this.tblTablespaces.OptionsCustomization.AllowFilter = false;
			this.tblTablespaces.OptionsCustomization.AllowGroup = false;
			this.tblTablespaces.OptionsCustomization.AllowSort = false;
			this.tblTablespaces.OptionsSelection.UseIndicatorForSelection = false;
			this.tblTablespaces.OptionsView.EnableAppearanceEvenRow = true;
			this.tblTablespaces.OptionsView.EnableAppearanceOddRow = true;
			this.tblTablespaces.OptionsView.ShowGroupPanel = false;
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
			this.tblServers.Appearance.FixedLine.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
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
			// FrmPwAdvancedOracle_tablespaces
			// 
			this.ClientSize = new System.Drawing.Size(480, 517);
			this.DialogDescription = "~117Title";
			this.Name = com.precise.framework.FrmPwAdvancedOracle_tablespaces.DIALOG_NAME;
			this.Text = "~117Title";
			this.panelContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.xtraTabControl1.ResumeLayout(false);
			this.tabTablespaces.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.tablespacesGridControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tblTablespaces)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tblServers)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}

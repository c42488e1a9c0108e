namespace com.precise.shared.tea
{
    partial class dlgNewInstanceDefinition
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
            this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbApptier = new com.precise.shared.BaseControls.PreciseCombo();
            this.lbl3223 = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbEnvironment = new com.precise.shared.BaseControls.PreciseCombo();
            this.lbl3202 = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbTechnology = new com.precise.shared.BaseControls.PreciseCombo();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.Location = new System.Drawing.Point(384, 345);
            this.btnCancel.TabIndex = 5;
            // 
            // btnOk
            // 
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.Location = new System.Drawing.Point(290, 345);
            this.btnOk.TabIndex = 4;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.FlatAppearance.BorderSize = 0;
            this.btnHelp.Location = new System.Drawing.Point(19, 345);
            this.btnHelp.TabIndex = 6;
            // 
            // panelContainer
            // 
            this.panelContainer.Controls.Add(this.label1);
            this.panelContainer.Controls.Add(this.cmbApptier);
            this.panelContainer.Controls.Add(this.lbl3223);
            this.panelContainer.Controls.Add(this.cmbEnvironment);
            this.panelContainer.Controls.Add(this.lbl3202);
            this.panelContainer.Controls.Add(this.cmbTechnology);
            this.panelContainer.Size = new System.Drawing.Size(478, 271);
            // 
            // lblTitle
            // 
            this.lblTitle.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblTitle.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.BIG_BOLD;
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(69)))), ((int)(((byte)(121)))));
            this.lblTitle.Size = new System.Drawing.Size(158, 13);
            this.lblTitle.Text = "add instance or add cluster";
            // 
            // pbxGrayLine
            // 
            this.pbxGrayLine.Location = new System.Drawing.Point(0, 325);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.DoGotFocus = false;
            this.label1.DrawBorder = false;
            this.label1.EnableChangeColor = false;
            this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label1.Location = new System.Drawing.Point(19, 69);
            this.label1.Name = "label1";
            this.label1.ShowFocus = false;
            this.label1.Size = new System.Drawing.Size(194, 14);
            this.label1.TabIndex = 53;
            this.label1.TabStop = false;
            this.label1.Text = "~AppTier";
            // 
            // cmbApptier
            // 
            this.cmbApptier.BackColor = System.Drawing.Color.Transparent;
            this.cmbApptier.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.cmbApptier.Location = new System.Drawing.Point(220, 69);
            this.cmbApptier.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.cmbApptier.Name = "cmbApptier";
            this.cmbApptier.SelectedIndex = -1;
            this.cmbApptier.Size = new System.Drawing.Size(239, 18);
            this.cmbApptier.TabIndex = 3;
            this.cmbApptier.Value = "";
            // 
            // lbl3223
            // 
            this.lbl3223.BackColor = System.Drawing.Color.Transparent;
            this.lbl3223.DoGotFocus = false;
            this.lbl3223.DrawBorder = false;
            this.lbl3223.EnableChangeColor = false;
            this.lbl3223.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl3223.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl3223.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl3223.Location = new System.Drawing.Point(19, 44);
            this.lbl3223.Name = "lbl3223";
            this.lbl3223.ShowFocus = false;
            this.lbl3223.Size = new System.Drawing.Size(194, 14);
            this.lbl3223.TabIndex = 51;
            this.lbl3223.TabStop = false;
            this.lbl3223.Text = "~Environment";
            // 
            // cmbEnvironment
            // 
            this.cmbEnvironment.BackColor = System.Drawing.Color.Transparent;
            this.cmbEnvironment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEnvironment.Location = new System.Drawing.Point(220, 44);
            this.cmbEnvironment.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.cmbEnvironment.Name = "cmbEnvironment";
            this.cmbEnvironment.SelectedIndex = -1;
            this.cmbEnvironment.Size = new System.Drawing.Size(239, 18);
            this.cmbEnvironment.TabIndex = 2;
            this.cmbEnvironment.Value = "";
            this.cmbEnvironment.SelectedIndexChanged += new System.EventHandler(this.cmbEnvironment_SelectedIndexChanged);
            // 
            // lbl3202
            // 
            this.lbl3202.BackColor = System.Drawing.Color.Transparent;
            this.lbl3202.DoGotFocus = false;
            this.lbl3202.DrawBorder = false;
            this.lbl3202.EnableChangeColor = false;
            this.lbl3202.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl3202.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl3202.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl3202.Location = new System.Drawing.Point(19, 19);
            this.lbl3202.Name = "lbl3202";
            this.lbl3202.ShowFocus = false;
            this.lbl3202.Size = new System.Drawing.Size(194, 14);
            this.lbl3202.TabIndex = 50;
            this.lbl3202.TabStop = false;
            this.lbl3202.Text = "~Technology";
            // 
            // cmbTechnology
            // 
            this.cmbTechnology.BackColor = System.Drawing.Color.Transparent;
            this.cmbTechnology.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTechnology.Location = new System.Drawing.Point(220, 17);
            this.cmbTechnology.Name = "cmbTechnology";
            this.cmbTechnology.SelectedIndex = -1;
            this.cmbTechnology.Size = new System.Drawing.Size(239, 18);
            this.cmbTechnology.TabIndex = 1;
            this.cmbTechnology.Value = "";
            this.cmbTechnology.SelectedIndexChanged += new System.EventHandler(this.cmbTechnology_SelectedIndexChanged);
            // 
            // dlgNewInstanceDefinition
            // 
            this.ClientSize = new System.Drawing.Size(480, 385);
            this.DialogDescription = "add instance or add cluster";
            this.Name = "dlgNewInstanceDefinition";
            this.Text = "dlgNewInstanceDefinition";
            this.Load += new System.EventHandler(this.dlgNewInstanceDefinition_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.dlgNewInstanceDefinition_FormClosing);
            this.panelContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }





        #endregion


        private com.precise.shared.BaseControls.PreciseLabel label1;
        private com.precise.shared.BaseControls.PreciseCombo cmbApptier;
        private com.precise.shared.BaseControls.PreciseLabel lbl3223;
        private com.precise.shared.BaseControls.PreciseCombo cmbEnvironment;
        private com.precise.shared.BaseControls.PreciseLabel lbl3202;
        private com.precise.shared.BaseControls.PreciseCombo cmbTechnology;

       






    }
}

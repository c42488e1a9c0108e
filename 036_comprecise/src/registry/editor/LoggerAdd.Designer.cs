namespace com.precise.registry.editor
{
    partial class LoggerAdd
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
            if (disposing && (components != null)) {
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
            this.txtName = new com.precise.shared.BaseControls.PreciseTextBox();
            this.lblName = new com.precise.shared.BaseControls.PreciseLabel();
            this.lblLevel = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbLevel = new com.precise.shared.BaseControls.PreciseCombo();
            this.lblType = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbType = new com.precise.shared.BaseControls.PreciseCombo();
            this.lblFile = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtFile = new com.precise.shared.BaseControls.PreciseTextBox();
            this.SuspendLayout();
            // 
            // panelContent
            // 
            this.panelContent.Size = new System.Drawing.Size(473, 255);
            // 
            // txtName
            // 
            this.txtName.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtName.BackColor = System.Drawing.Color.White;
            this.txtName.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtName.DoGotFocus = false;
            this.txtName.DrawBorder = true;
            this.txtName.ForeColor = System.Drawing.Color.White;
            this.txtName.Location = new System.Drawing.Point(200, 115);
            this.txtName.MaxLength = 32767;
            this.txtName.Name = "txtName";
            this.txtName.PasswordChar = '\0';
            this.txtName.SelectionLength = 0;
            this.txtName.SelectionStart = 0;
            this.txtName.Size = new System.Drawing.Size(254, 18);
            this.txtName.TabIndex = 0;
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.DoGotFocus = false;
            this.lblName.DrawBorder = false;
            this.lblName.EnableChangeColor = false;
            this.lblName.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblName.Location = new System.Drawing.Point(19, 119);
            this.lblName.Name = "lblName";
            this.lblName.ShowFocus = false;
            this.lblName.Size = new System.Drawing.Size(176, 14);
            this.lblName.TabIndex = 14;
            this.lblName.TabStop = false;
            this.lblName.Text = "Configuration Name";
            // 
            // lblLevel
            // 
            this.lblLevel.AutoSize = true;
            this.lblLevel.DoGotFocus = false;
            this.lblLevel.DrawBorder = false;
            this.lblLevel.EnableChangeColor = false;
            this.lblLevel.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblLevel.Location = new System.Drawing.Point(19, 144);
            this.lblLevel.Name = "lblLevel";
            this.lblLevel.ShowFocus = false;
            this.lblLevel.Size = new System.Drawing.Size(35, 14);
            this.lblLevel.TabIndex = 15;
            this.lblLevel.TabStop = false;
            this.lblLevel.Text = "Level";
            // 
            // cmbLevel
            // 
            this.cmbLevel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.cmbLevel.BackColor = System.Drawing.Color.Transparent;
            this.cmbLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLevel.DroppedDown = false;
            this.cmbLevel.Location = new System.Drawing.Point(200, 144);
            this.cmbLevel.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.cmbLevel.Name = "cmbLevel";
            this.cmbLevel.SelectedIndex = -1;
            this.cmbLevel.Size = new System.Drawing.Size(254, 18);
            this.cmbLevel.TabIndex = 1;
            this.cmbLevel.Value = "";
            // 
            // lblType
            // 
            this.lblType.AutoSize = true;
            this.lblType.DoGotFocus = false;
            this.lblType.DrawBorder = false;
            this.lblType.EnableChangeColor = false;
            this.lblType.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblType.Location = new System.Drawing.Point(19, 169);
            this.lblType.Name = "lblType";
            this.lblType.ShowFocus = false;
            this.lblType.Size = new System.Drawing.Size(33, 14);
            this.lblType.TabIndex = 17;
            this.lblType.TabStop = false;
            this.lblType.Text = "Type";
            // 
            // cmbType
            // 
            this.cmbType.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.cmbType.BackColor = System.Drawing.Color.Transparent;
            this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbType.DroppedDown = false;
            this.cmbType.Location = new System.Drawing.Point(200, 169);
            this.cmbType.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.cmbType.Name = "cmbType";
            this.cmbType.SelectedIndex = -1;
            this.cmbType.Size = new System.Drawing.Size(254, 18);
            this.cmbType.TabIndex = 2;
            this.cmbType.Value = "";
            // 
            // lblFile
            // 
            this.lblFile.AutoSize = true;
            this.lblFile.DoGotFocus = false;
            this.lblFile.DrawBorder = false;
            this.lblFile.EnableChangeColor = false;
            this.lblFile.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblFile.Location = new System.Drawing.Point(19, 194);
            this.lblFile.Name = "lblFile";
            this.lblFile.ShowFocus = false;
            this.lblFile.Size = new System.Drawing.Size(175, 14);
            this.lblFile.TabIndex = 19;
            this.lblFile.TabStop = false;
            this.lblFile.Text = "Log File Name";
            // 
            // txtFile
            // 
            this.txtFile.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtFile.BackColor = System.Drawing.Color.White;
            this.txtFile.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtFile.DoGotFocus = false;
            this.txtFile.DrawBorder = true;
            this.txtFile.ForeColor = System.Drawing.Color.White;
            this.txtFile.Location = new System.Drawing.Point(200, 194);
            this.txtFile.MaxLength = 32767;
            this.txtFile.Name = "txtFile";
            this.txtFile.PasswordChar = '\0';
            this.txtFile.SelectionLength = 0;
            this.txtFile.SelectionStart = 0;
            this.txtFile.Size = new System.Drawing.Size(254, 18);
            this.txtFile.TabIndex = 3;
            // 
            // LoggerAdd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(473, 315);
            this.Controls.Add(this.txtFile);
            this.Controls.Add(this.lblFile);
            this.Controls.Add(this.cmbType);
            this.Controls.Add(this.lblType);
            this.Controls.Add(this.cmbLevel);
            this.Controls.Add(this.lblLevel);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.txtName);
            this.Name = "LoggerAdd";
            this.Text = "LoggerAdd";
            this.Controls.SetChildIndex(this.panelContent, 0);
            this.Controls.SetChildIndex(this.txtName, 0);
            this.Controls.SetChildIndex(this.lblName, 0);
            this.Controls.SetChildIndex(this.lblLevel, 0);
            this.Controls.SetChildIndex(this.cmbLevel, 0);
            this.Controls.SetChildIndex(this.lblType, 0);
            this.Controls.SetChildIndex(this.cmbType, 0);
            this.Controls.SetChildIndex(this.lblFile, 0);
            this.Controls.SetChildIndex(this.txtFile, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private com.precise.shared.BaseControls.PreciseTextBox txtName;
        private com.precise.shared.BaseControls.PreciseLabel lblName;
        private com.precise.shared.BaseControls.PreciseLabel lblLevel;
        private com.precise.shared.BaseControls.PreciseCombo cmbLevel;
        private com.precise.shared.BaseControls.PreciseLabel lblType;
        private com.precise.shared.BaseControls.PreciseCombo cmbType;
        private com.precise.shared.BaseControls.PreciseLabel lblFile;
        private com.precise.shared.BaseControls.PreciseTextBox txtFile;
    }
}

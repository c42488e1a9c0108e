namespace com.precise.apptiers.sybase
{
    partial class StepSybaseProperties
    {
        private com.precise.shared.BaseControls.PreciseLabel lbl4122;
        private com.precise.shared.BaseControls.PreciseLabel lbl4124;
        private com.precise.shared.BaseControls.PreciseCombo cmbServerCollector;
        private com.precise.shared.BaseControls.PreciseLabel lbl4125;
        private com.precise.shared.BaseControls.PreciseLabel lbl3228;
        private com.precise.shared.BaseControls.PreciseTextBox txtUser;
        private com.precise.shared.BaseControls.PreciseTextBox txtPassword;
        private com.precise.shared.BaseControls.PreciseButton btnAdvance;
        private com.precise.shared.BaseControls.PreciseLabel lbl3229;
        private com.precise.shared.BaseControls.PreciseTextBox txtServerInstance;
        private com.precise.shared.BaseControls.PreciseTextBox txtInstance;
        private com.precise.shared.BaseControls.PreciseLabel lbl4130;
        private com.precise.shared.BaseControls.PreciseTextBox txtServerPort;
        private com.precise.shared.BaseControls.PreciseLabel lbl4123;
        private System.ComponentModel.IContainer components = null;
        private com.precise.shared.BaseControls.PreciseButton btnAdd;
        
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepSybaseProperties));
            this.lbl4122 = new com.precise.shared.BaseControls.PreciseLabel();
            this.lbl4124 = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbServerCollector = new com.precise.shared.BaseControls.PreciseCombo();
            this.lbl4125 = new com.precise.shared.BaseControls.PreciseLabel();
            this.lbl3228 = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtUser = new com.precise.shared.BaseControls.PreciseTextBox();
            this.txtPassword = new com.precise.shared.BaseControls.PreciseTextBox();
            this.btnAdvance = new com.precise.shared.BaseControls.PreciseButton();
            this.lbl3229 = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtServerInstance = new com.precise.shared.BaseControls.PreciseTextBox();
            this.txtInstance = new com.precise.shared.BaseControls.PreciseTextBox();
            this.lbl4130 = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtServerPort = new com.precise.shared.BaseControls.PreciseTextBox();
            this.lbl4123 = new com.precise.shared.BaseControls.PreciseLabel();
            this.btnAdd = new com.precise.shared.BaseControls.PreciseButton();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Location = new System.Drawing.Point(29, 10);
            this.LblTextDesc.Size = new System.Drawing.Size(25, 10);
            // 
            // lbl4122
            // 
            this.lbl4122.BackColor = System.Drawing.Color.Transparent;
            this.lbl4122.DoGotFocus = false;
            this.lbl4122.DrawBorder = false;
            this.lbl4122.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl4122.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl4122.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lbl4122.Location = new System.Drawing.Point(19, 19);
            this.lbl4122.Name = "lbl4122";
            this.lbl4122.ShowFocus = true;
            this.lbl4122.Size = new System.Drawing.Size(275, 14);
            this.lbl4122.TabIndex = 20;
            this.lbl4122.TabStop = false;
            this.lbl4122.Text = "~4122";
            // 
            // lbl4124
            // 
            this.lbl4124.BackColor = System.Drawing.Color.Transparent;
            this.lbl4124.DoGotFocus = false;
            this.lbl4124.DrawBorder = false;
            this.lbl4124.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl4124.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lbl4124.ForeColor = System.Drawing.Color.FromArgb(78, 105, 152);
            this.lbl4124.Location = new System.Drawing.Point(19, 141);
            this.lbl4124.Name = "lbl4124";
            this.lbl4124.ShowFocus = true;
            this.lbl4124.Size = new System.Drawing.Size(606, 30);
            this.lbl4124.TabIndex = 21;
            this.lbl4124.TabStop = false;
            this.lbl4124.Text = "~4124";
            // 
            // cmbServerCollector
            // 
            this.cmbServerCollector.BackColor = System.Drawing.Color.Transparent;
            this.cmbServerCollector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbServerCollector.Location = new System.Drawing.Point(300, 178);
            this.cmbServerCollector.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.cmbServerCollector.Name = "cmbServerCollector";
            this.cmbServerCollector.SelectedIndex = -1;
            this.cmbServerCollector.Size = new System.Drawing.Size(239, 18);
            this.cmbServerCollector.TabIndex = 4;
            this.cmbServerCollector.Value = "";
            // 
            // lbl4125
            // 
            this.lbl4125.BackColor = System.Drawing.Color.Transparent;
            this.lbl4125.DoGotFocus = false;
            this.lbl4125.DrawBorder = false;
            this.lbl4125.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl4125.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl4125.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lbl4125.Location = new System.Drawing.Point(19, 178);
            this.lbl4125.Name = "lbl4125";
            this.lbl4125.ShowFocus = true;
            this.lbl4125.Size = new System.Drawing.Size(275, 14);
            this.lbl4125.TabIndex = 28;
            this.lbl4125.TabStop = false;
            this.lbl4125.Text = "~5104";
            // 
            // lbl3228
            // 
            this.lbl3228.BackColor = System.Drawing.Color.Transparent;
            this.lbl3228.DoGotFocus = false;
            this.lbl3228.DrawBorder = false;
            this.lbl3228.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl3228.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl3228.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lbl3228.Location = new System.Drawing.Point(19, 203);
            this.lbl3228.Name = "lbl3228";
            this.lbl3228.ShowFocus = true;
            this.lbl3228.Size = new System.Drawing.Size(275, 14);
            this.lbl3228.TabIndex = 29;
            this.lbl3228.TabStop = false;
            this.lbl3228.Text = "~3228";
            // 
            // txtUser
            // 
            this.txtUser.BackColor = System.Drawing.Color.White;
            this.txtUser.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtUser.DoGotFocus = false;
            this.txtUser.DrawBorder = true;
            this.txtUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtUser.ForeColor = System.Drawing.Color.White;
            this.txtUser.Location = new System.Drawing.Point(300, 203);
            this.txtUser.MaxLength = 32767;
            this.txtUser.Name = "txtUser";
            this.txtUser.PasswordChar = '\0';
            this.txtUser.SelectionLength = 0;
            this.txtUser.SelectionStart = 0;
            this.txtUser.Size = new System.Drawing.Size(325, 18);
            this.txtUser.TabIndex = 6;
            // 
            // txtPassword
            // 
            this.txtPassword.BackColor = System.Drawing.Color.White;
            this.txtPassword.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtPassword.DoGotFocus = false;
            this.txtPassword.DrawBorder = true;
            this.txtPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtPassword.ForeColor = System.Drawing.Color.White;
            this.txtPassword.Location = new System.Drawing.Point(300, 228);
            this.txtPassword.MaxLength = 32767;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.SelectionLength = 0;
            this.txtPassword.SelectionStart = 0;
            this.txtPassword.Size = new System.Drawing.Size(325, 18);
            this.txtPassword.TabIndex = 7;
            // 
            // btnAdvance
            // 
            this.btnAdvance.AllowResize = false;
            this.btnAdvance.BackColor = System.Drawing.Color.Transparent;
            this.btnAdvance.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdvance.BackgroundImage")));
            this.btnAdvance.FlatAppearance.BorderSize = 0;
            this.btnAdvance.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdvance.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAdvance.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
            this.btnAdvance.Location = new System.Drawing.Point(544, 300);
            this.btnAdvance.Name = "btnAdvance";
            this.btnAdvance.Size = new System.Drawing.Size(81, 18);
            this.btnAdvance.TabIndex = 8;
            this.btnAdvance.Text = "~ADVANCED";
            this.btnAdvance.UseVisualStyleBackColor = false;
            this.btnAdvance.Click += new System.EventHandler(this.btnAdvance_Click);
            // 
            // lbl3229
            // 
            this.lbl3229.BackColor = System.Drawing.Color.Transparent;
            this.lbl3229.DoGotFocus = false;
            this.lbl3229.DrawBorder = false;
            this.lbl3229.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl3229.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl3229.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lbl3229.Location = new System.Drawing.Point(19, 228);
            this.lbl3229.Name = "lbl3229";
            this.lbl3229.ShowFocus = true;
            this.lbl3229.Size = new System.Drawing.Size(275, 14);
            this.lbl3229.TabIndex = 40;
            this.lbl3229.TabStop = false;
            this.lbl3229.Text = "~3229";
            // 
            // txtServerInstance
            // 
            this.txtServerInstance.BackColor = System.Drawing.Color.White;
            this.txtServerInstance.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtServerInstance.DoGotFocus = false;
            this.txtServerInstance.DrawBorder = true;
            this.txtServerInstance.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtServerInstance.ForeColor = System.Drawing.Color.White;
            this.txtServerInstance.Location = new System.Drawing.Point(300, 19);
            this.txtServerInstance.MaxLength = 32767;
            this.txtServerInstance.Name = "txtServerInstance";
            this.txtServerInstance.PasswordChar = '\0';
            this.txtServerInstance.SelectionLength = 0;
            this.txtServerInstance.SelectionStart = 0;
            this.txtServerInstance.Size = new System.Drawing.Size(325, 18);
            this.txtServerInstance.TabIndex = 1;
            // 
            // txtInstance
            // 
            this.txtInstance.BackColor = System.Drawing.Color.White;
            this.txtInstance.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtInstance.DoGotFocus = false;
            this.txtInstance.DrawBorder = true;
            this.txtInstance.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtInstance.ForeColor = System.Drawing.Color.White;
            this.txtInstance.Location = new System.Drawing.Point(300, 44);
            this.txtInstance.MaxLength = 32767;
            this.txtInstance.Name = "txtInstance";
            this.txtInstance.PasswordChar = '\0';
            this.txtInstance.SelectionLength = 0;
            this.txtInstance.SelectionStart = 0;
            this.txtInstance.Size = new System.Drawing.Size(325, 18);
            this.txtInstance.TabIndex = 2;
            // 
            // lbl4130
            // 
            this.lbl4130.BackColor = System.Drawing.Color.Transparent;
            this.lbl4130.DoGotFocus = false;
            this.lbl4130.DrawBorder = false;
            this.lbl4130.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl4130.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl4130.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lbl4130.Location = new System.Drawing.Point(19, 44);
            this.lbl4130.Name = "lbl4130";
            this.lbl4130.ShowFocus = true;
            this.lbl4130.Size = new System.Drawing.Size(275, 14);
            this.lbl4130.TabIndex = 42;
            this.lbl4130.TabStop = false;
            this.lbl4130.Text = "~4130";
            // 
            // txtServerPort
            // 
            this.txtServerPort.BackColor = System.Drawing.Color.White;
            this.txtServerPort.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtServerPort.DoGotFocus = false;
            this.txtServerPort.DrawBorder = true;
            this.txtServerPort.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtServerPort.ForeColor = System.Drawing.Color.White;
            this.txtServerPort.Location = new System.Drawing.Point(300, 69);
            this.txtServerPort.MaxLength = 32767;
            this.txtServerPort.Name = "txtServerPort";
            this.txtServerPort.PasswordChar = '\0';
            this.txtServerPort.SelectionLength = 0;
            this.txtServerPort.SelectionStart = 0;
            this.txtServerPort.Size = new System.Drawing.Size(325, 18);
            this.txtServerPort.TabIndex = 3;
            // 
            // lbl4123
            // 
            this.lbl4123.BackColor = System.Drawing.Color.Transparent;
            this.lbl4123.DoGotFocus = false;
            this.lbl4123.DrawBorder = false;
            this.lbl4123.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl4123.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl4123.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lbl4123.Location = new System.Drawing.Point(19, 69);
            this.lbl4123.Name = "lbl4123";
            this.lbl4123.ShowFocus = true;
            this.lbl4123.Size = new System.Drawing.Size(275, 14);
            this.lbl4123.TabIndex = 44;
            this.lbl4123.TabStop = false;
            this.lbl4123.Text = "~4123";
            // 
            // btnAdd
            // 
            this.btnAdd.AllowResize = false;
            this.btnAdd.BackColor = System.Drawing.Color.Transparent;
            this.btnAdd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdd.BackgroundImage")));
            this.btnAdd.FlatAppearance.BorderSize = 0;
            this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdd.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAdd.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
            this.btnAdd.Location = new System.Drawing.Point(544, 178);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(81, 18);
            this.btnAdd.TabIndex = 5;
            this.btnAdd.Text = "~AddServer";
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // StepSybaseProperties
            // 
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.txtServerPort);
            this.Controls.Add(this.lbl4123);
            this.Controls.Add(this.txtInstance);
            this.Controls.Add(this.lbl4130);
            this.Controls.Add(this.txtServerInstance);
            this.Controls.Add(this.lbl3229);
            this.Controls.Add(this.btnAdvance);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.txtUser);
            this.Controls.Add(this.lbl3228);
            this.Controls.Add(this.lbl4125);
            this.Controls.Add(this.cmbServerCollector);
            this.Controls.Add(this.lbl4124);
            this.Controls.Add(this.lbl4122);
            this.Name = StepSybaseProperties.STEP_NAME;
            this.NextStep = "StepSummary";
            this.StepDescription = "~syPrp";
            this.StepTitle = "~syInstall";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepSybaseProperties_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.lbl4122, 0);
            this.Controls.SetChildIndex(this.lbl4124, 0);
            this.Controls.SetChildIndex(this.cmbServerCollector, 0);
            this.Controls.SetChildIndex(this.lbl4125, 0);
            this.Controls.SetChildIndex(this.lbl3228, 0);
            this.Controls.SetChildIndex(this.txtUser, 0);
            this.Controls.SetChildIndex(this.txtPassword, 0);
            this.Controls.SetChildIndex(this.btnAdvance, 0);
            this.Controls.SetChildIndex(this.lbl3229, 0);
            this.Controls.SetChildIndex(this.txtServerInstance, 0);
            this.Controls.SetChildIndex(this.lbl4130, 0);
            this.Controls.SetChildIndex(this.txtInstance, 0);
            this.Controls.SetChildIndex(this.lbl4123, 0);
            this.Controls.SetChildIndex(this.txtServerPort, 0);
            this.Controls.SetChildIndex(this.btnAdd, 0);
            this.ResumeLayout(false);

        }
    }
}

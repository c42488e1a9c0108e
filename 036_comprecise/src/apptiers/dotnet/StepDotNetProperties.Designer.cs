namespace com.precise.apptiers.dotnet
{
    using shared.BaseControls;
    partial class StepDotNetProperties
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepDotNetProperties));
            this.lbl4022 = new com.precise.shared.BaseControls.PreciseLabel();
            this.cmbServers = new com.precise.shared.BaseControls.PreciseCombo();
            this.lbl4029 = new com.precise.shared.BaseControls.PreciseLabel();
            this.rbtnAspInstance = new com.precise.shared.BaseControls.PreciseRadio();
            this.cmbAspDotNetInstance = new com.precise.shared.BaseControls.PreciseCombo();
            this.lblAspDotNetInstance = new com.precise.shared.BaseControls.PreciseLabel();
            this.rbtnNet = new com.precise.shared.BaseControls.PreciseRadio();
            this.txtNetInstance = new com.precise.shared.BaseControls.PreciseTextBox();
            this.lblNetInstance = new com.precise.shared.BaseControls.PreciseLabel();
            this.lbl4027 = new com.precise.shared.BaseControls.PreciseLabel();
            this.txtInstanceName = new com.precise.shared.BaseControls.PreciseTextBox();
            this.btnAdvance = new com.precise.shared.BaseControls.PreciseButton();
            this.btnBrowse = new com.precise.shared.BaseControls.PreciseButton();
            this.btnAdd = new com.precise.shared.BaseControls.PreciseButton();
            this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Location = new System.Drawing.Point(79, 485);
            this.LblTextDesc.Size = new System.Drawing.Size(512, 33);
            // 
            // lbl4022
            // 
            this.lbl4022.AutoSize = true;
            this.lbl4022.BackColor = System.Drawing.Color.Transparent;
            this.lbl4022.DoGotFocus = false;
            this.lbl4022.DrawBorder = false;
            this.lbl4022.EnableChangeColor = false;
            this.lbl4022.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl4022.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lbl4022.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lbl4022.Location = new System.Drawing.Point(19, 19);
            this.lbl4022.Name = "lbl4022";
            this.lbl4022.ShowFocus = false;
            this.lbl4022.Size = new System.Drawing.Size(40, 14);
            this.lbl4022.TabIndex = 20;
            this.lbl4022.TabStop = false;
            this.lbl4022.Text = "~4022";
            // 
            // cmbServers
            // 
            this.cmbServers.BackColor = System.Drawing.Color.Transparent;
            this.cmbServers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbServers.Location = new System.Drawing.Point(300, 19);
            this.cmbServers.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.cmbServers.Name = "cmbServers";
            this.cmbServers.SelectedIndex = -1;
            this.cmbServers.Size = new System.Drawing.Size(241, 18);
            this.cmbServers.TabIndex = 0;
            this.cmbServers.Value = "";
            this.cmbServers.SelectedIndexChanged += new System.EventHandler(this.cmbServers_SelectedIndexChanged);
            // 
            // lbl4029
            // 
            this.lbl4029.AutoSize = true;
            this.lbl4029.BackColor = System.Drawing.Color.Transparent;
            this.lbl4029.DoGotFocus = false;
            this.lbl4029.DrawBorder = false;
            this.lbl4029.EnableChangeColor = false;
            this.lbl4029.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl4029.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lbl4029.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lbl4029.Location = new System.Drawing.Point(19, 58);
            this.lbl4029.Name = "lbl4029";
            this.lbl4029.ShowFocus = false;
            this.lbl4029.Size = new System.Drawing.Size(37, 13);
            this.lbl4029.TabIndex = 21;
            this.lbl4029.TabStop = false;
            this.lbl4029.Text = "~4029";
            // 
            // rbtnAspInstance
            // 
            this.rbtnAspInstance.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.rbtnAspInstance.Location = new System.Drawing.Point(19, 100);
            this.rbtnAspInstance.Name = "rbtnAspInstance";
            this.rbtnAspInstance.Size = new System.Drawing.Size(78, 18);
            this.rbtnAspInstance.TabIndex = 2;
            this.rbtnAspInstance.Text = "~4023";
            this.rbtnAspInstance.CheckedChanged += new System.EventHandler(this.rbtnAspInstance_CheckedChanged);
            // 
            // cmbAspDotNetInstance
            // 
            this.cmbAspDotNetInstance.BackColor = System.Drawing.Color.Transparent;
            this.cmbAspDotNetInstance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAspDotNetInstance.Location = new System.Drawing.Point(300, 125);
            this.cmbAspDotNetInstance.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.cmbAspDotNetInstance.Name = "cmbAspDotNetInstance";
            this.cmbAspDotNetInstance.SelectedIndex = -1;
            this.cmbAspDotNetInstance.Size = new System.Drawing.Size(325, 18);
            this.cmbAspDotNetInstance.TabIndex = 3;
            this.cmbAspDotNetInstance.Value = "";
            this.cmbAspDotNetInstance.SelectedIndexChanged += new System.EventHandler(this.cmbAspDotNetInstance_SelectedIndexChanged);
            // 
            // lblAspDotNetInstance
            // 
            this.lblAspDotNetInstance.AutoSize = true;
            this.lblAspDotNetInstance.BackColor = System.Drawing.Color.Transparent;
            this.lblAspDotNetInstance.DoGotFocus = false;
            this.lblAspDotNetInstance.DrawBorder = false;
            this.lblAspDotNetInstance.EnableChangeColor = true;
            this.lblAspDotNetInstance.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblAspDotNetInstance.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblAspDotNetInstance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lblAspDotNetInstance.Location = new System.Drawing.Point(38, 125);
            this.lblAspDotNetInstance.Name = "lblAspDotNetInstance";
            this.lblAspDotNetInstance.ShowFocus = false;
            this.lblAspDotNetInstance.Size = new System.Drawing.Size(40, 14);
            this.lblAspDotNetInstance.TabIndex = 24;
            this.lblAspDotNetInstance.TabStop = false;
            this.lblAspDotNetInstance.Text = "~4024";
            // 
            // rbtnNet
            // 
            this.rbtnNet.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.rbtnNet.Location = new System.Drawing.Point(19, 175);
            this.rbtnNet.Name = "rbtnNet";
            this.rbtnNet.Size = new System.Drawing.Size(78, 18);
            this.rbtnNet.TabIndex = 8;
            this.rbtnNet.Text = "~4025";
            this.rbtnNet.CheckedChanged += new System.EventHandler(this.rbtnNet_CheckedChanged);
            // 
            // txtNetInstance
            // 
            this.txtNetInstance.BackColor = System.Drawing.Color.White;
            this.txtNetInstance.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtNetInstance.DoGotFocus = false;
            this.txtNetInstance.DrawBorder = true;
            this.txtNetInstance.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtNetInstance.ForeColor = System.Drawing.Color.White;
            this.txtNetInstance.Location = new System.Drawing.Point(300, 200);
            this.txtNetInstance.MaxLength = 32767;
            this.txtNetInstance.Name = "txtNetInstance";
            this.txtNetInstance.PasswordChar = '\0';
            this.txtNetInstance.SelectionLength = 0;
            this.txtNetInstance.SelectionStart = 0;
            this.txtNetInstance.Size = new System.Drawing.Size(291, 18);
            this.txtNetInstance.TabIndex = 9;
            // 
            // lblNetInstance
            // 
            this.lblNetInstance.AutoSize = true;
            this.lblNetInstance.BackColor = System.Drawing.Color.Transparent;
            this.lblNetInstance.DoGotFocus = false;
            this.lblNetInstance.DrawBorder = false;
            this.lblNetInstance.EnableChangeColor = true;
            this.lblNetInstance.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblNetInstance.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblNetInstance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lblNetInstance.Location = new System.Drawing.Point(38, 200);
            this.lblNetInstance.Name = "lblNetInstance";
            this.lblNetInstance.ShowFocus = false;
            this.lblNetInstance.Size = new System.Drawing.Size(40, 14);
            this.lblNetInstance.TabIndex = 34;
            this.lblNetInstance.TabStop = false;
            this.lblNetInstance.Text = "~4026";
            // 
            // lbl4027
            // 
            this.lbl4027.AutoSize = true;
            this.lbl4027.BackColor = System.Drawing.Color.Transparent;
            this.lbl4027.DoGotFocus = false;
            this.lbl4027.DrawBorder = false;
            this.lbl4027.EnableChangeColor = false;
            this.lbl4027.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbl4027.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lbl4027.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lbl4027.Location = new System.Drawing.Point(19, 272);
            this.lbl4027.Name = "lbl4027";
            this.lbl4027.ShowFocus = false;
            this.lbl4027.Size = new System.Drawing.Size(37, 13);
            this.lbl4027.TabIndex = 35;
            this.lbl4027.TabStop = false;
            this.lbl4027.Text = "~4027";
            // 
            // txtInstanceName
            // 
            this.txtInstanceName.BackColor = System.Drawing.Color.White;
            this.txtInstanceName.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtInstanceName.DoGotFocus = false;
            this.txtInstanceName.DrawBorder = true;
            this.txtInstanceName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtInstanceName.ForeColor = System.Drawing.Color.White;
            this.txtInstanceName.Location = new System.Drawing.Point(300, 297);
            this.txtInstanceName.MaxLength = 64;
            this.txtInstanceName.Name = "txtInstanceName";
            this.txtInstanceName.PasswordChar = '\0';
            this.txtInstanceName.SelectionLength = 0;
            this.txtInstanceName.SelectionStart = 0;
            this.txtInstanceName.Size = new System.Drawing.Size(325, 18);
            this.txtInstanceName.TabIndex = 11;
            // 
            // btnAdvance
            // 
            this.btnAdvance.AllowResize = false;
            this.btnAdvance.BackColor = System.Drawing.Color.Transparent;
            this.btnAdvance.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdvance.BackgroundImage")));
            this.btnAdvance.FlatAppearance.BorderSize = 0;
            this.btnAdvance.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdvance.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAdvance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnAdvance.Location = new System.Drawing.Point(544, 368);
            this.btnAdvance.Name = "btnAdvance";
            this.btnAdvance.Size = new System.Drawing.Size(81, 18);
            this.btnAdvance.TabIndex = 12;
            this.btnAdvance.Text = "~ADVANCED";
            this.btnAdvance.UseVisualStyleBackColor = false;
            this.btnAdvance.Click += new System.EventHandler(this.btnAdvance_Click);
            // 
            // btnBrowse
            // 
            this.btnBrowse.AllowResize = true;
            this.btnBrowse.BackColor = System.Drawing.Color.Transparent;
            this.btnBrowse.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnBrowse.BackgroundImage")));
            this.btnBrowse.FlatAppearance.BorderSize = 0;
            this.btnBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBrowse.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnBrowse.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnBrowse.Location = new System.Drawing.Point(598, 200);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(27, 18);
            this.btnBrowse.TabIndex = 10;
            this.btnBrowse.Text = "...";
            this.btnBrowse.UseVisualStyleBackColor = false;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.AllowResize = true;
            this.btnAdd.BackColor = System.Drawing.Color.Transparent;
            this.btnAdd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdd.BackgroundImage")));
            this.btnAdd.FlatAppearance.BorderSize = 0;
            this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdd.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAdd.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnAdd.Location = new System.Drawing.Point(548, 19);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(77, 18);
            this.btnAdd.TabIndex = 1;
            this.btnAdd.Text = "~AddServer";
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.DoGotFocus = false;
            this.label1.DrawBorder = false;
            this.label1.EnableChangeColor = false;
            this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label1.Location = new System.Drawing.Point(19, 297);
            this.label1.Name = "label1";
            this.label1.ShowFocus = false;
            this.label1.Size = new System.Drawing.Size(40, 14);
            this.label1.TabIndex = 36;
            this.label1.TabStop = false;
            this.label1.Text = "~4063";
            // 
            // StepDotNetProperties
            // 
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.btnAdvance);
            this.Controls.Add(this.txtInstanceName);
            this.Controls.Add(this.lbl4027);
            this.Controls.Add(this.lblNetInstance);
            this.Controls.Add(this.txtNetInstance);
            this.Controls.Add(this.rbtnNet);
            this.Controls.Add(this.lblAspDotNetInstance);
            this.Controls.Add(this.cmbAspDotNetInstance);
            this.Controls.Add(this.rbtnAspInstance);
            this.Controls.Add(this.lbl4029);
            this.Controls.Add(this.lbl4022);
            this.Controls.Add(this.cmbServers);
            this.Name = "StepDotNetProperties";
            this.NextStep = "StepSummary";
            this.StepDescription = "~DNPrp";
            this.StepTitle = "~DNInstall";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepDotNetProperties_ShowingStep);
            this.Controls.SetChildIndex(this.cmbServers, 0);
            this.Controls.SetChildIndex(this.lbl4022, 0);
            this.Controls.SetChildIndex(this.lbl4029, 0);
            this.Controls.SetChildIndex(this.rbtnAspInstance, 0);
            this.Controls.SetChildIndex(this.cmbAspDotNetInstance, 0);
            this.Controls.SetChildIndex(this.lblAspDotNetInstance, 0);
            this.Controls.SetChildIndex(this.rbtnNet, 0);
            this.Controls.SetChildIndex(this.txtNetInstance, 0);
            this.Controls.SetChildIndex(this.lblNetInstance, 0);
            this.Controls.SetChildIndex(this.lbl4027, 0);
            this.Controls.SetChildIndex(this.txtInstanceName, 0);
            this.Controls.SetChildIndex(this.btnAdvance, 0);
            this.Controls.SetChildIndex(this.btnBrowse, 0);
            this.Controls.SetChildIndex(this.btnAdd, 0);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private com.precise.shared.BaseControls.PreciseLabel lbl4022;
        private com.precise.shared.BaseControls.PreciseCombo cmbServers;
        private com.precise.shared.BaseControls.PreciseLabel lbl4029;
        private com.precise.shared.BaseControls.PreciseRadio rbtnAspInstance;
        private com.precise.shared.BaseControls.PreciseCombo cmbAspDotNetInstance;
        private com.precise.shared.BaseControls.PreciseLabel lblAspDotNetInstance;
        private com.precise.shared.BaseControls.PreciseRadio rbtnNet;
        private com.precise.shared.BaseControls.PreciseTextBox txtNetInstance;
        private com.precise.shared.BaseControls.PreciseLabel lblNetInstance;
        private com.precise.shared.BaseControls.PreciseLabel lbl4027;
        private com.precise.shared.BaseControls.PreciseTextBox txtInstanceName;
        private com.precise.shared.BaseControls.PreciseButton btnAdvance;
        private com.precise.shared.BaseControls.PreciseButton btnBrowse;
        private com.precise.shared.BaseControls.PreciseButton btnAdd;
        private com.precise.shared.BaseControls.PreciseLabel label1;
    }
}

namespace com.precise.framework
{
    partial class StepSqlWinAuthentication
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(com.precise.framework.StepSqlWinAuthentication));
            this.LblText = new com.precise.shared.BaseControls.PreciseLabel();
            this.label1 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label2 = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3ComboInstance = new com.precise.shared.BaseControls.PreciseCombo();
            this.I3ComboDatabase = new com.precise.shared.BaseControls.PreciseCombo();
            this.BtnAdvanced = new com.precise.shared.BaseControls.PreciseButton();
            this.txtLogPath = new com.precise.shared.BaseControls.PreciseTextBox();
            this.txtDataPath = new com.precise.shared.BaseControls.PreciseTextBox();
            this.label5 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label4 = new com.precise.shared.BaseControls.PreciseLabel();
            this.label6 = new com.precise.shared.BaseControls.PreciseLabel();
            this.I3EditDomain = new com.precise.shared.BaseControls.PreciseTextBox();
            this.I3EditPass = new com.precise.shared.BaseControls.PreciseTextBox();
            this.I3EditUser = new com.precise.shared.BaseControls.PreciseTextBox();
            this.LblDomain = new com.precise.shared.BaseControls.PreciseLabel();
            this.LblPass = new com.precise.shared.BaseControls.PreciseLabel();
            this.LblUser = new com.precise.shared.BaseControls.PreciseLabel();
            this.label3 = new com.precise.shared.BaseControls.PreciseLabel();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Margin = new System.Windows.Forms.Padding(0);
            this.LblTextDesc.Size = new System.Drawing.Size(606, 30);
            this.LblTextDesc.Text = "~701";
            // 
            // LblText
            // 
            this.LblText.BackColor = System.Drawing.Color.Transparent;
            this.LblText.DoGotFocus = false;
            this.LblText.DrawBorder = false;
            this.LblText.EnableChangeColor = false;
            this.LblText.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblText.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblText.Location = new System.Drawing.Point(19, 218);
            this.LblText.Margin = new System.Windows.Forms.Padding(0);
            this.LblText.Name = "LblText";
            this.LblText.ShowFocus = true;
            this.LblText.Size = new System.Drawing.Size(192, 20);
            this.LblText.TabIndex = 15;
            this.LblText.TabStop = false;
            this.LblText.Text = "~SqlDB";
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
            this.label1.Location = new System.Drawing.Point(19, 181);
            this.label1.Margin = new System.Windows.Forms.Padding(0);
            this.label1.Name = "label1";
            this.label1.ShowFocus = true;
            this.label1.Size = new System.Drawing.Size(606, 30);
            this.label1.TabIndex = 18;
            this.label1.TabStop = false;
            this.label1.Text = "~727";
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
            this.label2.Location = new System.Drawing.Point(19, 56);
            this.label2.Margin = new System.Windows.Forms.Padding(0);
            this.label2.Name = "label2";
            this.label2.ShowFocus = true;
            this.label2.Size = new System.Drawing.Size(192, 20);
            this.label2.TabIndex = 22;
            this.label2.TabStop = false;
            this.label2.Text = "~718";
            // 
            // I3ComboInstance
            // 
            this.I3ComboInstance.BackColor = System.Drawing.Color.Transparent;
            this.I3ComboInstance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.I3ComboInstance.DroppedDown = false;
            this.I3ComboInstance.Location = new System.Drawing.Point(300, 56);
            this.I3ComboInstance.Margin = new System.Windows.Forms.Padding(0, 0, 0, 24);
            this.I3ComboInstance.Name = "I3ComboInstance";
            this.I3ComboInstance.SelectedIndex = -1;
            this.I3ComboInstance.Size = new System.Drawing.Size(325, 18);
            this.I3ComboInstance.TabIndex = 0;
            this.I3ComboInstance.Value = "";
            this.I3ComboInstance.SelectedIndexChanged += new System.EventHandler(this.I3ComboInstance_SelectedIndexChanged);
            // 
            // I3ComboDatabase
            // 
            this.I3ComboDatabase.BackColor = System.Drawing.Color.Transparent;
            this.I3ComboDatabase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.I3ComboDatabase.DroppedDown = false;
            this.I3ComboDatabase.Location = new System.Drawing.Point(300, 218);
            this.I3ComboDatabase.Margin = new System.Windows.Forms.Padding(0);
            this.I3ComboDatabase.Name = "I3ComboDatabase";
            this.I3ComboDatabase.SelectedIndex = -1;
            this.I3ComboDatabase.Size = new System.Drawing.Size(325, 18);
            this.I3ComboDatabase.TabIndex = 4;
            this.I3ComboDatabase.Value = "";
            this.I3ComboDatabase.TextChanged += new System.EventHandler(this.I3ComboDatabase_TextChanged);
            this.I3ComboDatabase.DropDown += new System.EventHandler(this.I3ComboDatabase_QueryPopUp);
            this.I3ComboDatabase.SelectedIndexChanged += new System.EventHandler(this.I3ComboDatabase_SelectedIndexChanged);
            // 
            // BtnAdvanced
            // 
            this.BtnAdvanced.AllowResize = false;
            this.BtnAdvanced.BackColor = System.Drawing.Color.Transparent;
            this.BtnAdvanced.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("BtnAdvanced.BackgroundImage")));
            this.BtnAdvanced.FlatAppearance.BorderSize = 0;
            this.BtnAdvanced.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnAdvanced.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.BtnAdvanced.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.BtnAdvanced.Location = new System.Drawing.Point(544, 375);
            this.BtnAdvanced.Margin = new System.Windows.Forms.Padding(0);
            this.BtnAdvanced.Name = "BtnAdvanced";
            this.BtnAdvanced.Size = new System.Drawing.Size(81, 18);
            this.BtnAdvanced.TabIndex = 5;
            this.BtnAdvanced.Text = "~Advanced";
            this.BtnAdvanced.UseVisualStyleBackColor = false;
            this.BtnAdvanced.Click += new System.EventHandler(this.BtnAdvanced_Click);
            // 
            // txtLogPath
            // 
            this.txtLogPath.BackColor = System.Drawing.Color.White;
            this.txtLogPath.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtLogPath.DoGotFocus = false;
            this.txtLogPath.DrawBorder = true;
            this.txtLogPath.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtLogPath.ForeColor = System.Drawing.Color.White;
            this.txtLogPath.Location = new System.Drawing.Point(300, 305);
            this.txtLogPath.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.txtLogPath.MaxLength = 32767;
            this.txtLogPath.Name = "txtLogPath";
            this.txtLogPath.PasswordChar = '\0';
            this.txtLogPath.SelectionLength = 0;
            this.txtLogPath.SelectionStart = 0;
            this.txtLogPath.Size = new System.Drawing.Size(325, 18);
            this.txtLogPath.TabIndex = 36;
            // 
            // txtDataPath
            // 
            this.txtDataPath.BackColor = System.Drawing.Color.White;
            this.txtDataPath.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.txtDataPath.DoGotFocus = false;
            this.txtDataPath.DrawBorder = true;
            this.txtDataPath.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtDataPath.ForeColor = System.Drawing.Color.White;
            this.txtDataPath.Location = new System.Drawing.Point(300, 280);
            this.txtDataPath.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.txtDataPath.MaxLength = 32767;
            this.txtDataPath.Name = "txtDataPath";
            this.txtDataPath.PasswordChar = '\0';
            this.txtDataPath.SelectionLength = 0;
            this.txtDataPath.SelectionStart = 0;
            this.txtDataPath.Size = new System.Drawing.Size(325, 18);
            this.txtDataPath.TabIndex = 35;
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.DoGotFocus = false;
            this.label5.DrawBorder = false;
            this.label5.EnableChangeColor = false;
            this.label5.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label5.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label5.Location = new System.Drawing.Point(19, 305);
            this.label5.Margin = new System.Windows.Forms.Padding(0);
            this.label5.Name = "label5";
            this.label5.ShowFocus = true;
            this.label5.Size = new System.Drawing.Size(198, 20);
            this.label5.TabIndex = 33;
            this.label5.TabStop = false;
            this.label5.Text = "~pwSqlLogPath";
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.DoGotFocus = false;
            this.label4.DrawBorder = false;
            this.label4.EnableChangeColor = false;
            this.label4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label4.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label4.Location = new System.Drawing.Point(19, 280);
            this.label4.Margin = new System.Windows.Forms.Padding(0);
            this.label4.Name = "label4";
            this.label4.ShowFocus = true;
            this.label4.Size = new System.Drawing.Size(198, 20);
            this.label4.TabIndex = 34;
            this.label4.TabStop = false;
            this.label4.Text = "~pwSqlDataPath";
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.DoGotFocus = false;
            this.label6.DrawBorder = false;
            this.label6.EnableChangeColor = false;
            this.label6.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label6.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label6.Location = new System.Drawing.Point(19, 243);
            this.label6.Margin = new System.Windows.Forms.Padding(0);
            this.label6.Name = "label6";
            this.label6.ShowFocus = true;
            this.label6.Size = new System.Drawing.Size(606, 30);
            this.label6.TabIndex = 37;
            this.label6.TabStop = false;
            this.label6.Text = "~DataFileLogFileDesc";
            // 
            // I3EditDomain
            // 
            this.I3EditDomain.BackColor = System.Drawing.Color.White;
            this.I3EditDomain.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditDomain.DoGotFocus = false;
            this.I3EditDomain.DrawBorder = true;
            this.I3EditDomain.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditDomain.ForeColor = System.Drawing.Color.White;
            this.I3EditDomain.Location = new System.Drawing.Point(300, 156);
            this.I3EditDomain.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3EditDomain.MaxLength = 256;
            this.I3EditDomain.Name = "I3EditDomain";
            this.I3EditDomain.PasswordChar = '\0';
            this.I3EditDomain.SelectionLength = 0;
            this.I3EditDomain.SelectionStart = 0;
            this.I3EditDomain.Size = new System.Drawing.Size(325, 18);
            this.I3EditDomain.TabIndex = 3;
            // 
            // I3EditPass
            // 
            this.I3EditPass.BackColor = System.Drawing.Color.White;
            this.I3EditPass.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditPass.DoGotFocus = false;
            this.I3EditPass.DrawBorder = true;
            this.I3EditPass.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditPass.ForeColor = System.Drawing.Color.White;
            this.I3EditPass.Location = new System.Drawing.Point(300, 131);
            this.I3EditPass.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3EditPass.MaxLength = 256;
            this.I3EditPass.Name = "I3EditPass";
            this.I3EditPass.PasswordChar = '*';
            this.I3EditPass.SelectionLength = 0;
            this.I3EditPass.SelectionStart = 0;
            this.I3EditPass.Size = new System.Drawing.Size(325, 18);
            this.I3EditPass.TabIndex = 2;
            // 
            // I3EditUser
            // 
            this.I3EditUser.BackColor = System.Drawing.Color.White;
            this.I3EditUser.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
            this.I3EditUser.DoGotFocus = false;
            this.I3EditUser.DrawBorder = true;
            this.I3EditUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.I3EditUser.ForeColor = System.Drawing.Color.White;
            this.I3EditUser.Location = new System.Drawing.Point(300, 106);
            this.I3EditUser.Margin = new System.Windows.Forms.Padding(0, 0, 0, 7);
            this.I3EditUser.MaxLength = 256;
            this.I3EditUser.Name = "I3EditUser";
            this.I3EditUser.PasswordChar = '\0';
            this.I3EditUser.SelectionLength = 0;
            this.I3EditUser.SelectionStart = 0;
            this.I3EditUser.Size = new System.Drawing.Size(325, 18);
            this.I3EditUser.TabIndex = 1;
            // 
            // LblDomain
            // 
            this.LblDomain.BackColor = System.Drawing.Color.Transparent;
            this.LblDomain.DoGotFocus = false;
            this.LblDomain.DrawBorder = false;
            this.LblDomain.EnableChangeColor = false;
            this.LblDomain.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblDomain.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblDomain.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblDomain.Location = new System.Drawing.Point(19, 156);
            this.LblDomain.Margin = new System.Windows.Forms.Padding(0);
            this.LblDomain.Name = "LblDomain";
            this.LblDomain.ShowFocus = true;
            this.LblDomain.Size = new System.Drawing.Size(192, 20);
            this.LblDomain.TabIndex = 32;
            this.LblDomain.TabStop = false;
            this.LblDomain.Text = "~Domain";
            // 
            // LblPass
            // 
            this.LblPass.BackColor = System.Drawing.Color.Transparent;
            this.LblPass.DoGotFocus = false;
            this.LblPass.DrawBorder = false;
            this.LblPass.EnableChangeColor = false;
            this.LblPass.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblPass.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblPass.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblPass.Location = new System.Drawing.Point(19, 131);
            this.LblPass.Margin = new System.Windows.Forms.Padding(0);
            this.LblPass.Name = "LblPass";
            this.LblPass.ShowFocus = true;
            this.LblPass.Size = new System.Drawing.Size(192, 20);
            this.LblPass.TabIndex = 28;
            this.LblPass.TabStop = false;
            this.LblPass.Text = "~Password";
            // 
            // LblUser
            // 
            this.LblUser.BackColor = System.Drawing.Color.Transparent;
            this.LblUser.DoGotFocus = false;
            this.LblUser.DrawBorder = false;
            this.LblUser.EnableChangeColor = false;
            this.LblUser.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.LblUser.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.LblUser.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LblUser.Location = new System.Drawing.Point(19, 106);
            this.LblUser.Margin = new System.Windows.Forms.Padding(0);
            this.LblUser.Name = "LblUser";
            this.LblUser.ShowFocus = true;
            this.LblUser.Size = new System.Drawing.Size(192, 20);
            this.LblUser.TabIndex = 27;
            this.LblUser.TabStop = false;
            this.LblUser.Text = "~UserName";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.DoGotFocus = false;
            this.label3.DrawBorder = false;
            this.label3.EnableChangeColor = false;
            this.label3.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label3.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.label3.Location = new System.Drawing.Point(19, 81);
            this.label3.Margin = new System.Windows.Forms.Padding(0);
            this.label3.Name = "label3";
            this.label3.ShowFocus = true;
            this.label3.Size = new System.Drawing.Size(606, 30);
            this.label3.TabIndex = 25;
            this.label3.TabStop = false;
            this.label3.Text = "~717OS";
            // 
            // StepSqlWinAuthentication
            // 
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txtLogPath);
            this.Controls.Add(this.txtDataPath);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.I3EditPass);
            this.Controls.Add(this.I3EditDomain);
            this.Controls.Add(this.LblPass);
            this.Controls.Add(this.LblDomain);
            this.Controls.Add(this.LblUser);
            this.Controls.Add(this.I3EditUser);
            this.Controls.Add(this.BtnAdvanced);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.I3ComboDatabase);
            this.Controls.Add(this.I3ComboInstance);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.LblText);
            this.Name = "StepSqlWinAuthentication";
            this.NextStep = "StepSummary";
            this.PreviousStep = "StepPWSelection";
            this.StepDescription = "~SqlTitle";
            this.SaveDataStep += new System.EventHandler(this.StepSql_SaveDataStep);
            this.ValidateStep += new System.ComponentModel.CancelEventHandler(this.StepSqlWinAuthentication_ValidateStep);
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepSqlWinAuthentication_ShowingStep);
            this.Controls.SetChildIndex(this.LblText, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.I3ComboInstance, 0);
            this.Controls.SetChildIndex(this.I3ComboDatabase, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.BtnAdvanced, 0);
            this.Controls.SetChildIndex(this.I3EditUser, 0);
            this.Controls.SetChildIndex(this.LblUser, 0);
            this.Controls.SetChildIndex(this.LblDomain, 0);
            this.Controls.SetChildIndex(this.LblPass, 0);
            this.Controls.SetChildIndex(this.I3EditDomain, 0);
            this.Controls.SetChildIndex(this.I3EditPass, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.label5, 0);
            this.Controls.SetChildIndex(this.txtDataPath, 0);
            this.Controls.SetChildIndex(this.txtLogPath, 0);
            this.Controls.SetChildIndex(this.label6, 0);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.ResumeLayout(false);

        }

        #endregion

        private com.precise.shared.BaseControls.PreciseLabel LblText;
        private com.precise.shared.BaseControls.PreciseLabel label1;
        private com.precise.shared.BaseControls.PreciseLabel label2;
        protected com.precise.shared.BaseControls.PreciseCombo I3ComboInstance;
        protected com.precise.shared.BaseControls.PreciseCombo I3ComboDatabase;
        private com.precise.shared.BaseControls.PreciseButton BtnAdvanced;
        private com.precise.shared.BaseControls.PreciseTextBox txtLogPath;
        private com.precise.shared.BaseControls.PreciseTextBox txtDataPath;
        private com.precise.shared.BaseControls.PreciseLabel label5;
        private com.precise.shared.BaseControls.PreciseLabel label4;
        private com.precise.shared.BaseControls.PreciseLabel label6;
        private com.precise.shared.BaseControls.PreciseTextBox I3EditDomain;
        private com.precise.shared.BaseControls.PreciseTextBox I3EditPass;
        private com.precise.shared.BaseControls.PreciseTextBox I3EditUser;
        private com.precise.shared.BaseControls.PreciseLabel LblDomain;
        private com.precise.shared.BaseControls.PreciseLabel LblPass;
        private com.precise.shared.BaseControls.PreciseLabel LblUser;
        private com.precise.shared.BaseControls.PreciseLabel label3;
    }
}

namespace com.precise.shared.I3BrowserDialog
{
    partial class BrowserDialog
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
            this.components = new System.ComponentModel.Container();
            this.i3NetworkBrowserControl1 = new com.precise.shared.I3NetworkBrowserControl.I3NetworkBrowserControl();
            this.panelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.Location = new System.Drawing.Point(384, 476);
            // 
            // btnOk
            // 
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.Location = new System.Drawing.Point(290, 476);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.FlatAppearance.BorderSize = 0;
            this.btnHelp.Location = new System.Drawing.Point(19, 476);
            // 
            // panelContainer
            // 
            this.panelContainer.Controls.Add(this.i3NetworkBrowserControl1);
            this.panelContainer.Size = new System.Drawing.Size(478, 391);
            // 
            // lblTitle
            // 
           this.lblTitle.Size = new System.Drawing.Size(52, 14);
            this.lblTitle.Text = "~Browse";
            // 
            // pbxGrayLine
            // 
            this.pbxGrayLine.Location = new System.Drawing.Point(0, 456);
            // 
            // i3NetworkBrowserControl1
            // 
            this.i3NetworkBrowserControl1.ImageIndex = 0;
            this.i3NetworkBrowserControl1.Location = new System.Drawing.Point(12, 3);
            this.i3NetworkBrowserControl1.Name = "i3NetworkBrowserControl1";
            this.i3NetworkBrowserControl1.SelectedImageIndex = 0;
            this.i3NetworkBrowserControl1.Size = new System.Drawing.Size(456, 375);
            this.i3NetworkBrowserControl1.TabIndex = 0;
            this.i3NetworkBrowserControl1.OnTreeSelectHandler += new com.precise.shared.I3NetworkBrowserControl.I3NetworkBrowserControl.OnTreeSelect(this.i3NetworkBrowserControl1_OnTreeSelectHandler);
            // 
            // BrowserDialog
            // 
            this.ClientSize = new System.Drawing.Size(480, 516);
            this.DialogDescription = "~Browse";
            this.Name = "BrowserDialog";
            this.Text = "BrowserDialog";
            this.panelContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private com.precise.shared.I3NetworkBrowserControl.I3NetworkBrowserControl i3NetworkBrowserControl1;
    }
}

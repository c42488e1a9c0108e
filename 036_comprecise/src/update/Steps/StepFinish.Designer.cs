namespace com.precise.update.Steps
{
    partial class StepFinish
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepFinish));
            this.pictureBoxV = new System.Windows.Forms.PictureBox();
            this.lblFinish = new com.precise.shared.BaseControls.PreciseLabel();
            this.lblFinishDetails = new com.precise.shared.BaseControls.PreciseLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxV)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxV
            // 
            this.pictureBoxV.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxV.Image")));
            this.pictureBoxV.Location = new System.Drawing.Point(95, 192);
            this.pictureBoxV.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBoxV.Name = "pictureBoxV";
            this.pictureBoxV.Size = new System.Drawing.Size(50, 50);
            this.pictureBoxV.TabIndex = 8;
            this.pictureBoxV.TabStop = false;
            // 
            // lblFinish
            // 
            this.lblFinish.AutoSize = true;
            this.lblFinish.BackColor = System.Drawing.Color.Transparent;
            this.lblFinish.Font = new System.Drawing.Font("Arial", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblFinish.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.TITLE_HUGE;
            this.lblFinish.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lblFinish.Location = new System.Drawing.Point(153, 202);
            this.lblFinish.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblFinish.Name = "lblFinish";
            this.lblFinish.Size = new System.Drawing.Size(62, 24);
            this.lblFinish.TabIndex = 9;
            this.lblFinish.Text = "finish";
            // 
            // lblFinishDetails
            // 
            this.lblFinishDetails.AutoSize = true;
            this.lblFinishDetails.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblFinishDetails.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.SMALL_BLUE;
            this.lblFinishDetails.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(105)))), ((int)(((byte)(152)))));
            this.lblFinishDetails.Location = new System.Drawing.Point(157, 272);
            this.lblFinishDetails.Name = "lblFinishDetails";
            this.lblFinishDetails.Size = new System.Drawing.Size(69, 14);
            this.lblFinishDetails.TabIndex = 10;
            this.lblFinishDetails.Text = "Finish details";
            // 
            // StepFinish
            // 
            this.Controls.Add(this.lblFinishDetails);
            this.Controls.Add(this.lblFinish);
            this.Controls.Add(this.pictureBoxV);
            this.Name = "StepFinish";
            this.Controls.SetChildIndex(this.pictureBoxV, 0);
            this.Controls.SetChildIndex(this.lblFinish, 0);
            this.Controls.SetChildIndex(this.lblFinishDetails, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxV)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBoxV;
        private com.precise.shared.BaseControls.PreciseLabel lblFinish;
        private com.precise.shared.BaseControls.PreciseLabel lblFinishDetails;
    }
}

/*
 * A bordered user control that shows a progress bar above a centered, single-line label, which
 * ends in an ellipsis when the text is too long. Callers push status through UpdateProgress, which
 * replaces the text, the bar's total and its position in one call.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.Utils;

namespace APMControls
{
    public class ProgressBarNotifier : DevExpress.XtraEditors.XtraUserControl
    {
        private DevExpress.XtraEditors.LabelControl lblProgress;
        private DevExpress.XtraEditors.ProgressBarControl pbar;
        private System.ComponentModel.IContainer components = null;

        public ProgressBarNotifier()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.lblProgress = new DevExpress.XtraEditors.LabelControl();
            this.pbar = new DevExpress.XtraEditors.ProgressBarControl();
            ((System.ComponentModel.ISupportInitialize)(this.pbar.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lblProgress
            // 
            this.lblProgress.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblProgress.Appearance.Options.UseTextOptions = true;
            this.lblProgress.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblProgress.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.lblProgress.AutoEllipsis = true;
            this.lblProgress.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblProgress.Location = new System.Drawing.Point(3, 31);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(387, 44);
            this.lblProgress.TabIndex = 3;
            // 
            // pbar
            // 
            this.pbar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pbar.Location = new System.Drawing.Point(0, 4);
            this.pbar.Name = "pbar";
            this.pbar.Size = new System.Drawing.Size(392, 21);
            this.pbar.TabIndex = 2;
            // 
            // ProgressBarNotifier
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.pbar);
            this.Name = "ProgressBarNotifier";
            this.Size = new System.Drawing.Size(393, 79);
            ((System.ComponentModel.ISupportInitialize)(this.pbar.Properties)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        public void UpdateProgress(string strMsg, int iTotal, int iCurrent)
        {
            lblProgress.Text = strMsg;
            // Maximum is set before Position so the new position is measured against the new
            // total. For example, UpdateProgress("Copying", 10, 3) shows 3 steps out of 10.
            pbar.Properties.Maximum = iTotal;
            pbar.Position = iCurrent;
        }
    }
}

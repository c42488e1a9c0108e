using System;
using System.Windows.Forms;

namespace com.precise.registry.editor
{
    partial class StsInstance
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StsInstance));
            this.cmbInstance = new com.precise.shared.BaseControls.PreciseCombo();
            this.btnGet = new com.precise.shared.BaseControls.PreciseButton();
            this.txtReport = new com.precise.shared.BaseControls.PreciseRichTextBox();
            this.SuspendLayout();
            //
            // cmbInstance
            //
            this.cmbInstance.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.cmbInstance.BackColor = System.Drawing.Color.Transparent;
            this.cmbInstance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbInstance.DroppedDown = false;
            this.cmbInstance.Location = new System.Drawing.Point(19, 134);
            this.cmbInstance.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.cmbInstance.Name = "cmbInstance";
            this.cmbInstance.SelectedIndex = -1;
            this.cmbInstance.Size = new System.Drawing.Size(430, 18);
            this.cmbInstance.TabIndex = 13;
            this.cmbInstance.Value = "";
            //
            // btnGet
            //
            this.btnGet.AllowResize = false;
            this.btnGet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnGet.BackColor = System.Drawing.Color.Transparent;
            this.btnGet.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnGet.BackgroundImage")));
            this.btnGet.FlatAppearance.BorderSize = 0;
            this.btnGet.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnGet.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnGet.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnGet.Location = new System.Drawing.Point(368, 158);
            this.btnGet.Name = "btnGet";
            this.btnGet.Size = new System.Drawing.Size(81, 18);
            this.btnGet.TabIndex = 23;
            this.btnGet.Text = "Get Data";
            this.btnGet.UseVisualStyleBackColor = true;
            this.btnGet.Click += new System.EventHandler(this.btnGet_Click);
            //
            // txtReport
            //
            this.txtReport.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtReport.Location = new System.Drawing.Point(19, 194);
            this.txtReport.Name = "txtReport";
            this.txtReport.Size = new System.Drawing.Size(430, 340);
            this.txtReport.TabIndex = 24;
            this.txtReport.Text = "";
            this.txtReport.WordWrap = false;
            //
            // StsInstance
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(473, 588);
            this.Controls.Add(this.txtReport);
            this.Controls.Add(this.btnGet);
            this.Controls.Add(this.cmbInstance);
            this.Name = "StsInstance";
            this.Text = "StsInstance";
            this.Controls.SetChildIndex(this.panelContent, 0);
            this.Controls.SetChildIndex(this.cmbInstance, 0);
            this.Controls.SetChildIndex(this.btnGet, 0);
            this.Controls.SetChildIndex(this.txtReport, 0);
            this.ResumeLayout(false);

        }

        #endregion

        private shared.BaseControls.PreciseCombo cmbInstance;
        private shared.BaseControls.PreciseButton btnGet;
        private shared.BaseControls.PreciseRichTextBox txtReport;
    }
}

namespace com.precise.shared.I3Seperator
{
    partial class HorSep
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.pbBottom = new System.Windows.Forms.PictureBox();
            this.pbTiled = new System.Windows.Forms.PictureBox();
            this.pbTop = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbTiled)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbTop)).BeginInit();
            this.SuspendLayout();
            // 
            // pbBottom
            // 
            this.pbBottom.BackgroundImage = Resource1.separateLine_bottom;
            this.pbBottom.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pbBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pbBottom.Location = new System.Drawing.Point(0, 150);
            this.pbBottom.Name = "pbBottom";
            this.pbBottom.Size = new System.Drawing.Size(1, 31);
            this.pbBottom.TabIndex = 0;
            this.pbBottom.TabStop = false;
            // 
            // pbTiled
            // 
            this.pbTiled.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.pbTiled.BackgroundImage = Resource1.separateLine_tiled;           
            this.pbTiled.Location = new System.Drawing.Point(0, 31);
            this.pbTiled.Name = "pbTiled";
            this.pbTiled.Size = new System.Drawing.Size(1, 119);
            this.pbTiled.TabIndex = 0;
            this.pbTiled.TabStop = false;
            // 
            // pbTop
            // 
            this.pbTop.BackgroundImage = Resource1.separateLine_top;
            this.pbTop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pbTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pbTop.Location = new System.Drawing.Point(0, 0);
            this.pbTop.Name = "pbTop";
            this.pbTop.Size = new System.Drawing.Size(1, 31);
            this.pbTop.TabIndex = 0;
            this.pbTop.TabStop = false;
            // 
            // HorSep
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.Controls.Add(this.pbBottom);
            this.Controls.Add(this.pbTiled);
            this.Controls.Add(this.pbTop);
            this.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.MaximumSize = new System.Drawing.Size(1, 1723);
            this.MinimumSize = new System.Drawing.Size(1, 67);
            this.Name = "HorSep";
            this.Size = new System.Drawing.Size(1, 181);
            ((System.ComponentModel.ISupportInitialize)(this.pbBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbTiled)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbTop)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox pbTop;
        private System.Windows.Forms.PictureBox pbTiled;
        private System.Windows.Forms.PictureBox pbBottom;

    }
}

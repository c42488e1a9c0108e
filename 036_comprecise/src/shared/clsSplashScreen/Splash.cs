/*
 * Shows an image in a borderless, centered form kept out of the taskbar, sized to the image
 * whenever the form is activated. ShowSplash shows and raises it, then calls clsUtils.Sleep(500)
 * before returning; CloseSplash closes and disposes it, marshalling onto the form's thread when
 * called from another one. Every public step logs exceptions at Fine level and swallows them, so a
 * splash failure never reaches the caller.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using com.precise.shared.utils;
using com.precise.shared.logger;


namespace com.precise.shared.clsSplashScreen
{
    public class Splash : System.Windows.Forms.Form
    {
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.ComponentModel.IContainer components = null;

        public Splash()
        {
            try
            {
                InitializeComponent();
                this.Activated += new System.EventHandler(this.Splash_Activated);
                this.Cursor = clsUtils.getWaitCursor();
            }
            catch (Exception ex)
            {
                // A failure here leaves the form partly built; it is only logged.
                clsLogger.log("Exception in Splash(): " + ex.Message,
                    clsLogger.LogLevels.Fine, ex);
            }
        }
        /// <summary>
        /// Runs the parameterless constructor first, then replaces the designer's default image.
        /// </summary>
        public Splash(System.Drawing.Image image)
            : this()
        {
            this.pictureBox1.Image = image;
        }
        #region Event Handlers
        private void Splash_Activated(object sender, System.EventArgs e)
        {
            // The designer starts the form at 10x10, so this grows it to the image's size.
            this.Size = pictureBox1.Image.Size;
        }
        #endregion
        public void ShowSplash()
        {
            try
            {
                this.Show();

                this.BringToFront();
                // Runs before returning, so the caller is held back after the form appears.
                com.precise.shared.utils.clsUtils.Sleep(500);
            }
            catch (Exception ex)
            {
                clsLogger.log("Exception in ShowSplash(): " + ex.Message,
                    clsLogger.LogLevels.Fine, ex);
            }
        }
        public void CloseSplash()
        {
            try
            {
                if (!this.InvokeRequired)
                {
                    closeForm();
                }
                else
                {
                    // Invoke blocks until closeForm has run on the thread that owns the form.
                    this.Invoke(new closeFormDel(this.closeForm));
                }
            }
            catch (Exception ex)
            {
                clsLogger.log("Exception in CloseSplash(): " + ex.Message,
                    clsLogger.LogLevels.Fine, ex);
            }
        }
        private delegate void closeFormDel();
        private void closeForm()
        {
            try
            {
                base.Close();
                base.Dispose();
            }
            catch (Exception ex)
            {
                clsLogger.log("Exception in closeForm(): " + ex.Message,
                    clsLogger.LogLevels.Fine, ex);
            }
        }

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
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.BackgroundImage = Resource1.balls_on;
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Image = Resource1.balls_on;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(10, 10);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // Splash
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(10, 10);
            this.Controls.Add(this.pictureBox1);
            this.ForeColor = System.Drawing.Color.Transparent;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Splash";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

    }//class Splash
}

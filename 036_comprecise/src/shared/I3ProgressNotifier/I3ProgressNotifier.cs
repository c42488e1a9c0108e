/*
 * Shows a progress bar with a message label below it, fed with plain numbers or with an XML
 * progress document. Updates may come from any thread, and UpdateProgress moves them onto the
 * bar's UI thread before UpdateProgressWorker touches the controls. The worker remembers the
 * highest position in m_max, so the bar moves backwards only after Reset clears it.
 * CreateBackground builds a framed background bitmap from three images and sizes the bar and label
 * to match.
 */
using System;
using System.Xml;
using com.precise.shared.BaseControls;
using com.precise.shared.resource;
using System.Drawing;

namespace com.precise.shared.I3ProgressNotifier
{
    public class I3ProgressNotifier : PreciseUserControl
    {
        public const string PROGRESS_FRAME_LEFT = "PROGRESS_FRAME_LEFT";
        public const string PROGRESS_FRAME_RIGHT = "PROGRESS_FRAME_RIGHT";
        public const string PROGRESS_FRAME_CENTER = "PROGRESS_FRAME_CENTER";

        private APMControls.ProgressBar pbInstallation;
        private PreciseLabel lblProgress;
        private System.ComponentModel.IContainer components = null;

        private delegate void UpdateProgressDelegate(String strMsg, int iTotal, int iCurrent);
        /// <summary>
        /// Highest position shown so far; UpdateProgressWorker moves the bar only when a new value
        /// exceeds it.
        /// </summary>
        private int m_max = 0;

        public I3ProgressNotifier()
        {
            InitializeComponent();
        }

        public void UpdateProgress(String strMsg, int iTotal, int iCurrent)
        {
            // Control.Invoke runs the worker on the thread that owns the bar and waits for it, so
            // the update is applied by the time this call returns.
            if (pbInstallation.InvokeRequired)
            {
                UpdateProgressDelegate updater = new UpdateProgressDelegate(UpdateProgressWorker);
                this.pbInstallation.Invoke(updater, new Object[] { strMsg, iTotal, iCurrent });
            }
            else
                UpdateProgressWorker(strMsg, iTotal, iCurrent);
        }

        private void UpdateProgressWorker(String strMsg, int iTotal, int iCurrent)
        {
            ProgressText = strMsg;
            pbInstallation.Properties.Maximum = iTotal;

            // A position equal to or below the highest so far is ignored: reports of 5 and then 3
            // leave the bar at 5, though the text and maximum still change.
            if (iCurrent > m_max)
            {
                m_max = iCurrent;
                pbInstallation.Position = m_max;
            }
        }

        public void UpdateProgress(string response,  int startPosition)
        {
            XmlDocument docResponse = new XmlDocument();
            docResponse.LoadXml(response);
            int iCurrentPosition = int.Parse(docResponse.SelectSingleNode("//progress/step/current").InnerText);
            int iTotal = int.Parse(docResponse.SelectSingleNode("//progress/step/out-of").InnerText);
            string strMsg = clsResource.GetPercentResFromNode(docResponse.SelectSingleNode("//status"));
            // Both values are shifted by startPosition so several steps can share one bar. With
            // startPosition 10, current 3 and out-of 5, the maximum becomes 15 and the position
            // 13.
            UpdateProgress(strMsg, iTotal + startPosition, iCurrentPosition + startPosition);
        }

        public string ProgressText
        {
            get { return lblProgress.Text; }
            set { 
                lblProgress.Text = value;
                lblProgress.BringToFront();
            }
        }

        public int ProgressTotal
        {
            get { return pbInstallation.Properties.Maximum; }
            set { pbInstallation.Properties.Maximum = value; }
        }

        public int ProgressCurrentPosition
        {
            get { return pbInstallation.Position; }
            set { pbInstallation.Position = value; }
        }

        public void Reset()
        {
            m_max = 0;
            pbInstallation.Position = 0;
            lblProgress.Text = "";
        }

        public void SetWidth(int width)
        {
            pbInstallation.Width = width;
            lblProgress.Width = width;
        }

        public void CreateBackground(int width)
        {
            Image left = ImageManager.GetImage(PROGRESS_FRAME_LEFT);
            Image center = ImageManager.GetImage(PROGRESS_FRAME_CENTER);
            Image right = ImageManager.GetImage(PROGRESS_FRAME_RIGHT);

            // The bitmap is never narrower than the three images placed side by side.
            width = Math.Max(width, left.Width + center.Width + right.Width);
            Bitmap backgroundImage = new Bitmap(width, this.Height);

            

            Graphics graph = Graphics.FromImage(backgroundImage);
            graph.DrawImage(left,0,0,left.Width,left.Height);

            int i;
            // The middle image is drawn at every pixel column from the end of the left piece up to
            // where the right piece starts. With left and right 10 wide and width 100, copies
            // start at x=10 through x=89, and the right piece lands at x=90, where the loop leaves
            // i.
            for (i = left.Width; i < width - right.Width; i++)
            {
                Rectangle destRect = new Rectangle(i,0,center.Width,center.Height);
                graph.DrawImage(center, destRect, 0, 0, center.Width, center.Height, GraphicsUnit.Pixel);
            }

            graph.DrawImage(right, i, 0, right.Width, right.Height);

            this.BackgroundImage = backgroundImage;

            // The bar and label are made 50 pixels narrower than the frame.
            SetWidth(width - 50);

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
            this.pbInstallation = new APMControls.ProgressBar();
            this.lblProgress = new com.precise.shared.BaseControls.PreciseLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pbInstallation.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // pbInstallation
            // 
            this.pbInstallation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pbInstallation.Location = new System.Drawing.Point(25, 70);
            this.pbInstallation.Name = "pbInstallation";
            this.pbInstallation.Properties.Appearance.BackColor = System.Drawing.Color.Azure;
            this.pbInstallation.Properties.Appearance.ForeColor = System.Drawing.Color.Orange;
            this.pbInstallation.Properties.Appearance.Options.UseBackColor = true;
            this.pbInstallation.Properties.Appearance.Options.UseForeColor = true;
            this.pbInstallation.Size = new System.Drawing.Size(448, 25);
            this.pbInstallation.TabIndex = 0;
            // 
            // lblProgress
            // 
            this.lblProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblProgress.DrawBorder = false;
            this.lblProgress.FontType = com.precise.shared.BaseControls.PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblProgress.Location = new System.Drawing.Point(25, 102);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.ShowFocus = true;
            this.lblProgress.Size = new System.Drawing.Size(448, 90);
            this.lblProgress.TabIndex = 1;
            this.lblProgress.TabStop = false;
            // 
            // I3ProgressNotifier
            // 
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = AppTierMainResource.progressFrame;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.pbInstallation);
            this.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.MinimumSize = new System.Drawing.Size(0, 79);
            this.Name = "I3ProgressNotifier";
            this.Size = new System.Drawing.Size(542, 263);
            ((System.ComponentModel.ISupportInitialize)(this.pbInstallation.Properties)).EndInit();
            this.ResumeLayout(false);

        }

    }
}

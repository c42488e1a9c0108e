using System;
using System.Drawing;
using System.Windows.Forms;

using com.precise.shared.logger;
using com.precise.shared.utils;

namespace com.precise.shared.BaseControls
{
    /// <summary>
    /// Summary description for PrecisePictureBox.
    /// </summary>
    public class PreciseTransparentPicture : Control
    {
        //set the debugName to the name of the panel if you wish to debug window handles
        private string m_debugName;

        private Image m_image = null;
        private Timer refresher;
        public PreciseTransparentPicture(string debugName)
        {
            m_debugName = debugName;
            refresher = new Timer();
            refresher.Tick += new EventHandler(TimerOnTick);
            // One-shot timer: after 50 ms it recreates the handle once and stops.
            refresher.Interval = 50;
            refresher.Start();
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                // 0x20 is the extended window style for transparency, which makes the area under
                // the control show through.
                createParams.ExStyle |= 0x20;
                return createParams;
            }
        }

        protected override void OnMove(EventArgs e)
        {
            // The handle is recreated on every move so the area underneath is captured again at
            // the new spot.
            Recapture();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_image == null)
            {
                return;
            }
            try
            {
                // Only the clipped region is drawn, using matching source and destination
                // rectangles at a 1:1 pixel scale.
                e.Graphics.DrawImage(m_image, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
            }
            catch (Exception ex)
            {
                // sometimes we get random error here of: A generic error occurred in GDI+. Sleeping a bit and redrawing seems to help.
                clsLogger.log("Error in on paint will retry again, ignore this error", clsLogger.LogLevels.Fine, ex);
                clsUtils.Sleep(100);
                // The retry is not guarded, so a second failure is raised from OnPaint.
                e.Graphics.DrawImage(m_image, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
            }
            return;
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Skipping the background paint is needed for transparency; painting here would cover
            // the content beneath.
            return;
        }

        public System.Drawing.Image Image
        {
            set
            {
                m_image = value;
                // The handle is recreated so the new image is drawn again over the current
                // background.
                Recapture();
            }
            get { return m_image; }
        }

        // This lovely peace of c**p solves the window handle issue

        /// <summary>
        /// A new window shows what lies under it (the transparent style). Mono's X11 windows are not
        /// transparent that way, and a window recreated while it moves is left half destroyed, so
        /// there the picture is only repainted.
        /// </summary>
        private void Recapture()
        {
            if (Type.GetType("Mono.Runtime") == null)
            {
                RecreateHandle();
            }
            else
            {
                Invalidate();
            }
        }

        private void TimerOnTick(Object source, EventArgs e)
        {
            Recapture();
            this.refresher.Stop();
        }
    }
}

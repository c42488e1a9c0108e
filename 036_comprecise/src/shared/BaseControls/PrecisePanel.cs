/*
 * A UserControl that paints with double buffering and can draw a one-pixel border in a chosen
 * color around its client area. It also treats the arrow keys and Return as input keys, and pins
 * AutoScaleMode to None. DrawBorder and ColorBorder are plain settings that only OnPaint reads.
 * DoGotFocus is stored here but not read.
 */
using System.Windows.Forms;
using System.Drawing;

namespace com.precise.shared.BaseControls
{
    public class PrecisePanel : UserControl
    {
        private Color m_borderColor;
        private bool m_drawBorder = false;
        private bool m_gotFocus = false;

        public PrecisePanel()
        {
            // Together these three styles route all painting through OnPaint in WM_PAINT into an
            // off-screen buffer, which keeps the border from flickering on repaint.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
        }

        /// <summary>
        /// Write-only; the new color shows on the next paint.
        /// </summary>
        public Color ColorBorder
        {
            set
            {
                m_borderColor = value;
            }
        }

        public bool DrawBorder
        {
            get { return m_drawBorder; }
            set { m_drawBorder = value; }
        } 
       
        public bool DoGotFocus
        {
            get { return m_gotFocus; }
            set { m_gotFocus = value; }
        }

        /// <summary>
        /// Hides the inherited property with one that always reports None and ignores assignments
        /// made through this type.
        /// </summary>
        public AutoScaleMode AutoScaleMode
        {
            get
            {
                return AutoScaleMode.None;
            }
            set
            {
                //do nothing
            }
        }

        /// <summary>
        /// Returning true for the arrows and Return delivers them to the panel's key events instead
        /// of using them for focus moves or a dialog's default button.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            if (  (keyData == Keys.Up)
                || (keyData == Keys.Down)
                || (keyData == Keys.Right)
                || (keyData == Keys.Left)
                || (keyData == Keys.Return) )
            {
                return true;
            }

            return base.IsInputKey(keyData);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            
            // Width and Height are reduced by one because DrawRectangle also covers the far edge
            // pixel; a 100-pixel-wide panel gets lines at x=0 and x=99.
            if (m_drawBorder)
            {
                Pen penGray = new Pen(m_borderColor);
                // The rectangle follows the client area, not the clip rectangle, so a partial
                // repaint still draws one border around the whole control.
                e.Graphics.DrawRectangle(penGray, this.ClientRectangle.Left, this.ClientRectangle.Top, this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 1);                
            }
        }
    }
}

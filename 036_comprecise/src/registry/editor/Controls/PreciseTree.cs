/*
 * Tree view that keeps the selected node visibly highlighted. After every native paint it draws a
 * blue box with white text over that node, but only while HideSelection is off.
 */
using System.Drawing;
using System.Windows.Forms;

namespace com.precise.registry.editor.Controls
{
    class PreciseTree : TreeView
    {
        protected static int WM_PAINT = 0x000F;
        public PreciseTree()
        {
        }

        /// <summary>
        /// Base painting is not called; this only adds the highlight.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            keepSelectedNode(e);
        }

        private void keepSelectedNode(PaintEventArgs e)
        {
            if ((SelectedNode != null) && (this.HideSelection == false))
            {
                Rectangle rect = SelectedNode.Bounds;
                // Widened by 4 pixels so the box covers the whole node text.
                rect.Width += 4;
                e.Graphics.FillRectangle(new SolidBrush(Color.DodgerBlue), rect);
                e.Graphics.DrawString(SelectedNode.Text, this.Font, new SolidBrush(Color.White), rect);
            }
        }


        /// <summary>
        /// Native painting runs first and the highlight is drawn on top, using a Graphics taken
        /// from the window handle.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT)
            {
                using (Graphics g = Graphics.FromHwnd(this.Handle))
                {
                    PaintEventArgs e = new PaintEventArgs(g, new Rectangle(0, 0, this.Width, this.Height));
                    OnPaint(e);
                }
            }
        }

    }
}

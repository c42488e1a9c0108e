/*
 * Draws a tab control entirely by itself. The selected page's area is filled with the back color
 * and framed with a border, and each tab header is filled, outlined and labelled. The selected
 * header keeps full height and joins the page area by having its bottom border erased, while other
 * headers are drawn lower and tinted. Painting needs a selected tab, which OnCreateControl
 * provides by selecting the first tab.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace com.precise.shared.BaseControls
{
    /// <summary>
    /// this is the container control for the PreciseStep.
    /// </summary>
	public class PreciseTabControl : System.Windows.Forms.TabControl
	{
        #region private members and constructor
        private const int PADDING = 3;
        private const int NON_SELECTED_LOWER = 2;
		private Color BACK		= Color.White;
		private Color FRONT		= Color.Black;
		private Color NON_SELECTED	= Color.FromArgb(219, 230, 245);
		private Color BORDER	= Color.FromArgb(153, 183, 212);

        public PreciseTabControl()
		{
			// UserPaint hands all drawing to OnPaint, and double buffering with
			// AllPaintingInWmPaint keeps the Clear and the later drawing from flickering;
			// ResizeRedraw repaints on every resize.
			this.SetStyle(ControlStyles.UserPaint | 
				ControlStyles.ResizeRedraw | 
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.DoubleBuffer, true);
		}
        #endregion

        #region implemented methods
		/// <summary>A tab control shown with no tab selected (SelectedIndex -1) shows its first tab, as the Windows control does.</summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			if (SelectedIndex < 0 && TabCount > 0)
				SelectedIndex = 0;
		}

		/// <summary>Leaving no tab (SelectedIndex -1) is not a tab's deselection: the handlers check the tab left.</summary>
		protected override void OnDeselecting(TabControlCancelEventArgs e)
		{
			if (e.TabPage != null)
				base.OnDeselecting(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			e.Graphics.Clear(BACK);
			if (TabCount <= 0) 
				return;

			StringFormat stringFormat = new StringFormat();
			stringFormat.Alignment = StringAlignment.Center;
			stringFormat.LineAlignment = StringAlignment.Center;

			// Paint the background (under the pages).
			Rectangle rc = 
				new Rectangle(SelectedTab.Bounds.X - NON_SELECTED_LOWER, 
				SelectedTab.Bounds.Y - NON_SELECTED_LOWER,
				SelectedTab.Bounds.Width + NON_SELECTED_LOWER*2,
				SelectedTab.Bounds.Height + NON_SELECTED_LOWER*2);

			TabPage tabPage = this.TabPages[SelectedIndex];
			SolidBrush brush = new SolidBrush(BACK);
			// The page area is widened by NON_SELECTED_LOWER on every side, so its border sits 2
			// pixels outside the selected page's bounds.
			e.Graphics.FillRectangle(brush, rc);
            
            ControlPaint.DrawBorder(e.Graphics, rc, BORDER, ButtonBorderStyle.Solid);

			// Paint Tab Headers
			for (int i = 0; i < TabCount; i ++)
			{
				tabPage = TabPages[i];
				rc = GetTabRect(i);
				if (i == SelectedIndex)
				{
					brush.Color = BACK;					
				}
				else
				{
					// Non-selected headers start 2 pixels lower and keep their bottom edge: a tab
					// rectangle at Y 2 with height 20 is drawn at Y 4 with height 18.
					rc.Y += NON_SELECTED_LOWER;
					rc.Height -= NON_SELECTED_LOWER;

					brush.Color = NON_SELECTED;					
				}

				e.Graphics.FillRectangle(brush, rc);
				e.Graphics.DrawRectangle(new Pen(BORDER), rc);

				if (i == SelectedIndex)
				{
					// Redrawing the bottom edge in the back color removes the border under the
					// selected header, so it merges with the page area.
					int bottom	 = rc.Y + rc.Height;
					e.Graphics.DrawLine(new Pen(BACK), 
										new Point(rc.X + 1, bottom), 
										new Point(rc.X + rc.Width - 1, bottom));					
				}
                if (tabPage.Enabled)
                {
                    brush.Color = FRONT;
                    e.Graphics.DrawString(tabPage.Text, this.Font, brush, rc, stringFormat);
                }
                else
                {
                    // Disabled pages get the system's disabled text style instead of the FRONT
                    // color.
                    ControlPaint.DrawStringDisabled(e.Graphics, tabPage.Text, this.Font, tabPage.BackColor, rc, stringFormat); 
                }
				e.Graphics.ResetTransform();
			}
		}
        #endregion
	}
}

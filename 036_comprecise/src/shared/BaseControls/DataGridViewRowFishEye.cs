/*
 * Adds a grid row that opens as an animated HTML panel tied to an origin row of a PreciseTable.
 * handleBrowser places a PreciseBrowser and a drag button over this row on the table's parent,
 * then starts a timer. Each tick grows the row by STEP_SIZE toward MAX_HEIGHT and shrinks the
 * previously open row passed in as closingRow. updateBrowser keeps the overlay's position and size
 * in step with the row, and once the row is fully open the user can drag the button to resize it.
 * When the origin row or this row stops being displayed, RemoveAll removes the overlay, the timer
 * and the row.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace com.precise.shared.BaseControls
{
    public class DataGridViewRowFishEye : DataGridViewRow
    {
        private const int MAX_HEIGHT = 120;
        /// <summary>
        /// Interval in milliseconds; with STEP_SIZE 10 and MAX_HEIGHT 120 the opening takes 12
        /// ticks, nominally 180 ms.
        /// </summary>
        private const int TIMER_INTERVAL = 15;
        private const int STEP_SIZE = 10;
        private System.Windows.Forms.Timer m_timer;
        private PreciseBrowser m_fisheyeBrowser;
        private PreciseButton m_button;
        private PreciseTable m_table;
        private DataGridViewRow m_originRow;
        /// <summary>
        /// Set by NiceClose; once true, this row's own ticks and Refresh do nothing, and its
        /// shrinking is driven by the newer row through handleTickClose.
        /// </summary>
        private bool m_isClosing;
        /// <summary>
        /// The previously opened row that this row shrinks while it opens; cleared once that row
        /// has been removed.
        /// </summary>
        private DataGridViewRowFishEye m_closingRow;
        /// <summary>
        /// True between MouseDown and MouseUp on the resize button, so MouseMove resizes only while
        /// dragging.
        /// </summary>
        private bool m_mouseDown = false;

        public DataGridViewRowFishEye(PreciseTable table, DataGridViewRow origin, DataGridViewRowFishEye closingRow)
        {
            m_table = table;
            m_originRow = origin;
            m_closingRow = closingRow;
            // Any row the closing row was itself still shrinking is removed at once, so at most
            // two panels animate together.
            if (m_closingRow != null)
            {
                m_closingRow.RemoveClosingRow();
            }
            this.ReadOnly = true;
            this.Height = 0;
            m_isClosing = false;
            m_fisheyeBrowser = new PreciseBrowser();
            m_button = new PreciseButton();
            m_button.AllowResize = true;
            m_button.SetImagePrefix("strech_");
            m_button.MouseDown += new MouseEventHandler(button_MouseDown);
            m_button.MouseUp += new MouseEventHandler(button_MouseUp);
            m_button.MouseMove += new MouseEventHandler(button_MouseMove);
            m_button.Cursor = Cursors.HSplit;
        }

        /// <summary>
        /// Removes the older row completely and refreshes the table so its space is repainted;
        /// returns at once when there is none.
        /// </summary>
        private void RemoveClosingRow()
        {
            if (m_closingRow == null)
            {
                return;
            }
            m_closingRow.RemoveAll();
            m_closingRow = null;
            m_table.Refresh();
        }

        /// <summary>
        /// Re-applies the current height, which repositions the overlay, or removes everything if
        /// either row is no longer displayed.
        /// </summary>
        public void Update()
        {
            UpdateHeight(this.Height);
        }

        void button_MouseMove(object sender, MouseEventArgs e)
        {
            if (!m_mouseDown)
            {
                return;
            }
            // e.Y is relative to the button, so dragging 8 pixels below its top on a 120-pixel row
            // asks for 128; dragging above it gives a negative e.Y and shrinks the row.
            int height = e.Y + this.Height;
            UpdateHeight(height);
        }

        private void UpdateHeight(int height)
        {
            // Zero means the origin row or this row is not displayed, so the whole panel is
            // removed.
            int fishEyeY = GetFishEyeY();
            if (fishEyeY == 0)
            {
                RemoveAll();
                return;
            }

            // Growth is refused once the overlay reaches the table's bottom, but the browser is
            // still repositioned.
            if (!isTooHigh(fishEyeY, height))
            {
                this.Height = height;
            }

            updateBrowser();
        }

        /// <summary>
        /// Only growth is refused. For a 300-pixel table with an enabled 17-pixel horizontal scroll
        /// bar the limit is 283; at fishEyeY 200 with a 90-pixel browser the bottom is 290, so a
        /// request for 100 on a 90-pixel row is refused while 80 is allowed.
        /// </summary>
        private bool isTooHigh(int fishEyeY, int height)
        {
            int tableHeight = m_table.Height;
            if (m_table.getHorizontalScrollBar().Enabled)
            {
                tableHeight -= m_table.getHorizontalScrollBar().Height;
            }
            if ((fishEyeY + m_fisheyeBrowser.Height) >= tableHeight)
            {
                if (height > this.Height)
                {
                    return true;
                }
            }
            return false;
        }

        void button_MouseUp(object sender, MouseEventArgs e)
        {
            m_mouseDown = false;
        }

        void button_MouseDown(object sender, MouseEventArgs e)
        {
            m_mouseDown = true;
        }

        /// <summary>
        /// Handles the timer's "tick".
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_timer_Tick(object sender, EventArgs e)
        {
            // Closing rows ignore their own timer; their shrinking happens in handleTickClose,
            // called by the newer row.
            if (m_isClosing)
            {
                return;
            }
            else
                handleTickOpen();
        }

        private void handleTickOpen()
        {
            // Shrinks the older row one step per tick alongside this row's growth, and removes it
            // once it reports it is nearly collapsed.
            if (m_closingRow != null)
            {
                if (m_closingRow.handleTickClose())
                {
                    RemoveClosingRow();
                }
            }

            // At full height the animation ends, dragging is enabled, and any older row not yet
            // fully shrunk is removed at once.
            if (this.Height >= MAX_HEIGHT)
            {
                StopTimer();
                m_button.Enabled = true;
                RemoveClosingRow();
                return;
            }
            // The button stays disabled while the timer is still growing the row.
            m_button.Enabled = false;
            UpdateHeight(this.Height + STEP_SIZE);
        }

        /// <summary>
        /// Returns true once the height is 5 or less, which tells the newer row to remove this one.
        /// </summary>
        private bool handleTickClose()
        {
            UpdateHeight(this.Height - STEP_SIZE);
            if (this.Height <= 5)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the first column whose cell in the origin row is on screen, then returns the top
        /// of this row's cell in that column, in table client coordinates. Zero stands for not
        /// displayed: a hidden origin row, an origin row with no visible cell, or an empty
        /// rectangle for this row.
        /// </summary>
        private int GetFishEyeY()
        {
            if (!m_originRow.Visible)
            {
                return 0;
            }
            bool visible = false;
            Int32 i;
            for (i = 0; i < m_originRow.Cells.Count; i++)
            {
                Rectangle cellRec =
                    m_table.GetCellDisplayRectangle(i, m_originRow.Index, true);
                if (cellRec.Width == 0 && cellRec.Height == 0)
                {
                    continue;
                }
                else
                {
                    visible = true;
                    break;
                }
            }
            if (!visible)
            {
                return 0;
            }
            // i is left at the first displayed column, so this row is probed in a column known to
            // be on screen.
            Rectangle rec = m_table.GetCellDisplayRectangle(i, this.Index, true);
            if (rec.Width == 0
                && rec.Height == 0)
            {
                return 0;
            }
            return rec.Y;
        }

        private void updateBrowser()
        {
            int y = GetFishEyeY();
            if (y == 0)
            {
                RemoveAll();
                return;
            }
            // The browser lives in the table's parent, so the table's Location offsets the row's
            // table-relative Y; the +1 shifts it one pixel right.
            Point point = new Point(m_table.Location.X + 1, m_table.Location.Y + y);
            m_fisheyeBrowser.Location = point;
            // Setting MinimumSize and then Size to it pins the browser to exactly the available
            // width and the row height.
            m_fisheyeBrowser.MinimumSize = new Size(getWidth(), this.Height);
            m_fisheyeBrowser.Size = m_fisheyeBrowser.MinimumSize;
            // A 12-pixel strip, narrower by the vertical scroll bar's width, laid over the bottom
            // edge of the browser.
            m_button.Size = new Size(m_fisheyeBrowser.Width - m_table.getVerticalScrollBar().Width + 1, 12);
            m_button.Location = new Point(m_fisheyeBrowser.Location.X, m_fisheyeBrowser.Location.Y + m_fisheyeBrowser.Height - m_button.Height);
        }
        /// <summary>
        /// Table width minus the vertical scroll bar only while it is visible, e.g. 500 - 17 = 483.
        /// </summary>
        private Int32 getWidth()
        {
            Int32 width = m_table.Width;
            if (m_table.getVerticalScrollBar().Visible)
            {
                width -= m_table.getVerticalScrollBar().Width;
            }
            return width;
        }

        /// <summary>
        /// Starts the opening: positions the overlay, loads the HTML string, adds both controls to
        /// the table's parent above the grid and starts the timer; isMoving reports true from here
        /// on.
        /// </summary>
        public void handleBrowser(string value)
        {

            updateBrowser();
            m_fisheyeBrowser.DocumentText = value;
            m_fisheyeBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(m_fisheyeBrowser_DocumentCompleted);
            m_table.Parent.Controls.Add(m_fisheyeBrowser);
            m_table.Parent.Controls.Add(m_button);
            m_fisheyeBrowser.BringToFront();
            m_button.BringToFront();
            m_timer = new System.Windows.Forms.Timer();
            m_timer.Interval = TIMER_INTERVAL;
            m_timer.Tick += new EventHandler(m_timer_Tick);

            m_timer.Start();
        }

        void m_fisheyeBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Runs after the HTML has loaded, when Document.Body exists, and applies inline body
            // styling.
            m_fisheyeBrowser.Document.Body.Style = "FONT-SIZE: 11px;FONT-FAMILY: Arial;BACKGROUND-COLOR: #FFFFFF;MARGIN: 12px;";
        }

        /// <summary>
        /// Remove row from its parent
        /// </summary>
        public void RemoveAll()
        {
            StopTimer();
            m_table.Parent.Controls.Remove(m_button);
            m_table.Parent.Controls.Remove(m_fisheyeBrowser);
         
            // Index is -1 once the row is out of the table, so Rows.Remove runs only while it is
            // still there.
            if (this.Index != -1)
            {
                m_table.Rows.Remove(this);
            }


            m_fisheyeBrowser.Height = 0;
            this.Height = 0;
        }

        private void StopTimer()
        {
            if (m_timer != null)
            {
                m_timer.Stop();
                m_timer = null;
            }
        }

        /// <summary>
        /// Hands this row over to be shrunk by a newer row; its own timer stops, and later ticks
        /// and Refresh calls are ignored.
        /// </summary>
        public void NiceClose()
        {
            StopTimer();
            m_isClosing = true;
        }

        public void Refresh()
        {
            if (m_isClosing)
            {
                return;
            }
            if (m_fisheyeBrowser != null)
            {
                m_fisheyeBrowser.Refresh();
            }
            if (m_button != null)
            {
                m_button.Refresh();
            }
        }

        /// <summary>
        /// True while a timer exists: from handleBrowser until full height, RemoveAll or NiceClose.
        /// </summary>
        public bool isMoving()
        {
            if (m_timer != null)
            {
                return true;
            }
            return false;
        }
    }
}

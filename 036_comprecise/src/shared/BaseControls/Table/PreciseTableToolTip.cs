/*
 * Shows a cell's text in an embedded browser when the mouse rests over a table cell, and lets the
 * user right-click it to copy text. A 200 ms timer polls the mouse position: GetCurrentLocation
 * maps the cursor to a row and column, and m_ticks counts down while the cursor stays on the same
 * cell. When the count runs out, ShowTooltip builds an HTML page through CreateToolTip and places
 * the browser on the table's owner form. The DocumentCompleted handler then measures the rendered
 * text, clamps the size and shifts the box back inside the form. Script in the page calls
 * LeftClickFromHtml and RightClickFromHtml, which drive the copy-to-clipboard list; a selection
 * change, or the cursor leaving both the cell and the tooltip, hides everything.
 */
namespace com.precise.shared.BaseControls.Table
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Security.Permissions;
    using System.Runtime.InteropServices;
    using com.precise.shared.BaseControls.internals;

    /// <summary>
    /// ComVisible is needed because the instance is the browser's ObjectForScripting, so page
    /// script reaches the public click methods through window.external.
    /// </summary>
    [ComVisible(true)]
    [PermissionSet(SecurityAction.Demand, Name="FullTrust")]	
    public class PreciseTableToolTip
    {
        /// <summary>
        /// Number of timer ticks the cursor must stay on one cell before the tooltip shows. With a
        /// 200 ms interval, the first tick on a cell resets the count to 4, and four more matching
        /// ticks bring it to 0, about one second in all.
        /// </summary>
        private const int REQUIRED_TICKS = 4;

        /// <summary>
        /// Caps for the scrollable span in the HTML and for the browser size. SCROLL_EDGE is added
        /// to a clamped size, and a third of it (5) is added when no clamp applies.
        /// </summary>
        private const int MAX_WIDTH = 500;
        private const int MAX_HEIGHT = 300;
        private const int SCROLL_EDGE = 15;
        

        private PreciseCopyToClipboard m_copyToClipboard;
        
        private WebBrowser	    m_tooltip;
        private PreciseTable	m_table;
        private Timer			m_timer;

        /// <summary>
        /// The cell that the countdown or the visible tooltip belongs to; null when the cursor is
        /// over no cell.
        /// </summary>
        private TableIndex		m_tooltipIndex;
        private int				m_ticks			= 0;

        /// <summary>
        /// Turns off the table's own cell tooltips so only this one shows, and starts polling at
        /// once; the timer and browser are released when the table is disposed.
        /// </summary>
        public PreciseTableToolTip(PreciseTable table)
        {
            m_table		= table;
            
            m_tooltip					= new WebBrowser();
            m_tooltip.Visible			= false;            
            m_tooltip.IsWebBrowserContextMenuEnabled = false;
            m_tooltip.WebBrowserShortcutsEnabled = false;
            m_tooltip.ObjectForScripting = this;
            m_tooltip.ScriptErrorsSuppressed = true;
            
            m_timer = new Timer();
            m_timer.Interval	= 200;
            m_timer.Tick		+= new EventHandler(m_timer_Tick);
            m_timer.Start();
            m_table.Disposed += new EventHandler(m_table_Disposed);

            m_table.ShowCellToolTips	= false;
            m_table.RowsSelectionChanged += new PreciseTable.RowsSelectionChangeHandler(m_table_RowsSelectionChanged);

            m_tooltipIndex			= null;
            m_copyToClipboard       = new PreciseCopyToClipboard();

        }

        private void m_table_RowsSelectionChanged(int[] RowsIndex)
        {
            HideTooltip();
        }

        private void m_table_Disposed(object sender, EventArgs e)
        {
            m_timer.Stop();
            m_timer.Dispose();
            m_tooltip.Dispose();
        }

        /// <summary>
        /// Works in two states. While the tooltip is visible, it stays up as long as the cursor is
        /// on the same cell or inside the tooltip; otherwise it is hidden and the countdown
        /// restarts for the new location. While hidden, the count drops on the same cell and the
        /// tooltip shows at zero; any other cell restarts the count. A null location never matches,
        /// so leaving the table keeps resetting the count. If ShowTooltip ends without showing
        /// anything, m_ticks keeps falling below zero and each later tick on that cell calls it
        /// again.
        /// </summary>
        private void m_timer_Tick(object sender, EventArgs e)
        {
            TableIndex NewIndex = GetCurrentLocation();

            if (m_tooltip.Visible)
            {
                if (IsCurrentCell(NewIndex))
                    return;

                if (IsInTooltip())
                    return;

                HideTooltip();

                m_tooltipIndex = NewIndex;
                m_ticks = REQUIRED_TICKS;
            }
            else
            {
                if (IsCurrentCell(NewIndex))
                {
                    m_ticks--;

                    if (m_ticks <= 0)
                        ShowTooltip();
                }
                else
                {
                    m_tooltipIndex = NewIndex;
                    m_ticks = REQUIRED_TICKS;
                }
            }
        }

        /// <summary>
        /// Returns true while the copy list is open, so right-click copying does not close the
        /// tooltip. The cursor is converted to owner-form client coordinates because the browser is
        /// a child of that form.
        /// </summary>
        private bool IsInTooltip()
        {
            if (m_copyToClipboard.Visible)
                return true;

            Point Position = Control.MousePosition;

            Position = m_table.GetOwner().PointToClient(Position);

            if (m_tooltip.Bounds.Contains(Position))
                return true;

            return false;
        }

        /// <summary>
        /// Returns null when the table has no owner form or no rows, when the cursor is left of or
        /// above the table, or when no cell spans the cursor. The column is found before the row
        /// because the row search measures cells in that column.
        /// </summary>
        private TableIndex GetCurrentLocation()
        {
            m_table.PrintDebug("GetCurrentLocation owner (" + m_table.GetOwner() + ") rows(" + m_table.RowCount + ")");

            // not inside a screen
            if (m_table.GetOwner() == null)
                return null;

            // nothing to show
            if (m_table.RowCount == 0)
                return null;

            Point Position = Control.MousePosition;

            Position = m_table.PointToClient(Position);

            m_table.PrintDebug("checking position " + Position);

            if (Position.X < 0)
                return null;

            if (Position.Y < 0)
                return null;

            TableIndex NewIndex = new TableIndex();

            GetCurrentLocationColumn(Position, NewIndex);

            if (NewIndex.Column == -1)
                return null;

            GetCurrentLocationRow(Position, NewIndex);

            if (NewIndex.Row == -1)
                return null;

            return NewIndex;
        }

        /// <summary>
        /// Scans cells row by row and takes the first column whose displayed span contains X, edges
        /// included; later rows are tried only when earlier ones give no match.
        /// </summary>
        private void GetCurrentLocationColumn(Point position, TableIndex index)
        {
            index.Column = -1;

            for (int i = 0; i < m_table.Rows.Count; i++)
            {
                for (int j = 0; j < m_table.Columns.Count; j++)
                {
                    Rectangle rect = m_table.GetCellDisplayRectangle(j, i, true);

                    m_table.PrintDebug("bound for column " + j + " " + rect);

                    if (rect.Left > position.X)
                        continue;

                    if (rect.Right < position.X)
                        continue;

                    index.Column = j;

                    m_table.PrintDebug("index column located " + j);

                    return;
                }                
            }
        }

        /// <summary>
        /// Takes the first row whose displayed cell in the chosen column spans Y, edges included,
        /// skipping DataGridViewRowFishEye rows. A cursor on an edge shared by two rows goes to the
        /// upper one.
        /// </summary>
        private void GetCurrentLocationRow(Point position, TableIndex index)
        {
            m_table.PrintDebug("bounds row for position " + position + " rows amount " + m_table.Rows.Count);

            index.Row = -1;

            for (int i = 0; i < m_table.Rows.Count; i++)
            {
                // Line feelyom
                if (m_table.Rows[i] is DataGridViewRowFishEye)
                    continue;

                Rectangle rect = m_table.GetCellDisplayRectangle(index.Column, i, true);

                m_table.PrintDebug("bound for row " + i + " " + rect);

                if (rect.Top > position.Y)
                    continue;

                if (rect.Bottom < position.Y)
                    continue;

                m_table.PrintDebug("bound for row located " + i);

                index.Row = i;

                return;
            }
        }

        /// <summary>
        /// Returns true only when the table is visible, both indexes exist and they agree on row
        /// and column; a hidden table never counts as the same cell.
        /// </summary>
        private bool IsCurrentCell(TableIndex NewIndex)
        {
            m_table.PrintDebug("tooltip - IsCurrentCell " + NewIndex);

            if (!m_table.Visible)
                return false;

            if (NewIndex == null)
                return false;

            if (m_tooltipIndex == null)
                return false;

            if (NewIndex.Row != m_tooltipIndex.Row)
                return false;

            if (NewIndex.Column != m_tooltipIndex.Column)
                return false;

            return true;
        }
        /// <summary>
        /// Removes the browser from the owner's controls as well as hiding it, and closes any open
        /// copy list.
        /// </summary>
        private void HideTooltip()
        {
            m_tooltip.Visible		= false;
            Form owner = m_table.GetOwner();
            if (owner != null)
                owner.Controls.Remove(m_tooltip);
            HideCopyList();
        }

        /// <summary>
        /// Chooses the column whose value is shown: GetTooltipColumn may map the hovered column to
        /// another one. Without a mapping, text box cells show their own column and other cell
        /// types get no tooltip.
        /// </summary>
        private void ShowTooltip()
        {

            if (!m_table.Visible)
                return;

            // get the columns
            DataGridViewColumn Column = m_table.Columns[m_tooltipIndex.Column];

            DataGridViewCell Cell = m_table.Rows[m_tooltipIndex.Row].Cells[m_tooltipIndex.Column];

            String ColumnName = m_table.GetOriginalColumnName(Column.Name);

            Object TypeValue = m_table.GetTooltipColumn(ColumnName);

            if (TypeValue == null)
            {
                if ((Cell is DataGridViewTextBoxCell))
                    TypeValue = ColumnName;
                else
                    return;
            }          

            CreateToolTip((String)TypeValue);
        }

       
        /// <summary>
        /// Starts at 20 by 20 so the browser stays small until DocumentCompleted sizes it to the
        /// content; null or empty cell text shows nothing.
        /// </summary>
        private void CreateToolTip(String TooltipColumnName)
        {            
            m_tooltip.Width = 20;
            m_tooltip.Height = 20;
            
            String text = m_table.GetCellValue(m_tooltipIndex.Row, TooltipColumnName);
            
            if (text == null || text.Length == 0)
                return;

            // Encoding comes before inserting <BR>, so markup characters in the cell text display
            // literally while the inserted line breaks stay tags; in the reverse order the tags
            // would be escaped too.
            text = System.Net.WebUtility.HtmlEncode(text);

            text = text.Replace("\n", "<BR>");

            // The page script sends a right-button press to RightClickFromHtml with the selected
            // text and the whole body text, and any other press to LeftClickFromHtml. The outer
            // span caps the scrollable area at MAX_WIDTH by MAX_HEIGHT, and DocumentCompleted
            // measures the inner span.
            text = "<HTML><HEAD>" +
                   "<script language='javascript'>" +
                   "function click(e){" +
                   "  if (event.button==2) " +
                   "  {" +
                   "     var range = document.selection.createRange();" +
                   "     var selected = range.text;"+
                   "    window.external.RightClickFromHtml(selected, document.body.innerText);" +
                   "  } else {" +
                        "    window.external.LeftClickFromHtml();"+
                    "  }"+
                   "}" +
                   "document.onmousedown=click " +
                   "</script>"+
                   "</HEAD>" +
                   "<BODY>" +
                   "<span style='height:" + MAX_HEIGHT + "px; width:" + MAX_WIDTH + "px; font-family:Arial; font-size:12px; overflow:auto;'>" +
                    "<span>" + text + "</span>"+
                    "</span>" +
                   "</BODY></HTML>";
            
            m_tooltip.DocumentText = text;

            // Removing before adding keeps the handler from piling up across repeated calls.
            m_tooltip.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(m_tooltip_DocumentCompleted);
            m_tooltip.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(m_tooltip_DocumentCompleted);

            Rectangle rect = m_table.GetCellDisplayRectangle(m_tooltipIndex.Column, m_tooltipIndex.Row, true);

            Form owner = m_table.GetOwner();

            if (owner == null)
                return;

            Control containter = m_table.Parent;

            if (containter == null)
                return;

            // The table's screen position minus the form's outer location gives its offset within
            // the form; the tooltip is then placed 5 px right of and 5 px above the cell's
            // top-left corner.
            int x = containter.PointToScreen(m_table.Location).X - owner.Location.X;

            int y = containter.PointToScreen(m_table.Location).Y - owner.Location.Y;

            m_tooltip.Location = new Point(x + rect.Location.X + 5, y + rect.Location.Y - 5);
            // Shown and added to the form before the page finishes loading; the final size and
            // position come from m_tooltip_DocumentCompleted.
            m_tooltip.Visible = true;
            owner.Controls.Add(m_tooltip);

            m_tooltip.BringToFront();

        }

        /// <summary>
        /// Called from page script on any press other than the right button; closes the copy list.
        /// </summary>
        public void LeftClickFromHtml()
        {
            HideCopyList();
        }

        /// <summary>
        /// Called from page script on a right-button press; opens the copy list on the owner form
        /// with the selection and the full text.
        /// </summary>
        public void RightClickFromHtml(String SelectedText, String AllText)
        {
            m_copyToClipboard.ShowCopyList(m_table.GetOwner(), SelectedText, AllText);
        }

        private void HideCopyList()
        {
           m_copyToClipboard.HideCopyList();            
        }

        //Trying to change style to body
        private void m_tooltip_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            m_tooltip.ScrollBarsEnabled = false;
            // Header background colour, written as # followed by each RGB component in
            // hexadecimal.
            String back = "#" + PreciseTable.COLOR_HEADER_BACK.R.ToString("X") + 
                          PreciseTable.COLOR_HEADER_BACK.G.ToString("X") + 
                          PreciseTable.COLOR_HEADER_BACK.B.ToString("X");

            m_tooltip.Document.Body.Style = "FONT-SIZE: 8px;" +
                                            "FONT-FAMILY: Arial;" +
                                            "BACKGROUND-COLOR: "+back+";" +
                                            "MARGIN: 2px;"+
                                            "BORDER: 1px Solid Black;";

            // Size is taken from the inner span that holds the text and then clamped. For example,
            // text 120 px high gives 120 + 5 = 125, while 290 px gives 290 + 15 = 305, which
            // exceeds 300, so the height becomes 315. Width works the same way, so 600 px becomes
            // 515.
            m_tooltip.Height = m_tooltip.Document.Body.Children[0].Children[0].OffsetRectangle.Height;
            m_tooltip.Width = m_tooltip.Document.Body.Children[0].Children[0].OffsetRectangle.Width;

            if (m_tooltip.Height + SCROLL_EDGE > MAX_HEIGHT)
            {
                m_tooltip.Height = MAX_HEIGHT + SCROLL_EDGE;
            }
            else
            {
                m_tooltip.Height += SCROLL_EDGE / 3;
            }

            if (m_tooltip.Width + SCROLL_EDGE > MAX_WIDTH)
            {
                m_tooltip.Width = MAX_WIDTH + SCROLL_EDGE;
            }
            else
            {
                m_tooltip.Width += SCROLL_EDGE / 3;
            }

            // If the box would run past the owner form's width or height, it is pulled left or up
            // so it ends 10 px inside the form.
            int x = m_tooltip.Location.X;
            if (m_tooltip.Location.X + m_tooltip.Width > m_table.GetOwner().Width)
            {
                x = m_table.GetOwner().Width - m_tooltip.Width - 10;
            }

            int y = m_tooltip.Location.Y;
            if (m_tooltip.Location.Y + m_tooltip.Height > m_table.GetOwner().Height)
            {
                y = m_table.GetOwner().Height - m_tooltip.Height - 10;
            }

            m_tooltip.Location = new Point(x, y);
        }
    }
}

/*
 * An owner-drawn list box that grays out items whose text starts with a backslash marker and
 * paints selected and hovered rows with a custom highlight. The constructor switches to fixed
 * owner drawing and hooks both handlers. Mouse moves record the hovered row index and repaint. The
 * draw handler reads that index to decide which row gets the DrawSelectedItem highlight. Marked
 * items are shown without their marker and never get the hover highlight, and drawing a marked row
 * as selected clears the selection.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using com.precise.shared.BaseControls;

namespace com.precise.shared.BaseControls
{
    public class PreciseListBox : ListBox
    {
        /// <summary>
        /// An item whose ToString text starts with this marker is drawn gray without it; for
        /// example "\Copy" is shown as a gray "Copy".
        /// </summary>
        public const string DISABLED_PREFIX = "\\";
        private Color m_selectedTextColor;
        private Color m_hoverBackColor;
        /// <summary>
        /// Index of the row under the mouse, or -1 until the mouse first moves over a row; it is
        /// not reset when the mouse leaves the rows.
        /// </summary>
        private int m_hoverItemIndex = -1;
        

        public PreciseListBox(Color backColor, Color selectedTextColor, Color hoverBackColor)
        {
            m_selectedTextColor = selectedTextColor;
            m_hoverBackColor = hoverBackColor;

            // OwnerDrawFixed makes the list raise DrawItem for every row at one fixed height, so
            // all row painting goes through PreciseListBox_DrawItem.
            DrawMode = DrawMode.OwnerDrawFixed;
            DrawItem += new DrawItemEventHandler(PreciseListBox_DrawItem);
            MouseMove += new MouseEventHandler(PreciseListBox_MouseMove);

            this.BackColor = backColor;
            BorderStyle = BorderStyle.FixedSingle;
        }

        void PreciseListBox_MouseMove(object sender, MouseEventArgs e)
        {            
            // Uses the live cursor position rather than e.Location, converted to client
            // coordinates to match GetItemRectangle.
            Point mousePos = this.PointToClient(Control.MousePosition);

            for (int i = 0; i < Items.Count; i++)
            {
                if (GetItemRectangle(i).Contains(mousePos))
                {
                    // Repaints only when the hovered row changes, so moving inside one row does
                    // not trigger a Refresh each time.
                    if (m_hoverItemIndex != i)
                    {
                        m_hoverItemIndex = i;
                        Refresh();
                    }

                    // Stops at the first row that contains the point; if no row contains it, the
                    // old hover index stays.
                    return;
                }
            }
        }


        private void PreciseListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            // With no items there is nothing to index, so only the background and focus rectangle
            // are drawn.
            if (Items.Count == 0)
            {
                e.DrawBackground();
                e.DrawFocusRectangle();
                return;
            }

            // Text starts black, or gray when the whole control is disabled.
            Brush fillBrush = Brushes.Black;
            if (!Enabled)
            {
                fillBrush = Brushes.Gray;
            }

            string textDisplay = Items[e.Index].ToString();
            bool isDisablePrefix = false;
            if (textDisplay.StartsWith(DISABLED_PREFIX))
            {
                textDisplay = textDisplay.Remove(0, DISABLED_PREFIX.Length);
                fillBrush = Brushes.Gray;
                isDisablePrefix = true;
            }
            // The plain row is drawn first; the branches below may paint over it for selected or
            // hovered rows.
            e.DrawBackground();            
            e.Graphics.DrawString(textDisplay, e.Font, fillBrush, e.Bounds, StringFormat.GenericDefault);

            bool isSelected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
            if (isSelected)
            {
                // A marked row cannot stay selected: the selection is cleared, the row is filled
                // white and its text is redrawn gray without the marker.
                if (isDisablePrefix)
                {
                    // Dim background
                    this.SelectedIndex = -1;
                    using (SolidBrush bk = new SolidBrush(Color.White))
                    {
                        e.Graphics.FillRectangle(bk, e.Bounds);
                    }

                    // Redraw text with gray color.
                    string tx = Items[e.Index].ToString();
                    // Gives the same text as the Remove above; for example "\Save" becomes "Save".
                    tx = tx.Substring(DISABLED_PREFIX.Length, tx.Length - (DISABLED_PREFIX.Length));
                    fillBrush = Brushes.Gray;
                    e.Graphics.DrawString(tx, e.Font, fillBrush, e.Bounds, StringFormat.GenericDefault);

                    e.DrawFocusRectangle();
                }
                else
                {
                    DrawSelectedItem(e, textDisplay);
                }
            }
            else
            {
                // An unselected row gets the highlight when it is the hovered row, unless it is
                // marked.
                if (!isDisablePrefix && (e.Index == m_hoverItemIndex))
                {
                    DrawSelectedItem(e, textDisplay);
                }
                else
                {
                    // Only unmarked rows draw a focus rectangle here.
                    if (!isDisablePrefix)
                    {
                        e.DrawFocusRectangle();
                    }
                }
            }
        }

        /// <summary>
        /// Fills the row with the hover color and draws the text in the selected-text color; it
        /// serves both the real selection and the hovered row.
        /// </summary>
        private void DrawSelectedItem(DrawItemEventArgs e, string item)
        {
            Brush selectedBrush = new SolidBrush(m_hoverBackColor);
            e.Graphics.FillRectangle(selectedBrush, e.Bounds);

            Brush textBrush = new SolidBrush(m_selectedTextColor);
            e.Graphics.DrawString(item, e.Font, textBrush, e.Bounds, StringFormat.GenericDefault);
        }
    }
}

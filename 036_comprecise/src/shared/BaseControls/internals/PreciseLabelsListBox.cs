/*
 * A bordered, scrolling list of text labels with an optional search box, plus a Row type that
 * reads one XML record into a name/value table. Added strings are kept in m_labelsAll and shown as
 * labels stacked in m_labelsPanel, which sits inside the auto-scrolling m_scrollPanel; the heights
 * are sized to show at most m_maxDisplayedItemsBeforeScroll rows. When self filtering is on, a
 * search box takes the first row once the list grows past seven items, and typing in it rebuilds
 * the visible labels from the full list. Hovering, the arrow keys and SearchItem highlight one
 * label, tracked in m_currentHoveredLabel. A click or Return raises LabelClick with the label
 * text, and each highlight raises LabelHover.
 */
using System;
using System.Collections;
using System.Collections.Generic;

#region Using statements

using System.Windows.Forms;
using System.Drawing;
using System.Xml;


using com.precise.shared.utils;

#endregion

namespace com.precise.shared.BaseControls.internals
{
    /// <summary>
    /// One record built from an XML element, keyed by each child element's name with its inner text
    /// as the value; if two children share a name, the later one wins.
    /// </summary>
    public class Row
    {

        Hashtable m_columns;

        public Row(XmlNode xml)
        {
            m_columns = new Hashtable();
            String name = null;
            String val = null;
            foreach (XmlNode node in xml.ChildNodes)
            {
                name = node.Name;
                val = node.InnerText;
                m_columns[name] = val;
            }

        }

        /// <summary>
        /// Returns null when no child of that name was present, since the Hashtable indexer yields
        /// null for a missing key.
        /// </summary>
        public String getValue(String name)
        {
            return (String)m_columns[name];
        }

    }

    public class PreciseLabelsListBox : PrecisePanel
    {
        /// <summary>
        /// Pixel height of each row; label positions, panel heights and the downward shift for the
        /// filter are all multiples of it.
        /// </summary>
        private static int LABEL_HEIGHT = 16;

        /// <summary>
        /// Number of rows shown before the list scrolls, default 10; the filter box counts as one
        /// of these rows.
        /// </summary>
        private int m_maxDisplayedItemsBeforeScroll = 10;
        private int m_firstItemInList = 0;
        /// <summary>
        /// Set in AddItem to the absolute difference between the row count and the display limit,
        /// e.g. 15 rows with a limit of 10 gives 5 and 4 rows gives 6; SearchItem clamps
        /// m_firstItemInList to it.
        /// </summary>
        private int m_maxFirstLineIndex = 0;
        /// <summary>
        /// m_labelsVisible holds the label controls now shown, which may be filtered, while
        /// m_labelsAll keeps every added string so SetFilter can rebuild the visible list.
        /// </summary>
        private List<PreciseLabel> m_labelsVisible;
        private List<string> m_labelsAll;
        /// <summary>
        /// Outer auto-scrolling panel, inset one pixel inside the border; m_labelsPanel sits inside
        /// it, and the scrollbar appears once the inner panel grows taller than this one.
        /// </summary>
        private PrecisePanel m_scrollPanel;
        private PrecisePanel m_labelsPanel;

        //Filter control
        private bool m_selfFilter = false;
        /// <summary>
        /// Created by AddFilterTextbox and removed by Clear; while it exists, it and its caption
        /// take the first row.
        /// </summary>
        private PreciseTextBox m_filter;
        private PreciseLabel m_filterLabel;
        // END Filter control

        private PreciseLabel m_currentHoveredLabel;
        /// <summary>
        /// Cursor position at the last accepted hover, used to drop hover events that arrive
        /// without the mouse moving.
        /// </summary>
        private Point m_lastHoverCursorPoint;

        /// <summary>
        /// The panels are created before Width is assigned because the Width setter calls
        /// SetItemsWidth, which reads and resizes them. Height starts at 0, so an empty list takes
        /// no space.
        /// </summary>
        public PreciseLabelsListBox(int width, bool drawBorder)
        {
            m_labelsVisible = new List<PreciseLabel>();
            m_labelsAll = new List<string>();

            m_labelsPanel = new PrecisePanel();
            m_scrollPanel = new PrecisePanel();

            this.Height = 0;
            Width = width;
            this.AutoSize = false;

            if (drawBorder)
            {
                this.DrawBorder = true;
            }
            this.ColorBorder = Color.FromArgb(190, 202, 229);
            m_scrollPanel.Width = width - 2;
            m_scrollPanel.AutoScroll = true;
            m_scrollPanel.AutoSize = false;
            this.Controls.Add(m_scrollPanel);
            m_scrollPanel.Location = new Point(1, 1);

            m_scrollPanel.Controls.Add(m_labelsPanel);
            m_labelsPanel.Height = 0;
            m_scrollPanel.Height = 0;

            // The box, the inner panel and each label all forward key presses to handleKeyDown, so
            // the arrows and Return work wherever focus sits in the list.
            this.KeyDown += new KeyEventHandler(PreciseLabelsListBox_KeyDown);
            m_labelsPanel.KeyDown += new KeyEventHandler(m_labelsPanel_KeyDown);
        }

        public    void BringToFrontAndFocus()
        {
            this.BringToFront();
            // Focus goes to the search box when it exists, so the user can type at once.
            if (m_filter != null) m_filter.Focus();
        }

        void m_labelsPanel_KeyDown(object sender, KeyEventArgs e)
        {
            handleKeyDown(e);
        }

        void PreciseLabelsListBox_KeyDown(object sender, KeyEventArgs e)
        {
            handleKeyDown(e);
        }

        /// <summary>
        /// Down and Up move the highlight by one label. Return raises LabelClick only while the
        /// hovered label still has the highlight color, because label_MouseLeave resets it to
        /// white.
        /// </summary>
        public void handleKeyDown(KeyEventArgs e)
        {

            if (e.KeyData == Keys.Down)
            {
                HandleArrowsNavigation(true);

            }
            else if (e.KeyData == Keys.Up)
            {
                HandleArrowsNavigation(false);

            }
            //Handle Return
            else if (e.KeyData == Keys.Return)
            {
                if (m_currentHoveredLabel != null)
                {
                    if (m_currentHoveredLabel.BackColor == Color.FromArgb(220, 230, 244))
                    {
                        OnLabelClick(null, m_currentHoveredLabel.Text);
                    }
                }
            }
        }


        void label_KeyDown(object sender, KeyEventArgs e)
        {
            handleKeyDown(e);
        }

        /// <summary>
        /// Setting Width also resizes the scroll panel, the inner panel, the labels and the filter
        /// box through SetItemsWidth.
        /// </summary>
        public int Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;

                SetItemsWidth();
            }
        }

        /// <summary>
        /// The filter box takes one row, so it is counted with the visible labels in every height
        /// and position calculation.
        /// </summary>
        private int GetItemsAmountIncludingFilter()
        {
            int ret = m_labelsVisible.Count;
            if (m_filter != null)
            {
                ret++;
            }
            return ret;
        }

        public void SetMaxDisplayedItemsBeforeScroll(int maxDisplayedItemsBeforeScroll)
        {
            m_maxDisplayedItemsBeforeScroll = maxDisplayedItemsBeforeScroll;
        }

        //  Remov all items from the listview
        public void Clear()
        {
            // After Clear the filter box is gone, so with self filtering on it only comes back
            // once seven items have been added again.
            ClearVisible();
            m_labelsAll.Clear();

            if (m_filter != null)
            {
                m_labelsPanel.Controls.Remove(m_filter);
                m_labelsPanel.Controls.Remove(m_filterLabel);
                m_filter = null;
                m_filterLabel = null;
            }


        }

        /// <summary>
        /// Removes only the visible labels and keeps m_labelsAll. Height shrinks to the filter box
        /// plus 3 pixels, or to 0 when there is no box.
        /// </summary>
        private void ClearVisible()
        {
            foreach (PreciseLabel label in m_labelsVisible)
            {
                m_labelsPanel.Controls.Remove(label);
            }
            m_labelsVisible.Clear();


            if (m_filter != null)
            {
                this.Height = m_filter.Height + 3;
            }
            else
            {
                this.Height = 0;
            }
        }

        //  Add item to the list
        public void AddItem(string item)
        {
            AddItem(item, false);
        }
        /// <summary>
        /// visibleOnly is true when SetFilter re-adds a stored item: the item is not appended to
        /// m_labelsAll again, and the seven-item threshold for the filter box is skipped.
        /// </summary>
        private void AddItem(string item, bool visibleOnly)
        {
            // Runs first so that a filter box created now takes row 0 before the new label's
            // position is worked out.
            AddFilterTextbox(visibleOnly);

            PreciseLabel label;

            label = new PreciseLabel();

            label.Width = getMaxWith();
            label.Text = item;
            label.Height = LABEL_HEIGHT;
            label.ForeColor = Color.Black;
            label.BackColor = Color.White;

            label.FontType = PreciseLabel.LabelType.STANDARD_BLACK;


            label.TabStop = true;

            label.ShowFocus = false;

            label.MouseHover += new EventHandler(label_MouseHover);
            label.MouseLeave += new EventHandler(label_MouseLeave);
            label.MouseClick += new System.Windows.Forms.MouseEventHandler(label_MouseClick);
            // MouseEnter shares the hover handler, so the highlight follows the mouse at once
            // instead of waiting for the hover delay.
            label.MouseEnter += new EventHandler(label_MouseHover);

            label.KeyDown += new KeyEventHandler(label_KeyDown);

            m_labelsPanel.Controls.Add(label);
            // The row index is the count before this label is added, so the label lands on the
            // next free row; e.g. with a filter box and three labels, Y = 4 + 4 * 16 = 68.
            label.Location = new Point(1, 4 + GetItemsAmountIncludingFilter() * LABEL_HEIGHT);

            m_labelsVisible.Add(label);

            if (!visibleOnly)
            {
                m_labelsAll.Add(item);
            }

            updateHeights();
            SetItemsWidth();

            m_maxFirstLineIndex = Math.Abs(GetItemsAmountIncludingFilter() - m_maxDisplayedItemsBeforeScroll);

            m_labelsPanel.Invalidate();
            this.Invalidate();

        }

        /// <summary>
        /// Once the rows exceed the limit, 20 pixels instead of 2 are taken off the scroll panel
        /// width, which leaves room for the vertical scrollbar.
        /// </summary>
        private int getMaxWith()
        {
            if (GetItemsAmountIncludingFilter() > m_maxDisplayedItemsBeforeScroll)
            {
                return m_scrollPanel.Width - 20;
            }
            return m_scrollPanel.Width - 2;
        }


        /// <summary>
        /// Example with 15 rows and a limit of 10: the box is 10 * 16 + 4 = 164 high, the scroll
        /// panel 162, and the inner panel 15 * 16 + 1 = 241, so it scrolls.
        /// </summary>
        private void updateHeights()
        {

            int visibleLine = Math.Min(GetItemsAmountIncludingFilter(), m_maxDisplayedItemsBeforeScroll);
            m_scrollPanel.AutoScroll = true;
            this.Height = visibleLine * LABEL_HEIGHT + 4;
            m_scrollPanel.Height = this.Height - 2;
            m_labelsPanel.Height = (GetItemsAmountIncludingFilter()) * LABEL_HEIGHT + 1;
        }

        /// <summary>
        /// Creates the search caption and box once, and only when self filtering is on; for a
        /// normal add, at least seven items must already be stored, so the box appears as the
        /// eighth item is added.
        /// </summary>
        private void AddFilterTextbox(bool visibleOnly)
        {
            if (!m_selfFilter)
            {
                return;
            }
            if (!visibleOnly && m_labelsAll.Count < 7)
            {
                return;
            }
            if (m_filter != null)
            {
                return;
            }


            m_filterLabel = new PreciseLabel();
            m_labelsPanel.Controls.Add(m_filterLabel);
            m_filterLabel.Location = new Point(1, 1);
            m_filterLabel.FontType = PreciseLabel.LabelType.BOLD_SMALL;
            m_filterLabel.Text = "Search:";
            m_filterLabel.Size = new Size(45, 12);



            m_filter = new PreciseTextBox();
            m_labelsPanel.Controls.Add(m_filter);
            m_filter.Location = new Point(m_filterLabel.Width + 1, 1);

            SetFilterWidth();

            m_filter.TextChanged += new EventHandler(m_filter_TextChanged);
            m_filter.KeyDown += new KeyEventHandler(m_filter_KeyDown);


            // Labels already on screen move down one row to make room for the filter at the top.
            foreach (PreciseLabel p in m_labelsVisible)
            {
                p.Location = new Point(p.Location.X, p.Location.Y + PreciseLabelsListBox.LABEL_HEIGHT);
            }

            this.Invalidate();
        }

        /// <summary>
        /// Only Down is handled here, which moves from the search box into the list.
        /// </summary>
        void m_filter_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Down)
            {
                HandleArrowsNavigation(true);

            }

        }

        void m_filter_TextChanged(object sender, EventArgs e)
        {
            SetFilter(m_filter.Text);
        }


        /// <summary>
        /// Each label is set to the inner panel's width so it fills its row; the filter width
        /// depends on that panel, so it is updated afterwards.
        /// </summary>
        private void SetItemsWidth()
        {
            m_scrollPanel.Width = Width - 2;
            m_labelsPanel.Width = getMaxWith();
            foreach (PreciseLabel label in m_labelsVisible)
            {
                label.Width = m_labelsPanel.Width;
            }
            SetFilterWidth();

            this.Invalidate();

        }

        public void SetFilterWidth()
        {
            if (m_filter != null)
            {
                // The box stretches from just past the caption to one pixel short of the inner
                // panel's right edge.
                m_filter.Width = m_labelsPanel.Width - m_filter.Location.X - 1;
            }
        }

        //  Select the provided text.
        // It searches fo an item that starts with this text, and scrolls to it.
        public string SearchItem(string text)
        {
            // Uses a case-insensitive prefix test over the visible labels. The first match is
            // highlighted and its text returned, or null if nothing matches.
            int i = 0;
            //  Find the first exact match (In Visisble)
            foreach (PreciseLabel label in m_labelsVisible)
            {
                if (label.Text.StartsWith(text, true, null))
                {
                    // Example: a match at index 8 with 15 rows and a limit of 10 is clamped to 5;
                    // when all rows fit on one page it becomes 0.
                    m_firstItemInList = i;
                    // We can't scroll down the page if we wont have a full page
                    if (m_firstItemInList > m_maxFirstLineIndex)
                    {
                        m_firstItemInList = m_maxFirstLineIndex;
                    }

                    if (GetItemsAmountIncludingFilter() < m_maxDisplayedItemsBeforeScroll)
                    {
                        m_firstItemInList = 0;
                    }

                    handleHover(label);
                    return label.Text;
                }
                ++i;
            }

            return null;
        }
        private void label_MouseClick(object sender, MouseEventArgs e)
        {
            PreciseLabel label = (PreciseLabel)sender;
            OnLabelClick(e, label.Text);
        }


        private void label_MouseLeave(object sender, EventArgs e)
        {
            PreciseLabel label = (PreciseLabel)sender;
            label.BackColor = Color.White;

        }

        /// <summary>
        /// Only one label is highlighted at a time: the previous one is reset through
        /// label_MouseLeave before the new one is colored and recorded. Focusing the label lets its
        /// KeyDown handler receive the arrows and Return. A null label does nothing, which covers
        /// navigation on an empty list.
        /// </summary>
        void handleHover(PreciseLabel label)
        {
            if (label == null)
            {
                return;
            }
            if (m_currentHoveredLabel != null)
            {
                label_MouseLeave(m_currentHoveredLabel, System.EventArgs.Empty);
            }
            m_currentHoveredLabel = label;
            label.BackColor = Color.FromArgb(220, 230, 244);

            if (this.Visible)
            {
                label.Focus();
            }

            this.ScrollControlIntoView(label);

            this.ScrollToControl(label);

            label.BringToFront();
            OnLabelHover(null, label.Text);
        }
        private void label_MouseHover(object sender, EventArgs e)
        {
            // MouseEnter and MouseHover both arrive here, and a second event at the same cursor
            // position is dropped.
            if (m_lastHoverCursorPoint == Cursor.Position) return;
            m_lastHoverCursorPoint = Cursor.Position;

            PreciseLabel label = (PreciseLabel)sender;
            handleHover(label);
            OnLabelHover(e, label.Text);

        }

        protected virtual void OnLabelClick(EventArgs e, string text)
        {
            if (LabelClick != null)
            {
                LabelClick(this, e, text);
            }
        }
        protected virtual void OnLabelHover(EventArgs e, string text)
        {
            if (LabelHover != null)
            {
                LabelHover(this, e, text);
            }
        }

        /// <summary>
        /// If nothing is hovered, or the hovered text is not among the visible labels, the first
        /// visible label is highlighted. Otherwise the highlight moves one step and stops at either
        /// end; e.g. on the last of 5 labels, Down stays at index 4.
        /// </summary>
        public void HandleArrowsNavigation(bool navigateDown)
        {
            if (!this.Visible)
            {
                return;
            }

            PreciseLabel firstLabel = null;
            int i;
            bool found = false;
            for (i = 0; i < m_labelsVisible.Count; i++)
            {
                PreciseLabel label = m_labelsVisible[i];
                if (firstLabel == null)
                {
                    firstLabel = label;
                }
                if (m_currentHoveredLabel != null)
                {
                    // Matching is by text, so if two labels share text, the first is taken as
                    // current.
                    if (label.Text.Equals(m_currentHoveredLabel.Text))
                    {
                        firstLabel = label;
                        found = true;
                        break;
                    }
                }
            }

            if (found)
            {
                if (navigateDown)
                {
                    if (i != (m_labelsVisible.Count - 1))
                    {
                        firstLabel = m_labelsVisible[++i];
                    }
                }
                else
                {
                    if (i != 0)
                    {
                        firstLabel = m_labelsVisible[--i];
                    }
                }
            }


            handleHover(firstLabel);
        }

        public void SetFilter(string filter)
        {
            // Each stored item that matches is re-added through AddItem with visibleOnly set, and
            // that recalculates heights and widths per item. If nothing matches, AddItem never
            // runs, so the closing SetFilterWidth call is what sets the box width.
            this.ClearVisible();

            foreach (string label in m_labelsAll)
            {
                if (IsMatch(label, filter))
                {
                    AddItem(label, true);
                }
            }

            //If we cleared, the filter didn't have a with
            SetFilterWidth();

        }

        /// <summary>
        /// A null filter matches every item; otherwise both strings go through clsUtils.lower and
        /// are compared with a substring test.
        /// </summary>
        private bool IsMatch(string label, string filter)
        {
            if (filter == null)
            {
                //filter is null - everything match
                return true;
            }
            if (clsUtils.lower(label).Contains(clsUtils.lower(filter)))
            {
                return true;
            }
            return false;
        }

        public void SetSelfFilter(bool self)
        {
            m_selfFilter = self;
        }

        /// <summary>
        /// Compares sender with the inner text box from GetOriginalTextbox, so callers can tell
        /// whether a click landed in the search box.
        /// </summary>
        public bool IsClickFilter(object sender)
        {
            if (m_filter == null)
            {
                return false;
            }
            if (m_filter.GetOriginalTextbox() == sender)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both events pass the label text. LabelClick's args are null when Return raised it, and
        /// LabelHover's args are null when handleHover raised it.
        /// </summary>
        public event HoverEventHandler LabelHover;
        public event ClickEventHandler LabelClick;


        public delegate void HoverEventHandler(object sender, EventArgs e, string text);
        public delegate void ClickEventHandler(object sender, EventArgs e, string text);
    }
} // namespace

/*
 * Replaces a grid column header cell so that, when filtering is allowed, the header paints a
 * filter icon near its right edge, and a click on that icon opens a ComboBox of column values
 * taken from the owning PreciseTable. A click anywhere else on the header asks the table to sort
 * by the column. The icon's rectangle is worked out once and cached until the grid scrolls
 * horizontally or a column width changes. While the list is open, typing rebuilds its items, and
 * Enter or a mouse click on an item passes the chosen value to PreciseTable.Filter, where the
 * table's "all" entry clears the filter. Opening the list attaches a close-on-click handler to
 * every control on the form, and hiding it detaches them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using com.precise.shared.Shared;
using com.precise.shared.BaseControls;

namespace com.precise.shared.BaseControls.Table
{
	/// <summary>
	/// Summary description for DataGridViewFilterHeader.
	/// </summary>
	public class DataGridViewFilterHeader : DataGridViewColumnHeaderCell 
	{
		/// <summary>
		/// Key for ImageManager; it maps to the filter_on bitmap, and an unknown key would draw the
		/// 1x1 empty image instead.
		/// </summary>
		public const string IMAGE_FILTER_OFF = "filter_off";
		public const string IMAGE_FILTER_ON = "filter_on";

		private const int MAX_LINES=20;
		/// <summary>
		/// Pixel height per combo item: the list height is (items + 1) * 18, so 5 values give 108.
		/// </summary>
		private const int ROW_HEIGHT=18;

		private PreciseTable m_table;
		/// <summary>
		/// Cached icon rectangle in grid client coordinates; Rectangle.Empty means it must be
		/// worked out again on next use.
		/// </summary>
		private Rectangle m_dropDownButtonBounds = Rectangle.Empty;
		/// <summary>
		/// One ComboBox per header, reused each time the list opens; its items are replaced on each
		/// show.
		/// </summary>
		private ComboBox m_comboBox = new ComboBox();
		/// <summary>
		/// True only between opening and hiding; HandleFilterClose and GetFilterValuesFromTable
		/// both depend on it.
		/// </summary>
		private bool m_isShowing =false;
		private string m_columnName;
		/// <summary>
		/// Right padding already added to Style.Padding for the icon, so AdjustPadding applies only
		/// the difference.
		/// </summary>
		private int m_currentDropDownButtonPaddingOffset;
		/// <summary>
		/// Selects the filter_on or filter_off icon when the header is painted.
		/// </summary>
		private bool m_isFiltered = false;
		private bool m_allowFilter = false;
        /// <summary>
        /// Current filter value; null means unfiltered, which is also what the table's "all" entry
        /// turns into.
        /// </summary>
        private string m_selectedValue = null;

		
		/// <summary>
		/// Copies the visible properties of the header it replaces so the column keeps its menu,
		/// tooltip, text and style, then listens to the table so the cached icon rectangle is reset
		/// when the layout moves.
		/// </summary>
		public DataGridViewFilterHeader(PreciseTable table,string ColumnName,DataGridViewColumnHeaderCell oldHeaderCell,bool AllowFilter)
		{
			m_table = table;
			m_columnName = ColumnName;
			m_allowFilter = AllowFilter;
			
			this.ContextMenuStrip = oldHeaderCell.ContextMenuStrip;
			this.ErrorText = oldHeaderCell.ErrorText;
			this.Tag  = oldHeaderCell.Tag;
			this.ToolTipText = oldHeaderCell.ToolTipText;
			this.Value = oldHeaderCell.Value;
			this.ValueType = oldHeaderCell.ValueType;
			// Reading Style on a cell without its own style creates a new style object, so it is
			// copied only when the old cell has one.
			if(oldHeaderCell.HasStyle)
			{
				this.Style = oldHeaderCell.Style;
			}

			m_table.Scroll += new ScrollEventHandler(DataGridView_Scroll);			
			m_table.ColumnWidthChanged += new DataGridViewColumnEventHandler(DataGridView_ColumnWidthChanged);
		}



		private void DataGridView_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
		{
			ResetCombo();
		}

		/// <summary>
		/// Header positions change only with horizontal scrolling, so vertical scrolling leaves the
		/// cached rectangle and an open list alone.
		/// </summary>
		private void DataGridView_Scroll(object sender, ScrollEventArgs e)
		{
			// Dismiss the drop-down if the grid has been scrolled horizontally.
			if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
			{
				ResetCombo();
			}
		}

		private void ResetCombo()
		{
			// Clearing the cache makes the next Paint or click work the rectangle out again from
			// the new layout; any open list is then hidden.
			m_dropDownButtonBounds = Rectangle.Empty;
			HandleFilterClose();
		}
		

		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
		{
			// The base header (text, sort glyph, background) is drawn first so the icon lands on
			// top of it.
			base.Paint (graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);

			// Exit if the paint parts do not include ContentBackground.
			if ((paintParts & DataGridViewPaintParts.ContentBackground) == 0)
			{
				return;
			}

			if(m_allowFilter)
			{
				// Calculate the area we're going to work in.
				Rectangle r = GetDropDownButtonBounds();
				// Exit if the dimensions are too small.
				if (r.Width < 1 || r.Height < 1)
					return;
				Image img;
				if(m_isFiltered)
				{
					img = ImageManager.GetImage(IMAGE_FILTER_ON);
				}
				else
				{
					img = ImageManager.GetImage(IMAGE_FILTER_OFF);
				}
				// The image is drawn from the rectangle's top-left corner without being scaled to
				// fit r.
				graphics.DrawImage(img,r.Location);
			}
		} // protected override void Paint

		private Rectangle GetDropDownButtonBounds()
		{
			// The rectangle is worked out only when the cache is empty, so AdjustPadding runs once
			// per reset and not on every paint.
			if (this.m_dropDownButtonBounds == Rectangle.Empty)
			{
				
				// Determine the maximum possible dimensions.
				Rectangle cellBounds = this.DataGridView.GetCellDisplayRectangle(ColumnIndex, -1, false);
				int dropDownButtonSize = this.InheritedStyle.Font.Height + 5;

				// Factor in the border insets.
				Rectangle borderInsets = this.BorderWidths(this.DataGridView.AdjustColumnHeaderBorderStyle(this.DataGridView.AdvancedColumnHeadersBorderStyle, new DataGridViewAdvancedBorderStyle(), false, false));
				// Example: border insets with top 0 and bottom 1 and no vertical padding give
				// 2+0+1+0 = 3, and visual styles raise this to 6.
				int bottomOffset = 2 + borderInsets.Top + borderInsets.Height + this.InheritedStyle.Padding.Vertical;

				// In Classic mode, push the drop-down button down and to the right a little.
				bool isVisualStyled = Application.RenderWithVisualStyles && this.DataGridView.EnableHeadersVisualStyles;
				if (isVisualStyled)
				{
					bottomOffset += 3;
				}

				// Restrict the dimensions if necessary.
				if (dropDownButtonSize > this.DataGridView.ColumnHeadersHeight - bottomOffset)
				{
					// Worked case: font height 13 gives 18, and with a 23-pixel header and offset
					// 6 the button shrinks to 17.
					dropDownButtonSize = this.DataGridView.ColumnHeadersHeight - bottomOffset;
				}
				if (dropDownButtonSize > cellBounds.Width - 3)
				{
					// Keeps at least 3 pixels of the cell free; a column narrower than 4 pixels
					// gives a size under 1, and Paint then skips the icon.
					dropDownButtonSize = cellBounds.Width - 3;
				}

				// Determine the drop-down button's bounds.
				int yOffset = isVisualStyled ? 4 : 1;
				int top = cellBounds.Bottom - dropDownButtonSize - yOffset;
				int xOffset = isVisualStyled ? 3 : 1;
				int left = 0;
				if (this.DataGridView.RightToLeft == RightToLeft.No)
				{
					// Left-to-right: with size 17 and visual styles the icon's left edge is 20
					// pixels in from the cell's right edge.
					left = cellBounds.Right - dropDownButtonSize - xOffset;
				}
				else
				{
					left = cellBounds.Left + xOffset;
				}
				m_dropDownButtonBounds = new Rectangle(left, top, dropDownButtonSize, dropDownButtonSize);

				// Reserves room on the right so header text is not drawn under the icon; the
				// amount is the button size plus its x offset.
				AdjustPadding(dropDownButtonSize + xOffset);
			}
			return m_dropDownButtonBounds;
		} // private Rectangle GetDropDownButtonBounds

		
		
		/// <summary>
		/// Adds only the change since the last call. First call with 20 adds 20 to the inherited
		/// padding; a later call with 18 adds -2, which leaves 18 in total.
		/// </summary>
		private void AdjustPadding(int newDropDownButtonPaddingOffset)
		{
			// Update the padding in Style.Padding.
			int paddingAdjustment = newDropDownButtonPaddingOffset - m_currentDropDownButtonPaddingOffset;
			if (paddingAdjustment != 0)
			{
				m_currentDropDownButtonPaddingOffset = newDropDownButtonPaddingOffset;

				Padding newPadding = new Padding(0, 0, paddingAdjustment, 0);
				Style.Padding = Padding.Add(this.InheritedStyle.Padding, newPadding);
			}
		} // private void AdjustPadding


		protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
		{
			// If the cursor is on the border of a non-resizable column, then exit.
			if (Cursor.Current == Cursors.SizeWE)
			{
				return;
			}

			// Calculate the absolute coordinates of the click.
			Rectangle cellBounds = this.DataGridView.GetCellDisplayRectangle(e.ColumnIndex, -1, false);
			int horzScrollOffset = 0;
			if (this.DataGridView.RightToLeft == RightToLeft.No && this.DataGridView.FirstDisplayedScrollingColumnIndex == this.ColumnIndex)
			{
				// When this column is the first one shown and is partly scrolled out, its display
				// rectangle starts later than the cell, so the hidden width is taken off.
				horzScrollOffset = this.DataGridView.FirstDisplayedScrollingColumnHiddenWidth;
			}

			// Determine whether the drop-down button was clicked.
			if (m_allowFilter && GetDropDownButtonBounds().Contains(e.X + cellBounds.Left - horzScrollOffset, e.Y + cellBounds.Top))
			{
				ShowDropDownList(false);
			}
			else
			{
				// Any press outside the icon, or any press when filtering is off, sorts the table
				// by this column.
				SortTable();
			}
			// Call the base class OnMouseDown function.
			base.OnMouseDown (e);
		} // protected override void OnMouseDown

		/// <summary>
		/// Called with false to open the list from a click, and with true from TextChanged to
		/// refresh the items while the user types.
		/// </summary>
		private void ShowDropDownList(bool Refresh)
		{
			if(Refresh)
			{
				// During a refresh with an item already selected the list is not rebuilt, so the
				// text change caused by picking an item leaves the items alone.
				if(m_comboBox.SelectedItem!=null)
					return ;
			}
			string[] items = GetFilterValuesFromTable();
			int currentCount = m_comboBox.Items.Count ;
			m_comboBox.Items.AddRange(items);			
			string previousText = m_comboBox.Text;
			for(int i=0;i<currentCount;i++)
			{
				// New values were appended first, so removing index 0 as many times as the old
				// count leaves only the new ones: 3 old and 5 new give 8, then 5.
				m_comboBox.Items.RemoveAt(0);
			}
			if(m_comboBox.Text!=previousText)
			{
				// TextChanged is detached while the old text is put back, so the restore does not
				// call this method again; the caret then goes to the end of the text.
				HandleDropDownListBoxEvents(false,true);
				m_comboBox.Text = previousText;
				HandleDropDownListBoxEvents(true,true);
				m_comboBox.SelectionStart = previousText.Length;
			}
			m_comboBox.Enabled=true;
			if(!Refresh)
			{			
				// On opening, the list selects the current filter value, or the table's "all"
				// entry when nothing is filtered.
				if(m_selectedValue==null)
					m_comboBox.SelectedItem = m_table.GetAllResource();
				else
					m_comboBox.SelectedItem = m_selectedValue;
				m_comboBox.DropDownStyle = ComboBoxStyle.Simple;
				HandleDropDownListBoxEvents(true,false);

				// Sets the size from the item widths and count; the location worked out there is
				// replaced by the one set below.
				SetDropDownListBoxBounds();


				// The combo lives in the table's parent, so the icon position is shifted by the
				// table's location. Example: table at (10,40), icon at (200,4) with width 17 and
				// combo width 120 give (107,44).
				m_table.Parent.Controls.Add( m_comboBox );
                System.Drawing.Point loc = m_table.Location;
                loc.Y = loc.Y + GetDropDownButtonBounds().Y;
                loc.X = loc.X + GetDropDownButtonBounds().X;
                loc.X = loc.X - m_comboBox.Bounds.Width;
                loc.X = loc.X + GetDropDownButtonBounds().Width;
                // Stops the list from starting left of the parent's edge when the column is near
                // the left.
                if (loc.X < 1)
                    loc.X = 1;
                m_comboBox.Location = loc;



				m_comboBox.Visible = true;			
				m_comboBox.BringToFront();			
				m_isShowing=true;
				m_comboBox.Focus();
				m_comboBox.DroppedDown=true;
				
				// Repaints the header so the icon reflects the open state.
				this.DataGridView.InvalidateCell(this);
			
			}
		}
		
		/// <summary>
		/// Add selects attach or detach. onlyTextHandling touches TextChanged alone, and the full
		/// set also covers the form-wide click handlers. Removal works with new delegates because
		/// delegates compare equal by target and method.
		/// </summary>
		private void HandleDropDownListBoxEvents(bool Add,bool onlyTextHandling)
		{
			if(Add)
			{
				m_comboBox.TextChanged+=new EventHandler(DropDownListBox_TextChanged);
				if(onlyTextHandling)
					return;
				m_comboBox.MouseClick+=new MouseEventHandler(DropDownListBox_MouseClick);
				m_comboBox.LostFocus+=new EventHandler(DropDownListBox_LostFocus);
				m_comboBox.KeyDown+=new KeyEventHandler(DropDownListBox_KeyDown);
				UpdateClickEventForAll(Add);
			}			
			else
			{
				m_comboBox.TextChanged-=new EventHandler(DropDownListBox_TextChanged);
				if(onlyTextHandling)
					return;
				m_comboBox.MouseClick-=new MouseEventHandler(DropDownListBox_MouseClick);
				m_comboBox.LostFocus-=new EventHandler(DropDownListBox_LostFocus);
				m_comboBox.KeyDown-=new KeyEventHandler(DropDownListBox_KeyDown);
				UpdateClickEventForAll(Add);
			}	
	
		}
		private void UpdateClickEventForAll(bool Add)
		{
			if(m_table==null)
				return;
			// TopLevelControl is null when the table is not on a form, and the recursive walk then
			// does nothing.
			UpdateClickEventForAllRecursive(m_table.TopLevelControl,Add);
		}

		private void UpdateClickEventForAllRecursive(Control control,bool Add)
        {
            if (control == null)
            {
                return ;
            }
            if(Add)
				control.Click+=new EventHandler(ClickHandlerForClose);
			else
				control.Click-=new EventHandler(ClickHandlerForClose);
            // Walks the whole control tree, so a click on any control present when the list opened
            // will close it.
            foreach (Control childControl in control.Controls)
            {
                UpdateClickEventForAllRecursive(childControl, Add);
            }
        } // private void UpdateClickEventForAllRecrusive

		private void ClickHandlerForClose(object sender, EventArgs e)
		{
			// Clicks on the combo itself are handled by its MouseClick handler and must not close
			// it.
			if(sender == m_comboBox )
				return ;
			HandleFilterClose();
		}

		private void DropDownListBox_TextChanged(object sender, EventArgs e)
		{
			ShowDropDownList(true);
		}

		private void DropDownListBox_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Return:
					// Enter applies the typed text (BySelection false); Escape closes without
					// changing the filter.
					HandleFilterSelection(false);
					break;
				case Keys.Escape:
					HandleFilterClose();
					break;
			}
		}

		private void HandleFilterSelection(bool BySelection)
		{			
			// The filter is applied before the list is hidden, so the repaint in HideDropDownList
			// already sees the new m_isFiltered.
			UpdateFilter(BySelection);
			HideDropDownList();
		}


		private void HandleFilterClose()
		{
			if(m_isShowing)
				HideDropDownList();
		}

		private void SetDropDownListBoxBounds()
		{
			int itemWidth = 0;
			int width = 0;
			int xLoc = 0;

			int height;
			using (Graphics g = m_comboBox.CreateGraphics())
			{
				// One spare row is counted on top of the items, for example 30 values give 558
				// pixels before the cap.
				height = (1 + m_comboBox.Items.Count) * ROW_HEIGHT;
				foreach (string label in m_comboBox.Items)
				{
					SizeF size = g.MeasureString(label, m_comboBox.Font);
					itemWidth = (int) size.Width;
					if (width < itemWidth)
						width = itemWidth;
				}
			}
			// Six pixels of margin are added to the widest measured item.
			width+= 6;
			if (height > GetDropDownListBoxMaxHeight())
			{
				height = GetDropDownListBoxMaxHeight();
				// Once capped, the list scrolls, so room for a vertical scrollbar is added to the
				// width.
				width+= SystemInformation.VerticalScrollBarWidth;
			}
			
			if (this.DataGridView.RightToLeft == RightToLeft.No)
			{
				xLoc = this.GetDropDownButtonBounds().Right - width + 1;
			}
			else
			{
				xLoc =  this.GetDropDownButtonBounds().Left - 1;
			}
			int minLeft = 1;
			int maxRight = this.DataGridView.ClientRectangle.Right;
			if (this.DataGridView.DisplayedRowCount(false) < this.DataGridView.RowCount)
			{
				// leave space for a vertical scrollbar
				maxRight = maxRight- SystemInformation.VerticalScrollBarWidth;
			}
			if (xLoc < minLeft)
			{
				xLoc = minLeft;
			}
			int right = xLoc + width + 1;
			if (right > maxRight)
			{
				// Example: xLoc at 1, width 300 and maxRight 250 give right 302, so the width
				// shrinks by 52 to 248.
				if (xLoc == minLeft)
				{
					// we're already against the left-hand wall, so shrink the drop-down
					width = width - (right - maxRight);			
				}
				else
				{
					// move the drop-down to the left so that it will not extend past 
					//the right-hand wall
					xLoc = xLoc - (right - maxRight);
					if (xLoc < minLeft)
					{
						// we've moved it against the left-hand wall, so we need to shrink it back
						width = width - (minLeft - xLoc);
						xLoc = minLeft;
					}
				}
			}
			this.m_comboBox.Bounds = new Rectangle(xLoc, GetDropDownButtonBounds().Top, width, height);
		}

		private int GetDropDownListBoxMaxHeight()
		{
			// The list is capped at 380 pixels or at the grid area below the headers, whichever is
			// smaller; a 200-pixel grid with 23-pixel headers gives 176.
			int maxHeight = this.DataGridView.Height - this.DataGridView.ColumnHeadersHeight - 1;
			if (this.DataGridView.DisplayedRowCount(false) < this.DataGridView.RowCount)
			{
				// leave space for a horizontal scrollbar
				maxHeight = maxHeight - SystemInformation.HorizontalScrollBarHeight;
			}
			int comboHeight = 380;
			if (comboHeight < maxHeight)
			{
				return comboHeight;
			}
			return maxHeight;
		}

		private void DropDownListBox_MouseClick(object sender, MouseEventArgs e)
		{
			// A click inside the combo's display area picks the selected item; a click outside
			// closes the list without filtering.
			if (m_comboBox.DisplayRectangle.Contains(e.X, e.Y))
			{
				HandleFilterSelection(true);
			}
			else
			{
				HandleFilterClose();
			}			
		}

		private void DropDownListBox_LostFocus(object sender, EventArgs e)
		{
			HandleFilterClose();
		}

		/// <summary>
		/// Public so other code can close the list; it re-enables the table, detaches every handler
		/// added on opening and repaints the icon.
		/// </summary>
		public void HideDropDownList()
		{
			m_table.Enabled=true;
			m_isShowing=false;
			m_comboBox.Visible = false;
			HandleDropDownListBoxEvents(false,false);
			this.DataGridView.Controls.Remove(m_comboBox);
			this.DataGridView.InvalidateCell(this);
		}


		private void UpdateFilter(bool BySelection)
		{
			string newValue;
			if(BySelection)
				newValue = (string) m_comboBox.SelectedItem;
			else
				newValue = m_comboBox.Text;
			// If the value is unchanged the method returns early, so the table is not filtered
			// again.
			if(new EnhancedString(newValue).EqualsIncludingNull(m_selectedValue))
				return;
			m_selectedValue = newValue;
			// Choosing the table's "all" entry stores null and clears the filtered flag, so
			// FilterTable then passes null to the table.
			if(new EnhancedString(m_selectedValue).EqualsIncludingNull(m_table.GetAllResource()))
			{
				m_selectedValue = null;
				m_isFiltered=false;
			}
			else
				m_isFiltered=true;
		
			FilterTable();
		}

		private void SortTable()
		{
            m_table.HandleSort(m_columnName);
		}
		private void FilterTable()
		{
			m_table.Filter(m_columnName,m_selectedValue);		
		}

		

		private string[] GetFilterValuesFromTable()
		{
			string currentText=null;
            
			// The typed text goes to the table only while the list is open; on first opening null
			// is passed.
			if(m_isShowing)
				currentText = m_comboBox.Text;

			return m_table.GetFilterValues(m_columnName,currentText);
		}
	}
}

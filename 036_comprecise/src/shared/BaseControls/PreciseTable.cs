/*
 * Extends DataGridView into a read-only, full-row-select table whose columns are declared one at a
 * time through the SetColumn overloads. Each declaration records a PreciseTableColumnInfo under
 * the column name and may add hidden helper columns for tooltips, disabled flags, progress colors,
 * raw icon values and raw datetime values. Rows arrive from an XML rowset or a Hashtable and pass
 * through FillCell. UpdateByExistingRows then applies, in order, filters, widths, sorting with
 * zebra striping, header height and scrollbar sizing. Selecting one row can insert a fisheye row
 * beneath it, and filtering, striping, counting and the painted empty area below the real rows all
 * skip fisheye rows. Columns must be declared before rows are filled, because GetColumnInfo throws
 * for any name it does not know.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using com.precise.shared.logger;
using com.precise.shared.resource;
using com.precise.shared.utils;
using com.precise.shared.BaseControls;
using com.precise.shared.BaseControls.Table;
using System.ComponentModel;

namespace com.precise.shared.BaseControls
{
	public class PreciseTable : DataGridView
	{
		/// <summary>
		/// Suffix of the hidden column that keeps an icon column's plain value: an icon column
		/// "state" gets a hidden "state_icon_original", which receives the raw string while the
		/// shown cell holds the image.
		/// </summary>
		private const string ICON_ORIGINAL_SUFFIX = "_icon_original";
		/// <summary>
		/// Suffix of the hidden column that keeps a datetime column's raw millisecond value.
		/// Sorting uses that hidden column, while the shown column receives only formatted text.
		/// </summary>
		private const string DATETIME_HIDDEN_SUFFIX = "_datetime_original";
		/// <summary>
		/// Side length in pixels of each header checkbox; SetCheckboxLocation centers a box of this
		/// size inside the header cell.
		/// </summary>
		private const int CHECKBOX_SIZE = 16;
		/// <summary>
		/// Used both as the row template height and, in FixHeader, as the header height;
		/// GetUsedHeight and DrawEmptyRows depend on every real row having this height.
		/// </summary>
		private const int ROW_HEIGHT = 21;
		
		/// <summary>
		/// These colors are static and writable, so changing one affects every table. The Changed
		/// handlers below push the grid color back to COLOR_GRID and the background back to white.
		/// </summary>
		public static Color COLOR_HEADER_BACK = Color.FromArgb(233, 243, 254);
		public static Color COLOR_HEADER_FORE = Color.FromArgb(59, 101, 153);
		public static Color COLOR_GRID         = Color.FromArgb(165, 185, 218);
		public static Color COLOR_SELECTED_BACK = Color.FromArgb(174, 204, 234);
		public static Color COLOR_SELECTED_FORE = Color.FromArgb(0, 0, 0);
		public static Color COLOR_ODD          = Color.White;
		public static Color COLOR_EVEN         = Color.FromArgb(243, 243, 243);
		public static Color COLOR_DISABLE_BACK = Color.FromArgb(244, 244, 244);
		public static Color COLOR_DISABLE_FORE = Color.FromArgb(109, 109, 109);
		/// <summary>
		/// Origin for datetime cells: GetFormatedDateTime adds the stored value to it as
		/// milliseconds.
		/// </summary>
		public static DateTime BASE_TIME = new DateTime(1970, 1, 1, 0, 0, 0);
		
        /// <summary>
        /// Raised by PreciseTable_SelectionChanged with the indices of the selected rows that are
        /// not fisheye rows, after any fisheye row has been inserted.
        /// </summary>
        public event RowsSelectionChangeHandler RowsSelectionChanged
        {
			add{m_rowsSelectionChanged += value;}
			remove{m_rowsSelectionChanged -= value;}
		}

        /// <summary>
        /// Decides the cell template in SetColumn; only TEXT and DATETIME columns get a
        /// DataGridViewFilterHeader.
        /// </summary>
        public enum ColumnType { TEXT, CHECKBOX, PROGRESS, ICON, DATETIME };
        /// <summary>
        /// Read on every scroll-timer tick; false hides and disables the horizontal bar and limits
        /// ScrollBars to vertical.
        /// </summary>
        public bool AllowHorizontalScrollBar = true;
		/// <summary>
		/// Gates PrintDebug; when false, nothing is written to the console.
		/// </summary>
		public bool Debug = false;

        private RowsSelectionChangeHandler m_rowsSelectionChanged;

		private Form m_owner;
		/// <summary>
		/// Set by the first ResizeColumns; later calls without force return early, which keeps any
		/// widths the user has set.
		/// </summary>
		private bool m_resizeHandled;
		/// <summary>
		/// Name of the shown column being sorted, or null when unsorted; RefreshSorting maps a
		/// datetime column to its hidden raw column.
		/// </summary>
		private string m_sortColumn;
		private string m_tableDebugName;
		private ListSortDirection m_sortOrder;
		/// <summary>
		/// Text loaded from resources at construction; GetFilterValues puts it first in every list
		/// it returns.
		/// </summary>
		private string m_allResource;
		/// <summary>
		/// Maps a column name to its filter pattern; a row is hidden when any stored pattern fails
		/// on that row's cell.
		/// </summary>
		private Hashtable m_filters;
		/// <summary>
		/// Maps each declared column name, hidden helpers included, to its PreciseTableColumnInfo;
		/// GetColumnInfo throws on any name missing here.
		/// </summary>
		private Hashtable m_columnsInfo;
		/// <summary>
		/// True only while HandleCellClickForCheckbox unchecks a header box, so
		/// HeaderCheckboxCallback does not copy that state to every row.
		/// </summary>
		private bool m_disableCheckboxHeaderEvents = false;

		private System.Windows.Forms.Timer m_timerScroll;
		private System.Windows.Forms.Timer m_timerAutoRefresh;

		/// <summary>
		/// True between MouseDown and MouseUp; the auto-refresh timer refreshes the fisheye row
		/// only while this is set.
		/// </summary>
		private bool m_autoRefresh = false;

		/// <summary>
		/// Column whose value in the selected row is passed to the fisheye row's handleBrowser;
		/// null turns fisheye selection off.
		/// </summary>
		private string m_fisheyeColumn = null;
		/// <summary>
		/// Fisheye row currently inserted under the selected row; GetUsedHeight and SetScrollSize
		/// add its height.
		/// </summary>
		private DataGridViewRowFishEye m_fisheyeRow = null;
		/// <summary>
		/// Previous fisheye row, which is being closed. It is passed to the next fisheye row's
		/// constructor and counted in heights until ClearFishEye drops it.
		/// </summary>
		private DataGridViewRowFishEye m_fisheyeRowClosing = null;

        /// <summary>
        /// Receives one Hashtable per click, keyed by original column name (helper suffixes
        /// stripped) for every non-image column.
        /// </summary>
        public delegate void DelegateHandleCellClick(Hashtable Row);
        public delegate void DelegateHandleHeaderCheckbox(bool IsChecked);
        private delegate void DelegateRefresh(Object e, EventArgs args);
        /// <summary>
        /// Returning false skips that XML row in FillRowsFromResponse; a null handler keeps every
        /// row.
        /// </summary>
        public delegate bool DelegateShowRow(XmlNode rowXml);
        public delegate void RowsSelectionChangeHandler (int[] RowsIndex);

		/// <summary>
		/// When false, PreciseTable_SelectionChanged deselects cells and returns before any fisheye
		/// or event handling.
		/// </summary>
		public bool SelectionAllowed = true;

        /// <summary>
        /// Time of the last accepted fisheye selection. It starts at DateTime(0), so the first
        /// selection is always accepted.
        /// </summary>
        private DateTime m_fishEyeStart = new DateTime(0);
		
		public PreciseTable(Form owner, string tableDebugName)
		{
			// Stored before the owner check because GetColumnInfo puts this name into its error
			// message.
			m_tableDebugName = tableDebugName;
			if(owner == null)
			{
				// A null owner is refused here, so GetOwner never returns null.
				throw new Exception("owner is null");
			}
			this.m_owner = owner;

			this.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
			this.RowTemplate.Height = ROW_HEIGHT;

			this.ReadOnly = true;
			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
			RowHeadersVisible = false;
			AllowUserToResizeRows = false;
			AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
			Font = PreciseLabel.FONT_NORMAL_SMALL;
			SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			
			this.m_sortColumn = null;
			this.m_resizeHandled = false;
			// The resource is read once here, so later language changes do not reach the filter
			// lists.
			this.m_allResource = clsResource.GetRes("UPDATE_10075");
			this.m_filters = new Hashtable();
			this.m_columnsInfo = new Hashtable();
			BorderStyle = BorderStyle.None;
			CellBorderStyle = DataGridViewCellBorderStyle.SingleVertical;
			DefaultCellStyle.SelectionBackColor = COLOR_SELECTED_BACK;
			DefaultCellStyle.SelectionForeColor = COLOR_SELECTED_FORE;
			ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single; 

			// Handlers are attached before the colors below are set, so the color-changed handlers
			// already see those values and accept them.
			CellContentClick       += new DataGridViewCellEventHandler(PreciseTable_CellContentClick);
			Scroll                 += new ScrollEventHandler(PreciseTable_Scroll);
			ColumnWidthChanged     += new DataGridViewColumnEventHandler(PreciseTable_ColumnWidthChanged);
			MouseDown              += new MouseEventHandler(PreciseTable_MouseDown);
			

			MouseUp                += new MouseEventHandler(PreciseTable_MouseUp);
			SelectionChanged       += new EventHandler(PreciseTable_SelectionChanged);
			BackgroundColorChanged += new EventHandler(PreciseTable_BackgroundColorChanged);
			GridColorChanged       += new EventHandler(PreciseTable_GridColorChanged);

			// Set after GridColorChanged and BackgroundColorChanged are attached; these values
			// equal what those handlers enforce, so the handlers return without resetting.
			GridColor = COLOR_GRID;
			BackgroundColor = Color.White;
			ForeColor = Color.Black;
			
			ColumnHeadersDefaultCellStyle.BackColor          = COLOR_HEADER_BACK;
			ColumnHeadersDefaultCellStyle.ForeColor          = COLOR_HEADER_FORE;
			ColumnHeadersDefaultCellStyle.SelectionBackColor = COLOR_HEADER_BACK; 
			ColumnHeadersDefaultCellStyle.SelectionForeColor = COLOR_HEADER_FORE; 

			// With visual styles off, the header colors come from ColumnHeadersDefaultCellStyle
			// instead of the system theme.
			EnableHeadersVisualStyles = false;

			// Goes through base.ColumnHeadersHeight, because the public ColumnHeadersHeight setter
			// declared below ignores the value it is given.
			FixHeader();

			// Returns at once while Height is still 0; the scroll timer applies the sizing later,
			// once the control has a size.
			SetScrollSize();

			// Subscribes the handler that re-shows the vertical bar whenever its visibility
			// changes.
			VisibleHandlerEnabled(true);
			
			// Every 300 ms, while the table is visible, the vertical bar is resized and the
			// horizontal-bar setting is applied again.
			m_timerScroll = new System.Windows.Forms.Timer();
			m_timerScroll.Interval = 300;
			m_timerScroll.Tick += new EventHandler(this.m_timerScroll_Tick);
			m_timerScroll.Start();

			// Every 200 ms, while a mouse button is held over the table, the fisheye row is
			// refreshed.
			m_timerAutoRefresh = new System.Windows.Forms.Timer();
			m_timerAutoRefresh.Interval = 200;
			m_timerAutoRefresh.Tick += new EventHandler(this.m_timerAutoRefresh_Tick);
			m_timerAutoRefresh.Start();

			// Constructed with this table; no reference to it is kept in this class.
			new PreciseTableToolTip(this);
			// Painting through an off-screen buffer inside WM_PAINT lets the grid and the empty
			// rows drawn after it appear in a single step.
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			
			this.EnabledChanged += new EventHandler(PreciseTable_EnabledChanged);
		}

		/// <summary>
		/// Switches the selection, header, grid, background and text colors between the normal
		/// palette and the COLOR_DISABLE palette.
		/// </summary>
		private void PreciseTable_EnabledChanged(object sender, System.EventArgs e)
		{
			if(this.Enabled)
			{
				DefaultCellStyle.SelectionBackColor = COLOR_SELECTED_BACK;
				DefaultCellStyle.SelectionForeColor = COLOR_SELECTED_FORE;

				ColumnHeadersDefaultCellStyle.BackColor          = COLOR_HEADER_BACK;
				ColumnHeadersDefaultCellStyle.ForeColor          = COLOR_HEADER_FORE;
				ColumnHeadersDefaultCellStyle.SelectionBackColor = COLOR_HEADER_BACK; 
				ColumnHeadersDefaultCellStyle.SelectionForeColor = COLOR_HEADER_FORE; 

				GridColor = COLOR_GRID;
				BackgroundColor = Color.White;
				ForeColor = Color.Black;
			} 
			else
			{
				DefaultCellStyle.SelectionBackColor = COLOR_DISABLE_BACK;
				DefaultCellStyle.SelectionForeColor = COLOR_DISABLE_FORE;

				ColumnHeadersDefaultCellStyle.BackColor          = COLOR_DISABLE_BACK;
				ColumnHeadersDefaultCellStyle.ForeColor          = COLOR_DISABLE_FORE;
				ColumnHeadersDefaultCellStyle.SelectionBackColor = COLOR_DISABLE_BACK; 
				ColumnHeadersDefaultCellStyle.SelectionForeColor = COLOR_DISABLE_FORE; 

				GridColor = COLOR_DISABLE_FORE;
				BackgroundColor = COLOR_DISABLE_BACK;
				ForeColor = COLOR_DISABLE_FORE;
			}
		}

		/// <summary>
		/// The timers are disposed only on an explicit dispose, which stops their ticks from
		/// reaching a disposed control; base.Dispose always runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(m_timerScroll != null)
					m_timerScroll.Dispose();
				if(m_timerAutoRefresh != null)
					m_timerAutoRefresh.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Marks the column's values as comma-separated lists: GetFilterValues splits them into
		/// separate entries, and Filter wraps the chosen value in %. The column must already be
		/// declared.
		/// </summary>
		public void SetComplexColumn(string columnName)
		{
			PreciseTableColumnInfo ci = GetColumnInfo(columnName);
			ci.IsComplex = true;
		}

		/// <summary>
		/// FillCell uses this default when the incoming value is missing or empty. The default also
		/// feeds the image lookup of an icon column.
		/// </summary>
		public void SetColumnDefault(string column, string defaultValue)
		{
			PreciseTableColumnInfo ci = GetColumnInfo(column);
			ci.DefaultValue = defaultValue;
		}

		private void PreciseTable_MouseUp(object sender, MouseEventArgs e)
		{
			m_autoRefresh = false;
		}

		private void PreciseTable_MouseDown(object sender, MouseEventArgs e)
		{
			m_autoRefresh = true;
		}

		/// <summary>
		/// Returns at once unless a mouse button is down, which keeps the fisheye row from
		/// refreshing while the user is idle.
		/// </summary>
		private void m_timerAutoRefresh_Tick(object sender, System.EventArgs e)
		{
			if(!m_autoRefresh)
				return;

			if(m_fisheyeRow != null) 
			{
				m_fisheyeRow.Refresh();
			}
		}

		/// <summary>
		/// Removing a newly created delegate still unsubscribes the earlier one, because delegate
		/// equality compares the target and the method.
		/// </summary>
		private void VisibleHandlerEnabled(bool enable)
		{
			if(enable)
				VerticalScrollBar.VisibleChanged += new EventHandler(this.VerticalScrollBar_VisibleChanged);
			else
				VerticalScrollBar.VisibleChanged -= new EventHandler(this.VerticalScrollBar_VisibleChanged);
		}

		/// <summary>
		/// Setting a column turns on fisheye rows for later single-row selections; null turns them
		/// off.
		/// </summary>
		public void SetFishEyeColumn(string ColumnName)
		{
			this.m_fisheyeColumn = ColumnName;
		}

		private void m_timerScroll_Tick(object sender, System.EventArgs e)
		{
			if(!Visible)
				return;
			
			// The grid can reset its bars at any time, so the bounds and ranges are applied again
			// on every tick instead of once.
			SetScrollSize();
			if(!AllowHorizontalScrollBar && HorizontalScrollBar != null)
			{
				HorizontalScrollBar.Visible = false;
				HorizontalScrollBar.Enabled = false;
				ScrollBars = ScrollBars.Vertical;
			}
		}

        /// <summary>
        /// Header height is fixed by FixHeader through the base property; this setter discards
        /// every value it is given.
        /// </summary>
        public new int ColumnHeadersHeight
        {
            get
            {
                return base.ColumnHeadersHeight;
            }
            set
            {
            }
        }

        /// <summary>
        /// The setter discards assignments, but properties of the returned template can still be
        /// changed, as the constructor does with Height.
        /// </summary>
        public new DataGridViewRow RowTemplate
        {
            get
            {
                return base.RowTemplate;
            }
            set
            {
            }
        }

		/// <summary>
		/// Returns the pixel height taken by the header and the real rows. For example, a header of
		/// 21 with 10 visible rows of 21 gives 21 + 210 - 1 - 2 = 228, plus the heights of any
		/// fisheye rows. DrawEmptyRows starts painting at this y value.
		/// </summary>
		private int GetUsedHeight()
		{
			int visibleRows = GetVisibleRowsAmount();								
			int rowTemplateHeight = RowTemplate.Height;
			int usedHeight = ColumnHeadersHeight + rowTemplateHeight * visibleRows - 1;
			if(m_fisheyeRow != null) 
			{
				usedHeight += m_fisheyeRow.Height;
			}
			if(m_fisheyeRowClosing != null) 
			{
				usedHeight += m_fisheyeRowClosing.Height;
			}
			usedHeight -= 2; // for visual size
			return usedHeight;
		}

		/// <summary>
		/// True when the control is shorter than its content, for example Height 200 against a used
		/// height of 228.
		/// </summary>
		private bool isScrollShown()
		{
			if(Height < GetUsedHeight())
				return true;
			return false;
		}

		public ScrollBar getHorizontalScrollBar()
		{
			return HorizontalScrollBar;
		}

		public ScrollBar getVerticalScrollBar()
		{
			return VerticalScrollBar;
		}

		/// <summary>
		/// Only ArgumentOutOfRangeException is caught, and it is logged at Fine level; every other
		/// exception still propagates to the caller.
		/// </summary>
		protected override void WndProc(ref Message message)
		{
			try
			{
				base.WndProc(ref message);
			}
			catch(System.ArgumentOutOfRangeException e)
			{
				// this is a microsoft code bug, we're ignoring it
				clsLogger.log("ignoring .net bug for scroll in DataGridView", clsLogger.LogLevels.Fine, e);
			}
		}
		
		/// <summary>
		/// Keeps the vertical bar shown along the full right edge. When the content overflows, the
		/// range is the visible rows times the row height plus any fisheye heights, and the page
		/// size is Height minus the header. For example, Height 200, header 21 and 10 rows give
		/// Maximum 210 and LargeChange 179. Otherwise the bar is shown but reset and disabled.
		/// </summary>
		private void SetScrollSize()
		{
			if(Height == 0)
				return;

			if(VerticalScrollBar == null)
				return;
			
			VerticalScrollBar.Visible = true;
			// The bar spans the whole control, header included, starting at y 0.
			VerticalScrollBar.SetBounds(Width - VerticalScrollBar.Width, 0, VerticalScrollBar.Width, Height); // show the scroll all my height

			int visibleRows = GetVisibleRowsAmount();								
			int rowTemplateHeight = RowTemplate.Height;

			if(isScrollShown())
			{
				VerticalScrollBar.Enabled = true;
				VerticalScrollBar.Minimum = 0;								// mimimum scroll value
				VerticalScrollBar.SmallChange = 1;							// scrolling small change when clicking the arrows
				VerticalScrollBar.LargeChange = Height - ColumnHeadersHeight;// return border

				int showingHeight = Height - ColumnHeadersHeight; // we will show (almost) all the table height
				VerticalScrollBar.Maximum = visibleRows * rowTemplateHeight;	// maximum scroll value			
				if(m_fisheyeRow != null) 
				{
					VerticalScrollBar.Maximum += m_fisheyeRow.Height;
				}
				if(m_fisheyeRowClosing != null) 
				{
					VerticalScrollBar.Maximum += m_fisheyeRowClosing.Height;
				}
				VerticalScrollBar.LargeChange = showingHeight;				// scrolling large change whenclicking bar or pagedown
			}
			else
			{
				// hide all the scroll area
				VerticalScrollBar.ImeMode = ImeMode.Disable;
				VerticalScrollBar.AutoSize = false;
				VerticalScrollBar.Minimum = 0;
				VerticalScrollBar.Maximum = 1000;
				VerticalScrollBar.Value = 0;
				VerticalScrollBar.SmallChange = 0;
				VerticalScrollBar.LargeChange = 0;
				VerticalScrollBar.TabStop = false;
				VerticalScrollBar.Enabled = false;
			}
		}

		/// <summary>
		/// SetScrollSize and Show both change Visible, so this handler unsubscribes itself around
		/// them; without that, it would raise itself again. It does nothing during OnPaint.
		/// </summary>
		private void VerticalScrollBar_VisibleChanged(object sender, EventArgs e)
		{
			if(m_painting)
				return;
			VisibleHandlerEnabled(false);
			SetScrollSize();
			VerticalScrollBar.Show();
			VisibleHandlerEnabled(true);
		}

        /// <summary>
        /// Assignments are discarded; callers change the returned style object in place, as the
        /// constructor and PreciseTable_EnabledChanged do.
        /// </summary>
        public new DataGridViewCellStyle DefaultCellStyle
        {
            get
            {
                return base.DefaultCellStyle;
            }
            set
            {
            }
        }

        public new DataGridViewCellStyle ColumnHeadersDefaultCellStyle
        {
            get
            {
                return base.ColumnHeadersDefaultCellStyle;
            }
            set
            {
            }
        }

		/// <summary>
		/// The previous flag is restored instead of cleared, so a nested paint does not end the
		/// outer paint's suppression. Empty rows are drawn after base so they cover the background
		/// below the last row.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Mono's grid shows or hides its vertical bar while it paints (and paints again inside): the
			// handler that keeps the bar shown would have it paint again at once, so it is left alone then.
			bool painting = m_painting;
			m_painting = true;
			base.OnPaint(e);
			m_painting = painting;
			DrawEmptyRows(e);
		}

		private bool m_painting;

		/// <summary>
		/// Draws only header cells of real columns (row -1, column above -1). It paints background
		/// and border, then the filter icon, then the header text inset 2 px horizontally and 3 px
		/// vertically with an end ellipsis. A 100 by 21 cell gives a 96 by 15 text box, narrowed to
		/// 84 for TEXT columns to leave room for the icon. Handled stops the default header
		/// painting.
		/// </summary>
		protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
		{
			if(e.RowIndex == -1 && e.ColumnIndex > -1)
			{
				e.Paint(e.ClipBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border); 
				Rectangle newRect = e.CellBounds;
                newRect.Inflate(-2, -3);
                
				DataGridViewColumn column = Columns[e.ColumnIndex];

				if(column.HeaderCell is DataGridViewFilterHeader)
				{
					e.PaintContent(e.ClipBounds); // filter icon

					PreciseTableColumnInfo ci = GetColumnInfo(column.Name);
					if(ci.ColumnType.Equals(ColumnType.TEXT))
					{
						newRect.Width -= 12; // icon width
					}
				}

				TextRenderer.DrawText(e.Graphics, e.FormattedValue.ToString(), ColumnHeadersDefaultCellStyle.Font, newRect, ColumnHeadersDefaultCellStyle.ForeColor, ColumnHeadersDefaultCellStyle.BackColor, TextFormatFlags.EndEllipsis);
				
				e.Handled = true;
			}
			base.OnCellPainting(e);
		}

		/// <summary>
		/// Counts visible rows that are not fisheye rows by scanning every row, so the cost grows
		/// with the table size.
		/// </summary>
		private int GetVisibleRowsAmount()
		{
			int amount = 0;
			foreach(DataGridViewRow row in Rows)
			{
				if(row is DataGridViewRowFishEye)
					continue;

				if(row.Visible)
					amount++;
			}
			return amount;
		}

		/// <summary>
		/// Fills the area below the last row with striped placeholder rows. One white bitmap and
		/// one COLOR_EVEN bitmap are built with vertical grid lines at the displayed column edges,
		/// then stamped from GetUsedHeight down to the bottom of the control. The stripes continue
		/// the alternation of the real rows.
		/// </summary>
		private void DrawEmptyRows(PaintEventArgs e)
		{
			int rowHeight = RowTemplate.Height;
			int place = GetUsedHeight();

			// One pixel is added so that a total of 1 means no visible column width at all.
			int width = Columns.GetColumnsWidth(DataGridViewElementStates.Visible) + 1;

			if(width == 1)
				return; // there is no visible column

			// The rectangle starts at (1, 1), leaving the first pixel row and column of each
			// bitmap unfilled.
			Rectangle rec = new Rectangle(1, 1, width - 2, rowHeight);
			Pen pen = new Pen(GridColor, 1);

			// draw even
			Bitmap bitmapEmptyRow = new Bitmap(width, rowHeight);
			Graphics graphicsEmptyRow = Graphics.FromImage(bitmapEmptyRow);

			using(SolidBrush brushOdd = new SolidBrush(COLOR_ODD))
			{
				graphicsEmptyRow.FillRectangle(brushOdd, rec);
			}

			// draw odd
			Bitmap bitmapEmptyRowAlt = bitmapEmptyRow.Clone() as Bitmap;
			Graphics graphicsEmptyRowAlt = Graphics.FromImage(bitmapEmptyRowAlt);

			using(SolidBrush brushEven = new SolidBrush(COLOR_EVEN))
			{
				graphicsEmptyRowAlt.FillRectangle(brushEven, rec);
			}

			bool isFirstCell = true;
			int startX = 0;
			int X = 0;
			// X collects the displayed widths of the visible columns, and a line is drawn at each
			// boundary: widths 50 and 80 give lines at 0, 50 and 130. A column whose displayed
			// rectangle has zero width is skipped. startX is the uncut left edge of the first
			// displayed column.
			for(int i = 0; i < ColumnCount; i++) 
			{
				if(!Columns[i].Visible)
					continue;
				Rectangle cellRectHidden = GetCellDisplayRectangle(i, -1, true);
				if(cellRectHidden.Left == cellRectHidden.Right)
					continue; // cell hidden
				if(isFirstCell) 
				{
					startX = GetCellDisplayRectangle(i, -1, false).Left;
					isFirstCell = false;
				}
				DrawLineInEmptyRow(graphicsEmptyRow, pen, X, rowHeight);
				DrawLineInEmptyRow(graphicsEmptyRowAlt, pen, X, rowHeight);
				X += cellRectHidden.Width;
			}
			DrawLineInEmptyRow(graphicsEmptyRow, pen, X, rowHeight);
			DrawLineInEmptyRow(graphicsEmptyRowAlt, pen, X, rowHeight);
			startX -= 1; // needed for hide border on real row-header and show it on all table

			// With Height 300, a start of 228 and rows of 21, this draws 1 + 72 / 21 = 4 rows; the
			// extra row makes sure the last gap is covered, and anything past the bottom is
			// clipped.
			int rowsToDraw = 1 + (Height - place) / rowHeight;
			for(int j = 0; j < rowsToDraw; j++) {
				// The parity continues from the count of real rows. ZebraColor gives even
				// positions COLOR_ODD, so after 10 visible rows the first empty row, at position
				// 10, uses the COLOR_ODD bitmap.
				int next = GetVisibleRowsAmount() + j;
				if(next % 2 == 0)
				{
					e.Graphics.DrawImage(bitmapEmptyRow, startX, place + j * rowHeight);
				}
				else
				{
					e.Graphics.DrawImage(bitmapEmptyRowAlt, startX, place + j * rowHeight);
				}
			}
			
			Pen penLower = new Pen(COLOR_GRID, 1);

			// The bottom border is drawn only when nothing overflows, ending at the right edge of
			// the last column; the left border is always drawn.
			if(!isScrollShown())
			{
				int bottomLocation = Height - 1;
				e.Graphics.DrawLine(penLower, new Point(0, bottomLocation), new Point(X - 1, bottomLocation));
			}
			e.Graphics.DrawLine(penLower, new Point(0, 0), new Point(0, Height - 1));

			penLower.Dispose();
			pen.Dispose();
			graphicsEmptyRow.Dispose();
			graphicsEmptyRowAlt.Dispose();
			bitmapEmptyRow.Dispose();
			bitmapEmptyRowAlt.Dispose();
		}

		/// <summary>
		/// Draws one vertical grid line over the full height of an empty-row bitmap.
		/// </summary>
		private void DrawLineInEmptyRow(Graphics graphics, Pen pen, int positionInRow, int rowHeight) 
		{
			graphics.DrawLine(pen, new Point(positionInRow, 0),  new Point(positionInRow, rowHeight));
		}

		/// <summary>
		/// Any other grid color is replaced with COLOR_GRID. The reassignment raises this event
		/// again, and that call returns at the equality check.
		/// </summary>
		private void PreciseTable_GridColorChanged(object sender, EventArgs e)
		{
			if(GridColor.Equals(COLOR_GRID)) 
				return;
			GridColor = COLOR_GRID;
		}

		/// <summary>
		/// Any other background color is replaced with white; as with the grid color, the second
		/// event stops at the equality check.
		/// </summary>
		private void PreciseTable_BackgroundColorChanged(object sender, EventArgs e)
		{
			if(BackgroundColor.Equals(Color.White))
				return;
			BackgroundColor = Color.White;
		}

		/// <summary>
		/// While selection is disallowed, only the first selected cell is cleared. That change
		/// raises SelectionChanged again, so this handler repeats until no cell remains selected.
		/// </summary>
		private void PreciseTable_SelectionChanged(object sender, System.EventArgs e)
		{
			if(!SelectionAllowed)
			{
				if(SelectedCells.Count > 0)
				{
					SelectedCells[0].Selected = false;
				}
				return;
			}

			// A fisheye row that is still moving causes the selection change to be ignored
			// entirely, and no event is raised.
			if(m_fisheyeRow != null)
				if(m_fisheyeRow.isMoving())
					return;

			bool hasFishEye = false;
			// The array is sized for every selected row. When a fisheye row is among them, its
			// slot stays at the end and is trimmed below: selecting row 3 together with a fisheye
			// row gives [3, 0], then [3].
			int[] RowsIndex = new int[SelectedRows.Count];

			int i = 0;
			foreach(DataGridViewRow row in SelectedRows)
			{
				if(row is DataGridViewRowFishEye)
				{
					hasFishEye = true;
					continue;
				}
				RowsIndex[i] = row.Index;
				i++;
			}
			if(hasFishEye)
			{
				int[] old = RowsIndex; 
				RowsIndex = new int[old.Length - 1];
				for(i = 0; i < RowsIndex.Length; i++)
				{
					RowsIndex[i] = old[i];
				}

			}
			// Runs before listeners are notified, so they see the fisheye row already inserted. It
			// is inserted after the selected row, so the reported index is unchanged.
			FisheyeSelection(RowsIndex);
			
			if(m_rowsSelectionChanged != null) {
				m_rowsSelectionChanged(RowsIndex);
			}
		}

		/// <summary>
		/// Acts only when a fisheye column is set, exactly one row is selected and at least 500 ms
		/// have passed since the last accepted selection. The current fisheye row starts closing
		/// and becomes the closing row. A new fisheye row is built from copies of the selected
		/// row's cells, inserted directly below it and given that row's fisheye column value.
		/// </summary>
		private void FisheyeSelection(int[] RowsIndex) 
		{
			if(m_fisheyeColumn == null)
				return;

			if(RowsIndex.Length != 1)
				return;

			if(isDoubleSelectBug())
				return;

			int rowSelected = RowsIndex[RowsIndex.Length - 1];

			if(m_fisheyeRow != null)
			{
				m_fisheyeRowClosing = m_fisheyeRow;
				m_fisheyeRowClosing.NiceClose();
				m_fisheyeRow = null;
			}

			// An index of -1 closes the current fisheye row without opening another one.
			if(rowSelected == -1)
				return;

			DataGridViewRow original = Rows[rowSelected];

			m_fisheyeRow = new DataGridViewRowFishEye(this, original, m_fisheyeRowClosing);
			// Each clone is given the original cell's value, so the fisheye row shows the same
			// data as the selected row.
			foreach(DataGridViewCell cell in original.Cells)
			{
				DataGridViewCell cellClone = (DataGridViewCell)cell.Clone();
				cellClone.Value = cell.Value;
				m_fisheyeRow.Cells.Add(cellClone);
			}
			Rows.Insert(rowSelected + 1, m_fisheyeRow);

			// Read through GetCellValue, so an icon column supplies its raw string from the hidden
			// helper column.
			string url = GetCellValue(rowSelected, m_fisheyeColumn);
			m_fisheyeRow.handleBrowser(url);
		}

		/// <summary>
		/// Returns true for a call within 500 ms of the last accepted one, without moving the start
		/// time. With an accepted call at t, a call at t + 300 ms is refused and a call at t + 600
		/// ms is accepted and becomes the new start.
		/// </summary>
		private bool isDoubleSelectBug()
		{
			if((DateTime.Now - m_fishEyeStart).TotalMilliseconds < 500)
				return true;
			
			m_fishEyeStart = DateTime.Now;
			return false;
		}

		/// <summary>
		/// Returns "green" when the progress column has no color column; otherwise returns the
		/// selected row's value from the hidden color column. Throws for an undeclared column name.
		/// </summary>
		public string GetProgressColumnColor(string ColumnName, int RowIndex) 
		{
			PreciseTableColumnInfo ci = GetColumnInfo(ColumnName);

			if(ci.ColorColumnName == null)
				return "green";

			string color = GetCellValue(RowIndex, ci.ColorColumnName);
			return color;
		}

		/// <summary>
		/// Returns null when the column was declared without a tooltip column.
		/// </summary>
		public string GetTooltipColumn(string ColumnName)
		{
			PreciseTableColumnInfo ci = GetColumnInfo(ColumnName);
			return ci.TooltipColumn;
		}

		/// <summary>
		/// Header checkboxes are separate child controls, so they must be moved whenever a column
		/// width changes the header layout.
		/// </summary>
		private void PreciseTable_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e) 
		{
			FixCheckboxHeaderLocation();
			if(m_fisheyeRow != null) 
			{
				m_fisheyeRow.Refresh();
			}
		}

		/// <summary>
		/// A horizontal scroll moves the header cells, so the checkboxes are moved and the whole
		/// control is repainted, including the empty rows whose grid lines follow the columns. A
		/// vertical scroll only updates the fisheye row.
		/// </summary>
		private void PreciseTable_Scroll(object sender, ScrollEventArgs e)
		{
			if(e.ScrollOrientation.Equals(ScrollOrientation.HorizontalScroll))
			{
				FixCheckboxHeaderLocation();
				Invalidate();
			}

			if(e.ScrollOrientation.Equals(ScrollOrientation.VerticalScroll))
			{
				//fish eye handling
				if(m_fisheyeRow != null) 
				{
					m_fisheyeRow.Update();
				}
			}
		}

		/// <summary>
		/// Walks every declared column, hidden helpers included, and moves the checkbox of each
		/// column that has one.
		/// </summary>
		private void FixCheckboxHeaderLocation()
		{
			PreciseTableColumnInfo ci;
			foreach(string name in m_columnsInfo.Keys)
			{
				ci = GetColumnInfo(name);
				if(ci.HeaderCheckbox == null)
					continue;
				SetCheckboxLocation(name, ci.HeaderCheckbox);
			}
		}

		/// <summary>
		/// Clicks on the header row carry row index -1, and the header's own checkbox controls
		/// handle those.
		/// </summary>
		private bool IsHeaderLinkCell(DataGridViewCellEventArgs cellEvent) 
		{
			if(cellEvent.RowIndex == -1) 
			{
				return true;
			}
			return false;
		}
        
		/// <summary>
		/// Content clicks on every column type, not only checkboxes, go through
		/// HandleCellClickForCheckbox. Header clicks and clicks on a fisheye row are ignored.
		/// </summary>
		private void PreciseTable_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			if(IsHeaderLinkCell(e))
				return;

			DataGridViewRow row = Rows[e.RowIndex];

			if(row is DataGridViewRowFishEye)
			{
				return;
			}
			
			string columnName = Columns[e.ColumnIndex].Name;
			HandleCellClickForCheckbox(columnName, e.RowIndex);
		}

		/// <summary>
		/// Flips the stored state and writes it back through clsUtils.lower into the shown cell;
		/// GetCellValueCheckBox later compares that value with "true".
		/// </summary>
		private void AutomaticCheckboxRowClickHandle(string ColumnName, int RowIndex)
		{
			bool isChecked = GetCellValueCheckBox(RowIndex, ColumnName);

			isChecked = !isChecked;

			DataGridViewCell cell = GetCell(RowIndex, ColumnName, false);
			cell.Value = clsUtils.lower(Convert.ToString(isChecked));
		}

		/// <summary>
		/// Applies the header state to every visible real row; rows hidden by filters keep their
		/// current value.
		/// </summary>
		private void AutomaticCheckboxHeaderClickHandle(string ColumnName, bool isChecked)
		{
			foreach(DataGridViewRow row in Rows)
			{
				if(row is DataGridViewRowFishEye)
					continue;

				if(!row.Visible)
					continue;

				DataGridViewCell cell = GetCell(row.Index, ColumnName, false);
				cell.Value = clsUtils.lower(Convert.ToString(isChecked));
			}
		}

		private bool isAutomaticCheckbox(string ColumnName)
		{
			PreciseTableColumnInfo ci = GetColumnInfo(ColumnName);
			return ci.IsAutoCheckHandling;
		}

		/// <summary>
		/// After any automatic toggle, a click reaches the handler only when one is set and the row
		/// is not disabled. If the header box is checked while this row's stored value reads true,
		/// the header is unchecked. The flag keeps that change from being copied to every row.
		/// </summary>
		private void HandleCellClickForCheckbox(string ColumnName, int RowIndex)
		{
			PreciseTableColumnInfo ci = GetColumnInfo(ColumnName);
			
			// Automatic columns toggle the stored value before the handler runs and even if no
			// handler is set, so the handler sees the new state; disabled rows are not toggled.
			if(isAutomaticCheckbox(ColumnName) && !IsDisabled(RowIndex, ColumnName))
			{
				AutomaticCheckboxRowClickHandle(ColumnName, RowIndex);
			}

			DelegateHandleCellClick clickHandler = ci.ClickHandler;
			if(clickHandler == null)
				return;

			if(IsDisabled(RowIndex, ColumnName))
				return;

			CheckBox headerCheckbox = ci.HeaderCheckbox;
			if(headerCheckbox != null)
			{
				if(GetCellValueCheckBox(RowIndex, ColumnName) && headerCheckbox.Checked)
				{
					m_disableCheckboxHeaderEvents = true;
					headerCheckbox.Checked = false;
					m_disableCheckboxHeaderEvents = false;
				}
			}

			// Hidden helper columns come before their owner in column order, so their values are
			// written first under the stripped name. An icon column's key therefore keeps the raw
			// string, because the image column itself is skipped. A datetime column's key ends up
			// with the formatted text, because the shown column comes later and overwrites it.
			Hashtable Row = new Hashtable();
			string value;
			foreach(DataGridViewColumn column in Columns)
			{
				if(IsImageColumn(column.Name))
					continue;

				value = GetOriginalColumnName(column.Name);
				Row[value] = Rows[RowIndex].Cells[column.Index].Value;
			}

			clickHandler(Row);
		}

		/// <summary>
		/// Removes both the open and the closing fisheye rows and drops the references, so later
		/// height and scroll sums no longer count them.
		/// </summary>
		private void ClearFishEye() 
		{
			if(m_fisheyeRow != null) {
				m_fisheyeRow.RemoveAll();
				m_fisheyeRow = null;
			}
			if(m_fisheyeRowClosing != null) {
				m_fisheyeRowClosing.RemoveAll();
				m_fisheyeRowClosing = null;
			}
		}

        /// <summary>
        /// Fisheye rows are cleared first, so no reference to a removed row is left behind.
        /// </summary>
        public void ClearRows()
        {
			ClearFishEye();
            this.Rows.Clear();
        }

		/// <summary>
		/// A hidden column is a TEXT column with 0 percent width and no header text; ResizeColumns
		/// then sets it to its minimum width.
		/// </summary>
		public void SetHiddenColumn(string ColumnName)
		{
			SetColumn(true, null, ColumnName, null, ColumnType.TEXT  , 0, null, null, null, null, false, null, false, false, false);
		}

		/// <summary>
		/// Defaults: no click handler, the combo filter is included, and HeaderResource is a
		/// resource key to be translated.
		/// </summary>
		public void SetColumnText(string HeaderResource, string ColumnName, string ToolTipColumnName, int WidthPercent)
		{
			SetColumnText(HeaderResource, ColumnName, ToolTipColumnName, WidthPercent, null, true, false);
		}

		public void SetColumnText(string HeaderResource, string ColumnName, string ToolTipColumnName, int WidthPercent, DelegateHandleCellClick clickHandler, bool IncludeComboFilter, bool headerAlreadyTranslated)
		{
			SetColumnText(HeaderResource, ColumnName, ToolTipColumnName, WidthPercent, clickHandler, IncludeComboFilter, headerAlreadyTranslated, false);
		}

		public void SetColumnText(string HeaderResource, string ColumnName, string ToolTipColumnName, int WidthPercent, DelegateHandleCellClick clickHandler, bool IncludeComboFilter, bool headerAlreadyTranslated, bool isNumeric)
		{
			SetColumn(false, HeaderResource, ColumnName, ToolTipColumnName, ColumnType.TEXT  , WidthPercent, clickHandler, null, null, null, IncludeComboFilter, null, false, headerAlreadyTranslated, isNumeric);
		}

		public void SetColumnDateTime(string HeaderResource, string ColumnName, string ToolTipColumnName, int WidthPercent, DelegateHandleCellClick clickHandler)
		{
			SetColumn(false, HeaderResource, ColumnName, ToolTipColumnName, ColumnType.DATETIME, WidthPercent, clickHandler, null, null, null, false, null, false, false, false);
		}

		/// <summary>
		/// A header checkbox is created when automatic handling is on or a header handler is given.
		/// A row whose disabledColumn value reads true is neither toggled nor passed to the click
		/// handler.
		/// </summary>
		public void SetColumnCheckbox(string HeaderResource, string ColumnName, string ToolTipColumnName, int WidthPercent, DelegateHandleCellClick clickHandler, DelegateHandleHeaderCheckbox headerCheckboxHandler, string disabledColumn, bool automaticCheckHandling)
		{
			SetColumn(false, HeaderResource, ColumnName, ToolTipColumnName, ColumnType.CHECKBOX, WidthPercent, clickHandler, headerCheckboxHandler, null, null, false, disabledColumn, automaticCheckHandling, false, false);
		}

		public void SetColumnProgress(string HeaderResource, string ColumnName, string ToolTipColumnName, int WidthPercent, DelegateHandleCellClick clickHandler, string ColorColumnName)
		{
			SetColumn(false, HeaderResource, ColumnName, ToolTipColumnName, ColumnType.PROGRESS, WidthPercent, clickHandler, null, ColorColumnName, null, false, null, false, false, false);
		}

		public void SetColumnIcon(string HeaderResource, string ColumnName, string ToolTipColumnName, int WidthPercent, DelegateHandleCellClick clickHandler, string ImagePrefix)
		{
			SetColumn(false, HeaderResource, ColumnName, ToolTipColumnName, ColumnType.ICON , WidthPercent, clickHandler, null, null, ImagePrefix, false, null, false, false, false);
		}

		/// <summary>
		/// Registers the column info, then adds any helper columns, and only then adds the column
		/// itself, so helpers always get lower indices than their owner. Declaring a name that
		/// already exists changes nothing, so the first declaration's settings remain.
		/// </summary>
		private void SetColumn(bool hidden, string HeaderResource, string ColumnName, string ToolTipColumnName, ColumnType columnType, int WidthPercent, DelegateHandleCellClick clickHandler, DelegateHandleHeaderCheckbox headerCheckboxHandler, string ColorColumnName, string ImagePrefix, bool IncludeComboFilter, string disabledColumn, bool automaticCheckHandling, bool headerAlreadyTranslated, bool isNumeric)
		{
			if(Columns.Contains(ColumnName)) // column already exists
				return;
			DataGridViewColumn column = new DataGridViewColumn();
			column.SortMode = DataGridViewColumnSortMode.Programmatic;

			string HeaderText = "";
			if(hidden)
			{
				column.Visible = false;
			} 
			else 
			{
				if(HeaderResource != null)
				{
					// With headerAlreadyTranslated the text is used as given; otherwise
					// HeaderResource is looked up as a resource key.
					if(headerAlreadyTranslated)
					{
						HeaderText = HeaderResource;
					}
					else
					{
						HeaderText = clsResource.GetRes(HeaderResource);
					}
				}
			}

			PreciseTableColumnInfo ci = new PreciseTableColumnInfo();
			m_columnsInfo[ColumnName] = ci;
			ci.IsNumeric = isNumeric;
			ci.WidthPercent   = WidthPercent;
			ci.ColumnType     = columnType;
			if(clickHandler != null)
			{
				ci.ClickHandler   = clickHandler;
			}
			
			if(ToolTipColumnName != null)
			{
				ci.TooltipColumn = ToolTipColumnName;
				AddHiddenIfNotAdded(ToolTipColumnName);
			}

			if(disabledColumn != null)
			{
				ci.DisabledIndicationColumnName = disabledColumn;
				AddHiddenIfNotAdded(disabledColumn);
			}

			column.HeaderText = HeaderText;
			column.Name       = ColumnName;
			
			if(columnType.Equals(ColumnType.TEXT))
			{
				column.CellTemplate = new DataGridViewTextBoxCell();
				column.HeaderCell = new DataGridViewFilterHeader(this, ColumnName, column.HeaderCell, IncludeComboFilter);
			} 

			// A datetime column gets a hidden raw-value column and a filter header without a combo
			// filter.
			if(columnType.Equals(ColumnType.DATETIME))
			{
				AddHiddenIfNotAdded(ColumnName + DATETIME_HIDDEN_SUFFIX);
				column.CellTemplate = new DataGridViewTextBoxCell();
				column.HeaderCell = new DataGridViewFilterHeader(this, ColumnName, column.HeaderCell, false);
			} 
			else if(columnType.Equals(ColumnType.CHECKBOX)) 
			{
				column.CellTemplate = new DataGridViewCheckBoxCell();
				column.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
				ci.IsAutoCheckHandling = automaticCheckHandling;
			}
			else if(columnType.Equals(ColumnType.PROGRESS)) 
			{
				column.CellTemplate = new DataGridViewProgressCell(this, ColumnName);
				if(ColorColumnName != null)
				{
					ci.ColorColumnName = ColorColumnName;
					AddHiddenIfNotAdded(ColorColumnName);
				}
			} 
			else if(columnType.Equals(ColumnType.ICON)) 
			{
				column.CellTemplate = new DataGridViewImageCell();
				column.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
				ci.ImagePrefix = ImagePrefix;
				// The raw-value column lets GetCell, GetCellValue and click handlers read the
				// plain string behind the image.
				AddHiddenIfNotAdded(ColumnName + ICON_ORIGINAL_SUFFIX);
			}
			Columns.Add(column);
			
			// Placed after Columns.Add because SetCheckboxLocation needs the column's index and
			// display rectangle; the box is a child control drawn above the header.
			if(automaticCheckHandling || headerCheckboxHandler != null)
				{
				CheckBox headerCheckbox = new CheckBox();
				headerCheckbox.BackColor = COLOR_HEADER_BACK;
				ci.HeaderCheckbox = headerCheckbox;
				ci.HeaderCheckboxHandler = headerCheckboxHandler;
				headerCheckbox.CheckedChanged += new EventHandler(this.HeaderCheckboxCallback);
				headerCheckbox.Size = new Size(CHECKBOX_SIZE, CHECKBOX_SIZE);
				SetCheckboxLocation(ColumnName, headerCheckbox);
				Controls.Add(headerCheckbox);
			}
		}

		/// <summary>
		/// Helper columns can be shared: when two columns name the same tooltip column, only one
		/// hidden column is created.
		/// </summary>
		private void AddHiddenIfNotAdded(string ColumnName)
		{
			if(!Columns.Contains(ColumnName))
			{
				SetHiddenColumn(ColumnName);
			}
		}

		/// <summary>
		/// Centers the box inside the header cell. A cell with Right 250 and width 100 gives x = 1
		/// + 150 + (100 - 16) / 2 = 193, and a header height of 21 gives y = top + 2.
		/// </summary>
		private void SetCheckboxLocation(string ColumnName, CheckBox headerCheckbox)
		{
			int index = IndexOf(ColumnName);
			DataGridViewColumn column = Columns[index];
			Rectangle cellRect = GetCellDisplayRectangle(index, -1, true);
			
			int leftCenter = cellRect.Right - column.Width;
			int x = 1 + leftCenter + (column.Width - headerCheckbox.Width) / 2;
			int y = cellRect.Location.Y + (cellRect.Height - headerCheckbox.Height) / 2;

			headerCheckbox.Location = new Point(x,y);
		}

		/// <summary>
		/// Identifies the owning column by comparing sender with each stored header checkbox. An
		/// automatic column first copies the new state to its rows, then the header handler, if
		/// any, receives it.
		/// </summary>
		private void HeaderCheckboxCallback(Object sender, System.EventArgs e) 
		{
			if(m_disableCheckboxHeaderEvents)
				return;
			
			foreach(string name in m_columnsInfo.Keys)
			{
				PreciseTableColumnInfo ci = GetColumnInfo(name);
				if(ci.HeaderCheckbox == null)
					continue;
				CheckBox headerCheckbox = ci.HeaderCheckbox;
				if(sender == headerCheckbox)
				{
					if(isAutomaticCheckbox(name))
					{
						AutomaticCheckboxHeaderClickHandle(name, headerCheckbox.Checked);
					}
					
					DelegateHandleHeaderCheckbox headerCheckboxHandler = ci.HeaderCheckboxHandler;
					if(headerCheckboxHandler != null) 
					{
						headerCheckboxHandler(headerCheckbox.Checked);
					}
				}
			}
		}

		/// <summary>
		/// Splits the usable width by each column's percentage, after taking off the scrollbar
		/// width and 1. For example, 500 with a 17 px bar gives 482, and 30% and 70% give 144 and
		/// 337. The last column by index gets the 1 px remainder, so the columns fill 482 exactly.
		/// </summary>
		public void ResizeColumns(bool force)
		{
			if(!force && m_resizeHandled)
				return;

			int columnsWidth = this.Width;
			if(VerticalScrollBar.Visible)
			{
				columnsWidth = columnsWidth - VerticalScrollBar.Width - 1;
			}	
			
			DataGridViewColumn last = null;
			int currentWidth = 0;
			int suggestWidth;
			PreciseTableColumnInfo ci;

			foreach(DataGridViewColumn column in Columns) 
			{
				ci = GetColumnInfo(column.Name);
				suggestWidth = columnsWidth * ci.WidthPercent / 100;
				currentWidth += suggestWidth;

				last = Columns[column.Index];
				// A hidden column has 0 percent: a width below the column's minimum is refused.
				last.Width = Math.Max(suggestWidth, last.MinimumWidth);
			}
			if(last != null) 
			{
				if(currentWidth < columnsWidth)
				{
					last.Width += columnsWidth - currentWidth;
				}
			}
			m_resizeHandled = true;
		}

		/// <summary>
		/// Looks for any "row" element anywhere in the document; a rowset with no row elements
		/// counts as empty.
		/// </summary>
		public static bool IsEmpty(XmlDocument Response) {
			XmlNode rows = Response.SelectSingleNode("//row");
			if(rows == null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Finds the first element named parameterName anywhere in the response. Its "selected" and
		/// "detected" rows are gathered into a new rowset, each tagged with an element named
		/// selectedColumnName that marks which group it came from, and the result is then filled.
		/// </summary>
		public void FillByParameter(XmlDocument Response, string parameterName, DelegateShowRow ShowRowHandler, string selectedColumnName)
		{
			XmlNode nodeData = Response.SelectSingleNode("//" + parameterName);
			if(nodeData == null)
			{
				return;
			}

			XmlNode Container = Response.CreateElement("root");
			XmlNode rowSet    = Response.CreateElement("rowset");
			Container.AppendChild(rowSet);

			CreateJoinedXml(Response, rowSet, nodeData, "selected", true , selectedColumnName);
			CreateJoinedXml(Response, rowSet, nodeData, "detected", false, selectedColumnName);

			Fill(Container, ShowRowHandler);
		}

		/// <summary>
		/// AppendChild moves each row out of its place in the response, so the response is changed.
		/// selectedColumnName must be a valid XML element name for CreateElement.
		/// </summary>
		private void CreateJoinedXml(XmlDocument Response, XmlNode rowset, XmlNode container, string rootNode, bool selected, string selectedColumnName)
		{
			XmlNode root = container.SelectSingleNode(rootNode);
			if(root == null)
			{
				return;
			}

			root = root.SelectSingleNode("rowset");
			if(root == null) 
			{
				return;
			}

			foreach(XmlNode row in root.SelectNodes("row"))
			{
				XmlNode col = Response.CreateElement(selectedColumnName);
				col.InnerText = clsUtils.lower(Convert.ToString(selected)); 
				row.AppendChild(col);
				rowset.AppendChild(row);
			}
		}

		public void Fill(XmlNode Response)
		{
			Fill(Response, null);
		}

		/// <summary>
		/// Rows are appended to any already present, and ClearRows empties the table. The selection
		/// is cleared at the end, so no row starts selected.
		/// </summary>
		public void Fill(XmlNode Response, DelegateShowRow ShowRowHandler) 
		{
			FillRowsFromResponse(Response, ShowRowHandler);
			UpdateByExistingRows();
			ClearSelection();
		}

		private void UpdateByExistingRows()
		{
			UpdateRowsByFilters(); // since sort uses ZebraColor, filter must be before than sort
			ResizeColumns(false);
			RefreshSorting();
			this.Refresh();
			FixHeader();
			SetScrollSize();
		}

		/// <summary>
		/// Clears the selection before the update, so no selection refers to the removed row while
		/// filters and sorting run again.
		/// </summary>
		public void RemoveRow(DataGridViewRow row)
		{
			Rows.Remove(row);
			ClearSelection();
			UpdateByExistingRows();
		}

		/// <summary>
		/// DisableResizing keeps the user from dragging the header away from ROW_HEIGHT.
		/// </summary>
		private void FixHeader()
		{
			base.ColumnHeadersHeight = ROW_HEIGHT;
			ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
		}

        /// <summary>
        /// Reads the first rowset at or below Response. Each "row" child becomes one grid row, with
        /// every column filled from the child element named after its original column name.
        /// </summary>
        private void FillRowsFromResponse(XmlNode Response, DelegateShowRow ShowRowHandler) 
        {
            XmlNode xmlRows = Response.SelectSingleNode(".//rowset");

            if (xmlRows == null)
            {
                return; // empty table
            }
			
            int y = 0;
            foreach(XmlNode xmlRow in xmlRows.SelectNodes("row"))
            {
            	if(ShowRowHandler != null && !ShowRowHandler.Invoke(xmlRow))
            		continue;

            	object[] row = new object[this.ColumnCount];
               	foreach(DataGridViewColumn column in Columns)
               	{
               		FillCell(row, xmlRow, column);
               	}
				AddRowValues(row);
				y++;
            }
        }

        /// <summary>
        /// Keys are original column names, and values must be strings or missing. Each call
        /// filters, sorts and stripes the whole table again.
        /// </summary>
        public void AddRow(Hashtable data)
        {
        	object[] row = new object[this.ColumnCount];
           	foreach(DataGridViewColumn column in Columns)
           	{
           		FillCell(row, data, column);
           	}
			AddRowValues(row);
			UpdateByExistingRows();
        }

        /// <summary>
        /// Adds a row made with its values: Mono's Rows.Add(values) raises SelectionChanged before
        /// the values are in the cells, which handlers then read as empty.
        /// </summary>
        private void AddRowValues(object[] values)
        {
            // CreateCells builds one cell per grid column and fills them in column-index order, so
            // values must follow that order.
            DataGridViewRow row = new DataGridViewRow();
            row.CreateCells(this, values);
            this.Rows.Add(row);
        }

		/// <summary>
		/// Stripes only visible real rows in their current order, starting with COLOR_ODD, so it
		/// must run after filtering and sorting to match what is displayed.
		/// </summary>
		private void ZebraColor()
		{
			SuspendLayout();
			bool color1 = true;
			foreach(DataGridViewRow row in Rows) 
			{
				if(row is DataGridViewRowFishEye)
					continue;

				if(!row.Visible)
					continue;

				if(color1)
				{
					row.DefaultCellStyle.BackColor = COLOR_ODD;
				} 
				else
				{
					row.DefaultCellStyle.BackColor = COLOR_EVEN;
				}
				color1 = !color1;
			}
			ResumeLayout();
		}

		/// <summary>
		/// A row is disabled when its value in the column's disabled-indication column, passed
		/// through clsUtils.lower, equals "true". A column without such a column is never disabled.
		/// </summary>
		private bool IsDisabled(int RowIndex, string ShownColumn)
		{
			PreciseTableColumnInfo ci = GetColumnInfo(ShownColumn);
			if(ci.DisabledIndicationColumnName == null)
				return false;

			string isDisabled = GetCellValue(RowIndex, ci.DisabledIndicationColumnName);
			if(clsUtils.lower(isDisabled).Equals("true"))
				return true;

			return false;
		}

		/// <summary>
		/// Every lookup of a name not declared through SetColumn throws, and the message includes
		/// the table's debug name.
		/// </summary>
		private PreciseTableColumnInfo GetColumnInfo(string name)
		{
			PreciseTableColumnInfo ci = (PreciseTableColumnInfo)m_columnsInfo[name];
			if(ci == null)
			{
				throw new Exception("column " + name + " does not exist in table " + m_tableDebugName);
			}
			return ci;
		}

		/// <summary>
		/// A datetime column is sorted through its hidden raw column, while the sort glyph goes on
		/// the shown column. When the column to sort is missing, the method returns before
		/// striping. Otherwise striping always runs afterwards, because the sort changes the row
		/// order.
		/// </summary>
		private void RefreshSorting() 
		{
			if(m_sortColumn != null) {
				string columnToSort = m_sortColumn;
				if(IsDateTimeShownColumn(m_sortColumn))
				{
					columnToSort = m_sortColumn + DATETIME_HIDDEN_SUFFIX;
				}
				DataGridViewColumn column = Columns[columnToSort];
				if(column == null)
				{
					return;
				}
				PreciseTableColumnInfo ci = GetColumnInfo(column.Name);

				Sort(new PreciseTableCompare(column.Index, m_sortOrder, ci.IsNumeric));
				DataGridViewColumn md = Columns[m_sortColumn];
				if(m_sortOrder.Equals(ListSortDirection.Ascending))
				{
					md.HeaderCell.SortGlyphDirection = System.Windows.Forms.SortOrder.Ascending;
				} 
				else 
				{
					md.HeaderCell.SortGlyphDirection = System.Windows.Forms.SortOrder.Descending;
				}
			}
			ZebraColor();
		}

		/// <summary>
		/// Fisheye rows are removed first because sorting moves rows. Clicking A gives A ascending,
		/// clicking A again gives A descending, and clicking B clears A's glyph and gives B
		/// ascending.
		/// </summary>
		public void HandleSort(string ColumnName) 
		{
			ClearFishEye();
			if(m_sortColumn == null)
			{
				m_sortColumn = ColumnName;
				m_sortOrder = ListSortDirection.Ascending;
			} 
			else
			{
				if(m_sortColumn.Equals(ColumnName))
				{
					if(m_sortOrder.Equals(ListSortDirection.Ascending))
					{
						m_sortOrder = ListSortDirection.Descending;
					} 
					else
					{
						m_sortOrder = ListSortDirection.Ascending;
					}
				} 
				else
				{
					DataGridViewColumn lastColumn = Columns[m_sortColumn];
					lastColumn.HeaderCell.SortGlyphDirection = System.Windows.Forms.SortOrder.None;
					m_sortColumn = ColumnName;
					m_sortOrder = ListSortDirection.Ascending;
				}
			}
			RefreshSorting();
			if(m_fisheyeRow != null)
			{
				m_fisheyeRow.Update();
			}
		}

		/// <summary>
		/// Strips a helper suffix: "when_datetime_original" becomes "when", and names without a
		/// suffix are returned unchanged.
		/// </summary>
		public string GetOriginalColumnName(string ColumnName)
		{
			if(ColumnName.EndsWith(ICON_ORIGINAL_SUFFIX))
			{
				ColumnName = ColumnName.Substring(0, ColumnName.IndexOf(ICON_ORIGINAL_SUFFIX));
			}
			if(ColumnName.EndsWith(DATETIME_HIDDEN_SUFFIX))
			{
				ColumnName = ColumnName.Substring(0, ColumnName.IndexOf(DATETIME_HIDDEN_SUFFIX));
			}
			return ColumnName;
		}

		/// <summary>
		/// A shown datetime column is skipped here, because filling its hidden column writes the
		/// formatted text into it. The key is used as an XPath child name, and a missing element
		/// gives an empty string.
		/// </summary>
		private void FillCell(object[] tableRow, XmlNode rowXml, DataGridViewColumn column)
		{
			if(IsDateTimeShownColumn(column.Name)) 
				return;
			string key = GetOriginalColumnName(column.Name);
			string value = "";
			XmlNode node = rowXml.SelectSingleNode(key);
			if(node != null) 
			{
				value = node.InnerText;
			}
			FillCell(tableRow, value, column);
		}

		/// <summary>
		/// The shown datetime column is skipped here as well. The cast requires string values, and
		/// a missing key gives null, which the shared overload turns into an empty string.
		/// </summary>
		private void FillCell(object[] tableRow, Hashtable data, DataGridViewColumn column)
		{
			if(IsDateTimeShownColumn(column.Name)) 
				return;
			string key = GetOriginalColumnName(column.Name);
			string value = (string)data[key];
			FillCell(tableRow, value, column);
		}

		/// <summary>
		/// Null becomes empty, and empty takes the column default. An icon column stores
		/// ImageManager.GetImage of its prefix plus the value. A hidden datetime column stores the
		/// raw value and also writes the formatted text into the shown column's slot. Every other
		/// column stores the string as it is.
		/// </summary>
		private void FillCell(object[] tableRow, string value, DataGridViewColumn column)
		{
			PreciseTableColumnInfo ci = GetColumnInfo(column.Name);

			if(value == null)
			{
				value = "";
			}
			if(value == "")
			{
				string defaultValue = ci.DefaultValue;
				if(defaultValue != null) 
				{
					value = defaultValue;
				}
			}
            if(IsImageColumn(column.Name)) 
            {
            	tableRow[column.Index] = ImageManager.GetImage(ci.ImagePrefix + value); 
            } else if(IsDateTimeHiddenColumn(column.Name)) 
            {
            	tableRow[column.Index] = value;
            	string shownColumn = GetOriginalColumnName(column.Name);
				int shownColumnIndex = IndexOf(shownColumn);
				tableRow[shownColumnIndex] = GetFormatedDateTime(value);
            }
            else
            {
            	tableRow[column.Index] = value;
            }
		}

		/// <summary>
		/// Copies the cell values in cell order, which is the layout Rows.Add expects on the
		/// receiving table.
		/// </summary>
		private object[] GetRowData(DataGridViewRow row)
		{
			object[] tableRow = new object[row.Cells.Count];
			int i = 0;
			foreach(DataGridViewCell cell in row.Cells)
			{
				tableRow[i++] = cell.Value;
			} 
			return tableRow;
		}
		
		/// <summary>
		/// Selected rows are copied into an array first, because removing rows changes SelectedRows
		/// during enumeration. Values are added by position, so both tables need the same column
		/// layout, and the moved values skip FillCell defaults.
		/// </summary>
		public void MoveRows(PreciseTable to)
		{
			DataGridViewRow[] tableRows = new DataGridViewRow[SelectedRows.Count];

			int i = 0;
			foreach(object o in SelectedRows)
			{
				DataGridViewRow row = (DataGridViewRow)o;
				tableRows[i++] = row;
			}
			foreach(DataGridViewRow row in tableRows)
			{
				object[] tableRow = this.GetRowData(row);
				Rows.Remove(row);
				to.Rows.Add(tableRow);
			}

			UpdateByExistingRows();
			to.UpdateByExistingRows();
		}

		private string GetFormatedDateTime(string value)
		{
			if(value == "")
				return "";
			double millis = Convert.ToDouble(value);
			DateTime date = BASE_TIME.AddMilliseconds(millis); 
			string result = date.ToString("MMM dd,yyyy HH:mm");
			return result;
		}

		/// <summary>
		/// Searches the columns by exact name and throws when none matches, so callers never get
		/// -1.
		/// </summary>
		public int IndexOf(string columnName)
		{
			foreach(DataGridViewColumn column in Columns)
			{
				if(column.Name.Equals(columnName))
				{
					return column.Index;
				}
			}
			throw new Exception("column not found " + columnName);
		}

		/// <summary>
		/// With GetOriginalCell set, an icon column is redirected to its hidden raw column. Any
		/// failure to reach the cell is rethrown with the row, column and row count added to the
		/// message.
		/// </summary>
		public DataGridViewCell GetCell(int RowNumber, string ColumnName, bool GetOriginalCell) 
		{
			if(GetOriginalCell)
			{
				if(IsImageColumn(ColumnName))
				{
					ColumnName += ICON_ORIGINAL_SUFFIX;
				}
			} 

			try
			{
				DataGridViewCell gridCell = Rows[RowNumber].Cells[ColumnName];
				return gridCell;
			}
			catch(Exception exc)
			{
				Exception newExc = new Exception("Error getting cell row(" + RowNumber + ") column(" + ColumnName + ") Rows amount(" + Rows.Count + ")", exc);
				throw newExc;
			}
		}
		
        /// <summary>
        /// The cast requires a string value, and null stays null. Icon columns avoid an image value
        /// because GetCell redirects them to their raw column.
        /// </summary>
        public string GetCellValue(int RowNumber, string ColumnName) 
        {
			DataGridViewCell gridCell = GetCell(RowNumber, ColumnName, true);
			string value = (string)gridCell.Value;
			return value;
        }

        /// <summary>
        /// True only when the value, passed through clsUtils.lower, equals "true".
        /// </summary>
        public bool GetCellValueCheckBox(int RowNumber, string ColumnName) 
        {
			string value = GetCellValue(RowNumber, ColumnName);
			if(clsUtils.lower(value).Equals("true"))
		   {
			   return true;
		   }
		   return false;
        }

        /// <summary>
        /// Follows the same path as a content click, automatic toggle included, but skips the
        /// header-row and fisheye-row checks.
        /// </summary>
        public void SimulateClick(int RowIndex, string ColumnName) 
        {
        	HandleCellClickForCheckbox(ColumnName, RowIndex);
        }
		
        private bool IsImageColumn(string ColumnName) 
        {
			PreciseTableColumnInfo ci = GetColumnInfo(ColumnName);
			if(ci.ImagePrefix == null)
			{
				return false;
			}
			return true;
        }
        
        /// <summary>
        /// Identifies shown datetime columns by their declared type; hidden ones are recognized
        /// only by their name suffix.
        /// </summary>
        private bool IsDateTimeShownColumn(string ColumnName)
        {
        	PreciseTableColumnInfo ci = GetColumnInfo(ColumnName);
        	if(ci.ColumnType == ColumnType.DATETIME)
        		return true;

        	return false;
        }

        private bool IsDateTimeHiddenColumn(string ColumnName)
        {
        	if(ColumnName.EndsWith(DATETIME_HIDDEN_SUFFIX))
        		return true;

        	return false;
        }
        

        /// <summary>
        /// Builds the distinct values for a column's filter list. Rows hidden by other columns'
        /// filters are left out, but this column's own filter is ignored. The pattern is wrapped in
        /// %, and complex values are split on commas. Slot 0 starts empty so it sorts first, then
        /// receives the all-values text: "b" and "a" give [all, "a", "b"].
        /// </summary>
        public string[] GetFilterValues(string ColumnName, string FilterValue) 
        {
            FilterValue = UpdatePatternWildCard(FilterValue);
        	int index = IndexOf(ColumnName);
			Hashtable table = new Hashtable();
			foreach(DataGridViewRow row in Rows)
			{
				if(row is DataGridViewRowFishEye)
					continue;

				if(FilterRow(row, ColumnName))
					continue;

				string value = (string)row.Cells[index].Value;
				if(IsPatternMatch(FilterValue, value))
				{
					PreciseTableColumnInfo ci = GetColumnInfo(ColumnName);
					if(!ci.IsComplex)
					{
						table[value] = "";
					} 
					else
					{
						string[] values = value.Split(',');
						foreach(string value2 in values)
						{
							table[value2] = "";
						}
					}
				}
			}
			string[] values2 = new string[table.Count + 1];
			values2[0] = "";
			int i = 1;
			foreach(string value in table.Keys)
			{
				values2[i] = value;
				i++;
			}
			Array.Sort(values2);
			values2[0] = this.m_allResource;
			return values2;
        }

        public string GetAllResource()
        {
        	return m_allResource;
        }

        /// <summary>
        /// Null matches everything as "%"; otherwise % is added where missing, so "ab" and "%ab"
        /// both become "%ab%".
        /// </summary>
        private string UpdatePatternWildCard(string Pattern) 
        {
        	if(Pattern == null) 
        	{
        		return "%";
        	}
        	if(!Pattern.StartsWith("%")) 
        	{
        		Pattern = "%" + Pattern;
        	}
        	if(!Pattern.EndsWith("%")) 
        	{
        		Pattern += "%";
        	}
        	return Pattern;
        }

        /// <summary>
        /// Null removes the column's filter. Any other value is stored, with complex columns
        /// wrapped in %, and every row's visibility is recomputed before the selection is cleared.
        /// </summary>
        public void Filter(string ColumnName, string Value)
        {
        	if(Value == null)
        	{
        		m_filters.Remove(ColumnName);
        	} 
        	else
        	{	
				Value = getValueForFilter(ColumnName, Value);
				m_filters[ColumnName] = Value;
        	}
			UpdateRowsByFilters();
			ClearSelection();
        }

        /// <summary>
        /// Wrapping in % lets "x" match a complex value such as "a,x,b".
        /// </summary>
        private string getValueForFilter(string ColumnName, string Value)
        {
        	PreciseTableColumnInfo ci = GetColumnInfo(ColumnName);
			if(!ci.IsComplex)
				return Value;
			return "%" + Value + "%";
		}

        /// <summary>
        /// Recomputes visibility for every real row; fisheye rows keep their visibility and are
        /// updated afterwards.
        /// </summary>
        private void UpdateRowsByFilters()
        {
        	SuspendLayout();
			foreach(DataGridViewRow row in Rows)
			{
				if(row is DataGridViewRowFishEye)
					continue;

				if(FilterRow(row, null))
				{
					row.Visible = false;
				}
				else
				{
					row.Visible = true;
				}
			}
			if(m_fisheyeRow != null) 
			{
				m_fisheyeRow.Update();
			}
			ResumeLayout();
        }

        /// <summary>
        /// Returns true when the row should be hidden, meaning at least one filter, other than the
        /// ignored column's, rejects its cell. Every filtered column must exist in the grid.
        /// </summary>
        private bool FilterRow(DataGridViewRow Row, string IgnoreColumnName)
        {

			foreach(string columnName in m_filters.Keys)
			{
				if(IgnoreColumnName != null && IgnoreColumnName.Equals(columnName))
					continue;

        		string FilterValue = (string)m_filters[columnName];
				string RowValue = (string)Row.Cells[columnName].Value;
				if(FilterCell(FilterValue, RowValue))
					return true;	
			}
			return false;
        }

        /// <summary>
        /// A row is kept on an exact match or a pattern match: filter "abc" keeps "abc" by
        /// equality, and "%b%" keeps "abc" through Like.
        /// </summary>
        private bool FilterCell(string FilterValue, string RowValue)
        {
        	if(FilterValue.Equals(RowValue))
        		return false;
        	if(IsPatternMatch(FilterValue, RowValue))
				return false;

			return true;
        }

        /// <summary>
        /// A new Like matcher is built from the pattern on every call.
        /// </summary>
        private bool IsPatternMatch(string Pattern, string Value)
        {
        	if(new Like(Pattern, '\\', false).compare(Value))
			{
				return true;
			}
			return false;
        }

		public Form GetOwner() 
		{
			return m_owner;
		}
		
		/// <summary>
		/// Produces one text line per row, with its kind, visibility and height, for debugging
		/// layout.
		/// </summary>
		public string GetRowsAndHeights() {
			string response = "";
			foreach(DataGridViewRow row in Rows) 
			{
				if(row is DataGridViewRowFishEye) {
					response += "fisheye";
				} else {
					response += "row    ";					
				}
				response += " visible:" + row.Visible + " height:" + row.Height + "\n";
			}
			return response;
		}

		/// <summary>
		/// Returns null unless exactly one row is selected; icon columns give their raw string
		/// through GetCellValue.
		/// </summary>
		public string GetSelectedRowColumn(string columnName) {
			if(SelectedRows.Count != 1) {
				return null;
			}
			DataGridViewRow row = SelectedRows[0];
			return GetCellValue(row.Index, columnName);
		}

		/// <summary>
		/// Convert.ToBoolean turns null into false, parses "true" and "false" in any letter case,
		/// and throws FormatException for any other text.
		/// </summary>
		public bool GetSelectedRowColumnAsBool(string columnName) {
			string value = GetSelectedRowColumn(columnName);
			return Convert.ToBoolean(value);
		}

		public void PrintDebug(string message)
		{
			if(!Debug)
				return;
			System.Console.Out.WriteLine("PreciseTableDebug: " + message);
		}
    }

}

/*
 * A DevExpress grid view that keeps its own DataTable and binds it as the grid's data source.
 * SetColumns adds the given columns to the table and keeps them. Rows are added through RowBuilder
 * or Rows. Bind then points the GridControl at the table and copies each kept column's width and
 * editability onto the grid column at the same index. So SetColumns must run before Bind, and the
 * column order must match. ClearRows unbinds the grid and empties the table. Copy and Move append
 * the first selected row's values to another view's table.
 */
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Data;

namespace APMControls
{
	public class GridView : DevExpress.XtraGrid.Views.Grid.GridView
	{
		public DataTable DataTable;
		public string SetupName;
		/// <summary>
		/// Holds the columns from SetColumns; it stays null until then, and _SetColumnsExtra pairs
		/// entry i with grid column i.
		/// </summary>
		private Column[] m_arrColumns;

		protected override string ViewName
		{
			get { return "APMGridView"; }
		}

		public GridView()
			: this(null)
		{
			DataTable = new DataTable();
			this._SetDefaults();
		}

		public GridView(GridControl grid)
			: base(grid)
		{
			DataTable = new DataTable();
			this._SetDefaults();
		}

		private void _SetDefaults()
		{
			this.Appearance.FixedLine.Options.UseTextOptions = true;
			this.Appearance.FixedLine.TextOptions.WordWrap = WordWrap.Wrap;
			this.Appearance.HeaderPanel.Options.UseBorderColor = true;
			this.Appearance.HeaderPanel.Options.UseFont = true;
			this.Appearance.HeaderPanel.Options.UseTextOptions = true;
			this.OptionsCustomization.AllowColumnMoving = false;
			this.OptionsCustomization.AllowFilter = false;
			this.OptionsCustomization.AllowGroup = false;
			this.OptionsSelection.UseIndicatorForSelection = false;
			this.OptionsView.EnableAppearanceEvenRow = true;
			this.OptionsView.EnableAppearanceOddRow = true;
			this.OptionsView.ShowGroupPanel = false;
		}

		public void AllowEditForCheckBoxColumns(bool AllowEdit)
		{
			for (int i = 0; i < this.Columns.Count; ++i)
			{
				DevExpress.XtraGrid.Columns.GridColumn column = this.Columns[i];
				// Matches the column type by its full type name, so only bool columns change.
				if (column.ColumnType.ToString().Equals("System.Boolean"))
				{
					column.OptionsColumn.AllowEdit = AllowEdit;
					column.OptionsColumn.AllowFocus = AllowEdit;
				}
			}
		}

		public void AllowEditForAllColumns(bool AllowEdit)
		{
			for (int i = 0; i < this.Columns.Count; ++i)
			{
				DevExpress.XtraGrid.Columns.GridColumn column = this.Columns[i];

				column.OptionsColumn.AllowEdit = AllowEdit;
				column.OptionsColumn.AllowFocus = AllowEdit;
			}
		}

		public void CopySelectedRowToView(GridView viewTarget)
		{
			// Only the first selected row is copied, even when several are selected.
			int rowHandle = this.GetSelectedRows()[0];
			DataRowView view = (DataRowView)this.GetRow(rowHandle);

			// ItemArray passes the values by position, so the target table's columns must match
			// this table's order and types.
			viewTarget.DataTable.Rows.Add(view.Row.ItemArray);
		}

		public void MoveSelectedRowToView(GridView viewTarget)
		{
			this.CopySelectedRowToView(viewTarget);

			// The copy runs before the delete, while the selection still points at the copied row.
			this.DeleteSelectedRows();
		}

		public RowBuilder RowBuilder
		{
			get
			{
				return this.DataTable.RowBuilder;
			}
		}

		public void SetColumns(params Column[] arrColumns)
		{
			// Add columns to DataTable
			for (int i = 0; i < arrColumns.Length; ++i)
				this.DataTable.Columns.Add(arrColumns[i]);

			m_arrColumns = arrColumns;
		}

		public DataColumnCollection DataTableColumns
		{
			get
			{
				return this.DataTable.Columns;
			}
		}

		public DataRowCollection Rows
		{
			get
			{
				return this.DataTable.Rows;
			}
		}

		public void ClearRows()
		{
			// Detaches the data source and removes the rows from DataTable, so the next Bind
			// shows only rows added afterwards.
			UnBind();
			this.DataTable.Rows.Clear();
		}

		public void UnBind()
		{
			this.GridControl.DataSource = null;
		}

		public void Bind()
		{
			this.GridControl.DataSource = this.DataTable;
			// Runs after DataSource is set, so it works on the grid columns the view holds once
			// bound.
			this._SetColumnsExtra();
		}

		private void _SetColumnsExtra()
		{
			for (int i = 0; i < m_arrColumns.Length; ++i)
			{
				Column column = m_arrColumns[i];
				// Assumes the view's columns are in the same order as the kept Column array.
				DevExpress.XtraGrid.Columns.GridColumn view_column = this.Columns[i];

				view_column.Width = column.Width;
				view_column.OptionsColumn.AllowEdit = column.IsEditable;
				view_column.OptionsColumn.AllowFocus = column.IsEditable;
			}
		}

		/// <summary>
		/// Fills the view with sample data: three columns and ten rows. Random is seeded with 0, so
		/// every run produces the same values.
		/// </summary>
		public void _Fill()
		{
			Column[] arrColumns = new Column[]{
				new Column("Col1", "Text1 This is a header column", typeof(bool), 20), 
				new Column("Col2", "Text2", typeof(string), 60), 
				new Column("Col3", "Text3", typeof(string), 20)
			};

			this.SetColumns(arrColumns);

			RowBuilder builder = this.RowBuilder;
			System.Random random = new System.Random(0);

			for (int i = 0; i < 10; ++i)
			{
				// Pushes one value per column, in column order, before Insert.
				builder.Push(true);
				builder.Push(Math.Round((double)random.Next()));
				builder.Push(Math.Round((double)random.Next()));
				builder.Insert();
			}

			this.Bind();
		}
	}
}

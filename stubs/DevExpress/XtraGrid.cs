// Stand-in for DevExpress.XtraGrid (GridControl, views, columns, registrators, view infos) and DevExpress.Data:
// only the members part 036 calls. The grid is a WinForms DataGridView; a view hands its columns, rows and
// options on to the DataGridView of the GridControl it belongs to.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.Data
{
    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs() : this(CollectionChangeAction.Refresh, -1) { }

        public SelectionChangedEventArgs(CollectionChangeAction action, int controllerRow)
        {
            Action = action;
            ControllerRow = controllerRow;
        }

        public CollectionChangeAction Action { get; private set; }
        public int ControllerRow { get; private set; }
    }
}

namespace DevExpress.XtraGrid
{
    public class ViewRepositoryCollection : List<BaseView>
    {
    }

    public class GridControlNavigator
    {
        public string Name { get; set; }
    }

    /// <summary>A DataGridView showing the data source through its main view.</summary>
    public class GridControl : DataGridView
    {
        private readonly InfoCollection availableViews = new InfoCollection();
        private BaseView mainView;

        /// <summary>
        /// Unlike DevExpress, whose GridControl is its own control that draws its views, this
        /// GridControl is a WinForms DataGridView, and its constructor turns off adding and
        /// deleting rows by the user and selects whole rows.
        /// </summary>
        public GridControl()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            ViewCollection = new ViewRepositoryCollection();
            EmbeddedNavigator = new GridControlNavigator();
            RegisterAvailableViewsCore(availableViews);
        }

        public ViewRepositoryCollection ViewCollection { get; private set; }
        public GridControlNavigator EmbeddedNavigator { get; private set; }

        public BaseView MainView
        {
            get
            {
                if (mainView == null)
                    MainView = CreateDefaultView();
                return mainView;
            }
            set
            {
                mainView = value;
                if (value == null)
                    return;
                if (value.GridControl != this)
                    value.GridControl = this;
                if (!ViewCollection.Contains(value))
                    ViewCollection.Add(value);
                ApplyViewInfo(value);
            }
        }

        protected virtual BaseView CreateDefaultView()
        {
            return CreateView("GridView");
        }

        protected virtual void RegisterAvailableViewsCore(InfoCollection collection)
        {
            collection.Add(new GridInfoRegistrator());
        }

        /// <summary>Creates a view of this grid through the registrator registered under the name.</summary>
        public BaseView CreateView(string name)
        {
            BaseInfoRegistrator registrator = availableViews[name];
            if (registrator == null)
                throw new ArgumentException("No view registered under the name " + name);
            return registrator.CreateView(this);
        }

        /// <summary>Sets the row height that the view's info computes.</summary>
        private void ApplyViewInfo(BaseView view)
        {
            BaseInfoRegistrator registrator = availableViews[view.ViewNameOf()];
            GridViewInfo info = registrator == null ? null : registrator.CreateViewInfo(view) as GridViewInfo;
            if (info != null)
                RowTemplate.Height = info.CalcRowHeight(null, 0, 0, 0, false, null);
        }
    }
}

namespace DevExpress.XtraGrid.Registrator
{
    public abstract class BaseInfoRegistrator
    {
        public abstract string ViewName { get; }
        public abstract BaseView CreateView(GridControl grid);
        public abstract BaseViewInfo CreateViewInfo(BaseView view);
    }

    public class GridInfoRegistrator : BaseInfoRegistrator
    {
        public override string ViewName { get { return "GridView"; } }
        public override BaseView CreateView(GridControl grid) { return new GridView(grid); }
        public override BaseViewInfo CreateViewInfo(BaseView view) { return new GridViewInfo(view as GridView); }
    }

    /// <summary>The registrators of a grid; a later registration of a name replaces an earlier one.</summary>
    public class InfoCollection : List<BaseInfoRegistrator>
    {
        public BaseInfoRegistrator this[string viewName]
        {
            get
            {
                for (int i = Count - 1; i >= 0; i--)
                    if (this[i].ViewName == viewName)
                        return this[i];
                return null;
            }
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public abstract class BaseView : Component, ISupportInitialize
    {
        private GridControl gridControl;

        protected BaseView() { }

        protected BaseView(GridControl grid)
        {
            GridControl = grid;
        }

        public string Name { get; set; }

        protected virtual string ViewName { get { return "BaseView"; } }

        internal string ViewNameOf() { return ViewName; }

        public GridControl GridControl
        {
            get { return gridControl; }
            set
            {
                gridControl = value;
                if (value != null)
                    OnGridControlChanged();
            }
        }

        protected virtual void OnGridControlChanged() { }

        /// <summary>
        /// BeginInit does nothing in this stub, and EndInit only hands the options on again,
        /// whereas DevExpress views hold back layout updates between the two calls.
        /// </summary>
        public void BeginInit() { }

        public void EndInit()
        {
            if (gridControl != null)
                OnGridControlChanged();
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base.ViewInfo
{
    public class BaseViewInfo
    {
        public BaseViewInfo(BaseView view)
        {
            View = view;
        }

        public BaseView View { get; private set; }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        private readonly DataGridViewColumn column;

        public OptionsColumn(DataGridViewColumn column) { this.column = column; }

        public bool AllowEdit
        {
            get { return !column.ReadOnly; }
            set { column.ReadOnly = !value; }
        }

        /// <summary>
        /// AllowFocus is only stored and never reaches the DataGridView; in DevExpress a column
        /// that disallows focus cannot take the focused cell.
        /// </summary>
        public bool AllowFocus { get; set; } = true;
    }

    /// <summary>A column of the grid, over the DataGridView column at the same position.</summary>
    public class GridColumn
    {
        private readonly DataGridViewColumn column;

        public GridColumn(DataGridViewColumn column)
        {
            this.column = column;
            OptionsColumn = new OptionsColumn(column);
        }

        public OptionsColumn OptionsColumn { get; private set; }

        public int Width
        {
            get { return column.Width; }
            set { column.Width = value; }
        }

        public Type ColumnType
        {
            get { return column.ValueType ?? typeof(object); }
        }
    }

    public class GridColumnCollection
    {
        private readonly GridView view;

        public GridColumnCollection(GridView view) { this.view = view; }

        public int Count
        {
            get { return view.GridControl == null ? 0 : view.GridControl.Columns.Count; }
        }

        public GridColumn this[int index]
        {
            // Each read wraps the DataGridView column in a new GridColumn, so two reads of one
            // index give different objects, unlike DevExpress, whose collection holds its column
            // objects.
            get { return new GridColumn(view.GridControl.Columns[index]); }
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridViewAppearances
    {
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
        public AppearanceObject FixedLine { get; } = new AppearanceObject();
    }

    public class GridOptionsCustomization
    {
        public bool AllowColumnMoving { get; set; } = true;
        /// <summary>
        /// AllowFilter and AllowGroup are only stored here; DevExpress uses them to enable
        /// filtering and grouping by the user.
        /// </summary>
        public bool AllowFilter { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool AllowSort { get; set; } = true;
    }

    public class GridOptionsView
    {
        /// <summary>
        /// There is no group panel in this stub, so ShowGroupPanel has no effect; DevExpress shows
        /// the group panel above the column headers when it is true.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;
        public bool EnableAppearanceEvenRow { get; set; }
        public bool EnableAppearanceOddRow { get; set; }
    }

    public class GridOptionsSelection
    {
        public bool UseIndicatorForSelection { get; set; } = true;
    }

    /// <summary>A table view: its columns and rows are those of the grid's DataGridView.</summary>
    public class GridView : BaseView
    {
        public GridView() : this(null) { }

        public GridView(GridControl grid)
        {
            Appearance = new GridViewAppearances();
            OptionsCustomization = new GridOptionsCustomization();
            OptionsView = new GridOptionsView();
            OptionsSelection = new GridOptionsSelection();
            Columns = new GridColumnCollection(this);
            GridControl = grid;
        }

        protected override string ViewName { get { return "GridView"; } }

        public GridViewAppearances Appearance { get; private set; }
        public GridOptionsCustomization OptionsCustomization { get; private set; }
        public GridOptionsView OptionsView { get; private set; }
        public GridOptionsSelection OptionsSelection { get; private set; }
        public GridColumnCollection Columns { get; private set; }

        /// <summary>Hands the customization and view options on to the DataGridView.</summary>
        protected override void OnGridControlChanged()
        {
            if (OptionsCustomization == null)
                return;
            GridControl grid = GridControl;
            grid.AllowUserToOrderColumns = OptionsCustomization.AllowColumnMoving;
            grid.RowHeadersVisible = OptionsSelection.UseIndicatorForSelection;
            // Either row option colours the alternating rows a fixed AliceBlue, whereas DevExpress
            // takes even and odd row colours from the view's EvenRow and OddRow appearances.
            if (OptionsView.EnableAppearanceEvenRow || OptionsView.EnableAppearanceOddRow)
                grid.AlternatingRowsDefaultCellStyle.BackColor = Color.AliceBlue;
            foreach (DataGridViewColumn column in grid.Columns)
                column.SortMode = OptionsCustomization.AllowSort ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
        }

        /// <summary>The indexes of the selected rows (the current row when none is selected).</summary>
        public int[] GetSelectedRows()
        {
            if (GridControl == null)
                return new int[0];
            List<int> rows = new List<int>();
            foreach (DataGridViewRow row in GridControl.SelectedRows)
                rows.Add(row.Index);
            if (rows.Count == 0 && GridControl.CurrentRow != null)
                rows.Add(GridControl.CurrentRow.Index);
            rows.Sort();
            return rows.ToArray();
        }

        /// <summary>The data item (a DataRowView for a table source) shown in the row.</summary>
        public object GetRow(int rowHandle)
        {
            if (GridControl == null || rowHandle < 0 || rowHandle >= GridControl.Rows.Count)
                return null;
            return GridControl.Rows[rowHandle].DataBoundItem;
        }

        public void DeleteSelectedRows()
        {
            int[] selected = GetSelectedRows();
            for (int i = selected.Length - 1; i >= 0; i--)
            {
                DataRowView item = GetRow(selected[i]) as DataRowView;
                if (item != null)
                    item.Row.Table.Rows.Remove(item.Row);
                else if (!GridControl.Rows[selected[i]].IsNewRow)
                    GridControl.Rows.RemoveAt(selected[i]);
            }
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public class GridColumnsInfo : List<GridColumn>
    {
    }

    public class GridViewInfo : BaseViewInfo
    {
        public GridViewInfo(GridView gridView) : base(gridView) { }

        private Font ViewFont
        {
            get { return View != null && View.GridControl != null ? View.GridControl.Font : Control.DefaultFont; }
        }

        /// <summary>The height of a row: the text height with its padding, at least min.</summary>
        public virtual int CalcRowHeight(Graphics graphics, int rowHandle, int min, int level, bool useCache, GridColumnsInfo columns)
        {
            // Every argument but min is ignored here, for example min 0 and a font height of 13
            // give 17, while DevExpress measures the row's cells.
            return Math.Max(min, ViewFont.Height + 4);
        }

        public virtual int MinRowHeight
        {
            get { return ViewFont.Height + 9; }
        }
    }
}

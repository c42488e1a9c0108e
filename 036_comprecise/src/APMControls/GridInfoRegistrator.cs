/*
 * Registers a grid view under the name "APMGridView": when DevExpress asks for that view name,
 * these overrides return the GridView and GridViewInfo types in scope here.
 */
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Base;
using System.Windows.Forms;

namespace APMControls
{
    public class GridInfoRegistrator : DevExpress.XtraGrid.Registrator.GridInfoRegistrator
    {
        public override string ViewName
        {
            get { return "APMGridView"; }
        }
        /// <summary>
        /// The incoming grid is cast before the view is built, so a grid of another type throws
        /// here.
        /// </summary>
        public override BaseView CreateView(DevExpress.XtraGrid.GridControl grid) { return new GridView((GridControl)grid); }
        public override BaseViewInfo CreateViewInfo(BaseView view) { return new GridViewInfo(view as GridView); }
    }
}

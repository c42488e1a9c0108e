/*
 * Makes the DevExpress grid build the view registered as "APMGridView" as its default view. It
 * also adds a GridInfoRegistrator to the collection of views the control can create, after the
 * base registrations.
 */
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;

namespace APMControls
{
    /// <summary>
    /// Grid control that creates the APMGridView as its default view.
    /// </summary>
    public class GridControl : DevExpress.XtraGrid.GridControl
    {
        protected override BaseView CreateDefaultView()
        {
            // CreateView looks the name up among the registered views, so this depends on
            // RegisterAvailableViewsCore registering one with this name.
            return CreateView("APMGridView");
        }

        protected override void RegisterAvailableViewsCore(InfoCollection collection)
        {
            base.RegisterAvailableViewsCore(collection);
            collection.Add(new GridInfoRegistrator());
        }
    }

}

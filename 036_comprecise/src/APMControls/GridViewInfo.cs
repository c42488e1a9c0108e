/*
 * Computes grid row heights with a minimum 2 pixels below the DevExpress default and ignores the
 * minimum the caller passes in. For example, a base minimum of 20 gives rows a minimum of 18.
 */
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using System.Drawing;

namespace APMControls
{
    public class GridViewInfo : DevExpress.XtraGrid.Views.Grid.ViewInfo.GridViewInfo
    {
        public GridViewInfo(GridView gridView)
            : base(gridView)
        {
        }

        public override int CalcRowHeight(System.Drawing.Graphics graphics, int rowHandle, int min, int level, bool useCache, GridColumnsInfo columns)
        {
            return base.CalcRowHeight(graphics, rowHandle, MinRowHeight, level, useCache, columns); 
        }

        public override int MinRowHeight
        {
            get
            {
                return base.MinRowHeight - 2;
            }
        }
    }
}

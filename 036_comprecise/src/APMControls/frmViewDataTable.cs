/*
 * Extends DataTable with a RowBuilder that collects cell values and adds them to the table's Rows
 * collection as one row. Values given to Push or PushLine build up in a list until Insert adds
 * them as a row. The list is cleared afterwards whether or not the add succeeded, and a failure is
 * shown in a message box instead of being thrown.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;  
using System.Data.OleDb;
using System.Data.OracleClient;
using DevExpress.XtraGrid.Columns;
using DevExpress.Data;

namespace APMControls
{
	public class DataTable : System.Data.DataTable
	{
		private RowBuilder _rb = null;
      
		public DataTable()
		{
			_rb = new RowBuilder(this.Rows);
		}

		public RowBuilder RowBuilder
		{
			get
			{
				return _rb;
			}
		}
	}
    
	public class RowBuilder
	{
		private System.Data.DataRowCollection _colRows = null;
		private System.Collections.ArrayList _al = new System.Collections.ArrayList();

		public RowBuilder(System.Data.DataRowCollection colRows)
		{
			_colRows = colRows;
		}

		public void Push(Object o)
		{
			_al.Add(o);
		}
        public void PushLine(params object[] arrParams)
        {
            for (int i = 0; i < arrParams.Length; i++)
            {
                _al.Add(arrParams[i]);
            }
            // PushLine adds the row at once, so any values pushed earlier with Push become the
            // leading cells of this row.
            Insert();
		}
        public void Insert()
        {
            try
            {
                // Cells are matched to columns by position, so values must be pushed in column
                // order.
                _colRows.Add(_al.ToArray());
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
            }
            finally
            {
                _al.Clear();
            }
        }
	}
}

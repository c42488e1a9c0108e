/*
 * Sorts DataGridView rows by the string in one column and is meant to be used as the IComparer for
 * a row sort. Each comparison casts both arguments to DataGridViewRow and reads the cell at the
 * stored column index as a string. It then compares either the parsed float values or the strings
 * themselves, and negates the result for a descending sort.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Collections;


using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.Data;

namespace com.precise.shared.BaseControls.Table
{
    public class PreciseTableCompare : System.Collections.IComparer
    {
        private int m_columnIndex;
        private System.ComponentModel.ListSortDirection m_direction;
        private bool m_isNumeric;

        public PreciseTableCompare(int columnIndex, System.ComponentModel.ListSortDirection direction, bool isNumeric)
        {
            m_columnIndex = columnIndex;
            m_direction = direction;
            m_isNumeric = isNumeric;
        }

        public int Compare(object objectX, object objectY)
        {
            System.Windows.Forms.DataGridViewRow cellOne = (System.Windows.Forms.DataGridViewRow)objectX;
            System.Windows.Forms.DataGridViewRow cellTwo = (System.Windows.Forms.DataGridViewRow)objectY;

            // Each cell value must be a string or null, because any other type makes the cast
            // throw InvalidCastException.
            string stringOne = (string)cellOne.Cells[m_columnIndex].Value;
            string stringTwo = (string)cellTwo.Cells[m_columnIndex].Value;

            int result;

            if (m_isNumeric)
            {
                // Text that fails to parse, including null, counts as 0, so in numeric mode "abc"
                // and "0" compare as equal.
                float floatOne = SafeParse(stringOne);
                float floatTwo = SafeParse(stringTwo);

                result = floatOne.CompareTo(floatTwo);
            }
            else
            {
                result = string.Compare(stringOne, stringTwo);
            }

            if (m_direction == System.ComponentModel.ListSortDirection.Descending)
            {
                // Negating the result reverses the order: comparing 1.5 with 2.0 gives -1 when
                // ascending and 1 when descending.
                result = -result;
            }

            return result;
        }

        private float SafeParse(string value)
        {
            float result;
            bool success = float.TryParse(value, out result);
            if (success)
            {
                return result;
            }
            return 0;
        }
    }
}

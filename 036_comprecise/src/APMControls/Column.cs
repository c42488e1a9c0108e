/*
 * Extends DataColumn with a public Width and an IsEditable flag that defaults to false, so a
 * column can carry display settings beside its name, caption and type. The constructors set the
 * same base properties and differ only in whether IsEditable and MaxLength are given too.
 */
using System;
using System.Data;

namespace APMControls
{
    public class Column : DataColumn
    {
        public int Width;
        public bool IsEditable = false;

        public Column(string ColumnName, string Caption, Type DataType, int Width)
        {
            this.ColumnName = ColumnName;
            this.Caption = Caption;
            this.DataType = DataType;
            this.Width = Width;
        }

        public Column(string ColumnName, string Caption, Type DataType, int Width, bool IsEditable)
        {
            this.ColumnName = ColumnName;
            this.Caption = Caption;
            this.DataType = DataType;
            this.Width = Width;
            this.IsEditable = IsEditable;
        }
        public Column(string ColumnName, string Caption, Type DataType, int Width, bool IsEditable, int MaxLength)
        {
            this.ColumnName = ColumnName;
            this.Caption = Caption;
            this.DataType = DataType;
            this.Width = Width;
            this.IsEditable = IsEditable;
            this.MaxLength = MaxLength;
        }
    }
}

using System.Windows.Forms;

namespace com.precise.shared.BaseControls
{
	/// <summary>
	/// What PreciseTable keeps about each of its columns, besides the DataGridView column itself.
	/// </summary>
	public class PreciseTableColumnInfo
	{
		public PreciseTable.ColumnType ColumnType;
		public int WidthPercent;
		public bool IsNumeric;
		public bool IsComplex;
		public string DefaultValue;
		public string TooltipColumn;
		public string DisabledIndicationColumnName;
		public string ColorColumnName;
		public string ImagePrefix;
		public bool IsAutoCheckHandling;
		public CheckBox HeaderCheckbox;
		public PreciseTable.DelegateHandleHeaderCheckbox HeaderCheckboxHandler;
		public PreciseTable.DelegateHandleCellClick ClickHandler;
	}
}

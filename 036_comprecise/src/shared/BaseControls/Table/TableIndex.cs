namespace com.precise.shared.BaseControls.Table
{
	/// <summary>
	/// Summary description for TableIndex.
	/// </summary>
	public class TableIndex
	{
		/// <summary>
		/// Zero-based cell position; ToString gives for example "index: (2,3)".
		/// </summary>
		public int Row;
		public int Column;

		public override string ToString()
		{
			return "index: (" + Row + "," + Column + ")";
		}
        
	}
}

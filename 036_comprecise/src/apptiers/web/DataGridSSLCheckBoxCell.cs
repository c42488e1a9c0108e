/*
 * Lets a grid check box cell accept text: a string value is turned into a bool before it is
 * stored, and ToString reports the stored bool as "true" or "false".
 */
using System.Windows.Forms;

namespace com.precise.apptiers.web
{
	/// <summary>
	/// This is inherited from DataGridCheckBoxCell to handle hard coded strings.  
	/// </summary>
	internal class DataGridSSLCheckBoxCell : DataGridViewCheckBoxCell
	{
		protected override bool SetValue(int rowIndex, object value)
		{
			if(value is string)
			{
				// Matching ignores case, so "yes" or "TRUE" become true; any other string becomes
				// false.
				if(string.Compare(value.ToString(), "YES", true) == 0 || string.Compare(value.ToString(), "true", true) == 0)
				{
					value = true;
				}
				else
				{
					value = false;
				}
			}
			return base.SetValue (rowIndex, value);
		}

		public override string ToString()
		{
			if ((bool) this.Value == true )
			{
				return "true"; 
			}
			else
				return "false";
		}
	}
}

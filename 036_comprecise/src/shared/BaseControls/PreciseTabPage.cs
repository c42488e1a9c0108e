/*
 * Tab page that starts with a white background instead of the default.
 */
using System.Drawing;
using System.Windows.Forms;

namespace com.precise.shared.BaseControls
{
	public class PreciseTabPage : System.Windows.Forms.TabPage
	{
	
		public PreciseTabPage()
		{
			this.BackColor = Color.White;
		}
	}
}

using System.Runtime.CompilerServices;
using System.Resources;

namespace com.precise.shared.BaseControls
{
	/// <summary>
	/// Provide a plain picture box control
	/// </summary>
	public class PrecisePicture : System.Windows.Forms.PictureBox
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public PrecisePicture() : base()
		{			
		}
	}
}

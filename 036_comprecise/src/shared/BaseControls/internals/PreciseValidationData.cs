using System.Windows.Forms;

namespace com.precise.shared.BaseControls.internals
{
	/// <summary>
	/// Summary description for PreciseValidationData.
	/// </summary>
	public class PreciseValidationData
	{
		/// <summary>
		/// Holds per-control validation state: the provider that shows the error, whether the check
		/// passed, and the message.
		/// </summary>
		public ErrorProvider ErrorProvider;
		public bool Validated;
		public bool OneOfValues;
		public string ErrorText;
	}
}

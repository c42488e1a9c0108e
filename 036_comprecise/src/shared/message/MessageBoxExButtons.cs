using System;

namespace com.precise.shared.message
{
	/// <summary>
	/// Specifies the buttons that can be used as part of <see cref="MessageBoxEx.Show(System.Windows.Forms.IWin32Window,String, String, MessageBoxExButtons)"/>
	/// </summary>
	public enum MessageBoxExButtons
	{
		/// <summary>
		/// Only OK button will active in MessageBox
		/// </summary>
		Ok						= 0,

		/// <summary>
		/// Only Cancel button will active in MessageBox
		/// </summary>
		Cancel					= 1,

		/// <summary>
		/// Only Yes button will active in MessageBox
		/// </summary>
		Yes						= 2,

		/// <summary>
		/// Only No button will active in MessageBox
		/// </summary>
		No						= 4,

		/// <summary>
		/// Only Abort button will active in MessageBox
		/// </summary>
		Abort					= 8,

		/// <summary>
		/// Only Retry button will active in MessageBox
		/// </summary>
		Retry					= 16,

		/// <summary>
		/// Only Ignore button will active in MessageBox
		/// </summary>
		Ignore					= 32

		 
	}

}

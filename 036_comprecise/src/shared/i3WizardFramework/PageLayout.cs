namespace com.precise.shared.i3WizardFramework
{
	/// <summary>
	/// Enumeration that defines the look of a wizard page.
	/// </summary>
	public enum PageLayout
	{
		/// <summary>
		/// White background.  
		/// </summary>
		InteriorPage,
		/// <summary>
		/// Grey background.
		/// </summary>
		ExteriorPage,
		/// <summary>
		/// No border.  Only the remainder of the page will be displayed.
		/// </summary>
		None
	}
}

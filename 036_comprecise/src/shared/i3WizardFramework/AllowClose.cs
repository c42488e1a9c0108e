namespace com.precise.shared.i3WizardFramework
{
	/// <summary>
	/// Determines how the os root will react to a close command.
	/// </summary>
	public enum AllowClose
	{
		/// <summary>
		/// Ask the user if he wants to close.
		/// </summary>
		Ask,
		/// <summary>
		/// Close with no further inquiry.
		/// </summary>
		AlwaysAllow
	}
}

namespace com.precise.shared.message
{
	/// <summary>
	/// Specifies the Message Box Icon type
	/// </summary>
	public enum MessageBoxExIcon
	{
		/// <summary>
		/// Messagebox with no icon. 
		/// </summary>
		None			= 0,
		/// <summary>
		/// Asterisk icon. 
		/// </summary>
		Asterisk		= 1,
		/// <summary>
		/// Error icon.
		/// </summary>
		Error			= 2,
		/// <summary>
		/// Exclamation icon.
		/// </summary>
		Exclamation		= 3,
		/// <summary>
		/// Hand icon.
		/// </summary>
		Hand			= 4,
		/// <summary>
		/// Information icon.
		/// </summary>
		Information		= 5,
		/// <summary>
		/// Question icon.
		/// </summary>
		Question		= 6,
		/// <summary>
		/// Stop icon.
		/// </summary>
		Stop			= 7,
		/// <summary>
		/// Warning icon.
		/// </summary>
		Warning			= 8
	}
}

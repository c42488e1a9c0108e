namespace com.precise.shared.clsRequest
{
	// Create the interface that can be common to both Search User and Search Group
	public interface RequestInterface
	{
		/// <summary>
		/// Returns the request payload as text.
		/// </summary>
		string GetData();
	}
}

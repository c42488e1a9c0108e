/*
 * Names the kinds of tree view the network browser can show.
 */
namespace com.precise.shared.I3NetworkBrowserControl
{
	internal enum enumI3TreeViewType
	{
		// Items
		TVT_LOCAL, 
		TVT_FTP,
		TVT_REMOTE,
		TVT_BA
	}
}

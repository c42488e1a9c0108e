/*
 * Names the network browser's image list entries, numbered implicitly from zero in declaration
 * order.
 */
namespace com.precise.shared.I3NetworkBrowserControl
{
	internal enum enumI3ImageListItems
	{
		// Items
		ILI_Cdroom, 
		ILI_Computer,
		ILI_Domain,
		ILI_Drive,
		ILI_File,
		ILI_Folder,
		ILI_Network,
		ILI_Network_neighborhood,
		ILI_Root,
		ILI_Shared,
		ILI_Shared_driver,
		ILI_Shared_err
	}
}

/*
 * Selects the target kind; ADInstallerServices quotes Local arguments once and Windows or Unix
 * arguments twice.
 */
namespace com.precise.shared.ad_installer_toolkit
{
	public enum OSType
	{
		Windows, Unix, Local
	}
}

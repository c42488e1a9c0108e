/*
 * Lists operating system variants, with NONE as an explicit no-flavor value.
 */
namespace com.precise.shared.ad_installer_toolkit
{
	public enum OSFlavor
	{
		Windows, AIX, HPUX, Linux, OSF1, SunOS, NONE
	}
}

/*
 * Distinguishes Oracle from SQL database targets.
 */
namespace com.precise.shared.ad_installer_toolkit
{
	public enum DBType
	{
		Oracle, Sql
	}
}

/*
 * Builds the remote-host commands the installer runs. Each method first gets a session from
 * SessionPool for the same hostname, OS type, user and password, then wraps that session in one
 * concrete command class and returns it as AbstractCmd, unexecuted. Only Oracle instance detection
 * picks its class by OS type. Every other method uses one class for both Unix and Windows hosts.
 */
using com.precise.shared.ad_installer_toolkit.commands;

namespace com.precise.shared.ad_installer_toolkit
{
	internal class CommandFactory
	{
		/// <summary>
		/// create command of type verify server credential
		/// </summary>
		/// <param name="hostname">server hostname/ip</param>
		/// <param name="user">user</param>
		/// <param name="password">password</param>
		/// <returns>command of type verify server credtendial</returns>
        public static AbstractCmd createVerifyServerCredentialsCmd(string hostname, OSType osType, string user, string password)
		{
            // The credential check runs through a pooled session, so a pool failure surfaces
            // before any command object exists.
            AbstractSession session = SessionPool.getSession(hostname, osType, user, password);
			AbstractCmd cmd = new VerifyServerCredentialsCmd(session);
			return cmd;
		}

        /// <summary>
        /// Builds VerifyFolderExists, a separate class from VerifyFolder.
        /// </summary>
        public static AbstractCmd createVerifyFolderExistsCmd(string hostname, OSType osType, string user, string password)
        {
            AbstractSession session = SessionPool.getSession(hostname, osType, user, password);
            AbstractCmd cmd = new VerifyFolderExists(session);
            return cmd;
        }

        /// <summary>
        /// Lists the SQL Server instances on the host.
        /// </summary>
        public static AbstractCmd createSqlInstancesCmd(string hostname, OSType osType, string user, string password)
        {
            AbstractSession session = SessionPool.getSession(hostname, osType, user, password);
            AbstractCmd cmd = new DetectSqlInstancesCmd(session);

            return cmd;
        }

        /// <summary>
        /// Reads details of a SQL Server instance. Any instance selection is left to the command
        /// and caller.
        /// </summary>
        public static AbstractCmd createSqlInstanceDetailsCmd(string hostname, OSType osType, string user, string password)
        {
            AbstractSession session = SessionPool.getSession(hostname, osType, user, password);
            AbstractCmd cmd = new DetectSqlInstanceDetailsCmd(session);

            return cmd;
        }

        public static AbstractCmd createOracleInstanceDetailsCmd(string hostname, OSType osType, string user, string password)
        {
            AbstractSession session = SessionPool.getSession(hostname, osType, user, password);
            AbstractCmd cmd = new DetectOracleInstanceDetailsCmd(session);

            return cmd;
        }

        /// <summary>
        /// Oracle discovery has separate Unix and Windows commands. Any osType other than
        /// OSType.Unix gets the Windows variant.
        /// </summary>
        public static AbstractCmd createOracleInstancesCmd(string hostname, OSType osType, string user, string password)
        {
            AbstractSession session = SessionPool.getSession(hostname, osType, user, password);
            AbstractCmd cmd;
            if (osType == OSType.Unix)
                cmd = new DetectOracleInstancesUnixCmd(session);
            else
                cmd = new DetectOracleInstancesWinCmd(session);


            return cmd;
        }

        /// <summary>
        /// Checks a SQL login over the same kind of pooled session as the other commands.
        /// </summary>
        public static AbstractCmd createVerifySqlLoginCmd(string hostname, OSType osType, string user, string password)
        {
            AbstractSession session = SessionPool.getSession(hostname, osType, user, password);
            AbstractCmd cmd = new VerifySqlLoginCmd(session);

            return cmd;
        }

        public static AbstractCmd createVerifySqlVersionCmd(string hostname, OSType osType, string user, string password)
        {
            AbstractSession session = SessionPool.getSession(hostname, osType, user, password);
            AbstractCmd cmd = new VerifySqlVersionCmd(session);

            return cmd;
        }

    }
}

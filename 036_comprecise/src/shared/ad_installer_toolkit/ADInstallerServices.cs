/*
 * Runs discovery and verification commands against a host and returns each command's XML result.
 * Each command method checks its required arguments and throws clsI3Exception when one is missing.
 * It then starts an ExecutionTimer and logs its parameters with passwords masked. Next it gets a
 * command from CommandFactory, adds named parameters, executes it and ends the timer. SQL instance
 * names and passwords are quoted according to OSType before they are added. cleanServer and
 * cleanAll hand off to SessionPool instead of building a command.
 */
using System;
using System.Xml;
using com.precise.shared.i3exception;
using com.precise.shared.logger;

namespace com.precise.shared.ad_installer_toolkit
{
	public class ADInstallerServices
	{
		private const string verifyServerCredentialsFILE = "verifyServerCredentials.xml";
		private const string discoverOracleInstancesFILE = "discoverOracleInstances.xml";
		private const string discoverSQLInstancesFILE = "discoverSQLInstances.xml";
		private const string discoverOracleInstanceDetailsFILE = "discoverOracleInstanceDetails.xml";
		private const string discoverSQLInstanceDetailsFILE = "discoverSQLInstanceDetails.xml";

		static ADInstallerServices()
		{
		}

		/// <summary>
		/// Private, so the class is used only through its static methods.
		/// </summary>
		private ADInstallerServices()
		{
		}



		/// <summary>
		/// Builds the path by joining the current working directory and the file name with a
		/// backslash. For example, discoverSQLInstances.xml read from C:\work loads
		/// C:\work\discoverSQLInstances.xml. A missing or malformed file makes Load throw.
		/// </summary>
		private static XmlDocument _readResultFile(String file)
		{
			String fileDir = System.IO.Directory.GetCurrentDirectory();

			String filepath = fileDir + "\\" + file;

			XmlTextReader reader = new XmlTextReader(filepath);
			XmlDocument doc = new XmlDocument();
			doc.Load(reader);

			return doc;
		}


		/// <summary>
		/// Doubles every percent sign before quoting, so a%b becomes a%%b, wrapped in the quotes
		/// escapedoubleQuote picks for osType.
		/// </summary>
		private static String escapePassword(String password, OSType osType)
		{
			if (password == null)
			{
				return escapedoubleQuote("", osType);
			}
			return escapedoubleQuote(password.Replace("%", "%%"), osType);
		}
		
		/// <summary>
		/// Local values get one pair of quotes and Windows or Unix values get doubled pairs. For
		/// example, inst becomes "inst" locally and ""inst"" otherwise. A null value concatenates
		/// as empty, giving just the quotes.
		/// </summary>
		private static String escapedoubleQuote(String value, OSType osType)
		{
			//NOT TO SEND DOUBLE QUOTES LOCALLY
			if (osType == OSType.Local)
			{
				return "\"" + value + "\"";
			}

			return "\"\"" + value + "\"\"";
		}



		/// <summary>
		/// Hostname is always required. User and password are required unless osType is Windows, so
		/// a Windows call with a null user passes, while a Unix or Local call with a null password
		/// throws.
		/// </summary>
		public static XmlDocument verifyServerCredentials(String hostname, OSType osType, String user, String password)
		{
			if (hostname == null || ((user == null || password == null) && osType != OSType.Windows))
				throw new clsI3Exception("Error in parameters for method verifyServerCredentials");


			ExecutionTimer timer = new ExecutionTimer("verifyServerCredentials command");


			clsLogger.log("Starting command verifyServerCredentials.\n"
				+ "Params:\nhostname:\t" + hostname
				+ "\nosType:\t" + osType
				+ "\nuser:\t" + user
				+ "\npassword:\t******"
				, clsLogger.LogLevels.Info);


			AbstractCmd cmd = CommandFactory.createVerifyServerCredentialsCmd(hostname, osType, user, password);

			XmlDocument xmlDocument = cmd.execute();

			timer.end();
			return xmlDocument;
		}

		/// <summary>
		/// Uses the same credential check as verifyServerCredentials. folderName is not checked and
		/// goes to the command unchanged as INSTALLATION_FOLDER.
		/// </summary>
		public static XmlDocument verifyFolderExist(String hostname, OSType osType, String user, String password, String folderName)
		{
			if (hostname == null || ((user == null || password == null) && osType != OSType.Windows))
				throw new clsI3Exception("Error in parameters for method VerifyFolderExists");

			ExecutionTimer timer = new ExecutionTimer("VerifyFolderExists command");


			clsLogger.log("Starting command VerifyFolderExists.\n"
				+ "Params:\nhostname:\t" + hostname
				+ "\nosType:\t" + osType
				+ "\nuser:\t" + user
				+ "\npassword:\t******"
				, clsLogger.LogLevels.Info);


			AbstractCmd cmd = CommandFactory.createVerifyFolderExistsCmd(hostname, osType, user, password);
			cmd.addParam("INSTALLATION_FOLDER", folderName);

			XmlDocument xmlDocument = cmd.execute();

			timer.end();
			return xmlDocument;
		}

		/// <summary>
		/// Uses the same credential rule as verifyServerCredentials, with no extra parameters added
		/// to the command.
		/// </summary>
		public static XmlDocument discoverOracleInstances(String hostname, OSType osType, String user, String password)
		{
			if (hostname == null || ((user == null || password == null) && osType != OSType.Windows))
				throw new clsI3Exception("Error in parameters for method discoverOracleInstances");


			ExecutionTimer timer = new ExecutionTimer("discoverOracleInstances command");


			clsLogger.log("Starting command discoverOracleInstances.\n"
				+ "Params:\nhostname:\t" + hostname
				+ "\nosType:\t" + osType
				+ "\nuser:\t" + user
				+ "\npassword:\t******"
				, clsLogger.LogLevels.Info);


			AbstractCmd cmd = CommandFactory.createOracleInstancesCmd(hostname, osType, user, password);

			XmlDocument xmlDocument = cmd.execute();

			timer.end();
			return xmlDocument;
		}

		/// <summary>
		/// Only the hostname is checked, so user and password may be null for any osType.
		/// </summary>
		public static XmlDocument discoverSQLInstances(String pwHostname, OSType osType, String pwUser, String pwPassword)
		{
			if (pwHostname == null)
				throw new clsI3Exception("Error in parameters for method discoverSQLInstances");


			ExecutionTimer timer = new ExecutionTimer("discoverSQLInstances command");


			clsLogger.log("Starting command discoverSQLInstances.\n"
				+ "Params:\npwHostname:\t" + pwHostname
				+ "\nosType:\t" + osType
				+ "\npwUser:\t" + pwUser
				+ "\npwPassword:\t******"
				, clsLogger.LogLevels.Info);


			AbstractCmd cmd = CommandFactory.createSqlInstancesCmd(pwHostname, osType, pwUser, pwPassword);

			XmlDocument xmlDocument = cmd.execute();

			timer.end();
			return xmlDocument;
		}



		public static XmlDocument discoverOracleInstanceDetails(String hostname, OSType osType, String user, String password,
			String homeDir, String sid, String port, String dbUser, String dbPassword)
		{
			// Because && binds tighter than ||, the sid term means a null sid throws only on Unix
			// and is allowed for Windows and Local. homeDir, dbUser, dbPassword and port are
			// required for every osType.
			if (hostname == null || ((user == null || password == null) && osType != OSType.Windows)
					|| homeDir == null || sid == null && osType == OSType.Unix
					|| dbUser == null || dbPassword == null || port == null)
				throw new clsI3Exception("Error in parameters for method discoverOracleInstanceDetails");


			ExecutionTimer timer = new ExecutionTimer("discoverOracleInstanceDetails command");


			clsLogger.log("Starting command discoverOracleInstanceDetails.\n"
				+ "Params:\nhostname:\t" + hostname
				+ "\nuser:\t" + user
				+ "\npassword:\t****"
				+ "\nhomeDir:\t" + homeDir
				+ "\nsid:\t" + sid
				+ "\ndbUser:\t" + dbUser
				+ "\ndbPassword:\t******"
				, clsLogger.LogLevels.Info);


			AbstractCmd cmd = CommandFactory.createOracleInstanceDetailsCmd(hostname, osType, user, password);
			// These values are added exactly as given, without the OS-dependent quoting that the
			// SQL methods apply.
			cmd.addParam("DB HOME DIR", homeDir);
			cmd.addParam("INSTANCE NAME", sid);
			cmd.addParam("DB USER", dbUser);
			cmd.addParam("DB PASSWORD", dbPassword);
			cmd.addParam("DB PORT", port);

			XmlDocument xmlDocument = cmd.execute();

			timer.end();
			return xmlDocument;
		}

		/// <summary>
		/// Only the hostname is checked. The instance name, user and passwords may be null.
		/// </summary>
		public static XmlDocument discoverSQLInstanceDetails(String pwHostname, OSType osType, String pwUser, String pwPassword,
			String instanceName, String dbUser, String dbPassword)
		{
			if (pwHostname == null)
				throw new clsI3Exception("Error in parameters for method discoverSQLInstanceDetails");


			ExecutionTimer timer = new ExecutionTimer("discoverSQLInstanceDetails command");


			clsLogger.log("Starting command discoverSQLInstanceDetails.\n"
				+ "Params:\npwHostname:\t" + pwHostname
				+ "\nosType:\t" + osType
				+ "\npwUser:\t" + pwUser
				+ "\npwPassword:\t******"
				+ "\ninstanceName:\t" + instanceName
				+ "\nhomeDir:\t" + dbUser
				+ "\ndbPassword:\t******"
				, clsLogger.LogLevels.Info);


			// escapePassword sends a null dbPassword as an empty quoted argument.
			AbstractCmd cmd = CommandFactory.createSqlInstanceDetailsCmd(pwHostname, osType, pwUser, pwPassword);
			// For a non-Local target, instance SQL01 is sent as ""SQL01"", and a password p%1 is
			// sent as ""p%%1"".
			cmd.addParam("INSTANCE NAME", escapedoubleQuote(instanceName, osType));
			cmd.addParam("DB USER", dbUser);
			cmd.addParam("DB PASSWORD", escapePassword(dbPassword, osType));

			XmlDocument xmlDocument = cmd.execute();

			timer.end();
			return xmlDocument;
		}

		/// <summary>
		/// Requires the hostname and database name. The database name is added unquoted, while the
		/// instance name and password are quoted per osType.
		/// </summary>
		public static XmlDocument verifySqlLogin(String pwHostname, OSType osType, String pwUser, String pwPassword,
			String instanceName, String databaseName, String dbUser, String dbPassword)
		{
			if (pwHostname == null || databaseName == null)
				throw new clsI3Exception("Error in parameters for method verifySqlLogin");


			ExecutionTimer timer = new ExecutionTimer("verifySqlLogin command");


			clsLogger.log("Starting command verifySqlLogin.\n"
				+ "Params:\npwHostname:\t" + pwHostname
				+ "\nosType:\t" + osType
				+ "\npwUser:\t" + pwUser
				+ "\npwPassword:\t******"
				+ "\ninstanceName:\t" + instanceName
				+ "\ndatabaseName:\t" + databaseName
				+ "\nhomeDir:\t" + dbUser
				+ "\ndbPassword:\t******"
				, clsLogger.LogLevels.Info);


			AbstractCmd cmd = CommandFactory.createVerifySqlLoginCmd(pwHostname, osType, pwUser, pwPassword);

			cmd.addParam("INSTANCE NAME", escapedoubleQuote(instanceName, osType));
			cmd.addParam("DB USER", dbUser);
			cmd.addParam("DB PASSWORD", escapePassword(dbPassword, osType));
			cmd.addParam("DB NAME", databaseName);

			XmlDocument xmlDocument = cmd.execute();

			timer.end();
			return xmlDocument;
		}

		/// <summary>
		/// Takes the same arguments, checks and parameter steps as verifySqlLogin. Only the command
		/// obtained from CommandFactory differs.
		/// </summary>
		public static XmlDocument verifySqlVersion(String pwHostname, OSType osType, String pwUser, String pwPassword,
			String instanceName, String databaseName, String dbUser, String dbPassword)
		{
			if (pwHostname == null || databaseName == null)
				throw new clsI3Exception("Error in parameters for method verifySqlVersion");


			ExecutionTimer timer = new ExecutionTimer("verifySqlVersion command");


			clsLogger.log("Starting command verifySqlVersion.\n"
				+ "Params:\npwHostname:\t" + pwHostname
				+ "\nosType:\t" + osType
				+ "\npwUser:\t" + pwUser
				+ "\npwPassword:\t******"
				+ "\ninstanceName:\t" + instanceName
				+ "\ndatabaseName:\t" + databaseName
				+ "\nhomeDir:\t" + dbUser
				+ "\ndbPassword:\t******"
				, clsLogger.LogLevels.Info);


			AbstractCmd cmd = CommandFactory.createVerifySqlVersionCmd(pwHostname, osType, pwUser, pwPassword);

			cmd.addParam("INSTANCE NAME", escapedoubleQuote(instanceName, osType));
			cmd.addParam("DB USER", dbUser);
			cmd.addParam("DB PASSWORD", escapePassword(dbPassword, osType));
			cmd.addParam("DB NAME", databaseName);

			XmlDocument xmlDocument = cmd.execute();

			timer.end();
			return xmlDocument;
		}

		/// <summary>
		/// Requires hostname and user for every osType, while password may be null. No timer is
		/// started here.
		/// </summary>
		public static void cleanServer(String hostname, OSType osType, String user, String password)
		{
			if (hostname == null || user == null)
				throw new clsI3Exception("Error in parameters for method cleanServer");


			clsLogger.log("Starting command cleanServer.\n"
				+ "Params:\nhostname:\t" + hostname
				+ "\nuser:\t" + user
				, clsLogger.LogLevels.Info);


			// Passes all four values to SessionPool, which is left to choose which sessions to
			// clean.
			SessionPool.clean(hostname, osType, user, password);
		}

		/// <summary>
		/// Cleans every pooled session with no argument checks, timing the call.
		/// </summary>
		public static void cleanAll()
		{
			ExecutionTimer timer = new ExecutionTimer("Clean command");


			clsLogger.log("Starting command cleanAll.", clsLogger.LogLevels.Info);


			SessionPool.clean();


			timer.end();
		}
	}
}

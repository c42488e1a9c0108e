/*
 * A console tool that removes or redeploys the TrackerSQL and TrackerSQL_x64 assemblies across all
 * databases of one SQL Server instance. Main needs exactly two arguments: "-r" with a .NET
 * instance name checks that name in instances.xml, prompts for a login and calls
 * ReInstallSqlInstance, while "-u" with a SQL Server instance name prompts for a login and calls
 * DeleteSqlInstance. Both handlers read the server name, user and password from shared static
 * fields through BuildConnectionString, so these fields must be set before a handler connects.
 * Failures print "+FAIL" with a message code and "+PARAM" values, and Main prints "+OK" only on
 * success.
 */
using System;
using System.IO;                        // Directory
using System.Data.SqlClient;

using Alvovio.APM.I4DotNet.Collector.Utils;
using Alvovio.APM.I4DotNet.Collector.Files;

namespace Alvovio.APM.I4DotNet.Collector.Install
{
	//****************************************
	// STAThreaded needed by LogWrapper(AxTRAC)
	//****************************************
	public sealed class Sql2005Handler
	{
		/// <summary>
		/// Printed when the argument count is not two or the first argument is neither "-r" nor
		/// "-u".
		/// </summary>
		private static readonly string usageMessage =
			"Usage is:\n" +
			"Re-install: welsadex_sql_handler.exe -r <.NET instance name>\n" +
			"Uninstall: welsadex_sql_handler.exe -u <SQL Server 2005 instance name>\n";

		private static LogWrapper logWrapper = new LogWrapper("dotnet.collector.install.trc",
			"dotnet.collector.install.trc");

		/// <summary>
		/// These values are also the process exit code returned by Main, 0 for success and -1 for
		/// failure.
		/// </summary>
		private const int SUCCESS = 0;
		private const int FAIL= -1;
		
		// apm root
		private static readonly string i3Root = Directory.GetCurrentDirectory(); // Product is always i3run dir
		/// <summary>
		/// Set only by "-r"; it is the key looked up in InstancesXml.InstancesHash.
		/// </summary>
		private static string instanceName = "";
		// sql server instance name
		private static string sqlServer2005InstanceName = "";
		// login to remove SQL2005 instance
		private static string sqlServer2005UserId = "";
		/// <summary>
		/// Read as typed from the console and kept in memory for the whole run.
		/// </summary>
		private static string sqlServer2005Password = "";

		/// <summary>
		/// Uses SQL Server authentication with the stored user and password, never Windows
		/// authentication, and gives up connecting after 10 seconds; for example, "master" yields a
		/// string whose data source is sqlServer2005InstanceName and whose initial catalog is
		/// master.
		/// </summary>
		private static string BuildConnectionString(string database)
		{
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
			builder.IntegratedSecurity = false;
			builder.InitialCatalog = database;
			builder.DataSource = sqlServer2005InstanceName;
			builder.ConnectTimeout = 10;
			builder.UserID = sqlServer2005UserId;
			builder.Password = sqlServer2005Password;
			return builder.ConnectionString;
		}

		/// <summary>
		/// Connects to master to list the databases, then opens a separate connection to each one
		/// and drops both assemblies there. The first failure returns FAIL at once, so databases
		/// later in the sorted list are not visited.
		/// </summary>
		private static int DeleteSqlInstance() 
		{
			SqlConnection myCon = null;
			try
			{
				//create a connection object
				myCon = new SqlConnection();
				//create a connection string
				myCon.ConnectionString = BuildConnectionString("master");
				// The inner catch turns a connection failure into a connection-specific message
				// instead of the generic one from the outer catch.
				try
				{
					myCon.Open();
				}
				catch(Exception e)
				{
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Error connecting to sql server " + sqlServer2005InstanceName + " at welsadex_sql_handler.exe, ex=" + e);

					Console.Out.WriteLine(@"+FAIL");
					Console.Out.WriteLine(@"+24020:General installation error - %REASON%.");
					Console.Out.WriteLine(@"+PARAM REASON=Error connecting to sql server {0}", sqlServer2005InstanceName);

					return FAIL;
				}

				SqlCommand myComm = myCon.CreateCommand();
				// The names come back in alphabetical order, which fixes the order in which
				// databases are processed.
				myComm.CommandText = "SELECT name FROM master.dbo.sysdatabases ORDER BY name";
				SqlDataReader dataReader = myComm.ExecuteReader();
				if (dataReader.HasRows)
				{
					while (dataReader.Read())
					{
						// get database name as it was returned by query
						String dbName = dataReader.GetString(0);
						// Each database needs its own connection because the catalog is set in the
						// connection string; the finally closes it on every exit, including the
						// early returns.
						SqlConnection conn = null;
						try
						{
							//create a connection object
							conn = new SqlConnection();
							//create a connection string
							conn.ConnectionString = BuildConnectionString(dbName);
							try
							{
								conn.Open();
							}
							catch(Exception e)
							{
								logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Error connecting to sql server at welsadex_sql_handler.exe, ex=" + e);

								Console.Out.WriteLine(@"+FAIL");
								Console.Out.WriteLine(@"+24020:General installation error - %REASON%.");
								Console.Out.WriteLine(@"+PARAM REASON=Error connecting to sql server database {0}", dbName);

								return FAIL;
							}

							SqlCommand sqlCommand = conn.CreateCommand();

							try
							{
								// NB!!!!!!!!!!!!!!!!!!!!!!!!!
								// Do not change ASSEMBLY names TrackerSQL* 
								// Following names are hardcoded in many places
                                                           
								sqlCommand.CommandText = "IF EXISTS (SELECT * FROM sys.assemblies asms WHERE asms.name = N'TrackerSQL') DROP ASSEMBLY [TrackerSQL]";
			
								// The IF EXISTS guard turns the drop into a no-op when the
								// assembly is absent, so databases without it do not fail.
								sqlCommand.ExecuteNonQuery();

								sqlCommand.CommandText = "IF EXISTS (SELECT * FROM sys.assemblies asms WHERE asms.name = N'TrackerSQL_x64') DROP ASSEMBLY [TrackerSQL_x64]";
			
								sqlCommand.ExecuteNonQuery();
							} 
							catch(Exception e) 
							{
								logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Error updating sql server instance " + sqlServer2005InstanceName + " at welsadex_sql_handler.exe, ex=" + e);

								Console.Out.WriteLine(@"+FAIL");
								Console.Out.WriteLine(@"+24020:General installation error - %REASON%.");
								Console.Out.WriteLine(@"+PARAM REASON=Error updating dlls in sql server {0}", sqlServer2005InstanceName);

								return FAIL;
							} 
						}
						finally
						{
							if (conn != null)
							{
								conn.Close();
							}
						}
					}
				}
			} 
			catch(Exception e)
			{
				// Catches errors outside the inner handlers, such as a failing database query or a
				// reader error.
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Error updating sql server " + sqlServer2005InstanceName + " at welsadex_sql_handler.exe, ex=" + e);

				Console.Out.WriteLine(@"+FAIL");
				Console.Out.WriteLine(@"+24020:General installation error - %REASON%.");
				Console.Out.WriteLine(@"+PARAM REASON=Error updating sql server {0}", sqlServer2005InstanceName);

				return FAIL;
			}
			finally
			{
				if (myCon != null)
				{
					myCon.Close();
				}
			}
            return SUCCESS;
		}

		/// <summary>
		/// Reloads instances.xml, sets Sql2005Xml.InstanceName before calling Sql2005Xml.Load, and
		/// takes the server name from Sql2005Xml.SqlInstanceName. Every database is then visited:
		/// the assemblies are dropped everywhere, and recreated only in databases listed in
		/// Sql2005Xml.DbNamesArrayList whose TRUSTWORTHY setting is on.
		/// </summary>
		private static int ReInstallSqlInstance()
		{
			int instancesReturnCode = 0;

			InstancesXml.Load();
		           
			// This path returns FAIL without printing any "+FAIL" lines.
			if (! InstancesXml.InstancesHash.ContainsKey(instanceName)) 
				return FAIL;

			Sql2005Xml.InstanceName = instanceName;

			instancesReturnCode = Sql2005Xml.Load();
			if (instancesReturnCode != SUCCESS)
			{
	            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Cannot read SQL 2005 configuration file " + Sql2005Xml.Sql2005FileName + " for instance " + instanceName);

				Console.Out.WriteLine(@"+FAIL");
				Console.Out.WriteLine(@"+24098:Error updating/reading SQL 2005 configuration file %FILE% for instance %INSTANCE%.");
				Console.Out.WriteLine(@"+PARAM FILE={0}", Sql2005Xml.Sql2005FileName);
				Console.Out.WriteLine(@"+PARAM INSTANCE={0}", instanceName);

				return FAIL;
			}

			// With "-r" the server name comes from configuration, unlike "-u", where it comes from
			// the command line.
			sqlServer2005InstanceName = Sql2005Xml.SqlInstanceName;

			SqlConnection myCon = null;
			try
			{
				//create a connection object
				myCon = new SqlConnection();
				//create a connection string
				myCon.ConnectionString = BuildConnectionString("master");
				try
				{
					myCon.Open();
				}
				catch(Exception e)
				{
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Error connecting to sql server from welsadex_sql_handler.exe, ex=" + e);

					Console.Out.WriteLine(@"+FAIL");
					Console.Out.WriteLine(@"+24020:General installation error - %REASON%.");
					Console.Out.WriteLine(@"+PARAM REASON=Error connecting to sql server {0}", sqlServer2005InstanceName);

					return FAIL;
				}

				SqlCommand myComm = myCon.CreateCommand();
				myComm.CommandText = "SELECT name FROM master.dbo.sysdatabases ORDER BY name";
				SqlDataReader dataReader = myComm.ExecuteReader();
				if (dataReader.HasRows)
				{
					while (dataReader.Read())
					{
						// get database name as it was returned by query
						String dbName = dataReader.GetString(0);
						SqlConnection database= null;
						try
						{
							//create a connection object
							database = new SqlConnection();
							//create a connection string
							database.ConnectionString = BuildConnectionString(dbName);
							try
							{
								database.Open();
							}
							catch(Exception e)
							{
								logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Error connecting to sql server from welsadex_sql_handler.exe, ex=" + e);

								Console.Out.WriteLine(@"+FAIL");
								Console.Out.WriteLine(@"+24020:General installation error - %REASON%.");
								Console.Out.WriteLine(@"+PARAM REASON=Error connecting to sql server database {0}", dbName);

								return FAIL;
							}

							SqlCommand sqlCommand = database.CreateCommand();
							// Stays false for databases not in the list, so these only get the
							// drops and no create.
							bool trustworthyFlag = false;
							try
							{
								if (Sql2005Xml.DbNamesArrayList.Contains(dbName))
								{
									sqlCommand.CommandText = "select is_trustworthy_on from sys.databases where name=@dbName";
									sqlCommand.Parameters.AddWithValue("@dbName", dbName);
									// If the query returns no row, unboxing the null result
									// throws, and the catch below reports it as a deployment
									// error.
									trustworthyFlag = (Boolean) sqlCommand.ExecuteScalar();
									sqlCommand.Parameters.Clear();
									// A listed database with TRUSTWORTHY off stops the whole run
									// before anything is dropped in it.
									if (! trustworthyFlag) 
									{
										Console.Out.WriteLine(@"+FAIL");
										Console.Out.WriteLine(@"+24020:General installation error - %REASON%.");
										Console.Out.WriteLine(@"+PARAM REASON=Database {0} parameter TRUSTWORTHY must be set to on", dbName);

										database.Close();

										return FAIL;
									}
								}

								// NB!!!!!!!!!!!!!!!!!!!!!!!!!
								// Do not change ASSEMBLY names TrackerSQL* 
								// Following names are hardcoded in many places
                                                           
								sqlCommand.CommandText = "IF EXISTS (SELECT * FROM sys.assemblies asms WHERE asms.name = N'TrackerSQL') DROP ASSEMBLY [TrackerSQL]";
			
								// The drops come first so that the create statements below do not
								// meet an assembly with the same name.
								sqlCommand.ExecuteNonQuery();

								sqlCommand.CommandText = "IF EXISTS (SELECT * FROM sys.assemblies asms WHERE asms.name = N'TrackerSQL_x64') DROP ASSEMBLY [TrackerSQL_x64]";
			
								sqlCommand.ExecuteNonQuery();

								if (trustworthyFlag && Sql2005Xml.DbNamesArrayList.Contains(dbName))
								{
									// Single quotes are doubled so that the path stays one T-SQL
									// string literal; for example C:\a'b becomes C:\a''b.
									string quotedRoot = i3Root.Replace("'", "''");

									// The DLL path is built from i3Root, the working directory
									// captured at startup, so the tool must be started from the
									// product root.
									sqlCommand.CommandText = "create assembly TrackerSQL from '" + quotedRoot + @"\products\dotnet\install\gac\TrackerSQL.dll' with permission_set = unsafe";									

									sqlCommand.ExecuteNonQuery();
                            
									sqlCommand.CommandText = "create assembly TrackerSQL_x64 from '" + quotedRoot + @"\products\dotnet\install\gac\TrackerSQL_x64.dll' with permission_set = unsafe";									

									sqlCommand.ExecuteNonQuery();
								}
							}
							catch(Exception e) 
							{
								logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Error installing sql server instance from welsadex_sql_handler.exe, ex=" + e);

								Console.Out.WriteLine(@"+FAIL");
								Console.Out.WriteLine(@"+24020:General installation error - %REASON%.");
								Console.Out.WriteLine(@"+PARAM REASON=Error deploying dlls to sql server database {0}", dbName);
								
								return FAIL;
							}
						}
						finally 
						{
							if (database != null)
							{
								database.Close();
							}
						}
					}
				}
			} 
			catch(Exception e)
			{
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Error installing sql server instance from welsadex_sql_handler.exe, ex=" + e);

				Console.Out.WriteLine(@"+FAIL");
				Console.Out.WriteLine(@"+24020:General installation error - %REASON%.");
				Console.Out.WriteLine(@"+PARAM REASON=Error installing sql server {0}", sqlServer2005InstanceName);

				return FAIL;
			}
			finally
			{
				if (myCon != null)
				{
					myCon.Close();
				}
			}
            // Only reached after Sql2005Xml.Load returned SUCCESS and every database succeeded, so
            // this returns SUCCESS.
            return instancesReturnCode;        
		}

		//****************************************
		// STAThreaded needed by LogWrapper(AxTRAC)
		//****************************************
		[STAThread()]
		public static int Main(string[] args)
		{
            int res = SUCCESS;

			// Anything other than two arguments prints the usage and exits with FAIL before
			// logging is initialised.
			if (args.Length != 2)
			{
				Console.Out.WriteLine(usageMessage);
                return FAIL;
			}
                        
			// Logging is initialised here, before the first WriteToLog call below.
			CollectorLib.Init(logWrapper);
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "welsadex_sql_handler started");

			if (args[0] == "-r")
			{
				instanceName = args[1];

				// The name is checked before credentials are requested; ReInstallSqlInstance loads
				// and checks again.
				InstancesXml.Load();

				if (!InstancesXml.InstancesHash.ContainsKey(instanceName)) 
				{
					Console.Out.WriteLine(@"Instance " + instanceName + " does not exists in instances.xml!");
					return FAIL;
				}

				Console.Out.WriteLine(@"Enter user to connect: ");
				sqlServer2005UserId = Console.In.ReadLine();
				Console.Out.WriteLine(@"Enter password to connect: ");
				sqlServer2005Password = Console.In.ReadLine();

				res = ReInstallSqlInstance();
			}
			else if (args[0] == "-u")
			{
				// With "-u" the argument is the SQL Server instance name itself, and instances.xml
				// is not read.
				sqlServer2005InstanceName = args[1];
			
				Console.Out.WriteLine(@"Enter user to connect: ");
				sqlServer2005UserId = Console.In.ReadLine();
				Console.Out.WriteLine(@"Enter password to connect: ");
				sqlServer2005Password = Console.In.ReadLine();
						
				res = DeleteSqlInstance();
			}
			else
			{
				Console.Out.WriteLine(usageMessage);
                res = FAIL;
			}

			// Failure paths print their own "+FAIL" lines, apart from the usage message and the
			// missing-instance return in ReInstallSqlInstance.
			if (res == SUCCESS) {
                        Console.Out.WriteLine(@"+OK");
			}

			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "welsadex_sql_handler ended");
                     
			return res;
		}
	}
}

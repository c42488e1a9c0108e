/*
 * Runs a list of detections named on the command line, after reading the `home-dir` and
 * `server-name` inputs through `CollectorLib`, which must be initialised before any input is read.
 * For OS and IIS it launches a helper executable. For SQL it runs a requestor, reads its captured
 * stdout, collects instance names with their home directories, and prints four key lines per
 * instance, each followed by `+SUCCESS` and `+`. A non-zero status from any step stops the
 * remaining arguments, yet `Main` returns 0 in every case.
 */
using System;
using System.Collections;
using System.IO;

using Alvovio.APM.I4DotNet.Collector.Utils;

namespace Alvovio.APM.I4DotNet.Collector.Install
{
	/// <summary>
	/// [OS], [IIS], [COL] and [SQL] handler for DotNet collector.
	/// </summary>
	public sealed class CollectorDetectHandler
	{
		/// <summary>
		/// Argument names are matched against these after upper-casing, so callers may pass them in
		/// any case.
		/// </summary>
		const String OS = "OS";
		const String IIS = "IIS";
		const String COL = "COL";
		const String SQL = "SQL";
	    const String PARAM_HOME_DIR = "home-dir";
		const String PARAM_SERVER_NAME = "server-name";
		const String AD_HOME_DIR= "homeDir";
		private static String homeDir = "";
		private static String serverName = "";
		/// <summary>
		/// Created when the class is first used, so it already exists when `Main` passes it to
		/// `CollectorLib.Init`.
		/// </summary>
		private static LogWrapper logWrapper = new LogWrapper("dotnet.collector.install.trc", "dotnet.collector.install.trc");


		/// <summary>
		/// Entry method
		/// </summary>
		public static int Main (String[] args)
		{
			CollectorLib.Init(logWrapper);

			logWrapper.WriteToLog (LogWrapper.LOG_LEVEL.CONFIG, "Started");
			CollectorLib.ReadAllInput();

			homeDir = CollectorLib.GetInput( PARAM_HOME_DIR );
			serverName = CollectorLib.GetInput( PARAM_SERVER_NAME );

			logWrapper.WriteToLog (LogWrapper.LOG_LEVEL.CONFIG, "homeDir=" + homeDir);
			logWrapper.WriteToLog (LogWrapper.LOG_LEVEL.CONFIG, "serverName=" + serverName);

			// For each specified detection argument
			for ( int i = 0; i < args.Length; i++ )
			{
				int status = 0;

				// Upper-casing under a fixed en-US culture keeps matching the same whatever the
				// machine's culture is.
				switch( args[i].ToUpper(new System.Globalization.CultureInfo("en-US",false)).ToString() )
				{
					// Does nothing, so status stays 0 and the loop goes on to the next argument.
					case COL:
						break;
					case OS:
						status = CollectorLib.RunProc( "products\\dotnet\\install\\welsadex_detect_os.exe", "", false, false );
						break;
					case IIS:
						status = CollectorLib.RunProc( "products\\dotnet\\install\\welsadex_detect_iis.exe", "", false, false );
						break;
					case SQL:
						// Check sql server 2005...
							status = CollectorLib.RunProc( "infra\\bin\\psin_http_requestor.exe", 
														   "-dp -d ad-detect-sqlserver2005 IN -timeout 30000", 
														   false, true, true,
														   "server-name " + serverName + "\n");
						// A failed run leaves status non-zero, so after this break the check below
						// the switch ends the loop.
						if ( status != 0 ) 
						{
							logWrapper.WriteToLog (LogWrapper.LOG_LEVEL.ERROR, "Error from psin_http_requestor", CollectorLib.StderrResult);
							break;
						}
						// Maps instance name to home directory; `Add` throws if the same instance
						// name is parsed twice.
						Hashtable ht = new Hashtable();

						// Expected output
						//
						//		+/instances/DN/<server>/SqlServer2005/SqlServer2005/fullName SqlServer2005
						//		+/instances/DN/<server>/SqlServer2005/SqlServer2005/homeDir C:\Program Files\Microsoft SQL Server\80
						//  	+/instances/DN/<server>/SqlServer2005/SqlServer2005/host <address>
						//  	+/instances/DN/<server>/SqlServer2005/SqlServer2005/name <server>
						//  	+/instances/DN/<server>/SqlServer2005/SqlServer2005/serverConfig C:\Program Files\Microsoft SQL Server\MSSQL.1\MSSQL\binn\sqlservr.cfg
						//  	+/instances/DN/<server>/SqlServer2005/SqlServer2005/testsql_result SQL SERVER 2005 IDENTIFIED
						//
						// OR, if instance not detected:
						//
						//		+/instances/DN/<server>/SqlServer2005/testsql_result -1
						//
						String result = CollectorLib.StdoutResult;

						//
						// If error, return it...
						//
						if (result.IndexOf("+FAIL") >= 0)
						{
							logWrapper.WriteToLog (LogWrapper.LOG_LEVEL.CONFIG, "Detected error in output of AD SQL 2005 message >" + result + "<");
							//
							// Error message is being grabbed from STDOUT , but AD sents it to STDERR!!
							// Send error to STDOUT (for now),
							//
							Console.Out.WriteLine( result );
							// Setting a non-zero status here also makes the loop stop.
							status = -1; // Terminate further processing...
							break;
						}
						//
						// Parse the result...
						//
						logWrapper.WriteToLog (LogWrapper.LOG_LEVEL.CONFIG, "Parsing output of AD SQL 2005 message >" + result + "<");
						StringReader sr = new StringReader(result);
						
						// Only lines under this server's key are parsed; the same prefix also
						// starts the keys printed below.
						String PREFIX = "+/instances/DN/" + serverName + "/";
						while (true)
						{
      						String line = sr.ReadLine();
							if ( line == null ) break;
							if ( line.StartsWith( PREFIX ) )
							{
								//
								// Cut down the 'key', and store home dir of the instance.
								//
								int homeDirIndex = line.IndexOf(AD_HOME_DIR, PREFIX.Length);
								// Requires at least three characters between the prefix and
								// `homeDir`, which leaves a name plus its trailing slash.
								if ( homeDirIndex > (PREFIX.Length+2) )
								{
									String instanceName = line.Substring( PREFIX.Length, homeDirIndex-PREFIX.Length-1 );
									// More than one character must follow `homeDir`, so a space
									// plus at least one more character; a bare key is skipped.
									if ( (line.Length-homeDirIndex-AD_HOME_DIR.Length) > 1 )
									{
										String instanceHomeDir = line.Substring( homeDirIndex+AD_HOME_DIR.Length ).TrimStart(" ".ToCharArray());
										ht.Add( instanceName, instanceHomeDir );
									}
								}
							}
						}
						sr.Close();

						// Numbers the instances SQL1, SQL2 and so on, following the Hashtable's
						// enumeration order rather than the order of the input lines.
						int counter = 1;
						foreach( String key in ht.Keys )
						{
							Console.Out.WriteLine( "{0}SQL{1}/sql-instance {2}", PREFIX, counter, key);
							Console.Out.WriteLine( "+SUCCESS" );
							Console.Out.WriteLine( "+" );

							// Builds the process path from the home directory, so `C:\X` becomes
							// `C:\X\Binn\sqlservr.exe`.
							Console.Out.WriteLine( "{0}SQL{1}/process-name {2}\\Binn\\sqlservr.exe", PREFIX, counter, ht[key] );
							Console.Out.WriteLine( "+SUCCESS" );
							Console.Out.WriteLine( "+" );


							Console.Out.WriteLine( "{0}SQL{1}/type sql-server", PREFIX, counter );
							Console.Out.WriteLine( "+SUCCESS" );
							Console.Out.WriteLine( "+" );


							Console.Out.WriteLine( "{0}SQL{1}/default-instance-name SqlServer2005", PREFIX, counter );
							Console.Out.WriteLine( "+SUCCESS" );
							Console.Out.WriteLine( "+" );

							counter++;
						}
						break;

					default:
						// An unknown argument prints an error but leaves status 0, so later
						// arguments still run.
						Console.Out.WriteLine( "+24001: General detection error: %REASON%." );
						Console.Out.WriteLine( "+PARAM REASON=Illegal arguments" );
						break;
				}

				if ( status != 0 )
				{
					logWrapper.WriteToLog (LogWrapper.LOG_LEVEL.ERROR, "Stopping rest of detection due to error...");
					break;
				}
			}

			logWrapper.WriteToLog (LogWrapper.LOG_LEVEL.CONFIG, "Ended");

			// Always succeed...
			return ( 0 );
		}
	}
}

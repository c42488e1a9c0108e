/*
 * Uninstalls one collector instance. Main loads its input parameters through CollectorLib into
 * static fields. With a "-action_items" argument it only prints follow-up instructions through
 * ActionItems, which reads those same fields, so Main must fill them first. Otherwise it removes
 * the instance from InstancesXml and InstrumentationXml, deletes its config directory and sends a
 * refresh request. Each removal step has its own try/catch, so a failure is logged and the later
 * steps still run.
 */
using System;
using System.IO;
using System.Globalization;
using System.Net.NetworkInformation;

using Alvovio.APM.I4DotNet.Collector.Utils;
using Alvovio.APM.I4DotNet.Collector.Files;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;


namespace Alvovio.APM.I4DotNet.Collector.Install
{
    public sealed class CollectorUninstall
    {
        #region Private Constants

        // Starts at ".\" so that MONO_IOMAP maps the relative path for DirectoryInfo.Exists on Mono/Linux too.
        private static readonly string configFilePath = @".\products\dotnet\config";

        /// <summary>
        /// Refresh request with an empty file name and body, passed as the last argument to RunProc
        /// when fp_comm is run after an instance is removed.
        /// </summary>
        private static readonly string collectorRefreshXml = "<message-request><command>collector-command</command><param>refresh</param><file><name></name><body></body></file></message-request>";

        #endregion

        #region Member Variables
		
		/// <summary>
		/// Shared log, also handed to CollectorLib.Init at the start of Main.
		/// </summary>
		private static LogWrapper logWrapper = new LogWrapper("dotnet.collector.install.trc", "dotnet.collector.install.trc");
        /// <summary>
        /// Cleared by ActionItems so the closing "+OK" line is not printed after the action-item
        /// messages.
        /// </summary>
        private static bool printOK = true;
        /// <summary>
        /// Stays "localhost" unless I3GetSiteData replaces it, which only happens when sslMode is
        /// not "1". It is printed as the SERVER parameter of the last-instance message.
        /// </summary>
        private static string localHostname = "localhost";
		
        #endregion
		
        #region Input parameters
		
		/// <summary>
		/// Empty until Main reads the input; ActionItems relies on the values Main has already set.
		/// </summary>
		private static string homeDir = "";
        private static string instanceName = "";
		private static string processName = "";
		private static string instanceType = "";
        private static string agentsAmount = "";
		private static string sqlServer2005InstanceName = "";
		private static string detectedApp = "";
        private static string sslMode = "";
        private const string PARAM_HOME_DIR = "home-dir";
        private const string PARAM_INSTANCE_NAME = "instance-name";
        private const string PARAM_PROCESS_NAME = "process-name";		
        private const string PARAM_TYPE = "type";
        private const string PARAM_AGENTS_AMOUNT = "agents-amount";
		private const string PARAM_SQL_SERVER_INSTANCE_NAME = "sql-server-instance-name";
		private const string PARAM_DETECTED_APP = "application-name";		
        private const string PARAM_SLL_MODE = "ssl-mode";		
		
		
        #endregion
				
        /// <summary>
        /// Prints messages in a line protocol: a "+code:text" line, then its "+PARAM NAME=value"
        /// lines, then a lone "+" that closes the message.
        /// </summary>
        [STAThread]
        private static void ActionItems()
        {
            printOK = false;
			//restart web site
			if(instanceType.Equals(InstancesXml.TYPE_WEB))
			{
				Console.Out.WriteLine("+24155:Restart IIS.");
				
				Console.Out.WriteLine("+");
			}
			else if(instanceType.Equals(InstancesXml.TYPE_SQL_SERVER))
			{
				Console.Out.WriteLine("+24162:Restart the SQL Server instance %SQL_INSTANCE%.");
                Console.Out.WriteLine("+PARAM SQL_INSTANCE={0}", sqlServer2005InstanceName);				
				Console.Out.WriteLine("+");
			}
			else
			{
				Console.Out.WriteLine("+24157:Restart the %INSTANCE% instance executable.");
                Console.Out.WriteLine("+PARAM INSTANCE={0}", instanceName);				
				Console.Out.WriteLine("+");
			}
			
			
			// SQL Server instances get a second message on top of the restart message above.
			if (instanceType.Equals(InstancesXml.TYPE_SQL_SERVER))
			{
				// sql is managed service, need to delete it from windows
				Console.Out.WriteLine("+24163:Perform the following commands:~~1. Open the Command Prompt.~2. Change the directory to the &lt;i3 root&gt;.~3. Run %FILE% -u %SQL_INSTANCE%.");
				Console.Out.WriteLine("+PARAM FILE=products\\dotnet\\install\\welsadex_sql_handler.exe");
				Console.Out.WriteLine("+PARAM SQL_INSTANCE={0}", sqlServer2005InstanceName);
				Console.Out.WriteLine("+");

			}
						
			// Compared as a string, so only exactly "0" counts as the last instance; a value like
			// "00" takes the else branch.
			if (agentsAmount.Equals("0"))
			{
				// Windows sets this only for a 32-bit process on 64-bit Windows. When it is null,
				// the three-step 32-bit message is used.
				string arch = System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432");

				logWrapper.WriteToLog ( LogWrapper.LOG_LEVEL.CONFIG , "Shutting down collector...");
				// A failed stop is only logged; the instructions are still printed.
				int errorCode = CollectorLib.RunProc("products\\dotnet\\bin\\welsadex_dncol_control.exe", "-t DNCOL -o stop", false, true, true, null);

				if (errorCode != 0) {
					logWrapper.WriteToLog ( LogWrapper.LOG_LEVEL.ERROR , "Failed to shutdown collector, reason="+ CollectorLib.StdoutResult);
				}
				
				//last instance was deleted
				if(arch != null && arch.Equals("AMD64"))
				{
					Console.Out.WriteLine("+24160:You have uninstalled the last instance on the %SERVER% server.~If you are not going to install more instances on this server in the near future, you must perform the following steps:~~1. Open the Command Prompt.~2. Change the directory to the &lt;i3 root&gt;~3. Run %FILE1%.~4. Run %FILE2%.~5. Run %FILE3%.~6. Run %FILE4%.~7. Reboot the server to stop any running #DNCOL# processes.");
				}
				else
				{
					Console.Out.WriteLine("+24160:You have uninstalled the last instance on the %SERVER% server.~If you are not going to install more instances on this server in the near future, you must perform the following steps:~~1. Open the Command Prompt.~2. Change the directory to the &lt;i3 root&gt;~3. Run %FILE1%.~4. Run %FILE2%.~5. Run %FILE3%.~6. Reboot the server to stop any running #DNCOL# processes.");
				}
				// Runs between the message line and its PARAM lines. The failure text has no "+"
				// prefix, so it sits outside the message protocol.
				errorCode = CollectorLib.RunProc("products\\dotnet\\install\\welsadex_injdn_set_i3_reg.exe", "-remove", false, true);
				if (errorCode != 0)
				{
					Console.Out.WriteLine( "Cannot set registry with I3 path, probebly registry is exist");
				}

				Console.Out.WriteLine("+PARAM SERVER={0}", localHostname);
				Console.Out.WriteLine("+PARAM FILE1=products\\dotnet\\install\\welsadex_col_service_remove.bat");
				Console.Out.WriteLine("+PARAM FILE2=products\\dotnet\\install\\welsadex_injector.exe -remove");
				// The same arch test as above keeps the FILE3/FILE4 parameters matching the
				// message variant that was chosen.
				if(arch != null && arch.Equals("AMD64"))
				{
                    // The 32-bit comm executable is renamed rather than deleted, with a tick-count
                    // suffix, for example welsadex_fp_comm32-123456.exe.
                    if (File.Exists(".\\products\\dotnet\\bin\\welsadex_fp_comm32.exe"))
                    {
                        File.Move(".\\products\\dotnet\\bin\\welsadex_fp_comm32.exe", ".\\products\\dotnet\\bin\\welsadex_fp_comm32-" + Environment.TickCount + ".exe");
                    }

					Console.Out.WriteLine("+PARAM FILE3=products\\dotnet\\install\\welsadex_injector_x64.exe -remove");
					Console.Out.WriteLine("+PARAM FILE4=products\\dotnet\\install\\welsadex_ungac_all.bat");
				}
				else
				{
					Console.Out.WriteLine("+PARAM FILE3=products\\dotnet\\install\\welsadex_ungac_all.bat");
				}
				
				Console.Out.WriteLine("+");
			}
			else
			{
				Console.Out.WriteLine("+24156:Restart the #DN# #DNCOL# via #AM#.");
				Console.Out.WriteLine("+");
			}
        }

        /// <summary>
        /// Returns 0 on the action-items path. Otherwise it returns the result of the last RunProc,
        /// so a failed ping code is overwritten by the refresh result. When sslMode is "1" it
        /// returns 0.
        /// </summary>
        public static int Main( string[] args)
        {
            CollectorLib.Init(logWrapper);
            logWrapper.WriteToLog ( LogWrapper.LOG_LEVEL.CONFIG , "CollectorUninstall Started");
            int errorCode = 0;
            string i3SiteUri = null;
            int i3SitePort = 0;
            string errorMessage = null;
            try
            {
                // All input must be read before any GetInput call.
                CollectorLib.ReadAllInput();
                homeDir = CollectorLib.GetInput(PARAM_HOME_DIR);
                instanceName = CollectorLib.GetInput(PARAM_INSTANCE_NAME);
                processName = CollectorLib.GetInput(PARAM_PROCESS_NAME);
                instanceType = CollectorLib.GetInput(PARAM_TYPE);
				detectedApp = CollectorLib.GetInput(PARAM_DETECTED_APP);
                sslMode = CollectorLib.GetInput(PARAM_SLL_MODE);
                CollectorLib.SetPath(homeDir);
				// Maps "regular" onto TYPE_GENERAL so later comparisons only need the InstancesXml
				// constants.
				if(instanceType.Equals("regular"))
				{
					instanceType =  InstancesXml.TYPE_GENERAL;
				}
				
                agentsAmount = CollectorLib.GetInput(PARAM_AGENTS_AMOUNT);
				// The SQL instance name is read only for SQL Server instances; for other types it
				// stays empty.
				if(instanceType.Equals(InstancesXml.TYPE_SQL_SERVER))
				{
					sqlServer2005InstanceName = CollectorLib.GetInput(PARAM_SQL_SERVER_INSTANCE_NAME);
				}
                // An sslMode of "1" skips the site lookup, the focal point ping and the collector
                // refresh.
                if (!sslMode.Equals("1"))
                {
                    I3HttpRequestorWrapper.I3GetSiteData(homeDir, out i3SiteUri, out i3SitePort, out localHostname, out errorMessage);
                }

                if (args.Length>0)
                {
					// Matched case-insensitively under en-US. Any other first argument does
					// nothing, and "+OK" is still printed.
					if (args[0].ToLower( new CultureInfo("en-US", false)).Equals("-action_items"))
					{
						ActionItems();
					}
                }
                else
                {
					if(!sslMode.Equals("1"))
					{
						logWrapper.WriteToLog ( LogWrapper.LOG_LEVEL.CONFIG , "Checking FP is up...");
						String dummeyText = "dummey text";
                        errorCode = CollectorLib.RunProc("infra\\bin\\psin_http_requestor.exe", "-t -d  /product_n_code/TP/FP in-ping-pong", false, true, dummeyText);

						// A failed ping prints "+FAIL" and a message, but the instance is still
						// removed below.
						if (errorCode != 0) {
							logWrapper.WriteToLog ( LogWrapper.LOG_LEVEL.ERROR , "Failed to communicate to TPM Focal Point, reason=" + CollectorLib.StdoutResult);
							Console.Out.WriteLine("+FAIL");
							//instance was installed but focal point is not ruuning!						
							Console.Out.WriteLine("+24025:Unable to communicate with #TP# #FP#. Make sure it is running in #AM#.");
						}
					}

                        try
                        {
                            InstancesXml.Load();
                            InstancesXml.DeleteInstance(instanceName);
                            InstancesXml.Save();

                        }
                        catch (Exception e)
                        {
                            logWrapper.WriteToLog ( LogWrapper.LOG_LEVEL.ERROR , "Error deleting instance in Instances.xml in CollectorUninstall : " + e.ToString());
                        }


                        try
                        {
                            InstrumentationXml.Load();
                            // The backup is taken before the instance is deleted from the file.
                            InstrumentationXml.Backup();
                            InstrumentationXml.DeleteInstance(instanceName);
                            InstrumentationXml.Save();

                        }
                        catch (Exception e)
                        {
                            logWrapper.WriteToLog ( LogWrapper.LOG_LEVEL.ERROR , "Error deleting instance in Instrumentation.xml in CollectorUninstall : " + e.ToString());
                        }

                        try
                        {
                            // Resolves to a per-instance folder such as
                            // .\products\dotnet\config\inst1.
                            DirectoryInfo dir = new DirectoryInfo(configFilePath + "\\" + instanceName);
                            if (dir.Exists)
                            {
                                // Recursive delete, so files and subfolders go with the folder.
                                dir.Delete(true);
                                logWrapper.WriteToLog ( LogWrapper.LOG_LEVEL.CONFIG , "Deleted directory " + dir.FullName + " with contents");
                            }
                        }
                        catch (Exception e)
                        {
                            logWrapper.WriteToLog ( LogWrapper.LOG_LEVEL.ERROR ,"Error deleting directory " + instanceName + " in CollectorUninstall : " + e.ToString());
                        }
						if(!sslMode.Equals("1"))
						{
							try
							{
								errorCode = CollectorLib.RunProc("products\\dotnet\\bin\\welsadex_fp_comm.exe", "", false, true, collectorRefreshXml);
								// A nonzero exit code is turned into an exception so that the
								// catch below logs it.
								if (errorCode != 0) {
									throw new Exception("Cannot refresh activity collector");
								}
								

							}
							catch (Exception e)
							{
								logWrapper.WriteToLog ( LogWrapper.LOG_LEVEL.ERROR , "Error refreshing collector in CollectorUninstall : " + e.ToString());
							}
						}
                }
				// Printed after removal or after an unknown argument, but not after action items.
				if(printOK)
				{
					Console.Out.WriteLine("+OK");
				}

                
            }
            catch (Exception e)
            {
                // Any failure not caught by an inner step ends up here and is only logged; the
                // exit code keeps its last value.
                logWrapper.WriteToLog ( LogWrapper.LOG_LEVEL.ERROR , "Error in CollectorUninstall : " + e.ToString());
            }

            logWrapper.WriteToLog ( LogWrapper.LOG_LEVEL.CONFIG , "CollectorUninstall Ended");

            return errorCode;
        }
    }
}

/*
 * Command-line entry point that checks configuration files against their schemas. Main roots the
 * process at I3_DOTNET_ROOT_FOLDER, sets up logging, initializes the config classes and then
 * parses arguments. The instrumentation file is always checked; the instances, activity collector,
 * performance counter, static counter and default instrumentation files are checked only when -i
 * is absent. Each failure goes to stderr, or to the log with -s. The exit code is the largest code
 * any check returned, or -1 for bad arguments or -help.
 */
using System;

using Alvovio.APM.I4DotNet.Collector.Files;
using Alvovio.APM.I4DotNet.Collector.Utils;

namespace Alvovio.APM.I4DotNet.Collector.Validate
{
	public sealed class Validator
	{

		/// <summary>
		/// Passed to CollectorXml.Init as this agent's name.
		/// </summary>
		private const string AGENT_NAME = "welsadex_validate";

		private const int MSG_ID_I3_LOG_CONF = 8030020;

		private static readonly string usageMessage = "Usage: <i3_root>\\products\\dotnet\\bin\\welsadex_validate.exe [-i instrumentation.xml] [-s] [-inst <instance name>]";

		private static string I3RootFolder = System.IO.Directory.GetCurrentDirectory();

		//errors at sysout or to log 
		private static bool errorsToStderr = true;

		//instrumentation.xml?
		private static bool onlyInstrumentationXml = false;

		//instance name
		private static string instanceName="";

		private static LogWrapper logWrapper = new LogWrapper();

		/// <summary>
		/// Reads options left to right. -i and -inst consume the next argument as their value, so
		/// either one given last without a value throws IndexOutOfRangeException. -i also selects
		/// the instrumentation file to check. Returns false for -help, after waiting for ENTER, and
		/// for any unknown option.
		/// </summary>
		private static bool ProcessArguments(string[] args)
		{
			int i = 0;
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Started");
			while (i < args.Length)
			{
				if (args[i].Equals("-i"))
				{
					onlyInstrumentationXml = true;
					InstrumentationXml.InstrFileName = args[i + 1];
					i += 2;
				}
				else if (args[i].Equals("-inst"))
				{
					instanceName = args[i + 1];
					i += 2;
				}
				else if (args[i].Equals("-s"))
				{
					errorsToStderr = false;
					i += 1;
				}
				else if (args[i].Equals("-help"))
				{
					Console.Error.WriteLine(usageMessage);
					Console.Error.WriteLine("Type ENTER To Continue");
					Console.In.ReadLine();
					return false;
				}
				else
				{
					Console.Error.WriteLine("Invalid parameter " + args[i]);
					Console.Error.WriteLine(usageMessage);
					return false;
				}
			}
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Ended");
			return true;
		}
		
		[STAThread]
		static int Main(string[] args)
		{
			bool validationOK = true;
			int wrc = 0;

			// Without the variable, the root stays the directory that was current at type
			// initialization and a warning is printed. The root then becomes the current directory
			// so that relative paths resolve under it.
			string envVar = System.Environment.GetEnvironmentVariable("I3_DOTNET_ROOT_FOLDER");
			if (envVar != null) 
			{
				I3RootFolder = envVar;
			}
			else 
			{
				System.Console.Error.WriteLine("*** I3_DOTNET_ROOT_FOLDER is not defined !!! ***"); 
			}

			System.IO.Directory.SetCurrentDirectory(I3RootFolder);

			logWrapper = new LogWrapper("dotnet.collector.validate.trc","dotnet.collector.validate.trc.lock");
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, MSG_ID_I3_LOG_CONF,
				"Indepth/.NET agent welsadex_validate have configured I3 log, I3 root folder is " + I3RootFolder); 

			// Every config class receives the root and logger before any check runs, since their
			// Validate methods build file paths from it.
			CollectorLib.Init(I3RootFolder, logWrapper);
			InstancesXml.Init(I3RootFolder);
			CollectorXml.Init(I3RootFolder, logWrapper, AGENT_NAME);
			CollectorXml.Load();
			PerfCountersXml.Init(I3RootFolder, logWrapper);
			DefaultInstrConfigXml.Init(I3RootFolder, logWrapper);
			ActivityCollectorXml.Init(I3RootFolder, logWrapper);
			StaticCountersXml.Init(I3RootFolder, logWrapper);
	
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Started");
			if(ProcessArguments(args))
			{

				// One errMsg is passed by reference to each check in turn, and each failure
				// message prints it right after the check that filled it.
				string errMsg = "";
				int ruleRc = InstrumentationXml.Validate(ref errMsg);
				// Math.Max keeps the largest code seen; for example, checks returning 0, 2 and 1
				// give an exit code of 2.
				wrc = Math.Max(wrc, ruleRc);
				if (ruleRc != 0)
				{
					validationOK = false;
					if (errorsToStderr)
					{
						Console.Error.WriteLine("Validation of {0} failed, Details:\n{1}\n", InstrumentationXml.InstrFileName, errMsg);
					}
					else
					{
						logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Validation of " + InstrumentationXml.InstrFileName + " failed, Details:\n" + errMsg);
                    }
				}
				
				// With -i the run stops after the instrumentation file.
				if(onlyInstrumentationXml == false)
				{

					ruleRc = InstancesXml.Validate (ref errMsg);
					wrc = Math.Max(wrc, ruleRc);
					if (ruleRc != 0)
					{
						validationOK = false;
						if (errorsToStderr)
						{
							Console.Error.WriteLine("Validation of {0} failed, Details:\n{1}\n", InstancesXml.InstancesFileName, errMsg);
						}
						else
						{
							logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Validation of " + InstancesXml.InstancesFileName + " failed, Details:\n" + errMsg);
						
                        }
					}
					// -inst re-initializes ActivityCollectorXml with the instance name just before
					// its check, so that check uses it.
					if (!instanceName.Equals(""))
					{
						ActivityCollectorXml.Init(I3RootFolder, logWrapper, instanceName);
					}
					ruleRc = ActivityCollectorXml.Validate(ref errMsg);
					wrc = Math.Max(wrc, ruleRc);
					if (ruleRc != 0)
					{
						validationOK = false;
						if (errorsToStderr)
						{
							Console.Error.WriteLine("Validation of {0} failed, Details:\n{1}\n", ActivityCollectorXml.ActivityCollectorXmlFileName, errMsg);
						}
						else
						{
							logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Validation of " + ActivityCollectorXml.ActivityCollectorXmlFileName + " failed, Details:\n" + errMsg);
						}
					}

					ruleRc = PerfCountersXml.Validate (ref errMsg);
					wrc = Math.Max(wrc, ruleRc);
					if (ruleRc != 0)
					{
						validationOK = false;
						if (errorsToStderr)
						{
							Console.Error.WriteLine("Validation of {0} failed, Details:\n{1}\n", PerfCountersXml.PerfCountersXmlFileName, errMsg);
						}
						else
						{
							logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Validation of " + PerfCountersXml.PerfCountersXmlFileName + " failed, Details:\n" + errMsg);
						}
                    }
					ruleRc = StaticCountersXml.Validate (ref errMsg);
					wrc = Math.Max(wrc, ruleRc);
					if (ruleRc != 0)
					{
						validationOK = false;
						if (errorsToStderr)
						{
							Console.Error.WriteLine("Validation of {0} failed, Details:\n{1}\n", StaticCountersXml.StaticCountersXmlFileName, errMsg);
						}
						else
						{
							logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Validation of " + StaticCountersXml.StaticCountersXmlFileName + " failed, Details:\n" + errMsg);
						}
					}
					ruleRc = DefaultInstrConfigXml.Validate(ref errMsg);
					wrc = Math.Max(wrc, ruleRc);
					if (ruleRc != 0)
					{
						validationOK = false;
						if (errorsToStderr)
						{
							Console.Error.WriteLine("Validation of {0} failed, Details:\n{1}\n", DefaultInstrConfigXml.DefaultInstrConfigXmlFileName, errMsg);
						}
						else
						{
							logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Validation of " + DefaultInstrConfigXml.DefaultInstrConfigXmlFileName + " failed, Details:\n" + errMsg);
						}
				
					}
				}
				// Success is printed only when output goes to stderr; with -s a clean run writes
				// nothing but log lines.
				if (validationOK)
				{
					if (errorsToStderr)
					{
						Console.Error.WriteLine("Validation OK");
					}
				}
			}
			else
			{
				// -1 marks an argument problem, which includes -help.
				wrc = -1;
			}
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Ended, rc=" + wrc);
			return wrc;
		}
	}
}

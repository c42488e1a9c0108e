/*
 * Checks at install time whether a process named on the input can be set up for monitoring, and
 * reports the result on standard output and as the exit code. Main reads the parameters through
 * CollectorLib and splits the process name into a file name and a directory. With no directory,
 * only the .exe extension is checked and the name is looked up in the exe-name table of
 * InstancesXml. With a directory, IsValidInstance first probes the file as a .NET assembly, then
 * the name is looked up in the processes table. The helpers leave their failure text in the shared
 * static errorReason, which Main then logs or prints.
 */
using System;

using Alvovio.APM.I4DotNet.Collector.Utils;
using Alvovio.APM.I4DotNet.Collector.Files;
using System.Collections;
using System.Globalization;
using System.IO;

namespace Alvovio.APM.I4DotNet.Collector.Install
{
public sealed class VerifyAssembly
{
	/* COMMANG LINE ARGUMENTS */
	private static string homeDir = "";
	/// <summary>
	/// Filled from the process-name input; may be a bare file name or a full path, and Main splits
	/// it into exeName and pathName.
	/// </summary>
	private static string processName = "";
	/// <summary>
	/// The input value "regular" is rewritten to InstancesXml.TYPE_GENERAL, and only that value
	/// makes IsValidInstance run the assembly probe.
	/// </summary>
	private static string type = "";
	/// <summary>
	/// Only the exact value "REINSTALL" changes behaviour: it skips the log line about an already
	/// defined instance.
	/// </summary>
	private static string installMode = "";

	/// <summary>
	/// Relative path of the probe tool run by IsValidInstance; its exit status decides whether the
	/// file counts as a .NET module.
	/// </summary>
	private static readonly string assemblyLinkerVersion = @"products\dotnet\install\welsadex_assembly_linkerver.exe";

	/* PARAMETERS */
	private static readonly string HOME_DIR = "home-dir";
	private static readonly string PROCESS_NAME = "process-name";
	private static readonly string TYPE = "type";
	private static readonly string INSTALL_MODE = "install-mode";

	/* STATUS */
	private static readonly int SUCCESS = 0;
	/// <summary>
	/// Exit codes returned by Main; PROCESS_EXISTS is not returned by any path in Main.
	/// </summary>
	private static readonly int NOT_DOTNET_ASSEM = 1;
	private static readonly int PROCESS_EXISTS = 2;
	private static readonly int NO_PATH_NO_EXE = 3;
	private static readonly int OTHER_ERROR = 4;

	/// <summary>
	/// Shared between the helpers and Main: a helper sets it on failure, and Main logs it or prints
	/// it after "+PARAM REASON=".
	/// </summary>
	private static string errorReason = "";

	private static readonly string VALID_EXTENSION = "exe";
	private static readonly string I3RootFolder = System.IO.Directory.GetCurrentDirectory();

	/// <summary>
	/// Accepts only names whose text after the last dot is "exe" in any case, e.g. "App.EXE" gives
	/// dot at 3 and extension "EXE", so true; "app", "app." and ".exe" leave the extension empty
	/// and fail.
	/// </summary>
	private static bool IsValidExtension(string exeName)
	{
		string extension = "";

		int dotPosition = exeName.LastIndexOf('.');
		if (dotPosition>0 && dotPosition < exeName.Length)
			extension = exeName.Substring(dotPosition+1);

		// A fixed culture is used so the lower-casing does not depend on the machine's locale.
		if (extension.ToLower(new CultureInfo("en-US", false)) == VALID_EXTENSION)
			return true;
		else
		{
			errorReason="Not an exe file : " + exeName + " (No path provided)";
			return false;
		}
	}

	/* check if process is a valid .NET process */
	private static bool IsValidInstance(string fileName)
	{
		bool result;
		// Files of other types are accepted without running the probe.
		if(type.Equals(InstancesXml.TYPE_GENERAL))
		{
			try
			{
				int status;
				// The file name is wrapped in quotes so a path with spaces reaches the tool as one
				// argument.
				status = CollectorLib.RunProc(assemblyLinkerVersion,"\""+fileName+"\"",false,true,true,null);
				// Statuses 6, 7, 8 and 11 are accepted and reported as the framework versions
				// printed below; any other status sets errorReason and fails.
				if (status == 6 || status == 7)
				{
					System.Console.Out.WriteLine("{0} is FW1.1 Module", fileName );
					result = true;
				}
				else if (status == 8)
				{
					System.Console.Out.WriteLine("{0} is FW2.0 Module", fileName );
					result = true;
				}
				else if (status == 11)
				{
					System.Console.Out.WriteLine("{0} is FW4.5 Module", fileName );
					result = true;
				}
				else
				{
					errorReason = "This is NOT a .NET file";
					result = false;
				}
			}
			catch(Exception e)
			{
				// A failure to run the tool is turned into a false result with the exception text,
				// rather than thrown to Main.
				errorReason = "Unexpected error "+e.ToString();
				result = false;
			}
		}
		else
		{
			/* do not check if it is a .NET file */
			result = true;
		}

		return result;
	}

	/// <summary>
	/// Prints "+OK" and returns SUCCESS when checks pass. The early returns NO_PATH_NO_EXE and
	/// NOT_DOTNET_ASSEM print nothing to standard output. Unexpected exceptions print a "+FAIL"
	/// block and return OTHER_ERROR.
	/// </summary>
	public static int Main(string[] args)
	{
		logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Started");
		// Must run before ReadAllInput and GetInput, which read the parameters through
		// CollectorLib.
		CollectorLib.Init(I3RootFolder, logWrapper); //need to do this  for reading input
		try
		{
			//process input, and get all parameters
			CollectorLib.ReadAllInput();

			//get home dir
			homeDir = CollectorLib.GetInput(HOME_DIR);
			//get process name
			processName = CollectorLib.GetInput(PROCESS_NAME);
			//get type
			type = CollectorLib.GetInput(TYPE);
			if (type.Equals("regular")) type = InstancesXml.TYPE_GENERAL;
			//install mode
			installMode = CollectorLib.GetInput(INSTALL_MODE);

			String exeName = "";
			String pathName = "";
			// Fills exeName and pathName from processName; an empty pathName selects the name-only
			// branch below.
			CollectorLib.SeparatePath(processName, ref exeName , ref pathName);
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Home dir     :"+ homeDir);
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Process name :"+ processName);
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Type         :"+ type);
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Install Mode :"+ installMode);
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "exeName      :"+ exeName);
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "pathName     :"+ pathName);
			

			if (pathName.Equals("")) //if path name empty then only exename provided
			{
				//check for valid extension
				if (! IsValidExtension(exeName))
				{
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, errorReason);
					return NO_PATH_NO_EXE;
				}
				InstancesXml.Init(I3RootFolder);
				InstancesXml.Load();
				Hashtable exeNameHash = InstancesXml.ExeNameHash;
				

				// A match here is only logged; the run still continues to "+OK".
				if (exeNameHash.ContainsKey(exeName))
				{
					if ( installMode.Equals("REINSTALL"))
					{
						logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Not doing verification because exe name not changed");
					}
					else
					{
						/* process name already exists */
						InstancesXml.instanceData instData = (InstancesXml.instanceData)exeNameHash[exeName];
						logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Instance " + instData.name+ " already defined for process " + exeName);
					}
				}
			}
			else
			{
				//check if it is a valid .NET process
				if (! IsValidInstance(processName))
				{
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, errorReason);
					return NOT_DOTNET_ASSEM;
				}

				InstancesXml.Load();
				Hashtable processesHash = InstancesXml.ProcessesHash;

				// Matches either the full path or the bare file name, so an instance registered
				// under either form is found.
				if (processesHash.ContainsKey(processName) || processesHash.ContainsKey(exeName))
				{
					if ( installMode.Equals("REINSTALL"))
					{
						logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Not doing verification because exe name not changed");
					}
					else
					{
						/* process name already exists */
						string whichName;
						// Prefers the full-path entry when both forms exist.
						if (processesHash[processName] != null)
							whichName = processName;
						else
							whichName = exeName;
						InstancesXml.instanceData instData = (InstancesXml.instanceData)processesHash[whichName];
						logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Instance " + instData.name+ " already defined for process " + exeName);
					}
				}
			}
			System.Console.Out.WriteLine("+OK");
		}
		catch(DirectoryNotFoundException)
		{
			// A missing Instances.xml ends the run with SUCCESS but without printing "+OK".
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "File Instances.xml not found, assuming that this is the first AppTier installation");
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Ended");
			return SUCCESS;
		}
		catch(FileNotFoundException)
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Instances.xml not found, assuming that this is the first AppTier installation");
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Ended");
			return SUCCESS;
		}
		catch(Exception e)
		{
			/* unexpected error */
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Verifier Terminated, ex="+e.Message, e.StackTrace);
			// Keeps a reason already set by a helper; otherwise the exception message becomes the
			// reason.
			if (errorReason.Equals("")) errorReason = e.Message;
			// The failure block has three lines: "+FAIL", a message template with a %REASON%
			// placeholder, and the parameter that fills it.
			System.Console.Out.WriteLine("+FAIL");
			System.Console.Out.WriteLine("+24020:General installation error - %REASON%.");
			System.Console.Out.WriteLine("+PARAM REASON="+errorReason);
			return OTHER_ERROR;
		}
		logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Ended");
		return SUCCESS;
	}

	/* logging */
	static LogWrapper logWrapper = new LogWrapper("dotnet.collector.install.trc", "dotnet.collector.install.trc");
}
}

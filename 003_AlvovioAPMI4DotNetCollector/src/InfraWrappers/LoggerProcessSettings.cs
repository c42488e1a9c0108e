/*
 * Applies process-wide logger settings through the native logging library: the agent identity
 * fields, semaphore use for multi-threaded processes and the root folder. Setting the root folder
 * also extends the process PATH with two bin folders under it before the folder is handed to the
 * logger.
 */
using System;
using System.Runtime.InteropServices;


namespace Alvovio.APM.I4DotNet.Collector.InfraWrappers
{
	/// <summary>
	/// Summary description for LoggerProcessSettings.
	/// </summary>
	public sealed class LoggerProcessSettings
	{
		[ DllImport("kernel32.dll" , EntryPoint="SetEnvironmentVariableA" ,
			  SetLastError=true) ]
		private static extern int SetEnvironmentVariableA (string lpName, string lpValue);

		public static void setProcessAgent(string fileName , 
			string productCode , 
			string installationCode , 
			string technologyCode , 
			string instanceName )
		{
			LoggerDllFunctions.psin_log_agent_properies_type agentProps = new LoggerDllFunctions.psin_log_agent_properies_type() ;

			// Reset first so the native side fills defaults; the five strings then land in inline
			// fields cut to 1023, 2, 5, 2 and 1023 characters.
			LoggerDllFunctions.psin_log_reset_agent_properties(ref agentProps);

			agentProps.szLoggerName			= fileName ;
			agentProps.szProductCode		= productCode ;
			agentProps.szInstallationCode	= installationCode ;
			agentProps.szTechnologyCode		= technologyCode ;
			agentProps.szInstanceName		= instanceName ;

			LoggerDllFunctions.psin_log_set_agent_properties(ref agentProps);
		}

		public static void setAsMultiThreadedApplication()
		{
			LoggerDllFunctions.psin_log_use_semaphores();
		}

		public static void setI3RootFolder(string folder) 
		{
			setPath(folder);

			LoggerDllFunctions.psin_log_set_root_folder(folder);
		}

		private static void setPath(string folder)
		{
			string oldPath = Environment.GetEnvironmentVariable("PATH");
			// For folder C:\root this appends ";C:\root\infra\bin;C:\root\products\dotnet\bin" to
			// PATH.
			string infraBinPath = folder + "\\infra\\bin";
			oldPath = oldPath + ";" + infraBinPath;
			string productsBinPath = folder + "\\products\\dotnet\\bin";
			oldPath = oldPath + ";" + productsBinPath;
			if (oldPath.ToLower().IndexOf(productsBinPath.ToLower()) == -1)
			{
				return;
			}
			// The Win32 call changes the process environment, whose PATH Windows searches for DLLs
			// loaded later; its result is ignored.
			SetEnvironmentVariableA("PATH" , oldPath);
		}
	}
}

/*
 * Sends log messages to one of several sinks, picked by the constructor used: nowhere, the
 * I4NLogger, or an appending text file shared between processes through a named mutex. Every
 * public WriteToLog overload forwards to the private WriteToLog with skipFrames 1 and a count of
 * filled arguments. That method uses the count to pick the logger call and uses a stack frame to
 * tag each entry with the caller's file, line and method.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.IO;

using I4NLogger = Alvovio.APM.I4DotNet.Collector.InfraWrappers.Logger;

namespace Alvovio.APM.I4DotNet.Collector.Utils
{
    /*
     * This class is a wrapper for a logger to be used by InfraWrappers.
     * The logger can be i3's Logger of a simple file logger.
     */
    internal sealed class LogWrapper
    {
	internal enum LOG_LEVEL
	{
	    ERROR, WARNING, INFO, CONFIG, FINE, FINER, FINEST
	}

        /// <summary>
        /// Indexed by (int)LOG_LEVEL, so its order must match the LOG_LEVEL declaration exactly.
        /// </summary>
        private static readonly string[] logLevelLabel =
        {
            "ERROR", "WARNING", "INFO", "CONFIG", "FINE", "FINER", "FINEST"
        };

	private enum LOG_TYPE
	{
	    LOG_NONE, LOG_CONSOLE, LOG_SIMPLE, LOG_I3
	}

	private static readonly string FILE_PATH_SEP = "\\";
	private static readonly string logsDir = "logs";

	private I4NLogger i3Logger;

	private LOG_TYPE logType;
	private string logFileName = "";
	private string logFileMutexName = "";
	private bool enabled = true;

	private static string LogsDir
	{
	    get
	    {
		return logsDir;
	    }
	}
	internal string LogFileName
	{
	    get
	    {
		return logFileName;
	    }
	}
	internal string LogFileMutexName
	{
	    get
	    {
		return logFileMutexName;
	    }
	}
	internal bool Enabled
	{
	    get
	    {
		return this.enabled;
	    }
	    set 
	    {
		this.enabled = value;    
	    }
	}

	// This constructoe will use no logger.
	internal LogWrapper()
	{
	    // With LOG_NONE every WriteToLog call returns without output.
	    logType = LOG_TYPE.LOG_NONE;
	}

	/*
	 * This constructor will use i3's logger
	 */
	internal LogWrapper(I4NLogger newI3Logger)
	{
	    logType = LOG_TYPE.LOG_I3;
	    i3Logger = newI3Logger;
	}

	/*
	 * This constructor will use file logger in csharp
	 */
	internal LogWrapper(string newLogFileName, string newMutexName)
	{
	    logType = LOG_TYPE.LOG_SIMPLE;
	    // The path is relative, so the file lands in a logs folder under the process's current
	    // directory; for example "agent.log" becomes "logs\agent.log".
	    logFileName = logsDir + FILE_PATH_SEP + newLogFileName;
	    // Processes that pass the same mutex name take turns appending, so their entries do not
	    // interleave.
	    logFileMutexName = newMutexName;
	}

	/*
	 * Write log
	 */
	private void WriteToLog(int skipFrames, LOG_LEVEL logLevel, int resourceId,
				string str, int argc,
				string arg1, string arg2, string arg3, string arg4)
	{
	    // Setting Enabled to false drops every message, whatever the sink.
	    if (enabled)
	    {
		switch (logType)
		{
		case LOG_TYPE.LOG_NONE:
		    break;

		case LOG_TYPE.LOG_CONSOLE:
		    System.Console.Out.WriteLine("{0} {1} {2}-{3}: {4}",
					DateTime.Now,
					Process.GetCurrentProcess().MainModule.ModuleName,
					logLevelLabel[(int)logLevel],
					resourceId,
					str);
		    break;

		case LOG_TYPE.LOG_I3:
		    // INFO is the fallback; the switch below replaces it for each defined level.
		    Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level i3LogLevel = Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.INFO;

		    switch (logLevel)
		    {
		    case LOG_LEVEL.ERROR:
			i3LogLevel = Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.SEVERE;
			break;
		    case LOG_LEVEL.WARNING:
			i3LogLevel = Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.WARNING;
			break;
		    case LOG_LEVEL.CONFIG:
			i3LogLevel = Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.CONFIG;
			break;
		    default:
			// INFO, FINE, FINER and FINEST map to the logger levels of the same name, while ERROR
			// maps to SEVERE.
			if (logLevel == LOG_LEVEL.INFO)
			    i3LogLevel = Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.INFO;
			else if (logLevel == LOG_LEVEL.FINE)
			    i3LogLevel = Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.FINE;
			else if (logLevel == LOG_LEVEL.FINER)
			    i3LogLevel = Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.FINER;
			else if (logLevel == LOG_LEVEL.FINEST)
			    i3LogLevel = Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.FINEST;
			break;
		    }

		    // Frames are counted from the public overload that called this private method. The
		    // public overloads pass 1, which selects the code that called the overload.
		    StackFrame stFrame = new StackFrame(skipFrames + 1, true);
		    string sourceFile = stFrame.GetFileName();
		    System.Reflection.MethodBase method = stFrame.GetMethod();
		    if (method != null)
		    {
			// The result looks like "file [Namespace.Class:Void Method()]"; if no debug symbols
			// are found, GetFileName returns null and only the bracketed part remains.
			sourceFile += " [" + method.DeclaringType.FullName + ":" + method + "]";
		    }

		    // argc decides how many of arg1 to arg4 reach the logger; the unused ones hold empty
		    // strings and are left out. Only this sink receives the arguments, since the console
		    // and file sinks write str alone.
		    switch (argc)
		    {
		    case 1:
			i3Logger.log(sourceFile, stFrame.GetFileLineNumber(), i3LogLevel, resourceId, str, arg1);
			break;
		    case 2:
			i3Logger.log(sourceFile, stFrame.GetFileLineNumber(), i3LogLevel, resourceId, str, arg1, arg2);
			break;
		    case 3:
			i3Logger.log(sourceFile, stFrame.GetFileLineNumber(), i3LogLevel, resourceId, str, arg1, arg2, arg3);
			break;
		    case 4:
			i3Logger.log(sourceFile, stFrame.GetFileLineNumber(), i3LogLevel, resourceId, str, arg1, arg2, arg3, arg4);
			break;
		    default:
			i3Logger.log(sourceFile, stFrame.GetFileLineNumber(), i3LogLevel, resourceId, str);
			break;
		    }
		    break;

		case LOG_TYPE.LOG_SIMPLE:
		    // The named mutex is opened or created on each call and disposed when the call ends.
		    using (Mutex mutex_obj = new Mutex(false, logFileMutexName))
		    {
		    StreamWriter writer = null;
		    bool bLocked = false;

		    try
		    {
			// Waits at most two seconds; on timeout the message is written to standard error
			// instead and never reaches the file.
			bLocked = mutex_obj.WaitOne(new TimeSpan(0, 0, 2), false);
			if (!bLocked)
			{
			    Console.Error.WriteLine("Could not aquire file {0}, msg={1}, process name={2}",
				logFileName, str, Process.GetCurrentProcess().ProcessName);
			}
			else
			{
			    writer = new StreamWriter(logFileName, true);
			    writer.WriteLine("========================================");
			    writer.WriteLine("Time\t:{0}", DateTime.Now);
			    writer.WriteLine("Process\t:{0}", Process.GetCurrentProcess().MainModule.ModuleName);
			    // Uses the same frame offset as the I3 branch, so skipFrames 1 names the code that
			    // called a public overload.
			    StackFrame stFrameLoc = new StackFrame(skipFrames + 1, true);
			    System.Reflection.MethodBase methodLoc = stFrameLoc.GetMethod();
			    if (methodLoc != null)
			    {
				writer.WriteLine("Class\t:{0}", methodLoc.DeclaringType.FullName);
				writer.WriteLine("Method\t:{0}", methodLoc);
			    }
			    writer.WriteLine("Src\t:{0}", stFrameLoc.GetFileName() + ":" + stFrameLoc.GetFileLineNumber());
			    writer.WriteLine("{0}-{1}\t:{2}", logLevelLabel[(int)logLevel], resourceId, str);
			    writer.WriteLine("");
			    writer.Flush();
			}
		    }
		    catch (Exception e)
		    {
			// Write failures are reported to standard error and swallowed, so logging never throws
			// into the caller.
			Console.Error.WriteLine("Can not write to log: {0}: {1}", logFileName, e.ToString());
		    }
		    finally
		    {
			if (mutex_obj != null)
			{
			    // Releases only when WaitOne succeeded, because releasing a mutex this thread does
			    // not own throws.
			    if (bLocked)
			    {
				mutex_obj.ReleaseMutex();
			    }
			}
			if (writer != null)
			{
			    writer.Close();
			}
		    }
		    }
		    break;
		}
	    }
	}

	internal void WriteToLog(LOG_LEVEL logLevel, string str, string nextLineStr)
	{
	    // Joins the two parts with a newline and logs them as a single message with resource id 0.
	    WriteToLog(1, logLevel, 0, str + "\n" + nextLineStr, 0, "", "", "", "");
	}

	internal void WriteToLog(LOG_LEVEL logLevel, string str)
	{
	    WriteToLog(1, logLevel, 0, str, 0, "", "", "", "");
	}

	internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, string str)
	{
	    // Overloads that take no resourceId pass 0 instead.
	    WriteToLog(1, logLevel, resourceId, str, 0, "", "", "", "");
	}

	internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, string str, string arg1)
	{
	    // arg1 is forwarded only to the I3 logger; the console and file sinks write str unchanged.
	    WriteToLog(1, logLevel, resourceId, str, 1, arg1, "", "", "");
	}

	internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, string str, string arg1, string arg2)
	{
	    WriteToLog(1, logLevel, resourceId, str, 2, arg1, arg2, "", "");
	}

	internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, string str, string arg1, string arg2, string arg3)
	{
	    WriteToLog(1, logLevel, resourceId, str, 3, arg1, arg2, arg3, "");
	}

	internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, string str, string arg1, string arg2, string arg3, string arg4)
	{
	    WriteToLog(1, logLevel, resourceId, str, 4, arg1, arg2, arg3, arg4);
	}
    }
}

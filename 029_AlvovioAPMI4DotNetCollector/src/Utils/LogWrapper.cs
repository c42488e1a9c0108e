using System;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;

namespace Alvovio.APM.I4DotNet.Collector.Utils
{
    internal sealed class LogWrapper
    {
    	/// <summary>
    	/// The order must match LOG_LEVEL, because labels are looked up by the enum's integer
    	/// value.
    	/// </summary>
    	private static readonly string[] logLevelLabel = new string[] {"ERROR", "WARNING", "INFO", "CONFIG", "FINE", "FINER", "FINEST"}; 

        internal enum LOG_LEVEL {ERROR, WARNING, INFO, CONFIG, FINE,FINER, FINEST}
        
        /// <summary>
        /// No constructor selects LOG_CONSOLE, so console output is never used.
        /// </summary>
        private enum LOG_TYPE {LOG_NONE, LOG_CONSOLE, LOG_SIMPLE, LOG_I3}

        private static readonly string FILE_PATH_SEP = "\\";


        private string logFileName="";
        private string logFileMutexName="";

        private bool enabled=true;

        private LOG_TYPE logType=LOG_TYPE.LOG_NONE;

        private Logger i3Logger=null;

        private static readonly string logsDir="logs";
        private static string LogsDir
        {
        	get{ return logsDir;}
        }

        internal string LogFileName
        {
        	get{ return logFileName;}
        }

        internal string LogFileMutexName
        {
        	get{ return logFileMutexName;}
        }

        internal bool Enabled
        {
        	get{ return enabled;}
       		set{ enabled=value;}
        }
        
        /// <summary>
        /// Sets the instance to NO logging mode
        /// </summary>
        internal LogWrapper()
        {
            logType=LOG_TYPE.LOG_NONE;
        }

        /// <summary>
        /// Sets the instance to I3 log mode mode and
        /// the logger is passed in newI3Logger
        /// </summary>
        /// <param name="newI3Logger">
        /// Logger
        /// </param>
        internal LogWrapper(Logger newI3Logger)
        {
            logType=LOG_TYPE.LOG_I3;
            i3Logger=newI3Logger;
        }

        /// <summary>
        /// Sets the instance to simpleLog logging mode
        /// and the log is written into file newLogFileName
        /// it will use newMutexName to prevent
        /// multiple threads to access the file
        /// </summary>
        /// <param name="newLogFileName">
        /// log file name
        /// </param>
        /// <param name="newMutexName">
        /// mutex name to be used
        /// </param>
        internal LogWrapper(string newLogFileName, string  newMutexName)
        {
            logType=LOG_TYPE.LOG_SIMPLE;
            // save the log file name
            logFileName=logsDir+FILE_PATH_SEP+newLogFileName;
            logFileMutexName=newMutexName;
        }



        /// <summary>
        /// Writes string to log
        /// </summary>
        /// <param name="str">
        /// Log message
        /// </param>
        internal void WriteToLog(LOG_LEVEL logLevel, string str, string nextLineStr)
        {
            // The second string goes on a new line of the same entry.
            WriteToLog(1, logLevel, 0, str+"\n"+nextLineStr, 0, "", "", "", "");
        }

        /// <summary>
        /// Writes string to log
        /// </summary>
        /// <param name="str">
        /// Log message
        /// </param>
        internal void WriteToLog(LOG_LEVEL logLevel, string str)
        {
            WriteToLog(1, logLevel, 0, str, 0, "", "", "", "");
        	
        }

        /// <summary>
        /// Writes string to log
        /// </summary>
        /// <param name="resourceId">
        /// Resource id where the keywords for the message are kept in localized format
        /// </param>
        /// <param name="str">
        /// Log message
        /// </param>
        internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, string str)
        {
            WriteToLog(1, logLevel, resourceId, str, 0, "", "", "", "");
        	
        }

        /// <summary>
        /// Writes string to log
        /// </summary>
        /// <param name="resourceId">
        /// Resource id where the keywords for the message are kept in localized format
        /// </param>
        /// <param name="str">
        /// Log message
        /// </param>
        internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, string str, string arg1)
        {
            WriteToLog(1, logLevel, resourceId, str, 1, arg1, "", "", "");
        }

        /// <summary>
        /// Writes string to log
        /// </summary>
        /// <param name="resourceId">
        /// Resource id where the keywords for the message are kept in localized format
        /// </param>
        /// <param name="str">
        /// Log message
        /// </param>
        internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, string str, string arg1, string arg2)
        {
            WriteToLog(1, logLevel, resourceId, str, 2, arg1, arg2, "", "");
        }

        /// <summary>
        /// Writes string to log
        /// </summary>
        /// <param name="resourceId">
        /// Resource id where the keywords for the message are kept in localized  format
        /// </param>
        /// <param name="str">
        /// Log message
        /// </param>
        internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, string str, string arg1, string arg2, string arg3)
        {
            WriteToLog(1, logLevel, resourceId, str, 3, arg1, arg2, arg3, "");
        }

        /// <summary>
        /// Writes string to log
        /// </summary>
        /// <param name="resourceId>">
        /// Resource id where the keywords for the message are kept in localized  format
        /// </param>
        /// <param name="str">
        /// Log message
        /// </param>
        internal void WriteToLog(LOG_LEVEL logLevel, int resourceId, string str, string arg1, string arg2, string arg3, string arg4)
        {
            WriteToLog(1, logLevel, resourceId, str, 4, arg1, arg2, arg3, arg4);
        }



        /// <summary>
        /// Writes logs
        /// </summary>
        /// <param name="str">
        /// Log message
        /// </param>
        private void WriteToLog(int skipFrames, LOG_LEVEL logLevel, int resourceId, string str, int argc, string arg1, string arg2,  string arg3, string arg4)
        {
            // Setting Enabled to false drops messages for all log types.
            if (enabled==true)
            {
                switch(logType)
                {
                    case LOG_TYPE.LOG_NONE:
                    {
                        // do nothing
                        break;
                    }

                    case LOG_TYPE.LOG_CONSOLE:
                    {
                        // write to console - used when debugging
                        Console.Out.WriteLine("{0} {1} {2}-{3}: {4}", DateTime.Now, 
                        		Process.GetCurrentProcess().MainModule.ModuleName,
                        		logLevelLabel[(int)logLevel],
                        		resourceId,
                        		str);

                        break;
                    }

                    case LOG_TYPE.LOG_I3:
                    {
                    	// write to i3Logger
                    	Level logger_level=Level.INFO;
                    	switch(logLevel)
                    	{
                    		case LOG_LEVEL.ERROR:
                    		{
                    			logger_level=Level.SEVERE;
                    			break;
                    		}
                    		case LOG_LEVEL.WARNING:
                    		{
                    			logger_level=Level.WARNING;
                    			break;
                    		}
                    		case LOG_LEVEL.INFO:
                    		{
                    			logger_level=Level.INFO;
                    			break;
                    		}
                    		case LOG_LEVEL.CONFIG:
                    		{
                    			logger_level=Level.CONFIG;
                    			break;
                    		}
                    		case LOG_LEVEL.FINE:
                    		{
                    			logger_level=Level.FINE;
                    			break;
                    		}
                    		case LOG_LEVEL.FINER:
                    		{
                    			logger_level=Level.FINER;
                    			break;
                    		}
                    		case LOG_LEVEL.FINEST:
                    		{
                    			logger_level=Level.FINEST;
                    			break;
                    		}          		
                    	}
                										
                        // skipFrames 1 points past the public overload, so the file and line
                        // show the code that called it.
                        StackFrame frame = new StackFrame(skipFrames + 1, true);
                        string sourceFullName = frame.GetFileName();
                        MethodBase method = frame.GetMethod();  
                        if (method != null)
                        {
                            // DeclaringType can be null for global methods, which would throw
                            // here.
                            sourceFullName += " [" + method.DeclaringType.FullName + ":" + method.ToString() + "]";
                        }
                        
                        switch(argc)
                        {
                            case 1:
                            {
                            	i3Logger.log(sourceFullName, frame.GetFileLineNumber(), 
                                		logger_level, resourceId, 
                                		str, arg1);
                                break;
                            }
                            case 2:
                            {
                        		i3Logger.log(sourceFullName, frame.GetFileLineNumber(), 
                                		logger_level, resourceId, 
                                		str, arg1, arg2);                                           	
                                break;
                            }
                            case 3:
                            {
                                i3Logger.log(sourceFullName, frame.GetFileLineNumber(), 
                                		logger_level, resourceId, 
                                		str, arg1, arg2, arg3);                           
                                break;
                            }
                            case 4:
                            {
                            	i3Logger.log(sourceFullName, frame.GetFileLineNumber(), 
                                		logger_level, resourceId, 
                                		str, arg1, arg2, arg3, arg4);   
                                      
                                break;
                            }
                            default:
                            {
                                i3Logger.log(sourceFullName, frame.GetFileLineNumber(), 
                                		logger_level, resourceId, 
                                		str);    
                                break;
                            }
                        }

                        break;
                    }
                    
                    case LOG_TYPE.LOG_SIMPLE:
                    {
                        // No initial ownership is asked for; the WaitOne below takes the mutex.
                        Mutex fileMutex= new Mutex(false, logFileMutexName);

                    	// use the mutex to lock the file
                        try
                        {
                    		StreamWriter fp=null;

                        	bool mutexAcquired=false;

                            try
                        	{
                            	// Waits up to 2 seconds. On timeout the message goes to stderr and
                            	// is not written to the file.
                            	mutexAcquired=fileMutex.WaitOne(new TimeSpan(0,0,2),false);
                            	if (mutexAcquired==false)
                            	{
                                	Console.Error.WriteLine(
                                			"Could not aquire file {0}, msg={1}, process name={2}",
                                		logFileName,
                                		str,
                                		Process.GetCurrentProcess().ProcessName);

                            	}
                            	else
                            	{
  
    	                            // Opens, appends and closes the file on every call, so it is
    	                            // never held open between messages.
    	                            fp= new StreamWriter(logFileName , true);
        	                        fp.WriteLine("========================================");
                	                fp.WriteLine("Time\t:{0}", DateTime.Now);
                        	        fp.WriteLine("Process\t:{0}", Process.GetCurrentProcess().MainModule.ModuleName);
                            	    StackFrame frame = new StackFrame(skipFrames + 1, true);
                                	MethodBase method = frame.GetMethod();  
                                	if (method != null)
                                	{
                                    	fp.WriteLine("Class\t:{0}", method.DeclaringType.FullName);
                                    	fp.WriteLine("Method\t:{0}", method.ToString());
                                	}
                                	fp.WriteLine("Src\t:{0}", frame.GetFileName()+":"+frame.GetFileLineNumber());
                                	fp.WriteLine("{0}-{1}\t:{2}",logLevelLabel[(int)logLevel], resourceId, str);
                        	        fp.WriteLine("");
	                                fp.Flush();
                                }
                        	}
                        	catch(Exception e)
                        	{
                        		Console.Error.WriteLine("Can not write to log: {0}: {1}", logFileName, e.ToString());
                        	}
                        	finally
                        	{
                            	// The mutex is released only if the wait succeeded, because
                            	// releasing one that is not owned throws.
                            	if (fileMutex!=null && mutexAcquired)
                            	{
                                	fileMutex.ReleaseMutex();
                            	}
                            	if (fp!=null)
                            	{
                                	fp.Close();
                            	}
                        	}
                        }
                        finally
                        {
                        	if (fileMutex!=null)
                        	{
                        		fileMutex.Close();
                        	}
                        }
                        break;
                	}
                }
            }
        }
    }
}

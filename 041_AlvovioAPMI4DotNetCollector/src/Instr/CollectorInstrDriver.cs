/*
 * Loads .NET assemblies for one instance and calls a single constructor or public static method
 * from each, optionally while impersonating another Windows user. Main holds a named mutex, picks
 * the root folder, parses arguments into static fields, puts the product bin folder at the front
 * of Path, sets up logging and then runs ProcessOperation, which reads those fields.
 * ProcessOperation collects the files, calls invokeDll on each one, and then logs any file whose
 * bare name has no match among the .dll and .exe files under the root's cache\instr folder. Main
 * returns 0 when at least one file was invoked and -1 otherwise.
 */
using Alvovio.APM.I4DotNet.Collector.Utils;
using Alvovio.APM.I4DotNet.Collector.Security;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections;
using System.Reflection;
using System.Threading;
using System.Globalization;
using System.Security;
using System.Security.Principal;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;



namespace Alvovio.APM.I4DotNet.Collector.Instr {
public sealed class CollectorInstrDriver
{

	/// <summary>
	/// A named mutex is shared by every process that opens the same name, so all copies of this
	/// tool use the same lock.
	/// </summary>
	private static readonly String mutexName = "dotnet.collector.instr.template.lock";
    /// <summary>
    /// Taken in Main and released when Main ends, so a second copy started meanwhile waits there.
    /// </summary>
    private static Mutex myMutex = new Mutex(false, mutexName);


    private static Alvovio.APM.I4DotNet.Collector.InfraWrappers.Logger i3Logger = null;
	private static Alvovio.APM.I4DotNet.Collector.Utils.LogWrapper i3LogWrapper =null;
	/// <summary>
	/// Set when the type is initialized and replaced in Main by I3_DOTNET_ROOT_FOLDER when that
	/// variable is non-empty; the Path change, the logger and the cache\instr lookup all build
	/// their paths from it.
	/// </summary>
	private static string I3RootFolder = Directory.GetCurrentDirectory();
	private const string AGENT_NAME = "welsadex_instr_driver";
	
	private static String instName = null;

	private static String dllsPathName = "";
	/// <summary>
	/// When true, dllsPathName names one file; when false, it names a folder that is scanned for
	/// .dll and .exe files.
	/// </summary>
	private static bool singleDll = false;

	private static bool userNameFlag = false;
	private static String userName = "";

	private static bool passwordFlag = false;
	private static String password = "";

	private static bool domainFlag = false;
	private static String domain = "";

	private static readonly String usageMessage =
		"Usage: <i3_root>\\products\\dotnet\\bin\\welsadex_instr_driver.template.exe [-k <instance name>] [ <-f dlls-folder-name> | <-dll dll-name> ] [-user <username>] [-pwd <password>] [-domain <domain-name>]";

	private const int MSG_ID_I3_LOG_CONF = 8030020;


	[DllImport("kernel32.dll", SetLastError=true, CharSet = CharSet.Auto, EntryPoint = "SetEnvironmentVariable")]
	static extern bool SetEnvironmentVariable(string lpName, string lpValue);
	
	

	/// <summary>
	/// While the log wrapper is null, which is the case before logging is set up or when setup
	/// fails, the message goes only to stdout; otherwise it is logged and also echoed to stdout.
	/// </summary>
	private static void WriteToLog(String str,LogWrapper.LOG_LEVEL logLevel)
	{
		if (i3LogWrapper!=null)
		{
			i3LogWrapper.WriteToLog(logLevel,str);
		}
		Console.Out.WriteLine(str);
	}

	// access all methods in the dll and invoke them (we don't know the class names)
	private static bool invokeDll(String _dllName)
	{
		Assembly assem = null;
		bool rc = false;
		try
		{
			// Any load failure is caught below and logged, and the method then returns false.
			assem = Assembly.LoadFrom(_dllName);

			foreach( Module mod in assem.GetModules())
			{
				try
				{
					foreach(Type type in mod.GetTypes())
					{
						try
						{
							foreach(ConstructorInfo constructor in type.GetConstructors())
							{               

								try
								{
									// A constructor that takes parameters gets an array of nulls,
									// one per parameter, so it can run only if it accepts null
									// arguments.
									if(constructor.GetParameters().Length == 0)
										constructor.Invoke(null);
									else
										constructor.Invoke(new object[constructor.GetParameters().Length]);

									// The first constructor that runs without throwing ends the
									// whole scan, so at most one member per file is invoked.
									rc = true;
									return rc;
								}
								catch(Exception) { }
							}
						}
						catch(Exception e) 
						{
							WriteToLog(" Can't inVoke null ctor " + e.ToString(), LogWrapper.LOG_LEVEL.CONFIG);
						}
							
						try
						{
							// Static methods are tried only when no constructor of this type
							// succeeded. The list is limited to public static methods declared on
							// the type itself, and the object passed as the target is ignored for
							// static calls.
							foreach(MethodInfo method in type.GetMethods(BindingFlags.DeclaredOnly|BindingFlags.Static|BindingFlags.Public|BindingFlags.InvokeMethod))
							{
								try
								{ 
									method.Invoke(new object(), new object[method.GetParameters().Length]);
									rc = true;
									return rc;
								}
								catch(Exception) { }
							}
						}
						catch(Exception e) 
						{
							WriteToLog("Can't get methods of class : " + e.ToString(),LogWrapper.LOG_LEVEL.CONFIG);
						}
					}
				}
				catch(Exception e) 
				{ 	
					WriteToLog("Can't get module classes from " + _dllName + ": " + e ,LogWrapper.LOG_LEVEL.CONFIG);
				}
			}
		}
		catch(System.Security.SecurityException e)
		{
			WriteToLog("  Cannot load " + _dllName + ", code requires privilege to execute: " + e ,LogWrapper.LOG_LEVEL.CONFIG);
		}
		catch(Exception e) 
		{ 	
			WriteToLog("  Problem loading " + _dllName + ": " + e ,LogWrapper.LOG_LEVEL.CONFIG);
		}

		// rc stays false when loading failed or every attempt threw, and this message is written
		// in both cases.
		if (!rc)
		{
			WriteToLog(_dllName + " does not have any public method !!!" ,LogWrapper.LOG_LEVEL.CONFIG);
		}	
			
		return rc;
	}

	// delete the path from the files names
	private static void removeFilesPath(ArrayList _filesPath)
	{
		if(_filesPath != null)
		{	
			// Each entry that contains a backslash is replaced, in place, by the text after its
			// last backslash; for example, "C:\app\bin\a.dll" becomes "a.dll". Entries without a
			// backslash are left as they are.
			for(int i= 0; i< _filesPath.Count; i++)
			{
				for(int j = ((String)_filesPath[i]).Length-1; j>=0; j--)
				{
					if(((String)_filesPath[i])[j] == '\\')
					{
						_filesPath[i] = ((String)_filesPath[i]).Split('\\')[((String)_filesPath[i]).Split('\\').Length - 1];
						break;
					}
				}
			}
		}
	}
	
	// have to return the list of DLLs we have different of the instrumented dir
	private static void FilesNotInstrumented(ArrayList _filesPath)
	{
		if(_filesPath != null)
		{
			removeFilesPath(_filesPath);
			// FindFiles is called with includeDir false, so the cache list holds bare file names,
			// found recursively, that can be compared with the stripped names.
			String instrDir = I3RootFolder + "\\products\\dotnet\\cache\\instr";
			ArrayList instrDll = new ArrayList();
			
			CollectorLib.FindFiles(instrDll,instrDir,"*.dll",true,false);
			CollectorLib.FindFiles(instrDll,instrDir,"*.exe",true,false);
			
			foreach(String file in instrDll) 
			{
				// Each cache file removes at most one matching entry, compared without regard to
				// case. The names left in _filesPath afterwards are files that have no copy
				// anywhere under cache\instr.
				for(int j = 0; j < _filesPath.Count; j++)
				{
					if(((String)_filesPath[j]).ToLower(new CultureInfo("en-US", false)) == file.ToLower() )
					{
						_filesPath.RemoveAt(j);
						break;
					}		
				}
			}
		}
	}

	

	private static bool ProcessOperation()
	{
		bool bInstrumenteOneOrMoreFiles = false;
		WriteToLog("ProcessOperation: Started",LogWrapper.LOG_LEVEL.FINE);
	
		// These entries keep their folder prefix because includeDir is true, and the folder search
		// is not recursive. FilesNotInstrumented later rewrites this same list into bare names.
		ArrayList files = new ArrayList(); 
		ArrayList dllNotInvoked = new ArrayList(); // list of dlls for later instrumentation

		if(singleDll)
			files.Add(dllsPathName); // single dll
		else 
		{
			CollectorLib.FindFiles(files,dllsPathName,"*.dll",false,true);
			CollectorLib.FindFiles(files,dllsPathName,"*.exe",false,true);
		}

		// Impersonation happens only when both -user and -pwd were given; the domain stays ""
		// unless -domain was passed.
		if(userNameFlag && passwordFlag)
		{	
			WriteToLog("Identity Before impersonation: " + WindowsIdentity.GetCurrent().Name, LogWrapper.LOG_LEVEL.CONFIG);
			Impersonation.ChangeUser(userName, password, domain);
		}
		WriteToLog("Identity before instrumentation: " + WindowsIdentity.GetCurrent().Name,LogWrapper.LOG_LEVEL.CONFIG);
		
		// invokin the dll "object cinstructors"
		// and retrieve the list of dlls which werent invoked
		foreach(String file in files)
        {
			WriteToLog("Dll name is "+ file,LogWrapper.LOG_LEVEL.CONFIG);
			if( invokeDll(file))// call the dll
			{
				bInstrumenteOneOrMoreFiles = true;
			}
			else
			{
				dllNotInvoked.Add(file);
			}
		}
		// The original identity is restored only after every file has been invoked, so all the
		// loads run as the impersonated user.
		if(userNameFlag && passwordFlag)
		{
			// return to the old user
			Impersonation.RestoreUser();
			WriteToLog("Identity after restore: " + WindowsIdentity.GetCurrent().Name, LogWrapper.LOG_LEVEL.CONFIG);
		}
		
		WriteToLog("ProcessOperation: " + dllNotInvoked.Count + " dll not invoked ",LogWrapper.LOG_LEVEL.CONFIG);

		// This step runs after invocation no matter how many files were invoked, and it reports by
		// file name rather than by invocation result.
		FilesNotInstrumented(files);
		foreach(string file in files)
		{
			WriteToLog(file + " not instrumented !!!",LogWrapper.LOG_LEVEL.CONFIG);
		}
		WriteToLog("ProcessOperation: Ended",LogWrapper.LOG_LEVEL.FINE);

		return bInstrumenteOneOrMoreFiles;
	}


	// process the arguments given as input to this tool
	private static bool ProcessArguments(String[] args)
	{
		int CurrentIndex =0;
		// Each recognized flag takes the token that follows it as its value. A flag that is
		// repeated keeps its last value, and a token that is not a known flag makes the whole
		// parse fail.
		while(CurrentIndex < args.Length)
		{
			if(args[CurrentIndex].Equals("-k"))  // the instance Name
			{
				instName = args[CurrentIndex+1];
				CurrentIndex+=2;
				continue;
			}
			else if(args[CurrentIndex].Equals("-f"))  // a folder with Dlls to process
			{
				dllsPathName = args[CurrentIndex+1];
				CurrentIndex+=2;
				continue;
			}
			else if(args[CurrentIndex].Equals("-dll")) // path name of a Dll to process
			{
				singleDll = true;
				dllsPathName = args[CurrentIndex+1];
				CurrentIndex+=2;
				continue;
			}
			else if(args[CurrentIndex].Equals("-user")) // the user Name to be used for driver invocation (default is the installation user account)
			{
				userNameFlag = true;
				userName = args[CurrentIndex+1];
				CurrentIndex+=2;
				continue;
			}
			else if(args[CurrentIndex].Equals("-pwd")) // the user passwoed to be used with the -user flag
			{
				passwordFlag = true;
				password = args[CurrentIndex+1];
				CurrentIndex+=2;
				continue;
			}
			else if(args[CurrentIndex].Equals("-domain")) // the userDomain to be used to impersonate the user
			{
				domainFlag = true;
				domain = args[CurrentIndex+1];
				CurrentIndex+=2;
				continue;
			}
			else
			{
				return false;		
			} 
		}

		// The check below is a file check for -dll and a directory check otherwise; -k, -user,
		// -pwd and -domain are all optional.
		if(dllsPathName.Equals("")) 		// dlls path has to be given
		{
			return false;
		}
		if(singleDll)
		{
			if(!File.Exists(dllsPathName))
			{
				Console.Out.WriteLine("Could not find file "+ dllsPathName);
				return false;
			}
		}
		else
			if(!Directory.Exists(dllsPathName))
			{
				Console.Out.WriteLine("Could not find directory "+ dllsPathName);
				return false;
			}
		return true;
	}

	[STAThread]
	static int Main(String[] args)
	{
        // Waits at most 10 seconds. On timeout, locked is false and the tool runs anyway without
        // holding the mutex; the finally block releases it only if it was acquired.
        bool locked = myMutex.WaitOne(new TimeSpan(0, 0, 10), false);

		String environmentVariableValue;

		try
		{
			environmentVariableValue = Environment.GetEnvironmentVariable("I3_DOTNET_ROOT_FOLDER");
			if((environmentVariableValue != null) && (!environmentVariableValue.Equals("")))
				I3RootFolder = environmentVariableValue;
		}
		catch(Exception) 
		{
			Console.Out.WriteLine("ERROR : having problem get the env var \"I3_DOTNET_ROOT_FOLDER\"");
		}
			

		try
		{
			if(!ProcessArguments(args)) // bad arguments
			{
				Console.Out.WriteLine("Main : arguments invalid - " + usageMessage);
				return -1;
			}

			string path = "";

			try 
			{
				path = Environment.GetEnvironmentVariable("Path");
				// The bin folder goes in front of the existing Path and is set through the Win32
				// call, so the change applies to this process's environment. Any failure here
				// exits with -1.
				path = I3RootFolder + "\\products\\dotnet\\bin;" + path;
				SetEnvironmentVariable("Path",path);
				Console.Out.WriteLine("new path=" + path);

			}
			catch (Exception e)
			{
                Console.Out.WriteLine("Main: Exception while setting new path, " + e.ToString());
                return -1;
			}

			 string fpAddress = ""; 
            string errorMessage = ""; 
            int fpPort = 1;
            String localHostName = "";
			try //sets up I3 logger
			{

                // The site data comes from the root folder. Only localHostName is used afterwards,
                // and it goes into the logger configuration.
                I3HttpRequestorWrapper.I3GetSiteData(I3RootFolder, out fpAddress, out fpPort, out localHostName, out errorMessage);
				
				ProcessSettings.setI3RootFolder(I3RootFolder);

                ProcessSettings.setAsMultiThreadedApplication();
                ProcessSettings.setProcessAgent("dotnet.collector.instr_driver", "DN", "DNCOL", "DN", instName);
				
				LoggerConfig loggerConfig = new LoggerConfig("com.alvovio.apm.i4dotnet.collector.instr_driver",
					"DN", "DNCOL", localHostName, "DN", instName); 
				
				loggerConfig.setUseSubFolders(true);

				i3Logger = new Alvovio.APM.I4DotNet.Collector.InfraWrappers.Logger(loggerConfig);
				i3LogWrapper = new LogWrapper(i3Logger);

				i3LogWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,MSG_ID_I3_LOG_CONF,"Indepth/.NET agent %s have configured I3 log, I3 root folder is %s",AGENT_NAME,I3RootFolder);

			}
			catch (Exception e)
			{
                // If logger setup fails, i3LogWrapper stays null, so WriteToLog falls back to
                // stdout only and CollectorLib.Init receives a null wrapper.
                Console.Out.WriteLine("Main: Exception in I3LoggerWrapper init, " + e.ToString() + ", using stdout as log file", LogWrapper.LOG_LEVEL.WARNING);
			}

			//init statics
			Alvovio.APM.I4DotNet.Collector.Utils.CollectorLib.Init(I3RootFolder,i3LogWrapper);
			//End of setup Logger

            if (!ProcessOperation()) // have to return true
            {
                // Reached when ProcessOperation returns false, meaning no file had a constructor
                // or method that ran without throwing.
                WriteToLog("Main : non of the instance \"" + instName + "\" dll/exe invoked", LogWrapper.LOG_LEVEL.CONFIG);
                return -1;
            }
        }
        catch (Exception e)
        {
            WriteToLog("Main: Got Unexpected Exception, " + e.ToString(), LogWrapper.LOG_LEVEL.ERROR);
            return -1;
        }
        finally
        {
            // This runs on every return path, including the early -1 returns, so a mutex that was
            // taken is always released before the process exits.
            if (locked)
                myMutex.ReleaseMutex();
        }

        return 0;
	}
}	
}

using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Diagnostics;
using System.Collections;
using System.Runtime.InteropServices;

namespace Alvovio.APM.I4DotNet.Collector.Utils {
/// <summary>
/// Static helpers shared by the collector tools for process launching, file search and comparison,
/// and resource sampling.
/// </summary>
internal sealed class CollectorLib
{

	// static characters

	internal static readonly char FILE_PATH_SEP = '\\';
	private static readonly char PARAMS_DELIMITER = ' ';
	private const int DEFAULT_TIMEOUT = 30000; // the process timeout 

	// internal classes

	internal sealed class CollectorException : Exception
	{
		private string errorMsg="";
		private int errorCode;
		private string savedStackTrace;

		internal string ErrorMsg { get { return errorMsg;} }
		internal int ErrorCode { get { return errorCode;} }
		internal string SavedStackTrace { get { return savedStackTrace;} }
	
		internal CollectorException(string newErrMsg)
		{
			errorMsg=newErrMsg;
			// base.StackTrace is read inside the constructor before the exception is thrown, so it
			// is null here.
			savedStackTrace = base.StackTrace;
		}

		internal CollectorException(string newErrMsg, Exception orgException)
		{
			errorMsg=newErrMsg;
			savedStackTrace = orgException.StackTrace;
		}
	
		internal CollectorException(string newErrMsg, int newErrorCode)
		{
			errorCode=newErrorCode;
			errorMsg=newErrMsg;
			savedStackTrace = base.StackTrace;
		}
	}
		
	// static data
	//

	private static readonly Hashtable inputParams = new Hashtable(5);
	/// <summary>
	/// Logging goes through this wrapper until Init replaces it.
	/// </summary>
	private static LogWrapper logWrapper = new LogWrapper();
	private static string I3RootFolder = Directory.GetCurrentDirectory();

	
	/// <summary>
	/// Stdout, stderr and duration hold the results of the most recent RunProc call only, and are
	/// shared by all callers.
	/// </summary>
	private static string stdoutResult = "";
	private static string stderrResult = "";
	
	private static  TimeSpan  processDuration = new TimeSpan(0);

	// property accessors
	//

	internal static Hashtable InputParams { get { return inputParams; } }
	internal static string StdoutResult { get { return stdoutResult; } }
	internal static string StderrResult { get { return stderrResult; } }
	internal static TimeSpan ProcessDuration { get { return processDuration; } }

	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
	internal struct char200struct 
	{
		/// <summary>
		/// Marshalled as a fixed 200-character ANSI buffer; longer native results are truncated to
		/// fit.
		/// </summary>
		[ MarshalAs(UnmanagedType.ByValTStr, SizeConst=200) ]
		internal string str;
	}
		
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
	internal struct char1024struct 
	{
		/// <summary>
		/// Same as above with a 1024-character buffer.
		/// </summary>
		[ MarshalAs(UnmanagedType.ByValTStr, SizeConst=1024) ]
		internal string str;
	}
	
	[DllImport("kernel32.dll", SetLastError=true, CharSet = CharSet.Auto, EntryPoint = "GetDiskFreeSpaceEx")]
	static extern long GetDiskFreeSpaceEx(string lpDirectoryName, ref long lpFreeBytesAvailableToCaller, ref long lpTotalNumberOfBytes, ref long lpTotalNumberOfFreeBytes);
	
	[DllImport("kernel32.dll", SetLastError=true, CharSet = CharSet.Auto, EntryPoint = "SetEnvironmentVariable")]
	static extern bool SetEnvironmentVariable(string lpName, string lpValue);

	[DllImport("welsadex_c_utils.dll", CharSet=CharSet.Ansi, CallingConvention = CallingConvention.Cdecl) ]
	static extern bool getProcessFullName(int pid, ref char200struct pName) ;
    
	[DllImport("welsadex_c_utils.dll", CharSet=CharSet.Ansi, CallingConvention = CallingConvention.Cdecl) ]
	static extern bool getI4np64PathFromRegistry(ref char1024struct pName) ;
	
	// ================================
	//  CollectorLib Constructor
	// ================================
	internal CollectorLib()
	{  }

	// ================================
	//  Init()
	// ================================
	static void Init()
	{
	}

	// ====================================
	//  Init() calls all other init()
	// ====================================
	internal static void Init(LogWrapper newLogWrapper)
	{
		// lock it so the change is seen as an "atomic" operation to readers.

		lock(logWrapper)  
		{
			logWrapper = newLogWrapper;
			Init();
		}
	}

	// ====================================
	//  Init() calls all other init()
	// ====================================
	internal static void Init(string newDir, LogWrapper newLogWrapper)
	{
		// lock it so the change is seen as an "atomic" operation to readers.

		lock(I3RootFolder)  
		{
			I3RootFolder = newDir;
			logWrapper = newLogWrapper; 
			Init();
		}
	}

	// ================================
	//  ReadAllInput()
	// ================================
	// This will read and parse the input
	// parameters name and store values
	// in the hashtable inputParams
	// ================================
	internal static void ReadAllInput()
	{
		// declare variables
		//
		string inpLine=null;
		Stream inStream = Console.OpenStandardInput();
		StreamReader inReader = new StreamReader(inStream,Encoding.UTF8);

		// read all input
		do
		{
			inpLine=inReader.ReadLine();
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"inpLine=<"+inpLine+">");
			if ((inpLine != null) && !(inpLine.Equals(""))) 
			{
				int index=inpLine.IndexOf(PARAMS_DELIMITER);
				if (index >= 0)		// only add to hashtable if there is parameter name
				{
					// extract param name and value
                    string paramName = inpLine.Substring(0, index).Trim();
					// The value starts at the delimiter and is trimmed, so "name  some value "
					// gives "some value".
					string paramValue = inpLine.Substring(index).Trim();
					string currParamValue;
					if (inputParams.ContainsKey(paramName))
					{	
						// if the parameter already exists comma append it's values 
						// rather than overwrite its values 
						currParamValue = (string) inputParams[paramName];
						inputParams.Remove(paramName);
						currParamValue= currParamValue + "," + paramValue;
						inputParams.Add(paramName,currParamValue);
					}
					else
					{
						inputParams.Add(paramName,paramValue);
					}
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"<"+paramName+">=<"+paramValue+">");
				}
			}		
		} while (inpLine!=null);
	}

	// ================================
	//  GetInput()
	// ================================
	// This returns the value stored
	// for the given parameter name,
	// or an empty string
	// ================================
	internal static string GetInput(string varName)
	{
		if (inputParams.ContainsKey(varName))
		{
			return (string)inputParams[varName];
		}
		else
		{
			return "";
		}
	}

	// ============================================
	//  Execute a process using given parameters
	// ============================================
	// RunProc(string procName, string procArg, 
	// 		useShell, pipeStdout, pipeStderr, pipeStdIn, timeout)
	// 		-procName is the process name as the same as if on command line
	// 		-procArg is the parameters for that process
	// 		-the input parameters are passed as environment variables
	// 		-useShell will use window shell when execute
	// 		-pipeStdout & pipeStderr will gets hold of stdout / stderr if true
	//		-pipeStdIn will pipe in the input string if not null
	//		-timeout is the time to wait for exit, 0 or less waits forever
	//
	// ============================================
	internal static int RunProc(string procName, string procArg,  
		bool useShell, bool pipeStdout, bool pipeStderr, string pipeStdIn, int timeout)
	{
		// declare variables
		//
		Process execCommand = new Process();
		
		execCommand.StartInfo.UseShellExecute = useShell;
		execCommand.StartInfo.Arguments = procArg;
		foreach (Object parKey in inputParams.Keys)
		{
			string varName =(string) parKey;
			string varValue =(string) inputParams[varName];

			if (execCommand.StartInfo.EnvironmentVariables.ContainsKey(varName))
			{
				execCommand.StartInfo.EnvironmentVariables[varName]=varValue;
			}
			else
			{
				execCommand.StartInfo.EnvironmentVariables.Add(varName,varValue);
			}
		}
		execCommand.StartInfo.WorkingDirectory = I3RootFolder;
		execCommand.StartInfo.RedirectStandardOutput = pipeStdout;
		execCommand.StartInfo.RedirectStandardError = pipeStderr;
		if (pipeStdIn != null)
		{
			execCommand.StartInfo.RedirectStandardInput = true;
		}	
		execCommand.StartInfo.FileName = procName;
		
		logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,	
			"Executing " + execCommand.StartInfo.FileName + " " + procArg);

		string oldPath  = execCommand.StartInfo.EnvironmentVariables["Path"]; 
		logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Original Path=" + oldPath);

		// The agent's bin folder is added at the end of the child's Path, so folders already on
		// Path are searched first.
		oldPath += ";" + I3RootFolder + "\\products\\dotnet\\bin";
		execCommand.StartInfo.EnvironmentVariables.Remove("Path");
		execCommand.StartInfo.EnvironmentVariables.Add("Path", oldPath);
		logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "After changing path to: " + oldPath);

		DateTime procTimeStart = DateTime.Now;
		// Standard input is written and closed before either output stream is read, so a child
		// that waits for input end before writing does not block.
		execCommand.Start();

		// pipe input string to the process
		if (pipeStdIn != null) 
		{
			StreamWriter childInputWriter = execCommand.StandardInput;
			childInputWriter.WriteLine(pipeStdIn);
			childInputWriter.Flush();
			childInputWriter.Close();
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,
				"Sending input stream to "+procName+":",	
				pipeStdIn);
		}
		// get the outputs and errors, if any
		string errText = null;
		System.Threading.Thread errThread = null;
		if (pipeStderr)
		{
			errThread = new System.Threading.Thread(delegate() { errText = execCommand.StandardError.ReadToEnd(); });
			errThread.Start();
		}
		if (pipeStdout)
		{
			// Stderr is drained on its own thread while stdout is read to its end, so neither pipe
			// can fill up and block the child.
			stdoutResult = execCommand.StandardOutput.ReadToEnd();
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,	
				"Output Stream returned from "+procName+":",
				stdoutResult);
		}

		if (pipeStderr)
		{
			errThread.Join();
			stderrResult = errText;
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,
				"Error Stream returned from "+procName+":",
				stderrResult);
		}

		// The timeout is applied only after the output streams are fully read; a child still
		// running when it elapses is killed.
		if (timeout > 0)
		{
			if (!execCommand.WaitForExit(timeout))
			{
				execCommand.Kill();
				execCommand.WaitForExit();
			}
		}
			else execCommand.WaitForExit();

		DateTime procTimeEnd =DateTime.Now;
		// Measured with wall-clock time from start to the end of the wait, including the time
		// spent piping input and reading output.
		processDuration = procTimeEnd - procTimeStart;
		
		logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,
			procName+" exit code="+execCommand.ExitCode);
		return execCommand.ExitCode;
	}

	/// <summary>
	/// The default timeout is 30000 ms, which is 30 seconds.
	/// </summary>
	internal static int RunProc(string procName, string procArg,  
		bool useShell, bool pipeStdout, bool pipeStderr, string pipeStdIn)
	{
		return RunProc(procName, procArg, useShell, pipeStdout, pipeStderr, pipeStdIn, DEFAULT_TIMEOUT);
	}
	
	internal static int RunProc(string procName, string procArg,  
		bool useShell, bool pipeStdout, string pipeStdIn)
	{
		return RunProc(procName, procArg, useShell, pipeStdout, false, pipeStdIn);
	}

	internal static int RunProc(string procName, string procArg,  
		bool useShell, bool pipeStdout)
	{
		return RunProc(procName, procArg, useShell, pipeStdout, false, null);
	}
	// ============================================
	//  Separate Path from Process
	// ============================================
	// Given a process name or a process name with full path
	// Outputs its name and Path 
	// ============================================
	internal static void SeparatePath(string process, ref string name, ref string path)
	{
		int	nameStartPos = process.LastIndexOf(FILE_PATH_SEP);
		// A separator at position 0 is treated as no separator, so "\a.exe" gives the name
		// "\a.exe" and an empty path.
		if (nameStartPos > 0)
		{
			path = process.Substring(0,nameStartPos);
			name = process.Substring(nameStartPos+1);
		}
		else
		{
			name = process;
			path = "";
		}
	}

	// ============================================
	//  get exe program path
	// ============================================
	// from the main module of the current process
	// ============================================
	internal static string GetExePath()
	{
		string exeName="";
		string exePath="";
		Process me = Process.GetCurrentProcess();
		string procFullName = me.MainModule.FileName;
		SeparatePath (procFullName,ref exeName,ref exePath);
		return exePath;
	}


	// ============================================
	//  get Free Disk Space of the drive
	// ============================================
	// This function will find the root directory
	// and base on that to check the free space
	// ============================================
	internal static long GetFreeDiskSpace(string folderName)
	{
		long retVal = -1;
		try
		{
			DirectoryInfo Info = new DirectoryInfo(folderName);
			string driveName = Info.Root.Name;   // get root directory

			long nonCareFreeBytesAvailableToCaller = 0;
			long nonCareTotalNumberOfBytes = 0;
			long FreeBytes = 0;

			// The return value is not checked, so a failed call leaves FreeBytes at 0 and the
			// result is 0.
			GetDiskFreeSpaceEx(driveName, ref nonCareFreeBytesAvailableToCaller, ref nonCareTotalNumberOfBytes, ref FreeBytes);
	
			retVal = FreeBytes/1024/1024; // convert bytes to MB

			return retVal;
		} 
		catch (Exception e) 
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0,
				"Unable to check free diskspace, ex="+e.ToString());
			return -1;
		}
    }

	// ==========================================
	//  Return -1 if file 1 or file 2 not found
	//  Return 2 if file 1 different to file 2
	//  Return 0 if file 1 same as file 2
	// ==========================================
	// This function compare 2 files
	// ==========================================
	internal static int CompareFiles(String filename1, String filename2)
	{
		//params check!
		if (! File.Exists(filename1))
		{
			return -1;
		}
		if (! File.Exists(filename2))
		{
			return -1;
		}

		//Check length
		if (new FileInfo(filename1).Length != new FileInfo(filename2).Length)
		{
			return 2;
		}

		//Content compare
		using (FileStream fs1 = new FileStream(filename1,FileMode.Open,FileAccess.Read))
		using (FileStream fs2 = new FileStream(filename2,FileMode.Open,FileAccess.Read))
		{

		//Alloc buffers
		Byte [] buff1 = new Byte[32768];
		Byte [] buff2 = new Byte[32768];

		//Init regs
		int buffFill1 = 0;
		int buffFill2 = 0;
		int ptr1 = 0;
		int ptr2 = 0;
		// Each file is read into its own buffer, and each side refills only when it is used up, so
		// reads of different sizes still compare byte for byte.
		while(true )
		{
			//Check buffers
			if (buffFill1==0)
			{
				ptr1 = 0;
				buffFill1 = fs1.Read(buff1,0,32768);
			}
			if (buffFill2==0)
			{	
				ptr2 = 0;
				buffFill2 = fs2.Read(buff2,0,32768);
			}

			//Check end
			if ((buffFill1==0)&& (buffFill2==0))
			{
				return 0;
			}
			if ((buffFill1==0)|| (buffFill2==0))
			{
				return 2;
			}

			//Compare bufffers
			int minFill = Math.Min(buffFill1,buffFill2);
			for (int i=0;i<minFill;i++)
			{
				if (buff1[ptr1] != buff2[ptr2])
				{
					return 2;
				}
				ptr1++;
				ptr2++;
			}

			//Preapre for next buffers read
			buffFill1=buffFill1-minFill;
			buffFill2=buffFill2-minFill;
		}
		}

	}
	// ================================
	//  GetMemoryUsageOfProcess
	// ================================
	// This gets memory usage for the process
	// Given by a name
	// The number returned is in MB
	// ================================
	internal static int GetMemoryUsageOfProcess(string processName)
	{
	
		int retVal = 0;
		try
		{
			Process [] processes = Process.GetProcessesByName(processName);
			foreach (Process process in processes)
			{
				// PrivateMemorySize is an int and overflows above 2 GB.
				retVal = process.PrivateMemorySize / 1000000;
			}
		}
		catch(Exception)
		{
			retVal = -1;
		}

		return retVal;
	}


	// ========================================
	//  GetCPU_UsageOfProcess
	// ========================================
	// This gets CPU usage for the process
	// Given by a name
	// The number returned is in percentage
	//
	// Internal works: we sending cpu-usage
	// cpuSampleCount times and compare
	// the results, 
	// we will return the minimum 
	// of the max  cpu usage num of the cpuSampleCount
	// ========================================
	internal static int GetCPU_UsageOfProcess(string processName, int cpuSampleCount)
	{
		int retVal = 0;
		try
		{
			Process [] processes = Process.GetProcessesByName(processName);
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"GetCPU_UsageOfProcess: "+
				"processName= " + processName + " processes.Length= " + processes.Length);
			foreach (Process process in processes)
			{
				TimeSpan s1 = process.TotalProcessorTime;
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"GetCPU_UsageOfProcess: s1 = " + s1.TotalMilliseconds);

				int cpuUsageMaxPerc = 100;
				for (int i = 1; i <= cpuSampleCount; i++)
				{
					// wait 1 second
					TimeSpan oneSec = new TimeSpan(0,0,1);
					System.Threading.Thread.Sleep(oneSec);
					process.Refresh();
					TimeSpan s2 = process.TotalProcessorTime;
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"GetCPU_UsageOfProcess: s2 = " + s2.TotalMilliseconds);
					TimeSpan cpuUsage = s2 - s1;
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"GetCPU_UsageOfProcess: cpuUsage = " + cpuUsage.TotalMilliseconds);
					cpuUsageMaxPerc = Math.Min(cpuUsageMaxPerc, (int)(cpuUsage.TotalMilliseconds / 10));
					s1 = s2;
				}
				retVal = cpuUsageMaxPerc;
			}
		}
		catch(Exception)
		{
			retVal = -1;
		}
		return retVal;
	}



	// ================================
	//  FindFiles
	// ================================
	// This function find files 
	// with the given filter, and store
	// full path names into ArrayList
	// ================================
	internal static void FindFiles(ArrayList filesList, 
		String searchPath,String fileNameFilter,
		bool recuresive, bool includeDir)
	{
		logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,
			"FindFiles: Started, searchPath="+searchPath+
			", recuresive="+recuresive);

		DirectoryInfo rootDir;
		try
		{
			rootDir = new DirectoryInfo(searchPath);
			if(rootDir == null) 
			{
				return;
			}
			FileInfo[] dllList = rootDir.GetFiles(fileNameFilter);
			foreach(FileInfo Dll in dllList) 
			{
				filesList.Add((includeDir? searchPath+"\\":"")+Dll.Name);
			}
			if(recuresive)
			{
				DirectoryInfo[] dirList = rootDir.GetDirectories();
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"Number of sub directories: " + dirList.Length);
				foreach(FileSystemInfo i in dirList)
				{
					DirectoryInfo subDir = (DirectoryInfo)i;
					FindFiles(filesList,searchPath+"\\"+subDir.Name,fileNameFilter,
						recuresive, includeDir);
				}
			}
		}
		catch(Exception ex)
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,
				"Failed to read directories structure " + searchPath + ", ex=" + ex.Message);
		}

		logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,
			"FindFiles: Ended");

	} // end of Search Directories
		
	// ================================
	//  validate an Xml File
	// ================================
	// This function will validate a given
	// configuration file using given schema file
	// save the error if any in errorMsg
	// 	return 0 = Valid no error
	// 	return 1 = Schema error
	// 	return 2 = XML format error
	// 	return 3 = cannot find config file
	// ================================
	internal static int Validate(string xmlFileName, string schemaFileName, ref string errorMsg)
	{
	
		// Exceptions other than the three listed propagate to the caller.
		int retCode = 0;
		errorMsg="";
		XmlTextReader r = null;
		try
		{
			XmlSchemaCollection xscols = new XmlSchemaCollection();
			xscols.Add(null,schemaFileName);
			r = new XmlTextReader(xmlFileName);
			// External resolution is turned off on both readers, so references in the XML are not
			// fetched.
			r.XmlResolver = null;
			XmlValidatingReader vr = new XmlValidatingReader(r);
			vr.XmlResolver = null;
			vr.Schemas.Add(xscols);
			vr.ValidationType = ValidationType.Schema;
			while (vr.Read());
		}
		catch (XmlSchemaException xscException)
		{
			errorMsg = xscException.Message;
			retCode = 1;
		}
		catch (XmlException xmlexp) 
		{
			errorMsg = xmlexp.Message;
			retCode = 2;
		}
		catch (FileNotFoundException found)
		{
			errorMsg = found.Message;
			retCode = 3;
		}
		finally
		{
			if (r != null) r.Close();
		}
		return retCode;
	}

	// ================================
	//  GetProcessFullName()
	// ================================
	// This function retrieves process
	// full path from its pid 
	// using native implementation
	// ================================
	internal static bool GetProcessFullName(Int32 pid, out string processName)
	{
		char200struct procName;
		procName.str = "";
        bool rc = getProcessFullName(pid, ref procName);
		processName = procName.str;
		return rc;
	}

	// ================================
	//  GetI4np64PathNativelyFromRegistry()
	// ================================
	// This function retrieves the i4np64 path from registry
	// using native implementation
	// ================================
	internal static bool GetI4np64PathNativelyFromRegistry(out string i4npPath)
	{
		char1024struct path;
		path.str= "";
        bool rc = getI4np64PathFromRegistry(ref path);
		i4npPath = path.str;
		return rc;
	}

	// ============================================
	// getXmlString		
	// ============================================
	// May receive a string with characters and
	// return the converted string that XML
	// will not reject it.
	// Specificly, the needed conversions are:
	// & -> &amp;
	// < -> &lt;
	// > -> &gt;
	// ' -> &#39;
	// " -> &quot;
	// ============================================

	internal static String GetXmlString(String str)
	{
		// The ampersand must be replaced first, or the ampersands in the other replacements would
		// be escaped again; for example "<" would become "&amp;lt;".
		return  str.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&#39;");
	}
	
	// ================================
	//  SetPath()
	// ================================
	// This function sets the I3 specifid *.exe path in the process 
	// evironment settings
	// namely: "..\products\dotnet\bin"
	// ================================
	
   internal static void SetPath(string homeDir)
        {
            string path = System.Environment.GetEnvironmentVariable("Path");
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Original Path=" + path);

            path = homeDir + "\\products\\dotnet\\bin;" + path;
            bool res = SetEnvironmentVariable("Path", path);
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "status: " + res + " for dynamic change of Path to: " + path);
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "After changing path to: " + path);
        }
} // end of class
} // end of namespace

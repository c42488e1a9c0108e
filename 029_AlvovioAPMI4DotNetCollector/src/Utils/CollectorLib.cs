using System;
using System.Diagnostics;
using System.Collections;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System.Threading;
using System.Security;
using System.Security.Principal;
using System.Xml.XPath;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;

namespace Alvovio.APM.I4DotNet.Collector.Utils {

    /// <summary>
    /// This is a General Library of functions that provide
    /// all functionality normaly used by a Collector
    /// </summary>
    internal sealed class CollectorLib
    {
        
        /// <summary>
        /// Separator used to split full paths into folder and file name, so paths are assumed to
        /// use backslashes only.
        /// </summary>
        internal static readonly char FILE_PATH_SEP = '\\';
        private static readonly char PARAMS_DELIMITER = ' ';
        /// <summary>
        /// Used by the shorter RunProc overloads; 30000 ms is 30 seconds.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 30000;  // milli sceonds, default 30 seconds
        
        [DllImport("kernel32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        static extern long GetDiskFreeSpaceEx(string lpDirectoryName,
            ref long lpFreeBytesAvailableToCaller,
            ref long lpTotalNumberOfBytes,
            ref long lpTotalNumberOfFreeBytes);
        
        [DllImport("kernel32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        static extern bool SetEnvironmentVariable(string lpName,string lpValue);
        
        /// <summary>
        /// The native call fills a fixed 200-character buffer, so a longer process name comes back
        /// cut to fit.
        /// </summary>
        [DllImport("welsadex_c_utils.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.Cdecl)]
        private static extern bool getProcessFullName(int pid, ref char200struct pName);
        
        /// <summary>
        /// The native call fills a fixed 1024-character buffer with the path read from the
        /// registry.
        /// </summary>
        [DllImport("welsadex_c_utils.dll", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.Cdecl)]
        private static extern bool getI4np64PathFromRegistry(ref char1024struct pName);

        /// <summary>
        ///  This is a local collecor exception wrapper.
        ///  Any time there is a need to return some info, an
        ///  exception of this class will be thrown.
        /// </summary>
        internal sealed class CollectorException:Exception
        {
            private string errorMsg="";
            private int errorCode=0;

            private string savedStackTrace=null;


            internal CollectorException(string newErrMsg)
            {
                errorMsg=newErrMsg;
                // The stack trace is read inside the constructor, before the exception is thrown,
                // so it is usually null at this point.
                savedStackTrace=StackTrace;
            }

            internal CollectorException(string newErrMsg, Exception orgException)
            {
                errorMsg=newErrMsg;
                // Keeps the inner exception's trace but does not pass it on as InnerException, so
                // only the message and trace survive.
                savedStackTrace=orgException.StackTrace;
            }
              
            internal CollectorException(string newErrMsg,int newErrorCode)
            {
                errorCode=newErrorCode;
                errorMsg=newErrMsg;
                savedStackTrace=StackTrace;
            }


            internal string ErrorMsg
            {
                get
                {
                    return errorMsg;
                }
            }

            internal int ErrorCode
            {
                get
                {
                    return errorCode;
                }
            }

            internal string SavedStackTrace
            {
                get
                {
                    return savedStackTrace;
                }
            }
        }
        


        /// <summary>
        /// Shared by every caller in the process: values read once by ReadAllInput are later passed
        /// as environment variables to every RunProc child.
        /// </summary>
        private static readonly Hashtable inputParams= new Hashtable(5);
        private static LogWrapper logWrapper= new LogWrapper();

        
        /// <summary>
        /// This function reads all input from the standard input in the form
        /// varName varValue.
        /// </summary>
        internal static void ReadAllInput()
        {
            String inpLine=null;
            // Reads until end of stream, so the call blocks until the caller closes standard
            // input.
            StreamReader stdInStreamReader=new StreamReader(Console.OpenStandardInput(),Encoding.UTF8);
            do
            {
                inpLine=stdInStreamReader.ReadLine();
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"inpLine=<"+inpLine+">");
                // Blank lines are skipped; a line with no space is dropped without any message.
                if ((inpLine!=null) && (inpLine.Equals("")==false))
                {
                    int splitIndex=inpLine.IndexOf(PARAMS_DELIMITER);
                    if (splitIndex>=0)
                    {
                        string paramName=(inpLine.Substring(0,splitIndex)).Trim();
                        // The value starts at the first space and is trimmed, so "name  a b "
                        // gives name="name" and value="a b".
                        string paramVal=(inpLine.Substring(splitIndex)).Trim();
                        // A name that appears more than once collects every value in order, joined
                        // by commas, e.g. "x 1" then "x 2" gives "1,2".
                        if (inputParams.ContainsKey(paramName))
                        {   // handle the case when the same
                            // variable is read several times
                            string oldVarVal=(string)inputParams[paramName];
                            inputParams.Remove(paramName);
                            oldVarVal+=","+paramVal;
                            inputParams.Add(paramName,oldVarVal);
                        }
                        else
                        {
                            inputParams.Add(paramName,paramVal);
                        }
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,"<"+paramName+">=<"+paramVal+">");
                    }
                }
            }
            while ((inpLine!=null));
            
        }
       
        /// <summary>
        /// Return Value of Input parameter. Return "" if the variable is not
        /// defined.
        /// </summary>
        /// <param name="varName">
        /// input parameter
        /// </param>
        internal static string GetInput(string varName)
        {
            // Lookup is case-sensitive because the Hashtable uses the default comparer.
            if (inputParams.ContainsKey(varName))
            {
                return (string)inputParams[varName];
            }
            else
            {
                return "";
            }
        }

        internal static Hashtable InputParams
        {
        	get{ return inputParams;}
        }

        /// <summary>
        /// Taken when the class is first used, so a later change of the current directory does not
        /// move it unless Init(newDir, ...) is called.
        /// </summary>
        private static string I3RootFolder= System.IO.Directory.GetCurrentDirectory();
        private static string stdoutResult="";
        private static string stderrResult="";
        private static TimeSpan processDuration=new TimeSpan(0);
        internal static string StdoutResult
        {
        	get{ return stdoutResult;}
        }

        internal static string StderrResult
        {
        	get{ return stderrResult;}
        }

        internal static TimeSpan ProcessDuration
        {
        	get{ return processDuration;}
        }

        internal CollectorLib()
        {
        }
        private static void Init()
	    {

    	}
       

        /// <summary>
        /// Initializes the class
        /// </summary>
        /// <param name="newLogWrapper">
        ///  Logging class instance. The options are SIMPLE or I3LOGGER
        /// </param>
        internal static void Init(LogWrapper newLogWrapper)
	    {
		    // Locks on the old instance and then replaces it, so two callers may hold different
		    // locks; the lock does not order concurrent Init calls.
		    lock(logWrapper)
		    {
			    logWrapper=newLogWrapper;
	            Init();
		    }
		
	    }

     
        /// <summary>
        /// Initializes the class
        /// </summary>
        /// <param name="newDir">
        /// newDir specifies the root where registry i3RootFolder value should find
        /// collector exe files from the config file for this component
        /// </param>
        /// <param name="newLogWrapper">
        ///  Logging class instance. The options are SIMPLE or I3LOGGER
        /// </param>
        internal static void Init(string newDir, LogWrapper newLogWrapper)
	    {
    		// I3RootFolder is reassigned inside the lock on its own old value, so this lock does
    		// not serialise concurrent callers.
    		lock(I3RootFolder)
            {
                I3RootFolder = newDir;
                logWrapper=newLogWrapper;
                Init();
		    }
		
    	}

        /// <summary>
        /// Runs procName with every input parameter as an environment variable and the Path
        /// extended with the product bin folder. Returns the exit code. Stdout, stderr and the
        /// elapsed time are kept in static fields, so each call overwrites the previous results.
        /// </summary>
        internal static int RunProc(string procName, string procArg, bool useShell,
	        bool pipeStdout, bool pipeStderr, string pipeStdIn, int timeout)
        {
            Process p = new Process();
			
            p.StartInfo.UseShellExecute = useShell;
            // set calling parameters
            p.StartInfo.Arguments = procArg;
            // set environment variables
            foreach (object obj in inputParams.Keys)
            {
                string str = (string)obj;
                string val = (string)inputParams[str];
                // Input names overwrite inherited environment variables of the same name.
                if ( p.StartInfo.EnvironmentVariables.ContainsKey(str) ) 
                    p.StartInfo.EnvironmentVariables[str] = val;
                else
                    p.StartInfo.EnvironmentVariables.Add(str, val);
            }

            p.StartInfo.WorkingDirectory=I3RootFolder;
            p.StartInfo.RedirectStandardOutput=pipeStdout;
            p.StartInfo.RedirectStandardError=pipeStderr;

            if (pipeStdIn!=null)
            {
            	p.StartInfo.RedirectStandardInput=true;
            }

            p.StartInfo.FileName=procName;

            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,
                	"Executing "+ p.StartInfo.FileName + " " + procArg);

            // Reads "Path" after the input values are copied in, so an input parameter named Path
            // is used as the base.
            string originalPath=p.StartInfo.EnvironmentVariables["Path"];
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,
                	"Original Path="+ originalPath);
            
            // Adds no separator, so I3RootFolder must end with a backslash; with "C:\\app\\" the
            // suffix is "C:\\app\\products\\dotnet\\bin".
            string newPath=originalPath+";"+I3RootFolder+"products\\dotnet\\bin";
            p.StartInfo.EnvironmentVariables.Remove("Path");
            p.StartInfo.EnvironmentVariables.Add("Path",newPath);
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,
                	"After changing path to: "+ newPath);

            DateTime timeStampStart=DateTime.Now;
            // The process must be started before StandardInput and StandardOutput can be used.
            p.Start();
            
            if (pipeStdIn!=null)
            {
            	StreamWriter inputHandle=p.StandardInput;
            	
    	        inputHandle.WriteLine(pipeStdIn);
        	    inputHandle.Flush();
            	// Closing stdin sends end-of-file, so a child that reads until end of input can
            	// finish.
            	inputHandle.Close();
            	logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,
                		"Sending input stream to "+procName+":",pipeStdIn);  
            }
            
            string errText=null;
            Thread errThread=null;
            if (pipeStderr==true)
            {
            	errThread=new Thread(delegate() { errText=p.StandardError.ReadToEnd(); });
            	errThread.Start();
            }
            if (pipeStdout==true)
            {
            	// Stderr is drained on its own thread while stdout is read fully, so neither pipe
            	// can fill up and block the child.
            	stdoutResult=p.StandardOutput.ReadToEnd();   	    
            	logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,
                		"Output Stream returned from "+procName+":",stdoutResult);  
            }
            
            if (pipeStderr==true)
            {
            	errThread.Join();
            	stderrResult=errText;
            	logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,
                		"Error Stream returned from "+procName+":",stderrResult);  
            }

            // The timeout only bounds the final wait. The ReadToEnd calls above already block
            // until the child closes its output. A child still running when it elapses is killed.
            if (timeout>0)
            {
                if (!p.WaitForExit(timeout))
                {
                    p.Kill();
                    p.WaitForExit();
                }
            }
            else
            {
                p.WaitForExit();
            }
            DateTime timeStampEnd=DateTime.Now;
            processDuration=timeStampEnd-timeStampStart;
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,procName + 
                	" exit code="+p.ExitCode);  
            return(p.ExitCode);
        }

        internal static int RunProc(string procName, string procArg, bool useShell,
	        bool pipeStdout, bool pipeStderr, string pipeStdIn)
        {
            return RunProc(procName, procArg, useShell,  pipeStdout, pipeStderr, pipeStdIn, DEFAULT_TIMEOUT); 
        }

        internal static int RunProc(string procName, string procArg, bool useShell,
	        bool pipeStdout, string pipeStdIn)
        {
            return RunProc(procName, procArg, useShell,  pipeStdout, false, pipeStdIn);
        }

        internal static int RunProc(string procName, string procArg, bool useShell, bool pipeStdout)
        {
            return RunProc(procName, procArg, useShell, pipeStdout, false, null);            
        }

        /// <summary>
        /// Splits at the last backslash. An index of 0, as in "\\x.exe", counts as no folder, so
        /// name keeps the whole string and path is empty.
        /// </summary>
        internal static void SeparatePath(string process, ref string name, ref string path)
        {
            int index = process.LastIndexOf(FILE_PATH_SEP);

            if (index > 0 )
            {
                path = process.Substring(0, index); 
                name = process.Substring(index + 1); 
            }
            else
            {
                name = process; 
                path = "";
            }
        }

        /// <summary>
        /// Returns the folder of the running executable without a trailing backslash.
        /// </summary>
        internal static string GetExePath()
        {
            Process currentProc = System.Diagnostics.Process.GetCurrentProcess();
                   
            string fileName = currentProc.MainModule.FileName;
            string name = "";
            string path = "";
            SeparatePath(fileName, ref name, ref path); 
            
            return path;
        }


        /// <summary>
        /// gets Free Disk space of current driver.
        /// Returns -1 if the there was a problem in
        /// reading the filenName
        ///
        /// Returned Value is in MBytes
        /// </summary>
        /// <param name="foldername">
        /// foldername
        /// </param>
        internal static long GetFreeDiskSpace(string folderName)
        {
            long retVal=-1;
            try
            {
                DirectoryInfo dir = new DirectoryInfo(folderName);
                long freeBytesAvailable = 0;
                long totalNumberOfBytes = 0;
                long totalNumberOfFreeBytes=0;
                // Queries the root of the given folder's drive, so the result is for the whole
                // volume. The native return value is not checked, so a failed call leaves the
                // zeros and returns 0.
                GetDiskFreeSpaceEx(dir.Root.Name, ref freeBytesAvailable,
                    ref totalNumberOfBytes, ref totalNumberOfFreeBytes);
                // Bytes to MB by integer division, e.g. 5368709120 / 1024 / 1024 = 5120.
                retVal=totalNumberOfFreeBytes/1024/1024;
            }
            catch(Exception e)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0,
            		"Unable to check free diskspace, ex="+e.ToString());
                return -1;
            }
            return retVal;
        }


        /// <summary>
        /// This function compares two files and returns 0
        /// if they have the same content
        ///
        /// -1 if at least one of the files is not there
        ///
        /// 2 if files have different sizes
        ///
        /// 2 if files have different content
        /// </summary>
        internal static int CompareFiles(string filename1, string filename2)
        {
            // Returns -1 when either file is missing; 2 covers both a size difference and a
            // content difference.
            if (File.Exists(filename1)==false)
            {
                return -1;
            }
            if (File.Exists(filename2)==false)
            {
                return -1;
            }

            // Different lengths already mean different content, so the byte loop is skipped.
            if (new FileInfo(filename1).Length !=
                new FileInfo(filename2).Length)
            {
                return 2;
            }

            using (FileStream file1=new FileStream(filename1, FileMode.Open, FileAccess.Read))
            using (FileStream file2=new FileStream(filename2, FileMode.Open, FileAccess.Read))
            {
            const int BUF_SIZE=32768;
            byte[] file1_bytes=new byte[BUF_SIZE];
            byte[] file2_bytes=new byte[BUF_SIZE];
            int file1BytesToRead=0;
            int file2BytesToRead=0;
            int byteIndex1=0;
            int byteIndex2=0;

           
            while (true)
            {
                 // Each buffer is refilled only after it is fully used up. This keeps the
                 // comparison correct when Read returns short, uneven counts from the two files.
                 if (file1BytesToRead==0)
                 {
                     byteIndex1=0;
                     file1BytesToRead=file1.Read(file1_bytes, 0, BUF_SIZE);
                 }
                 if (file2BytesToRead==0)
                 {
                     byteIndex2=0;
                     file2BytesToRead=file2.Read(file2_bytes, 0, BUF_SIZE);
                 }
                 // Both streams ended together with no mismatch, so the files are equal.
                 if ((file1BytesToRead==0) && (file2BytesToRead==0))
                 {
                     return 0;
                 }
                 if ((file1BytesToRead==0) || (file2BytesToRead==0))
                 {
                     return 2;
                 }

                 // compare the bytes
                 int minBytesToCompare=Math.Min(file1BytesToRead, file2BytesToRead);
                 for (int bytesComparedIndex=0; bytesComparedIndex<minBytesToCompare;
            	 bytesComparedIndex++)
                 {
                     // The index for each file moves on its own, because a partly used buffer may
                     // be compared against a freshly filled one.
                     if (file1_bytes[byteIndex1]!=file2_bytes[byteIndex2])
                     {
                     	return 2;
                     }
                     byteIndex1++;
                     byteIndex2++;
                 }
                 file1BytesToRead-=minBytesToCompare;
            	 file2BytesToRead-=minBytesToCompare;
            } // while
            }
        }

        /// <summary>
        /// Gets memory usage of the process
        /// last matching instance
        ///
        /// If the process does not exist or there was
        /// a problem in reading the resource, the function
        /// return -1
        ///
        /// Bytes returned are in MBytes
        /// </summary>
        /// <param name="processName">
        /// process name
        /// </param>
        internal static int GetMemoryUsageOfProcess(string processName)
        {
            // Returns 0 when no process has this name, not -1.
            int currentMemorySize=0;
            try
            {
                Process[] processes= Process.GetProcessesByName(processName);

                // goes through all instances
                foreach(Process i3Process in processes)
                {
        	        // Decimal division into MB, e.g. 250000000 bytes gives 250. With several
        	        // instances only the last one counts.
        	        currentMemorySize=i3Process.PrivateMemorySize/1000000;
                }
            }
            catch(Exception e)
            {
                currentMemorySize=-1;
            }

            return (currentMemorySize);
        }

        /// <summary>
        /// Gets GetCPU_UsageOfProcess of the process
        /// last matching instance
        ///
        /// If the process does not exist or there was
        /// a problem in reading the resource, the function
        /// return -1
        ///
        /// return in m seconds
        /// </summary>
        /// <param name="processName">
        /// process name
        /// </param>
        internal static int GetCPU_UsageOfProcess(string processName, int cpuSampleCount)
        {
            // Blocks about cpuSampleCount seconds for each matching process. A count of 0 or less
            // yields 100 for each process found.
            int cpuUsage = 0;
            try
            {
                Process[] processes= Process.GetProcessesByName(processName);
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,
                        "GetCPU_UsageOfProcess: processName= "+ processName +
                        " processes.Length= " + processes.Length );
                // goes through all instances
                foreach(Process i3Process in processes)
                {
                    TimeSpan os1 = i3Process.TotalProcessorTime;
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,
                        "GetCPU_UsageOfProcess: s1 = " + os1.TotalMilliseconds );
                    int min_cpuUsage = 100;
                    for (int i_sample = 1; i_sample <= cpuSampleCount; i_sample++)
                    {
                        Thread.Sleep(new TimeSpan(0, 0, 1));
                        i3Process.Refresh();
                        TimeSpan os2 = i3Process.TotalProcessorTime;
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,
                            "GetCPU_UsageOfProcess: s2 = " + os2.TotalMilliseconds );
                        TimeSpan cpu_usage = os2 - os1;
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,
                            "GetCPU_UsageOfProcess: cpuUsage = " + cpu_usage.TotalMilliseconds );
                        // Keeps the lowest one-second sample, taken as CPU percent of one core:
                        // 450 ms of CPU in 1 s gives 45. The starting value 100 caps the result.
                        min_cpuUsage = Math.Min(min_cpuUsage, (int)(cpu_usage.TotalMilliseconds/10.0) );
                        os1 = os2;
                    }
                    // With several processes only the last one's value is returned.
                    cpuUsage = min_cpuUsage;
                }
            }
            catch(Exception e)
            {
                cpuUsage = -1;
            }

            return (cpuUsage);
        }

        /// <summary>
        /// This functions goes recursively from s current folder
        /// and builds a list of files each with full path
        /// </summary>
        internal static void FindFiles(ArrayList filesList, string searchPath,
        	 string fileNameFilter, bool recuresive, bool includeDir)
        {           
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "FindFiles: Started, "+
            	"searchPath="+searchPath +", recuresive="+recuresive);
                

            try
            {
                DirectoryInfo d=new DirectoryInfo(searchPath);
                if (d==null)
                {
                    return;
                }
                FileInfo [] filesArr=d.GetFiles(fileNameFilter);
                foreach (FileInfo file in filesArr)
                {
		            filesList.Add( (includeDir ? searchPath + "\\" : "") + file.Name );
                }

                if (recuresive)
                {
                    FileSystemInfo[] subdirs = d.GetDirectories();
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,
            			"Number of sub directories: "+ subdirs.Length);

                    foreach (DirectoryInfo subdir in subdirs)
                    {
                        // The recursion builds child paths from searchPath, so relative input
                        // stays relative.
                        FindFiles(filesList, searchPath + "\\" + subdir.Name, fileNameFilter, recuresive, includeDir);
                     }
                }
            }
            catch(Exception e)
            {
                string errorMessage="Failed to read directories structure " + searchPath +
                    ", ex="+e.Message;
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,errorMessage);
            }
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "FindFiles: Ended");
        }


        /// <summary>
        /// This functions wraps up the validates an xml file
        ///
        /// Possible return values are
        ///
        /// 0 - xml file is valid
        /// 1 - xml file is invalid
        /// 2 - xml file is not well formed XML file
        /// 3 - xml file schema file not found (or or not able to open the xml file)
        /// </summary>
        /// <param name="xmlFileName">
        /// The name of the XML file
        /// </param>
        /// <param name="schemaFileName">
        /// The name of the schema file that describe the XML file structure
        /// </param>
        internal static int Validate(string xmlFileName, string schemaFileName,
            ref string errorMsg)
        {
            // Returns 0 on success, 1 for a schema violation, 2 for malformed XML and 3 for a
            // missing file. Other exceptions reach the caller.
            int retVal=0;
            errorMsg="";
            XmlTextReader reader=null;
            try
            {
                XmlSchemaCollection xmlSchemas=new XmlSchemaCollection();

                xmlSchemas.Add(null,schemaFileName);

                reader=new XmlTextReader(xmlFileName);
                // A null resolver stops external entities and DTDs from being fetched while the
                // instance file is read.
                reader.XmlResolver=null;

                XmlValidatingReader validatingReader=new XmlValidatingReader(reader);
                validatingReader.XmlResolver=null;

                validatingReader.Schemas.Add(xmlSchemas);
                validatingReader.ValidationType=ValidationType.Schema;
                
                // Validation errors come up as exceptions while reading, so the whole document has
                // to be read.
                while (validatingReader.Read())  {}

            }
            catch(XmlSchemaException ex)
            {
                //invalid xml
                errorMsg=ex.Message;
                retVal=1;
            }
            catch(XmlException ex)
            {
                // xml is not well formed
                errorMsg=ex.Message;
                retVal=2;
            }
            catch(System.IO.FileNotFoundException ex)
            {
            	errorMsg=ex.Message;
             	retVal=3;
            }
            finally
            {
                if (reader!=null)
                {
                    reader.Close();
                }
            }
            return retVal;
        }
        internal static bool GetProcessFullName(int pid, out string processName)
        {
            char200struct name = new char200struct();
            // The buffer starts empty so the call always has a defined string to fill.
            name.str = "";
            
                
            bool retVal = false;
            retVal = getProcessFullName(pid, ref name);
            // The name is returned even when the call fails; check the returned bool first.
            processName = name.str;
            
            return retVal;
        }
        [StructLayout(LayoutKind.Sequential)]
        internal struct char200struct
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 200)]
            internal string str;
        }

        //AutomatedLFS:Collector_welsadex_Native_Com failed due to the wrong data returned for 64-bit PowerShell commands
        internal static bool GetI4np64PathNativelyFromRegistry(out string i4npPath)
        {
            char1024struct regPath = new char1024struct();
            regPath.str = "";
            bool retVal = getI4np64PathFromRegistry(ref regPath);
            // The path is returned even when the call fails; check the returned bool first.
            i4npPath = regPath.str;
            
            return retVal;
        }
        [StructLayout(LayoutKind.Sequential)]
        internal struct char1024struct
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            internal string str;
        }

        
        /// <summary>
        /// Escapes the five XML special characters. The ampersand has to go first, or the entities
        /// added later would be escaped again.
        /// </summary>
        internal static string GetXmlString(string str)
        {
            return str.Replace("&", "&amp;").Replace("<", "&lt;")
                .Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&#39;");
        }

        internal static void SetPath(string homeDir)
        {
            string originalPath = Environment.GetEnvironmentVariable("Path");            
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,
                	"Original Path="+ originalPath);               
            // Puts the product bin folder before the existing Path so its DLLs are found first.
            // Only the current process and the children it starts later see the change.
            originalPath = homeDir + "\\products\\dotnet\\bin" +";" + originalPath;
            //Unable to use Environment.SetEnvironmentVariable since it has the max length limitation for system as 1024
            bool ret = SetEnvironmentVariable("Path", originalPath);
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "status: " + ret + " for dynamic change of Path to: "+ originalPath);
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,
                "After changing path to: "+ originalPath);
        }
    }
}

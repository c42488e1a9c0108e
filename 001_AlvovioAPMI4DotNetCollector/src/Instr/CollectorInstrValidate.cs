using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections;
using System.Threading;

using Alvovio.APM.I4DotNet.Collector.Utils;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using Alvovio.APM.I4DotNet.Collector.Files;

namespace Alvovio.APM.I4DotNet.Collector.Instr{
    /// <summary>
    /// Command-line tool that checks whether assemblies can be instrumented, statically through
    /// instr.exe or dynamically through per-instance driver templates.
    /// </summary>
    public sealed class CollectorInstrValidate{
        private const string AGENT_NAME = "welsadex_instr_validate";
        private const int MSG_ID_I3_LOG_CONF = 8030020; // I3_LOG_CONF
        private static readonly string usageMessage = "Usage: <i3_root>\\products\\dotnet\\bin\\welsadex_instr_validate.exe [-k <instance name>]" +
                      " < -f dlls-folder-name | -dll name [-gac] >" +
                      "  [-m] [-d] [-user <username>] [-pwd <password>] [-domain <domain-name>]";
        /// <summary>
        /// Paths in this block are relative to the I3 root, which is the current directory at
        /// startup.
        /// </summary>
        private static readonly string instrDriverTemplateFileFW11 = "products\\dotnet\\bin\\welsadex_instr_driver.template.exe";
        private static readonly string instrDriverTemplateFileFW20 = "products\\dotnet\\bin\\welsadex_instr_driver_fw2.0.template.exe";
        private static readonly string instrDriverLinkerVersion = "products\\dotnet\\bin\\welsadex_assembly_linkerver.exe";
        /// <summary>
        /// GAC assemblies are copied here and then treated like a -f folder.
        /// </summary>
        private static readonly string gacCopyDir = "products\\dotnet\\support\\dncol\\gac-copy";
        private static readonly string logsDir = "logs";
        private static readonly string stderrLogFileName = "dotnet.collector.instr_validate.stderr.out";
        /// <summary>
        /// Relative to the I3 root; the manual run prefixes I3RootFolder before passing it to
        /// instr.exe.
        /// </summary>
        private static readonly string instrLogFileName = logsDir + "\\dotnet.collector.instr_validate.instr.trc";
        /// <summary>
        /// Also names the process-wide mutex below.
        /// </summary>
        private static readonly string mutexName = "dotnet.collector.instr.lock";


        //Allow only 1 instance at a time to use this product
        static Mutex myMutex = new Mutex(false, mutexName);

        [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
        static extern bool SetEnvironmentVariable(string lpName, string lpValue);

        // Arguments
        private static string instanceName = null;
        private static string dllsPathName = "";
        private static string singleDllName = "";
        private static bool manualInstrMode = false;
        private static bool dynamicInstrMode = false;
        private static bool dllsFromGac = false;
        private static bool userNameFlag = false;
        private static string userName = "";
        private static bool passwordFlag = false;
        private static string password = "";
        private static bool domainFlag = false;
        private static string domain = "";


        /// <summary>
        /// The root folder is taken from the working directory, so the tool must be started from
        /// the I3 root.
        /// </summary>
        private static readonly string I3RootFolder = System.IO.Directory.GetCurrentDirectory();	
        /// <summary>
        /// Logs nothing until Main replaces it with a Logger-backed wrapper.
        /// </summary>
        private static LogWrapper logWrapper = new LogWrapper();
        private static Logger i3Logger = null;

        #region utility methods
        /// <summary>
        /// Reads the command parameters template, and checks their
        /// validity.
        /// </summary>
        /// <param name="args">Command line arguments</param>
        /// <returns>true if successful</returns> 
        private static bool ProcessArguments(string[] args){
            // Options taking a value read args[i+1]; a trailing option with no value throws
            // IndexOutOfRangeException, caught in Main.
            int i=0;
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "ProcessArguments: Started");
            while (i < args.Length){
                if (args[i].Equals("-k")){
                    instanceName = args[i+1];
                    i+=2;
                }
                else if (args[i].Equals("-f")){
                    dllsPathName = args[i+1];
                    i+=2;
                }
                else if (args[i].Equals("-dll")){
                    singleDllName = args[i+1];
                    i+=2;
                }
                else if (args[i].Equals("-gac")){
                    dllsFromGac = true;
                    i+=1;
                }
                else if (args[i].Equals("-d")){
                    dynamicInstrMode = true;
                    i+=1;
                }
                else if (args[i].Equals("-m")){
                    manualInstrMode = true;
                    i+=1;
                }
                else if (args[i].Equals("-user")){
                    userName = args[i+1];
                    userNameFlag = true;
                    i+=2;
                }
                else if (args[i].Equals("-pwd")){
                    password = args[i+1];
                    passwordFlag = true;
                    i+=2;
                }
                else if (args[i].Equals("-domain")){
                    domain = args[i+1];
                    domainFlag = true;
                    i+=2;
                }
                else{
                    System.Console.Out.WriteLine("Invalid parameter " + args[i]);
                    System.Console.Out.WriteLine(usageMessage);
                    return false;
                }
            }
			// With neither -m nor -d, dynamic instrumentation is the default.
			if (!dynamicInstrMode && !manualInstrMode)
			    dynamicInstrMode = true;
			// We are expecting -f or -dll but not both
            if ((dllsPathName.Equals("") && singleDllName.Equals("")) ||
                (!dllsPathName.Equals("") && !singleDllName.Equals(""))){
                System.Console.Out.WriteLine("Invalid parameters");
                System.Console.Out.WriteLine(usageMessage);
                return false;
            }
            // A missing folder stops processing here, before the instance file is read.
            if (!dllsPathName.Equals("") && !System.IO.Directory.Exists(dllsPathName)){
                System.Console.Out.WriteLine("Directory " + dllsPathName + " does not exists!");
                return false;
            }
            if (!singleDllName.Equals("")){
                if (dllsFromGac){
                    // The copy folder is reused across runs and copies overwrite same-named files,
                    // so older copies may remain.
                    if (!Directory.Exists(I3RootFolder + "\\" + gacCopyDir)){
                        Directory.CreateDirectory(I3RootFolder + "\\" + gacCopyDir);
                    }
                    ArrayList fileList = new ArrayList();
                    string windir = Environment.GetEnvironmentVariable("windir");
                    // Searches recursively under %windir%\assembly for files matching the -dll
                    // name.
                    CollectorLib.FindFiles(fileList, windir + "\\assembly", singleDllName, true, true);
                    System.Console.Out.WriteLine("List of files found in then GAC that matches " + singleDllName);
                    if (fileList.Count == 0){
                        System.Console.Out.WriteLine("No DLL's named " + singleDllName + " could be found in the GAC!");
                        return false;
                    }
                    foreach (string file in fileList){
                        System.Console.Out.WriteLine(file);
                        if (File.Exists(file)){
                            string filePath = "";
                            string fileName = "";
                            // Only the file name is kept, so GAC entries with the same name but
                            // different versions overwrite each other in the copy folder.
                            CollectorLib.SeparatePath(file, ref fileName, ref filePath);
                            // Copy teh dll there
                            System.IO.File.Copy(file, I3RootFolder + "\\" + gacCopyDir + "\\" + fileName, true);
                        }
                        else{
                            System.Console.Out.WriteLine("Could not access file " + file);
                        }
                    }
                    // From here on a GAC run behaves like a folder run over the copied files.
                    dllsPathName = I3RootFolder + "\\" + gacCopyDir;
                }   // GAC
                else{
                    if (!File.Exists(singleDllName)){
                        System.Console.Out.WriteLine("File " + singleDllName + " does not exists!");
                        return false;
                    }
                }
            }   // single dll
            // Must run after argument parsing and before the instance name check, which reads
            // InstancesHash.
            InstancesXml.Init(I3RootFolder);
            InstancesXml.Load();
            
            // Check validity of instance name
            if (instanceName != null && !InstancesXml.InstancesHash.ContainsKey(instanceName)){
                System.Console.Out.WriteLine("Invalid instance name");
                System.Console.Out.WriteLine(usageMessage);
                return false;
            }

            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "ProcessArguments: Ended");
            return true;
        }


        /// <summary>
        /// For each chosen instance, copy the driver template that matches each module's framework
        /// version and run it against the module. Always returns true; failures are only reported.
        /// </summary>
        private static bool DynamicInstrumnetation(){
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "DynamicInstrumnetation: Started");
            string pathEnv;
            try{
                pathEnv = System.Environment.GetEnvironmentVariable("Path");
                // The assembly folder goes first in Path so the driver can resolve the module's
                // dependencies; for a plain -dll run dllsPathName is empty and only ";" is added.
                pathEnv = dllsPathName  + ";"+pathEnv; // Assume dlls are in Path
                SetEnvironmentVariable("Path", pathEnv);
            }
            catch (System.Exception exp){
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "DynamicInstrumnetation: Exception while setting new path, ex=" + exp.Message);
            }
            // Go over each instance
            foreach (InstancesXml.instanceData instanceData in InstancesXml.InstancesHash.Values){
                int success = 0;
                // ignore instances which are irrelevant to this machine
                bool isRelevant = false;
                if (instanceName != null){
                    if (instanceData.name.Equals(instanceName)){
                        isRelevant = true;
                    }
                }
                else{
                    isRelevant = true;
                }
                if (isRelevant){
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "DynamicInstrumnetation: Testing instance " + instanceData.name);

                    string driverExeName = "products\\dotnet\\support\\dncol\\" + instanceData.exeName;
                    ArrayList modulesArrayList = new ArrayList();
                    // A GAC run has singleDllName set but scans the copy folder instead.
                    if (!singleDllName.Equals("") && !dllsFromGac){
                        modulesArrayList.Add(singleDllName);
                    }
                    else{
                        CollectorLib.FindFiles(modulesArrayList, dllsPathName, "*.dll", false, true);
                        CollectorLib.FindFiles(modulesArrayList, dllsPathName, "*.exe", false, true);
                    }
                    foreach (string moduleName in modulesArrayList){
                        // The linker-version tool reports the module's framework through its exit
                        // code.
                        int exitCode = CollectorLib.RunProc(I3RootFolder + "\\" + instrDriverLinkerVersion, "\"" + moduleName + "\"", false, true, true, null);
                        switch (exitCode){
                            case 6: // FW 1.0
                            case 7: // FW 1.1
                            {
                                // Overwrites the instance's driver executable (and its .config, when
                                // the template has one) each time, so it always matches the current module.
                                System.IO.File.Copy(I3RootFolder + "\\" + instrDriverTemplateFileFW11, driverExeName, true);
                                if (System.IO.File.Exists(I3RootFolder + "\\" + instrDriverTemplateFileFW11 + ".config"))
                                    System.IO.File.Copy(I3RootFolder + "\\" + instrDriverTemplateFileFW11 + ".config", driverExeName + ".config", true);
                                break;
                            }
                            case 8: //  FW 2.0
                            {
                                System.IO.File.Copy(I3RootFolder + "\\" + instrDriverTemplateFileFW20, driverExeName, true);
                                if (System.IO.File.Exists(I3RootFolder + "\\" + instrDriverTemplateFileFW20 + ".config"))
                                    System.IO.File.Copy(I3RootFolder + "\\" + instrDriverTemplateFileFW20 + ".config", driverExeName + ".config", true);
                                break;
                            }
                            default: // incorrect exit code
                            {
                                // Modules of an unknown framework are skipped and not counted as
                                // failures, though still part of the total logged below.
                                continue;
                            }
                        }   // switch
                        string driverParams = "-k " + instanceData.name + " -dll \"" + moduleName + "\"" +
                                              (userNameFlag ? " -user " + userName:"") +
                                              (passwordFlag ? " -pwd " + password : "") +
                                              (domainFlag ? " -domain " + domain : "");
                        // Only the display text hides the password; driverParams passes it to the
                        // driver as given.
                        string displayParams = passwordFlag ? driverParams.Replace(" -pwd " + password, " -pwd ****") : driverParams;
                        int rc = CollectorLib.RunProc(driverExeName, driverParams, false, true, true, null);
                        System.Console.Out.WriteLine("Executing " + driverExeName + " " + displayParams);
                        if (rc != 0){
                            System.Console.Out.WriteLine("Failed to run template of instance " + instanceData.name + ", process name is " + instanceData.exeName);
                            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "DynamicInstrumnetation: Failed to run template of instance " + instanceData.name + ", process name: " + instanceData.exeName + ", module name: " + moduleName);
                        }
                        else{
                            System.Console.Out.WriteLine("Success in running template of instance " + instanceData.name + ", process name is " + instanceData.exeName);
                            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "DynamicInstrumnetation: Success in running template of instance " + instanceData.name + ", process name: " + instanceData.exeName + ", module name: " + moduleName);
                            success++;
                        }
                    }   // foreach
                    // The total includes skipped modules, e.g. 3 found, 1 skipped, 2 run
                    // successfully gives "2 modules out of 3".
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "DynamicInstrumnetation: " + success + " modules out of " + modulesArrayList.Count + " were instrumented dynamically for instance " + instanceData.name);
                }           // if
            }                   // for each instance
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "DynamicInstrumnetation: Ended");
            return true;
        }

        /// <summary>
        /// Tests all the modules specified on the command line for
        /// manual instrumentation according to all instances defined in tcp_instances.xml
        /// </summary>
        /// <returns>True/False</returns>
        private static bool ManualInstrumnetation(){
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "ManualInstrumnetation: Started");
            ArrayList modulesArrayList = new ArrayList();
            if (!dllsPathName.Equals("")){
                CollectorLib.FindFiles(modulesArrayList, dllsPathName, "*.dll", false, false);
                CollectorLib.FindFiles(modulesArrayList, dllsPathName, "*.exe", false, false);
            }
            else if (!singleDllName.Equals("")){
                // For a single DLL the name is used as given; path stays empty so the argument is
                // not prefixed.
                modulesArrayList.Add(singleDllName);
            }
            string path = "";
            if (!dllsPathName.Equals("")){
                path = dllsPathName + "\\";
            }
            foreach (string moduleName in modulesArrayList){
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "ManualInstrumnetation: Executing static instrumentation test on dll/exe " + moduleName);
                string instrArgs = "-log " + I3RootFolder + "\\" + instrLogFileName +
                    " -keeplog -profiler -copy  -cache" + (instanceName != null ? " -instance " + instanceName : "") + " \"" + path + moduleName + "\"";
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "ManualInstrumnetation: instr will run with the following arguments: " + instrArgs);
                int rc = CollectorLib.RunProc("products\\dotnet\\bin\\instr.exe", instrArgs, false, true, true, null);
                if (rc != 0){
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "ManualInstrumnetation: Static instrumentation test on dll/exe " + moduleName + " failed!");
                    System.Console.Out.WriteLine("Failed to instrument " + moduleName + ".");
                    // StderrResult and ProcessDuration hold the results of the most recent RunProc
                    // call.
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "ManualInstrumnetation: instr output\n" + CollectorLib.StderrResult);
                    System.Console.Out.WriteLine("Error message:\n" + CollectorLib.StderrResult);
                }
                else
                    System.Console.Out.WriteLine("Instrument succesfull for " + moduleName + ", execution time is " + CollectorLib.ProcessDuration);
            }
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "ManualInstrumnetation: instr log file generated at " + I3RootFolder + "\\" + instrLogFileName);
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "ManualInstrumnetation: Ended");
            return true;
        }
        /// <summary>
        /// Performes the requested operation
        /// </summary>
        /// <returns>true/false</returns>
        private static bool ProcessOperation(){
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "ProcessOperation: Started");
            // When both modes run, only the dynamic result is returned.
            bool success = true;
            if (manualInstrMode){
                System.Console.Out.WriteLine("Running static instrumentation");
                success = ManualInstrumnetation();
            }
            if (dynamicInstrMode){
                System.Console.Out.WriteLine("Running dynamic instrumentation");
                success = DynamicInstrumnetation();
            }
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "ProcessOperation: Ended");
            return success;
        }
        #endregion utility methods

        #region Main method
        /// <summary>
        /// Application entry point
        /// </summary>
        [STAThread]
        public static int Main(string[] args){
            // Print out message so we will see it in the startup log
            System.Console.Out.WriteLine("Started...");

            // Allow only 1 instance at a time to use this product
            if (!myMutex.WaitOne(new System.TimeSpan(0, 0, 10), false)){
                System.Console.Out.WriteLine("Another run is in progress, exiting");
                return -1;
            }
            try{
                // Created relative to the current directory; if the logs folder is missing this
                // throws and Main returns -1.
                StreamWriter stderrSw = new StreamWriter(logsDir + "\\" + stderrLogFileName);
                System.Console.SetError(stderrSw);
                try{
                    // Set i3_root\p\bin in the path for windows searching for dlls
                    string pathEnv = System.Environment.GetEnvironmentVariable("Path");
                    // Puts the product and infra bin folders ahead of the existing Path so their
                    // DLLs are found first.
                    pathEnv = I3RootFolder + "\\products\\dotnet\\bin\\;" + I3RootFolder + "\\infra\\bin\\;" + pathEnv;
                    SetEnvironmentVariable("Path", pathEnv);
                }
                catch (System.Exception exp){
                    System.Console.Out.WriteLine("Exception while setting new path, ex=" + exp.Message);
                    return -1;
                }
                // A failure here leaves logWrapper writing nothing, and the run continues.
                try{
                    ProcessSettings.setI3RootFolder(I3RootFolder);
                    ProcessSettings.setAsMultiThreadedApplication();
                    ProcessSettings.setProcessAgent("dotnet.collector.instr_validate", "DN", "DNCOL", "DN", "");
                    LoggerConfig loggerConfig = new LoggerConfig("com.alvovio.apm.i4dotnet.collector.instr_validate", "DN", "DNCOL", "", "DN", "");
                    loggerConfig.setUseSubFolders(false);
                    i3Logger= new Logger(loggerConfig);
                    logWrapper = new LogWrapper(i3Logger);
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, MSG_ID_I3_LOG_CONF, // I3_LOG_CONF
                                  "Indepth/.NET agent %s have configured I3 log, I3 root folder is %s", AGENT_NAME,
                                  I3RootFolder);
                }
                catch (System.Exception exp){
                    System.Console.Out.WriteLine("Exception in I3 Log init, ex=" + exp.Message + ", will not write to log");
                }
                // Set the CollectorLib's I3RootFolder
                CollectorLib.Init(I3RootFolder, logWrapper);


                // Command line arguments handling
                if (!ProcessArguments(args)){
                    return -1;
                }


                if (!ProcessOperation()){
                    return -1;
                }
            }
            catch (System.Exception ex){
                // Catches failures from argument parsing and operations, e.g. a missing option
                // value, and exits with -1.
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Main: Got Unexpected Exception, ex=" + ex.Message);
                System.Console.Out.WriteLine("Exiting with error");
                return -1;
            }
            finally{
                myMutex.ReleaseMutex();
            }

			System.Console.Out.WriteLine("Ended...");
            return 0;
        }
        #endregion Main method
    }
}

/*
 * Exports the Error and Warning entries of one Windows event log, by default the System log on
 * localhost, to a tab-separated text file. Main first makes the root folder from
 * I3_DOTNET_ROOT_FOLDER the current directory, opens the trace log, puts the agent's bin folders
 * at the front of the process Path, and initializes the collector libraries. It then parses the
 * command line into static fields, expands the output file name, and writes the matching entries.
 * The process returns 0, or -1 when argument parsing stops the run.
 */
using System;
using System.IO;
using System.Diagnostics;
using Alvovio.APM.I4DotNet.Collector;
using Alvovio.APM.I4DotNet.Collector.Files;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;

// for environtment variables
using System.Runtime.InteropServices;

namespace Alvovio.APM.I4DotNet.Collector.Utils
{
    /// <summary>
    /// Holds all settings in static fields: ProcessArguments fills them and Main reads them after
    /// parsing.
    /// </summary>
    public sealed class EventLogExtractor
    {
        private static readonly string usageMessage =
            "Usage: <i3_root>\\products\\dotnet\\bin\\welsadex_event_log.exe" +
            " [-m machine-name]" + 
            " [-l event-log-name]" + 
            " <-o output-file-name>" + 
            " [-f filter-file-name.xml]" + 
            " [-s]";

        /// <summary>
        /// Read at type initialization; Main replaces it when I3_DOTNET_ROOT_FOLDER is set,
        /// otherwise it stays the startup directory.
        /// </summary>
        private static string I3RootFolder = Directory.GetCurrentDirectory();
        /// <summary>
        /// Cleared by -s, which only suppresses the closing console summary; the trace log is still
        /// written.
        /// </summary>
        private static bool notSilentMode = true;

        private static string machineName = "localhost";

        /// <summary>
        /// Relative path, resolved against the current directory that Main sets to the root folder.
        /// </summary>
        private static string outputFileDir = @"products\dotnet\support\dncol";
        private static string outputFileName = "welsadex_event_log_[machine]_[log-name].log";
        private static string filterFileName = "";

        private static string eventLogName = "System";

        /// <summary>
        /// Default instance, replaced in Main by one bound to this agent's trace file before the
        /// arguments are parsed.
        /// </summary>
        private static LogWrapper logWrapper = new LogWrapper();

        private const string AGENT_NAME = "welsadex_event_log";

        // dynamically import function to set environment variables
        [DllImport("kernel32",
            SetLastError=true,
            ExactSpelling=false,
            CharSet = CharSet.Auto)]
        private static extern bool SetEnvironmentVariable(
            string lpName, string lpValue);


        private const int MSG_ID_I3_LOG_CONF        = 0x7A8744;   // 8030020

        /**************************************************************************/        
        /*
         * function ProcessArguments, process input arguments to set global variables
         */

        private static bool ProcessArguments(string[] args)
        {
            int narg;

            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Started");

            // The index is advanced by hand: options with a value consume two entries, flags one.
            // For "-m srv -s", narg goes 0 to 2 to 3. A repeated option overwrites the earlier
            // value.
            for(narg=0; narg<args.Length; ) {
                // Matching is exact and case-sensitive, so "-M" is reported as an invalid
                // parameter.
                if(args[narg].Equals("-m")) { 
                    machineName = args[++narg]; narg++;
                }
                else if(args[narg].Equals("-o")) { 
                    outputFileName = args[++narg]; narg++;
                }
                else if(args[narg].Equals("-f")) { 
                    filterFileName = args[++narg]; narg++;
                }
                else if(args[narg].Equals("-l")) { 
                    eventLogName = args[++narg]; narg++;
                }
                else if(args[narg].Equals("-s")) { 
                    notSilentMode = false; narg++;
                }
                else if(args[narg].Equals("-help")) {
                    Console.Error.WriteLine(usageMessage);
                    Console.Error.WriteLine("Type ENTER To Continue");
                    // Waits for Enter so the usage text stays visible before the run ends with -1.
                    Console.In.ReadLine();
                    return false;
                }
                else {
                    Console.Error.WriteLine("Invalid parameter " + args[narg]);
                    Console.Error.WriteLine(usageMessage);
                    return false;
                }    
            }

            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Ended");
            return true;
        }

        [STAThread]
        public static int Main(string[] args)
        {
            /**************************************************************************/                
            /*
             * Initialize
             */
        
            int         rc = 0;

            string env_dotnet_root = System.Environment.GetEnvironmentVariable("I3_DOTNET_ROOT_FOLDER");
            if(env_dotnet_root != null)
                I3RootFolder = env_dotnet_root;
            else 
                Console.Error.WriteLine("*** I3_DOTNET_ROOT_FOLDER is not defined !!! ***");

            // Setting this before the trace files and output path are used makes their relative
            // names resolve under the root folder.
            Directory.SetCurrentDirectory(I3RootFolder);
            logWrapper = new LogWrapper(@"dotnet.collector.welsadex_event_log.trc",
                                        @"dotnet.collector.welsadex_event_log.trc.lock");

            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, MSG_ID_I3_LOG_CONF, "Indepth/.NET agent welsadex_event_log have configured I3 log, I3 root folder is " + I3RootFolder);
        
            // set new environment variable for dll search path
            // get current path
            try
            {
                // With root C:\i3 the new value starts
                // "C:\i3\products\dotnet\bin\;C:\i3\infra\bin\;" followed by the old Path, so
                // those folders are searched first for native DLLs loaded later in this process.
                string Path = System.Environment.GetEnvironmentVariable("Path");
                // prefix original Path with .NET agent and .NET DLL path
                Path = I3RootFolder + @"\products\dotnet\bin\;" + 
                    I3RootFolder + @"\infra\bin\;" + 
                    Path;
                SetEnvironmentVariable("Path", Path);
            }
            catch (System.Exception exp)
            {
                // A failure here is only logged; startup continues with the unchanged Path.
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Exception in setting new DLL path, ex=" + exp.ToString());
            }

            String  strFPAddress     = null;
            int     iPortNumber;
            String  strLocalHostName = null;
            String  strErrorMessage  = null;



            try
            {

                I3HttpRequestorWrapper.I3GetSiteData(I3RootFolder, out strFPAddress, 
                         out iPortNumber, out strLocalHostName, 
                         out strErrorMessage);
            }
            catch (System.Exception exp)
            {
                // Errors from the site data lookup are logged and do not stop the run.
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, 
                          "Exception in I3HttpRequestorWrapper, ex=" + exp.ToString());
            }

            CollectorLib.Init(I3RootFolder, logWrapper);
            CollectorXml.Init(I3RootFolder, logWrapper, AGENT_NAME); 
            // Runs after CollectorXml.Init has received the root folder, logger and agent name.
            CollectorXml.Load();

            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Started");

            /**************************************************************************/                
            /*
             * Process Input Arguments
             */


            if(ProcessArguments(args)) {
                // The placeholders are replaced only after parsing, so a name given with -o may
                // also use [machine] and [log-name]; with defaults this gives
                // welsadex_event_log_localhost_System.log.
                outputFileName = outputFileName.Replace("[machine]", machineName);
                outputFileName = outputFileName.Replace("[log-name]", eventLogName);

                /**************************************************************************/                
                /*
                 * Read Event Log
                 */

                StreamWriter outputStream = null;
                try {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "outputFileDir=" + outputFileDir + 
                                                                          " outputFileName=" + outputFileName);
                    // Opens for overwrite, so an existing file with this name is replaced. If the
                    // dncol folder is missing, the exception is caught below and nothing is
                    // written.
                    outputStream = new StreamWriter(outputFileDir + @"\" + outputFileName);

                    // Reads the named log on the given machine; a bad log or machine name throws
                    // and is handled by the same catch.
                    EventLog el = new EventLog(eventLogName, machineName);
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "el.Entries.Count=" + el.Entries.Count);
                    // Keeps only Error and Warning entries; Information and audit entries are
                    // skipped. Each line holds type, time written, source, category, event ID and
                    // message, separated by tabs.
                    foreach(EventLogEntry e in el.Entries)
                        if (e.EntryType == EventLogEntryType.Error || 
                            e.EntryType == EventLogEntryType.Warning) 
                            outputStream.WriteLine(
                                e.EntryType.ToString() + "\t" +
                                e.TimeWritten.ToString() + "\t" +
                                e.Source + "\t" +
                                e.Category + "\t" +
                                e.EventID + "\t" + 
                                e.Message);
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.INFO_HIGH, 0, "Read event log " + eventLogName + " from machine " + machineName + " into output file " + outputFileName);
                    if(notSilentMode)
                        Console.Out.WriteLine("Read event log {0} from machine {1} into output file {2}", eventLogName, machineName, outputFileName);
                }
                catch (Exception exp) {
                    // Only the exception message is logged, and rc stays 0, so the exit code does
                    // not reflect a failed export.
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Failed writing event log " + outputFileName + ", ex=" + exp.Message);
                }

                finally {
                    // Closing flushes the buffered lines to disk, and it runs even after a partial
                    // write.
                    if(outputStream != null)
                        outputStream.Close();
                }
            }
            else {
                // Covers both an invalid parameter and -help.
                rc = -1;
            }

            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Ended, rc=" + rc);
            // Returned from Main, this becomes the process exit code.
            return rc;
        }
    }
}

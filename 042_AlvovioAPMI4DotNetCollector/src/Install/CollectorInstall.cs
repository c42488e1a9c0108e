/*
 * Runs a console installer step for a .NET collector: it reads named input parameters, copies
 * infrastructure DLLs into the product's bin folders, and then either prints follow-up action
 * items (first argument "-action_items") or installs. Installing checks connectivity unless SSL
 * mode is "1". When agents-amount is "0" it also sets up the shared collector: registry and
 * injector tools, regsvr32, service or SSL file, config placeholders and the 64-bit exe rename.
 * After that it always prepares the per-instance folder, and for SQL Server instances it deploys
 * assemblies into the chosen databases. State passes through static fields filled by Main before
 * any helper reads them, and results go to stdout as "+"-prefixed lines ending in "+OK" or a
 * "+FAIL" block.
 */
using System;
using Alvovio.APM.I4DotNet.Collector.Files;
using Alvovio.APM.I4DotNet.Collector.Utils;
using System.Data.SqlClient;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Xml;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;

namespace Alvovio.APM.I4DotNet.Collector.Install
{
    /// <summary>
    /// CollectorInstall
    /// </summary>
    public sealed class CollectorInstall
    {
        // the path where the config files are found, must match entries
        // in the apf
        // Starts at ".\" so that MONO_IOMAP maps the relative paths for DirectoryInfo/File.Exists on Mono/Linux too.
        private static readonly string configFilePath = @".\products\dotnet\config";
        // Since we don't have access to I3root in the post-install, 
        // we leave this placeholder in install.xml and replace it at runtime
        // before running the install process.
        private static readonly string i3RootPlaceHolder = @"[I3 root]";
        /// <summary>
        /// Lives under products\dotnet\bin below homeDir; UpdateStsEngineInit rewrites its option
        /// texts in place.
        /// </summary>
        private static readonly string WELSADEX_STS_INIT_FILE = @"welsadex_sts_init.xml";
        /// <summary>
        /// Placeholder in welsadex_sts_init.xml options, replaced with homeDir by UpdateStsEngineInit.
        /// </summary>
        private static readonly string WELSADEX_STS_INIT_TOKEN = @"#PRECISE_ROOT#";
        


        /// <summary>
        /// Lives under products\dotnet\config below homeDir; UpdateStsEngineXml rewrites only its
        /// agent-config/host element.
        /// </summary>
        private static readonly string WELSADEX_STS_ENGINE_XML_FILE = @"stsEngine.xml";

        /// <summary>
        /// Created in the config folder on a first-instance install with ssl-mode "1", and never
        /// overwritten once present.
        /// </summary>
        private static readonly string SSL_MODE = @"sslModeConfig.xml";
        /// <summary>
        /// Written verbatim as a single line, followed by a newline, only when the SSL indication
        /// file does not exist yet.
        /// </summary>
        private static readonly string SSL_FILE_CONTENT = @"<remote-clr-config><enabled>true</enabled><collector-port>0</collector-port><max-send-retries>3</max-send-retries></remote-clr-config>";

        /// <summary>
        /// Only Main's catch block assigns this, from the first exception's message, so it stays
        /// empty until a failure occurs.
        /// </summary>
        private static string errorReason = "";
        /// <summary>
        /// Shared by every method here and handed to CollectorLib.Init before any other
        /// CollectorLib call.
        /// </summary>
        private static LogWrapper logWrapper = new LogWrapper("dotnet.collector.install.trc"
            , "dotnet.collector.install.trc");

        /// <summary>
        /// Set by every code path that has already printed its own "+FAIL" block; Main's catch
        /// reads it so a second, generic failure block is not printed.
        /// </summary>
        private static bool failedMessagePrinted = false;
        /// <summary>
        /// Cleared by ActionItems so that the action-item output is not followed by "+OK".
        /// </summary>
        private static bool printOK = true;
        /// <summary>
        /// Main strips one trailing backslash, so every later concatenation with "\\" yields a
        /// single separator.
        /// </summary>
        private static String homeDir = "";
        private static String instanceName = "";
        private static String processName = "";
        private static String instanceType = "";
        /// <summary>
        /// Compared as a string; exactly "0" triggers the one-time shared collector setup before
        /// the instance is installed.
        /// </summary>
        private static String agentsAmount = "";
        /// <summary>
        /// Compared case-sensitively with INSTALL_MODE; any other value skips creating the SQL
        /// instance file.
        /// </summary>
        private static String installMode = "";
        private static String detectedApp = "";
        /// <summary>
        /// Exactly "1" skips the connectivity ping, the config rewrites, the service reinstall and
        /// the exe rename, and writes the SSL indication file instead.
        /// </summary>
        private static String sslMode = "";

        // sql server
        private static String sqlServer2005InstanceName = "";
        private static String sqlServer2005UserId = "";
        /// <summary>
        /// Stays empty until Main decrypts the password input with Common.WelsadexCommonDecrypt.
        /// </summary>
        private static String sqlServer2005Password = "";
        /// <summary>
        /// Raw delimited string, parsed into individual names by GetDbNames.
        /// </summary>
        private static String sqlServer2005DbNames = "";

        // addministration parameters
        private const String PARAM_HOME_DIR = "home-dir";
        /// <summary>
        /// Keys passed to CollectorLib.GetInput, which is only called after ReadAllInput has loaded
        /// the installer input.
        /// </summary>
        private const String PARAM_INSTANCE_NAME = "instance-name";
        private const String PARAM_PROCESS_NAME = "process-name";
        private const String PARAM_TYPE = "type";
        private const String PARAM_AGENTS_AMOUNT = "agents-amount";
        private const String PARAM_INSTALL_MODE = "install-mode";

        // Sql server 2005 instance parameters
        private const String PARAM_SQL_SERVER_INSTANCE_NAME = "sql-server-instance-name";
        /// <summary>
        /// Read only when the instance type is SQL Server; for other types the matching fields keep
        /// their empty values.
        /// </summary>
        private const String PARAM_USERID = "userid";
        private const String PARAM_PASSWORD = "password";
        private const String PARAM_DB_NAMES = "db-names";
        private const String PARAM_DETECTED_APP = "application-name";
        private const String PARAM_SLL_MODE = "ssl-mode";

        /// <summary>
        /// Matched exactly, so "install" in lower case would not count as install mode.
        /// </summary>
        private const String INSTALL_MODE = "INSTALL";
        private const String REINSTALL_MODE = "REINSTALL";
        /// <summary>
        /// Prefix searched for in each delimited piece of the db-names input; the text after it is
        /// the database name.
        /// </summary>
        private const String DBNAMES_EQUAL = "dbnames=";
        /// <summary>
        /// Return codes of InstallSqlInstance; Main treats any non-zero value as failure.
        /// </summary>
        private const int SUCCESS = 0;
        private const int FAIL = -1;
        
        /// <summary>
        /// Prints post-install steps, each one a "+code:text" line, an optional "+PARAM NAME=value"
        /// line that fills the %NAME% token in the text, and a closing "+". It then asks the
        /// injector tool for "-status" (plus the x64 tool on 64-bit machines) and adds update
        /// instructions depending on the code returned.
        /// </summary>
        private static void ActionItems()
        {
            // Cleared first so that Main, which prints "+OK" only while printOK is true, leaves
            // the action-item output as the final result.
            printOK = false;

            // SQL Server instances get an extra step, placed ahead of the collector restart step.
            if (instanceType.Equals(InstancesXml.TYPE_SQL_SERVER))
            {
                Console.Out.WriteLine("+24161:Add the DLL files of your SQL Server 2005 stored procedures to the %INSTANCE% instance, using the #DN# instrumentation settings dialog. You should only add DLL's that are of type UNSAFE in your database. See I3 installation guide for more details.");
                Console.Out.WriteLine("+PARAM INSTANCE={0}", instanceName);
                Console.Out.WriteLine("+");
            }
            // The collector restart step is printed for every instance type.
            Console.Out.WriteLine("+24156:Restart the #DNCOL# via #AM#.");
            Console.Out.WriteLine("+");

            // The third step depends on the type: IIS for web, the named SQL instance for SQL
            // Server, the application itself for general; any other type gets no third step.
            if (instanceType.Equals(InstancesXml.TYPE_WEB))
            {
                Console.Out.WriteLine("+24155:Restart IIS.");
                Console.Out.WriteLine("+");
            }
            else if (instanceType.Equals(InstancesXml.TYPE_SQL_SERVER))
            {
                Console.Out.WriteLine("+24162:Restart the SQL Server instance %SQL_INSTANCE%.");
                Console.Out.WriteLine("+PARAM SQL_INSTANCE={0}", sqlServer2005InstanceName);
                Console.Out.WriteLine("+");
            }
            else if (instanceType.Equals(InstancesXml.TYPE_GENERAL))
            {
                Console.Out.WriteLine("+24157:Restart the %INSTANCE% instance (the .NET application).");
                Console.Out.WriteLine("+PARAM INSTANCE={0}", instanceName);
                Console.Out.WriteLine("+");
            }

            // Relative to the working directory; the same string is echoed back in the PARAM lines
            // below.
            String relativePathToInjector = @"products\dotnet\install\welsadex_injector.exe";
            String paramsToCommand = "-status";
            // Check current version of the injdn.dll
            int retVal = CollectorLib.RunProc(relativePathToInjector
                , paramsToCommand, false, true, true, null);
            // Code 2 gets the remove, reboot and install instructions. Code 1 is only logged,
            // together with the captured stdout. Any other code prints nothing.
            if (retVal == 2)
            {
                Console.Out.WriteLine("+24154:The Installer has detected a different copy of injdn.dll in your Windows system directory. To install an updated version of injdn.dll, perform the following steps:~Note: After executing item 3, you will be instructed to reboot the computer before continuing to the next step.~~1. Open the Command Prompt.~2. cd &lt;i3 root&gt;.~3. Run %FILE1%.~4. Reboot the server on which the #DNCOL# was installed.~5. Open a new Command Prompt.~6. cd &lt;i3 root&gt;.~7. Run %FILE2%.");
                // FILE1 and FILE2 name the same executable, differing only in the -remove and
                // -install switch.
                Console.Out.WriteLine("+PARAM FILE1={0} -remove", relativePathToInjector);
                Console.Out.WriteLine("+PARAM FILE2={0} -install", relativePathToInjector);
                Console.Out.WriteLine("+");
            }
            else if (retVal == 1)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Failed to run welsadex_injector, reason="
                    + CollectorLib.StdoutResult);
            }

            // The x64 check repeats the same logic. The path variable is reassigned first, so the
            // PARAM lines name the x64 executable.
            if (Is64BitMachine())
            {
                relativePathToInjector = @"products\dotnet\install\welsadex_injector_x64.exe";
                retVal = CollectorLib.RunProc(relativePathToInjector
                    , paramsToCommand, false, true, true, null);

                if (retVal == 2)
                {
                    Console.Out.WriteLine("+24154:The Installer has detected a different copy of injdn.dll in your Windows system directory. To install an updated version of injdn.dll, perform the following steps:~Note: After executing item 3, you will be instructed to reboot the computer before continuing to the next step.~~1. Open the Command Prompt.~2. cd &lt;i3 root&gt;.~3. Run %FILE1%.~4. Reboot the server on which the #DNCOL# was installed.~5. Open a new Command Prompt.~6. cd &lt;i3 root&gt;.~7. Run %FILE2%.");
                    Console.Out.WriteLine("+PARAM FILE1={0} -remove", relativePathToInjector);
                    Console.Out.WriteLine("+PARAM FILE2={0} -install", relativePathToInjector);
                    Console.Out.WriteLine("+");
                }
                else if (retVal == 1)
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Failed to run welsadex_injector_x64, reason=" + CollectorLib.StdoutResult);
                }
            }

            
        }

        /// <summary>
        /// Returns true for a 32-bit process on x64 Windows, where WOW64 sets
        /// PROCESSOR_ARCHITEW6432 to "AMD64", and for a 64-bit process, where
        /// PROCESSOR_ARCHITECTURE itself is "AMD64". Example: x86 plus AMD64 gives true. Any other
        /// architecture value gives false. Every call rereads the variables and writes a log line.
        /// </summary>
        private static bool Is64BitMachine()
        {
            String processor_architecture_64 = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432");
            String processor_architecture = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
            bool res = false;
            // Equals is an ordinal, case-sensitive comparison, so only the exact text "AMD64"
            // counts.
            if (((processor_architecture_64 != null) && (processor_architecture_64.Equals("AMD64")))
                 || ((processor_architecture != null) && (processor_architecture.Equals("AMD64"))))
            {
                res = true;
            }
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.INFO, "Is64BitMachine exits with:" + res);
            return res;
        }

        /// <summary>
        /// Entry point: loads input, copies DLLs, then runs either ActionItems or the install
        /// sequence. Every failure ends in the catch block. Main returns void, so the process exit
        /// code does not carry the outcome; only the "+OK" or "+FAIL" lines on stdout do.
        /// </summary>
        [STAThread]
        public static void Main(String[] args)
        {
            // Reused for the return code of each step; each check reads only the value set by the
            // step just before it.
            int retVal = 0;

            // Must run first so CollectorLib logs through this installer's trace file.
            CollectorLib.Init(logWrapper);

            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Started");

            try
            {
                // Loads every input parameter once; all GetInput calls below depend on it having
                // run.
                CollectorLib.ReadAllInput();

                // Extract call params
                homeDir = CollectorLib.GetInput(PARAM_HOME_DIR);
                // Removes at most one trailing backslash, e.g. "C:\root\" becomes "C:\root".
                if (homeDir.EndsWith(@"\"))
                {
                    homeDir = homeDir.Remove(homeDir.Length - 1, 1);
                }

                instanceName = CollectorLib.GetInput(PARAM_INSTANCE_NAME);
                processName = CollectorLib.GetInput(PARAM_PROCESS_NAME);
                instanceType = CollectorLib.GetInput(PARAM_TYPE);
                // Normalizes the "regular" type to TYPE_GENERAL, so every later comparison sees
                // one value.
                if (instanceType.Equals("regular"))
                {
                    instanceType = InstancesXml.TYPE_GENERAL;
                }
                detectedApp = CollectorLib.GetInput(PARAM_DETECTED_APP);
                agentsAmount = CollectorLib.GetInput(PARAM_AGENTS_AMOUNT);
                installMode = CollectorLib.GetInput(PARAM_INSTALL_MODE);
                sslMode = CollectorLib.GetInput(PARAM_SLL_MODE);

                // Sql server instance params
                if (instanceType.Equals(InstancesXml.TYPE_SQL_SERVER))
                {
                    // Only SQL Server instances read the connection inputs; the password arrives
                    // encrypted and is decrypted against homeDir.
                    sqlServer2005InstanceName = CollectorLib.GetInput(PARAM_SQL_SERVER_INSTANCE_NAME);
                    sqlServer2005UserId = CollectorLib.GetInput(PARAM_USERID);
                    String tempPassword = CollectorLib.GetInput(PARAM_PASSWORD);
                    String errorMessage = "";
                    // decrypt temp pasword
                    retVal = Common.WelsadexCommonDecrypt(homeDir, tempPassword, ref sqlServer2005Password, ref errorMessage);
                    // On decryption failure this branch prints its own FAIL block and throws; the
                    // flag set below keeps the catch from printing a second one.
                    if (retVal != 0)
                    {
                        failedMessagePrinted = true;
                        Console.Out.WriteLine("+FAIL");
                        Console.Out.WriteLine("+24020:General installation error %REASON%.");
                        Console.Out.WriteLine("+PARAM REASON=Unable to decrypt password {0}, error message is {1}"
                            , tempPassword, errorMessage);
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Stopping rest of installation due to error...");
                        throw new Exception("Failed to dycrypt password");
                    }

                    sqlServer2005DbNames = CollectorLib.GetInput(PARAM_DB_NAMES);
                }

                // Copy dlls from infra to products bin folder
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Copy infra dll's files - will removed after using at cache mechanism");

                // First pass copies every DLL from infra\bin into products\dotnet\bin. Files
                // already present are skipped, because File.Copy with overwrite false would throw
                // on them. Example: ".\infra\bin\a.dll" becomes ".\products\dotnet\bin\a.dll".
                String[] dlls = System.IO.Directory.GetFiles(@".\infra\bin", "*.dll");
                String srcfile = null;
                String destfile = null;
                if (dlls != null)
                {
                    for (int i = 0; i < dlls.Length; i++)
                    {
                        srcfile = dlls[i];
                        // Every path returned starts with ".\infra\bin", which makes that segment
                        // the one swapped for the product folder.
                        destfile = srcfile.Replace(@"infra\bin", @"products\dotnet\bin");
                        if (!System.IO.File.Exists(destfile))
                        {
                            System.IO.File.Copy(srcfile, destfile, false);
                        }
                    }
                }

                // Assume all dlls with 64 in their name are infra 64, meaning by that this is a 64 bit machine
                /*
                   C# code is 32 bit after all, therfore we cannot decide that this is a 64 bit machine 
                   when we see 64 in one of the dlls of infra, when instaling on 64 bit, there are 64 dlls
                   under infra/bin so this code is needed to copy not needed binaries
                   there is no need to delete them by identifing the platformate after copy because
                   these are the only 64 infra binaries, so in the cleanup phase, all 64 binaries
                   can be deleted, thus this sections presumes to have 64 string in it (same has in update cache) 
                */
                dlls = System.IO.Directory.GetFiles(@".\infra\bin", "*64*.dll");
                // Second pass puts DLLs with "64" in their name into products\dotnet\bin\64. Those
                // files were also copied to bin by the first pass. File.Copy does not create
                // folders, so bin\64 must already exist.
                srcfile = null;
                destfile = null;
                if (dlls != null)
                {
                    for (int i = 0; i < dlls.Length; i++)
                    {
                        srcfile = dlls[i];
                        destfile = srcfile.Replace(@"infra\bin", @"products\dotnet\bin\64");
                        if (!System.IO.File.Exists(destfile))
                        {
                            System.IO.File.Copy(srcfile, destfile, false);
                        }
                    }
                }
                // Handle installer actions 
                if (args.Length > 0)
                {
                    // Lower-casing with a fixed en-US culture makes "-ACTION_ITEMS" match on any
                    // system locale. Any other first argument runs neither branch, and "+OK" is
                    // still printed.
                    if (args[0].ToLower(new CultureInfo("en-US", false))
                        .Equals("-action_items"))
                    {
                        ActionItems();
                    }
                }
                else
                {
                    // Check cannection to infra
                    if (!sslMode.Equals("1"))
                    {
                        // The ping below runs only when ssl-mode is not "1"; on a non-zero code it
                        // prints a specific FAIL block and throws.
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Checking FP is up...");

                        String postData = "dummey text";

                        // This overload sends postData as the request body; any non-zero exit code
                        // is treated as a failed connection.
                        retVal = CollectorLib.RunProc("infra\\bin\\psin_http_requestor.exe", "-t -d  /product_n_code/TP/FP in-ping-pong"
                            , false, true, postData);

                        if (retVal != 0)
                        {
                            failedMessagePrinted = true;
                            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR,
                                "Failed to communicate to TPM Focal Point, reason="
                                + CollectorLib.StdoutResult);
                            Console.Out.WriteLine("+FAIL");
                            Console.Out.WriteLine("+24025:" +
                                "Unable to communicate with #TP# #FP#. " +
                                "Make sure it is running in #AM#.");
                            throw new Exception("Failed to communicate to TPM Focal Point");
                        }
                    }

                    // If this is the first instance, register general collector
                    if (agentsAmount.Equals("0"))
                    {

                        // One-time setup on the first instance: registry path, then injector
                        // install, x64 injector, regsvr32, then config and service or the SSL
                        // file. Each failure throws, which skips the later steps but does not undo
                        // the earlier ones.
                        retVal = CollectorLib.RunProc(@"products\dotnet\install\welsadex_injdn_set_i3_reg.exe"
                            , "-install", false, true);
                        if (retVal != 0)
                        {
                            throw new Exception("Cannot set registry with I3 path, probebly registry is exist");
                        }

                        retVal = CollectorLib.RunProc(@"products\dotnet\install\welsadex_injector.exe"
                            , "-install", false, true);
                        if (retVal != 0)
                        {
                            throw new Exception("Cannot update injdn.dll in registry");
                        }

                        if (Is64BitMachine())
                        {
                            retVal = CollectorLib.RunProc(@"products\dotnet\install\welsadex_injector_x64.exe"
                            , "-install", false, true);
                            if (retVal != 0)
                            {
                                throw new Exception("Cannot update injdn_x64.dll in registry");
                            }
                        }

                        // Register PSIN
                        String paramToRegsvr = @"/s products\dotnet\bin\i4np.dll";
                        String paramToRegsvr64 = @"/s products\dotnet\bin\64\i4np_x64.dll";
                        // "/s" keeps regsvr32 silent. The 64-bit DLL path points into bin\64,
                        // which the second copy pass fills.
                        retVal = CollectorLib.RunProc("regsvr32", paramToRegsvr, false, false);
                        if (retVal != 0)
                        {
                            throw new Exception("Failed running: regsvr32 " + paramToRegsvr);
                        }

                        // if this is 64 bit machine, then register also the 64 bit i4np 
                        if (Is64BitMachine())
                        {
                            retVal = CollectorLib.RunProc("regsvr32", paramToRegsvr64, false, false);
                            if (retVal != 0)
                            {
                                throw new Exception("Failed running: regsvr32 " + paramToRegsvr64);
                            }
                        }

                        // Update stsEngine.xml file
                        if (!sslMode.Equals("1"))
                        {  // if we are not in sslMode
                            // UpdateStsEngineInit throws on failure and stops the install, while
                            // UpdateStsEngineXml only logs a warning. The remove script's exit
                            // code is overwritten, so only the install script's code is checked.
                            UpdateStsEngineInit();
                            UpdateStsEngineXml();
                            retVal = CollectorLib.RunProc(@"products\dotnet\install\welsadex_col_service_remove.bat",
                                    "",
                                    false,
                                    true
                                    );
                            retVal = CollectorLib.RunProc(@"products\dotnet\install\welsadex_col_service_install.bat",
                                    "",
                                    false,
                                    true
                                    );
                            if (retVal != 0) throw new Exception("Cannot Install Service");
                        }
                        else
                        {
                            // homeDir joined with ".\products\..." gives e.g.
                            // "C:\root\.\products\dotnet\config\sslModeConfig.xml"; the ".\"
                            // segment resolves to the same folder.
                            String sslModeFileName = homeDir + "\\" + configFilePath + "\\" + SSL_MODE;
                            // do not override file(could be that this is an upgrade and the file should be keeps)
                            if (!System.IO.File.Exists(sslModeFileName))
                            {
                                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Createting the ssl Mode indication file: '" + sslModeFileName + "'");
                                using (System.IO.StreamWriter sw = System.IO.File.CreateText(sslModeFileName))
                                {
                                    sw.WriteLine(SSL_FILE_CONTENT);
                                }
                            }
                            else
                            {
                                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "The ssl Mode indication file:'" + sslModeFileName + "' already exists");
                            }
                        }

                        // Loads the instrumenter XML, replaces the root placeholder in attribute
                        // values, and saves it; Save must follow Load so the edited document is
                        // written back.
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Updating instrumenter.xml file");
                        InstrumenterXml.Load();

                        // Only attributes of the root's direct child elements are scanned. Replace
                        // changes every occurrence, e.g. "<placeholder>\bin" with homeDir
                        // "C:\root" becomes "C:\root\bin".
                        foreach (XmlNode node in InstrumenterXml.getDoc().DocumentElement.SelectNodes("child::*"))
                        {
                            foreach (XmlAttribute attribute in node.Attributes)
                            {
                                // is this the I3 root placeholder?
                                if (attribute.Value.IndexOf(i3RootPlaceHolder) >= 0)
                                {
                                    attribute.Value = attribute.Value.Replace(i3RootPlaceHolder, homeDir);
                                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,
                                            "Setting " + node.Name + "."
                                            + attribute.Name + " to " + attribute.Value);
                                }
                            }
                        }
                        InstrumenterXml.Save();

                        // Create instance files from samples
                        if (!System.IO.File.Exists(System.IO.Path.GetFullPath(InstancesXml.InstancesFileName)))
                        {
                            // Templates are copied only when the target is missing, so an existing
                            // instances or instrumentation file is left untouched.
                            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Copying instances.xml from template");
                            System.IO.File.Copy(InstancesXml.InstancesTemplateFileName,
                                InstancesXml.InstancesFileName, true);
                        }
                        if (!System.IO.File.Exists(System.IO.Path.GetFullPath(InstrumentationXml.InstrFileName)))
                        {
                            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Copying instrumentation.xml from template");
                            System.IO.File.Copy(InstrumentationXml.InstrTemplateFileName,
                                InstrumentationXml.InstrFileName, true);
                        }
                        // Setup welsadex fp
                        // 64 bit coexists 32 bit
                        if (!sslMode.Equals("1"))
                        {
                            if (Is64BitMachine())
                            {
                                // File.Move throws when the destination exists, so an old
                                // welsadex_fp_comm32.exe is first moved aside under a TickCount
                                // suffix. The order matters. The 32-bit exe must vacate
                                // welsadex_fp_comm.exe before the 64-bit one is renamed onto that
                                // name. After this, welsadex_fp_comm.exe is the 64-bit binary.
                                if (System.IO.File.Exists(".\\products\\dotnet\\bin\\welsadex_fp_comm32.exe"))
                                {
                                    // The TickCount suffix makes the set-aside name unique per
                                    // run, e.g. "welsadex_fp_comm32-123456.exe".
                                    System.IO.File.Move(".\\products\\dotnet\\bin\\welsadex_fp_comm32.exe"
                                        , ".\\products\\dotnet\\bin\\welsadex_fp_comm32-" + System.Environment.TickCount + ".exe");
                                }

                                System.IO.File.Move(".\\products\\dotnet\\bin\\welsadex_fp_comm.exe"
                                    , ".\\products\\dotnet\\bin\\welsadex_fp_comm32.exe");

                                System.IO.File.Move(".\\products\\dotnet\\bin\\welsadex_fp_comm64.exe"
                                    , ".\\products\\dotnet\\bin\\welsadex_fp_comm.exe");
                            }
                        }
                    }  // Done installing the general collector
                    {  // Install the instance

                        // Create instance folder
                        System.IO.DirectoryInfo newDir = new System.IO.DirectoryInfo(configFilePath
                            + @"\" + instanceName);
                        // Create is skipped when the instance folder already exists, so re-running
                        // for the same instance keeps its contents.
                        if (!newDir.Exists)
                        {
                            newDir.Create();
                            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Created directory "
                                + newDir.FullName);
                        }

                        // Copy activity collector template
                        if (!System.IO.File.Exists(
                            configFilePath + @"\" + instanceName + @"\ActivityCollector.xml"))
                        {
                            // The instance's ActivityCollector.xml is copied from the shared
                            // template only when missing; overwrite false keeps a customized copy.
                            System.IO.File.Copy(configFilePath + @"\ActivityCollector.xml",
                                configFilePath + @"\" + instanceName + @"\ActivityCollector.xml",
                                false);
                        }
                        /*
                         * For types that are not SQL, activity collector will be created when run via ci_BuildCollector command line
                         * */
                        if (instanceType.Equals(InstancesXml.TYPE_SQL_SERVER))
                        {
                            // InstallSqlInstance prints its own FAIL block and sets
                            // failedMessagePrinted, so the exception thrown here only adds a log
                            // entry.
                            retVal = InstallSqlInstance();

                            if (retVal != 0)
                            {
                                throw new Exception("Failed to Install Sql Server 2005 instance");
                            }
                        }

                        // The rest of the instances will be created via ci_BuildCollector command line
                        // SQL instances have not corresponding activity collector, 
                        // so we need to add it here

                        // Update collector sql instance (intance that reprecent SQL instance file)
                        if (installMode.Equals(INSTALL_MODE)
                            && instanceType.Equals(InstancesXml.TYPE_SQL_SERVER))
                        {
                            // Both properties must be set before Create, which builds the instance
                            // file from them; reinstalls skip this step.
                            Sql2005Xml.InstanceName = instanceName;
                            Sql2005Xml.SqlInstanceName = sqlServer2005InstanceName;
                            retVal = Sql2005Xml.Create();
                            if (retVal != 0)
                            {
                                throw new Exception("Failed to create Sql Server 2005 instance file");
                            }
                        }
                    }  // End of installing the instance
                }

                // printOK is false only after ActionItems, whose steps replace the "+OK" result.
                if (printOK)
                {
                    Console.Out.WriteLine("+OK");
                }
            }
            catch (Exception ex)
            {
                // Logs the stack trace, keeps the first failure's message as the reason, and
                // prints the generic FAIL block only if no specific block was printed before.
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Installer Terminated, ex=\n"
                    + ex.StackTrace);
                if (errorReason.Equals(""))
                {
                    errorReason = ex.Message;
                }
                if (!failedMessagePrinted)
                {
                    Console.Out.WriteLine("+FAIL");
                    Console.Out.WriteLine("+24020:General installation error - %REASON%.");
                    Console.Out.WriteLine("+PARAM REASON={0}", errorReason);
                }
            }

            // Logged on success and on failure alike, since the catch does not rethrow.
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Ended");
        }

        /// <summary>
        /// Replaces the host element of stsEngine.xml when its text contains "localhost", using the
        /// host from getHostFromInfra. Any failure is only logged as a warning, so the install
        /// continues.
        /// </summary>
        private static void UpdateStsEngineXml()
        {
            String stsEngineXmlFilePath = "";
            try
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Updating stsEngine.xml file");

                XmlDocument xDoc = new XmlDocument();
                stsEngineXmlFilePath = homeDir + "\\" + "products\\dotnet\\config" + "\\" + WELSADEX_STS_ENGINE_XML_FILE;
                xDoc.Load(stsEngineXmlFilePath);

                // The XPath is relative to the document, so the root element must be agent-config.
                XmlNode node = xDoc.SelectSingleNode("agent-config/host");

                // is the host element defined as localhost?
                if (node != null && node.InnerText.IndexOf("localhost") >= 0)
                {
                    string host = getHostFromInfra();

                    // A lookup that falls back to "localhost" or yields empty text leaves the file
                    // unchanged. Otherwise the whole element text is replaced, e.g. "localhost"
                    // becomes "srv01".
                    if (!host.Equals("localhost") && !host.Equals(""))
                    {
                        //update the config file with the new host
                        node.InnerText = host;

                        // Saved to the same path it was loaded from, and only when the host
                        // actually changed.
                        xDoc.Save(homeDir + "\\" + "products\\dotnet\\config" + "\\" + WELSADEX_STS_ENGINE_XML_FILE);
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Finished updating stsEngine.xml file");
                        return;
                    }
                }
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Not updating stsEngine.xml file");
            }
            catch (Exception e)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.WARNING, "Failed updating host tag in stsEngine.xml file:" + e.Message);
            }
        }

        /// <summary>
        /// Reads the trimmed i3fp/local-machine text from infra\listener\etc under homeDir. Returns
        /// "localhost" when the node is missing, when its text is blank, or on any load error.
        /// </summary>
        private static string getHostFromInfra()
        {
            string infiFilePath = "";
            string defaultHostName = "localhost";
            try
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Getting host name from i3fp.xml");

                XmlDocument xDoc = new XmlDocument();
                infiFilePath = homeDir + "\\" + "infra\\listener\\etc" + "\\" + "i3fp.xml";
                xDoc.Load(infiFilePath);

                XmlNode i3fpHostNode = xDoc.SelectSingleNode("i3fp/local-machine");

                if (i3fpHostNode != null)
                {
                    string host = i3fpHostNode.InnerText.Trim();
                    if (host != null && !"".Equals(host))
                    {
                        defaultHostName = host;
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Host name is:" + defaultHostName);
                    }
                }
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Finished getting host name from i3fp.xml");
                return defaultHostName;
            }
            catch (Exception e)
            {
                // On error the caller still gets "localhost", which UpdateStsEngineXml treats as
                // "do not update".
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.WARNING, "Failed getting host name from i3fp.xml", e.Message);
                return "localhost";
            }
        }

        /// <summary>
        /// Replaces the root token in every main/jvm-options/option text with homeDir and saves the
        /// file. Any error is rethrown as a new exception naming the file, which Main reports as
        /// the failure reason.
        /// </summary>
        private static void UpdateStsEngineInit()
        {
            string welsadexStsInitFilePath = "";
            try
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Updating welsadex_sts_init.xml file");

                XmlDocument xDoc = new XmlDocument();
                welsadexStsInitFilePath = homeDir + "\\" + "products\\dotnet\\bin" + "\\" + WELSADEX_STS_INIT_FILE;
                xDoc.Load(welsadexStsInitFilePath);                

                // Options outside main/jvm-options are not touched.
                XmlNodeList options = xDoc.SelectNodes("main/jvm-options/option");

                foreach (XmlNode node in options)
                {
                    // is this the precise hatch placeholder?
                    if (node.InnerText.IndexOf(WELSADEX_STS_INIT_TOKEN) >= 0)
                    {
                        string option = node.InnerText;
                        // Replaces every occurrence, e.g. "-Dx=<token>\lib" with homeDir "C:\root"
                        // becomes "-Dx=C:\root\lib".
                        node.InnerText = option.Replace(WELSADEX_STS_INIT_TOKEN, homeDir);
                    }
                }

                // Save
                xDoc.Save(homeDir + "\\" + "products\\dotnet\\bin" + "\\" + WELSADEX_STS_INIT_FILE);
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Finished updating welsadex_sts_init.xml file");
            }
            catch 
            {
                // The original exception's details are dropped; only this message reaches Main's
                // catch and the printed reason.
                throw new Exception("Failed to update welsadex_sts_init.xml at " + welsadexStsInitFilePath);
            }

        }


        /// <summary>
        /// Installs the sqlserver db dlls
        /// </summary>
        private static int InstallSqlInstance()
        {
            // Connect to sqlserver 	
            SqlConnectionStringBuilder sqlConnectionStringBuilder = new SqlConnectionStringBuilder();
            // SQL authentication against master with a 10-second connect timeout; "?? ''" guards
            // null fields, and the resulting string is reused later with only the catalog changed.
            sqlConnectionStringBuilder.IntegratedSecurity = false;
            sqlConnectionStringBuilder.InitialCatalog = "master";
            sqlConnectionStringBuilder.DataSource = sqlServer2005InstanceName ?? "";
            sqlConnectionStringBuilder.ConnectTimeout = 10;
            sqlConnectionStringBuilder.UserID = sqlServer2005UserId ?? "";
            sqlConnectionStringBuilder.Password = sqlServer2005Password ?? "";
            String sqlConnectionString = sqlConnectionStringBuilder.ConnectionString;

            SqlConnection sqlConnection = null;
            SqlCommand sqlCommand;
            SqlDataReader dr;
            try
            {
                
                sqlConnection = new SqlConnection();
                sqlConnection.ConnectionString = sqlConnectionString;
                // If the master connection fails, a FAIL block is printed and FAIL is returned,
                // and no database is touched.
                sqlConnection.Open();


            }
            catch (Exception ex)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Error connecting to sql server from welsadex_install_handler.exe, ex=" + ex.ToString());
                Console.Out.WriteLine("+FAIL");
                Console.Out.WriteLine("+24020:General installation error - %REASON%.");
                Console.Out.WriteLine("+PARAM REASON=Error connecting to sql server");
                failedMessagePrinted = true;
                return FAIL;
            }
            try
            {
                sqlCommand = sqlConnection.CreateCommand();
                // Every database on the server is visited, not just the selected ones. All are
                // opened and dropped of both assemblies, but only selected, trustworthy ones get
                // them created again.
                sqlCommand.CommandText = "SELECT name FROM master.dbo.sysdatabases ORDER BY name";
                dr = sqlCommand.ExecuteReader();
                if (dr.HasRows)
                {

                    // Parsed once before the loop. ArrayList.Contains uses string equality, so
                    // selected names must match the server's spelling and case exactly.
                    ArrayList dbNameList = GetDbNames(sqlServer2005DbNames);
                    while (dr.Read())
                    {
                        String dbName = dr.GetString(0);
                        SqlConnection sqlConnectionDbName = null;
                        try
                        {

                            sqlConnectionDbName = new SqlConnection();
                            // Copies all settings from the master connection string and swaps only
                            // the catalog, so each database is opened with the same login.
                            SqlConnectionStringBuilder dbNameConnectionStringBuilder = new SqlConnectionStringBuilder(sqlConnectionString);
                            dbNameConnectionStringBuilder.InitialCatalog = dbName;
                            sqlConnectionDbName.ConnectionString = dbNameConnectionStringBuilder.ConnectionString;
                            // Failing to open any database, selected or not, prints a FAIL block
                            // and aborts the whole deployment.
                            sqlConnectionDbName.Open();
                        }
                        catch (Exception ex)
                        {
                            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Error connecting to sql server from welsadex_install_handler.exe, ex=" + ex.ToString());
                            Console.Out.WriteLine("+FAIL");
                            Console.Out.WriteLine("+24020:General installation error - %REASON%.");
                            Console.Out.WriteLine("+PARAM REASON=Error connecting to sql server database {0}",dbName);
                            failedMessagePrinted = true;
                            return FAIL;
                        }
                        try
                        {
                            SqlCommand sqlCommandDbName = sqlConnectionDbName.CreateCommand();
                            sqlCommandDbName.CommandText = "select is_trustworthy_on from sys.databases where name=@name";
                            sqlCommandDbName.Parameters.AddWithValue("@name", dbName);
                            // The bit column maps to bool. If no row comes back, the null result
                            // makes the cast throw, which ends in the catch below.
                            bool isTrustOn = (bool)sqlCommandDbName.ExecuteScalar();
                            // Cleared because the same command object is reused for the DROP and
                            // CREATE statements below.
                            sqlCommandDbName.Parameters.Clear();
                            // A selected database without TRUSTWORTHY fails the install. SQL
                            // Server accepts UNSAFE assemblies in a database with TRUSTWORTHY on,
                            // so this is checked before any drop.
                            if (!isTrustOn && dbNameList.Contains(dbName))
                            {
                                Console.Out.WriteLine("+FAIL");
                                Console.Out.WriteLine("+24020:General installation error - %REASON%.");
                                Console.Out.WriteLine("+PARAM REASON=Database {0} parameter TRUSTWORTHY must be set to on",dbName);
                                sqlConnectionDbName.Close();
                                failedMessagePrinted = true;
                                return FAIL;
                            }


                            // Both drops run in every visited database, so a database removed from
                            // the selection loses the assemblies, and reruns start from a clean
                            // state.
                            sqlCommandDbName.CommandText = "IF EXISTS (SELECT * FROM sys.assemblies asms WHERE asms.name = N'TrackerSQL') DROP ASSEMBLY [TrackerSQL]";
                            sqlCommandDbName.ExecuteNonQuery();

                            sqlCommandDbName.CommandText = "IF EXISTS (SELECT * FROM sys.assemblies asms WHERE asms.name = N'TrackerSQL_x64') DROP ASSEMBLY [TrackerSQL_x64]";
                            sqlCommandDbName.ExecuteNonQuery();

                            if (isTrustOn && dbNameList.Contains(dbName))
                            {
                                // Single quotes in homeDir are doubled for the T-SQL literal, e.g.
                                // "C:\a'b" becomes "C:\a''b". The path is read by the SQL Server
                                // service itself.
                                sqlCommandDbName.CommandText = "create assembly TrackerSQL from '" + homeDir.Replace("'", "''") + "\\products\\dotnet\\install\\gac\\TrackerSQL.dll' with permission_set = unsafe";
                                sqlCommandDbName.ExecuteNonQuery();

                                // Both the 32-bit and x64 assemblies are created in each selected
                                // database, whatever the machine's architecture.
                                sqlCommandDbName.CommandText = "create assembly TrackerSQL_x64 from '" + homeDir.Replace("'", "''") + "\\products\\dotnet\\install\\gac\\TrackerSQL_x64.dll' with permission_set = unsafe";
                                sqlCommandDbName.ExecuteNonQuery();

                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure while querying, dropping or creating in one database
                            // prints a FAIL block and stops the loop.
                            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Error installing sql server instance from welsadex_install_handler.exe, ex=" + ex.ToString());
                            Console.Out.WriteLine("+FAIL");
                            Console.Out.WriteLine("+24020:General installation error - %REASON%.");
                            Console.Out.WriteLine("+PARAM REASON=Error deploying dlls to sql server");
                            failedMessagePrinted = true;
                            return FAIL;
                        }
                        finally
                        {
                            // Runs even after the return statements above, so each per-database
                            // connection is closed on every path.
                            if (sqlConnectionDbName != null)
                            {
                                sqlConnectionDbName.Close();
                            }
                        }
                    }
                }
            }
                

            catch (Exception ex)
            {
                // Catches failures of the database listing or reader, which happen outside the
                // per-database handlers.
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Error installing sql server instance from welsadex_install_handler, ex=" + ex.ToString());
                Console.Out.WriteLine("+FAIL");
                Console.Out.WriteLine("+24020:General installation error - %REASON%.");
                Console.Out.WriteLine("+PARAM REASON=Error deploying dlls to sql server");
                failedMessagePrinted = true;
                return FAIL;
            }
            finally 
            {
                // Closing the master connection also closes the open data reader on it.
                if (sqlConnection != null)
                {
                    sqlConnection.Close();
                }
            }
            

            // Reached only when every visited database passed its checks and statements.
            return SUCCESS;
        }

        /// <summary>
        /// Parses the db names list
        /// </summary>
        /// <param name="dbnamesCommaList">comma list</param>
        /// <returns>list of the database names</returns>
        private static ArrayList GetDbNames(String dbnamesCommaList)
        {
            // Splits on '|' characters, so the empty piece between "||" has no prefix and is
            // skipped. The prefix may sit anywhere in a piece, and everything after it is taken
            // untrimmed. Example: "dbnames=Sales||dbnames=HR" gives [Sales, HR] and logs
            // "Sales,HR,". Duplicates are kept.
            int index;
            StringBuilder stbDbNames = new StringBuilder();
            ArrayList retArr = new ArrayList();
            String[] list = dbnamesCommaList.Split("||".ToCharArray());
            foreach (String dbname in list)
            {
                index = dbname.IndexOf(DBNAMES_EQUAL);
                if (index >= 0)
                {
                    index = index + DBNAMES_EQUAL.Length;
                    String dbNameValue = dbname.Substring(index);
                    retArr.Add(dbNameValue);
                    stbDbNames.Append(dbNameValue);
                    stbDbNames.Append(",");
                }
            }
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG
                    , "database names=" + stbDbNames);
            return retArr;
        }
    }
}

/*
 * Command-line tool that reads or writes a list of registry values described in an XML file. Main
 * sets default config and schema paths from the current directory and parses the switches. It then
 * either prints help, or sets up optional logging, validates the config against the schema unless
 * -n is given, and loads the entries. Finally it prints or writes each entry. All state sits in
 * static fields, set first by Main and ProcessArguments, so Init, ValidateConfig, ReadConfig and
 * the read and write steps depend on that call order. Messages go to the console unless quiet, and
 * to the logger only when -l was given and the logger was built.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Runtime.InteropServices;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;

namespace Alvovio.APM.I4DotNet.Collector.Install
{
    /// <summary>
    /// Hive names as written in a config element's root attribute, turned into real keys by
    /// getRootKey.
    /// </summary>
    enum RootEnum
    {
        HKEY_CLASSES_ROOT = 0,
        HKEY_CURRENT_USER,
        HKEY_LOCAL_MACHINE,
        HKEY_USERS,
        HKEY_CURRENT_CONFIG
    }

    /// <summary>
    /// Value kinds from the type attribute: String writes the text as is, while DWORD converts it
    /// to Int32 first.
    /// </summary>
    enum TypeEnum
    {
        String = 0,
        DWORD
    }

    /// <summary>
    /// One config element: hive, subkey path, value name, kind and data text. val is null when the
    /// element has no value attribute.
    /// </summary>
    class RegistryEntry
    {
        internal RootEnum root;
        internal string path;
        internal string name;
        internal TypeEnum type;
        internal string val;       
    }
    
    public sealed class Welsadex_Registry_Handler
    {
        private enum Modes
        {
            Help,
            Read,
            Write,
            Overwrite
        }

        private const int SUCCESS = 0;
        private const int FAILURE = -1;
        private const string usageMessage = "Usage: [<i3_root>\\products\\dotnet\\install\\]welsadex_registry_handler.exe  < -read | -write | -help > [-file config_file] [-quiet] [-no] [-log]";

        static bool quietFlag = false;
        static bool logFlag = false;
        static bool noValidate = false;
        static Modes mode;
        static Logger i3Logger;
        static string i3RootFolder;
        static string schemaFile;
        static string configFile;

        /// <summary>
        /// RegistryEntry objects in document order, filled by ReadConfig and consumed by
        /// ReadRegistry or WriteRegistry.
        /// </summary>
        static ArrayList registryEntries;


        [DllImport("kernel32.dll", EntryPoint = "SetEnvironmentVariable",
        SetLastError = true,
        CharSet = CharSet.Auto,
        CallingConvention = CallingConvention.StdCall)]
        private static extern bool SetEnvironmentVariable(string lpName, string lpValue);

        /// <summary>
        /// Console output depends only on quietFlag. Log output also needs a non-null i3Logger, so
        /// messages produced before Init, such as a bad-argument message, reach the console only.
        /// </summary>
        public static void WriteToLog(string msg, Level logLevel)
        {
            if (quietFlag == false)
                Console.Out.WriteLine(msg);

            if (logFlag && i3Logger != null)
                i3Logger.log(logLevel, 0, msg);
        }

        /// <summary>
        /// Without -l this returns true and does nothing else. A false result makes Main exit with
        /// FAILURE.
        /// </summary>
        private static bool Init()
        {
            bool rtc = true;
            if (logFlag)
            {
                try
                {
                    String pathVar = Environment.GetEnvironmentVariable("Path");
                    // add the i3dll folder to the path - needed for csharp client interface to work
                    pathVar = i3RootFolder + "\\products\\dotnet\\bin\\;" + pathVar;
                    SetEnvironmentVariable("Path", pathVar);

                    ProcessSettings.setI3RootFolder(i3RootFolder);
                    ProcessSettings.setAsMultiThreadedApplication();
                    ProcessSettings.setProcessAgent("dotnet.collector.registry_handler", "DN", "DNCOL", "DN", "");

                    LoggerConfig logConfig = new LoggerConfig("com.alvovio.apm.i4dotnet.collector.registry_handler",
                        "DN", "DNCOL", "", "DN", "");
                    logConfig.setUseSubFolders(false);
                    i3Logger = new Logger(logConfig);

                    WriteToLog("Main: I3 Logger was configured", Level.CONFIG);
                }
                catch (Exception ex)
                {
                    // i3Logger may still be null at this point, so this message can only reach the
                    // console.
                    WriteToLog("Exception in I3LoggerWrapper init, " + ex.ToString() + ", using only the console", Level.CONFIG);
                    rtc = false;
                }
            }
            return rtc;
        }

        /// <summary>
        /// The empty Read loop is the validation itself: with ValidationType.Schema and no event
        /// handler, the first schema error throws, and that is caught and turned into false.
        /// </summary>
        public static bool ValidateConfig(string schemaFileName, string configFileName)
        {
            bool rtc = true;
            try
            {
                // Reader settings validate the same way on .NET and Mono (Mono's XmlValidatingReader
                // skips the schema when its resolver is null), as CollectorLib.Validate does.
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.XmlResolver = null;
                settings.Schemas.Add(null, schemaFileName);
                settings.ValidationType = ValidationType.Schema;
                using (XmlReader vReader = XmlReader.Create(configFileName, settings))
                {
                    while (vReader.Read())
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                WriteToLog("Exception in validating config file, " + ex.ToString(), Level.CONFIG);
                rtc = false;
            }
            return rtc;
        }

        /// <summary>
        /// Matching is exact and case-sensitive; any other text, including a misspelled hive, falls
        /// back to HKEY_CLASSES_ROOT.
        /// </summary>
        private static RootEnum rootEnumFromString(string str)
        {
            switch (str)
            {
                case "HKEY_CLASSES_ROOT":
                    return RootEnum.HKEY_CLASSES_ROOT;

                case "HKEY_CURRENT_USER":
                    return RootEnum.HKEY_CURRENT_USER;

                case "HKEY_LOCAL_MACHINE":
                    return RootEnum.HKEY_LOCAL_MACHINE;

                case "HKEY_USERS":
                    return RootEnum.HKEY_USERS;

                case "HKEY_CURRENT_CONFIG":
                    return RootEnum.HKEY_CURRENT_CONFIG;

                default:
                    return RootEnum.HKEY_CLASSES_ROOT;
            }
        }

        private static Microsoft.Win32.RegistryKey getRootKey(RootEnum root)
        {
            switch (root)
            {
                case RootEnum.HKEY_CLASSES_ROOT:
                    return Microsoft.Win32.Registry.ClassesRoot;

                case RootEnum.HKEY_CURRENT_USER:
                    return Microsoft.Win32.Registry.CurrentUser;

                case RootEnum.HKEY_LOCAL_MACHINE:
                    return Microsoft.Win32.Registry.LocalMachine;

                case RootEnum.HKEY_USERS:
                    return Microsoft.Win32.Registry.Users;

                case RootEnum.HKEY_CURRENT_CONFIG:
                    return Microsoft.Win32.Registry.CurrentConfig;

                default:
                    return Microsoft.Win32.Registry.ClassesRoot;
            }
        }

        /// <summary>
        /// Only "String" and "DWORD" are recognised; any other text is treated as String.
        /// </summary>
        private static TypeEnum typeEnumFromString(string str)
        {
            switch (str)
            {
                case "String":
                    return TypeEnum.String;

                case "DWORD":
                    return TypeEnum.DWORD;
                
                default:
                    return TypeEnum.String;
            }
        }

        /// <summary>
        /// Each element child of the document root becomes one RegistryEntry, whatever its element
        /// name. If root, path, name or type is missing, the attribute lookup yields null and the
        /// dereference throws, so the whole read returns false.
        /// </summary>
        private static bool ReadConfig(string fileName)
        {
            bool rtc = true;
            try
            {
                registryEntries = new ArrayList();
                // Open the document.
                XmlDocument xmlDoc = new XmlDocument( );
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(fileName);

                XmlElement rootElement = xmlDoc.DocumentElement;
                // "child::*" selects element children only, so comments and text nodes are
                // skipped.
                XmlNodeList rootChildren = rootElement.SelectNodes("child::*");
                foreach (XmlNode registryEntry in rootChildren)
                {
                    RegistryEntry re = new RegistryEntry();
                    re.root = rootEnumFromString(registryEntry.Attributes["root"].Value.ToString().Trim());
                    re.path = registryEntry.Attributes["path"].Value.ToString().Trim();
                    re.name = registryEntry.Attributes["name"].Value.ToString().Trim();
                    re.type = typeEnumFromString(registryEntry.Attributes["type"].Value.ToString().Trim());
                    // A missing value attribute makes the indexer return null; the resulting
                    // exception is caught so that val can be optional.
                    try
                    {
                        re.val = registryEntry.Attributes["value"].Value.ToString().Trim();
                    }
                    catch
                    {
                        re.val = null;
                    }
                    registryEntries.Add(re);
                }
            }
            catch (Exception ex)
            {
                WriteToLog("Exception in reading config file, " + ex.ToString(), Level.CONFIG);
                rtc = false;
            }
            return rtc;
        }

        /// <summary>
        /// A failing entry is logged and the loop goes on. Values print through ToString, so a
        /// DWORD 5 prints as "5".
        /// </summary>
        private static void ReadRegistry()
        {
            string strRegError;
            object objRead;
            foreach (RegistryEntry re in registryEntries)
            {
                objRead = RegistryWrapper.GetValue(getRootKey(re.root), re.path, re.name, out strRegError);
                if (strRegError != null)
                    WriteToLog(strRegError, Level.CONFIG);
                if (objRead != null)
                    WriteToLog(re.root.ToString() + "::" + re.path + "::" + re.name + " value data is: " + objRead.ToString(), Level.CONFIG);
            }
        }

        /// <summary>
        /// The log line starts with "True" or "False" from the bool being concatenated. strRegError
        /// is reset by every wrapper call, so only the current entry's error is printed.
        /// </summary>
        private static void WriteRegistry()
        {
            string strRegError = null;
            bool success;
            foreach (RegistryEntry re in registryEntries)
            {
                switch (re.type)
                {
                    case TypeEnum.String:
                        // When val is null, SetValue throws inside the wrapper's try, and the call
                        // returns false with a message.
                        success = RegistryWrapper.SetStringValue(getRootKey(re.root), re.path, re.name, re.val, out strRegError);
                        WriteToLog(success + (" for trying to string update entry: "+re.root.ToString() + "::" + re.path + "::" + re.name + " with data: " + re.val), Level.CONFIG);
                        break;
                    case TypeEnum.DWORD:
                        // Convert.ToInt32 turns "42" into 42 and null into 0. Non-numeric text
                        // throws FormatException outside the wrapper's try, which ends the run
                        // through Main's catch.
                        success = RegistryWrapper.SetDWORDValue(getRootKey(re.root), re.path, re.name, Convert.ToInt32(re.val), out strRegError);
                        WriteToLog(success + (" for trying to DWORD update entry: " + re.root.ToString() + "::" + re.path + "::" + re.name + " with data: " + re.val), Level.CONFIG);
                        break;                    
                }
                if (strRegError != null)
                    WriteToLog(strRegError, Level.CONFIG);
            }

        }

        /// <summary>
        /// Switches match by prefix, so "-read", "-r" and "-rx" all select Read, and a later -r or
        /// -w overrides an earlier one. Mode starts as Help, so a run without -r or -w only prints
        /// usage, and -h stops parsing at once.
        /// </summary>
        private static bool ProcessArguments(String[] args)
        {
            int argIndex = 0;
            bool rtc = true;

            mode = Modes.Help;
            try
            {
                while (argIndex < args.Length)
                {
                    if (args[argIndex].StartsWith("-q"))
                    {
                        quietFlag = true;
                        argIndex++; 
                    }
                    else if (args[argIndex].StartsWith("-l"))
                    {
                        logFlag = true;
                        argIndex++; 
                    }
                    else if (args[argIndex].StartsWith("-h"))
                    {
                        mode = Modes.Help;
                        break;
                    }

                    else if (args[argIndex].StartsWith("-w"))
                    {
                        mode = Modes.Write;
                        argIndex++; 
                    }
                    else if (args[argIndex].StartsWith("-r"))
                    {
                        mode = Modes.Read;
                        argIndex++; 
                    }
                    else if (args[argIndex].StartsWith("-f"))
                    {
                        // For example, "-f my.xml" sets configFile to "my.xml" and skips both
                        // tokens. A trailing "-f" with nothing after it throws
                        // IndexOutOfRangeException, which is caught and turned into false.
                        configFile = args[argIndex + 1];
                        argIndex += 2; 
                    }
                    else if (args[argIndex].StartsWith("-n"))
                    {
                        noValidate = true;
                        argIndex++; 
                    }
                    else
                    {
                        // Parsing stops on the first unknown switch, and Main then exits with
                        // FAILURE without printing help.
                        WriteToLog("Invalid parameter " + args[argIndex], Level.CONFIG);
                        rtc = false;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                WriteToLog("Error during parsing parameters: " + ex.ToString(), Level.CONFIG);
                rtc = false;
            }

            return rtc;
        }

        private static void ShowHelp()
        {
            Console.Out.WriteLine(usageMessage);
            Console.Out.WriteLine();
            Console.Out.WriteLine("-read (-r):  reading only the registry values");
            Console.Out.WriteLine("-write (-w):  update the registry values. if a registry entry does not exist, create it with the specified value from the configuration file");
            Console.Out.WriteLine("-file (-f):  use different configuration file (if you are running it from <i3-root> the the default is <i3-root>\\product\\dotnet\\config\\registry.xml");
            Console.Out.WriteLine("-no (-n):  skip xml validation - the default is to validate with <i3-root>\\product\\dotnet\\config\\registry.xsd (use this option if you are not running it from <i3-root>)");
            Console.Out.WriteLine("-log (-l):  write messages to the log file: <i3-root>\\logs\\welsadex_registry.log");
            Console.Out.WriteLine("-quiet (-q):  disable writing messages to the console");
        }

        /// <summary>
        /// Returns 0 or -1 as the process exit code.
        /// </summary>
        [STAThread]
	    private static int Main(String[] args)
        {
            try
            {
                // presume i (for config and schema files) and JIP_I3ROOT are the same
                i3RootFolder = Environment.CurrentDirectory;
                // -f can replace configFile, but schemaFile always stays under the current
                // directory, so validation needs that directory to hold the schema unless -n is
                // used.
                configFile = i3RootFolder + "\\products\\dotnet\\config\\registry.xml";
                schemaFile = i3RootFolder + "\\products\\dotnet\\config\\registry.xsd";

                bool success = ProcessArguments(args);
                if (success == false)
                    return FAILURE;

                if (mode == Modes.Help)
                {
                    ShowHelp();
                    return SUCCESS;
                }

                // Init runs before validation so that validation errors can also reach the log
                // file.
                if (Init() == false)
                    return FAILURE;

                if (noValidate == false && ValidateConfig(schemaFile, configFile) == false)
                    return FAILURE; 
	    
                if (quietFlag == false)
                {
                    Console.Out.WriteLine();
                    Console.Out.WriteLine("mode: " + mode);
                    Console.Out.WriteLine("configFile: " + configFile);
                    Console.Out.WriteLine("XML validation: " + !noValidate);
                    Console.Out.WriteLine("log: " + logFlag);
                }

                if (ReadConfig(configFile) == false)
                    return FAILURE; 

                // Only Read or Write can reach this point, because ProcessArguments sets only
                // Help, Read and Write, and Help has already returned.
                if (mode == Modes.Read)
                    ReadRegistry();
                else if (mode == Modes.Write)
                    WriteRegistry();
	
                // This is printed even when individual entries failed, since per-entry results are
                // only logged.
                if (quietFlag == false)
                    Console.Out.WriteLine("Exit with Success");

                return SUCCESS;
            }
            catch
            {
                // Any exception that escapes, such as the FormatException from a DWORD conversion,
                // ends the run with FAILURE and prints nothing.
                return FAILURE;
            }
        }

    }
}

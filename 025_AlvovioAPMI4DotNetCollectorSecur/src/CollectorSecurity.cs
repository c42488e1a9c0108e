/*
 * Command-line tool that does one of four things depending on its arguments. It can print the
 * account owning each running process of a given name, or add an allow entry with a fixed access
 * mask for a user to a file or directory. It can also list IIS 6 application pool identities from
 * the metabase, or report whether a directory grants that mask, with inheritance, to accounts
 * other than SYSTEM and Administrators. Main first prepends the product bin folder to PATH and
 * replaces the file-based log with the configured logger. ProcessArguments then fills the shared
 * static flags and values that the operation methods read. Only one operation runs per call, and
 * apart from argument errors only the check can make the exit code nonzero.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Security.Principal;
using Microsoft.Win32.Security;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using Alvovio.APM.I4DotNet.Collector.Utils;

namespace Alvovio.APM.I4DotNet.Collector.Security
{
    public sealed class CollectorSecurity
    {
        private readonly static string usageString = "Usage: welsadex_security.exe [-s] <-owner process-name> | <-detect iis5 | iis6 > | <-modify user-name < [-file filename | -dir folder name] > | <-check -dir folder name>";
        /// <summary>
        /// Captured once when the type initializes, so it is the working directory at startup; Main
        /// builds the PATH entry and the logger root from it.
        /// </summary>
        private readonly static string i3RootFolder = Directory.GetCurrentDirectory();
        /// <summary>
        /// File-based log used until Main swaps in a wrapper around the configured Logger; if that
        /// setup throws, this one stays in use for the rest of the run.
        /// </summary>
        static LogWrapper logWrapper = new LogWrapper("dotnet.collector.security.trc", "dotnet.collector.security.trc");
        static Logger i3Logger = null;

        /// <summary>
        /// Exit code returned by Main; only CheckDirectoryAccess changes it from 0.
        /// </summary>
        static int returnCode = 0;
        /// <summary>
        /// Set by ProcessArguments and read by Main and the operation methods; empty string means a
        /// value was not given.
        /// </summary>
        static bool opOwner = false, opDetect = false, opModify = false, opCheck = false, silentMode = false;
        static string processName = "", userName = "", fileName = "", dirName = "", detectTypeName = "";
        const string AGENT_NAME = "welsadex_security";
        private const int MSG_ID_I3_LOG_CONF = 8030020;

        /// <summary>
        /// Win32 call that changes this process's environment block, so later native lookups in
        /// this process see the new PATH.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool SetEnvironmentVariable(String lpName, String lpValue);

        public static string I3RootFolder { get { return i3RootFolder; } }

        private static void ConsoleOut(string s)
        {
            // silentMode is only set during ProcessArguments, so anything printed before parsing,
            // such as the usage text for an empty argument list, always appears.
            if (silentMode == false)
                Console.Out.WriteLine(s);
        }

        private static bool ProcessArguments(string[] args)
        {
            int index = 0;
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "ProcessArguments: Started");

            try
            {
                // Each option consumes itself and, except -check and -s, the next argument; a
                // repeated option overwrites the earlier value, e.g. "-file a -file b" leaves
                // fileName as b.
                while (index < args.Length)
                {
                    if (args[index].Equals("-owner"))
                    {
                        opOwner = true;
                        // If the option is the last argument, args[index + 1] throws
                        // IndexOutOfRangeException, which the catch below turns into a false
                        // result.
                        processName = args[index + 1];
                        index = index + 2;
                    }
                    else if (args[index].Equals("-detect"))
                    {
                        opDetect = true;
                        detectTypeName = args[index + 1];
                        index = index + 2;
                    }
                    else if (args[index].Equals("-modify"))
                    {
                        opModify = true;
                        userName = args[index + 1];
                        index = index + 2;
                    }
                    else if (args[index].Equals("-check"))
                    {
                        opCheck = true;
                        index = index + 1;
                    }
                    else if (args[index].Equals("-file"))
                    {
                        fileName = args[index + 1];
                        index = index + 2;
                    }
                    else if (args[index].Equals("-dir"))
                    {
                        dirName = args[index + 1];
                        index = index + 2;
                    }
                    else if (args[index].Equals("-s"))
                    {
                        silentMode = true;
                        index = index + 1;
                    }
                    else
                    {
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Invalid parameter " + args[index]);
                        return false;
                    }
                }

                // Validation runs only after every argument is read, so option order does not
                // matter.
                if (opCheck && dirName.Equals(""))
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Illegal parameter(s) for -check");
                    return false;
                }
                // -modify needs exactly one of -file or -dir plus a user name: giving both fails
                // here, giving neither fails in the next check.
                if (opModify && !fileName.Equals("") && !dirName.Equals(""))
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Illegal parameter(s) for -modify");
                    return false;
                }
                if (opModify && fileName.Equals("") && dirName.Equals(""))
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Illegal parameter(s) for -modify");
                    return false;
                }
                if (opModify && userName.Equals(""))
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Illegal parameter(s) for -modify");
                    return false;
                }
                if (opOwner && processName.Equals(""))
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Illegal parameter(s) for -owner");
                    return false;
                }
                if (opDetect && detectTypeName.Equals(""))
                {
                    logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Illegal parameter(s) for -detect");
                    return false;
                }
            }
            catch (Exception e)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "exception while parsing command line parameters, " + e);
                return false;
            }
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "ProcessArguments: Ended");
            return true;
        }

        private static void GetProcessOwner()
        {
          logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,0, "Started");
          try
          {
            // One line is printed per matching process; no match prints nothing, and an exception
            // on one process ends the loop for all remaining ones.
            foreach (Process ps in Process.GetProcessesByName(processName))
            {
              logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,0, "testing process pid " + ps.Id);
              // query the process security properties
              using (AccessToken tokenProcess = new AccessTokenProcess(ps.Id, TokenAccessType.TOKEN_QUERY))
              {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,0, "Account " + tokenProcess.User.CanonicalName);
                ConsoleOut(tokenProcess.User.CanonicalName);
              }
            }
          }
          catch (Exception e)
          {
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0, "Unable to read process properties of " + processName +  ", " + e.ToString());
            ConsoleOut("Unable to read process properties of " + processName + ", " + e.ToString());
          }
          logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,0, "Ended");
        }

        private static void ModifyFileAccess(string modifiedFileName)
        {
          logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,0, "Started");

          // A missing file is only reported; Main still returns 0.
          if (!File.Exists(modifiedFileName))
          {
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0, "Cannot find file " + modifiedFileName );
            ConsoleOut("Cannot find file " + modifiedFileName);
          }
          else
          {
            try
            {
              // Only the DACL is requested and written back, with one allow entry appended for
              // userName, so other security information in the descriptor is neither read nor set.
              SecurityDescriptor sd =  SecurityDescriptor.GetFileSecurity(modifiedFileName, SECURITY_INFORMATION.DACL_SECURITY_INFORMATION);
              Dacl dacl = sd.Dacl;

              // Same mask that CheckDirectoryAccess compares against; the messages below report it
              // as full control.
              AccessType at = (AccessType)0x1F01FF;
              dacl.AddAce( new AceAccessAllowed(new Sid(userName), at)  );

              // Write new DACL to file
              sd.SetDacl(dacl);
              sd.SetFileSecurity(modifiedFileName, SECURITY_INFORMATION.DACL_SECURITY_INFORMATION);
              logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,0, "ACL for file " + modifiedFileName + " was set with full control privileges for user " + userName);
              ConsoleOut("ACL for file " + modifiedFileName + " was set with full control privileges for user " + userName);
            }
            catch (Exception e)
            {
              // Any failure while building the entry, reading or writing is reported here and
              // leaves Main's return code at 0.
              logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,0, "Unable to read / set security for file " + modifiedFileName + ", " + e.ToString());
              ConsoleOut("Unable to read / set security for file " + modifiedFileName + ", " + e.ToString());
            }
          }
          logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,0, "Ended");
        }

        private static void ModifyDirectoryAccess(string modifiedDirName)
        {
          logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,0, "Started");
          if (!Directory.Exists(modifiedDirName))
          {
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0, "Cannot find directory " + modifiedDirName);
            ConsoleOut("Cannot find directory " + modifiedDirName);
            return;
          }

          try
          {
            SecurityDescriptor sd = SecurityDescriptor.GetNamedSecurityInfo(modifiedDirName,
                                                                            SE_OBJECT_TYPE.SE_FILE_OBJECT,
                                                                            SECURITY_INFORMATION.DACL_SECURITY_INFORMATION);
            Dacl dacl = sd.Dacl;

            AccessType at = (AccessType)0x1F01FF;
            // Both inherit flags make the entry apply to files and subfolders below the directory;
            // CheckDirectoryAccess only counts entries carrying both, so an entry added here is
            // one it will find.
            dacl.AddAce(new AceAccessAllowed(new Sid(userName),
                                             at,
                                             AceFlags.OBJECT_INHERIT_ACE | AceFlags.CONTAINER_INHERIT_ACE));

            // Write new DACL to directory
            sd.SetDacl(dacl);
            sd.SetNamedSecurityInfo(modifiedDirName, SE_OBJECT_TYPE.SE_FILE_OBJECT, SECURITY_INFORMATION.DACL_SECURITY_INFORMATION);
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,0, "ACL for directory " + modifiedDirName + " was set with full control privileges for user " + userName);
            ConsoleOut("ACL for directory " + modifiedDirName + " was set with full control privileges for user " + userName);
          }
          catch (Exception e)
          {
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0, "Unable to read / set security for directory " + modifiedDirName + ", " + e.ToString());
            ConsoleOut("Unable to read / set security for directory " + modifiedDirName + ", " + e.ToString());
          }
          logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,0, "Ended");
        }

        /// <summary>
        /// Returns 0 only when at least one entry with the exact mask and both inherit flags
        /// belongs to an account not in the exclusion list; a missing directory, a read failure or
        /// no such entry all give -1.
        /// </summary>
        private static int CheckDirectoryAccess()
        {
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "Started");

            bool found = false;
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Started");
            if (!Directory.Exists(dirName))
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Cannot find directory " + dirName);
                ConsoleOut("Cannot find directory " + dirName);
                return -1;
            }

            try
            {
                SecurityDescriptor sd = SecurityDescriptor.GetNamedSecurityInfo(dirName,
                                                                                SE_OBJECT_TYPE.SE_FILE_OBJECT,
                                                                                SECURITY_INFORMATION.DACL_SECURITY_INFORMATION);
                Dacl dacl = sd.Dacl;

                AccessType at = (AccessType)0x1F01FF;
                ConsoleOut("Checking which users have full control permissions for directory " + dirName);
                System.Collections.ArrayList otherAllowedSidAccountName = new System.Collections.ArrayList();

                // Accounts whose matching entries are printed but do not count toward a 0 result.
                otherAllowedSidAccountName.Add("SYSTEM");
                otherAllowedSidAccountName.Add("Administrators");

                for (int i = 0; i < dacl.AceCount; ++i)
                {
                    Ace ace = dacl.GetAce(i);
                    // Mask must match exactly and both flags must be set: e.g. entries for SYSTEM,
                    // Administrators and svcuser all qualifying give 0 because of svcuser, while
                    // an entry with only CONTAINER_INHERIT_ACE is skipped.
                    if ((ace.AccessType == at) && ((ace.Flags & (AceFlags.OBJECT_INHERIT_ACE | AceFlags.CONTAINER_INHERIT_ACE)) == (AceFlags.OBJECT_INHERIT_ACE | AceFlags.CONTAINER_INHERIT_ACE)))
                    {
                        ConsoleOut("ACL for directory " + dirName + " is set with full control privileges for user " + ace.Sid.AccountName);
                        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "ACL for directory " + dirName + " is set with full control privileges for user " + ace.Sid.AccountName);
                        // ArrayList.Contains uses string Equals, so the name match is exact and
                        // case-sensitive.
                        if (otherAllowedSidAccountName.Contains(ace.Sid.AccountName) == false)
                        {
                            ConsoleOut("user " + ace.Sid.AccountName + " has privileges");
                            found = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Unable to read security for directory " + dirName + ", " + e.ToString());
                ConsoleOut("Unable to read security for directory " + dirName + ", " + e.ToString());
                return -1;
            }
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "Ended");
            if (found)
                return 0;
            return -1;
        }

        private static void ModifyFileDirAccess()
        {
          logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,0, "Started");
          // ProcessArguments rejects -modify with both -file and -dir, so only one of these calls
          // runs.
          if (!fileName.Equals(""))
            ModifyFileAccess(fileName);

          if (!dirName.Equals(""))
            ModifyDirectoryAccess(dirName);
          logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE,0, "Ended");
        }

        private static void DetectUser()
        {
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "Started");
            try
            {
                // Any detect type other than iis6 prints nothing and leaves the method after
                // logging.
                if (detectTypeName.Equals("iis6"))
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, external DTDs or entities referenced by the metabase file
                    // are not fetched while loading.
                    doc.XmlResolver = null;
                    string systemRoot = Environment.GetEnvironmentVariable("systemroot");
                    string path = systemRoot + @"\system32\inetsrv\MetaBase.xml";
                    doc.Load(path);
                    XmlElement e = doc.DocumentElement;
                    String ns = e.NamespaceURI;
                    // add support for default namespace
                    XmlNamespaceManager defaultNSMgr = new XmlNamespaceManager(doc.NameTable);
                    defaultNSMgr.AddNamespace("metabase", ns);
                    XmlNode generalAppPoolSettingsNodes = e.SelectSingleNode("//metabase:MBProperty", defaultNSMgr);
                    // The leading "//" searches from the document root, not just under the
                    // MBProperty node.
                    XmlNode generalAppPoolNode = generalAppPoolSettingsNodes.SelectSingleNode("//metabase:IIsApplicationPools", defaultNSMgr);
                    // A missing attribute gives a null node and a NullReferenceException, which
                    // the catch reports.
                    String globalAppPoolIdentityType = Convert.ToString(generalAppPoolNode.Attributes["AppPoolIdentityType"].Value).Trim();
                    String globalAppPoolUserName = "";
                    // Values other than 0 to 3 leave the global user name empty.
                    switch (globalAppPoolIdentityType)
                    {
                        case "0": globalAppPoolUserName = "NT AUTHORITY/SYSTEM";
                            break;
                        case "1": globalAppPoolUserName = "NT AUTHORITY/LOCAL SERVICE";
                            break;
                        case "2": globalAppPoolUserName = "NT AUTHORITY/NETWORK SERVICE";
                            break;
                        case "3": globalAppPoolUserName = Convert.ToString(generalAppPoolNode.Attributes["WAMUserName"].Value).Trim();
                            break;
                    }
                    // Unlike the query above, child:: is relative to the MBProperty node, so only
                    // its direct pool children are listed.
                    XmlNodeList appPoolNodeList = generalAppPoolSettingsNodes.SelectNodes("child::metabase:IIsApplicationPool", defaultNSMgr);
                    foreach (XmlNode appPoolNode in appPoolNodeList)
                    {
                        String appPoolLocation = Convert.ToString(appPoolNode.Attributes["Location"].Value).Trim();
                        // Each pool starts from the global type and user and overrides only what
                        // its own attributes supply.
                        String appPoolIdentityType = globalAppPoolIdentityType;
                        if (appPoolNode.Attributes["AppPoolIdentityType"] != null) // OPTIONAL
                            appPoolIdentityType = Convert.ToString(appPoolNode.Attributes["AppPoolIdentityType"].Value).Trim();
                        String appPoolUserName = globalAppPoolUserName;
                        switch (appPoolIdentityType)
                        {
                            case "0": appPoolUserName = "NT AUTHORITY/SYSTEM";
                                break;
                            case "1": appPoolUserName = "NT AUTHORITY/LOCAL SERVICE";
                                break;
                            case "2": appPoolUserName = "NT AUTHORITY/NETWORK SERVICE";
                                break;
                            // Without a pool WAMUserName the global user name stays: e.g. global
                            // type 2 and pool type 3 prints type 3 with NETWORK SERVICE.
                            case "3": if (appPoolNode.Attributes["WAMUserName"] != null) // OPTIONAL
                                    appPoolUserName = Convert.ToString(appPoolNode.Attributes["WAMUserName"].Value).Trim();
                                break;
                        }

                        ConsoleOut("AppPool " + appPoolLocation + " identity type " + appPoolIdentityType + " user name=" + appPoolUserName);
                    }
                }
            }
            catch (Exception e)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Unable to detect user(s) of " + detectTypeName + ", " + e.ToString());
                ConsoleOut("Unable to detect user(s) of " + detectTypeName + ", " + e.ToString());
            }
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "Ended");
        }

        // The main entry point for the application.
        [STAThread]
        public static int Main(string[] args)
        {
            // Written directly to the console, so it appears even with -s.
            Console.Out.WriteLine("Started");
            String path;
            try
            {
                path = Environment.GetEnvironmentVariable("Path");
                // Prepending puts the product bin folder ahead of every existing PATH entry for
                // libraries loaded later by this process.
                path = i3RootFolder + @"\products\dotnet\bin\;" + path;
                SetEnvironmentVariable("Path", path);
            }
            catch (Exception e)
            {
                Console.Out.WriteLine("Main: Exception while setting new path, ex=" + e.Message);
                return -1;
            }

            // Setting process level configurations
            try
            {
                // Process settings are applied before the Logger is built from its config.
                ProcessSettings.setI3RootFolder(i3RootFolder);
                ProcessSettings.setAsMultiThreadedApplication();
                ProcessSettings.setProcessAgent("dotnet.collector.security", "DN", "DNCOL", "DN", "");

                // Instantiating the logger
                LoggerConfig theLoggerConfig = new LoggerConfig("com.alvovio.apm.i4dotnet.collector.security", "DN", "DNCOL", "", "DN", "");
                theLoggerConfig.setUseSubFolders(false);
                i3Logger = new Logger(theLoggerConfig);

                logWrapper = new LogWrapper(i3Logger);
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, MSG_ID_I3_LOG_CONF, "Indepth/.NET agent %s have configured I3 log, I3 root folder is %s", AGENT_NAME, i3RootFolder);
            }
            catch (Exception e)
            {
                Console.Out.WriteLine("Main: Exception in I3 log init, ex=" + e.Message + ", will not write to log");
            }

            // Receives whichever log wrapper is current, the configured one or the file-based
            // fallback.
            Alvovio.APM.I4DotNet.Collector.Utils.CollectorLib.Init(i3RootFolder, logWrapper);

            // The usage text is shown without "Bad parameters" when no arguments are given.
            if (args.Length == 0)
            {
                ConsoleOut(usageString);
                return -1;
            }

            if (ProcessArguments(args) == true)
            {
                // If several operation options are given, only the first in this order runs.
                if (opOwner == true)
                    GetProcessOwner();
                else if (opModify == true)
                    ModifyFileDirAccess();
                else if (opDetect == true)
                    DetectUser();
                else if (opCheck == true)
                    returnCode = CheckDirectoryAccess();
            }
            else
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG,0, "Bad parameters");
                ConsoleOut("Bad parameters." + "\n" + usageString);
                return -1;
            }

            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Ended");
            // 0 for every operation except -check, whose result was stored in returnCode.
            return returnCode;
        }
    }
}

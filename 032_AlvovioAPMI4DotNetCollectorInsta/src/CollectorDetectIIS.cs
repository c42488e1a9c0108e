/*
 * Detects which IIS version is installed by checking for its executables under the Windows
 * directory, then writes "+"-prefixed key/value records for it to standard output. Main takes the
 * server name from the environment or from a single argument, then calls IISCheck to set the
 * shared static iisType. It calls PrintIIS_Info only when iisType is positive, because that method
 * indexes the arrays with iisType - 1. Any exception becomes a numbered error record with a REASON
 * parameter.
 */
using System;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;

namespace Alvovio.APM.I4DotNet.Collector.Install {
    public sealed class CollectorDetectIIS {
      
        private static readonly string SERVER_NAME_PARAM = "server-name";

        private static readonly string winDir = Environment.GetEnvironmentVariable("windir");
        private static readonly string exeFileIIS5 = winDir + @"\system32\inetsrv\inetinfo.exe";
        /// <summary>
        /// These three arrays are parallel and indexed by iisType - 1, so they must keep the same
        /// length and order.
        /// </summary>
        private static readonly string[] appNameIIS = new string[] { "IIS5", "IIS6", "IIS7" };
        private static readonly string[] processName = new string[] { "aspnet_wp.exe", "w3wp.exe", "w3wp.exe" };
        private static readonly string[] instanceName = new string[] { "AspNetIIS5","AspNetIIS6", "AspNetIIS7" };
        private static readonly string seq = "__1";
        private static readonly string exeFileIIS6and7 = winDir + @"\system32\inetsrv\w3wp.exe";
        private static string serverName = "";
        /// <summary>
        /// 0 means no IIS was found; 1, 2 and 3 select the IIS5, IIS6 and IIS7 entries.
        /// </summary>
        private static int iisType = 0;

        private static void IISCheck()
        {
            FileInfo fileInfo = null;

            // w3wp.exe is checked first. For example, a file major version of 7 gives iisType 3
            // (IIS7). Any major version other than 6 or 7 leaves iisType at 0 and returns without
            // checking inetinfo.exe.
            fileInfo = new FileInfo(exeFileIIS6and7);
            if (fileInfo.Exists)
            {
                FileVersionInfo exeFileVersion = FileVersionInfo.GetVersionInfo(exeFileIIS6and7);
                switch (exeFileVersion.FileMajorPart)
                {
                    case 6:
                        iisType = 2;
                        break;
                    case 7:
                        iisType = 3;
                        break;
                    default:
                        break;
                }
                return;
            }

            // Reached only when w3wp.exe is absent.
            fileInfo = new FileInfo(exeFileIIS5);
            if (fileInfo.Exists)
            {
                iisType = 1;
            }
        }

        /// <summary>
        /// Requires iisType to be 1 to 3; at 0 the array index would be -1 and throw.
        /// </summary>
        private static void PrintIIS_Info()
        {
            // appName ----
            Console.Out.WriteLine("+/instances/DN/" + serverName + "/" + appNameIIS[iisType - 1] + "/application-name " + appNameIIS[iisType - 1]);
            // Each record is followed by a SUCCESS line and a lone "+" line.
            Console.Out.WriteLine("+SUCCESS");
            Console.Out.WriteLine("+");

            // process-name ----
            Console.Out.WriteLine("+/instances/DN/" + serverName + "/" + appNameIIS[iisType - 1] + "/process-name " + processName[iisType - 1]);
            Console.Out.WriteLine("+SUCCESS");
            Console.Out.WriteLine("+");

            // type ----
            Console.Out.WriteLine("+/instances/DN/" + serverName + "/" + appNameIIS[iisType - 1] + "/type web");
            Console.Out.WriteLine("+SUCCESS");
            Console.Out.WriteLine("+");

            // default-instance-name
            Console.Out.WriteLine("+/instances/DN/" + serverName + "/" + appNameIIS[iisType - 1] + "/default-instance-name " + instanceName[iisType - 1]);
            Console.Out.WriteLine("+SUCCESS");
            Console.Out.WriteLine("+");
        }

        public static void Main(String[] args) {
             try {
                Console.Out.WriteLine("welsadex_detect_iis: Started");
                serverName = Environment.GetEnvironmentVariable(SERVER_NAME_PARAM);
                // The argument overrides the environment value only when there is exactly one
                // argument; otherwise the environment value, possibly null, is kept.
                if (args.Length == 1)
                {
                    serverName = args[0];
                }
                Console.Out.WriteLine("welsadex_detect_iis: serverName: {0}", serverName);

                IISCheck();
                Console.Out.WriteLine("welsadex_detect_iis: IIS type detected: {0}", iisType);
                Console.Out.WriteLine("");

                if(iisType > 0)
                {
                    PrintIIS_Info();
                }
                else
                {
                    Console.Out.WriteLine("welsadex_detect_iis: No IIS Installation found");
                }
            } catch(Exception ex) {
                Console.Out.WriteLine("welsadex_detect_iis ERROR: Got Exception, ex={0}", ex.StackTrace);
                // The %REASON% placeholder is supplied by the PARAM REASON line that follows.
                Console.Out.WriteLine("+24001: General detection error: %REASON%.");
                Console.Out.WriteLine("+PARAM REASON=Exception {0}", ex.ToString());
            }
        }
    }
}

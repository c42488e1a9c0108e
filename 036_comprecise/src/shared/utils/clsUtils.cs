/*
 * Static helpers shared across the program: a cached wait cursor, a sleep that keeps handling
 * window messages, case helpers tied to the en-US culture, files in the temp folder that remember
 * a media path per host, port and version, XML attribute escaping, file writing, path checks,
 * shortcut creation through the Windows Script Host, web requests that carry the user's client
 * certificates, and a timestamp text.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using com.precise.shared.logger;
using com.precise.shared.i3exception;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.Text.RegularExpressions;
using System.Text;
using Microsoft.Win32;

namespace com.precise.shared.utils
{
	/// <summary>
	/// Summary description for clsUtils.
	/// </summary>
    public static class clsUtils
    {
        /// <summary>
        /// Read once when the class is first used, so the file lookups below keep using the startup
        /// folder even if the current directory changes later.
        /// </summary>
        public static string STARTUP_WORKING_DIR = Environment.CurrentDirectory;
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "LoadCursorFromFileW", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern IntPtr LoadCursorFromFile(String fileName);

        static Cursor WaitCursor;

        /// <summary>
        /// The animated cursor is loaded from the startup folder on the first call and the same
        /// Cursor is returned after that.
        /// </summary>
        public static Cursor getWaitCursor()
        {
            if (WaitCursor == null)
            {
               
                WaitCursor = new Cursor(LoadCursorFromFile(STARTUP_WORKING_DIR + "\\i3WaitCursor.ani"));

            }
            return WaitCursor;
        }

        /// <summary>
        /// Pause the caller thread for the amount of time specified in the arg milicsecond
        /// </summary>
        /// <param name="millisecond">Time to sleep</param>
        public static void Sleep(int millisecond)
        {
            // Loops in 5 ms naps and calls Application.DoEvents between them, so window messages
            // and their handlers run during the wait. Zero or a negative value returns at once.
            DateTime t1 = DateTime.Now;
            TimeSpan sleepTime = new TimeSpan(0, 0, 0, 0, millisecond);

            TimeSpan t2 = DateTime.Now - t1;

            while (t2 < sleepTime)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
                t2 = DateTime.Now - t1;
            }
        }

        /// <summary>
        /// Converts yes/No value to boolean.
        /// </summary>
        /// <param name="strBool"></param>
        /// <returns></returns>
        public static bool StringToBoolean(string strBool)
        {
            // "Yes" and "TRUE" give true and everything else gives false; null throws, because
            // lower calls ToLower on it.
            return lower(strBool) == "yes" || lower(strBool) == "true";
        }

        public const string DEFAULT_VERSION_FILE = "9.6.3";
        public static string GetVersionOrDefault(string version)
        {
            // An empty version becomes the default, but null throws on Length.
            if (version.Length == 0)
            {
                version = DEFAULT_VERSION_FILE;
            }
            return version;
        }

        private static string getCdDistributionFile(string hostName, int guiPort, string version)
        {
            version = GetVersionOrDefault(version);
            string internalBuildNumber = GetInternalBuildNumber();
            // Example: host "srv", port 8080, version "" and build "525" give the file
            // "APM_srv_8080_9.6.3_525.txt" under the temp path.
            string cdDistributionFile = Path.GetTempPath() + "\\" + "APM_" + hostName + "_" + guiPort + "_" + version + "_" + internalBuildNumber + ".txt";
            return cdDistributionFile;
        }

        private static string GetInternalBuildNumber()
        {
            string filePath = STARTUP_WORKING_DIR + "\\InstallConf.xml";
            XmlDocument doc = new XmlDocument();
            doc.Load(filePath);

            XmlNode node = doc.SelectSingleNode("//installationFolder");
            //example E00.003.525
            string version = node.InnerText;
            // Takes the text after the last dot, so "E00.003.525" gives "525"; text with no dot is
            // returned whole, because -1 + 1 = 0.
            string internalBuildNumber =  version.Substring(version.LastIndexOf(".") + 1);
            return internalBuildNumber;
        }

        public static string getCdDistributionPath(string hostName, int guiPort, string version)
        {
            string cdDistributionFile = getCdDistributionFile(hostName, guiPort, version);
            // Null means no path was ever saved for this host, port, version and build.
            if (!File.Exists(cdDistributionFile))
            {
                clsLogger.log("DVD path file not found " + cdDistributionFile, clsLogger.LogLevels.Fine);
                return null;
            }            
            // The stored text gets a directory separator added at the end.
            string path = File.ReadAllText(cdDistributionFile)+Path.DirectorySeparatorChar;

            clsLogger.log("DVD path file found " + cdDistributionFile
                + "\npath is: " + path, clsLogger.LogLevels.Fine);
            return path;
        }

        public static void saveCdDistributionPath(string hostName, int guiPort, string path, string version)
        {
            string cdDistributionFile = getCdDistributionFile(hostName, guiPort, version);
            // Saves the path; createFile overwrites any earlier file for the same key.
            createFile(cdDistributionFile,path);
        }

        public static string convertToValidAttributeValue(string value)
        {
            if (value == null)
            {
                return "";
            }

            XmlDocument dummy = new XmlDocument();

            string ATTR_NAME = "value";

            XmlAttribute dummyAttr = dummy.CreateAttribute(ATTR_NAME);
            dummyAttr.InnerText = value;

            // The escaping is left to XmlAttribute. OuterXml has the form value="...", so the
            // name, '=' and opening quote (5 + 2 characters) are cut from the front and the
            // closing quote from the end; for example, a&b gives a&amp;b.
            string validValue = dummyAttr.OuterXml;
            // ATTR_NAME="" ;
            validValue = validValue.Substring(ATTR_NAME.Length + 2);
            // ""
            validValue = validValue.Substring(0, validValue.Length - 1);
            return validValue;
        }

        public static void createFile(string FilePathWithName, string str2Write) 
        {
           using (FileStream fileide = File.Create(FilePathWithName))
           {   
            // GetBytes never writes a byte-order mark, so the file holds only the UTF-8 bytes of
            // the text. File.Create truncates any existing file.
            byte[] info = new System.Text.UTF8Encoding(true).GetBytes(str2Write);
            
                
                fileide.Write(info, 0, info.Length);
           }
      
         }

        public static bool IsVaildLocalWindowsPath(string Path)
        {
            // The pattern is not anchored, so a drive letter, colon and backslash anywhere in the
            // text count; "x c:\y" matches.
            Regex re = new Regex("[a-z]:\\\\",RegexOptions.IgnoreCase);
            return re.IsMatch(Path);
        }
        public static bool IsVaildUnixPath(string Path)
        {
            // True only when the first character is '/'; an empty string throws.
            return Path[0].CompareTo('/') == 0;
        }
            
        /// <summary>
        /// This function create an IE shortcut on the StartMenu of All users 
        /// </summary>
        /// <param name="strStartMenuPath">the path this shourt cut will residnet on</param>
        /// <param name="strMenuLinkName">link's name</param>
        /// <param name="strIconPath">path for shortcut icon</param>
        /// <param name="strArguments">Arguments to pass to the IE</param>
        /// <param name="strDescription">short Description</param>
        /// <param name="enLocation">Which place on the hard drive this shortcut will be created</param>
        /// <returns>True if shortcut was create otherwise it return false</returns>
        public static bool CreateIEShortCut(string strStartMenuPath, string strMenuLinkName, string strIconPath, string strArguments, string strDescription, Environment.SpecialFolder enShortcutLocation)
        {
            const string IE_REG_KEY_PATH = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\IEXPLORE.EXE";

            Microsoft.Win32.RegistryKey rkBase = Microsoft.Win32.Registry.LocalMachine;
            Microsoft.Win32.RegistryKey ieRegKey = rkBase.OpenSubKey(IE_REG_KEY_PATH);
            // No browser registered there (no Internet Explorer, as off Windows): no shortcut is made.
            if (ieRegKey == null)
                return false;
            // The default value of the App Paths key gives the browser executable, which becomes
            // the shortcut target.
            string ieShortcutPath = (string)ieRegKey.GetValue("");
            return CreateShortCut(strStartMenuPath, strMenuLinkName, strIconPath, ieShortcutPath, null, strArguments, strDescription, enShortcutLocation);
        }

        public static bool CreateShortCut(string strStartMenuPath, string strMenuLinkName, string strIconPath, string strShortcutPath, string strWorkingDirectory, string strArguments, string strDescription, Environment.SpecialFolder enShortcutLocation)
        {
            try
            {
                IWshRuntimeLibrary.WshShell wsh = new IWshRuntimeLibrary.WshShell();

                // The folder, start-menu path and link name are joined by plain concatenation. So
                // the caller must supply the separators and the link file's extension.
                string strPath = Environment.GetFolderPath(enShortcutLocation);
                if (strPath.Length == 0)
                    return false; // the system has no such folder (Mono off Windows has no start menu)

                System.IO.Directory.CreateDirectory(strPath + strStartMenuPath);

                IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)wsh.CreateShortcut(strPath + strStartMenuPath + strMenuLinkName);

                shortcut.TargetPath = strShortcutPath;
                shortcut.WindowStyle = 1;
                shortcut.Description = strDescription;
                if (strWorkingDirectory != null)
                    shortcut.WorkingDirectory = strWorkingDirectory;
                if (strIconPath != null)
                    shortcut.IconLocation = strIconPath;
                shortcut.Arguments = strArguments;
                shortcut.Save();
                return true;
            }
            catch (Exception)
            {
                // Any failure, whether creating the folder, COM or saving, is reported as false
                // rather than thrown.
                return false;
            }
        }

       /// <summary>
        /// This functions convert the speceifed string to lower case letters
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string lower(string input)
        {
            // A fixed culture keeps case mapping the same on every machine; under Turkish rules,
            // for example, "I" would lower to a dotless i.
            return input.ToLower(new CultureInfo("en-US", false));
        }

        /// <summary>
        /// This functions convert the speceifed string to upper case letters
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string upper(string input)
        {
            return input.ToUpper(new CultureInfo("en-US", false));
        }

        /// <summary>
        /// This functions convert the speceifed char to lower case letters
        /// </summary>
        /// <param name="input">the string to convert</param>
        /// <returns></returns>
        public static char lower(char input)
        {
            return char.ToLower(input, new CultureInfo("en-US", false));
        }

        /// <summary>
        /// This functions convert the speceifed char to upper case letters
        /// </summary>
        /// <param name="input">the string to convert</param>
        /// <returns></returns>
        public static char upper(char input)
        {
            return char.ToUpper(input, new CultureInfo("en-US", false));

        }

        /// <summary>
        /// Compare one string to the other ignoring case
        /// </summary>
        /// <param name="fisrt">The first string</param>
        /// <param name="second">The second string</param>
        /// <returns>true if there are the same and false if not</returns>
        public static bool equalsIgnoreCase(string fisrt, string second)
        {
            // Null in either argument throws, because lower is called on it.
            return (string.Equals(lower(fisrt), lower(second)));
        }

        public static WebRequest CreateWebRequest(String url)
        {
	    WebRequest retRequest = null;
            retRequest = WebRequest.Create(url);


            // Client certificates are added before the request is returned, so every request made
            // here carries them.
            setCertificates(retRequest);
            return retRequest;

        }
        public static void setCertificates(WebRequest webRequest)
        {
            // File requests need no certificates. Any request type other than file or HTTP makes
            // the cast below throw.
            if (webRequest is FileWebRequest)
            {
                return;
            }

            HttpWebRequest theRequest = (HttpWebRequest)webRequest;

            // The parameterless store is the current user's personal store; every certificate in
            // it is offered to the server.
            System.Security.Cryptography.X509Certificates.X509Store clientCertificateStore = new System.Security.Cryptography.X509Certificates.X509Store();
            clientCertificateStore.Open(System.Security.Cryptography.X509Certificates.OpenFlags.ReadOnly);
            System.Security.Cryptography.X509Certificates.X509Certificate2Collection store = clientCertificateStore.Certificates;
            // The collection was already taken, so closing the store before the loop leaves it
            // usable.
            clientCertificateStore.Close();

            foreach (System.Security.Cryptography.X509Certificates.X509Certificate clientCertificate in store)
            {
                theRequest.ClientCertificates.Add(clientCertificate);
            }



        }




        public static void LoadXmlFromUrl(String url, XmlDocument doc)
        {
            {
                try
                {

                    WebRequest webRequest = clsUtils.CreateWebRequest(url);


                    using (WebResponse response = webRequest.GetResponse())
                        doc.Load(response.GetResponseStream());
                }
                catch (Exception e)
                {
                    // Any failure, from the request or from parsing, is rethrown with the URL and
                    // the original message.
                    throw new clsI3Exception("Exception at LoadXmlFromUrl function for " + url + ". " + e.Message, e);
                }

            }
        }
        public static string GetNiceTime()
        {

            DateTime time = DateTime.Now;
            // Builds local time as Year-Month-Day_Hour.Minute.Second on a 24-hour clock, with each
            // part after the year padded to two digits.
            string strResult = time.Year.ToString()
              + "-" + GetFormatedTime(time.Month.ToString())
              + "-" + GetFormatedTime(time.Day.ToString())
                + "_" + GetFormatedTime(time.Hour.ToString())
                + "." + GetFormatedTime(time.Minute.ToString()) + "." + GetFormatedTime(time.Second.ToString());



            return strResult;
        }

        private static string GetFormatedTime(string strTime)
        {
            // One-digit values get a leading zero, so "7" becomes "07"; longer text stays as it
            // is.
            if (strTime.Length < 2)
            {
                strTime = strTime.Insert(0, "0");
            }
            return strTime;
        }


    }
}

/*
 * Holds process-wide settings for the remote CLR connection in static fields that start with
 * defaults and are overwritten from an XML file. Init sets the root folder and the logger, and
 * must run before Load. Otherwise the file is looked for under the directory that was current when
 * the type was initialized, and messages go to a LogWrapper that discards them. Load reads the
 * file and calls Parse, which copies each element it finds into the fields and then logs the
 * values; the properties expose the result.
 */
using System;
using System.IO;
using System.Xml;
using Alvovio.APM.I4DotNet.Collector.Utils;
using System.Text;

namespace Alvovio.APM.I4DotNet.Collector.Files
{
	/// <summary>
	/// This class reads remote clr config file.
	/// </summary>
	internal sealed class RemoteClrConfigXml
	{
        internal static readonly string REMOTE_DATA_ROW_DELIMITER = "###";
        internal static readonly string REMOTE_DATA_ROW_GLOBAL_DATA_TYPE = "DN";
        internal static readonly string REMOTE_DATA_ROW_SMARTLINK_TYPE = "SL";

        private static readonly UTF8Encoding utf8 = new UTF8Encoding(false);

        private static readonly String configFilePath = @"products\dotnet\config";
        private static readonly String remoteClrXmlFileName = configFilePath + @"\sslModeConfig.xml";
        internal static String RemoteClrXmlFileName { get { return remoteClrXmlFileName; } }

        private static String I3RootFolder = Directory.GetCurrentDirectory();

        private static LogWrapper logWrapper = new LogWrapper();

        private static XmlDocument remoteClrConfigXmlDoc = null;
        internal static XmlDocument RemoteClrConfigXmlDoc { get { return remoteClrConfigXmlDoc; } }

        private static bool isEnabled = true;
        private static int webCollectorPort = 20888;
        private static String webCollectorHost = "localhost";
        private static int maxSendRetries = 3;

        internal static bool IsEnabled { get { return isEnabled; } }
        internal static int WebCollectorPort { get { return webCollectorPort; } }
        internal static String WebCollectorHost { get { return webCollectorHost; } }
        internal static int MaxSendRetries { get { return maxSendRetries; } }

        internal RemoteClrConfigXml()
        {
        }
        
        internal static void Init(String newI3Root, LogWrapper newLogWrapper)
        {
            lock (I3RootFolder)
            {
                I3RootFolder = newI3Root;
                logWrapper = newLogWrapper;
            }
        }
        
        /// <summary>
        /// Parse remote clr config xml element.
        /// </summary>
        static void Parse()
        {
            // Each setting comes from a direct child of the root element; an absent element leaves
            // the field at its current value, which is the default on a first load.
            XmlElement root = remoteClrConfigXmlDoc.DocumentElement;

            // Get valid flag
            XmlNode enabledNode = root.SelectSingleNode("child::enabled");
            if (enabledNode != null)
            {
	            isEnabled = Convert.ToBoolean(enabledNode.InnerText.Trim());
            }

            // Get web collector port
            XmlNode webCollectorPortNode = root.SelectSingleNode("child::collector-port");
            if (webCollectorPortNode != null)
            {
	            webCollectorPort = Convert.ToInt32(webCollectorPortNode.InnerText);
            }

            // Get max send retries
            XmlNode maxSendRetriesNode = root.SelectSingleNode("child::max-send-retries");
            if (maxSendRetriesNode != null)
            {
	            maxSendRetries = Convert.ToInt32(maxSendRetriesNode.InnerText);
            }

            LogConfiguration();
        }

        public static void LogConfiguration()
        {
	        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0,
		        "Remote CLR Configuration:  enabled=" + isEnabled);

	        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0,
		        "Remote CLR Configuration:  webCollectorPort=" + webCollectorPort);

	        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0,
		        "Remote CLR Configuration:  maxSendRetries=" + maxSendRetries);
        }

        /// <summary>
        /// Load and parse remote clr config xml element.
        /// </summary>
        internal static void Load()
        {
            try
            {
	            remoteClrConfigXmlDoc = new XmlDocument();
	            // A null resolver stops the document from fetching external DTDs or entities while
	            // loading.
	            remoteClrConfigXmlDoc.XmlResolver = null;
	            // For a root of D:\root the full path is
	            // D:\root\products\dotnet\config\sslModeConfig.xml.
	            remoteClrConfigXmlDoc.Load(I3RootFolder + @"\" + remoteClrXmlFileName);
	            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Load: Reading " + remoteClrXmlFileName);
                Parse();
            }
            catch (Exception ex)
            {
                // A missing or malformed file, or a value Convert cannot parse, ends up here.
                // Fields assigned before the failure keep their new values, later ones keep their
                // old values, and only the stack trace, not the exception message, is logged.
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Remote CLR config: Exception while parsing " + remoteClrXmlFileName + ", ex=" + ex.StackTrace);
            }
        }
    }
}

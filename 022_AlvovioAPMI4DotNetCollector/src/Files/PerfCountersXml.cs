/*
 * Gives static access to PerfCounters.xml and its schema under the root folder. VerifyFile
 * remembers the last write time it saw, so a caller can reload only when the file has changed.
 * Load reads the file into PerfCountersXmlDoc, and Validate checks the file against the xsd
 * through CollectorLib.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Alvovio.APM.I4DotNet.Collector.Utils;

namespace Alvovio.APM.I4DotNet.Collector.Files
{
    internal sealed class PerfCountersXml
    {
        private static readonly UTF8Encoding utf8 = new UTF8Encoding(false);
        private static readonly string configFilePath = "products\\dotnet\\config";
        private static readonly string perfCountersXmlFileName = configFilePath + "\\PerfCounters.xml";
        /// <summary>
        /// Starting at MinValue means the first VerifyFile call returns true for any existing file.
        /// </summary>
        private static DateTime perfFileLastWriteTime = DateTime.MinValue;
        private static readonly string perfCollectorSchemaFileName = configFilePath + "\\" + "PerfCounters.xsd";
        private static string I3RootFolder = Directory.GetCurrentDirectory();
        private static LogWrapper logWrapper = new LogWrapper();

        private static XmlDocument perfCountersXmlDoc = null;

        internal static string PerfCountersXmlFileName
        {
            get { return perfCountersXmlFileName; }
        }

        internal static DateTime PerfFileLastWriteTime
        {
            get { return perfFileLastWriteTime; }
        }

        internal static string PerfCountersXsdFileName
        {
            get { return perfCollectorSchemaFileName; }
        }

        internal static XmlDocument PerfCountersXmlDoc
        {
            get { return perfCountersXmlDoc; }
        }

        /// <summary>
        /// Sets the root folder and logger that every later path and log call in this class uses.
        /// </summary>
        internal static void Init(string newI3Root, LogWrapper newLogWrapper)
        {
            lock (I3RootFolder)
            {
                I3RootFolder = newI3Root;
                logWrapper = newLogWrapper;
            }
        }


        private static void Parse()
        {
           XmlElement rootElement = perfCountersXmlDoc.DocumentElement;
        }

        /// <summary>
        /// Throws FileNotFoundException when the file is missing. The stored time is updated before
        /// any reload, so each change is reported only once. A second call without an edit returns
        /// false, even if the Load that followed the first call failed.
        /// </summary>
        internal static bool VerifyFile()
        {
            string fileName = I3RootFolder + "\\" + PerfCountersXmlFileName;

            FileInfo fileInfo = new FileInfo(fileName);
            if (!fileInfo.Exists)
            {
                throw new FileNotFoundException(fileName + " does not exist");
            }

            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, ">>> perfNewWriteTime: " + fileInfo.LastWriteTime);
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINER, ">>> perfFileLastWriteTime: " + perfFileLastWriteTime);

            if (fileInfo.LastWriteTime > perfFileLastWriteTime)
            {
                perfFileLastWriteTime = fileInfo.LastWriteTime;
                return true;
            }

            return false;
        }

        internal static void Load()
        {
            string fileName = I3RootFolder + "\\" + perfCountersXmlFileName;

            try
            {
                // A new document replaces the old one before loading. If loading fails,
                // PerfCountersXmlDoc is left holding an empty document rather than the previous
                // one.
                perfCountersXmlDoc = new XmlDocument();
                perfCountersXmlDoc.Load(fileName);

                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Load: Reading " + fileName);
                Parse();
            }
            catch (Exception ex)
            {
                throw new Exception("error while reading " + fileName + " : " + ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Returns whatever CollectorLib.Validate returns, which also fills errorMsg.
        /// </summary>
        internal static int Validate(ref string errorMsg)
        {
            string xmlFileToVerify = I3RootFolder + "\\" + perfCountersXmlFileName;
            string xsdSchema = I3RootFolder + "\\" + perfCollectorSchemaFileName;

            return CollectorLib.Validate(xmlFileToVerify,xsdSchema, ref errorMsg);
        }
    } // class PerfCountersXml
} // namespace

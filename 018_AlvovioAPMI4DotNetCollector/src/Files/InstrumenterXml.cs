/*
 * Reads and writes an XML config file found under a root folder plus a fixed relative path,
 * keeping the parsed document and a few settings in static state shared by all callers. Init sets
 * the root folder, logger and agent name, and ReadInstrumenterConfig then parses the file, taking
 * port and timelimit from attributes of an external-instr element under the root. Load reparses
 * the file without extracting settings and throws on failure. getDoc hands out the shared document
 * for editing, and Save writes it back indented, clearing a read-only flag first; with no document
 * loaded, Save throws a wrapped exception.
 */
using System;
using System.Xml;
using System.IO;
using System.Text;
using Alvovio.APM.I4DotNet.Collector.Utils;


namespace Alvovio.APM.I4DotNet.Collector.Files
{
    sealed class InstrumenterXml
    {
        /// <summary>
        /// Passing false means no byte order mark is written at the start of the saved file.
        /// </summary>
        static readonly UTF8Encoding                            utf8                = new UTF8Encoding(false);
        static readonly string                                  configFilePath      = "products\\dotnet\\config";
        static readonly string                                  instrFileName       = configFilePath + "\\instrumenter.xml";
        static XmlDocument                                      instrumenterXml     = null;
        /// <summary>
        /// Defaults to the process working directory until Init replaces it.
        /// </summary>
        static string                                           I3RootFolder        = Directory.GetCurrentDirectory ();
        static LogWrapper                                       logWrapper          = new LogWrapper ();
        static string                                           agentName           = "";
        /// <summary>
        /// Stays at this default when the file is missing, cannot be parsed, or has no port
        /// attribute.
        /// </summary>
        static int                                              port                = 20756;
        static int                                              timelimit           = 0;
        /// <summary>
        /// Set only after ReadInstrumenterConfig parses the whole file without an exception; Load
        /// never sets it.
        /// </summary>
        static bool                                             fileExists          = false;

        internal static int Port { get { return port; } }
        internal static int Timelimit { get { return timelimit; } }
        internal static bool FileExists { get { return fileExists; } }

        internal InstrumenterXml ()
        {
        }

        internal static void
        Init (
                string                                          newI3Root,
                LogWrapper                                      newLogWrapper,
                string                                          newAgentName)
        {
            lock (I3RootFolder)
            {
                I3RootFolder = newI3Root;
                logWrapper = newLogWrapper;
                agentName = newAgentName;
            }
        } /* Init () */

        internal static XmlDocument getDoc()
        {
            return instrumenterXml;
        } /* getDoc() */

        internal static void
        Load ()
        {
            try
            {
                instrumenterXml = new XmlDocument ();
                // A null resolver keeps the parser from fetching external DTDs or entities while
                // loading.
                instrumenterXml.XmlResolver = null;
                instrumenterXml.Load (I3RootFolder + "\\" + instrFileName);
            } catch (Exception e)
            {
                // The original exception is kept as the inner exception, and the message names
                // only the relative file path.
                throw new Exception ("error while reading " + instrFileName + " : " + e.ToString (), e);
            }
        } /* Load () */

        internal static void
        ReadInstrumenterConfig ()
        {
            FileInfo            xmlFile = new FileInfo (I3RootFolder + "\\" + instrFileName);
            // A missing file returns early, so the defaults stay, fileExists stays false, and any
            // earlier document is left in place.
            if (xmlFile.Exists == false)
            {
                logWrapper.WriteToLog (LogWrapper.LOG_LEVEL.WARN,
                    "ReadInstrumenterConfig: Not using instrumenter config: " + I3RootFolder + "\\" + instrFileName + " does not exist");
                return;
            }
            try
            {
                logWrapper.WriteToLog (LogWrapper.LOG_LEVEL.CONFIG, "ReadInstrumenterConfig: Reading " + I3RootFolder + "\\" + instrFileName);
                instrumenterXml = new XmlDocument ();
                instrumenterXml.XmlResolver = null;
                instrumenterXml.Load (I3RootFolder + "\\" + instrFileName);
                XmlElement      configRoot = instrumenterXml.DocumentElement;
                // The relative XPath matches only a direct child of the root element, and only the
                // first one if several exist.
                XmlNode         configNode = configRoot.SelectSingleNode ("external-instr");
                if (configNode != null)
                {
                    XmlNode     node = configNode.Attributes["port"];
                    // Convert.ToInt32 throws on non-numeric text, which jumps to the catch. Port
                    // is assigned before timelimit, so port="9000" with timelimit="x" leaves port
                    // 9000, timelimit 0 and fileExists false.
                    if (node != null)
                        port = Convert.ToInt32 (node.Value);
                    node = configNode.Attributes["timelimit"];
                    if (node != null)
                        timelimit = Convert.ToInt32 (node.Value);
                }
                fileExists = true;
            }
            catch (Exception e)
            {
                logWrapper.WriteToLog (LogWrapper.LOG_LEVEL.WARN,
                                "Instrumenter config: Exception in parsing " + I3RootFolder + "\\" + instrFileName + ", ex=" + e.StackTrace);
                logWrapper.WriteToLog (LogWrapper.LOG_LEVEL.CONFIG, 0, "Indepth/.NET agent %s cannot read instrumenter.xml, using defaults", agentName);
            }
            // Runs after both the success and the failure path, so the port in effect is always
            // logged.
            logWrapper.WriteToLog (LogWrapper.LOG_LEVEL.CONFIG, "Instrumenter config:  port=" + port);
            return;
        } /* ReadInstrumenterConfig () */

        internal static void
        Save ()
        {
            try
            {
                // clear the readonly attibute if it is there
                FileAttributes actrFlags = File.GetAttributes (I3RootFolder + "\\" + instrFileName);
                if ((actrFlags & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    // The bit is known to be set here, so XOR clears only ReadOnly;
                    // ReadOnly|Archive becomes Archive.
                    actrFlags ^= FileAttributes.ReadOnly;
                    File.SetAttributes (I3RootFolder + "\\" + instrFileName, actrFlags);
                }
                // Overwrites the file at the same path that was read, encoded as UTF-8 without a
                // byte order mark.
                XmlTextWriter       xmlWriter = new XmlTextWriter (I3RootFolder + "\\" + instrFileName, utf8);
                xmlWriter.Formatting = Formatting.Indented;
                instrumenterXml.CreateXmlDeclaration ("1.0", null, null);
                instrumenterXml.Save (xmlWriter);
                xmlWriter.Close ();
            } catch (Exception e)
            {
                // Errors from the attribute change, the writer or the save are all rethrown with
                // the original as the inner exception.
                throw new Exception ("error while saving " + instrFileName + " : " + e.ToString (), e);
            }
        } /* Save () */
    } /* class InstrumenterXml */
} /* namespace Alvovio.APM.I4DotNet.Collector.Files */

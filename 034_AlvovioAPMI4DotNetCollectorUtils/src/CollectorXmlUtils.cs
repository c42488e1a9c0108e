/*
 * Command-line tool that loads one XML file, selects one node with an XPath expression, prints it,
 * and can replace, delete or extend that node before saving the file back in place.
 * ProcessArguments fills static option fields from the argument list. Main reads those fields only
 * after it has set the root folder from I3_DOTNET_ROOT_FOLDER, passed its log to CollectorLib.Init
 * and made that folder current, so relative paths resolve under it. Edits run in a fixed order
 * (update, delete, add element, add attribute), and only a write option leads to the optional
 * backup and the save. Inside the processing, the exit code is 1 when the XPath matches nothing
 * and 2 when an exception is caught.
 */
using Alvovio.APM.I4DotNet.Collector.Utils;
using System;
using System.IO;
using System.Xml;

namespace Alvovio.APM.I4DotNet.Collector.Utils
{
    /// <summary>
    /// The options live in static fields, so one run handles one file and one XPath.
    /// </summary>
    public sealed class CollectorXmlUtils
    {
        /// <summary>
        /// Printed to stderr for -help, for an unknown flag, or when -f or -x is missing.
        /// </summary>
        private static readonly string usageMessage
            = "Usage: <i3_root>" + @"\products\dotnet\bin\welsadex_xml_utils.exe [-s] [-p XML file path name] <-f XML file name> <-x xpath> [ <-u value> | <-ae new-element> | <-at name=value> | <-d> ] [-b backup filename]" + "\n" +
             "Read or Modify XML according to xpath." + "\n" +
             "Modified XML saved to original file." + "\n" +
             "Exit code set to non-zero if error occurs." + "\n" + "\n" +
             "\t-s\tSilent mode" + "\n" +
             "\t-p\tSpecify path for XML file name, default is products\\dotnet\\config" + "\n" +
             "\t-f\tXML file name" + "\n" +
             "\t-x\tXpath string, see http://www.w3schools.com/xpath/" + "\n" +
             "\t-u\tUpdate the XML node with new value" + "\n" +
             "\t-ae\tAdd a new XML element to an existing element" + "\n" +
             "\t-at\tAdd a new attribute to existing element" + "\n" +
             "\t-d\tDelete an existing node" + "\n" +
             "\t-b\tBackup the file, using the specified name under the original folder" + "\n";

        /// <summary>
        /// Defaults to the process's current directory; Main replaces it with I3_DOTNET_ROOT_FOLDER
        /// when that variable is set.
        /// </summary>
        private static string I3RootFolder = Directory.GetCurrentDirectory();
        /// <summary>
        /// Main replaces this with a trace-file logger before the arguments are parsed, and shares
        /// it with CollectorLib through Init.
        /// </summary>
        private static LogWrapper logWrapper = new LogWrapper();

        // inputs
        private static bool silentMode = false;
        /// <summary>
        /// Relative, so it resolves under the root folder that Main makes current.
        /// </summary>
        private static string xmlFilePathName = @"products\dotnet\config";
        private static string xmlFileName = "";
        private static string xpathQuery = "";
        /// <summary>
        /// Set by -u, -ae, -at or -d; only then are edits applied and the file saved, so -x on its
        /// own is a read-only query.
        /// </summary>
        private static bool writeOp = false;
        private static string updateValue = "";
        private static string addElementValue = "";
        private static string addAttributeValue = "";
        private static bool deleteNode = false;
        /// <summary>
        /// A bare name, placed in the same folder as the XML file.
        /// </summary>
        private static string bakupFileName = "";

        /// <summary>
        /// Walks args from left to right. A flag that takes a value also consumes the next
        /// argument, so "-f cfg.xml" advances argIdx by 2, and a repeated flag keeps its last
        /// value.
        /// </summary>
        private static bool ProcessArguments(string[] args)
        {
            int argIdx;
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Started");
            argIdx = 0;
            while (argIdx < args.Length)
            {
                if (args[argIdx].Equals("-s"))
                {
                    silentMode = true;
                    argIdx = argIdx + 1;
                }
                else if (args[argIdx].Equals("-p"))
                {
                    xmlFilePathName = args[argIdx + 1];
                    argIdx = argIdx + 2;
                }
                else if (args[argIdx].Equals("-f"))
                {
                    xmlFileName = args[argIdx + 1];
                    argIdx = argIdx + 2;
                }
                else if (args[argIdx].Equals("-x"))
                {
                    xpathQuery = args[argIdx + 1];
                    argIdx = argIdx + 2;
                }
                else if (args[argIdx].Equals("-u"))
                {
                    writeOp = true;
                    updateValue = args[argIdx + 1];
                    argIdx = argIdx + 2;
                }
                else if (args[argIdx].Equals("-ae"))
                {
                    writeOp = true;
                    addElementValue = args[argIdx + 1];
                    argIdx = argIdx + 2;
                }
                else if (args[argIdx].Equals("-at"))
                {
                    writeOp = true;
                    addAttributeValue = args[argIdx + 1];
                    argIdx = argIdx + 2;
                }
                else if (args[argIdx].Equals("-d"))
                {
                    writeOp = true;
                    deleteNode = true;
                    argIdx = argIdx + 1;
                }
                else if (args[argIdx].Equals("-b"))
                {
                    bakupFileName = args[argIdx + 1];
                    argIdx = argIdx + 2;
                }
                else if (args[argIdx].Equals("-help"))
                {
                    Console.Error.WriteLine(usageMessage);
                    return false;
                }
                else
                {
                    Console.Error.WriteLine("Invalid parameter " + args[argIdx]);
                    Console.Error.WriteLine(usageMessage);
                    return false;
                }
            }

            if (xpathQuery.Equals("") || xmlFileName.Equals(""))
            {

                Console.Error.WriteLine("Missing arguments.");
                Console.Error.WriteLine(usageMessage);
                return false;
            }

            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Ended");
            return true;
        }

        /*
         * Usage <root_i3_folder> [-s] [-f xml-file-name] <-x xpath> [ <-u value> | <-d> ] [-b backup filename]
         * Save modified XML to original file
         */

        [STAThread]
        public static int Main(string[] args)
        {
            // Stays 0 unless the XPath finds nothing (1) or processing throws (2); argument errors
            // and -help also return this 0.
            int rc = 0;
            string i3Home = Environment.GetEnvironmentVariable("I3_DOTNET_ROOT_FOLDER");
            if (i3Home != null)
                I3RootFolder = i3Home;

            logWrapper = new LogWrapper("dotnet.collector.xml_utils.trc",
                "dotnet.collector.xml_utils.trc.lock");
            CollectorLib.Init(I3RootFolder, logWrapper);
            // Making the root current lets the default products\dotnet\config, and any relative -p
            // value, resolve under it.
            Directory.SetCurrentDirectory(I3RootFolder);
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Started");
            if (!ProcessArguments(args))
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Ended, rc=" + rc);
                return rc;
            }
            // Joined with a backslash, so "-f app.xml" with the default path gives
            // products\dotnet\config\app.xml.
            string xmlFile = xmlFilePathName + @"\" + xmlFileName;
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, Load does not fetch external resources such as a DTD the file
                // refers to.
                doc.XmlResolver = null;
                doc.Load(xmlFile);
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Main: Reading " + xmlFile);
                // The XPath runs with the document element as its context node, so a relative path
                // starts below the root; only the first match is used.
                XmlElement root = doc.DocumentElement;
                // Execute XPath
                XmlNode xmlNode = root.SelectSingleNode(xpathQuery);
                if (xmlNode != null)
                {
                    // The edits below are independent checks, so several options given together
                    // all apply, in this order.
                    if (writeOp)
                    {
                        // Do update
                        if (!updateValue.Equals(""))
                        {
                            // An element is replaced whole: the value is wrapped in <root>,
                            // parsed, and its first child is imported deep into doc, so -u
                            // "<port>80</port>" swaps the selected element for that one. If the
                            // first child is plain text, the XmlElement cast throws and rc becomes
                            // 2. After the swap, xmlNode still refers to the old element, which is
                            // no longer in doc.
                            if (xmlNode.NodeType.Equals(XmlNodeType.Element))
                            {
                                XmlDocument newDoc = new XmlDocument();
                                newDoc.LoadXml("<root>" + updateValue + "</root>");
                                XmlNode childNode = newDoc.DocumentElement.FirstChild;
                                XmlElement impNode = (XmlElement)doc.ImportNode(childNode, true);
                                xmlNode.ParentNode.ReplaceChild(impNode, xmlNode);
                            }
                            else if (xmlNode.NodeType.Equals(XmlNodeType.Text))
                            {
                                // Text and attribute nodes take the value as given; -u leaves
                                // nodes of any other type unchanged.
                                xmlNode.Value = updateValue;
                            }
                            else if (xmlNode.NodeType.Equals(XmlNodeType.Attribute))
                            {
                                xmlNode.Value = updateValue;
                            }
                        }
                        //Delete
                        if (deleteNode)
                        {
                            // Detaches the selected node from its parent, or an attribute from its
                            // element. The printed output below still shows the removed node.
                            XmlNode parent = xmlNode.ParentNode;
                            // An attribute's ParentNode is null, so an attribute is removed
                            // through its owner element instead.
                            if (xmlNode.NodeType.Equals(XmlNodeType.Attribute))
                            {
                                XmlElement owner = ((XmlAttribute)xmlNode).OwnerElement;
                                if (owner != null)
                                    owner.RemoveAttributeNode((XmlAttribute)xmlNode);
                            }
                            else if (parent != null)
                            {
                                parent.RemoveChild(xmlNode);
                            }
                        }
                        // add new element
                        if (!addElementValue.Equals("") && xmlNode.NodeType.Equals(XmlNodeType.Element))
                        {
                            // Uses the same <root> wrapping as the update and appends the imported
                            // element as the last child; when the selected node is not an element,
                            // this step is skipped.
                            XmlDocument newDoc = new XmlDocument();
                            newDoc.LoadXml("<root>" + addElementValue + "</root>");
                            XmlNode childNode = newDoc.DocumentElement.FirstChild;
                            XmlElement impNode = (XmlElement)doc.ImportNode(childNode, true);
                            xmlNode.AppendChild(impNode);
                        }

                        //add new attribute
                        if (!addAttributeValue.Equals("") && xmlNode.NodeType.Equals(XmlNodeType.Element))
                        {
                            XmlElement newNode = (XmlElement)xmlNode;
                            // Splits at the first '=', so "title=a=b" sets title to "a=b". Without
                            // any '=', Substring gets length -1 and throws, which ends with rc 2.
                            // SetAttribute overwrites an existing attribute of the same name.
                            string name = addAttributeValue.Substring(0, addAttributeValue.IndexOf('='));
                            string value = addAttributeValue.Substring(addAttributeValue.IndexOf('=') + 1);
                            newNode.SetAttribute(name, value);
                        }
                    }
                    // Print result
                    if (!silentMode)
                    {
                        // Prints the markup of xmlNode after the edits; after -u on an element,
                        // that is the old, replaced element.
                        Console.Out.WriteLine(xmlNode.OuterXml);
                    }
                    //Save into same file
                    if (writeOp)
                    {
                        //make backup
                        if (!bakupFileName.Equals(""))
                        {
                            // The backup is copied from the file on disk before doc.Save runs, so
                            // it holds the content as it was before the edits.
                            string bakupFile = xmlFilePathName + @"\" + bakupFileName;
                            // OR sets ReadOnly and XOR then clears it, leaving the other attribute
                            // bits as they were; File.Copy with overwrite cannot replace a
                            // read-only target.
                            if (File.Exists(bakupFile))
                            {
                                // Get the current attributes...
                                FileAttributes attributes = File.GetAttributes(bakupFile);
                                // Strip the read-only attribute off...
                                attributes = ((attributes | FileAttributes.ReadOnly) ^ FileAttributes.ReadOnly);
                                // Apply the new attributes 
                                File.SetAttributes(bakupFile, attributes);
                            }
                            File.Copy(xmlFile, bakupFile, true);
                        }

                        //save
                        FileAttributes attr = File.GetAttributes(xmlFile);
                        // Strip the read-only attribute off...
                        attr = ((attr | FileAttributes.ReadOnly) ^ FileAttributes.ReadOnly);
                        // Apply the new attributes 
                        File.SetAttributes(xmlFile, attr);
                        // The read-only bit is cleared just above for the same reason, before the
                        // edited document overwrites the original file.
                        doc.Save(xmlFile);
                    }
                }
                else
                {
                    if (!silentMode)
                    {
                        Console.Out.WriteLine("Could not resolve xpath");
                    }
                    // When nothing matches, nothing is edited or saved.
                    rc = 1;
                }


            }
            catch (Exception ex)
            {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR,
                    "Main: Error while processing XML file " + xmlFile + ", ex=" + ex.ToString());
                if (!silentMode)
                {
                    Console.Error.WriteLine("Error while loading XML file " + xmlFile + ", " + ex.Message);
                }
                // Load, parse, XPath and file errors all end here alike.
                rc = 2;
            }
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "Ended, rc=" + rc);
            return rc;
        }
    }

}

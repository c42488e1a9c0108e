/*
 * Loads the collector's instance definitions from an XML file under a configurable root folder
 * into an in-memory DOM and three lookup tables, and lets callers edit and save that DOM. Init
 * must set the root before Load, because every file path is built from it. Load rebuilds the
 * tables from the root's child elements, keyed by instance name, by path plus process name, and by
 * process name alone. AddInstance and DeleteInstance change only the DOM, so their edits reach
 * disk only through Save and reach the tables only after the next Load. All state is static and
 * shared by every caller in the process.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;

using System.Collections;
using Alvovio.APM.I4DotNet.Collector.Utils;
using Alvovio.APM.I4DotNet.Collector.Instr;

namespace Alvovio.APM.I4DotNet.Collector.Files
{
    /// <summary>
    /// All members are static; the instance constructor does nothing, so every caller works on the
    /// same document and tables.
    /// </summary>
    sealed class InstancesXml
    {
        /// <summary>
        /// An instanceData with every string empty, id 0 and enabled false, the same starting
        /// fields Load uses for its working value.
        /// </summary>
        internal static readonly instanceData emptyInstanceData = new instanceData("", (int)0, "", "", "", "", false, "", "", "");

        /// <summary>
        /// These are the values expected in an instance element's type attribute; Load compares
        /// against TYPE_WEB to detect w3wp.exe entries, while IsValidParameter compares against the
        /// same "web" literal directly.
        /// </summary>
        internal static string TYPE_WEB { get { return typeWeb; } }
        internal static string TYPE_GENERAL { get { return typeGeneral; } }
        internal static string TYPE_SQL_SERVER { get { return typeSqlServer; } }

        private static readonly string typeWeb = "web";
        private static readonly string typeGeneral = "general";
        private static readonly string typeSqlServer = "sql-server";

        private static readonly string configFilePath = @"products\dotnet\config";
        private static readonly string w3wpExe = "w3wp.exe";
        
        internal static string ConfigFilePath { get { return configFilePath; } }

        private static readonly string utilsTemplatesFilePath = @"products\dotnet\utils\templates";
        internal static string UtilsTemplateFilePath { get { return utilsTemplatesFilePath; } }

        /// <summary>
        /// These names are relative to the root given to Init; with root "C:\I3",
        /// GetInstancesFilePath gives "C:\I3\products\dotnet\config\instances.xml", and Validate
        /// resolves the schema name the same way.
        /// </summary>
        private static readonly string instancesFileName = configFilePath + @"\instances.xml";
        private static readonly string instancesTemplateFileName = utilsTemplatesFilePath + @"\instances.template.xml";
        private static readonly string instancesSchemaFileName = configFilePath + @"\instances.xsd";
        private static readonly string instancesRestoredFileName = configFilePath + @"\instances.restored.xml";
        internal static string InstancesFileName { get { return instancesFileName; } }
        internal static string InstancesTemplateFileName { get { return instancesTemplateFileName; } }
        internal static string InstancesSchemaFileName { get { return instancesSchemaFileName; } }
        internal static string InstancesRestoredFileName { get { return instancesRestoredFileName; } }

        // hashtable based on instance name, to hold instanceData structs
        private static readonly Hashtable instancesHash = new Hashtable();
        // hashtable based on path + process name
        private static readonly Hashtable processesHash = new Hashtable();
        // hashtable based EXE name - for unique list of EXEs
        private static readonly Hashtable exeNameHash = new Hashtable();
        /// <summary>
        /// The live tables are returned, not copies, so callers see what the latest Load built and
        /// any change they make is seen by every other reader.
        /// </summary>
        internal static Hashtable InstancesHash { get { return instancesHash; } }
        internal static Hashtable ProcessesHash { get { return processesHash; } }
        internal static Hashtable ExeNameHash { get { return exeNameHash; } }

        private static readonly UTF8Encoding utf8 = new UTF8Encoding(false);

        // this class holds the xml DOM
        private static XmlDocument instancesXmlDoc = null;

        // a class hold the root element of the xml file
        private static XmlElement instancesXmlRootElement = null;

        // this class holds the list of instance objects
        private static XmlNodeList instancesXmlNodeList = null;
        /// <summary>
        /// Both stay null until the first Load that finds the file; AddInstance, DeleteInstance and
        /// Save dereference the document and so depend on that Load having run.
        /// </summary>
        internal static XmlDocument InstancesXmlDoc { get { return instancesXmlDoc; } }
        internal static XmlNodeList InstancesXmlNodeList { get { return instancesXmlNodeList; } }

        // set to true if all instances are disabled
        // it will be read from instances.xml during load
        private static bool allInstancesDisabled = true;
        /// <summary>
        /// Starts true so that a file with no valid entries counts as all disabled; Load also
        /// resets it to true before each scan.
        /// </summary>
        internal static bool AllInstancesDisabled { get { return allInstancesDisabled; } }

        /// <summary>
        /// Only Load sets this, and Load never resets it, so once set it stays true for the rest of
        /// the process.
        /// </summary>
        private static bool iis6Installed = false;
        internal static bool IIS6Installed { get { return iis6Installed; } }

        /// <summary>
        /// Holds one parsed instance element; exeName comes from the process attribute and perfName
        /// from perf-instance-name, and Load trims every string it reads.
        /// </summary>
        internal struct instanceData
        {
            internal string name;
            internal int id;
            internal string exeName;
            internal string type;
            internal string path;
            internal string trigger;
            internal bool enabled;
            internal string availProcess;
            internal string perfName;
            internal string parameter;

            public override String ToString()
            {
                // The parameter field is not included in this text.
                return "Name=" + name + ", id=" + id + ", exeName=" + exeName + ", type=" + type + ", path=" + path + ", trigger=" + trigger + ", enabled=" + enabled + " availProcess=" + availProcess + " perfName=" + perfName;
            }

            internal instanceData(string name, int id, string exeName, string type, string path, string trigger, bool enabled, string availProcess, string perfName, string parameter)
            {
                this.name = name;
                this.id = id;
                this.exeName = exeName;
                this.type = type;
                this.path = path;
                this.trigger = trigger;
                this.enabled = enabled;
                this.availProcess = availProcess;
                this.perfName = perfName;
                this.parameter = parameter;

            }
        }

        internal InstancesXml()
        {}


        static string I3Root = ".";
        /// <summary>
        /// Until this runs the root is ".", so every path resolves against the current directory;
        /// the root is joined to the relative names with a single backslash.
        /// </summary>
        internal static void Init(string newI3root)
        {
            lock (I3Root)
            {
                I3Root = newI3root;
            }
        }

        private static string GetInstancesFilePath()
        {
            return I3Root + "\\" + instancesFileName;
        }
        /// <summary>
        /// If the file is missing this only logs and returns, leaving the document and tables as an
        /// earlier Load left them. A parse or conversion error is logged and rethrown; if it
        /// happens inside the loop, the tables are left holding only the elements read so far.
        /// </summary>
        internal static void Load()
        {
            try
            {
                String instancesFilePath = GetInstancesFilePath();

                if (!File.Exists(instancesFilePath))
                {
                    Console.Error.WriteLine("File " + instancesFilePath + " does not exists");
                    return;
                }

                // create XML DOM
                instancesXmlDoc = new XmlDocument();

                // set to true to load text nodes between each element
                instancesXmlDoc.PreserveWhitespace = true;

                // load xml from file
                instancesXmlDoc.Load(instancesFilePath);

                // save root element and node list of children
                instancesXmlRootElement = instancesXmlDoc.DocumentElement;
                // Every child element of the root is treated as an instance whatever its tag name;
                // the whitespace text nodes kept by PreserveWhitespace are not elements, so
                // child::* skips them.
                instancesXmlNodeList = instancesXmlRootElement.SelectNodes("child::*");

                // Because instanceData is a struct, each Hashtable.Add below stores a boxed copy,
                // which lets this one variable be reused for every element without later edits
                // changing stored entries.
                instanceData instData = new instanceData("", (int)0, "", "", "", "", false, "", "", "");

                // The tables are cleared only after the file has parsed, so a malformed file that
                // fails in XmlDocument.Load leaves the previous tables intact.
                instancesHash.Clear();
                processesHash.Clear();
                exeNameHash.Clear();
                allInstancesDisabled = true;

                foreach (XmlNode instance in instancesXmlNodeList)
                {
                    // Optional fields are reset for each element so values from the previous
                    // element don't carry over; name, id, exeName and type are always overwritten
                    // below.
                    instData.path = "";
                    instData.trigger = "profiling";
                    instData.enabled = true;
                    instData.availProcess = "";
                    instData.perfName = "";
                    instData.parameter = "";

                    // name, id and process are required; an element missing any of them is logged
                    // and skipped, touching none of the tables and not affecting
                    // allInstancesDisabled.
                    if (instance.Attributes["name"] != null &&
                        instance.Attributes["id"] != null &&
                        instance.Attributes["process"] != null)
                    {
                        instData.name = Convert.ToString(instance.Attributes["name"].Value).Trim();
                        // A non-numeric id throws FormatException, which the catch below logs and
                        // rethrows, ending the whole load.
                        instData.id = Convert.ToInt32(instance.Attributes["id"].Value);
                        instData.exeName = Convert.ToString(instance.Attributes["process"].Value).Trim();

                        if (instance.Attributes["path"] != null)
                        {
                            instData.path = Convert.ToString(instance.Attributes["path"].Value).Trim();

                            // A non-empty path gets a trailing backslash so path + exeName reads
                            // as a file path: "C:\app" with "svc.exe" gives the key
                            // "C:\app\svc.exe", while an empty path leaves the key as just
                            // "svc.exe".
                            if (!instData.path.Equals("")
                                && !instData.path.EndsWith("\\"))
                            {
                                instData.path = instData.path + "\\";
                            }
                        }

                        if (instance.Attributes["trigger"] != null)
                        {
                            instData.trigger = Convert.ToString(instance.Attributes["trigger"].Value).Trim();
                        }

                        if (instance.Attributes["avail-process"] != null)
                        {
                            instData.availProcess = Convert.ToString(instance.Attributes["avail-process"].Value).Trim();
                        }

                        if (instance.Attributes["perf-instance-name"] != null)
                        {
                            instData.perfName = Convert.ToString(instance.Attributes["perf-instance-name"].Value).Trim();
                        }

                        if (instance.Attributes["parameter"] != null)
                        {
                            instData.parameter = Convert.ToString(instance.Attributes["parameter"].Value).Trim();
                        }

                        // A missing type attribute gives "" through GetAttributeValue, so the Trim
                        // call never sees null.
                        instData.type = GetAttributeValue(instance, "type").Trim();

                        if (instance.Attributes["enabled"] != null)
                        {
                            string enabled = Convert.ToString(instance.Attributes["enabled"].Value).Trim();
                            // Only the exact lowercase text "false" disables an instance; "False",
                            // "no" or an empty value all leave it enabled.
                            instData.enabled = (!enabled.Equals("false")) ? true : false;
                        }

                        // if we didn't find an enabled instance yet, check for this one
                        // if this instance is enabled, all instances will be considered enabled
                        allInstancesDisabled = (allInstancesDisabled && !instData.enabled);

                        // check for duplicate instance names or path + process - should be unique
                        if (instancesHash.ContainsKey(instData.name))
                        {
                            Console.Error.WriteLine("Duplicate entry " + instData.name + " found in " + GetInstancesFilePath() + ", ignoring this line");
                        }
                        else
                        {
                            // keep track of loaded instances definitions (disabled instances will also be in hash)
                            instancesHash.Add(instData.name, instData);
                        }

                        // make sure that we are not duplicating path + process name
                        if (!processesHash.ContainsKey(instData.path + instData.exeName))
                        {
                            // keep track of loaded instances definitions (disabled instances will also be in hash)
                            processesHash.Add((instData.path + instData.exeName), instData);
                        }

                        // The w3wp.exe check runs only when a process name is first seen, so
                        // iis6Installed depends on the first w3wp.exe element being of type web.
                        if (!exeNameHash.ContainsKey(instData.exeName))
                        {
                            // add unique exen ame
                            exeNameHash.Add(instData.exeName, instData);

                            // check if w3wp.exe exists in instances.xml as an IIS instance
                            if (instData.exeName.Equals(w3wpExe)
                                && instData.type.Equals(TYPE_WEB))
                            {
                                iis6Installed = true;
                            }
                        }
                    }
                    else // illegal entry
                    {
                        Console.Error.WriteLine("Illegal entry " + instance.InnerText + ", ignoring this line");
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("error while reading " + GetInstancesFilePath() + " : " + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Requires a loaded document; if the file does not exist, GetAttributes throws and the
        /// catch logs and rethrows.
        /// </summary>
        internal static void Save()
        {
            String filePath = GetInstancesFilePath();

            try
            {
                // strip read-only attribute
                FileAttributes attr = File.GetAttributes(filePath);
                if ((attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    // The check above proves the ReadOnly bit is set, so subtracting it clears
                    // exactly that bit: ReadOnly|Archive becomes Archive.
                    attr -= FileAttributes.ReadOnly;
                    File.SetAttributes(filePath, attr);
                }

                // This writer would save file without a BOM
                XmlTextWriter xtw = new XmlTextWriter(filePath, utf8);

                // use indents
                xtw.Formatting = Formatting.Indented;

                // create XML header line:
                instancesXmlDoc.CreateXmlDeclaration("1.0", null, null);

                // save XML stuff and close file
                instancesXmlDoc.Save(xtw);
                // Close flushes the writer's buffered output to the file and releases the handle.
                xtw.Close();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("error while saving " + filePath + " : " + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Returns the value untrimmed, or "" when the attribute is absent; the name lookup is
        /// case-sensitive.
        /// </summary>
        internal static string GetAttributeValue(XmlNode instance, string attrName)
        {
            XmlAttribute attr = instance.Attributes[attrName];

            if (attr == null)
            {
                return "";
            }

            return attr.Value;
        }

        //
        // This function checks whether a new instance may share path and process with an existing one.
        // Only instances of type web may do so, and only when both parameters are set and differ;
        // an empty parameter would mean monitoring all IIS sites.
        internal static bool IsValidParameter(string type, string parameter, string instParameter)
        {
            // For type "web", "siteA" against "siteB" gives true, "SiteA" against "sitea" gives
            // false because both are lowercased, and an empty value on either side gives false;
            // any other type always gives false.
            bool isValid = true;

            // if instance type is not web, path + process must be unique
            if (type != "web")
            {
                isValid = false;
            }
            // either parameter or instParameter is empty, or both are the same
            else if ((instParameter == "") ||
                (parameter == "") ||
                (instParameter.ToLower() == parameter.ToLower()))
            {
                isValid = false;
            }
            return isValid;
        }

        //
        // add a new instance to XML doc and save to file
        //
        internal static void AddInstance(string instanceName, string instanceId, string processName, string path, string instanceType, bool enabled)
        {
            // default parameter value for all other instance types 
            // like sql-server should be empty.
            AddInstance(instanceName, instanceId, processName, path, instanceType, "", enabled);
        }

        //
        // add a new instance to XML doc and save to file
        internal static void AddInstance(string instanceName, string instanceId, string processName, string path, string instanceType, string parameter, bool enabled)
        {
            // Removes any element with the same name, throws if another element has the same path
            // and process (compared case-insensitively) and IsValidParameter rejects the pair,
            // then appends the new element. Only the DOM changes; Save persists it and Load
            // refreshes the tables.
            XmlNode instance;

            //
            // check if instance with same name already exists - if so, delete it
            //
            instancesXmlNodeList = instancesXmlDoc.DocumentElement.SelectNodes("child::*");
            foreach (XmlNode instanceTemp in instancesXmlNodeList)
            {
                // Every existing child element must carry a name attribute; otherwise Value is
                // read from a null attribute and throws.
                string tempInstanceName = Convert.ToString(instanceTemp.Attributes["name"].Value).Trim();

                if (tempInstanceName.Equals(instanceName))
                {
                    instancesXmlDoc.DocumentElement.RemoveChild(instanceTemp);
                }
                else
                {
                    // Missing attributes read as "", so an existing element with no path attribute
                    // matches a new instance whose path is also empty.
                    String processFromInstance = GetAttributeValue(instanceTemp, "process");

                    String pathFromInstance = GetAttributeValue(instanceTemp, "path");
                    String parameterFromInstance = GetAttributeValue(instanceTemp, "parameter");

                    //
                    // check if instance with same path + process and conflicting parameter already exists
                    // and if it so, throw an exception
                    //
                    if (pathFromInstance.ToLower() == path.ToLower() &&
                        !IsValidParameter(instanceType, parameter, parameterFromInstance) &&
                        processFromInstance.ToLower() == processName.ToLower())
                    {
                        // By the time this throws, a same-name element met earlier in the loop has
                        // already been removed from the DOM.
                        throw (new System.Exception("The instance with path: '" + pathFromInstance +
                            "' parameter: '" + parameterFromInstance + "' and process name: '" +
                            processFromInstance + "' and type: '" + instanceType +
                                "' elready exists. It means you have already defined an instance that monitors all IIS sights"));
                    }
                }
            }

            // create new instance element and add it to XML document
            instance = instancesXmlDoc.CreateElement("instance");

            // attribute name
            ((XmlElement)instance).SetAttribute("name", instanceName);

            // attribute id
            ((XmlElement)instance).SetAttribute("id", instanceId);

            // attribute process
            ((XmlElement)instance).SetAttribute("process", processName);

            // attribute path
            // only set path when not empty
            if (!path.Equals(""))
            {
                ((XmlElement)instance).SetAttribute("path", path);
            }

            // attribute type
            ((XmlElement)instance).SetAttribute("type", instanceType);

            // attribute parameter
            // only set parameter when not empty
            if (!parameter.Equals(""))
            {
                ((XmlElement)instance).SetAttribute("parameter", parameter);
            }

            // attribute enabled
            ((XmlElement)instance).SetAttribute("enabled", (enabled) ? "true" : "false");

            // The new element goes after all existing children, including whitespace nodes kept by
            // PreserveWhitespace.
            instancesXmlDoc.DocumentElement.AppendChild(instance);
        }

        //
        // Delete instance from XML doc
        //
        internal static void DeleteInstance(string instanceName)
        {
            instancesXmlNodeList = instancesXmlDoc.DocumentElement.SelectNodes("child::*");
            // Walks from the last element back so a removal never shifts the entries still to be
            // visited; every element with the given name is removed, and an unknown name changes
            // nothing.
            for (int i = instancesXmlNodeList.Count - 1; i >= 0; i--)
            {
                XmlNode instance = instancesXmlNodeList[i];
                string tempInstanceName = Convert.ToString(instance.Attributes["name"].Value).Trim();

                if (tempInstanceName.Equals(instanceName))
                {
                    instancesXmlDoc.DocumentElement.RemoveChild(instance);
                }
            }
        }

        // validate instances.xml against instances.xsd schema
        internal static int Validate(String instFileName, ref String errorMsg)
        {
            // The schema path is resolved under the root; the int result and errorMsg come
            // straight from CollectorLib.Validate.
            return CollectorLib.Validate(instFileName, I3Root + "\\" + instancesSchemaFileName, ref errorMsg);
        }

        internal static int Validate(ref String errorMsg)
        {
            return Validate(GetInstancesFilePath(), ref errorMsg);
        }
    }
}

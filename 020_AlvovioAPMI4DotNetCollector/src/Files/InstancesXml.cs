/*
 * Loads a configuration file of monitored instances from a path under a root directory, indexes
 * its entries into three static hashtables, and edits and saves that XML document. Init sets the
 * root that GetInstancesFilePath and Validate combine with relative paths. Load must succeed
 * before Save, AddInstance, DeleteInstance or CurrentInstanceNodes run, since they use
 * instancesXmlDoc, which starts null. AddInstance and DeleteInstance change only the in-memory
 * document; the hashtables and flags describe the file as last loaded until Save and another Load.
 * All state is static and shared by every caller.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using Alvovio.APM.I4DotNet.Collector.Utils;
namespace Alvovio.APM.I4DotNet.Collector.Files
{
	internal sealed class InstancesXml
	{
        /// <summary>
        /// One parsed entry. Because this is a struct, each Hashtable.Add boxes a copy, so Load can
        /// keep reusing and overwriting one local without changing entries already stored.
        /// </summary>
        internal struct instanceData
        {
            internal string name;
            internal int    id;
            internal string exeName;
            internal string type;
            internal string path;
            internal string trigger;
            internal bool enabled;
            internal string availProcess;
            internal string perfName;
            internal string parameter;
            /// <summary>
            /// The parameter field is not included in this text.
            /// </summary>
            public override String ToString()
            {
                return "Name=" + name + ", id=" + id + ", exeName=" + exeName + ", type=" + type + ", path=" + path + ", trigger=" + trigger + ", enabled=" + enabled
                       + " availProcess=" + availProcess + " perfName=" + perfName;
            }//ToString()

            internal instanceData( string name,
                                       int id,
                                       string exeName,
                                       string type,
                                       string path,
                                       string trigger,
                                       bool   enabled,
                                       string availProcess,
                                       string perfName,
                                       string parameter)
            {
                this.name   = name;
                this.id     = id;
                this.exeName= exeName;
                this.type   = type;
                this.path   = path;
                this.trigger= trigger;
                this.enabled= enabled;
                this.availProcess = availProcess;
                this.perfName = perfName;
                this.parameter = parameter;
            }//ctor
        }//instance data
        /// <summary>
        /// Shared value with every string empty, id 0 and enabled false.
        /// </summary>
        internal static readonly instanceData emptyInstanceData = new instanceData( "", 0, "", "", "", "", false, "", "", "");

        /// <summary>
        /// Load compares an entry's type to TYPE_WEB when setting iis6Installed; IsValidParameter
        /// compares against the literal "web", which is the same value.
        /// </summary>
        internal static string TYPE_WEB
        {
            get { return typeWeb; }
        }

        internal static string TYPE_GENERAL
        {
            get { return typeGeneral; }
        }

        internal static string TYPE_SQL_SERVER
        {
            get
            {
                return typeSqlServer;
            }
        }//TYPE_SQL_SERVER

        /// <summary>
        /// These paths are relative; only GetInstancesFilePath and Validate prefix I3Root, so
        /// callers using the template or restored names resolve them against the process's current
        /// directory.
        /// </summary>
        internal static string ConfigFilePath
        {
            get
            {
                return configFilePath;
            }
        }//ConfigFilePath

        internal static string UtilsTemplateFilePath
        {
            get
            {
                return utilsTemplatesFilePath;
            }
        }//UtilsTemplateFilePath

		internal static string InstancesFileName
		{
			get
			{
				return instancesFileName;				
			}//get
		}//InstancesFileName

        internal static string InstancesTemplateFileName
        {
            get
            {
                return instancesTemplateFileName;
            }
        }//InstancesTemplateFileName

        internal static string InstancesSchemaFileName
        {
            get
            {
                return instancesSchemaFileName;
            }
        }//InstancesSchemaFileName

        internal static string InstancesRestoredFileName
        {
            get
            {
                return instancesRestoredFileName;
            }
        }//InstancesRestoredFileName

		/// <summary>
		/// The live tables are returned, so a later Load clears and refills the same objects a
		/// caller already holds.
		/// </summary>
		internal static Hashtable InstancesHash
		{
			get
			{
				return instancesHash;
			}//get
		}//InstancesHash

		internal static Hashtable ProcessesHash
		{
			get
			{
				return processesHash;
			}//get
		}//ProcessesHash
        internal static Hashtable ExeNameHash
		{
			get
			{
				return exeNameHash;
			}//get
		}//ExeNameHash

		internal static XmlDocument InstancesXmlDoc
		{
			get
			{
				return instancesXmlDoc;
			}
		}//InstancesXmlDoc

		internal static XmlNodeList InstancesXmlNodeList
		{
			get
			{
				return instancesXmlNodeList;
			}
		}//InstancesXmlNodeList

        /// <summary>
        /// True before any Load and after loading a file with no valid entries.
        /// </summary>
        internal static bool AllInstancesDisabled
        {
            get
            {
                return allInstancesDisabled;
            }
        }//AllInstancesDisabled

        /// <summary>
        /// Once set by Load it stays true for the life of the process; Load never sets it back to
        /// false.
        /// </summary>
        internal static bool IIS6Installed
        {
            get
            {
                return iis6Installed;
            }
        }//IIS6Installed

        private static readonly string typeWeb = "web";
        private static readonly string typeGeneral = "general";
        private static readonly string typeSqlServer = "sql-server";
        private static readonly string configFilePath = @"products\dotnet\config";
        //the w3wp.exe may appear in IIS5 also but when the administartor of the server will install VS2005 (or any other VSxxxx)
        //that change the name to in-vsdevenv.exe
        //that mean .aspx profiling will not be supported in IIS5.
        //another name for TYPE_WEB in IIS5 is inetinfo.exe
        private static readonly string w3wpExe = "w3wp.exe";
        private static readonly string utilsTemplatesFilePath = @"products\dotnet\utils\templates";
        /// <summary>
        /// The names already include configFilePath or utilsTemplatesFilePath, so with root "C:\i3"
        /// the instances file is "C:\i3\products\dotnet\config\instances.xml".
        /// </summary>
        private static readonly string instancesFileName = configFilePath + @"\instances.xml";
        private static readonly string instancesTemplateFileName = utilsTemplatesFilePath + @"\instances.template.xml";
        private static readonly string instancesSchemaFileName = configFilePath + @"\instances.xsd";
        private static readonly string instancesRestoredFileName = configFilePath + @"\instances.restored.xml";
        private static readonly Hashtable instancesHash = new Hashtable();
        private static readonly Hashtable processesHash = new Hashtable();
		private static readonly Hashtable exeNameHash = new Hashtable();
        /// <summary>
        /// The false argument means Save writes no UTF-8 byte order mark.
        /// </summary>
        private static readonly UTF8Encoding utf8 = new UTF8Encoding(false);

		private static XmlDocument instancesXmlDoc = null;
		private static XmlElement instancesXmlRootElement = null;
		private static XmlNodeList instancesXmlNodeList = null;
        private static bool allInstancesDisabled = true;
        private static bool iis6Installed = false;

        /// <summary>
        /// "." means paths resolve against the current directory until Init is called.
        /// </summary>
        private static string I3Root = ".";

        internal InstancesXml()
        {
        }//InstancesXml

        /// <summary>
        /// Call before Load, Save or Validate so that they build their paths from the new root.
        /// </summary>
        internal static void Init(string newI3root)
        {
            lock (I3Root)
            {
                I3Root = newI3root;
            }
        }//Init

        private static string GetInstancesFilePath()
        {
            // Example: I3Root "C:\i3" gives "C:\i3\products\dotnet\config\instances.xml".
            return I3Root + @"\" + instancesFileName;
		}//GetInstancesFilePath

        internal static void Load()
        {
            try
            {
                //open instances.xml file
                string instancesFile = GetInstancesFilePath();
                // A missing file returns before any field is touched, so the document and tables
                // from an earlier Load stay in place.
                if (!File.Exists(instancesFile))
                {
                    System.Console.Error.WriteLine("File " + instancesFile + " does not exists");
                    return;
                }

                //instantiate XmlDocument class
                instancesXmlDoc = new XmlDocument();
                // Whitespace between elements is kept as nodes, so Save writes back the file's
                // existing layout.
                instancesXmlDoc.PreserveWhitespace = true;

                //read actual XML document contain
                instancesXmlDoc.Load(instancesFile);

                instancesXmlRootElement = instancesXmlDoc.DocumentElement;

                //get node structure
                instancesXmlNodeList = instancesXmlRootElement.SelectNodes("child::*");
                // Only these fields are preset; the others are reset at the top of each iteration,
                // so an optional attribute from one element never carries over to the next.
                instanceData instance;
                instance.name = "";
                instance.id = 0;
                instance.exeName = "";
                instance.type = "";
                // Clearing first makes a reload replace the previous contents rather than merge
                // with them; allInstancesDisabled starts true and becomes false at the first
                // enabled entry.
                instancesHash.Clear();
                processesHash.Clear();
                exeNameHash.Clear();
                allInstancesDisabled = true;

                //load xml structure into data structure
                foreach (XmlNode applicationElement in instancesXmlNodeList)
                {
                    instance.path = "";
                    // Defaults used when an element omits these attributes.
                    instance.trigger = "profiling";
                    instance.enabled = true;
                    instance.availProcess = "";
                    instance.perfName = "";
                    instance.parameter = "";
                    if ((applicationElement.Attributes["name"] != null)
                        && (applicationElement.Attributes["id"] != null)
                        && (applicationElement.Attributes["process"] != null)
                       )
                    {
                        instance.name = Convert.ToString(applicationElement.Attributes["name"].Value).Trim();
                        // A non-numeric id makes Convert.ToInt32 throw; the catch below logs and
                        // rethrows, leaving the tables holding only the entries read so far.
                        instance.id = Convert.ToInt32(applicationElement.Attributes["id"].Value);
                        instance.exeName = Convert.ToString(applicationElement.Attributes["process"].Value).Trim();
                        if (applicationElement.Attributes["path"] != null)
                        {
                            instance.path = Convert.ToString(applicationElement.Attributes["path"].Value).Trim();
                            // Normalizes the directory to end in a backslash: "C:\app" becomes
                            // "C:\app\", so the processesHash key for process "a.exe" is
                            // "C:\app\a.exe". An empty path stays empty.
                            if (!instance.path.Equals("") && !instance.path.EndsWith("\\"))
                            {
                                instance.path += "\\";
                            }
                        }
                        if (applicationElement.Attributes["trigger"] != null)
                        {
                            instance.trigger = Convert.ToString(applicationElement.Attributes["trigger"].Value).Trim();
                        }
                        if (applicationElement.Attributes["avail-process"] != null)
                        {
                            instance.availProcess = Convert.ToString(applicationElement.Attributes["avail-process"].Value).Trim();
                        }
                        if (applicationElement.Attributes["perf-instance-name"] != null)
                        {
                            instance.perfName = Convert.ToString(applicationElement.Attributes["perf-instance-name"].Value).Trim();
                        }
                        if (applicationElement.Attributes["parameter"] != null)
                        {
                            instance.parameter = Convert.ToString(applicationElement.Attributes["parameter"].Value).Trim();
                        }

                        // An element with name, id and process but no type gets an empty type.
                        instance.type = GetAttributeValue(applicationElement, "type").Trim();
                        if (applicationElement.Attributes["enabled"] != null)
                        {
                            string eValue = Convert.ToString(applicationElement.Attributes["enabled"].Value).Trim();
                            // Only the exact text "false" disables; "False", "no" or "0" all leave
                            // the entry enabled.
                            instance.enabled = !eValue.Equals("false");
                        }
                        // Stays true only if every valid entry so far was disabled.
                        allInstancesDisabled = allInstancesDisabled && !instance.enabled;
                        // On a duplicate name the first entry is kept here, but the duplicate
                        // still counts toward allInstancesDisabled and can still be added to the
                        // process tables below if its keys are new.
                        if (instancesHash.ContainsKey(instance.name))
                        {
                            Console.Error.WriteLine("Duplicate entry " + instance.name + " found in " + GetInstancesFilePath() + ", ignoring this line");
                        }
                        else
                        {
                            instancesHash.Add(instance.name, instance);
                        }
                        // Keys are compared case-sensitively by the default Hashtable comparer;
                        // the first entry for a given path and process wins.
                        if (!processesHash.ContainsKey(instance.path + instance.exeName))
                        {
                            processesHash.Add(instance.path + instance.exeName, instance);
                        }
                        if (!exeNameHash.ContainsKey(instance.exeName))
                        {
                            exeNameHash.Add(instance.exeName, instance);
                            // Checked only when an executable name is first seen: if the first
                            // w3wp.exe entry is not of web type, a later web entry for it does not
                            // set the flag.
                            if (instance.exeName.Equals(w3wpExe) && instance.type.Equals(TYPE_WEB))
                            {
                                iis6Installed = true;
                            }//if this iis6
                        }//eNameHash not contains exeName
                    }//if the attributes in each instance exist
                    else
                    {
                        // InnerText holds no attribute values, so for a typical empty element this
                        // prints little beyond the message.
                        Console.Error.WriteLine("Illegal entry " + applicationElement.InnerText + ", ignoring this line");
                    }//error in structure
                }//for all the instances in the instances.xml file
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("error while reading " + GetInstancesFilePath() + " : " + e.ToString());
                // Rethrowing with a bare throw keeps the original stack trace for the caller.
                throw;
            }
        }//Load

        internal static void Save()
        {
            string instancesFile = GetInstancesFilePath();
            try
            {
                // GetAttributes throws for a missing file, which reaches the catch below. The XOR
                // clears ReadOnly only because the test has just shown that bit is set.
                FileAttributes attrs = File.GetAttributes(instancesFile);
                if ((attrs & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    attrs = attrs ^ FileAttributes.ReadOnly;  // Bitwise XOR.
                    File.SetAttributes(instancesFile, attrs);
                }//if read only

                // The writer creates or overwrites the file. Load must have run, or
                // instancesXmlDoc is null.
                XmlTextWriter w = new XmlTextWriter(instancesFile, utf8);
                w.Formatting = Formatting.Indented;
                instancesXmlDoc.CreateXmlDeclaration("1.0", null, null);
                instancesXmlDoc.Save(w);
                w.Close();
            }//try
            catch (Exception e)
            {
                Console.Error.WriteLine("error while saving " + instancesFile + " : " + e.ToString());
                throw;
            }
        }//Save

        /// <summary>
        /// Returns "" for an absent attribute so callers can call Trim or ToLower without a null
        /// check; a present value is returned untrimmed.
        /// </summary>
        internal static string GetAttributeValue(XmlNode instance, string attrName)
        {
            String value = "";
            XmlAttribute attr = instance.Attributes[attrName];
            if (attr == null)
            {
                return value;
            }

            return attr.Value;
        }//GetAttributeValue

        //for WEB type instance the ctiterion for duplication is <path><processName><type> and not <path><processName>
        //now the user can create several web instances in the same folder with the same process name -one instance monitors all the sights
        //and the other monitors one sight only.
        //web type parameter means the name of the sight that belongs to this instance
        //for other types of instances is not relevant
        internal static bool IsValidParameter( string type, string parameter, string instParameter)
        {
            //we just insert the instance
            //if it belongs to other types
            //and the parameters are different
            bool validParam = true;
            // True only for type "web" (case-sensitive) with both parameters non-empty and
            // different ignoring case. Examples: ("web", "siteA", "siteB") gives true; ("web",
            // "siteA", "SITEA") gives false; ("web", "siteA", "") gives false; any other type
            // gives false.
            if( type != "web" )
            {
                validParam = false;
            }
            else if( ( instParameter == "" ) || ( parameter == "" )
                    || (instParameter.ToLower() == parameter.ToLower()) )
            {
                validParam = false;
            }

            return validParam;
        }//IsValidParameter

        /// <summary>
        /// Copies the elements into an ArrayList so callers can remove nodes from the document
        /// while iterating.
        /// </summary>
        private static ArrayList CurrentInstanceNodes()
        {
            ArrayList nodes = new ArrayList();
            foreach (XmlNode node in instancesXmlDoc.DocumentElement.SelectNodes("child::*"))
            {
                nodes.Add(node);
            }
            return nodes;
        }//CurrentInstanceNodes

        /// <summary>
        /// Passes an empty parameter, so no parameter attribute is written.
        /// </summary>
        internal static void AddInstance(string instanceName, string instanceId, string processName, string path,
                                         string instanceType, bool enabled)
        {
            AddInstance(instanceName, instanceId, processName, path, instanceType, "", enabled);
        }//AddInstance

        internal static void AddInstance(string instanceName, string instanceId, string processName, string path,
                                         string instanceType, string parameter, bool enabled)
        {
            // Iterates a snapshot of the current document elements; removing an element from the
            // document does not disturb this loop.
            foreach (XmlNode applicationElement in CurrentInstanceNodes())
            {
                // Every element is assumed to have a name attribute; one without it makes this
                // line throw a NullReferenceException.
                string strName = Convert.ToString(applicationElement.Attributes["name"].Value).Trim();
                // An element with the same name (exact, case-sensitive, stored name trimmed) is
                // removed, so adding an existing name replaces that entry.
                if (strName.Equals(instanceName))
                {
                    // remove just the relevant instance
                    instancesXmlDoc.DocumentElement.RemoveChild(applicationElement);
                }//if the name of the instance is equal
                else
                { //child exists - will not insert new child      
                    string eName = GetAttributeValue(applicationElement, "process");
                    string strPath = GetAttributeValue(applicationElement, "path");
                    string param = GetAttributeValue(applicationElement, "parameter");
                    //we do not insert if it is real duplicate so that the rule is the same for WEB type as for the other types
                    if ((strPath.ToLower() == path.ToLower())
                        && !IsValidParameter(instanceType, parameter, param)
                        && eName.ToLower() == processName.ToLower())
                    {
                        throw new Exception("The instance with path: '" + strPath + "' "
                                            + "parameter: '" + param + "' "
                                            + "and process name: '" + eName + "' "
                                            + "and type: '" + instanceType +
                                            "' elready exists. It means you have already defined an instance that monitors all IIS sights");
                    }//if this cmdLine already exists
                }//else - child exists
            }//for - all children

            //create new instance element
            XmlElement childElement = instancesXmlDoc.CreateElement("instance");
            childElement.SetAttribute("name", instanceName);
            childElement.SetAttribute("id", instanceId);
            childElement.SetAttribute("process", processName);
            // Empty path or parameter is omitted; Load then reads it back as "".
            if (!path.Equals(""))
            {
                childElement.SetAttribute("path", path);
            }//if even not empty
            childElement.SetAttribute("type", instanceType);
            if (!parameter.Equals(""))
            {
                childElement.SetAttribute("parameter", parameter);
            }//if parameter exists
            // Written as "true" or "false", matching the only value Load treats as disabled.
            childElement.SetAttribute("enabled", enabled ? "true" : "false");
            // The change is in memory only; Save writes it, and the hashtables pick it up only
            // after another Load.
            instancesXmlDoc.DocumentElement.AppendChild(childElement);
        }//AddInstance

        /// <summary>
        /// Removes every element whose trimmed name equals instanceName exactly; an unknown name
        /// changes nothing.
        /// </summary>
        internal static void DeleteInstance(string instanceName)
        {
            foreach (XmlNode applicationElement in CurrentInstanceNodes())
            {
                string strName = Convert.ToString(applicationElement.Attributes["name"].Value).Trim();
                if (strName.Equals(instanceName))
                {
                    instancesXmlDoc.DocumentElement.RemoveChild(applicationElement);
                }//if the name of the instance is equal
            }//for - all children
        }//DeleteInstance

        internal static int Validate(string instFileName, out string errorMsg)
        {
            // The schema path is built from I3Root; Restore treats any non-zero result as failure.
            return CollectorLib.Validate(instFileName, I3Root + @"\" + instancesSchemaFileName, out errorMsg);
        }//Validate

        internal static int Validate(out string errorMsg)
        {
            // Validates the file on disk, so edits not yet written by Save are not checked.
            return Validate( GetInstancesFilePath(), out errorMsg );
        }//Validate
	}//InstancesXml
}//namespace Alvovio.APM.I4DotNet.Collector.Files

/*
 * Reads an instances XML file under a configurable root folder into an in-memory document and
 * three lookup tables: by instance name, by path plus process, and by process alone. AddInstance
 * and DeleteInstance edit only the document, and Save writes it back to the same file. Init should
 * set the root before Load, and Load must have loaded a document before AddInstance,
 * DeleteInstance or Save can use it. The lookup tables and flags change only when Load runs again.
 * Validate checks a file on disk against the schema beside it.
 */
namespace Alvovio.APM.I4DotNet.Collector.Files
{
  using System;
  using System.IO;
  using System.Text;
  using System.Collections;
  using System.Xml;
  using System.Xml.Schema;
  using System.Security.Principal;
  using System.Security.AccessControl;
  using System.Security.Permissions;

  using Alvovio.APM.I4DotNet.Collector.Utils;

  internal sealed class InstancesXml
  {
    /// <summary>
    /// One record per instance element, filled by Load and stored as a boxed copy in each lookup
    /// table.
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
      /// <summary>
      /// Builds a single-line text of the fields for diagnostic output.
      /// </summary>
      public override string ToString()
      {
        return "Name=" + name + ", id=" + id + ", exeName=" + exeName + ", type=" + type + ", path=" +
          path + ", trigger=" + trigger + ", enabled=" + enabled + " availProcess=" + availProcess + " perfName=" + perfName;
      }

      internal instanceData(string name, int id, string exeName, string type, string path,
        string trigger, bool enabled, string availProcess, string perfName, string parameter)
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

    internal static string TYPE_WEB { get { return typeWeb; } }
    internal static string TYPE_GENERAL { get { return typeGeneral; } }
    internal static string TYPE_SQL_SERVER { get { return typeSqlServer; } }

    internal static string ConfigFilePath { get { return configFilePath; } }
    internal static string UtilsTemplateFilePath { get { return utilsTemplatesFilePath; } }

    internal static string InstancesFileName { get { return instancesFileName; } }
    internal static string InstancesTemplateFileName { get { return instancesTemplateFileName; } }
    internal static string InstancesSchemaFileName { get { return instancesSchemaFileName; } }
    internal static string InstancesRestoredFileName { get { return instancesRestoredFileName; } }

    internal static Hashtable InstancesHash { get { return instancesHash; } }
    internal static Hashtable ProcessesHash { get { return processesHash; } }
    internal static Hashtable ExeNameHash { get { return exeNameHash; } }
    internal static XmlDocument InstancesXmlDoc { get { return instancesXmlDoc; } }
    internal static XmlNodeList InstancesXmlNodeList { get { return instancesXmlNodeList; } }

    internal static bool AllInstancesDisabled { get { return allInstancesDisabled; } }
    internal static bool IIS6Installed { get { return iis6Installed; } }

    internal InstancesXml()
    {
    }

    /// <summary>
    /// A record with empty strings, id 0 and enabled false.
    /// </summary>
    internal static readonly instanceData emptyInstanceData = new instanceData("", 0, "",
      "", "", "", false, "", "", "");

    private static readonly string typeWeb = "web";
    private static readonly string typeGeneral = "general";
    private static readonly string typeSqlServer = "sql-server";

    private static readonly string configFilePath = @"products\dotnet\config";

    private static readonly string w3wpExe = "w3wp.exe";

    private static readonly string utilsTemplatesFilePath = @"products\dotnet\utils\templates";

    private static readonly string instancesFileName = configFilePath + @"\instances.xml";
    private static readonly string instancesTemplateFileName = utilsTemplatesFilePath + @"\instances.template.xml";
    private static readonly string instancesSchemaFileName = configFilePath + @"\instances.xsd";
    private static readonly string instancesRestoredFileName = configFilePath + @"\instances.restored.xml";
    /// <summary>
    /// Keyed by trimmed instance name; when names repeat, the first element keeps the key.
    /// </summary>
    private static readonly Hashtable instancesHash = new Hashtable();
    /// <summary>
    /// Keyed by normalized path concatenated with process name, for example "C:\app\" + "svc.exe"
    /// gives "C:\app\svc.exe"; the first element with a given key keeps it.
    /// </summary>
    private static readonly Hashtable processesHash = new Hashtable();
    /// <summary>
    /// Keyed by process name alone; the first element with that process keeps the key.
    /// </summary>
    private static readonly Hashtable exeNameHash = new Hashtable();

    private static readonly UTF8Encoding utf8 = new UTF8Encoding(false);
    private static XmlDocument instancesXmlDoc = null;
    private static XmlElement instancesXmlRootElement = null;
    private static XmlNodeList instancesXmlNodeList = null;
    /// <summary>
    /// Load resets this to true and keeps it true only while every valid entry it reads is
    /// disabled.
    /// </summary>
    private static bool allInstancesDisabled = true;
    /// <summary>
    /// Load sets this when an entry is the first one for w3wp.exe and has type web; no code here
    /// resets it to false.
    /// </summary>
    private static bool iis6Installed = false;
    /// <summary>
    /// The default "." resolves paths against the current directory until Init replaces it.
    /// </summary>
    private static string I3Root = ".";

    internal static void Init(string newI3root)
    {
      lock (I3Root)
      {
        I3Root = newI3root;
      }
    }

    private static string GetInstancesFilePath()
    {
      // With root C:\I3 this gives C:\I3\products\dotnet\config\instances.xml.
      return I3Root + "\\" + instancesFileName;
    }

    internal static void Load()
    {
      try
      {
        String filePath = GetInstancesFilePath();
        // If the file is missing, Load reports it and returns, leaving the previous document,
        // tables and flags as they were.
        if (!File.Exists(filePath))
        {
          Console.Error.WriteLine("File " + filePath + " does not exists");
          return;
        }
        instancesXmlDoc = new XmlDocument();
        // Whitespace nodes are kept, so the original layout survives a Load followed by Save.
        instancesXmlDoc.PreserveWhitespace = true;
        instancesXmlDoc.Load(filePath);
        instancesXmlRootElement = instancesXmlDoc.DocumentElement;
        // Takes every element child of the root, whatever its tag name.
        instancesXmlNodeList = instancesXmlRootElement.SelectNodes("child::*");
        // C# needs every struct field assigned before the struct is stored as a whole. These four
        // fields are set here, and the rest at the top of each loop pass.
        instanceData instData;
        instData.name = "";
        instData.id = 0;
        instData.exeName = "";
        instData.type = "";
        // The tables are cleared so that a reload replaces entries instead of adding to them.
        instancesHash.Clear();
        processesHash.Clear();
        exeNameHash.Clear();
        allInstancesDisabled = true;
        foreach (XmlNode node in instancesXmlNodeList)
        {
          // Per-element defaults apply when an optional attribute is absent: trigger "profiling",
          // enabled true, and empty strings for the rest.
          instData.path = "";
          instData.trigger = "profiling";
          instData.enabled = true;
          instData.availProcess = "";
          instData.perfName = "";
          instData.parameter = "";
          // Elements missing name, id or process are reported and skipped.
          if (node.Attributes["name"] != null && node.Attributes["id"] != null && node.Attributes["process"] != null)
          {
            instData.name = Convert.ToString(node.Attributes["name"].Value).Trim();
            // A non-numeric id throws here, and the catch below rethrows it. Load then stops with
            // the tables only partly filled.
            instData.id = Convert.ToInt32(node.Attributes["id"].Value);
            instData.exeName = Convert.ToString(node.Attributes["process"].Value).Trim();
            if (node.Attributes["path"] != null)
            {
              instData.path = Convert.ToString(node.Attributes["path"].Value).Trim();
              // Adds a trailing backslash, so "C:\web" becomes "C:\web\". An empty path stays
              // empty, and the processesHash key is then just the process name.
              if ((!instData.path.Equals("")) && (!instData.path.EndsWith(@"\")))
              {
                instData.path = instData.path + @"\";
              }
            }
            if (node.Attributes["trigger"] != null)
            {
              instData.trigger = Convert.ToString(node.Attributes["trigger"].Value).Trim();
            }
            if (node.Attributes["avail-process"] != null)
            {
              instData.availProcess = Convert.ToString(node.Attributes["avail-process"].Value).Trim();
            }
            if (node.Attributes["perf-instance-name"] != null)
            {
              instData.perfName = Convert.ToString(node.Attributes["perf-instance-name"].Value).Trim();
            }
            if (node.Attributes["parameter"] != null)
            {
              instData.parameter = Convert.ToString(node.Attributes["parameter"].Value).Trim();
            }
            instData.type = GetAttributeValue(node, "type").Trim();
            if (node.Attributes["enabled"] != null)
            {
              String tmp = Convert.ToString(node.Attributes["enabled"].Value).Trim();
              // Only the exact trimmed text "false" disables an entry; "False" or "0" leave it
              // enabled.
              instData.enabled = !tmp.Equals("false");
            }
            // Entries that are enabled, disabled, disabled leave the flag false after the first
            // one.
            allInstancesDisabled = (allInstancesDisabled && !instData.enabled);
            // A duplicate name is skipped here only. It has already changed allInstancesDisabled
            // and can still be added to the other two tables.
            if (instancesHash.ContainsKey(instData.name))
            {
              Console.Error.WriteLine("Duplicate entry " + instData.name + " found in " + GetInstancesFilePath() + ", ignoring this line");
            }
            else
            {
              instancesHash.Add(instData.name, instData);
            }
            if (!processesHash.ContainsKey(instData.path + instData.exeName))
            {
              processesHash.Add(instData.path + instData.exeName, instData);
            }
            // Only the first entry for each process name is checked for the IIS flag, so a later
            // w3wp.exe web entry after a non-web one does not set it.
            if (!exeNameHash.ContainsKey(instData.exeName))
            {
              exeNameHash.Add(instData.exeName, instData);
              if ( (instData.exeName.Equals(w3wpExe)) && (instData.type.Equals(typeWeb)))
              {
                iis6Installed = true;
              }
            }
          }
          else
          {
            Console.Error.WriteLine("Illegal entry " + node.InnerText + ", ignoring this line");
          }
        }
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("error while reading " + GetInstancesFilePath() + " : " + ex.ToString());
        throw;
      }
    }

    internal static void Save()
    {
      String filePath = GetInstancesFilePath();
      try
      {
        // GetAttributes throws if the file does not exist, so Save can only overwrite an existing
        // file.
        FileAttributes attrs = File.GetAttributes(filePath);
        if ((attrs & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
        {
          //remove read only attribute to be able to overwrite that file
          attrs = attrs ^ FileAttributes.ReadOnly;
          File.SetAttributes(filePath, attrs);
        }
        XmlTextWriter xmlWriter = new XmlTextWriter(filePath, utf8);
        xmlWriter.Formatting = Formatting.Indented;
        instancesXmlDoc.CreateXmlDeclaration("1.0", null, null);
        instancesXmlDoc.Save(xmlWriter);
        xmlWriter.Close();
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("error while saving " + filePath + " : " + ex.ToString());
        throw;
      }
    }

    /// <summary>
    /// Returns "" for a missing attribute, so callers can Trim or compare the result without null
    /// checks.
    /// </summary>
    internal static string GetAttributeValue(XmlNode instance, String attrName)
    {
      XmlAttribute attributeNode = instance.Attributes[attrName];
      if(attributeNode == null)
      {
        return "";
      }
      return attributeNode.Value;
    }

    /// <summary>
    /// True only for type web when both parameters are non-empty and differ ignoring case. For
    /// example, ("web","siteA","siteB") is true, ("web","siteA","") is false, and any other type is
    /// false.
    /// </summary>
    internal static bool IsValidParameter (string type, string parameter, string instParameter)
    {
      bool isValid = true;
      if (type != TYPE_WEB)
      {
        isValid = false;
      }
      else
      {
        if ((instParameter == "") || (parameter == "") || (instParameter.ToLower() == parameter.ToLower()))
        {
          isValid = false;
        }
      }
      return isValid;
    }
    /// <summary>
    /// Same as the full overload with an empty parameter.
    /// </summary>
    internal static void AddInstance(String instanceName, String instanceId,
      String processName, String path, String instanceType, bool enabled)
    {
      AddInstance(instanceName, instanceId, processName, path, instanceType, "", enabled);
    }

    internal static void AddInstance(String instanceName, String instanceId,
      String processName, String path, String instanceType, string parameter, bool enabled)
    {
      // Re-reads the children, so the list reflects earlier adds and deletes rather than the state
      // at Load.
      RefreshNodeList();
      //remove old ones
      foreach (XmlNode node in instancesXmlNodeList)
      {
        // Assumes every child element has a name attribute; one without it causes a
        // NullReferenceException.
        string instName = Convert.ToString(node.Attributes["name"].Value).Trim();
        if (instName.Equals(instanceName))
        {
          // An entry with the same name is replaced: it is removed here, and the new element is
          // appended at the end.
          instancesXmlDoc.DocumentElement.RemoveChild(node);
          continue;
        }
        String p = GetAttributeValue(node, "process");
        String d = GetAttributeValue(node, "path");
        String par = GetAttributeValue(node, "parameter");
        // Compares path and process ignoring case, and empty path matches empty path. For example,
        // an existing w3wp.exe entry with no path and no parameter blocks adding a web entry with
        // parameter "siteA", because the empty existing parameter makes IsValidParameter false.
        if ((d.ToLower() == path.ToLower()) && !IsValidParameter(instanceType, parameter, par)
          && (p.ToLower() == processName.ToLower()))
        {
          String mess = "The instance with path: '" + d + "' parameter: '" + par + "' " +
            "and process name: '" + p + "' and type: '" + instanceType + "' " +
            "elready exists. It means you have already " +
            "defined an instance that monitors all IIS sights";
          // Same-name elements met earlier in the loop have already been removed when this throws.
          throw (new Exception(mess));
        }
      }
      XmlElement instance = instancesXmlDoc.CreateElement("instance");
      instance.SetAttribute("name", instanceName);
      instance.SetAttribute("id", instanceId);
      instance.SetAttribute("process", processName);
      // Empty path or parameter is left out, so a later Load applies its defaults.
      if (!path.Equals(""))//Path could be empty
      {
        instance.SetAttribute("path", path);
      }
      instance.SetAttribute("type", instanceType);
      if (!parameter.Equals(""))
      {
        instance.SetAttribute("parameter", parameter);
      }
      instance.SetAttribute("enabled", enabled ? "true" : "false");
      // Only the in-memory document changes; the tables wait for Load and the file waits for Save.
      instancesXmlDoc.DocumentElement.AppendChild(instance);
    }

    private static void RefreshNodeList()
    {
      instancesXmlNodeList = instancesXmlDoc.DocumentElement.SelectNodes("child::*");
    }

    /// <summary>
    /// Removes every element whose trimmed name matches exactly; no match leaves the document
    /// unchanged.
    /// </summary>
    internal static void DeleteInstance(String instanceName)
    {
      RefreshNodeList();
      foreach (XmlNode node in instancesXmlNodeList)
      {
        String instName = Convert.ToString(node.Attributes["name"].Value).Trim();
        if (instName.Equals(instanceName))
        {
          instancesXmlDoc.DocumentElement.RemoveChild(node);
        }
      }
    }
    internal static int Validate(String instFileName, ref String errorMsg)
    {
      // The schema path is built from the current root; the code and errorMsg come from
      // CollectorLib.Validate.
      return CollectorLib.Validate(instFileName, I3Root + "\\" + instancesSchemaFileName, ref errorMsg);
    }

    /// <summary>
    /// Validates the instances file on disk, not the in-memory document, so unsaved edits are not
    /// checked.
    /// </summary>
    internal static int Validate(ref String errorMsg)
    {
      return Validate(GetInstancesFilePath(), ref errorMsg);
    }
  }
}

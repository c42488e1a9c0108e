using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Collections;
using System.Text.RegularExpressions;

using Alvovio.APM.I4DotNet.Collector.Utils;
using static Alvovio.APM.I4DotNet.Collector.Protocol.Utils;

namespace Alvovio.APM.I4DotNet.Collector.Tracker
{
  /// <summary>
  /// Summary description Patterns.
  /// 
  ///     This class reads the Pattens.xml file from I3/dotnet/config/ folder
  ///     and uses them to replace the method names according to given patters (regex)
  /// 
  /// </summary>
  class Patterns
  {
    static readonly UTF8Encoding utf8 = new UTF8Encoding(false);
    private static readonly string configFilePath = @"products\dotnet\config";
    private static readonly string patternsXmlFileName = configFilePath + "\\Patterns.xml";
    private static String I3RootFolder = "";

    private static LogWrapper logWrapper = new LogWrapper();
    /// <summary>
    /// The paterns from the config file
    /// </summary>
    private static XmlDocument patternsXmlDoc = null;
    private static Hashtable enumHash = new Hashtable();
    internal static String PatternsXmlFileName { get { return patternsXmlFileName; } }    
    /// <summary>
    /// data storers for the regex of the patterns
    /// </summary>
    internal struct patternData
    {
      // type can be 'method' or 'constructor' 
      internal string type;
      internal string expression; // regular expression for matching
      internal string replace; // if the expression matches the method name will be replaced according to this

      public override string ToString()
      {
        return "type=" + type + ", expression=" + expression + ", replace=" + replace;
      }

      internal patternData(string type, string expression, string replace)
      {
        this.type = type;
        this.expression = expression;
        this.replace = replace;
      }
    }

    internal static XmlDocument PatternsXmlDoc { get { return patternsXmlDoc; } }
    private static readonly Hashtable patternsHash = new Hashtable();
    internal static Hashtable PatternsHash { get { return patternsHash; } }


    /// <summary>
    /// parses and changed the method name according to the definitions in Patterns.xml
    /// If no match is found the original method name is returned
    /// </summary>
    /// <param name="subject">the original method name taken from the type name and method name</param>
    /// <param name="currInvocationType">the type of the method as received</param>
    /// <returns>the new method name</returns>
    public string replacePattern(String subject, MethodTypes currInvocationType)
    {
      try
      {
        // An empty table means no file was loaded or nothing parsed, so names pass through
        // unchanged.
        if (PatternsHash.Count == 0)
        {
          return subject;
        }

        ArrayList patternsPerInvocationTypeArrayList = (ArrayList)PatternsHash[currInvocationType];

        if (patternsPerInvocationTypeArrayList == null)
        {
          //no patterns for this invocation type
          return subject;
        }

        string newMethodName = subject;

        // Patterns run in file order and each one works on the output of the one before, so
        // reordering them can change the final name.
        foreach (patternData pattern in patternsPerInvocationTypeArrayList)
        {
          if (pattern.replace != null && pattern.expression != null)
          {
            // The expression is taken as a .NET regex and the replacement may use group references
            // such as $1.
            newMethodName = Regex.Replace(newMethodName, pattern.expression, pattern.replace);
          }
        }

        return newMethodName;
      }
      catch (System.Exception ex)
      {
        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0,
          "Unable to replace patterns in method names : " + ex.Message);
        return subject;
      }
    }

    /// <summary>
    /// Init and load data from the Patterns.xml file
    /// </summary>
    /// <param name="I3Root"></param>
    /// <param name="newLogWrapper"></param>
    public void ReadPatternsConfig(String I3Root, LogWrapper newLogWrapper)
    {
      try
      {
        Init(I3Root, newLogWrapper);
        Load();
      }
      catch (System.Exception ex)
      {
        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0,
          "ReadPatternsConfig: error while reading: " + I3Root + "\\products\\dotnet\\config\\patterns.xml: "
          + ex.Message);
      }
    }

    /// <summary>
    /// Keys are lower-case enum names, so the type attribute in the file matches without regard to
    /// case.
    /// </summary>
    private static void CreateEnumHash() {
      foreach (MethodTypes s in (MethodTypes[]) Enum.GetValues(typeof(MethodTypes)))
      {
        enumHash[MethodTypeName(s).ToLower()] = s;
      }
    }
    #region Load configuration

    /// <summary>
    /// loads and parses the file which holds the patterns
    /// </summary>
    internal static void Load()
    {
      try
      {
        // A missing file is not an error; the table stays empty and names are not changed.
        if (!File.Exists(I3RootFolder + "\\" + patternsXmlFileName))
        {
          Console.Error.WriteLine("File " + I3RootFolder + "\\" + patternsXmlFileName +
            " does not exists");
          return;
        }

        patternsXmlDoc = new XmlDocument();
        patternsXmlDoc.Load(I3RootFolder + "\\" + patternsXmlFileName);
        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0,
          "Load: Reading " + patternsXmlFileName);

        // The enum table must be filled before parsing, because Parse looks up each type attribute
        // in it.
        CreateEnumHash();
        Parse();
      }
      catch (System.Exception ex)
      {
        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0,
          "Patterns config: Exception while parsing " + patternsXmlFileName +
          ", ex=" + ex.StackTrace);
        // This line is written with a fixed message id, and the placeholder in the text is passed
        // as it stands.
        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 8030002,
          "Indepth/.NET agent %s cannot read patterns.xml, using defaults");
      }
    }

    /// <summary>
    /// Init function
    /// has to be called before calling Load as the parameters loaded here are used in Load.
    /// All other init work talked place in the construtor (ctor) was moved here to ensure more deterministic behavior 
    /// </summary>
    /// <param name="newI3Root"></param>
    /// <param name="newLogWrapper"></param>
    internal static void Init(string newI3Root, LogWrapper newLogWrapper)
    {
      // The lock is taken on the current folder string, which this block then replaces, so two
      // calls may end up holding different locks.
      lock (I3RootFolder)
      {
        I3RootFolder = newI3Root;
        logWrapper = newLogWrapper;
      }
    }

    #endregion Load configuration

    #region Parse

    private static bool StringToMethodTypesEnum(ref MethodTypes enumType, string type) {

      if (!enumHash.Contains(type)) {
        return false;
      }

      enumType = (MethodTypes) enumHash[type];

      return true;
    }

    /// <summary>
    /// Function to parse all pattern definitions.
    /// </summary>
    private static void Parse()
    {
      XmlElement rootElement = patternsXmlDoc.DocumentElement;
      XmlNodeList patternNodeList = rootElement.SelectNodes("child::patterns");

      if (patternNodeList != null) 
      {
        foreach (XmlNode currentPattern in patternNodeList)
        {
          // Pattern groups with no type attribute are skipped entirely.
          if (currentPattern.Attributes["type"] != null)
          {
            XmlNodeList patternsPerTypeNodeList = currentPattern.SelectNodes("child::pattern");
            // for all patterns starting from type
            if (patternsPerTypeNodeList != null)
            {
              //go over all paterns for a pattern element
              ArrayList currArrayList = new ArrayList();
              foreach (XmlNode currInnerPattern in patternsPerTypeNodeList)
              {
                //insert a dedicated sturct to the current arraylist of patterns
                patternData currPatternData;
                // Missing expression or replace-with children leave empty strings rather than
                // null, so the null check in replacePattern does not filter them out.
                currPatternData.replace = "";
                currPatternData.expression = "";
                currPatternData.type = "";
                currPatternData.type = Convert.ToString(currentPattern.Attributes["type"].Value).Trim();
                XmlNode currPatternChild = currInnerPattern.SelectSingleNode("child::replace-with");
                if (currPatternChild != null)
                {
                  currPatternData.replace = Convert.ToString(currPatternChild.InnerText);
                }
                currPatternChild = currInnerPattern.SelectSingleNode("child::expression");
                if (currPatternChild != null)
                {
                  currPatternData.expression = Convert.ToString(currPatternChild.InnerText);
                }
                currArrayList.Add(currPatternData);
              }

              string methodType = currentPattern.Attributes["type"].InnerText;
              MethodTypes enumType = 0;

              // Only the first group for each method type is kept; an unknown type or a second
              // group for the same type is reported and left out.
              if (!StringToMethodTypesEnum(ref enumType, methodType.ToLower())) {
                System.Console.Error.WriteLine("Failed to convert type:  " + methodType + " to types Enumerator");
              }
                  // check duplicates
              else  if (patternsHash.ContainsKey(enumType))
              {
                Console.Error.WriteLine("Duplicate entry " + methodType + " found in " + I3RootFolder +
                  "\\Patterns.xml, ignoring this line");
              }
              else // there are no duplicates
              {
                // The table is static and never cleared, so a second load only adds types that are
                // not already present.
                patternsHash.Add(enumType, currArrayList);
              }//else-if - there are no dulplicates           
            }//if no patterns  
          }//no type attribute          
        }//foreach pattenrs node
      }//if there are pattenrs nodes
    }
    #endregion Parse
  } //class end
} //namespace end

/*
 * Reads a counter definition XML file and writes a second XML file of ddl-definition elements: one
 * DELETE statement, then one INSERT statement per counter under the input root's dynamic-counters
 * and server-counters sections. Main checks the arguments and files, writes the header and DELETE,
 * and loads the input. It passes each section's child elements to IterateOverCounters, which
 * shares one writer, then writes the footer.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
/*********************************************************************
 * This code generated counter xml files from the .Net provided xml
 */
namespace Alvovio.APM.I4dotNet.Counters {
  public sealed class Counters {
    static string ddmlTableHeader = "<tables-definition product=\"DN\">";
    static string ddmlTableDelete = "<ddl-definition statement=\"DELETE PW_DNCE_COUNTER_EXPLAIN\"/>";
    static string ddmlTableFooter = "</tables-definition>";
    /// <summary>
    /// IterateOverCounters replaces each #...# token with the matching attribute value after
    /// EscapeSqlLiteral has quoted it.
    /// </summary>
    static string ddmlInsertTemplate = "INSERT INTO PW_DNCE_COUNTER_EXPLAIN values ('#COUNTER_NAME#' , '#COUNTER_CATEGORY#' , '#COUNTER_EXPLAIN#')";
    
    
    /// <summary>
    /// Every node needs category, name and explain-text attributes, or the indexer returns null and
    /// reading its Value throws. The last-seen pair resets on each call, so the same counter in
    /// both sections is written twice.
    /// </summary>
    static void IterateOverCounters(XmlNodeList xnl, XmlTextWriter xw) {
      string lastCategory = "";
      string lastCounterName = "";

      foreach (XmlNode xn in xnl) {
        string ctrCategory = xn.Attributes["category"].Value;
        string ctrName = xn.Attributes["name"].Value;
        string ctrExplain = xn.Attributes["explain-text"].Value;
        
        
        // Only a counter that repeats the node directly before it is skipped; repeats with another
        // counter between them are still written.
        if (ctrCategory.Equals(lastCategory) && ctrName.Equals(lastCounterName)) {
          continue;
        }

        // A blank line comes first unless the category changed and the name stayed the same; on
        // the first node lastCounterName is empty, so any non-empty name gets one.
        if (ctrCategory.Equals(lastCategory) || !ctrName.Equals(lastCounterName)) {
          xw.WriteWhitespace("\r\n");
        }
        
        string ddlInsert = ddmlInsertTemplate.Replace("#COUNTER_NAME#", EscapeSqlLiteral(ctrName)).Replace("#COUNTER_CATEGORY#", EscapeSqlLiteral(ctrCategory)).Replace("#COUNTER_EXPLAIN#", EscapeSqlLiteral(ctrExplain));
        
        xw.WriteWhitespace("\t");
        xw.WriteStartElement("ddl-definition");
        xw.WriteAttributeString("statement", ddlInsert);
        xw.WriteEndElement();  
        xw.WriteWhitespace("\r\n");
        
        lastCategory = ctrCategory;
        lastCounterName = ctrName;
      }
      
    }

    /// <summary>
    /// Doubling single quotes keeps the value inside its SQL literal, e.g. it's becomes it''s.
    /// </summary>
    static string EscapeSqlLiteral(string value) {
      if (value == null) {
        return value;
      }
      return value.Replace("'", "''");
    }
    
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static int Main(string[] args) {
      
      // Every failure path returns -1; success returns 0.
      if (args.Length != 2) {
        Console.Error.WriteLine("Usage: melratec.exe <PerfCollector.xml> <ps_dn_db_perf_counters.xml>");
        return (-1);
      }
      
      String inputFile = args[0];
      String outputFile = args[1];
      
      // We proceed only if the input file exists
      if (!File.Exists(inputFile)) {
        Console.Error.WriteLine("File " + inputFile + " does not exists!");
        return -1;
      }
      
      // File exists, but cannot be overwritten
      if (File.Exists(outputFile)) {
        FileAttributes fa = File.GetAttributes(outputFile);
        if ((fa & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
          Console.Error.WriteLine("File " + outputFile + " cannot be written!");
          return -1;
        }
      }
      
      // With Formatting.None, only the explicit WriteWhitespace calls lay out the file. Attribute
      // values are XML-escaped, but WriteRaw text is not.
      XmlTextWriter xw =  new XmlTextWriter(outputFile, new UTF8Encoding());
      xw.Formatting = Formatting.None;

      xw.WriteRaw(ddmlTableHeader);
      xw.WriteWhitespace("\r\n");
      xw.WriteWhitespace("\r\n");

      // Delete all the previous counters
      xw.WriteWhitespace("\t");
      xw.WriteRaw(ddmlTableDelete);
      xw.WriteWhitespace("\r\n");

      XmlTextReader xr = new XmlTextReader(inputFile);
      // Null resolvers keep external DTDs and entities from being fetched while loading.
      xr.XmlResolver = null;
      
      XmlDocument xd = new XmlDocument();
      xd.XmlResolver = null;
      xd.Load(xr);
      
      XmlElement xe = xd.DocumentElement;

      // If a section is absent, SelectSingleNode returns null and the next line throws; child::*
      // picks element children only.
      XmlNode xnDynCtrs = xe.SelectSingleNode("dynamic-counters");
      XmlNodeList xnlDynCtrs = xnDynCtrs.SelectNodes("child::*");
      
      IterateOverCounters(xnlDynCtrs, xw);
      
      XmlNode xnServerCtrs = xe.SelectSingleNode("server-counters");
      XmlNodeList xnlServerCtrs = xnServerCtrs.SelectNodes("child::*");
      
      IterateOverCounters(xnlServerCtrs, xw);
      
      xw.WriteWhitespace("\r\n");
      xw.WriteRaw(ddmlTableFooter);    
      
      // Closing the writer flushes the footer into the output file.
      xw.Close();
      xr.Close();
      return 0;
    }
  }
}

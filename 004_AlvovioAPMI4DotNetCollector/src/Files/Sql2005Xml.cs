// Source File Name: Sql2005Xml.cs

using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Xml;
using Alvovio.APM.I4DotNet.Collector.Utils;

//============================================================================
// Class Sql2005Xml provide methods for read, save, create sql2005.xml for .Net MGW
//-----------------------------------------------
namespace Alvovio.APM.I4DotNet.Collector.Files
{
        /// <summary>
        /// Keeps one sql2005.xml document per process in static fields, so every caller shares the
        /// same state. InstanceName must be set first, and Load or Create must succeed before Save,
        /// because Save edits the nodes that Load cached. Each int method returns SUCCESS (0) or
        /// FAIL (-1) and reports problems on standard error instead of throwing.
        /// </summary>
        internal sealed class Sql2005Xml
	{
                internal const int SUCCESS = 0;
                const int FAIL = -1;

                /// <summary>
                /// Passing false leaves out the byte order mark, so Save writes plain UTF-8 with no
                /// BOM at the start of the file.
                /// </summary>
                static readonly UTF8Encoding utf8 = new UTF8Encoding(false);

                // Starts at ".\" so that MONO_IOMAP maps the relative paths for File.Exists on Mono/Linux too.
                static readonly string configFilePath                   ="." + "\\" + "products"+ "\\" + "dotnet" + "\\" + "config";
                /// <summary>
                /// The template and the schema are shared by all instances, while the working file
                /// lives per instance under config, as config\&lt;InstanceName&gt;\sql2005.xml.
                /// </summary>
                static readonly string utilsTemplatesFilePath           ="." + "\\" + "products"+ "\\" + "dotnet" + "\\" + "utils" + "\\" + "templates";
                static readonly string sql2005FileName                  ="sql2005.xml";
                static readonly string sql2005TemplateFileName          = utilsTemplatesFilePath + "\\" + "sql2005.template.xml";
                static readonly string sql2005SchemaFileName            = configFilePath + "\\" + "sql2005.xsd";

                /// <summary>
                /// Readonly only fixes the list object. Load refills it and Save writes it out, so
                /// callers edit the list returned by DbNamesArrayList between those two calls.
                /// </summary>
                static readonly ArrayList dbNamesArrayList                          =new ArrayList();
                static XmlDocument  sql2005XmlDoc                                   =null;
                static string sqlInstanceName                                       ="";
                static XmlElement sql2005XmlRootElement                             =null;
                /// <summary>
                /// dbNamesNode and dbNamesNodeList point into sql2005XmlDoc. Save removes the
                /// cached children and appends new ones, so both must come from the document
                /// currently loaded.
                /// </summary>
                static XmlNode dbNamesNode                                          =null;
                static XmlNodeList dbNamesNodeList                                  =null;
                static string instanceName                                          = "";

                internal static string ConfigFilePath            { get { return configFilePath; } }
                internal static string UtilsTemplateFilePath     { get { return utilsTemplatesFilePath; } }
                internal static string Sql2005FileName           { get { return sql2005FileName; } }
                internal static string Sql2005TemplateFileName   { get { return sql2005TemplateFileName; } }
                internal static string Sql2005SchemaFileName     { get { return sql2005SchemaFileName; } }
                internal static ArrayList DbNamesArrayList       { get { return dbNamesArrayList; } }
                internal static XmlDocument Sql2005XmlDoc        { get { return sql2005XmlDoc; } }
                /// <summary>
                /// Load overwrites this from the file's sql-instance-name element, and Save writes
                /// it back there; Save and Create refuse an empty value.
                /// </summary>
                internal static string SqlInstanceName           { get { return sqlInstanceName; } set { sqlInstanceName = value; } }
                /// <summary>
                /// Empty means no instance is chosen. Every file method checks it first, because it
                /// is the folder name under config that holds this instance's file.
                /// </summary>
                internal static string InstanceName              { get { return instanceName; } set { instanceName = value; } }


                internal Sql2005Xml()
		{
		}


                //-----------------------------------------------
                internal static int Load()
                {
                        try
                        {
                                if (instanceName.Equals(""))
                                {
                                        Console.Error.WriteLine(".NET Instance not define");
                                        return FAIL;
                                }

                                if (File.Exists(configFilePath + "\\" + instanceName + "\\" + sql2005FileName) == false)
                                {
                                        Console.Error.WriteLine("File "+Sql2005FileName+ " does not exists");
                                        return FAIL;
                                }

                                sql2005XmlDoc = new XmlDocument();
                                // Whitespace is kept so that the text between elements survives a
                                // Load and Save round trip.
                                sql2005XmlDoc.PreserveWhitespace= true;
                                // A null resolver stops the parser from fetching any external DTD
                                // or entity that the file names.
                                sql2005XmlDoc.XmlResolver = null;
                                sql2005XmlDoc.Load(configFilePath + "\\" + instanceName + "\\" + sql2005FileName);
                                sql2005XmlRootElement = sql2005XmlDoc.DocumentElement;
                                // A missing sql-instance-name or db-names element makes
                                // SelectSingleNode return null, and the following property access
                                // throws. The catch turns that into FAIL, and the fields filled so
                                // far are left as they are.
                                sqlInstanceName = sql2005XmlRootElement.SelectSingleNode("sql-instance-name").InnerText;
                                dbNamesNode = sql2005XmlRootElement.SelectSingleNode("child::db-names");
                                // Every child element of db-names is taken, whatever its name, in
                                // document order; e.g.
                                // <db-names><db-name>A</db-name><db-name>B</db-name></db-names>
                                // gives the list A, B.
                                dbNamesNodeList = dbNamesNode.SelectNodes("child::*");

                                // Cleared first so that a second Load replaces the names instead
                                // of appending them to the previous ones.
                                dbNamesArrayList.Clear();
                                foreach(XmlNode node in dbNamesNodeList)
                                {
                                        dbNamesArrayList.Add(node.InnerText);
                                }
                        }
                        catch(Exception ex)
                        {
                                Console.Error.WriteLine("error while reading " + configFilePath + "\\" + instanceName + "\\" + sql2005FileName + " : " + ex.ToString());
                                return FAIL;
                        }

                        return SUCCESS;
                }


                //-----------------------------------------------
                internal static int Save()
                {
                        try
                        {
                                if (instanceName.Equals(""))
                                {
                                        Console.Error.WriteLine(".NET Instance not defined");
                                        return FAIL;
                                }

                                if (sqlInstanceName.Equals(""))
                                {
                                        Console.Error.WriteLine("SQL Instance name not defined");
                                        return FAIL;
                                }

                                // The file must already exist: GetAttributes throws otherwise, and
                                // the catch returns FAIL without writing anything.
                                FileAttributes fileAttributes = File.GetAttributes(configFilePath + "\\" + instanceName + "\\" + sql2005FileName);

                                if ((fileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                                {
                                        // XOR clears the ReadOnly bit only because the test above
                                        // proved it is set. The other attributes are written back
                                        // unchanged, so the writer below can open the file.
                                        fileAttributes ^= FileAttributes.ReadOnly;
                                        File.SetAttributes(configFilePath + "\\" + instanceName + "\\" + sql2005FileName, fileAttributes);
                                }

                                // Needs a prior successful Load or Create; before that the root is
                                // null, this line throws, and the call ends in FAIL.
                                sql2005XmlRootElement.SelectSingleNode("sql-instance-name").InnerText = sqlInstanceName;

                                foreach(XmlNode node in dbNamesNodeList)
                                {
                                        // Removes the elements cached by Load or by the previous
                                        // Save, so the list below fully replaces the stored names
                                        // rather than adding to them.
                                        dbNamesNode.RemoveChild(node);
                                }

                                // Writes one db-name element per list entry, in list order.
                                // Duplicates are written twice, and an empty list leaves db-names
                                // with no children.
                                foreach (string dbName in dbNamesArrayList )
                                {
                                        XmlElement dbNameElem = sql2005XmlDoc.CreateElement("db-name");
                                        dbNameElem.InnerText = dbName;
                                        dbNamesNode.AppendChild(dbNameElem);
                                }

                                // Caches the children just written so a later Save removes them;
                                // Count reads the whole list now, as the loop in Load does.
                                dbNamesNodeList = dbNamesNode.SelectNodes("child::*");
                                int dbNamesCount = dbNamesNodeList.Count;

                                // Overwrites the per-instance file in UTF-8 without a BOM, with
                                // indented output.
                                XmlTextWriter textWriter = new XmlTextWriter(configFilePath + "\\" + instanceName + "\\" + sql2005FileName, utf8);
                                textWriter.Formatting = Formatting.Indented;
                                sql2005XmlDoc.CreateXmlDeclaration("1.0", null, null);
                                sql2005XmlDoc.Save(textWriter);
                                textWriter.Close();
                        }
                        catch(Exception ex)
                        {
                                Console.Error.WriteLine("error while saving " + configFilePath + "\\" + instanceName + "\\" + sql2005FileName + " : " + ex.ToString());
                                return FAIL;
                        }
                        return SUCCESS;
                }


                //----------------------------------------------
                internal static int Create()
                {
                        int retCode=0;

                        try
                        {
                                if (instanceName.Equals(""))
                                {
                                        Console.Error.WriteLine(".NET Instance not define");
                                        return FAIL;
                                }

                                if (sqlInstanceName.Equals(""))
                                {
                                        Console.Error.WriteLine("SQL Instance name not define");
                                        return FAIL;
                                }

                                // This File.Copy does not overwrite, so Create ends in FAIL when
                                // the instance already has a sql2005.xml.
                                File.Copy(sql2005TemplateFileName,  configFilePath + "\\" + instanceName + "\\" + sql2005FileName);
                                // Load then replaces SqlInstanceName and the db-name list with the
                                // template's contents, and its result becomes Create's result.
                                retCode = Load();
                        }
                        catch(Exception ex)
                        {
                                Console.Error.WriteLine("error while saving " + configFilePath + "\\" + instanceName + "\\" + sql2005FileName + " : " + ex.ToString());
                                return FAIL;
                        }

                        return retCode;
                }

                //------------------------------------------------
                internal static bool Exists()
                {
                        bool retValue=false;

                        try
                        {
                                if (instanceName.Equals(""))
                                {
                                        Console.Error.WriteLine(".NET Instance not define");
                                        return false;
                                }

                                // Returns false, not an error, when the instance is unset or the
                                // check throws; File.Exists itself returns false for a missing
                                // file.
                                retValue = File.Exists(configFilePath+"\\"+instanceName+"\\"+sql2005FileName);
                        }
                        catch(Exception ex)
                        {
                                Console.Error.WriteLine("error while saving "+ configFilePath+"\\"+instanceName+"\\"+sql2005FileName +" : "+ex.ToString());
                                return false;
                        }

                        return retValue;
                }
                //-----------------------------------------------
                internal static int Validate(ref string errorMsg)
                {
                        if(instanceName.Equals(""))
                        {
                                Console.Error.WriteLine(".NET Instance not define");
                                return FAIL;
                        }

                        // Returns FAIL (-1) only for an unset instance, leaving errorMsg
                        // untouched. Otherwise it passes through CollectorLib.Validate's code of 0
                        // to 3, checked against the shared sql2005.xsd schema.
                        return CollectorLib.Validate(configFilePath + "\\" + instanceName + "\\" + sql2005FileName,sql2005SchemaFileName,ref errorMsg);
                }
	}//Sql2005Xml
}//Files

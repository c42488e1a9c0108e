using System;
using System.IO;
using System.Text;
using System.Collections;

using Alvovio.APM.I4DotNet.Collector.Utils;
using Alvovio.APM.I4DotNet.Collector.Files;

namespace Alvovio.APM.I4DotNet.Collector.Install
{
  /// <summary>
  /// C# Console program for installing/updating collector.
  /// This program should be called after all the files have been copied to the target directory.
  /// It'll add or edit the instance, make the instrumentation.xml up to date and return 0.
  /// This program does:
  /// - Adding and editing instance in instances.xml
  /// - Editing instrumentation.xml file to map to the new instance created.
  /// - Adding and editing SQL 2005 configuration file for SQL Server type instances.
  /// It does not:
  /// - Copying is the installers responsibility.
  /// - Set the dlls as assemblies and put them in GAC.
  /// - Change COR_ENABLE_PROFILING mode in environment variables.
  /// - Configure IIS web for web instances.
  /// </summary>
  public sealed class PostInstall
  {
    private const string PARAM_HOME_DIR = "home-dir";
    private const string PARAM_INSTANCE_ID = "instance-id";
    private const string PARAM_INSTANCE_NAME = "instance-name";
    private const string PARAM_PROCESS_NAME = "process-name";
    private const string PARAM_TYPE = "type";
    private const string PARAM_APPLICATION_POOL_NAME = "application-pool-name";
    private const string PARAM_AGENTS_AMOUNT = "agents-amount";
    private const string PARAM_INSTALL_MODE = "install-mode";

    private const string PARAM_SQL_SERVER_INSTANCE_NAME = "sql-server-instance-name";
    private const string PARAM_USERID = "userid";
    private const string PARAM_PASSWORD = "password";
    private const string PARAM_DB_NAMES = "db-names";

    //installMode
    private const string INSTALL_MODE = "INSTALL";
    private const string EDIT_MODE = "EDIT";

    private const string DBNAMES_SLASH = "dbnames\\";

    private const int SUCCESS = 0;
    private const int FAIL = -1;

    /// <summary>LogWrapper Initialization</summary>
    private static LogWrapper logWrapper = new LogWrapper("dotnet.collector.install.trc", "dotnet.collector.install.trc");

    /// <summary>Our Home Directory</summary>
    private static string homeDir = "";

    /// <summary>the instance parameters</summary>
    private static string instanceId = "";
    private static string instanceName = "";
    private static string processName = "";
    private static string instanceType = "";
    private static string applicationPoolName = "";
    private static string parameterPattern = "";
    private static string agentsAmount = "";
    private static string installMode = "";

    /// <summary>Sql server 2005 connection properties</summary>
    private static string sqlServer2005InstanceName = "";
    private static string sqlServer2005UserId = "";
    private static string sqlServer2005Password = "";
    private static string sqlServer2005DbNames = "";

    /// <summary>gets array-list of database names from commma-separated-list</summary>
    /// <param name="dbnamesCommaList">The comma-separted-list of database names</param>
    /// <returns>ArrayList of the database names</returns>
    private static ArrayList GetDbNames(string dbnamesCommaList)
    {
      ArrayList dbNamesArrayList = new ArrayList();
        
        // dbnamesCommaList could be in the format 
        // Sybase installer: <Win Domain>/<Win Username>:dbnames\<dbname1>,dbnames\<dbname2>
        // SQL Server installer: Computer1:dbnames\dbnames\<dbname1>,Computer1:dbnames\dbnames\<dbname2>
        // Note that <Win Domain>/<Win Username> or Computer1 are not returned to PostInstall in Config file mode.
        // Don't look for string "Computer1" because this string should have been *replaced* by the computer name.

        StringBuilder sb = new StringBuilder();
      // An empty input yields one empty entry, which has no "dbnames\", so the list comes back empty.
      foreach (String dbStr in dbnamesCommaList.Split(','))
      {
        // Only entries where "dbnames\" appears are kept, with or without a prefix, e.g.
        // "DOM/user:dbnames\sales" and "dbnames\sales" both yield "sales".
        if (dbStr.LastIndexOf(DBNAMES_SLASH) >= 0)
        {
          // Text after the last "dbnames\" is taken, e.g. index 9 plus length 8 gives 17 for
          // "DOM/user:dbnames\sales", and "Computer1:dbnames\dbnames\db1" yields "db1".
          int index = dbStr.LastIndexOf(DBNAMES_SLASH) + DBNAMES_SLASH.Length;
            String dbName = dbStr.Substring(index);
          dbNamesArrayList.Add(dbName);
            sb.Append(dbName);
            sb.Append(",");
        }
      }
        // The logged list always ends with a trailing comma when any name was found.
        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "database names=" + sb);
      return dbNamesArrayList;
    }

    /// <summary>
    /// Delete an instance from instances.xml and instrumentation.xml.
    /// </summary>
    /// <returns>0-SUCCESS, -1-FAIL</returns>
    private static int delInstance()
    {
      try
      {
        // instances.xml is changed first; if that fails, instrumentation.xml is not touched.
        InstancesXml.Load();
        InstancesXml.DeleteInstance(instanceName);
        InstancesXml.Save();
      }
      catch (Exception e)
      {
        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Error deleting instance from Instances.xml from PostInstall : " + e.ToString());
        Console.Out.WriteLine("+FAIL");
        Console.Out.WriteLine("+24095:Unable to delete instance from Instances.xml in PostInstall.");
        return FAIL;
      }

      //If we reached here, we updated instances.xml OK.
      
      try
      {
        InstrumentationXml.Load();
        // The backup is taken from the freshly loaded file before any change, so it holds the
        // state prior to this run.
        InstrumentationXml.Backup();
        InstrumentationXml.DeleteInstance(instanceName);
        InstrumentationXml.Save();
      }
      catch (Exception e)
      {
        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Error deleting instance from Instrumentation.xml from PostInstall : " + e.ToString());
        Console.Out.WriteLine("+FAIL");
        Console.Out.WriteLine("+24097:Unable to delete instance from Instrumentation.xml in PostInstall.");
        return FAIL;
      }
      return SUCCESS;
    }

    /// <summary>
    /// Updates Sql2005.xml file, if not exists, create from template.
    /// </summary>
    /// <returns>0-SUCCESS, -1-FAIL</returns>
    private static int UpdateSql2005Xml()
    {
      int result = 0;
      try
      {
        Sql2005Xml.InstanceName = instanceName;
        result = Sql2005Xml.Load();
        // A load result other than SUCCESS is reported as a failure and returned unchanged.
        if (result == Sql2005Xml.SUCCESS)
        {
          Sql2005Xml.SqlInstanceName = sqlServer2005InstanceName;
          // The list is cleared first so the database names always replace, rather than extend,
          // the stored ones.
          Sql2005Xml.DbNamesArrayList.Clear();
          Sql2005Xml.DbNamesArrayList.AddRange(GetDbNames(sqlServer2005DbNames));
          result = Sql2005Xml.Save();
          if (result != Sql2005Xml.SUCCESS)
          {
            logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Error updating SQL 2005 configuration file " + Sql2005Xml.Sql2005FileName + " for instance " + instanceName);
            Console.Out.WriteLine("+FAIL");
            Console.Out.WriteLine("+24098:Error updating/reading SQL 2005 configuration file %FILE% for instance %INSTANCE%.");
            Console.Out.WriteLine("+PARAM FILE={0}", Sql2005Xml.Sql2005FileName);
            Console.Out.WriteLine("+PARAM INSTANCE={0}", instanceName);
          }
        }
        else
        {
          logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Cannot read SQL 2005 configuration file " + Sql2005Xml.Sql2005FileName + " for instance " + instanceName);
          Console.Out.WriteLine("+FAIL");
          Console.Out.WriteLine("+24098:Error updating/reading SQL 2005 configuration file %FILE% for instance %INSTANCE%.");
          Console.Out.WriteLine("+PARAM FILE={0}", Sql2005Xml.Sql2005FileName);
          Console.Out.WriteLine("+PARAM INSTANCE={0}", instanceName);
        }
      }
      catch (Exception e)
      {
        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Error updating SQL 2005 configuration file " + Sql2005Xml.Sql2005FileName + " for instance " + instanceName + ", ex=" + e.ToString());
        Console.Out.WriteLine("+FAIL");
        Console.Out.WriteLine("+24098:Error updating/reading SQL 2005 configuration file %FILE% for instance %INSTANCE%.");
        Console.Out.WriteLine("+PARAM FILE={0}", Sql2005Xml.Sql2005FileName);
        Console.Out.WriteLine("+PARAM INSTANCE={0}", instanceName);
        result = FAIL;
      }
      return result;
    }

    /// <summary>
    /// Add the instance to the configuration files.
    /// </summary>
    /// <param name="processName">The full process name without the path.</param>
    /// <returns>0-SUCCESS, -1-FAIL</returns>
    private static int addInstance(string processName, string path)
    {
      // Remains SUCCESS unless the SQL Server update below returns otherwise.
      int result = SUCCESS;
      try
      {
        InstancesXml.Load();
        if (parameterPattern.Length > 0)
        {
          // The overload with a pattern is used only for web instances that were given an
          // application pool name.
          InstancesXml.AddInstance(instanceName, instanceId, processName, path, instanceType, parameterPattern, true);
        }
        else
        {
          InstancesXml.AddInstance(instanceName, instanceId, processName, path, instanceType, true);
        }
        InstancesXml.Save();
      }
      catch (Exception e)
      {
        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Error adding instance to Instances.xml from PostInstall : " + e.ToString());
        Console.Out.WriteLine("+FAIL");
        Console.Out.WriteLine("+24040:Unable to add instance to Instances.xml.");
        return FAIL;
      }

      //If we reached here, we updated instances.xml OK.
      
      try
      {
        InstrumentationXml.Load();
        // Backup must follow Load, since it writes the document just loaded.
        InstrumentationXml.Backup();
        InstrumentationXml.AddInstance(instanceName, processName, instanceType);
        InstrumentationXml.Save();
      }
      catch (Exception e)
      {
        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Error adding instance to Instrumentation.xml from PostInstall : " + e.ToString());
        Console.Out.WriteLine("+FAIL");
        Console.Out.WriteLine("+24050:Unable to add instance to Instrumentation.xml.");
        return FAIL;
      }

      // SQL Server settings are updated only after both XML files were written.
      if (instanceType.Equals(InstancesXml.TYPE_SQL_SERVER))
      {
        result = UpdateSql2005Xml();
      }
      return result;
    }

    /// <summary>Main function, call this function to create/update the instance.</summary>
    /// <param name="args"></param>
    /// <returns>0-SUCCESS, 1-FAIL</returns>
    [STAThread]
    public static int Main(String[] args)
    {
      CollectorLib.Init(logWrapper);
      logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "PostInstall Started");

      // Return value initialized to SUCCESS.
      int result = SUCCESS;
      try
      {
        CollectorLib.ReadAllInput();

        //Reading all the parameters send by IntroscopeSetup exe

        homeDir = CollectorLib.GetInput(PARAM_HOME_DIR);
        instanceId = CollectorLib.GetInput(PARAM_INSTANCE_ID);
        instanceName = CollectorLib.GetInput(PARAM_INSTANCE_NAME);
        processName = CollectorLib.GetInput(PARAM_PROCESS_NAME);
        instanceType = CollectorLib.GetInput(PARAM_TYPE);
        // "regular" is treated as the general type, so both names take the general branches below.
        if (instanceType.Equals("regular"))
        { //support installing xml files from older versions
          instanceType = InstancesXml.TYPE_GENERAL;
        }
        agentsAmount = CollectorLib.GetInput(PARAM_AGENTS_AMOUNT);
        installMode = CollectorLib.GetInput(PARAM_INSTALL_MODE);

        //SQL Server 2005 parameters, can be empty if installed other types of instances.
        if (instanceType.Equals(InstancesXml.TYPE_SQL_SERVER))
        {
          sqlServer2005InstanceName = CollectorLib.GetInput(PARAM_SQL_SERVER_INSTANCE_NAME);
          sqlServer2005UserId = CollectorLib.GetInput(PARAM_USERID);
          sqlServer2005Password = CollectorLib.GetInput(PARAM_PASSWORD);
          sqlServer2005DbNames = CollectorLib.GetInput(PARAM_DB_NAMES);
        }

        //ApplicationPoolName parameters, can be empty if not installed Web instance
        if (instanceType.Equals(InstancesXml.TYPE_WEB))
        {
          // Trimmed so a blank pool name leaves parameterPattern empty and addInstance uses the
          // overload without a pattern.
          applicationPoolName = CollectorLib.GetInput(PARAM_APPLICATION_POOL_NAME).Trim();
          if (applicationPoolName.Length > 0)
          {
            // Wraps the pool name in wildcards once: "Pool" becomes "*Pool*", "*Pool" becomes
            // "*Pool*" and "*Pool*" is unchanged.
            if (!applicationPoolName.StartsWith("*"))
            {
              parameterPattern = "*";
            }
            parameterPattern += applicationPoolName;
                if (!applicationPoolName.EndsWith("*"))
                {
                    parameterPattern += "*";
                }
          }
        }

        // PostInstall may receive the processName in "C:\\Windows\\System32\\inetsrv\\w3wp.exe" form instead of just
        // "w3wp.exe" so be defensive and strip off the leading path.
        string path = "";
        string newProcessName = "";
        // Splits a full path such as C:\Windows\System32\inetsrv\w3wp.exe into its directory and
        // "w3wp.exe".
        CollectorLib.SeparatePath(processName, ref newProcessName, ref path);

        // Comparison uses en-US casing so "install" and "Install" match regardless of the machine
        // culture.
        if (installMode.ToUpper(new System.Globalization.CultureInfo("en-US", false)).Equals(INSTALL_MODE))
        {
          result = addInstance(newProcessName, path);
          if (result == SUCCESS)
          {
            // The installer reads the "+OK" and "+FAIL" lines from standard output, alongside the
            // exit code.
            Console.Out.WriteLine("+OK");
          }
          else
          {
            // Failures leave Main with 1 rather than FAIL (-1), so the exit code is 0 or 1.
            result = 1;
          }
        }
        else if (installMode.ToUpper(new System.Globalization.CultureInfo("en-US", false)).Equals(EDIT_MODE))
        {
          InstancesXml.Load();
          Hashtable processesHash = InstancesXml.ProcessesHash;
          // That's only because all the parameters are sent even if they are not changed by the user.
          // In fact that we can't change process name in edit mode.
          if (processesHash.ContainsKey(processName) == false)
          {
            // The add runs even if the delete failed; success is reported only when both succeed.
            int delResult = delInstance();
            result = addInstance(newProcessName, path);
            if (result == SUCCESS && delResult == SUCCESS)
            {
              Console.Out.WriteLine("+OK");
            }
            else
            {
              result = 1;
            }
          }
          else
          {

            if (instanceType.Equals(InstancesXml.TYPE_SQL_SERVER))
            {
              result = UpdateSql2005Xml();
              if (result == SUCCESS)
              {
                logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Updated Sql2005 configuration file");
                Console.Out.WriteLine("+OK");
              }
              else
              {
                result = 1;
              }
            }
            else
            {
              //Else, exe name has not been changed. No need to rewrite instances.xml and instrumentation.xml.
              logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "Not doing anything because exe name not changed");
              Console.Out.WriteLine("+OK");
            }
          }
        }
      }
      catch (Exception e)
      {
        // Log error and return error message to caller
        logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.ERROR, "Error in PostInstall : " + e.ToString());
        Console.Out.WriteLine("+FAIL");
        Console.Out.WriteLine("+24030:Error in Post Install - %REASON%.");
        Console.Out.WriteLine("+PARAM REASON=Exception={0}", e.ToString());
        // Any exception not handled in the helpers ends here with code 1 and the exception text as
        // the REASON parameter.
        result = 1;
      }
      logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, "PostInstall Ended");
      return result;
    }
  }
}

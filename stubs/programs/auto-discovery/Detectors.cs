// Stand-in for the auto-discovery detector package Win.exe (products\auto-discovery\installer\commands\<Sql|Oracle>)
// that the installer (036) copies to a Windows target and runs there. Run with no arguments, it unpacks the detectors
// into its folder: the batch files sq_instances, sq_details, sq_login, sq_version, or_instances, or_details,
// or_details_verify, or_details_verify_sysdba (each one line handing its arguments back to Win.exe) and psin_getos.exe. Run as a detector, it answers in the format its caller parses:
//   Win.exe sq_instances                       one SQL Server instance name a line
//   Win.exe sq_details <instance> <user> <pw>  DATABASE;<name>;<case-sensitive>;$$$$ ... COLLATION;<c>;$$$$
//                                              DATA PATH;<folder>;$$$$ [NOT ENTERPRISE;<edition>;$$$$], or ERROR;<why>;$$$$
//   Win.exe sq_login <instance> <user> <pw> <database>   true;$$$$, or ERROR;<why>;$$$$
//   Win.exe sq_version <instance> <user> <pw> <database>  <version>;$$$$ (as @@VERSION gives it), or ERROR;<why>;$$$$
//   Win.exe or_instances                       <sid>,<home folder> a line
//   Win.exe or_details_verify_sysdba <home> <sid> <user> <pw> <server> <port> [AS SYSDBA|AS SYSOPER]
//                                              logs on; prints the user when it holds SYSDBA or SYSOPER, or the ORA- error
//   Win.exe or_details_verify <same>           DBA when the user holds the DBA role, else "no rows selected"
//   Win.exe or_details <same>                  USER;<name>;<default tablespace>;<temporary tablespace>^^^ a user,
//                                              TABLESPACE;<name>;TEMPORARY;<file>^^^ a temporary tablespace,
//                                              FOLDER;<folder>;<tablespace>;<file>^^^ a data file of the others
//   psin_getos.exe                             the target's operating system
// SQL Server and Oracle don't run here: the databases of the target are those described in apm-databases.xml in the
// home folder of the user the detector runs as, e.g.
//   <databases>
//     <sql-server instance="MSSQLSERVER" user="sa" password="..." edition="Enterprise Edition" collation="..." data-path="..."
//                 version="Microsoft SQL Server 2008 R2 (RTM) - 10.50.1600.1 (X64) ...">
//       <database name="master" case-sensitive="false"/>
//     </sql-server>
//     <oracle sid="ORCL" home="C:\oracle\product\db_1">
//       <user name="SYSTEM" password="..." privileges="DBA SYSDBA" default-tablespace="SYSTEM" temp-tablespace="TEMP"/>
//       <tablespace name="TEMP" contents="TEMPORARY" file="C:\oracle\oradata\ORCL\temp01.dbf"/>
//     </oracle>
//   </databases>
// A missing file means no databases are installed. A login is accepted only with the user and password given there;
// SYS logs on only AS SYSDBA or AS SYSOPER, and AS <role> only where the user holds that role.
// The GUI server stand-in (stubs/GuiServer/ApptierMore.cs, Found) reads the file of a monitored server for what the
// server detects there: an Oracle instance's sid, home, users and also port="1521" version="11g" connect-as="SYSDBA",
// and an entry per instance of the other technologies, each attribute a field of its apptier wizard, the entry's name
// before it left out (db2 port: db2-port), e.g.
//     <db2 instance="db2inst1" database="SAMPLE" port="50000" partition="0" user="db2inst1" tablespace="USERSPACE1"/>
//     <tuxedo domain="simpapp" directory="/opt/tuxedo" config-file="/opt/apps/simpapp/ubbconfig" version="12.1"/>
//     <mq queue-manager-name="QM1" home-directory="/var/mqm" library="/opt/mqm/lib64"/>   <sap logon-group="PUBLIC"/>
//     <oa real-instance-name="PROD"/>   <other apptier-type="tcp" protocol-type="http"/>   <sdk library-version="1.0"/>
//     <sybase-replication-server instance-name="RS1" rssd-instance="ASE1" rssd-database="RS1_RSSD"/>
//     <storage type="EMC Symmetrix"/>   <j2ee type="WebLogic" version="10" application-instance="AdminServer" java-home="/usr/java"/>
//     <web type="IIS" server-version="IIS7" real-name="Default Web Site" iis-instance-number="1" instance-identifier="Default"/>
//     <web type="Apache" server-version="2.2" detected-web-site="apache" configuration-file="/etc/apache2/apache2.conf"/>
//     <dotnet type="web" application-name="Shop" process-name="w3wp.exe" instance-name="Shop" application-pool="DefaultAppPool"/>
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Infra.StandIns
{
    public static class Detectors
    {
        private static readonly string[] BatchDetectors = { "sq_instances", "sq_details", "sq_login", "sq_version", "or_instances",
            "or_details", "or_details_verify", "or_details_verify_sysdba" };

        public static int Main(string[] args)
        {
            string self = typeof(Detectors).Assembly.Location;
            string name = Path.GetFileNameWithoutExtension(self).ToLowerInvariant();
            if (name == "psin_getos")
            {
                Console.WriteLine(Environment.OSVersion.Platform == PlatformID.Win32NT ? "Windows" : Environment.OSVersion.Platform.ToString());
                return 0;
            }
            if (args.Length == 0)
            {
                string folder = Directory.GetCurrentDirectory();
                foreach (string detector in BatchDetectors)
                    File.WriteAllText(Path.Combine(folder, detector + ".bat"), "@\"" + self + "\" " + detector + " %*\r\n");
                File.Copy(self, Path.Combine(folder, "psin_getos.exe"), true);
                return 0;
            }
            XmlDocument databases = new XmlDocument();
            string settings = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "apm-databases.xml");
            databases.LoadXml(File.Exists(settings) ? File.ReadAllText(settings) : "<databases/>");
            string[] values = args.Skip(1).Select(a => a.Trim('"', '\'')).ToArray();
            switch (args[0])
            {
                case "sq_instances":
                    foreach (XmlElement server in databases.SelectNodes("/databases/sql-server"))
                        Console.WriteLine(server.GetAttribute("instance"));
                    return 0;
                case "or_instances":
                    foreach (XmlElement oracle in databases.SelectNodes("/databases/oracle"))
                        Console.WriteLine(oracle.GetAttribute("sid") + "," + oracle.GetAttribute("home"));
                    return 0;
                case "sq_details":
                case "sq_login":
                case "sq_version":
                    XmlElement instance = Login(databases, values);
                    if (instance == null)
                    {
                        Console.WriteLine("ERROR;Login failed for user '" + Value(values, 1) + "' on instance " + Value(values, 0) + ";$$$$");
                        return 1;
                    }
                    if (args[0] == "sq_version")
                    {
                        Console.WriteLine(instance.GetAttribute("version") + ";$$$$");
                        return 0;
                    }
                    if (args[0] == "sq_login")
                    {
                        bool found = instance.SelectNodes("database").Cast<XmlElement>().Any(d => d.GetAttribute("name") == Value(values, 3));
                        Console.WriteLine(found ? "true;$$$$" : "ERROR;Cannot open database '" + Value(values, 3) + "';$$$$");
                        return found ? 0 : 1;
                    }
                    StringBuilder details = new StringBuilder();
                    foreach (XmlElement database in instance.SelectNodes("database"))
                        details.Append("DATABASE;" + database.GetAttribute("name") + ";" + database.GetAttribute("case-sensitive") + ";$$$$\n");
                    details.Append("COLLATION;" + instance.GetAttribute("collation") + ";$$$$\n");
                    details.Append("DATA PATH;" + instance.GetAttribute("data-path") + ";$$$$\n");
                    if (instance.GetAttribute("edition").IndexOf("Enterprise", StringComparison.OrdinalIgnoreCase) < 0)
                        details.Append("NOT ENTERPRISE;" + instance.GetAttribute("edition") + ";$$$$\n");
                    Console.Write(details);
                    return 0;
            }
            if (args[0].StartsWith("or_details"))
                return OracleDetails(databases, args[0], values);
            Console.Error.WriteLine("Unknown detector: " + args[0]);
            return 1;
        }

        private static string Value(string[] values, int index)
        {
            return index < values.Length ? values[index] : "";
        }

        /// <summary>The Oracle detectors: values are home, sid, user, password, server, port and the AS SYSDBA words.</summary>
        private static int OracleDetails(XmlDocument databases, string detector, string[] values)
        {
            XmlElement oracle = databases.SelectNodes("/databases/oracle").Cast<XmlElement>()
                .FirstOrDefault(o => o.GetAttribute("sid").Equals(Value(values, 1), StringComparison.OrdinalIgnoreCase));
            if (oracle == null)
            {
                Console.WriteLine("ERROR: ORA-12514: TNS:listener does not currently know of service requested in connect descriptor");
                return 1;
            }
            XmlElement user = oracle.SelectNodes("user").Cast<XmlElement>().FirstOrDefault(u =>
                u.GetAttribute("name").Equals(Value(values, 2), StringComparison.OrdinalIgnoreCase) && u.GetAttribute("password") == Value(values, 3));
            string privileges = user == null ? "" : " " + user.GetAttribute("privileges").ToUpperInvariant() + " ";
            string mode = string.Join(" ", values.Skip(6)).Trim().ToUpperInvariant();
            if (user == null)
                Console.WriteLine("ERROR: ORA-01017: invalid username/password; logon denied");
            else if (mode == "" && user.GetAttribute("name").Equals("SYS", StringComparison.OrdinalIgnoreCase))
                Console.WriteLine("ERROR: ORA-28009: connection as SYS should be as SYSDBA or SYSOPER");
            else if (mode != "" && privileges.IndexOf(" " + mode.Replace("AS ", "") + " ", StringComparison.Ordinal) < 0)
                Console.WriteLine("ERROR: ORA-01031: insufficient privileges");
            else if (detector == "or_details_verify_sysdba")
            {
                if (privileges.Contains(" SYSDBA ") || privileges.Contains(" SYSOPER "))
                    Console.WriteLine(user.GetAttribute("name").ToUpperInvariant());
                return 0;
            }
            else if (detector == "or_details_verify")
            {
                Console.WriteLine(privileges.Contains(" DBA ") ? "DBA" : "no rows selected");
                return 0;
            }
            else
            {
                foreach (XmlElement each in oracle.SelectNodes("user"))
                    Console.WriteLine("USER;" + each.GetAttribute("name").ToUpperInvariant() + ";" + each.GetAttribute("default-tablespace")
                        + ";" + each.GetAttribute("temp-tablespace") + "^^^");
                foreach (XmlElement space in oracle.SelectNodes("tablespace"))
                {
                    string file = space.GetAttribute("file");
                    if (space.GetAttribute("contents") == "TEMPORARY")
                        Console.WriteLine("TABLESPACE;" + space.GetAttribute("name") + ";TEMPORARY;" + file + "^^^");
                    else
                        Console.WriteLine("FOLDER;" + file.Substring(0, Math.Max(0, file.LastIndexOfAny(new[] { '\\', '/' })))
                            + ";" + space.GetAttribute("name") + ";" + file + "^^^");
                }
                return 0;
            }
            return 1;
        }

        /// <summary>The instance named, when the user and password are those it accepts; else null.</summary>
        private static XmlElement Login(XmlDocument databases, string[] values)
        {
            foreach (XmlElement server in databases.SelectNodes("/databases/sql-server"))
            {
                if (server.GetAttribute("instance").Equals(Value(values, 0), StringComparison.OrdinalIgnoreCase)
                    && server.GetAttribute("user") == Value(values, 1)
                    && server.GetAttribute("password") == Value(values, 2).Replace("%%", "%"))
                    return server;
            }
            return null;
        }
    }
}

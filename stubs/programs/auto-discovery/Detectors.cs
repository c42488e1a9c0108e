// Stand-in for the auto-discovery detector package Win.exe (products\auto-discovery\installer\commands\<Sql|Oracle>)
// that the installer (036) copies to a Windows target and runs there. Run with no arguments, it unpacks the detectors
// into its folder: the batch files sq_instances, sq_details, sq_login, or_instances (each one line handing its
// arguments back to Win.exe) and psin_getos.exe. Run as a detector, it answers in the format its caller parses:
//   Win.exe sq_instances                       one SQL Server instance name a line
//   Win.exe sq_details <instance> <user> <pw>  DATABASE;<name>;<case-sensitive>;$$$$ ... COLLATION;<c>;$$$$
//                                              DATA PATH;<folder>;$$$$ [NOT ENTERPRISE;<edition>;$$$$], or ERROR;<why>;$$$$
//   Win.exe sq_login <instance> <user> <pw> <database>   true;$$$$, or ERROR;<why>;$$$$
//   Win.exe or_instances                       <sid>,<home folder> a line
//   psin_getos.exe                             the target's operating system
// SQL Server and Oracle don't run here: the databases of the target are those described in apm-databases.xml in the
// home folder of the user the detector runs as, e.g.
//   <databases>
//     <sql-server instance="MSSQLSERVER" user="sa" password="..." edition="Enterprise Edition" collation="..." data-path="...">
//       <database name="master" case-sensitive="false"/>
//     </sql-server>
//     <oracle sid="ORCL" home="C:\oracle\product\db_1"/>
//   </databases>
// A missing file means no databases are installed. A login is accepted only with the user and password given there.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Infra.StandIns
{
    public static class Detectors
    {
        private static readonly string[] BatchDetectors = { "sq_instances", "sq_details", "sq_login", "or_instances" };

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
                    XmlElement instance = Login(databases, values);
                    if (instance == null)
                    {
                        Console.WriteLine("ERROR;Login failed for user '" + Value(values, 1) + "' on instance " + Value(values, 0) + ";$$$$");
                        return 1;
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
            Console.Error.WriteLine("Unknown detector: " + args[0]);
            return 1;
        }

        private static string Value(string[] values, int index)
        {
            return index < values.Length ? values[index] : "";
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

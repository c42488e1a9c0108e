// Stand-in for the infra program psin_http_requestor.exe, which sends a request read from stdin to a service of
// the Focal Point (FP) server and prints the answer on stdout. The FP is not here: this program stands for it with
// a local store file, named by PSIN_FP_STORE (default infra\fp_store.xml under the current folder, the I3 root):
//   <fp-store><registry>registry tree</registry><warehouse><TABLE><row><COLUMN>value</COLUMN>...</row></TABLE></warehouse></fp-store>
// No store file means the FP cannot be reached: exit code 1, as for a failed connection.
// Services (the last word of the command line, e.g. "-t -x /product_n_code/IN/FP in-registry"):
//   in-ping-pong             echoes the request;
//   in-registry              <... ><get path="/a/b"/></...> answers <...><get><b>subtree at /a/b</b></get></...>;
//   pw-data-retrieve         <...><free-query><sql>SELECT c1, c2 FROM T [WHERE c = ? [AND ...]]</sql>
//                            <bind-variable value="v"/>...</free-query></...> answers the rows of the warehouse table
//                            as <...><error><code>0</code></error><rowset><row><c1>..</c1>..</row></rowset></...>;
//   ad-detect-sqlserver2005  input "server-name <name>": lists the SQL Server instances registered on this machine
//                            (HKLM\SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL, and each one's Setup
//                            SQLPath) as "+/instances/DN/<name>/SqlServer2005/<instance>/<key> <value>" lines.
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.Win32;

namespace Infra.StandIns
{
    public static class PsinHttpRequestor
    {
        private const string SQL_SERVER_KEY = @"SOFTWARE\Microsoft\Microsoft SQL Server";

        public static int Main(string[] args)
        {
            string service = args.Length > 0 ? args[args.Length - 1] : "";
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "-timeout")
                {
                    // "... ad-detect-sqlserver2005 IN -timeout 30000": the service comes before the options.
                    service = i > 1 ? args[i - 2] : "";
                }
            }
            string request = Console.In.ReadToEnd();

            string storeFile = Environment.GetEnvironmentVariable("PSIN_FP_STORE");
            if (storeFile == null)
            {
                storeFile = Path.Combine("infra", "fp_store.xml");
            }
            if (!File.Exists(storeFile))
            {
                Console.Error.WriteLine("Cannot connect to the Focal Point (no " + storeFile + ")");
                return 1;
            }
            XmlDocument store = new XmlDocument();
            store.Load(storeFile);

            try
            {
                switch (service)
                {
                    case "in-ping-pong":
                        Console.Out.Write(request);
                        return 0;
                    case "in-registry":
                        return Registry(store, request);
                    case "pw-data-retrieve":
                        return Warehouse(store, request);
                    case "ad-detect-sqlserver2005":
                        return DetectSqlServer(request);
                    default:
                        Console.Error.WriteLine("Unknown service " + service);
                        return 2;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Request to " + service + " failed: " + e.Message);
                return 3;
            }
        }

        private static int Registry(XmlDocument store, string request)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(request);
            XmlElement get = (XmlElement)doc.DocumentElement.SelectSingleNode("get");
            XmlNode node = store.DocumentElement.SelectSingleNode("registry");
            foreach (string step in get.GetAttribute("path").Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                node = node == null ? null : node.SelectSingleNode(step);
            }
            get.RemoveAttribute("path");
            if (node != null)
            {
                get.AppendChild(doc.ImportNode(node, true));
            }
            Console.Out.Write(doc.OuterXml);
            return 0;
        }

        private static int Warehouse(XmlDocument store, string request)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(request);
            XmlNode query = doc.DocumentElement.SelectSingleNode("free-query");
            Match sql = Regex.Match(query.SelectSingleNode("sql").InnerText,
                @"^\s*SELECT\s+(.+?)\s+FROM\s+(\w+)(?:\s+WHERE\s+(.+?))?\s*$", RegexOptions.IgnoreCase);
            XmlNodeList binds = query.SelectNodes("bind-variable");
            XmlElement root = doc.CreateElement(doc.DocumentElement.Name);
            XmlElement error = doc.CreateElement("error");
            XmlElement code = doc.CreateElement("code");
            error.AppendChild(code);
            root.AppendChild(error);
            XmlNode table = sql.Success ? store.DocumentElement.SelectSingleNode("warehouse/" + sql.Groups[2].Value) : null;
            if (table == null)
            {
                code.InnerText = "942";
                XmlElement message = doc.CreateElement("message");
                message.InnerText = sql.Success ? "table " + sql.Groups[2].Value + " does not exist" : "cannot parse the query";
                error.AppendChild(message);
            }
            else
            {
                code.InnerText = "0";
                string[] conditions = sql.Groups[3].Success
                    ? Regex.Split(sql.Groups[3].Value, @"\s+AND\s+", RegexOptions.IgnoreCase) : new string[0];
                XmlElement rowset = doc.CreateElement("rowset");
                foreach (XmlNode row in table.SelectNodes("row"))
                {
                    bool match = true;
                    for (int i = 0; i < conditions.Length; i++)
                    {
                        string column = conditions[i].Split('=')[0].Trim();
                        XmlNode cell = row.SelectSingleNode(column);
                        string value = i < binds.Count ? ((XmlElement)binds[i]).GetAttribute("value") : "";
                        match = match && cell != null && cell.InnerText == value;
                    }
                    if (match)
                    {
                        XmlElement answer = doc.CreateElement("row");
                        foreach (string column in sql.Groups[1].Value.Split(','))
                        {
                            XmlNode cell = row.SelectSingleNode(column.Trim());
                            XmlElement element = doc.CreateElement(column.Trim());
                            element.InnerText = cell == null ? "" : cell.InnerText;
                            answer.AppendChild(element);
                        }
                        rowset.AppendChild(answer);
                    }
                }
                root.AppendChild(rowset);
            }
            Console.Out.Write(root.OuterXml);
            return 0;
        }

        private static int DetectSqlServer(string request)
        {
            string server = "";
            foreach (string line in request.Split('\n'))
            {
                if (line.StartsWith("server-name "))
                {
                    server = line.Substring("server-name ".Length).Trim();
                }
            }
            string prefix = "+/instances/DN/" + server + "/SqlServer2005/";
            int found = 0;
            using (RegistryKey names = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(SQL_SERVER_KEY + @"\Instance Names\SQL"))
            {
                if (names != null)
                {
                    foreach (string instance in names.GetValueNames())
                    {
                        using (RegistryKey setup = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                            SQL_SERVER_KEY + @"\" + names.GetValue(instance) + @"\Setup"))
                        {
                            if (setup == null || setup.GetValue("SQLPath") == null)
                            {
                                continue;
                            }
                            Console.Out.WriteLine(prefix + instance + "/fullName " + instance);
                            Console.Out.WriteLine(prefix + instance + "/homeDir " + setup.GetValue("SQLPath"));
                            Console.Out.WriteLine(prefix + instance + "/name " + server);
                            Console.Out.WriteLine(prefix + instance + "/testsql_result SQL SERVER 2005 IDENTIFIED");
                            found++;
                        }
                    }
                }
            }
            if (found == 0)
            {
                Console.Out.WriteLine(prefix + "testsql_result -1");
            }
            return 0;
        }
    }
}

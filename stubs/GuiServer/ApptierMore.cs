// Part of the GUI server stand-in (see GuiServer.cs): the apptier wizards of siebel, sap, tuxedo, mq, sdk, oracle, oa, sybaseReplication and other.
// What the server would detect on a monitored server (versions, domains, queue managers, form servers ...) is read
// from that server's apm-databases.xml (Found): a detected list holds the values found there and those the instances of
// the technology set up on that server (Apptier.cs) gave the field, and the session's own value; with none, the field
// comes back disabled. The database instances a
// siebel or oa instance runs on are the database instances set up on this server (an oa instance's RAC instances: those
// of its database); an "other" instance can take over the values of another one. The set and verify requests check the
// server, the ports and the database chosen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace GuiServer
{
    internal partial class Gui
    {
        /// <summary>The technologies of these wizards (an SDK technology is any one with an SDK agent type).</summary>
        private static readonly HashSet<string> MoreTechnologies = new HashSet<string> { "SB", "SP", "TU", "MQ", "OR", "OA", "OT", "RS" };

        /// <summary>The technologies whose instances are databases another tier can run on.</summary>
        private static readonly HashSet<string> Databases = new HashSet<string> { "OR", "SQ", "UD", "SY" };

        /// <summary>The fields these wizards send as lists (complex parameters).</summary>
        private static readonly HashSet<string> ListFields = new HashSet<string>
        {
            "other-static-ports", "other-dynamic-ports-include-programs", "other-dynamic-ports-exclude-programs", "network-ports", "oa-rac-instances", "clients"
        };

        /// <summary>An answer to a request of this kind, or null when the request is not one of them.</summary>
        private string ApptierMore(Session s, string type, XmlElement request)
        {
            string technology = s.P("setup-process").StartsWith("apptier-") ? s.P("setup-process").Substring("apptier-".Length) : "", agentType;
            if (s.Service == "in-file-list") return FileList(s, request);
            // The cluster requests (in-cluster-*) of these technologies are the cluster modes' (ApptierWeb.cs).
            if (s.Service != null && s.Service.StartsWith("in-cluster-")) return null;
            lock (Program.Lock)
            {
                if (type == "add-technology")
                {
                    // A new SDK technology (the new-instance dialog's add-technology): its code, name and agent type (arm or file).
                    string code = s.P("technology-code");
                    if (code == "" || Program.Technologies.ContainsKey(code)) return Program.Error("technology-exists", "technology-code", code);
                    Program.Technologies[code] = s.P("agent-type");
                    return Program.Response("");
                }
                if (!MoreTechnologies.Contains(technology) && !(Program.Technologies.TryGetValue(technology, out agentType) && agentType != "")) return null;
            }
            foreach (XmlElement complex in request.SelectNodes("parameters/complex"))
            {
                s.Params[complex.GetAttribute("name")] = complex.InnerXml.Trim();
            }
            string error = CheckMore(s, type, technology);
            if (error != null) return error;
            StringBuilder fields = new StringBuilder();
            List<string> answered = new List<string>();
            if (type == "apptier-load-instance-data")
            {
                // The instance chosen in the "other" properties step lends its values to this one (none chosen: the session's).
                string copy = s.P("other-copy-instance-id");
                AppInstance from;
                lock (Program.Lock) from = SetupInstances.FirstOrDefault(i => i.Technology == technology && (i.Name == copy || i.Id.ToString() == copy));
                if (copy != "" && from == null) return Program.Error("unknown-instance", "instance-name", copy);
                if (from != null) foreach (KeyValuePair<string, string> pair in from.Params.Where(p => p.Key != "instance-id" && p.Key != "instance-name")) s.Params[pair.Key] = pair.Value;
            }
            foreach (XmlNode required in request.SelectNodes("required-response-elements/*"))
            {
                answered.Add(required.Name);
                string field = MoreField(s, technology, required.Name);
                if (field == null)
                {
                    field = RequiredField(s, required.Name, out error);
                    if (error != null) return error;
                }
                fields.Append(field);
            }
            if (type == "apptier-edit")
            {
                // The edited instance's other values, as its setup left them.
                foreach (KeyValuePair<string, string> pair in s.Params.Where(p => !answered.Contains(p.Key) && !p.Key.StartsWith("setup-") && !p.Value.StartsWith("<")))
                {
                    fields.Append(Program.Field(pair.Key, pair.Value));
                }
            }
            return Program.Response(fields.ToString());
        }

        /// <summary>The checks the server makes before it takes the values of a set or verify request; null when they pass.</summary>
        private string CheckMore(Session s, string type, string technology)
        {
            if (!(type.Contains("set-") || type.Contains("verify") || type.Contains("validate") || type.EndsWith("-ok") || type.Contains("detect"))) return null;
            foreach (string name in new[] { "collector-server-machine-name", "instance-server-machine-name" })
            {
                // The instance server is one of the added servers where the wizard offers them (other, sdk); elsewhere it is typed.
                bool offered = name == "collector-server-machine-name" || technology == "OT" || !MoreTechnologies.Contains(technology);
                if (offered && s.P(name) != "" && !m_servers.ContainsKey(s.P(name)))
                {
                    return Program.Error("unknown-server", "server", s.P(name));
                }
            }
            foreach (KeyValuePair<string, string> pair in s.Params.Where(p => p.Key.EndsWith("-port") && p.Value != ""))
            {
                int port;
                if (!int.TryParse(pair.Value, out port) || port < 1 || port > 65535) return Program.Error("invalid-port", "port", pair.Value);
            }
            if (type == "apptier-validate-ports")
            {
                // The static ports of the "other" steps: ranges, from and to, each a port number, from not above to.
                foreach (XmlElement range in Program.Load("<list>" + (s.P("other-static-ports").StartsWith("<") ? s.P("other-static-ports") : "") + "</list>").DocumentElement.SelectNodes("*"))
                {
                    int from, to;
                    if (!int.TryParse(range.GetAttribute("from"), out from) || !int.TryParse(range.GetAttribute("to"), out to) || from < 1 || to > 65535 || from > to)
                    {
                        return Program.Error("invalid-port", "port", range.GetAttribute("from") + "-" + range.GetAttribute("to"));
                    }
                }
            }
            if (type == "apptier-validate-remote-servers")
            {
                foreach (string server in ListValues(s.P("other-remote-servers"), "remote-server"))
                {
                    if (!m_servers.ContainsKey(server)) return Program.Error("unknown-server", "server", server);
                }
            }
            string database = technology == "SB" ? s.P("siebel-database-instance-name") : technology == "OA" ? s.P("oracle-instance-name") : "";
            if (database != "" && !DatabaseInstances(technology == "OA" ? "OR" : null).Contains(database))
            {
                return Program.Error("unknown-instance", "instance-name", database);
            }
            return null;
        }

        /// <summary>The values of one attribute in a list the wizard sent (complex XML of parameter elements).</summary>
        private static List<string> ListValues(string xml, string attribute)
        {
            if (!xml.StartsWith("<")) return new List<string>();
            return Program.Load("<list>" + xml + "</list>").DocumentElement.SelectNodes("*").Cast<XmlElement>().Select(e => e.GetAttribute(attribute)).ToList();
        }

        /// <summary>The names of the database instances set up on this server (or of the instances of the technology named).</summary>
        private List<string> DatabaseInstances(string technology)
        {
            lock (Program.Lock)
            {
                return SetupInstances.Where(i => (technology == null ? Databases.Contains(i.Technology) : i.Technology == technology)
                    && i.Name != null).Select(i => i.Name).Distinct().OrderBy(n => n, StringComparer.Ordinal).ToList();
            }
        }

        /// <summary>A field of these wizards that is not the generic answer, or null.</summary>
        private string MoreField(Session s, string technology, string name)
        {
            string server = s.P("collector-server-machine-name");
            if (name == "other-remote-servers")
            {
                // The servers a remote "other" instance is monitored from: chosen ones, then the other added servers.
                List<string> chosen = ListValues(s.P(name), "remote-server");
                StringBuilder lists = new StringBuilder("<" + name + "><enabled>true</enabled>");
                foreach (string part in new[] { "selected", "detected" })
                {
                    lists.Append("<" + part + "><rowset>");
                    foreach (string host in part == "selected" ? chosen : m_servers.Keys.Where(k => !chosen.Contains(k)).OrderBy(k => k, StringComparer.Ordinal).ToList())
                    {
                        lists.Append("<row><remote-server>" + Program.Esc(host) + "</remote-server></row>");
                    }
                    lists.Append("</rowset></" + part + ">");
                }
                return lists.Append("</" + name + ">").ToString();
            }
            if (s.P(name).StartsWith("<") || ListFields.Contains(name))
            {
                // A list the wizard sent (ports, programs, servers): its rows, each attribute a column.
                StringBuilder rows = new StringBuilder("<" + name + "><enabled>true</enabled><selected><rowset>");
                foreach (XmlElement e in Program.Load("<list>" + s.P(name) + "</list>").DocumentElement.SelectNodes("*"))
                {
                    rows.Append("<row>");
                    foreach (XmlAttribute a in e.Attributes) rows.Append("<" + a.Name + ">" + Program.Esc(a.Value) + "</" + a.Name + ">");
                    if (e.Attributes.Count == 0) rows.Append("<" + name + ">" + Program.Esc(e.InnerText) + "</" + name + ">");
                    rows.Append("</row>");
                }
                rows.Append("</rowset></selected>");
                if (name == "oa-rac-instances") rows.Append(RacInstances(s, name));
                return rows.Append("</" + name + ">").ToString();
            }
            switch (name)
            {
                case "siebel-database-instance-name":
                    return Selected(s, name, DatabaseInstances(null));
                case "oracle-instance-name":
                    return technology == "OA" ? OracleInstances(s, name) : null;
                case "instance-server-machine-name":
                case "default-app-server":
                    return Selected(s, name, m_servers.Keys.OrderBy(k => k, StringComparer.Ordinal).ToList());
                case "instance-name":
                    // The Oracle instances set up on the server, each with its home and version.
                    if (technology == "OR") return DetectedField(s, technology, name, server, "oracle-home", "oracle-version");
                    if (technology != "OT") return null;
                    // The "other" instances whose values a new one can take over.
                    List<string> others;
                    lock (Program.Lock) others = SetupInstances.Where(i => i.Technology == "OT").Select(i => i.Name).ToList();
                    return Selected(s, name, others);
                case "sap-connection-type":
                    // An application server, or a logon group of servers.
                    string selected = s.Params.ContainsKey(name) ? s.P(name) : null;
                    return "<" + name + "><enabled>true</enabled>" + (selected == null ? "" : "<selected><rowset><row><" + name + ">" + Program.Esc(selected) + "</" + name + "></row></rowset></selected>")
                        + "<detected><rowset>" + ConnectionType("application-server", false) + ConnectionType("logon-group", true) + "</rowset></detected></" + name + ">";
                case "j2ee-instance-name":
                    // The JVM of an oa forms servlet: the J2EE instances set up here, and the one the session holds.
                    List<string> jvms = DatabaseInstances("JE");
                    if (s.P(name) != "" && !jvms.Contains(s.P(name))) jvms.Add(s.P(name));
                    return technology == "OA" ? Selected(s, name, jvms) : null;
                case "oa-form-mode":
                    // The forms servlet, or a forms listener (the wizard's two branches).
                    return Selected(s, name, new List<string> { "forms_servlet", "listener" });
                case "os-required":
                case "os-domain":
                    // The sybase replication server's files are read as an OS user on a server that is not a Windows one (whose user has no domain).
                    if (technology != "RS") return null;
                    Dictionary<string, string> added;
                    bool windows = m_servers.TryGetValue(server, out added) && added.Any(p => p.Key.StartsWith("server-machine-flavor-") && p.Value.ToLower().Contains("windows"));
                    if (name == "os-domain") return Program.Field(name, s.P(name)).Replace("<enabled>true</enabled>", "<enabled>" + windows.ToString().ToLower() + "</enabled>");
                    return Program.Field(name, (!windows).ToString().ToLower());
                case "sybase-replication-server-rssd-instance":
                case "sybase-replication-server-rssd-database":
                    // The RSSD is the ASE instance and database the earlier replication servers named (the ASE step asks for them);
                    // the one found for a replication server of this name is its own.
                    string rssd = Found(technology, "").Where(p => p.ContainsKey(name) && p.ContainsKey("sybase-replication-server-instance-name")
                        && p["sybase-replication-server-instance-name"] == s.P("sybase-replication-server-instance-name")).Select(p => p[name]).FirstOrDefault();
                    if (s.P(name) == "" && rssd != null) s.Params[name] = rssd;
                    return DetectedField(s, technology, name, "");
                case "oracle-schema-text":
                    // A new monitoring user is created from a schema the DBA runs (the schema step shows it).
                    return Program.Field(name, s.P("oracle-create-new-user") == "true" ? "CREATE USER " + s.P("oracle-i3-user") : "");
                case "oracle-user-filter":
                    // The users that match the filter (% and * any text, _ one character): those of the instance's entry in the
                    // server's apm-databases.xml (DetectedOn) and those the setups of this Oracle instance (on this server) gave it.
                    Regex filter = new Regex("^" + Regex.Escape(s.P(name)).Replace("%", ".*").Replace("\\*", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase);
                    SortedSet<string> users = new SortedSet<string>(DetectedOn(technology, server).Where(e => e.GetAttribute("sid") == s.P("instance-name"))
                        .SelectMany(e => e.SelectNodes("user").Cast<XmlElement>()).Select(u => u.GetAttribute("name")).Where(u => filter.IsMatch(u)), StringComparer.Ordinal);
                    lock (Program.Lock)
                    {
                        foreach (AppInstance i in SetupInstances.Where(i => i.Technology == "OR" && i.Name == s.P("instance-name") && i.Server == server))
                        {
                            foreach (string user in new[] { "oracle-i3-user", "oracle-dba-user" }.Where(i.Params.ContainsKey).Select(k => i.Params[k]))
                            {
                                if (user != "" && filter.IsMatch(user)) users.Add(user);
                            }
                        }
                    }
                    return Program.Field(name, null, users.ToList());
            }
            if (name == "tuxedo-domain") return DetectedField(s, technology, name, server, "tuxedo-directory", "tuxedo-config-file", "tuxedo-version");
            if (name == "mq-queue-manager-name") return DetectedField(s, technology, name, server, "mq-library", "mq-home-directory");
            if (name.EndsWith("-version") || name == "oa-real-instance-name"
                || name == "oracle-connect-as" || name == "sap-logon-group" || name == "other-apptier-type"
                || name == "other-protocol-type" || name == "oracle-port")
            {
                return DetectedField(s, technology, name, server);
            }
            return null;
        }

        private List<string> ProxyHosts()
        {
            return m_proxies.Keys.Concat(new[] { Host }).Distinct().OrderBy(h => h, StringComparer.Ordinal).ToList();
        }

        /// <summary>
        /// A file list of a monitored server (the remote browser): routed through a FocalPoint this GUI server knows to the
        /// agent of an added server; an agent of this machine lists the folder (its files and sub-folders, sorted).
        /// </summary>
        private string FileList(Session s, XmlElement request)
        {
            string[] route = s.Route.Split('/');
            int proxy;
            if (route.Length < 6 || route[1] != "proxy" || !int.TryParse(route[2], out proxy) || proxy < 1 || proxy > ProxyHosts().Count) return Program.Error("unknown-proxy", "proxy", s.Route);
            string server = route[4];
            Dictionary<string, string> added;
            string port;
            int number;
            Agent agent;
            if (!m_servers.TryGetValue(server, out added) || !added.TryGetValue("server-machine-port-" + server, out port) || !int.TryParse(port, out number)
                || !Program.Agents.TryGetValue(number, out agent) || agent.Host != server.ToLowerInvariant())
            {
                return Program.Error("no-listener", "server", server);
            }
            string folder = Program.Text(request, "//file-name") ?? "/";
            if (!System.IO.Directory.Exists(folder)) return Program.Error("file-not-found", "file-name", folder);
            StringBuilder files = new StringBuilder();
            foreach (string path in System.IO.Directory.GetFileSystemEntries(folder).OrderBy(f => f, StringComparer.Ordinal))
            {
                files.Append("<file-info><file-name>" + Program.Esc(System.IO.Path.GetFileName(path)) + "</file-name><is-directory>"
                    + System.IO.Directory.Exists(path).ToString().ToLower() + "</is-directory></file-info>");
            }
            return Program.Response(files.ToString());
        }

        private static string ConnectionType(string value, bool logonGroup)
        {
            return "<row><sap-connection-type>" + value + "</sap-connection-type><sap-connection-type-display>" + value
                + "</sap-connection-type-display><sap-logon-group-enabled>" + logonGroup.ToString().ToLower() + "</sap-logon-group-enabled></row>";
        }

        /// <summary>A field offering the values, the session's value selected.</summary>
        private static string Selected(Session s, string name, List<string> values)
        {
            return Program.Field(name, s.Params.ContainsKey(name) ? s.P(name) : null, values);
        }

        /// <summary>
        /// A field the server detects on the monitored server: the values it finds there (Found) for the field, and the
        /// session's value; disabled when there is none. Each row carries the other values (columns) found with it, or
        /// the session's. A web or J2EE value is one of the session's web or J2EE type where both name one.
        /// </summary>
        private string DetectedField(Session s, string technology, string name, string server, params string[] columns)
        {
            SortedDictionary<string, Dictionary<string, string>> rows = new SortedDictionary<string, Dictionary<string, string>>(StringComparer.Ordinal);
            string type = technology == "JE" ? "j2ee-type" : "web-type", value;
            foreach (Dictionary<string, string> found in Found(technology, server).Where(p => s.P(type) == "" || !p.ContainsKey(type) || p[type] == s.P(type)))
            {
                if (found.TryGetValue(name, out value) && value != "" && !rows.ContainsKey(value)) rows[value] = found;
            }
            if (s.P(name) != "") rows[s.P(name)] = s.Params;
            StringBuilder field = new StringBuilder("<" + name + "><enabled>" + (rows.Count > 0).ToString().ToLower() + "</enabled>");
            if (s.P(name) != "") field.Append("<selected><rowset><row><" + name + ">" + Program.Esc(s.P(name)) + "</" + name + "></row></rowset></selected>");
            field.Append("<detected><rowset>");
            foreach (KeyValuePair<string, Dictionary<string, string>> row in rows)
            {
                field.Append("<row><" + name + ">" + Program.Esc(row.Key) + "</" + name + "><" + name + "-display>" + Program.Esc(row.Key) + "</" + name + "-display>");
                foreach (string column in columns)
                {
                    row.Value.TryGetValue(column, out value);
                    field.Append("<" + column + ">" + Program.Esc(value) + "</" + column + ">");
                }
                field.Append("</row>");
            }
            return field.Append("</rowset></detected></" + name + ">").ToString();
        }

        /// <summary>The entry of each technology in apm-databases.xml (an SDK technology's: sdk).</summary>
        private static readonly Dictionary<string, string> DetectedEntries = new Dictionary<string, string>
        {
            { "OR", "oracle" }, { "UD", "db2" }, { "ST", "storage" }, { "TU", "tuxedo" }, { "MQ", "mq" }, { "SP", "sap" }, { "OA", "oa" },
            { "RS", "sybase-replication-server" }, { "OT", "other" }, { "WW", "web" }, { "JE", "j2ee" }, { "DN", "dotnet" }
        };

        /// <summary>
        /// What the server detects for the technology on a monitored server (on every added server when none is named),
        /// each as the parameters of an instance: the instances of the technology set up there before, then its entries
        /// (DetectedOn). An entry's attribute gives the field of its name, and of its name after the entry's (port of db2:
        /// db2-port); an Oracle sid, the instance-name.
        /// </summary>
        private List<Dictionary<string, string>> Found(string technology, string server)
        {
            List<Dictionary<string, string>> found;
            lock (Program.Lock) found = SetupInstances.Where(i => i.Technology == technology && (server == "" || i.Server == server)).Select(i => i.Params).ToList();
            foreach (XmlElement e in DetectedOn(technology, server))
            {
                Dictionary<string, string> values = new Dictionary<string, string>();
                foreach (XmlAttribute a in e.Attributes) values[a.Name == "sid" ? "instance-name" : a.Name] = values[e.Name + "-" + a.Name] = a.Value;
                found.Add(values);
            }
            return found;
        }

        /// <summary>
        /// The technology's entries in apm-databases.xml (format at the top of Detectors.cs) of the added servers (the one
        /// named): the file in the home of the user the server's agent runs as (the install user the server was added
        /// with, else this stand-in's user).
        /// </summary>
        private List<XmlElement> DetectedOn(string technology, string server)
        {
            List<XmlElement> entries = new List<XmlElement>();
            string entry = DetectedEntries.TryGetValue(technology, out entry) ? entry : "sdk";
            foreach (KeyValuePair<string, Dictionary<string, string>> added in m_servers.Where(a => server == "" || a.Key == server))
            {
                string user, home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                if (added.Value.TryGetValue("server-machine-install-user-" + added.Key, out user) && user != "")
                    home = System.IO.File.ReadLines("/etc/passwd").Select(l => l.Split(':')).Where(f => f[0] == user).Select(f => f[5]).FirstOrDefault() ?? "";
                string file = System.IO.Path.Combine(home, "apm-databases.xml");
                if (System.IO.File.Exists(file)) entries.AddRange(Program.Load(System.IO.File.ReadAllText(file)).SelectNodes("/databases/" + entry).Cast<XmlElement>());
            }
            return entries;
        }

        /// <summary>The RAC instances not chosen yet: the Oracle instances set up of the database (Cluster.cs) the oa instance runs on, each with its name and server.</summary>
        private string RacInstances(Session s, string name)
        {
            List<string> names = ListValues(s.P(name), "name"), servers = ListValues(s.P(name), "server");
            StringBuilder rows = new StringBuilder("<detected><rowset>");
            lock (Program.Lock)
            {
                AppInstance on = SetupInstances.FirstOrDefault(i => i.Technology == "OR" && i.Name == s.P("oracle-instance-name"));
                foreach (AppInstance i in SetupInstances.Where(i => on != null && i.Technology == "OR" && Database(i) == Database(on)
                    && !Enumerable.Range(0, names.Count).Any(n => names[n] == i.Name && servers[n] == i.Server)))
                {
                    rows.Append("<row><name>" + Program.Esc(i.Name) + "</name><server>" + Program.Esc(i.Server) + "</server></row>");
                }
            }
            return rows.Append("</rowset></detected>").ToString();
        }

        /// <summary>The Oracle instances an oa instance can run on, each with rac (true when it is in an Oracle cluster).</summary>
        private string OracleInstances(Session s, string name)
        {
            StringBuilder field = new StringBuilder("<" + name + "><enabled>true</enabled>");
            if (s.P(name) != "") field.Append("<selected><rowset><row><" + name + ">" + Program.Esc(s.P(name)) + "</" + name + "></row></rowset></selected>");
            field.Append("<detected><rowset>");
            lock (Program.Lock)
            {
                foreach (AppInstance i in SetupInstances.Where(i => i.Technology == "OR" && i.Name != null).GroupBy(i => i.Name).Select(g => g.First()).OrderBy(i => i.Name, StringComparer.Ordinal))
                {
                    string cluster;
                    i.Params.TryGetValue("oracle-cluster-name", out cluster);
                    field.Append("<row><" + name + ">" + Program.Esc(i.Name) + "</" + name + "><" + name + "-display>" + Program.Esc(i.Name) + "</" + name
                        + "-display><rac>" + (!string.IsNullOrEmpty(cluster)).ToString().ToLower() + "</rac></row>");
                }
            }
            return field.Append("</rowset></detected></" + name + ">").ToString();
        }
    }
}

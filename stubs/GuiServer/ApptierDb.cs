// Part of the GUI server stand-in (see GuiServer.cs): the apptier wizards of storage, db2, sql (SQL Server) and sybase.
// What the server would detect on a monitored server (storage types, DB2 instances, databases, partitions, tablespaces,
// the ASM instances of a storage) is what is found there (ApptierMore.cs: its apm-databases.xml and the instances of the
// technology set up on it before), and the session's own; the field stays open for a value typed. The
// verify and set requests check the server, the values the instance needs and the ports. A SQL Server instance reached
// with Windows authentication ("nt", the code's value) needs an OS account: the OS fields come back enabled only then;
// the listener's own account is the one its Add-Server setup gave.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace GuiServer
{
    internal partial class Gui
    {
        /// <summary>The technologies of these wizards.</summary>
        private static readonly HashSet<string> DbTechnologies = new HashSet<string> { "ST", "UD", "SQ", "SY" };

        /// <summary>An answer to a request of this kind, or null when the request is not one of them.</summary>
        private string ApptierDb(Session s, string type, XmlElement request)
        {
            string technology = s.P("setup-process").StartsWith("apptier-") ? s.P("setup-process").Substring("apptier-".Length) : "";
            if (!DbTechnologies.Contains(technology)) return null;
            string error = CheckDb(s, type, technology);
            if (error != null) return error;
            // A DB2 instance is known by its DB2 instance and database (an instance of each is set up once on a server).
            if (type == "apptier-get-db2-verify") s.Params["instance-name"] = s.P("db2-instance") + "/" + s.P("db2-database");
            if (type == "check-os-required-get-listener-credentials")
            {
                // The account the listener of the collector server runs as (the Add-Server setup's), else the local system.
                string host = s.P("collector-server-machine-name");
                Dictionary<string, string> added;
                m_servers.TryGetValue(host, out added);
                Func<string, string> value = key => added != null && added.ContainsKey(key + host) ? added[key + host] : "";
                string user = value("server-machine-service-authentication-user-");
                return Program.Response("<authentication><mode>" + (user == "" ? "local" : "user") + "</mode><user>" + Program.Esc(user) + "</user><password>"
                    + Program.Esc(value("server-machine-service-authentication-encrypted-password-")) + "</password><domain>"
                    + Program.Esc(value("server-machine-service-authentication-domain-")) + "</domain></authentication>");
            }
            StringBuilder fields = new StringBuilder();
            foreach (XmlNode required in request.SelectNodes("required-response-elements/*"))
            {
                string field = DbField(s, technology, required.Name);
                if (field == null)
                {
                    field = RequiredField(s, required.Name, out error);
                    if (error != null) return error;
                }
                fields.Append(field);
            }
            return Program.Response(fields.ToString());
        }

        /// <summary>The checks the server makes before it takes the values of a verify or set request; null when they pass.</summary>
        private string CheckDb(Session s, string type, string technology)
        {
            bool verify = type == "apptier-get-db2-verify" || type.StartsWith("apptier-verify-instance");
            if (!(verify || type.Contains("set-") || type.EndsWith("-ok") || type.StartsWith("check-os-required-"))) return null;
            string server = s.P("collector-server-machine-name");
            if ((verify || server != "") && !m_servers.ContainsKey(server)) return Program.Error("unknown-server", "server", server);
            foreach (KeyValuePair<string, string> pair in s.Params.Where(p => p.Key.EndsWith("-port") && p.Value != ""))
            {
                int port;
                if (!int.TryParse(pair.Value.Trim(), out port) || port < 1 || port > 65535) return Program.Error("invalid-port", "port", pair.Value);
            }
            if (!verify) return null;
            // The values the instance is reached with.
            string[] needed = technology == "UD" ? new[] { "db2-instance", "db2-database", "db2-port", "db2-user" }
                : new[] { "instance-name", Windows(s) ? "os-user" : "sqlserver-i3-user" };
            string missing = needed.FirstOrDefault(n => s.P(n).Trim() == "");
            return missing == null ? null : Program.Error(missing, missing, "");
        }

        /// <summary>True when the SQL Server instance is reached with Windows authentication.</summary>
        private static bool Windows(Session s)
        {
            return s.P("sqlserver-authentication").ToLower() == "nt";
        }

        /// <summary>A field of these wizards that is not the generic answer, or null.</summary>
        private string DbField(Session s, string technology, string name)
        {
            switch (name)
            {
                case "storage-type":
                    // The types of the storage instances set up (on any server).
                    return Program.Field(name, Own(s, name), Known(technology, null, name));
                case "db2-instance":
                    return Program.Field(name, Own(s, name), Known(technology, s, name));
                case "db2-database":
                case "db2-partition":
                    return Program.Field(name, Own(s, name), Known(technology, s, name, "db2-instance"));
                case "db2-port":
                    // The port of the instance chosen, as it was set up; else the one typed.
                    return Program.Field(name, Known(technology, s, name, "db2-instance").FirstOrDefault() ?? s.P(name));
                case "db2-user":
                    return Program.Field(name, Own(s, name) ?? Known(technology, s, name, "db2-instance", "db2-database").FirstOrDefault());
                case "db2-tablespace":
                    return Program.Field(name, Own(s, name), Known(technology, s, name, "db2-instance", "db2-database"));
                case "db2-tablespace-container":
                    return Program.Field(name, Known(technology, s, name, "db2-instance", "db2-database", "db2-tablespace").FirstOrDefault() ?? s.P(name));
                case "symmetric-api-path":
                    return Program.Field(name, Own(s, name) ?? Known(technology, s, name).FirstOrDefault());
                case "emc-asm-instance":
                    // The ASM instance of a storage is an Oracle instance set up on its server.
                    return Program.Field(name, Own(s, name), Known("OR", s, "instance-name"));
                case "emc-asm-port":
                    return Program.Field(name, Known("OR", s, "oracle-port", "instance-name=emc-asm-instance").FirstOrDefault() ?? s.P(name));
                case "emc-asm-home":
                    return Program.Field(name, Known("OR", s, "oracle-home", "instance-name=emc-asm-instance").FirstOrDefault() ?? s.P(name));
                case "sqlserver-authentication":
                    // Windows authentication, and the other methods the SQL Server instances set up use.
                    return Program.Field(name, Own(s, name), new[] { "nt" }.Union(Known(technology, null, name)).ToList());
                case "install-storage-type":
                    // The storage extension: a storage instance set up on the collector server, shown by its type.
                    StringBuilder rows = new StringBuilder("<" + name + "><enabled>true</enabled>");
                    if (s.P(name) != "") rows.Append("<selected><rowset><row><" + name + ">" + Program.Esc(s.P(name)) + "</" + name + "></row></rowset></selected>");
                    rows.Append("<detected><rowset>");
                    lock (Program.Lock)
                    {
                        foreach (AppInstance i in SetupInstances.Where(i => i.Technology == "ST" && i.Server == s.P("collector-server-machine-name")))
                        {
                            string storageType;
                            i.Params.TryGetValue("storage-type", out storageType);
                            rows.Append("<row><" + name + ">" + i.Id + "</" + name + "><" + name + "-display>" + Program.Esc(string.IsNullOrEmpty(storageType) ? i.Name : storageType)
                                + "</" + name + "-display></row>");
                        }
                    }
                    return rows.Append("</rowset></detected></" + name + ">").ToString();
                case "os-user":
                case "os-domain":
                case "os-encrypted-password":
                    if (technology != "SQ") return null;
                    // Only Windows authentication connects as an OS account.
                    return Program.Field(name, Own(s, name)).Replace("<enabled>true</enabled>", "<enabled>" + Windows(s).ToString().ToLower() + "</enabled>");
            }
            return null;
        }

        /// <summary>The session's value of the field, or null when it has none.</summary>
        private static string Own(Session s, string name)
        {
            return s.Params.ContainsKey(name) && s.P(name) != "" ? s.P(name) : null;
        }

        /// <summary>
        /// The values found for the field (ApptierMore.cs: set up before or detected) on the session's collector server (on
        /// any server without a session), among those whose values match the session's (name, or name=session's name).
        /// </summary>
        private List<string> Known(string technology, Session s, string name, params string[] match)
        {
            return Found(technology, s == null ? "" : s.P("collector-server-machine-name"))
                .Where(p => match.All(m => p.ContainsKey(m.Split('=')[0]) && p[m.Split('=')[0]] == s.P(m.Split('=').Last())))
                .Where(p => p.ContainsKey(name) && p[name] != "").Select(p => p[name]).Distinct().OrderBy(v => v, StringComparer.Ordinal).ToList();
        }
    }
}

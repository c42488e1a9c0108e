// Part of the GUI server stand-in (see GuiServer.cs): the apptier wizards' own requests (install, edit, uninstall of each technology: the common path and os, storage, vcenter, db2, dotnet, sql, sybase, the uninstall wizard); ApptierMore.cs and ApptierWeb.cs hold the others.
// The instances the apptier setups install are kept per GUI server (the applications list them too, Applications.cs): each
// has its technology, server, name and the parameters it was set up with; edit and uninstall start from those, and an
// uninstalled one can be recovered by a new instance of its technology.
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace GuiServer
{
    /// <summary>An instance of an application tier, installed by an apptier setup.</summary>
    internal class Instance
    {
        public int Id;
        public string Technology;
        public string Server;
        public string Name;
        public bool Uninstalled;
        public Dictionary<string, string> Params;
    }

    internal partial class Gui
    {
        private readonly List<Instance> m_instances = new List<Instance>();

        /// <summary>An answer to a request of this kind, or null when the request is not one of them.</summary>
        private string Apptier(Session s, string type, XmlElement request)
        {
            string technology = s.P("setup-process").StartsWith("apptier-") ? s.P("setup-process").Substring("apptier-".Length) : "";
            Instance instance;
            lock (m_instances)
            {
                instance = m_instances.FirstOrDefault(i => i.Id.ToString() == s.P("instance-id") && i.Technology == technology && !i.Uninstalled);
            }
            switch (type)
            {
                case "start-installer":
                    string agentType;
                    lock (Program.Lock)
                    {
                        if (!Program.Technologies.TryGetValue(technology, out agentType)) return Program.Error("unknown-technology", "technology-code", technology);
                    }
                    if (s.P("setup-mode") == "install" && s.P("apptier-name") != "")
                    {
                        // The tier the new instance goes to is one of its application's tiers from now on (the
                        // recommend step lists its instances).
                        lock (Program.Lock)
                        {
                            App app = FindApp(s.P("environment-name"));
                            if (app != null && !app.Tiers.Any(t => t.Name == s.P("apptier-name")))
                            {
                                app.Tiers.Add(new AppTier { Id = s_nextId++, Name = s.P("apptier-name"), Technology = technology, X = 10 + 10 * (app.Tiers.Count % 8), Y = 10 });
                                SyncEnvironment(app);
                            }
                        }
                    }
                    else if (s.P("setup-mode") != "install")
                    {
                        // Edit and uninstall go on from the parameters the instance was set up with.
                        if (instance == null) return Program.Error("unknown-instance", "instance-id", s.P("instance-id"));
                        string mode = s.P("setup-mode");
                        foreach (KeyValuePair<string, string> pair in instance.Params) s.Params[pair.Key] = pair.Value;
                        s.Params["setup-mode"] = mode;
                    }
                    return Program.Response(Program.Field("agent-type", agentType));
                case "apptier-uninstall":
                case "apptier-uninstall-show-historical-data":
                    if (instance == null) return Program.Error("unknown-instance", "instance-id", s.P("instance-id"));
                    // The PMDB keeps the historical data of each instance; by default it stays shown.
                    return Program.Response(Program.Field("historical-data-supported", "true")
                        + Program.Field("show-historical-data", s.Params.ContainsKey("show-historical-data") ? s.P("show-historical-data") : "true"));
                case "apptier-set-server":
                case "apptier-set-server-next":
                    string server = s.P("collector-server-machine-name");
                    if (!m_servers.ContainsKey(server)) return Program.Error("unknown-server", "server", server);
                    // The ASP.NET instances a server runs: the web .NET instances found there (none: a general process).
                    if (technology != "DN" || request.SelectSingleNode("required-response-elements/detected-web-instances") == null) break;
                    List<Dictionary<string, string>> web = WebInstances(server);
                    return Program.Response("<detected-web-instances><enabled>" + (web.Count > 0).ToString().ToLower() + "</enabled><detected><rowset>" + string.Concat(web.Select(p => "<row>"
                        + string.Concat(new[] { "application-name", "process-name", "instance-name" }.Select(c => "<" + c + ">" + Program.Esc(p[c]) + "</" + c + ">")) + "</row>"))
                        + "</rowset></detected></detected-web-instances>" + Program.Field("type", web.Count > 0 ? "web" : "general"));
                case "setup":
                    if (technology != "") return Start(s, ApptierSetup(s, technology, instance));
                    break;
                case "apptier-verify-instance":
                    // A Sybase instance on a server this GUI server has no agent on is reached with an OS account.
                    if (technology != "SY") break;
                    string instanceServer = s.P("instance-server-machine-name");
                    return Program.Response(Program.Field("force-advanced", "false") + Program.Field("os-required", (!m_servers.ContainsKey(instanceServer)).ToString().ToLower()));
            }
            if (request.SelectSingleNode("required-response-elements/recovered-instance-id") != null)
            {
                List<string> recovered;
                lock (m_instances)
                {
                    recovered = m_instances.Where(i => i.Uninstalled && i.Technology == technology).Select(i => i.Id.ToString()).ToList();
                }
                string fields = Program.Field("recovered-instance-id", s.Params.ContainsKey("recovered-instance-id") ? s.P("recovered-instance-id") : null, recovered), error;
                foreach (XmlNode required in request.SelectNodes("required-response-elements/*[name() != 'recovered-instance-id']"))
                {
                    // The application pools of a .NET instance's server: those of its web instances, and the session's. A list
                    // (the oa RAC instances) is answered as the lists of ApptierMore.cs are.
                    fields += technology == "DN" && required.Name == "application-pool" ? Program.Field(required.Name, s.Params.ContainsKey(required.Name) ? s.P(required.Name) : null,
                        WebInstances(s.P("collector-server-machine-name")).Select(p => p[required.Name]).Where(v => v != "").Distinct())
                        : ListFields.Contains(required.Name) ? MoreField(s, technology, required.Name) : RequiredField(s, required.Name, out error);
                }
                return Program.Response(fields);
            }
            return ApptierMore(s, type, request) ?? ApptierWeb(s, type, request) ?? ApptierDb(s, type, request);
        }

        /// <summary>The web .NET instances found on the server (ApptierMore.cs: detected, or set up there), each with its application, process, name and pool.</summary>
        private List<Dictionary<string, string>> WebInstances(string server)
        {
            string[] columns = { "application-name", "process-name", "instance-name", "application-pool" };
            return Found("DN", server).Where(p => p.ContainsKey("type") && p["type"] == "web").Select(p => columns.ToDictionary(c => c, c => p.ContainsKey(c) ? p[c] : "")).ToList();
        }

        /// <summary>
        /// setup of an apptier instance: a new one gets its id (an instance of its technology, server and name is there once;
        /// a web or J2EE instance is named by its identifier).
        /// </summary>
        private IEnumerable<string> ApptierSetup(Session s, string technology, Instance instance)
        {
            string server = s.Params.Where(p => p.Key.EndsWith("server-machine-name") && p.Key != "handle-server-machine-name" && p.Value != "").Select(p => p.Value).FirstOrDefault() ?? "";
            string name = s.Params.Where(p => p.Key.EndsWith("instance-name") && p.Value != "").Select(p => p.Value).FirstOrDefault() ?? s.P("instance-identifier");
            lock (m_instances)
            {
                if (s.P("setup-mode") == "install")
                {
                    if (m_instances.Any(i => !i.Uninstalled && i.Technology == technology && i.Server == server && i.Name == name))
                    {
                        return new[] { Program.Error("instance-exists", "instance-name", name ?? "", "server", server) };
                    }
                    instance = new Instance { Technology = technology };
                    lock (Program.Lock) instance.Id = s_nextId++;
                    m_instances.Add(instance);
                    s.Params["instance-id"] = instance.Id.ToString();
                }
                else if (instance == null)
                {
                    return new[] { Program.Error("unknown-instance", "instance-id", s.P("instance-id")) };
                }
                instance.Uninstalled = s.P("setup-mode") == "uninstall";
                instance.Server = server;
                instance.Name = name;
                instance.Params = s.Params.Where(p => p.Key != "setup-mode").ToDictionary(p => p.Key, p => p.Value);
            }
            return Install(s);
        }
    }
}

// Part of the GUI server stand-in (see GuiServer.cs): the apptier wizards' own requests (install, edit, uninstall of each technology: the common path and os, storage, vcenter, db2, dotnet, sql, sybase, the uninstall wizard); ApptierMore.cs and ApptierWeb.cs hold the others.
// The instances the apptier setups install are kept per GUI server: each has its technology, environment, tier, server
// and the parameters it was set up with; edit and uninstall start from them, an uninstalled one can be recovered.
using System;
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
        public string Environment;
        public string Tier;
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
            Instance instance = FindInstance(s.P("instance-id"));
            switch (type)
            {
                case "start-installer":
                    if (s.P("setup-mode") != "install")
                    {
                        // Edit and uninstall go on from the parameters the instance was set up with.
                        if (instance == null || instance.Technology != technology) return Program.Error("unknown-instance", "instance-id", s.P("instance-id"));
                        string mode = s.P("setup-mode");
                        foreach (KeyValuePair<string, string> pair in instance.Params) s.Params[pair.Key] = pair.Value;
                        s.Params["setup-mode"] = mode;
                    }
                    string agentType;
                    lock (Program.Lock)
                    {
                        if (!Program.Technologies.TryGetValue(technology, out agentType)) return Program.Error("unknown-technology", "technology-code", technology);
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
                    break;
                case "setup":
                    if (technology != "") return Start(s, ApptierSetup(s, technology));
                    break;
            }
            if (request.SelectSingleNode("required-response-elements/recovered-instance-id") != null)
            {
                // The instances of this technology uninstalled earlier, whose data a new one can take over.
                List<string> recovered = m_instances.Where(i => i.Uninstalled && i.Technology == technology).Select(i => i.Id.ToString()).ToList();
                return Program.Response(Program.Field("recovered-instance-id", s.Params.ContainsKey("recovered-instance-id") ? s.P("recovered-instance-id") : null, recovered)
                    + Required(s, request, "recovered-instance-id"));
            }
            return ApptierMore(s, type, request) ?? ApptierWeb(s, type, request);
        }

        /// <summary>The generic answer to the request's other required elements.</summary>
        private string Required(Session s, XmlElement request, params string[] answered)
        {
            string fields = "", error;
            foreach (XmlNode required in request.SelectNodes("required-response-elements/*"))
            {
                if (answered.Contains(required.Name)) continue;
                fields += RequiredField(s, required.Name, out error);
            }
            return fields;
        }

        private Instance FindInstance(string id)
        {
            lock (m_instances)
            {
                return m_instances.FirstOrDefault(i => i.Id.ToString() == id && !i.Uninstalled);
            }
        }

        /// <summary>setup of an apptier: installs, updates or uninstalls the instance, then the tier joins its environment.</summary>
        private IEnumerable<string> ApptierSetup(Session s, string technology)
        {
            Dictionary<string, string> values = s.Params.Where(p => !p.Key.StartsWith("setup-") && p.Key != "language-code").ToDictionary(p => p.Key, p => p.Value);
            string server = values.Where(p => p.Key.EndsWith("server-machine-name") && p.Value != "").Select(p => p.Value).FirstOrDefault() ?? "";
            string name = values.Where(p => (p.Key == "instance-name" || p.Key.EndsWith("-instance-name") || p.Key.EndsWith("-instance")) && p.Value != "").Select(p => p.Value).FirstOrDefault() ?? server;
            lock (m_instances)
            {
                Instance instance = m_instances.FirstOrDefault(i => i.Id.ToString() == s.P("instance-id") && !i.Uninstalled);
                if (s.P("setup-mode") == "install")
                {
                    if (m_instances.Any(i => !i.Uninstalled && i.Technology == technology && i.Server == server && i.Name == name))
                    {
                        return new[] { Program.Error("instance-exists", "instance-name", name, "server", server) };
                    }
                    instance = new Instance { Id = m_instances.Count + 1, Technology = technology, Environment = s.P("environment-name"), Tier = s.P("apptier-name") };
                    m_instances.Add(instance);
                    s.Params["instance-id"] = instance.Id.ToString();
                    values["instance-id"] = instance.Id.ToString();
                }
                else if (instance == null)
                {
                    return new[] { Program.Error("unknown-instance", "instance-id", s.P("instance-id")) };
                }
                instance.Uninstalled = s.P("setup-mode") == "uninstall";
                if (!instance.Uninstalled)
                {
                    instance.Server = server;
                    instance.Name = name;
                    instance.Params = values;
                }
            }
            return Install(s);
        }
    }
}

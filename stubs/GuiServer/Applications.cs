// Part of the GUI server stand-in (see GuiServer.cs): the applications form's requests (services in-applications-*).
// Applications (environments) with their application tiers, the connections between tiers, the instances the
// apptier setups installed (each linked to one or more tiers), application templates, SLA and location
// definitions: all of it made by the requests. An application type is "New" (the form's user-defined type) or
// a template saved from a customized application; technologies and rules show as their codes and values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace GuiServer
{
    /// <summary>An application tier: its technology, its place on the map (percent of the map) and its id.</summary>
    internal class AppTier
    {
        public int Id;
        public string Name;
        public string Technology;
        public int X, Y;
    }

    /// <summary>An application (environment) of the GUI server.</summary>
    internal class App
    {
        public int Id;
        public string Name;
        public string Type;
        public string Vendor;
        public string Proxy;
        public readonly List<AppTier> Tiers = new List<AppTier>();
        /// <summary>Connections, producer tier id to consumer tier id.</summary>
        public readonly List<KeyValuePair<int, int>> Connections = new List<KeyValuePair<int, int>>();
    }

    /// <summary>An instance an apptier setup installed, linked to the tiers it serves.</summary>
    internal class AppInstance
    {
        public int Id;
        public string Technology;
        public string Name;
        public string Server;
        public string Sla = "";
        public Dictionary<string, string> Params;
        public readonly SortedSet<int> Tiers = new SortedSet<int>();
    }

    /// <summary>An SLA or location definition of an application.</summary>
    internal class Definition
    {
        public int Id;
        public string App;
        public string Type;
        public string Name;
        public string Proxy;
        public string Yellow, Red, NonResponding;
        public List<string> Rules = new List<string>();
    }

    internal partial class Gui
    {
        private const string USER_DEFINED = "New";
        private const string AVAILABILITY = "AVAILABILITY";
        internal static readonly List<App> Apps = new List<App>();
        internal static readonly List<AppInstance> SetupInstances = new List<AppInstance>();
        private static readonly Dictionary<string, App> Templates = new Dictionary<string, App>();
        private static readonly List<Definition> Definitions = new List<Definition>();
        private static int s_nextId = 1;
        private static readonly HashSet<string> Types = new HashSet<string>
        {
            "get-proxies", "get-nodes", "get-applications-types", "get-database-vendor", "get-application-type", "create-environment", "load-application",
            "get-environment", "get-environment-apptiers", "custom-save-environment", "refresh-cache", "get-instances", "get-technologies", "custom-start",
            "custom-add-apptier", "custom-rename-apptier", "custom-delete-apptier", "custom-add-connection", "custom-delete-connection", "save-template",
            "get-adoptable-instances", "adopt-instances", "get-tiers", "move-instance", "disconnect-instance", "get-sla-types", "get-slas-by-type",
            "set-instance-availability", "get-locations", "get-sla", "get-location", "delete-sla", "delete-location", "save-sla", "save-location",
            "get-available-rules-filtered", "get-location-rules-filtered"
        };

        /// <summary>An answer to a request of this kind, or null when the request is not one of them.</summary>
        private string Applications(Session s, string type, XmlElement request)
        {
            if (s.Service == null || !s.Service.StartsWith("in-applications-") || !Types.Contains(type)) return null;
            lock (Program.Lock)
            {
                App app = FindApp(s.P("environment-name"));
                switch (type)
                {
                    case "get-proxies":
                    {
                        StringBuilder proxies = new StringBuilder("<proxies>");
                        foreach (string proxy in Proxies()) proxies.Append("<proxy-alias>" + Program.Esc(proxy) + "</proxy-alias>");
                        return Program.Response(proxies.Append("</proxies>").ToString());
                    }
                    case "get-nodes":
                        return Program.Response(Rowset(Proxies().Select(p => Row("PROXY", p))));
                    case "get-applications-types":
                    {
                        StringBuilder types = new StringBuilder("<applications>" + AppXml(new App { Type = USER_DEFINED, Name = "" }));
                        foreach (App template in Templates.Values) types.Append(AppXml(template));
                        return Program.Response(types.Append("</applications>").ToString());
                    }
                    case "get-database-vendor":
                        return Program.Response("<db-vendors><enabled>false</enabled></db-vendors>");
                    case "get-application-type":
                    {
                        // The application itself once created, else its type's map (a template's, or none for New).
                        App shown = s.P("use-existing-environment") == "true" ? Apps.FirstOrDefault(a => a.Id.ToString() == s.P("application-id")) : null;
                        if (shown == null && !Templates.TryGetValue(s.P("application-type"), out shown)) shown = new App { Type = s.P("application-type"), Name = "" };
                        return Program.Response(AppXml(shown));
                    }
                    case "create-environment":
                        return CreateEnvironment(s);
                    case "load-application":
                        app = Apps.FirstOrDefault(a => a.Id.ToString() == s.P("application-id"));
                        return app == null ? Program.Error("unknown-application", "application-id", s.P("application-id")) : Program.Response(AppXml(app));
                    case "get-environment":
                    case "get-environment-apptiers":
                    case "custom-save-environment":
                        if (app == null) return Program.Error("unknown-environment", "environment-name", s.P("environment-name"));
                        if (type == "custom-save-environment") SaveEnvironment(app, (XmlElement)request.SelectSingleNode("application"));
                        return Program.Response(AppXml(app));
                    case "refresh-cache":
                        return Program.Response("");
                    case "get-instances":
                        return app == null ? Program.Error("unknown-environment", "environment-name", s.P("environment-name")) : InstancesRows(app, s.P("apptier-name"), s.P("is-cluster") == "true");
                    case "get-technologies":
                    {
                        StringBuilder technologies = new StringBuilder("<technologies>");
                        foreach (string code in Program.Technologies.Keys)
                        {
                            technologies.Append("<technology><code>" + Program.Esc(code) + "</code><name>" + Program.Esc(code) + "</name></technology>");
                        }
                        return Program.Response(technologies.Append("</technologies>").ToString());
                    }
                    case "custom-start":
                        return app == null ? Program.Error("unknown-environment", "environment-name", s.P("environment-name")) : Program.Response(CustomXml(app));
                    case "custom-add-apptier":
                    {
                        if (app == null) return Program.Error("unknown-environment", "environment-name", s.P("environment-name"));
                        string name = s.P("apptier-name");
                        for (int i = 2; app.Tiers.Any(t => t.Name == name); i++) name = s.P("apptier-name") + "_" + i;
                        AppTier tier = new AppTier { Id = s_nextId++, Name = name, Technology = s.P("technology-code"), X = 10 + 10 * (app.Tiers.Count % 8), Y = 10 + 20 * (app.Tiers.Count / 8 % 4) };
                        app.Tiers.Add(tier);
                        SyncEnvironment(app);
                        return Program.Response("<apptier>" + CustomTier(tier) + "</apptier>");
                    }
                    case "custom-rename-apptier":
                    case "custom-delete-apptier":
                    {
                        AppTier tier = app == null ? null : app.Tiers.FirstOrDefault(t => t.Id.ToString() == s.P("apptier-id"));
                        if (tier == null) return Program.Error("unknown-apptier", "apptier-id", s.P("apptier-id"));
                        if (type == "custom-delete-apptier")
                        {
                            if (TierInstances(tier).Any()) return Program.Error("apptier-has-instances", "apptier-name", tier.Name);
                            app.Tiers.Remove(tier);
                            app.Connections.RemoveAll(c => c.Key == tier.Id || c.Value == tier.Id);
                        }
                        else
                        {
                            if (app.Tiers.Any(t => t != tier && t.Name == s.P("apptier-name"))) return Program.Error("apptier-name-exists", "apptier-name", s.P("apptier-name"));
                            tier.Name = s.P("apptier-name");
                        }
                        SyncEnvironment(app);
                        return Program.Response("");
                    }
                    case "custom-add-connection":
                    case "custom-delete-connection":
                    {
                        if (app == null) return Program.Error("unknown-environment", "environment-name", s.P("environment-name"));
                        KeyValuePair<int, int> connection = new KeyValuePair<int, int>(int.Parse(s.P("producer")), int.Parse(s.P("consumer")));
                        app.Connections.Remove(connection);
                        if (type == "custom-add-connection") app.Connections.Add(connection);
                        return Program.Response("");
                    }
                    case "save-template":
                    {
                        if (Templates.ContainsKey(s.P("template-name"))) return Program.Error("template-exists", "template-name", s.P("template-name"));
                        App template = new App { Name = "", Type = s.P("template-name") };
                        SaveEnvironment(template, (XmlElement)request.SelectSingleNode("application"));
                        Templates[template.Type] = template;
                        return Program.Response("");
                    }
                    case "get-adoptable-instances":
                    {
                        AppTier tier = app == null ? null : app.Tiers.FirstOrDefault(t => t.Name == s.P("apptier-name"));
                        if (tier == null) return Program.Error("unknown-apptier", "apptier-name", s.P("apptier-name"));
                        return Program.Response(Rowset(SetupInstances.Where(i => i.Technology == tier.Technology && !i.Tiers.Contains(tier.Id)).Select(i =>
                            Row("INSTANCE_ID", i.Id.ToString(), "INSTANCE_NAME", i.Name, "INSTANCE_SERVER_NAME", i.Server, "ENVIRONMENTS_LINKS", Links(i)))));
                    }
                    case "adopt-instances":
                    {
                        AppTier tier = app == null ? null : app.Tiers.FirstOrDefault(t => t.Name == s.P("apptier-name"));
                        if (tier == null) return Program.Error("unknown-apptier", "apptier-name", s.P("apptier-name"));
                        foreach (XmlNode id in request.SelectNodes("instance-id"))
                        {
                            AppInstance instance = SetupInstances.FirstOrDefault(i => i.Id.ToString() == id.InnerText);
                            if (instance != null) instance.Tiers.Add(tier.Id);
                        }
                        return Program.Response("");
                    }
                    case "get-tiers":
                    {
                        AppInstance instance = SetupInstances.FirstOrDefault(i => i.Id.ToString() == s.P("entity-id"));
                        List<KeyValuePair<App, AppTier>> tiers = Apps.SelectMany(a => a.Tiers.Select(t => new KeyValuePair<App, AppTier>(a, t)))
                            .Where(p => p.Value.Technology == s.P("technology-code") && (instance == null || !instance.Tiers.Contains(p.Value.Id))).ToList();
                        return Program.Response(TierField("this", tiers.Where(p => p.Key.Id.ToString() == s.P("application-id")))
                            + TierField("all", tiers.Where(p => p.Key.Id.ToString() != s.P("application-id"))));
                    }
                    case "move-instance":
                    case "disconnect-instance":
                    {
                        AppInstance instance = SetupInstances.FirstOrDefault(i => i.Id.ToString() == s.P("entity-id"));
                        string from = type == "move-instance" ? s.P("old-apptier-id") : s.P("apptier-id");
                        if (instance == null || !instance.Tiers.Remove(int.Parse(from))) return Program.Error("unknown-instance", "entity-id", s.P("entity-id"));
                        if (type == "move-instance") instance.Tiers.Add(int.Parse(s.P("new-apptier-id")));
                        return Program.Response("");
                    }
                    case "get-sla-types":
                    {
                        List<string> types = new List<string> { AVAILABILITY };
                        if (app != null) types.AddRange(app.Tiers.Select(t => t.Technology).Distinct().OrderBy(t => t, StringComparer.Ordinal));
                        return Program.Response(Rowset(types.Select(t => SlaType(t))));
                    }
                    case "get-slas-by-type":
                    {
                        if (app == null) return Program.Error("unknown-environment", "environment-name", s.P("environment-name"));
                        string slaType = s.P("SLA_NAME");
                        string rows = slaType == AVAILABILITY
                            ? Rowset(AppInstances(app).Select(i => Row("INSTANCE_ID", i.Id.ToString(), "TECHNOLOGY", i.Technology, "SERVER_NAME", i.Server, "INSTANCE_NAME", i.Name, "SLA", i.Sla)))
                            : Rowset(Definitions.Where(d => d.App == app.Name && d.Type == slaType).Select(d => Row("ID", d.Id.ToString(), "DEFINITION_NAME", d.Name,
                                "RULES", string.Join(", ", d.Rules), "YELLOW", d.Yellow, "RED", d.Red, "NON_RESPONDING", d.NonResponding, "PROXY", d.Proxy)));
                        return Program.Response("<sla-type>" + SlaType(slaType).Replace("<row>", "").Replace("</row>", "") + "</sla-type>" + rows);
                    }
                    case "set-instance-availability":
                    {
                        AppInstance instance = SetupInstances.FirstOrDefault(i => i.Id.ToString() == s.P("INSTANCE_ID"));
                        if (instance == null) return Program.Error("unknown-instance", "INSTANCE_ID", s.P("INSTANCE_ID"));
                        instance.Sla = s.P("SLA");
                        return Program.Response("");
                    }
                    case "get-locations":
                        return Program.Response(Rowset(Definitions.Where(d => app != null && d.App == app.Name && d.Type == null).Select(d =>
                            Row("ID", d.Id.ToString(), "DEFINITION_NAME", d.Name, "RULES", string.Join(", ", d.Rules), "PROXY", d.Proxy))));
                    case "get-sla":
                    case "get-location":
                    {
                        Definition d = Definitions.FirstOrDefault(x => x.Id.ToString() == s.P("ID"));
                        if (d == null) return Program.Error("unknown-definition", "ID", s.P("ID"));
                        return Program.Response("<DEFINITION_NAME>" + Program.Esc(d.Name) + "</DEFINITION_NAME><PROXY>" + Program.Esc(d.Proxy) + "</PROXY><YELLOW>" + Program.Esc(d.Yellow)
                            + "</YELLOW><RED>" + Program.Esc(d.Red) + "</RED><NON_RESPONDING>" + Program.Esc(d.NonResponding) + "</NON_RESPONDING>"
                            + string.Concat(d.Rules.Select(r => "<RULE>" + Program.Esc(r) + "</RULE>")));
                    }
                    case "delete-sla":
                    case "delete-location":
                        return Definitions.RemoveAll(d => d.Id.ToString() == s.P("ID")) == 0 ? Program.Error("unknown-definition", "ID", s.P("ID")) : Program.Response("");
                    case "save-sla":
                    case "save-location":
                        return SaveDefinition(s, app, type == "save-sla" ? s.P("SLA_NAME") : null, request);
                    case "get-available-rules-filtered":
                    case "get-location-rules-filtered":
                    {
                        // An SLA's rules are the instances of its technology in the application; a location's, the
                        // address rules the other locations of the proxy use.
                        IEnumerable<string> rules = type == "get-available-rules-filtered"
                            ? (app == null ? new string[0] : AppInstances(app).Where(i => i.Technology == s.P("SLA_NAME")).Select(i => i.Name))
                            : Definitions.Where(d => d.Type == null && d.Proxy == s.P("PROXY")).SelectMany(d => d.Rules);
                        return Program.Response(Rowset(rules.Distinct().Where(r => r.Contains(s.P("filter"))).Select(r => Row("RULE", r))));
                    }
                }
            }
            return null;
        }

        /// <summary>The proxies an application can be monitored through: this server's own FocalPoint and those it knows.</summary>
        private List<string> Proxies()
        {
            List<string> proxies = new List<string> { Host };
            proxies.AddRange(m_proxies.Keys.Where(k => k != Host).OrderBy(k => k, StringComparer.Ordinal));
            return proxies;
        }

        /// <summary>The application of this name: one the requests created, or an environment the server was started with.</summary>
        private static App FindApp(string name)
        {
            App app = Apps.FirstOrDefault(a => a.Name == name);
            if (app == null && name != "" && Program.Environments.ContainsKey(name))
            {
                app = new App { Id = s_nextId++, Name = name, Type = USER_DEFINED, Proxy = "" };
                foreach (string tier in Program.Environments[name]) app.Tiers.Add(new AppTier { Id = s_nextId++, Name = tier, Technology = "", X = 10 + 10 * app.Tiers.Count, Y = 10 });
                Apps.Add(app);
            }
            return app;
        }

        private string CreateEnvironment(Session s)
        {
            App app = Apps.FirstOrDefault(a => a.Id.ToString() == s.P("application-id"));
            string name = s.P("application-name");
            if (name == "") return Program.Error("application-name", "application-name", name);
            if ((app == null || app.Name != name) && FindApp(name) != null && s.P("must-be-empty") == "true")
            {
                return Program.Error("application-exists", "application-name", name);
            }
            if (app != null && s.P("delete-and-create") == "true")
            {
                if (AppInstances(app).Any()) return Program.Error("application-has-instances", "application-name", app.Name);
                Apps.Remove(app);
                Program.Environments.Remove(app.Name);
                app = null;
            }
            if (app == null)
            {
                app = new App { Id = s_nextId++, Type = s.P("application-type") };
                App template;
                if (Templates.TryGetValue(app.Type, out template))
                {
                    Dictionary<int, int> ids = new Dictionary<int, int>();
                    foreach (AppTier tier in template.Tiers)
                    {
                        ids[tier.Id] = s_nextId;
                        app.Tiers.Add(new AppTier { Id = s_nextId++, Name = tier.Name, Technology = tier.Technology, X = tier.X, Y = tier.Y });
                    }
                    app.Connections.AddRange(template.Connections.Select(c => new KeyValuePair<int, int>(ids[c.Key], ids[c.Value])));
                }
                Apps.Add(app);
            }
            Program.Environments.Remove(app.Name ?? "");
            app.Name = name;
            app.Vendor = s.P("db-vendor");
            app.Proxy = s.P("proxy-alias");
            SyncEnvironment(app);
            return Program.Response(AppXml(app));
        }

        /// <summary>The environment list the apptier setups offer follows the application's tiers.</summary>
        private static void SyncEnvironment(App app)
        {
            Program.Environments[app.Name] = new SortedSet<string>(app.Tiers.Select(t => t.Name), StringComparer.Ordinal);
        }

        /// <summary>The customized map (custom-save-environment, save-template): tier places and the connections, by tier name.</summary>
        private static void SaveEnvironment(App app, XmlElement xml)
        {
            if (xml == null) return;
            List<AppTier> tiers = new List<AppTier>();
            foreach (XmlNode node in xml.SelectNodes("apptier"))
            {
                string id = Program.Text(node, "apptier-id");
                AppTier tier = app.Tiers.FirstOrDefault(t => t.Id.ToString() == id) ?? new AppTier { Id = s_nextId++ };
                tier.Name = Program.Text(node, "apptier-name");
                tier.Technology = Program.Text(node, "technology-code");
                tier.X = int.Parse(Program.Text(node, "x"));
                tier.Y = int.Parse(Program.Text(node, "y"));
                tiers.Add(tier);
            }
            tiers.AddRange(app.Tiers.Where(t => !tiers.Contains(t) && TierInstances(t).Any()));
            app.Tiers.Clear();
            app.Tiers.AddRange(tiers);
            app.Connections.Clear();
            foreach (XmlNode node in xml.SelectNodes("connection"))
            {
                AppTier producer = tiers.FirstOrDefault(t => t.Name == Program.Text(node, "producer")), consumer = tiers.FirstOrDefault(t => t.Name == Program.Text(node, "consumer"));
                if (producer != null && consumer != null) app.Connections.Add(new KeyValuePair<int, int>(producer.Id, consumer.Id));
            }
            if (app.Name != "") SyncEnvironment(app);
        }

        private string SaveDefinition(Session s, App app, string slaType, XmlElement request)
        {
            if (app == null) return Program.Error("unknown-environment", "environment-name", s.P("environment-name"));
            Definition d = Definitions.FirstOrDefault(x => s.P("is-edit") == "true" && x.Id.ToString() == s.P("ID"));
            if (Definitions.Any(x => x != d && x.App == app.Name && x.Type == slaType && x.Name == s.P("DEFINITION_NAME")))
            {
                return Program.Error("definition-exists", "DEFINITION_NAME", s.P("DEFINITION_NAME"));
            }
            if (d == null)
            {
                d = new Definition { Id = s_nextId++, App = app.Name, Type = slaType };
                Definitions.Add(d);
            }
            d.Name = s.P("DEFINITION_NAME");
            d.Proxy = s.P("PROXY");
            d.Yellow = s.P("YELLOW");
            d.Red = s.P("RED");
            d.NonResponding = s.P("NON_RESPONDING");
            d.Rules = request.SelectNodes("RULE").Cast<XmlNode>().Select(n => n.InnerText).ToList();
            return Program.Response("");
        }

        private static IEnumerable<AppInstance> TierInstances(AppTier tier)
        {
            return SetupInstances.Where(i => i.Tiers.Contains(tier.Id));
        }

        private static IEnumerable<AppInstance> AppInstances(App app)
        {
            return SetupInstances.Where(i => app.Tiers.Any(t => i.Tiers.Contains(t.Id)));
        }

        /// <summary>The applications and tiers an instance serves ("application/tier").</summary>
        private static string Links(AppInstance instance)
        {
            return string.Join(", ", Apps.SelectMany(a => a.Tiers.Where(t => instance.Tiers.Contains(t.Id)).Select(t => a.Name + "/" + t.Name)));
        }

        /// <summary>The application as the form reads it (//application with its apptiers and connections).</summary>
        private static string AppXml(App app)
        {
            StringBuilder xml = new StringBuilder("<application application-id=\"" + app.Id + "\" application-name=\"" + Program.Esc(app.Name) + "\" application-type=\""
                + Program.Esc(app.Type) + "\" locations=\"true\" action-items=\"false\" has-instances=\"" + AppInstances(app).Any().ToString().ToLower()
                + "\" proxy-alias=\"" + Program.Esc(app.Proxy) + "\"" + (string.IsNullOrEmpty(app.Vendor) ? "" : " db-vendor=\"" + Program.Esc(app.Vendor) + "\"") + "><apptiers>");
            foreach (AppTier tier in app.Tiers)
            {
                string sdk;
                Program.Technologies.TryGetValue(tier.Technology, out sdk);
                List<AppInstance> instances = TierInstances(tier).ToList();
                xml.Append("<apptier id=\"" + tier.Id + "\" sdk=\"" + Program.Esc(sdk) + "\" x=\"" + tier.X + "\" y=\"" + tier.Y + "\" name=\"" + Program.Esc(tier.Name)
                    + "\" tooltip=\"\" instances-count=\"" + instances.Count + "\" force-instance-view=\"false\" action-items=\"false\" recommend=\"false\" enable-adopt=\""
                    + SetupInstances.Any(i => i.Technology == tier.Technology && !i.Tiers.Contains(tier.Id)).ToString().ToLower() + "\" enabled=\"true\" cluster-exist=\""
                    + instances.Any(i => Clusters.Any(c => c.Members.Contains(i.Id))).ToString().ToLower() + "\" technology=\"" + Program.Esc(tier.Technology) + "\"/>");
            }
            xml.Append("</apptiers>");
            foreach (KeyValuePair<int, int> c in app.Connections) xml.Append("<connection producer=\"" + c.Key + "\" consumer=\"" + c.Value + "\"/>");
            return xml.Append("</application>").ToString();
        }

        private static string CustomTier(AppTier tier)
        {
            return "<apptier-id>" + tier.Id + "</apptier-id><apptier-name>" + Program.Esc(tier.Name) + "</apptier-name><technology-code>" + Program.Esc(tier.Technology)
                + "</technology-code><rename-enabled>true</rename-enabled><delete-enabled>" + (!TierInstances(tier).Any()).ToString().ToLower()
                + "</delete-enabled><x>" + tier.X + "</x><y>" + tier.Y + "</y>";
        }

        /// <summary>The map being customized (custom-start): tiers and connections as elements, by tier id.</summary>
        private static string CustomXml(App app)
        {
            StringBuilder xml = new StringBuilder("<application>");
            foreach (AppTier tier in app.Tiers) xml.Append("<apptier>" + CustomTier(tier) + "</apptier>");
            foreach (KeyValuePair<int, int> c in app.Connections)
            {
                xml.Append("<connection><producer>" + c.Key + "</producer><consumer>" + c.Value + "</consumer><delete-enabled>true</delete-enabled></connection>");
            }
            return xml.Append("</application>").ToString();
        }

        /// <summary>The instances table of a tier, or its clusters (the clusters holding the tier's instances).</summary>
        private static string InstancesRows(App app, string tierName, bool clusters)
        {
            AppTier tier = app.Tiers.FirstOrDefault(t => t.Name == tierName);
            if (tier == null) return Program.Error("unknown-apptier", "apptier-name", tierName);
            List<AppInstance> instances = TierInstances(tier).ToList();
            if (clusters)
            {
                return Program.Response(Rowset(Clusters.Where(c => c.Members.Any(id => instances.Any(i => i.Id == id))).Select(c => Row("CLUSTER_ID", c.Id.ToString(),
                    "FIRST_INSTANCE_ID", c.Members.First().ToString(), "CLUSTER_NAME", c.Name, "INSTANCES_AMOUNT", c.Members.Count.ToString(),
                    "EDIT_ALLOWED", "true", "DISCONNECT_ALLOWED", "false"))));
            }
            return Program.Response(Rowset(instances.Select(i => Row("INSTANCE_ID", i.Id.ToString(), "INSTANCE_NAME", i.Name, "INSTANCE_SERVER_NAME", i.Server,
                "EDIT_ALLOWED", "true", "DISCONNECT_ALLOWED", (i.Tiers.Count > 1).ToString().ToLower(), "ACTION_ITEMS", ""))));
        }

        /// <summary>A tier combo of the move dialog: the tiers offered, the first one selected.</summary>
        private static string TierField(string name, IEnumerable<KeyValuePair<App, AppTier>> tiers)
        {
            return "<" + name + "><enabled>true</enabled><detected>" + Rowset(tiers.Select(p => Row("name", p.Key.Name + "/" + p.Value.Name, "value", p.Value.Id.ToString())))
                + "</detected><selected>" + Rowset(tiers.Take(1).Select(p => Row("value", p.Value.Id.ToString()))) + "</selected></" + name + ">";
        }

        /// <summary>An SLA type: availability (per instance) or the rule-based SLA of a technology.</summary>
        private static string SlaType(string type)
        {
            return Row("SLA_NAME", type, "AVAILABILITY", (type == AVAILABILITY).ToString().ToLower(), "SHOW_NON_RESPONDING", (type != AVAILABILITY).ToString().ToLower());
        }

        internal static string Row(params string[] nameValues)
        {
            StringBuilder row = new StringBuilder("<row>");
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
            {
                row.Append("<" + nameValues[i] + ">" + Program.Esc(nameValues[i + 1]) + "</" + nameValues[i] + ">");
            }
            return row.Append("</row>").ToString();
        }

        internal static string Rowset(IEnumerable<string> rows)
        {
            return "<rowset>" + string.Concat(rows) + "</rowset>";
        }

        /// <summary>
        /// The setup of an application tier's instance ended (setup-process apptier-XX): an install adds the
        /// instance to its application's tier, an edit takes its new values, an uninstall removes it.
        /// </summary>
        private static void Installed(Session s)
        {
            if (!s.P("setup-process").StartsWith("apptier-") || s.P("is-cluster") == "true") return;
            lock (Program.Lock)
            {
                AppInstance instance = SetupInstances.FirstOrDefault(i => i.Id.ToString() == s.P("instance-id"));
                string mode = s.P("setup-mode").ToUpperInvariant();
                if (mode == "UNINSTALL")
                {
                    SetupInstances.Remove(instance);
                    foreach (AppCluster cluster in Clusters) cluster.Members.Remove(instance == null ? 0 : instance.Id);
                    return;
                }
                if (instance == null || mode == "INSTALL")
                {
                    // The id the apptier setup gave the instance (Apptier.cs), so both lists name it alike.
                    int id;
                    instance = new AppInstance { Id = int.TryParse(s.P("instance-id"), out id) ? id : s_nextId++, Technology = s.P("setup-process").Substring("apptier-".Length) };
                    SetupInstances.Add(instance);
                }
                instance.Params = new Dictionary<string, string>(s.Params);
                instance.Name = ParamEnding(s, "instance-name") ?? instance.Technology + instance.Id;
                instance.Server = ParamEnding(s, "server-machine-name") ?? "";
                App app = FindApp(s.P("environment-name"));
                if (app == null || s.P("apptier-name") == "") return;
                AppTier tier = app.Tiers.FirstOrDefault(t => t.Name == s.P("apptier-name"));
                if (tier == null)
                {
                    tier = new AppTier { Id = s_nextId++, Name = s.P("apptier-name"), Technology = instance.Technology, X = 10 + 10 * (app.Tiers.Count % 8), Y = 10 };
                    app.Tiers.Add(tier);
                }
                if (tier.Technology == "") tier.Technology = instance.Technology;
                instance.Tiers.Add(tier.Id);
            }
        }

        private static string ParamEnding(Session s, string suffix)
        {
            return s.Params.Where(p => p.Key.EndsWith(suffix) && p.Key != "handle-" + suffix && p.Value != "").OrderBy(p => p.Key.Length).Select(p => p.Value).FirstOrDefault();
        }
    }
}

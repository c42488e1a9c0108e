// Part of the GUI server stand-in (see GuiServer.cs): the apptier wizards of web and j2ee and the cluster modes.
// A web instance's type names the properties step the wizard shows next (web-dialog-resource-id); the values the
// server would detect on the monitored server (versions, applications, web sites) are those found there (ApptierMore.cs:
// its apm-databases.xml and the instances set up on it before) of the session's web or J2EE type, and the session's
// value: a field with nothing detected comes back disabled. After the setup of a cluster
// session (is-cluster) a cluster (Cluster.cs) is made of the instance set up (Applications.cs), or an edited cluster's
// instances take the new values; the cluster servers step adds or removes an instance on a server whose agent
// answers; a cluster uninstall removes the cluster and its instances.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace GuiServer
{
    internal partial class Gui
    {
        /// <summary>
        /// The web types and the step each names: the J2EE and web server types the web wizard's steps name
        /// (StepWebProperties), then the types of its other instance steps, named as those steps are.
        /// </summary>
        private static readonly string[][] WebTypes =
        {
            new[] { "WebLogic", "StepWebInstanceProperties" }, new[] { "Apache", "StepWebInstanceProperties" },
            new[] { "iPlanet", "StepWebInstanceProperties" }, new[] { "WebSphere", "StepWebInstanceProperties" },
            new[] { "Tomcat", "StepWebInstanceProperties" }, new[] { "Sun ONE", "StepWebInstanceProperties" },
            new[] { "SAP WAS J2EE", "StepWebInstanceProperties" }, new[] { "Other J2EE", "StepWebInstanceProperties" },
            new[] { "IIS", "StepWebInstancePropertiesIIS" }, new[] { "Oracle", "StepWebInstancePropertiesOracle" },
            new[] { "SAPABAP", "StepWebInstancePropertiesSAPABAP" }
        };

        /// <summary>The fields whose values the server detects on the monitored server.</summary>
        private static readonly HashSet<string> Detected = new HashSet<string>
        {
            "web-server-version", "web-application-used", "web-application-used-version", "web-detected-web-site", "web-server-bits",
            "web-real-name", "j2ee-version", "j2ee-application-instance"
        };

        /// <summary>An answer to a request of this kind, or null when the request is not one of them.</summary>
        private string ApptierWeb(Session s, string type, XmlElement request)
        {
            bool web = s.P("setup-process") == "apptier-WW", j2ee = s.P("setup-process") == "apptier-JE";
            foreach (XmlElement complex in request.SelectNodes("parameters/complex"))
            {
                s.Params[complex.GetAttribute("name")] = complex.InnerXml.Trim();
            }
            if (type == "get-cluster-servers") ClusterSetUp(s);
            AppCluster cluster;
            List<AppInstance> instances;
            lock (Program.Lock)
            {
                cluster = Clusters.FirstOrDefault(c => c.Id.ToString() == s.P("cluster-id"));
                instances = cluster == null ? new List<AppInstance>() : SetupInstances.Where(i => cluster.Members.Contains(i.Id)).ToList();
            }
            switch (type)
            {
                case "get-cluster-instance":
                    // An Oracle cluster is the Oracle cluster form's (Cluster.cs); the others open the wizard of their first instance.
                    if (instances.Count == 0 || instances[0].Technology == "OR") return null;
                    foreach (KeyValuePair<string, string> pair in instances[0].Params.Where(p => !s.Params.ContainsKey(p.Key))) s.Params[pair.Key] = pair.Value;
                    s.Params["instance-id"] = instances[0].Id.ToString();
                    return Program.Response("<instance-id>" + instances[0].Id + "</instance-id>");
                case "get-cluster-servers":
                case "update-cluster-server":
                case "get-cluster-name":
                case "get-cluster-environment":
                case "cluster-uninstall-get-historical-data":
                case "cluster-uninstall-set-historical-data":
                case "get-cluster-uninstall-summary":
                case "cluster-uninstall":
                    if (cluster == null) return Program.Error("unknown-cluster", "cluster-id", s.P("cluster-id"));
                    break;
                case "check-cluster-action-items":
                    return Program.Response("<action-items-exist>" + s.Items.Any(i => !i.Done).ToString().ToLower() + "</action-items-exist>");
            }
            switch (type)
            {
                case "get-cluster-servers":
                    StringBuilder rows = new StringBuilder("<cluster-id>" + cluster.Id + "</cluster-id><rowset>");
                    foreach (string server in m_servers.Keys.OrderBy(k => k, StringComparer.Ordinal))
                    {
                        int count = instances.Count(i => i.Server == server);
                        rows.Append(Row("server", server, "server-id", server, "selected", (count > 0).ToString().ToLower(), "instances", count.ToString()));
                    }
                    return Program.Response(rows.Append("</rowset>").ToString());
                case "update-cluster-server":
                    return Start(s, UpdateClusterServer(s, cluster, instances[0], s.P("server-id"), s.P("add-to-cluster") == "true"));
                case "get-cluster-name":
                case "get-cluster-environment":
                    string environment;
                    instances[0].Params.TryGetValue("environment-name", out environment);
                    return Program.Response("<cluster-name>" + Program.Esc(cluster.Name) + "</cluster-name><environment-name>" + Program.Esc(environment) + "</environment-name>");
                case "cluster-uninstall-get-historical-data":
                case "cluster-uninstall-set-historical-data":
                    return Program.Response(Program.Field("show-historical-data", s.Params.ContainsKey("show-historical-data") ? s.P("show-historical-data") : "false"));
                case "get-cluster-uninstall-summary":
                    Session summary = new Session();
                    foreach (KeyValuePair<string, string> pair in instances[0].Params) summary.Params[pair.Key] = pair.Value;
                    summary.Params["collector-server-machine-name"] = string.Join(", ", instances.Select(i => i.Server));
                    return Program.Response(Program.Field("summary", Summary(summary)));
                case "cluster-uninstall":
                    return Start(s, UninstallCluster(s, cluster));
            }
            if (!web && !j2ee) return null;
            // The steps of a cluster's advanced edit ask as for a new one: the setup of an existing cluster edits it.
            if (cluster != null && s.P("setup-mode") == "install") s.Params["setup-mode"] = "edit";
            if (type == "apptier-edit")
            {
                // The instance edited: its values as its setup left them.
                AppInstance edited;
                lock (Program.Lock) edited = SetupInstances.FirstOrDefault(i => i.Id.ToString() == s.P("instance-id"));
                if (edited == null) return Program.Error("unknown-instance", "instance-id", s.P("instance-id"));
                foreach (KeyValuePair<string, string> pair in edited.Params.Where(p => !s.Params.ContainsKey(p.Key))) s.Params[pair.Key] = pair.Value;
            }
            StringBuilder fields = new StringBuilder();
            foreach (XmlNode required in request.SelectNodes("required-response-elements/*"))
            {
                string name = required.Name;
                if (name == "web-type" || name == "j2ee-type")
                {
                    // A web cluster is a WebLogic or WebSphere one (the web step's clusters have only their detected
                    // instance); a J2EE instance is of the J2EE types.
                    IEnumerable<string> types = WebTypes.Select(t => t[0]);
                    if (j2ee) types = types.Where(t => t != "Apache" && t != "iPlanet" && WebTypes.First(w => w[0] == t)[1] == "StepWebInstanceProperties");
                    else if (s.P("is-cluster") == "true") types = new[] { "WebLogic", "WebSphere" };
                    fields.Append(Program.Field(name, s.Params.ContainsKey(name) ? s.P(name) : null, types.ToList()));
                }
                else if (name == "web-dialog-resource-id")
                {
                    string[] found = WebTypes.FirstOrDefault(t => t[0] == s.P("web-type"));
                    if (found == null) return Program.Error("web-type", "web-type", s.P("web-type"));
                    fields.Append(Program.Field(name, found[1]));
                }
                else if (Detected.Contains(name))
                {
                    // A detected web site, instance or J2EE application row carries the values the steps take from it.
                    fields.Append(DetectedField(s, web ? "WW" : "JE", name, s.P("collector-server-machine-name"), name == "web-real-name" || name == "web-detected-web-site"
                        ? new[] { "instance-identifier", "web-iis-instance-number", "web-configuration-file", "web-apache-configuration-file", "web-server-version", "web-server-bits" }
                        : name == "j2ee-application-instance" ? new[] { "j2ee-type", "j2ee-version", "j2ee-java-home", "j2ee-weblogic-started-by-node-manager" } : new string[0]));
                }
                else if (name == "web-ports")
                {
                    fields.Append("<web-ports><enabled>true</enabled><selected><rowset>");
                    foreach (XmlElement port in Program.Load("<ports>" + s.P(name) + "</ports>").SelectNodes("//parameter"))
                    {
                        fields.Append("<row>" + string.Concat(new[] { "ip", "port", "host-header", "ssl" }.Select(a => "<" + a + ">" + Program.Esc(port.GetAttribute(a)) + "</" + a + ">")) + "</row>");
                    }
                    fields.Append("</rowset></selected></web-ports>");
                }
                else
                {
                    continue;
                }
                required.ParentNode.RemoveChild(required);
            }
            if (fields.Length == 0) return null;
            foreach (XmlNode required in request.SelectNodes("required-response-elements/*"))
            {
                string error;
                fields.Append(RequiredField(s, required.Name, out error));
                if (error != null) return error;
            }
            return Program.Response(fields.ToString());
        }

        /// <summary>
        /// After the setup of a cluster session (is-cluster): an install makes the cluster, named by its instance name, of
        /// the instance set up (in the session's application tier, as Applications.cs links an instance); an edit gives
        /// each instance of the cluster the new values.
        /// </summary>
        private void ClusterSetUp(Session s)
        {
            if (s.P("is-cluster") != "true" || s.P("instance-id") == "") return;
            lock (Program.Lock)
            {
                AppCluster cluster = Clusters.FirstOrDefault(c => c.Id.ToString() == s.P("cluster-id"));
                if (cluster == null)
                {
                    string name = s.P("instance-identifier") != "" ? s.P("instance-identifier") : ParamEnding(s, "instance-name") ?? "";
                    Session install = new Session();
                    foreach (KeyValuePair<string, string> pair in s.Params.Where(p => p.Key != "is-cluster" && p.Key != "instance-id")) install.Params[pair.Key] = pair.Value;
                    Installed(install);
                    AppInstance first = SetupInstances.Last();
                    first.Id = int.Parse(s.P("instance-id"));
                    first.Name = name;
                    cluster = new AppCluster { Id = s_nextId++, Name = name, Members = new List<int> { first.Id } };
                    Clusters.Add(cluster);
                    s.Params["cluster-id"] = cluster.Id.ToString();
                }
                foreach (AppInstance instance in SetupInstances.Where(i => cluster.Members.Contains(i.Id)))
                {
                    instance.Params = new Dictionary<string, string>(s.Params);
                    instance.Params["instance-id"] = instance.Id.ToString();
                    instance.Params["collector-server-machine-name"] = instance.Server;
                }
            }
        }

        /// <summary>update-cluster-server: an instance of the cluster is installed on (or removed from) the server; its agent must answer.</summary>
        private IEnumerable<string> UpdateClusterServer(Session s, AppCluster cluster, AppInstance first, string server, bool add)
        {
            Dictionary<string, string> added;
            if (!m_servers.TryGetValue(server, out added))
            {
                yield return Program.Error("unknown-server", "server", server);
                yield break;
            }
            yield return Program.Progress(1, 2, "update-cluster-server", "server", server);
            string portText;
            int port;
            if (!added.TryGetValue("server-machine-port-" + server, out portText) || !int.TryParse(portText, out port)) port = 20702;
            if (!Program.AgentAnswers(server, port))
            {
                yield return Program.Error("no-listener", "server", server, "port", port.ToString());
                yield break;
            }
            lock (Program.Lock)
            {
                AppInstance on = SetupInstances.FirstOrDefault(i => cluster.Members.Contains(i.Id) && i.Server == server);
                if (add && on == null)
                {
                    on = new AppInstance { Id = s_nextId++, Technology = first.Technology, Name = first.Name, Server = server, Params = new Dictionary<string, string>(first.Params) };
                    on.Params["instance-id"] = on.Id.ToString();
                    on.Params["collector-server-machine-name"] = server;
                    foreach (int tier in first.Tiers) on.Tiers.Add(tier);
                    SetupInstances.Add(on);
                    cluster.Members.Add(on.Id);
                }
                else if (!add && on != null && cluster.Members.Count > 1)
                {
                    SetupInstances.Remove(on);
                    cluster.Members.Remove(on.Id);
                }
            }
            yield return Final(s);
        }

        private IEnumerable<string> UninstallCluster(Session s, AppCluster cluster)
        {
            yield return Program.Progress(1, 2, "cluster-uninstall", "cluster-id", cluster.Id.ToString());
            lock (Program.Lock)
            {
                SetupInstances.RemoveAll(i => cluster.Members.Contains(i.Id));
                Clusters.Remove(cluster);
            }
            yield return Final(s);
        }
    }
}

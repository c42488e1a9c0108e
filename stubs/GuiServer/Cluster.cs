// Part of the GUI server stand-in (see GuiServer.cs): the Oracle cluster form's requests (services in-cluster-*).
// A cluster groups Oracle instances the apptier setups installed (Applications.cs) of one database: the RAC name
// the instance's setup gave (oracle-cluster-name), else its own instance name. An instance is in one cluster at most.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace GuiServer
{
    /// <summary>A cluster of instances.</summary>
    internal class AppCluster
    {
        public int Id;
        public string Name;
        public List<int> Members = new List<int>();
    }

    internal partial class Gui
    {
        internal static readonly List<AppCluster> Clusters = new List<AppCluster>();

        /// <summary>An answer to a request of this kind, or null when the request is not one of them.</summary>
        private string Cluster(Session s, string type, XmlElement request)
        {
            if (s.Service == null || !s.Service.StartsWith("in-cluster-") || type != "get-databases" && type != "load-cluster" && type != "get-instances-per-database" && type != "add-cluster"
                && type != "edit-cluster" && type != "delete-cluster")
            {
                return null;
            }
            lock (Program.Lock)
            {
                AppCluster cluster = Clusters.FirstOrDefault(c => c.Id.ToString() == s.P("cluster-id"));
                if (type != "get-databases" && type != "add-cluster" && type != "get-instances-per-database" && cluster == null)
                {
                    return Program.Error("unknown-cluster", "cluster-id", s.P("cluster-id"));
                }
                // The instances the form may list: those in no cluster, and those of the cluster being edited.
                List<AppInstance> free = SetupInstances.Where(i => i.Technology == "OR" && !Clusters.Any(c => c != cluster && c.Members.Contains(i.Id))).ToList();
                switch (type)
                {
                    case "get-databases":
                    case "load-cluster":
                    {
                        IEnumerable<string> databases = free.Where(i => cluster == null || cluster.Members.Contains(i.Id)).Select(Database).Distinct().OrderBy(d => d, StringComparer.Ordinal);
                        return Program.Response((cluster == null ? "" : "<cluster-name>" + Program.Esc(cluster.Name) + "</cluster-name>")
                            + Rowset(databases.Select(d => Row("id", d, "name", d, "description", d))));
                    }
                    case "get-instances-per-database":
                        return Program.Response(Rowset(free.Where(i => Database(i) == s.P("id")).Select(i => Row("server", i.Server, "name", i.Name,
                            "instance-id", i.Id.ToString(), "is-selected", (cluster != null && cluster.Members.Contains(i.Id)).ToString().ToLower()))));
                    case "add-cluster":
                    case "edit-cluster":
                    {
                        List<string> ids = request.SelectNodes("instance-id").Cast<XmlNode>().Select(n => n.InnerText).ToList();
                        List<AppInstance> chosen = free.Where(i => ids.Contains(i.Id.ToString())).ToList();
                        if (chosen.Count == 0 || chosen.Count != ids.Count || chosen.Select(Database).Distinct().Count() != 1)
                        {
                            return Program.Error("cluster-instances", "instance-id", string.Join(",", ids));
                        }
                        if (type == "add-cluster")
                        {
                            string name = s.P("cluster-name");
                            if (name.Trim() == "" || Clusters.Any(c => c.Name == name)) return Program.Error("cluster-name", "cluster-name", name);
                            cluster = new AppCluster { Id = s_nextId++, Name = name };
                            Clusters.Add(cluster);
                        }
                        cluster.Members = chosen.Select(i => i.Id).ToList();
                        return Program.Response("");
                    }
                    default:
                        Clusters.Remove(cluster);
                        return Program.Response("");
                }
            }
        }

        private static string Database(AppInstance instance)
        {
            string rac;
            return instance.Params.TryGetValue("oracle-cluster-name", out rac) && rac != "" ? rac : instance.Name;
        }
    }
}

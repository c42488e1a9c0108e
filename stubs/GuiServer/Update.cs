// Part of the GUI server stand-in (see GuiServer.cs): the patch update wizard's requests. An update is a zip package
// (its id the file name without .zip): those under the CD's distribution that are not signed installation packages,
// and those a loaded updates.zip holds. A session selects updates and servers (this GUI server's host, its FocalPoints
// and the servers added to it); prepare checks each server and update; install hands the updates to each server's
// agent, or unpacks them in this server's own folder, and this server, when updated, restarts; the progress rows tell how
// each server fares.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;

namespace GuiServer
{
    internal partial class Gui
    {
        /// <summary>A session's chosen updates and servers, and the progress rows of its running or last job.</summary>
        private class UpdateState
        {
            public readonly SortedSet<string> Updates = new SortedSet<string>(StringComparer.Ordinal);
            public readonly List<string> Servers = new List<string>();
            public readonly List<string[]> Rows = new List<string[]>();
        }

        private readonly Dictionary<Session, UpdateState> m_updates = new Dictionary<Session, UpdateState>();

        /// <summary>An answer to a request of this kind, or null when the request is not one of them.</summary>
        private string Update(Session s, string type, XmlElement request)
        {
            if (s.Service != "in-update-progress" && s.Service != "in-update-simple") return null;
            UpdateState state;
            lock (m_updates)
            {
                if (!m_updates.TryGetValue(s, out state)) m_updates[s] = state = new UpdateState();
            }
            Dictionary<string, string> updates = UpdateFiles();
            switch (type)
            {
                case "get-updates":
                    return Program.Response("<rowset>" + string.Concat(updates.Keys.Select(id => "<row><update-id>" + Program.Esc(id) + "</update-id><product>"
                        + Program.Esc(Product(updates[id])) + "</product><mode>" + (state.Updates.Contains(id) ? "EXPLICIT" : "CLEAR") + "</mode></row>")) + "</rowset>");
                case "view-update-details":
                    string file;
                    // A row entered before its cells are filled asks with no id: no update is told of.
                    if (!updates.TryGetValue(Program.Text(request, "update-id") ?? "", out file)) return Program.Response("");
                    return Program.Response("<update><id>" + Program.Esc(Path.GetFileNameWithoutExtension(file)) + "</id><description>"
                        + Program.Esc(string.Join("<br>", Entries(file) ?? new List<string>())) + "</description></update>");
                case "select-updates":
                    foreach (XmlNode id in request.SelectNodes("updates-ids/id"))
                    {
                        if (!updates.ContainsKey(id.InnerText)) return Program.Error("unknown-update", "update-id", id.InnerText);
                        if (Program.Text(request, "checked") == "true") state.Updates.Add(id.InnerText);
                        else state.Updates.Remove(id.InnerText);
                    }
                    return Program.Response("");
                case "select-updates-clear-all":
                    state.Updates.Clear();
                    return Program.Response("");
                case "load-local-updates-zip":
                    return LoadUpdates(Path.Combine(Dir, "upload", Path.GetFileName(Program.Text(request, "file") ?? "")));
                case "get-update-servers":
                    return Program.Response("<rowset>" + string.Concat(UpdateServers().Select(server => "<row><name>" + Program.Esc(server.Key) + "</name><proxy>"
                        + Program.Esc(server.Value.Host) + "</proxy></row>")) + "</rowset>");
                case "select-servers":
                    Dictionary<string, Proxy> servers = UpdateServers();
                    List<string> names = request.SelectNodes("servers/name").Cast<XmlNode>().Select(n => n.InnerText).ToList();
                    string unknown = names.FirstOrDefault(n => !servers.ContainsKey(n));
                    if (names.Count == 0 || unknown != null) return Program.Error("unknown-server", "server", unknown ?? "");
                    state.Servers.Clear();
                    state.Servers.AddRange(names);
                    return Program.Response("");
                case "prepare-update":
                    return Start(s, UpdateJob(s, state, false));
                case "install-update":
                    return Start(s, UpdateJob(s, state, true));
                case "get-install-progress":
                    lock (state.Rows)
                    {
                        return Program.Response("<rowset>" + string.Concat(state.Rows.Select(r => "<row><name>" + Program.Esc(r[0]) + "</name><proxy>" + Program.Esc(r[1])
                            + "</proxy><progress>" + r[2] + "</progress><color>" + r[3] + "</color><status>" + r[4] + "</status><progress-description>"
                            + Program.Esc(r[5]) + "</progress-description><progress-description-click>" + Program.Esc(r[5]) + "</progress-description-click></row>")) + "</rowset>");
                    }
            }
            return null;
        }

        /// <summary>The updates: id to zip file, the CD's first, then the loaded ones.</summary>
        private Dictionary<string, string> UpdateFiles()
        {
            Dictionary<string, string> files = new Dictionary<string, string>();
            IEnumerable<string> cd = Directory.Exists(Program.DistributionDir) ? Directory.GetFiles(Program.DistributionDir, "*.zip", SearchOption.AllDirectories) : new string[0];
            string loaded = Path.Combine(Dir, "updates");
            foreach (string file in cd.Where(f => !File.Exists(f + ".rsa")).Concat(Directory.Exists(loaded) ? Directory.GetFiles(loaded, "*.zip") : new string[0]))
            {
                files[Path.GetFileNameWithoutExtension(file)] = file;
            }
            return files;
        }

        /// <summary>The file names a zip holds, or null when it is not a zip.</summary>
        private static List<string> Entries(string zip)
        {
            try
            {
                using (ZipArchive archive = ZipFile.OpenRead(zip))
                {
                    return archive.Entries.Where(e => e.Name != "").Select(e => e.FullName).ToList();
                }
            }
            catch (InvalidDataException)
            {
                return null;
            }
        }

        /// <summary>The products an update patches: the top folders of its files.</summary>
        private static string Product(string zip)
        {
            return string.Join(",", (Entries(zip) ?? new List<string>()).Where(e => e.Contains("/")).Select(e => e.Substring(0, e.IndexOf('/'))).Distinct());
        }

        /// <summary>load-local-updates-zip: the uploaded zip's update packages join this server's updates.</summary>
        private string LoadUpdates(string upload)
        {
            if (!File.Exists(upload)) return Program.Error("file-not-found", "file-name", Path.GetFileName(upload));
            StringBuilder ids = new StringBuilder("<updates>");
            try
            {
                using (ZipArchive archive = ZipFile.OpenRead(upload))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries.Where(e => e.Name.EndsWith(".zip", StringComparison.OrdinalIgnoreCase)))
                    {
                        Directory.CreateDirectory(Path.Combine(Dir, "updates"));
                        entry.ExtractToFile(Path.Combine(Dir, "updates", entry.Name), true);
                        ids.Append("<update>" + Program.Esc(Path.GetFileNameWithoutExtension(entry.Name)) + "</update>");
                    }
                }
            }
            catch (InvalidDataException)
            {
                return Program.Error("invalid-zip", "file-name", Path.GetFileName(upload));
            }
            File.Delete(upload);
            return ids.Length == "<updates>".Length ? Program.Error("no-updates", "file-name", Path.GetFileName(upload)) : Program.Response(ids + "</updates>");
        }

        /// <summary>The servers an update reaches, each with its FocalPoint: this server's host, its FocalPoints and its added servers.</summary>
        private Dictionary<string, Proxy> UpdateServers()
        {
            Dictionary<string, Proxy> servers = new Dictionary<string, Proxy>(StringComparer.Ordinal);
            Proxy self = new Proxy { Host = Host, GuiPort = Port, AgentPort = Agent == null ? 0 : Agent.Port };
            servers[Host] = self;
            foreach (Proxy proxy in m_proxies.Values) servers[proxy.Host] = proxy;
            foreach (KeyValuePair<string, Dictionary<string, string>> server in m_servers.Where(x => !servers.ContainsKey(x.Key)))
            {
                string port;
                server.Value.TryGetValue("server-machine-port-" + server.Key, out port);
                servers[server.Key] = new Proxy { Host = self.Host, GuiPort = Port, AgentPort = port == null ? 20702 : int.Parse(port) };
            }
            return servers;
        }

        /// <summary>
        /// prepare-update (install false): each server's agent answers and each update is a whole zip. install-update: the
        /// updates are unpacked on each server. A server that fails is marked so; the job fails when one did.
        /// </summary>
        private IEnumerable<string> UpdateJob(Session s, UpdateState state, bool install)
        {
            Dictionary<string, string> updates = UpdateFiles();
            Dictionary<string, Proxy> servers = UpdateServers();
            if (state.Updates.Count == 0 || state.Servers.Count == 0)
            {
                yield return Program.Error("nothing-selected");
                yield break;
            }
            lock (state.Rows)
            {
                state.Rows.Clear();
                foreach (string name in state.Servers) state.Rows.Add(new[] { name, servers.ContainsKey(name) ? servers[name].Host : "", "0", "green", "APPLYING", "" });
            }
            List<string> failed = new List<string>();
            for (int i = 0; i < state.Servers.Count; i++)
            {
                string name = state.Servers[i], error = null;
                Proxy server;
                if (!servers.TryGetValue(name, out server)) error = "unknown-server " + name;
                foreach (string id in state.Updates.Where(u => error == null))
                {
                    string file;
                    if (!updates.TryGetValue(id, out file)) error = "unknown-update " + id;
                    else if (Entries(file) == null) error = "invalid-zip " + Path.GetFileName(file);
                    else if (server.AgentPort != 0 && !install && !Program.AgentAnswers(name, server.AgentPort)) error = "no-listener " + name + ":" + server.AgentPort;
                    else if (install) error = InstallUpdate(name, server, file);
                }
                if (error != null) failed.Add(name);
                lock (state.Rows)
                {
                    state.Rows[i] = new[] { name, state.Rows[i][1], "100", error == null ? "green" : "red", error == null ? "COMPLETED" : "FAILED", error ?? "" };
                }
                yield return Program.Progress(i + 1, state.Servers.Count + 1, install ? "install-update" : "prepare-update", "server", name);
            }
            if (install && state.Servers.Contains(Host) && !failed.Contains(Host) && servers[Host].GuiPort == Port)
            {
                // This GUI server was updated: it restarts to run its new files (the installer's restart dialog waits
                // for it), then the job goes on.
                yield return UserAction("<restart><timeout>60000</timeout></restart>");
                if (s.Reply.SelectSingleNode("restart") != null)
                {
                    Restart();
                    yield return null;
                }
            }
            yield return failed.Count > 0 ? Program.Error("update-failed", "servers", string.Join(",", failed)) : Program.Response("");
        }

        /// <summary>Installs an update on a server: handed to its agent (in-file-put), or unpacked in this server's own folder. Null when done.</summary>
        private string InstallUpdate(string name, Proxy server, string file)
        {
            if (server.AgentPort == 0)
            {
                using (ZipArchive archive = ZipFile.OpenRead(file))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries.Where(e => e.Name != ""))
                    {
                        string target = Path.Combine(Dir, "installed", entry.FullName);
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        entry.ExtractToFile(target, true);
                    }
                }
                return null;
            }
            string put = "<file-put><file-name>" + Program.Esc(Path.GetFileName(file)) + "</file-name><open-mode>replace</open-mode></file-put>";
            return Program.Text(Program.CallAgent(name, server.AgentPort, "in-file-put", put, File.ReadAllBytes(file)), "//error/code") == "0" ? null : "in-file-put " + name;
        }
    }
}

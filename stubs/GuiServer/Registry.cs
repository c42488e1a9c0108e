// Part of the GUI server stand-in (see GuiServer.cs): the registry editor's requests. The server's XML registry (an
// element is a tree entry: its path is the display names from the root, its content the element's XML, sent
// encrypted as the installer's EncryptionMethodI3Internal does), its loggers (in-logger-simple), the STS instances
// (in-nrt-simple: the application tier instances installed through this server), the thread list (in-list-threads),
// the update of all FocalPoints (in-update-all) and the editor's PMDB queries (query-pmdb).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Mono.Data.Sqlite;

namespace GuiServer
{
    internal partial class Gui
    {
        private readonly XmlDocument m_registry = Program.Load("<registry/>");
        /// <summary>The loggers by name: file, type and level.</summary>
        private readonly SortedDictionary<string, string[]> m_loggers = new SortedDictionary<string, string[]>(StringComparer.Ordinal);

        /// <summary>An answer to a request of this kind, or null when the request is not one of them.</summary>
        private string Registry(Session s, string type, XmlElement request)
        {
            string path = Program.Text(request, "path"), name = Program.Text(request, "name");
            switch (s.Service + " " + type)
            {
                case "in-registry-editor get-files-tree":
                    lock (m_registry)
                    {
                        XmlElement entry = Entry(path);
                        if (entry == null) return Program.Error("path-not-found", "path", path);
                        StringBuilder files = new StringBuilder("<files>");
                        foreach (XmlElement child in entry.ChildNodes.OfType<XmlElement>())
                        {
                            files.Append("<file><path>" + Program.Esc(path + "/" + Display(child)) + "</path><file-type>" + (child.SelectNodes("*").Count > 0 ? 1 : 0)
                                + "</file-type><is-specific>false</is-specific><display>" + Program.Esc(Display(child)) + "</display><parent-id>" + Program.Esc(path) + "</parent-id></file>");
                        }
                        return Program.Response(files + "</files><content>" + Program.Esc(Encrypt(Indented(entry))) + "</content>");
                    }
                case "in-registry-editor set-file-content":
                    lock (m_registry)
                    {
                        XmlElement entry = Entry(path);
                        if (entry == null) return Program.Error("path-not-found", "path", path);
                        XmlDocument content;
                        try
                        {
                            content = Program.Load(Decrypt(Program.Text(request, "content")));
                        }
                        catch (XmlException e)
                        {
                            return Program.Error("invalid-xml", "details", e.Message);
                        }
                        if (content.DocumentElement == null) return Program.Error("invalid-xml", "path", path);
                        entry.ParentNode.ReplaceChild(m_registry.ImportNode(content.DocumentElement, true), entry);
                        return Program.Response("");
                    }
                case "in-registry-editor search":
                    lock (m_registry)
                    {
                        XmlElement under = Entry(path);
                        string text = Program.Text(request, "search") ?? "";
                        if (under == null) return Program.Error("path-not-found", "path", path);
                        StringBuilder rows = new StringBuilder("<rowset>");
                        foreach (XmlElement found in under.SelectNodes("descendant-or-self::*").OfType<XmlElement>().Where(e => Matches(e, text)))
                        {
                            rows.Append("<row><path>" + Program.Esc(PathOf(found)) + "</path></row>");
                        }
                        return Program.Response(rows + "</rowset>");
                    }
                case "in-registry-editor query-pmdb":
                    return QueryPmdb(Program.Text(request, "query") ?? "");
                case "in-logger-simple get-logs":
                    lock (m_loggers)
                    {
                        return Program.Response("<loggers>" + string.Concat(m_loggers.Select(l => "<logger><name>" + Program.Esc(l.Key) + "</name><file>" + Program.Esc(l.Value[0])
                            + "</file><type>" + Program.Esc(l.Value[1]) + "</type><level>" + Program.Esc(l.Value[2]) + "</level></logger>")) + "</loggers>");
                    }
                case "in-logger-simple add-logger":
                    lock (m_loggers)
                    {
                        if (string.IsNullOrEmpty(name) || m_loggers.ContainsKey(name)) return Program.Error("logger-exists", "name", name);
                        m_loggers[name] = new[] { Program.Text(request, "file"), Program.Text(request, "type"), Program.Text(request, "level") };
                        return Program.Response("");
                    }
                case "in-logger-simple delete-logger":
                    lock (m_loggers)
                    {
                        return name != null && m_loggers.Remove(name) ? Program.Response("") : Program.Error("logger-not-found", "name", name);
                    }
                case "in-nrt-simple get-instances":
                    return Program.Response(Program.Field("instance", null, Instances().Keys.ToList()));
                case "in-nrt-simple get-instance-statistics":
                    Dictionary<string, string> setup;
                    if (!Instances().TryGetValue(Program.Text(request, "instance") ?? "", out setup)) return Program.Error("unknown-instance", "instance", Program.Text(request, "instance"));
                    return Program.Response("<report>" + Program.Esc(string.Join("\n", setup.Where(p => !p.Key.Contains("password") && p.Value != "")
                        .OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + " = " + p.Value))) + "</report>");
                case "in-list-threads ":
                    StringBuilder threads = new StringBuilder();
                    foreach (ProcessThread thread in Process.GetCurrentProcess().Threads)
                    {
                        threads.Append(thread.Id + "\t" + thread.ThreadState + "\n");
                    }
                    return Program.Response("<threads><![CDATA[" + threads + "]]></threads>");
                case "in-update-all ":
                    // Each FocalPoint of this server (and, with include-listeners, its agent) must answer.
                    foreach (Proxy proxy in m_proxies.Values)
                    {
                        if (Program.Text(request, "include-listeners") == "true" && proxy.AgentPort != 0 && !Program.AgentAnswers(proxy.Host, proxy.AgentPort))
                        {
                            return Program.Error("no-listener", "server", proxy.Host, "port", proxy.AgentPort.ToString());
                        }
                    }
                    return Program.Response("");
            }
            return null;
        }

        /// <summary>
        /// The query run on the PMDB. The real server's PMDB (Oracle or SQL Server) can't be had here: the query runs, in
        /// SQLite's SQL, on a database in this server's folder, which holds what earlier queries stored. The rows of its
        /// (first) result, each column an element named as the column; an SQL error is answered as an error.
        /// </summary>
        private string QueryPmdb(string query)
        {
            try
            {
                using (SqliteConnection db = new SqliteConnection("Data Source=" + Path.Combine(Dir, "pmdb.sqlite")))
                using (SqliteCommand command = new SqliteCommand(query, db))
                {
                    db.Open();
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        StringBuilder rows = new StringBuilder("<rowset>");
                        while (reader.Read())
                        {
                            rows.Append("<row>");
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                string name = XmlConvert.EncodeLocalName(reader.GetName(i));
                                rows.Append("<" + name + ">" + Program.Esc(Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture)) + "</" + name + ">");
                            }
                            rows.Append("</row>");
                        }
                        return Program.Response(rows + "</rowset>");
                    }
                }
            }
            catch (SqliteException e)
            {
                return Program.Error("query-failed", "details", e.Message);
            }
        }

        /// <summary>The application tier instances installed through this server (Apptier.cs), by name, with the parameters they were set up with.</summary>
        private Dictionary<string, Dictionary<string, string>> Instances()
        {
            lock (m_instances)
            {
                return m_instances.Where(i => !i.Uninstalled && i.Name != null).GroupBy(i => i.Name).ToDictionary(g => g.Key, g => g.Last().Params);
            }
        }

        /// <summary>The entry at a path of display names ("/registry/a/b" or "registry/a/b"); the first names the root.</summary>
        private XmlElement Entry(string path)
        {
            XmlElement entry = null;
            foreach (string part in (path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                entry = entry == null ? m_registry.DocumentElement : entry.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => Display(e) == part.Trim());
                if (entry == null) return null;
            }
            return entry;
        }

        /// <summary>An entry's name; one of several entries of that name also shows its name attribute, or else its number among them.</summary>
        private static string Display(XmlElement entry)
        {
            List<XmlElement> same = entry.ParentNode.ChildNodes.OfType<XmlElement>().Where(e => e.Name == entry.Name).ToList();
            if (same.Count < 2 || entry.ParentNode is XmlDocument) return entry.Name;
            return entry.Name + "(" + (entry.GetAttribute("name") != "" ? entry.GetAttribute("name") : (same.IndexOf(entry) + 1).ToString()) + ")";
        }

        private static string PathOf(XmlElement entry)
        {
            return entry.ParentNode is XmlDocument ? "/" + entry.Name : PathOf((XmlElement)entry.ParentNode) + "/" + Display(entry);
        }

        /// <summary>A search hit: the text in the entry's name, one of its attributes or its own text.</summary>
        private static bool Matches(XmlElement entry, string text)
        {
            Func<string, bool> has = value => value.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
            return text != "" && (has(entry.Name) || entry.Attributes.Cast<XmlAttribute>().Any(a => has(a.Name) || has(a.Value))
                || entry.ChildNodes.OfType<XmlText>().Any(t => has(t.Value)));
        }

        private static string Indented(XmlElement entry)
        {
            StringWriter text = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
            {
                entry.WriteTo(writer);
            }
            return text.ToString();
        }

        /// <summary>The installer's EncryptionMethodI3Internal.encrypt: each byte XORed with the one three back, as two characters of four bits.</summary>
        private static string Encrypt(string clear)
        {
            int[] bytes = new int[clear.Length + 1];
            bytes[0] = (clear.Length & 0xff) ^ 149;
            for (int i = 0; i < clear.Length; i++)
            {
                bytes[i + 1] = (clear[i] ^ (i == 0 ? 149 : i == 1 ? 89 : bytes[i - 2])) & 0xff;
            }
            return string.Concat(bytes.Select(b => "" + (char)((b >> 4) | 0x40) + (char)((b & 0xf) | 0x40)));
        }

        /// <summary>The reverse of Encrypt, of any length (as EncryptionMethodI3Internal.decrypt).</summary>
        private static string Decrypt(string cipher)
        {
            int[] bytes = new int[(cipher ?? "").Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = ((cipher[i * 2] << 4) | (cipher[i * 2 + 1] & 0xf)) & 0xff;
            }
            char[] clear = new char[Math.Max(bytes.Length - 1, 0)];
            for (int i = 0; i < clear.Length; i++)
            {
                clear[i] = (char)(bytes[i + 1] ^ (i == 0 ? 149 : i == 1 ? 89 : bytes[i - 2]));
            }
            return new string(clear).Trim('\0');
        }
    }
}

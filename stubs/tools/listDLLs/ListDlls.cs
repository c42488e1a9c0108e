// Stand-in for listDLLs.exe, the Windows tool that lists the modules loaded by the processes of an image name:
//   listDLLs.exe <image name>
// It prints, for each process of that name, the files the process has mapped (from /proc/<pid>/maps; Mono maps
// every assembly it loads), as the XML that dotNETmodules reads:
//   <listdlls><process id="<pid>" name="<image name>"><module>/path/file</module>...</process>...</listdlls>
// Exit code 1 when no image name is given.
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace Infra.StandIns
{
    public static class ListDlls
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: listDLLs.exe <image name>");
                return 1;
            }
            XmlTextWriter writer = new XmlTextWriter(Console.Out);
            writer.WriteStartElement("listdlls");
            foreach (Process process in ProcessesByName(args[0]))
            {
                writer.WriteStartElement("process");
                writer.WriteAttributeString("id", process.Id.ToString());
                writer.WriteAttributeString("name", args[0]);
                ArrayList files = new ArrayList();
                try
                {
                    foreach (string line in File.ReadAllLines("/proc/" + process.Id + "/maps"))
                    {
                        int start = line.IndexOf('/');
                        string file = start < 0 ? null : line.Substring(start);
                        if (file != null && !files.Contains(file) && File.Exists(file))
                        {
                            files.Add(file);
                            writer.WriteElementString("module", file);
                        }
                    }
                }
                catch (Exception)
                {
                    // the process ended meanwhile, or its map is not ours to read: no modules listed
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.Flush();
            Console.Out.WriteLine();
            return 0;
        }

        /// <summary>The processes of the name; one that ends while the list is made is left out.</summary>
        private static ArrayList ProcessesByName(string name)
        {
            ArrayList processes = new ArrayList();
            foreach (string dir in Directory.GetDirectories("/proc"))
            {
                int pid;
                if (!int.TryParse(Path.GetFileName(dir), out pid))
                    continue;
                try
                {
                    Process process = Process.GetProcessById(pid);
                    if (process.ProcessName == name)
                        processes.Add(process);
                }
                catch (Exception) {}
            }
            return processes;
        }
    }
}

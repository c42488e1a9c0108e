// Stand-in for Reflector.exe, the outside .NET assembly browser. Like it, it reads Reflector.cfg beside itself and
// opens the assemblies listed in its [AssemblyLoader] section: a window titled "Reflector" shows a tree of each
// assembly with its namespaces and types. A file that is not an assembly shows its load error instead.
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Infra.StandIns
{
    public static class Reflector
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Form form = new Form();
            form.Text = "Reflector";
            TreeView tree = new TreeView();
            tree.Dock = DockStyle.Fill;
            form.Controls.Add(tree);
            string cfg = Path.Combine(Path.GetDirectoryName(typeof(Reflector).Assembly.Location), "Reflector.cfg");
            string section = "";
            foreach (string line in File.ReadAllLines(cfg))
            {
                if (line.StartsWith("["))
                {
                    section = line;
                }
                else if (section == "[AssemblyLoader]" && line.Trim().Length > 0)
                {
                    tree.Nodes.Add(AssemblyNode(line.Trim()));
                }
            }
            Console.Out.WriteLine("Reflector: " + tree.Nodes.Count + " assemblies from " + cfg);
            Application.Run(form);
        }

        private static TreeNode AssemblyNode(string file)
        {
            TreeNode node = new TreeNode(file);
            try
            {
                Assembly assembly = Assembly.ReflectionOnlyLoadFrom(file.Replace('\\', Path.DirectorySeparatorChar));
                node.Text = assembly.FullName;
                foreach (Type type in assembly.GetTypes())
                {
                    string ns = type.Namespace ?? "-";
                    TreeNode nsNode = node.Nodes[ns] ?? node.Nodes.Add(ns, ns);
                    nsNode.Nodes.Add(type.Name);
                }
            }
            catch (Exception e)
            {
                node.Nodes.Add(e.Message);
            }
            return node;
        }
    }
}

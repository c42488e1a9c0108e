// Stand-in for instr.exe, the static instrumenter of .NET modules:
//   instr.exe -log <file> [-keeplog] [-profiler] [-copy] [-cache] [-instance <instance>] <module>
// The instrumenting engine is not here. The stand-in checks what the instrumenter needs before it starts: the
// instance, when given, is defined in products\dotnet\config\instrumentation.xml (under the current folder, the I3
// root) and the module is a .NET assembly; it writes one line about the module to the -log file (appended with -keeplog).
// Exit code 0 on success; otherwise the reason is written to stderr and the exit code is 1.
using System;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Infra.StandIns
{
    public static class Instr
    {
        public static int Main(string[] args)
        {
            string log = null;
            string instance = null;
            string module = null;
            bool keepLog = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "-log" && i + 1 < args.Length)
                {
                    log = args[++i];
                }
                else if (args[i] == "-instance" && i + 1 < args.Length)
                {
                    instance = args[++i];
                }
                else if (args[i] == "-keeplog")
                {
                    keepLog = true;
                }
                else if (!args[i].StartsWith("-"))
                {
                    module = args[i];
                }
            }
            string result;
            int rc = 1;
            if (module == null)
            {
                result = "Usage: instr.exe -log <file> [-keeplog] [-profiler] [-copy] [-cache] [-instance <instance>] <module>";
            }
            else if (instance != null && !InstanceDefined(instance))
            {
                result = "Instance " + instance + " is not defined in instrumentation.xml";
            }
            else
            {
                try
                {
                    result = "Instrumented " + AssemblyName.GetAssemblyName(module).FullName + " from " + module + (instance != null ? " for instance " + instance : " for all instances");
                    rc = 0;
                }
                catch (Exception e)
                {
                    result = "Cannot instrument " + module + ": " + e.Message;
                }
            }
            if (log != null)
            {
                using (StreamWriter sw = new StreamWriter(log, keepLog))
                {
                    sw.WriteLine(DateTime.Now + " " + result);
                }
            }
            if (rc != 0)
            {
                Console.Error.WriteLine(result);
            }
            else
            {
                Console.Out.WriteLine(result);
            }
            return rc;
        }

        private static bool InstanceDefined(string instance)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(Path.Combine(Path.Combine("products", "dotnet"), "config"), "instrumentation.xml"));
            foreach (XmlElement element in doc.SelectNodes("/*/instances/instance"))
            {
                if (element.GetAttribute("name") == instance)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

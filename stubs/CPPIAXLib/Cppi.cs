// Stand-in for cppi.exe, the program behind the cppi control: "cppi.exe \\host [-u:"user" -p:"password"] ...", the
// same command line as cppiAxCtrl.ExecuteRemoteCmd takes, run by that control's stand-in. It prints the command's
// output, and its errors to stderr; exit code 0 when the command ran, 1 when it could not be run.
using System;
using CPPIAXLib;

namespace Infra.StandIns
{
    public static class Cppi
    {
        public static int Main(string[] args)
        {
            // The arguments joined again into one command line, quoting those with spaces.
            string[] words = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
                words[i] = args[i].IndexOf(' ') >= 0 && args[i].IndexOf('"') < 0 ? "\"" + args[i] + "\"" : args[i];
            string line = string.Join(" ", words);
            cppiAxCtrl control = new cppiAxCtrl();
            int ran = control.ExecuteRemoteCmd(line);
            Console.Out.Write(control.responseText);
            Console.Error.Write(control.responseError);
            return ran != 0 ? 0 : 1;
        }
    }
}

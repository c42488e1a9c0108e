// Stand-in for welsadex_detect_framework.exe, which tells the .NET Framework version installed by its exit code
// (0: none). The codes are those of WELSADEX_FC in part 044 (CollectorIvp): 20 for 2.0, 40 for 4.0, 45 for 4.5 and
// later. Here the framework is the runtime that runs this program: its CLR version, and for 4.x whether the 4.5
// library is there (System.Reflection.ReflectionContext is new in 4.5).
using System;

namespace Infra.StandIns
{
    public static class DetectFramework
    {
        public static int Main(string[] args)
        {
            Version clr = Environment.Version;
            int code = 0;
            if (clr.Major == 2)
            {
                code = 20;
            }
            else if (clr.Major == 4)
            {
                code = typeof(object).Assembly.GetType("System.Reflection.ReflectionContext") != null ? 45 : 40;
            }
            Console.Out.WriteLine(".NET Framework CLR " + clr + ", code " + code);
            return code;
        }
    }
}

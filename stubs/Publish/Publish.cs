// Stand-in for System.EnterpriseServices.Internal.Publish.GacInstall, which Mono does not implement (it throws
// NotImplementedException). Installs a strong-named assembly into the GAC layout under the Windows folder named by
// %windir%: %windir%\assembly\GAC_MSIL\<name>\<version>__<public key token>\<file>, the folders that
// welsadex_cleanupInstall deletes and welsadex_instr_validate -gac searches.
using System;
using System.IO;
using System.Reflection;

namespace System.EnterpriseServices.Internal
{
    public class Publish
    {
        public void GacInstall(string AssemblyPath)
        {
            AssemblyName name = AssemblyName.GetAssemblyName(AssemblyPath);
            byte[] token = name.GetPublicKeyToken();
            if (token == null || token.Length == 0)
            {
                throw new ArgumentException("Assembly " + AssemblyPath + " has no strong name and cannot be installed in the GAC");
            }
            string windir = Environment.GetEnvironmentVariable("windir");
            if (windir == null)
            {
                throw new InvalidOperationException("windir is not set");
            }
            string folder = Path.Combine(Path.Combine(Path.Combine(Path.Combine(windir, "assembly"), "GAC_MSIL"), name.Name),
                name.Version + "__" + BitConverter.ToString(token).Replace("-", "").ToLowerInvariant());
            Directory.CreateDirectory(folder);
            File.Copy(AssemblyPath, Path.Combine(folder, Path.GetFileName(AssemblyPath)), true);
        }
    }
}

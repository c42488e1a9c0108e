// Stand-in for welsadex_assembly_linkerver.exe: tells the .NET framework a module was built for, through its exit
// code, as its callers read it: 6 or 7 for FW 1.0/1.1, 8 for FW 2.0 (to 3.5), 11 for FW 4.x (the linker versions
// of the compilers of those frameworks). The framework is read from the module's metadata (the CLR runtime version
// string in the metadata root of the PE file). Exit code 1: not a .NET module, or it cannot be read.
using System;
using System.IO;
using System.Text;

namespace Infra.StandIns
{
    public static class AssemblyLinkerVersion
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: welsadex_assembly_linkerver.exe <module>");
                return 1;
            }
            string version;
            try
            {
                version = RuntimeVersion(File.ReadAllBytes(args[0]));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(args[0] + ": " + e.Message);
                return 1;
            }
            Console.Out.WriteLine(args[0] + ": " + (version ?? "not a .NET module"));
            if (version == null)
            {
                return 1;
            }
            if (version.StartsWith("v1.0"))
            {
                return 6;
            }
            if (version.StartsWith("v1.1"))
            {
                return 7;
            }
            if (version.StartsWith("v2."))
            {
                return 8;
            }
            return version.StartsWith("v4.") ? 11 : 1;
        }

        /// <summary>The metadata version string of a PE file, or null when it has no CLI header.</summary>
        private static string RuntimeVersion(byte[] image)
        {
            if (image.Length < 0x40 || image[0] != 'M' || image[1] != 'Z')
            {
                return null;
            }
            int pe = BitConverter.ToInt32(image, 0x3C);
            if (BitConverter.ToUInt32(image, pe) != 0x00004550)
            {
                return null;
            }
            int sections = BitConverter.ToUInt16(image, pe + 6);
            int optionalSize = BitConverter.ToUInt16(image, pe + 20);
            int optional = pe + 24;
            // Data directory 14 (CLI header) follows the standard and Windows fields: 96 bytes in PE32, 112 in PE32+.
            int directories = optional + (BitConverter.ToUInt16(image, optional) == 0x20B ? 112 : 96);
            int cliRva = BitConverter.ToInt32(image, directories + 14 * 8);
            if (cliRva == 0)
            {
                return null;
            }
            int sectionTable = optional + optionalSize;
            int cli = FileOffset(image, sectionTable, sections, cliRva);
            int metadata = FileOffset(image, sectionTable, sections, BitConverter.ToInt32(image, cli + 8));
            int length = BitConverter.ToInt32(image, metadata + 12);
            return Encoding.ASCII.GetString(image, metadata + 16, length).TrimEnd('\0');
        }

        private static int FileOffset(byte[] image, int sectionTable, int sections, int rva)
        {
            for (int i = 0; i < sections; i++)
            {
                int section = sectionTable + i * 40;
                int virtualAddress = BitConverter.ToInt32(image, section + 12);
                int rawSize = BitConverter.ToInt32(image, section + 16);
                if (rva >= virtualAddress && rva < virtualAddress + rawSize)
                {
                    return rva - virtualAddress + BitConverter.ToInt32(image, section + 20);
                }
            }
            throw new BadImageFormatException("RVA " + rva + " is in no section");
        }
    }
}

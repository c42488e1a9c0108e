using System;
using System.IO;
using System.Reflection;
using System.EnterpriseServices.Internal; 
namespace Alvovio.APM.I4DotNet.Collector.Install {
	public sealed class CollectorGacUtil {
		private static readonly string usageString = "Usage: welsadex_gacutil.exe [ -i <dll file name> ] | [ -l ]";
		private static int returnCode = 0;
		/// <summary>
		/// The main command line interface to GAC installtion of .NETApplication specific assemblies.
		/// The Application dll's are installed here
		/// </summary>
		/// <param name="args">String array containing the parameters supplied to the main function.<br/>
        /// "-i [file name] : This parameter is used to install the file [file name] in GAC
        /// "-l : This parameter lists the assemblies in the GAC
		/// </param>
		[STAThread]
		public static int Main(String[] args) {
			Console.Out.WriteLine("Started");

			try {
				if (args.Length < 1) {
					throw new UsageException();
				}

				if ("-i".Equals(args[0])) {
					if (args.Length != 2) {
						throw new UsageException();
					}
					Install(args[1]);
				} else if ("-l".Equals(args[0])) {
					if (args.Length != 1) {
						throw new UsageException();
					}
					List();
				} else {
					throw new UsageException();
				}
			} catch (UsageException) {
				Console.Error.WriteLine("Illegal parameters,");
				Console.Error.WriteLine(usageString);
				returnCode = -1;
			} catch (Exception ex) {
				Console.Out.WriteLine("ERROR: Encountered exception, msg=" + ex.Message + ", st=" + ex.StackTrace);
				returnCode = -1;
			}

			// Printed on every path, so "Started"/"Ended" always bracket a run.
			Console.Out.WriteLine("Ended, returnCode=" + returnCode);
			return returnCode;
		}

		private static void Install(String dllFileName) {
			// Checked before the GAC call so a missing file gives a plain message instead of an
			// error from the installer.
			if (!File.Exists(dllFileName)) {
				Console.Error.WriteLine("File " + dllFileName + " does not exists");
				throw new Exception("File " + dllFileName + " does not exists");
			}
            Publish publisher = new Publish();

			Console.Out.WriteLine("Adding Indepth/.NET assembly " + dllFileName + " to GAC");
			publisher.GacInstall(dllFileName);
		}

		/// <summary>
		/// Lists the assemblies in the GAC that -i installs into (%windir%\assembly), each with its version and token.
		/// </summary>
		private static void List() {
			Console.Out.WriteLine("Listing Indepth/.NET assemblies from GAC");
			foreach (String dllFileName in Directory.GetFiles(Environment.GetEnvironmentVariable("windir") + "\\assembly", "*.dll", SearchOption.AllDirectories)) {
				Console.Out.WriteLine(AssemblyName.GetAssemblyName(dllFileName).FullName);
			}
		}

		private sealed class UsageException : Exception {
			public UsageException() {
			}
		}
	}
}

using System;
using System.Runtime.InteropServices;
using System.Globalization;


namespace Alvovio.APM.I4DotNet.Collector.Install 
{

	//========================================================================================
	/// <summary>
	/// welsadex_detect_os: Detect appropriate OS version.
	/// 
	/// Retuns 0 when the OS version is appropriate, Returns 1 otheriwse.
	/// </summary>
	//==========================================================================================
	public sealed class DetectOS
	{

        /// <summary>
        /// Matched as a string prefix of the dotted version, so any 5.x version passes, e.g.
        /// "5.1.2600.0".
        /// </summary>
        private static readonly string MINIMAL_VERSION = "5.";
        /// <summary>
        /// Any 6.x version passes the same way; a major version of 10 gives "10.0..." and fails
        /// both prefixes.
        /// </summary>
        private static readonly string WIN2008_VERSION = "6.";
		private static readonly int OK = 0;
		private static readonly int FAILED = 1;

		private static bool printVersion = false;


		/// <summary>
		/// Check the OS version.
		/// </summary>
		/// <returns></returns>
		private static bool IsOsValid() 
		{

			bool result;
        	string fullOsVersion = Convert.ToString(Environment.OSVersion.Version.Major) + "." + Convert.ToString(Environment.OSVersion.Version.Minor);

			// Get the OsVersion.Build and OsVersion.Revision fields	
			int build = Environment.OSVersion.Version.Build;
			// Version.Build and Revision are -1 when undefined; skipping them keeps "-1" out of
			// the printed version.
			if (build != -1) 
			{
				fullOsVersion = fullOsVersion + "." + Convert.ToString(build);
			}

			int revision = Environment.OSVersion.Version.Revision;
			if (revision != -1) 
			{
				fullOsVersion = fullOsVersion + "." + Convert.ToString(revision);
			}

			// Print the full OS version if requested.
			if (printVersion) 
			{
				Console.Out.WriteLine("welsadex_detect_os: OS Version number is {0}", fullOsVersion);
				Console.Out.WriteLine("");

			}

			// Check the OS version is appropriate or not. 
			if (fullOsVersion.StartsWith(MINIMAL_VERSION) || fullOsVersion.StartsWith(WIN2008_VERSION)) 
			{
				result = true;
			} 
			else 
			{
				result = false;
			}
			return result;
		}	
	

		/// <summary>
		/// Main entry point.
		/// </summary>
		/// <param name="args"></param>
		/// <returns></returns>
		private static int Main(String[] args)
		{
			int result = OK;


			// Set print version parameter if there are arguments.
			if ((args.Length > 0) && (args[0].ToLower(new CultureInfo("en-US",false)).Equals("-print"))) 
			{
				printVersion = true;
			}


			bool validity;


			// Now check the OS validity
			validity = IsOsValid();

			Console.Out.WriteLine("");
			Console.Out.WriteLine("welsadex_detect_os: OS Validity Check : {0}", validity);
			Console.Out.WriteLine("");

			// Result
			if (!validity) 
			{
				result = FAILED;

				// "+FAIL" and "+24000:" are printed only on failure, after the validity line.
				Console.Out.WriteLine("+FAIL");
				Console.Out.WriteLine("+24000:Not supported OS system.");

			}	

			// 0 when supported, 1 otherwise.
			return result;
		}
	}
}

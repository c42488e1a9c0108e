/*
 * Removes an installed collector from the machine in a fixed sequence driven by Main. It deletes
 * the collector service's registry key, deletes assembly directories from the GAC folders under
 * %windir%\assembly, strips injdn.dll from AppInit_DLLs and renames that DLL in system32 to a
 * numbered backup, then writes an embedded Tracker.dll to the working directory and installs it
 * into the GAC. The steps share only paths built from the windir environment variable. Some
 * failures are caught and logged inside a step; others reach Main's single catch, which skips
 * every step after the failing one.
 */
using System;
using System.IO;
using System.Security;
using Microsoft.Win32;
using System.EnterpriseServices.Internal;
using System.Reflection;

using System.Collections ;

namespace Alvovio.APM.I4DotNet.Collector.Install
{
	public sealed class CleanupInstallation 
	{
		static readonly string injdnDll = "injdn.dll";
		/// <summary>
		/// The trailing dot lets an appended index form names such as injdn.dll.bak.1, and the same
		/// prefix plus "*" is the search pattern for existing backups.
		/// </summary>
		static readonly string injdnDllBak = "injdn.dll.bak.";
		static readonly string trackerEmptyDll = "Tracker.dll";

		static readonly string keyName = "AppInit_DLLs";
		static readonly string serviceName = "welsadex_collector_v80_";

		/// <summary>
		/// Must match the embedded resource name exactly; otherwise RetrieveDll logs and returns,
		/// and InstallDllInGac finds no Tracker.dll unless one is already in the working directory.
		/// </summary>
		static readonly string trackerEmptyResourceDll = "welsadex_cleanupInstall.Tracker.dll";

		private static void UninstallService() 
		{
			try 
			{
				// Delete the collector service
				RegistryKey hklm = Registry.LocalMachine;
				RegistryKey regSystem = hklm.OpenSubKey("System");
				// Services is opened writable because DeleteSubKeyTree needs write access on the
				// parent key.
				RegistryKey regCurctrlset = regSystem.OpenSubKey("CurrentControlSet", true);
				RegistryKey regServices = regCurctrlset.OpenSubKey("Services", true);
				// The service key is opened only to close its handle. If the key is absent,
				// DeleteSubKeyTree throws, and the exception is logged below rather than stopping
				// Main.
				RegistryKey regWelsadexCollector = regServices.OpenSubKey(serviceName, true);

				if (regWelsadexCollector != null)
					regWelsadexCollector.Close();
				
				regServices.DeleteSubKeyTree(serviceName);
			}
			catch (System.Exception e)
			{
				Console.Out.WriteLine("welsadex_cleanup: Exception encountered while uninstalling service: {0}", e.ToString());
			}
		}

		/// <summary>
		/// This function tries to rename injdn.dll to injdn.dll.bak.number. The number is a unique string value 
		/// </summary>
		private static void RenameAndDeleteInjdn() 
		{
			string winDir = Environment.GetEnvironmentVariable("windir");
			DirectoryInfo systemDir = new DirectoryInfo(winDir + "\\system32");
			// The backup list is read before the move, so the backup created in this call is not
			// deleted by the loop at the end; only older backups are removed.
			FileInfo[] injdnDllFiles = systemDir.GetFiles(injdnDllBak + "*");
			// Check if we can move
			if (File.Exists(winDir + "\\system32\\" + injdnDll))
			{
				string injdnNewName = "";
				try 
				{

					ArrayList injdnDllFileNames = new ArrayList(injdnDllFiles.Length);
					foreach (FileInfo injdnDllBakFile in injdnDllFiles)
						injdnDllFileNames.Add(injdnDllBakFile.Name);

					// Picks the lowest unused index. For example, with injdn.dll.bak.1 and
					// injdn.dll.bak.3 present, index 2 is chosen.
					int indexInjdnBak = 1;
					bool done = false;
					while (done == false)
					{
						injdnNewName = injdnDllBak + indexInjdnBak;
						if (injdnDllFileNames.Contains(injdnNewName) == false)
						{
							done = true;
							break;
						}
						indexInjdnBak++;
					}
					// If the move fails, the error is logged, injdn.dll stays in place, and the
					// older backups are still deleted.
					File.Move(winDir + "\\system32\\" + injdnDll, winDir + "\\system32\\" + injdnNewName);
					Console.Out.WriteLine("welsadex_cleanup: {0} was renamed to {1}", injdnDll, injdnNewName);
				}
				catch (System.Exception e)
				{
					Console.Error.WriteLine("welsadex_cleanup: Failed to rename {0} to {1} file. Exception={2}", injdnDll, injdnNewName, e.ToString());
				}
			}
			// Delete the previously existing backups injdn.dll.bak.x; where x = 1, 2, 3, ...
			foreach (FileInfo injdnDllFile in injdnDllFiles)
			{	
				try 
				{
					injdnDllFile.Delete(); 
				}
				catch (System.Exception e)
				{
					Console.Out.WriteLine("welsadex_cleanup: Failed to delete {0} ex={1}", injdnDllFile.FullName, e.ToString());
				}
			}
		}

		/// <summary>
		/// Clean the playback injection DLLs. 
		/// </summary>
		private static void CleanInjection() 
		{
			string winDir = Environment.GetEnvironmentVariable("windir");

			// Remove injdn from AppInit_DLLs
			RegistryKey hklm = Registry.LocalMachine;
			RegistryKey regSoft = hklm.OpenSubKey("SOFTWARE");
			RegistryKey regMicrosoft = regSoft.OpenSubKey("Microsoft");
			RegistryKey regWindowsNT = regMicrosoft.OpenSubKey("Windows NT");
			RegistryKey regCurrenVersion = regWindowsNT.OpenSubKey("CurrentVersion");
			RegistryKey regWindows = regCurrenVersion.OpenSubKey("Windows", true);
			// If the AppInit_DLLs value is missing, GetValue returns null and ToString throws.
			// That exception reaches Main, so the rename and the Tracker reinstall are skipped.
			string emptyRegistryValue = regWindows.GetValue(keyName).ToString();

            if (emptyRegistryValue.IndexOf(injdnDll) >= 0)
			{
				// Only the name text is removed and the separators stay. For example,
				// "a.dll,injdn.dll" becomes "a.dll,".
				emptyRegistryValue = emptyRegistryValue.Replace(injdnDll, "");
				regWindows.SetValue(keyName, emptyRegistryValue);
				Console.Out.WriteLine("You must reboot your computer to finish removing {0}!", injdnDll);
				 
			}
			
			// Printed whether or not the name was found in the value.
			Console.Out.WriteLine("{0} removed succesfully from registry", injdnDll);
			// Runs only after the registry value has been rewritten, and only if every registry
			// step above succeeded.
			RenameAndDeleteInjdn();
			
		}


		/// <summary>
		/// Remove our custom DLL from GAC.
		/// </summary>
		private static void DeleteAssemblyDirectory(string winDir, string dllName) 
		{
			string[] gacDirs = {"GAC", "GAC_32", "GAC_64", "GAC_MSIL"};
			foreach (string gacDir in gacDirs)
			{
				
				try
				{
					// Each directory is named after the assembly's simple name, and the recursive
					// delete removes every version beneath it. Only a missing directory is
					// ignored; any other error (for example, access denied) propagates to Main.
					DirectoryInfo directoryToDelete = new DirectoryInfo(winDir + "\\assembly\\" + gacDir + "\\" + dllName);
					directoryToDelete.Delete(true);
					Console.Out.WriteLine("welsadex_cleanup: deleting {0} DLL from GAC", dllName);
				}
				catch (DirectoryNotFoundException)
				{
					// Do Nothing!
				}
			}
		}

		/// <summary>
		/// Remove our custom DLLs from GAC.
		/// </summary>
		private static void CleanGAC() 
		{
			string windowsInstallDir = Environment.GetEnvironmentVariable("windir");
			// Runs before InstallDllInGac, so the Tracker assembly removed here is replaced later
			// by the version embedded in this program.
			DeleteAssemblyDirectory(windowsInstallDir, "welsadex_protocol");
			
			DeleteAssemblyDirectory(windowsInstallDir, "Tracker");
			DeleteAssemblyDirectory(windowsInstallDir, "TrackerSQL");

			DeleteAssemblyDirectory(windowsInstallDir, "I3ServiceHelperWrapper");
			DeleteAssemblyDirectory(windowsInstallDir, "I3LoggerWrapper");
			DeleteAssemblyDirectory(windowsInstallDir, "I3LmWrapper");
			DeleteAssemblyDirectory(windowsInstallDir, "I3HttpRequestorWrapper");
			DeleteAssemblyDirectory(windowsInstallDir, "I3ClockWrapper");
			DeleteAssemblyDirectory(windowsInstallDir, "I3CommonWrapper");

			DeleteAssemblyDirectory(windowsInstallDir, "Tracker_x64");
			DeleteAssemblyDirectory(windowsInstallDir, "TrackerSQL_x64");
			DeleteAssemblyDirectory(windowsInstallDir, "I3LoggerWrapper_x64");
			DeleteAssemblyDirectory(windowsInstallDir, "I3HttpRequestorWrapper_x64");
			DeleteAssemblyDirectory(windowsInstallDir, "I3ClockWrapper_x64");
		}

		/// <summary>
		/// A relative name such as Tracker.dll is resolved against the current working directory.
		/// </summary>
		private static void InstallDllInGac(string dllFileName) 
		{
			if (File.Exists(dllFileName) == false)
			{
				Console.Error.WriteLine("welsadex_cleanup: File {0} does not exists", dllFileName );
				return;
			}

			Publish publisher = new Publish();
			Console.Out.WriteLine("welsadex_cleanup: Adding Indepth/.NET assembly {0} to GAC", dllFileName);
			publisher.GacInstall(dllFileName);
		}

		/// <summary>
		/// Extracts a DLL embedded as a resource in this assembly and saves it to the target file.
		/// </summary>
		private static void RetrieveDll(string dllResourceFileName,  string dllTargetFileName)
		{
			byte[] emptyBytes = null;
			int emptyBytesLength = 0;
			Assembly myAssembly = Assembly.GetExecutingAssembly();
			if (myAssembly != null) 
			{
				Stream str = myAssembly.GetManifestResourceStream(dllResourceFileName);
				if(str != null) 
				{
					// The whole resource is read in one Read call. A zero-length resource leaves
					// emptyBytes null, so no file is written.
					emptyBytesLength = (int) str.Length;
					if (emptyBytesLength > 0)
					{
						emptyBytes = new byte[emptyBytesLength];
						str.Read(emptyBytes, 0, emptyBytesLength);
						str.Close();
					}
				}
				else
				{
					Console.Error.WriteLine("welsadex_cleanup: Unable to retrieve {0} from assembly", dllResourceFileName);
					return;
				}
			}
			else
			{
				Console.Error.WriteLine("welsadex_cleanup: Unable to get current assembly");
				return;
			}

			// Save the DLL 
			if (emptyBytes != null) 
			{
				// File.Create replaces any existing file of that name.
				FileStream  fs = File.Create(dllTargetFileName);
				fs.Write(emptyBytes, 0, emptyBytesLength);
				Console.Out.WriteLine("welsadex_cleanup: Created local Empty Tracker.dll");
				fs.Close();
			}
		}

		[STAThread]
		public static void Main(string[] args) 
		{
			Console.Out.WriteLine("welsadex_cleanup: Started.");
			
			try 
			{
				UninstallService();
				CleanGAC(); 
				CleanInjection();
				// The extracted file is written to the working directory, where InstallDllInGac
				// looks for it next.
				RetrieveDll(trackerEmptyResourceDll, trackerEmptyDll);
				InstallDllInGac(trackerEmptyDll);
			}
			catch (System.Exception e)
			{
				Console.Error.WriteLine("welsadex_cleanup: ERROR Encountered exception, msg={0}, st={1}", e.Message, e.StackTrace);
			}
			Console.Out.WriteLine("welsadex_cleanup: Ended, press enter to exit");
			// Keeps the console window open until Enter is pressed, even after an error.
			Console.In.ReadLine();
		}
	} // class CleanupInstallation
}

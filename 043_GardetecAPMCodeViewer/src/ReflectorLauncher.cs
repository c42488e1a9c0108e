/*
 * Builds a Reflector configuration from instrumented assemblies, then runs Reflector.exe while a
 * timer keeps dismissing its assembly selector window. Main calls Initialize to set the culture,
 * create the timer and resolve I3Root. It then calls FindFiles twice to gather the newest
 * *.dll.org and *.exe.org copies under the instr cache into one path-to-timestamp table, which
 * PrintKeysAndValues logs and ProduceCfg writes into Reflector.cfg. RunReflector starts the
 * process, stores it in proc and enables the timer, so each tick runs FindKill until Reflector
 * exits.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;

namespace Gardetec.APM.CodeViewer
{
	class ReflectorLauncher
	{
		#region Console Control interface

		/// <summary>
		/// LOGOFF jumps to 5, so SHUTDOWN takes 6.
		/// </summary>
		protected enum CtrlTypes { 
			CTRL_C_EVENT = 0, 
			CTRL_BREAK_EVENT, 
			CTRL_CLOSE_EVENT, 
			CTRL_LOGOFF_EVENT = 5, 
			CTRL_SHUTDOWN_EVENT 
		}
		protected delegate Boolean HandlerRoutine(CtrlTypes CtrlType);

		#endregion
		
		#region Dll Import Declarations
		
		const int HWND_TOPMOST = -1;
		const int SW_SHOWNOACTIVATE = 4;
		const int SW_SHOWNORMAL = 1;
		const UInt32 SWP_SHOWWINDOW = 0x0040;
		
		[DllImport("user32.dll")]
		protected static extern bool SetWindowPos(IntPtr hWnd,  int hWndInsertAfter, int X,  int Y,  int cx, int cy, UInt32 uFlags);
		[DllImport("Kernel32")] 
		protected static extern bool SetConsoleCtrlHandler(HandlerRoutine Handler, bool Add);

		#endregion

		/// <summary>
		/// Timer period in milliseconds, so FindKill runs about twenty times a second while
		/// Reflector is open.
		/// </summary>
		const int Interval = 50;

		/// <summary>
		/// Maps a bare file name to the key it holds in the files list, so that a copy found in
		/// another folder can be compared by date; it is shared by every FindFiles call for the
		/// life of the process.
		/// </summary>
		private static Hashtable filesNames;
		private static string I3Root;
		private static System.Timers.Timer m_Timer;
		private static Process proc;
		
		/// <summary>
		/// Logs which console event arrived, kills the Reflector process if one was started, and
		/// returns true to report the event as handled.
		/// </summary>
		private static bool ConsoleCtrlCheck(CtrlTypes ctrlType)
		{
			switch(ctrlType)
			{
				case CtrlTypes.CTRL_C_EVENT:
					Console.WriteLine("A CTRL_C_EVENT was raised by the user.");
					break;
				case CtrlTypes.CTRL_BREAK_EVENT:
					Console.WriteLine("A CTRL_BREAK_EVENT was raised by the user.");
					break;
				case CtrlTypes.CTRL_CLOSE_EVENT:
					Console.WriteLine("A CTRL_CLOSE_EVENT was raised by the user.");
					break;
				case CtrlTypes.CTRL_LOGOFF_EVENT:
					Console.WriteLine("A CTRL_LOGOFF_EVENT was raised by the user.");
					break;
				case CtrlTypes.CTRL_SHUTDOWN_EVENT:
					Console.WriteLine("A CTRL_SHUTDOWN_EVENT was raised by the user.");
					break;
			}
			
			if (proc != null)
			{
				proc.Kill();
			}

			return true;
		}

		private static void Initialize()
		{
			// Fixes the culture so dates printed to the console use en-US formatting whatever the
			// machine settings.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US"); 

			m_Timer = new System.Timers.Timer();
			m_Timer.Interval = Interval;
			m_Timer.Elapsed += new ElapsedEventHandler(OnTimer);
			try
			{
				string path = System.Reflection.Assembly.GetEntryAssembly().Location;
				char[] delimiters = "\\/".ToCharArray(); 
				int len = path.LastIndexOfAny(delimiters);
				if (len > 0)
				{
					string RelPath = path.Substring(0, len + 1);
					// Climbs four folders from the executable's directory: for C:\a\b\c\d\e\x.exe,
					// RelPath is C:\a\b\c\d\e\ and I3Root resolves to C:\a.
					I3Root = RelPath + "..\\..\\..\\..";
				}
				else
				{
					// The variable may be unset, giving null, which is reported below but does not
					// stop startup.
					I3Root = Environment.GetEnvironmentVariable("DOTNET_I3_ROOT_FOLDER");
				}

				if (I3Root != null)
				{
					Console.WriteLine("Initialize I3Root: " + I3Root);
				} 
				else
				{
					Console.WriteLine("*** DOTNET_I3_ROOT_FOLDER is not defined !!! ***");
				}					
			} 
			catch(Exception e) 
			{
				Console.WriteLine("Error at init: " + e.ToString());
				// Rethrown, so a startup failure ends the program.
				throw;
			}
		}

		/// <summary>
		/// Keeps one entry per file name, keyed by path (or by bare name when includeDir is false)
		/// with its last write time as the value. A later-written copy replaces the stored one,
		/// while an equal or older copy is dropped: a.dll.org written at 10:00 in X and at 11:00 in
		/// Y leaves only Y's path.
		/// </summary>
		private static void FindFiles(Hashtable filesList, string searchPath, string fileNameFilter, bool recuresive, bool includeDir)
		{
			if (filesNames == null)
			{
				filesNames = new Hashtable();
			}

			try
			{
				System.IO.DirectoryInfo localDir = new System.IO.DirectoryInfo(searchPath);
				DateTime compTime;
				System.IO.FileInfo[] localFiles = localDir.GetFiles(fileNameFilter);
				foreach(System.IO.FileInfo localFile in localFiles)
				{
					Console.WriteLine("*** testing " + localFile.Name + " time: " + localFile.LastWriteTime);
					
					if (filesNames.ContainsKey(localFile.Name)) 
					{
						Console.WriteLine("*** already here");
						compTime = (DateTime)filesList[filesNames[localFile.Name]];
						if (compTime < localFile.LastWriteTime)
						{
							Console.WriteLine("*** found a newer one");

							// Both tables are updated together so filesNames always points at a
							// key that exists in filesList.
							filesList.Remove(filesNames[localFile.Name]);
							filesNames.Remove(localFile.Name);
							filesList.Add((includeDir ? searchPath + "\\" : "") + localFile.Name, localFile.LastWriteTime);
							filesNames.Add(localFile.Name, (includeDir ? searchPath + "\\" : "") + localFile.Name);

						}
						else
						{
							Console.WriteLine("*** older one - not inserting");
						}
					}
					else
					{
						Console.WriteLine("*** This is a new one !");
						filesList.Add((includeDir ? searchPath + "\\" : "") + localFile.Name, localFile.LastWriteTime);
						filesNames.Add(localFile.Name, (includeDir ? searchPath + "\\" : "") + localFile.Name);
					}
				}

				// Each recursive call has its own catch, so an unreadable subfolder loses only its
				// own branch and its siblings are still searched.
				if (recuresive)
				{
					System.IO.FileSystemInfo[] localDirs = localDir.GetDirectories();
					foreach(System.IO.FileSystemInfo pubdir in localDirs)
					{
						System.IO.DirectoryInfo localpubdir = (System.IO.DirectoryInfo)pubdir;
						FindFiles(filesList, searchPath + "\\" + localpubdir.Name, fileNameFilter, recuresive, includeDir);
					}
				}
			}
			catch (Exception e)
			{
				// Only logged; files already added from this folder stay in the list.
				Console.WriteLine("FindFiles exception: " + e.ToString());
			}
		}

		private static void PrintKeysAndValues( Hashtable myList)  
		{
			IDictionaryEnumerator myEnumerator = myList.GetEnumerator();
			Console.WriteLine( "\t-DLL-\t-Date-" );
			while ( myEnumerator.MoveNext() )
				Console.WriteLine( "\t{0}:\t{1}", myEnumerator.Key, myEnumerator.Value );
			Console.WriteLine();
		}

		public static void ProduceCfg(Hashtable myList)
		{
			string filename = I3Root + "/products/dotnet/utils/tools/Reflector.cfg";
			FileInfo fi = new FileInfo(filename);
			StreamWriter sw = null;
			try
			{	
				string dotNetRoot = System.Environment.GetEnvironmentVariable("SystemRoot");

				// FileMode.Create truncates an existing file, so the configuration is rewritten on
				// every run.
				sw = new StreamWriter(fi.Open(FileMode.Create));
			
				sw.WriteLine("[AssemblyCache]");
				sw.WriteLine(dotNetRoot + "\\Microsoft.net");
				sw.WriteLine();
				sw.WriteLine("[AssemblyLoader]");

				// Hashtable order is not defined, so the loader lines can come out in a different
				// order between runs.
				foreach (string myDll in myList.Keys)
				{
					sw.WriteLine(myDll);
				}
				sw.WriteLine();
				sw.WriteLine("[LanguageManager]");
				sw.WriteLine("[ActiveLanguage=" + '"' + "C#" + '"' + "]");
			}
			catch (Exception e) 
			{
				Console.WriteLine("Can not open for write: " + filename + " " + e.ToString());
			}
			finally
			{
				if (sw != null)
				{
					sw.Close();
				}
			}
		}

		protected static  void EnableTimer() 
		{ 
			m_Timer.Enabled=true; 
		}

		protected static void DisableTimer() 
		{ 
			m_Timer.Enabled=false; 
		}

		protected static bool IsTimerEnabled() 
		{ 
			return m_Timer.Enabled; 
		}

		protected static void OnTimer(Object source, ElapsedEventArgs e)
		{
			// Stopping the timer during the pass keeps ticks from piling onto a slow window
			// search; restarting it afterwards keeps the scan going until the process ends.
			DisableTimer();
			FindKill();
			EnableTimer();
		}

		protected static void FindKill()
		{
			IntPtr hWnd= IntPtr.Zero;

			IntPtr ChildhWnd = IntPtr.Zero;

			// FindWindowEx takes no wildcard, and a WinForms class name ends in a suffix of its run
			// ("WindowsForms10.Window.8.app.0..."): null matches any class, the title picks the window.
			string szMainClassName = null;
			string szMainTitle = "Assembly File Selector";
			do
			{
				
				// A zero parent searches top-level windows, and passing the last handle found
				// resumes the search after it; a zero result ends the loop.
				ChildhWnd =	NativeWIN32.FindWindowEx( hWnd,          //   Specific parent window handle
					ChildhWnd,          //   Child window to search after
					szMainClassName,    //   Class test
					szMainTitle );      //   Title test
          
				if ( !ChildhWnd.Equals(IntPtr.Zero) )
				{	// I found one, send the message        
					NativeWIN32.STRINGBUFFER lpString;
					// Reads at most 256 characters of the caption into the fixed buffer.
					NativeWIN32.GetWindowText(ChildhWnd, out lpString, 256);
					string text = lpString.szText;
					Console.WriteLine(text + " caption");
					if ((text.Length > 0) && (text.StartsWith(szMainTitle)))
					{
						NativeWIN32.SendMessage( ChildhWnd, 274, 61536, IntPtr.Zero);
					}
				}
			}while( !ChildhWnd.Equals(IntPtr.Zero) );   //   until you find no more

		}

		/// <summary>
		/// Has the shape of a window enumeration callback. It returns true every time so
		/// enumeration continues, skips windows with an empty caption, and sends the message
		/// FindKill sends to any window whose caption starts with the selector title.
		/// </summary>
		protected  static bool MyEnumThreadWindowsProc(IntPtr hwnd, IntPtr lParam) 
		{
			IntPtr handle = new IntPtr();
      
			NativeWIN32.STRINGBUFFER lpString;
			
			NativeWIN32.GetWindowText(hwnd, out lpString, 256);
			string str = lpString.szText;
			if (str.Length == 0)
			{
				return true;
			}
			if (str.StartsWith("Assembly File Selector"))
			{
				NativeWIN32.SendMessage(hwnd, 274, 61536, IntPtr.Zero);
			}
			return true;
		}

		private static void RunReflector()
		{
			try
			{
				// Kept in the static field so that ConsoleCtrlCheck can kill the process.
				proc = new Process();

				proc.StartInfo.RedirectStandardOutput = false;
				proc.StartInfo.FileName = "Reflector.exe";
				proc.Start();
				SetWindowPos(proc.MainWindowHandle, HWND_TOPMOST, 0, 0, 0, 0, SWP_SHOWWINDOW);	
				// While Reflector runs, the timer closes its assembly file selector (FindKill).
				EnableTimer();
				// Blocks Main until Reflector exits, while the timer keeps firing on its own
				// threads.
				proc.WaitForExit();
			}
			catch(Exception e) 
			{
				// A failed start is only logged, and Main then returns.
				Console.WriteLine(e.ToString());
			}

		}

		[STAThread]
		static void Main(string[] args)
		{
			Initialize();

			// A null I3Root concatenates as empty, so the search would start at a path beginning
			// with a backslash.
			string RootPath = I3Root + "\\products\\dotnet\\cache\\instr";

			Hashtable filesList = new Hashtable();
			// Both passes share filesList and filesNames, so DLL and EXE copies end up in one
			// table.
			FindFiles(filesList, RootPath , "*.dll.org", true, true);

			FindFiles(filesList, RootPath, "*.exe.org", true, true);

			PrintKeysAndValues(filesList);
			ProduceCfg(filesList);

			RunReflector();
		}
	}
}

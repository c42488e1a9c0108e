// Stand-in for the Windows service control manager as System.ServiceProcess.ServiceController reaches it;
// Mono's ServiceController throws NotImplementedException. It sits in the namespace of part 044
// (welsadex_dncol_control), so the tool's "new ServiceController(name)" finds it before the one of
// System.ServiceProcess, and it keeps that library's ServiceControllerStatus.
// A service is installed by a file ~/.mono/services/<service name> whose first line is the command line
// that runs it (beside Mono's own file registry in ~/.mono/registry). Start runs that command in the
// background and keeps its pid in ~/.mono/services/<service name>.pid; the service is Running while that
// process lives; Stop ends it.
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;

namespace Alvovio.APM.I4DotNet.Collector.Control
{
	public class ServiceController
	{
		private readonly string serviceName;
		private readonly string definitionFile;
		private readonly string pidFile;

		public ServiceController(string name)
		{
			serviceName = name;
			string dir = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".mono"), "services");
			definitionFile = Path.Combine(dir, name);
			pidFile = definitionFile + ".pid";
		}

		public string ServiceName { get { return serviceName; } }

		public ServiceControllerStatus Status
		{
			get
			{
				CheckInstalled();
				return RunningPid() > 0 ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;
			}
		}

		public void Refresh() {}

		public void Start()
		{
			CheckInstalled();
			if (RunningPid() > 0)
				throw new InvalidOperationException("An instance of the service " + serviceName + " is already running.");
			string command = File.ReadAllLines(definitionFile)[0];
			ProcessStartInfo psi = new ProcessStartInfo("/bin/sh", "-c \"" + command.Replace("\"", "\\\"") + " </dev/null >/dev/null 2>&1 & echo $!\"");
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			using (Process shell = Process.Start(psi))
			{
				string pid = shell.StandardOutput.ReadToEnd().Trim();
				shell.WaitForExit();
				File.WriteAllText(pidFile, pid);
			}
		}

		public void Stop()
		{
			CheckInstalled();
			int pid = RunningPid();
			if (pid <= 0)
				throw new InvalidOperationException("Cannot stop service " + serviceName + ": the service has not been started.");
			Process.GetProcessById(pid).Kill();
			File.Delete(pidFile);
		}

		private void CheckInstalled()
		{
			if (!File.Exists(definitionFile))
				throw new InvalidOperationException("Service " + serviceName + " was not found on computer '.'.");
		}

		/// <summary>The pid of the service's process while it lives (a zombie counts as ended), else 0.</summary>
		private int RunningPid()
		{
			int pid;
			if (!File.Exists(pidFile) || !int.TryParse(File.ReadAllText(pidFile).Trim(), out pid))
				return 0;
			string stat = "/proc/" + pid + "/stat";
			if (!File.Exists(stat))
				return 0;
			string text = File.ReadAllText(stat);
			return text.Substring(text.LastIndexOf(')') + 2, 1) == "Z" ? 0 : pid;
		}
	}
}

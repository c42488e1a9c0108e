// The empty Tracker: no types, only its strong name, so that processes that still load Tracker from the GAC
// after the cleanup find an assembly that does nothing.
using System.Reflection;

[assembly: AssemblyDescription("Empty Tracker.dll left in the GAC by welsadex_cleanupInstall")]

// Compile-only stand-in for the interop assembly of the cppi ActiveX control (CPPIAXLib.cppiAxCtrl), which runs a
// command on a remote Windows host through cppi.exe; only the members part 036 calls. Running a command throws
// NotSupportedException until a working version replaces this file.
using System;

// Compile-only: the events are declared for the callers to attach to, and nothing raises them yet.
#pragma warning disable CS0067

namespace CPPIAXLib
{
    public delegate void _IcppiAxCtrlEvents_OnRemoteCmdResultReadyEventHandler();

    public class cppiAxCtrl
    {
        public event _IcppiAxCtrlEvents_OnRemoteCmdResultReadyEventHandler OnRemoteCmdResultReady;

        public string responseText { get; private set; }
        public string responseError { get; private set; }

        public int ExecuteRemoteCmd(string command)
        {
            throw new NotSupportedException("Remote commands through cppi are not available in this build (cppi ActiveX stand-in).");
        }
    }
}

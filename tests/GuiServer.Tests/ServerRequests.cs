/*
 * Runs tests against a GuiServer program started once per test class. Servers starts it under mono
 * with a temp data folder, one GUI port and two agent ports, and waits for its "listening" line
 * before any test runs. ServerRequests receives that fixture and logs in through the servlet URL
 * with an encrypted password. It checks login answers, a framework install sent as a progress
 * request, listener detection on agent ports, and the error returned when nothing answers. The
 * session is held in static clsRequestMetaData state, so Login resets it first.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using com.precise.framework;
using com.precise.shared.apptierBase;
using com.precise.shared.clsRequest;
using com.precise.shared.clsRequest.clsRequestMetaData;
using com.precise.shared.encryption;
using com.precise.shared.progressRequest;
using Xunit;

namespace GuiServer.Tests
{
    /// <summary>The GUI server and two basic agents of the stand-in, on free ports of this machine.</summary>
    public sealed class Servers : IDisposable
    {
        public const string HOST = "localhost";
        /// <summary>
        /// All four ports are picked up front, but the server is given only the GUI port and the
        /// two agent ports. NewGuiPort is the install target, and the tests treat NewGuiPort + 2 as
        /// a port where nothing listens.
        /// </summary>
        public readonly int GuiPort = FreePort(), AgentPort = FreePort(), OtherAgentPort = FreePort(), NewGuiPort = FreePort();
        private readonly Process m_server;
        private readonly string m_data = Path.Combine(Path.GetTempPath(), "GuiServer.Tests-" + Guid.NewGuid().ToString("N"));

        public Servers()
        {
            string bin = Path.GetDirectoryName(typeof(Servers).Assembly.Location);
            ProcessStartInfo start = new ProcessStartInfo("mono", "GuiServer.exe -cd . -data " + m_data + " -gui " + HOST + ":" + GuiPort
                + " -agent " + HOST + ":" + AgentPort + " -agent " + HOST + ":" + OtherAgentPort);
            start.WorkingDirectory = bin;
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            m_server = Process.Start(start);
            // This blocks until the server's first stdout line; any other first line fails the
            // fixture, and with it every test.
            Assert.StartsWith("listening", m_server.StandardOutput.ReadLine());
        }

        public string Servlet
        {
            get { return "http://" + HOST + ":" + GuiPort + "/i3/servlet/com.gardetec.gui.website.CommunicationServlet"; }
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            // The process is killed and waited for before the data folder is deleted, so no file
            // in it is still open.
            m_server.Kill();
            m_server.WaitForExit();
            Directory.Delete(m_data, true);
        }
    }

    public class ServerRequests : IClassFixture<Servers>
    {
        private readonly Servers m_servers;

        public ServerRequests(Servers servers)
        {
            m_servers = servers;
        }

        /// <summary>The login request of the framework wizard (APM_Wizard.Login), answered with its session cookie.</summary>
        private clsRequest Login(string password)
        {
            // The static session is cleared so each login opens its own session instead of reusing
            // one from an earlier test.
            clsRequestMetaData.TomcatSessionID = null;
            clsRequest request = new clsRequest(m_servers.Servlet, new clsRequestMetaData("in-infra", "330", "", "false"));
            // The user is always admin; only the password varies, and it is encrypted before it
            // goes into the XML body.
            string body = "<root name='GUI'><request id='100' desc='user login'><user command='login'><username>admin</username><password>"
                + new EncryptionMethodI3Internal().encrypt(password) + "</password></user></request></root>";
            request.SendRequest(body, false);
            return request;
        }

        [Fact]
        public void FrameworkInstalledThroughTheMainServerSwitchesTheAgentToAFocalPoint()
        {
            clsRequest login = Login("admin");
            Assert.Equal(clsProgressRequest.ResponseState.RESPONSE_OK, clsProgressRequest.CheckResponse(login.Response));
            // Storing the session cookie from the login response makes the progress session and
            // request run as the logged-in user.
            clsRequestMetaData.setTomcatSession(login.GetResponseHeader);
            clsProgressRequest progress = new clsProgressRequest(m_servers.Servlet, new clsRequestMetaData("in-main-progress-handler", "330", "", "false"), Servers.HOST);
            progress.StartSessionSynchronized(null);

            // The request StepProgress.InstallI3OnMI3 sends; the server polls it through __progress to its end.
            SetupRequest request = new SetupRequest("install-framework");
            request.SetType("install-new-framework");
            request.AddParameter("setup-process", "framework");
            request.AddParameter("i3fp-server-machine-name", Servers.HOST);
            request.AddParameter("gui-port", m_servers.NewGuiPort);
            // The shutdown port takes NewGuiPort + 1, which leaves NewGuiPort + 2 unused.
            request.AddParameter("gui-shutdown-port", m_servers.NewGuiPort + 1);
            // The key names the host, telling the install which agent port to use on that machine.
            request.AddParameter("server-machine-port-" + Servers.HOST, m_servers.AgentPort);
            string response = null;
            ManualResetEvent done = new ManualResetEvent(false);
            // The callback runs on another thread, so the response is handed back through the
            // event.
            progress.SendProgressRequest(request.GetData(), true, delegate (string r) { response = r; done.Set(); }, progress.SessionId, "", null);

            // The install may take up to 60 s before the test fails.
            Assert.True(done.WaitOne(60000));
            Assert.Equal(clsProgressRequest.ResponseState.RESPONSE_OK, clsProgressRequest.CheckResponse(response));
            // After the install, the agent on AgentPort answers as a focal point listener, while
            // OtherAgentPort is still a basic agent for the next test.
            Assert.Equal(ListenerType.I3FP_LISTENER, StepProgress.checkListenerStatusWaitMain(Servers.HOST, m_servers.AgentPort));
        }

        [Fact]
        public void ListenerCheckTellsABasicAgentFromNone()
        {
            Assert.Equal(ListenerType.BA_LISTENER, StepProgress.checkListenerStatus(Servers.HOST, m_servers.OtherAgentPort));
            Assert.Equal(ListenerType.NO_LISTENER, StepProgress.checkListenerStatus(Servers.HOST, m_servers.NewGuiPort + 2));
        }

        [Fact]
        public void WrongPasswordIsRefusedAtLogin()
        {
            Assert.Equal(clsProgressRequest.ResponseState.RESPONSE_HAS_ERROR, clsProgressRequest.CheckResponse(Login("wrong").Response));
        }

        [Fact]
        public void ARequestNoServerAnswersComesBackAsTheSendError()
        {
            // Nothing listens on that port: the caller gets the send error (code 99), not an empty answer.
            clsRequest request = new clsRequest(m_servers.Servlet.Replace(":" + m_servers.GuiPort + "/", ":" + (m_servers.NewGuiPort + 2) + "/"),
                new clsRequestMetaData("in-infra", "330", "", "false"));
            request.SendRequest("<requests><request type='__session_start'></request></requests>", false);
            Assert.Equal(clsProgressRequest.ResponseState.RESPONSE_HAS_ERROR, clsProgressRequest.CheckResponse(request.Response));
        }
    }
}

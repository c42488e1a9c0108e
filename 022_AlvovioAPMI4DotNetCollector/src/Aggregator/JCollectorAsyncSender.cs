/*
 * Opens a TCP connection to a collector endpoint and sends data over it. It uses the Begin/End
 * socket calls but blocks the caller on two ManualResetEvents until each callback fires. init runs
 * connectSocket, which first treats the host as a literal address and, if that fails, resolves the
 * name and dials its first address. Both attempts share the serverPoint field and the connectDone
 * event, which ConnectCallback sets whether the connect succeeded or threw. Send only works after
 * a successful init, since only those connect attempts assign serverPoint. Send waits on sendDone,
 * which SendCallback sets in its finally block, and Close shuts down and releases the socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Text;


namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
	/// <summary>
	/// Async Connection using TCP socket.
	/// It will first try to connect treating the host
	/// as an IP address.
	/// If it failes it will resolve the host name and
	/// try to connect using its first IP address.
	/// </summary>
	public class JCollectorAsyncSender
	{
		private Socket serverPoint;
		private string jcHost;
		private int jcPort = 20763;
		/// <summary>
		/// The product of getAggInterval and 1000 is later treated as milliseconds. The constructor
		/// halves it for the connect wait, so a value of 60 gives 60000 and then a 30000 ms
		/// timeout.
		/// </summary>
		private long aggInterval = Config.getAggInterval()*1000;
		/// <summary>
		/// The constructor always overwrites this initial 30 with aggInterval/2, so connect waits
		/// never actually use 30.
		/// </summary>
		private int timeout = 30; //miliseconds. I want to connect fast. If we can not connect then log error and move on.
		public string JCHost
		{
			get
			{
				return jcHost;
			}
		}

		public int JCPort
		{
			get
			{
				return jcPort;
			}
		}

		/// <summary>
		/// Reset before an attempt and set by ConnectCallback or by a catch block, so a waiting
		/// connect wakes as soon as the attempt ends, whether it succeeded or failed.
		/// </summary>
		protected ManualResetEvent connectDone = new ManualResetEvent(false);
		/// <summary>
		/// Reset at the start of each byte send and set only by SendCallback.
		/// </summary>
		protected ManualResetEvent sendDone = new ManualResetEvent(false);

		public JCollectorAsyncSender(string host, int port)
		{
			timeout = (int)(aggInterval/2);
			jcHost = host;
			jcPort = port;
		}

		public void init()
		{
			// Any connect failure surfaces as a plain Exception naming host and port; the
			// individual reasons are only in the log.
			if (!connectSocket())
			{
				throw new Exception("Failed to connect JCollector URL:" + jcHost + ":" + jcPort);
			}
		}

		
		private bool connectSocket()
		{
			connectDone.Reset();
			// A null host falls back to this machine's own name, which is stored back into jcHost
			// and used for the attempts and messages that follow.
			if (jcHost == null)
			{
				log("Hostname is NULL Collector.xml");
				jcHost = Dns.GetHostName();
				log("Hostname assumed:" + jcHost);
			}
			bool ok = connectByIp(jcHost, jcPort); //try to connect by IP
			if (!ok)
			{
				log("Trying to connect by host name " + jcHost + ":" + jcPort);
				ok = connectByHostname(jcHost, jcPort);
			}
			if (!ok)
			{
				connectDone.Set();
				log("Failed to connect:" + jcHost + ":" + jcPort + " after 2 tries.");
			}
			return ok;
		}

		private bool connectByIp(string host, int port)
		{
			bool ok = false;
			try
			{
				// IPAddress.Parse throws FormatException on a host name; the catch turns that into
				// a false result, so connectSocket goes on to name resolution.
				IPAddress location = IPAddress.Parse(host);
				IPEndPoint endPoint = new IPEndPoint(location, port);
				// The socket is created for AddressFamily.InterNetwork, so only IPv4 endpoints can
				// be dialled.
				serverPoint = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				serverPoint.BeginConnect(endPoint, new AsyncCallback(ConnectCallback), serverPoint);
				// WaitOne also returns true after a refused connect, because the callback sets the
				// event in its finally block, so Connected is checked as well.
				if (connectDone.WaitOne(timeout, false) && serverPoint.Connected)
				{
					ok = true;
				}
			}
			catch (Exception e)
			{
				log("Failed to connect by IP:" + JCHost + ":" + JCPort + ".Reason:" + e.ToString());
				connectDone.Set();
			}
			return ok;
		}

		private bool connectByHostname(string host, int port)
		{
			bool ok = false;
			try
			{
				// Dns.Resolve returns every address for the name, but only the first is tried; an
				// empty list throws IndexOutOfRangeException into the catch.
				IPHostEntry hostAddress = Dns.Resolve(host); //get all IP address configured to this host name
				if (hostAddress != null)
				{
					IPAddress[] address = hostAddress.AddressList;
					IPAddress location = address[0];
					IPEndPoint endPoint = new IPEndPoint(location, port);
					serverPoint = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
					// Reset again because a failed IP attempt leaves the event set, either by its
					// catch block or by its callback.
					connectDone.Reset();
					serverPoint.BeginConnect(endPoint, new AsyncCallback(ConnectCallback), serverPoint);
					if (connectDone.WaitOne(timeout, false) && serverPoint.Connected)
					{
						ok = true;
					}
				}
				else
				{
					log("Failed to obtain IP Addresses for a host:" + JCHost);
				}
			}
			catch (Exception e)
			{
				log("Failed to connect by hostname:" + JCHost + ":" + JCPort + ".Reason:" + e.ToString());
				connectDone.Set();
			}
			return ok;
		}

		private void ConnectCallback(IAsyncResult ar)
		{
			try
			{
				Socket serverPoint = (Socket)ar.AsyncState;
				// EndConnect throws if the connect failed; the error is logged and the finally
				// block still wakes the waiting thread.
				serverPoint.EndConnect(ar);
				log("Connected:" + serverPoint.RemoteEndPoint.ToString());
			}
			catch (Exception e)
			{
				log(e);
			}
			finally
			{
				connectDone.Set();
			}
		}

		public virtual void Send(String data)
		{
			// ASCII encoding turns every character outside 0-127 into '?'.
			byte[] byteData = Encoding.ASCII.GetBytes(data);
			Send(byteData);
		}

		public void Send(byte[] byteData)
		{
			sendDone.Reset();
			// Blocks with no timeout until SendCallback sets sendDone. A failed send is only
			// written to the console, so the caller sees no error.
			serverPoint.BeginSend(byteData, 0, byteData.Length, 0, new AsyncCallback(SendCallback), serverPoint);
			sendDone.WaitOne();
		}

		private void SendCallback(IAsyncResult ar)
		{
			try
			{
				Socket serverPoint = (Socket)ar.AsyncState;
				int bytesSent = serverPoint.EndSend(ar);
				log("Sent bytes:" + bytesSent);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}
			finally
			{
				sendDone.Set();
			}
		}
		
		public void Close()
		{
			if (serverPoint != null)
			{
				try
				{
					// Shutdown and Close are wrapped separately. A Shutdown that throws, for
					// example on a socket that never connected, still lets Close release the
					// socket.
					serverPoint.Shutdown(SocketShutdown.Both);
				}
				catch (Exception e)
				{
					log(e);
				}
				try
				{
					serverPoint.Close();
				}
				catch (Exception e)
				{
					log(e);
				}
			}
		}

		protected virtual void log(Object mess)
		{
			// Every message gets the sender prefix and goes to the collector log at CONFIG level;
			// subclasses can override this virtual method to redirect it.
			Alvovio.APM.I4DotNet.Collector.Aggregator.Config.WriteToLog("===>>>" + "JCollectorAsyncSender:" + mess.ToString(), InfraWrappers.Level.CONFIG, 0);
		}
	}
}

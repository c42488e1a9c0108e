// Example host of Tracker.dll. It stands in for a program run under the CLR profiler (i4np.dll,
// not in this repository), which injects Tracker.MethodBegin/MethodEnd calls around the methods
// it instruments; here those calls are written out around real calls the program makes: an
// ADO.NET command, an outgoing HTTP request to a listener of its own on 127.0.0.1 and a .NET
// remoting call to an object it serves itself on 127.0.0.1, through a channel whose sink providers
// call Tracker.SmartlinkTrace after their set_Next as the profiler makes them do.
// Usage: TrackerHost.exe [seconds to run, default 80] [ADO.NET provider, default Mono.Data.Sqlite]
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Text;
using System.Threading;
using Alvovio.APM.I4DotNet.Collector.Tracker;

namespace TrackerHost
{
	class Program
	{
		// Invocation types the profiler passes (Protocol.Utils.MethodTypes)
		const int OTHER = 0, DB = 1, WS = 3;

		static int Main(string[] args)
		{
			int seconds = args.Length > 0 ? int.Parse(args[0]) : 80;
			string provider = args.Length > 1 ? args[1] : "Mono.Data.Sqlite";

			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			string url = "http://127.0.0.1:" + ((IPEndPoint) probe.LocalEndpoint).Port + "/orders/";
			probe.Stop();
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			new Thread(() => Serve(listener)) { IsBackground = true }.Start();

			Hashtable props = new Hashtable();
			props["port"] = 0;
			props["bindTo"] = props["machineName"] = "127.0.0.1";
			TcpChannel channel = new TcpChannel(props, new TracedClientProvider(), new TracedServerProvider());
			ChannelServices.RegisterChannel(channel, false);
			RemotingServices.Marshal(new Stock(), "stock");
			Stock stock = (Stock) Activator.GetObject(typeof(Stock), ((ChannelDataStore) channel.ChannelData).ChannelUris[0] + "/stock");

			DbConnection connection = DbProviderFactories.GetFactory(provider).CreateConnection();
			connection.ConnectionString = "Data Source=:memory:";
			connection.Open();
			Execute(connection, "CREATE TABLE orders (id INTEGER, item TEXT)");

			DateTime end = DateTime.Now.AddSeconds(seconds);
			int requests = 0;
			while (DateTime.Now < end)
			{
				Tracker.MethodBegin(null, "TrackerHost.Program", "HandleOrder(Int32)", WS);
				Execute(connection, "INSERT INTO orders VALUES (" + requests + ", 'book')");
				Execute(connection, "SELECT COUNT(*) FROM orders");
				Fetch(url + requests);
				stock.Reserve(requests);
				Tracker.MethodEnd(null, "TrackerHost.Program", "HandleOrder(Int32)", WS);
				requests++;
				Thread.Sleep(500);
			}
			connection.Close();
			listener.Stop();
			Console.WriteLine(requests + " orders handled");
			return 0;
		}

		static void Execute(DbConnection connection, string sql)
		{
			DbCommand command = connection.CreateCommand();
			command.CommandText = sql;
			Tracker.MethodBegin(command, command.GetType().FullName, "ExecuteScalar()", DB);
			command.ExecuteScalar();
			Tracker.MethodEnd(command, command.GetType().FullName, "ExecuteScalar()", DB);
		}

		static void Fetch(string url)
		{
			HttpWebRequest request = (HttpWebRequest) WebRequest.Create(url);
			Tracker.MethodBegin(request, "System.Net.HttpWebRequest", "GetResponse()", WS);
			using (WebResponse response = request.GetResponse())
			using (StreamReader reader = new StreamReader(response.GetResponseStream()))
				reader.ReadToEnd();
			Tracker.MethodEnd(request, "System.Net.HttpWebRequest", "GetResponse()", WS);
		}

		static void Serve(HttpListener listener)
		{
			try
			{
				while (true)
				{
					HttpListenerContext context = listener.GetContext();
					byte[] body = Encoding.UTF8.GetBytes("order " + context.Request.Url.AbsolutePath
						+ " coloring=" + context.Request.Headers[Tracker.I3_HEADER]);
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
			}
			catch (Exception)
			{
				// the listener was stopped
			}
		}
	}

	// A remote object the host serves to itself
	class Stock : MarshalByRefObject
	{
		public int Reserve(int order)
		{
			return order;
		}
	}

	// The binary formatter sink providers the channel uses, with Tracker.SmartlinkTrace called after
	// their set_Next as the profiler injects it
	class TracedClientProvider : BinaryClientFormatterSinkProvider, IClientChannelSinkProvider
	{
		public new IClientChannelSinkProvider Next
		{
			get { return base.Next; }
			set
			{
				base.Next = value;
				Tracker.SmartlinkTrace(this, typeof(BinaryClientFormatterSinkProvider).FullName, "set_Next(IClientChannelSinkProvider)", 0);
			}
		}
	}

	class TracedServerProvider : BinaryServerFormatterSinkProvider, IServerChannelSinkProvider
	{
		public new IServerChannelSinkProvider Next
		{
			get { return base.Next; }
			set
			{
				base.Next = value;
				Tracker.SmartlinkTrace(this, typeof(BinaryServerFormatterSinkProvider).FullName, "set_Next(IServerChannelSinkProvider)", 0);
			}
		}
	}
}

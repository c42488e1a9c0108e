using System.Runtime.Remoting.Channels;

namespace Alvovio.APM.I4DotNet.Collector.Tracker
{
	/// <summary>
	/// Put in front of the dispatch sink provider of a server channel by Tracker.SmartlinkTrace, so
	/// every incoming remoting call goes through MyServerChannelSink.
	/// </summary>
	class MyServerChannelSinkProvider : IServerChannelSinkProvider
	{
		private IServerChannelSinkProvider _next;

		public IServerChannelSinkProvider Next
		{
			get
			{
				return _next;
			}
			set
			{
				_next = value;
			}
		}

		public IServerChannelSink CreateSink(IChannelReceiver channel)
		{
			return new MyServerChannelSink(_next.CreateSink(channel));
		}

		public void GetChannelData(IChannelDataStore channelData)
		{
		}
	}
}

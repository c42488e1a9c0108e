using System.Runtime.Remoting.Channels;

namespace Alvovio.APM.I4DotNet.Collector.Tracker
{
	/// <summary>
	/// Put into a client channel's provider chain by Tracker.SmartlinkTrace, so every remoting call
	/// goes through MyClientChannelSink.
	/// </summary>
	class MyClientChannelSinkProvider : IClientChannelSinkProvider
	{
		private IClientChannelSinkProvider _next;

		public IClientChannelSinkProvider Next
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

		public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData)
		{
			return new MyClientChannelSink(_next.CreateSink(channel, url, remoteChannelData));
		}
	}
}

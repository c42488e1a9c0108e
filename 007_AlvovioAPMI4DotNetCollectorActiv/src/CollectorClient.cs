using Alvovio.APM.I4DotNet.Collector.Protocol;

namespace Alvovio.APM.I4DotNet.Collector.Activity.Control
{
	/// <summary>
	/// The client extension that the access client registers with the collector, named by its id.
	/// </summary>
	internal sealed class CollectorClient : ClientExtension
	{
		private string id;

		internal CollectorClient(string id)
		{
			this.id = id;
		}

		public override string Id
		{
			get { return id; }
			set { id = value; }
		}
	}
}

using Alvovio.APM.I4DotNet.Collector.Protocol;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;

namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
	/// <summary>
	/// An element of a thread stack: a performance tree node and its event
	/// </summary>
	internal sealed class ThreadStackElement
	{
		/// <summary>
		/// Starts null, while pushEvent always starts as a new Event.
		/// </summary>
		public PerformanceTreeNode treeNode;
		public Alvovio.APM.I4DotNet.Collector.Protocol.Event pushEvent = 
			new Alvovio.APM.I4DotNet.Collector.Protocol.Event();
	}
}

using Alvovio.APM.I4DotNet.Collector.Protocol;

namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
    /// <summary>
    /// ThreadStackElement associate each event arrived for a thread
    /// with information of the ejbMethod being monitored or not (treeNode variable).
    /// In case the ejbMethod/element is monitored then pushEvent is not null.
    /// </summary>
    internal sealed class ThreadStackElement
    {
	    /// <summary>
	    /// Each element gets its own Event instance at construction.
	    /// </summary>
	    public Event pushEvent = new Event();
	    /// <summary>
	    /// Null until the caller assigns a tree node.
	    /// </summary>
	    public PerformanceTreeNode treeNode;
    }
    
}

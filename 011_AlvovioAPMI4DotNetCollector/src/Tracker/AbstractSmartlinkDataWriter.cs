/*
 * Base for writers of smartlink node rows: it holds the aggregation start time that row offsets
 * are measured from, and turns a node into its row text.
 */
using System.Text;

namespace Alvovio.APM.I4DotNet.Collector.Tracker
{
	public abstract class  AbstractSmartlinkDataWriter
	{
		
		public abstract void  SetNewStartTime(long startTime, long newAggInterval);
		
		protected object nodeMonitor = new object();

		public long getStartTime()
		{
			return this.startAggTime;
		}

		internal string GetSmartlinkNodeRowString(SmartlinkNode node)
		{
			string nodeString = null;
			
			StringBuilder buffer = new StringBuilder();
			// The node appends its own text and its children's, with times offset from
			// startAggTime, using the global debug flag.
			node.AppendSmartlinkString(buffer, SmartlinkManager.DebugMode, startAggTime);
				
			if (buffer != null)
			{
				nodeString = buffer.ToString();
			}
			return nodeString;
		}
		
		protected string instanceName;
		
		protected internal long startAggTime;
		
		protected int instanceID = 0;
		
		//--------------------------------------------------------------------------------------------
		//Abstract method to WRITE node row
		internal abstract void  WriteSmartlinkNodeRow(SmartlinkNode node);
	}
}

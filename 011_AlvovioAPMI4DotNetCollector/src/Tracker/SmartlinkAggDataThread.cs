using Alvovio.APM.I4DotNet.Collector.Utils;
using Alvovio.APM.I4DotNet.Collector.Tracker;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;

namespace Alvovio.APM.I4DotNet.Collector.Tracker
{
	/// <summary>
	/// SmartlinkAggDataThread class
	/// </summary>
	public class SmartlinkAggDataThread : AggIntervalTaskThread
	{
		
		/// <summary>
		/// smartlinkDataWriter is set when
		/// <list type="bullet">
		/// <item>
		/// <description>
		/// Tracker is done initializing configurations.
		/// </description>
		/// </item>
		/// <item>
		/// <description>
		///  Tracker is sending a dump because of a intervam change.
		/// </description>
		/// </item>
		/// </list>
		/// It is written to:
		/// <list type="bullet">
		/// <item>
		/// <description>
		/// When a node is updated, which is when a SmartLinkNode is saved into the protocol.
		/// </description>
		/// </item>
		/// </list>
		/// </summary>
		private AbstractSmartlinkDataWriter smartlinkDataWriter;

		/// <summary>
		/// Tracker numerical ID of the process (used for bit vector based coloring)
		/// </summary>
		private int instanceID;

		/// <summary>
		/// Tracker instance name
		/// </summary>
		public string instanceName;

		/// <summary>
		/// Tracker host name (DNS or IP address that it listens to)
		/// </summary>
		private string hostName;

		public static double smartlinkDBThreashold;

		private readonly System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding(false);

		/// <summary>
		/// creating a default instance of <cref>ConsistentHash</cref>
		/// </summary>
		private ConsistentHash sqlHash = new ConsistentHash();

		/// <summary>
		/// The manager that owns this thread.
		/// </summary>
		private SmartlinkManager smartlinkManager;

		/// <summary>
		/// Constructor of <cref>SmartlinkAggDataThread</cref>
		/// </summary>
		/// <param name="smartlinkManager">SmartlinkManager object."/></param>
		public SmartlinkAggDataThread(SmartlinkManager smartlinkManager)
		{
			this.smartlinkManager = smartlinkManager;

			instanceID = Tracker.InstanceID;

			instanceName = Tracker.InstanceName;

			hostName = Tracker.HostName;

			// setting the start time in the previous interval so we don't start that much out of synch
			long startTime = GetI3CommonTime();
			// Rounds up to the next interval boundary. AggInterval was set by the base constructor
			// from Tracker.SmartlinkInterval.
			startTime = startTime + (AggInterval * 1000 - startTime % (AggInterval * 1000));

			Tracker.WriteToLog("SmartlinkDataWriter created for instanceId = " + instanceID, 0, Level.CONFIG);

			// The writer begins one interval before the next boundary, which is the slice
			// currently in progress.
			smartlinkDataWriter = SmartlinkDataWritersFactory.GetSmartlinkDataWriter(startTime - AggInterval * 1000, instanceName, hostName, AggInterval, instanceID, smartlinkManager.clrId);
		}

		/// <summary>
		/// Gets the <cref>aggInterval</cref>
		/// </summary>
		/// <returns><cref>aggInterval</cref></returns>
		public override int getAggInterval()
		{
			return Tracker.SmartlinkInterval;
		}

		/// <summary>
		/// This method apropriately writes the smartlink aggregate data depending on the writing interval specified.
		/// <c>now:</c> a long which represents the current timestamp.
		/// </summary>
		/// <param name="now">now</param>
		public override void AggIntervalAction(long now)
		{
			if (smartlinkDataWriter != null)
			{
				lock (smartlinkDataWriter)
				{
					// A writer already positioned at this boundary is skipped, so a repeat call
					// for the same slice writes nothing twice.
					if (smartlinkDataWriter.getStartTime() != now) //store the row into DB
					{
						smartlinkManager.WriteActiveTransactions();

						// The interval is refreshed before the writer advances, so the new slice
						// uses the current setting.
						AggInterval = Tracker.SmartlinkInterval;
						smartlinkDataWriter.SetNewStartTime(now, AggInterval);
					}
				}
			}
			else
			{
				smartlinkDataWriter = SmartlinkDataWritersFactory.GetSmartlinkDataWriter(now, instanceName, hostName, AggInterval, instanceID, smartlinkManager.clrId);
				Tracker.WriteToLog("SmartlinkDataWriter created for instanceId = " + instanceID, 0, Level.CONFIG);
			}
		}

		/// <summary>
		/// This method sends the <cref>SmartlinkNode</cref> to the <cref>smartlinkDataWriter</cref>.
		/// </summary>
		/// <param name="node">SmartlinkNode object</param>
		internal void SendData(SmartlinkNode node)
		{
			// Rows that arrive before the writer exists are dropped.
			if (smartlinkDataWriter != null)
			{
				lock (smartlinkDataWriter)
				{
					smartlinkDataWriter.WriteSmartlinkNodeRow(node);
				}
			}
		}
	}
}

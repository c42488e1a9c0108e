using System;
using System.IO;
using System.Text;
using System.Xml;
using Alvovio.APM.I4DotNet.Collector.Files;
using Alvovio.APM.I4DotNet.Collector.Utils;

namespace Alvovio.APM.I4DotNet.Collector.Files
{
	/// <summary>
	/// This class represents the ActivityCollector.xml file.
	/// The ActivityCollector.xml file contains general configuration parameters needed by the Agent.
	/// Notice that there are two copies of this file - One in the I4 for Java main config folder,
	/// that AGG and Tracker reads, and one in the I4 for .Net main config folder that is not monitored
	/// by the I4 framework and is being used by CM-GUI to configure AGG parameters
	///
	/// The main ActivityCollector.xml is also copied to I4.Net directory by the script collectors_trigger.
	///
	/// Example of ActivityCollector.xml file:
	/// *<collector>
	///  *  <aggregator>
	///	   *	<topnsql>5</topnsql>
	///	   *	<sla>5000</sla>
	///	   *	<nearsla>1000</nearsla>
	///	   *	<insane-rt>300</insane-rt>
	///	   *	<bit-vector>false</bit-vector> (optional. default is false)
	///	   *	<last-level-bit-vector>false</last-level-bit-vector> (optional. default is false)
	///	 *  </aggregator>
	///  *  <tracker>
	///	   *	<threshold>50</threshold>
	/// *  </tracker>
	/// *</collector>
	/// </summary>
	internal sealed class ActivityCollectorXml
	{
		private const string configFilePath = @"products\dotnet\config";
		private const string ACTIVITY_COLLECTOR_XML = @"ActivityCollector.xml";

		/// <summary>
		/// Defaults to the process working directory until Init supplies a root; every path built
		/// here is relative to this folder.
		/// </summary>
		private static string I3RootFolder = Directory.GetCurrentDirectory();

		private static LogWrapper logWrapper = new LogWrapper();
		private static readonly UTF8Encoding utf8 = new UTF8Encoding(false);

		/// <summary>
		/// Relative to I3RootFolder; Load, Save and Validate all prefix it with the root and a
		/// backslash.
		/// </summary>
		private static readonly string globalActivityCollectorXmlFileName = @configFilePath + @"\ActivityCollector.xml";
		private static readonly string activityCollectorSchmeaFileName = @configFilePath + @"\ActivityCollector.xsd";

		/// <summary>
		/// An empty or null name selects the global file in Load; any other value selects the
		/// per-instance file under the config folder.
		/// </summary>
		private static string instanceName = "";
		private static string instanceActivityCollectorXmlFileName = "";

		private static XmlDocument globalActivityCollectorXmlDoc = null;
		private static XmlDocument instanceActivityCollectorXmlDoc = null;

		/// <summary>
		/// ActivityCollectorXmlFileName Getter.
		/// </summary>
		internal static string ActivityCollectorXmlFileName
		{
			get
			{
				return ACTIVITY_COLLECTOR_XML;
			}
		}


		/// <summary>
		/// ActivityCollectorSchmeaFileName Getter.
		/// </summary>
		internal static string ActivityCollectorSchmeaFileName
		{
			get
			{
				return activityCollectorSchmeaFileName;
			}
		}

		//default value
		private static int DEFAULT_AGG_TOP_N_SQL = 5;
		/// <summary>
		/// Every setting starts at its default, so a file that omits an element, or a Load that
		/// never runs, leaves the default in force.
		/// </summary>
		private static int aggTopNSql = ActivityCollectorXml.DEFAULT_AGG_TOP_N_SQL;

		/// <summary>
		/// aggTopNSql Getter.
		/// </summary>
		internal static int AggTopNSql
		{
			get
			{
				return aggTopNSql;
			}
		}

		private static int DEFAULT_AGG_SLA = 5000;
		private static int aggSla = ActivityCollectorXml.DEFAULT_AGG_SLA;

		/// <summary>
		/// aggSla Getter
		/// </summary>
		internal static int AggSla
		{
			get
			{
				return aggSla;
			}
		}

		private static int DEFAULT_AGG_NEAR_SLA = 1000;
		private static int aggNearSla = ActivityCollectorXml.DEFAULT_AGG_NEAR_SLA;

		/// <summary>
		/// aggNearSla Getter
		/// </summary>
		internal static int AggNearSla
		{
			get
			{
				return aggNearSla;
			}
		}

		private static int DEFAULT_AGG_INSANE_RT = 300;
		private static int aggInsaneRt = ActivityCollectorXml.DEFAULT_AGG_INSANE_RT;

		/// <summary>
		/// aggInsaneRt Getter
		/// </summary>
		internal static int AggInsaneRt
		{
			get
			{
				return aggInsaneRt;
			}
		}

		private static bool DEFAULT_AGG_BIT_VECTOR = false;
		private static bool aggUseBitVector = ActivityCollectorXml.DEFAULT_AGG_BIT_VECTOR;

		/// <summary>
		/// aggUseBitVector Getter
		/// </summary>
		internal static bool AggUseBitVector
		{
			get
			{
				return aggUseBitVector;
			}
		}

		private static bool DEFAULT_AGG_COLORING = false;
		private static bool aggUseColoring = ActivityCollectorXml.DEFAULT_AGG_COLORING;

		/// <summary>
		/// aggUseColoring Getter
		/// </summary>
		internal static bool AggUseSmartlink
		{
			// Backed by aggUseColoring, which Parse reads from the smartlink2-enabled element.
			get
			{
				return aggUseColoring;
			}
		}

		private static bool DEFAULT_AGG_LAST_LEVEL_BIT_VECTOR = false;
		private static bool aggLastLevelBitVector = ActivityCollectorXml.DEFAULT_AGG_LAST_LEVEL_BIT_VECTOR;

		/// <summary>
		/// aggLastLevelBitVector Getter
		/// </summary>
		internal static bool AggLastLevelBitVector
		{
			get
			{
				return aggLastLevelBitVector;
			}
		}

		private static int DEFAULT_TRACKER_THRESHOLD = 50;
		private static int trackerThreshold = ActivityCollectorXml.DEFAULT_TRACKER_THRESHOLD;

		/// <summary>
		/// trackerThreshold Getter
		/// </summary>
		internal static int TrackerThreshold
		{
			get
			{
				return trackerThreshold;
			}
		}

		/// <summary>
		/// Used as milliseconds by its name's callers; 300000 is five minutes.
		/// </summary>
		private static int DEFAULT_LOG_CHECK_INTERVAL = 300000;
		private static int agglogCheckInterval = ActivityCollectorXml.DEFAULT_LOG_CHECK_INTERVAL;

		internal static int AggLogCheckInterval
		{
			get
			{
				return agglogCheckInterval;
			}
		}

		private static string DEFAULT_SMARTLINK_LOG_LOCATION = "./products/insight/smartlink_debug/";
		private static string agglogSmartlinkLocation = ActivityCollectorXml.DEFAULT_SMARTLINK_LOG_LOCATION;

		internal static string AgglogSmartlinkLocation
		{
			get
			{
				return agglogSmartlinkLocation;
			}
		}

		private static int DEFAULT_SMARTLINK_QUEUE_CAPACITY = 1000;
		private static int smartlinkQueueCapacity = ActivityCollectorXml.DEFAULT_SMARTLINK_QUEUE_CAPACITY;

		internal static int SmartlinkQueueCapacity
		{
			get
			{
				return smartlinkQueueCapacity;
			}
		}

		private static bool DEFAULT_WRITE_ACTIVE_TRANSACTIONS = true;
		private static bool writeActiveTransactions = ActivityCollectorXml.DEFAULT_WRITE_ACTIVE_TRANSACTIONS;

		/// <summary>
		/// writeActiveTransactions Getter
		/// </summary>
		internal static bool WriteActiveTransactions
		{
			get
			{
				return writeActiveTransactions;
			}
		}

		private static bool DEFAULT_DO_CLR_AGGREGATION = true;
		private static bool doClrAggregation = ActivityCollectorXml.DEFAULT_DO_CLR_AGGREGATION;

		/// <summary>
		/// doClrAggregation Getter
		/// </summary>
		internal static bool DoClrAggregation
		{
			get
			{
				return doClrAggregation;
			}
		}

		private static bool DEFAULT_FILTERING_ENABLED = true;
		private static bool filteringEnabled = ActivityCollectorXml.DEFAULT_FILTERING_ENABLED;

		/// <summary>
		/// filteringEnabled Getter
		/// </summary>
		internal static bool FilteringEnabled
		{
			get
			{
				return filteringEnabled;
			}
		}

		private static int DEFAULT_FILTERING_MAX_INVOCATIONS_TREES = 100;
		private static int filteringMaxInvocationsTrees = ActivityCollectorXml.DEFAULT_FILTERING_MAX_INVOCATIONS_TREES;

		/// <summary>
		/// filteringMaxInvocationsTrees Getter
		/// </summary>
		internal static int FilteringMaxInvocationsTrees
		{
			get
			{
				return filteringMaxInvocationsTrees;
			}
		}

		private static int DEFAULT_FILTERING_IMPACT_ON_ROOT_PERCENT = 1;
		private static int filteringMinImpactOnRootPercent = ActivityCollectorXml.DEFAULT_FILTERING_IMPACT_ON_ROOT_PERCENT;

		/// <summary>
		/// filteringMinImpactOnRootPercent Getter
		/// </summary>
		internal static int FilteringMinImpactOnRootPercent
		{
			get
			{
				return filteringMinImpactOnRootPercent;
			}
		}

		private static int DEFAULT_FILTERING_MIN_WORK_TIME = 5;
		private static int filteringMinWorkTime = ActivityCollectorXml.DEFAULT_FILTERING_MIN_WORK_TIME;

		/// <summary>
		/// filteringMinWorkTime Getter
		/// </summary>
		internal static int FilteringMinWorkTime
		{
			get
			{
				return filteringMinWorkTime;
			}
		}

		/// <summary>
		/// ActivityCollectorXml Default constructor
		/// </summary>
		internal ActivityCollectorXml()
		{

		}

		/// <summary>
		/// Initialize the I3 Root Folder variable,LogWrapper instance and instance-name with new Root and LogWrapper
		/// </summary>
		/// <param name="newI3Root">new root folder</param>
		/// <param name="newLogWrapper">new LogWrapper</param>
		internal static void Init(string newI3Root, LogWrapper newLogWrapper)
		{
			// Clears the instance name, so the next Load reads the global file.
			I3RootFolder = newI3Root;
			logWrapper = newLogWrapper;
			instanceName = "";
		}

		/// <summary>
		/// Initialize the I3 Root Folder variable,LogWrapper instance and instance-name with new Root and LogWrapper
		/// </summary>
		/// <param name="newI3Root">new root folder</param>
		/// <param name="newLogWrapper">new LogWrapper</param>
		/// <param name="selectedInstance">agent instance name</param>
		internal static void Init(string newI3Root, LogWrapper newLogWrapper, string selectedInstance)
		{
			I3RootFolder = newI3Root;
			logWrapper = newLogWrapper;
			instanceName = selectedInstance;
		}

		/// <summary>
		/// Parse the given xml document and get the tags
		/// aggregator - topnsql, sla, nearsla, insane-rt, bit-vector, last-level-bit-vector
		/// tracker - threshold
		/// </summary>
		/// <param name="activityCollectorXmlDoc">xml document which specifies ActivityCollector.xml</param>
		private static void Parse(XmlDocument activityCollectorXmlDoc, bool globalFile)
		{
			// Each present element overwrites the static field; an absent element resets it to its
			// default rather than keeping the earlier value. A non-numeric or non-boolean value
			// makes Convert throw, which Load wraps and rethrows.
			XmlElement root = activityCollectorXmlDoc.DocumentElement;

			XmlNode aggregatorNode = root.SelectSingleNode("child::aggregator");
			if (aggregatorNode != null)
			{
				XmlNode topNSqlNode = aggregatorNode.SelectSingleNode("child::topnsql");
				ActivityCollectorXml.aggTopNSql = topNSqlNode != null ? Convert.ToInt32(topNSqlNode.InnerText) : DEFAULT_AGG_TOP_N_SQL;

				XmlNode slaNode = aggregatorNode.SelectSingleNode("child::sla");
				ActivityCollectorXml.aggSla = slaNode != null ? Convert.ToInt32(slaNode.InnerText) : DEFAULT_AGG_SLA;

				XmlNode nearSlaNode = aggregatorNode.SelectSingleNode("child::nearsla");
				ActivityCollectorXml.aggNearSla = nearSlaNode != null ? Convert.ToInt32(nearSlaNode.InnerText) : DEFAULT_AGG_NEAR_SLA;

				XmlNode insaneRtNode = aggregatorNode.SelectSingleNode("child::insane-rt");
				ActivityCollectorXml.aggInsaneRt = insaneRtNode != null ? Convert.ToInt32(insaneRtNode.InnerText) : DEFAULT_AGG_INSANE_RT;

				XmlNode useBitVector = aggregatorNode.SelectSingleNode("child::bit-vector");
				ActivityCollectorXml.aggUseBitVector = useBitVector != null ? Convert.ToBoolean(useBitVector.InnerText) : DEFAULT_AGG_BIT_VECTOR;

				XmlNode useLastLevelBitVector = aggregatorNode.SelectSingleNode("child::last-level-bit-vector");
				ActivityCollectorXml.aggLastLevelBitVector = useLastLevelBitVector != null ? Convert.ToBoolean(useLastLevelBitVector.InnerText) : DEFAULT_AGG_LAST_LEVEL_BIT_VECTOR;

				XmlNode useColoring = aggregatorNode.SelectSingleNode("child::smartlink2-enabled");
				ActivityCollectorXml.aggUseColoring = useColoring != null ? Convert.ToBoolean(useColoring.InnerText) : DEFAULT_AGG_COLORING;

				XmlNode logCheckIntervalNode = aggregatorNode.SelectSingleNode("child::smartlink-log-check-interval");
				ActivityCollectorXml.agglogCheckInterval = logCheckIntervalNode != null ? Convert.ToInt32(logCheckIntervalNode.InnerText) : DEFAULT_LOG_CHECK_INTERVAL;

				XmlNode smartlinkLocationNode = aggregatorNode.SelectSingleNode("child::smartlink-debug-location");
				ActivityCollectorXml.agglogSmartlinkLocation = smartlinkLocationNode != null ? smartlinkLocationNode.InnerText : DEFAULT_SMARTLINK_LOG_LOCATION;

				XmlNode smartlinkCapacityNode = aggregatorNode.SelectSingleNode("child::smartlink-queue-capacity");
				ActivityCollectorXml.smartlinkQueueCapacity = smartlinkCapacityNode != null ? Convert.ToInt32(smartlinkCapacityNode.InnerText) : DEFAULT_SMARTLINK_QUEUE_CAPACITY;

				XmlNode activeTransactionsNode = aggregatorNode.SelectSingleNode("child::write-active-transactions");
				ActivityCollectorXml.writeActiveTransactions = activeTransactionsNode != null ? Convert.ToBoolean(activeTransactionsNode.InnerText) : DEFAULT_WRITE_ACTIVE_TRANSACTIONS;

				XmlNode doClrANode = aggregatorNode.SelectSingleNode("child::do-clr-aggregation");
				ActivityCollectorXml.doClrAggregation = doClrANode != null ? Convert.ToBoolean(doClrANode.InnerText) : DEFAULT_DO_CLR_AGGREGATION;

                XmlNode filteringNode = aggregatorNode.SelectSingleNode("child::filtering");
                // Filtering values are only touched when the filtering element exists; without it
                // they keep whatever they held before.
                if (filteringNode != null)
                {
                    XmlNode enableFilteringNode = filteringNode.SelectSingleNode("child::enabled");
                    ActivityCollectorXml.filteringEnabled = enableFilteringNode != null ? Convert.ToBoolean(enableFilteringNode.InnerText) : DEFAULT_FILTERING_ENABLED;

                    XmlNode maxTreesNode = filteringNode.SelectSingleNode("child::max-trees");
                    ActivityCollectorXml.filteringMaxInvocationsTrees = maxTreesNode != null ? Convert.ToInt32(maxTreesNode.InnerText) : DEFAULT_FILTERING_MAX_INVOCATIONS_TREES;

                    XmlNode minImpactNode = filteringNode.SelectSingleNode("child::min-impact-on-tree-root");
                    ActivityCollectorXml.filteringMinImpactOnRootPercent = minImpactNode != null ? Convert.ToInt32(minImpactNode.InnerText) : DEFAULT_FILTERING_IMPACT_ON_ROOT_PERCENT;

                    XmlNode minWorkTimeNode = filteringNode.SelectSingleNode("child::min-work-time");
                    ActivityCollectorXml.filteringMinWorkTime = minWorkTimeNode != null ? Convert.ToInt32(minWorkTimeNode.InnerText) : DEFAULT_FILTERING_MIN_WORK_TIME;

                }
			}

			XmlNode trackerNode = root.SelectSingleNode("child::tracker");
			// Without a tracker element the threshold keeps its current value.
			if (trackerNode != null)
			{
				XmlNode thresholdNode = trackerNode.SelectSingleNode("child::threshold");
				ActivityCollectorXml.trackerThreshold = thresholdNode != null ? Convert.ToInt32(thresholdNode.InnerText) : DEFAULT_TRACKER_THRESHOLD;
			}
		}

		/// <summary>
		/// Load the ActivityCollector.xml file into a XmlDocument.
		/// Parse the xml document and get the values of the tags present.
		/// </summary>
		internal static void Load()
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "ActivityCollectorXml: Load runs for instance " + instanceName);
			string activityCollectorXmlFileName = @I3RootFolder + @"\" + globalActivityCollectorXmlFileName;
			try
			{
				// Only one file is parsed per call: the global one when no instance is set,
				// otherwise the instance one alone.
				if (instanceName == null || instanceName.Equals(""))
				{
					globalActivityCollectorXmlDoc = new XmlDocument();
					globalActivityCollectorXmlDoc.Load(activityCollectorXmlFileName);
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "ActivityCollectorXml: instance " + instanceName + " --> Load: Reading " + activityCollectorXmlFileName);
					Parse(globalActivityCollectorXmlDoc, true);
				}
				else
				{
					// If the instance folder or file is missing, nothing is parsed and all
					// settings stay as they were, with no error.
					if (Directory.Exists(I3RootFolder + @"\" + configFilePath + @"\" + instanceName))
					{
						instanceActivityCollectorXmlFileName = I3RootFolder + @"\" + configFilePath + @"\" + instanceName + @"\" + ACTIVITY_COLLECTOR_XML;
						if (File.Exists(instanceActivityCollectorXmlFileName))
						{
							activityCollectorXmlFileName = instanceActivityCollectorXmlFileName;
							instanceActivityCollectorXmlDoc = new XmlDocument();
							instanceActivityCollectorXmlDoc.Load(activityCollectorXmlFileName);
							logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "ActivityCollectorXml: instance " + instanceName + " --> Load: Reading " + activityCollectorXmlFileName);
							Parse(instanceActivityCollectorXmlDoc, false);
						}

					}
				}
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, 0, "Instance " + instanceName + " --> ActivityCollector.xml config: " + " aggTopNSql=" + aggTopNSql + ", aggSla=" + aggSla +
			", aggNearSla=" + aggNearSla + ", aggInsaneRt=" + aggInsaneRt + ", aggUseBitVector=" + aggUseBitVector + ", aggLastLevelBitVector=" + aggLastLevelBitVector
			+ ", trackerThreshold=" + trackerThreshold + ", filteringEnabled=" + filteringEnabled + ", filteringMaxInvocationsTrees=" + filteringMaxInvocationsTrees +
			", filteringMinImpactOnRootPercent=" + filteringMinImpactOnRootPercent + ", filteringMinWorkTime= " + filteringMinWorkTime);
			}
			catch (Exception e)
			{
				// Any load or parse failure is rethrown with the file path that was being read, so
				// callers must handle it.
				throw new Exception("error while reading " + activityCollectorXmlFileName + " : " + e.ToString(), e);
			}
		}

		/// <summary>
		/// Save the ActivityCollector.xml file changes with the new values that are present
		/// in the xmlDoc.
		/// </summary>
		internal static void Save()
		{
			try
			{
				// Save always writes the global file, even when an instance is selected. A
				// read-only attribute is cleared first, since opening the writer would otherwise
				// fail.
				FileAttributes attributes = File.GetAttributes(I3RootFolder + @"\" + globalActivityCollectorXmlFileName);
				if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					// XOR here only clears the bit, because the branch runs only when it is set.
					attributes = attributes ^ FileAttributes.ReadOnly;
					File.SetAttributes(I3RootFolder + @"\" + globalActivityCollectorXmlFileName, attributes);
				}

				// The Save call requires a loaded global document; if only an instance file was
				// loaded, the global file is read before the writer opens it.
				if (globalActivityCollectorXmlDoc == null)
				{
					globalActivityCollectorXmlDoc = new XmlDocument();
					globalActivityCollectorXmlDoc.Load(I3RootFolder + @"\" + globalActivityCollectorXmlFileName);
				}
				XmlTextWriter tw = new XmlTextWriter(I3RootFolder + @"\" + globalActivityCollectorXmlFileName, utf8);
				tw.Formatting = Formatting.Indented;
				globalActivityCollectorXmlDoc.CreateXmlDeclaration("1.0", null, null);
				globalActivityCollectorXmlDoc.Save(tw);
				tw.Close();
			}
			catch (Exception e)
			{
				throw new Exception("error while saving " + I3RootFolder + @"\" + globalActivityCollectorXmlFileName + ", ex=" + e.ToString(), e);
			}
		}

		/// <summary>
		/// validates the ActivityCollector.xml against ActivityCollector.xsd.
		/// </summary>
		/// <param name="errorMsg">error message</param>
		/// <returns>1-if validation is successful or if the XSD file could not be loaded, 0 if the validation fails.</returns>
		internal static int Validate(ref string errorMsg)
		{
			// The global file is checked first; the instance file is checked only when the global
			// one returned 0.
			int returnValue = CollectorLib.Validate(I3RootFolder + @"\" + globalActivityCollectorXmlFileName, I3RootFolder + @"\" + activityCollectorSchmeaFileName, ref errorMsg);
			if (returnValue == 0)
			{
				if (!instanceName.Equals(""))
				{
					if (Directory.Exists(I3RootFolder + @"\" + configFilePath + @"\" + instanceName))
					{
						instanceActivityCollectorXmlFileName = I3RootFolder + @"\" + configFilePath + @"\" + instanceName + @"\" + ACTIVITY_COLLECTOR_XML;
						if (File.Exists(instanceActivityCollectorXmlFileName))
						{
							// Overwrites the global result, so the return value reflects the
							// instance file when that file exists.
							returnValue = CollectorLib.Validate(instanceActivityCollectorXmlFileName, I3RootFolder + @"\" + activityCollectorSchmeaFileName, ref errorMsg);
						}
					}
				}
			}
			return returnValue;
		}
	}
}

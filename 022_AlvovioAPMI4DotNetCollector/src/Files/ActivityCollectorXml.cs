/*
 * Static holder of aggregator and tracker settings read from ActivityCollector.xml under the root
 * folder, with an optional per-instance copy in a subfolder named after the instance. Callers set
 * the root, logger and instance through an Init overload, and can then Validate against the xsd
 * and Load. Load parses the global file first and the instance file second, so the instance values
 * win where both supply an element. Properties return the class defaults until Load runs. Save
 * writes back only the global document that Load kept.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Alvovio.APM.I4DotNet.Collector.Utils;

namespace Alvovio.APM.I4DotNet.Collector.Files
{
	internal sealed class ActivityCollectorXml
	{
		/// <summary>
		/// The false argument means Save writes UTF-8 without a byte order mark.
		/// </summary>
		private static readonly UTF8Encoding utf8 = new UTF8Encoding(false);
		private static readonly string configFilePath = "products\\dotnet\\config";
		private const string ACTIVITY_COLLECTOR_XML = "ActivityCollector.xml";
		private static readonly string globalActivityCollectorXmlFileName = configFilePath + "\\" + ACTIVITY_COLLECTOR_XML;
		private static readonly string activityCollectorSchmeaFileName = configFilePath + "\\" + "ActivityCollector.xsd";
		/// <summary>
		/// Until Init is called, files are looked up under the process's current working directory.
		/// </summary>
		private static String I3RootFolder = Directory.GetCurrentDirectory();

		private static LogWrapper logWrapper = new LogWrapper();

		/// <summary>
		/// An empty string means no instance, so only the global file is used.
		/// </summary>
		private static String instanceName = "";
		private static String instanceActivityCollectorXmlFileName = "";
	  
		/// <summary>
		/// Kept after Load so that Save can write the same document back; it is null until the
		/// global file has been read.
		/// </summary>
		private static XmlDocument globalActivityCollectorXmlDoc = null;
		private static XmlDocument instanceActivityCollectorXmlDoc = null;

		/*
                    * Default constants
                    */
		private const int DEFAULT_AGG_TOP_N_SQL = 5;
		private const int DEFAULT_AGG_SLA = 5000;
		private const int DEFAULT_AGG_NEAR_SLA = 1000;
		private const int DEFAULT_AGG_INSANE_RT = 300;
		private const bool DEFAULT_AGG_BIT_VECTOR = false;
		private const bool DEFAULT_AGG_COLORING = false;

		private const bool DEFAULT_AGG_LAST_LEVEL_BIT_VECTOR =  false;
		private const int DEFAULT_TRACKER_THRESHOLD = 50;

		private const bool DEFAULT_WRITE_ACTIVE_TRANSACTIONS = true;
		private const bool DEFAULT_DO_CLR_AGGREGATION = true;

		private const bool DEFAULT_FILTERING_ENABLED = true;
		private const int DEFAULT_FILTERING_MAX_INVOCATIONS_TREES = 100;
		private const int DEFAULT_FILTERING_IMPACT_ON_ROOT_PERCENT = 1;
		private const int DEFAULT_FILTERING_MIN_WORK_TIME = 5;

		/*
                    * Fields
                    */
		private static Int32 aggTopNSql = DEFAULT_AGG_TOP_N_SQL;
		private static Int32 aggSla = DEFAULT_AGG_SLA;
		private static Int32 aggNearSla = DEFAULT_AGG_NEAR_SLA;
		private static Int32 aggInsaneRt = DEFAULT_AGG_INSANE_RT;
		private static bool aggUseBitVector = DEFAULT_AGG_BIT_VECTOR;
		private static bool aggUseColoring = DEFAULT_AGG_COLORING;
		private static bool aggLastLevelBitVector =  DEFAULT_AGG_LAST_LEVEL_BIT_VECTOR;
		
		private static int trackerThreshold = DEFAULT_TRACKER_THRESHOLD;

		private static int DEFAULT_LOG_CHECK_INTERVAL = 300000;
		private static int agglogCheckInterval = DEFAULT_LOG_CHECK_INTERVAL;
		
		private static string DEFAULT_SMARTLINK_LOG_LOCATION = "./products/insight/smartlink_debug/";
		private static string agglogSmartlinkLocation = DEFAULT_SMARTLINK_LOG_LOCATION;

		private static int DEFAULT_SMARTLINK_QUEUE_CAPACITY = 1000;
		private static int smartlinkQueueCapacity = DEFAULT_SMARTLINK_QUEUE_CAPACITY;

		private static bool writeActiveTransactions = DEFAULT_WRITE_ACTIVE_TRANSACTIONS;
		private static bool doClrAggregation = DEFAULT_DO_CLR_AGGREGATION;

		private static bool filteringEnabled = DEFAULT_FILTERING_ENABLED;
		private static int filteringMaxInvocationsTrees = DEFAULT_FILTERING_MAX_INVOCATIONS_TREES;
		private static int filteringMinImpactOnRootPercent = DEFAULT_FILTERING_IMPACT_ON_ROOT_PERCENT;
		private static int filteringMinWorkTime = DEFAULT_FILTERING_MIN_WORK_TIME;// in milliseconds

		/*
                    * Properties
                    */
		internal static string ActivityCollectorXmlFileName
		{
			get { return ACTIVITY_COLLECTOR_XML; }
		}

		internal static string ActivityCollectorSchmeaFileName
		{
			get { return activityCollectorSchmeaFileName; }
		}

		internal static Int32 AggTopNSql
		{
			get { return aggTopNSql; }
		}

		internal static Int32 AggSla
		{
			get { return aggSla; }
		}

		internal static Int32 AggNearSla
		{
			get { return aggNearSla; }
		}

		internal static Int32 AggInsaneRt
		{
			get { return aggInsaneRt; }
		}

		internal static bool AggUseBitVector
		{
			get { return aggUseBitVector; }
		}

		/// <summary>
		/// This returns aggUseColoring, which Parse fills from the smartlink2-enabled element.
		/// </summary>
		internal static bool AggUseSmartlink
		{
			get { return aggUseColoring; }
		}

		internal static bool AggLastLevelBitVector
		{
			get { return aggLastLevelBitVector; }
		}
  
		internal static int TrackerThreshold
		{
			get { return trackerThreshold; }
		}

		internal static int AggLogCheckInterval
		{
			get { return agglogCheckInterval; }
		}

		internal static string AgglogSmartlinkLocation
		{
			get { return agglogSmartlinkLocation; }
		}

		internal static int SmartlinkQueueCapacity
		{
			get { return smartlinkQueueCapacity; }
		}

		internal static bool WriteActiveTransactions
		{
			get { return writeActiveTransactions; }
		}

		internal static bool DoClrAggregation
		{
			get { return doClrAggregation; }
		}
		
		internal static bool FilteringEnabled
		{
			get { return filteringEnabled; }
		}

		internal static int FilteringMaxInvocationsTrees
		{
			get { return filteringMaxInvocationsTrees; }
		}

		internal static int FilteringMinImpactOnRootPercent
		{
			get { return filteringMinImpactOnRootPercent; }
		}
  
		internal static int FilteringMinWorkTime
		{
			get { return filteringMinWorkTime; }
		}
  
		/*
                    * Methods
                    */
		internal static void Init(string newI3Root, LogWrapper newLogWrapper)
		{
			I3RootFolder = newI3Root;
			logWrapper = newLogWrapper;
			instanceName = "";
		}

		internal static void Init(string newI3Root, LogWrapper newLogWrapper, String selectedInstance)
		{
			I3RootFolder = newI3Root;
			logWrapper = newLogWrapper;
			instanceName = selectedInstance;
		}
		
		/// <summary>
		/// Each setting takes the converted element text if the element is present and its class
		/// default if not. It never falls back to a value from a file parsed earlier. So an
		/// instance file whose aggregator block lacks sla resets aggSla to 5000 even if the global
		/// file set 3000. A file with no aggregator, filtering or tracker element at all leaves
		/// that whole group untouched.
		/// </summary>
		private static void Parse(XmlDocument activityCollectorXmlDoc, bool globalFile)
		{
			XmlElement rootElement; 
			XmlNode aggregatorNode;

			rootElement = activityCollectorXmlDoc.DocumentElement;
			/* 
			 * No validation for the currently set parameter type as this file is an xml and has been validate by the validator 
			 */
			aggregatorNode = rootElement.SelectSingleNode("child::aggregator");
			if (aggregatorNode != null)
			{
				XmlNode topNSqlNode = aggregatorNode.SelectSingleNode("child::topnsql");
				// Convert.ToInt32 throws FormatException on non-numeric text, and
				// Convert.ToBoolean accepts only "true" or "false" in any case. Either error ends
				// Load through its catch.
				aggTopNSql = topNSqlNode != null ? System.Convert.ToInt32(topNSqlNode.InnerText) : DEFAULT_AGG_TOP_N_SQL;

				XmlNode slaNode = aggregatorNode.SelectSingleNode("child::sla");
				aggSla = slaNode != null ? System.Convert.ToInt32(slaNode.InnerText) : DEFAULT_AGG_SLA;

				XmlNode nearSlaNode = aggregatorNode.SelectSingleNode("child::nearsla");
				aggNearSla = nearSlaNode != null ? System.Convert.ToInt32(nearSlaNode.InnerText) : DEFAULT_AGG_NEAR_SLA;

				XmlNode insaneRtNode = aggregatorNode.SelectSingleNode("child::insane-rt");
				aggInsaneRt = insaneRtNode != null ? System.Convert.ToInt32(insaneRtNode.InnerText) : DEFAULT_AGG_INSANE_RT;
     
				XmlNode useBitVectorNode = aggregatorNode.SelectSingleNode("child::bit-vector");
				aggUseBitVector = useBitVectorNode != null ? System.Convert.ToBoolean(useBitVectorNode.InnerText) : DEFAULT_AGG_BIT_VECTOR;
     
				XmlNode lastLevelBitVectorNode = aggregatorNode.SelectSingleNode("child::last-level-bit-vector");
				aggLastLevelBitVector = lastLevelBitVectorNode != null ? System.Convert.ToBoolean(lastLevelBitVectorNode.InnerText) : DEFAULT_AGG_LAST_LEVEL_BIT_VECTOR;
     
				XmlNode colorNode = aggregatorNode.SelectSingleNode("child::smartlink2-enabled");
				aggUseColoring = colorNode != null ? System.Convert.ToBoolean(colorNode.InnerText) : DEFAULT_AGG_COLORING;

				XmlNode aggLogCheckIntervalNode = aggregatorNode.SelectSingleNode("child::smartlink-log-check-interval");
				agglogCheckInterval = aggLogCheckIntervalNode != null ? System.Convert.ToInt32(aggLogCheckIntervalNode.InnerText) : DEFAULT_LOG_CHECK_INTERVAL;

				XmlNode aggLogSmartlinkLocationNode = aggregatorNode.SelectSingleNode("child::smartlink-debug-location");
				// The location text is used exactly as written, with no trimming or path checks.
				agglogSmartlinkLocation = aggLogSmartlinkLocationNode != null ? aggLogSmartlinkLocationNode.InnerText : DEFAULT_SMARTLINK_LOG_LOCATION;

				XmlNode aggSmartlinkQueueCapacityNode = aggregatorNode.SelectSingleNode("child::smartlink-queue-capacity");
				smartlinkQueueCapacity = aggSmartlinkQueueCapacityNode != null ? System.Convert.ToInt32(aggSmartlinkQueueCapacityNode.InnerText) : DEFAULT_SMARTLINK_QUEUE_CAPACITY;

				XmlNode writeActiveTransactionsNode = aggregatorNode.SelectSingleNode("child::write-active-transactions");
				writeActiveTransactions = writeActiveTransactionsNode != null ? System.Convert.ToBoolean(writeActiveTransactionsNode.InnerText) : DEFAULT_WRITE_ACTIVE_TRANSACTIONS;

				XmlNode doClrAggregationNode = aggregatorNode.SelectSingleNode("child::do-clr-aggregation");
				doClrAggregation = doClrAggregationNode != null ? System.Convert.ToBoolean(doClrAggregationNode.InnerText) : DEFAULT_DO_CLR_AGGREGATION;

				XmlNode filteringNode = aggregatorNode.SelectSingleNode("child::filtering");
				if (filteringNode != null)
				{
					XmlNode filteringEnabledNode = filteringNode.SelectSingleNode("child::enabled");
					filteringEnabled = filteringEnabledNode != null ? System.Convert.ToBoolean(filteringEnabledNode.InnerText) : DEFAULT_FILTERING_ENABLED;

					XmlNode filteringMaxInvocationsTreesNode = filteringNode.SelectSingleNode("child::max-trees");
					filteringMaxInvocationsTrees = filteringMaxInvocationsTreesNode != null ? System.Convert.ToInt32(filteringMaxInvocationsTreesNode.InnerText) : DEFAULT_FILTERING_MAX_INVOCATIONS_TREES;
	  
					XmlNode filteringMinImpactOnRootPercentNode = filteringNode.SelectSingleNode("child::min-impact-on-tree-root");
					filteringMinImpactOnRootPercent = filteringMinImpactOnRootPercentNode != null ? System.Convert.ToInt32(filteringMinImpactOnRootPercentNode.InnerText) : DEFAULT_FILTERING_IMPACT_ON_ROOT_PERCENT;

					XmlNode filteringMinWorkTimeNode = filteringNode.SelectSingleNode("child::min-work-time");
					filteringMinWorkTime = filteringMinWorkTimeNode != null ? System.Convert.ToInt32(filteringMinWorkTimeNode.InnerText) : DEFAULT_FILTERING_MIN_WORK_TIME;
				}
			}

			XmlNode trackerNode = rootElement.SelectSingleNode("child::tracker");
			if (trackerNode != null)
			{
				XmlNode threholdNode = trackerNode.SelectSingleNode("child::threshold");
				trackerThreshold = threholdNode != null ? System.Convert.ToInt32(threholdNode.InnerText) : DEFAULT_TRACKER_THRESHOLD;
			}
		}

		/// <summary>
		/// The global file is read when there is no instance, or when the file exists. With no
		/// instance, a missing global file makes XmlDocument.Load throw. The instance file is read
		/// only when both its folder and the file exist. Any error is rethrown with the name of the
		/// file being read.
		/// </summary>
		internal static void Load()
		{
			logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "ActivityCollectorXml: Load runs for instance " + instanceName);
			string fileName = I3RootFolder + "\\" + globalActivityCollectorXmlFileName;

			try
			{
				// The global file gives the values, an instance's own file overrides them.
				if (instanceName == null || instanceName.Equals("") || File.Exists(fileName))
				{
	  
					globalActivityCollectorXmlDoc = new XmlDocument();
					globalActivityCollectorXmlDoc.Load(fileName);
	  
					logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "ActivityCollectorXml: instance " + instanceName + " --> Load: Reading " + fileName);
					Parse(globalActivityCollectorXmlDoc, true);
				}
	  
				if (instanceName != null && !instanceName.Equals("") && Directory.Exists(I3RootFolder + "\\" + configFilePath + "\\" + instanceName))
				{
					instanceActivityCollectorXmlFileName = I3RootFolder + "\\" + configFilePath + "\\"+instanceName+"\\"+ACTIVITY_COLLECTOR_XML;
	  
					if (File.Exists(instanceActivityCollectorXmlFileName))
					{
						// fileName is switched before loading, so an error message names the
						// instance file rather than the global one.
						fileName = instanceActivityCollectorXmlFileName;
	    
						instanceActivityCollectorXmlDoc = new XmlDocument();
						instanceActivityCollectorXmlDoc.Load(fileName);

						logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.FINE, "ActivityCollectorXml: instance " + instanceName + " --> Load: Reading " + fileName);
						Parse(instanceActivityCollectorXmlDoc, false);
					}
				}

				// This summary omits some parsed settings, such as the smartlink values,
				// writeActiveTransactions and doClrAggregation.
				logWrapper.WriteToLog(LogWrapper.LOG_LEVEL.CONFIG, 0, "Instance " + instanceName + " --> ActivityCollector.xml config:  aggTopNSql="+aggTopNSql+", aggSla="+aggSla+", aggNearSla="+aggNearSla+", aggInsaneRt="+aggInsaneRt+", aggUseBitVector="+aggUseBitVector+", aggLastLevelBitVector="+aggLastLevelBitVector+", trackerThreshold="+trackerThreshold+", filteringEnabled="+filteringEnabled+", filteringMaxInvocationsTrees="+filteringMaxInvocationsTrees+", filteringMinImpactOnRootPercent="+filteringMinImpactOnRootPercent+", filteringMinWorkTime= "+filteringMinWorkTime);

			}
			catch (Exception ex)
			{
				throw new Exception("error while reading " + fileName + " : " + ex.ToString(), ex);
			}
		}

		/// <summary>
		/// Clears a read-only attribute if one is set, then writes the retained global document
		/// indented. Load must have read the global file first, or the null document fails here and
		/// is wrapped in the thrown exception. The instance file is never written.
		/// </summary>
		internal static void Save()
		{
			try
			{
	  
				FileAttributes fileAttributes = File.GetAttributes(I3RootFolder + "\\" + globalActivityCollectorXmlFileName);
				if ((fileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					// XOR removes the ReadOnly bit here because the check above proved it is set.
					fileAttributes ^= FileAttributes.ReadOnly;
					File.SetAttributes(I3RootFolder + "\\" + globalActivityCollectorXmlFileName, fileAttributes);
				}
	  

				XmlTextWriter xmlWriter = new XmlTextWriter(I3RootFolder + "\\" + globalActivityCollectorXmlFileName, utf8);
				xmlWriter.Formatting = Formatting.Indented;
				globalActivityCollectorXmlDoc.CreateXmlDeclaration("1.0", null, null);
				globalActivityCollectorXmlDoc.Save(xmlWriter);
				xmlWriter.Close();
			}
			catch (Exception ex)
			{
				throw new Exception("error while saving " + I3RootFolder + "\\" + globalActivityCollectorXmlFileName + ", ex=" + ex.ToString(), ex);
			}
		}

		/// <summary>
		/// The instance file is validated only when the global file returned 0, and its result then
		/// replaces that 0. So errorMsg and the return value come from the last file that was
		/// checked.
		/// </summary>
		internal static int Validate(ref string errorMsg)
		{
			int result = CollectorLib.Validate(I3RootFolder + "\\" + globalActivityCollectorXmlFileName, I3RootFolder + "\\" + activityCollectorSchmeaFileName, ref errorMsg);

			if (result == 0 && !instanceName.Equals("") && Directory.Exists(I3RootFolder + "\\" + configFilePath + "\\" + instanceName))
			{
				instanceActivityCollectorXmlFileName = I3RootFolder + "\\" + configFilePath + "\\"+instanceName+"\\"+ACTIVITY_COLLECTOR_XML;

				if (File.Exists(instanceActivityCollectorXmlFileName))
				{
					result = CollectorLib.Validate(instanceActivityCollectorXmlFileName, I3RootFolder + "\\" + activityCollectorSchmeaFileName, ref errorMsg);
				}
			}
			return result;
		}
	} // class ActivityCollectorXml
} // namespace

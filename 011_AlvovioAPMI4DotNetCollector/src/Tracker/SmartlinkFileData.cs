/*
 * Writes smartlink detail rows into one .dsa file per aggregation period, with the period's start
 * time and interval in the file name. WriteSmartlinkNodeRow overrides the base writer and formats
 * each node into one line, which is flushed at once. SetNewStartTime rolls to the next period: it
 * closes the file, creates an empty .dok companion for the closed period and opens a new .dsa.
 */
using System;
using Alvovio.APM.I4DotNet.Collector.Files;
using System.IO;
using System.Text;
using Alvovio.APM.I4DotNet.Collector.Protocol;

namespace Alvovio.APM.I4DotNet.Collector.Tracker
{
    class SmartlinkFileData : AbstractSmartlinkDataWriter
    {
        internal static readonly String smartlinkPath = Tracker.I3Root + "\\" + "products" + "\\" + "dotnet" + "\\" + "smartlink" + "\\";

        private static String DETAIL_FILE_EXTENSION = ".dsa";
        private static String DETAIL_FILE_SIG_EXTENSION = ".dok";

        private StreamWriter sw;

        /* member variables */
        internal long endAggTime;
        protected bool isDebug;
        protected String hostName;
        protected String clrId;
        protected long aggInterval;
        protected int threadStackCount;
        protected int threadStackElementCount;

        private readonly UTF8Encoding utf8 = new UTF8Encoding(false);

        public static bool debugMode = true;

        /*
        * Main constructor to create smartlink
        */
        internal SmartlinkFileData(String instanceName, String hostName, long aggInterval, int instanceId, String clrId)
            : base()
        {
            // instanceName, startAggTime and nodeMonitor are not declared in this class; they come
            // from AbstractSmartlinkDataWriter.
            this.instanceName = instanceName;
            if (hostName != null)
                this.hostName = hostName.ToLower();
            this.aggInterval = aggInterval;
            this.clrId = clrId;
        }

        internal SmartlinkFileData(long startTime,
                             String instanceName,
                             String hostName,
                             long aggInterval,
                             int instanceId,
                             String clrId)
            : this(instanceName, hostName, aggInterval, instanceId, clrId)
        {
            this.startAggTime = startTime;
            // Example: instance 3, start 1700000000500, interval 60 and clrId "c-1" give
            // DN_3_1700000000_60_c-1.dsa; an existing file of that name is overwritten.
            this.sw = new StreamWriter(
                 smartlinkPath
                 + "DN_" + instanceId
                 + "_" + startAggTime / 1000
                 + "_" + aggInterval
                 + "_" + clrId + DETAIL_FILE_EXTENSION, false, utf8);
        }

        public override void SetNewStartTime(long startTime, long newAggInterval)
        {
            /*
            * call generate node monitor here so that no one could access it
            * till we are done.
            */
            lock (nodeMonitor)
            {
                // The .dok name must use the closed period's start time and interval, so both
                // fields change only after it is created; the new .dsa then takes the new values.
                sw.Close();
                using (StreamWriter stw = new StreamWriter(smartlinkPath
          + "DN_" + Tracker.InstanceID
          + "_" + startAggTime / 1000
          + "_" + aggInterval
          + "_" + clrId + DETAIL_FILE_SIG_EXTENSION, false, utf8))
                {
                }
                aggInterval = newAggInterval;
                startAggTime = startTime;
                this.sw = new StreamWriter(
                      smartlinkPath
                      + "DN_" + Tracker.InstanceID
                      + "_" + startTime / 1000
                      + "_" + aggInterval
                      + "_" + clrId + DETAIL_FILE_EXTENSION, false, utf8);
            }
        }

        internal void WriteToFile(SmartlinkNode node)
        {
            StringBuilder buffer = new StringBuilder();
            // The node writes its text using the manager's debug flag and this file's period
            // start; flushing after every line keeps the file current on disk.
            node.AppendSmartlinkString(buffer, SmartlinkManager.DebugMode, this.startAggTime);
            if (buffer != null)
            {
                sw.WriteLine(buffer.ToString());
                sw.Flush();
            }
        }

        internal override void WriteSmartlinkNodeRow(SmartlinkNode node)
        {
            WriteToFile(node);
        }
    }
}

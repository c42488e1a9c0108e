/*
 * Writes a dictionary of hash keys for smartlink nodes. Each distinct class-method name, or SQL
 * statement for SQL children, is written once as a line of the form
 * ^?^key^#^text^#^NULL^#^type^!^. The six-argument constructor opens the first .hsh file.
 * SetNewStartTime closes it, creates an empty .hok file with the same name stem and opens a new
 * .hsh. hashCodes is never cleared, so a key written in one period is not repeated in later files.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using Alvovio.APM.I4DotNet.Collector.Protocol;
using static Alvovio.APM.I4DotNet.Collector.Protocol.Utils;

namespace Alvovio.APM.I4DotNet.Collector.Tracker
{
    class HashFileData
    {

        /// <summary>
        /// File names built on this directory are
        /// DN_&lt;instance&gt;_&lt;startAggTime/1000&gt;_&lt;clrId&gt; plus an extension, e.g. a
        /// start of 1700000000500 gives 1700000000.
        /// </summary>
        internal static readonly string hashPath = Tracker.I3Root + "\\" + "products" + "\\" + "dotnet" + "\\"
            + "smartlink" + "\\" + "hash" + "\\";
        internal static readonly string TAB = "\t";
        internal static readonly string SEPERATOR = "^#^";
        internal static readonly string BEGIN_LINE = "^?^";
        internal static readonly string END_LINE = "^!^";
        internal static readonly string NEW_LINE = "\n";
        private static String HASH_FILE_EXTENSION = ".hsh";
        private static String HASH_FILE_SIG_EXTENSION = ".hok";
        private StreamWriter sw;

        /* member variables */
        internal long startAggTime;
        internal long endAggTime;
        protected bool isDebug;
        protected String instanceName;
        protected String hostName;
        protected String clrId;
        protected long aggInterval;
        protected int threadStackCount;
        protected int threadStackElementCount;
        protected readonly Object nodeMonitor = new Object();
        private readonly UTF8Encoding utf8 = new UTF8Encoding(false);
        public static bool debugMode = true;

        // Hasing table to make sure what is entered has only uniques
        private System.Collections.Hashtable hashCodes = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());

        /*
         * Main constructor to create smartlink
         */
        internal HashFileData(String instanceName, String hostName, long aggInterval, int instanceId, String clrId)
        {
            this.instanceName = instanceName;
            // The host name is stored lower-cased; a null host name leaves the field null.
            if (hostName != null)
                this.hostName = hostName.ToLower();
            this.aggInterval = aggInterval;
            this.clrId = clrId;
        }

        internal HashFileData(long startTime,
                             String instanceName,
                             String hostName,
                             long aggInterval,
                             int instanceId,
                             String clrId)
            : this(instanceName, hostName, aggInterval, instanceId, clrId)
        {
            this.startAggTime = startTime;
            // Opened with append false, so an existing file of the same name is overwritten.
            this.sw = new StreamWriter(
                 hashPath
                 + "DN_" + instanceId
                 + "_" + startAggTime / 1000
                 + "_"
                 + clrId + HASH_FILE_EXTENSION, false, utf8);
        }

        /*
         * return the time when the File as created.
         */
        public long getStartTime()
        {
            return this.startAggTime;
        }

        internal void SetNewStartTime(long startTime)
        {
            /*
            * call generate node monitor here so that no one could access it
            * till we are done.
            */
            lock (nodeMonitor)
            {
                // Order matters: close the writer, create the empty .hok named with the old
                // startAggTime, then replace startAggTime. Swapping the steps would name the .hok
                // after the new period. Names here use Tracker.InstanceID, not the constructor's
                // instanceId.
                sw.Close();
                using (StreamWriter stw = new StreamWriter(hashPath
          + "DN_" + Tracker.InstanceID
          + "_" + startAggTime / 1000
          + "_"
          + clrId + HASH_FILE_SIG_EXTENSION, false, utf8))
                {
                }
                startAggTime = startTime;
                this.sw = new StreamWriter(hashPath
                                          + "DN_" + Tracker.InstanceID
                                          + "_" + startTime / 1000
                                          + "_"
                                          + clrId + HASH_FILE_EXTENSION, false, utf8);
            }
        }

        internal void WriteToFile(SmartlinkNode node)
        {
            // The node's own entry is keyed by the hash of its ClassMethod and written and flushed
            // at most once per key.
            long hashKey = Hashing.hashKey(node.ClassMethod);

            if (!hashCodes.Contains(hashKey))
            {
                this.sw.WriteLine(BEGIN_LINE + hashKey + SEPERATOR + node.ClassMethod
                    + SEPERATOR + "NULL" + SEPERATOR + MethodTypeName(node.Type) + END_LINE);
                this.sw.Flush();
                hashCodes.Add(hashKey, null);
            }

            //Children as well
            foreach (ArrayList vec in node.getChildren().Values)
            {
                foreach (SmartlinkNode childSmartlink in vec)
                {
                    String longString = childSmartlink.ClassMethod;
                    // For SQL children the key and text become the precomputed StatementHashCode
                    // and the statement, so equal statements share one entry.
                    hashKey = Hashing.hashKey(longString);

                    //  	 for sql redaction making class method to be sql statement so hasing table will have sql statement not external sql query
                    if (childSmartlink.Type.Equals(MethodTypes.TYPE_SQL))
                    {
                        longString = childSmartlink.Statement;
                        hashKey = childSmartlink.StatementHashCode;
                    }

                    if (!hashCodes.Contains(hashKey))
                    {
                        this.sw.WriteLine(BEGIN_LINE + hashKey + SEPERATOR + longString
                            + SEPERATOR + "NULL" + SEPERATOR + MethodTypeName(childSmartlink.Type) + END_LINE);
                        this.sw.Flush();
                        hashCodes.Add(hashKey, null);
                    }
                }
            }
        }
    }
}

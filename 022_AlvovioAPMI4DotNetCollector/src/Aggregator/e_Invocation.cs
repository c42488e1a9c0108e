/*
 * Aggregates method-invocation statistics into a tree of PerformanceTreeNode objects, one per
 * ClassMethod under each parent, and writes that tree as an XML sample. ProcessCompleteInvocation
 * takes the node on top of a ThreadStack and merges it into the PerformanceTree root. Merge either
 * attaches the node as a new child or folds its counters, SQL contributors and children into the
 * existing child with an equal ClassMethod, then returns the spent node to the stack's free pool.
 * Initialize resets every field so that pooled nodes can be reused. ToStringAsXML writes a sample
 * header with the root totals, then writes each child recursively as nested invocation elements.
 */
using System;
using System.Text;
using System.Collections;
using System.Runtime.CompilerServices;
using Alvovio.APM.I4DotNet.Collector.Protocol;
using static Alvovio.APM.I4DotNet.Collector.Protocol.Utils;
using Alvovio.APM.I4DotNet.Collector.Utils;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
    /// <summary>
    /// A node of the aggregated invocation tree: counters for one ClassMethod, its child nodes and
    /// optional SQL contributors. Nodes are recycled through ThreadStack.freeNodes, so Initialize,
    /// not the constructor, is what resets the state.
    /// </summary>
    class PerformanceTreeNode
    {
        /// <summary>
        /// Null until getSQLContributors first needs it; on reuse the existing object is kept and
        /// re-initialized rather than replaced.
        /// </summary>
        internal SQLContributors sqlContributors;
        public ClassMethod classMethod = null;
        public int connectivityType;
        internal string httpUri;
        internal string httpMethod;
        internal Alvovio.APM.I4DotNet.Collector.Protocol.Utils.MethodTypes type;
        internal long invocations;
        internal double duration;
        internal double workTime;
        internal double maxWorkTime;
        internal long depth;
        internal long breachSla;
        internal long nearSla;
        internal long slaOK;
        internal string wsURL;
        internal string destination;
        /// <summary>
        /// Starts at Double.MaxValue so the first Math.Min in addStatistics takes the addend's
        /// value; a node that never receives statistics keeps Double.MaxValue.
        /// </summary>
        internal double min;
        internal double max;
        internal int maxSQLContributors;
        internal int instanceId;
        internal double cpuDuration;
        internal double cpuWorkTime;
        internal double maxCpuDuration;

        /// <summary>
        /// Lock for addStatistics; separate from the instance lock that Merge takes through
        /// MethodImplOptions.Synchronized.
        /// </summary>
        private Object monitor = new Object();
        /// <summary>
        /// Child nodes keyed by their ClassMethod, so lookups depend on ClassMethod.Equals and
        /// GetHashCode.
        /// </summary>
        protected Hashtable children = Hashtable.Synchronized(new Hashtable());

        /// <summary>
        /// Create constructor
        /// </summary>
        /// <param name="log_event"> Event log</param>
        /// <param name="classMethod"> CLassMethod</param>
        /// <param name="maxSQL"> max SQL</param>
        /// <param name="depth"> Max Depth</param>
        /// <param name="instanceId"> Instance ID</param>
        internal PerformanceTreeNode(Event log_event, ClassMethod classMethod,
            int maxSQL, int depth, int instanceId)
        {
            Initialize(log_event, classMethod, maxSQL, depth, instanceId);
        }
        /// <summary>
        /// Initilize instance 
        /// </summary>
        /// <param name="log_event"> Event log</param>
        /// <param name="classMethod"> CLassMethod</param>
        /// <param name="maxSQLContributors"> max SQL Contribotor</param>
        /// <param name="depth"> Depth</param>
        /// <param name="instanceId"> InstanceID</param>        
        internal  void Initialize(Event log_event, ClassMethod classMethod,
            int maxSQLContributors, int depth, int instanceId)
        {
            // Every field is reassigned because the node may come from the free pool, still
            // holding values from an earlier invocation.
            httpMethod = null;
            httpUri = null;
            wsURL = null;
            destination = null;
            this.classMethod = classMethod;
            this.instanceId = instanceId;
            if (log_event.HttpUri != null)
            {
                httpUri = log_event.HttpUri;
            }
            if (log_event.HttpMethod != null)
            {
                httpMethod = log_event.HttpMethod.Trim();
            }
            type = log_event.InvocationType;
            workTime = 0;
            invocations = 0;
            duration = 0;
            min = Double.MaxValue;
            max = 0;
            cpuDuration = 0;
            cpuWorkTime = 0;
            maxCpuDuration = 0;
            maxWorkTime = 0;

            slaOK = 0;
            breachSla = 0;
            nearSla = 0;

            this.depth = depth;

            if (log_event.WsUrl != null)
            {
                wsURL = log_event.WsUrl;
            }

            destination = log_event.Destination;

            this.maxSQLContributors = maxSQLContributors;
            // A pooled node keeps its SQLContributors object, which is re-initialized with the new
            // limit, depth + 1 and instance id.
            if (sqlContributors != null)
            {
                sqlContributors.Initialize(maxSQLContributors, depth + 1, instanceId);
            }
            // Children are cleared last, so a reused node starts with no subtree.
            children.Clear();

        }
        /// <summary>
        /// The method writes the tree's content to the xml buffer
        /// </summary>
        /// <param name="retVal"> StringBuffer to compose xml text.</param>
        internal virtual void AppendIndentedString(StringBuilder retVal, int indent)
        {
            // Indent 2 is the top level, because PerformanceTree.AppendString starts there. A
            // top-level URL node named like the configured fictive URL is left out with its whole
            // subtree unless Config.getReportFictiveUrl() is set.
            if ((indent == 2) && (type == MethodTypes.URL) && (!Config.getReportFictiveUrl()) && (classMethod.ToString().Equals(Config.getFictiveUrl())))
            {
                Config.WriteToLog("AppendIndentedString - skipped writing fictive url, response_time=" + String.Format("{0:0.###}", duration), Level.FINE);
                return;
            }

            // Attribute lines are indented two spaces past the element. Times use the format
            // "0.###", so 1.23456 is written as 1.235.
            retVal.Append("\n");
            retVal.Append(' ', indent);
            retVal.Append("<invocation ");
            retVal.Append("\n").Append(' ', indent + 2);

            CreateAttribute(retVal, "type", MethodTypeName(type));
            retVal.Append("\n").Append(' ', indent + 2);
            // Names, URLs and destinations pass through CollectorLib.GetXmlString; CreateAttribute
            // itself appends values unchanged.
            CreateAttribute(retVal, "name", CollectorLib.GetXmlString(classMethod.ToString()));

            if ((httpMethod != null) && (httpMethod != ""))
            {
                retVal.Append("\n").Append(' ', indent + 2);
                CreateAttribute(retVal, "urimethod", httpMethod);
            }

            retVal.Append("\n").Append(' ', indent + 2);
            CreateAttribute(retVal, "response_count", Convert.ToString(invocations));
            CreateAttribute(retVal, "response_total", String.Format("{0:0.###}", duration));
            retVal.Append("\n").Append(' ', indent + 2);
            CreateAttribute(retVal, "response_min", String.Format("{0:0.###}", min));
            CreateAttribute(retVal, "response_max", String.Format("{0:0.###}", max));
            retVal.Append("\n").Append(' ', indent + 2);
            CreateAttribute(retVal, "work_time", String.Format("{0:0.###}", workTime));
            CreateAttribute(retVal, "max_work_time", String.Format("{0:0.###}", maxWorkTime));
            retVal.Append("\n").Append(' ', indent + 2);
            // contributors_count is the number of child invocation nodes, not the number of SQL
            // contributors.
            CreateAttribute(retVal, "contributors_count", Convert.ToString(children.Count));
            CreateAttribute(retVal, "depth", Convert.ToString(depth));
            CreateAttribute(retVal, "connectivity_type", Convert.ToString(connectivityType));
            retVal.Append("\n").Append(' ', indent + 2);

            // A fictive URL node that does get written, either below the top level or with
            // reporting enabled, reports zero for all three SLA counts.
            if (classMethod.ToString().Equals(Config.getFictiveUrl()))
            {
                CreateAttribute(retVal, "exceed_sla_count", Convert.ToString(0));
                CreateAttribute(retVal, "near_sla_count", Convert.ToString(0));
                CreateAttribute(retVal, "ok_sla_count", Convert.ToString(0));

            }
            else
            {
                CreateAttribute(retVal, "exceed_sla_count", Convert.ToString(breachSla));
                CreateAttribute(retVal, "near_sla_count", Convert.ToString(nearSla));
                CreateAttribute(retVal, "ok_sla_count", Convert.ToString(slaOK));
            }

            retVal.Append("\n").Append(' ', indent + 2);
            CreateAttribute(retVal, "cpu_work_time", String.Format("{0:0.###}", cpuWorkTime));
            CreateAttribute(retVal, "cpu_max", String.Format("{0:0.###}", maxCpuDuration));
            CreateAttribute(retVal, "cpu_total", String.Format("{0:0.###}", cpuDuration));
            retVal.Append(">");

            // Order inside the element: SQL contributors first, then child invocations, then
            // ws_url and destination.
            if (sqlContributors != null)
            {
                sqlContributors.AppendIndentedString(retVal, indent + 2);
            }

            // Hashtable enumeration order is unspecified, so sibling order in the XML can differ
            // between runs.
            IEnumerator ite = children.Values.GetEnumerator();
            while (ite.MoveNext())
            {
                PerformanceTreeNode invocation = (PerformanceTreeNode)ite.Current;

                invocation.AppendIndentedString(retVal, indent + 2);
             
            }


            if (type == MethodTypes.WEB_SERVICE)
            {
                retVal.Append("\n").Append(' ', indent + 2);
                retVal.Append("<ws_url ");
                CreateAttribute(retVal, "url", CollectorLib.GetXmlString(wsURL));
                retVal.Append("></ws_url>");
            }

            // A destination element is written only when the value holds non-whitespace text.
            if ((destination != null) && (destination.Trim().Length > 0))
            {
                retVal.Append("\n").Append(' ', indent + 2);
                retVal.Append("<destination ");
                CreateAttribute(retVal, "target", CollectorLib.GetXmlString(destination));
                retVal.Append("></destination>");
            }

            retVal.Append("\n");
            retVal.Append(' ', indent);
            retVal.Append("</invocation>");
        }

        /// <summary>
        /// Synchronized locks this node instance for the whole call; each recursive current.Merge
        /// call locks the child it runs on.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        internal virtual void Merge(ThreadStack stack, PerformanceTreeNode addend)
        {
            // Looks up a child with an equal ClassMethod. If one exists the addend is folded into
            // it; otherwise the addend itself becomes the child.
            PerformanceTreeNode current = (PerformanceTreeNode)this.children[addend.classMethod];

            if (current != null)
            {
                // Counters are added first, then each child of the addend goes through the same
                // match-or-attach rule one level down.
                current.addStatistics(addend);
               
                IEnumerator ite = addend.children.Keys.GetEnumerator();
                while (ite.MoveNext())
                {
                    current.Merge(stack, (PerformanceTreeNode)addend.children[(ClassMethod)ite.Current]);
                }
                // When a stack is given, the consumed addend is pushed onto its free pool for
                // reuse, up to Config.getMaxCacheSize() nodes. A null stack, as passed by
                // mergeFilteredChild, recycles nothing.
                if (stack != null)
                {
                    if (stack.freeNodes.Count < Config.getMaxCacheSize())
                    {
                        stack.freeNodes.Push(addend);
                    }
                    else
                    {
                        addend = null;
                    }
                }
            }
            else
            {
                // The addend object is attached as is, so it and its subtree now belong to this
                // node.
                this.children.Add(addend.classMethod, addend);
            }

        }
        /// <summary>
        /// Folds an addend into this node. Counts, durations, CPU and SLA counters are summed, and
        /// min, max and the maximum fields use Math.Min or Math.Max. Example: min 4 and max 9, plus
        /// an addend with min 2 and max 7, gives min 2 and max 9.
        /// </summary>
        protected virtual void addStatistics(PerformanceTreeNode addend)
        {
            lock (monitor)
            {
                if (addend.sqlContributors != null)
                {
                    // Each SQL contributor of the addend is re-added through getSQLContributors,
                    // which creates this node's set on first need. Its statement, duration,
                    // database, connection string and invocation count are carried over.
                    IEnumerator sqlContributors = addend.sqlContributors.Iterator();
                    while (sqlContributors.MoveNext())
                    {
                        SQLContributor sqlContributor = (SQLContributor)sqlContributors.Current;
                        getSQLContributors().AddContributor(sqlContributor.Statement, sqlContributor.Duration, sqlContributor.Db, sqlContributor.ConnectionString, sqlContributor.Invocations);
                    }
                }

                invocations += addend.invocations;
                duration += addend.duration;
                min = Math.Min(min, addend.min);
                max = Math.Max(max, addend.max);
                workTime += addend.workTime;
                maxWorkTime = Math.Max(maxWorkTime, addend.maxWorkTime);
                cpuDuration += addend.cpuDuration;
                cpuWorkTime += addend.cpuWorkTime;
                maxCpuDuration = Math.Max(maxCpuDuration, addend.maxCpuDuration);

                breachSla += addend.breachSla;
                nearSla += addend.nearSla;
                slaOK += addend.slaOK;
            }
        }

        /// <summary> 
        /// Returns the Children of this node.
        /// </summary>
        /// <returns>children Returns the children Hashtable.
        /// </returns>
        internal Hashtable getChildren()
        {
            return this.children;
        }

        /// <summary> 
        /// Returns the SQL contributors.
        /// </summary>
        /// <returns>sqlContributors Returns the sqlContributors.
        /// </returns>
        internal SQLContributors getSQLContributors()
        {
            // Lazy creation uses the current maxSQLContributors and depth + 1, the same arguments
            // Initialize passes on reuse.
            if (sqlContributors == null)
            {
                sqlContributors = new SQLContributors(maxSQLContributors, depth + 1, instanceId);
            }
            return sqlContributors;
        }

        /// <summary> 
        /// Returns the class method.
        /// </summary>
        /// <returns>classMethod Returns the classMethod.
        /// </returns>
        internal ClassMethod getClassMethod()
        {
            return classMethod;
        }

        /// <summary> 
        /// Returns the httpMethod.
        /// </summary>
        /// <returns>httpMethod Returns the httpMethodr.
        /// </returns>
        internal string getHttpMethod()
        {
            return httpMethod;
        }

        internal string getType()
        {
            return MethodTypeName(this.type);
        }

        internal long getInvocationCount()
        {
            return this.invocations;
        }

        /// <summary> 
        /// Returns the duration.
        /// </summary>
        /// <returns>duration Returns the duration.
        /// </returns>
        internal double getDuration()
        {
            return duration;
        }

        internal double getMinResponse()
        {
            return min;
        }

        internal double getMaxResponse()
        {
            return max;
        }

        internal double getCpuDuration()
        {
            return cpuDuration;
        }

        internal double getMaxCpuDuration()
        {
            return maxCpuDuration;
        }

        internal double getCpuWorkTime()
        {
            return cpuWorkTime;
        }

        internal bool hasChildren()
        {
            if (this.children.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Appends name="value" followed by a space; the value is not escaped here.
        /// </summary>
        internal void CreateAttribute(StringBuilder sb, String name, String attValue)
        {
            sb.Append(name).Append("=\"").Append(attValue).Append("\"").Append(" ");
        }

        public String getName()
        {
            return classMethod.ToString();
        }
        /// <summary>
        /// Used when a child is filtered out. Its total duration and CPU time become this node's
        /// work time and CPU work time. Its max is added to maxWorkTime, which is then capped at
        /// this node's own max. Example: maxWorkTime 5, child max 10 and own max 12 give 15, which
        /// is capped to 12.
        /// </summary>
        public void mergeFilteredBranchCounters(PerformanceTreeNode childNode)
        {
            this.workTime += childNode.duration;
            cpuWorkTime += childNode.cpuDuration;
            maxWorkTime += childNode.max;
            maxWorkTime = Math.Min(maxWorkTime, max);

        }
        /// <summary>
        /// Absorbs a filtered child whose subtree is kept. Its SQL contributors, work time and CPU
        /// work time are added here, and its children are merged into this node with a null stack,
        /// so none of them is pooled.
        /// </summary>
        public void mergeFilteredChild(PerformanceTreeNode childNode)
        {
            SQLContributors sqlCon = childNode.getSQLContributors();
            if (sqlCon != null)
            {
                getSQLContributors().AddContributors(sqlCon);
            }

            this.workTime += childNode.workTime;
            cpuWorkTime += childNode.cpuWorkTime;
            maxWorkTime += childNode.maxWorkTime;
            // Same cap as in mergeFilteredBranchCounters: maxWorkTime never exceeds this node's
            // max response.
            maxWorkTime = Math.Min(maxWorkTime, max);

            foreach (PerformanceTreeNode p in childNode.getChildren().Values)
            {
                Merge(null, p);
            }
            Config.WriteToLog("PerformanceTreeNode.mergeFilteredChild() finished successfully.", Level.FINEST);
        }

        public override string ToString()
        {
            return this.classMethod.ToString() +
            		" duration=" + this.duration +
            		" workTime=" + this.workTime +
            		" invocations=" + this.invocations +
            		" children.count=" + this.children.Count;
        }
    }

    /// <summary>
    /// Root of the tree for one aggregation interval. It has no ClassMethod and writes no
    /// invocation element of its own, only the sample header, its totals and its children.
    /// </summary>
    internal sealed class PerformanceTree : PerformanceTreeNode
    {
        internal long startTime;
        internal long endTime;

        private string instanceName;
        private string hostName;
        private string clrId;

        /// <summary>
        /// Root lock shared by ProcessCompleteInvocation, addStatistics and ToStringAsXML. Monitor
        /// locks are reentrant, so addStatistics can take it again inside
        /// ProcessCompleteInvocation.
        /// </summary>
        private object nodeMonitor=new object();
        private long aggInterval;

        private int threadStackCount;
        private int threadStackElementCount;


        /// <summary>
        /// The base node is built from a synthetic "Root" event with a null ClassMethod, an SQL
        /// limit of 0 and depth 0. hostName is lowercased when given.
        /// </summary>
        internal PerformanceTree(string instanceName, string hostName, long aggInterval, int instanceId, string clrId)
            : base(new Event(0, default(EventTypes), 0L, 0L, default(MethodTypes), 0, "Root", "Root", "", "", "", 0d, "", "", null, 0, ""), null, 0, 0, instanceId)
        {
            this.instanceName = instanceName;
            if (hostName != null)
            {
                this.hostName = hostName.ToLower();
            }
            this.aggInterval = aggInterval;

            this.clrId = clrId;
        }
        internal PerformanceTree(Int64 startTime, string instanceName, string hostName, long aggInterval, int instanceId, string clrId)
            : this(instanceName, hostName, aggInterval, instanceId, clrId)
        {
            this.startTime = startTime;
        }

        internal void SetNewStartTime(long startTime)
        {
            this.startTime = startTime;
        }

        /// <summary>
        /// Only children are written, starting at indent 2; the root's null classMethod is never
        /// passed to AppendIndentedString.
        /// </summary>
        internal void AppendString(StringBuilder retVal)
        {

            IEnumerator ite = this.children.Values.GetEnumerator();
            while (ite.MoveNext())
            {
                PerformanceTreeNode invocation = (PerformanceTreeNode)ite.Current;

                invocation.AppendIndentedString(retVal, 2);
            }
        }

        /// <summary>
        /// Merges the node on top of the thread stack into the root's children, then adds its
        /// figures to the root totals. Both steps run under nodeMonitor, so ToStringAsXML cannot
        /// run between them.
        /// </summary>
        internal void ProcessCompleteInvocation(ThreadStack threadStack)
        {
            ThreadStackElement threadStackElement;
            lock (this.nodeMonitor)
            {
                threadStackElement = threadStack.Peek();
                this.Merge(threadStack, threadStackElement.treeNode);
                this.addStatistics(threadStackElement.treeNode);
            }
        }

        /// <summary>
        /// Root totals cover only response, CPU and SLA figures. Unlike the base version, this
        /// override skips SQL contributors and work time, and it logs each addition at INFO level.
        /// </summary>
        protected override void addStatistics(PerformanceTreeNode addend)
        {
            lock (this.nodeMonitor)
            {
                Config.WriteToLog("PerformanceTree.addStatistics(): adding invocations = " + addend.invocations + ", response time = " + addend.duration + ", response min time = " + addend.min + ", response max time = " + addend.max + ", cpuDuration = " + addend.cpuDuration, Level.INFO);

                this.invocations += addend.invocations;
                this.duration += addend.duration;
                this.min = Math.Min(this.min, addend.min);
                this.max = Math.Max(this.max, addend.max);
                cpuDuration += addend.cpuDuration;
                maxCpuDuration = Math.Max(maxCpuDuration, addend.maxCpuDuration);

                breachSla += addend.breachSla;
                nearSla += addend.nearSla;
                slaOK += addend.slaOK;
            }
        }
        internal string getHostname()
        {
            return hostName;
        }
        internal string getClrId()
        {
            return clrId;
        }

        internal string getInstanceName()
        {
            return this.instanceName;
        }

        internal int getInstanceId()
        {
            return this.instanceId;
        }

        internal long getAggInterval()
        {
            return this.aggInterval;
        }
        internal void setAggInterval(long aggInterval)
        {
            this.aggInterval = aggInterval;
        }

        internal int getThreadStackCount()
        {
            return threadStackCount;
        }

        internal void setThreadStackCount(int count)
        {
            this.threadStackCount = count;
        }

        internal int getThreadStackElementCount()
        {
            return threadStackElementCount;
        }

        internal void setThreadStackElementCount(int count)
        {
            this.threadStackElementCount = count;
        }

        public override string ToString()
        {
            return this.ToStringAsXML(false);
        }

        public string ToStringAsXML(bool forClrAggregation)
        {
            return this.ToStringAsXML(forClrAggregation, "");
        }

        /// <summary>
        /// 
        /// Create Tostring as XML with TimeStamp,Date , interval and other info
        /// </summary>
        /// <param name="forClrAggregation">Is this sample for clr wide aggregation</param>
        /// <param name="includedXml">The invocation XML up until the end of the sample</param>
        /// <returns>The XML tree as xml string</returns>
        public string ToStringAsXML(bool forClrAggregation, string includedXml)
        {

            // startTime is scaled by Aggregator.ticksToMs and offset by Aggregator.ticks1970 to
            // build the DateTime. ToLocalTime treats this unspecified-kind value as UTC, so
            // localtime differs from datestamp by the machine's offset.
            DateTime dt = new DateTime((this.startTime * Aggregator.ticksToMs) + Aggregator.ticks1970);
           
            string ts = dt.ToString(@"yyyy_MM_dd_HH_mm_ss");
            string lts = dt.ToLocalTime().ToString(@"yyyy_MM_dd_HH_mm_ss");
           



            long aggInterval = this.aggInterval;

            StringBuilder retVal = new StringBuilder("<?xml version='1.0' encoding='UTF-8'?>\n<sample");
            double strTsPointMSecLong = this.startTime;
            
            // Outside CLR aggregation, the timestamp is startTime divided by 1000 with integer
            // division before it is widened to double, so 1500 is written as 1. Otherwise the raw
            // startTime is written.
            if(!forClrAggregation)
            {
                strTsPointMSecLong = this.startTime/1000L;
            }
            retVal.Append("\n timestamp=\"").Append(strTsPointMSecLong).Append("\"");
            retVal.Append("\n datestamp=\"").Append(ts).Append("\"");
            retVal.Append("\n localtime=\"").Append(lts).Append("\"");
            retVal.Append("\n intervalsecs=\"").Append(aggInterval).Append("\"");
            retVal.Append("\n instancename=\"").Append(this.instanceName).Append("\"");
            retVal.Append("\n hostname=\"").Append(this.hostName).Append("\"");
            retVal.Append("\n instanceID=\"").Append(this.instanceId).Append("\"");
            retVal.Append("\n instanceType=\"CLR\"");
            retVal.Append("\n clrID=\"").Append(this.clrId).Append("\"");

            // Root totals and children are read under nodeMonitor, so ProcessCompleteInvocation
            // cannot change them during the write.
            lock (this.nodeMonitor)
            {
            if (forClrAggregation)
            {
                // A root that never received statistics still has min at Double.MaxValue. The
                // field itself is set to 0, not only the output.
                if (this.min.Equals(Double.MaxValue))
                {
                    this.min = 0;
                }
                retVal.Append("\n cpu_max=\"").Append(this.maxCpuDuration).Append("\"");
                retVal.Append("\n cpu_work_time=\"").Append(this.cpuWorkTime).Append("\"");
                retVal.Append("\n cpu_total=\"").Append(this.cpuDuration).Append("\"");
                retVal.Append("\n exceed_sla_count=\"").Append(this.breachSla).Append("\"");
                retVal.Append("\n near_sla_count=\"").Append(this.nearSla).Append("\"");
                retVal.Append("\n ok_sla_count=\"").Append(this.slaOK).Append("\"");
                retVal.Append("\n response_count=\"").Append(this.invocations).Append("\"");
                retVal.Append("\n response_total=\"").Append(this.duration).Append("\"");
                retVal.Append("\n response_min=\"").Append(this.min).Append("\"");

                retVal.Append("\n response_max=\"").Append(this.max).Append("\"");
            }
            // Totals appear only for CLR-wide aggregation, but data_version is written in both
            // cases.
            retVal.Append("\n data_version=\"").Append("9.0").Append("\"");
            retVal.Append(">");
            this.AppendString(retVal);
            }
            // includedXml goes after the invocations, outside the lock, just before the closing
            // sample tag.
            retVal.Append(includedXml);
            retVal.Append("\n</sample>\r\n");

            Config.WriteToLog("PerformanceTree has built the XML presentation:" + retVal.ToString(), Level.FINEST);

            return retVal.ToString();
        }
    }
    /// <summary>
    /// Key for tree children: a class name and a method name compared by value. Both must be
    /// non-null for GetHashCode, table lookups and ToString.
    /// </summary>
    internal class ClassMethod : ICloneable
    {
        public string className, methodName;
        /// <summary>
        /// Length cap on ToString results; longer names are cut to their first 3000 characters.
        /// </summary>
        private const int MaxMethodValue = 3000;
        internal ClassMethod() { }

        internal ClassMethod(string className, string methodName)
        {
            Initialize(className, methodName);
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy; both string fields are shared, and strings are
        /// immutable.
        /// </summary>
        public virtual object Clone()
        {
            try
            {
                return MemberwiseClone();
            }
            catch (Exception)
            {
                throw new System.ApplicationException("This should not occur since we implement Cloneable");
            }
        }

        internal void Initialize(string className, string methodName)
        {
            this.className = className;
            this.methodName = methodName;
        }

        /// <summary>
        /// Combines the hashes as className hash * 37 + methodName hash; overflow wraps in the
        /// default unchecked context. Equal fields give equal hashes, matching Equals.
        /// </summary>
        public override int GetHashCode()
        {
            int retVal = className.GetHashCode() * 37 + methodName.GetHashCode();
            return (retVal);
        }

        public override bool Equals(object o)
        {
            if (o is ClassMethod)
            {
                ClassMethod cm = (ClassMethod)o;
                // String == compares both fields by value; any object that is not a ClassMethod,
                // null included, is unequal.
                bool retVal = (this.className == cm.className && this.methodName == cm.methodName) ? true : false;
                return retVal;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Display name used in the XML and in the fictive URL check. Examples: ("http", "/a/b")
        /// gives "/a/b", ("Foo", "Bar") gives "Foo::Bar", and ("Foo", "") gives "Foo". Each form is
        /// cut at MaxMethodValue.
        /// </summary>
        public override string ToString()
        {
            if (this.className.Equals("http"))
            {
                string fullUrl = this.methodName;
                if (fullUrl.Length > MaxMethodValue)
                {
                    return fullUrl.Substring(0, MaxMethodValue);
                }
                else
                {
                    return fullUrl;
                }
            }
            else if (!this.methodName.Equals(""))
            {
                string fullUrl = new StringBuilder(this.className).Append("::").Append(this.methodName).ToString();

                if (fullUrl.Length > MaxMethodValue)
                {
                    return fullUrl.Substring(0, MaxMethodValue);
                }
                else
                {
                    return fullUrl;
                }
            }
            else
            {
                if (this.className.Length > MaxMethodValue)
                {
                    return this.className.Substring(0, MaxMethodValue);
                }
                else
                {
                    return this.className;
                }
            }
        }
    }

}

using System;
using System.Collections;
using System.Text;

using Alvovio.APM.I4DotNet.Collector.Protocol;
using Alvovio.APM.I4DotNet.Collector.Utils;
using static Alvovio.APM.I4DotNet.Collector.Protocol.Utils;

namespace Alvovio.APM.I4DotNet.Collector.Tracker
{
	/// <summary>
	/// One call of a smartlink transaction: the incoming call of this tier or one of its outgoing
	/// calls. A row of the DSA file is the incoming node followed by its outgoing nodes.
	/// </summary>
	internal abstract class SmartlinkNode : ICloneable
	{
		internal static readonly string SEPERATOR = "|";
		internal static readonly string DEBUG_SEPERATOR = "@";
		internal static readonly string INVOKED_TECH_SEPERATOR = "^";
		internal static readonly string MINUS_SEPARATOR = "-";
		internal static readonly string COLON_SEPARATOR = ":";
		// Put between a root coloring and its unique sequence number
		internal static readonly string SEPARATOR_SEQUENCE_NUMBER = "_";

		internal long startTime;
		// -1 while the call is still active
		internal long endTime = -1;
		internal string coloringFlag = "";
		internal string currColorAddition = "";
		internal string classMethod;
		internal MethodTypes type;
		protected IDictionary children = new Hashtable();
		protected ConsistentHash consistentHash;

		private string wsUrl;
		private string statement = "";
		private string sqlConnectionString = "";
		private long statementHashCode;
		private int beginEvents;
		private int endEvents;

		protected SmartlinkNode(Event e)
		{
			startTime = e.Timestamp;
			classMethod = Utils.classMethodToString(e.ClassName, e.MethodName);
			type = e.InvocationType;
			consistentHash = ConsistentHash.consistentHash ?? new ConsistentHash();
			// The coloring is the caller's part, then this call's own addition, which starts at
			// the last '-' (tier: "-<instance id>:<hash>") or '~' (outgoing call: "~<hash>").
			string coloring = e.Coloring.Trim();
			int split = coloring.LastIndexOfAny(new char[] { '-', '~' });
			if (split < 0)
				coloringFlag = coloring;
			else
			{
				coloringFlag = coloring.Substring(0, split);
				currColorAddition = coloring.Substring(split);
			}
		}

		/// <summary>Time from begin to end, 0 while the call is still active</summary>
		internal long duration
		{
			get { return endTime == -1 ? 0 : endTime - startTime; }
		}

		public string ClassMethod
		{
			get { return classMethod; }
		}

		public string WsUrl
		{
			get { return wsUrl; }
			set { wsUrl = value; }
		}

		public MethodTypes Type
		{
			get { return type; }
		}

		public string Statement
		{
			get { return statement; }
		}

		public string SqlConnectionString
		{
			get { return sqlConnectionString; }
		}

		public long StatementHashCode
		{
			get { return statementHashCode; }
		}

		public IDictionary getChildren()
		{
			return children;
		}

		public void AddBeginEvent()
		{
			beginEvents++;
		}

		public void AddEndEvent()
		{
			endEvents++;
		}

		/// <summary>Begins not yet matched by an end; 0 when the transaction is complete</summary>
		public int Depth()
		{
			return beginEvents - endEvents;
		}

		public void AddStatement(string sql, string connString)
		{
			statement = sql;
			sqlConnectionString = connString == null ? "" : connString;
			statementHashCode = consistentHash.GetSQLHash(sql);
		}

		/// <summary>
		/// A copy whose children lists can be written while the original keeps changing.
		/// </summary>
		public object Clone()
		{
			SmartlinkNode copy = (SmartlinkNode) MemberwiseClone();
			copy.children = new Hashtable();
			foreach (DictionaryEntry entry in children)
			{
				ArrayList list = entry.Value as ArrayList;
				if (list == null)
					copy.children[entry.Key] = ((SmartlinkNode) entry.Value).Clone();
				else
				{
					ArrayList listCopy = new ArrayList();
					foreach (SmartlinkNode node in list)
						listCopy.Add(node.Clone());
					copy.children[entry.Key] = listCopy;
				}
			}
			return copy;
		}

		internal void AppendSmartlinkString(StringBuilder retVal, bool debugMode, long startAggTime)
		{
			printDetailedMode(retVal, debugMode, startAggTime);
		}

		internal abstract void printDetailedMode(StringBuilder retVal, bool debugMode, long startAggTime);
	}
}

using System;
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using System.Runtime.Serialization.Formatters;
using System.Text;

namespace Alvovio.APM.I4DotNet.Collector.Protocol
{
	/// <summary>This Class contains information regarding all the methods the provider tracks,
	/// including database access methods, HTTP and WS method and custom WCF methods.</summary>
	/// 
	[Serializable]
	public sealed class Utils
	{
		/// <summary>Customizable list of the different event types.</summary>
		public enum EventTypes
		{
			/// <summary>Event entry point.</summary>
			EventBegin,
			/// <summary>Event exit point.</summary>
			EventEnd,
			/// <summary>Names the aggregator and the smartlink code use for the entry point.</summary>
			PUSH = EventBegin,
			EVENT_BEGIN = EventBegin
		};

		/// <summary>Customizable list of the different invocation types.</summary>
		public enum MethodTypes
		{
			/// <summary>General method.</summary>
			Other,
			/// <summary>DB method.</summary>
			DB,
			/// <summary>HTTP method.</summary>
			HTTP,
			/// <summary>WebService method.</summary>
			WS,
			/// <summary>Server method (includes all Web methods that don't fit other types).</summary>
			SERVER,
			/// <summary>General method that does not need to be tracked and App View's custom method tracking.</summary>
			NODISPLAY,
			/// <summary>Attribute-less WCF method (server only).</summary>
			WCF,
			/// <summary>Attribute-less .NET Remoting method (server only).</summary>
			Remoting,
			/// <summary>Attribute-less .NET Remoting method (server only) running inside another Remoting event.</summary>
			innerRemoting,
			/// <summary>COR Profiling.</summary>
			GC,
			/// <summary>COR Profiling.</summary>
			Lock,
			/// <summary>Workflow method (incoming smartlink node).</summary>
			WF,
			/// <summary>Message queue call (exit point).</summary>
			MQ,
			/// <summary>Mainframe call (exit point).</summary>
			MAINFRAME,
			/// <summary>Names the aggregator and the smartlink code use for the types above.</summary>
			URL = HTTP,
			WEB_USER_URL = HTTP,
			Http = HTTP,
			FormsWebMethod = HTTP,
			ASPNET = HTTP,
			WebService = WS,
			WEB_SERVICE = WS,
			ServletMethod = WS,
			SQL = DB,
			TYPE_SQL = DB,
			REMOTING = Remoting
		};

		/// <summary>The name a method type is written under: its first name in MethodTypes, not a later name of the same value.</summary>
		public static string MethodTypeName(MethodTypes type)
		{
			foreach (System.Reflection.FieldInfo field in typeof(MethodTypes).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
				if (type.Equals(field.GetValue(null)))
					return field.Name;
			return type.ToString();
		}

		/// <summary>The type (event type) associated with all types of BEGIN events</summary>
		public static EventTypes EventBegin = EventTypes.EventBegin;
		/// <summary>The type (event type) associated with all types of END events</summary>
		public static EventTypes EventEnd = EventTypes.EventEnd;

		/// <summary>The type (method type) associated with all generic methods</summary>
		public static MethodTypes Other = MethodTypes.Other;
		/// <summary>The type (method type) associated with all DB methods</summary>
		public static MethodTypes DB = MethodTypes.DB;
		/// <summary>The type (method type) associated with all HTTP methods</summary>
		public static MethodTypes HTTP = MethodTypes.HTTP;
		/// <summary>The type (method type) associated with all WS methods</summary>
		public static MethodTypes WS = MethodTypes.WS;
		/// <summary>The type (method type) associated with all Server (external) methods</summary>
		public static MethodTypes SERVER = MethodTypes.SERVER;
		/// <summary>The type (method type) associated with all generic methods that do not need to be tracked</summary>
		public static MethodTypes NODISPLAY = MethodTypes.NODISPLAY;
		/// <summary>The type (method type) associated with all attribute-less WCF methods</summary>
		public static MethodTypes WCF = MethodTypes.WCF;
		/// <summary>The type (method type) associated with all attribute-less Remoting methods</summary>
		public static MethodTypes Remoting = MethodTypes.Remoting;
		/// <summary>The type (method type) associated with GC events.</summary>
		public static MethodTypes GC = MethodTypes.GC;
		/// <summary>The type (method type) associated with Lock events.</summary>
		public static MethodTypes Lock = MethodTypes.Lock;
		/// <summary>The type (method type) associated with .NET Remoting proxy calls</summary>
		public static MethodTypes NET_REMOTING_PROXY = MethodTypes.Remoting;
		/// <summary>The type (method type) associated with .NET Remoting channel sink calls</summary>
		public static MethodTypes NET_REMOTING_CHANNEL_SINK = MethodTypes.innerRemoting;
		/// <summary>Invocation type numbers of generic methods, GC and Lock events.</summary>
		public const int OTHER = (int)MethodTypes.Other;
		public const int GC__COLLECT = (int)MethodTypes.GC;
		public const int THREADING__MONITOR__ENTER = (int)MethodTypes.Lock;
	}

	/// <summary>Client extensions provide an easy way to add new capabilities to Collector.</summary>
	/// <remarks>In order to use a client extension, the destination/server machine must be able to load the user-defined Event[] type.
	/// Therefore, developers are encouraged to use non-transport classes whenever possible.</remarks>
	public abstract class ClientExtension : MarshalByRefObject
	{
		/// <summary> gets or sets client ID.</summary>
		public abstract string Id{get;set;}
	}

	/// <summary> Remote base class for tracker client classes.</summary>
	public abstract class TrackerClientBase : MarshalByRefObject
	{
		/// <summary>gets the include-style name of this client. Should be unique within the server context.</summary>
		public abstract string Id{get;set;}

		/// <summary>Check if last connection with the client was alive...</summary>
		public abstract bool IsAlive();

		/// <summary>Signals the client to flush its buffer of unsent events to the server.</summary>
		public abstract void Flush();

		/// <summary>Signals the client to refresh local configurations. Can be called upon a configuration change.</summary>
		public abstract void Refresh();

		/// <summary>Signals the client to change the threshold. Can be called upon a configuration change, but should only affect destination logging modules.</summary>
		/// <param name="newThreshold">new threshold</param>
		public abstract void SetThreshold(int newThreshold);

		/// <summary>Signals the client to change the SQL threshold. Can be called upon a configuration change, but should only affect destination logging modules.</summary>
		/// <param name="newSqlThreshold">new SQL threshold</param>
		public abstract void SetSqlThreshold(int newSqlThreshold);

		/// <summary>Get the current transaction threshold set for this client.</summary>
		public abstract long GetThreshold();

		/// <summary>Get the current SQL threshold set for this client.</summary>
		public abstract long GetSqlThreshold();

		/// <summary>Signals the client to 'disable' (break) the connection to the server. From this point, the client will no longer send events until a call to <see cref="EnableConnection()"/> is made.</summary>
		public abstract void DisableConnection();

		/// <summary>Signals the client to 're-enable' (re-build) the connection to the server. From this point, the client will resume sending events.</summary>
		public abstract void EnableConnection();

		/// <summary>Signals the client to report whether this client is behaving in asynchronous mode.</summary>
		public abstract bool GetIsAsyncMode();

		/// <summary>Set whether or not the client should behave in asynchronous mode.</summary>
		public abstract void SetAsyncMode(bool isAsync);

		/// <summary>Set whether or not the client should send SQL event data to servers that support "smartlink" mode.</summary>
		public abstract void EnableSmartlink(bool enable);

		/// <summary>Signals the client to start/stop stub logging.</summary>
		public abstract void EnableStubLog(bool enable);
		/// <summary>Signals the client to start/stop data logging of events.</summary>
		public abstract void EnableLogger(bool enable);
		/// <summary>Signals the client to disable/enable tracking.</summary>
		public abstract void DisableTracker(bool enable);
	}

	/// <summary>This class implements an event object.</summary>
	/// <remarks>Event object can be serialized to an array of bytes. This array can be passed to the collector along with its describing integer value.</remarks>
	[Serializable]
	public sealed class Event
	{

		/// <summary>A constant ' ' used when strings are filled but do not contain meaningful data.</summary>
		internal const string BLANK_STRING = " ";

		private const int INT_SIZE = 4;//bytes
		private const int DOUBLE_SIZE = 8;//bytes

		private const int LONG_SIZE = 8;//bytes

		/// <summary>num of Strings inside event</summary>
		private const int NUM_OF_STRINGS = 10;//the number of Strings inside event.
		private const int FIELDS_SIZE = 40;//bytes of the numeric fields inside the event
		private const int STRINGS_LENGTH_SIZE = 40;//bytes of the string lengths inside the event
		/// <summary>
		/// Not part of the byte layout, so it is not carried across ToByteArray and
		/// ByteArrayToEvent.
		/// </summary>
		private bool isSent = false;

		private Utils.EventTypes eventType; //BEGIN or END
		private long timestamp;
		private long duration;
		private long eventTicks;
		private Utils.MethodTypes invocationType; //DB, HTTP, WS, etc.
		private int threadId;
		private string className;
		private string methodName;
		private string wsUrl;//Url of a WS event
		private string httpUri;//Uri of Http event
		private string httpMethod;
		private double cpuTime;
		private double tmpWorkTime;
		private string sql;
		private bool hasSql = false;
		private string database;
		private string connString;
		private int queue;//the num of connection/queue the event was reported on.
		/// <summary>
		/// Computed in Initialize as threadId * NUM_OF_STRINGS + queue.
		/// </summary>
		private int uid;	//the transport unique id
		private int num; //used to calculate the id
		private string coloring;

		/// <summary>TRUE if this event has already been sent, FALSE if not.</summary>
		public bool IsSent
		{
			get{return isSent;}
			set{isSent = value;}
		}

		/// <summary>BEGIN or END - see <see cref="Utils.EventTypes"/>.</summary>
		public Utils.EventTypes EventType
		{
			get{return this.eventType;}
			set{this.eventType = value;}
		}

		/// <summary>Ticks (nanoseconds) of the begin point, relative to nanosecond frame of ANOTHER process' program execution</summary>
		public long Timestamp
		{
			get{return this.timestamp;}
			set{this.timestamp = value;}
		}

		/// <summary>Time diff between begin point and end point</summary>
		public long Duration
		{
			get{return this.duration;}
			set{this.duration = value;}
		}

		/// <summary>Not in use.</summary>
		public long EventTicks
		{
			get{return eventTicks;}
			set{eventTicks = value;}
		}

		/// <summary>The invocation type - see <see cref="Utils.MethodTypes"/>.</summary>
		public Utils.MethodTypes InvocationType
		{
			get{return invocationType;}
			set{invocationType = value;}
		}

		/// <summary>The ID of the thread that fired this event</summary>
		public int ThreadId
		{
			get{return threadId;}
			set{threadId = value;}
		}

		/// <summary>The name of the class tracked in this event</summary>
		public string ClassName
		{
			get{return className;}
			set{className = value;}
		}

		/// <summary> The name of the method tracked in this event</summary>
		public string MethodName
		{
			get{return methodName;}
			set{methodName = value;}
		}

		/// <summary>The URL of a WS event.</summary>
		public string WsUrl
		{
			get{return wsUrl;}
			set{wsUrl = value;}
		}

		/// <summary>The URI of an HTTP event.</summary>
		public string HttpUri
		{
			get{return httpUri;}
			set{httpUri = value;}
		}

		/// <summary>The method of an HTTP event.</summary>
		public string HttpMethod
		{
			get{return httpMethod;}
			set{httpMethod = value;}
		}

		/// <summary>Total CPU time during this event</summary>
		public double CpuTime
		{
			get{return cpuTime;}
			set{cpuTime = value;}
		}

		/// <summary>Temporary work time variable.</summary>
		public double TmpWorkTime
		{
			get{return tmpWorkTime;}
			set{tmpWorkTime = value;}
		}

		/// <summary>The SQL statement of the SQL command in this event</summary>
		public string Sql
		{
			get{return sql;}
			set{sql = value;}
		}

		/// <summary>Not supported - provided to preserve protocol compatibility.</summary>
		public bool HasSql
		{
			get{return hasSql;}
			set{hasSql = value;}
		}

		/// <summary>The name of the database used by this SQL command</summary>
		public string Database
		{
			get{return database;}
			set{database = value;}
		}

		/// <summary>The connection string of this SQL command</summary>
		public string ConnString
		{
			get{return connString;}
			set {connString = value;}
		}

		/// <summary>The queue number of this event.</summary>
		public int Queue
		{
			get{return queue;}
			set{queue = value;}
		}

		/// <summary>The transport unique id of this event.</summary>
		public int Uid
		{
			get{return uid;}
			set{uid = value;}
		}

		/// <summary>Event number.</summary>
		public int Num
		{
			get{return num;}
			set{num = value;}
		}
		/// <summary>The appdomainid of this Event.</summary>
		public string Coloring {
			get{return coloring;}
			set{coloring = value;}
		}
		/// <summary>
		/// The connecting destination of this event. Set to null if it is not an outbound event.
		/// </summary>
		public string Destination {
			get{return destination;}
			set{destination = value;}
		}
		string destination;

		/// <summary>A default constructor.</summary>
		public Event(){}

		/// <summary>Gets an instance of Event.</summary>
		/// <param name="queue">The current queue number. Used by tracker for connections/threads management.</param>
		/// <param name="eventType">The type of the event - BEGIN or END.</param>
		/// <param name="timestamp">BEGIN event's timestamp.</param>
		/// <param name="duration">Time between BEGIN and END events.</param>
		/// <param name="threadId">The ID of the executing thread.</param>
		/// <param name="className">The name of the tracked class.</param>
		/// <param name="methodName">The name of the tracked method.</param>
		/// <param name="wsUrl">The name of the tracked WS url.</param>
		/// <param name="httpUri">The name of the tracked Http uri.</param>
		/// <param name="httpMethod">The name of the tracked Http method.</param>
		/// <param name="cpuTime">Total cpu time used by method.</param>
		/// <param name="sql">The name of the tracked SQL statement.</param>
		/// <param name="database">The name of the database.</param>
		/// <param name="connString">The connection string representing this SQL command.</param>
		/// <param name="eventNum">Event's numerical ID. Can be 0.</param>
		/// <param name="coloring">The AppDomain ID of the SQL command.</param>
		public Event(int queue, Utils.EventTypes eventType, long timestamp, long duration,
			Utils.MethodTypes invocationType, int threadId, string className, string methodName,
			string wsUrl, string httpUri, string httpMethod, double cpuTime, string sql,
			string database, string connString, int eventNum, string coloring, bool hasSQL, string destination)
		{
			Initialize(queue, eventType, timestamp, duration, invocationType, threadId, className,
				methodName, wsUrl, httpUri, httpMethod, cpuTime, sql, database, connString, eventNum, coloring);
			this.hasSql=hasSQL;
			this.destination = destination;
		}


		/// <summary>Gets an instance of Event.</summary>
		/// <param name="queue">The current queue number. Used by tracker for connections/threads management.</param>
		/// <param name="eventType">The type of the event - BEGIN or END.</param>
		/// <param name="timestamp">BEGIN event's timestamp.</param>
		/// <param name="duration">Time between BEGIN and END events.</param>
		/// <param name="threadId">The ID of the executing thread.</param>
		/// <param name="className">The name of the tracked class.</param>
		/// <param name="methodName">The name of the tracked method.</param>
		/// <param name="wsUrl">The name of the tracked WS url.</param>
		/// <param name="httpUri">The name of the tracked Http uri.</param>
		/// <param name="httpMethod">The name of the tracked Http method.</param>
		/// <param name="cpuTime">Total cpu time used by method.</param>
		/// <param name="sql">The name of the tracked SQL statement.</param>
		/// <param name="database">The name of the database.</param>
		/// <param name="connString">The connection string representing this SQL command.</param>
		/// <param name="eventNum">Event's numerical ID. Can be 0.</param>
		/// <param name="coloring">The AppDomain ID of the SQL command.</param>
		/// <param name="hasSQL">Whether the event carries an SQL statement.</param>
		public Event(int queue, Utils.EventTypes eventType, long timestamp, long duration,
			Utils.MethodTypes invocationType, int threadId, string className, string methodName,
			string wsUrl, string httpUri, string httpMethod, double cpuTime, string sql,
			string database, string connString, int eventNum, string coloring, bool hasSQL)
		{
			Initialize(queue, eventType, timestamp, duration, invocationType, threadId, className,
				methodName, wsUrl, httpUri, httpMethod, cpuTime, sql, database, connString, eventNum, coloring);
			this.hasSql=hasSQL;
		}

		/// <summary>Gets an instance of Event.</summary>
		public Event(int queue, Utils.EventTypes eventType, long timestamp, long duration,
			Utils.MethodTypes invocationType, int threadId, string className, string methodName,
			string wsUrl, string httpUri, string httpMethod, double cpuTime,string sql,
			string database, string connString, int eventNum, string coloring)
		{
			Initialize(queue, eventType, timestamp,	duration, invocationType, threadId, className,
				methodName,	wsUrl, httpUri, httpMethod,cpuTime, sql, database, connString, eventNum, coloring);
		}

		/// <summary>Initializes the instance.</summary>
		public void Initialize(int queue, Utils.EventTypes eventType, long timestamp, long duration,
			Utils.MethodTypes invocationType, int threadId, string className, string methodName,
			string wsUrl, string httpUri, string httpMethod, double cpuTime, string sql,
			string database, string connString, int eventNum, string coloring)
		{
			this.queue=queue;
			this.eventType=eventType;
			this.timestamp = timestamp;
			this.duration=duration;
			this.invocationType=invocationType;
			this.threadId=threadId;
			this.className=className;
			this.methodName=methodName;
			this.wsUrl = wsUrl;
			this.httpUri= httpUri;
			this.httpMethod=httpMethod;
			this.sql = sql;
			this.database=database;
			this.connString = connString;
			this.cpuTime = cpuTime;

			// uid packs thread and queue into one number. For example, threadId 7 and queue 3 give
			// 73. Values stay distinct per thread only while queue stays between 0 and 9.
			this.uid= this.threadId*NUM_OF_STRINGS + this.queue;
			this.num = eventNum;
			this.coloring = coloring;
			this.tmpWorkTime = 0;
			// Destination is reset to BLANK_STRING, so the constructor that takes a destination
			// must assign it after this call, not before.
			this.destination = Event.BLANK_STRING;
		}

		public override string ToString()
		{
			try
			{
				StringBuilder sb=new StringBuilder();
				// HttpUri is appended separately from its label, so a null value prints as empty
				// text.
				return sb.Append("id:" + num)
					.Append(" timestamp:" + timestamp)
					.Append(" duration:" + duration)
					.Append(" invocationType:"+ invocationType)
					.Append(" UID:"+ uid)
					.Append(" ClassName:" + ClassName)
					.Append(" eventType:"+ eventType)
					.Append(" MethodName:"+ MethodName)
					.Append(" WsUrl:"+ WsUrl)
					.Append(" HttpUri:")
					.Append(HttpUri)
					.Append(" HttpMethod:" + HttpMethod)
					.Append(" Sql:" + Sql)
					.Append(" Database:" + Database)
					.Append(" ConnString:"+ ConnString)
					.Append(" cpuTime:" + cpuTime)
					.Append(" coloring:" + coloring)
					.Append(" tmpWorkTime:" + tmpWorkTime)
					.Append(" destination:" + destination).ToString();
			}
			catch(Exception e)
			{
				// Any failure while formatting is reported as text, so logging an event never
				// throws.
				return "failed printing the event, ex=" + e.Message;
			}
		}

		/// <summary>Compares class name and method name</summary>
		private bool ClassMethodMatches(string className, string methodName)
		{
			// Uses string equality, so two null names match each other.
			return this.className == className && this.methodName == methodName;
		}

		public static Event FromEvent(Event e)
		{
			Event ret = new Event();
			ret.eventType = e.EventType;
			ret.timestamp = e.Timestamp;
			ret.duration = e.duration;
			ret.invocationType = e.InvocationType;
			ret.threadId=e.ThreadId;
			ret.className = e.ClassName;
			ret.methodName= e.MethodName;
			ret.wsUrl=e.wsUrl;
			ret.httpUri = e.HttpUri;
			ret.httpMethod=e.HttpMethod;
			ret.sql = e.Sql;
			ret.database=e.Database;
			ret.connString = e.connString;
			ret.cpuTime = e.CpuTime;
			ret.uid= e.uid;
			ret.queue=e.queue;
			ret.num = e.num;
			ret.coloring= e.coloring;
			ret.tmpWorkTime = e.tmpWorkTime;
			ret.destination=e.destination;
			// Destination is not replaced with BLANK_STRING here, unlike Copy, so a null
			// destination is copied as null.
			ret.destination=e.destination;
			return ret;
		}

		/// <summary>
		/// Overwrites every field that FromEvent copies, but not isSent, hasSql or eventTicks.
		/// </summary>
		public void Copy(Event e)
		{
			this.eventType=e.EventType;
			this.timestamp = e.Timestamp;
			this.duration=e.duration;
			this.invocationType=e.InvocationType;
			this.threadId=e.ThreadId;
			this.className = e.ClassName;
			this.methodName= e.MethodName;
			this.wsUrl=e.wsUrl;
			this.httpUri = e.HttpUri;
			this.httpMethod=e.HttpMethod;
			this.sql = e.Sql;
			this.database=e.Database;
			this.connString = e.connString;
			this.cpuTime = e.CpuTime;
			this.uid= e.uid;
			this.queue=e.queue;
			this.num = e.num;
			this.coloring= e.coloring;
			this.tmpWorkTime = e.tmpWorkTime;
			this.destination=e.destination;
			// A null destination becomes BLANK_STRING, the same value Initialize uses when there
			// is no destination.
			if(this.destination == null){destination = Event.BLANK_STRING;}
		}

		public byte[] ToByteArray()
		{
			// Every string field except destination must be non-null here, because
			// Encoding.GetBytes throws ArgumentNullException on a null string. Only destination is
			// replaced with BLANK_STRING first.
			byte[] cName= System.Text.Encoding.UTF8.GetBytes(this.className);
			byte[] mName= System.Text.Encoding.UTF8.GetBytes(this.methodName);
			byte[] s= System.Text.Encoding.UTF8.GetBytes(this.sql);
			byte[] d= System.Text.Encoding.UTF8.GetBytes(this.database);
			byte[] hM= System.Text.Encoding.UTF8.GetBytes(this.httpMethod);
			byte[] hU= System.Text.Encoding.UTF8.GetBytes(this.httpUri);
			byte[] wU= System.Text.Encoding.UTF8.GetBytes(this.wsUrl);
			byte[] cS= System.Text.Encoding.UTF8.GetBytes(this.connString);
			byte[] cl= System.Text.Encoding.UTF8.GetBytes(this.coloring);
			if(destination == null){destination = Event.BLANK_STRING;}
			byte[] dest = System.Text.Encoding.UTF8.GetBytes(this.destination);

			//lengths of all the strings
			int clasz = cName.Length;
			int meth = mName.Length;
			int stmt = s.Length;
			int db = d.Length;
			int httpm = hM.Length;
			int httpu = hU.Length;
			int wurl = wU.Length;
			int cstr = cS.Length;
			int col = cl.Length;
			int destln = dest.Length;

			// The 40 bytes of FIELDS_SIZE are the seven numeric fields written below
			// (4+8+8+4+8+4+4), and STRINGS_LENGTH_SIZE is one 4-byte length prefix for each of the
			// ten strings. For example, with all ten strings one byte long, total is 40 + 10 + 40
			// = 90 and the returned array is 94 bytes.
			int total = FIELDS_SIZE + clasz + meth + stmt + db + httpm + httpu + wurl + cstr + col + destln + STRINGS_LENGTH_SIZE;

			byte[] ret = new byte[INT_SIZE + total];
			int offset=0;

			//write the total size
			Array.Copy(BitConverter.GetBytes(total + INT_SIZE), 0, ret, offset, INT_SIZE);
			offset+=INT_SIZE;

			//write the numeric fields
			byte[] b=BitConverter.GetBytes((int)this.eventType);
			Array.Copy(b, 0, ret, offset, b.Length);
			offset+=b.Length;

			b=BitConverter.GetBytes(timestamp);
			Array.Copy(b, 0, ret, offset, b.Length);
			offset+=b.Length;

			b=BitConverter.GetBytes(duration);
			Array.Copy(b, 0, ret, offset, b.Length);
			offset+=b.Length;

			b=BitConverter.GetBytes((int)this.invocationType);
			Array.Copy(b, 0, ret, offset, b.Length);
			offset+=b.Length;

			b=BitConverter.GetBytes(this.cpuTime);
			Array.Copy(b, 0, ret, offset, b.Length);
			offset+=b.Length;

			b=BitConverter.GetBytes(this.uid);
			Array.Copy(b, 0, ret, offset, b.Length);
			offset+=b.Length;

			b=BitConverter.GetBytes(this.num);
			Array.Copy(b, 0, ret, offset, b.Length);
			offset+=b.Length;

			//write the strings
			Array.Copy(BitConverter.GetBytes(clasz), 0, ret, offset, INT_SIZE);
			offset+=INT_SIZE;
			Array.Copy(cName, 0, ret, offset, clasz);
			offset+=clasz;

			Array.Copy(BitConverter.GetBytes(meth), 0, ret, offset, INT_SIZE);
			offset+=INT_SIZE;
			Array.Copy(mName, 0, ret, offset, meth);
			offset+=meth;

			Array.Copy(BitConverter.GetBytes(stmt), 0, ret, offset, INT_SIZE);
			offset+=INT_SIZE;
			Array.Copy(s, 0, ret, offset, stmt);
			offset+=stmt;

			Array.Copy(BitConverter.GetBytes(db), 0, ret, offset, INT_SIZE);
			offset+=INT_SIZE;
			Array.Copy(d, 0, ret, offset, db);
			offset+=db;

			// HttpUri is written before HttpMethod, which is the reverse of the declaration order.
			// ByteArrayToEvent reads them in this same order, so both places must change together.
			Array.Copy(BitConverter.GetBytes(httpu), 0, ret, offset, INT_SIZE);
			offset+=INT_SIZE;
			Array.Copy(hU, 0, ret, offset, httpu);
			offset+=httpu;

			Array.Copy(BitConverter.GetBytes(httpm), 0, ret, offset, INT_SIZE);
			offset+=INT_SIZE;
			Array.Copy(hM, 0, ret, offset, httpm);
			offset+=httpm;

			Array.Copy(BitConverter.GetBytes(wurl), 0, ret, offset, INT_SIZE);
			offset+=INT_SIZE;
			Array.Copy(wU, 0, ret, offset, wurl);
			offset+=wurl;

			Array.Copy(BitConverter.GetBytes(cstr), 0, ret, offset, INT_SIZE);
			offset+=INT_SIZE;
			Array.Copy(cS, 0, ret, offset, cstr);
			offset+=cstr;

			Array.Copy(BitConverter.GetBytes(col), 0, ret, offset, INT_SIZE);
			offset+=INT_SIZE;
			Array.Copy(cl, 0, ret, offset, col);
			offset+=col;

			Array.Copy(BitConverter.GetBytes(destln), 0, ret, offset, INT_SIZE);
			offset+=INT_SIZE;
			Array.Copy(dest, 0, ret, offset, destln);
			offset+=destln;

			return ret;
		}


		/// <summary>Decodes a byte array and returns an Event instance out of it.</summary>
		public static Event ByteArrayToEvent(byte[] bytes)
		{
			Event ret=new Event();
			int num = 0; //the length of the Class/Method/db/httpm/httpu/wsUrl etc
			try
			{
				// Starts past the 4-byte total length that ToByteArray writes first.
				int offset=INT_SIZE;
				//read the ints

				ret.EventType=(Utils.EventTypes)BitConverter.ToInt32(bytes, offset);
				offset+=INT_SIZE;
				ret.Timestamp= BitConverter.ToInt64(bytes, offset);
				offset+=LONG_SIZE;
				ret.Duration=BitConverter.ToInt64(bytes, offset);
				offset+=LONG_SIZE;
				ret.InvocationType=(Utils.MethodTypes)BitConverter.ToInt32(bytes, offset);
				offset+=INT_SIZE;
				ret.CpuTime=BitConverter.ToDouble(bytes, offset);
				offset+=DOUBLE_SIZE;
				ret.Uid= BitConverter.ToInt32(bytes, offset);
				offset+=INT_SIZE;
				ret.Num = BitConverter.ToInt32(bytes, offset);
				offset+=INT_SIZE;

				//read the strings
				num = BitConverter.ToInt32(bytes, offset);
				offset+=INT_SIZE;
				ret.ClassName = System.Text.Encoding.UTF8.GetString(bytes, offset, num);
				offset+=num;

				num = BitConverter.ToInt32(bytes, offset);
				offset+=INT_SIZE;
				ret.MethodName = System.Text.Encoding.UTF8.GetString(bytes, offset, num);
				offset+=num;

				num = BitConverter.ToInt32(bytes, offset);
				offset+=INT_SIZE;
				ret.Sql = System.Text.Encoding.UTF8.GetString(bytes, offset, num);
				offset+=num;

				num = BitConverter.ToInt32(bytes, offset);
				offset+=INT_SIZE;
				ret.Database = System.Text.Encoding.UTF8.GetString(bytes, offset, num);
				offset+=num;

				num = BitConverter.ToInt32(bytes, offset);
				offset+=INT_SIZE;
				ret.HttpUri = System.Text.Encoding.UTF8.GetString(bytes, offset, num);
				offset+=num;

				num = BitConverter.ToInt32(bytes, offset);
				offset+=INT_SIZE;
				ret.HttpMethod = System.Text.Encoding.UTF8.GetString(bytes, offset, num);
				offset+=num;

				num = BitConverter.ToInt32(bytes, offset);
				offset+=INT_SIZE;
				// Assigns the backing fields directly for wsUrl, connString, coloring and
				// destination. This has the same effect as the properties, which only store the
				// value.
				ret.wsUrl = System.Text.Encoding.UTF8.GetString(bytes, offset, num);
				offset+=num;

				num = BitConverter.ToInt32(bytes, offset);
				offset+=INT_SIZE;
				ret.connString = System.Text.Encoding.UTF8.GetString(bytes, offset, num);
				offset+=num;

				num = BitConverter.ToInt32(bytes, offset);
				offset+=INT_SIZE;
				ret.coloring = System.Text.Encoding.UTF8.GetString(bytes, offset, num);
				offset+=num;

				num = BitConverter.ToInt32(bytes, offset);
				offset+=INT_SIZE;
				ret.destination = System.Text.Encoding.UTF8.GetString(bytes, offset, num);
				offset+=num;
			}
			catch(Exception e)
			{
				// The error is written to the console and not rethrown.
				Console.WriteLine(e.ToString());
			}
			return ret;
		}


	}

	/// <summary> Data buffer class. Bytes array that represents pack of events. Implements encoding and decoding protocol.</summary>
	public sealed class DataBuffer
	{
		internal const int INT_SIZE = 4;
		internal const int DOUBLE_SIZE = 8;
		internal const int LONG_SIZE = 8;

		private string bufferId="unknown";
		private int bufferOffset;
		private int eventsCount;
		private int afterHeaderOffset;
		/// <summary>
		/// Per instance, so each buffer owns its own array.
		/// </summary>
		private byte[] bufferBytes;
		private int bufferSize;

		public byte[] Buffer
		{
			get {return bufferBytes;}
		}

		public int BufferSize
		{
			get {return bufferSize;}
			set { this.bufferSize = value; }
		}

		// the same header as the other constructor, with the id "unknown" and 100000 bytes
		public DataBuffer() : this(100, "unknown")
		{
		}

		public DataBuffer(int klen, string clrId)
		{
			this.bufferId=clrId;

			// The capacity is klen * 1000 bytes. For example, klen 100 gives 100000 bytes, the
			// same size as the default constructor.
			bufferSize = klen * 1000;

			//create an events buffer...
			bufferBytes= new byte[bufferSize];

			byte[] bufferIdBytes = System.Text.Encoding.UTF8.GetBytes(clrId);
			//write the header => #2 is num of events - will be 0 until we flush or execute something on it...
			bufferOffset += INT_SIZE;
			bufferOffset += INT_SIZE;
			Array.Copy(BitConverter.GetBytes(bufferIdBytes.Length), 0, bufferBytes, bufferOffset, INT_SIZE);
			bufferOffset+=INT_SIZE;
			Array.Copy(bufferIdBytes, 0, bufferBytes, bufferOffset, bufferIdBytes.Length);
			bufferOffset+=bufferIdBytes.Length;

			// FlushBuffer resets to this offset, so the header, including the id, is written only
			// once and reused for every flush.
			afterHeaderOffset = bufferOffset;
		}

		public static byte[] EncodeEventsToBuffer(int fromEvent, Event[] events, string clrId, int klen, ref int lastEvent)
		{
			try
			{
				int offset=0;
				bool isFull = false;
				// The output is capped at klen * 1000 bytes. For example, klen 64 allows 64000
				// bytes, including the header.
				byte[] bytes = new byte[klen * 1000];

				// Header layout: total length (filled in at the end), event count, id length, id
				// bytes. DecodeBuffer and DecodeBufferId read the same layout.
				offset+=INT_SIZE;   //space for the buffer len
				int countOffset = offset, count = 0;
				offset+=INT_SIZE;
				byte[] bufferIdBytes = System.Text.Encoding.UTF8.GetBytes(clrId);
				Array.Copy(BitConverter.GetBytes(bufferIdBytes.Length), 0, bytes, offset, INT_SIZE);
				offset+=INT_SIZE;
				Array.Copy(bufferIdBytes, 0, bytes, offset, bufferIdBytes.Length);
				offset+=bufferIdBytes.Length;
				int i;
				byte[] eventBytes;
				for(i=fromEvent; i<events.Length && !isFull; i++)
				{
					// An event that fails to serialize is skipped without stopping the loop; the
					// header counts only the events written.
					try{// it could happen that we add some system array and we don't need to
						eventBytes=events[i].ToByteArray();

						// On the first event that does not fit, lastEvent records its index so the
						// caller can start the next buffer from there. Once every event fits,
						// lastEvent becomes -1.
						if(offset + eventBytes.Length > bytes.Length)
						{
							lastEvent = i;
							isFull = true;
						}
						else
						{
							Array.Copy(eventBytes, 0, bytes, offset, eventBytes.Length);
							offset+=eventBytes.Length;
							count++;
						}
					}
					catch(Exception ){}
				}
				// flush prepare
				Array.Copy(BitConverter.GetBytes(offset), 0, bytes, 0, INT_SIZE);
				Array.Copy(BitConverter.GetBytes(count), 0, bytes, countOffset, INT_SIZE);
				// The returned array is trimmed to the bytes actually used, not the full klen *
				// 1000.
				byte[] ready = new byte[offset];
				Array.Copy(bytes, 0, ready, 0, offset);
				if(!isFull)
					lastEvent = -1;
				return ready;
			}
			catch(Exception)
			{
				// Rethrows unchanged. The catch adds no handling.
				throw;
			}
		}

		public static Event[] DecodeBuffer(byte[] bytes)
		{
			try
			{
				// The id length sits after the total length and event count. It is checked so that
				// the offset below stays inside the array.
				int idLength = BitConverter.ToInt32(bytes, INT_SIZE*2);
				if(idLength < 0 || idLength > bytes.Length - INT_SIZE*3)
					throw new ArgumentOutOfRangeException("bytes");

				//the byte number which contains the first event. first 8 bytes are dedicate for buffer length and events num.
				int offset = idLength + INT_SIZE*3;

				//every event starts with its own length, so the remaining bytes bound the number of events
				int eventsNum = Math.Min(DecodeEventsNum(bytes), (bytes.Length - offset) / INT_SIZE);
				Event[] events = new Event[eventsNum];
				int i;
				for(i=0; i<events.Length; i++)
				{
					try{
						int eventLength = BitConverter.ToInt32(bytes, offset);
						// The length must at least cover its own prefix and must not run past the
						// array. Otherwise the loop could not advance, or Array.Copy would fail.
						if(eventLength < INT_SIZE || eventLength > bytes.Length - offset)
							throw new ArgumentOutOfRangeException("bytes");
						byte[] eventBytes = new byte[eventLength];
						Array.Copy(bytes, offset, eventBytes, 0, eventBytes.Length);

						events[i] = Event.ByteArrayToEvent(eventBytes);
						offset+=eventBytes.Length;
					}
					catch(Exception){events[i] = new Event();}
				}
				return events;
			}
			catch(Exception )
			{
				// Rethrows unchanged, so a bad id length reaches the caller as
				// ArgumentOutOfRangeException.
				throw;
			}
		}

		public static string DecodeBufferId(byte[] bytes)
		{
			// Reads the id written at offset 12, after the total length, event count and id
			// length.
			int len = BitConverter.ToInt32(bytes, 2 * INT_SIZE);
			return System.Text.Encoding.UTF8.GetString(bytes, 3 * INT_SIZE, len);
		}
		public static int DecodeEventsNum(byte[] bytes)
		{
			return BitConverter.ToInt32(bytes, INT_SIZE);
		}

		public void Add(byte[] eventBytes)
		{
			lock(bufferBytes.SyncRoot)
			{
				//copy the newly arrived event to the buffer
				Array.Copy(eventBytes, 0, bufferBytes, bufferOffset, eventBytes.Length);
				bufferOffset+=eventBytes.Length;
				eventsCount++;
			}
		}

		public int CurrentSize()
		{
			return bufferOffset;
		}

		public byte[] FlushBuffer()
		{
			byte[] ready;
			lock(bufferBytes.SyncRoot)
			{
				//write the count...
				Array.Copy(BitConverter.GetBytes(bufferOffset), 0, bufferBytes, 0, INT_SIZE);
				Array.Copy(BitConverter.GetBytes(eventsCount), 0, bufferBytes, INT_SIZE, INT_SIZE);
				ready = new byte[bufferOffset];
				Array.Copy(bufferBytes, 0, ready, 0, bufferOffset);

				//clear the buffer
				bufferOffset = this.afterHeaderOffset;
				eventsCount = 0;
			}
			return ready;
		}
	}

	/// <summary>Interface used by a client to communicate with a server.</summary>
	public interface ICollectorServer
	{
		/// <summary>Event transport method - transports a list of events from client to server ASYNCHRONOUSLY.</summary>
		/// <summary>No return bytes transported over the network, for better performance.</summary>
		/// <param name="clr_id">Connection ID - the instance name of the monitored application.</param>
		/// <param name="events">A bulk of events being transported from client to server.</param>
		[OneWay]/* this is very important */ void ASyncSendEvents(string clr_id, Event[] events);

		/// <summary>Event transport method - transports a list of event bytes from client to server ASYNCHRONOUSLY.</summary>
		/// <summary>No return bytes transported over the network, for better performance.</summary>
		/// <param name="clr_id">Connection ID - the instance name of the monitored application.</param>
		/// <param name="bytes">An array of bytes representing a list of events and other transport information.</param>
		[OneWay] void ASyncSendEventsBytes(string clr_id, byte[] bytes);

		/// <summary>Event transport method - transports a list of events from client to server SYNCHRONOUSLY.</summary>
		/// <summary>No return bytes transported over the network.</summary>
		/// <param name="clr_id">Connection ID - the instance name of the monitored application.</param>
		/// <param name="events">A bulk of events being transported from client to server.</param>
		void SyncSendEvents(string clr_id, Event[] events);

		/// <summary>Event transport method - transports a list of event bytes from client to server SYNCHRONOUSLY.</summary>
		/// <summary>No return bytes transported over the network.</summary>
		/// <param name="clr_id">Connection ID - the instance name of the monitored application.</param>
		/// <param name="bytes">An array of bytes representing a list of events and other transport information.</param>
		void SyncSendEventsBytes(string clr_id, byte[] bytes);

		/// <summary>Client registering method - registers a tracker client on the server.</summary>
		/// <param name="client">The tracker client to register.</param>
		/// <returns>Returns an indication whether or not the registration was successful.</returns>
		bool Register(TrackerClientBase client);

		/// <summary>Client unregistering method - unregisters an instance name from the server.</summary>
		/// <param name="clr_id">Connection ID - the instance name of the monitored application.</param>
		bool Unregister(string clr_id);
	}

	public interface ICollectorServerExtension
	{
		bool RegisterExt(ClientExtension client);

		bool UnregisterExt(string clientId);

		void Flush();

		void Flush(string instanceName);

		string[] ListClients();

		string[] ListClients(string instanceName);

		ArrayList ListInstances();

		void SetThreshold(int newThreshold);

		void SetSqlThreshold(int newSqlThreshold);

		void SetThreshold(int newThreshold, string instanceName);

		void SetSqlThreshold(int newSqlThreshold, string instanceName);

		long GetThreshold(string appDomainName);

		long GetSqlThreshold(string appDomainName);

		void SimulateTimeslice();

		void SimulateTimeslice(string instanceName);

		bool GetIsASync(string appDomainName);

		void SetAsync(bool isAsync);

		void SetAsync(bool isAsync, string instanceName);

		void Refresh();

		void Replay(string fileName);

		void EnableTrackerStubMode(bool enable);

		void EnableTrackerStubMode(bool enable,string instanceName);

		void EnableTrackerLogger(bool enable,string instanceName);

		void EnableTrackerLogger(bool enable);

		void DisableTracker(bool enable);

		void DisableTracker(bool enable, string instanceName);

		ArrayList ListThreadsConnectedToAppDomain(string appDomainID);
	}
}

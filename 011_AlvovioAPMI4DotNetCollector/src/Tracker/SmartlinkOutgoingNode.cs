/*
 * Represents an outgoing call from a tracked transaction and writes it as a row for the current
 * aggregation slice. createNode accepts any event with non-blank coloring; the constructor keeps
 * an event from Event.FromEvent, records the SQL statement and connection string when present, and
 * the web service URL. For SQL rows the destination is identified by a hash of a lowercased string
 * built from the database name, the server name cut from the connection string, a detected
 * database type and the connection string itself. Other rows carry the outgoing color and a RE or
 * WE marker instead.
 */
using System;
using System.Collections;
using System.Text;
using System.Net.Sockets;
using System.Web;

using Alvovio.APM.I4DotNet.Collector.Protocol;
using static Alvovio.APM.I4DotNet.Collector.Protocol.Utils;
using Alvovio.APM.I4DotNet.Collector.Utils;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;

namespace Alvovio.APM.I4DotNet.Collector.Tracker
{
	/// <summary> This class represents the outgoing call node in the call tree.
	/// printDetailedMode() prints the outgoing call node in the format required by the I3,
	/// together with the metrics associated with the node.
	/// The information printed <BR>
	/// will be instrumental in drawing the dashed lines in the application flow architecture jlet.
	/// </summary>
	internal class SmartlinkOutgoingNode : SmartlinkNode , ICloneable
	{
		public static readonly string DEF_DB_TYPE="DB";
		public static readonly string DEF_DB_NAME="DB";
		public static readonly string DEF_DBSERVER_NAME="DB";
		public static readonly char HASH_DELIM = '|';
		
		/// <summary>
		/// Searched as substrings, in this order, of the lowercased text; the first match wins, so
		/// "sql server" is tested before "sqlserver".
		/// </summary>
		public static readonly string[] SUPPORTED_DB={
														 "oracle",
														 "db2",
														 "sql server",
														 "sqlserver", 
														 "sybase"
													 };


		Event outEvent;
		
		private SmartlinkOutgoingNode(Event e):base(e)
		{
			// This event is what the SQL destination string is later built from when the row is
			// written.
			outEvent = Event.FromEvent(e);

			if(e.Sql != "")
				AddStatement(e.Sql,e.ConnString);

			WsUrl = e.WsUrl;
		}
	
		public static SmartlinkOutgoingNode createNode(Event e)
		{
			if(e.Coloring.Trim() != "")
				return new SmartlinkOutgoingNode(e);
			else
				return null;
		}
	
		private string GetSQLDestinationHash()
		{
			string dbServerName = GetSQLDestinationHashString();
			Tracker.WriteToLog("GetSQLDestinationHash sqlDestinationHashString built"
				, 0 , Level.CONFIG);
			// The lowercased destination string is hashed by consistentHash and the resulting long
			// is Base64-encoded to form the destination part of the SQL row.
			string hash = Base64.encodeLong(consistentHash.GetHashValue(dbServerName));
			Tracker.WriteToLog("GetSQLDestinationHash hash:" + hash,0 , Level.CONFIG);
			return hash.ToString();
		}
		
		private string GetSQLDestinationHashString()
		{
			string dbContributorDest= GetSQLContributorDestination();
			// The contributor text ("name on host") starts the string; each further field is
			// preceded by HASH_DELIM.
			StringBuilder sb = new StringBuilder(dbContributorDest);
			
			string dbType = new string(DEF_DB_TYPE.ToCharArray());
			string dbServerName = null;
			string dbName = new string(DEF_DB_NAME.ToCharArray());
			string dbUser = null;
			string dbInstance = null;
			string dbPort = null;
			
			if((this.outEvent != null)
				&& (this.outEvent.Database != null)
				&& (this.outEvent.ConnString != null))
			{
				// GetDbTypeFromConnectionString returns DEF_DB_TYPE, so the type is found by
				// scanning the connection string; when no supported name appears, null comes back
				// and is replaced by the default below.
				dbType = ValidateSupportedDBType(GetDbTypeFromConnectionString(outEvent.ConnString)
					, outEvent.ConnString);
				
				if(dbType == null)
				{
					Tracker.WriteToLog("DB type replaced by default:" + DEF_DB_TYPE 
						+ " for unsupported DB:" + outEvent.Database, 0 , Level.WARNING);
					dbType = new string(DEF_DB_TYPE.ToCharArray());
				}
			
				sb.Append(HASH_DELIM).Append(dbType);
			
				dbServerName = GetDbServerNameFromConnectionString(this.outEvent.ConnString);
			
				// The server name is null when no "server=...;" pair is found; StringBuilder
				// appends nothing for null, leaving two delimiters side by side.
				sb.Append(HASH_DELIM).Append(dbServerName);
				
				dbName = this.outEvent.Database;
				if(dbName == null)
				{
					dbName = new string(DEF_DB_NAME.ToCharArray());
				}
				sb.Append(HASH_DELIM);
				sb.Append(dbName);
			
				// The whole connection string goes into this field.
				dbUser = outEvent.ConnString;
				sb.Append(HASH_DELIM);
				sb.Append(dbUser);
				
				sb.Append(HASH_DELIM);
				// dbInstance and dbPort stay null, so the last two fields are empty and the string
				// ends with two delimiters.
				sb.Append(dbInstance);
				
				sb.Append(HASH_DELIM);
				sb.Append(dbPort);
				
				Tracker.WriteToLog("Built SQLDestinationHashString",0 , Level.CONFIG);
			}
			else
			{
				// Without an event, database or connection string, only the contributor text is
				// hashed.
				Tracker.WriteToLog("SQLDatabase was not found for:" + ((this.outEvent != null) ? "Event:" + this.outEvent.ToString():"SmartLinkOutgoingNode:"+this.ToString())
					, 0 , Level.WARNING);
			}
			return sb.ToString().ToLower();
		}

		private string GetSQLContributorDestination()
		{
			string dbServerName = DEF_DBSERVER_NAME;
			if(this.outEvent != null)
			{
				StringBuilder buff = new StringBuilder(32);
				string dbName = this.outEvent.Database;
				string dbHost = GetDbServerNameFromConnectionString(this.outEvent.ConnString);
				// A missing or blank database name falls back to DEF_DB_NAME, and the host is
				// added only when non-blank, e.g. "orders on db01" or just "orders".
				if(dbName == null || dbName.Trim().Length == 0)
				{
					dbName = new string(DEF_DB_NAME.ToCharArray());
				}
				buff.Append(dbName);
				if(dbHost != null && dbHost.Trim().Length > 0)
				{
					buff.Append(" on ").Append(dbHost);
				}
				dbServerName = buff.ToString();
			}
			else
			{
				Tracker.WriteToLog("Event was null. Destination was defined as:" + dbServerName
					, 0, Level.WARNING);
			}
			return dbServerName;
		}

		private string GetDbServerNameFromConnectionString(string connString)
		{
			string result = null;
			string connLCase = (connString != null) ? connString.ToLower() : null;
			string searchToken = "server=";

			try
			{
				if(connString != null)
				{
					// The token is found in the lowercase copy but cut from the original, so the
					// server name keeps its casing; e.g. "Server=db01;Database=x" finds the token
					// at 0 and ';' at 11, giving start 7, length 4 and "db01".
					int foundAtPos = connLCase.IndexOf(searchToken);
					if(foundAtPos > -1)
					{
						int nextDelimPos = connLCase.IndexOf(';',(foundAtPos+1));
						// A server value with no ';' after it yields null.
						if(nextDelimPos > -1)
						{
							int startPos = foundAtPos + searchToken.Length;
							int endPos = nextDelimPos;
							int len = endPos - startPos;
							result = connString.Substring(startPos, len);
							Tracker.WriteToLog("dbServerName:" + result, 0, Level.INFO);
						}
					}
				}
			}
			catch(Exception e)
			{
				Tracker.WriteToLog("Failed to determine the DB server name from connString."
					+ " Because of:" + e.ToString()
					, 0, Level.WARNING);
			}
		
			return result;
		}

		private string GetDbTypeFromConnectionString(string connString)
		{
			return DEF_DB_TYPE;
		}

		private static string ValidateSupportedDBType(string dbType, string connString)
		{
			string result = null;
			if(dbType != null)
			{
				string combo = dbType.ToLower(); //dbType may be DB, but may have real DB type in connection string.
				// Only the default placeholder makes the connection string the text to scan; any
				// other type name is scanned itself.
				if(DEF_DB_TYPE.Equals(dbType) )
				{
						combo = connString.ToLower();
				}
			
				for(int i=0, len=SUPPORTED_DB.Length; i < len; i++)
				{
					if(combo.IndexOf(SUPPORTED_DB[i]) > -1)
					{
						result = SUPPORTED_DB[i];
						break;
					}
				}
			}
			
			Tracker.WriteToLog("Defined DB type:" + result + " for the given type:"+dbType
				, 0 , Level.INFO);

			return result;
		}
	
		internal override void printDetailedMode(System.Text.StringBuilder retVal, bool debugMode, long startAggTime)
		{
			double startTimeDiff = (startTime - startAggTime) / 1000.0;
			
			if((startTimeDiff > Tracker.SmartlinkInterval ) &&
				endTime == -1)
			{
				if(!Tracker.disableLogger)
				{
					Tracker.WriteToLog("Active node will not be added to DSA as belongs to next slice. "
						+ "incomingColor=" + this.coloringFlag + ", CurrentAdditionColor=" + this.currColorAddition
						+ ", startTime=" + startTime + ", startAggTime=" + startAggTime
						, 0, Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.FINE);
				}
				return;
			}

			if (type.Equals(MethodTypes.SQL))
			{
				// SQL rows are written for active statements, or for finished ones whose duration
				// reaches Tracker.SqlThreshold and that ended at or after the slice start.
				if ((duration == 0 && endTime == -1) || //duration is 0 and endtime is -1 for active nodes
					(duration >= Tracker.SqlThreshold && (endTime - startAggTime) >= 0))
				{
					// Start Start-interval marker
					retVal.Append(INVOKED_TECH_SEPERATOR);

					// Entry timestamp (based on offset from the start time)
					//
					retVal.Append(startTimeDiff).Append(SEPERATOR);
					
					//Time interval (offset-relative)
					//
					if (endTime == -1)
						retVal.Append(Tracker.SmartlinkInterval).Append(SEPERATOR);
					else
						retVal.Append((endTime - startAggTime) / 1000.0).Append(SEPERATOR);

					retVal.Append(MINUS_SEPARATOR).Append(Tracker.InstanceID).Append(COLON_SEPARATOR);
					//Outgoing Hash Bucket
					//
					string hashCode = Base64.encodeLong(StatementHashCode);
					// The statement hash is Base64-encoded and marked with '~' ahead of the
					// destination hash.
					retVal.Append('~').Append(hashCode).Append(COLON_SEPARATOR);

					//Outgoing contributor+destination
					//
					retVal.Append(GetSQLDestinationHash());
					retVal.Append(SEPERATOR).Append(MethodTypeName(MethodTypes.SQL)).Append(SEPERATOR).Append(SEPERATOR);

					//Write the SQL statement as well to the debug file, only if we
					//are in debug mode
					if (debugMode)
					{
						retVal.Append(DEBUG_SEPERATOR);
						// Line breaks become tabs so a multi-line statement stays on one row of
						// debug output.
						retVal.Append(Statement.Replace('\n', '\t').Replace('\r', '\t'));
						if (!"".Equals(SqlConnectionString))
						{
							retVal.Append(DEBUG_SEPERATOR);
							retVal.Append(SqlConnectionString.Replace('\n', '\t'));
						}
					}
				}
			}
			else
			{
				// Non-SQL rows have no threshold: any active call, or any finished call that ended
				// at or after the slice start, is written.
				if ((duration == 0 && endTime == -1) || //duration is 0 and endtime is -1 for active nodes 
					(duration >= 0 && (endTime - startAggTime) >= 0))
				{
					// Start Start-interval marker
					retVal.Append(INVOKED_TECH_SEPERATOR);

					// Entry timestamp (based on offset from the start time)
					//
					retVal.Append(startTimeDiff).Append(SEPERATOR);
					
					//Time interval (offset-relative)
					//
					if (endTime == -1)
						retVal.Append(Tracker.SmartlinkInterval).Append(SEPERATOR);
					else
						retVal.Append((endTime - startAggTime) / 1000.0).Append(SEPERATOR);

					retVal.Append(MINUS_SEPARATOR).Append(Tracker.InstanceID).Append(COLON_SEPARATOR);
					//Outgoing Hash Bucket
					//
					retVal.Append(currColorAddition).Append(SEPERATOR);

					//Outgoing contributor+destination + type of the outgoing node RE/WE
					if (type.Equals(MethodTypes.WebService))
					{
						// WE marks a web service call; every other non-SQL type is written as RE.
						retVal.Append("WE").Append(SEPERATOR).Append(SEPERATOR);
					}
					else
					{
						retVal.Append("RE").Append(SEPERATOR).Append(SEPERATOR);
					}

					//Write the method signature as well to the debug file, only if we
					//are in debug mode
					if (debugMode)
						retVal.Append(DEBUG_SEPERATOR).Append(classMethod);

					System.Collections.IEnumerator it = children.Values.GetEnumerator();
					while (it.MoveNext()==true)
					{
						SmartlinkNode node = (SmartlinkNode) it.Current;
						// Children are written without debug text whatever debugMode is.
						node.AppendSmartlinkString(retVal, false, startAggTime);
					}
				}
			}
		}
	}
}

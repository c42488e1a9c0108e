using System;
using Alvovio.APM.I4DotNet;
using Alvovio.APM.I4DotNet.Collector.Protocol;
using static Alvovio.APM.I4DotNet.Collector.Protocol.Utils;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
	/// <summary>
	/// Per-statement totals for one SQL text: summed duration, largest single duration, invocation
	/// count, database and a masked connection string.
	/// </summary>
	internal class SQLContributor
	{
		/// <summary>
		/// Gets or sets the SQL statement text.
		/// </summary>
		public System.String Statement
		{
			get
			{
				return sqlStatement.Statement;
			}
			
			set
			{
				sqlStatement.Statement = value;
			}
			
		}
		/// <summary>
		/// returns the sql statment object which contains the pw indep hash and
		/// the removed the constant SQL statment
		/// </summary>
		public SQLStatement StatementObj
		{
			get
			{
				return this.sqlStatement;
			}
			
			set
			{
				this.sqlStatement = value;
			}
		}
		/// <summary>
		/// Returns the password independent hash of this sql statement
		/// </summary>
		/// <returns>PwIndependentHash</returns>
		/// <summary>
		/// Sets the password independent hash
		/// </summary>
		/// <param name="PwIndependentHashcode">PwIndependentHash</param>
		public System.Int64 PwHashCode
		{
			get
			{
				return sqlStatement.PwHashCode;
			}
			
			set
			{
				sqlStatement.PwHashCode = value;
			}
			
		}
		/// <summary>
		/// Returns the connection string
		/// </summary>
		/// <returns>connectionString
		/// </returns>
		/// <summary>
		/// Sets the connection string
		/// </summary>
		/// <param name="connectionString">The original connection string.
		/// </param>
		public System.String ConnectionString
		{
			get
			{
				return connectionString;
			}
			
			set
			{
				connectionString = value;
			}
			
		}
		/// <summary>
		/// Returns the duration of the base SQL event
		/// </summary>
		/// <returns>duration
		/// </returns>
		/// <summary>
		/// Sets the duration of the base SQL event
		/// </summary>
		/// <param name="duration">The base SQL duration.
		/// </param>
		public double Duration
		{
			get
			{
				return duration;
			}
			
			set
			{
				this.duration = value;
			}
			
		}
		/// <summary>
		/// Returns the maximum duration of an SQL instance
		/// which was contributed with this contributor.
		/// </summary>
		/// <returns>maxDuration
		/// </returns>
		/// <summary>
		/// Sets the maximum duration of an SQL instance
		/// contributed with this contributor.
		/// </summary>
		/// <param name="maxDuration">maxDuration
		/// </param>
		public double MaxDuration
		{
			get
			{
				return maxDuration;
			}
			
			set
			{
				this.maxDuration = value;
			}
			
		}
		/// <summary>
		/// Returns the hash code of the statement.
		/// </summary>
		/// <returns>hashCode
		/// </returns>
		/// <summary>
		/// Sets the hash code of the statement.
		/// </summary>
		/// <param name="hashCode">The hash code to set.
		/// </param>
		public long HashCode
		{
			get
			{
				return hashCode;
			}
			
			set
			{
				this.hashCode = value;
			}
			
		}
		/// <summary>
		/// Returns the dbName
		/// </summary>
		/// <returns>dbName
		/// </returns>
		/// <summary>
		/// Sets the dbName
		/// </summary>
		/// <param name="dbName">The dbName to set.
		/// </param>
		public System.String Db
		{
			get
			{
				return db;
			}
			
			set
			{
				db = value;
			}
			
		}
		/// <summary>
		/// Returns the invocations
		/// </summary>
		/// <returns>invocations
		/// </returns>
		/// <summary>
		/// Sets the invocations
		/// </summary>
		/// <param name="invocations">The invocations to set.
		/// </param>
		public System.Int64 Invocations
		{
			get
			{
				return invocations;
			}
			
			set
			{
				this.invocations = value;
			}
			
		}
		private SQLStatement sqlStatement;
		private System.String connectionString;
		private double duration;
		private double maxDuration;
		private long hashCode;
		private System.String db;
		private System.Int64 invocations;
		private const int MAX_SQL_LENGTH = 32768;
		
		private const int MAX_SQL_HASH_LENGTH = 204800;
		
		/// <summary> 
		/// Initializes a new instance ofthe contributor.
		/// </summary>
		/// <param name="statement">The SQL statement of this instance.
		/// </param>
		/// <param name="origStatement">The Original SQL statement of this instance.
		/// </param>
		/// <param name="duration">The duration of this instance.
		/// </param>
		/// <param name="db">The dbName of this instance.
		/// </param>
		/// <param name="connString">The connection string of this instance.
		/// </param>
		internal SQLContributor(SQLStatement statement, System.String origStatement, double duration, System.String db, System.String connString)
		{
			Initialize(statement, origStatement, duration, db, connString, 1);
		}
		
		/// <summary> 
		/// Initializes a new instance ofthe contributor.
		/// </summary>
		/// <param name="statement">The SQL statement of this instance.
		/// </param>
		/// <param name="origStatement">The Original SQL statement of this instance.
		/// </param>
		/// <param name="duration">The duration of this instance.
		/// </param>
		/// <param name="db">The dbName of this instance.
		/// </param>
		/// <param name="connString">The connection string of this instance.
		/// </param>
		/// <param name="invocations">The number of contributors this contribotors contains.
		/// </param>
		internal void  Initialize(SQLStatement statement, System.String origStatement, double duration, System.String db, System.String connString, int invocations)
		{
			try
			{
				// The password is masked before any other cleanup, so the stored connection string
				// never holds the raw password value.
				connectionString = removePasswordFromConnectionString(connString);
				connectionString = removeCharsFromString(connectionString);
				this.db = removeCharsFromString(db);
				// Reading PwHashCode first means a null statement throws before sqlStatement is
				// assigned.
				hashCode = statement.PwHashCode;
				sqlStatement = statement;
				
				this.duration = duration;
				// A new contributor has seen one duration, so the maximum starts equal to it;
				// addDuration only ever raises it.
				maxDuration = duration;
				// This overwrites the value set a few lines above, so the stored db name keeps any
				// NUL characters and is only lower-cased; a null db throws here and the catch logs
				// it, leaving later fields unset.
				this.db = db.ToLower();
				this.invocations = invocations;
			}
			catch (System.Exception e)
			{
				Config.WriteToLog("Got exception in sql:" + e.StackTrace, Level.CONFIG);
				Config.WriteToLog("Statement is: " + statement, Level.CONFIG);
			}
		}
		
		/// <summary> 
		/// Returns the database name of this instance.
		/// </summary>
		/// <returns>The database name.
		/// </returns>
		internal System.String getDBName()
		{
			return db;
		}
		
		/// <summary> 
		/// Returns the duration of this instance.  The sum of all
		/// base duration contributions of this contributors.
		/// </summary>
		/// <returns>The duration;
		/// </returns>
		internal double getDuration()
		{
			return duration;
		}
		
		/// <summary> 
		/// Returns the maximum SQL instance contriuted to this contributor.
		/// </summary>
		/// <returns>Returns the maxDuration.
		/// </returns>
		internal double getMaxDuration()
		{
			return maxDuration;
		}
		
		/// <summary> 
		/// The Hash code of the SQL statement.
		/// </summary>
		/// <returns>The hash code
		/// </returns>
		internal long getHashCode()
		{
			return hashCode;
		}
		
		internal long getInvocations()
		{
			return invocations;
		}
		
		/// <summary> 
		/// Adds statistics to this contributor.
		/// </summary>
		/// <param name="durationToAdd">The duration.
		/// </param>
		internal void  addDuration(double durationToAdd)
		{
			duration += durationToAdd;
			// Compares against the single added duration, not the running sum. For example, adding
			// 5 then 3 gives duration 8 and maxDuration 5.
			maxDuration = System.Math.Max(maxDuration, durationToAdd);
		}
		
		/// <summary> 
		/// Adds an invocation
		/// </summary>
		internal void  addInvocation()
		{
			invocations++;
		}
		
		/// <summary> 
		/// Adds invocation.
		/// </summary>
		/// <param name="invocs">Invocations to add.
		/// </param>
		internal void  addInvocations(long invocs)
		{
			invocations += invocs;
		}

        /// <summary> 
        /// Masks the connection string.
        /// </summary>
        /// <param name="connectionString">String to limit. </param>
        /// <returns>Limited connection string. </returns>
        internal String removePasswordFromConnectionString(String connectionString)
        {
            try
            {
                if (connectionString == null)
                {
                    return null;
                }

                // Matching is case-insensitive, and only the first occurrence of "password" (or,
                // failing that, "pwd") is masked.
                int wordIndex = connectionString.IndexOf("password", StringComparison.OrdinalIgnoreCase);
                if (wordIndex < 0)
                {
                    wordIndex = connectionString.IndexOf("pwd", StringComparison.OrdinalIgnoreCase);
                }

                if (wordIndex >= 0)
                {
                    int endPos = connectionString.IndexOf(';', wordIndex);
                    // A ';' at index 0 cannot follow the keyword, so any result of 0 or less is
                    // treated as not found and ']' is tried instead.
                    if (endPos <= 0)
                    {
                        endPos = connectionString.IndexOf(']', wordIndex);
                    }
                    if (endPos < 0)
                    {
                        // With no terminator, the value runs to the end of the string.
                        endPos = connectionString.Length;
                    }

                    // If no '=' follows the keyword, IndexOf returns -1 and beginIndex becomes 0,
                    // so the substring starts at the beginning of the string.
                    int beginIndex = connectionString.IndexOf('=', wordIndex) + 1;
                    // Example: "Server=x;Password=abc;Db=y" gives "abc". If beginIndex is past
                    // endPos, Substring throws, the catch logs it, and the whole string is
                    // masked.
                    String pw = connectionString.Substring(beginIndex, (endPos) - (beginIndex));

                    if (pw.Length > 0)
                    {
                        // Replace hits every occurrence of the value, including matches elsewhere
                        // in the string. For example, the password "x" would also change
                        // "Server=x".
                        connectionString = connectionString.Replace(pw, "****");
                    }
                }
            }
            catch (Exception e)
            {
                Config.WriteToLog("Got exception in connection string :" + e.StackTrace, Level.CONFIG);
                connectionString = "****";
            }
            return connectionString;
        }
		
		internal System.String removeCharsFromString(System.String xString)
		{
			if (xString == null)
			{
				return null;
			}
			// This looks for NUL characters, which are replaced by spaces below.
			int index = xString.IndexOf(System.Convert.ToChar((System.Byte) 0));
			// A NUL at index 0 alone gives index 0, so the string is returned unchanged.
			if (index > 0)
			{
				return xString.Replace(Convert.ToChar((Byte) 0), ' ');
			}
			return xString;
		}
	}
}

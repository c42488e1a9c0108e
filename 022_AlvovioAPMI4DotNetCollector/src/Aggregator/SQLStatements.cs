/*
 * Collects distinct SQL statements in a synchronized Hashtable keyed by a long hash and renders
 * them as an XML document. AddStatement hashes through the native ConsistentHash when it can,
 * falls back to String.GetHashCode, and returns either the entry already stored under that hash or
 * a new one. As a result, every caller adding text with a given hash shares one SQLStatement.
 * GetAllSqls reads the table under SyncRoot, and ClearAllSqls empties it.
 */
using System;
using System.Collections;
using System.Text;

namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
	public class SQLStatements
	{
        private Hashtable      sqls = Hashtable.Synchronized(new Hashtable());
        private Utils.ConsistentHash sqlHash;
        /// <summary>
        /// The check against this limit is strictly less-than, so a statement of exactly 204800
        /// characters already skips the native hash.
        /// </summary>
        private const int MAX_SQL_HASH_LENGTH = 204800;

        public SQLStatements(Utils.ConsistentHash sqlHash)
        {
            this.sqlHash = sqlHash;
        }

        internal SQLStatement AddStatement(string statement)
        {
            long hashCode = 0;

            // We do not calculate the hash value of a large statement.
            if (statement.Length < MAX_SQL_HASH_LENGTH)
            {
                try
                {
                    if (sqlHash != null)
                    {
                        hashCode = sqlHash.GetSQLHash(statement);
                    }
                }
                catch (Exception ex)
                {
                    // A failure inside the native hash is logged together with the full statement
                    // text, and it is then treated as if no hash had been computed.
                    Config.WriteToLog("Got exception in calculating hash,:" + ex.Message, 
                        InfraWrappers.Level.CONFIG, 0);

                    Config.WriteToLog("Statement is :" + statement, 
                        InfraWrappers.Level.CONFIG, 0);
                    hashCode = 0;
                }                
            }

            // Zero means "no hash" here. A native result of 0, a null sqlHash or an exception all
            // fall back to String.GetHashCode, which only spans the 32-bit range once widened to
            // long.
            if (hashCode == 0)                
            {
                hashCode = (long)statement.GetHashCode();
            }
   

            // The read-then-add pair runs under SyncRoot so two threads adding one new hash
            // together share a single entry.
            SQLStatement existing;
            lock(sqls.SyncRoot)
            {
                // If a different text already sits under the same hash, that first entry is
                // returned and the new text is not stored.
                existing = (SQLStatement)sqls[hashCode];

                if (existing == null)
                {
                    // SQLStatement cuts the text to 32768 characters and lower-cases it.
                    existing = new SQLStatement(statement,hashCode);
                    sqls.Add(hashCode, existing);
                }
            }

            return existing;
        }

        public string GetAllSqls()
        {
            // Count is checked outside the lock as a quick exit; an empty table yields null rather
            // than an empty sqls document.
            if (sqls.Count == 0)
                return null;

            StringBuilder builder = new StringBuilder("<?xml version='1.0' encoding='UTF-8'?>\n<sqls>\n");
            bool exists = false;

            lock(sqls.SyncRoot)
            {
                IEnumerator en = sqls.Values.GetEnumerator();
                while (en.MoveNext())
                {
                    SQLStatement statement = (SQLStatement)en.Current;
                    // Entries with null text are skipped; if every entry is null, exists stays
                    // false and the method returns null.
                    if (statement.Statement != null)
                    {
                        exists = true;
                        // For a hash of 42 and the text select 1, this writes an sql element
                        // holding hashCode 42 and a text CDATA section containing select 1
                        // followed by one space.
                        builder.Append("  <sql>\n    <hashCode>").Append(statement.PwHashCode).Append("</hashCode>\n");
                        builder.Append("    <text><![CDATA[");
            
						builder.Append(statement.Statement.Replace("]]>", "]]]]><![CDATA[>"));
						// Any "]]>" in the text is split across two CDATA sections so it cannot
						// end the section early.
						builder.Append(" ");

						
						builder.Append("]]></text>\n");
                        builder.Append("  </sql>\n");
                    }
                }
            }
            builder.Append("</sqls>");

            if (exists)
                return builder.ToString();
            else
                return null;
            
        }

        public void ClearAllSqls()
        {
            lock(sqls.SyncRoot)
            {
                sqls.Clear();
            }
        }
	}
}

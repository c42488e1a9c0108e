/*
 * Holds one SQL text and its numeric hash, as stored by SQLStatements. Both constructors cut the
 * text to its first 32768 characters and lower-case it. The first constructor computes the hash
 * through ConsistentHash from the uncut, original-case argument, and the second keeps a hash the
 * caller supplies. The Statement and PwHashCode setters store values exactly as given, with no cut
 * or lower-casing.
 */
using System;

namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
	public class SQLStatement
	{
        private string statement;
        private long pwHashCode;
        private const int MAX_SQL_LENGTH = 32768;

        public string Statement
        {
            get
            {
                return statement;
            }

            set
            {
                statement = value;
            }
        }

        public long PwHashCode
        {
            get
            {
                return pwHashCode;
            }

            set
            {
                pwHashCode = value;
            }
        }

        public SQLStatement(Utils.ConsistentHash sqlHash, string statement)
        {
            // A null statement throws on the Length check in either constructor.
            if (statement.Length > MAX_SQL_LENGTH)
            {
                this.statement = statement.Substring(0, MAX_SQL_LENGTH).ToLower();
            }
            else
            {
                this.statement = statement.ToLower();
            }
            // Hashes the parameter, not the stored field, so truncation and case changes do not
            // affect the value.
            this.pwHashCode = sqlHash.GetSQLHash(statement);
        }

        public SQLStatement(string statement, long pwHashCode)
        {
            if (statement.Length > MAX_SQL_LENGTH)
            {
                this.statement = statement.Substring(0, MAX_SQL_LENGTH).ToLower();
            }
            else
            {
                this.statement = statement.ToLower();
            }            
            this.pwHashCode = pwHashCode;
        }
	}
}

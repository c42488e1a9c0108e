using System;
using System.Text;
using System.Collections;

namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
    /// <summary>
    /// This class contains a list of contributors
    /// and is used to generate XML output on a list
    /// of SQL executions
    /// </summary>
    internal sealed class SQLContributors
    {
        /// <summary>
        /// hashtable of sql statements
        /// </summary>
        private Hashtable contributors;
        /// <summary>
        /// instance id for the instance this contributor set
        /// is recorded in
        /// </summary>
        private int instanceId;
        /// <summary>
        /// call depth recorded with the transaction
        /// </summary>
        private long depth;
        /// <summary>
        /// temporary storage for fictive (dummy) contributor
        /// </summary>
        private SQLContributor dummyContributor;
        /// <summary>
        /// max number of stored contributors
        /// </summary>
        private int maxContributors;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="maxContributors">
        /// max number of contributors stored in this
        /// instance - if more contributors (an unique 
        /// combination of sql string+database+connection string)
        /// is recorded, then the top ones are made
        /// possesier and the smaller ones are ignored
        /// </param>
        /// <param name="depth">
        /// call stack depth of the transaction
        /// </param>
        /// <param name="instanceId">Id of the instance</param>
        public SQLContributors(int maxContributors, long depth, int instanceId)
        {
            Initialize(maxContributors, depth, instanceId);
        }


        /// <summary>
        /// initliaze worker
        /// </summary>
        /// <param name="maxContributors">
        /// max size of contributor list
        /// </param>
        /// <param name="depth">call stack depth</param>
        /// <param name="instanceId">id of instance</param>
        public void Initialize(int maxContributors, long depth, int instanceId)
        {
            this.instanceId = instanceId;
            this.maxContributors = maxContributors;
            this.depth = depth;
            if (contributors == null)
            {
                contributors = Hashtable.Synchronized(new Hashtable());
            }
            else
            {
                contributors.Clear();
            }
        }

        /// <summary>
        /// Add new contributor based on sql statement to the list
        /// </summary>
        /// <param name="statement">
        /// original full sql statement
        /// </param>
        /// <param name="duration">
        /// total duration in milliseconds
        /// </param>
        /// <param name="db">
        /// database server core id
        /// </param>
        /// <param name="connectionString"></param>
        /// <param name="invocations">
        /// number of invocations
        /// </param>
        internal void AddContributor(string statement, double duration, String db,
            String connectionString, long invocations)
        {
            // Null or empty statements are dropped; so is a statement of a single space.
            if (statement == null || statement.Length == 0)
            {
                Config.WriteToLog("SQLContributors.AddContributor() returning because of empty statement ",
                    global::Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.FINEST, 0);
                return;
            }
            else if (statement[0] == ' ' && statement.Length <= 1)
            {
                Config.WriteToLog("SQLContributors.AddContributor() finished successfully. ",
                    global::Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.FINEST, 0);
                return;
            }

            Config.WriteToLog("Got statement," + statement + " for instance: " + instanceId,
                global::Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.FINE, 0);
            // get the sqlstatements-hashtable so we can sql strings against each other.
            SQLStatements statements =
                Collector.getInstanceDataThread(instanceId).getSQLs();

            // check if the contributor exists
            // if not the statement is created and stored in statements
            SQLStatement currentStatement = statements.AddStatement(statement);

            // create a new contributor instance representing this event
            SQLContributor newContributor = new SQLContributor(currentStatement,
                statement, duration, db, connectionString);

            // get the saved (last) contributor for currentStatement from the 
            // contributors table
            SQLContributor tmp = (SQLContributor)contributors[newContributor.PwHashCode];

            // A contributor with exactly the same text (and database,
            // connection) already exists - so we just add the duration
            // to the existing one
            if (tmp != null)
            {
                // merge the durations and the counters
                tmp.addInvocations(invocations);
                // Invocations passed in are added when merging; a new entry takes them as its count.
                tmp.addDuration(newContributor.Duration);
            }
            else   // create a new one
            {
                newContributor.Invocations = invocations;
                contributors.Add(newContributor.PwHashCode, newContributor);
            }

            Config.WriteToLog("SQLContributors.AddContributor() finished successfully. ",
                global::Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.FINEST, 0);
        }

        /// <summary>
        /// Add contributor to the list (copies contributor data)
        /// </summary>
        /// <param name="sqlContributors">
        /// sql statements to add to this list
        /// </param>
        public void AddContributors(SQLContributors sqlContributors)
        {
            IEnumerator iter = sqlContributors.Iterator();
            while (iter.MoveNext())
            {
                SQLContributor contributor = (SQLContributor)iter.Current;
                this.AddContributor(contributor.Statement,
                    contributor.Duration, contributor.Db,
                    contributor.ConnectionString,
                    contributor.Invocations);
            }
        }


        private void removeNotTopNSqls()
        {
            // Zero or negative means no limit; nothing changes while the count fits.
            if (maxContributors <= 0 || contributors.Count <= maxContributors)
            {
                return;
            }
            SQLStatements statements =
                Collector.getInstanceDataThread(instanceId).getSQLs();

            // check if the contributor exists
            // if not the statement is created and stored in statements
            SQLStatement currentStatement = statements.AddStatement(
                Config.getFictiveSql());

            // Every statement beyond the top N is folded into one dummy entry so totals still add
            // up.
            dummyContributor = new SQLContributor(currentStatement,
                Config.getFictiveSql(),
                0.0, "", " ");
            dummyContributor.Invocations = 0;
            Object[] arr = new Object[contributors.Values.Count];

            // sort in descending order
            contributors.Values.CopyTo(arr, 0);
            // Longest total duration first, so indexes from maxContributors on are the ones
            // dropped.
            System.Array.Sort(arr, new SqlTimeComparator());
            for (int i = maxContributors; i < arr.Length; i++)
            {
                SQLContributor virtualContributor = (SQLContributor)arr[i];
                // Removed by the statement's hash, while entries are added by the contributor's
                // hash; both are assumed equal.
                long hashCode = virtualContributor.StatementObj.PwHashCode;
                contributors.Remove(hashCode);
                dummyContributor.addDuration(virtualContributor.Duration);
                dummyContributor.Invocations += virtualContributor.Invocations;
            }
            // A dummy kept in the top N from an earlier call is merged into the new one.
            SQLContributor existingDummy = (SQLContributor)contributors[dummyContributor.getHashCode()];
            if (existingDummy != null)
            {
                dummyContributor.addDuration(existingDummy.Duration);
                dummyContributor.Invocations += existingDummy.Invocations;
            }
            contributors[dummyContributor.getHashCode()] = dummyContributor;
        }

        /// <summary>
        /// Generate XML output with given indent
        /// </summary>
        /// <param name="retVal">string builder object</param>
        /// <param name="indent">number of spaces between left margin and the tags</param>
        internal void AppendIndentedString(StringBuilder retVal,int indent)
        {
            // Trims to the top N before writing, which changes the stored set.
            removeNotTopNSqls();
            retVal.Append("\n");
            retVal.Append(' ', indent);
            // add statements
            retVal.Append("<sql-statements>");
            // Hashtable order is arbitrary, so statements are written in no fixed order.
            System.Collections.IEnumerator contribs =
                 contributors.Values.GetEnumerator();
            while (contribs.MoveNext())
            {
                SQLContributor statement = (SQLContributor)contribs.Current;
                string statementString = statement.Statement;
                retVal.Append("\n");
                retVal.Append(' ', indent + 2);
                retVal.Append("<sql_statement>\n");
                retVal.Append(' ', indent + 4);
                retVal.Append("<response_time>");

                retVal.Append(statement.Duration.ToString("0.###"));

                retVal.Append("</response_time>\n");
                retVal.Append(' ', indent + 4);
                retVal.Append("<response_count>");
                retVal.Append ( statement.Invocations.ToString());
                retVal.Append("</response_count>\n");
                retVal.Append(' ', indent + 4);
                retVal.Append("<response_max>");
                retVal.Append(statement.MaxDuration.ToString("0.###"));
                retVal.Append("</response_max>\n");
                retVal.Append(' ', indent + 4);
                retVal.Append("<depth>");
                retVal.Append(depth.ToString());
                retVal.Append("</depth>\n");
                retVal.Append(' ', indent + 4);
                retVal.Append("<launch_hash><![CDATA[");
                retVal.Append(statement.PwHashCode);
                retVal.Append("]]></launch_hash>\n");
                retVal.Append(' ', indent + 4);
                retVal.Append("<connection_string><![CDATA[");
                // The text is wrapped in brackets inside CDATA; a "]]>" within it would still end
                // the section.
                retVal.Append("["+statement.ConnectionString.ToLower()+"]");
                retVal.Append("]]></connection_string>\n");
                retVal.Append(' ', indent + 4);
                retVal.Append("<hash_code>");
                retVal.Append(statement.HashCode.ToString());
                retVal.Append("</hash_code>\n");
                retVal.Append(' ', indent + 4);
                retVal.Append("<database_name>");
                retVal.Append(statement.Db);
                retVal.Append("</database_name>\n");
                retVal.Append(' ', indent + 4);
                retVal.Append("<text><![CDATA[");
                retVal.Append("["+statementString.Replace("]]>", "]]]]><![CDATA[>")+"]");
                retVal.Append("]]></text>\n");
                retVal.Append(' ', indent + 2);
                retVal.Append("</sql_statement>");
            }
            retVal.Append("\n");
            retVal.Append(' ', indent);
            retVal.Append("</sql-statements>");
        }

        internal IEnumerator Iterator()
        {
            return contributors.Values.GetEnumerator();
        }

        internal int GetContributorCount()
        {
            return contributors.Count;
        }
    }
}

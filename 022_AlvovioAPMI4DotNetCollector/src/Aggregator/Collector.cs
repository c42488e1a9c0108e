/*
 * Remoting singleton that routes tracker events into per-CLR queues and fans control commands out
 * to the registered tracker proxies. Each queue is drained by its own background Aggregator
 * thread, started on the first events of that CLR id. Tracker clients, aggregators, queues,
 * extension clients and per-instance data threads live in synchronized static tables keyed by CLR
 * id or instance id. Any code that walks a table, or must check and insert as one step, locks its
 * SyncRoot. Instance-scoped commands select the entries whose CLR id, cut at its last "-", equals
 * the instance name; a null name selects all of them.
 */
using System;
using System.Collections;
using System.Threading;
using Alvovio.APM.I4DotNet.Collector.Protocol;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;

namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
    /// <summary>
    /// The well-known "Collector" remoting object of the activity collector. Trackers send their
    /// events to it and register their TrackerClient (ICollectorServer); control clients list and
    /// steer the registered trackers through it (ICollectorServerExtension). One Aggregator is kept
    /// per CLR id (instance-pid_appdomain), and one AggInstanceDataThread per instance id. The state
    /// is static, so it outlives the remoting lease of the singleton.
    /// </summary>
    public sealed class Collector : MarshalByRefObject, ICollectorServer, ICollectorServerExtension
    {
        /// <summary>
        /// Maps instance id to AggInstanceDataThread; it is filled only by
        /// registerInstanceDataThread, under its SyncRoot lock.
        /// </summary>
        private static readonly Hashtable instanceDataThreads = Hashtable.Synchronized(new Hashtable());
        /// <summary>
        /// Maps CLR id to the tracker's TrackerClientBase proxy; Register overwrites an existing
        /// entry with the same id.
        /// </summary>
        private static readonly Hashtable trackers = Hashtable.Synchronized(new Hashtable());
        /// <summary>
        /// Maps CLR id to its Aggregator; it is written together with aggregatorQueues in QueueOf,
        /// under aggregators.SyncRoot.
        /// </summary>
        private static readonly Hashtable aggregators = Hashtable.Synchronized(new Hashtable());
        /// <summary>
        /// Maps CLR id to the synchronized events queue that the matching Aggregator listens on.
        /// </summary>
        private static readonly Hashtable aggregatorQueues = Hashtable.Synchronized(new Hashtable());
        /// <summary>
        /// Maps extension client id to ClientExtension, kept by RegisterExt and UnregisterExt.
        /// </summary>
        private static readonly Hashtable extensions = Hashtable.Synchronized(new Hashtable());

        /// <summary>
        /// Returns the SQL data thread of an instance, building it on first use.
        /// </summary>
        internal static AggInstanceDataThread getInstanceDataThread(int instanceId)
        {
            lock (instanceDataThreads.SyncRoot)
            {
                AggInstanceDataThread dataThread = (AggInstanceDataThread)instanceDataThreads[instanceId];
                // The thread built here is returned without being stored; the table is filled only
                // by registerInstanceDataThread.
                if (dataThread == null)
                {
                    dataThread = new AggInstanceDataThread(Config.getInstanceName(instanceId));
                }
                return dataThread;
            }
        }

        /// <summary>
        /// Called by each AggInstanceDataThread; the first one of an instance is the one handed out.
        /// </summary>
        internal static void registerInstanceDataThread(int instanceId, AggInstanceDataThread dataThread)
        {
            lock (instanceDataThreads.SyncRoot)
            {
                // The first registration of an instance wins; later threads with the same id are
                // not stored, so lookups keep returning the first one.
                if (!instanceDataThreads.Contains(instanceId))
                {
                    instanceDataThreads[instanceId] = dataThread;
                }
            }
        }

        /// <summary>
        /// Drops the trackers that no longer answer (run by the AlivenessChecker).
        /// </summary>
        internal static void removeDeadTrackers()
        {
            // The loop runs over a copy, so entries can be removed from the live table inside it;
            // each IsAlive is a remote call made outside any lock.
            foreach (DictionaryEntry entry in new Hashtable(trackers))
            {
                bool alive = false;
                try
                {
                    alive = ((TrackerClientBase)entry.Value).IsAlive();
                }
                catch (Exception e)
                {
                    Config.WriteToLog("Tracker " + entry.Key + " is not reachable: " + e.Message, Level.FINE);
                }
                // An exception from IsAlive leaves alive false, so an unreachable tracker is
                // removed just like one that answers false.
                if (!alive)
                {
                    trackers.Remove(entry.Key);
                    Config.WriteToLog("Tracker " + entry.Key + " was unregistered: not alive", Level.CONFIG);
                }
            }
        }

        /// <summary>
        /// A null lease keeps the remoting object alive for as long as the host runs, instead of
        /// letting it be released when a lease expires.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// The instance name of a CLR id is everything before the last "-", or the whole id when
        /// there is none; e.g. "web-01-4120_2" gives "web-01".
        /// </summary>
        private static string InstanceOf(string clrId)
        {
            int index = clrId.LastIndexOf("-");
            return index < 0 ? clrId : clrId.Substring(0, index);
        }

        private static ArrayList TrackersOf(string instanceName)
        {
            // Matching trackers are copied under the lock and the copy is returned, so callers
            // make their remote calls without holding the lock; a null instanceName matches every
            // tracker.
            ArrayList result = new ArrayList();
            lock (trackers.SyncRoot)
            {
                foreach (DictionaryEntry entry in trackers)
                {
                    if (instanceName == null || instanceName.Equals(InstanceOf((string)entry.Key)))
                    {
                        result.Add(entry.Value);
                    }
                }
            }
            return result;
        }

        private static ArrayList AggregatorsOf(string instanceName)
        {
            // Same selection as TrackersOf, made over the aggregators table.
            ArrayList result = new ArrayList();
            lock (aggregators.SyncRoot)
            {
                foreach (DictionaryEntry entry in aggregators)
                {
                    if (instanceName == null || instanceName.Equals(InstanceOf((string)entry.Key)))
                    {
                        result.Add(entry.Value);
                    }
                }
            }
            return result;
        }

        private static TrackerClientBase TrackerOf(string clrId)
        {
            // The lookup uses the exact CLR id; an unknown id raises ArgumentException to the
            // remote caller rather than returning a default.
            TrackerClientBase client = (TrackerClientBase)trackers[clrId];
            if (client == null)
            {
                throw new ArgumentException("No tracker is registered as " + clrId);
            }
            return client;
        }

        /// <summary>
        /// The events queue of a CLR; its aggregator is started with the first events.
        /// </summary>
        private static Queue QueueOf(string clrId)
        {
            // The lock makes lookup and creation one step, so two first sends for the same CLR id
            // cannot start two aggregator threads.
            lock (aggregators.SyncRoot)
            {
                Queue queue = (Queue)aggregatorQueues[clrId];
                if (queue == null)
                {
                    queue = Queue.Synchronized(new Queue());
                    Aggregator agg = new Aggregator(clrId, queue);
                    Thread aggThread = new Thread(new ThreadStart(agg.ListenOnEventsQueue));
                    // The thread is a background thread, so it does not keep the process alive at
                    // shutdown.
                    aggThread.IsBackground = true;
                    aggThread.Name = "Aggregator-" + clrId;
                    aggThread.Start();
                    // Both tables are filled inside the lock, so no other caller can find the id
                    // without its queue.
                    aggregators[clrId] = agg;
                    aggregatorQueues[clrId] = queue;
                    Config.WriteToLog("Collector: started aggregator for " + clrId, Level.CONFIG);
                }
                return queue;
            }
        }

        #region ICollectorServer

        public void ASyncSendEvents(string clr_id, Event[] events)
        {
            // The asynchronous entry points do the same work as the synchronous ones; enqueuing is
            // quick, and aggregation happens on the aggregator thread.
            SyncSendEvents(clr_id, events);
        }

        public void ASyncSendEventsBytes(string clr_id, byte[] bytes)
        {
            SyncSendEventsBytes(clr_id, bytes);
        }

        public void SyncSendEvents(string clr_id, Event[] events)
        {
            try
            {
                // The whole array is queued as one item, which keeps the batch together for the
                // aggregator.
                QueueOf(clr_id).Enqueue(events);
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, so the sending tracker never gets an
                // exception back from this call.
                Config.WriteToLog("Collector: events of " + clr_id + " were dropped: " + e.Message, Level.CONFIG);
            }
        }

        public void SyncSendEventsBytes(string clr_id, byte[] bytes)
        {
            // DecodeBuffer runs before SyncSendEvents reaches its try block, so an exception while
            // decoding reaches the remote caller instead of being logged.
            SyncSendEvents(clr_id, DataBuffer.DecodeBuffer(bytes));
        }

        public bool Register(TrackerClientBase client)
        {
            // The client's own Id is the key; the method always returns true, and a tracker that
            // registers again replaces its earlier proxy.
            string id = client.Id;
            trackers[id] = client;
            Config.WriteToLog("Collector: tracker " + id + " registered", Level.CONFIG);
            return true;
        }

        public bool Unregister(string clr_id)
        {
            // Returns whether the id was present; removing an absent key from a Hashtable does
            // nothing.
            bool found = trackers.Contains(clr_id);
            trackers.Remove(clr_id);
            return found;
        }

        #endregion

        #region ICollectorServerExtension

        public bool RegisterExt(ClientExtension client)
        {
            // Same overwrite-by-Id rule as Register, applied to control-extension clients.
            extensions[client.Id] = client;
            return true;
        }

        public bool UnregisterExt(string clientId)
        {
            bool found = extensions.Contains(clientId);
            extensions.Remove(clientId);
            return found;
        }

        public void Flush()
        {
            // Null stands for every registered tracker, across all instances.
            Flush(null);
        }

        public void Flush(string instanceName)
        {
            foreach (TrackerClientBase client in TrackersOf(instanceName))
            {
                client.Flush();
            }
        }

        public string[] ListClients()
        {
            return ListClients(null);
        }

        public string[] ListClients(string instanceName)
        {
            ArrayList ids = new ArrayList();
            lock (trackers.SyncRoot)
            {
                foreach (string id in trackers.Keys)
                {
                    if (instanceName == null || instanceName.Equals(InstanceOf(id)))
                    {
                        ids.Add(id);
                    }
                }
            }
            // Ids are sorted with the default comparer so listings come out in a stable order.
            ids.Sort();
            return (string[])ids.ToArray(typeof(string));
        }

        /// <summary>
        /// Names of the instances that have a registered tracker or an aggregator.
        /// </summary>
        public ArrayList ListInstances()
        {
            ArrayList instances = new ArrayList();
            // Ids from both trackers and aggregators are taken, so an instance is listed while
            // either one exists; duplicates are dropped by the linear Contains check, e.g. "a-1_1"
            // and "a-2_1" give a single "a".
            ArrayList clrIds = new ArrayList(trackers.Keys);
            clrIds.AddRange(aggregators.Keys);
            foreach (string clrId in clrIds)
            {
                string instanceName = InstanceOf(clrId);
                if (!instances.Contains(instanceName))
                {
                    instances.Add(instanceName);
                }
            }
            instances.Sort();
            return instances;
        }

        public void SetThreshold(int newThreshold)
        {
            SetThreshold(newThreshold, null);
        }

        public void SetSqlThreshold(int newSqlThreshold)
        {
            SetSqlThreshold(newSqlThreshold, null);
        }

        public void SetThreshold(int newThreshold, string instanceName)
        {
            foreach (TrackerClientBase client in TrackersOf(instanceName))
            {
                client.SetThreshold(newThreshold);
            }
        }

        public void SetSqlThreshold(int newSqlThreshold, string instanceName)
        {
            foreach (TrackerClientBase client in TrackersOf(instanceName))
            {
                client.SetSqlThreshold(newSqlThreshold);
            }
        }

        public long GetThreshold(string appDomainName)
        {
            // The parameter is used as a CLR id key into trackers; an unknown id throws
            // ArgumentException through TrackerOf.
            return TrackerOf(appDomainName).GetThreshold();
        }

        public long GetSqlThreshold(string appDomainName)
        {
            return TrackerOf(appDomainName).GetSqlThreshold();
        }

        /// <summary>
        /// Closes the current interval of the aggregators now, as their interval thread would.
        /// </summary>
        public void SimulateTimeslice()
        {
            SimulateTimeslice(null);
        }

        public void SimulateTimeslice(string instanceName)
        {
            foreach (Aggregator agg in AggregatorsOf(instanceName))
            {
                // Each aggregator gets its own current common time and closes its interval on the
                // calling thread, not on its own interval thread.
                agg.AggIntervalAction(agg.GetI3CommonTime());
            }
        }

        public bool GetIsASync(string appDomainName)
        {
            return TrackerOf(appDomainName).GetIsAsyncMode();
        }

        public void SetAsync(bool isAsync)
        {
            SetAsync(isAsync, null);
        }

        public void SetAsync(bool isAsync, string instanceName)
        {
            foreach (TrackerClientBase client in TrackersOf(instanceName))
            {
                client.SetAsyncMode(isAsync);
            }
        }

        /// <summary>
        /// Reloads ActivityCollector.xml for the aggregators and tells every tracker to reload.
        /// </summary>
        public void Refresh()
        {
            // The file is read again first, then the aggregators refresh, and then each tracker is
            // told to refresh through its proxy.
            Config.ReadActivityCollectorConfig(true);
            foreach (Aggregator agg in AggregatorsOf(null))
            {
                agg.RefreshFromConfig();
            }
            foreach (TrackerClientBase client in TrackersOf(null))
            {
                client.Refresh();
            }
        }

        public void Replay(string fileName)
        {
            // A new Replay object is used for each file.
            new Replay().replayFile(fileName, true);
        }

        public void EnableTrackerStubMode(bool enable)
        {
            EnableTrackerStubMode(enable, null);
        }

        public void EnableTrackerStubMode(bool enable, string instanceName)
        {
            foreach (TrackerClientBase client in TrackersOf(instanceName))
            {
                client.EnableStubLog(enable);
            }
        }

        public void EnableTrackerLogger(bool enable, string instanceName)
        {
            foreach (TrackerClientBase client in TrackersOf(instanceName))
            {
                client.EnableLogger(enable);
            }
        }

        public void EnableTrackerLogger(bool enable)
        {
            EnableTrackerLogger(enable, null);
        }

        public void DisableTracker(bool enable)
        {
            DisableTracker(enable, null);
        }

        public void DisableTracker(bool enable, string instanceName)
        {
            foreach (TrackerClientBase client in TrackersOf(instanceName))
            {
                client.DisableTracker(enable);
            }
        }

        /// <summary>
        /// Ids of the threads whose stacks the aggregator of this CLR holds.
        /// </summary>
        public ArrayList ListThreadsConnectedToAppDomain(string appDomainID)
        {
            // The lookup uses the exact CLR id; an id with no aggregator yields an empty list
            // rather than null.
            Aggregator agg = (Aggregator)aggregators[appDomainID];
            return agg == null ? new ArrayList() : agg.getThreadIds();
        }

        #endregion
    }
}

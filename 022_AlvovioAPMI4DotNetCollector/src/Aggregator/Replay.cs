/*
 * Replays a tab-separated event log into a fresh Aggregator that runs on its own background
 * thread. Each line becomes one Event, and the whole file is handed over as a single Event[] in
 * file order. That handoff happens only after the last line has been read. The aggregator thread
 * is started before reading begins, so it is already listening on the synchronized queue when the
 * array arrives. Any failure is logged, and it is rethrown only when fail is true.
 */
using System;
using System.IO;
using System.Collections;
using Alvovio.APM.I4DotNet.Collector.Protocol;
using static Alvovio.APM.I4DotNet.Collector.Protocol.Utils;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using System.Threading;

namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
    public class Replay
    {
        public Replay()
        {
        }

        public void replayFile(string fileName, bool fail)
        {
            try
            {
                string line;
                FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                StreamReader file = new StreamReader(fs);
                // The queue is synchronized because this thread enqueues while the aggregator
                // thread reads from it.
                Queue queue = Queue.Synchronized(new Queue());
                Aggregator agg = new Aggregator("Replay-1_1", queue);
                Thread aggT = new Thread(new ThreadStart(agg.ListenOnEventsQueue));
                // As a background thread, the aggregator does not keep the process alive on its
                // own after the foreground thread ends.
                aggT.IsBackground = true;
                aggT.Name = "Aggregator-Replay";
                aggT.Start();
                ArrayList orderedList = new ArrayList();

                while ((line = file.ReadLine()) != null)
                {
                    // Each line needs at least 11 tab-separated fields. With fewer fields an
                    // IndexOutOfRangeException ends the whole replay, and none of the lines read
                    // so far are enqueued.
                    string[] data = line.Split('\t');
                    Int64 start = Convert.ToInt64(data[0]);
                    MethodTypes a_type = (MethodTypes)Enum.Parse(typeof(MethodTypes), data[1]);
                    // Field 2 is skipped by one leading character and split at 'S', so "T12S34"
                    // gives tid 12 and sid 34. Without an 'S', IndexOf returns -1 and Substring
                    // throws, which aborts the replay.
                    int tid = Convert.ToInt32(data[2].Substring(1, data[2].IndexOf('S') - 1));
                    int sid = Convert.ToInt32(data[2].Substring(data[2].IndexOf('S') + 1));
                    string classname = data[3];
                    Alvovio.APM.I4DotNet.Collector.Protocol.Utils.EventTypes type = (EventTypes)Enum.Parse(typeof(EventTypes), data[4]);
                    string methodname = data[5];
                    string signature = data[6];
                    string sqlStatement = data[7];
                    string component = data[8];
                    string layer = data[9];
                    string transactionName = data[10];

                    // Create transactions from agent with duration = 0 because the
                    // tranSniffer (a_tran_sniffer) does not add agent durations.
                    // In normal a_logger files the agent durations have already been
                    // added, so we dont need to do it.
                    long duration = 0;

                    Event evt = new Event(sid, type, start, duration, a_type, tid, classname, methodname, transactionName, signature, null, 0, sqlStatement, component, layer, 0, "");
                    orderedList.Add(evt);
                }
                // The queue receives a single item that holds every event, rather than one item
                // per line.
                queue.Enqueue(orderedList.ToArray(typeof(Event)));

            }
            catch (Exception e)
            {
                Config.WriteToLog("Failed to replay a_logger file " + fileName + " : " + e.Message, Level.CONFIG, 0);
                // When fail is false the error is only logged, and the caller carries on as if the
                // replay had finished.
                if (fail)
                {
                    throw e;
                }
            }
        }
    }
}

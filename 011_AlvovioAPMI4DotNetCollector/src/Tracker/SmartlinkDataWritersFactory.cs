/*
 * Supplies the object that writes Smartlink node rows. In remote-CLR mode, one shared
 * SmartlinkDotnetRemoteDataWriter formats each node as a delimited row and sends it to the web
 * collector through a JCollectorRemoteSender, rebuilding the sender on demand if it is missing.
 * Otherwise, each call gets a new SmartlinkFileData.
 */
using System;
using Alvovio.APM.I4DotNet.Collector;
using Alvovio.APM.I4DotNet.Collector.Aggregator;
using Alvovio.APM.I4DotNet.Collector.Files;

namespace Alvovio.APM.I4DotNet.Collector.Tracker
{
    public class SmartlinkDotnetRemoteDataWriter : AbstractSmartlinkDataWriter
    {
        protected JCollectorRemoteSender remoteSenderToWebCollector = null;
        
        public SmartlinkDotnetRemoteDataWriter(String instanceName)
        {
            this.instanceName = instanceName;
            // A failed init is only logged, so the writer is still built and the sender is built
            // again on the next send.
            try {
                remoteSenderToWebCollector = new JCollectorRemoteSender(RemoteClrConfigXml.WebCollectorHost, RemoteClrConfigXml.WebCollectorPort);
                remoteSenderToWebCollector.init();
                Tracker.WriteToLog("JCollectorRemoteSender for Smartlink created for instance '" + instanceName + 
                                                "' (web collector port = " + RemoteClrConfigXml.WebCollectorPort + ")", 
                                   0, InfraWrappers.Level.CONFIG); 
            }
            catch (Exception e) { 
                Tracker.WriteToLog("JCollectorRemoteSender init failed for instance '" + instanceName + 
                                                "' (web collector port = " + RemoteClrConfigXml.WebCollectorPort + ") ex:" + e.ToString(), 
                                   0, InfraWrappers.Level.CONFIG); 
                remoteSenderToWebCollector = null;
            }
        }

        internal override void WriteSmartlinkNodeRow(SmartlinkNode node)
        {
            String nodeStr = PrepareSmartlinkRowToSend(node);
            WriteToWebCollector(nodeStr);
        }
        
        private String PrepareSmartlinkRowToSend(SmartlinkNode node)
        {
            // The row is the row type, the instance name, a literal 0 and the node string, each
            // separated by REMOTE_DATA_ROW_DELIMITER.
            return
                RemoteClrConfigXml.REMOTE_DATA_ROW_SMARTLINK_TYPE + RemoteClrConfigXml.REMOTE_DATA_ROW_DELIMITER +
                instanceName + RemoteClrConfigXml.REMOTE_DATA_ROW_DELIMITER + 
                0 + RemoteClrConfigXml.REMOTE_DATA_ROW_DELIMITER + 
                GetSmartlinkNodeRowString(node)
                ;            
        }
        
        protected void WriteToWebCollector(String smartlinkNodeString) {
            // The check is repeated under nodeMonitor so that only one sender is built. The field
            // is set only after init succeeds, so if init throws, the exception reaches the caller
            // and the next send tries again.
            if (remoteSenderToWebCollector == null) {
                lock(nodeMonitor) {
                    if (remoteSenderToWebCollector == null) {
                        JCollectorRemoteSender sender = new JCollectorRemoteSender(RemoteClrConfigXml.WebCollectorHost, RemoteClrConfigXml.WebCollectorPort);
                        sender.init();
                        remoteSenderToWebCollector = sender;
                    }
                }
            }
            remoteSenderToWebCollector.Send(smartlinkNodeString);
            Tracker.WriteToLog("JCollectorRemoteSender.WriteToWebCollector for instance '" + instanceName + "', data: '" + smartlinkNodeString + "'", 
                                   0, InfraWrappers.Level.FINEST);
        }

        public override void SetNewStartTime(long startTime, long newAggInterval) 
        {
            // Only the start time is stored; newAggInterval is not used.
            lock(nodeMonitor) 
            {
                this.startAggTime = startTime;
            }
        }
    }

    public class SmartlinkDataWritersFactory
    {
        static SmartlinkDotnetRemoteDataWriter smartlinkRemoteDataWriter = null;
        static object factoryLock = new object();
        
        public static AbstractSmartlinkDataWriter GetSmartlinkDataWriter(long startTime, String instanceName, String hostName,
                                                               long aggInterval, int instanceId, String clrId)
        {
            if (Config.IsRemoteClr())
            {
                // Only the first call in remote mode builds the writer, using that call's
                // instanceName. Later calls get the same writer whatever instance they name, and
                // startTime and the other arguments are ignored.
                lock(factoryLock)
                {
                    smartlinkRemoteDataWriter = smartlinkRemoteDataWriter ?? new SmartlinkDotnetRemoteDataWriter(instanceName);
                }
                return smartlinkRemoteDataWriter;
            }
            else 
            {
                // File mode builds a fresh writer on every call.
                return new SmartlinkFileData(startTime, instanceName, hostName, aggInterval, instanceId, clrId);
            }            
        }
    }
}

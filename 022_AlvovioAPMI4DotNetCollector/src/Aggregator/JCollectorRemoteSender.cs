/*
 * Frames each string message for the inherited asynchronous sender. The ASCII byte count is
 * written as a five-digit, zero-padded prefix (42 bytes become 00042). The prefixed text is then
 * encoded to ASCII and passed to the byte-array Send.
 */
using System;
using System.Text;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;
using Alvovio.APM.I4DotNet.Collector.Utils;
using System.Net.Sockets;

namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
    public class JCollectorRemoteSender : JCollectorAsyncSender
    {

        public JCollectorRemoteSender(string host, int port) : base(host, port) { }

        public override void Send(string data)
        {
            int dataByteCount = System.Text.Encoding.ASCII.GetByteCount(data);
            String dataLen = String.Format("{0:00000}", dataByteCount);
            // A count above 99999, such as 123456, formats to six digits, so the message is logged
            // and dropped instead of sent.
            if(  dataLen.Length==0 || dataLen.Length>5 ) {
                log("Data is to large to be sent");
                return;
            }
            String sentData = dataLen + data;
            Byte[] sendData = System.Text.Encoding.ASCII.GetBytes(sentData);
            Send(sendData);
        }

        protected override void log(Object mess)
        {
            Config.WriteToLog("===>>>JCollectorRemoteSender:" + mess.ToString(), Level.CONFIG, 0);
        }
    }
}

using System;
using System.IO;
using System.Reflection;
using Alvovio.APM.I4DotNet.Collector.Aggregator;
using Alvovio.APM.I4DotNet.Collector.Protocol;
using Xunit;

namespace Collector.Tests
{
    /// <summary>The periodic check of the activity collector (ActivityCollector.PeriodicCheck's two steps).</summary>
    public class RuleTests
    {
        private static void Check(string method, params object[] args)
        {
            try
            {
                typeof(ActivityCollector).GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact]
        public void FilesCleanup_DeletesTheOldestFileAndItsOkOnlyAtTheThreshold()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cleanup-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            for (int i = 0; i < 3; i++)
            {
                string file = dir + "activity_" + i + ".xml";
                File.WriteAllText(file, "");
                File.WriteAllText(file + "_ok", "");
                File.SetCreationTime(file, DateTime.Now.AddMinutes(i - 10));
                File.SetLastWriteTime(file, DateTime.Now.AddMinutes(i - 10));
            }

            Check("FilesCleanup", dir, "activity", "xml", 4);
            Assert.Equal(6, Directory.GetFiles(dir).Length);

            Check("FilesCleanup", dir, "activity", "xml", 3);
            Assert.False(File.Exists(dir + "activity_0.xml"));
            Assert.False(File.Exists(dir + "activity_0.xml_ok"));
            Assert.Equal(4, Directory.GetFiles(dir).Length);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void DiskSpaceCheck_ExitsTheLoopOnlyWhenFreeSpaceIsAtTheMinimum()
        {
            string root = Path.GetTempPath();
            Check("DiskSpaceCheck", root, 1);
            Check("DiskSpaceCheck", root, 0);
            Exception full = Assert.ThrowsAny<Exception>(() => Check("DiskSpaceCheck", root, int.MaxValue));
            Assert.Equal("DiskIsFullException", full.GetType().Name);
        }

        /// <summary>The byte batches of SyncSendEventsBytes: an event that cannot be written is not counted.</summary>
        [Fact]
        public void DataBuffer_HeaderCountsOnlyTheEventsWritten()
        {
            Event good = new Event(0, Utils.EventTypes.EventBegin, 1000, 0, Utils.DB, 5, "Db", "Run", " ", " ", " ", 0, "select 1", " ", " ", 0, " ");
            Event unwritable = new Event(0, Utils.EventTypes.EventEnd, 1001, 0, Utils.DB, 5, null, "Run", " ", " ", " ", 0, " ", " ", " ", 0, " ");
            int lastEvent = 0;
            byte[] buffer = DataBuffer.EncodeEventsToBuffer(0, new[] { good, unwritable, good }, "Shop-1_1", 64, ref lastEvent);

            Assert.Equal(-1, lastEvent);
            Assert.Equal(2, DataBuffer.DecodeEventsNum(buffer));
            Event[] decoded = DataBuffer.DecodeBuffer(buffer);
            Assert.Equal(2, decoded.Length);
            Assert.All(decoded, e => Assert.Equal("select 1", e.Sql));
        }

        [Fact]
        public void DataBuffer_FlushKeepsTheFirstEventOfADefaultBuffer()
        {
            DataBuffer buffer = new DataBuffer();
            buffer.Add(new Event(0, Utils.EventTypes.EventBegin, 1000, 0, Utils.DB, 5, "Db", "Run", " ", " ", " ", 0, "select 1", " ", " ", 0, " ").ToByteArray());
            Event[] decoded = DataBuffer.DecodeBuffer(buffer.FlushBuffer());
            Assert.Equal("select 1", Assert.Single(decoded).Sql);
        }
    }
}

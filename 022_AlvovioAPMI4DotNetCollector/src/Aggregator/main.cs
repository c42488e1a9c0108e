/*
 * Entry point of the collector process. It initializes Config and, if the first argument names a
 * file, replays it. It then publishes the Collector service over .NET Remoting, starts an
 * aliveness checker thread, and loops forever with a one-minute pause. Each pass prunes old data
 * files and checks free disk space. The loop ends only when DiskSpaceCheck throws
 * DiskIsFullException; any other exception from a pass is swallowed and the loop goes on. After
 * the loop, the static AlivenessChecker.stopThreadMutex flag is set and Main returns.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using Alvovio.APM.I4DotNet.Collector.Protocol;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;

namespace Alvovio.APM.I4DotNet.Collector.Aggregator
{
    public sealed class ActivityCollector
    {
        private static Thread alivenessCheckThread;

        /// <summary>
        /// Win32 call that fills the three counters, in bytes, for the directory or drive root it
        /// is given.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern long GetDiskFreeSpaceEx(string lpDirectoryName,
           ref long lpFreeBytesAvailableToCaller,
           ref long lpTotalNumberOfBytes,
           ref long lpTotalNumberOfFreeBytes);

        [STAThread]
        private static void Main(string[] args)
        {
                Config.Init();

            // Replay runs only when the first argument neither contains "-l" nor equals a newline.
            // It runs on this thread before remoting starts, and passing false means a bad file is
            // only logged.
            if (args.Length > 0 && args[0].IndexOf("-l") == -1 && args[0] != "\n")
            {
                Config.WriteToLog("Starting replay", Level.CONFIG, 0);
                // File to replay is provided
                Replay replay = new Replay();
                replay.replayFile(args[0], false);
            }

            // Lease and renew-on-call times are set before StartRemoting publishes any object, so
            // that remote objects live 10 hours between calls.
            LifetimeServices.LeaseTime = TimeSpan.FromHours(10);
            LifetimeServices.RenewOnCallTime = TimeSpan.FromHours(10);

                bool runLoop = true;

                string remotingFile = Config.getI3Root() + @"\products\dotnet\config\ServerRemoting.config";
                StartRemoting(remotingFile);

            AlivenessChecker alivenessChecker = new AlivenessChecker(960000);
            alivenessCheckThread = new Thread(new ThreadStart(alivenessChecker.Run));
            alivenessCheckThread.IsBackground = true;
            alivenessCheckThread.Name = "aliveChecker";
            alivenessCheckThread.Start();

                // The thread sleeps before checking, so the first cleanup and disk check run 60
                // seconds after startup.
                while (runLoop)
                {
                    try
                    {
                        Thread.Sleep(60000);
                        PeriodicCheck();
                    }
                    catch (DiskIsFullException)
                    {
                        // A full disk is the only way out of this loop.
                        runLoop = false;
                    }
                    catch (Exception) 
                    {
                    }
                }
            
            // The loop exits only with runLoop false, so this always sets the flag that the
            // aliveness checker reads.
            if (!runLoop)
            {
                AlivenessChecker.stopThreadMutex = true;
            }
        }

        /// <summary>
        /// Without the config file, this builds a TCP channel in code and publishes Collector. With
        /// the file present, RemotingConfiguration.Configure drives the whole setup. Errors are
        /// logged and not rethrown, so Main still enters its loop even when no remoting endpoint
        /// exists.
        /// </summary>
        private static void StartRemoting(string fileName)
        {
            FileInfo file = new FileInfo(fileName);
            try
            { 
            if (!file.Exists)
            {
                Config.WriteToLog("Cannot find remoting configuration:" + fileName + " using default port", Level.FINE, 0);

                // A null client sink provider leaves the channel's default client formatter in
                // place.
                BinaryClientFormatterSinkProvider clientFormatterProvider = null;
                BinaryServerFormatterSinkProvider serverFormatterProvider = new BinaryServerFormatterSinkProvider();
                // Register and RegisterExt receive MarshalByRef objects, which a Low level refuses.
                serverFormatterProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;

                IDictionary props = new Hashtable();

                // Updating port

                if (IntPtr.Size == 4)
                {
                    props["port"] = Config.get32DefaultPort();
                }
                else
                {
                    props["port"] = Config.getDefaultPort();
                }

                props["typeFilterLevel"] = TypeFilterLevel.Full;

                TcpChannel channel = new TcpChannel(props, clientFormatterProvider, serverFormatterProvider);
                // Registered, so the server can also call back the trackers' TrackerClient objects.
                ChannelServices.RegisterChannel(channel, false);

                // Singleton mode means one Collector instance serves every client call at the URI
                // "Collector".
                WellKnownServiceTypeEntry entry =
                    new WellKnownServiceTypeEntry(typeof(Collector),
                    "Collector", WellKnownObjectMode.Singleton);
                RemotingConfiguration.RegisterWellKnownServiceType(entry);
            }
            else RemotingConfiguration.Configure(fileName);
            }
            catch (Exception e)
            {
                    Config.WriteToLog("Exception in remoting : " + e.ToString(), Level.CONFIG, 0);
                Config.WriteToLog("Indepth/.NET agent has failed to start properly. Detailed error message in log file",
                Level.WARNING, 8030008);
            }
        }

        /// <summary>
        /// Deletes at most one file per call: the oldest matching file by creation time, plus a
        /// companion named the same with "_ok" appended. This happens only when the number of
        /// matches has reached the threshold. For example, with a threshold of 100, exactly 100
        /// files lead to the oldest being removed and 99 remaining. A threshold of 0 disables the
        /// cleanup.
        /// </summary>
        private static void FilesCleanup(string folderName, string prefix, string suffix, int threshold)
        {
                Config.WriteToLog("In FilesCleanup...", Level.FINER, 0);

            if (threshold == 0)
            {
                return;
            }

            DateTime minCreationTime = DateTime.MaxValue;
            FileInfo targetFile = null;
            FileInfo okToSendFile = null;
            int n = 0;

            try
            {
                DirectoryInfo dir = new DirectoryInfo(folderName);
                // The pattern is prefix + "*." + suffix, so "activity" and "xml" match
                // activity*.xml.
                FileInfo[] fileInfo = dir.GetFiles(prefix + "*." + suffix);

                foreach (FileInfo curr in fileInfo)
                {
                    n++;
                    if (curr.CreationTime < minCreationTime)
                    {
                        minCreationTime = curr.CreationTime;
                        targetFile = curr;
                        // The folder name is joined straight to the file name, so callers must
                        // pass a trailing separator. Every caller here does, giving for example
                        // ...\activity\activity1.xml_ok.
                        okToSendFile = new FileInfo(folderName + curr.Name + "_ok");
                    }
                }

                // The count includes the file that is about to be deleted, so deletion starts once
                // n equals the threshold.
                if (n >= threshold)
                {
                    try
                    {
                        if (targetFile != null)
                        {
                            targetFile.Delete();
                            Config.WriteToLog(targetFile.Name + " was deleted at cleanup", Level.FINER, 0);
                        }

                        if (okToSendFile != null)
                        {
                            okToSendFile.Delete();
                            Config.WriteToLog(okToSendFile.Name + " was deleted at cleanup", Level.FINER, 0);
                        }
                    }
                    catch (Exception ee)
                    {
                        Config.WriteToLog("Exception when trying to delete file " + targetFile.Name + ", ex=" + ee.ToString(), Level.CONFIG, 0);
                    }
                }
            }
            catch
            {
                Config.WriteToLog("Could not find xml files at " + folderName + " for files cleanup", Level.FINER, 0);
            }


        }

        /// <summary>
        /// Queries free space on the drive that holds folderName, converts it to MB, and throws
        /// DiskIsFullException at or below minFreeDiskspace. For example, 5,368,709,120 free bytes
        /// is 5120 MB, and a minimum of 5120 still throws because the test is &lt;=. A minimum of 0
        /// skips the check.
        /// </summary>
        private static void DiskSpaceCheck(string folderName, int minFreeDiskspace)
        {
            Config.WriteToLog("In DiskSpaceCheck...", Level.FINE, 0);

            if (minFreeDiskspace == 0)
            {
                return;
            }

            long currFreeDiskspace = minFreeDiskspace;

            try
            {
                DirectoryInfo dir = new DirectoryInfo(folderName);
                long freeBytesAvailable = 0;
                long totalNumberOfBytes = 0;
                long totalNumberOfFreeBytes = 0;

                // dir.Root.Name gives the drive root, such as "C:\", so the whole volume is
                // measured rather than the folder.
                GetDiskFreeSpaceEx(dir.Root.Name, ref freeBytesAvailable, ref totalNumberOfBytes, ref totalNumberOfFreeBytes);

                Config.WriteToLog("TotalNumberOfFreeBytes: " + totalNumberOfFreeBytes + " = "
                                         + (totalNumberOfFreeBytes / 1024 / 1024 / 1024) + "GB", Level.FINER, 0);

                currFreeDiskspace = totalNumberOfFreeBytes / 1024 / 1024;
            }
            catch(Exception ee)
            {
                Config.WriteToLog("Exception while checking diskspace for " + folderName + ", ex=" + ee.ToString(), Level.CONFIG, 0);
                Config.WriteToLog("Assuming disk if full", Level.CONFIG, 0);
                Config.WriteToLog("Indepth/.NET agent %s have detected low disk space %sMB (minimum required is %sMB), and will shut down",
                Level.WARNING, Config.MSG_ID_I3_DISK_SPACE, "welsadex_dncol_act", "Unknown ", Convert.ToString(minFreeDiskspace));
                throw new DiskIsFullException();
            }

            if (currFreeDiskspace <= minFreeDiskspace)
            {
                Config.WriteToLog("Indepth/.NET agent %s have detected low disk space %sMB (minimum required is %sMB), and will shut down",
                                Level.WARNING, Config.MSG_ID_I3_DISK_SPACE, "welsadex_dncol_act", Convert.ToString(currFreeDiskspace), Convert.ToString(minFreeDiskspace));

                throw new DiskIsFullException();
            }
        }

        /// <summary>
        /// Runs six cleanups and then the disk check. Because of this order, the check sees the
        /// space freed by the deletions. Each folder, prefix and suffix combination is counted
        /// against the threshold on its own, and a DiskIsFullException passes up to Main's loop.
        /// </summary>
        private static void PeriodicCheck()
        {
            FilesCleanup(Config.getI3Root() + @"\products\dotnet\data\activity\", "activity", "xml", Config.getMaxFilesCleanupThreshold());
            FilesCleanup(Config.getI3Root() + @"\products\dotnet\data\activity\", "DN", "dok", Config.getMaxFilesCleanupThreshold());

            FilesCleanup(Config.getI3Root() + @"\products\dotnet\smartlink\", "DN", "dsa", Config.getMaxFilesCleanupThreshold());
            FilesCleanup(Config.getI3Root() + @"\products\dotnet\smartlink\", "DN", "dok", Config.getMaxFilesCleanupThreshold());

            FilesCleanup(Config.getI3Root() + @"\products\dotnet\smartlink\hash\", "DN", "hsa", Config.getMaxFilesCleanupThreshold());
            FilesCleanup(Config.getI3Root() + @"\products\dotnet\smartlink\hash\", "DN", "hok", Config.getMaxFilesCleanupThreshold());

            DiskSpaceCheck(Config.getI3Root(), Config.getMinFreeDiskspace());
        }
    } // class ActivityCollector 

    /// <summary>
    /// Thrown only by DiskSpaceCheck, as the signal for Main to leave its periodic loop.
    /// </summary>
    internal sealed class DiskIsFullException : Exception
    {
        public DiskIsFullException()
        {

        }
    }  // class DiskIsFullException
} // namespace

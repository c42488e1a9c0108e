using System.IO;
using System.Threading;


using Alvovio.APM.I4DotNet.Collector.InfraWrappers;

namespace Alvovio.APM.I4DotNet.Collector.Tracker
{
    /// <summary>
    /// This Class checks the specified debug file to see if the debug mode for Smartlink.
    /// is set or not.
    /// </summary>
    public class ConfigurationTimerTask {
        private int interval;
        private string debugFileName;

        /// <summary>
        /// logging messages
        /// </summary>
        private const string LOGGING_ENABLED_MESSAGE = "Enabling Smartlink debug logging";
        private const string LOGGING_DISABLED_MESSAGE = "Disabling Smartlink debug logging";

        /// <summary>
        /// Constructor
        /// </summary>
        public ConfigurationTimerTask() {
            // The setting is in seconds; the sleep below takes milliseconds.
            interval = Tracker.SmartlinkCheckDebugInterval * 1000;
            this.debugFileName = Tracker.I3Root + "\\products\\insight\\tacdebug\\" + Tracker.InstanceID + "_DN_tac_debug_on";
            Tracker.WriteToLog("Smartlink debugMode check interval is " + interval, 0, Level.FINE);
        }

        public long getInitialSleepTime() {
            return 10*1000;
        }

        /// <summary>
        /// Polls the debug file while smartlink is enabled
        /// </summary>
        public void Run()
        {
            // The task ends once smartlink is disabled. Because of the sleep, that can take up to
            // one full interval.
            while (isColoringEnabled()) {
                bool debugMode = debugFileExistsOnDisk();

                // The flag is re-checked so that debug mode is not changed after smartlink has
                // been turned off during the file check.
                if (debugMode && isColoringEnabled()) {
                    Tracker.WriteToLog(LOGGING_ENABLED_MESSAGE, 0, Level.FINE);
                    SmartlinkManager.DebugMode = true;
                } else if (!debugMode && isColoringEnabled()) {
                    Tracker.WriteToLog(LOGGING_DISABLED_MESSAGE, 0, Level.FINE);
                    SmartlinkManager.DebugMode = false;
                }

                // No exception handling here, so an interrupt ends Run with an exception.
                System.Threading.Thread.Sleep(interval);
            }
        }

        /// <summary>
        /// Check if the smartlink is enabled
        /// </summary>
        /// <returns> True if the smartlink is enabled else returns false</returns>
        public static bool isColoringEnabled() {
            return Tracker.SmartlinkEnabled;
        }

        /// <summary>
        /// Check if the debug file is present in the tacdebug folder
        /// </summary>
        /// <returns> True if the debug file is present in the tacdebug folder</returns>
        private bool debugFileExistsOnDisk() {
            return File.Exists(this.debugFileName);
        }
    }
}

/*
 * Measures wall-clock time from construction until end is called, and logs the action name with
 * the elapsed time in seconds at Info level.
 */
using System;
using com.precise.shared.logger;

namespace com.precise.shared.ad_installer_toolkit
{
    /// <summary>
    /// Summary description for ExecutionTimer.
    /// </summary>
    class ExecutionTimer
    {
        private string m_actionName;
        private DateTime m_start;
        private DateTime m_end;
        public ExecutionTimer(string actionName)
        {
            m_actionName = actionName;
            m_start = DateTime.Now;
        }

        /// <summary>
        /// Each call logs the time since construction, so calling it twice logs two growing
        /// durations. For example, a start at 10:00:00 and a call at 10:00:02.5 logs 2.5 seconds.
        /// </summary>
        public void end()
        {
            m_end = DateTime.Now;
	        TimeSpan span = m_end - m_start;

            clsLogger.log("Execution Duration: Action: " + m_actionName + ". Duration: " + span.TotalSeconds + " seconds.", clsLogger.LogLevels.Info);
        }


    }
}

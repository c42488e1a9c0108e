/*
 * Level wraps an integer severity id, and the static instances run from 10 (ALL) to 80 (SEVERE) in
 * steps of 10. isLogging compares two ids so that a threshold level admits messages at or above
 * it.
 */
namespace Alvovio.APM.I4DotNet.Collector.InfraWrappers
{
    public sealed class Level
    {
        private int m_level;    //see LoggerConfig.psin_log_level_t for values

        public static Level ALL = new Level(10);
        public static Level FINEST = new Level(20);
        public static Level FINER = new Level(30);
        public static Level FINE = new Level(40);
        public static Level CONFIG = new Level(50);
        public static Level INFO = new Level(60);
        public static Level WARNING = new Level(70);
        public static Level SEVERE = new Level(80);

        public Level (int level)
        {
            m_level = level;
        }

        public int getLevelId()
        {
            return m_level;
        }

        /// <summary>
        /// True when this level's id is at most the other's. With a threshold of FINE (40),
        /// isLogging admits INFO (60) and FINE itself but not FINER (30).
        /// </summary>
        public bool isLogging(Level other)
        {
            if (m_level <= other.m_level)
            {
                return true;
            }
            return false;
        }

    }
}

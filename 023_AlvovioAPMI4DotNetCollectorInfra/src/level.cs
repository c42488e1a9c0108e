/*
 * Wraps a numeric level id and compares two of them; the static fields give the fixed ids 10 to 80
 * in steps of 10.
 */
using System;

namespace Alvovio.APM.I4DotNet.Collector.InfraWrappers
{
    // Summary:
    //     Level as defined in c source code.
    public sealed class Level
    {
        private int m_level;

        //ctor
        public Level
        (
            int level
        )
        {
            m_level = level;
        }

        //getlevel
        public int getLevelId()
        {
            return m_level;
        }

        public Boolean isLogging(
            Level other
            )
        {
            // True when this id is at or below the other's: INFO (60).isLogging(WARNING (70)) is
            // true, while INFO.isLogging(FINE (40)) is false.
            if (this.m_level <= other.m_level)
            {
                return (true);
            }
            return (false);
        }

        public static Level ALL = new Level(10);
        public static Level FINEST = new Level(20);
        public static Level FINER = new Level(30);
        public static Level FINE = new Level(40);
        public static Level CONFIG = new Level(50);
        public static Level INFO = new Level(60);
        public static Level WARNING = new Level(70);
        public static Level SEVERE = new Level(80);
    }
}

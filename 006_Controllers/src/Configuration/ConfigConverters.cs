/*
 * Converts a TimeSpan to its tick count, in 100-nanosecond units.
 */
using System;

using System.Xaml; 

namespace Controllers.Configuration
{
        public class ConfigConverters
    {
        static public long ToNumber(TimeSpan value)
        {
            return value.Ticks;
        }
    }
}

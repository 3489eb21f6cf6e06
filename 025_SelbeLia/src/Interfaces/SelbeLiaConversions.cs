/*
 * Converts between the two 32-bit halves of a _FILETIME and a UTC DateTime. A zero tick count on
 * either side maps to the other side's zero (DateTime.MinValue or an all-zero FILETIME), not to
 * the 1601 epoch.
 */
using System;
using SelbeLiaLib;

namespace SelbeLia.Interfaces
{
    public static class SelbeLiaConversions
    {
        //	Represents the number of 100-nanosecond intervals 
        //	that have elapsed since 12:00 midnight, January 1, 1601
        public static DateTime FILETIMEToDateTimeUtc(this _FILETIME ftTime)
        {
            Int64 longTick = ((((Int64)ftTime.dwHighDateTime) << 32) + (Int64)ftTime.dwLowDateTime);

            if (0 == longTick)
                return DateTime.MinValue;
            else
                return DateTime.FromFileTimeUtc(longTick);
        }
        public static _FILETIME DateTimeUtcToFILETIME(DateTime time)
        {
            _FILETIME retTime = new _FILETIME();

            // DateTime.MinValue has zero ticks and lies before 1601, which ToFileTimeUtc would
            // reject, so it is mapped to zero directly.
            if (0 == time.Ticks)
                retTime.dwHighDateTime = retTime.dwLowDateTime = 0;
            else
            {
                long ll = time.ToFileTimeUtc();
                retTime.dwHighDateTime = (UInt32)(ll >> 32);
                retTime.dwLowDateTime = (UInt32)ll;
            }
            return retTime;
        }
    }

}

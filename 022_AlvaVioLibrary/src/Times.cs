/*
 * Builds once, before first use, a shared table mapping five TimeSpans members to one unit each,
 * from one millisecond to one day; looking up a key that was not added throws
 * KeyNotFoundException.
 */
#region

using System;
using System.Collections.Generic;

#endregion

#pragma warning disable 1591

namespace AlvaVio.Library
{
    public static class Times
    {

        public static Dictionary<TimeSpans, TimeSpan> Time;
        static Times()
        {
            Time = new Dictionary<TimeSpans, TimeSpan>();
            Time.Add(TimeSpans.Миллисекунда, TimeSpan.FromMilliseconds(1));
            Time.Add(TimeSpans.Секунда, TimeSpan.FromSeconds(1));
            Time.Add(TimeSpans.Минута, TimeSpan.FromMinutes(1));
            Time.Add(TimeSpans.Час, TimeSpan.FromHours(1));
            Time.Add(TimeSpans.День, TimeSpan.FromDays(1));
        }

        
    }
}

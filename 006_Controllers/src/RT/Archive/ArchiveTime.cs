/*
 * Converts between a UTC DateTime and an 8-byte archive timestamp: year minus 1900, month, day,
 * hour, minute, second, then a 16-bit millisecond in BitConverter byte order.
 */
using System;

namespace Controllers.RT.Archive
{
	public class ArchiveTime
	{
		public static DateTime ArchiveTimeToDateTime(byte[] bytes, int startIndex)
		{
			int year = bytes[startIndex] + 1900;
			int month = bytes[startIndex + 1];
			int day = bytes[startIndex + 2];
			int hour = bytes[startIndex + 3];
			int minute = bytes[startIndex + 4];
			int second = bytes[startIndex + 5];
			int millisecond = BitConverter.ToInt16(bytes, startIndex + 6);
			return new DateTime(year, month, day, hour, minute, second, millisecond, DateTimeKind.Utc);
		}

        public static byte[] DateTimeToArchiveTime(DateTime time)
	    {
            var bytes = new byte[8];
            // A DateTime with zero ticks is encoded as eight zero bytes.
            if (time.Ticks != 0)
            {
                // The year is kept modulo 256, e.g. 2024 gives 124, so years past 2155 wrap.
                bytes[0] = (byte)((time.Year - 1900) % 256);
                bytes[1] = (byte)time.Month;
                bytes[2] = (byte)time.Day;
                bytes[3] = (byte)time.Hour;
                bytes[4] = (byte)time.Minute;
                bytes[5] = (byte)time.Second;
                var ms = BitConverter.GetBytes((short)time.Millisecond);
                bytes[6] = ms[0];
                bytes[7] = ms[1];
            }
            return bytes;            
        }
	}
}

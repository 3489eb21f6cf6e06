/*
 * Small helpers for empty strings, bit flags and polling a condition until a timeout.
 */
using System;
using System.Security.Cryptography;
using System.Threading;

namespace AlvaVio.Library
{
    public class Utils
    {
        public static bool IsEmpty(string s)
        {
            return (s == null) || (s.Length == 0);
        }

        // изменить значение флага
        public static uint SetFlag(uint value, uint flag, bool on)
        {
            if (on)
            {
                value |= flag;
            }
            else
            {
                value &= ~flag;
            }
            return value;
        }

        // построение битовой маски
        public static uint Mask(int value)
        {
            // Value 3 gives 8; value 31 gives 0x80000000 after the uint cast.
            return (uint)(1 << value);
        }

        public static bool WaitForCondition(Func<bool> condition, TimeSpan timeout)
        {
            var currentTime = DateTime.UtcNow;
            while (true)
            {
                // The condition is checked before the timeout, so it runs at least once even with
                // a zero timeout; checks come about 50 ms apart.
                if (condition())
                {
                    return true;
                }
                Thread.Sleep(50);
                if (DateTime.UtcNow - currentTime >= timeout)
                {
                    break;
                }
            }
            return false;
        }

    }
}

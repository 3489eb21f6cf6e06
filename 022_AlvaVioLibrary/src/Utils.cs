/*
 * Small helpers for empty strings, uint bit flags, polling a condition until a timeout, and
 * building a short assembly-qualified type name.
 */
using System;
using System.Threading;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows;
using System.Collections.Concurrent;
using System.Windows.Forms;
using System.Management;


using System.Reflection;

namespace AlvaVio.Library
{
    public class Utils
    {
        public static bool IsEmpty(string s)
        {
            return s == null || s.Length == 0;
        }
        public static uint SetFlag(uint value, uint flag, bool on)
        {
            // e.g. SetFlag(0b1010, 0b0010, false) gives 0b1000, while with on set to true the
            // value stays 0b1010.
            return on ? value | flag : value & ~flag;
        }
        public static uint Mask(int value)
        {
            // C# masks a uint shift count to its low 5 bits, so Mask(32) gives 1, not 0.
            return 1u << value;
        }
        public static bool WaitForCondition(Func<bool> condition, TimeSpan timeout)
        {
            DateTime tmBegin = DateTime.UtcNow;
            do
            {
                // The condition runs at least once even with a zero timeout, then again about
                // every 50 ms until the timeout has passed; the calling thread blocks the whole
                // time.
                if (condition()) return true;
                // Задержка, для разгрузки процессора.
                Thread.Sleep(50);
            } while (DateTime.UtcNow - tmBegin < timeout);
            return false;
        }
        public static string GetTypeNameWithAssembly(Type type)
        {
            // Produces, e.g., "Ns.Type, AsmName" with no version or key token.
            return type.FullName + ", " + type.Assembly.GetName().Name;
        }
        
    }


}

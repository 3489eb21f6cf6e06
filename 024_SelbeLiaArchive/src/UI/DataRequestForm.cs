using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace SelbeLia.Archive.UI
{
    /// <summary>
    /// Ожидание данных архива.
    /// </summary>
    public class DataRequestForm : Form
    {
        /// <summary>
        /// Ожидает выполнения условия не дольше timeout; возвращает false, если условие не выполнилось.
        /// </summary>
        public static bool Wait(TimeSpan timeout, Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed >= timeout)
                    return false;
                Thread.Sleep(10);
            }
            return true;
        }
    }
}

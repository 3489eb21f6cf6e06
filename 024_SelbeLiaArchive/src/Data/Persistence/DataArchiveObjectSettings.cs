/*
 * Per-pin archive setting overrides, held as inheritable values, plus an object-settings class
 * that has no members.
 */
using AlvaVio.Library.Inheritable;
using System.Windows.Forms;
using System.Timers;
using SelbeLia.Common;
using SelbeLia.Hlp;
using SelbeLiaLib;
using Timer = System.Timers.Timer;

namespace SelbeLia.Archive.Data.Persistence
{
    public class ArchiveParamTypeRedefinitions
    {

        public Inheritable<double> Deadband = new Inheritable<double>();
        public Inheritable<bool> WriteLastSessionValue = new Inheritable<bool>();
        public Inheritable<bool> WriteByTime = new Inheritable<bool>();
        public Inheritable<bool> WriteByChange = new Inheritable<bool>();
        public Inheritable<bool> WritePrePeriodValue = new Inheritable<bool>();
        public Inheritable<int> PeriodForceWrite = new Inheritable<int>();
        /// <summary>
        /// PeriodForceWrite is held in milliseconds here. Time-based writing with a 0 period means
        /// that every value is written.
        /// </summary>
        public bool WriteAllValues { get { return WriteByTime.Value && PeriodForceWrite.Value == 0; } }

    }

    internal class DataArchiveObjectSettings
    {
      
    }
}

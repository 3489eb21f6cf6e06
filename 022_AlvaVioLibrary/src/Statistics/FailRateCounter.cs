/*
 * Extends the base rate counter with failure counts. Successes go through `Tick` and failures
 * through `FailTick`, and the per-period failure count rolls over in the overridden `Calc`
 * together with the base counters.
 */
using System;
using System.ComponentModel;

namespace AlvaVio.Library.Statistics
{
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class FailRateCounter:RateCounter
    {
        private int _countFail;
        private int _allCountFail;
        private int _lastPeriodCountFail;
        public FailRateCounter()
        {
        }
        public void FailTick()
        {
            // Reading `Period` already runs the base `Check`, which rolls over through the
            // overridden `Calc` when the period has elapsed. This comparison then sees the fresh
            // start time.
            if (DateTime.UtcNow - _periodStart > Period)
            {
                Calc();
            }
            _countFail++;
            _allCountFail++;
        }
        [DisplayName("Ошибок за период")]
        public double LastPeriodCountFail
        {
            get
            {
                // Divides by the configured `Period`, not by the measured real period that the
                // base `LastPeriodCount` uses.
                return (double)(_lastPeriodCountFail) / Period.TotalMinutes;
            }
        }

        protected override void Calc()
        {
            _lastPeriodCountFail = _countFail;
            _countFail = 0;
            base.Calc();
        }

        public override string ToString()
        {
            int allMessages = _allCountFail + AllCount;
            // The percentage uses integer division: 3 failures and 7 successes give 3*100/10 = 30.
            // The middle figure is the total rate of successes plus failures.
            return String.Format("Ошибок {0}% {1:f2}/{2:f2} за мин, всего:{3}/{4}", allMessages == 0 ? "N/A" : ((_allCountFail * 100) / allMessages).ToString()
                , LastPeriodCountFail, LastPeriodCount + LastPeriodCountFail, _allCountFail, allMessages);
        }
    }
}

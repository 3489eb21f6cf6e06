/*
 * Extends the period statistics with live pin counts for the driver's global group. NumberOfItems
 * counts the pins whose GetExternalReference returns true, and AllExtRefPinRate divides that count
 * by the group size.
 */
using System;
using System.ComponentModel;
using AlvaVio.Library;

namespace Controllers.RT.Statistics
{
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class FullScanPeriodStatistics : PeriodStatistics
    {
        private readonly ControllerDriver _driver;

        public FullScanPeriodStatistics(ControllerDriver driver)
        {
            _driver = driver;
        }

        [DisplayName("Процент опрашиваемых параметров")]
        public string AllExtRefPinRate
        {
            get
            {
                var globalGroupCount = _driver.ProxyFB.GlobalGroup.Count;
                if (globalGroupCount == 0)
                    return "0%";

                // The ratio is rounded to two places before scaling, e.g. 30 of 40 pins gives
                // 0.75, shown as 75.00%.
                var pinRate = (double)NumberOfItems / globalGroupCount;
                return string.Format("{0:f2}%", Math.Round(pinRate, 2) * 100);
            }
        }
        
        [DisplayName("Количество опрашиваемых элементов")]
        public override int NumberOfItems
        {
            get
            {
                var count = 0;
                // One timestamp serves the whole loop, so every pin is judged at the same instant.
                // The count is recomputed on each read.
                var utcNow = DateTime.UtcNow;
                foreach (ControllerPin pin in _driver.ProxyFB.GlobalGroup)
                {
                    if (pin.GetExternalReference(utcNow))
                        count++;
                }
                return count;
            }
        }
    }
}

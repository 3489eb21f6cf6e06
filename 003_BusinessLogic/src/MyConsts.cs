/*
 * Shared constants: a mutex name, the log folder under the working folder, and the interval labels
 * offered for interval document requests.
 */
using SelbeLia.Common;

namespace BusinessLogic
{
    public class MyConsts
    {
        public const string ScadaMutexName = @"{940F1354-AEBB-4aa1-A5B2-9873200EE768}"; //взято из SelbeLia.UI.BaseUIElements.InternetClient.Client.WebBrowserEmulator.SharedMethods.ScadaMutexName
        
        public static string ScadaLogFolder
        {
            get
            {
                return System.IO.Path.Combine(Locations.ScadaWorkingFolder, "sys_log");
            }
        }

        public const string ThreeDays = "3 дня";
        public const string TenDays = "10 дней";
        public const string ThirtyDays = "30 дней";

        public static string[] Intervals
        {
            get
            {
                // A new array on each call, so callers cannot change the shared list;
                // IntervalContentRequest checks values against it and maps each label in its own
                // switch, so both must be edited together.
                return new string[]
                {
                    "1 минута",
                    "15 минут",
                    "1 час",
                    "1 смена",
                    "1 сутки",
                    ThreeDays,
                    TenDays,
                    ThirtyDays,
                };
            }
        }
    }
}

/*
 * Picks the processing setting that applies to a value, based on its PinQuality code. The
 * constructor fills two fixed default lists, one for integral aggregates and one for all others,
 * and Default chooses between them by AggregateType on each access. GetSetting first checks the
 * last-session flag in the code's upper byte. Otherwise it sorts the code by its OPC quality bits
 * into bad, uncertain or good. Each branch searches User first and falls back to Default, and
 * exactly one setting must match, or an Exception is thrown.
 */
using System;
using System.Collections.Generic;
using SelbeLia.Archive.Aggregates;
using SelbeLia.Hlp.Pins;

namespace SelbeLia.Archive.Data.Aggregates
{
    /// <summary>
    /// Настройки графика(по умолчанию + пользователь).
    /// </summary>
    public class ProcessingSettings
    {
        /// <summary>
        /// Тип агрегата.
        /// </summary>
        public AggregateType AggregateType { get; set; }

        /// <summary>
        /// Включать границы периода интегрирования
        /// </summary>
        public bool IncludeIntervalBounds { get; set; }

        /// <summary>
        /// Метод численного интегрирования.
        /// </summary>
        public NumericalIntegrationMethod IntegrationMethod { get; set; }

        /// <summary>
        /// Конвертировать в "Null" значения со статусом "Плохо".
        /// </summary>
        public bool ConvertBadValuesToNull { get; set; }

        /// <summary>
        /// Настройка по умолчанию.
        /// </summary>
        public List<ProcessingSetting> Default
        {
            // The list is chosen on every read, so changing AggregateType after construction
            // switches which defaults apply.
            get { return IsIntegralAggregate(AggregateType) ? _integralSettings : _allSettings; }
        }

        private readonly List<ProcessingSetting> _integralSettings = new List<ProcessingSetting>();

        private readonly List<ProcessingSetting> _allSettings = new List<ProcessingSetting>();

        /// <summary>
        /// Настройка пользователя.
        /// </summary>
        public List<ProcessingSetting> User { get; set; }
        
        /// <summary>
        /// The parameterless constructor fills both default lists; the other constructor starts
        /// from it, so a lookup that finds no user setting falls back to Default.
        /// </summary>
        public ProcessingSettings()
        {
            User = new List<ProcessingSetting>();

            IntegrationMethod = NumericalIntegrationMethod.LeftRectangle;
            ConvertBadValuesToNull = false;
            IncludeIntervalBounds = true;

            // Each list holds one entry per case: last session, 0x00C0, 0x0000 and 0x0040. Lookups
            // require exactly one match per case, so adding a second entry for the same quality
            // makes GetSetting throw.
            _integralSettings.Add(new ProcessingSetting(0x2000, IgnoreValues.No, IntegrationMode.IntegrateBefore, ResultQualityType.Good));    // 00 - Bad and last session 
            _integralSettings.Add(new ProcessingSetting(0x00C0, IgnoreValues.No, IntegrationMode.IntegrateAll, ResultQualityType.Good));       // 11 - Plc
            _integralSettings.Add(new ProcessingSetting(0x0000, IgnoreValues.No, IntegrationMode.IntegrateAll, ResultQualityType.Good));       // 00 - Bad and not last session
            _integralSettings.Add(new ProcessingSetting(0x0040, IgnoreValues.No, IntegrationMode.IntegrateAll, ResultQualityType.Good));       // 01 - Plc or Ram


            _allSettings.Add(new ProcessingSetting(0x2000, IgnoreValues.Yes, ResultQualityType.Good));                     // Последняя сессия
            _allSettings.Add(new ProcessingSetting(0x00C0, IgnoreValues.No, ResultQualityType.Good));                // 11 - Плк
            _allSettings.Add(new ProcessingSetting(0x0000, IgnoreValues.No, ResultQualityType.Good));                // 00 - Плохо
            _allSettings.Add(new ProcessingSetting(0x0040, IgnoreValues.No, ResultQualityType.Good));                // 01 - Плк или Ram
        }

        /// <summary>
        /// Конструктор сохраняющий пользовательские настройки.
        /// </summary>
        public ProcessingSettings(AggregateType aggregateType, bool convertBadValuesToNull, List<ProcessingSetting> userSettings)
            : this()
        {
            AggregateType = aggregateType;
            ConvertBadValuesToNull = convertBadValuesToNull;
            // userSettings replaces the empty list created by this(). Passing null makes later
            // GetSetting calls throw a NullReferenceException at User.Count.
            User = userSettings;
        }

        /// <summary>
        /// Получает настройку в соответствии с кодом PinQuality.
        /// </summary>
        /// <param name="code"> код PinQuality </param> 
        public ProcessingSetting GetSetting(uint code)
        {
            // Only the upper byte is tested for the last-session flag, and when that flag is set
            // the OPC quality bits are ignored.
            if ((((ushort)((code & 0xFF00) & (ushort)Hlp.Pins.MSQualityBits.LastSessionValue)) > 0))
                // Проверка признака последней сессии
                return GetSettingLastSession();
            return GetSettingNotLastSession(code);
        }

        private ProcessingSetting GetSettingLastSession()
        {
            List<ProcessingSetting> settings = null;
            if (User.Count > 0)
                settings = User.FindAll(s => s.LastSession == true);
            // A missing or empty User match falls back to Default.
            if ((settings == null) || (settings.Count == 0)) settings = Default.FindAll(s => s.LastSession == true);
            // Both more than one match and no match throw, so the lists must hold exactly one
            // last-session entry.
            if (settings.Count > 1)
                throw new Exception("if (settings.Count > 1)");
            if (settings.Count == 0)
                throw new Exception("if (settings.Count == 0)");

            return settings[0];
        }

        private ProcessingSetting GetSettingNotLastSession(uint code)
        {
            // Bits 0x00C0 carry the quality: 0x0000 is bad, 0x0040 is uncertain, and 0x0080 or
            // 0x00C0 take the good path. For example, 0x0043 is uncertain, while 0x00C0 sets
            // neither flag and goes to the Good lookups.
            bool quality_bad = (code & 0x00C0) == 0x0000;
            bool quality_masterarchive = (code & 0x00C0) == 0x0040;

            List<ProcessingSetting> settings = null;

            if (User.Count > 0)
            {
                if (quality_bad)
                    settings = User.FindAll(s => s.LastSession == false &&
                                                 s.OpcQualityBits == OpcQualityBits.Bad);

                if (quality_masterarchive)
                    settings = User.FindAll(s => s.LastSession == false &&
                                                 s.OpcQualityBits == OpcQualityBits.Uncertain);
            }

            // A User search that found nothing leaves an empty list rather than null, so the
            // Default search still runs.
            if (settings == null || settings.Count == 0)
            {
                if (quality_bad)
                    settings = Default.FindAll(s => s.LastSession == false &&
                                                    s.OpcQualityBits == OpcQualityBits.Bad);

                if (quality_masterarchive)
                    settings = Default.FindAll(s => s.LastSession == false &&
                                                    s.OpcQualityBits == OpcQualityBits.Uncertain);
            }

            // For Good quality the user settings are consulted first, then the Good fallback
            // reads Default.
            if (settings == null && User.Count > 0)
                settings = User.FindAll(s => s.LastSession == false &&
                                             s.OpcQualityBits == OpcQualityBits.Good);

            // For good codes, settings is still null here when User is empty, or an empty list
            // when User has no good entry; either way the search falls to Default.
            if (settings == null || settings.Count == 0)
                settings = Default.FindAll(s => s.LastSession == false &&
                                                s.OpcQualityBits == OpcQualityBits.Good);

            if (settings.Count > 1)
                throw new Exception("if (settings.Count > 1)");
            if (settings.Count == 0)
                throw new Exception("if (settings.Count == 0)");

            return settings[0];
        }

        public static bool IsIntegralAggregate(AggregateType aggregate)
        {
            // Only Integral and IntegralAverage select the integral defaults.
            if (aggregate == AggregateType.Integral || aggregate == AggregateType.IntegralAverage)
                return true;
            return false;
        }
    }
}

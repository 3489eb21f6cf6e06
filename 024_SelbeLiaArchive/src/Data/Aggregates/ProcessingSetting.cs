using System.Xml.Serialization;
using SelbeLia.Hlp.Pins;

namespace SelbeLia.Archive.Data.Aggregates
{
    /// <summary>
    /// Настройка графика для отображения данных.
    /// </summary>
    public class ProcessingSetting
    {
        /// <summary>
        /// PinQuality настройки.
        /// </summary>
        public PinQuality PinQuality { get; set; }

        /// <summary>
        /// Необходимость игнорировать значения меньше интервала.
        /// </summary>
        public IgnoreValues IgnoreValues { get; set; }

        /// <summary>
        /// Метод интегрирования.
        /// Условие с какой сессии интегрировать.
        /// Установливаеться если агрегат относиться к интегральным.
        /// </summary>
        public IntegrationMode IntegrationMode { get; set; }

        /// <summary>
        /// Качество результата.
        /// </summary>
        public ResultQualityType ResultQuality { get; set; }

        /// <summary>
        /// This overload leaves IntegrationMode and ResultQuality at their enum defaults.
        /// </summary>
        public ProcessingSetting(uint code)
        {
            PinQuality = new PinQuality(code);
            IgnoreValues = IgnoreValues.No;
        }

        /// <summary>
        /// IntegrationMode stays at its default here, as it is only meaningful for integral
        /// aggregates.
        /// </summary>
        public ProcessingSetting(uint code, IgnoreValues ignoreValues, ResultQualityType resultQuality)
        {
            PinQuality = new PinQuality(code);
            IgnoreValues = ignoreValues;
            ResultQuality = resultQuality;
        }

        public ProcessingSetting(uint code, IgnoreValues ignoreValues, IntegrationMode mode, ResultQualityType resultQuality)
        {
            PinQuality = new PinQuality(code);
            IgnoreValues = ignoreValues;
            IntegrationMode = mode;
            ResultQuality = resultQuality;
        }

        #region public properties

        /// <summary>
        /// True when the LastSession flag is set in the quality's MS bits; ProcessingSettings
        /// matches on this.
        /// </summary>
        public bool LastSession
        {
            get { return (PinQuality.MSQualityBits & MSQualityBits.LastSessionValue) > 0; }
        }

        public OpcQualityBits OpcQualityBits
        {
            get { return PinQuality.OpcQualityBits; }
        }

        #endregion
    }
}

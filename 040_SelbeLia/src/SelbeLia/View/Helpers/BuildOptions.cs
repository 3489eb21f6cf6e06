/*
 * Holds build settings as public fields with no logic, so nothing here checks ranges or fills in
 * defaults except the DefaultDPI constant.
 */
using SelbeLia.View.Types;

namespace SelbeLia.View.Helpers
{
    public class BuildOptions
    {
        /// <summary>
        /// Fallback DPI value; the DPI field itself stays at zero until something assigns it.
        /// </summary>
        public const double DefaultDPI = 72;

        // Периоды обновления
        public int UpdateHMIInterval;        
        public int FlashHMIInterval;

        // Пароль проекта
        public string Pass;

        public string RedundancyIP;
        public string MainIP;

        public bool OfflineMode; // false - online mode

        public int WebPort;
        public int SessionTime;
        public double DPI;

        public bool RelativeWitdh;
        public bool RelativeHeight;
        public bool FullScreenMode;
        public ProportionTypes ProportionType;

        // Префикс серверной страницы
        public string RequestServerPrefix;

        // Текущий язык проекта
        public string Language;

        // Запрет масштабирования WebTop объекта
        public bool DisableScale;

        public bool PageAdaptation;
        public string DialogFontName;
        public double DialogFontSize;
        public double DialogHeaderSize;
    }
}

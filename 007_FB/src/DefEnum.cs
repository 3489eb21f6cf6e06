using System.ComponentModel;
using AlvaVio.Library;

namespace FB
{
    /// <summary>
    /// Type of variable.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum EMSPinTypes
    {
        /// <summary>
        /// Type of variable is real.
        /// </summary>
        Вещественный = 0,
        /// <summary>
        /// Type of variable is integer.
        /// </summary>
        Целый,
        /// <summary>
        /// type of variable is unsigned integer.
        /// </summary>
        [MyDisplayName("Беззнаковый Целый")]
        БеззнаковыйЦелый,
        /// <summary>
        /// Type of variable is boolean.
        /// </summary>
        Логический,
        /// <summary>
        /// Type of variable is string.
        /// </summary>
        Строковый,
        /// <summary>
        /// Type of lvariable is data and time
        /// </summary>
        Время,
        /// <summary>
        /// Invalid type of variable.
        /// </summary>
        Нет
    }

    /// <summary>
    /// Define FB option
    /// </summary>
    [System.Flags]
    public enum FBItemOptions
    {
        /// <summary>
        /// No option
        /// </summary>
        None = 0,

        /// <summary>
        /// Option "Archiving"
        /// </summary>
        Archiving = 1, // 0x00000001

        /// <summary>
        /// Option "Disable archiving by change the point"
        /// </summary>
        DisableArchivingByChange = 2, // 0x00000002

        /// <summary>
        /// Option "Set the hot restart to store"
        /// </summary>
        /// При любых обновлениях изменяется версия сервиса горячих точек и конфигурация сохраняется.
        SetStoreHotRestart = 0x04, 
    }

    /// <summary>
    /// Define FB option
    /// </summary>
    [System.Flags]
    public enum FBOptions : uint
    {
        /// <summary>
        /// No option
        /// </summary>
        None = 0,
        /// <summary>
        /// Включение использования режима синхронизации по интервалу. Задается например для модулей ввода вывода
        /// </summary>
        UseScanByTime = 1,
        /// <summary>
        /// Задает возможность включения измерений в RealTime (без необходимости перезагрузки конфигурации)
        /// </summary>
        EnableChangeConfigInRT = 2,
        /// <summary>
        /// Помечает объекты, в функции EnableAll которых передается флаг "реагировать на включение\выключение объекта"
        /// </summary>
        SupportObjectSateChanged= 4,
        /// <summary>
        /// Математический блок (значение не задано в дереве: взято следующее свободное после EFBOptions)
        /// </summary>
        Math = 256,
    }

    /// <summary>
    /// Receives the ID of the pin whose value changed.
    /// </summary>
    public delegate void PinChangedHaldler(int pinID);

}

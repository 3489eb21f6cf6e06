/*
 * Time synchronization modes (full, for archives only, or none) with Russian display names from
 * MyDisplayName, shown through LocalizedEnumConverter; the values 0 to 2 are explicit.
 */
using System.ComponentModel;
using System.Windows.Forms;
using AlvaVio.Library;
using Controllers.Configuration;
using FB.TreeStruct;
using FB.VisualFB;
using SelbeLia.Hlp;

namespace Controllers.ControllerTypes
{
    [TypeConverter(typeof(LocalizedEnumConverter<TimeSyncMethod>))]
    public enum TimeSyncMethod
    {
        [MyDisplayName("Полная")]
        Full = 0,
        [MyDisplayName("Для архивов")]
        ForArchive = 1,
        [MyDisplayName("Не выполнять")]
        None = 2
    }
}

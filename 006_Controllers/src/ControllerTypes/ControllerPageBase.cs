using System.ComponentModel;
using System.Windows.Forms;
using AlvaVio.Library;
using AlvaVio.Library.Designers;
using AlvaVio.Library.Json;
using AlvaVio.Library.Native;
using AlvaVio.Library.UIControls;
using Controllers.Configuration;
using Controllers.DefaultForms;
using FB.TreeStruct;
using FB.TreeStruct.Parameters;
using FB.VisualFB;
using FB.VisualFB.CommonValues;
using FB.VisualFB.Module;
using SelbeLia.Hlp;
using SelbeLia.Script.Extender;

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

    [TypeConverter(typeof(LocalizedEnumConverter<ShowTerminalWindowMode>))]
    public enum ShowTerminalWindowMode
    {
        [MyDisplayName("В окне")]
        ShowWindow = 0,
        [MyDisplayName("Запись в файл")]
        WriteToFile = 1,
        [MyDisplayName("Не отображать")]
        None = 2
    }
}

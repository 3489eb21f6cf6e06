/*
 * Formats for controller time, with Russian display names. ExtraBlockProps writes nothing for UTC
 * and only the format code for LocalController. For LocalComputer it also writes the computer's
 * base offset, and for LocalCustom the configured hours, both converted to seconds.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml.Serialization;
using AlvaVio.Library;
using SelbeLia.Resources.Localization;
using SelbeLia.Common;
using Controllers.Configuration;
using Controllers.ModuleTypes;
using Controllers.Ports;
using Controllers.Protocols.ModbusMaster;
using Controllers.Protocols.TREI5B05;
using FB;
using FB.TreeStruct;
using FB.VisualFB;
using SelbeLia.Hlp;
using SelbeLiaLib;
using Newtonsoft.Json;

namespace Controllers.ControllerTypes
{
    [TypeConverter(typeof(LocalizedEnumConverter<ControllerTimeFormat>))]
    public enum ControllerTimeFormat
    {
        [MyDisplayName("UTC")]
        UTC = 0,
        [MyDisplayName("Локальное время узла")]
        LocalController = 1,
        [MyDisplayName("Локальное время с часовым поясом компьютера")]
        LocalComputer = 2,
        [MyDisplayName("Локальное время с заданным часовым поясом")]
        LocalCustom = 3,
    }


}

using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml.Serialization;
using AlvaVio.Library;
using AlvaVio.Library.Designers;
using AlvaVio.Library.Json;
using SelbeLia.Resources.Localization;
using AlvaVio.Library.Security;
using Controllers.Maintance.Security;
using SelbeLia.Common;
using Controllers.Commands.Items;
using Controllers.Configuration;
using Controllers.DefaultForms;
using Controllers.ModuleTypes;
using Controllers.Ports;
using Controllers.ProtocolDrivers.JSON;
using Controllers.Protocols.ModbusMaster;
using Controllers.Protocols.TREI5B05;
using Controllers.Protocols.Transparent;
using FB;
using FB.Plugin;
using FB.TreeStruct;
using FB.VisualFB;
using SelbeLia.Hlp;
using SelbeLia.Plugins.SCADADesigner.ListViewTransformer;
using SelbeLia.Plugins.SCADADesigner.ListViewTransformer.TransformerRules;
using SelbeLiaLib;
using Newtonsoft.Json;
using TranslatorST.ComposeTypes;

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

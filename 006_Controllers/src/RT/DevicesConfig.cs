using System;
using System.Xml.Serialization;
using Controllers.Configuration.OtherControllerConnections;
using AlvaVio.Library;
using AlvaVio.Library.Comparers;
using AlvaVio.Library.Designers;
using AlvaVio.Library.IO;
using AlvaVio.Library.Mathematical;
using SelbeLia.Common;
using AlvaVio.Library.Properties;
using AlvaVio.Library.ScaleLibrary;
using Controllers.Configuration;
using Controllers.ControllerTypes;
using Controllers.DefaultForms;
using Controllers.Ports;
using FB.TreeStruct.Parameters;
using FB.VisualFB;
using FB.VisualFB.CommonValues;
using FB.VisualFB.CommonValues.Displayable;
using FB.VisualFB.CommonValues.Expressions.Conversion;
using FB.VisualFB.Module;
using FBScriptEngine.MultLanguageTranslator;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Containers;
using SelbeLiaLib;
using Newtonsoft.Json;
using TranslatorST.ComposeTypes;
using FB.Plugin;
using FB.TreeStruct;
using FBScriptEngine;
using FBScriptEngine.AST;
using FBScriptEngine.DataBase;
using Controllers.Commands.Contollers;

namespace Controllers.RT
{
    [Flags]
    public enum ControllerLoadOptions
    {
        NeedRestartConfig = 0x01,
        NeedRestartController = 0x02
    }

    /// <summary>
    /// The values are implicit, 0 to 2.
    /// </summary>
    public enum ConnectionDisconnectReason
    {
        ControllerNotConnected,
        NeedToDisconnect,
        ComandsQueueIsEmpty
    }
}

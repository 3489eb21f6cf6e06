/*
 * Restart requirements as combinable flags, and reasons for dropping a controller connection.
 * NoNeedRestart is 0, so HasFlag(NoNeedRestart) is true for every value; test for it by equality
 * instead.
 */
using System;
using System.Xml.Serialization;
using Controllers.Configuration.OtherControllerConnections;
using AlvaVio.Library;
using AlvaVio.Library.IO;
using SelbeLia.Common;
using Controllers.Configuration;
using Controllers.ControllerTypes;
using Controllers.Ports;
using FB.VisualFB;
using SelbeLia.Hlp;
using SelbeLiaLib;
using Newtonsoft.Json;
using FB.TreeStruct;

namespace Controllers.RT
{
    [Flags]
    public enum ControllerLoadOptions
    {
        NoNeedRestart = 0x00,
        NeedRestartConfig = 0x01,
        NeedRestartController = 0x02
    }

    public enum ConnectionDisconnectReason
    {
        ControllerNotConnected,
        NeedToDisconnect,
        ComandsQueueIsEmpty
    }
}

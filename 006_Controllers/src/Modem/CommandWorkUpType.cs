/*
 * Serializable choice of commands to process (all, priority ones, or none), displayed with Russian
 * names through LocalizedEnumConverter; the values 0 to 2 are explicit.
 */
using System;
using System.ComponentModel;
using AlvaVio.Library;
using SelbeLia.Common;
using Controllers.ControllerTypes;
using Controllers.Ports;
using SelbeLia.Hlp;
using SelbeLiaLib;

namespace Controllers.Modem
{
    [Serializable]
    [TypeConverter(typeof (LocalizedEnumConverter))]
    public enum CommandWorkUpType
    {
        [MyDisplayName("Все")]
        All = 0,
        [MyDisplayName("Приоритетные")]
        Priority = 1,
        [MyDisplayName("Не выполнять")]
        None = 2
    }

}

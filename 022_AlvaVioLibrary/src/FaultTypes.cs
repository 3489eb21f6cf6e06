/*
 * Byte-sized fault flags. OPC combines System and User to give 0x6, and Tasks combines OpcUA and
 * Controller to give 0x60.
 */
using System;

namespace AlvaVio.Library
{
    [Serializable]
    [Flags]
    public enum FaultTypes : byte
    {
        None = 0,
        OK = 0x1,
        System = 0x2,
        User = 0x4,
        OPC = System | User,
        FB = 0x8,
        Network = 0x10,
        Controller = 0x20,
        OpcUA = 0x40,
        Tasks = OpcUA | Controller,
    }
}

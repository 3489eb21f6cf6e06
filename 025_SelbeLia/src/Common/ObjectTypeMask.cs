/*
 * Bit flags classify object types, so several types can be combined and tested with bitwise
 * operations.
 */
using System;

namespace SelbeLia.Common
{
    /// <summary>
    /// Маска типов объектов
    /// </summary>
    [Flags]
    public enum ObjectTypeMask : ulong
    {
        FBPin = 0x00000002,
        FBPout = 0x00000004,
        Value = 0x00000008,
        Command = 0x00000010,
        Parser = 0x00000020,
        Event = 0x00000040,
        SystemRoot = 0x00000080,
        ObjectRoot = 0x00000100,
        Folder = 0x00000200,
        GenericFB = 0x00000400,
        VisualFB = 0x00000800,
        Computer = 0x00001000,
        OPC = 0x00002000,
        DBConnector = 0x00004000,
        DBProc = 0x00008000,
        Controller = 0x00010000,
        ExternalModule = 0x00020000,
        Port = 0x00040000,
        Repeater = 0x00080000,
        InternalModule = 0x00100000,
        OPCHDA = 0x00200000,
        OPCUA = 0x04000000,
        ResourceFB = 0x00400000,
        Group = 0x00800000,
        PinGroup = 0x01000000,
        PoutGroup = 0x02000000,
        /// <summary>
        /// All six members are distinct single bits, so their sum equals their bitwise OR:
        /// 0x02+0x04+0x08+0x10+0x20+0x40 = 0x7E.
        /// </summary>
        MaskVariable = FBPin + FBPout + Value + Command + Parser + Event,
    }
}

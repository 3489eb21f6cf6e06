/*
 * Masks split a flags word: bits 14–15 select the value type, and bits 8–13 hold the value status
 * flags.
 */
using System;

namespace Controllers.Configuration
{
    [Flags]
    public enum TypeFlags
    {
        Float = 0x0000,
        Binary = 0x4000,
        Analog = 0x8000,
        Unknown = 0xC000,
        Mask = 0xC000
    }

    [Flags]
    public enum ValueFlags
    {
        ValueNotDefined = 0x0100,
        ValueBlocked = 0x0200,
        Mask = 0x3f00
    }
}

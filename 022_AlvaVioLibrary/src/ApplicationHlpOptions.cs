/*
 * Bit flags for application helper options; UseAssemblyResolver, bit zero, is the only flag
 * defined.
 */
using System;

namespace AlvaVio.Library
{
    [Flags]
    public enum ApplicationHlpOptions
    {
        UseAssemblyResolver = 0b00000000001,
    }
}

/*
 * Win32 window style bits that can be combined with bitwise OR as flags.
 */
using System;

namespace Melnovio.Controls
{
    [Flags]
    enum WindowStyles : uint
    {
        WS_SYSMENU = 0x00080000,
        WS_MINIMIZEBOX = 0x00020000,
        WS_MAXIMIZEBOX = 0x00010000,
    }
}

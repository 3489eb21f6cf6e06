/*
 * Control state bits; StateFlagDisabledOrInReserv equals 0x3, a mask that covers both the disabled
 * bit and the reserve bit.
 */
using System;

namespace AlvaVio.Library.Gui.Windowless
{
    [Flags]
    public enum ControlStateFlags
    {
        StateFlagDisabled = 0x1,
        StateFlagInReserv = 0x2,
        StateFlagShowFrame = 0x4,
        StateFlagDisabledOrInReserv = StateFlagDisabled | StateFlagInReserv
    }
}

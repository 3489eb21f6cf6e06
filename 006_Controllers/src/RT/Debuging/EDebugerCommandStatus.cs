/*
 * Short-sized debugger command status flags; only bit 0x0002, Stoped, is named.
 */
using System;

namespace Controllers.RT.Debuging
{
    [Flags]
    public enum EDebugerCommandStatus : short
    {
        Stoped = 0x0002,
    }
}

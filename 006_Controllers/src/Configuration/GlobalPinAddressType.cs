/*
 * Addressing modes for global pins, valued 0, 1 and 2 in declaration order.
 */
using System;
using AlvaVio.Library;

namespace Controllers.Configuration
{
    public enum GlobalPinAddressType
    {
        Index,
        UniqueId8,
        Index4
    }
}

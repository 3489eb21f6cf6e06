using System;
using AlvaVio.Library;
using Controllers.Mapping;
using FB.TreeStruct.Parameters;
using AlvaVio.Library.Mathematical;
using AlvaVio.Library.ValueProperties;
using AlvaVio.Library.Designers;

namespace Controllers.Configuration
{
    /// <summary>
    /// The values are implicit, 0 to 2, so do not reorder the members.
    /// </summary>
    public enum GlobalPinAddressType
    {
        Index,
        UniqueId8,
        Index4
    }
}

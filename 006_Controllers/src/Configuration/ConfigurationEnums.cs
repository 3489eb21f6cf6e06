using System;

namespace Controllers.Configuration
{
    [Flags]
    public enum BackupTaskFlags : short
    {
        Main = 0x01,
        Use2Adresses = 0x02
    }

    public enum ControllerArchiveType
    {
        /// <summary>
        /// Negative values, so that they cannot clash with the non-negative numbers.
        /// </summary>
        EventsArchive = -2,
        DataArchive = -1
    }

    public enum ProtocolType : short
    {
        Ethernet = 1,
        Serial = 2
    }

    [Flags]
    public enum TypeFlags
    {
        Float = 0,
        Binary = 0x4000,
        Analog = 0x8000,
        Unknown = 0xC000,
        Mask = 0xC000
    }

    [Flags]
    public enum ValueFlags
    {
        ValueNotDefined = 0x100,
        ValueBlocked = 0x200,
        /// <summary>
        /// Mask covers bits 8 to 13; only two of them are named.
        /// </summary>
        Mask = 0x3F00
    }
}

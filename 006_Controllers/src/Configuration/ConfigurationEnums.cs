/*
 * Configuration enumerations: backup task bits that combine through [Flags], archive kinds with
 * negative codes, and protocol transports stored as short.
 */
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
        EventsArchiveWithoutIndex = -3,
        EventsArchive = -2,
        DataArchive = -1,
        None = 0
    }

    public enum ProtocolType : short
    {
        Ethernet = 1,
        Serial = 2
    }
}

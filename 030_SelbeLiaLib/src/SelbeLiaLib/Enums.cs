/*
 * Defines the enumerations shared with COM components: program feature codes and database provider
 * kinds. Both are marked as equivalent types by scope and name, so the runtime can treat them as
 * the same type as identically identified copies embedded in other assemblies. Their integer
 * values are what crosses the interop boundary, so each member's number matters more than its
 * name.
 */
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
    /// <summary>
    /// Program features.
    /// </summary>
    [TypeIdentifier("e4993182-d1a2-11d2-95b8-000000000000", "SelbeLiaLib.EProgramFeature")]
    public enum EProgramFeature
    {
        /// <summary>
        /// Values run contiguously from 0 to 65 with no gaps, so adding a feature means taking the
        /// next number and moving pfLast along with it.
        /// </summary>
        pfNone = 0,
        pfInternal = 1,
        pfTimeProtection = 2,
        pfKeyProtection = 3,
        pfDemoVersion = 4,
        pfEnableNetwork = 5,
        pfNetClient = 6,
        pfNetView = 7,
        pfUseRedundancy = 8,
        pfMetrology = 9,
        pfPassport = 10,
        pfASL = 11,
        pfOPCHDA = 12,
        pfPLC = 13,
        pfRestrictToOpcCLSID = 14,
        pfSPHERA = 15,
        pfUseEmailChannel = 16,
        pfUseSmsReceiverFb = 17,
        pfUseLibraryTE = 18,
        pfUseArchiveServer = 19,
        pfUseArchiveClient = 20,
        pfUseMySQL = 21,
        pfUseMSSQL = 22,
        pfUseOracle = 23,
        pfUseSybase = 24,
        pfUseInterbase = 25,
        pfUseNewTrend = 26,
        pfUseArchiveExport = 27,
        pfUseNewReport = 28,
        pfUseLibraryVentilation = 29,
        pfUseMasterLinkBase = 30,
        pfUseMasterLinkU = 31,
        pfUsePLC_I7188 = 32,
        pfUsePLC_MFC = 33,
        pfUsePLC_LOM = 34,
        pfUsePLC_I8000 = 35,
        pfUsePLC_WINCON = 36,
        pfUsePLC_ADAM = 37,
        pfUsePLC_ICOP = 38,
        pfUsePLC_WIN32 = 39,
        pfUsePLC_TECON_P06 = 40,
        pfUsePLC_UC7408 = 41,
        pfUsePLC_PLC100 = 42,
        pfUsePLC_OPTION_OTHER_CONTROLLER = 43,
        pfUsePLC_OPTION_RESERV = 44,
        pfUsePLC_OPTION_ARCHIVE = 45,
        pfUsePLC_OPTION_HOTRESTART = 46,
        pfUsePLC_OPTION_MODEM = 47,
        pfUsePLC_OPTION_MODEM_INITCALL = 48,
        pfUsePLCDrv_MODBUS_SLAVE = 49,
        pfUsePLCDrv_LOGIKA = 50,
        pfUsePLCDrv_PULSAR = 51,
        pfUsePLCDrv_MERCURY = 52,
        pfUsePLCDrv_DANFOSS = 53,
        pfUsePLCDrv_MASTER = 54,
        pfUsePLCDrv_SMART_LINK = 55,
        pfUsePLCDrv_PROXY_COM = 56,
        pfUsePLCDrv_MITSUBISHI = 57,
        pfUseMSRT_ASCUE_E = 58,
        pfUseMSRT_ASCUE_Т = 59,
        pfRTLimitedVersion = 60,
        pfUsePLC_OPTION_SMS = 61,
        pfUseLibraryElectricity = 62,
        pfUseMasterLink1 = 63,
        pfUsePLC_PLCDIGI = 64,
        pfUsePLC_PLCTUNE = 65,
        /// <summary>
        /// Alias for the highest value, 65, so a loop from pfNone to pfLast inclusive visits 66
        /// values.
        /// </summary>
        pfLast = pfUsePLC_PLCTUNE,
    }

    /// <summary>
    /// Database provider type.
    /// </summary>
    [TypeIdentifier("e4993182-d1a2-11d2-95b8-000000000000", "SelbeLiaLib.EProviderType")]
    public enum EProviderType
    {
        /// <summary>
        /// Numbered 0 to 5 with no gaps; this is the type of the Provider property on
        /// IAdoConnection.
        /// </summary>
        ptMSSQL = 0,
        ptOracle = 1,
        ptSybase = 2,
        ptInterBase = 3,
        ptMySQL = 4,
        ptFirebird = 5
    }
}

/*
 * Enumerations declared as COM interop types. Each carries a TypeIdentifier with the same scope
 * GUID and its full type name, so the runtime treats it as equivalent to the same-named type from
 * that library. The values cross the interop boundary as plain integers, so changing a member's
 * number changes what the other side receives. Most enumerations number their members in order
 * from zero; EPinDataMode and ERightFlags use bit values meant to be combined.
 */
using System;
using System.Runtime.InteropServices;

namespace SelbeLiaLib {
	#region Enum definitions
	/// <summary>
	/// The scope GUID and the full name together select the library type this enum is made
	/// equivalent to.
	/// </summary>
	[TypeIdentifier("e4993182-d1a2-11d2-95b8-000000000000","SelbeLiaLib.EIDType")]
	public enum EIDType {
			idtID = 0,
			idtRID = 1,
			idtFBID = 2,
	}
	[TypeIdentifier("e4993182-d1a2-11d2-95b8-000000000000","SelbeLiaLib.EItemNameFormat")]
	public enum EItemNameFormat {
			infOnlyKKS = 0,
			infDisplayName = 1,
			infShortName = 2,
			infFullName = 3,
			/// <summary>
			/// infCount is one past the last format, so it equals the number of formats, four.
			/// </summary>
			infCount = 4,
	}
	[TypeIdentifier("e4993182-d1a2-11d2-95b8-000000000000","SelbeLiaLib.EItemPinType")]
	public enum EItemPinType {
			iptDirect = 0,
			iptVisual = 1,
			iptEvent = 2,
	}
	[TypeIdentifier("e4993182-d1a2-11d2-95b8-000000000000","SelbeLiaLib.EKKSUsing")]
	public enum EKKSUsing {
			kksuseGeneral = 0,
			kksuseControlDialog = 1,
			kksuseTooltip = 2,
			kksuseReports = 3,
			kksuseEvents = 4,
			kksuseDocumentWindow = 5,
			kksuseActionList = 6,
			kksuseTrendSource = 7,
			kksuseControlText = 8,
			/// <summary>
			/// kksuseCount equals the nine usages before it, 0 through 8, and can size an array
			/// indexed by usage.
			/// </summary>
			kksuseCount = 9,
	}
	[TypeIdentifier("e4993182-d1a2-11d2-95b8-000000000000","SelbeLiaLib.EParentType")]
	public enum EParentType {
			ptDirect = 0,
			ptInherated = 1,
			ptTreeItem = 2,
			ptFolder = 3,
			ptFB = 4,
			ptArchive = 5,
			ptCycle = 6,
			ptComputer = 7,
			ptRTController = 8,
			ptRTTaskHost = 9,
			ptController = 10,
			ptInstanceObject = 11,
			ptTemplateObject = 12,
	}
	[TypeIdentifier("e4993182-d1a2-11d2-95b8-000000000000","SelbeLiaLib.EPinDataMode")]
	public enum EPinDataMode {
			pdmNotRequired = 0,
			pdmRequired = 1,
			pdmDebug = 2,
			pdmTemporary = 4,
			pdmRequiredDebug = 3,
			pdmRequiredDebugTemporary = 7,
			pdmRequiredTemporary = 5,
			/// <summary>
			/// These bits, 8, 16 and 32, lie above the 1, 2 and 4 bits, so they can be OR-ed with
			/// any combination of them.
			/// </summary>
			pdmSetPriorityToParametor = 8,
			pdmRemovePriorityFromParametor = 16,
			pdmRequiredOnce = 32,
	}
	[TypeIdentifier("e4993182-d1a2-11d2-95b8-000000000000","SelbeLiaLib.EProgramFeature")]
	public enum EProgramFeature {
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
			/// pfLast shares the value 65 with pfUsePLC_PLCTUNE, so it names the highest feature
			/// itself, not one past it.
			/// </summary>
			pfLast = 65,
	}
	[TypeIdentifier("e4993182-d1a2-11d2-95b8-000000000000","SelbeLiaLib.ERightFlags")]
	public enum ERightFlags {
			rfDocuments = 1,
			rfOnlyLocal = 2,
			rfAlwaysLocal = 4,
			rfNoConfirmation = 8,
			rfAllowDefaults = 16,
			rfAllowAutomaticAction = 32,
			/// <summary>
			/// The mask bits start at 256, leaving the bits from 64 to 128 unused between them and
			/// the option bits below.
			/// </summary>
			rfMaskVariable = 256,
			rfMaskEvent = 512,
			rfMaskFB = 1024,
			rfMaskObject = 2048,
	}
	#endregion
}

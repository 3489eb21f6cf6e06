/*
 * Declares managed COM wrappers for five COM classes, plus the enumerations and the one struct
 * that travel across the same boundary. Each wrapper class is ComImport with a GUID, so
 * constructing it asks COM to create the object with that class ID. Every member is extern with
 * InternalCall, so the runtime routes each call to the underlying COM object and no managed body
 * runs. Strings cross as BSTRs, IDispatch results come back as objects the caller casts to an
 * interface, and IUnknown results come back as enumerator objects. Enum members are fixed numbers,
 * and the COM side reads or writes them (GetAttrDef returns an EDocType), so renumbering a member
 * changes what is exchanged.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib {
	/// <summary>
	/// Wrapper for a single COM document object. ComImport with FCanCreate lets `new
	/// DocumentClass()` create the object through COM using the GUID above. ClassInterfaceType.None
	/// generates no class interface, so callers normally work through the two interface types on
	/// the declaration. The runtime-callable wrapper holds a COM reference until it is collected or
	/// freed with Marshal.ReleaseComObject.
	/// </summary>
	[System.Runtime.InteropServices.GuidAttribute("E4EFDF19-D2C8-11D2-95BB-000000000000")]
	[System.Runtime.InteropServices.ComImportAttribute()]
	[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class DocumentClass : IMSDocument, Document {

		/// <summary>
		/// Close, Save and Print carry explicit DISPIDs 12, 13 and 14. A late-bound IDispatch
		/// caller reaches members by these numbers, so the numbers must match the COM object's.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(12)]
		public virtual extern void Close();

		/// <summary>
		/// The file name is marshaled as a BSTR. A null managed string becomes a null BSTR rather
		/// than an empty one.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(13)]
		public virtual extern void Save([In, MarshalAs(UnmanagedType.BStr)] string bstrFileName);

		/// <summary>
		/// bPrintSetup is an int, not a bool, so it follows the COM BOOL convention: 0 means false
		/// and any nonzero value means true. For example, Print(1) and Print(-1) both pass true.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(14)]
		public virtual extern void Print([In] int bPrintSetup);

		/// <summary>
		/// Returned through IDispatch as a plain object. Casting it to an interface performs a COM
		/// QueryInterface, which throws InvalidCastException if the object does not support that
		/// interface.
		/// </summary>
		public virtual extern object Attribute
		{
			// Only a getter is declared, so Attribute is read-only from managed code.
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		/// <summary>
		/// Comes back as a raw 32-bit int with no marshaling or wrapping.
		/// </summary>
		public virtual extern int Window
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// Unlike Print's int parameter, this is a bool, which COM interop marshals by default as a
		/// VARIANT_BOOL.
		/// </summary>
		public virtual extern bool OpenedAsWindow
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// Like Attribute, this is read-only and returned as an IDispatch object that the caller
		/// casts to the interface it needs.
		/// </summary>
		public virtual extern object Server
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}
	}

	/// <summary>
	/// COM collection of documents, addressed by a project name together with a document name.
	/// </summary>
	[System.Runtime.InteropServices.GuidAttribute("DC72FE39-D585-11D2-95C4-000000000000")]
	[System.Runtime.InteropServices.ComImportAttribute()]
	[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class DocumentsClass : IDocuments, Documents {

		/// <summary>
		/// Takes a project name and returns an IUnknown object, which the caller casts to the
		/// enumerator interface it expects. DISPIDs 3 and 4 here do not clash with DocumentClass's
		/// 12 to 14, because each dispatch interface has its own DISPID space.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(3)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		public virtual extern object EnumDocNames([In, MarshalAs(UnmanagedType.BStr)] string bstrProjName);

		/// <summary>
		/// Both names are required. The document comes back through IDispatch and must be cast
		/// before its members can be used early-bound.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(4)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		public virtual extern object Item([In, MarshalAs(UnmanagedType.BStr)] string bstrProjName, [In, MarshalAs(UnmanagedType.BStr)] string bstrDocName);

		/// <summary>
		/// Exposes the collection's enumerator as a raw IUnknown object rather than as a managed
		/// IEnumerable.
		/// </summary>
		public virtual extern object _NewEnum
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IUnknown)]
			get;
		}
	}

	/// <summary>
	/// Wrapper over one COM object that reports a name, a class ID string and an image stream.
	/// </summary>
	[System.Runtime.InteropServices.GuidAttribute("A024A91A-3556-4E1A-8ACC-56F5B7EE905A")]
	[System.Runtime.InteropServices.ComImportAttribute()]
	[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class ClassInfoObjectClass : IClassInfoObject, ClassInfoObject {

		/// <summary>
		/// Returns an interface pointer typed IStream, chosen by bActive. bActive is a managed
		/// bool, so by default it is marshaled as a VARIANT_BOOL, not as the int flags used
		/// elsewhere here.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(5)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern IStream GetImageStream([In] bool bActive);

		/// <summary>
		/// The BSTR is converted into a new managed string each time the getter runs.
		/// </summary>
		public virtual extern string Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		/// <summary>
		/// The class ID arrives as a string, not a Guid. Use Guid.Parse or Guid.TryParse when a
		/// Guid value is needed.
		/// </summary>
		public virtual extern string clsid
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
	}

	/// <summary>
	/// Keyed collection of attributes. Most members take a BSTR attribute name; AddAttribute
	/// instead takes the attribute object itself. Enumeration is available in two forms: the
	/// _NewEnum property and the EnumAttrNames method.
	/// </summary>
	[System.Runtime.InteropServices.GuidAttribute("EDD17864-D962-11D2-95CE-000000000000")]
	[System.Runtime.InteropServices.ComImportAttribute()]
	[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class AttributesClass : IAttributes, Attributes {
		/// <summary>
		/// Read-only count reported by the COM object.
		/// </summary>
		public virtual extern int Count
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// Returns the enumerator as IUnknown, the same marshaling EnumAttrNames uses at DISPID 3.
		/// </summary>
		public virtual extern object _NewEnum
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.IUnknown)]
			get;
		}


		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(3)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		public virtual extern object EnumAttrNames();

		/// <summary>
		/// DISPIDs come from the attribute, not from declaration order. ClearItemArch therefore
		/// keeps 10 even though it is declared before members numbered 4 to 9.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(10)]
		public virtual extern void ClearItemArch([In, MarshalAs(UnmanagedType.BStr)] string bstrName);

		/// <summary>
		/// Looks up one attribute by name and returns it through IDispatch for the caller to cast.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(4)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		public virtual extern object Item([In, MarshalAs(UnmanagedType.BStr)] string bstrName);

		/// <summary>
		/// Returns three values through out parameters: the EDocType, an editor name as a BSTR, and
		/// a short. ComAliasName only records the type-library alias; the value still marshals as
		/// the enum's int. The caller passes uninitialized variables, and the callee writes them.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(5)]
		public virtual extern void GetAttrDef([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [ComAliasName("SelbeLiaLib.EDocType")] out EDocType pdtType, [MarshalAs(UnmanagedType.BStr)] out string pbstrEditorName, out short psDocType);

		/// <summary>
		/// Takes the attribute as IDispatch. A managed object passed here is exposed to COM through
		/// a COM-callable wrapper.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(6)]
		public virtual extern void AddAttribute([In, MarshalAs(UnmanagedType.IDispatch)] object pDispAttr);

		/// <summary>
		/// The three trailing ints are COM BOOL-style flags, where zero is false and nonzero is
		/// true. For example, DeleteAttribute(name, 1, 0, 0) sets only bRefresh.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(7)]
		public virtual extern void DeleteAttribute([In, MarshalAs(UnmanagedType.BStr)] string bstrAttrName, [In] int bRefresh, [In] int bCreateScript, [In] int bPartOfOtherScript);

		/// <summary>
		/// The stream is identified by a BSTR name, not an IStream. This method and
		/// SaveItemToTempStream take the same pair of arguments, an attribute name and a stream
		/// name.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(8)]
		public virtual extern void LoadItemFromTempStream([In, MarshalAs(UnmanagedType.BStr)] string bstrAttrName, [In, MarshalAs(UnmanagedType.BStr)] string bstrStream);

		/// <summary>
		/// Counterpart of LoadItemFromTempStream, at DISPID 9.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(9)]
		public virtual extern void SaveItemToTempStream([In, MarshalAs(UnmanagedType.BStr)] string bstrAttrName, [In, MarshalAs(UnmanagedType.BStr)] string bstrStream);
	}

	/// <summary>
	/// Catalogue of document types and their subtypes, addressed by int type and subtype numbers.
	/// TypesCount and get_SubTypesCount report counts, and GetType reports through pbHasSubTypes
	/// whether a type has any subtypes.
	/// </summary>
	[System.Runtime.InteropServices.GuidAttribute("B2A02094-2AA4-4E5C-BEAC-9F435288B809")]
	[System.Runtime.InteropServices.ComImportAttribute()]
	[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class DocTypesClass : IDocTypes, DocTypes {

		/// <summary>
		/// Returns three results through out parameters for a given type and subtype: a name, a
		/// type ID as a string, and a type ID as an int.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(3)]
		public virtual extern void GetSubType([In] int lType, [In] int lSubType, [MarshalAs(UnmanagedType.BStr)] out string pbstrName, [MarshalAs(UnmanagedType.BStr)] out string pbstrTypeID, out int pnTypeID);

		/// <summary>
		/// This overloads object.GetType rather than hiding it, because the parameter lists differ.
		/// A parameterless GetType() call therefore still returns the System.Type. pbHasSubTypes is
		/// an int, with zero meaning false.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(5)]
		public virtual extern void GetType([In] int lType, out int pbHasSubTypes, [MarshalAs(UnmanagedType.BStr)] out string pbstrName);

		/// <summary>
		/// Read-only count of types.
		/// </summary>
		public virtual extern int TypesCount
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// C# cannot declare a property that takes parameters, so this parameterized COM getter is
		/// surfaced as an explicit get_ method that takes the type.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern int get_SubTypesCount([In] int lType);
	}

	public enum EItemWrapperNotifyAddChild {

		iwnacCLSIDPrevChild = 0,

		iwnacItemTypePrevChild = 1,

		iwnacInsertItemFromPalette = 2,

		iwnacInsertConnectedOPCItems = 3,
	}

	public enum EItemWrapperNotifyResult {

		iwnrDoChange = 0,

		iwnrChangeDone = 1,

		iwnrChangeCancelled = 2,
	}

	/// <summary>
	/// Has 36 members numbered without gaps from 0 to 35. An int v therefore names a member exactly
	/// when 0 &lt;= v &lt;= 35.
	/// </summary>
	public enum EItemWrapperNotifyKind {

		iwnChange = 0,

		iwnChangeProperty = 1,

		iwnRename = 2,

		iwnAddChild = 3,

		iwnRemoveChild = 4,

		iwnReorderChilds = 5,

		iwnDelete = 6,

		iwnInitialize = 7,

		iwnLoaded = 8,

		iwnAddLink = 9,

		iwnDelLink = 10,

		iwnLoadedFromBuffer = 11,

		ConfigurationChanged = 12,

		Deleted = 13,

		Deleting = 14,

		ExportFinished = 15,

		LibraryInsertFinished = 16,

		NameChanged = 17,

		WI_NOTIFY_ADMIN_STOP = 18,

		WI_NOTIFY_ITEM_ADDED = 19,

		WI_NOTIFY_ITEM_MOVED = 20,

		WI_NOTIFY_ITEM_REMOVED = 21,

		WI_NOTIFY_PREPARE = 22,

		WI_NOTIFY_PREVIEW = 23,

		WI_NOTIFY_RUN_STOP = 24,

		enClearItems = 25,

		enInheritedProps = 26,

		enUnlock = 27,

		ewnAddItem = 28,

		ewnAfterSaveItem = 29,

		ewnBeforeSaveItem = 30,

		ewnNewProject = 31,

		itEditUpdated = 32,

		itMemberChanged = 33,

		itUpdated = 34,

		wnDeleted = 35,
	}

	/// <summary>
	/// Members are single bits combined with |. The enum has no FlagsAttribute, so ToString of a
	/// combination prints a number: fbcfUseRedundant | fbcfEnableChangeConfigInRT is 3 and prints
	/// "3".
	/// </summary>
	public enum EFBControllerFlags {

		fbcfUseRedundant = 1,

		fbcfEnableChangeConfigInRT = 2,
	}

	/// <summary>
	/// Eight single-bit members from 1 to 128, so every combination fits in one byte. All of them
	/// OR-ed together give 255.
	/// </summary>
	public enum EBufferFlags {

		bfProjectExport = 1,

		bfDeleteFiles = 2,

		bfNotGenerateRIDForRootItems = 4,

		bfDontSelectInsertedItems = 8,

		bfFBContent = 16,

		bfBatchOperation = 32,

		bfInsertAfterPrevChild = 64,

		bfLibraryOperation = 128,
	}

	/// <summary>
	/// Five single bits; all of them combined give 31.
	/// </summary>
	public enum EFBEventFlags {

		fbefDisable = 1,

		fbefDisableAck = 2,

		fbefSystemAlarm = 4,

		fbefEnableUnorderedTime = 8,

		fbefHasDescription = 16,
	}

	public enum SimpleRenameFlags { srfRenameHlp = 1 } // ITreeItem.Rename flags (bCreateScript); 007 ItemInstance

	public enum EFBEventProps {

		fbepDescription = 1,
	}

	public enum EDbExportOptions {

		dbeoUseUTCTime = 1,
	}

	/// <summary>
	/// The first three members are the low bits 1, 2 and 4, while dbSupportUseResultQuality is bit
	/// 12 (4096). For example, dbProcUseArchiveValues | dbSupportUseResultQuality is 4097.
	/// </summary>
	public enum EExecDBProcOptions {

		dbProcUseArchiveValues = 1,

		dbProcUseResultTime = 2,

		dbProcUseResultQuality = 4,

		dbSupportUseResultQuality = 4096,
	}

	public enum EMnemoImageType {

		mitFileImage = 0,

		mitCompressedImage = 1,

		mitTextOnly = 2,

		mitTransparent = 3,
	}

	/// <summary>
	/// kksTypesCount is 4, the number of members before it. A loop from 0 while below kksTypesCount
	/// visits kksNone through kksShortWithName only and never reaches the members numbered 5 to 7.
	/// </summary>
	public enum EKKSType {

		kksNone = 0,

		kksFull = 1,

		kksShort = 2,

		kksShortWithName = 3,

		kksTypesCount = 4,

		KKSTypeDefault = 5,

		ktPart = 6,

		ktPartExceptPostfix = 7,
	}

	/// <summary>
	/// kksuseCount equals 9, the number of members 0 to 8. kksuseRawName is 10, which lies beyond
	/// that count.
	/// </summary>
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

		kksuseCount = 9,

		kksuseRawName = 10,
	}

	/// <summary>
	/// The values are 10, 20 and 30, so default(EGuardantClientType), which is 0, is not a named
	/// member and Enum.IsDefined returns false for it.
	/// </summary>
	public enum EGuardantClientType {

		NotUsed = 10,

		GuardantClient = 20,

		GuardantView = 30,
	}

	public enum EIDType {

		idtID = 0,

		idtRID = 1,

		idtFBID = 2,
	}

	/// <summary>
	/// Values 5 and 6 are unused and Data is 7. Casting 5 or 6 to this type yields an unnamed
	/// value.
	/// </summary>
	public enum EItemPinType {

		iptDirect = 0,

		iptVisual = 1,

		iptEvent = 2,

		PointValue = 3,

		ipitExternal = 4,

		Data = 7,
	}

	/// <summary>
	/// infCount is 4. infLocalizedName (5) and FullPathWithComputer (6) lie past it, so a loop
	/// bounded by infCount skips them.
	/// </summary>
	public enum EItemNameFormat {

		infOnlyKKS = 0,

		infDisplayName = 1,

		infShortName = 2,

		infFullName = 3,

		infCount = 4,

		infLocalizedName = 5,
		FullPathWithComputer = 6,
	}

	/// <summary>
	/// Ten members numbered without gaps from 0 to 9.
	/// </summary>
	public enum EConnectionType {

		ctGenericPin = 0,

		ctGenericPout = 1,

		ctIConnect = 2,

		ctFBSource = 3,

		ctParserSource = 4,

		ctDocumentCon = 5,

		ctUsedInParser = 6,

		ctUsedInAction = 7,

		ctUsedInShedule = 8,

		ctParam = 9,
	}

	/// <summary>
	/// Values rise in the order the members are listed, so comparing with &lt; or &gt; follows that
	/// order.
	/// </summary>
	public enum ERollbackRuntimeState {

		rrsStopRuntime = 0,

		rrsBeforeStopThreads = 1,

		rrsAfterStopThreads = 2,

		rrsDoneRuntime = 3,
	}

	/// <summary>
	/// Eight values, 0 to 7, in listed order; a check such as state &gt;= prsAfterPrepareFB relies
	/// on this numbering.
	/// </summary>
	public enum EPrepareRuntimeState {

		prsInitRuntime = 0,

		prsBeforePrepareFB = 1,

		prsAfterPrepareFB = 2,

		prsAfterSetConnections = 3,

		prsAfterPrepareArchives = 4,

		prsAfterPrepareDocuments = 5,

		prsBeforeStart = 6,

		prsStartRuntime = 7,
	}

	/// <summary>
	/// The only member is bit 4 (16). Bits 1, 2, 4 and 8 have no names here.
	/// </summary>
	public enum EPersistControlCapabilities {

		pccNotSaveInRuntimeByContainer = 16,
	}

	/// <summary>
	/// default(EProgramMode) is 0, which is pmNotInitialized.
	/// </summary>
	public enum EProgramMode {

		pmNotInitialized = 0,

		pmSelbeLia = 1,

		pmMasterTrend = 2,

		pmABV = 3,

		pmMasterLogic = 4,

		pmMasterReport = 5,

		ProgramMode_Unregistered = 6,
	}

	/// <summary>
	/// The low bits 1 to 32 and the masks in bits 8 to 11 leave 64 and 128 unnamed. For example,
	/// rfMaskVariable | rfMaskFB is 256 + 1024 = 1280.
	/// </summary>
	public enum ERightFlags {

		rfDocuments = 1,

		rfOnlyLocal = 2,

		rfAlwaysLocal = 4,

		rfNoConfirmation = 8,

		rfAllowDefaults = 16,

		rfAllowAutomaticAction = 32,

		rfMaskVariable = 256,

		rfMaskEvent = 512,

		rfMaskFB = 1024,

		rfMaskObject = 2048,
	}

	/// <summary>
	/// Numbered 0 to 17 in sequence, not as bits, so the members are exclusive choices.
	/// </summary>
	public enum ESysActionType {

		satExit = 0,

		satLogoff = 1,

		satEvents = 2,

		satActions = 3,

		satErrorLog = 4,

		satSystemControl = 5,

		satErrorReport = 6,

		satShowProject = 7,

		satOpenStartupWindows = 8,

		satShowNotacked = 9,

		satProjectExport = 10,

		satProjectMinimize = 11,

		satProjectRestore = 12,

		satMnemoBack = 13,

		satMnemoForward = 14,

		satLockUserSession = 15,

		satUnlockUserSession = 16,

		satChangeUserPassword = 17,
	}

	/// <summary>
	/// Two bits; both set together give 3.
	/// </summary>
	public enum EThreadsStateFlags {

		tsfNoExecutingTasks = 1,

		tsfNoRunningThreads = 2,
	}

	/// <summary>
	/// Twelve sequential values, 0 to 11. default(EUserMode) is umRuntime because that member is 0.
	/// </summary>
	public enum EUserMode {

		umRuntime = 0,

		umDesign = 1,

		umPrepareRuntime = 2,

		umRollbackRuntime = 3,

		umImitation = 4,

		umPrepareImitation = 5,

		umDebug = 6,

		umPrepareDebug = 7,

		umRollbackDebug = 8,

		UM_SYSTEM_TREE_CONTROL = 9,

		eumHide = 10,

		eumRunFull = 11,
	}

	public enum EPropertyEditorOptions {

		peoInherated = 1,

		peoCanceled = 2,
	}

	/// <summary>
	/// Four bits; all of them combined give 15.
	/// </summary>
	public enum EControllerSettingsFlags {

		csfDirectScanByClients = 1,

		csfEnableExternalAccess = 2,

		csfUseConvNumbers = 4,

		csfUse8ByteParam = 8,
	}

	public enum EStartupType {

		stNormal = 0,

		stRegister = 1,

		stUnregister = 2,
	}

	/// <summary>
	/// The type GetAttrDef returns through its first out parameter. It has nine members numbered
	/// without gaps from 0 to 8.
	/// </summary>
	public enum EDocType {

		dtMnemo = 0,

		dtJournal = 1,

		dtTrend = 2,

		dtReport = 3,

		dtOther = 4,

		dtLogic = 5,

		dtUnknown = 6,

		DocTypeTable = 7,

		TrendExt = 8,
	}

	public enum EPositionType {

		ptDefaultPosition = 0,

		ptCenterPosition = 1,

		ptCustomPosition = 2,
	}

	public enum EProjectOptions {

		poFolderNameID = 1,
	}

	public enum EProjectLocation {

		plFileLocation = 1,

		plDBLocation = 2,
	}

	/// <summary>
	/// Six single bits; all of them combined give 63.
	/// </summary>
	public enum EDocInitFlags {

		difRuntimeOnly = 1,

		difUseFixedSize = 2,

		difUseUptimized = 4,

		difOpenHidden = 8,

		difNotShowFrame = 16,

		difSaveMnemoRTState = 32,
	}

	/// <summary>
	/// aofNone (0) stands for the empty set. Any other member is tested with (value &amp; member)
	/// != 0.
	/// </summary>
	public enum EApplicationOpFlags {

		aofNone = 0,

		aofIgnorePermissions = 1,

		aofIgnoreStartRuntimeOnlyMode = 2,

		aofAsyncCall = 4,
	}

	public enum EPinMask {

		pmSetDataChangedOnlyOnValueChange = 1,
	}

	/// <summary>
	/// Forty members numbered without gaps from 0 to 39. Cast ints outside that range have no name.
	/// </summary>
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

		PT_OBJECT = 13,

		Server = 14,

		eptArchiveHolder = 15,

		eptComputer = 16,

		eptHostComputer = 17,

		eptParentObject = 18,

		eptRTActive = 19,

		eptRTStated = 20,

		eptStateStorageDir = 21,

		eptStorageHolder = 22,

		eptTarget = 23,

		eptTreeItem = 24,

		eptVFBHost = 25,

		ptContainer = 26,

		ptLogicalParent = 27,

		ptObject = 28,

		ptOwnerObject = 29,

		ptServerContext = 30,

		PT_OBJECT_LIST = 31,
		ParentInProject = 32,
		Any = 33,
		SameType = 34,
		TaskOwner = 35,
		TypeId = 36,
		ThisType = 37,
		UpperThanMainTreeParents = 38,
		Dependent = 39,
	}

	/// <summary>
	/// Six single bits from 1 to 32.
	/// </summary>
	public enum EPermissionOption {

		poLocalAccess = 1,

		poGlobalAccess = 2,

		poWriteLog = 4,

		poConfirmation = 8,

		poNotEditable = 16,

		poFireEvent = 32,
	}

	/// <summary>
	/// Some members are unions of others: pdmRequiredDebug 3 = 1 | 2, pdmRequiredTemporary 5 = 1 |
	/// 4, and pdmRequiredDebugTemporary 7 = 1 | 2 | 4. Because of these aliases, ToString of 3
	/// prints the composite name.
	/// </summary>
	public enum EPinDataMode {

		pdmNotRequired = 0,

		pdmRequired = 1,

		pdmDebug = 2,

		pdmTemporary = 4,

		pdmRequiredDebug = 3,

		pdmRequiredDebugTemporary = 7,

		pdmRequiredTemporary = 5,

		pdmSetPriorityToParametor = 8,

		pdmRemovePriorityFromParametor = 16,

		pdmRequiredOnce = 32,

		epdmSendVarChange = 64,
	}

	/// <summary>
	/// Eleven single bits from 1 to 1024. The last one is prefixed rf, yet it lies in the same bit
	/// sequence.
	/// </summary>
	public enum EReceiveValueFlags {

		rvfNotSource = 1,

		rvfNotCheckEnable = 2,

		rvfNotPush = 4,

		rvfOverwriteNull = 8,

		rvfNotArchiving = 16,

		rvfOnlyArchiving = 32,

		rvfNotNotify = 64,

		rvfValueChanged = 128,

		rvfNotFireEvents = 256,

		rvfNotCallPinReceive = 512,

		rfIgnoreChangedOnlyOnValueChange = 1024,
	}

	/// <summary>
	/// pfLast shares the value 68 with the member before it, and 25 further members (69 to 93)
	/// follow. A range check value &lt;= pfLast covers 0 to 68 only. Because of the shared value,
	/// ToString of 68 may print either name.
	/// </summary>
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
		pfUseMSRT_ASCUE_T = 59,
		pfRTLimitedVersion = 60,
		pfUsePLC_OPTION_SMS = 61,
		pfUseLibraryElectricity = 62,
		pfUseMasterLink1 = 63,
		pfUsePLC_PLCDIGI = 64,
		pfUsePLC_PLCTUNE = 65,
		pfUseSELBELIA_AS_OPCHDA = 66,
		pfMSRT_SECURITY = 67,
		pfUseGuardantProtection = 68,
		pfLast = 68,
		BDExternal = 69,
		DatabaseArchive = 70,
		EmbededDatabase = 71,
		InnerDataBase = 72,
		MixedArchive = 73,
		NetClientLocal = 74,
		OPC = 75,
		ProgramProtection = 76,
		ProgramVisual = 77,
		RTLimitedVersion = 78,
		SQLArchive = 79,
		VersionPro = 80,
		VersionTimerDemo = 81,
		pfArcClientSql = 82,
		pfArcITech = 83,
		pfArcOleDbCli = 84,
		pfArcPostgre = 85,
		pfDp2 = 86,
		pfElectro = 87,
		pfHvac = 88,
		pfMlSvr = 89,
		pfMlUnl = 90,
		pfMtl2 = 91,
		pfSecurity = 92,
		FTR_UpperLevel = 93,
	}

	/// <summary>
	/// The options are bits. Numerically, each one equals 1 &lt;&lt; (n − 1), where n is the
	/// EProgramFeature value of the member with the same suffix: for pfKeyProtection, 3 gives 4.
	/// </summary>
	public enum EProgramOptions {

		poInternal = 1,

		poTimeProtection = 2,

		poKeyProtection = 4,

		poDemoVersion = 8,
	}

	public enum ERedConnectionStatus {

		rsNotConnected = 0,

		rsConnectedToMaster = 1,

		rsConnectedToSlave = 2,
	}

	/// <summary>
	/// Starts at 8. verIScaleLast shares 9 with verIScaleSupportsLocale.
	/// </summary>
	public enum EVersionIScale {

		verIScaleSupportsFormat = 8,

		verIScaleSupportsLocale = 9,

		verIScaleLast = 9,
	}

	public enum ECycleTask {

		ctReceiveData = 0,

		ctCallFB = 1,

		ctSendData = 2,
	}

	public enum ECycleTaskAction {

		ctaRun = 0,

		ctaWait = 1,

		ctaSkip = 2,
	}

	public enum ERuntimeEventType {

		retAfterLogin = 0,

		retBeforeLogout = 1,

		retAfterLogout = 2,
	}

	/// <summary>
	/// Six single bits from 1 to 32.
	/// </summary>
	public enum ECompStateFlags {

		csfConnected = 1,

		csfConnectedToMaster = 2,

		csfUseUaNetConnection = 4,

		NOT_AVAILABLE = 8,

		NOT_CONNECTED = 16,

		OFF = 32,
	}

	/// <summary>
	/// Sequential values 0 to 4, not bits, so two members cannot be combined without the result
	/// colliding with another member.
	/// </summary>
	public enum EControllerHostType {

		chtCanLoadConfig = 0,

		chtSynchronizeTime = 1,

		chtReadArchives = 2,

		ect_ArchiveConfig = 3,

		ect_Values = 4,
	}

	public enum EMSLinkType {

		msltComputer = 0,

		msltOPC = 1,

		msltFB = 2,

		msltControllerModules = 3,

		msltDB = 4,

		msltCountControllers = 5,

		msltCountObjectCallInstances = 6,

		mslt1CConnections = 7,

		msltMaxComputer = 8,

		ltLibInstNetNodes = 9,

		ltLogic = 10,

		ltProps = 11,

		ltPropsAsObject = 12,

		ltUserData = 13,
	}

	public enum EFaultCheckType {

		fctIgnore = 0,

		fctCheckOne = 1,

		fctCheckAll = 2,
	}

	public enum EPinGroupType {

		pgtInputs = 0,
	}

	/// <summary>
	/// Both members are 0xC0. Used as a mask, (q &amp; QT_MASK) == QTM_GOOD_NONSPECIFIC: for q =
	/// 0xC4, 0xC4 &amp; 0xC0 = 0xC0, so the test matches.
	/// </summary>
	public enum EQuality {

		QT_MASK = 0xC0,

		QTM_GOOD_NONSPECIFIC = 0xC0,
	}

	public enum EDataArchiveWriteMode {

		dawmByChange = 0,

		dawmByTime = 1,

		dawmByDeadband = 2,

		arcKeepCurVal = 3,
		Automatic = 4,
	}

	public enum EScaleType {
		ST_UNIT = 0,
		ST_INTERVAL = 1,
		ST_DISCR = 2,
		ST_ENUM = 3,
		ST_INTERVALENUM = 4,
		ST_UNDEFINED = 5,
	}

	public enum EProviderType {

		ptMSSQL = 0,

		ptOracle = 1,

		ptSybase = 2,

		ptInterBase = 3,

		ptMySQL = 4,

		ptFirebird = 5,

		ptPostgreSQL = 6,
	}

	/// <summary>
	/// Starts at 1. fpLast shares 17 with fpMSInstance, and EFP_ProtectionType (18) and eFPIsServer
	/// (19) lie past it.
	/// </summary>
	public enum EFeatureParameter {

		fpInetClientSessionsLimit = 1,

		fpOPCConnectionsLimit = 2,

		fpFBConnectionsLimit = 3,

		fpCompConnectionsLimit = 4,

		fpPLCConnectionsLimit = 5,

		fpPLCCountLimit = 6,

		fpOCCountLimit = 7,

		fp1CConnectionsLimit = 8,

		fpSystemCode = 9,

		fpMaxClientCount = 10,

		fpRTVersion = 11,

		fpClientForSystemCode = 12,

		fpGuardantKeyType = 13,

		fpTimeLeft = 14,

		fpClientFromServer = 15,

		fpMSVent = 16,

		fpMSInstance = 17,

		fpLast = 17,

		EFP_ProtectionType = 18,

		eFPIsServer = 19,
	}

	public enum ERuntimeProperty {

		rpPassportFB = 0,
	}

	/// <summary>
	/// The first three members are bits 1, 2 and 4, but ScanGroupNow is 5, which has bits 1 and 4
	/// set. A bitwise test therefore cannot tell it apart from smcCallSendPinSpaceIfNeed |
	/// smcWaitOPCUASubscription.
	/// </summary>
	public enum EScanManagerCommand {

		smcCallSendPinSpaceIfNeed = 1,

		smcRefreshConnections = 2,

		smcWaitOPCUASubscription = 4,

		ScanGroupNow = 5,
	}

	public enum ERTItemState {

		rtisNormal = 0,

		rtisDisconnected = 1,

		rtisImitation = 2,

		rtisConnecting = 3,
	}

	/// <summary>
	/// Twelve single bits from 1 to 2048; all of them combined give 4095.
	/// </summary>
	public enum EWindowOptions {

		woShowTopMost = 1,

		woDisableCloseAll = 2,

		woShowMenu = 4,

		woOpenOtherMonitor = 8,

		woCloseOnShowProject = 16,

		woMultiMonitors = 32,

		woRestrictWindowSize = 64,

		woCaptionDontAddState = 128,

		woHideScrollBar = 256,

		woOpenFromJournal = 512,

		woCurMonitor = 1024,

		woMousePosition = 2048,
	}

	/// <summary>
	/// Sequential values 0 to 2 despite the Flags suffix. 1 | 2 = 3 has no name, so these are
	/// single choices.
	/// </summary>
	public enum EStringFormatFlags {
		sffXml = 0,
		sffJson = 1,
		sffBinary = 2,
	}

	/// <summary>
	/// Undefined (0) is the empty set, and the other members are bits.
	/// </summary>
	public enum EAlarmReceiverFlags {
		Undefined = 0,

		arfCheckTimeOrder = 1,

		arfNotArchiving = 2,

		arfOnlyArchiving = 4,
	}

	public enum ERTSessionFlags {

		rtsfNoData = 1,
	}

	public enum EAlarmCategoryFlags {

		acfSoundRepeat = 1,
	}

	public enum EAlarmCategoryStateFlags {

		acsfBlink = 1,

		acsfBold = 2,

		acsfItalic = 4,
	}

	public enum EAlarmManagerFlags {

		amfCloseActiveEvents = 1,

		amfPeriodicUpdateEvents = 2,
	}

	public enum EPopUpChannelRuntimeFlags {

		pcrfUseSound = 1,

		pcrfUseSoundRepeat = 2,

		pcrfDisableMessage = 4,

		pcrfDisableCategory = 8,

		pcrfDisableSeverity = 16,

		pcrfDisableSource = 32,

		pcrfDisableAll = 64,

		pcrfWindowVisible = 128,
	}

	public enum EDocumentWindowServiceFlags {
		dwsfNotCreateObject = 1,
		dwsfAllowOpenInDesign = 2,
		dwsfOpenHidden = 4,
		dwsfSizeToContent = 8,
	}

	/// <summary>
	/// Six single bits; every bar together gives 63.
	/// </summary>
	public enum EShowBarsMask {
		sbmPalette = 1,
		sbmToolbar = 2,
		sbmSysTree = 4,
		sbmObjTree = 8,
		sbmMenu = 16,
		sbmFrame = 32,
	}

	public enum EDebugManagerStateFlags {

		dmsfThreadHangup = 1,
	}

	/// <summary>
	/// Sequential action codes 1 to 5, not bits.
	/// </summary>
	public enum EDebugManagerAction {

		dmaResetErrorThread = 1,

		dmaRegisterNewThread = 2,

		dmaRegisterNetThread = 3,

		dmaDumpWithExceptionPointers = 4,

		dmaSetVectoredExceptionMode = 5,
	}

	public enum EDebugManagerDumpFlags {

		dmdfSaveSystemDump = 1,

		dmdfSaveSystemDumpFull = 2,
	}

	public enum EShowTableFormFlags {

		stffTopMost = 1,
	}

	public enum EErrorReportingAction {

		eraOnCriticalError = 1,
	}

	/// <summary>
	/// Modifier bits combine with |. For example, hkmAlt | hkmShift is 5.
	/// </summary>
	public enum EHotKeyModifiers {

		hkmAlt = 1,

		hkmControl = 2,

		hkmShift = 4,

		hkmWindows = 8,
	}

	public enum EHotKeyEvent {

		hkeDown = 0,

		hkeUp = 1,

		hkeRepeat = 2,
	}

	/// <summary>
	/// Only lsLoggedIn is 0, so status != 0 separates every failure code from success.
	/// </summary>
	public enum ELoginStatus {

		lsLoggedIn = 0,

		lsUserNotFound = 1,

		lsInvalidPassword = 2,

		lsNotAssignedInShift = 3,

		lsRemoteAccessDenied = 4,

		lsExpiredWorkingDaysInterval = 5,
	}

	/// <summary>
	/// Ninety-six members numbered without gaps from 0 to 95.
	/// </summary>
	public enum EObjectType {

		otUnknown = 0,

		otFBPin = 1,

		otFBPout = 2,

		otValue = 3,

		otCommand = 4,

		otParser = 5,

		otEvent = 6,

		otSystemRoot = 7,

		otObjectRoot = 8,

		otFolder = 9,

		otGenericFB = 10,

		otVisualFB = 11,

		otComputer = 12,

		otOPC = 13,

		otDBConnector = 14,

		otDBProc = 15,

		otController = 16,

		otExternalModule = 17,

		otPort = 18,

		otRepeater = 19,

		otInternalModule = 20,

		otOPCHDA = 21,

		otResourceFB = 22,

		otGroup = 23,

		otPinGroup = 24,

		otPoutGroup = 25,

		otOPCUA = 26,

		otConnector1C = 27,

		otRequest1C = 28,

		Module = 29,

		ModuleRT = 30,

		OT_APP = 31,

		OT_BPARSER = 32,

		OT_DRIVER = 33,

		OT_FOLDAPPL = 34,

		OT_FOLDERC = 35,

		OT_FOLDERE = 36,

		OT_INTERFACE = 37,

		OT_JOURNAL = 38,

		OT_LIBRARY = 39,

		OT_MainPID = 40,

		OT_OBJECT = 41,

		OT_OPC_GROUP = 42,

		OT_PIDBlock = 43,

		OT_PLCDESC = 44,

		OT_PROGRAM = 45,

		OT_PROJECTCOMPS = 46,

		OT_PinBin = 47,

		OT_PinBout = 48,

		OT_Pip = 49,

		OT_SWITCH_POINT = 50,

		OT_TABLE = 51,

		OT_TREND = 52,

		OT_USRFB = 53,

		OT_WINDOW = 54,

		eTemplate = 55,

		eumPatParser = 56,

		otAttribute = 57,

		otBlock = 58,

		otBlockOutput = 59,

		otControllerIO = 60,

		otFlowSheet = 61,

		otGenericBlock = 62,

		otLink = 63,

		otObject = 64,

		otPFilter = 65,

		otPInner = 66,

		otPoligonFB = 67,

		otReceptorIO = 68,

		otReport = 69,

		otScript = 70,

		otVarCmdX = 71,

		otVariableX = 72,

		otWorkArea = 73,
		ModuleGroupHost = 74,
		ModuleHost = 75,
		InData = 76,
		OutData = 77,
		Function = 78,
		ConstIn = 79,
		clsDouItemValue = 80,
		clsDouItemHistory = 81,
		clsDouItemEvent = 82,
		clsDouCollection = 83,
		User = 84,
		RESOURCE = 85,
		PIN = 86,
		OUTPUT_VARIABLE = 87,
		INPUT_VARIABLE = 88,
		OPCTags = 89,
		Logger = 90,
		FB_Type = 91,
		DEVICES = 92,
		DA = 93,
		Control = 94,
		Algorithm = 95,
	}

	/// <summary>
	/// oscChoiceState is negative, so it cannot collide with oscAllStates (0), the default value.
	/// </summary>
	public enum EObjectStateIdConstants {

		oscChoiceState = -1,

		oscAllStates = 0,
	}

	/// <summary>
	/// Value 8 has no member. Casting 8 gives an unnamed ETreeItemType.
	/// </summary>
	public enum ETreeItemType {

		titROOTFOLDER = 0,

		titFOLDER = 1,

		titOBJECT = 2,

		titPINGROUP = 3,

		titPOUTGROUP = 4,

		titPIN = 5,

		titPOUT = 6,

		titGROUP = 7,

		titEVENT = 9,

		titPARSER = 10,

		titDELETED = 11,

		TIT_FOLDAPPL = 12,

		titBlock = 13,

		titSpace = 14,
	}

	public enum ETreeOperationCode {

		tocCopy = 0,

		tocPaste = 1,

		tocDelete = 2,

		tocRename = 3,

		tocChangeOrder = 4,

		tocChangeValueType = 5,
	}

	public enum EPictPosMode {

		ppmCenter = 0,

		ppmStretch = 1,

		ppmTiled = 2,

		ppmSaveRatio = 3,

		ppmOwnerSize = 4,
	}

	/// <summary>
	/// Shared modes keep the numbers EPictPosMode uses, and 2 is omitted. A cast between the two
	/// types preserves the meaning of 0, 1, 3 and 4, but turns ppmTiled into an unnamed value.
	/// </summary>
	public enum EPictPosMode2 {

		ppmCenter2 = 0,

		ppmStretch2 = 1,

		ppmSaveRatio2 = 3,

		ppmOwnerSize2 = 4,
	}

	/// <summary>
	/// Eleven members numbered without gaps from 0 to 10.
	/// </summary>
	public enum EMnemoFileTypes {

		mftMain = 0,

		mftImage = 1,

		mftXml = 2,

		mftResources = 3,

		mftControlsState = 4,

		mftDocumentation = 5,

		mftXmlOptimized = 6,

		mftControlsStateOptimized = 7,

		mftLinks = 8,

		mftMacroFB = 9,
		
		mftXmlOptimizedIfActual = 10,
	}

	public enum EFBOptions {

		fboUseScanByTime = 1,

		fboEnableChangeConfigInRT = 2,

		fboSupportObjectSateChanged = 4,

		fboNotifySuspendedSateChanged = 8,

		fboSupportCloning = 16,

		fboUseFiles = 32,

		fboSortItemsById = 64,

		fboIsDotNetObject = 128,
	}

	/// <summary>
	/// Six contiguous members from 0 to 5.
	/// </summary>
	public enum ECycleStatIndex {

		csiAveWorkTime = 0,

		csiLastWorkTime = 1,

		csiCurWorkTime = 2,

		csiTotalCount = 3,

		csiCommandReset = 4,

		csiLastScanTime = 5,
	}

	/// <summary>
	/// Sequential layout with Pack = 4 keeps the five ints in declared order at offsets 0, 4, 8, 12
	/// and 16, for 20 bytes with no padding. Reordering the fields changes the marshaled layout.
	/// </summary>
	[System.Runtime.InteropServices.StructLayoutAttribute(LayoutKind.Sequential, Pack = 4)]
	public struct EventUniqueId {

		public int nEventSourceType;

		public int nSourceID;

		public int nCondition;

		public int nSubcondition;

		public int nObjectStateId;
	}

	public enum EnumAttrType {

		EA_FB_NAMES = 0,

		EA_IUNKNOWN = 1,
	}

	/// <summary>
	/// Seven single bits; all of them combined give 127.
	/// </summary>
	public enum FactureModes {

		fmFromFile = 1,

		fmByRotate = 2,

		fmByBlur = 4,

		fmCircular = 8,

		fmByMove = 16,

		fmByZoom = 32,

		fmMulty = 64,
	}

	/// <summary>
	/// Four exclusive choices, 0 to 3.
	/// </summary>
	public enum DisplayClock {

		dcTimeOnly = 0,

		dcDateOnly = 1,

		dcTimeDate = 2,

		dcDateTime = 3,
	}
}

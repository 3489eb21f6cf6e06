/*
 * Declares COM interop contracts for browsing function-block items, selecting and acknowledging
 * cached and archived events, editing event filters, fast function-block requests and grouped pin
 * data exchange, plus the flag enum, item record and managed host contract they use. Each
 * ComImport interface derives from IUnknown, so member order in each declaration is its native
 * vtable order. PreserveSig methods hand back the HRESULT as an int, while the rest turn a failing
 * HRESULT into an exception. IntPtr parameters get no marshalling, leaving buffer layout and
 * lifetime to the caller.
 */
using System;
using System.Runtime.InteropServices;
using AlvaVio.Library.Interop.WinAPI;
using SelbeLia.Hlp;
using SelbeLiaLib;
using FILETIME = AlvaVio.Library.Interop.WinAPI.FILETIME;

namespace SelbeLia.Interfaces
{
    /// <summary>
    /// Plain int-backed enum without the Flags attribute, holding the single value 0x1.
    /// </summary>
    internal enum EMsDocInfoFlags
    {
        difAllTypes = 0x00000001,
    }

    /// <summary>
    /// Bits combine with OR into one filter mask, for example effStartTime | effCategory gives 0x5;
    /// the converter and UI editor attributes let a property grid show and edit the mask by display
    /// name.
    /// </summary>
    [Flags]
    [System.ComponentModel.TypeConverter(typeof(AlvaVio.Library.LocalizedFlagsEnumConverter))]
    [System.ComponentModel.Editor(typeof(SelbeLia.Common.UIEditors.EEventFilterFieldUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public enum EEventFilterField
    {
        /// <summary>
        /// Zero selects no fields; HasFlag(None) is true for any mask, so test other bits
        /// explicitly.
        /// </summary>
        None = 0,

        [AlvaVio.Library.MyDisplayName("Начало периода")]
        effStartTime = 0x00000001,

        [AlvaVio.Library.MyDisplayName("Конец периода")]
        effEndTime = 0x00000002,

        [AlvaVio.Library.MyDisplayName("Категория")]
        effCategory = 0x00000004,

        [AlvaVio.Library.MyDisplayName("Тип источника")]
        effSourceType = 0x00000008,

        [AlvaVio.Library.MyDisplayName("Источник")]
        effSource = 0x00000010,

        [AlvaVio.Library.MyDisplayName("Приоритет")]
        effSeverity = 0x00000020,

        [AlvaVio.Library.MyDisplayName("Идентификатор сообщения")]
        effEventID = 0x00000040,

        [AlvaVio.Library.MyDisplayName("Канал")]
        effChannel = 0x00000080,

        [AlvaVio.Library.MyDisplayName("Качество")]
        effQuality = 0x00000100,

        /// <summary>
        /// 0xFFFF covers the nine defined bits, which sum to 0x1FF, and seven undefined higher bits
        /// too, so a mask of 0x1FF is not equal to All.
        /// </summary>
        [AlvaVio.Library.MyDisplayName("Все")]
        All = 0x0000FFFF
    }

    /// <summary>
    /// Struct with default sequential layout, returned as an array by GetItemDefs; field order and
    /// widths fix every offset and the array stride, so fields must not be reordered, resized or
    /// removed.
    /// </summary>
    public struct FBITEMDEF
    {
        public NativePinTypes pt;

        /// <summary>
        /// Marshalled as a BSTR, a length-prefixed COM string rather than a plain null-terminated
        /// one.
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrName;

        public ushort vt;

        /// <summary>
        /// Kept as int so it is copied as four raw bytes rather than converted like a bool.
        /// </summary>
        public int bOk;

        public VARIANT varDef;

        public int lIntervalID;

        /// <summary>
        /// The three reserved ints hold space in the record; dropping them would change its size
        /// and misplace the second and later entries of the ppItemDefs array.
        /// </summary>
        public int lReserved1;

        public int lReserved2;

        public int lReserved3;
    }

    /// <summary>
    /// Declaration of the IBrowseFB interface
    /// </summary>
    [Guid("5D61BF93-69D1-4e57-991F-6F41FBC3143D")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBrowseFB
    {
        /// <summary>
        /// BrowseIDs method.
        /// </summary>
        /// <param name="pdwCount">[out] Corresponding parameter.</param>
        /// <param name="ppnIDs">[out] Corresponding parameter.</param>
        void BrowseIDs(out uint pdwCount, [MarshalAs(UnmanagedType.LPArray)] out int[] ppnIDs);
        /// <summary>
        /// method GetItemDefs.
        /// </summary>
        /// <param name="dwCount">[in] Corresponding parameter.</param>
        /// <param name="pnIDs">[in] Corresponding parameter.</param>
        /// <param name="ppItemDefs">[out] Corresponding parameter.</param>
        void GetItemDefs(uint dwCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] int[] pnIDs, [MarshalAs(UnmanagedType.LPArray)] out FBITEMDEF[] ppItemDefs);
        /// <summary>
        /// method GetItem.
        /// </summary>
        /// <param name="nID">[in] Corresponding parameter.</param>
        /// <param name="ppt">[out] Corresponding parameter.</param>
        /// <param name="ppUnkItem">[out] Corresponding parameter.</param>
        void GetItem(int nID, out NativePinTypes ppt, [MarshalAs(UnmanagedType.IUnknown)] out object ppUnkItem);
    }

    /// <summary>
    /// Declaration of the IBrowseFB2 interface
    /// </summary>
    [Guid("515AFD7D-9D23-41bc-ADF7-D621E2AA6458")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBrowseFB2
    {
        /// <summary>
        /// BrowseIDs method.
        /// </summary>
        /// <param name="pdwCount">[out] Corresponding parameter.</param>
        /// <param name="ppnIDs">[out] Corresponding parameter.</param>
        void BrowseIDs(out uint pdwCount, [MarshalAs(UnmanagedType.LPArray)] out int[] ppnIDs);
        /// <summary>
        /// method GetItemDefs.
        /// </summary>
        /// <param name="dwCount">[in] Corresponding parameter.</param>
        /// <param name="pnIDs">[in] Corresponding parameter.</param>
        /// <param name="ppItemDefs">[out] Corresponding parameter.</param>
        void GetItemDefs(uint dwCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] int[] pnIDs, [MarshalAs(UnmanagedType.LPArray)] out FBITEMDEF[] ppItemDefs);
        /// <summary>
        /// method GetItem.
        /// </summary>
        /// <param name="nID">[in] Corresponding parameter.</param>
        /// <param name="ppt">[out] Corresponding parameter.</param>
        /// <param name="ppUnkItem">[out] Corresponding parameter.</param>
        void GetItem(int nID, out NativePinTypes ppt, [MarshalAs(UnmanagedType.IUnknown)] out object ppUnkItem);
        /// <summary>
        /// method GetItemsConnections.
        /// </summary>
        /// <param name="dwCount">[in] Corresponding parameter.</param>
        /// <param name="pnIDs">[in] Corresponding parameter.</param>
        /// <param name="pbstrConnections">[out] Corresponding parameter.</param>
        void GetItemsConnections(uint dwCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] int[] pnIDs, [MarshalAs(UnmanagedType.LPArray)] out string[] pbstrConnections);
        /// <summary>
        /// method SetItemsConnections.
        /// </summary>
        /// <param name="dwCount">[in] Corresponding parameter.</param>
        /// <param name="pnIDs">[in] Corresponding parameter.</param>
        /// <param name="bstrConnections">[in] Corresponding parameter.</param>
        void SetItemsConnections(uint dwCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] int[] pnIDs, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] string[] bstrConnections);
    }

    /// <summary>
    /// Declaration of the IBrowseFBImport interface
    /// </summary>
    [Guid("5D61BF93-69D1-4e57-991F-6F41FBC3143D")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBrowseFBImport
    {
        /// <summary>
        /// BrowseIDs method.
        /// </summary>
        void BrowseIDs(out uint pdwCount, out IntPtr ppnIDs);
        /// <summary>
        /// method GetItemDefs.
        /// </summary>
        void GetItemDefs(uint dwCount, IntPtr pnIDs, out IntPtr ppItemDefs);
        /// <summary>
        /// method GetItem.
        /// </summary>
        void GetItem(int nID, out NativePinTypes ppt, [MarshalAs(UnmanagedType.IUnknown)] out object ppUnkItem);
    }

    /// <summary>
    /// Интерфейс сервера событий
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("AB2ECA1D-0C20-4904-A0D1-E76DA5B96074")]
    public interface IAlarmServer
    {
        /// <summary>
        /// Returns the HRESULT as an int instead of throwing; pEvents is passed as an unmarshalled
        /// pointer, and pCeltFetched gives the number fetched, which can be below celt.
        /// </summary>
        [PreserveSig]
        int SelectCacheEvents(
            [MarshalAs(UnmanagedType.IUnknown)]Object piObjectItem,
            EVENT_FILTER pFilter,
            EVENT_FILTER pExcludeFilter,
            int bInverse,
            uint celt,
            IntPtr pEvents,
            out uint pCeltFetched);

        /// <summary>
        /// Not PreserveSig, so a failing HRESULT raises an exception; peventID is passed
        /// unmarshalled alongside the count dwCount.
        /// </summary>
        void AckEvents(int dwCount, IntPtr peventID, String szComment);

        /// <summary>
        /// Same argument list as SelectCacheEvents except that the buffer is named ppEvents; it is
        /// still a plain IntPtr, so any indirection is up to the caller.
        /// </summary>
        [PreserveSig]
        int SelectCacheEventsEx(
            [MarshalAs(UnmanagedType.IUnknown)]Object piObjectItem,
            EVENT_FILTER pFilter,
            EVENT_FILTER pExcludeFilter,
            int bInverse,
            uint celt,
            IntPtr ppEvents,
            out uint pCeltFetched);

        [PreserveSig]
        int GetEventInternal(EventID eventID, IntPtr eventInternal);

        /// <summary>
        /// Добавляем в кэш, список внутренних событий.
        /// Если сервер запущен как сервер архива событий, также добавляем внутренние события в БД.
        /// </summary>
        /// <param name="count"></param>
        /// <param name="eventsInternal"></param>
        /// <param name="flags"></param>
        void AddEventsInternal(int count, IntPtr eventsInternal, EAddEventsInternalFlags flags);

        [PreserveSig]
        int SelectEventsInternal(
            [MarshalAs(UnmanagedType.IUnknown)]Object piObjectItem,
            EVENT_FILTER pFilter,
            EVENT_FILTER pExcludeFilter,
            int bInverse,
            uint celt,
            IntPtr ppEvents,
            out uint pCeltFetched);

        /// <summary>
        /// Adds an explicit acknowledgement time and actor id that AckEvents lacks; a failing
        /// HRESULT throws.
        /// </summary>
        void AckEventsInternal(int dwCount, IntPtr peventID, FILETIME ftAckTime, int nActorID, String szComment);

        /// <summary>
        /// bCreate has no MarshalAs, so COM interop passes it as a VARIANT_BOOL; the int result is
        /// the method's retval, and failures throw.
        /// </summary>
        int GetCacheIndex(EventUniqueId eventUniqueId, int nSourceIndex, bool bCreate);

        void GetEventsByCacheIndex(uint dwCount, [MarshalAs(UnmanagedType.LPArray)] int[] pcacheIndexes, IntPtr pEvents);

        void AckEventsInternalEx(int dwCount, IntPtr peventID, FILETIME ftAckTime, int nActorID, int nActorCompID, String szComment, UInt32 dwFlags);

        void SetEventFlags(EventID eventID, UInt32 mask, UInt32 flags);

        /// <summary>
        /// The count comes back as the retval of a non-PreserveSig method, so a failing HRESULT
        /// throws rather than yielding zero.
        /// </summary>
        UInt32 GetCacheEventsCount([MarshalAs(UnmanagedType.IUnknown)]Object piObjectItem, EVENT_FILTER pFilter);

        UInt32 GetEventCacheFlags(EventID eventID, UInt32 flags);
    }

    /// <summary>
    /// Интерфейс архива событий
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("BF539F73-60DF-4094-B1F6-90FEB36AF6E5")]
    public interface IEventArchive
    {
        void Append(EVENT_INTERNAL pEvents, out UInt32 pdwCookie);

        /// <summary>
        /// Hands back an IEnumEvents that the caller steps through with Next, Skip, Reset or Prev.
        /// </summary>
        void EnumEvents(EVENT_FILTER pFilter, Int32 bInverse, out IEnumEvents ppEnumEvents);

        /// <summary>
        /// SizeParamIndex 0 ties the marshalled length of peventID to dwCount, so dwCount must not
        /// exceed the array length, for example 2 for a two-element array.
        /// </summary>
        void AckEvents(UInt32 dwCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] ref EventID[] peventID, String szComment);

        object Categories { [return: MarshalAs(UnmanagedType.IUnknown)] get; }
    }

    /// <summary>
    /// Интерфейс для перечисление внутренних событий из кэша
    /// </summary>
    [Guid("00B7A2F0-E24E-46A3-B4A6-B383E98EE493")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumEvents
    {
        /// <summary>
        /// Returns the HRESULT as Int32 and does not throw; pCeltFetched may be less than celt at
        /// the end.
        /// </summary>
        [PreserveSig]
        Int32 Next(Int32 celt, IntPtr pEvents, out Int32 pCeltFetched);

        void Skip(Int32 celt);

        void Reset();

        void Clone(out IEnumEvents ppEnum);

        /// <summary>
        /// Without PreserveSig a success code such as S_FALSE is not returned, so a short read
        /// shows only through pCeltFetched.
        /// </summary>
        void Prev(Int32 celt, IntPtr pEvents, out Int32 pCeltFetched);

        /// <summary>
        /// Same shape as Next but int-typed and not PreserveSig, so only failures are signalled, by
        /// exception.
        /// </summary>
        void NextInternal(int celt, IntPtr pEvents, out int pCeltFetched);
    }

    /// <summary>
    /// Both members turn failing HRESULTs into exceptions and return their results through the
    /// retval.
    /// </summary>
    [ComImport]
    [Guid("7E93374A-E8BB-4169-B090-45D4F4070F0A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEventFilterEditor
    {
        Boolean EditFilter([In][MarshalAs(UnmanagedType.IUnknown)] object pUnkComp, UInt32 dwFlags, String bstrSettings, out string pbstrOutSettings);

        EVENT_FILTER LoadFilter([In][MarshalAs(UnmanagedType.IUnknown)] object pUnkComp);
    }

	/// <summary>
	/// Of these three members only FastRequestData reports its HRESULT directly.
	/// </summary>
	[Guid("B0A29499-118D-49C7-A970-B7EBCC5ECAB6"),
	 ComImport,
	 InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IFastFBInternal
	{
		void FastUpdateData([In] Int32 lIndex, [In] Int32 lWave);
		/// <summary>
		/// type mixes negative mode codes such as -2 and -1 with the bit flags 0x100, 0x200 and
		/// 0x400 of FastRequestDataType; the raw HRESULT returns as Int32.
		/// </summary>
		[PreserveSig]
		Int32 FastRequestData([In] Int32 lIndex, [In] FastRequestDataType type);
		void OnPinReceive([In] Int32 nPinID, [In] Boolean bValueChanged);
	}

    /// <summary>
    /// Each array argument uses SizeParamIndex 0, so each is marshalled with dwCount elements and
    /// index i across the arrays describes one item.
    /// </summary>
    [ComImport]
    [Guid("EAC48FBB-F0C0-426B-9872-76DBBDF2C8FF")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGroupDataTransferImpl
    {
        /// <summary>
        /// With dwCount 2 the marshaller sends two client IDs, two values, two timestamps and two
        /// quality words, with lWave alongside.
        /// </summary>
        void Receive(UInt32 dwCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] Int32[] pnClientIDs, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] VARIANT[] pvValues, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] FILETIME[] pftTimeStamps, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] UInt32[] pdwQualities, Int32 lWave);

        void Connect([MarshalAs(UnmanagedType.IUnknown)] object pUnk, UInt32 bDual);

        void Disconnect(UInt32 bDual);

        /// <summary>
        /// PreserveSig returns the raw HRESULT, letting callers tell S_OK from other success codes
        /// such as S_FALSE.
        /// </summary>
        [PreserveSig]
        Int32 IsConnected();

        /// <summary>
        /// Three parallel ID arrays of dwCount entries each: client IDs, IDs and source IDs.
        /// </summary>
        void SetPinSpace(UInt32 dwCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] Int32[] pnClientIDs, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] Int32[] pnIDs, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] Int32[] pnSourceIDs);

        void Push(Int32 lWave);

        void SendPinSpace();

        void TransferRequest(UInt32 dwCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] Int32[] pnClientIDs, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] UInt32[] pbNeedData);

        void ConnectedProxy([MarshalAs(UnmanagedType.IUnknown)] out object pVal);

        void GetItemsData(UInt32 dwCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] Int32[] pnClientIDs, [MarshalAs(UnmanagedType.LPArray)] out PROXY_ITEM_DATA_REMOUTING[] ppvValues);

        /// <summary>
        /// Combines the three ID arrays of SetPinSpace with the value, timestamp and quality arrays
        /// of Receive, taking lFlags where Receive takes lWave.
        /// </summary>
        void ReceiveEx(UInt32 dwCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] Int32[] pnClientIDs, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] Int32[] pnIDs, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] Int32[] pnSourceIDs, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] VARIANT[] pvValues, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] FILETIME[] pftTimeStamps, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] UInt32[] pdwQualities, Int32 lFlags);
    }

    /// <summary>
    /// Интерфейс связывающий связывающий компоненту и его представление в графе проекта
    /// </summary>
    public interface IHostObject : IDisposable
    {
        /// <summary>
        /// Managed rather than COM, and it extends IDisposable, so implementations release what
        /// they hold in Dispose.
        /// </summary>
        ITreeObjectHlp HostObject { get; }

        void Initialize(ITreeObjectHlp hostObject);
    }
}

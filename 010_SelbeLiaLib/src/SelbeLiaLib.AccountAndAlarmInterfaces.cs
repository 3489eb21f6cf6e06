/*
 * Declares the COM interop bindings through which managed code calls into native objects for
 * accounts, an action log, scheduled actions, database connection settings, alarm categories and
 * alarm conditions. Every interface here is dual, so a caller can bind early through the vtable or
 * late through IDispatch using the DispId values. Strings cross the boundary as BSTRs, and untyped
 * objects travel as IUnknown references. Any state or call order lives in the COM objects behind
 * these interfaces, not in this code.
 */
namespace SelbeLiaLib
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// For ComImport interfaces the runtime calls members by their slot in the COM vtable, so
    /// members must stay in declaration order; reordering or inserting members breaks early-bound
    /// calls while DispId-based late binding keeps working.
    /// </summary>
    [ComImport, Guid("5916564D-3A90-45BB-833E-C8902FD59B77"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IAccounts
    {
        [DispId(1)]
        void RemoveAll();
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object EnumNames();
        [DispId(3)]
        void Add([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In] int nID, [In] int bCanChange);
        [DispId(4)]
        void GetAccount([In, MarshalAs(UnmanagedType.BStr)] string bstrName, out int pnID, out int pbCanChange);
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ItemByID([In] int nID);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("510F0E48-681F-4982-BD69-E2B1066C050D"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IActionLog
    {
        [DispId(1)]
        int Count { get; }
        [DispId(2)]
        void ReportAction([In, MarshalAs(UnmanagedType.BStr)] string bstrOperator, [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkComputer, [In, MarshalAs(UnmanagedType.BStr)] string bstrAction);
        /// <summary>
        /// Reads one log entry by index, returning its four fields through out parameters in a
        /// single call; the DateTime is marshaled from an OLE DATE.
        /// </summary>
        [DispId(3)]
        void get_Action([In] int lIndex, out DateTime pdate, [MarshalAs(UnmanagedType.BStr)] out string pbstrOperator, [MarshalAs(UnmanagedType.BStr)] out string pbstrComputer, [MarshalAs(UnmanagedType.BStr)] out string pbstrAction);
        [DispId(4)]
        void Clear();
        /// <summary>
        /// Set-only, so the project object cannot be read back through this interface.
        /// </summary>
        [DispId(5)]
        object Project { [param: In, MarshalAs(UnmanagedType.IUnknown)] set; }
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("201080B2-9469-4CF9-867B-E610CFFA5225"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IActions
    {
        [DispId(1)]
        uint AddAction([In, ComAliasName("SelbeLiaLib.RepeatType")] RepeatType Type, [In] DateTime dt, [In, MarshalAs(UnmanagedType.IUnknown)] object pUnk, [In] uint dwParam);
        /// <summary>
        /// Returns the name together with the begin and end times in one call, so the three values
        /// come from a single query.
        /// </summary>
        [DispId(2)]
        void GetCurWorkTime([MarshalAs(UnmanagedType.BStr)] out string pbstrName, out DateTime pdtBegin, out DateTime pdtEnd);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("0FF9094C-6A2F-4C1A-8CC9-0B7ADBC9F34F"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IAdoConnection
    {
        [DispId(1)]
        string Server { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(2)]
        string Database { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(3)]
        string UserName { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(4)]
        string UserPassword { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// In COM interop a bool defaults to VARIANT_BOOL marshaling, where true is -1 and false is
        /// 0.
        /// </summary>
        [DispId(5)]
        bool IntegratedAuth { get; [param: In] set; }
        [DispId(6)]
        EProviderType Provider { get; [param: In] set; }
        /// <summary>
        /// The connection comes back as an untyped IUnknown reference, which the caller must cast
        /// before using it.
        /// </summary>
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetConnection();
        [DispId(8)]
        int Id { get; [param: In] set; }
        [DispId(9)]
        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(10)]
        void Close();
        /// <summary>
        /// Read-only, unlike the individual settings above it, which can each be both read and
        /// written.
        /// </summary>
        [DispId(11)]
        string ConnectionString { [return: MarshalAs(UnmanagedType.BStr)] get; }
    }

    [ComImport, Guid("D6A716ED-32D8-4B69-B42F-D96866620C76"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IAlarmCategories
    {
        [DispId(1)]
        void AddCategory([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkCat);
        [DispId(2)]
        int Count { get; }
        /// <summary>
        /// The C# indexer maps to a parameterized property with DispId 3, so late-bound callers see
        /// a property that takes an index.
        /// </summary>
        [DispId(3)]
        object this[[In] int nIndex] { [return: MarshalAs(UnmanagedType.IUnknown)] get; }
        /// <summary>
        /// Converts an ID to a position in the collection, while get_CategoryID goes from a
        /// position back to an ID.
        /// </summary>
        [DispId(4)]
        int get_Index([In] int nID);
        [DispId(5)]
        int get_CategoryID([In] int lIndex);
        [DispId(6)]
        void InitFromProperties([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkProps);
        [DispId(7)]
        int GetIDByName([In, MarshalAs(UnmanagedType.BStr)] string bstrName);
    }

    [InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("F7945EA4-7501-11D4-B27C-00C0DFF59E72"), ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IAlarmCategory
    {
        [DispId(1)]
        uint Severity { get; [param: In] set; }
        [DispId(2)]
        int AlarmCategoryID { get; [param: In] set; }
        [DispId(3)]
        string AlarmCategoryName { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(4)]
        string SeverityName { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(5)]
        uint dwChannels { get; [param: In] set; }
        /// <summary>
        /// The OLE_COLOR alias is only type-library metadata; the value is marshaled as a plain
        /// 32-bit unsigned integer.
        /// </summary>
        [DispId(6), ComAliasName("stdole.OLE_COLOR")]
        uint ForeColor { [return: ComAliasName("stdole.OLE_COLOR")] get; [param: In, ComAliasName("stdole.OLE_COLOR")] set; }
        [DispId(7), ComAliasName("stdole.OLE_COLOR")]
        uint BackColor { [return: ComAliasName("stdole.OLE_COLOR")] get; [param: In, ComAliasName("stdole.OLE_COLOR")] set; }
        [DispId(8)]
        string SoundFile { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// Set-only, so the locale given to the category cannot be read back through this
        /// interface.
        /// </summary>
        [DispId(9)]
        uint LocaleId { [param: In] set; }
        /// <summary>
        /// Returns all ten settings for one state; PutStateSettings takes the same fields in the
        /// same order, so a read-modify-write round trip passes each value into its matching
        /// parameter.
        /// </summary>
        [DispId(10)]
        void GetStateSettings([In] uint state, out bool pRedefined, [MarshalAs(UnmanagedType.BStr)] out string pIconFile, [ComAliasName("stdole.OLE_COLOR")] out uint pForeColor, [ComAliasName("stdole.OLE_COLOR")] out uint pBackColor, [ComAliasName("stdole.OLE_COLOR")] out uint pCursorColor, out uint pFlags, [ComAliasName("stdole.OLE_COLOR")] out uint pForeBlinkColor, [ComAliasName("stdole.OLE_COLOR")] out uint pBackBlinkColor, out int pBlinkPeriod);
        [DispId(11)]
        void PutStateSettings([In] uint state, [In] bool redefined, [In, MarshalAs(UnmanagedType.BStr)] string iconFile, [In, ComAliasName("stdole.OLE_COLOR")] uint ForeColor, [In, ComAliasName("stdole.OLE_COLOR")] uint BackColor, [In, ComAliasName("stdole.OLE_COLOR")] uint cursorColor, [In] uint Flags, [In, ComAliasName("stdole.OLE_COLOR")] uint foreBlinkColor, [In, ComAliasName("stdole.OLE_COLOR")] uint backBlinkColor, [In] int blinkPeriod);
        [DispId(12)]
        uint CategoryFlags { get; [param: In] set; }
        [DispId(13), ComAliasName("stdole.OLE_COLOR")]
        uint cursorColor { [return: ComAliasName("stdole.OLE_COLOR")] get; [param: In, ComAliasName("stdole.OLE_COLOR")] set; }
    }

    [ComImport, Guid("B91DDE70-E7F5-478D-AA8C-80A579C4FC11"), InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IAlarmCondition
    {
        [DispId(1)]
        int eventType { get; [param: In] set; }
        [DispId(2)]
        int Id { get; [param: In] set; }
        [DispId(3)]
        int CategoryID { get; [param: In] set; }
        [DispId(4)]
        bool Enabled { get; [param: In] set; }
        /// <summary>
        /// Declared as a signed int, while IAlarmCategory exposes dwChannels as uint, so a mask
        /// with the top bit set reads as negative here.
        /// </summary>
        [DispId(5)]
        int Channels { get; [param: In] set; }

    }
}

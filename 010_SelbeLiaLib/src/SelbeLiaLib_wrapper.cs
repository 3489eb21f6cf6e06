/*
 * Declares managed views of native COM objects so .NET code can call them: three IUnknown-based
 * interfaces, a creatable class that implements IMultiStorage, and the enums and structs exchanged
 * with native code. None of the methods has a managed body. The runtime forwards each call through
 * the object's vtable, and each struct and enum only fixes a layout or numeric value that must
 * agree with the native side. Data moves as interface pointers: IMultiStorage creates or opens
 * IStorage and IStream objects, and IStorage opens nested storages and hands out an IEnumSTATSTG
 * to walk its elements. Dispatch goes by slot position and layout by field order, so reordering
 * members in any declaration here changes what native code receives.
 */
namespace SelbeLiaLib {
    
    
    /// <summary>
    /// ComImport with InterfaceIsIUnknown places these four methods in the vtable slots right after
    /// QueryInterface, AddRef and Release, in declaration order. The Guid is the identity the
    /// runtime asks for when a COM object is cast to this type. No method uses PreserveSig, so a
    /// failing HRESULT is thrown as an exception rather than returned.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("0000000D-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumSTATSTG {
        
        /// <summary>
        /// Asks for celt elements but receives them into a single tagSTATSTG, so only a celt of 1
        /// fits the space given. pceltFetched reports how many were delivered, and 0 means the
        /// enumerator was already past its last element.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RemoteNext(
                    [System.Runtime.InteropServices.InAttribute()] uint celt, 
                    out tagSTATSTG rgelt, 
                    out uint pceltFetched);
        
        /// <summary>
        /// Advances the position by celt elements without returning them, so the next RemoteNext
        /// continues from there.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Skip([System.Runtime.InteropServices.InAttribute()] uint celt);
        
        /// <summary>
        /// Moves the position back to the first element, so enumeration can restart without asking
        /// the storage for a new enumerator.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Reset();
        
        /// <summary>
        /// Returns a second enumerator as a separate COM interface pointer, which
        /// UnmanagedType.Interface wraps for managed use as IEnumSTATSTG. The two positions then
        /// move independently.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Clone(
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] out IEnumSTATSTG ppenum);
    }
    
    /// <summary>
    /// Addresses elements both by name and by integer ID. The create methods and GetStgID turn a
    /// name into an int, which OpenStorage, OpenStream and Close then take instead of the name.
    /// Slots follow the declaration order below and must match the native vtable exactly.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("22F4E0BB-7EAF-4890-A716-163EF0D89C6E")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMultiStorage {
        
        /// <summary>
        /// Creates a named sub-storage and returns both its IStorage and its ID in pnStgID. Keep
        /// the ID, because the ID-based methods below accept nothing else. The name crosses as a
        /// null-terminated UTF-16 copy that the marshaller frees after the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CreateStorage(
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string wszName, 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] out IStorage ppstg, 
                    out int pnStgID);
        
        /// <summary>
        /// Same pattern as CreateStorage, but yields an IStream. Its ID also lands in an out
        /// parameter named pnStgID, so streams and storages are addressed through the same kind of
        /// integer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CreateStream(
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string wszName, 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] out IStream ppstm, 
                    out int pnStgID);
        
        /// <summary>
        /// Looks up the ID for a name without opening anything. If native code fails the lookup
        /// with an HRESULT, the call throws and pnStgID should not be used.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetStgID(
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string wszName, 
                    out int pnStgID);
        
        /// <summary>
        /// Reopens a storage by an ID from CreateStorage or GetStgID rather than by name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OpenStorage(
                    [System.Runtime.InteropServices.InAttribute()] int nStgID, 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] out IStorage ppstg);
        
        /// <summary>
        /// Stream counterpart of OpenStorage, taking an ID rather than a name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OpenStream(
                    [System.Runtime.InteropServices.InAttribute()] int nStgID, 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] out IStream ppstm);
        
        /// <summary>
        /// Takes an ID, not an interface, so releasing the managed IStorage or IStream wrapper is a
        /// separate step left to the caller, for example Marshal.ReleaseComObject.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Close([System.Runtime.InteropServices.InAttribute()] int nStgID);
        
        /// <summary>
        /// The file name crosses as LPWStr, while bRestore is a raw 32-bit int with no bool
        /// conversion, so callers pass the numeric flag value directly.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Init(
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string wszFileName, 
                    [System.Runtime.InteropServices.InAttribute()] int bRestore);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Clear();
        
        /// <summary>
        /// Parameterless and returns only an HRESULT, which the runtime turns into an exception on
        /// failure.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Flush();
        
        /// <summary>
        /// Addresses the element by name, unlike Close, which needs the ID.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Remove([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string wszName);
        
        /// <summary>
        /// Last slot of the interface; new methods can only be appended after it without shifting
        /// the existing slot positions.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Exit();
    }
    
    /// <summary>
    /// Calls reach vtable slots by position, so the order of these methods must stay exactly as
    /// declared. The Remote-prefixed members carry reserved count-and-pointer pairs that must be
    /// passed exactly as declared.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("0000000B-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IStorage {
        
        /// <summary>
        /// grfMode is a bit set of access and sharing flags passed through unchanged. reserved1 and
        /// reserved2 are reserved and are expected to be 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CreateStream(
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pwcsName, 
                    [System.Runtime.InteropServices.InAttribute()] uint grfMode, 
                    [System.Runtime.InteropServices.InAttribute()] uint reserved1, 
                    [System.Runtime.InteropServices.InAttribute()] uint reserved2, 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] out IStream ppstm);
        
        /// <summary>
        /// cbReserved1 counts bytes at reserved1, but ref byte hands native code a pointer to one
        /// managed byte, so only a count of 0 or 1 stays within that memory.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RemoteOpenStream(
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pwcsName, 
                    [System.Runtime.InteropServices.InAttribute()] uint cbReserved1, 
                    [System.Runtime.InteropServices.InAttribute()] ref byte reserved1, 
                    [System.Runtime.InteropServices.InAttribute()] uint grfMode, 
                    [System.Runtime.InteropServices.InAttribute()] uint reserved2, 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] out IStream ppstm);
        
        /// <summary>
        /// Mirrors CreateStream with an IStorage result, creating a nested storage under this one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CreateStorage(
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pwcsName, 
                    [System.Runtime.InteropServices.InAttribute()] uint grfMode, 
                    [System.Runtime.InteropServices.InAttribute()] uint reserved1, 
                    [System.Runtime.InteropServices.InAttribute()] uint reserved2, 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] out IStorage ppstg);
        
        /// <summary>
        /// A null pstgPriority reference marshals as a null interface pointer. snbExclude goes by
        /// reference as a tagRemSNB, whose rgString is a raw pointer the caller must allocate, fill
        /// and free.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OpenStorage(
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pwcsName, 
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] IStorage pstgPriority, 
                    [System.Runtime.InteropServices.InAttribute()] uint grfMode, 
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.ComAliasNameAttribute("SelbeLiaLib.wireSNB")] ref tagRemSNB snbExclude, 
                    [System.Runtime.InteropServices.InAttribute()] uint reserved, 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] out IStorage ppstg);
        
        /// <summary>
        /// rgiidExclude is a ref Guid, so native code receives a pointer to one 16-byte GUID. A
        /// ciidExclude above 1 would make it read past that value. pstgDest is the storage
        /// receiving the copy.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RemoteCopyTo(
                    [System.Runtime.InteropServices.InAttribute()] uint ciidExclude, 
                    [System.Runtime.InteropServices.InAttribute()] ref System.Guid rgiidExclude, 
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.ComAliasNameAttribute("SelbeLiaLib.wireSNB")] ref tagRemSNB snbExclude, 
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] IStorage pstgDest);
        
        /// <summary>
        /// Moves or copies the child named pwcsName into pstgDest under pwcsNewName, with grfFlags
        /// choosing which of the two happens.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void MoveElementTo(
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pwcsName, 
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] IStorage pstgDest, 
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pwcsNewName, 
                    [System.Runtime.InteropServices.InAttribute()] uint grfFlags);
        
        /// <summary>
        /// Makes pending changes in this storage durable according to grfCommitFlags; Revert below
        /// discards them instead.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Commit([System.Runtime.InteropServices.InAttribute()] uint grfCommitFlags);
        
        /// <summary>
        /// Drops changes made since the last Commit; both methods only take effect when the storage
        /// was opened in transacted mode.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Revert();
        
        /// <summary>
        /// Same count-and-pointer pairing as RemoteOpenStream: cbReserved2 describes bytes at a
        /// single ref byte. The returned IEnumSTATSTG is walked with RemoteNext and rewound with
        /// Reset.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RemoteEnumElements(
                    [System.Runtime.InteropServices.InAttribute()] uint reserved1, 
                    [System.Runtime.InteropServices.InAttribute()] uint cbReserved2, 
                    [System.Runtime.InteropServices.InAttribute()] ref byte reserved2, 
                    [System.Runtime.InteropServices.InAttribute()] uint reserved3, 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] out IEnumSTATSTG ppenum);
        
        /// <summary>
        /// Removes the child named pwcsName from this storage, addressed by name only.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void DestroyElement([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pwcsName);
        
        /// <summary>
        /// Renames a child within this storage. To move it to another storage under a new name,
        /// MoveElementTo takes both a destination and the new name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RenameElement(
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pwcsOldName, 
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pwcsNewName);
        
        /// <summary>
        /// All three times go by ref, and a C# ref cannot be null, so creation, access and
        /// modification time must each be supplied even when only one should change.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetElementTimes(
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pwcsName, 
                    [System.Runtime.InteropServices.InAttribute()] ref _FILETIME pctime, 
                    [System.Runtime.InteropServices.InAttribute()] ref _FILETIME patime, 
                    [System.Runtime.InteropServices.InAttribute()] ref _FILETIME pmtime);
        
        /// <summary>
        /// Passes a pointer to the 16-byte GUID recorded as this storage's class identifier.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetClass([System.Runtime.InteropServices.InAttribute()] ref System.Guid clsid);
        
        /// <summary>
        /// Only bits set in grfMask change. With grfMask 0x3 and grfStateBits 0x1, bit 0 becomes 1,
        /// bit 1 becomes 0, and all higher bits keep their old values.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetStateBits(
                    [System.Runtime.InteropServices.InAttribute()] uint grfStateBits, 
                    [System.Runtime.InteropServices.InAttribute()] uint grfMask);
        
        /// <summary>
        /// Fills a tagSTATSTG describing this storage; grfStatFlag controls what the native side
        /// puts into it, such as whether a name is included.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Stat(out tagSTATSTG pstatstg, [System.Runtime.InteropServices.InAttribute()] uint grfStatFlag);
    }
    
    /// <summary>
    /// ComImport class whose Guid is the class ID: constructing it with new makes the runtime
    /// create the native object for that ID and wrap it. ClassInterfaceType.None exposes no extra
    /// class interface, so calls go through IMultiStorage, and FCanCreate marks the type as
    /// creatable. Each member is an extern virtual stub marked InternalCall, which the runtime
    /// routes to the matching IMultiStorage slot. Signatures must stay identical to the interface,
    /// or the class stops implementing it.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("57BADA40-ADB3-4796-BD51-C764D7EDB155")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class MultiStorageClass : IMultiStorage, MultiStorage {
        
        /// <summary>
        /// Same marshalling as IMultiStorage.CreateStorage; the out IStorage arrives already
        /// wrapped for managed use.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CreateStorage(
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string wszName, 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] out IStorage ppstg, 
                    out int pnStgID);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CreateStream(
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string wszName, 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] out IStream ppstm, 
                    out int pnStgID);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GetStgID(
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string wszName, 
                    out int pnStgID);
        
        /// <summary>
        /// Has no managed body; the runtime supplies one that forwards to the native object, as
        /// with every member of this class.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void OpenStorage(
                    [System.Runtime.InteropServices.InAttribute()] int nStgID, 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] out IStorage ppstg);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void OpenStream(
                    [System.Runtime.InteropServices.InAttribute()] int nStgID, 
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] out IStream ppstm);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Close([System.Runtime.InteropServices.InAttribute()] int nStgID);
        
        /// <summary>
        /// bRestore stays a plain int here, matching the interface signature exactly.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Init(
                    [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string wszFileName, 
                    [System.Runtime.InteropServices.InAttribute()] int bRestore);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Clear();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Flush();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Remove([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string wszName);
        
        /// <summary>
        /// Ends the member list in the same order as IMultiStorage.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Exit();
    }
    
    /// <summary>
    /// Values are written out because native code receives the number, not the name: renaming a
    /// member leaves calls unchanged, while renumbering one changes what is sent.
    /// </summary>
    public enum __MIDL___MIDL_itf_Visavis_0001_0080_0001 {
        
        RT_PUSH = 0,
        
        RT_REQUEST = 1,
    }
    
    /// <summary>
    /// Two members, 0 and 1; a zeroed field of this type reads as SP_IN.
    /// </summary>
    public enum __MIDL___MIDL_itf_Visavis_0001_0122_0002 {
        
        SP_IN = 0,
        
        SP_OUT = 1,
    }
    
    /// <summary>
    /// A zeroed field of this type reads as SO_UP, since SO_UP is 0.
    /// </summary>
    public enum __MIDL___MIDL_itf_Visavis_0001_0122_0003 {
        
        SO_UP = 0,
        
        SO_DOWN = 1,
    }
    
    /// <summary>
    /// Seven members numbered 0 to 6 without gaps. A C# enum accepts any int, so an out-of-range
    /// value from native code is not rejected by the type itself.
    /// </summary>
    public enum __MIDL___MIDL_itf_Visavis_0001_0167_0001 {
        
        RKE_QuickRedraw = 0,
        
        RKE_OnChangeRedraw = 1,
        
        RKE_CycleRedraw = 2,
        
        RKE_PeriodRedraw = 3,
        
        RKE_BlinkRedraw = 4,
        
        RKE_NoneRedraw = 5,
        
        RKE_CustomBlinkRedraw = 6,
    }
    
    /// <summary>
    /// Pack=8 lets the VARIANT field take 8-byte alignment, so after the 4-byte lClientID it starts
    /// at offset 8 rather than 4, matching a native layout aligned the same way.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=8)]
    public struct __MIDL___MIDL_itf_Visavis_0002_0189_0001 {
        
        public int lClientID;
        
        /// <summary>
        /// UnmanagedType.Struct on an object field marshals it as a VARIANT whose type follows the
        /// boxed value: a boxed int goes as a 4-byte integer variant, and null goes as an empty
        /// one.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        public object varValue;
        
        /// <summary>
        /// Laid out inline after the VARIANT, not as a pointer.
        /// </summary>
        public _FILETIME ftTimeStamp;
        
        public uint dwQuality;
    }
    
    /// <summary>
    /// Same VARIANT alignment as the struct above, but here dwValidity comes before the time, so
    /// the two struct types have different native layouts.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=8)]
    public struct __MIDL___MIDL_itf_Visavis_0002_0191_0003 {
        
        public int lID;
        
        /// <summary>
        /// Marshalled as a VARIANT in the same way as varValue in the struct above.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        public object varValue;
        
        public uint dwValidity;
        
        public _FILETIME ftTime;
    }
    
    /// <summary>
    /// Pack=4 caps alignment at 4 bytes. On 64-bit, guidCategory takes 0 to 16, szCategory 16 to
    /// 24, dwCategoryFlags 24 to 28 and guidRight 28 to 44, so szRight starts at 44 instead of 48.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=4)]
    public struct __MIDL___MIDL_itf_Visavis_0002_0197_0001 {
        
        public System.Guid guidCategory;
        
        /// <summary>
        /// When the struct goes to native code, the marshaller allocates a UTF-16 copy of the
        /// string and stores its pointer here; a null string becomes a null pointer.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        public string szCategory;
        
        public uint dwCategoryFlags;
        
        public System.Guid guidRight;
        
        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        public string szRight;
        
        public uint dwRightFlags;
        
        /// <summary>
        /// Signed 32-bit value, the last field, ending the struct on a 4-byte boundary.
        /// </summary>
        public int lRightLevel;
    }
    
    /// <summary>
    /// Numbers run 0 to 6; a zero-initialised value of this type means RT_NONE, not RT_NOT_REPEAT.
    /// </summary>
    public enum __MIDL___MIDL_itf_Visavis_0002_0212_0001 {
        
        RT_NONE = 0,
        
        RT_MONTH = 1,
        
        RT_WEEK = 2,
        
        RT_DAY = 3,
        
        RT_WORK = 4,
        
        RT_HOUR = 5,
        
        RT_NOT_REPEAT = 6,
    }
    
    /// <summary>
    /// Two members; a zeroed field equals EA_FB_NAMES because that member is 0.
    /// </summary>
    public enum __MIDL___MIDL_itf_Visavis_0002_0212_0002 {
        
        EA_FB_NAMES = 0,
        
        EA_IUNKNOWN = 1,
    }
    
    /// <summary>
    /// Pack=8 again, for the VARIANT field.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=8)]
    public struct __MIDL___MIDL_itf_Visavis_0002_0212_0003 {
        
        public int lPropID;
        
        /// <summary>
        /// Marshalled as a BSTR, a length-prefixed string that the marshaller allocates when
        /// sending and reads when receiving.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public string bstrName;
        
        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)]
        public object varValue;
        
        /// <summary>
        /// Read and written as a raw signed byte; no bool conversion happens.
        /// </summary>
        public sbyte bInherated;
        
        /// <summary>
        /// Also one signed byte. The two bytes sit next to each other after the VARIANT, and the
        /// struct is padded to a multiple of its 8-byte alignment.
        /// </summary>
        public sbyte bTopProp;
    }
    
    /// <summary>
    /// dtUnknown is 6, so a default or zeroed field of this enum reads as dtMnemo, not dtUnknown.
    /// </summary>
    public enum __MIDL___MIDL_itf_Visavis_0002_0212_0004 {
        
        dtMnemo = 0,
        
        dtJournal = 1,
        
        dtTrend = 2,
        
        dtReport = 3,
        
        dtOther = 4,
        
        dtLogic = 5,
        
        dtUnknown = 6,
    }
    
    /// <summary>
    /// msltCountControllers and msltCountObjectCallInstances are plain members with values 5 and 6,
    /// continuing the sequence.
    /// </summary>
    public enum __MIDL___MIDL_itf_Visavis_0002_0212_0006 {
        
        msltComputer = 0,
        
        msltOPC = 1,
        
        msltFB = 2,
        
        msltControllerModules = 3,
        
        msltDB = 4,
        
        msltCountControllers = 5,
        
        msltCountObjectCallInstances = 6,
    }
    
    /// <summary>
    /// Thirteen members, 0 to 12; a zeroed field reads as ptDirect.
    /// </summary>
    public enum __MIDL___MIDL_itf_Visavis_0002_0212_0007 {
        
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
    
    /// <summary>
    /// With Pack=4 on 64-bit, dtType fills 0 to 4 and bstrDocKey starts at 4 instead of 8.
    /// bstrDocName follows at 12, bDocExists at 20 and lCallType at 24, for a 28-byte struct.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=4)]
    public struct __MIDL___MIDL_itf_Visavis_0002_0257_0001 {
        
        /// <summary>
        /// ComAliasName only records the alias name; marshalling uses the underlying integer of the
        /// EDocType enum.
        /// </summary>
        [System.Runtime.InteropServices.ComAliasNameAttribute("SelbeLiaLib.EDocType")]
        public EDocType dtType;
        
        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public string bstrDocKey;
        
        [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public string bstrDocName;
        
        /// <summary>
        /// Plain int, not bool, so any nonzero value passes through untouched.
        /// </summary>
        public int bDocExists;
        
        public int lCallType;
    }
    
    /// <summary>
    /// ComConversionLoss marks that the native definition could not be fully expressed. The string
    /// data is reduced to a raw pointer the marshaller does not follow, so the caller owns that
    /// memory, from allocation to freeing.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=4)]
    [System.Runtime.InteropServices.ComConversionLossAttribute()]
    public struct tagRemSNB {
        
        /// <summary>
        /// The counts travel as plain uint values; the marshaller does not check them against the
        /// data at rgString.
        /// </summary>
        public uint ulCntStr;
        
        public uint ulCntChar;
        
        /// <summary>
        /// Copied as a pointer value only; IntPtr.Zero sends a null pointer.
        /// </summary>
        [System.Runtime.InteropServices.ComConversionLossAttribute()]
        public System.IntPtr rgString;
    }
}

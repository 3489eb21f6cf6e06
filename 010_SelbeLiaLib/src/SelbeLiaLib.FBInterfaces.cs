/*
 * Declares six COM interfaces through which managed code calls native function-block,
 * property-page-site and image-sequence objects. None of the members has a body: the runtime
 * routes each call through the object's COM wrapper to the native implementation. The member order
 * in each interface fixes its vtable slots, so reordering, inserting or removing a member breaks
 * every later call. Each GUID must equal the native interface ID, because casting a COM object to
 * one of these types runs QueryInterface with it. Strings cross as BSTRs except in ShowError, and
 * object values cross as VARIANTs or interface pointers. A failing HRESULT is raised as an
 * exception.
 */
namespace SelbeLiaLib {
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    
    
    /// <summary>
    /// Has no dispatch support, so managed calls bind only by vtable position, starting after the
    /// three IUnknown slots. Casting a wrapper to this type throws InvalidCastException if the
    /// native object rejects this GUID in QueryInterface.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("6C212726-6ECE-4AB7-9316-C3322101E814")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFBContentControl {
        
        /// <summary>
        /// The VARIANT the native side returns becomes whatever managed value it holds, so a caller
        /// has to test the runtime type of the result before casting it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        object get_AvailableChilds([In] [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ITreeObject pChildItem);
        
        /// <summary>
        /// Both arguments are input only; the name is copied into a BSTR for the duration of the
        /// call and nothing is written back.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CreateChild(
                [In] [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ITreeObject pChildItem, 
                [In] [MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName);
        
        /// <summary>
        /// Follows the same in-only pattern as CreateChild, keyed by the same tree object.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RenameChild(
                [In] [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ITreeObject pChildItem, 
                [In] [MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrNewName);
        
        /// <summary>
        /// Takes only the tree object; no result comes back, so failure shows only as an exception
        /// from the HRESULT.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DeleteChild([In] [MarshalAs(UnmanagedType.Interface)] ITreeObject pChildItem);
        
        /// <summary>
        /// Yields two strings, the returned BSTR and the out CLSID string, which match in type and
        /// marshaling the two string arguments PasteChildFromBuf takes. They can therefore be
        /// passed straight back to it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        string CopyChildToBuf(
                    [In] [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ITreeObject pChildItem, 
                    [MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out string pbstrTargetCLSID);
        
        /// <summary>
        /// Takes the CLSID string before the buffer string; this is the reverse of the order in
        /// which CopyChildToBuf yields them (buffer as return value, CLSID as out parameter), so
        /// keep the arguments in the right positions.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void PasteChildFromBuf(
                [In] [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ITreeObject pChildItem, 
                [In] [MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrTargetCLSID, 
                [In] [MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrBuf);
        
        /// <summary>
        /// The type code is passed as an unsigned two-byte value; any code outside what the native
        /// side accepts comes back as a failing HRESULT, and so as an exception.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetChildValueType(
                [In] [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ITreeObject pChildItem, 
                [In] [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] ushort vtType);
        
        /// <summary>
        /// Returns a VARIANT like get_AvailableChilds, with the same need to check the managed type
        /// of the result.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        object get_CustomActionsList([In] [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] ITreeObject pChildItem);
    }
    
    /// <summary>
    /// Carries no InterfaceTypeAttribute, so the interop default makes it dual. Callers may bind by
    /// vtable slot or by DispId, and both the declaration order and the DispIds 1 to 26 must match
    /// the native interface.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("4441F4A9-DA67-459B-A1A8-EC17BCBA419B")]
    [TypeLibTypeAttribute(4160)]
    public interface IFBControl {
        
        /// <summary>
        /// The native out-retval value becomes the managed return value. The group argument is
        /// passed through unchecked, so the valid range is whatever the native object enforces.
        /// </summary>
        [DispIdAttribute(1)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int get_ItemCount([In] int nGroup);
        
        /// <summary>
        /// Returns the ID, name, two-byte type code and default value of one item in a single call.
        /// The caller reads them from the four out parameters, and the default arrives as a VARIANT
        /// converted to object.
        /// </summary>
        [DispIdAttribute(2)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void get_ItemDef(
                [In] int nGroup, 
                [In] int nIndex, 
                out int pnID, 
                [MarshalAs(UnmanagedType.BStr)] out string pbstrName, 
                out ushort pvt, 
                [MarshalAs(UnmanagedType.Struct)] out object pvarDefault);
        
        [DispIdAttribute(3)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int get_ItemIndex([In] int nID);
        
        [DispIdAttribute(4)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ClearGroup([In] int nGroup);
        
        [DispIdAttribute(5)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int AddItem([In] int nGroup, [In] int nID);
        
        [DispIdAttribute(6)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RemoveItem([In] int nID);
        
        /// <summary>
        /// The by-ref arguments carry only InAttribute, so the native side gets pointers to the
        /// caller's values but any change it makes is not copied back. Unlike get_ItemDef, no ID is
        /// passed, so an item's ID is not set here.
        /// </summary>
        [DispIdAttribute(7)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void put_ItemDef(
                [In] int nGroup, 
                [In] int nIndex, 
                [In] [MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] ref string pbstrName, 
                [In] ref ushort pvt, 
                [In] [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object pvarDefault);
        
        [DispIdAttribute(8)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RefreshTree();
        
        [DispIdAttribute(9)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int CreateID([In] int nGroup);
        
        [DispIdAttribute(10)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int FindItem([In] int nGroup, [In] [MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrName);
        
        /// <summary>
        /// Delivers the source through an out parameter rather than a return value, so the method
        /// returns void and the caller reads the string afterwards.
        /// </summary>
        [DispIdAttribute(11)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void get_ItemSource(
                [In] int nGroup, 
                [In] int nIndex, 
                [MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out string pbstrSource);
        
        /// <summary>
        /// Mirrors get_ItemSource. The string goes by reference but is marked in only, so the
        /// caller's variable is left unchanged.
        /// </summary>
        [DispIdAttribute(12)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void put_ItemSource(
                [In] int nGroup, 
                [In] int nIndex, 
                [In] [MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] ref string pbstrSource);
        
        /// <summary>
        /// Takes the tree item as a bare IUnknown pointer, so any COM object can be passed and the
        /// native side decides what interfaces it needs from it.
        /// </summary>
        [DispIdAttribute(13)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void put_TreeItem(
                [In] [MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pUnkTreeItem);
        
        /// <summary>
        /// Returns a bare IUnknown as object; casting it to a specific interface performs a
        /// QueryInterface that can fail.
        /// </summary>
        [DispIdAttribute(14)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        object get_TreeItem();
        
        [DispIdAttribute(15)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void InitSession();
        
        [DispIdAttribute(16)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void _oldOnInsertInProject();
        
        [DispIdAttribute(17)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void PrepareToRuntime();
        
        /// <summary>
        /// The getter occupies one vtable slot at this position, between PrepareToRuntime and
        /// SetArchivingOnSources, and carries the same DispId 18 as the property.
        /// </summary>
        [DispIdAttribute(18)]
        int GroupCount {
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(18)]
            get;
        }
        
        [DispIdAttribute(19)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetArchivingOnSources();
        
        /// <summary>
        /// Read-only; the flags arrive as a plain unsigned 32-bit value, and this code gives no
        /// meaning to individual bits.
        /// </summary>
        [DispIdAttribute(20)]
        uint FBOptions {
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(20)]
            get;
        }
        
        /// <summary>
        /// Keyed by a pin ID instead of the group and index pair that get_ItemDef and
        /// get_ItemSource use; get_ItemGlobalIndex takes the same kind of key.
        /// </summary>
        [DispIdAttribute(21)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void get_ItemShortName(
                [In] int nPinID, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out string pbstrShortName);
        
        /// <summary>
        /// Sends the short name as a plain in-only BSTR, unlike put_ItemDef and put_ItemSource,
        /// which pass their strings by reference.
        /// </summary>
        [DispIdAttribute(22)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void put_ItemShortName(
                [In] int nPinID, [In] [MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrShortName);
        
        [DispIdAttribute(23)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int get_ItemGlobalIndex([In] int nPinID);
        
        [DispIdAttribute(24)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnObjectSateChanged([In] int nObjectStateId);
        
        /// <summary>
        /// Both flags use the default COM marshaling for bool, a two-byte VARIANT_BOOL, and the
        /// native signature must expect that.
        /// </summary>
        [DispIdAttribute(25)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnSuspendedStateChanged([In] bool bSuspended, [In] bool bRuntimeStarted);
        
        /// <summary>
        /// The flags are passed through unchanged. The clone comes back as a bare IUnknown, so the
        /// caller must cast it to the interface it needs.
        /// </summary>
        [DispIdAttribute(26)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        object CloneFb([In] uint dwFlags);
    }
    
    /// <summary>
    /// Has no dispatch support, so its members bind only by vtable position.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("F69E7F3A-DC7F-4EDA-ABFD-09FCDFAE93AD")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFBEvents {
        
        /// <summary>
        /// Passes the manager as a bare IUnknown together with an unsigned 32-bit ID.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetAlarmManager(
                        [In] [MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object newVal, 
                        [In] uint dwAlarmID);
        
        /// <summary>
        /// Returns the count through an out parameter instead of a return value, so the caller
        /// reads it from the argument after the call.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void get_EventCount(out int pnCount);
        
        /// <summary>
        /// Takes an event index and returns its name, category and flags through out parameters.
        /// The index is forwarded unchecked, so its range is whatever get_EventCount reports and
        /// the native side enforces.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void get_Event(
                        [In] int nEvent, 
                        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out string pbstrName, 
                        out int pnDefCategory, 
                        out uint pdwFlags);
        
        /// <summary>
        /// Calls reach this getter through its vtable slot, because the interface has no dispatch
        /// support; the DispId plays no part in how managed code reaches it.
        /// </summary>
        [DispIdAttribute(1610678275)]
        uint AlarmID {
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        /// <summary>
        /// The property selector is an enum argument marshaled as its underlying integer, and the
        /// value comes back as a BSTR through the out parameter.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void get_EventProp(
                        [In] int nEvent, 
                        [In] EFBEventProps nProp, 
                        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out string pbstrValue);
    }
    
    /// <summary>
    /// Holds only two properties; the read-only flag and the item count fill three vtable slots in
    /// declaration order.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("FB8E20D4-9F7E-4ABE-AD19-7C7910E4F6A6")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFBGroupControl {
        
        [DispIdAttribute(1610678272)]
        bool SupportResize {
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }
        
        /// <summary>
        /// The get accessor precedes the set accessor, and they take two consecutive slots in that
        /// order; swapping them changes which native function each call reaches.
        /// </summary>
        [DispIdAttribute(1610678273)]
        int ItemsCount {
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: In()]
            set;
        }
    }
    
    /// <summary>
    /// Has no dispatch support and mixes methods with read-only properties, whose getters each take
    /// one vtable slot at their position.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("FCEB091E-3D5D-4A22-9147-E53EA890ABC8")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFBPPSite {
        
        /// <summary>
        /// EnterDragMode and LeaveDragMode take no arguments and return nothing; nothing here
        /// enforces that they are called in pairs.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void EnterDragMode();
        
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void LeaveDragMode();
        
        [DispIdAttribute(1610678274)]
        object TreeItem {
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.IUnknown)]
            get;
        }
        
        /// <summary>
        /// Returns the item as an IDispatch pointer, so the managed object supports late-bound
        /// calls through dynamic or reflection.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void get_RelativeItem(
                [In] [MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrRID, 
                [MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] out object ppDispItem);
        
        /// <summary>
        /// The bool argument comes after the out string, and the native parameter order must match
        /// exactly; the bool crosses as a VARIANT_BOOL.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void FullNameToRelative(
                [In] [MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrFullName, 
                [MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out string pbstrRID, 
                [In] bool bID);
        
        /// <summary>
        /// Like TreeItem, returns a bare IUnknown that callers must cast to a specific interface.
        /// </summary>
        [DispIdAttribute(1610678277)]
        object HostComputer {
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.IUnknown)]
            get;
        }
        
        /// <summary>
        /// The only string in these interfaces sent as a null-terminated UTF-16 pointer instead of
        /// a BSTR. The marshaler supplies that buffer for this call only, so the native side must
        /// not keep the pointer.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ShowError([In] [MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string wszDescr);
    }
    
    /// <summary>
    /// Like IFBControl, it is dual by default, so the declaration order and the DispIds 1 to 25
    /// must both match the native interface.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("A85EAAA3-FFCD-11D3-855D-009027DFCB29")]
    [TypeLibTypeAttribute(4160)]
    public interface IFacture {
        
        [DispIdAttribute(1)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AddImage([MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string imName);
        
        [DispIdAttribute(2)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RemoveImage([MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string imName);
        
        [DispIdAttribute(3)]
        string Name {
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(3)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(3)]
            [param: In()]
            [param: MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// The name parameter is by-ref with no direction attribute, so it is marshaled both ways:
        /// the caller passes an initialized string, possibly null, and reads the native value back.
        /// </summary>
        [DispIdAttribute(4)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetImageName(int i, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] ref string Name);
        
        /// <summary>
        /// Returns the count through a by-ref int that is marshaled both ways, so the caller must
        /// supply a variable and read it after the call; GetSamplesCount works the same way.
        /// </summary>
        [DispIdAttribute(5)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetImagesCount(ref int Count);
        
        [DispIdAttribute(6)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void EmptyImages();
        
        /// <summary>
        /// Declared as float, so the angle crosses as a four-byte single-precision value.
        /// </summary>
        [DispIdAttribute(7)]
        float Angle {
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(7)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(7)]
            [param: In()]
            set;
        }
        
        [DispIdAttribute(8)]
        int Radius {
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(8)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(8)]
            [param: In()]
            set;
        }
        
        [DispIdAttribute(9)]
        int NumOfSamples {
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(9)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(9)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// The enum is marshaled as its underlying integer, so the enum's values must match the
        /// native constants.
        /// </summary>
        [DispIdAttribute(10)]
        FactureModes Mode {
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(10)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(10)]
            [param: In()]
            set;
        }
        
        [DispIdAttribute(11)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GenerateSamples();
        
        [DispIdAttribute(12)]
        int CurrentImage {
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(12)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(12)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// All three by-ref arguments are marshaled both ways: the buffer arrives as a VARIANT
        /// converted to object, and the caller reads the width and height from the two ints after
        /// the call.
        /// </summary>
        [DispIdAttribute(13)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetBuffer(
                        int num, 
                        [MarshalAs(UnmanagedType.Struct)] ref object var, 
                        ref int wid, 
                        ref int hei);
        
        [DispIdAttribute(14)]
        int Circular {
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(14)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(14)]
            [param: In()]
            set;
        }
        
        [DispIdAttribute(15)]
        int Clockwise {
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(15)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(15)]
            [param: In()]
            set;
        }
        
        [DispIdAttribute(16)]
        int MoveDirection {
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(16)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(16)]
            [param: In()]
            set;
        }
        
        [DispIdAttribute(17)]
        int Period {
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(17)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(17)]
            [param: In()]
            set;
        }
        
        [DispIdAttribute(18)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSamplesCount(ref int Count);
        
        /// <summary>
        /// Takes the source object as a bare IUnknown, so any COM object passes marshaling and only
        /// the native side can reject it.
        /// </summary>
        [DispIdAttribute(19)]
        [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Copy([MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object __MIDL__IFacture0000);
        
        [DispIdAttribute(20)]
        int Zoom {
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(20)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(20)]
            [param: In()]
            set;
        }
        
        [DispIdAttribute(21)]
        int TranspColor {
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(21)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(21)]
            [param: In()]
            set;
        }
        
        [DispIdAttribute(22)]
        int UseTransparency {
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(22)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(22)]
            [param: In()]
            set;
        }
        
        [DispIdAttribute(23)]
        int TranspColDelta {
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(23)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(23)]
            [param: In()]
            set;
        }
        
        [DispIdAttribute(24)]
        int AllSamples {
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(24)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(24)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Both accessors pass the manager as an interface pointer, so reading it wraps the native
        /// object, and setting it hands the native side a pointer to the managed or wrapped object.
        /// </summary>
        [DispIdAttribute(25)]
        IResourceManager ResourceManager {
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(25)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispIdAttribute(25)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }
    }
}

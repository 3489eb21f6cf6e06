/*
 * Declares two dual COM interfaces that managed code uses to call native tree objects through
 * runtime-callable wrappers. ITreeObject holds the shared members, and ITreeItem repeats them and
 * then adds its own for child insertion and lookup, pasting, mnemo images and passwords. Neither
 * interface has a managed body: every member is InternalCall, so the runtime forwards each call to
 * the COM object. Because no member sets PreserveSig, a failing HRESULT is thrown as an exception
 * and the native out-retval becomes the C# return value. Casting a wrapper to either interface
 * performs a QueryInterface for the Guid given on that interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
    #region ITreeItem
    /// <summary>
    /// All of ITreeObject's members are repeated first, in its order and with the same DispIds, so
    /// late-bound calls through either interface reach the same dispatch member. For early-bound
    /// calls, a ComImport interface's slots follow its own declaration order, so members must not
    /// be reordered, removed or inserted in between.
    /// </summary>
    [ComImport]
    [Guid("DC72FE33-D585-11D2-95C4-000000000000")]
    [TypeLibType((short)0x1040)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITreeItem : ITreeObject
    {
        /// <summary>
        /// The new modifier hides ITreeObject.Id rather than adding a second member. Both
        /// declarations carry DISPID 1000, and this one gives the getter its own slot in
        /// ITreeItem's vtable, the first slot after IUnknown's three and IDispatch's four methods.
        /// </summary>
        [DispId(1000)]
        new int Id
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(1000)]
            get;
        }

        [DispId(1001)]
        new string Name
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(1001)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(1002)]
        new string FullName
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(1002)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(1003)]
        new string DisplayName
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(1003)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// A getter that takes an argument cannot be a C# property, so it is declared as a method
        /// named after the COM accessor. The BSTR it returns is converted to a managed string and
        /// freed by the marshaler.
        /// </summary>
        [DispId(1004)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        new string get_RelativeName([In] uint dwParentTypeMask);

        [DispId(1005)]
        new string FolderPath
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(1005)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(1006)]
        new short ItemType
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(1006)]
            get;
        }

        [DispId(1007)]
        new EObjectType ObjectType
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(1007)]
            get;
        }

        [DispId(1008)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        new void SetModifiedFlag();

        [DispId(1009)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        new void ChangeVersion([In] int iDelta);

        [DispId(1010)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        new void ApplyChange([In, MarshalAs(UnmanagedType.BStr)] string bstrCapture);

        /// <summary>
        /// ptType is an enum and is passed as its underlying integer. ComAliasName only records the
        /// type-library type name and does not change how the value is marshalled. The result comes
        /// back typed as TreeItem.
        /// </summary>
        [DispId(1011)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        new TreeItem get_Parent([In, ComAliasName("SelbeLiaLib.EParentType")] EParentType ptType);

        [DispId(1012)]
        new ClassInfoObject ClassInfoObject
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(1012)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Returned as raw IUnknown, so the caller receives an untyped wrapper and must cast it to
        /// an interface it knows before calling anything on it.
        /// </summary>
        [DispId(1013)]
        new object Project
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(1013)]
            [return: MarshalAs(UnmanagedType.IUnknown)]
            get;
        }

        [DispId(1014)]
        new IStream MasterLogicStream
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(1014)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// bCreateScript is declared as int, so it crosses as a four-byte integer. ChangeItemClass
        /// and other members declare their flags as bool, which COM interop marshals as a two-byte
        /// VARIANT_BOOL by default, so the two kinds of flag are not interchangeable in a
        /// signature.
        /// </summary>
        [DispId(1015)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        new void Rename([In, MarshalAs(UnmanagedType.BStr)] string bstrNewName, [In] int bCreateScript);

        [DispId(1016)]
        new IRTPermissions Permissions
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(1016)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(1017)]
        new int CompIndex
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(1017)]
            get;
        }

        /// <summary>
        /// The window handle travels as a 32-bit int typed as OLE_HANDLE in the type library.
        /// </summary>
        [DispId(1018)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        new void ShowPassportWnd([In, ComAliasName("stdole.OLE_HANDLE")] int hWndMnemo);

        /// <summary>
        /// The setter marshals whatever object it is given as IUnknown. A managed object is exposed
        /// to the native side through a COM-callable wrapper, and null is sent as a null pointer.
        /// </summary>
        [DispId(1019)]
        new object ItemWrapper
        {
            [DispId(1019)]
            [return: MarshalAs(UnmanagedType.IUnknown)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;

            [param: MarshalAs(UnmanagedType.IUnknown)]
            [param: In]
            [DispId(1019)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// Both arguments are enums passed by value as integers, and the BSTR result is converted
        /// the same way as Name's.
        /// </summary>
        [DispId(1020)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        new string get_KKSOrName(
            [In] EKKSUsing kksUsing,
            [In] EItemNameFormat format);

        [DispId(1021)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        new int get_IDByType([In] EIDType idType);

        /// <summary>
        /// No member in either interface carries DISPID 1022, so the numbering jumps from 1021 to
        /// 1023 here. Closing the gap would change the DISPID that late-bound callers send. The
        /// bool result is marshalled as VARIANT_BOOL.
        /// </summary>
        [DispId(1023)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        new bool HasParent([In] int nParentID);

        /// <summary>
        /// Reserved5 and Reserved6 take nothing and return nothing, but each still occupies a
        /// vtable slot. Removing either one would shift ShortName and every later member onto the
        /// wrong native entry.
        /// </summary>
        [DispId(1024)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        new void Reserved5();

        [DispId(1025)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        new void Reserved6();

        /// <summary>
        /// The first member ITreeItem declares for itself, so its slots come straight after the
        /// repeated ITreeObject block, getter before setter as written. Its DISPID 1 sits in a
        /// separate range from the 1000-based inherited members.
        /// </summary>
        [DispId(1)]
        string ShortName
        {
            [DispId(1)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(1)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// This and several members after it have no DispId attribute. For early-bound calls, their
        /// position in the declaration is the only thing that matches them to a native slot.
        /// </summary>
        object Tree
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// Returned as IDispatch, so the wrapper can be used late-bound (for example through
        /// dynamic) without casting it to a known interface first.
        /// </summary>
        [DispId(8)]
        object Object
        {
            [DispId(8)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        object Attributes
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        int CycleID
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
        }

        int IndexInCycle
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
        }

        object Archive
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IUnknown)]
            get;
        }

        object DataArchive
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IUnknown)]
            get;
        }

        /// <summary>
        /// Read and write of an int. The setter's value is passed by value with no conversion.
        /// </summary>
        int RTItemState
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        int NetworkObjectIndex
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(11)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void ReleaseObject();

        [DispId(14)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SaveToTempStorage([In, MarshalAs(UnmanagedType.BStr)] string bstrStorageName);

        [DispId(17)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void IsOPC();

        /// <summary>
        /// Two results come back through out parameters rather than the return value. ppUnkStream
        /// arrives as a raw IUnknown wrapper that the caller must cast, and pdwSize arrives as a
        /// uint.
        /// </summary>
        [DispId(19)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void GetMnemoImage(
            [In, MarshalAs(UnmanagedType.BStr)] string bstrDocKey,
            [MarshalAs(UnmanagedType.IUnknown)] out object ppUnkStream,
            out uint pdwSize);

        [DispId(20)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetMnemoImage([In, MarshalAs(UnmanagedType.BStr)] string bstrFileName);

        /// <summary>
        /// The result is an untyped IUnknown. dwTypeMask is a uint, like the masks taken by
        /// get_RelativeName and GetChildsCount.
        /// </summary>
        [DispId(25)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        object EnumChilds([In] uint dwTypeMask);

        [DispId(28)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        string GetChildNameByAdress([In, MarshalAs(UnmanagedType.BStr)] string bstrAdress);

        [DispId(30)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        string GetAdressByChildName([In, MarshalAs(UnmanagedType.BStr)] string bstrRelativeName);

        [DispId(31)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void IsChild([In] int nChildID, [In] int bOnlyObjects);

        [DispId(33)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void ConnectFBSource([In] int nGroup, [In] int nIndex, [In, MarshalAs(UnmanagedType.BStr)] string bstrSource);

        [DispId(34)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void AddFBConnection([In] int nGroup, [In] int nIndex, [In, MarshalAs(UnmanagedType.BStr)] string bstrSource);

        [DispId(35)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        bool IsConnectionInternal([In, MarshalAs(UnmanagedType.BStr)] string bstrPath);

        [DispId(43)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        int IsValidForType([In, ComAliasName("SelbeLiaLib.EParentType")] EParentType ptType);

        /// <summary>
        /// bstrCLSID is passed as text, not as a Guid. pUnkPrevChild crosses as IUnknown and
        /// becomes a null pointer when null. The returned pointer is wrapped and cast to
        /// ITreeObject by the marshaler.
        /// </summary>
        [DispId(46)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        ITreeObject InsertNewChild([In, MarshalAs(UnmanagedType.BStr)] string bstrCLSID, [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkPrevChild);

        /// <summary>
        /// UnmanagedType.Struct on an object parameter marshals it as a VARIANT. A managed array
        /// given here travels inside that VARIANT as a SAFEARRAY.
        /// </summary>
        [DispId(47)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void ChangeChildsOrder([In, MarshalAs(UnmanagedType.Struct)] object psaChilds);

        /// <summary>
        /// Takes the same BSTR path as SafeGetChild, but this result is marshalled as IDispatch,
        /// while SafeGetChild's is a plain IUnknown.
        /// </summary>
        [DispId(48)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        object GetChild([In, MarshalAs(UnmanagedType.BStr)] string bstrPath);

        [DispId(49)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void UpdateVisibleState();

        [DispId(50)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        string GetUniqueChildName([In, MarshalAs(UnmanagedType.BStr)] string bstrChildName, [In] bool bNotOrigin);

        /// <summary>
        /// Both numbers are in/out: the caller's current values of pnTime and pfSize are sent to
        /// the native side, and whatever it writes back replaces them after the call.
        /// </summary>
        [DispId(51)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void get_DocumentArchiveInfo(
            [In, ComAliasName("SelbeLiaLib.EDocType")] EDocType dtType,
            [In, Out] ref int pnTime,
            [In, Out] ref double pfSize);

        /// <summary>
        /// Both flags and the result cross as VARIANT_BOOL, so they follow bool's default COM
        /// interop marshaling.
        /// </summary>
        [DispId(54)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        bool OpenMasterLogic([In] bool bCreateIfNotExists, [In] bool bAskToCreate);

        /// <summary>
        /// nCopies is a plain int. PasteItemsFromBuffEx adds a previous-child pointer and a uint
        /// flag word to the same count.
        /// </summary>
        [DispId(55)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void PasteItemsFromBuff([In] int nCopies);

        [DispId(56)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void ReinstallObject();

        [DispId(57)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void ChangeItemClass(
            [In, MarshalAs(UnmanagedType.BStr)] string bstrCLSID,
            [In, MarshalAs(UnmanagedType.BStr)] string bstrIconFile,
            [In] bool bCreateScript);

        /// <summary>
        /// Takes an existing object as IUnknown together with a CLSID string, a name and the
        /// previous child. The result is wrapped as TreeItem rather than ITreeObject, unlike
        /// InsertNewChild.
        /// </summary>
        [DispId(58)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        TreeItem InsertExistingObject(
            [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkObject,
            [In, MarshalAs(UnmanagedType.BStr)] string bstrCLSID,
            [In, MarshalAs(UnmanagedType.BStr)] string bstrName,
            [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkPrevChild);

        [DispId(59)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        ITreeObject InsertNewChildItem([In] short sItemType, [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkPrevChild);

        [DispId(63)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void ExportInRT([In, MarshalAs(UnmanagedType.BStr)] string bstrTargetParentDir);

        [DispId(64)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        int GetChildsCount([In] uint dwTypeMask, [In] int level);

        [DispId(65)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void PasteItemsFromBuffEx([In] int nCopies, [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkPrevChild, [In] uint dwBufferFlags);

        /// <summary>
        /// Same arguments as InsertExistingObject plus bLast, which crosses as VARIANT_BOOL.
        /// Argument order must match the native signature exactly, because nothing checks parameter
        /// names.
        /// </summary>
        [DispId(68)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        TreeItem InsertExistingObjectEx(
            [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkObject,
            [In, MarshalAs(UnmanagedType.BStr)] string bstrCLSID,
            [In, MarshalAs(UnmanagedType.BStr)] string bstrName,
            [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkPrevChild,
            [In] bool bLast);

        /// <summary>
        /// Extends ApplyChange with a second string and a uint flag word. Both strings are
        /// marshalled as BSTR.
        /// </summary>
        [DispId(69)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void ApplyChangeEx(
            [In, MarshalAs(UnmanagedType.BStr)] string bstrCapture,
            [In, MarshalAs(UnmanagedType.BStr)] string bstrChangedItemsID,
            [In] uint dwFlags);

        [DispId(70)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        ITreeObject InsertConnectedOPCItems([In, MarshalAs(UnmanagedType.Interface)] ITreeObject pOPCItem);

        /// <summary>
        /// Seven arguments in a fixed order. lID and lRID are plain ints and bLast is a
        /// VARIANT_BOOL, so swapping two ints would compile and marshal without any error.
        /// </summary>
        [DispId(71)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        ITreeObject InsertNewChildItemEx(
            [In] short sItemType,
            [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkPrevChild,
            [In] bool bLast,
            [In] int lID,
            [In] int lRID,
            [In, MarshalAs(UnmanagedType.BStr)] string bstrName,
            [In, MarshalAs(UnmanagedType.BStr)] string bstrParams);

        /// <summary>
        /// Returns a plain IUnknown wrapper, so the caller casts the result before using it.
        /// </summary>
        [DispId(72)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        object SafeGetChild([In, MarshalAs(UnmanagedType.BStr)] string bstrPath);

        [DispId(73)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void ClearMnemoImage();

        /// <summary>
        /// Same out parameters as GetMnemoImage, with an extra int MnemoType appended as the last
        /// argument.
        /// </summary>
        [DispId(74)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void GetMnemoImageEx(
            [In, MarshalAs(UnmanagedType.BStr)] string bstrDocKey,
            [MarshalAs(UnmanagedType.IUnknown)] out object ppUnkStream,
            out uint pdwSize,
            [In] int MnemoType);

        /// <summary>
        /// The password crosses as a BSTR, and the VARIANT_BOOL result becomes a C# bool.
        /// </summary>
        [DispId(75)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        bool CheckObjectContentPassword([In, MarshalAs(UnmanagedType.BStr)] string bstrPassword);

        /// <summary>
        /// Takes the current and the new value as two BSTRs and returns a bool.
        /// </summary>
        [DispId(76)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        bool SetObjectContentPassword(
            [In, MarshalAs(UnmanagedType.BStr)] string bstrCurrentPassword,
            [In, MarshalAs(UnmanagedType.BStr)] string bstrNewPassword);

        /// <summary>
        /// Declared without DispId or a property wrapper. Like the other parameterized getters, it
        /// relies on its position alone for early-bound calls.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        int get_ExternalLinksCount([In] EMSLinkType sType);

        /// <summary>
        /// OrderedKey and StateFlags take the last slots. New members appended after StateFlags
        /// leave every existing slot where it is.
        /// </summary>
        string OrderedKey
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// A uint read and write, passed by value with no conversion.
        /// </summary>
        uint StateFlags
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
    }
    #endregion

    #region ITreeObject
    /// <summary>
    /// Base interface whose declaration order defines the vtable layout that ITreeItem repeats. Any
    /// change here has to be mirrored member for member in ITreeItem's new declarations, with the
    /// same DispIds and attributes, or the two interfaces will disagree on slots and DISPIDs.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FNonExtensible
                 | TypeLibTypeFlags.FDual)]
    [Guid("2C8A958B-A309-46EC-A344-6E65E1DB7F60")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITreeObject
    {
        /// <summary>
        /// Every member here uses DISPIDs from 1000 upward, leaving the low range free for the
        /// members ITreeItem adds.
        /// </summary>
        [DispId(1000)]
        int Id
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(1000)]
            get;
        }

        [DispId(1001)]
        string Name
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(1001)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(1002)]
        string FullName
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(1002)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(1003)]
        string DisplayName
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(1003)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Parameterized getter exposed as a method, matching its copy in ITreeItem.
        /// </summary>
        [DispId(1004)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        string get_RelativeName([In] uint dwParentTypeMask);

        [DispId(1005)]
        string FolderPath
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(1005)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(1006)]
        short ItemType
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(1006)]
            get;
        }

        [DispId(1007)]
        EObjectType ObjectType
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(1007)]
            get;
        }

        [DispId(1008)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetModifiedFlag();

        /// <summary>
        /// iDelta is a signed int, so the call can carry negative values as well as positive ones.
        /// </summary>
        [DispId(1009)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void ChangeVersion([In] int iDelta);

        [DispId(1010)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void ApplyChange([In, MarshalAs(UnmanagedType.BStr)] string bstrCapture);

        [DispId(1011)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        TreeItem get_Parent([In, ComAliasName("SelbeLiaLib.EParentType")] EParentType ptType);

        [DispId(1012)]
        ClassInfoObject ClassInfoObject
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(1012)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(1013)]
        object Project
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(1013)]
            [return: MarshalAs(UnmanagedType.IUnknown)]
            get;
        }

        [DispId(1014)]
        IStream MasterLogicStream
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(1014)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Keeps the int flag of ITreeItem's copy; the two signatures must stay identical.
        /// </summary>
        [DispId(1015)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Rename([In, MarshalAs(UnmanagedType.BStr)] string bstrNewName, [In] int bCreateScript);

        [DispId(1016)]
        IRTPermissions Permissions
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(1016)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(1017)]
        int CompIndex
        {
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            [DispId(1017)]
            get;
        }

        [DispId(1018)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void ShowPassportWnd([In, ComAliasName("stdole.OLE_HANDLE")] int hWndMnemo);

        /// <summary>
        /// The only read-write member in this interface. The setter's slot follows the getter's, in
        /// the order the accessors are declared.
        /// </summary>
        [DispId(1019)]
        object ItemWrapper
        {
            [DispId(1019)]
            [return: MarshalAs(UnmanagedType.IUnknown)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;

            [param: MarshalAs(UnmanagedType.IUnknown)]
            [param: In]
            [DispId(1019)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(1020)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        string get_KKSOrName(
            [In] EKKSUsing kksUsing,
            [In] EItemNameFormat format);

        /// <summary>
        /// Takes an enum by value and returns an int.
        /// </summary>
        [DispId(1021)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        int get_IDByType([In] EIDType idType);

        [DispId(1023)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        bool HasParent([In] int nParentID);

        /// <summary>
        /// These placeholders close the base layout. ITreeItem's own members begin right after the
        /// copies of these two slots.
        /// </summary>
        [DispId(1024)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Reserved5();

        [DispId(1025)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Reserved6();
    }
    #endregion
}

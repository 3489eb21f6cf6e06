/*
 * Declares a managed wrapper for a COM coclass. Creating it with new asks COM to create the object
 * registered under the Guid below. Every member is extern and has no managed body, so each call is
 * forwarded to that COM object, and no fields hold state on the managed side. One object is
 * exposed through several interfaces, so some calls, such as Rename or get_Parent, appear both as
 * a public virtual member and as an explicit ITreeObject member. Which one runs depends on the
 * reference type the caller holds. Strings cross as BSTRs, object parameters marked Struct cross
 * as VARIANTs, and results come back in return values or in out and ref parameters.
 */
using System;
using System.Runtime.InteropServices;

namespace SelbeLiaLib;

/// <summary>
/// ClassInterfaceType.None means no class interface is generated, so late-bound and interface
/// callers see only the listed interfaces. ComConversionLoss marks that some type-library
/// information could not be expressed in this metadata.
/// </summary>
[ComImport]
[Guid("DC72FE34-D585-11D2-95C4-000000000000")]
[TypeLibType(TypeLibTypeFlags.FCanCreate)]
[ClassInterface(ClassInterfaceType.None)]
[ComConversionLoss]
public class TreeItemClass : ITreeItem, TreeItem, ITreeObject, IFunkBlock, IProperties, INumProperties
{
    /// <summary>
    /// The DispId values are the dispatch IDs used when the object is called late-bound through
    /// IDispatch. They must match the COM object's own IDs, or a late-bound call reaches a
    /// different member. The mask is passed as an unsigned 32-bit value without conversion.
    /// </summary>
    [DispId(1004)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string get_RelativeName([In] uint dwParentTypeMask);

    [DispId(1008)]
    public virtual extern void SetModifiedFlag();

    /// <summary>
    /// iDelta is signed, so a negative delta is passed through unchanged as a 32-bit integer.
    /// </summary>
    [DispId(1009)]
    public virtual extern void ChangeVersion([In] int iDelta);

    [DispId(1010)]
    public virtual extern void ApplyChange([In][MarshalAs(UnmanagedType.BStr)] string bstrCapture);

    /// <summary>
    /// The interface pointer the object returns is wrapped as TreeItem, and a null pointer arrives
    /// as null. The EParentType argument crosses as its underlying integer, and ComAliasName only
    /// records the type-library alias.
    /// </summary>
    [DispId(1011)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern TreeItem get_Parent([In][ComAliasName("SelbeLiaLib.EParentType")] EParentType ptType);

    /// <summary>
    /// bCreateScript is a plain 32-bit int here, unlike the bool parameters elsewhere in the class,
    /// which marshal by default as VARIANT_BOOL in COM interop.
    /// </summary>
    [DispId(1015)]
    public virtual extern void Rename([In][MarshalAs(UnmanagedType.BStr)] string bstrNewName, [In] int bCreateScript);

    /// <summary>
    /// The OLE_HANDLE alias carries the window handle as a 32-bit int.
    /// </summary>
    [DispId(1018)]
    public virtual extern void ShowPassportWnd([In][ComAliasName("stdole.OLE_HANDLE")] int hWndMnemo);

    [DispId(1020)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string get_KKSOrName([In] EKKSUsing kksUsing, [In] EItemNameFormat format);

    [DispId(1021)]
    public virtual extern int get_IDByType([In] EIDType idType);

    /// <summary>
    /// The bool result is read back from a VARIANT_BOOL, which is the COM interop default when no
    /// MarshalAs is given.
    /// </summary>
    [DispId(1023)]
    public virtual extern bool HasParent([In] int nParentID);

    /// <summary>
    /// These two members take and return nothing, yet they keep dispatch IDs 1024 and 1025 so that
    /// the IDs match the object's.
    /// </summary>
    [DispId(1024)]
    public virtual extern void Reserved5();

    [DispId(1025)]
    public virtual extern void Reserved6();

    /// <summary>
    /// The getter and setter share DispId 1 because IDispatch tells property get from property put
    /// by invoke kind, not by ID.
    /// </summary>
    [DispId(1)]
    public virtual extern string ShortName
    {
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
        [DispId(1)]
        [param: In, MarshalAs(UnmanagedType.BStr)]
        set;
    }

    /// <summary>
    /// This and the other IDispatch results are typed as object, so callers must cast to an
    /// interface or use dynamic to reach members.
    /// </summary>
    public virtual extern object Tree
    {
        [return: MarshalAs(UnmanagedType.IDispatch)]
        get;
    }

    [DispId(8)]
    public virtual extern object Object
    {
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        get;
    }

    public virtual extern object Attributes
    {
        [return: MarshalAs(UnmanagedType.IDispatch)]
        get;
    }

    public virtual extern int CycleID
    {
        get;
    }

    public virtual extern int IndexInCycle
    {
        get;
    }

    /// <summary>
    /// Archive and DataArchive come back as raw IUnknown, with no interface cast applied on the
    /// managed side.
    /// </summary>
    public virtual extern object Archive
    {
        [return: MarshalAs(UnmanagedType.IUnknown)]
        get;
    }

    public virtual extern object DataArchive
    {
        [return: MarshalAs(UnmanagedType.IUnknown)]
        get;
    }

    /// <summary>
    /// Read-write integer state: each get and set is a separate call into the COM object.
    /// </summary>
    public virtual extern int RTItemState
    {
        get;
        [param: In]
        set;
    }

    public virtual extern int NetworkObjectIndex
    {
        get;
    }

    [DispId(11)]
    public virtual extern void ReleaseObject();

    [DispId(14)]
    public virtual extern void SaveToTempStorage([In][MarshalAs(UnmanagedType.BStr)] string bstrStorageName);

    [DispId(17)]
    public virtual extern void IsOPC();

    /// <summary>
    /// Both results are out parameters, so the caller need not initialise them. The stream comes
    /// back as IUnknown, and its size is reported separately in pdwSize.
    /// </summary>
    [DispId(19)]
    public virtual extern void GetMnemoImage([In][MarshalAs(UnmanagedType.BStr)] string bstrDocKey, [MarshalAs(UnmanagedType.IUnknown)] out object ppUnkStream, out uint pdwSize);

    [DispId(20)]
    public virtual extern void SetMnemoImage([In][MarshalAs(UnmanagedType.BStr)] string bstrFileName);

    /// <summary>
    /// The result is a raw IUnknown. No conversion to IEnumerable is made, so callers must query it
    /// for the interface they need.
    /// </summary>
    [DispId(25)]
    [return: MarshalAs(UnmanagedType.IUnknown)]
    public virtual extern object EnumChilds([In] uint dwTypeMask);

    [DispId(28)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string GetChildNameByAdress([In][MarshalAs(UnmanagedType.BStr)] string bstrAdress);

    [DispId(30)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string GetAdressByChildName([In][MarshalAs(UnmanagedType.BStr)] string bstrRelativeName);

    [DispId(31)]
    public virtual extern void IsChild([In] int nChildID, [In] int bOnlyObjects);

    /// <summary>
    /// ConnectFBSource and AddFBConnection share the same argument shape but have distinct dispatch
    /// IDs, 33 and 34, so they are separate operations on the object.
    /// </summary>
    [DispId(33)]
    public virtual extern void ConnectFBSource([In] int nGroup, [In] int nIndex, [In][MarshalAs(UnmanagedType.BStr)] string bstrSource);

    [DispId(34)]
    public virtual extern void AddFBConnection([In] int nGroup, [In] int nIndex, [In][MarshalAs(UnmanagedType.BStr)] string bstrSource);

    [DispId(35)]
    public virtual extern bool IsConnectionInternal([In][MarshalAs(UnmanagedType.BStr)] string bstrPath);

    [DispId(43)]
    public virtual extern int IsValidForType([In][ComAliasName("SelbeLiaLib.EParentType")] EParentType ptType);

    /// <summary>
    /// The class identifier is passed as a BSTR string, not as a Guid. The previous child is passed
    /// as IUnknown, and the new child returns wrapped as ITreeObject.
    /// </summary>
    [DispId(46)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern ITreeObject InsertNewChild([In][MarshalAs(UnmanagedType.BStr)] string bstrCLSID, [In][MarshalAs(UnmanagedType.IUnknown)] object pUnkPrevChild);

    /// <summary>
    /// The object is converted to a VARIANT at the call. A managed array, for example, becomes a
    /// SAFEARRAY inside that VARIANT.
    /// </summary>
    [DispId(47)]
    public virtual extern void ChangeChildsOrder([In][MarshalAs(UnmanagedType.Struct)] object psaChilds);

    /// <summary>
    /// GetChild returns the child as IDispatch, while SafeGetChild below returns it as IUnknown.
    /// Callers therefore cast differently depending on which one they use.
    /// </summary>
    [DispId(48)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    public virtual extern object GetChild([In][MarshalAs(UnmanagedType.BStr)] string bstrPath);

    [DispId(49)]
    public virtual extern void UpdateVisibleState();

    /// <summary>
    /// bNotOrigin crosses as VARIANT_BOOL, and the name the object returns comes back as a new BSTR
    /// converted to a string.
    /// </summary>
    [DispId(50)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string GetUniqueChildName([In][MarshalAs(UnmanagedType.BStr)] string bstrChildName, [In] bool bNotOrigin);

    /// <summary>
    /// pnTime and pfSize are in/out, so C# requires them to be assigned before the call. They hold
    /// whatever the object wrote once the call returns.
    /// </summary>
    [DispId(51)]
    public virtual extern void get_DocumentArchiveInfo([In][ComAliasName("SelbeLiaLib.EDocType")] EDocType dtType, [In][Out] ref int pnTime, [In][Out] ref double pfSize);

    /// <summary>
    /// Both flags and the result cross as VARIANT_BOOL.
    /// </summary>
    [DispId(54)]
    public virtual extern bool OpenMasterLogic([In] bool bCreateIfNotExists, [In] bool bAskToCreate);

    [DispId(55)]
    public virtual extern void PasteItemsFromBuff([In] int nCopies);

    [DispId(56)]
    public virtual extern void ReinstallObject();

    [DispId(57)]
    public virtual extern void ChangeItemClass([In][MarshalAs(UnmanagedType.BStr)] string bstrCLSID, [In][MarshalAs(UnmanagedType.BStr)] string bstrIconFile, [In] bool bCreateScript);

    [DispId(58)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern TreeItem InsertExistingObject([In][MarshalAs(UnmanagedType.IUnknown)] object pUnkObject, [In][MarshalAs(UnmanagedType.BStr)] string bstrCLSID, [In][MarshalAs(UnmanagedType.BStr)] string bstrName, [In][MarshalAs(UnmanagedType.IUnknown)] object pUnkPrevChild);

    [DispId(59)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern ITreeObject InsertNewChildItem([In] short sItemType, [In][MarshalAs(UnmanagedType.IUnknown)] object pUnkPrevChild);

    [DispId(63)]
    public virtual extern void ExportInRT([In][MarshalAs(UnmanagedType.BStr)] string bstrTargetParentDir);

    [DispId(64)]
    public virtual extern int GetChildsCount([In] uint dwTypeMask, [In] int level);

    /// <summary>
    /// The Ex form adds a previous-child pointer and an unsigned flags word to the copy count that
    /// PasteItemsFromBuff takes.
    /// </summary>
    [DispId(65)]
    public virtual extern void PasteItemsFromBuffEx([In] int nCopies, [In][MarshalAs(UnmanagedType.IUnknown)] object pUnkPrevChild, [In] uint dwBufferFlags);

    [DispId(68)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern TreeItem InsertExistingObjectEx([In][MarshalAs(UnmanagedType.IUnknown)] object pUnkObject, [In][MarshalAs(UnmanagedType.BStr)] string bstrCLSID, [In][MarshalAs(UnmanagedType.BStr)] string bstrName, [In][MarshalAs(UnmanagedType.IUnknown)] object pUnkPrevChild, [In] bool bLast);

    [DispId(69)]
    public virtual extern void ApplyChangeEx([In][MarshalAs(UnmanagedType.BStr)] string bstrCapture, [In][MarshalAs(UnmanagedType.BStr)] string bstrChangedItemsID, [In] uint dwFlags);

    [DispId(70)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern ITreeObject InsertConnectedOPCItems([In][MarshalAs(UnmanagedType.Interface)] ITreeObject pOPCItem);

    /// <summary>
    /// sItemType is a 16-bit short, so values outside -32768 to 32767 cannot be passed. lID, lRID
    /// and the two strings are forwarded to the object as given.
    /// </summary>
    [DispId(71)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern ITreeObject InsertNewChildItemEx([In] short sItemType, [In][MarshalAs(UnmanagedType.IUnknown)] object pUnkPrevChild, [In] bool bLast, [In] int lID, [In] int lRID, [In][MarshalAs(UnmanagedType.BStr)] string bstrName, [In][MarshalAs(UnmanagedType.BStr)] string bstrParams);

    /// <summary>
    /// SafeGetChild returns the child as IUnknown rather than IDispatch.
    /// </summary>
    [DispId(72)]
    [return: MarshalAs(UnmanagedType.IUnknown)]
    public virtual extern object SafeGetChild([In][MarshalAs(UnmanagedType.BStr)] string bstrPath);

    [DispId(73)]
    public virtual extern void ClearMnemoImage();

    /// <summary>
    /// This takes the same outputs as GetMnemoImage, plus an int MnemoType argument.
    /// </summary>
    [DispId(74)]
    public virtual extern void GetMnemoImageEx([In][MarshalAs(UnmanagedType.BStr)] string bstrDocKey, [MarshalAs(UnmanagedType.IUnknown)] out object ppUnkStream, out uint pdwSize, [In] int MnemoType);

    /// <summary>
    /// Passwords travel as BSTR strings, and the check result returns as VARIANT_BOOL.
    /// </summary>
    [DispId(75)]
    public virtual extern bool CheckObjectContentPassword([In][MarshalAs(UnmanagedType.BStr)] string bstrPassword);

    [DispId(76)]
    public virtual extern bool SetObjectContentPassword([In][MarshalAs(UnmanagedType.BStr)] string bstrCurrentPassword, [In][MarshalAs(UnmanagedType.BStr)] string bstrNewPassword);

    /// <summary>
    /// No DispId is declared for this member, so its late-bound ID comes from the COM object rather
    /// than from this metadata.
    /// </summary>
    public virtual extern int get_ExternalLinksCount([In] EMSLinkType sType);

    /// <summary>
    /// The ITreeObject properties that ITreeItem repeats, reached through an ITreeItem reference.
    /// </summary>
    extern int ITreeItem.Id
    {
        // Calls through an ITreeItem reference reach this slot, and calls through ITreeObject
        // reach the separate ITreeObject.Id below. A cast therefore decides which implementation
        // runs.
        get;
    }

    extern string ITreeItem.Name
    {
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
    }

    extern string ITreeItem.FullName
    {
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
    }

    extern string ITreeItem.DisplayName
    {
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
    }

    extern string ITreeItem.FolderPath
    {
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
    }

    extern short ITreeItem.ItemType
    {
        get;
    }

    extern EObjectType ITreeItem.ObjectType
    {
        get;
    }

    extern ClassInfoObject ITreeItem.ClassInfoObject
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }

    extern object ITreeItem.Project
    {
        [return: MarshalAs(UnmanagedType.IUnknown)]
        get;
    }

    extern IStream ITreeItem.MasterLogicStream
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }

    extern IRTPermissions ITreeItem.Permissions
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }

    extern int ITreeItem.CompIndex
    {
        get;
    }

    /// <summary>
    /// This duplicates ITreeItem.Id but is a distinct explicit implementation that can be reached
    /// only through an ITreeObject reference.
    /// </summary>
    extern int ITreeObject.Id
    {
        get;
    }

    extern string ITreeObject.Name
    {
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
    }

    extern string ITreeObject.FullName
    {
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
    }

    extern string ITreeObject.DisplayName
    {
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
    }

    /// <summary>
    /// This mirrors the public get_RelativeName above, but only an ITreeObject reference calls this
    /// one. A class-typed reference calls the public member instead.
    /// </summary>
    [return: MarshalAs(UnmanagedType.BStr)]
    extern string ITreeObject.get_RelativeName([In] uint dwParentTypeMask);

    extern string ITreeObject.FolderPath
    {
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
    }

    extern short ITreeObject.ItemType
    {
        get;
    }

    extern EObjectType ITreeObject.ObjectType
    {
        get;
    }

    /// <summary>
    /// These explicit ITreeObject methods match public members of the same name. The public ones
    /// serve callers holding the class type, and these serve callers holding ITreeObject.
    /// </summary>
    extern void ITreeObject.SetModifiedFlag();

    extern void ITreeObject.ChangeVersion([In] int iDelta);

    extern void ITreeObject.ApplyChange([In][MarshalAs(UnmanagedType.BStr)] string bstrCapture);

    [return: MarshalAs(UnmanagedType.Interface)]
    extern TreeItem ITreeObject.get_Parent([In][ComAliasName("SelbeLiaLib.EParentType")] EParentType ptType);

    extern ClassInfoObject ITreeObject.ClassInfoObject
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }

    extern object ITreeObject.Project
    {
        [return: MarshalAs(UnmanagedType.IUnknown)]
        get;
    }

    extern IStream ITreeObject.MasterLogicStream
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }

    extern void ITreeObject.Rename([In][MarshalAs(UnmanagedType.BStr)] string bstrNewName, [In] int bCreateScript);

    extern IRTPermissions ITreeObject.Permissions
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }

    extern int ITreeObject.CompIndex
    {
        get;
    }

    extern void ITreeObject.ShowPassportWnd([In][ComAliasName("stdole.OLE_HANDLE")] int hWndMnemo);

    /// <summary>
    /// The wrapper object is both read and written as IUnknown, on ITreeItem and separately on
    /// ITreeObject below.
    /// </summary>
    extern object ITreeItem.ItemWrapper
    {
        [return: MarshalAs(UnmanagedType.IUnknown)]
        get;
        [param: In]
        [param: MarshalAs(UnmanagedType.IUnknown)]
        set;
    }

    extern object ITreeObject.ItemWrapper
    {
        [return: MarshalAs(UnmanagedType.IUnknown)]
        get;
        [param: In]
        [param: MarshalAs(UnmanagedType.IUnknown)]
        set;
    }

    [return: MarshalAs(UnmanagedType.BStr)]
    extern string ITreeObject.get_KKSOrName([In] EKKSUsing kksUsing, [In] EItemNameFormat format);

    extern int ITreeObject.get_IDByType([In] EIDType idType);

    extern bool ITreeObject.HasParent([In] int nParentID);

    extern void ITreeObject.Reserved5();

    extern void ITreeObject.Reserved6();

    /// <summary>
    /// Unlike ITreeItem.Name and ITreeObject.Name, which only have getters, IFunkBlock.Name can
    /// also be set, and the new value is sent as a BSTR.
    /// </summary>
    extern string IFunkBlock.Name
    {
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
        [param: In, MarshalAs(UnmanagedType.BStr)]
        set;
    }

    extern int IFunkBlock.Count
    {
        get;
    }

    /// <summary>
    /// The enumerator comes back as a raw IUnknown rather than a managed IEnumerator.
    /// </summary>
    [return: MarshalAs(UnmanagedType.IUnknown)]
    public virtual extern object _NewEnum();

    [return: MarshalAs(UnmanagedType.IUnknown)]
    public virtual extern object EnumNames([In] short nItemType);

    /// <summary>
    /// The item is looked up by a BSTR name and returned through IDispatch.
    /// </summary>
    [return: MarshalAs(UnmanagedType.IDispatch)]
    public virtual extern object Item([In][MarshalAs(UnmanagedType.BStr)] string bstrName);

    /// <summary>
    /// These are the string-keyed property calls. The value comes back as a VARIANT converted to
    /// object.
    /// </summary>
    public virtual extern void GetProperty([In][MarshalAs(UnmanagedType.BStr)] string bstrCategory, [In][MarshalAs(UnmanagedType.BStr)] string bstrPropertyName, [MarshalAs(UnmanagedType.Struct)] out object pVar);

    public virtual extern void PutProperty([In][MarshalAs(UnmanagedType.BStr)] string bstrCategory, [In][MarshalAs(UnmanagedType.BStr)] string bstrPropertyName, [In][MarshalAs(UnmanagedType.Struct)] object var);

    public virtual extern void DeleteProperty([In][MarshalAs(UnmanagedType.BStr)] string bstrCategory, [In][MarshalAs(UnmanagedType.BStr)] string bstrPropertyName);

    /// <summary>
    /// bIncludeInherated is a 32-bit int flag, not a bool.
    /// </summary>
    [return: MarshalAs(UnmanagedType.IUnknown)]
    public virtual extern object EnumProperties([In][MarshalAs(UnmanagedType.BStr)] string bstrCategory, [In] int bIncludeInherated);

    public virtual extern void GetInheratedProperty([In][MarshalAs(UnmanagedType.BStr)] string bstrCategory, [In][MarshalAs(UnmanagedType.BStr)] string bstrPropertyName, [MarshalAs(UnmanagedType.Struct)] out object pVar, [In] int bOnlyInherated);

    /// <summary>
    /// These are integer-keyed overloads beside the string-keyed ones. C# chooses between them by
    /// argument types, so passing two strings or two ints selects the matching call.
    /// </summary>
    public virtual extern void PutProperty([In] int nCategory, [In] int nProp, [In][MarshalAs(UnmanagedType.Struct)] object varValue);

    public virtual extern void GetProperty([In] int nCategory, [In] int nProp, [MarshalAs(UnmanagedType.Struct)] out object pvarValue);

    public virtual extern void GetInheratedProperty([In] int nCategory, [In] int nProp, [MarshalAs(UnmanagedType.Struct)] out object pvarValue, [In] int bOnlyInherated);

    /// <summary>
    /// The count is returned through an out int rather than as the method result.
    /// </summary>
    public virtual extern void GetCategoryCount([In] int nCategory, out int pnCount);

    public virtual extern void Clear([In] int nListCategory);

    /// <summary>
    /// bTopProp is an int flag, and varValue crosses as a VARIANT.
    /// </summary>
    public virtual extern void AddProperty([In] int nListCategory, [In] int lPropID, [In][MarshalAs(UnmanagedType.BStr)] string bstrName, [In] int bTopProp, [In][MarshalAs(UnmanagedType.Struct)] object varValue);

    /// <summary>
    /// The count arrives in pnCount, and the entry data is typed only as IntPtr, so no managed
    /// conversion of the entries is made.
    /// </summary>
    public virtual extern void GetPropertyList([In] int nListCategory, [In] int bOnlyInherated, out int pnCount, [Out][ComAliasName("SelbeLiaLib.ListCatEntry")] IntPtr ppEntries);

    /// <summary>
    /// The name, value and top flag are all out parameters and are filled by the object in one
    /// call.
    /// </summary>
    public virtual extern void GetListProperty([In] int nListCategory, [In] uint dwOptions, [In] int lPropID, [MarshalAs(UnmanagedType.BStr)] out string pbstrName, [MarshalAs(UnmanagedType.Struct)] out object pvarValue, out int pbTop);

    /// <summary>
    /// The VARIANT is passed by reference, so the caller's variable holds whatever value the object
    /// leaves in it after the call.
    /// </summary>
    public virtual extern void PutRuntimeProperty([In] ERuntimeProperty propID, [In][MarshalAs(UnmanagedType.Struct)] ref object pvarValue);

    /// <summary>
    /// The runtime property value is returned directly as a VARIANT converted to object.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Struct)]
    public virtual extern object GetRuntimeProperty([In] ERuntimeProperty propID);

    /// <summary>
    /// Besides the value, this returns the INumProperties host through a second out parameter.
    /// </summary>
    public virtual extern void GetInheratedPropertyEx([In] int nCategory, [In] int nProp, [MarshalAs(UnmanagedType.Struct)] out object pvarValue, [In] int bOnlyInherated, [MarshalAs(UnmanagedType.Interface)] out INumProperties ppHost);

    /// <summary>
    /// OrderedKey is read-only and returned as a BSTR.
    /// </summary>
    public virtual extern string OrderedKey
    {
            [return: MarshalAs(UnmanagedType.BStr)]
        get;
    }

    /// <summary>
    /// StateFlags is an unsigned 32-bit value that can be both read and written, and each access is
    /// a separate call into the COM object.
    /// </summary>
    public virtual extern uint StateFlags
    {
            get;
            [param: In]
        set;
    }
}

namespace SelbeLiaLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Редактируемый проект
    /// </summary>
    [ComImport()]
    [Guid("D3462027-D53F-11D2-95C3-000000000000")]
    public interface IProject
    {

        /// <summary>
        /// The selected tree item. Under the dual default its getter and setter take the first two
        /// slots after IDispatch's, in that order.
        /// </summary>
        [DispId(7)]
        ITreeObject CurrentItem
        {
            // The value comes back as IDispatch.
            [DispId(7)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;

            // The setter expects an object that exposes IDispatch, because it marshals as
            // UnmanagedType.IDispatch.
            [DispId(7)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.IDispatch)]
            set;
        }

        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        string Path
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        bool IsModified
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        int MainWindow
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        int DesignMode
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        string ProjectGUID
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        uint ProjectOptions
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        object Documents
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        object ObjTree
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        object SysTree
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        ITreeItem CurrentComputer
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        object LastOpenedDocument
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        object SysObject
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IUnknown)]
            get;
        }

        object ResourceManager
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IUnknown)]
            get;
        }

        object RTManager
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IUnknown)]
            get;
        }

        object ScanManager
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IUnknown)]
            get;
        }

        object AlarmManager
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IUnknown)]
            get;
        }

        IErrorTracer ErrorTracer
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        IRTPermissions RTPermissions
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITreeObject Item([In, MarshalAs(UnmanagedType.BStr)] string bstrName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITreeObject ItemByID([In] int lID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITreeObject SafeItemByID([In] int lID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ITreeItem get_Computer([In] int nCompIndex);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void BeginUndoRecord();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void EndUndoRecord([In, MarshalAs(UnmanagedType.BStr)] string bstrOperation);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void EndBatchOperation([In, MarshalAs(UnmanagedType.BStr)] string bstrCaption, [In] int nFlags);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SaveAs([In, MarshalAs(UnmanagedType.BStr)] string bstrTargetFile, [In] bool bCreateCopy);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void RenameDocType([In, MarshalAs(UnmanagedType.BStr)] string bstrOldName, [In, MarshalAs(UnmanagedType.BStr)] string bstrNewName, [In] int bUndo);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void RefreshImages();

        object ActionLog
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IUnknown)]
            get;
        }

        IDocTypes DocTypes
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddPasteConnection([In, MarshalAs(UnmanagedType.BStr)] string bstrPout, [In, MarshalAs(UnmanagedType.BStr)] string bstrPin, [In] int bPathFromPout, [In] EConnectionType connectionType, [In, MarshalAs(UnmanagedType.Interface)] IFunkBlock pFunkBlock);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ApplyPasteConnections();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void CopyItemsToBuff([In, MarshalAs(UnmanagedType.Struct)] object varItems);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void DeleteItems([In, MarshalAs(UnmanagedType.Struct)] object varItems);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnCompStateChanged([In] int nCompIndex, [In] uint dwRemoveFlags, [In] uint dwAddFlags);

        object ProjectHlp { [return: MarshalAs(UnmanagedType.IUnknown)] get; }

        object RightList { [return: MarshalAs(UnmanagedType.IUnknown)] get; }

        IActions RTActions { [return: MarshalAs(UnmanagedType.Interface)] get; }

        void DoSystemAction([In] ESysActionType command, [In, MarshalAs(UnmanagedType.BStr)] string bstrParam, [In] int nParam);

        void Relogon([In, MarshalAs(UnmanagedType.BStr)] string bstrUser, [In, MarshalAs(UnmanagedType.BStr)] string bstrPassword);
    }
}

/*
 * Creates a COM data-archive object and binds it to a small tree item that carries only a display
 * name and a folder path, so the archive can be set up without a node from the project tree. The
 * constructor creates the object, assigns the nested item as its ObjectItem, pushes the current
 * design or runtime mode, then the time and size limits, all through the IArchiveCommon view of
 * that one object. Dispose pushes the mode again and detaches the item.
 */
using System;

namespace SelbeLia.Hlp.Archive
{
    /// <summary>
    /// Owns one archive COM instance for its whole lifetime; DataArchive hands out the raw object,
    /// the untyped form that DataArchiveHlp's constructor accepts.
    /// </summary>
    public class CustomDataArchive : IDisposable
    {
        /// <summary>
        /// Tree item given to the archive as its ObjectItem. It implements three library
        /// interfaces; where two of them declare a member with the same name, explicit
        /// implementations keep one body per interface. It stores nothing besides the two strings,
        /// and Project is looked up from the helper's current project on each read.
        /// </summary>
        public class ITreeItemForDataArchiveHlp: SelbeLiaLib.ITreeItem, SelbeLiaLib.ITreeObject, SelbeLiaLib.IFunkBlock
        {
            /// <summary>
            /// Both strings are fixed at construction and returned unchanged by DisplayName and
            /// FolderPath; null is accepted and passed through as is.
            /// </summary>
            private readonly string _displayName;
            private readonly string _folderPath;

            public ITreeItemForDataArchiveHlp(string displayName, string folderPath)
            {
                _displayName = displayName;
                _folderPath = folderPath;
            }

            #region ITreeItem

            public object Project
            {
                // Resolved on every read rather than captured, so it follows whichever project
                // SelbeLiaHlp.Instance holds at that moment, and yields null when CurrentProject
                // is null.
                get { return SelbeLiaHlp.Instance.CurrentProject?.Project; }
            }

            /// <summary>
            /// From here to the end of the type, each member except Project, DisplayName,
            /// FolderPath and NetworkObjectIndex throws NotImplementedException; a caller asking
            /// this item for, say, its relative name or its parent gets that exception instead of a
            /// value.
            /// </summary>
            public string get_RelativeName(uint dwParentTypeMask)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Change tracking such as SetModifiedFlag, ChangeVersion and ApplyChange throws, so
            /// the item holds no modified or version state.
            /// </summary>
            public void SetModifiedFlag()
            {
                throw new NotImplementedException();
            }

            public void ChangeVersion(int iDelta)
            {
                throw new NotImplementedException();
            }

            public void ApplyChange(string bstrCapture)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Parent lookup throws for every EParentType, and HasParent below throws as well
            /// instead of answering false.
            /// </summary>
            public SelbeLiaLib.TreeItem get_Parent(SelbeLiaLib.EParentType ptType)
            {
                throw new NotImplementedException();
            }

            public void Rename(string bstrNewName, int bCreateScript)
            {
                throw new NotImplementedException();
            }

            public void ShowPassportWnd(int hWndMnemo)
            {
                throw new NotImplementedException();
            }

            public string get_KKSOrName(SelbeLiaLib.EKKSUsing kksUsing, SelbeLiaLib.EItemNameFormat format)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Explicit ITreeItem body: a call made through an ITreeItem reference lands here,
            /// while the public get_IDByType below answers calls through the class or through
            /// another interface with the same signature. Both throw.
            /// </summary>
            int SelbeLiaLib.ITreeItem.get_IDByType(SelbeLiaLib.EIDType idType)
            {
                throw new NotImplementedException();
            }

            public bool HasParent(int nParentID)
            {
                throw new NotImplementedException();
            }

            public int get_IDByType(SelbeLiaLib.EIDType idType)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// ITreeObject and ITreeItem each declare Reserved5 and Reserved6, so each pair is
            /// implemented explicitly once per interface.
            /// </summary>
            void SelbeLiaLib.ITreeObject.Reserved5()
            {
                throw new NotImplementedException();
            }

            void SelbeLiaLib.ITreeObject.Reserved6()
            {
                throw new NotImplementedException();
            }

            void SelbeLiaLib.ITreeItem.Reserved5()
            {
                throw new NotImplementedException();
            }

            void SelbeLiaLib.ITreeItem.Reserved6()
            {
                throw new NotImplementedException();
            }

            #endregion

            #region ITreeObject

            /// <summary>
            /// The ITreeObject members cover lifecycle, mnemo images, child navigation,
            /// connections, insertion and passwords; none of them keeps state on this item.
            /// </summary>
            public void ReleaseObject()
            {
                throw new NotImplementedException();
            }

            public void SaveToTempStorage(string bstrStorageName)
            {
                throw new NotImplementedException();
            }

            public void IsOPC()
            {
                throw new NotImplementedException();
            }

            public void GetMnemoImage(string bstrDocKey, out object ppUnkStream, out uint pdwSize)
            {
                throw new NotImplementedException();
            }

            public void SetMnemoImage(string bstrFileName)
            {
                throw new NotImplementedException();
            }

            public object EnumChilds(uint dwTypeMask)
            {
                throw new NotImplementedException();
            }

            public string GetChildNameByAdress(string bstrAdress)
            {
                throw new NotImplementedException();
            }

            public string GetAdressByChildName(string bstrRelativeName)
            {
                throw new NotImplementedException();
            }

            public void IsChild(int nChildID, int bOnlyObjects)
            {
                throw new NotImplementedException();
            }

            public void ConnectFBSource(int nGroup, int nIndex, string bstrSource)
            {
                throw new NotImplementedException();
            }

            public void AddFBConnection(int nGroup, int nIndex, string bstrSource)
            {
                throw new NotImplementedException();
            }

            public bool IsConnectionInternal(string bstrPath)
            {
                throw new NotImplementedException();
            }

            public int IsValidForType(SelbeLiaLib.EParentType ptType)
            {
                throw new NotImplementedException();
            }

            public void ChangeChildsOrder(object psaChilds)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Both child lookups throw, SafeGetChild included, so no path resolves under this
            /// item.
            /// </summary>
            public object GetChild(string bstrPath)
            {
                throw new NotImplementedException();
            }

            public void UpdateVisibleState()
            {
                throw new NotImplementedException();
            }

            public string GetUniqueChildName(string bstrChildName, bool bNotOrigin)
            {
                throw new NotImplementedException();
            }

            public void get_DocumentArchiveInfo(SelbeLiaLib.EDocType dtType, ref int pnTime, ref double pfSize)
            {
                throw new NotImplementedException();
            }

            public bool OpenMasterLogic(bool bCreateIfNotExists, bool bAskToCreate)
            {
                throw new NotImplementedException();
            }

            public void PasteItemsFromBuff(int nCopies)
            {
                throw new NotImplementedException();
            }

            public void ReinstallObject()
            {
                throw new NotImplementedException();
            }

            public void ChangeItemClass(string bstrCLSID, string bstrIconFile, bool bCreateScript)
            {
                throw new NotImplementedException();
            }

            public SelbeLiaLib.TreeItem InsertExistingObject(object pUnkObject, string bstrCLSID, string bstrName, object pUnkPrevChild)
            {
                throw new NotImplementedException();
            }

            public SelbeLiaLib.TreeItem InsertExistingObjectEx(object pUnkObject, string bstrCLSID, string bstrName, object pUnkPrevChild, bool bLast)
            {
                throw new NotImplementedException();
            }

            public void ApplyChangeEx(string bstrCapture, string bstrChangedItemsID, uint dwFlags)
            {
                throw new NotImplementedException();
            }

            public SelbeLiaLib.ITreeObject InsertConnectedOPCItems(SelbeLiaLib.ITreeObject pOPCGroup)
            {
                throw new NotImplementedException();
            }

            public SelbeLiaLib.ITreeObject InsertNewChildItemEx(short sItemType, object pUnkPrevChild, bool bLast, int lID, int lRID, string bstrName, string bstrParams)
            {
                throw new NotImplementedException();
            }

            public object SafeGetChild(string bstrPath)
            {
                throw new NotImplementedException();
            }

            public void ClearMnemoImage()
            {
                throw new NotImplementedException();
            }

            public void GetMnemoImageEx(string bstrDocKey, out object ppUnkStream, out uint pdwSize, int MnemoType)
            {
                throw new NotImplementedException();
            }

            public SelbeLiaLib.ITreeObject InsertNewChildItem(short sItemType, object pUnkPrevChild)
            {
                throw new NotImplementedException();
            }

            public void ExportInRT(string bstrTargetParentDir)
            {
                throw new NotImplementedException();
            }

            public int GetChildsCount(uint dwTypeMask, int level)
            {
                throw new NotImplementedException();
            }

            public void PasteItemsFromBuffEx(int nCopies, object pUnkPrevChild, uint dwBufferFlags)
            {
                throw new NotImplementedException();
            }

            public bool CheckObjectContentPassword(string bstrPassword)
            {
                throw new NotImplementedException();
            }

            public bool SetObjectContentPassword(string bstrCurrentPassword, string bstrNewPassword)
            {
                throw new NotImplementedException();
            }

            public int get_ExternalLinksCount(SelbeLiaLib.EMSLinkType sType)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Id throws even though NetworkObjectIndex returns 0, so code needing a numeric
            /// identity of this item gets the exception.
            /// </summary>
            public int Id
            {
                get { throw new NotImplementedException(); }
            }

            public object _NewEnum()
            {
                throw new NotImplementedException();
            }

            public object EnumNames(short nItemType)
            {
                throw new NotImplementedException();
            }

            public object Item(string bstrName)
            {
                throw new NotImplementedException();
            }

            SelbeLiaLib.ITreeObject SelbeLiaLib.ITreeItem.InsertNewChild(string bstrCLSID, object pUnkPrevChild)
            {
                throw new NotImplementedException();
            }

            #endregion

            /// <summary>
            /// Name, ShortName and LongName all throw; the only readable text is DisplayName and
            /// FolderPath.
            /// </summary>
            public string Name
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }

            public int Count
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// FullName throws, so this item cannot be fed to path helpers that read FullName.
            /// </summary>
            public string FullName
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Returns the displayName given to the constructor.
            /// </summary>
            public string DisplayName
            {
                get { return _displayName; }
            }

            /// <summary>
            /// Returns the folderPath given to the constructor.
            /// </summary>
            public string FolderPath
            {
                get { return _folderPath; }
            }

            public short ItemType
            {
                get { throw new NotImplementedException(); }
            }

            public SelbeLiaLib.EObjectType ObjectType
            {
                get { throw new NotImplementedException(); }
            }

            public SelbeLiaLib.ClassInfoObject ClassInfoObject
            {
                get { throw new NotImplementedException(); }
            }

            public SelbeLiaLib.IStream MasterLogicStream
            {
                get { throw new NotImplementedException(); }
            }

            public SelbeLiaLib.IRTPermissions Permissions
            {
                get { throw new NotImplementedException(); }
            }

            public int CompIndex
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// ItemWrapper is declared by both ITreeItem and ITreeObject, hence two explicit
            /// implementations; both getters and setters throw, so no wrapper can be attached.
            /// </summary>
            object SelbeLiaLib.ITreeItem.ItemWrapper
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }

            object SelbeLiaLib.ITreeObject.ItemWrapper
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }
            public string ShortName
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }


            public string LongName
            {
                get { throw new NotImplementedException(); }
            }

            public string HelpString
            {
                get { throw new NotImplementedException(); }
            }

            public object Tree
            {
                get { throw new NotImplementedException(); }
            }

            public object Object
            {
                get { throw new NotImplementedException(); }
            }

            public object Attributes
            {
                get { throw new NotImplementedException(); }
            }

            public int CycleID
            {
                get { throw new NotImplementedException(); }
            }

            public int IndexInCycle
            {
                get { throw new NotImplementedException(); }
            }

            public object ObjectParent
            {
                get { throw new NotImplementedException(); }
            }

            public object Archive
            {
                get { throw new NotImplementedException(); }
            }

            public SelbeLiaLib.TreeItem CurrentComputer
            {
                get { throw new NotImplementedException(); }
            }

            public object DataArchive
            {
                get { throw new NotImplementedException(); }
            }

            public bool IsSystem
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// RTItemState, StateFlags and ShowContentTemporary throw on both read and write, so
            /// the item carries no runtime flags.
            /// </summary>
            public int RTItemState
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }

            public SelbeLiaLib.IAttribute MasterLogicDocument
            {
                get { throw new NotImplementedException(); }
            }

            public string OrderedKey
            {
                get { throw new NotImplementedException(); }
            }

            public uint StateFlags
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }

            /// <summary>
            /// The one numeric member with a value: a constant 0 for every instance.
            /// </summary>
            public int NetworkObjectIndex
            {
                get { return 0; }
            }

            public int ShowContentTemporary
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }
        }

        /// <summary>
        /// Set once in the constructor and never replaced; Dispose leaves it in place.
        /// </summary>
        private readonly object _dataArchive;

        /// <summary>
        /// Limits reach the archive through IArchiveCommon: maxSize is passed unchanged, maxTime as
        /// a fractional number of days.
        /// </summary>
        public CustomDataArchive(string displayName, string folderPath, double maxSize, TimeSpan maxTime)
        {
            // Type.GetTypeFromCLSID resolves the COM class for this CLSID and
            // Activator.CreateInstance creates it; if the class cannot be created, the constructor
            // throws before any property is set.
            _dataArchive = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("23605B94-C10B-47A1-9B25-7A7F959A9ED5")));
            // The tree item is assigned before the mode and the limits, so the archive already has
            // its ObjectItem when they follow.
            ArchiveCommon.ObjectItem = new ITreeItemForDataArchiveHlp(displayName, folderPath);
            // A failure here is logged inside PutRuntimeMode and does not stop the limits below
            // from being set.
            PutRuntimeMode();
            // TotalDays turns the span into a double: 36 hours gives 1.5, 30 minutes about 0.0208.
            ArchiveCommon.MaxTime = maxTime.TotalDays;
            ArchiveCommon.MaxSize = maxSize;
        }

        /// <summary>
        /// Maps SelbeLiaHlp.Instance.DesignMode onto the archive's RuntimeMode integer: design mode
        /// writes 0, otherwise 1. Any exception, from reading DesignMode or from the COM setter,
        /// goes to TimedTrace and is swallowed, so both the constructor and Dispose carry on past
        /// it.
        /// </summary>
        private void PutRuntimeMode()
        {
            try
            {
                ArchiveCommon.RuntimeMode = SelbeLiaHlp.Instance.DesignMode ? 0 : 1;
            }
            catch (Exception exception)
            {
                AlvaVio.Library.TimedTrace.WriteException(false, exception);
            }
        }

        private SelbeLiaLib.IArchiveCommon ArchiveCommon
        {
            // The same COM object is cast to IArchiveCommon on each access; if it lacks that
            // interface the cast throws InvalidCastException, first inside the constructor.
            get { return (SelbeLiaLib.IArchiveCommon)DataArchive; }
        }

        public object DataArchive
        {
            // The raw COM object, for callers that need its other interfaces, as DataArchiveHlp
            // does with IArchiveCommon and IDataArchive.
            get { return _dataArchive; }
        }

        /// <summary>
        /// No disposed flag is kept, so each call repeats both steps.
        /// </summary>
        public void Dispose()
        {
            // The mode pushed here reflects DesignMode at dispose time, not its value at
            // construction.
            PutRuntimeMode();
            try
            {
                // Detaches the tree item; an exception is logged and swallowed, so neither step of
                // Dispose lets an exception out.
                ArchiveCommon.ObjectItem = null;
            }
            catch (Exception exception)
            {
                AlvaVio.Library.TimedTrace.WriteException(false, exception);
            }
        }
    }
}

/*
 * Serves as the base WPF control for a document hosted through the program's COM document
 * interfaces, answering the host's calls for pins, persistence, design or runtime mode, menu and
 * printing. Derived documents plug in by overriding virtual hooks: GetDocumentItems supplies the
 * items that the browse methods turn into pin IDs, definitions and connections. LoadFromFile and
 * SaveToFile hold the content, and ToRuntime, ToDesign and OnRuntimeModeChanged react to mode
 * switches. Shared state is the attached attribute with a cached copy that survives detachment,
 * the current file name, and the runtime flag with its sticky cached counterpart.
 */
namespace SelbeLia.Documents
{
    using AlvaVio.Library;
    using AlvaVio.Library.Interop;
    using AlvaVio.Library.Interop.WinAPI;
    using SelbeLia.GUI;
    using SelbeLia.Interfaces;
    using SelbeLiaLib;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms.Integration;
    using SelbeLia.Hlp;
    
    [ControlOptions(ControlOptions.ActiveInReserv)]
    public partial class WPFDocumentControlBase : UserControl, IVVServer, IVVDocControl, IPersistFile, IVisualControl, IRTObject, IWPFDocument, IBrowseFB, IBrowseFB2, IPersistControl, IAbstractControl, IDisposable, IVVShell
    {
        /// <summary>
        /// Starts true, so a new document reports itself as changed until something clears the
        /// flag.
        /// </summary>
        [NonSerialized] protected bool _isModified = true;
        [NonSerialized] protected IAttributeHlp _attribute = null;
        /// <summary>
        /// Holds the last non-null attribute even after Attribute is set to null, so Project can
        /// still be resolved.
        /// </summary>
        [NonSerialized] protected IAttributeHlp _cachedAttribute = null;
        /// <summary>
        /// Once either design-mode setter sets this true, nothing here sets it back to false, so it
        /// records that runtime was ever entered.
        /// </summary>
        [NonSerialized] protected bool _cachedRuntimeMode = false;
        [NonSerialized] protected string _curFileName = null;
        private Menu _menu;
        [NonSerialized] private IProjectHlp _project;
        [NonSerialized] protected bool _runtimeMode;
        [NonSerialized] protected IMnemoInfoHlp _mnemoInfo = null;

        protected IProjectHlp Project
        {
            get
            {
                // Resolved lazily from the cached attribute's tree item and then kept; null until
                // an attribute has been attached.
                if(_project == null && _cachedAttribute != null)
                    _project = _cachedAttribute.TreeItem.Project;

                return _project;
            }
        }

        protected virtual bool IsModified
        {
            get { return _isModified; }
            set { _isModified = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IAttributeHlp Attribute
        {
            get { return _attribute; }
            // Null detaches the current attribute without touching the cache or calling the hook.
            // A non-null value is cached, and OnAttributeAttached runs after the field is set.
            set
            {
                _attribute = value;
                if (value != null)
                {
                    _cachedAttribute = value;
                    OnAttributeAttached();
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IMnemoInfoHlp MnemoInfo
        {
            get
            {
                //Нужно для случая если класс сериализован (IAttributeHlp не сериализуется и будет null)
                if (_mnemoInfo == null && _attribute != null)
                    return _attribute.MnemoInfo;

                return _mnemoInfo;
            }
            set { _mnemoInfo = value; }
        }

        /// <summary>
        /// Only Pin and Pout items become IDs, other item types are left out, and the count always
        /// equals the array length.
        /// </summary>
        public void BrowseIDs(out uint pdwCount, out int[] ppnIDs)
        {
            var ids = new List<int>();

            foreach (var item in GetDocumentItems())
            {
                if(item.ItemType == DocumentItemType.Pin || item.ItemType == DocumentItemType.Pout)
                    ids.Add(item.ID);
            }

            pdwCount = (uint)ids.Count;
            ppnIDs = ids.ToArray();
        }

        /// <summary>
        /// Builds an ID lookup from GetDocumentItems, which requires unique IDs because
        /// Dictionary.Add throws ArgumentException on a duplicate. Results are written in the order
        /// of pnIDs.
        /// </summary>
        public void GetItemDefs(uint dwCount, int[] pnIDs, out FBITEMDEF[] ppItemDefs)
        {
            ppItemDefs = new FBITEMDEF[dwCount];
            
            var documentItems = new Dictionary<int, IDocumentItem>();

            foreach (var item in GetDocumentItems())
            {
                documentItems.Add(item.ID, item);
            }

            for (var i=0; i<pnIDs.Length; i++)
            {
                ppItemDefs[i].varDef.vt = 0;

                IDocumentItem item;

                // An unknown ID gets bOk 0 and no name, so the caller can tell which requested IDs
                // failed.
                if (false == documentItems.TryGetValue(pnIDs[i], out item))
                {
                    ppItemDefs[i].bOk = 0;
                    continue;
                }

                ppItemDefs[i].bstrName = item.Name;
                ppItemDefs[i].bOk = 1;
                // Any item that is not a Pin is reported as Pout, whatever its other item type.
                ppItemDefs[i].pt = item.ItemType == DocumentItemType.Pin ? NativePinTypes.Pin : NativePinTypes.Pout;
                ppItemDefs[i].vt = (ushort)COM.GetVarTypeFromTypeWithNull(item.ValueType);
            }
        }

        public void GetItem(int nID, out NativePinTypes ppt, out object ppUnkItem)
        {
            // The document's own item with that ID; an unknown ID gives no item.
            var item = GetDocumentItems().FirstOrDefault(i => i.ID == nID);
            // An ID that is not found gives PT_NOTHING; a found item that is not a Pin is reported
            // as Pout.
            ppt = item == null ? NativePinTypes.PT_NOTHING : item.ItemType == DocumentItemType.Pin ? NativePinTypes.Pin : NativePinTypes.Pout;
            ppUnkItem = item;
        }

        /// <summary>
        /// Unknown IDs yield an empty string at their position, so the result stays aligned with
        /// pnIDs.
        /// </summary>
        void IBrowseFB2.GetItemsConnections(uint dwCount, int[] pnIDs, out string[] pbstrConnections)
        {
            pbstrConnections = new string[dwCount];

            var documentItems = new Dictionary<int, IDocumentItem>();

            foreach (var item in GetDocumentItems())
            {
                documentItems.Add(item.ID, item);
            }

            for (var i = 0; i < pnIDs.Length; i++)
            {
                IDocumentItem item;

                if (false == documentItems.TryGetValue(pnIDs[i], out item))
                {
                    pbstrConnections[i] = "";
                    continue;
                }

                pbstrConnections[i] = item.Connections;
            }
        }

        /// <summary>
        /// Unknown IDs are skipped, and an item's setter is called only when its connection string
        /// actually differs.
        /// </summary>
        void IBrowseFB2.SetItemsConnections(uint dwCount, int[] pnIDs, string[] bstrConnections)
        {
            var documentItems = new Dictionary<int, IDocumentItem>();

            foreach (var item in GetDocumentItems())
            {
                documentItems.Add(item.ID, item);
            }

            for (var i = 0; i < pnIDs.Length; i++)
            {
                IDocumentItem item;

                if (false == documentItems.TryGetValue(pnIDs[i], out item))
                    continue;

                if(bstrConnections[i] != item.Connections)
                    item.Connections = bstrConnections[i];
            }
        }
        
        // The document keeps its content in a file (capability 0x10): a source or target is
        // the file's path, read and written as through IPersistFile.
        void IPersistControl.LoadFromSource(object varSource, uint dwFlags)
        {
            Load((string)varSource, dwFlags);
        }

        void IPersistControl.SaveToTarget(object varTarget, uint dwFlags)
        {
            // Save records the target as the current file either way.
            Save((string)varTarget, true);
        }

        void IPersistControl.SaveCompleted(bool bClearChanged)
        {
            OnSaveCompleted();
        }

        uint IPersistControl.Capabilities
        {
            get { return 0x10; }
        }

        bool IPersistControl.IsChanged
        {
            get { return IsModified; }
        }
        #region IPersistFile

        public void GetClassID(out Guid pClassID)
        {
            pClassID = GetType().GUID;
        }

        /// <summary>
        /// IPersistFile convention: 0 (S_OK) means changed and 1 (S_FALSE) means unchanged.
        /// </summary>
        public int IsDirty()
        {
            if (IsModified)
                return 0; // will get Save call

            return 1;
        }

        /// <summary>
        /// A document that keeps content of its own reads and writes it here; the base document
        /// has none.
        /// </summary>
        protected virtual void LoadFromFile(string fileName)
        {
        }

        protected virtual void SaveToFile(string fileName)
        {
        }

        /// <summary>
        /// The current file name changes only after LoadFromFile succeeds. A failure is logged and
        /// rethrown, and the old name is kept.
        /// </summary>
        public void Load(string fileName, uint mode)
        {
            try
            {
                LoadFromFile(fileName);
                _curFileName = fileName;
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex, fileName, this);
                throw;
            }
        }

        /// <summary>
        /// Same pattern as Load. fRemember is not consulted, so a successful save always becomes
        /// the current file.
        /// </summary>
        public void Save(string fileName, bool fRemember)
        {
            try
            {
                SaveToFile(fileName);
                
                _curFileName = fileName;
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex, fileName, this);
                throw;
            }
        }

        /// <summary>
        /// The file name is not used; only the hook runs.
        /// </summary>
        public void SaveCompleted(string fileName)
        {
            OnSaveCompleted();
        }

        public void GetCurFile(out string fileName)
        {
            fileName = _curFileName;
        }
        #endregion IPersistFile
        #region IRTObject Members
        /// <summary>
        /// 0 in runtime and 1 in design, the same encoding as the DesignMode properties below.
        /// </summary>
        void IRTObject.get_DesignMode(out int pbDesignMode)
        {
            pbDesignMode = _runtimeMode ? 0 : 1;
        }

        #endregion IRTObject Members
        #region IVisualControl Members

        bool IVisualControl.IsPinDataChanged(bool bReset)
        {
            return false;
        }

        object IVisualControl.PerformDrop(int bRButton, int wndHost)
        {
            return null;
        }

        void IVisualControl.SetFBConnection(string szConnectionString, uint dwFlags)
        {
        }

        /// <summary>
        /// The current Width and Height are cast to short, which drops the fraction, so 120.7
        /// becomes 120.
        /// </summary>
        void IVisualControl.get_DefaultSize(out short psWidth, out short psHeight)
        {
            psWidth = (short)Width;
            psHeight = (short)Height;
        }

        void IVisualControl.get_FBName(out string pbstrFBName)
        {
            pbstrFBName = "";
        }

        string IVisualControl.get_FunkBlockRID()
        {
            return "";
        }

        /// <summary>
        /// Goes through the IVVServer.Attribute setter, so the raw COM attribute is wrapped the
        /// same way.
        /// </summary>
        void IVisualControl.put_Attribute(object pUnkAttr)
        {
            ((IVVServer)this).Attribute = pUnkAttr;
        }

        void IVisualControl.put_FunkBlockRID(string wszRID)
        {
        }

        void IVisualControl.put_ProxyManager(object pUnkProxy)
        {
         }
        #endregion IVisualControl Members

        #region IVVDocCtrl Members
        int IVVDocControl.DesignMode
        {
            get
            {
                if (_runtimeMode)
                    return 0;
                else
                    return 1;
            }
        }

        /// <summary>
        /// The mode and sticky flag are set first so that OnRuntimeModeChanged sees both values;
        /// then ToRuntime or ToDesign performs the switch.
        /// </summary>
        public void put_DesignMode(int newVal)
        {
            _runtimeMode = (newVal == 0);

            if (_runtimeMode)
                _cachedRuntimeMode = true;

            this.OnRuntimeModeChanged(_runtimeMode, _cachedRuntimeMode);
            
            if (_runtimeMode)
                ToRuntime();
            else 
                ToDesign();
        }

        /// <summary>
        /// Handle of the main menu obtained through INetDocument, cast to int.
        /// </summary>
        int IVVDocControl.Menu
        {
            get { return (int)((INetDocument)this).MainMenu.Handle; }
        }

        object IVVDocControl.ObjectItem
        {
            get { return null; }
        }

        void IVVDocControl.put_ObjectItem(object newVal)
        {

        }
        #endregion IVVDocCtrl Members
        #region IVVServer Members

        object IVVServer.Attribute
        {
            get
            {
                if (Attribute == null)
                    return null;

                return Attribute.Attribute;
            }
            set
            {
                // IAttributeHlp.New wraps the raw COM attribute before it is passed to the
                // Attribute property, so that property's null and caching rules apply.
                if (value == null)
                    Attribute = null;
                else
                    Attribute = IAttributeHlp.New((IAttribute)value);
            }
        }

        int IVVServer.DesignMode
        {
            get
            {
                if (_runtimeMode)
                    return 0;
                else
                    return 1;
            }
            // Unlike put_DesignMode, this setter only records the mode: no hook, ToRuntime or
            // ToDesign is called.
            set
            {
                _runtimeMode = (value == 0);

                if(_runtimeMode)
                    _cachedRuntimeMode = _runtimeMode;
            }
        }

        void IVVServer.InitializeDoc(uint dwFlags)
        {
        }

        void IVVServer.SetPlacement(int nLeft, int nTop, bool bCentered)
        {
        }

        object IVVServer.ProxyManager
        {
            get { return null; }
        }

        /// <summary>
        /// Printing and image export go to overridable hooks that do nothing in this base class.
        /// </summary>
        void IVVServer.Print(bool bShowPageSetup)
        {
            DoBackgroundPrint(bShowPageSetup);
        }

        void IVVServer.SaveDoc2ImageFile(string bstrFile)
        {
            DoBackgroundSave(bstrFile);
        }
        #endregion IVVServer Members

        #region IWPFDocument
        /// <summary>
        /// Built once on first request. While CreateWPFMenu returns null, as the base does, it is
        /// asked again on each read.
        /// </summary>
        Menu IWPFDocument.MainMenu
        {
            get
            {
                if (_menu == null)
                    _menu = CreateWPFMenu();

                return _menu;
            }
        }
        #endregion IWPFDocument
        #region
        public virtual void OnAttributeAttached()
        {
            
        }

        public virtual void DoBackgroundPrint(bool showPageSetup)
        {
        }

        public virtual void DoBackgroundSave(string fileName)
        {
        }

        public virtual void OnRuntimeModeChanged(bool curMode, bool cachedRuntimeMode)
        {
        }

        public virtual void ToDesign()
        {
        }

        public virtual void ToRuntime()
        {
        }

        public virtual Menu CreateWPFMenu()
        {
            return null;
        }

        public virtual void OnSaveCompleted()
        {
        }

        /// <summary>
        /// The base document has no items, so the browse methods report no pins unless a derived
        /// class overrides this.
        /// </summary>
        public virtual IEnumerable<IDocumentItem> GetDocumentItems()
        {
            return new List<IDocumentItem>();
        }

        /// <summary>
        /// Requires an attached attribute; with Attribute null the call throws
        /// NullReferenceException.
        /// </summary>
        public void OnDocumentPinSpaceChanged()
        {
            Attribute.OnDocumentPinSpaceChanged();
        }

        #endregion

        void IVVShell.UpdateLinks()
        {
          
        }
        void IVVShell.Next()
        {
          
        }
        /// <summary>
        /// Stored as an automatic property, independent of _runtimeMode.
        /// </summary>
        int IVVShell.RunMode
        {
            get;
            set;
        }
        /// <summary>
        /// Read from the ControlOptions attribute through ControlOptionsAttribute.GetOptions;
        /// assignments are discarded.
        /// </summary>
        uint IVVShell.ControlFlags
        {
            get
            {
                return (uint)ControlOptionsAttribute.GetOptions(this);
            }
            set { }
        }
        public virtual void Dispose() { }
    }
}

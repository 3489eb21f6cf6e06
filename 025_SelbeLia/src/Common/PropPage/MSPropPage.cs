using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AlvaVio.Library;
using AlvaVio.Library.Interop.WinAPI;
using SelbeLia.Hlp;
using SelbeLiaLib;

namespace SelbeLia.Common.PropPage
{
    /// <summary>
    /// Property page of a project object: a WinForms control that the frame (the project tree's
    /// property dialog, or MSPropPageWrapperForNetControl) drives through IPropertyPage. The frame
    /// hands the page its host object (SetObjects), then activates it; the page fills itself in
    /// InitPage, reports edits through SetDirtyIfInit and writes them in ApplyChanges.
    /// </summary>
    public class MSPropPage : UserControl, IPropertyPage
    {
        private const uint PROPPAGESTATUS_DIRTY = 0x1;
        private const uint PROPPAGESTATUS_VALIDATE = 0x2;
        private const int S_OK = 0;
        private const int S_FALSE = 1;

        protected object _object;
        protected IPropertyPageSite _pageSite;
        private bool _isInit;
        private bool _isDirty;

        #region Host object
        /// <summary>
        /// Tree item of the host object: the object itself when it is a tree object, otherwise
        /// the item the host object names (HostTreeItem of a folder, TreeItemHlp of a block).
        /// </summary>
        public ITreeItemHlp HostTreeItemHlp
        {
            get
            {
                if (_object == null)
                    return null;
                var treeObject = _object as ITreeObject;
                if (treeObject != null)
                    return ITreeObjectHlp.CreateHlp(treeObject) as ITreeItemHlp;
                var type = _object.GetType();
                var property = type.GetProperty("HostTreeItem") ?? type.GetProperty("TreeItemHlp");
                return property == null ? null : property.GetValue(_object, null) as ITreeItemHlp;
            }
        }

        public ITreeObjectHlp HostItem
        {
            get { return HostTreeItemHlp; }
        }

        public ITreeItem HostTreeItem
        {
            get
            {
                var item = HostTreeItemHlp;
                return item == null ? null : item.TreeItem;
            }
        }

        public IProjectHlp Project
        {
            get
            {
                var item = HostItem;
                if (item != null)
                    return item.Project;
                return SelbeLiaHlp.HasInstance ? SelbeLiaHlp.Instance.CurrentProject : null;
            }
        }

        /// <summary>
        /// The page is in runtime when its site says design mode is off; without such a site, the
        /// host's mode decides.
        /// </summary>
        public bool InRuntime
        {
            get
            {
                var site = _pageSite as IRTObject;
                if (site != null)
                {
                    int designMode;
                    site.get_DesignMode(out designMode);
                    return designMode == 0;
                }
                return SelbeLiaHlp.HasInstance && !SelbeLiaHlp.Instance.DesignMode;
            }
        }

        public bool IsDirty
        {
            get { return _isDirty; }
        }
        #endregion

        #region For derived pages
        protected virtual void InitPage()
        {
        }

        protected virtual void ApplyChanges()
        {
        }

        /// <summary>
        /// Applies the changes; false keeps the page dirty (the changes were not accepted).
        /// </summary>
        protected virtual bool ApplyChangesEx()
        {
            ApplyChanges();
            return true;
        }

        protected virtual int GetHelpTopicID()
        {
            return 0;
        }

        /// <summary>
        /// Отказ в применении изменений: сообщение показывается, Apply возвращает S_FALSE.
        /// </summary>
        protected void Error(string message)
        {
            MessageBox.Show(this, message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            throw new ArgumentException(message);
        }

        /// <summary>
        /// Marks the page dirty, but only after InitPage, so that filling the controls does not
        /// count as an edit.
        /// </summary>
        /// <summary>
        /// Страница заполнена (InitPage закончен): изменения в ней - правка пользователя.
        /// </summary>
        protected bool _initialized
        {
            get { return _isInit; }
        }

        public void SetDirtyIfInit()
        {
            if (_isInit)
                SetDirty(true);
        }

        protected void SetDirty(bool dirty)
        {
            _isDirty = dirty;
            if (_pageSite != null)
                _pageSite.OnStatusChange(dirty ? PROPPAGESTATUS_DIRTY | PROPPAGESTATUS_VALIDATE : PROPPAGESTATUS_VALIDATE);
        }
        #endregion

        #region IPropertyPage
        void IPropertyPage.SetPageSite(IPropertyPageSite pPageSite)
        {
            _pageSite = pPageSite;
        }

        void IPropertyPage.Activate(IntPtr hWndParent, COMRECT pRect, int bModal)
        {
            CreateControl();
            if (hWndParent != IntPtr.Zero)
                SetParent(Handle, hWndParent);
            Bounds = Rectangle.FromLTRB(pRect.left, pRect.top, pRect.right, pRect.bottom);
            _isInit = false;
            try
            {
                InitPage();
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex, GetType().Name);
            }
            _isInit = true;
        }

        void IPropertyPage.Deactivate()
        {
            _isInit = false;
            Dispose();
        }

        void IPropertyPage.GetPageInfo(out PROPPAGEINFO pPageInfo)
        {
            var attribute = (PropPageAttribute)System.Attribute.GetCustomAttribute(GetType(), typeof(PropPageAttribute));
            pPageInfo = new PROPPAGEINFO
            {
                cb = (uint)Marshal.SizeOf(typeof(PROPPAGEINFO)),
                pszTitle = attribute != null ? attribute.Name : Text,
                pszDocString = attribute != null ? attribute.Flags : string.Empty,
                size = new SIZE { cx = Width, cy = Height },
                dwHelpContext = (uint)GetHelpTopicID(),
            };
        }

        void IPropertyPage.SetObjects(uint cObjects, object[] ppUnk)
        {
            _object = cObjects > 0 && ppUnk != null && ppUnk.Length > 0 ? ppUnk[0] : null;
        }

        void IPropertyPage.Show(uint nCmdShow)
        {
            Visible = nCmdShow != 0;
        }

        void IPropertyPage.Move(COMRECT pRect)
        {
            Bounds = Rectangle.FromLTRB(pRect.left, pRect.top, pRect.right, pRect.bottom);
        }

        int IPropertyPage.IsPageDirty()
        {
            return _isDirty ? S_OK : S_FALSE;
        }

        int IPropertyPage.Apply()
        {
            if (!_isDirty)
                return S_OK;
            try
            {
                if (!ApplyChangesEx())
                    return S_FALSE;
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(true, ex, GetType().Name);
                return S_FALSE;
            }
            SetDirty(false);
            return S_OK;
        }

        void IPropertyPage.Help(string pszHelpDir)
        {
        }

        int IPropertyPage.TranslateAccelerator(ref MSG pMsg)
        {
            return S_FALSE;
        }
        #endregion

        [DllImport("user32.dll")]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
    }

    /// <summary>
    /// A property page that the native frame creates through COM by its CLSID.
    /// </summary>
    [ComVisible(true)]
    public class COMPropPage : MSPropPage
    {
    }
}

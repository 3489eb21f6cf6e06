using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Runtime.InteropServices;

using AlvaVio.Library.Interop;
using AlvaVio.Library.Interop.WinAPI;
using AlvaVio.Library.Windows;
using System.ComponentModel.Design;
using System.Xml.Serialization;

namespace AlvaVio.Library.Gui
{
	/// <summary>
	/// Базовый класс для ActiveX-компонентов
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	[Guid("6A2FFC03-DF81-42e9-9BF6-E9B285A8D9E9")]
	public class NetActiveXBase : UserControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NetActiveXBase"/> class.
		/// </summary>
		public NetActiveXBase()
		{
			InitializeComponent();
      // Disposing when the window handle is destroyed means the control does not outlive its host
      // window. Any later use after the host closes finds a disposed object.
      HandleDestroyed += new EventHandler(NetActiveXBase_HandleDestroyed);
		}

    /// <summary>
    /// Gets the name of the active X type.
    /// </summary>
    /// <value>The name of the active X type.</value>
    [DisplayName("Тип ActiveX")]
    [XmlIgnore()]
    public string ActiveXTypeName
    {
      get
      {
        return this.GetType().Name;
      }
    }

    void NetActiveXBase_HandleDestroyed(object sender, EventArgs e)
    {
      if (RecreatingHandle)
        return;
      Dispose();
    }

		/// <summary>
		/// Освобождает все используемые ресурсы.
		/// </summary>
		/// <param name="disposing">истинно, если управляемые ресурсы должны быть удалены; иначе ложно.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Код, автоматически созданный конструктором форм Windows Forms

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// При переопределении в классе-наследнике, возвращает идентификатор темы контекстной справки
		/// </summary>
		protected virtual int GetHelpTopicID()
		{
			// Looks up the attribute with inheritance, so a derived control without its own
			// attribute uses its base's topic. When there is no attribute, 0 means no help.
			var helpTopicAttr = GetType().GetCustomAttributes(typeof(HelpTopicAttribute), true).GetFirstElem() as HelpTopicAttribute;
			return helpTopicAttr == null ? 0 : helpTopicAttr.TopicID;
		}

		/// <summary>
		/// Raises the HelpRequested event.
		/// </summary>
		/// <param name="hevent">A <see cref="T:System.Windows.Forms.HelpEventArgs"></see> that contains the event data.</param>
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			// The attribute is read here only for the file name. A missing attribute falls back to
			// HelpTopicAttribute(0) and its file name.
			var helpTopicAttr = GetType().GetCustomAttributes(typeof(HelpTopicAttribute), true).GetFirstElem() as HelpTopicAttribute;
			if (helpTopicAttr == null)
				helpTopicAttr = new HelpTopicAttribute(0);

			var helpFilePath = System.IO.Path.Combine(PathUtils.ExecutableDirectory, helpTopicAttr.FileName);

			// The topic comes from the virtual method, so an override can supply a topic even when
			// the attribute is absent. A result of 0 leaves the event unhandled for default
			// processing.
			var topicID = GetHelpTopicID();
			if (topicID != 0)
			{
				hevent.Handled = true;
				System.Windows.Forms.Help.ShowHelp(this, helpFilePath, System.Windows.Forms.HelpNavigator.TopicId, GetHelpTopicID().ToString());
			}
		}

		/// <summary>
		/// Нотификация об изменении состояния элемента управления
		/// </summary>
		protected void NotifyChanged()
		{
			if (Site != null)
			{
				var changeService = Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if (changeService != null)
				{
					// Changing is raised before Changed, with null member and values, so the
					// designer records the whole component as modified.
					changeService.OnComponentChanging(this, null);
					changeService.OnComponentChanged(this, null, null, null);
				}
			}
		}

		/// <summary>
		/// Возвращает свойство окружения
		/// </summary>
		protected object GetAmbientProperty(int dispid)
		{
			// В режиме разработки запрашиваем свойства у дизайнера
			var clientSiteDesigner = Site as INetControlElementSite;
			// At design time the designer site answers ambient property requests directly.
			if (clientSiteDesigner != null)
			{
				return clientSiteDesigner.GetAmbientProperty(dispid);
			}

			// В режиме выполнения получаем контекст вызова
			var axHost = typeof(System.Windows.Forms.Control)
				.GetProperty("ActiveXInstance", System.Reflection.BindingFlags.GetProperty |
				System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.GetValue(this, null);

			var clientSite =
				 axHost
				.GetType()
				.GetMethod("GetClientSite", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(axHost, null);

			// Null when the control is not hosted as ActiveX or has no client site yet.
			if (clientSite == null) return null;

			// Возвращаем свойство определенное через dispid
			var result = AlvaVio.Library.Interop.WinAPI.Util.GetProperty(clientSite, dispid);

			return result;
		}

		/// <summary>
		/// Добавление в категории.
		/// </summary>
		/// <param name="t">The type.</param>
		[ComRegisterFunction]
		protected static void RegisterFunction(Type t)
		{
			// Category registration runs before the CLSID key changes, and unregistration follows
			// the same order.
			ComCategoryRegistrator.RegisterFunction(t);
			new ActiveXRegistrator(t).Register();	
		}

		/// <summary>
		/// Удаление из категории.
		/// </summary>
		/// <param name="t">The type.</param>
		[ComUnregisterFunction]
		protected static void UnregisterFunction(Type t)
		{
			ComCategoryRegistrator.UnregisterFunction(t);
			new ActiveXRegistrator(t).Unregister();
		}

		/// <summary>
		/// Удаление из категории для текущего пользователя.
		/// </summary>
		protected static void UnregisterFunctionPerUser(Type t)
		{
			ComCategoryRegistrator.UnregisterFunctionPerUser(t);
			new ActiveXRegistrator(t, true).Unregister();
		}

		/// <summary>
		/// Регистрация в категории для текущего пользователя.
		/// </summary>
		protected static void RegisterFunctionPerUser(Type t)
		{
			ComCategoryRegistrator.RegisterFunctionPerUser(t);
			new ActiveXRegistrator(t, true).Register();
		}
	}


    /// <summary>
    /// Признак, что свойство или класс отображает отображаемое имя объекта
    /// </summary>
    public class TreeViewDisplayNameAttribute : Attribute
    {
    }

    /// <summary>
    /// Признак, что свойство или класс отображает индекс картинки объекта
    /// </summary>
    public class TreeViewImageIndexAttribute : Attribute
    {
    }

    /// <summary>
    /// Признак, что свойство или класс возвращает
    /// список дочерних узлов
    /// </summary>
    public class TreeViewChildNodesAttribute : Attribute
    {
    }

    /// <summary>
    /// Класс, реализующий синхронизированный режим TreeView без возможности модификации пользователем
    /// </summary>
    public class ReadOnlyTreeViewHlp
    {
        /// <summary>
        /// Вспомогательный класс, содержащий информацию для изображения узла
        /// </summary>
        public class TreeNodeInfo
        {
            public string DisplayName;
            public int SelectedImageIndex { get { return ImageIndex; } }
            public int ImageIndex = -1;
            public System.Collections.IEnumerable Childs;

            public TreeNodeInfo(object data)
            {
                if (data == null)
                    return;

                foreach (var pi in data.GetType().GetProperties())
                {
                    // Each field keeps the first property marked for it, in GetProperties order.
                    // Later marked properties are ignored.
                    if (this.DisplayName == null)
                        DisplayName = FindName(pi, data);

                    if (this.ImageIndex == -1)
                        ImageIndex = FindImageIndex(pi, data);

                    if (this.Childs == null)
                        Childs = FindChilds(pi, data);
                }

                // Without a display-name property the node text falls back to ToString.
                if (DisplayName == null)
                    DisplayName = data.ToString();
            }

            /// <summary>
            /// Поиск отображаемого имени 
            /// </summary>
            /// <param name="propInfo">Свойство, по которому производится поиск</param>
            /// <param name="dataNode">Узел-источник</param>
            /// <returns></returns>
            protected virtual string FindName(System.Reflection.PropertyInfo propInfo, object dataNode)
            {
                try
                {
                    // Any failure, such as a wrong property type, a getter exception, or an
                    // indexed property, is swallowed and the search continues with the next
                    // property.
                    if (propInfo.FindSingleAttribute(typeof(TreeViewDisplayNameAttribute)) != null)
                        return (string)propInfo.GetValue(dataNode, null);
                }
                catch
                {
                }
                return null;
            }

            /// <summary>
            /// Поиск индекса картинки, отображаемой для элемента
            /// </summary>
            /// <param name="propInfo">Свойство, по которому производится поиск</param>
            /// <param name="dataNode">Узел-источник</param>
            /// <returns></returns>
            protected virtual int FindImageIndex(System.Reflection.PropertyInfo propInfo, object dataNode)
            {
                try
                {
                    // The property value must be exactly int to unbox. Any other type yields -1.
                    if (propInfo.FindSingleAttribute(typeof(TreeViewImageIndexAttribute)) != null)
                        return (int)propInfo.GetValue(dataNode, null);
                }
                catch { }
                return -1;
            }

            /// <summary>
            /// Поиск списка дочерних элементов
            /// </summary>
            /// <param name="propInfo">Свойство, по которому производится поиск</param>
            /// <param name="dataNode">Узел-источник</param>
            /// <returns></returns>
            protected virtual System.Collections.IEnumerable FindChilds(System.Reflection.PropertyInfo propInfo, object dataNode)
            {
                try
                {
                    if (propInfo.FindSingleAttribute(typeof(TreeViewChildNodesAttribute)) != null)
                        return (System.Collections.IEnumerable)propInfo.GetValue(dataNode, null);
                }
                catch { }
                return null;
            }
        }

        public ReadOnlyTreeViewHlp(TreeView treeView)
        {
            this.treeView = treeView;
        }

        private TreeView treeView;
        private object _dataSource;

        /// <summary>
        /// Источник данных TreeView   
        /// </summary>
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                // Every assignment rebuilds the whole tree, even when the same object is assigned
                // again.
                _dataSource = value;
                Synchronize();
            }
        }

        /// <summary>
        /// Синхронизация дерева данных с деревом узлов
        /// </summary>
        public void Synchronize()
        {
            treeView.Nodes.Clear();

            // A collection data source becomes several root nodes. Any other object becomes a
            // single root, including null, which gives one node with a null Tag.
            var lst = DataSource as System.Collections.IEnumerable;
            if (lst != null)
            {
                foreach (var v in lst)
                    SynchronizeTags(treeView.Nodes, v);
            }
            else
            {
                SynchronizeTags(treeView.Nodes, DataSource);
            }

            UpdateNodesView();
        }

        public void UpdateNodesView()
        {
            UpdateNodesView(treeView.Nodes);
        }

        private void SynchronizeTags(TreeNodeCollection nodes, object data)
        {
            // The Tag holds the data object, and the view is refreshed from it later. Cyclic child
            // references recurse without end.
            TreeNode nd = new TreeNode();
            nd.Tag = data;
            nodes.Add(nd);

            var ninfo = new TreeNodeInfo(data);
            if (ninfo.Childs != null)
            {
                foreach (var item in ninfo.Childs)
                    SynchronizeTags(nd.Nodes, item);
            }

        }

        private void UpdateNodesView(TreeNodeCollection nodes)
        {
            if (nodes == null)
                return;

            // Node text and images are recomputed from the Tag on each refresh, so edits to a node
            // are overwritten by the data.
            foreach (TreeNode nd in nodes)
            {
                var info = new TreeNodeInfo(nd.Tag);
                if (nd.Text != info.DisplayName)
                    nd.Text = info.DisplayName;
                if (nd.ImageIndex != info.ImageIndex)
                    nd.ImageIndex = info.ImageIndex;
                if (nd.SelectedImageIndex != info.SelectedImageIndex) // Лучше не модифицировать пользователем
                    nd.SelectedImageIndex = info.SelectedImageIndex;   // для искусственно созданных узлов

                UpdateNodesView(nd.Nodes);
            }
        }
    }

	/// <summary>
	/// Окно Win32, инкапсулированное в интерфейс IWin32Window
	/// </summary>
	public class Win32Window : IWin32Window
	{
		private IntPtr _hWnd;
		/// <summary>
		/// The int overload widens the handle through IntPtr and serves hosts that pass window
		/// handles as 32-bit values.
		/// </summary>
		public static Win32Window FromInt32(int hWnd)
		{
			return FromInt32(new IntPtr(hWnd));
		}
		public static Win32Window FromInt32(IntPtr hWnd)
		{
			return new Win32Window(hWnd);
		}

		private Win32Window(IntPtr hWnd)
		{
			this._hWnd = hWnd;
		}
		#region IWin32Window Members

		public IntPtr Handle
		{
			get { return _hWnd; }
		}

		#endregion
	}
}

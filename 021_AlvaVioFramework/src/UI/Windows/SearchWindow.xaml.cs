/*
 * A search-results window hosting a FindTable, used as a tool dialog attached to a ToolPanel.
 * CreateDialog keeps one static instance: the first call opens the window through IUIService,
 * hides it and stores it, and later calls return the stored instance. A normal close only hides
 * the window and clears the panel's dialog flag. CloseDialog sets trueclose before closing, while
 * the type-manager Unload handler calls Close and resets the instance. Results come from the
 * FindService of the VisualInstance set as DataContext.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Ribbon.Controls;
using SelbeLia.Scheme.UI.Tables;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Library.Gui;
using AlvaVio.Library.Windows;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Library.CustomControls;

namespace AlvaVio.Framework.UI.Windows
{
    public class FindWindow : CustomWindow<FindTable>, IToolDialog
    {
        static FindWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FindWindow), new FrameworkPropertyMetadata(typeof(CustomWindow)));
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public FindWindow()
        {
            Init();
        }

        /// <summary>
        /// Конструктор с заданием окна-владельца
        /// </summary>
        /// <param name="win"></param>
        public FindWindow(Window win)
            : base(win)
        {
            Init();
        }

        public void Init()
        {
            Maximazable = true;
            Minimazable = false;
            Closable = true;
            Title = Properties.Resources.FindWindow_Init_Окно_поиска;
            ToolTip = Properties.Resources.FindWindow_Init_Окно_поиска__Производит_поиск_всех_элементов_и_отображает_результат;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Height = 400;
            Width = 1200;
            MinWidth = 80;
            MinHeight = 80;
            ShowInTaskbar = false;
            (WindowContent as FrameworkElement).LayoutTransform = AboutWindow.GetTransform();               
            this.DataContextChanged += FindWindow_DataContextChanged;
        }

        /// <summary>
        /// Изменился контекст, задать результаты поиска в окне
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FindWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // When the new context is not a VisualInstance or has no FindService, the table keeps
            // its previous source.
            var source = DataContext as VisualInstance;
            if (source != null)
            {
                FindService findService = source.FindService<FindService>(true);
                if (findService != null)
                {
                    WindowContent.Source = findService.Results;
                }
            }
        }

        /// <summary>
        /// Unless CloseDialog has set trueclose, closing is cancelled and turned into Hide, so the
        /// window and its results remain for the next ShowDialog.
        /// </summary>
        protected override void CustomWindow_Closing(object sender, CancelEventArgs e)
        {
            if (trueclose) return;
            e.Cancel = true;
            Hide();
            if (ToolPanel != null && ToolPanel.Target is ToolPanel)
            {
                (ToolPanel.Target as ToolPanel).IsDialogVisible = false;
            }
            ToolPanel = null;
        }

        /// <summary>
        /// A weak reference, so the window does not keep the panel alive; each use checks that
        /// Target is still a ToolPanel before touching it.
        /// </summary>
        private WeakReference ToolPanel;

        /// <summary>
        /// Shared across all FindWindow objects: once set, it is what every CreateDialog call
        /// returns.
        /// </summary>
        private static FindWindow instance;
        public IToolDialog CreateDialog(ToolPanel panel)
        {
            // Clears the visible flag on the previously attached panel before switching to the new
            // one.
            if (ToolPanel!=null && ToolPanel.Target is ToolPanel)
            {
                (ToolPanel.Target as ToolPanel).IsDialogVisible = false;
            }
            ToolPanel = new WeakReference(panel);

            if (instance == null)
            {
                // Subscribed only while the instance is being created, and the handler
                // unsubscribes itself, so it is not attached twice.
                TypesManager.Instance.Unload += Instance_Unload;
                var source = panel.DataContext as VisualInstance;
                if (source != null)
                {
                    DataContext = panel.DataContext;
                    IUIService uiService = SystemServices.Instance.GetService<IUIService>();
                    if (uiService != null)
                    {
                        uiService.OpenWindow(this, false, null, null, false);
                    }                    
                    // The window is opened and hidden at once, so it exists but stays invisible
                    // until ShowDialog. This happens only when the panel's context is a
                    // VisualInstance, but the instance is stored either way.
                    Hide();
                }
                instance = this;
            }
            return instance;
        }

        static void Instance_Unload(object sender, EventArgs e)
        {
            // Clears the static window's data, asks it to close and forgets it, so a later
            // CreateDialog sets up the instance again.
            TypesManager.Instance.Unload -= Instance_Unload;
            if (instance != null)
            {
                instance.DataContext = null;
                instance.Close();
                instance = null;
            }
        }

        /// <summary>
        /// Вызывается при отцеплении модального окна от панели
        /// </summary>
        /// <param name="panel"></param>
        public void HideDialog(ToolPanel panel)
        {
            // Hides the window and detaches it from the panel; the static instance is kept for
            // reuse.
            Hide();
            if (ToolPanel != null && ToolPanel.Target is ToolPanel)
            {
                (ToolPanel.Target as ToolPanel).IsDialogVisible = false;
            }
            ToolPanel = null;
        }
        /// <summary>
        /// Вызывается при прикреплении модального окна к панели
        /// </summary>
        /// <param name="panel"></param>
        public void ShowDialog(ToolPanel panel)
        {
            // Opens the window through the UI service with the same arguments as in CreateDialog.
            var UIService = AlvaVio.Framework.Core.Services.System.SystemServices.Instance.GetService<IUIService>();
            if (UIService != null)
            {
                UIService.OpenWindow(this, false, null, null, false);
            }
        }

        public void CloseDialog()
        {
            // Set first so that the Closing handler lets this close go through instead of hiding
            // the window.
            trueclose = true;
            DataContext = null;
            Close();
            instance = null;
        }

        public bool _instancing = true;
        bool trueclose = false;

        public IToolDialog CreateDialog(object dataContext, string source, object SelectedItem)
        {
            // Only the panel-based overload is supported; this one always throws.
            throw new NotSupportedException();
        }

        public bool Instancing
        {
            get
            {
                return _instancing;
            }
            set
            {
                _instancing = value;
            }
        }
    }
}

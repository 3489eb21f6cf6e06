/*
 * Provides the mini-map as a tool dialog shared between tool panels: a static field holds one live
 * window, and CreateDialog hands that window back to each panel that asks. The window tracks the
 * panel that last requested it through a weak reference and clears that panel's IsDialogVisible
 * flag when it is hidden or replaced. The Closing handler turns a close into a hide unless
 * CloseDialog has set trueclose first, and the static instance is also dropped when TypesManager
 * raises Unload.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Ribbon.Controls;
using AlvaVio.Library.Windows;
using AlvaVio.Framework.UI.Controls;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Framework.Core.Services;
using ALVAVIOWin = AlvaVio.Library.Windows.CustomWindow;

namespace AlvaVio.Framework.UI.Windows
{
    public class MiniMapWindow : CustomWindow<MiniMap>, IToolDialog
    {
        static MiniMapWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MiniMapWindow), new FrameworkPropertyMetadata(typeof(ALVAVIOWin)));
        }

        /// <summary>
        /// Weak so that remembering the last requesting panel does not keep that panel alive.
        /// </summary>
        private WeakReference ToolPanel = null;

        public bool _instancing = true;
        /// <summary>
        /// Shared by every MiniMapWindow; null until the first CreateDialog and again after
        /// CloseDialog or Unload.
        /// </summary>
        static MiniMapWindow instance;
        private bool trueclose = false;

        public MiniMapWindow()
        {
            Init();
        }
        public MiniMapWindow(Window win)
            : base(win)
        {
            Init();
        }

        public void Init()
        {

            IsTransparent = true;
            Maximazable = false;
            Minimazable = false;
            Closable = true;
            Title = Properties.Resources.MiniMapWindow_Init_Мини_карта;
            ToolTip = Properties.Resources.MiniMapWindow_Init_;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Height = 400;
            Width = 400;
            MinWidth = 80;
            MinHeight = 80;
            ShowInTaskbar = false;
            WindowContent.LayoutTransform = AboutWindow.GetTransform();
        }

        /// <summary>
        /// Cancels every close that CloseDialog did not start, hiding the window instead, and
        /// forgets the panel after clearing its visibility flag.
        /// </summary>
        protected override void CustomWindow_Closing(object sender, CancelEventArgs e)
        {
            if (trueclose)
                return;
            e.Cancel = true;
            Hide();
            if (ToolPanel != null && ToolPanel.Target is ToolPanel)
                ((ToolPanel)ToolPanel.Target).IsDialogVisible = false;
            ToolPanel = null;
        }

        public IToolDialog CreateDialog(ToolPanel panel)
        {
            if (ToolPanel != null && ToolPanel.Target is ToolPanel)
                ((ToolPanel)ToolPanel.Target).IsDialogVisible = false;
            ToolPanel = new WeakReference(panel);

            // First request only: hook Unload, open the window through the UI service and hide it
            // at once; a panel whose DataContext is not a VisualInstance still makes this the
            // instance but is never opened. When an instance already exists, only this object's
            // panel reference changes and the existing instance is returned.
            if (instance == null)
            {
                TypesManager.Instance.Unload += Instance_Unload;
                VisualInstance vin = panel.DataContext as VisualInstance;
                if (vin != null)
                {
                    DataContext = panel.DataContext;
                    IUIService service = SystemServices.Instance.GetService<IUIService>();
                    if (service != null)
                    {
                        service.OpenWindow(this, false);
                    }
                    Hide();
                }
                instance = this;
            }
            return instance;
        }

        static void Instance_Unload(object sender, System.EventArgs e)
        {
            // Unsubscribes first, so the handler runs once per subscription and CreateDialog can
            // hook it again after instance is reset to null.
            TypesManager.Instance.Unload -= Instance_Unload;
            if (instance != null)
            {
                instance.DataContext = null;
                instance.Close();
                instance = null;
            }
        }

        public void HideDialog(ToolPanel panel)
        {
            Hide();
            // Unlike the Closing handler this keeps the panel reference, so a later CreateDialog
            // still clears that panel's flag.
            if (ToolPanel != null && ToolPanel.Target is ToolPanel)
                ((ToolPanel)ToolPanel.Target).IsDialogVisible = false;
        }

        public void ShowDialog(ToolPanel panel)
        {
            IUIService service = SystemServices.Instance.GetService<IUIService>();
            if (service != null)
            {
                service.OpenWindow(this, false);
            }
        }

        public void CloseDialog()
        {
            // Must be set before Close so CustomWindow_Closing lets this close through rather than
            // hiding the window.
            trueclose = true;
            DataContext = null;
            Close();
            instance = null;
        }


        public IToolDialog CreateDialog(object dataContext, string source, object SelectedItem)
        {
            throw new System.NotSupportedException();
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

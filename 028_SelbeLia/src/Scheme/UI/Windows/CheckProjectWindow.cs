/*
 * Shows project messages in a MessageInfoTable inside a tool window that ribbon tool panels open,
 * hide and close through IToolDialog. CreateDialog(panel) binds the table to the Errors of the
 * project's ProjectManagerService and registers the window with the UI service while leaving it
 * hidden. The other CreateDialog binds to a path the caller supplies, selects the given item and
 * shows the window. With Instancing true, the first window built is kept in a static field and
 * returned by later calls; with it false, each call rebuilds the bindings and reopens the window.
 * The close button only hides the window unless CloseDialog has set trueclose.
 */
using System;
using System.Windows;
using AlvaVio.Library.Windows;
using SelbeLia.Scheme.UI.Tables;
using AlvaVio.Framework.Core.DataModel.Types;
using Ribbon.Controls;
using System.Windows.Data;
using SelbeLia.Scheme.UI.Toolbars;

namespace SelbeLia.Scheme.UI.Windows
{
    public class CheckProjectWindow : CustomWindow<MessageInfoTable>, IToolDialog
    {
        /// <summary>
        /// Weak reference to the panel that last asked for the window; its IsDialogVisible is reset
        /// on hide and when another panel takes over.
        /// </summary>
        private WeakReference ToolPanel;
        /// <summary>
        /// Stored only while Instancing is true, so both CreateDialog overloads return null when it
        /// is false and no earlier call stored a window.
        /// </summary>
        private static CheckProjectWindow instance;
        /// <summary>
        /// Set by CloseDialog so the closing handler lets the close go through instead of hiding.
        /// </summary>
        private bool trueclose;
        public bool _instancing;
        public CheckProjectWindow() :
            base()
        {
            Init();
        }

        public CheckProjectWindow(Window win) :
            base(win)
        {
            Init();
        }

        static CheckProjectWindow()
        {

            // Uses the base CustomWindow style rather than a style keyed to this class.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CheckProjectWindow), new FrameworkPropertyMetadata(typeof(CustomWindow)));
        }

        private static void Instance_Unload(object sender, EventArgs e)
        {
            // Detaches itself before closing, so it acts once for each subscription made in
            // CreateDialog.
            TypesManager.Instance.Unload -= new EventHandler(Instance_Unload);
            if (instance != null)
            {
                instance.DataContext = null;
                instance.Close();
                instance = null;
            }
        }

        public void Init()
        {
            IsTransparent = true;
            this.Maximazable = false;
            this.Minimazable = false;
            this.Closable = true;

            this.Title = SelbeLia.Controllers.RT.UI.Properties.Resources.CheckProjectWindow_Init_Ошибки_проекта;
            
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.Height = 500;
            this.Width = 1000;
            this.MinWidth = 150;
            this.MinHeight = 120;
            this.ShowInTaskbar = false;

            WindowContent.FontSize = 12;

        }
        protected override void CustomWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

            // A close request that is not a real close is cancelled and turned into a hide, so the
            // window and its bindings can be shown again.
            if (trueclose)
            {
                return;
            }
            
            e.Cancel = true;
            Hide();
            if ((ToolPanel != null) && (ToolPanel.Target is ToolPanel))
            {
                ((ToolPanel)ToolPanel.Target).IsDialogVisible = false;
            }
            ToolPanel = null;
        }

        public IToolDialog CreateDialog(ToolPanel panel)
        {
            if ((ToolPanel != null) && (ToolPanel.Target is ToolPanel))
            {
                ((ToolPanel)ToolPanel.Target).IsDialogVisible = false;
            }
            ToolPanel = new WeakReference(panel);


            // With Instancing false this branch runs on every call; with it true, it runs only
            // until a window has been stored.
            if ((instance == null) || !Instancing)
            {
                TypesManager.Instance.Unload += new EventHandler(Instance_Unload);

                // The path is resolved against the window's current DataContext, leading to the
                // Errors of the project's ProjectManagerService; this method does not set the
                // DataContext.
                var b = new Binding("ItemInstance.ProjectInstance.Services[ProjectManagerService].Errors");
                this.WindowContent.SetBinding(MessageInfoTable.SourceProperty, b);

                var ui = AlvaVio.Framework.Core.Services.System.SystemServices.Instance.GetService<AlvaVio.Framework.Core.Services.Project.IUIService>();
				if (ui != null)
				{
					ui.OpenWindow(this, false, null, null);
				}
                // Opening and then hiding at once registers the window with the UI service without
                // showing it; ShowDialog later opens it.
                Hide();

                if (Instancing)
                {
                    instance = this;
                }
            }
            return instance;
        }
        public IToolDialog CreateDialog(object dataContext, string source, object SelectedItem)
        {
            if ((instance == null) || !Instancing)
            {
                if ((ToolPanel != null) && (ToolPanel.Target is ToolPanel))
                {
                    ((ToolPanel)ToolPanel.Target).IsDialogVisible = false;
                }
                ToolPanel = null;

                this.DataContext = dataContext;

                // The source path is evaluated against the dataContext given to this call; the
                // item is then selected directly on the table.
                var b = new Binding(source);
                this.WindowContent.SetBinding(MessageInfoTable.SourceProperty, b);
                WindowContent.SelectedItem = SelectedItem;
                var ui = AlvaVio.Framework.Core.Services.System.SystemServices.Instance.GetService<AlvaVio.Framework.Core.Services.Project.IUIService>();
				if (ui != null)
				{
					ui.OpenWindow(this, false, null, null);
				}
                if (Instancing)
                {
                    instance = this;
                }
            }
            return instance;
        }

        public void HideDialog(ToolPanel panel)
        {
            // Whichever panel asks, this hides the window and resets the flag of the panel stored
            // last.
            Hide();
            if ((ToolPanel != null) && (ToolPanel.Target is ToolPanel))
            {
                ((ToolPanel)ToolPanel.Target).IsDialogVisible = false;
            }
            ToolPanel = null;
        }

        public void ShowDialog(ToolPanel panel)
        {
            var ui = AlvaVio.Framework.Core.Services.System.SystemServices.Instance.GetService<AlvaVio.Framework.Core.Services.Project.IUIService>();
			if (ui != null)
			{
				ui.OpenWindow(this, false, null, null);
			}
        }

        public void CloseDialog()
        {
            // Set before Close so CustomWindow_Closing does not cancel the close; clearing
            // DataContext detaches the bindings that rely on it.
            trueclose = true;
            this.DataContext = null;
            this.Close();
            instance = null;
        }

        public bool Instancing { get => _instancing; set => _instancing = value; }
    }
}

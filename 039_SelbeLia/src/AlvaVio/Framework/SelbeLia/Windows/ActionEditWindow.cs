/*
 * Shows an ActionEditDialog in a fixed-size window centered on screen and kept off the taskbar.
 * Callers normally reach it through the shared Instance, which is created on first use. When that
 * window closes, its Closing handler clears the shared field, so the next Instance access builds a
 * new window instead of returning a closed one, which WPF cannot show again. Pressing Return or
 * running the Close command closes the window.
 */
using AlvaVio.Library.Windows;
using AlvaVio.Framework.SelbeLia.Dialogs;
using System.Windows.Input;
using AlvaVio.Framework.Designer.UI.Properties;
using System.Windows.Controls;
using System.Windows;
using AlvaVio.Framework.SelbeLia.Common;

namespace AlvaVio.Framework.SelbeLia.Windows
{
    public class ActionEditWindow : CustomWindow<ActionEditDialog>
    {
        private static ActionEditWindow _instance;
        /// <summary>
        /// Only the window created here gets the Closing hook. Windows built with a constructor
        /// directly never touch _instance.
        /// </summary>
        public static ActionEditWindow Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ActionEditWindow();
                    _instance.Closing += ActionEditWindow_Closing;
                }
                return _instance;
            }
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Return closes the window and returns early, so the key never reaches base.OnKeyDown.
            if (e.Key == Key.Return)
            {
                Close();
                return;
            }
            base.OnKeyDown(e);
        }
        static ActionEditWindow()
        {
            // Points the default style key at CustomWindow, so this subclass uses the base
            // window's style and needs no template of its own.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ActionEditWindow), new FrameworkPropertyMetadata(typeof(CustomWindow)));
        }

        private void Init()
        {
            IsTransparent = true;
            Maximazable = false;
            Minimazable = false;
            ResizeMode = ResizeMode.NoResize;
            this.Title = AlvaVio.Framework.Designer.UI.Properties.Resources.ActionEditWindow_Init_Диалог_редактирования_действия;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Minimum and starting size are both 700 by 300. With NoResize set above, the window
            // stays at that size.
            this.MinHeight = 300;
            this.MinWidth = 700;
            this.Height = 300;
            this.Width = 700;
            this.ShowInTaskbar = false;

            CommandBindings.Add(
                new CommandBinding(ApplicationCommands.Close, Close_Executed)
            );
        }
        void Close_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }
        public ActionEditWindow()
            : base()
        {
            Init();
        }
        public ActionEditWindow(Window win)
            : base(win)
        {
            Init();
        }
        private static void ActionEditWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clearing the field here means a later Instance call makes a new window with its own
            // Closing hook.
            _instance = null;
        }
    }
}

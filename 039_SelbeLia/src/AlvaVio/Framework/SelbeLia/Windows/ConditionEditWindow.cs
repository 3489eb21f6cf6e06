/*
 * Shows a ConditionEditDialog in a small, fixed-size window centered on screen and hidden from the
 * taskbar. It follows the same lifetime pattern as the action editor. The shared Instance is
 * created on first access, and closing it resets the static field, so the next access gets a new
 * window. The Return key and the Close command both close the window.
 */
using AlvaVio.Library.Windows;
using AlvaVio.Framework.SelbeLia.Dialogs;
using System.Windows.Input;
using AlvaVio.Framework.Designer.UI.Properties;
using System.Windows.Controls;
using System.Windows;


namespace AlvaVio.Framework.SelbeLia.Windows
{
    public class ConditionEditWindow : CustomWindow<ConditionEditDialog>
    {
        private static ConditionEditWindow _instance;
        /// <summary>
        /// The getter is the only place the Closing hook is attached, so windows built directly
        /// with new never reset _instance.
        /// </summary>
        public static ConditionEditWindow Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ConditionEditWindow();
                    _instance.Closing += ConditionEditWindow_Closing;
                }
                return _instance;
            }
        }


        static ConditionEditWindow()
        {
            // Redirecting the style key to CustomWindow lets this type reuse the base window's
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ConditionEditWindow), new FrameworkPropertyMetadata(typeof(CustomWindow)));
        }

        private void Init()
        {
            IsTransparent = true;
            Maximazable = false;
            Minimazable = false;
            ResizeMode = ResizeMode.NoResize;
            this.Title = AlvaVio.Framework.Designer.UI.Properties.Resources.ConditionEditWindow_Init_Диалог_редактирования_условия;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Minimum and starting size match at 600 by 200. Combined with NoResize, the window
            // cannot change size.
            this.MinHeight = 200;
            this.MinWidth = 600;
            this.Height = 200;
            this.Width = 600;
            this.ShowInTaskbar = false;

            CommandBindings.Add(
                new CommandBinding(ApplicationCommands.Close, Close_Executed)
            );
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Return is handled here and never passed on, so it closes the window instead of
            // reaching base.OnKeyDown.
            if (e.Key == Key.Return)
            {
                Close();
                return;
            }
            base.OnKeyDown(e);
        }
        void Close_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }
        public ConditionEditWindow()
            : base()
        {
            Init();
        }
        public ConditionEditWindow(Window win)
            : base(win)
        {
            Init();
        }
        private static void ConditionEditWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Nulling the field lets the next Instance call create a new window, because a closed
            // WPF window cannot be shown again.
            _instance = null;
        }
    }
}

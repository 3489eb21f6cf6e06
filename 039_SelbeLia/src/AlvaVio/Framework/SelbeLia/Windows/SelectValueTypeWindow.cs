/*
 * Shows a SelectValueTypeDialog in a centered window with no maximize or minimize, hidden from the
 * taskbar. Each constructor call makes its own window, with no shared instance and no extra key or
 * command handling.
 */
using AlvaVio.Framework.Designer.UI.Properties;
using AlvaVio.Framework.SelbeLia.Dialogs;
using AlvaVio.Library.Windows;

namespace AlvaVio.Framework.SelbeLia.Windows
{
    using System.Windows;

    public class SelectValueTypeWindow : CustomWindow<SelectValueTypeDialog>
    {
        static SelectValueTypeWindow()
        {
            // The default style key is redirected to CustomWindow, so this window takes the base
            // window's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SelectValueTypeWindow), new FrameworkPropertyMetadata(typeof(CustomWindow)));
        }

        private void Init()
        {
            IsTransparent = true;
            Maximazable = false;
            Minimazable = false;
            Title = AlvaVio.Framework.Designer.UI.Properties.Resources.SelectValueTypeWindow_Init_Редактирование;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // The window opens at 700 by 500, and that is also its minimum size.
            MinHeight = 500;
            MinWidth = 700;
            Height = 500;
            Width = 700;
            ShowInTaskbar = false;
        }

        public SelectValueTypeWindow()
            : base()
        {
            Init();
        }

        public SelectValueTypeWindow(Window win)
            : base(win)
        {
            Init();
        }

    }
}

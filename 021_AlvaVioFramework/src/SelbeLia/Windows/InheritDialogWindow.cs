/*
 * Dialog window that hosts InheritDialog content, and both of its constructors apply the same
 * fixed window setup.
 */
namespace AlvaVio.Framework.SelbeLia.Windows
{
    using AlvaVio.Framework.SelbeLia.Dialogs;
    using AlvaVio.Library.Windows;
    using System.Windows;

    public class InheritDialogWindow : CustomWindow<InheritDialog>
    {
        static InheritDialogWindow()
        {

            // The style key points to CustomWindow, so this subclass uses CustomWindow's default
            // style and template instead of needing one of its own.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(InheritDialogWindow),
                new FrameworkPropertyMetadata(typeof(CustomWindow)));
        }

        private void Init()
        {
            IsTransparent = true;
            Maximazable = false;
            Minimazable = false;
            Title = AlvaVio.Framework.UI.Properties.Resources.InheritDialogWindow_Init_Диалог_установки_наследования;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // The starting height equals the minimum, so the window cannot shrink vertically. Its
            // width starts at 1000 and can shrink to 700.
            MinHeight = 400d;
            MinWidth = 700d;
            Height = 400d;
            Width = 1000d;
            ShowInTaskbar = false;
        }

        public InheritDialogWindow()
        {
            Init();
        }

        public InheritDialogWindow(Window win) : base(win)
        {
            Init();
        }
    }
}

/*
 * Shows an EditJournalFilterDialog in a centered window with no maximize or minimize, kept off the
 * taskbar. It has no shared instance, so each constructor call makes a separate window. It adds no
 * key handling or command bindings.
 */
using System.Windows;
using AlvaVio.Framework.Designer.UI.Properties;
using AlvaVio.Framework.SelbeLia.Dialogs;
using AlvaVio.Library.Windows;

namespace AlvaVio.Framework.SelbeLia.Windows
{
    public class EditJournalFilterWindow : CustomWindow<EditJournalFilterDialog>
    {
        static EditJournalFilterWindow()
        {
            // Uses CustomWindow's style for this subclass by redirecting the default style key.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EditJournalFilterWindow), new FrameworkPropertyMetadata(typeof(CustomWindow)));
        }

        private void Init()
        {
            IsTransparent = true;
            Maximazable = false;
            Minimazable = false;
            // The title comes from the same resource entry that SelectValueTypeWindow uses.
            Title = AlvaVio.Framework.Designer.UI.Properties.Resources.SelectValueTypeWindow_Init_Редактирование;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // The window starts at 700 by 400, and that is also the smallest it can be made.
            MinHeight = 400;
            MinWidth = 700;
            Height = 400;
            Width = 700;
            ShowInTaskbar = false;
        }

        public EditJournalFilterWindow()
            : base()
        {
            Init();
        }

        public EditJournalFilterWindow(Window win)
            : base(win)
        {
            Init();
        }

    }
}

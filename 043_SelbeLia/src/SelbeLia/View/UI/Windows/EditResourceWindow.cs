/*
 * A dialog window that hosts EditResourceDialog at a fixed starting size of 700x400, which is also
 * its minimum. It is centred, kept out of the taskbar and has no maximize or minimize buttons. No
 * DataContext or Closed handlers are attached, so the title set in Init stays for the window's
 * lifetime.
 */
using AlvaVio.Framework.Designer.UI.Properties;
using AlvaVio.Library.Windows;
using System.Windows;
using SelbeLia.View.UI.Dialogs;

namespace SelbeLia.View.UI.Windows
{
    public class EditResourceWindow : CustomWindow<EditResourceDialog>
    {
        #region Constructor

        static EditResourceWindow()
        {
            // Reuses CustomWindow's default style in the same way as the other editor windows.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(EditResourceWindow), new FrameworkPropertyMetadata(typeof(CustomWindow)));
        }

        private void Init()
        {
            // Свойства окна
            IsTransparent = true;
            Maximazable = false;
            Minimazable = false;
            Title = AlvaVio.Framework.Designer.UI.Properties.Resources.SelectResourceWindow_Init_Выбор_ресурса_окна;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            MinHeight = 400;
            MinWidth = 700;
            Height = 400;
            Width = 700;
            ShowInTaskbar = false;
        }

        public EditResourceWindow() : base()
        {
            Init();
        }

        /// <summary>
        /// Both constructors run the same Init; this one also passes the owner window to the base
        /// class.
        /// </summary>
        public EditResourceWindow(Window win) : base(win)
        {
            Init();
        }
        #endregion
    }
}

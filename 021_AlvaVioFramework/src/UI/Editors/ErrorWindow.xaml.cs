/*
 * Error window reached through a lazily created shared Instance. Closing clears the cached
 * instance so the next access builds a new window, because a closed WPF window cannot be shown
 * again.
 */
using System.ComponentModel;
using AlvaVio.Framework.UI.Windows;
using AlvaVio.Library.Windows;

namespace AlvaVio.Framework.UI.Editors
{
    /// <summary>
    /// Логика взаимодействия для ErrorWindow.xaml
    /// </summary>
    public partial class ErrorWindow
    {
        #region synglton

        private static ErrorWindow _instance;

        public static ErrorWindow Instance
        {
            get { return _instance ?? (_instance = new ErrorWindow()); }
        }

        #endregion

        public ErrorWindow()
        {
            InitializeComponent();
            Closing += ErrorWindow_Closing;
            (Content as System.Windows.FrameworkElement).LayoutTransform = AboutWindow.GetTransform();
        }

        private static void ErrorWindow_Closing(object sender, CancelEventArgs e)
        {
            _instance = null;
        }
    }
}

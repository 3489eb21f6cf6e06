/*
 * Sets up a centered dialog window that hosts SelectResourceDialog through CustomWindow; both
 * constructors run the same Init setup, and the second also passes an owner window to the base
 * constructor.
 */
using System.Windows;
using AlvaVio.Library.Windows;
using SelbeLia.View.UI.Dialogs;
using AlvaVio.Framework.Designer.UI.Properties;

namespace SelbeLia.View.UI.Windows
{
    public class SelectResourceWindow : CustomWindow<SelectResourceDialog>
    {
        #region Constructors

        static SelectResourceWindow()
        {
            // The default style key is CustomWindow rather than this type, so the window picks up
            // the style keyed for CustomWindow.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof (SelectResourceWindow), new FrameworkPropertyMetadata(typeof (CustomWindow)));
        }

        /// <summary>
        /// Starts at 700 by 700 with a 700 by 400 minimum, so height can shrink by 300 but width
        /// cannot shrink.
        /// </summary>
        private void Init()
        {
            IsTransparent = true;
            Maximazable = false;
            Minimazable = false;
            Title = AlvaVio.Framework.Designer.UI.Properties.Resources.SelectResourceWindow_Init_Выбор_ресурса_окна;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            MinHeight = 400;
            MinWidth = 700;
            Height = 700;
            Width = 700;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// Initializes an new SelectResourceWindow.
        /// </summary>
        public SelectResourceWindow()
        {
            Init();
        }

        /// <summary>
        /// Initializes an new SelectResourceWindow.
        /// </summary>
        /// <param name="win"></param>
        public SelectResourceWindow(Window win) : base(win)
        {
            Init();
        }

        #endregion
    }
}

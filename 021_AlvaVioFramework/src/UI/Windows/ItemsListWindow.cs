/*
 * Wraps an ItemsTable in the custom window shell as a fixed-size, closable dialog with no minimise
 * or maximise buttons, and passes a data source through to the table. The two constructors repeat
 * the same settings line for line instead of sharing an Init method, so a change to one must be
 * copied to the other.
 */
using System.Windows;
using Ribbon.Controls;
using AlvaVio.Library.Windows;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.UI.Editors;
using AlvaVio.Framework.UI.Properties;
using ALVAVIOWin = AlvaVio.Library.Windows.CustomWindow;
using AlvaVio.Library.CustomControls;
namespace AlvaVio.Framework.UI.Windows
{
    public class ItemsListWindow : CustomWindow<ItemsTable>
    {
        static ItemsListWindow()
        {
            // Points the default style lookup at ALVAVIOWin so this window shares that type's
            // template rather than needing a style keyed on ItemsListWindow.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ItemsListWindow), new FrameworkPropertyMetadata(typeof(ALVAVIOWin)));
            
        }

        public ItemsListWindow()
        {
            Closable = true;
            IsTransparent = true;
            Maximazable = false;
            Minimazable = false;
            Title = Properties.Resources.ItemsListWindow_ItemsListWindow_Диалог_открытия;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Height = 300;
            Width = 600;
            ShowInTaskbar = false;
            ((FrameworkElement)WindowContent).LayoutTransform = AboutWindow.GetTransform();
        }
        public ItemsListWindow(Window win)
            : base(win)
        {
            Closable = true;
            IsTransparent = true;
            Maximazable = false;
            Minimazable = false;
            Title = Properties.Resources.ItemsListWindow_ItemsListWindow_Диалог_открытия;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Height = 300;
            Width = 600;
            ShowInTaskbar = false;
            ((FrameworkElement)WindowContent).LayoutTransform = AboutWindow.GetTransform();
        }
        /// <summary>
        /// Forwards to the table's Source; WindowContent is cast to TableControl in both accessors,
        /// so content of another type makes them throw InvalidCastException.
        /// </summary>
        public object Source
        {
            get
            {
                return ((TableControl)WindowContent).Source;
            }
            set
            {
                ((TableControl)WindowContent).Source = value;
            }
        }
    }
}

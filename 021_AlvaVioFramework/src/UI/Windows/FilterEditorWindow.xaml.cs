/*
 * Hosts a FilterEditor control in a dialog window and exposes the editor's FilterCollection
 * through the Filters property. Both constructors run Init, which sets the size, title and buttons
 * and subscribes to Closing. Whenever the window closes, the handler copies the editor's Result
 * into DialogResult, so the caller of ShowDialog sees the editor's outcome.
 */
using System.ComponentModel;
using System.Windows;
using AlvaVio.Framework.UI.Controls;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Library.Gui;
using AlvaVio.Library.Windows;
using AlvaVio.Framework.Core.DataModel.Conditions;

namespace AlvaVio.Framework.UI.Windows
{
    public class FilterEditorWindow : CustomWindow<FilterEditor>
    {
        static FilterEditorWindow()
        {
            // Points the default style key at CustomWindow, so this subclass uses the base
            // window's style instead of needing one of its own.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FilterEditorWindow), new FrameworkPropertyMetadata(typeof(CustomWindow)));
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public FilterEditorWindow()
        {
            Init();
        }

        public FilterCollection Filters
        {
            get
            {
                return WindowContent.Filters;
            }
            set
            {
                // The getter and setter only forward to the hosted editor; the window keeps no
                // copy of the filters.
                WindowContent.Filters = value;
            }
        }

        /// <summary>
        /// Конструктор с заданием окна-владельца
        /// </summary>
        /// <param name="win"></param>
        public FilterEditorWindow(Window win) : base(win)
        {
            Init();
        }

        public void Init()
        {
            Maximazable = false;
            Minimazable = false;
            Closable = true;
            Title = Properties.Resources.FilterEditorWindow_Init_Редактор_фильтра;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Height = 500;
            Width = 900;
            MinWidth = 50;
            MinHeight = 50;
            ShowInTaskbar = false;
            WindowContent.LayoutTransform = AboutWindow.GetTransform();
            // The handler runs on every close, whatever started it, so DialogResult always
            // reflects the editor's Result at that moment.
            this.Closing += FilterEditorWindow_Closing;

        }

        void FilterEditorWindow_Closing(object sender, CancelEventArgs e)
        {
            DialogResult = WindowContent.Result; 
        }
    }
}

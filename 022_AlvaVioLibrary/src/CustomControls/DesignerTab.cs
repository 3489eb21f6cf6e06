/*
 * Defines a tab item that hosts one editor control as its Content and disposes that content when
 * the tab is unloaded or disposed. It also defines an observable collection type for such tabs.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Library.CustomControls
{
    //Base Schema Designer Tab Class
    public class DesignerTab<T>: CloseableTabItem, IDisposable where T: Control
    {
        /// <summary>
        /// Returns Content when it is a T, otherwise null. Setting it first disposes the old
        /// content if that content is IDisposable.
        /// </summary>
        public T Editor{get{
            if(Content is T)
                return Content as T;
            return (T)null;
        }
            set{
                if (Content is IDisposable)
                    ((IDisposable)Content).Dispose();
                Content=value;
            }
        }
        private bool _disposed = false;

        public DesignerTab()
            : base()
        {
            Unloaded += new RoutedEventHandler(SchemeTab_Unloaded);
        }

        private void SchemeTab_Unloaded(object sender, RoutedEventArgs e)
        {
            Dispose();
        }


        /// <summary>
        /// The _disposed flag makes repeated calls return at once, for example Unloaded firing
        /// after an explicit close.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            if (Content is IDisposable)
                ((IDisposable)Content).Dispose();
            Editor = null;
            ContextMenu = null;
            Header = null;
        }
    }


    public class TabItemCollection<T>: System.Collections.ObjectModel.ObservableCollection<DesignerTab<T>> where T: Control
    {
    }
}

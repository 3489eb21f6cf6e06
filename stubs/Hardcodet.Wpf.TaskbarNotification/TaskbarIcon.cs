// Stand-in for Hardcodet.Wpf.TaskbarNotification.TaskbarIcon (Hardcodet.NotifyIcon.Wpf, not served):
// a WPF element that shows a tray icon through WinForms' NotifyIcon, with the members SolreVel uses.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public class TaskbarIcon : FrameworkElement, IDisposable
    {
        private readonly System.Windows.Forms.NotifyIcon _notifyIcon = new System.Windows.Forms.NotifyIcon();

        public static readonly DependencyProperty IconSourceProperty = DependencyProperty.Register(
            "IconSource", typeof(ImageSource), typeof(TaskbarIcon),
            new PropertyMetadata(null, (d, e) => ((TaskbarIcon)d).SetIcon(e.NewValue as ImageSource)));

        public static readonly DependencyProperty ToolTipTextProperty = DependencyProperty.Register(
            "ToolTipText", typeof(string), typeof(TaskbarIcon),
            new PropertyMetadata(null, (d, e) => ((TaskbarIcon)d).SetText(e.NewValue as string)));

        public static readonly DependencyProperty DoubleClickCommandProperty = DependencyProperty.Register(
            "DoubleClickCommand", typeof(ICommand), typeof(TaskbarIcon));

        public ImageSource IconSource
        {
            get { return (ImageSource)GetValue(IconSourceProperty); }
            set { SetValue(IconSourceProperty, value); }
        }

        public string ToolTipText
        {
            get { return (string)GetValue(ToolTipTextProperty); }
            set { SetValue(ToolTipTextProperty, value); }
        }

        public ICommand DoubleClickCommand
        {
            get { return (ICommand)GetValue(DoubleClickCommandProperty); }
            set { SetValue(DoubleClickCommandProperty, value); }
        }

        public TaskbarIcon()
        {
            _notifyIcon.MouseUp += (s, e) =>
            {
                if (e.Button != System.Windows.Forms.MouseButtons.Right || ContextMenu == null) return;
                // The menu takes the icon's DataContext, as in the library.
                ContextMenu.DataContext = DataContext;
                ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
                ContextMenu.IsOpen = true;
            };
            _notifyIcon.DoubleClick += (s, e) =>
            {
                var command = DoubleClickCommand;
                if (command != null && command.CanExecute(null)) command.Execute(null);
            };
            _notifyIcon.Visible = true;
        }

        private void SetIcon(ImageSource source)
        {
            // The library reads the icon from the image's pack uri the same way.
            var uri = source == null ? null : new Uri(source.ToString(), UriKind.RelativeOrAbsolute);
            var info = uri == null ? null : Application.GetResourceStream(uri);
            _notifyIcon.Icon = info == null ? null : new System.Drawing.Icon(info.Stream);
        }

        private void SetText(string text)
        {
            // NotifyIcon.Text is limited to 63 characters.
            _notifyIcon.Text = text != null && text.Length > 63 ? text.Substring(0, 63) : text;
        }

        public void Dispose()
        {
            _notifyIcon.Visible = false;
            _notifyIcon.Dispose();
        }
    }
}

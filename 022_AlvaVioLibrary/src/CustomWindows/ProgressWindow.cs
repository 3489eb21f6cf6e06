using System.Windows;
using System.Windows.Controls;
using AlvaVio.Library.Windows;

namespace AlvaVio.Library.CustomWindows
{
    /// <summary>
    /// Progress of a long operation: a bar (Value of Maximum), the log of its states (newest
    /// first) and a Cancel button that sets Cancelled for the operation to read.
    /// </summary>
    public class ProgressWindow : CustomWindow
    {
        private readonly ProgressBar _bar = new ProgressBar { Height = 18, Margin = new Thickness(8) };
        private readonly TextBox _state = new TextBox
        {
            IsReadOnly = true, Height = 120, Margin = new Thickness(8, 0, 8, 0),
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto, TextWrapping = TextWrapping.Wrap
        };

        public ProgressWindow()
        {
            Minimazable = false;
            Maximazable = false;
            Width = 420;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var cancel = new Button { Content = "Отмена", IsCancel = true, MinWidth = 75, Margin = new Thickness(8), HorizontalAlignment = HorizontalAlignment.Right };
            cancel.Click += (sender, e) => Cancelled = true;
            var panel = new StackPanel();
            panel.Children.Add(_bar);
            panel.Children.Add(_state);
            panel.Children.Add(cancel);
            Content = panel;
        }

        public bool Cancelled { get; private set; }

        public double Maximum
        {
            get { return _bar.Maximum; }
            set { _bar.Maximum = value; }
        }

        public double Value
        {
            get { return _bar.Value; }
            set { _bar.Value = value; }
        }

        public string State
        {
            get { return _state.Text; }
            set { _state.Text = value; }
        }
    }
}

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlvaVio.Library.Windows;

namespace AlvaVio.Library.CustomWindows
{
    /// <summary>
    /// Dialog asking for one line of text (Input); OK or Enter closes it with DialogResult true,
    /// Cancel or Escape with false.
    /// </summary>
    public class TextInputWindow : CustomWindow
    {
        private readonly TextBox _textBox = new TextBox { Margin = new Thickness(8), MinWidth = 250 };

        public TextInputWindow()
        {
            Minimazable = false;
            Maximazable = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var ok = new Button { Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(4) };
            ok.Click += (sender, e) => DialogResult = true;
            var cancel = new Button { Content = "Отмена", IsCancel = true, MinWidth = 75, Margin = new Thickness(4) };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(4) };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            var panel = new StackPanel();
            panel.Children.Add(_textBox);
            panel.Children.Add(buttons);
            Content = panel;
            Loaded += (sender, e) =>
            {
                _textBox.SelectAll();
                Keyboard.Focus(_textBox);
            };
        }

        public string Input
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }
    }
}

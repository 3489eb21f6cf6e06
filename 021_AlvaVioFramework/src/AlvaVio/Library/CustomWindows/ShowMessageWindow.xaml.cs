/*
 * Simple message window that keeps Message only in the Text element; one handler closes the window
 * and another copies the current message to the clipboard.
 */
using AlvaVio.Library.Windows;
using System.Windows;

namespace AlvaVio.Library.CustomWindows;

/// <summary>
/// Логика взаимодействия для ShowMessageWindow.xaml
/// </summary>
public partial class ShowMessageWindow : CustomWindow
{
    public ShowMessageWindow()
    {
        InitializeComponent();
    }

    public string Message
    {
        get { return this.Text.Text; }
        set { this.Text.Text = value; }
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        this.Close();
    }

    private void CopyClick(object sender, RoutedEventArgs e)
    {
        Clipboard.SetText(this.Message);
    }
}

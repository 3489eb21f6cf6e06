/*
 * Three-way question window whose button captions are dependency properties with resource
 * defaults, and whose answer lands in Result when a button handler closes it. Each caption change
 * goes through OnPropertyChanged, which re-raises it as PropertyChanged under the registered
 * property name. Callers set Message and any captions, show the window, then read Result once it
 * closes.
 */
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Library.Windows;
using System.ComponentModel;
using System.Windows;

namespace AlvaVio.Library.CustomWindows;

/// <summary>
/// Логика взаимодействия для YesNoCancelWindow.xaml
/// </summary>
public partial class YesNoCancelWindow : CustomWindow, INotifyPropertyChanged
{
    /// <summary>
    /// The default caption comes from the resource file rather than a literal string, unlike in
    /// YesNoWindow.
    /// </summary>
    public static DependencyProperty YesButtonNameProperty =
        DependencyProperty.Register(
        "YesButtonName",
        typeof(string),
        typeof(YesNoCancelWindow), new PropertyMetadata(AlvaVio.Framework.UI.Properties.Resources.YesNoCancelWindow_YesButtonNameProperty_Да, OnPropertyChanged));

    public static DependencyProperty NoButtonNameProperty =
        DependencyProperty.Register(
        "NoButtonName",
        typeof(string),
        typeof(YesNoCancelWindow), new PropertyMetadata(AlvaVio.Framework.UI.Properties.Resources.YesNoCancelWindow_NoButtonNameProperty_Нет, OnPropertyChanged));

    public static DependencyProperty CancelButtonNameProperty =
        DependencyProperty.Register(
        "CancelButtonName",
        typeof(string),
        typeof(YesNoCancelWindow), new PropertyMetadata(AlvaVio.Framework.UI.Properties.Resources.YesNoCancelWindow_CancelButtonNameProperty_Отмена, OnPropertyChanged));

    /// <summary>
    /// Set to true, false or null by the three handlers; because it starts null, closing the window
    /// any other way reads the same as cancel.
    /// </summary>
    public bool? Result;

    public YesNoCancelWindow()
    {
        this.InitializeComponent();
    }

    public string Message
    {
        get { return this.Text.Text; }

        set { this.Text.Text = value; }
    }

    public string YesButtonName
    {
        get { return (string)this.GetValue(YesButtonNameProperty); }
        set { this.SetValue(YesButtonNameProperty, value); }
    }

    public string NoButtonName
    {
        get { return (string)this.GetValue(NoButtonNameProperty); }
        set { this.SetValue(NoButtonNameProperty, value); }
    }

    public string CancelButtonName
    {
        get { return (string)this.GetValue(CancelButtonNameProperty); }
        set { this.SetValue(CancelButtonNameProperty, value); }
    }

    /// <summary>
    /// WPF invokes this only when the stored value actually changes; e.Property.Name is the
    /// registered name, so setting YesButtonName raises PropertyChanged("YesButtonName").
    /// </summary>
    protected static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        YesNoCancelWindow window = (YesNoCancelWindow)d;
        window.NotifyPropertyChanged(e.Property.Name);
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        Result = true;

        this.Close();
    }

    private void Button_Click_1(object sender, RoutedEventArgs e)
    {
        Result = false;

        this.Close();
    }

    private void Button_Click_2(object sender, RoutedEventArgs e)
    {
        Result = null;

        this.Close();
    }

    public event PropertyChangedEventHandler PropertyChanged;

    // Raises the PropertyChanged event
    protected void NotifyPropertyChanged(string s)
    {
        // With no subscribers the event is null, so nothing is raised.
        if (PropertyChanged != null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(s));
        }
    }
}

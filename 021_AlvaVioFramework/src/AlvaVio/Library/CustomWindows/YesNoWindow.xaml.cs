/*
 * Two-way question window whose two button captions are dependency properties defaulting to
 * literal strings, with each change forwarded to PropertyChanged through OnPropertyChanged. A
 * click handler stores true or false in Result before closing, so callers read Result after the
 * window is gone.
 */
using AlvaVio.Library.Windows;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Library.CustomWindows
{
    /// <summary>
    /// Логика взаимодействия для YesNoWindow.xaml
    /// </summary>
    public partial class YesNoWindow : CustomWindow, INotifyPropertyChanged
    {
        public static DependencyProperty YesButtonNameProperty =
            DependencyProperty.Register(
            "YesButtonName",
            typeof(string),
            typeof(YesNoWindow), new PropertyMetadata("Да", OnPropertyChanged));

        public static DependencyProperty NoButtonNameProperty =
            DependencyProperty.Register(
            "NoButtonName",
            typeof(string),
            typeof(YesNoWindow), new PropertyMetadata("Нет", OnPropertyChanged));

        /// <summary>
        /// Stays null unless one of the two handlers runs, so a window closed any other way yields
        /// null, not false.
        /// </summary>
        public bool? Result;

        public YesNoWindow()
        {
            this.InitializeComponent();
        }

        public string YesButtonName
        {
            get { return (string)GetValue(YesButtonNameProperty); }
            set { SetValue(YesButtonNameProperty, value); }
        }

        public string NoButtonName
        {
            get { return (string)GetValue(NoButtonNameProperty); }
            set { SetValue(NoButtonNameProperty, value); }
        }

        /// <summary>
        /// WPF calls this only on an actual value change; it forwards the registered property name,
        /// such as NoButtonName.
        /// </summary>
        protected static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            YesNoWindow window = (YesNoWindow)d;
            window.NotifyPropertyChanged(e.Property.Name);
        }

        /// <summary>
        /// This is not a dependency property, so changes to it raise no PropertyChanged.
        /// </summary>
        public string Message
        {
            get { return this.Text.Text; }
            set { this.Text.Text = value; } 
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

        public event PropertyChangedEventHandler PropertyChanged;

        // Raises the PropertyChanged event
        protected void NotifyPropertyChanged(string s)
        {
            // Skips raising when no handler is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(s));
            }
        }
    }
}

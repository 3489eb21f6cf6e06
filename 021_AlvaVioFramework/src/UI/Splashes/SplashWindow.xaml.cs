/*
 * Splash window whose State dependency property carries the current startup message. Every change
 * to State runs OnPropertyChanged, which writes non-null values to the timed trace and then raises
 * INotifyPropertyChanged for the same property name, so both dependency-property bindings and
 * PropertyChanged listeners see the change.
 */
using System.Windows;
using System.Windows.Media.Animation;
using AlvaVio.Library;

namespace AlvaVio.Framework.UI.Splashes
{
    /// <summary>
    /// Логика взаимодействия для SplashWindow.xaml
    /// </summary>
    public partial class SplashWindow : System.ComponentModel.INotifyPropertyChanged
    {
        #region Dependency properties

        /// <summary>
        /// Registered with OnPropertyChanged as its change callback and no default value, so State
        /// starts out null.
        /// </summary>
        public static DependencyProperty StateProperty = DependencyProperty.Register("State", typeof(string), typeof(SplashWindow),
                new PropertyMetadata(OnPropertyChanged));

        #endregion

        #region Public properties

        public string State
        {
            get
            {
                return (string) GetValue(StateProperty);
            }
            set
            {
                SetValue(StateProperty, value);
            }
        }


        #endregion

        #region Ctor

        public SplashWindow()
        {
           
            InitializeComponent();
        }
        #endregion

        #region INotifyPropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var edit = (SplashWindow)d;
            // Only State gets extra handling; any property routed here still gets a
            // PropertyChanged notification.
            switch (e.Property.Name)
            {
                case "State":
                    // A null State is not traced, but listeners are still notified.
                    if (e.NewValue != null)
                    {
                        TimedTrace.WriteTimed(e.NewValue.ToString());
                    }
                    break;

            }
            edit.NotifyPropertyChanged(e.Property.Name);
        }

        protected void NotifyPropertyChanged(string s)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(s));
            }
        }

        #endregion
    }
}

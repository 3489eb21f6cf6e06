/*
 * Window with a State dependency property. Each State change is written to TimedTrace, and each
 * property change routed through the static callback is passed on as a PropertyChanged event, so
 * both binding styles see the new value.
 */
using System.ComponentModel;
using System.Windows;

using AlvaVio.Library;

namespace AlvaVio.Framework.ProjectEditorStarter
{
	/// <summary>
	/// Логика взаимодействия для oldSplashWindow.xaml
	/// </summary>
	public partial class oldSplashWindow : Window, INotifyPropertyChanged
	{


		public static DependencyProperty StateProperty =
			DependencyProperty.Register("State", typeof(string), typeof(SplashWindow),
			new PropertyMetadata(OnPropertyChanged));

		public string State
		{
			get { return (string)GetValue(StateProperty); }
			set { SetValue(StateProperty, value); }
		}

		public oldSplashWindow()
		{
			InitializeComponent();
		}


		#region Property logic

		public event PropertyChangedEventHandler PropertyChanged;

		protected static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			oldSplashWindow w = (oldSplashWindow)d;
			// Only State changes are logged, and a null new value is not logged. Every property
			// change that reaches this callback still raises PropertyChanged.
			switch (e.Property.Name)
			{
				case nameof(State):
					if (e.NewValue != null)
						TimedTrace.WriteTimed(e.NewValue.ToString());
					break;
			}
			w.NotifyPropertyChanged(e.Property.Name);
		}

		/// <summary>
		/// Raises PropertyChanged with the given name, and does nothing when there are no
		/// subscribers.
		/// </summary>
		protected void NotifyPropertyChanged(string s)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(s));
			}
		}

		#endregion
	}
}

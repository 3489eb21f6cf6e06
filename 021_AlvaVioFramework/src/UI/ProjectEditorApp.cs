/*
 * The WPF application object for the project editor. It logs lifecycle events, shuts down on an
 * unhandled dispatcher exception unless the main window is a ProjectEditorWindow, and shuts down
 * when the Windows session ends. The constructor also lowers the default animation frame rate and
 * merges the theme and control resource dictionaries.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using AlvaVio.Framework.Core;
using AlvaVio.Library;
using Ribbon;
using System.Windows.Media.Animation;
using AlvaVio.Framework.UI.Windows;
using AlvaVio.Framework.UI.Settings;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.Properties;
using System.Windows.Controls;

namespace AlvaVio.Framework.UI
{
	public class ProjectEditorApp : Application
	{
		public ProjectEditorApp()
		{
			// Each handler writes a timed trace entry from a localized resource string.
			Activated += Current_Activated;
			Deactivated += Current_Deactivated;
			DispatcherUnhandledException += Current_DispatcherUnhandledException;
			Exit += Current_Exit;
			SessionEnding += new SessionEndingCancelEventHandler(Current_SessionEnding);
			Startup += Current_Startup;

			// Timelines that set no frame rate of their own now default to 10 frames per second.
			Timeline.DesiredFrameRateProperty.OverrideMetadata(
				typeof(Timeline),
				new FrameworkPropertyMetadata { DefaultValue = 10 }
			);

			// The theme is loaded only when settings exist. The dictionaries added after it win on
			// duplicate keys.
			if (AppStatic.Instance.Settings != null)
			{
				ThemeHelper.LoadTheme(this, "Default", AppStatic.Instance.Settings.Theme);  // тема по умолчению и переключаемая
			}
			this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri(@"/AlvaVio.PropertyGrid;component/PropertyGrid.xaml", UriKind.RelativeOrAbsolute) });
			this.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri("/AlvaVio.Framework.UI;component/Themes/Default/Default.generic.xaml", UriKind.Relative)) as ResourceDictionary);
			this.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri("/SelbeLia.Scheme.UI;component/Themes/Default/Default.generic.xaml", UriKind.Relative)) as ResourceDictionary);
		}

		/// <summary>
		/// e.Handled is set in every case, so WPF's default crash never runs. The process keeps
		/// running only when the main window is a ProjectEditorWindow.
		/// </summary>
		private static void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			TimedTrace.WriteException(e.Exception);

			// на главном окне производим принудительный выход из программы
			if (!(Application.Current?.MainWindow is ProjectEditorWindow))
				ExitApplication();

			e.Handled = true;
		}

		/// <summary>
		/// This does nothing when there is no current Application.
		/// </summary>
		public static void ExitApplication()
		{
			Application.Current?.Shutdown();
		}

		static void Current_Startup(object sender, StartupEventArgs e)
		{
			TimedTrace.WriteTimed(AlvaVio.Framework.UI.Properties.Resources.ProjectEditorApp_Current_Startup_Приложение_запущено);
		}

		static void Current_Exit(object sender, ExitEventArgs e)
		{
			TimedTrace.WriteTimed(AlvaVio.Framework.UI.Properties.Resources.ProjectEditorApp_Current_Exit_Приложение_завершено);
		}

		/// <summary>
		/// Cancel is never set, so the session ends; the application shuts itself down first.
		/// </summary>
		static void Current_SessionEnding(object sender, SessionEndingCancelEventArgs e)
		{
			TimedTrace.WriteTimed(AlvaVio.Framework.UI.Properties.Resources.ProjectEditorApp_Current_SessionEnding_Завершен_сеанс_Windows);
			ExitApplication();
		}

		static void Current_Activated(object sender, EventArgs e)
		{
			TimedTrace.WriteTimed(AlvaVio.Framework.UI.Properties.Resources.ProjectEditorApp_Current_Activated_Приложение_активировано);
		}

		static void Current_Deactivated(object sender, EventArgs e)
		{
			TimedTrace.WriteTimed(AlvaVio.Framework.UI.Properties.Resources.ProjectEditorApp_Current_Deactivated_Приложение_деактивировано);
		}
	}
}

/*
 * A custom entry point creates the WPF application and registers it as the static theme changer.
 * It then marks as the current theme the first merged resource dictionary whose source does not
 * contain "MainResources", and runs the app. On startup, the tray icon is taken from the resources
 * and given a MainManager as its data context; on exit the icon is disposed. NextTheme cycles
 * through the Themes list, which starts with only the current theme and grows through AddTheme,
 * swapping that dictionary in MergedDictionaries and returning its source.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Threading;
using SolreVel.Common;
using SolreVel.Services.Logging;
using Hardcodet.Wpf.TaskbarNotification;
using SolreVel.Bus;
using SolreVel.Notifications;
using SolreVel.Services.ChangingTheme;
using SolreVel.Vm;
using SolreVel.View;

namespace SolreVel
{
    public partial class App : IThemeChanger
    {
        private TaskbarIcon _notifyIcon;
        public static IThemeChanger ThemeChanger { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            _notifyIcon = (TaskbarIcon)FindResource("NotifyIcon");
            _notifyIcon.DataContext = new MainManager();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            _notifyIcon.Dispose(); //the icon would clean up automatically, but this is cleaner
            base.OnExit(e);
        }

        [STAThread]
        public static void Main()
        {

            App app = new App();
            ThemeChanger = app;
            // InitializeComponent has to come first, because it loads the merged dictionaries from
            // XAML; the theme query below reads them, and First throws if none matches.
            app.InitializeComponent();
            //decide what theme is current. This was written 
            //to theme changer easier. It is open for a future
            CurrentTheme = app.Resources.MergedDictionaries.First(x => !x.Source.OriginalString.Contains("MainResources"));
            Themes = new List<ResourceDictionary>() {CurrentTheme};
            app.Run();
        }

        private static List<ResourceDictionary> Themes;
        private static ResourceDictionary CurrentTheme;

        public Uri NextTheme()
        {
            var merged = Resources.MergedDictionaries;
            int index = merged.IndexOf(CurrentTheme);
            int currentIndex = Array.IndexOf(Themes.ToArray(), CurrentTheme);
            int len = Themes.Count;
            // With three themes and the current one at index 2, the next index wraps to 0. With
            // only the initial theme, the index is 0 both times, so the same dictionary is removed
            // and re-added.
            int nextIndex = currentIndex == len - 1
                ? //reached the end -> reset index
                0
                : currentIndex + 1; //not reached -> continue
            CurrentTheme = Themes[nextIndex];
            // The old theme is removed by its position in MergedDictionaries, which can differ
            // from its position in Themes. The new one is appended last, where its keys take
            // precedence over earlier dictionaries.
            merged.RemoveAt(index);
            merged.Add(CurrentTheme);
            InitializeComponent();
            return CurrentTheme.Source;
        }
        public void AddTheme(ResourceDictionary rdict)
        {
            Themes.Add(rdict);
        }
    }
}

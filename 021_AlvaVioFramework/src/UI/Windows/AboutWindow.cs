/*
 * Builds a fixed-size dialog showing version text, with one button that calls HelpHelper.ShowHelp
 * and one that closes the window. A static window is created lazily and released when it closes,
 * so the next access to Instance builds a new window with freshly computed text. Both instance
 * constructors run Init, which composes the text, lays out a DockPanel with the button row docked
 * at the bottom and the text box filling the rest, and sets size and title. GetTransform
 * separately yields a uniform scale taken from editor settings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AlvaVio.Library.Windows;

using AlvaVio.Framework.UI.Controls;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Framework.UI.Settings;
using System;
using System.Linq;

namespace AlvaVio.Framework.UI.Windows
{
    /// <summary>
    /// Окно "О программе"
    /// </summary>
    public class AboutWindow : CustomWindow
    {
        /// <summary>
        /// Обновляет версию при дальнейшем обращении
        /// </summary>
        private static AboutWindow _instance;

        /// <summary>
        /// Окно "О программе"
        /// </summary>
        public static AboutWindow Instance
        {
            get
            {
                // The window is created only on first access, and the Closed handler resets the
                // field, because a closed WPF window cannot be shown again.
                if (_instance == null)
                {
                    _instance = new AboutWindow();
                    _instance.Closed += _instance_Closed;
                }
                return _instance;
            }
        }

        private static void _instance_Closed(object sender, EventArgs e)
        {
            // Dropping the reference makes the next Instance call construct a new window.
            _instance = null;
        }

        static AboutWindow()
        {
            // Points this subclass at the style keyed by CustomWindow, so it uses the base
            // window's template instead of looking for a style of its own.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AboutWindow), new FrameworkPropertyMetadata(typeof(CustomWindow)));
        }
        public AboutWindow()
        {
            this.Init();
        }

        public string Version
        {
            get
            {
                // GetExecutingAssembly is the assembly containing this code, so the version
                // reported is that assembly's.
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                var attribute = (System.Reflection.AssemblyInformationalVersionAttribute)assembly
                    .GetCustomAttributes(typeof(System.Reflection.AssemblyInformationalVersionAttribute), true)
                    .FirstOrDefault();
                if (attribute != null)
                    return attribute.InformationalVersion;

                var suffix = "";
                if (CommonUISettings.Instance.IsBeta)
                    suffix = "b";
                return assembly.GetName().Version + suffix;
            }
        }

        public string ShortVersion
        {
            get
            {
                // Currently returns exactly the same string as Version.
                return Version;
            }
        }

        /// <summary>
        /// Время разработки
        /// </summary>
        public string LifeTime => "1999-" + DateTime.Now.Date.Year;

        /// <summary>
        /// Инит
        /// </summary>
        private void Init()
        {
            // Установка базовых значений
            this.Minimazable = false;
            this.Maximazable = false;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.ResizeMode = ResizeMode.NoResize;

            // Текст
            var text = Properties.Resources.AboutWindow_Init_Версия__;
            // Two line breaks separate the version from the lines that follow.
            text += Version + $"{Environment.NewLine}{Environment.NewLine}";
            text += $"© {LifeTime} AlvaVio Company";
            text += $"{Environment.NewLine}www.vendor.example, support@vendor.example (000) 000-0000";
            // DateTime.MaxValue means no end date, so this line is added only when a real limit is
            // set; the Date value is concatenated with default formatting, which still includes a
            // time of day.
            if (CommonUISettings.Instance.EndDate != DateTime.MaxValue)
                text += Properties.Resources.AboutWindow_Init_ + CommonUISettings.Instance.EndDate.Date;

            // A read-only TextBox lets the text be selected and copied but not edited.
            var tb = new TextBox
            {
                Text = text,
                IsReadOnly = true,
                Background = Brushes.Black,
                Foreground = Brushes.White,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                TextAlignment = TextAlignment.Center
            };

            // Кнопка закрытия
            var closeButton = new TextButton { Content = Properties.Resources.AboutWindow_Init_Закрыть };
            // Closing raises Closed, which clears the shared instance if this is it.
            closeButton.Click += (sender, e) => this.Close();

            var aboutDeveloper = new TextButton { Content = Properties.Resources.AboutWindow_Init_О_разработчике };
            // The right margin leaves a 5-unit gap before the close button.
            aboutDeveloper.Margin = new Thickness(0, 0, 5, 0);
            aboutDeveloper.Click += (sender, e) => HelpHelper.ShowHelp(chm: "app.chm::/Informaciya_o_razrabotchike.htm>sss");
            // Панель для кнопок
            var buttonStackPanel = new StackPanel()
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                Orientation = Orientation.Horizontal
            };

            buttonStackPanel.Children.Add(aboutDeveloper);
            buttonStackPanel.Children.Add(closeButton);
            DockPanel.SetDock(buttonStackPanel, Dock.Bottom);

            var mainDockPanel = new DockPanel()
            {
                Margin = new Thickness(5)
            };

            mainDockPanel.Children.Add(buttonStackPanel);
            // Added last, the text box fills the space left above the bottom-docked button row,
            // since DockPanel fills with its last child by default.
            mainDockPanel.Children.Add(tb);

            this.Content = mainDockPanel;

            // Fixed size in device-independent units; with NoResize the user cannot change it.
            this.Width = 350;
            this.Height = 150;

            this.Title = Properties.Resources.AboutWindow_Init_О_программе;
        }

        /// <summary>
        /// Возвращает трансформ для кнопок на главной панели
        /// </summary>
        /// <returns></returns>
        public static Transform GetTransform()
        {
            // Масштабируем текст и изображения
            var st = new ScaleTransform(ProjectEditorSettings.Instance.MainScale, ProjectEditorSettings.Instance.MainScale);
            // The same MainScale is used for both axes, so 1.5 enlarges uniformly by half; a new
            // transform is built on every call.
            return st;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="win"></param>
        public AboutWindow(Window win)
            : base(win)
        {
            // Windows built with this constructor are not hooked to Closed, so only the one
            // created through Instance is tracked and reset.
            this.Init();
        }
    }
}

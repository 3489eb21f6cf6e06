namespace SolreVel.View
{
    using Common;

    using SolreVel.SelfContainedCommands;

    /// <summary>
    /// Логика взаимодействия для ThemeSettingsView.xaml
    /// </summary>
    public partial class ThemeSettingsView
    {
        public ThemeSettingsView()
        {
            // The command is assigned after InitializeComponent, because ChangeThemeButton exists
            // only once the XAML is loaded.
            InitializeComponent();
            // ReSharper disable once AssignNullToNotNullAttribute
            ChangeThemeButton.Command = SingletonBase<ChangeThemeCommand>.Instance;
        }
    }
}

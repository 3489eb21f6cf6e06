// Stand-in for Stimulsoft's WPF theme helper (Stimulsoft.Report.Wpf), not served: the Office 2013 theme
// variant and style the designer and viewer use.
namespace Stimulsoft.Report.Wpf
{
    public enum StiOffice2013Theme
    {
        Custom,
        Blue
    }

    public enum StiOffice2013ThemeStyle
    {
        White,
        LightGray,
        DarkGray
    }

    public static class StiThemesHelper
    {
        public static StiOffice2013Theme Office2013Theme { get; private set; } = StiOffice2013Theme.Blue;

        public static StiOffice2013ThemeStyle Office2013ThemeStyle { get; private set; } = StiOffice2013ThemeStyle.White;

        public static void SetOffice2013ThemeInfo(StiOffice2013Theme theme, StiOffice2013ThemeStyle themeStyle)
        {
            Office2013Theme = theme;
            Office2013ThemeStyle = themeStyle;
        }
    }
}

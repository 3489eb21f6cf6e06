namespace SolreVel.Services.ChangingTheme
{
    using System;

    /// <summary>
    /// Переключает тему оформления на следующую из зарегистрированных
    /// </summary>
    public static class ThemeChangeService
    {
        public static Uri NextTheme()
        {
            return App.ThemeChanger.NextTheme();
        }
    }
}

namespace SolreVel.Services.ChangingTheme
{
    using System;
    using System.Windows;

    /// <summary>
    /// Переключатель тем оформления приложения
    /// </summary>
    public interface IThemeChanger
    {
        Uri NextTheme();

        void AddTheme(ResourceDictionary rdict);
    }
}

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AlvaVio.Framework.UI.BusyIndicating
{
    /// <summary>
    /// Индикатор занятости, который поток индикатора показывает поверх окна: бегущая полоса.
    /// Строится кодом, без ресурсов приложения (он живет в своем потоке).
    /// </summary>
    public class AlvavioBusyIndicator : Border
    {
        public AlvavioBusyIndicator()
        {
            Background = new SolidColorBrush(Color.FromArgb(0xCC, 0x22, 0x22, 0x20));
            Padding = new Thickness(8);
            HorizontalAlignment = HorizontalAlignment.Center;
            VerticalAlignment = VerticalAlignment.Center;
            Child = new ProgressBar
            {
                IsIndeterminate = true,
                Width = 140,
                Height = 17,
                BorderThickness = new Thickness(0),
                Foreground = new SolidColorBrush(Color.FromRgb(0x55, 0x77, 0xAA)),
                Background = Brushes.Transparent
            };
        }
    }
}

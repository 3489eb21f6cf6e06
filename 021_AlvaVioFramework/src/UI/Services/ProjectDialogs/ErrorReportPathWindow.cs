using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using AlvaVio.Library.Windows;

namespace AlvaVio.Framework.UI.Services
{
    /// <summary>
    /// Окно с путём сохранённого отчёта об ошибке
    /// </summary>
    public class ErrorReportPathWindow : CustomWindow<ErrorReportPathControl>
    {
        public ErrorReportPathWindow()
        {
            Title = "Отчёт об ошибке";
            Minimazable = false;
            Maximazable = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
    }

    /// <summary>
    /// Путь отчёта об ошибке и кнопка открытия его папки
    /// </summary>
    public class ErrorReportPathControl : StackPanel
    {
        public ErrorReportPathControl()
        {
            Margin = new Thickness(8);
            Children.Add(new TextBlock { Text = "Отчёт об ошибке сохранён:", Margin = new Thickness(4) });
            PathTextBlock = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(4), MaxWidth = 500 };
            Children.Add(PathTextBlock);
            var open = new Button { Content = "Открыть папку", Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Right };
            open.Click += (o, e) =>
            {
                if (!string.IsNullOrEmpty(Path))
                    Process.Start("explorer.exe", "/select,\"" + Path + "\"");
            };
            Children.Add(open);
        }

        /// <summary>
        /// Путь отчёта
        /// </summary>
        public string Path { get; set; }

        public TextBlock PathTextBlock { get; private set; }
    }
}

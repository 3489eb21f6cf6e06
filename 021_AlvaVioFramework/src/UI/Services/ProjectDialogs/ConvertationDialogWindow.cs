using System;
using System.Windows;
using System.Windows.Controls;
using AlvaVio.Framework.Core.Services.Project.ProjectDialog;
using AlvaVio.Library.Windows;

namespace AlvaVio.Framework.UI.Services
{
    /// <summary>
    /// Предложение конвертации проекта другой версии при открытии: конвертировать (с резервной копией
    /// и очисткой истории по флажкам), открыть без конвертации или отменить. Результат передаётся в
    /// setResult; закрытие окна без выбора - отмена.
    /// </summary>
    public class ConvertationDialogWindow : CustomWindow
    {
        private readonly Action<ConvertationDialogResult> _setResult;
        private readonly CheckBox _reserveCopy = new CheckBox { Content = "Сделать резервную копию проекта", IsChecked = true, Margin = new Thickness(4) };
        private readonly CheckBox _clearHistory = new CheckBox { Content = "Очистить историю изменений", Margin = new Thickness(4) };
        private bool _answered;

        public ConvertationDialogWindow(bool isProjectOlder, string projectOrRequiredVersion, string currentVersion,
            Action<ConvertationDialogResult> setResult, string projectName, bool isProjectReadOnly, string projectTypeDisplayName)
        {
            _setResult = setResult;
            Title = "Конвертация проекта";
            Minimazable = false;
            Maximazable = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            var text = isProjectOlder
                ? string.Format("{0} \"{1}\" создан в версии {2}, текущая версия {3}. Конвертировать проект в текущую версию?",
                    projectTypeDisplayName, projectName, projectOrRequiredVersion, currentVersion)
                : string.Format("{0} \"{1}\" требует версию {2}, текущая версия {3}. Проект можно открыть только без конвертации.",
                    projectTypeDisplayName, projectName, projectOrRequiredVersion, currentVersion);

            var panel = new StackPanel { Margin = new Thickness(8), MaxWidth = 500 };
            panel.Children.Add(new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(4) });
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            // конвертировать можно только более старый и доступный для записи проект
            if (isProjectOlder && !isProjectReadOnly)
            {
                panel.Children.Add(_reserveCopy);
                panel.Children.Add(_clearHistory);
                buttons.Children.Add(CreateButton("Конвертировать", ConvertationDialogOption.Convert));
            }
            buttons.Children.Add(CreateButton("Открыть без конвертации", ConvertationDialogOption.OpenProject));
            buttons.Children.Add(CreateButton("Отмена", ConvertationDialogOption.Cancel));
            panel.Children.Add(buttons);
            Content = panel;

            Closed += (o, e) => Answer(ConvertationDialogOption.Cancel);
        }

        private Button CreateButton(string text, ConvertationDialogOption option)
        {
            var button = new Button { Content = text, Margin = new Thickness(4), MinWidth = 75 };
            button.Click += (o, e) =>
            {
                Answer(option);
                Close();
            };
            return button;
        }

        private void Answer(ConvertationDialogOption option)
        {
            if (_answered) return;
            _answered = true;
            _setResult(ConvertationDialogResult.Create(option, _reserveCopy.IsChecked == true, _clearHistory.IsChecked == true));
        }
    }
}

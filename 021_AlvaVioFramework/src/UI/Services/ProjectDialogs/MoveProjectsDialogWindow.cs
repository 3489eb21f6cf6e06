using System;
using System.Windows;
using System.Windows.Controls;
using AlvaVio.Framework.Core.Services.Project.ProjectDialog;
using AlvaVio.Library.Windows;

namespace AlvaVio.Framework.UI.Services
{
    /// <summary>
    /// Папка проектов изменилась: перенести проекты из старой папки в новую, не переносить или
    /// отменить. Результат передаётся в setResult; закрытие окна без выбора - отмена.
    /// </summary>
    public class MoveProjectsDialogWindow : CustomWindow
    {
        private readonly Action<MoveProjectsDialogResult> _setResult;
        private bool _answered;

        public MoveProjectsDialogWindow(Action<MoveProjectsDialogResult> setResult, string oldFolder, string newFolder)
        {
            _setResult = setResult;
            Title = "Перенос проектов";
            Minimazable = false;
            Maximazable = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            var panel = new StackPanel { Margin = new Thickness(8), MaxWidth = 500 };
            panel.Children.Add(new TextBlock
            {
                Text = string.Format("Папка проектов изменена с \"{0}\" на \"{1}\". Перенести проекты в новую папку?", oldFolder, newFolder),
                TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(4)
            });
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(CreateButton("Перенести", MoveProjectsDialogOption.Move));
            buttons.Children.Add(CreateButton("Не переносить", MoveProjectsDialogOption.DontMove));
            buttons.Children.Add(CreateButton("Отмена", MoveProjectsDialogOption.Cancel));
            panel.Children.Add(buttons);
            Content = panel;

            Closed += (o, e) => Answer(MoveProjectsDialogOption.Cancel);
        }

        private Button CreateButton(string text, MoveProjectsDialogOption option)
        {
            var button = new Button { Content = text, Margin = new Thickness(4), MinWidth = 75 };
            button.Click += (o, e) =>
            {
                Answer(option);
                Close();
            };
            return button;
        }

        private void Answer(MoveProjectsDialogOption option)
        {
            if (_answered) return;
            _answered = true;
            _setResult(new MoveProjectsDialogResult(option));
        }
    }
}

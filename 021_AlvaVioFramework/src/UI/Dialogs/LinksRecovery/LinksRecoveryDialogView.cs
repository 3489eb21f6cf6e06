using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using AlvaVio.Framework.UI.Dialogs.LinksRecovery.Mvvm;
using AlvaVio.Framework.UI.Controls.AutoCompleteTextBox;
using AlvaVio.Framework.UI.Dialogs.LinksRecovery.Navigation;

namespace AlvaVio.Framework.UI.Dialogs
{
    /// <summary>
    /// Содержимое окна восстановления связей: поиск и замена в именах внешних элементов, таблица связей
    /// (флажок восстановления, внутренний элемент, связь, внешний элемент) и кнопки восстановления и
    /// отмены. Контекст данных - LinksRecoveryViewModel; клавиатурную навигацию ведёт NavigationManager.
    /// </summary>
    public class LinksRecoveryDialogView : UserControl
    {
        public readonly AutoCompleteTextBox FindWhatTextBox = new AutoCompleteTextBox();
        public readonly TextBox ReplaceWithBox = new TextBox();
        public readonly ListView listview = new ListView();
        public readonly Button FindNextButton = new Button { Content = "Найти далее", Margin = new Thickness(2), MinWidth = 90 };
        public readonly Button ReplaceButton = new Button { Content = "Заменить", Margin = new Thickness(2), MinWidth = 90 };
        public readonly Button ReplaceAllButton = new Button { Content = "Заменить все", Margin = new Thickness(2), MinWidth = 90 };
        private readonly NavigationManager _navigation;

        public LinksRecoveryDialogView()
        {
            var search = new Grid { Margin = new Thickness(4) };
            search.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            search.ColumnDefinitions.Add(new ColumnDefinition());
            search.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            search.RowDefinitions.Add(new RowDefinition());
            search.RowDefinitions.Add(new RowDefinition());
            AddToGrid(search, new TextBlock { Text = "Найти:", Margin = new Thickness(2) }, 0, 0);
            AddToGrid(search, FindWhatTextBox, 0, 1);
            AddToGrid(search, FindNextButton, 0, 2);
            AddToGrid(search, new TextBlock { Text = "Заменить на:", Margin = new Thickness(2) }, 1, 0);
            AddToGrid(search, ReplaceWithBox, 1, 1);
            var replaceButtons = new StackPanel { Orientation = Orientation.Horizontal };
            replaceButtons.Children.Add(ReplaceButton);
            replaceButtons.Children.Add(ReplaceAllButton);
            AddToGrid(search, replaceButtons, 1, 2);

            var view = new GridView();
            view.Columns.Add(new GridViewColumn { Header = "", CellTemplate = CellTemplate(typeof(CheckBox), CheckBox.IsCheckedProperty, "IsChecked", true) });
            view.Columns.Add(new GridViewColumn { Header = "Внутренний элемент", DisplayMemberBinding = new Binding("InnerFullDisplayName"), Width = 250 });
            view.Columns.Add(new GridViewColumn { Header = "Связь", DisplayMemberBinding = new Binding("LinkType"), Width = 150 });
            view.Columns.Add(new GridViewColumn { Header = "Внешний элемент", CellTemplate = CellTemplate(typeof(TextBox), TextBox.TextProperty, "OuterFullDisplayName", false), Width = 250 });
            listview.View = view;
            listview.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Rows"));
            FindWhatTextBox.SetBinding(AutoCompleteTextBox.ItemsSourceProperty, new Binding("OuterNames"));

            var recover = new Button { Content = "Восстановить", IsDefault = true, Margin = new Thickness(2), MinWidth = 90 };
            recover.Click += (o, e) => (DataContext as LinksRecoveryViewModel)?.Recover();
            var cancel = new Button { Content = "Отмена", IsCancel = true, Margin = new Thickness(2), MinWidth = 90 };
            cancel.Click += (o, e) => (DataContext as LinksRecoveryViewModel)?.Cancel();
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(4) };
            buttons.Children.Add(recover);
            buttons.Children.Add(cancel);

            var root = new DockPanel();
            DockPanel.SetDock(search, Dock.Top);
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(search);
            root.Children.Add(buttons);
            root.Children.Add(listview);
            Content = root;

            _navigation = new NavigationManager(this);
        }

        private static void AddToGrid(Grid grid, UIElement element, int row, int column)
        {
            Grid.SetRow(element, row);
            Grid.SetColumn(element, column);
            grid.Children.Add(element);
        }

        /// <summary>
        /// Ячейка строки: элемент type, свойство которого связано с property строки (доступность - IsEnabled)
        /// </summary>
        private static DataTemplate CellTemplate(System.Type type, DependencyProperty dp, string property, bool enabledByRow)
        {
            var factory = new FrameworkElementFactory(type);
            factory.SetBinding(dp, new Binding(property) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            if (enabledByRow)
                factory.SetBinding(IsEnabledProperty, new Binding("IsEnabled"));
            return new DataTemplate { VisualTree = factory };
        }
    }
}

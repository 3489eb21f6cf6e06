using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlvaVio.Library;
using AlvaVio.Library.Windows;

namespace AlvaVio.Framework.UI.Services
{
    /// <summary>
    /// Подтверждение удаления нескольких элементов: элементы (с дочерними) отмечаются флажками,
    /// отмеченные по "Удалить" попадают в SearchResults
    /// </summary>
    public class ItemDeleteDialog : CustomWindow
    {
        private readonly List<KeyValuePair<CheckBox, ITreeViewElement>> _checks = new List<KeyValuePair<CheckBox, ITreeViewElement>>();

        public ItemDeleteDialog(IEnumerable<ITreeViewElement> treeViewElements)
        {
            Title = "Удаление элементов";
            Minimazable = false;
            Maximazable = false;
            Width = 400;
            Height = 400;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            var list = new StackPanel();
            foreach (var element in treeViewElements)
                AddElement(list, element, 0);

            var delete = new Button { Content = "Удалить", IsDefault = true, Margin = new Thickness(4), MinWidth = 75 };
            delete.Click += (o, e) => { DialogResult = true; };
            var cancel = new Button { Content = "Отмена", IsCancel = true, Margin = new Thickness(4), MinWidth = 75 };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(delete);
            buttons.Children.Add(cancel);

            var root = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);
            root.Children.Add(new ScrollViewer { Content = list, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
            Content = root;
        }

        private void AddElement(Panel list, ITreeViewElement element, int level)
        {
            var check = new CheckBox { Content = element.Name, IsChecked = true, Margin = new Thickness(4 + level * 16, 2, 4, 2) };
            _checks.Add(new KeyValuePair<CheckBox, ITreeViewElement>(check, element));
            list.Children.Add(check);
            if (element.Childs != null)
                foreach (var child in element.Childs)
                    AddElement(list, child, level + 1);
        }

        /// <summary>
        /// Отмеченные для удаления элементы
        /// </summary>
        public IEnumerable<ITreeViewElement> SearchResults
        {
            get { return _checks.Where(c => c.Key.IsChecked == true).Select(c => c.Value).ToList(); }
        }
    }
}

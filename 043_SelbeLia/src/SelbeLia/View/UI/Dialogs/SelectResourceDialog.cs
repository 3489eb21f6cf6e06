using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.View.Services;

namespace SelbeLia.View.UI.Dialogs
{
    /// <summary>
    /// Содержимое окна выбора ресурса: ресурсы окна, к которому относится элемент из DataContext. Выбранный
    /// ресурс становится результатом (Result) и закрывает окно с DialogResult true; отмена - с false.
    /// </summary>
    public class SelectResourceDialog : UserControl
    {
        public static readonly RoutedCommand SelectCommand = new RoutedCommand("Select", typeof(SelectResourceDialog));
        public static readonly RoutedCommand CancelCommand = new RoutedCommand("Cancel", typeof(SelectResourceDialog));

        static SelectResourceDialog()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SelectResourceDialog), new FrameworkPropertyMetadata(typeof(SelectResourceDialog)));
        }

        public SelectResourceDialog()
        {
            CommandBindings.Add(new CommandBinding(SelectCommand, (s, e) => { Result = e.Parameter; Close(true); }, (s, e) => e.CanExecute = e.Parameter != null));
            CommandBindings.Add(new CommandBinding(CancelCommand, (s, e) => Close(false)));
        }

        /// <summary>
        /// Выбранный ресурс
        /// </summary>
        public object Result { get; set; }

        /// <summary>
        /// Ресурсы окна элемента
        /// </summary>
        public IEnumerable<ItemInstance> WindowResources
        {
            get
            {
                var resources = (DataContext as ItemInstance)?.FindService<ViewService>(true)?.ResourcesNode;
                return resources == null ? Enumerable.Empty<ItemInstance>() : resources.OrderedChilds;
            }
        }

        private void Close(bool result)
        {
            var window = Window.GetWindow(this);
            if (window != null)
                window.DialogResult = result;
        }
    }
}

using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.UI.Services.Visual;

namespace AlvaVio.Framework.UI.Services
{
    /// <summary>
    /// Выделение элементов редактора мышью и клавиатурой: элементы под мышью (подсветка), выбор
    /// щелчком с учётом Shift/Ctrl, выделение всех элементов редактора. Выделение передаётся в
    /// SelectionService проекта по правилам конфигурации (запрет выделения, корня, множественного выделения).
    /// </summary>
    [DisplayName("Сервис выделения элементов")]
    [Description("Выделяет элементы редактора мышью и клавиатурой и подсвечивает элементы под мышью")]
    [ServiceDefinition(typeof(ItemSelectionServiceConfig))]
    public class ItemSelectionService : VisualService
    {
        public ItemSelectionServiceConfig Config
        {
            get { return (ItemSelectionServiceConfig)ServiceConfig; }
        }

        /// <summary>
        /// Прокручивающий элемент редактора (задаётся редактором)
        /// </summary>
        public ScrollViewer Scroll { get; set; }

        /// <summary>
        /// Последнее положение мыши (или каретки текстового редактора: столбец, строка)
        /// </summary>
        public Point MousePosition { get; set; }

        /// <summary>
        /// Визуальные экземпляры под мышью, от ближайшего к мыши, с их элементами отображения
        /// </summary>
        public Dictionary<VisualInstance, FrameworkElement> ItemsUnderMouse { get; } = new Dictionary<VisualInstance, FrameworkElement>();

        private SelectionService SelectionService
        {
            get { return VisualInstance?.ProjectInstance?.GetService<SelectionService>(); }
        }

        /// <summary>
        /// Shift добавляет к выделению, Ctrl переключает, иначе выделение заменяется
        /// </summary>
        public static SelectionTypes GetSelectionType()
        {
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
                return SelectionTypes.Add;
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
                return SelectionTypes.Toggle;
            return SelectionTypes.Replace;
        }

        /// <summary>
        /// Выделен только сам элемент редактора (ничего внутри него)
        /// </summary>
        public bool IsOnlyEditorSelected()
        {
            var selection = SelectionService?.CurrentSelection;
            return selection != null && selection.Count == 1 && selection.First == VisualInstance.ItemInstance;
        }

        /// <summary>
        /// Выделить все можно при разрешённом множественном выделении, если у редактора есть элементы
        /// </summary>
        public bool CanSelectAll()
        {
            return Config.MultiSelect && !Config.DenySelect && (VisualInstance.ItemInstance?.OrderedChilds.Any() ?? false);
        }

        /// <summary>
        /// Выделяет все дочерние элементы редактора
        /// </summary>
        public void SelectAll()
        {
            var root = VisualInstance.ItemInstance;
            if (root == null)
                return;
            OnSelect(new SelectEvents(root.OrderedChilds.ToArray(), SelectionTypes.Replace, null));
        }

        /// <summary>
        /// Можно ли выделить элементы события: выделение не запрещено и после правил конфигурации
        /// что-то остаётся
        /// </summary>
        public bool CanSelect(SelectEvents e)
        {
            return SelectionService != null && !Config.DenySelect && GetSelectable(e).Count > 0;
        }

        /// <summary>
        /// Передаёт выделение в SelectionService: при запрете выделения ничего не делает, корень
        /// редактора при DenySelectRoot не выделяется, без MultiSelect добавление заменяет выделение,
        /// SelectOnlyRoot при RubberSelectOnlyRootContext оставляет только прямых потомков редактора
        /// </summary>
        public void OnSelect(SelectEvents e)
        {
            var service = SelectionService;
            if (service == null || Config.DenySelect)
                return;
            // представление (дерево) может обработать выделение само, например диапазон по Shift
            VisualInstance.GetService<PresenterService>()?.SelectPreview(this, e);
            if (e.Handled)
                return;
            var list = GetSelectable(e);
            var type = e.SelectType;
            if (!Config.MultiSelect && type != SelectionTypes.Replace)
                type = SelectionTypes.Replace;
            if (e.Visuals != null)
            {
                service.SetCurrentVisuals(e.Visuals.Where(v => list.Contains(v.ItemInstance)).ToList(), type);
            }
            else
            {
                service.SetSelectedComponents(list, type);
            }
            e.Handled = true;
        }

        private List<ItemInstance> GetSelectable(SelectEvents e)
        {
            var root = VisualInstance.ItemInstance;
            var items = (e.Selection ?? Enumerable.Empty<ItemInstance>()).Where(c => c != null);
            if (Config.DenySelectRoot)
                items = items.Where(c => c != root);
            if (e.SelectOnlyRoot && Config.RubberSelectOnlyRootContext)
                items = items.Where(c => c.Parent == root);
            return items.ToList();
        }

        public void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            MousePosition = e.GetPosition(sender as IInputElement);
            ItemsUnderMouse.Clear();
            for (var element = e.OriginalSource as DependencyObject; element != null; element = VisualTreeHelper.GetParent(element))
            {
                var fe = element as FrameworkElement;
                if (fe?.DataContext is VisualInstance visual && visual != VisualInstance && !ItemsUnderMouse.ContainsKey(visual))
                {
                    ItemsUnderMouse.Add(visual, fe);
                    if (!Config.MultiHover)
                        break;
                }
                if (!(element is System.Windows.Media.Visual))
                    break;
            }
            SelectionService?.SetHover(ItemsUnderMouse.Keys.Select(c => c.ItemInstance).ToList());
        }

        public void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            MousePosition = e.GetPosition(sender as IInputElement);
        }

        /// <summary>
        /// Щелчок выделяет элемент под мышью; щелчок по пустому месту выделяет редактор
        /// </summary>
        public void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var visual = ItemsUnderMouse.Keys.FirstOrDefault() ?? VisualInstance;
            OnSelect(new SelectEvents(new[] { visual.ItemInstance }, GetSelectionType(), MouseButton.Left, new[] { visual }));
        }

        /// <summary>
        /// Правая кнопка выделяет элемент под мышью, если он ещё не выделен (контекстное меню - для выделения)
        /// </summary>
        public void OnMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            var visual = ItemsUnderMouse.Keys.FirstOrDefault() ?? VisualInstance;
            if (SelectionService?.CurrentSelection.Contains(visual.ItemInstance) ?? true)
                return;
            OnSelect(new SelectEvents(new[] { visual.ItemInstance }, SelectionTypes.Replace, MouseButton.Right, new[] { visual }));
        }

        /// <summary>
        /// Escape снимает выделение
        /// </summary>
        public void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape && SelectionService != null && !Config.DenySelect)
            {
                SelectionService.ClearSelection();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Клавиши выделения действуют при нажатии (OnKeyDown); отпускание ничего не меняет
        /// </summary>
        public void OnKeyUp(object sender, KeyEventArgs e)
        {
        }
    }
}

/*
 * Handles commands that align or distribute a group of editor items. The items come from the
 * command parameter or, when that is null, from the project's current selection. CanExecuteCommand
 * accepts only two or more items that share one parent, then lets the base service decide.
 * ExecuteCommand maps each known command name to a virtual method and passes any other name to the
 * base service.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Visual;

namespace AlvaVio.Framework.Designer.UI.Services
{
    [DisplayName("Сервис ручного выравнивания элементов")]
    [Description("Содержит команды для ручного выравнивания дочерних элементов редактора")]
    [ServiceRegisterType(typeof(AlignService))]
    [ServiceRegisterType(typeof(AlignCanvasService))]
    public class AlignService:VisualService
    {
        /// <summary>
        /// Walks from the visual element's DataContext to its VisualInstance and then to the item;
        /// a failed cast or a null step gives null.
        /// </summary>
        protected ItemInstance Inst =>((this.VisualInstance
            .VisualCreator.VisualElement as System.Windows.FrameworkElement)?.DataContext as VisualInstance)?.ItemInstance;

        IEnumerable<ItemInstance> GetItems(object parameter)
        {
            // The selection is used only when no parameter is given; with no Inst or no
            // SelectionService the parameter stays null.
            if (parameter == null)
                parameter = this.Inst?.ProjectInstance.GetService<SelectionService>()?.CurrentSelection;
            // Anything that is not a sequence of items, such as a single item, becomes null here.
            return parameter as IEnumerable<ItemInstance>;
        }

        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            var items = GetItems(commandParameter);
            if(items==null) return false;
            //если больше чем 1 элемент
            if (items.Count() < 2)
                return false;
            //у всех должен быть один и тот же родитель
            var parent = items.First().Parent;
            // Each Parent is compared with the first item's Parent; two items under one panel and
            // a third under another gives false.
            foreach (var item in items)
                if (item.Parent != parent) return false;

            return base.CanExecuteCommand(command, commandParameter);
        }

        public override object ExecuteCommand(string command, object commandParameter)
        {
            // The common-parent rule is checked only in CanExecuteCommand, not here.
            var items = GetItems(commandParameter);
            if (items == null)
                return null;
            //если больше чем 1 элемент
            if (items.Count() < 2)
                return null;

            switch (command)
            {
                case "AlignBottom":
                    AlignBottom(items);
                    break;
                case "AlignTop":
                    AlignTop(items);
                    break;
                case "AlignLeft":
                    AlignLeft(items);
                    break;
                case "AlignRight":
                    AlignRight(items);
                    break;
                case "AlignHeight":
                    AlignHeight(items);
                    break;
                case "AlignWidth":
                    AlignWidth(items);
                    break;
                case "AlignXCenter":
                    AlignXCenter(items);
                    break;
                case "AlignYCenter":
                    AlignYCenter(items);
                    break;
                case "DistributeHorizontal":
                    DistributeHorizontal(items);
                    break;
                case "DistributeVertical":
                    DistributeVertical(items);
                    break;
                // An unknown name returns whatever the base service returns, while every known
                // name returns null.
                default: return base.ExecuteCommand(command, commandParameter);
            }

            return null;
        }

        #region Align Members

        /// <summary>
        /// Each command name calls one of these virtual methods, so a derived class changes a
        /// command by overriding its method.
        /// </summary>
        protected virtual void AlignTop(IEnumerable<ItemInstance> items)
        {
        }

        protected virtual void AlignBottom(IEnumerable<ItemInstance> items)
        {
        }

        protected virtual void AlignLeft(IEnumerable<ItemInstance> items)
        {
        }

        protected virtual void AlignRight(IEnumerable<ItemInstance> items)
        {
        }

        protected virtual void AlignHeight(IEnumerable<ItemInstance> items)
        {
        }

        protected virtual void AlignWidth(IEnumerable<ItemInstance> items)
        {
        }

        protected virtual void AlignXCenter(IEnumerable<ItemInstance> items)
        {
        }

        protected virtual void AlignYCenter(IEnumerable<ItemInstance> items)
        {
        }

        protected virtual void DistributeHorizontal(IEnumerable<ItemInstance> items)
        {
        }

        protected virtual void DistributeVertical(IEnumerable<ItemInstance> items)
        {
        }

        #endregion
    }
}

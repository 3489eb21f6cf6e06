/*
 * Groups several triggers. CanInsert combines their checks with All or Any after the base checks.
 * InsertItem takes the first item any of them creates, and the command name comes from the first
 * one that can insert.
 */
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers
{
    /// <summary>
    /// Множественный триггер
    /// </summary>
    public class MultiTrigger : TriggerBase
    {
        /// <summary>
        /// Триггеры
        /// </summary>
        public TriggerBase[] Triggers { get; set; }

        /// <summary>
        /// Правило вычисления условия
        /// </summary>
        /// <remarks>
        /// True - условие выполняется, если выполняются все вложенные условия, 
        /// False - условие выполняется, если выполняется одно из вложенных условий
        /// </remarks>
        public bool All;

        /// <summary>
        /// Проверяет, возможно ли вставить вставляемой объект
        /// </summary>
        public override bool CanInsert(ItemInstance contextItem, ItemInstance parentItem, ItemInstance source, ChildItemDef childItemDef)
        {
            if (!base.CanInsert(contextItem, parentItem, source, childItemDef))
                return false;

            // With no child triggers, the base checks alone decide.
            if (Triggers == null || Triggers.Length == 0)
                return true;

            if (All)
                return Triggers.All(trigger => trigger.CanInsert(contextItem, parentItem, source, childItemDef));

            return Triggers.Any(trigger => trigger.CanInsert(contextItem, parentItem, source, childItemDef));
        }

        /// <summary>
        /// Создает объект
        /// </summary>
        public override ItemInstance InsertItem(ItemInstance contextItem, ItemInstance parentItem, ItemInstance source, ChildItemDef childItemDef)
        {
            // This trigger's own CanInsert is not called here. Each child is tried in order and
            // the first non-null result is returned; for example, if the first child returns null
            // and the second returns an item, that item is used.
            if (Triggers == null || Triggers.Length == 0)
                return null;

            foreach (TriggerBase trigger in Triggers)
            {
                var item = trigger.InsertItem(contextItem, parentItem, source, childItemDef);
                if (item != null)
                    return item;
            }

            return null;
        }

        public override string GetCommandDisplayName(ItemInstance contextItem, ItemInstance parentItem, ItemInstance source, ChildItemDef childItemDef)
        {
            if (Triggers == null || Triggers.Length == 0)
                return "";

            // Children are asked in order, and the first whose CanInsert is true supplies the
            // text. If none can insert, the result is an empty string.
            foreach (var trigger in Triggers)
            {
                if (trigger.CanInsert(contextItem, parentItem, source, childItemDef))
                    return trigger.GetCommandDisplayName(contextItem, parentItem, source, childItemDef);
            }

            return "";
        }
    }
}

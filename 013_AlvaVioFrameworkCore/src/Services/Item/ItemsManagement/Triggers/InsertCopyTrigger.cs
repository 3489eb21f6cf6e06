/*
 * Inserts a copy of a source item under the parent item through the parent's management service,
 * once CanInsert accepts the source. The copy gets an init action that sets its definition id,
 * display name and ref name from the child definition, then runs the definition's own init action.
 */
using System;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers
{
    /// <summary>
    /// Триггер, создающий копию объекта
    /// </summary>
    public class InsertCopyTrigger : TriggerBase
    {
        /// <summary>
        /// Тип вставляемого объекта
        /// </summary>
        public ItemType OriginType;

        /// <summary>
        /// Создание объекта
        /// </summary>
        public override ItemInstance InsertItem(ItemInstance contextItem, ItemInstance parentItem, ItemInstance source, ChildItemDef childItemDef)
        {
            if (!CanInsert(contextItem, parentItem, source, childItemDef))
                return null;

            // The child definition's type is used first; the source's own type is used only when
            // the definition gives none.
            var type = childItemDef.ItemType ?? source.ItemType;
            var baseInitAction = childItemDef.InitAction;

            Action<ItemInstance, ItemInstance> initAction = (host, item) =>
            {
                if (childItemDef.DefId != default(int))
                    item.ManagementService.DefId = childItemDef.DefId;
                var itemName = source.DisplayName ?? childItemDef.DisplayName;
                // The name is the source's display name, or the definition's if the source has
                // none. If naming through the parent with the definition's format returns false, a
                // non-empty name is written directly.
                if (!parentItem.ManagementService.SetNewItemName(item, itemName,
                    childItemDef.DisplayNameFormat, null, false) && !String.IsNullOrEmpty(itemName))
                    item.SetProperty(CommonProperties.DisplayName, itemName);

                if (!String.IsNullOrEmpty(childItemDef.RefName))
                    item.SetProperty(CommonProperties.RefName, childItemDef.RefName);
                // This runs last, so the definition's own init action can overwrite any value set
                // above.
                if (baseInitAction != null)
                    baseInitAction(host, item);
            };
            return parentItem.ManagementService.InsertCopy(source, type, initAction);
        }


        public override bool CanInsert(ItemInstance contextItem, ItemInstance parentItem, ItemInstance source, ChildItemDef childItemDef)
        {
            // Only the null check and the OriginType check apply here; the base Conditions and
            // Extension are not consulted.
            if (source == null)
                return false;
            if (!source.ItemType.Is(OriginType))
                return false;

            return true;
        }
    }
}

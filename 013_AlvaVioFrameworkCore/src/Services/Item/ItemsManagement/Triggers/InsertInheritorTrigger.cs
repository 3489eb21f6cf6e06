/*
 * Creates an item that inherits from an ancestor taken from the source, either the source itself
 * or the item AncestorPath finds from it. When IntermediatePath is set, an inherited copy of the
 * ancestor is first made under the nearest child with that ref name, searched from the context
 * item upward, and the final item inherits from that copy instead. After insertion, the trigger's
 * property definitions and links are applied to the new item. CanInsert repeats the ancestor and
 * intermediate lookups and checks, through the inheritance service or the link type, that the new
 * item could be connected.
 */
using System;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.Inheritance;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers
{
    public class InsertInheritorTrigger : TriggerBase
    {
        /// <summary>
        /// Тип предка
        /// </summary>
        public ItemType AncestorType { get; set; }

        /// <summary>
        /// Тип промежуточного уровня
        /// </summary>
        public ItemType IntermediateType { get; set; }

        public string IntermediatePath { get; set; }

        public LinkType LinkToAncestor;

        /// <summary>
        /// Вставлять не "наверх" иерархии, а, например, в папку
        /// </summary>
        public string InsertPath { get; set; }

        public ItemXPath AncestorPath { get; set; }

        public PropertyType PropertyType { get; set; }
        public string PropertyValue { get; set; }

        public LinkDirection LinkDirection;
        public LinkType LinkToIntermediate;

        public override ItemInstance InsertItem(ItemInstance contextItem, ItemInstance parentItem, ItemInstance source, ChildItemDef childItemDef)
        {
            // The parent is resolved from the child definition before the check, so CanInsert and
            // the insertion below both use the resolved parent and not the one passed in.
            parentItem = parentItem.ManagementService.GetOrCreateParent(childItemDef, false);

            if (!CanInsert(contextItem, parentItem, source, childItemDef))
                return null;

            ItemInstance ancestor;
            if (AncestorPath != null)
            {
                ancestor = AncestorPath.FindOne(source);
                if (ancestor == null)
                    return null;
            }
            else
                ancestor = source;

            ItemInstance intermediate;
            if (!String.IsNullOrEmpty(IntermediatePath))
            {
                var pathItem = contextItem;
                var item = pathItem.FindChildByRefName(IntermediatePath);
                // Climbs from the context item through its parents and looks for a child with the
                // IntermediatePath ref name at each level. For example, with context C under P
                // under R where only R has such a child, R's child is used. Reaching the top with
                // no match inserts nothing.
                while (item == null)
                {
                    pathItem = pathItem.Parent;
                    if (pathItem == null)
                        return null;

                    item = pathItem.FindChildByRefName(IntermediatePath);
                }

                // The intermediate's name format comes from IntermediateType's
                // ItemsManagementService config when IntermediateType is set, and from the child
                // definition otherwise.
                var iName = IntermediateType != null ?
                    IntermediateType.GetServiceConfig<ItemsManagementConfig>(typeof(ItemsManagementService)).
                    DisplayNameFormat :
                    childItemDef.DisplayNameFormat;

                intermediate = item.ManagementService.InsertInheritedCopy(ancestor,
                    IntermediateType ?? ancestor.ItemType, LinkToAncestor, iName, null, null, LinkDirection, source.DisplayName);
            }
            else
                intermediate = ancestor;
            var baseInitAction = childItemDef.InitAction;
            ItemInstance parent = parentItem;
            // If no child with the InsertPath ref name exists, the item goes into the resolved
            // parent itself.
            if (!String.IsNullOrEmpty(InsertPath))
            {
                var exitsParent = parent.FindChildByRefName(InsertPath);
                if(exitsParent != null)
                    parent = exitsParent;
            }
            // The final item is linked with LinkToIntermediate when an intermediate was created,
            // and with LinkToAncestor otherwise. It takes the definition's type, or the
            // intermediate's type when the definition gives none.
            var inserted = parent.ManagementService.InsertInheritedCopy(intermediate,
                childItemDef.ItemType ?? intermediate.ItemType,
                !String.IsNullOrEmpty(IntermediatePath) ? LinkToIntermediate : LinkToAncestor, childItemDef.DisplayNameFormat,
                childItemDef.DefId, baseInitAction, LinkDirection, source.DisplayName);

            // Установка атрибутов
            if (Properties != null)
                ChildItemDef.SetProperties(Properties, inserted, ancestor, false);

            if (Links != null)
            {
                foreach (var linkDef in Links)
                {
                    // Each link definition starts from the intermediate, or from the item its path
                    // finds from it. Every item reached by following that link type and direction
                    // gets a link of the same type from the inserted item.
                    var item = linkDef.Path != null ? linkDef.Path.FindOne(intermediate, intermediate) : intermediate;
                    if (item != null)
                    {
                        foreach (var subitem in item.FollowLink(linkDef.Type, linkDef.Direction))
                            inserted.ProjectInstance.AddLink(linkDef.Type, inserted, subitem);
                    }
                }
            }
            return inserted;
        }

        /// <summary>
        /// Проверяет, можно ли вставить объект
        /// </summary>
        public override bool CanInsert(ItemInstance contextItem, ItemInstance parentItem, ItemInstance source, ChildItemDef childItemDef)
        {
            if (source == null)
                return false;
            if (!source.ItemType.Is(AncestorType))
                return false;

            ItemInstance ancestor;
            if (AncestorPath != null)
            {
                ancestor = AncestorPath.FindOne(source);
                if (ancestor == null)
                    return false;
            }
            else
                ancestor = source;

            // Connection checks are made only when LinkToAncestor is not CommonLinks.Null.
            if (LinkToAncestor != CommonLinks.Null)
            {
                if (!String.IsNullOrEmpty(IntermediatePath))
                {
                    var pathItem = contextItem;
                    var item = pathItem.FindChildByRefName(IntermediatePath);
                    while (item == null)
                    {
                        pathItem = pathItem.Parent;
                        if (pathItem == null)
                            return false;

                        item = pathItem.FindChildByRefName(IntermediatePath);
                    }

                    // With an intermediate, the ancestor is checked against the found intermediate
                    // parent and IntermediateType. Otherwise it is checked against the resolved
                    // parent and the definition's type.
                    if (!CanConnectInsertedItem(ancestor, item, IntermediateType ?? ancestor.ItemType, 
                        PropertyType, PropertyValue))
                        return false;
                }
                else
                if (!CanConnectInsertedItem(ancestor, parentItem, childItemDef.ItemType ?? ancestor.ItemType,
                    PropertyType, PropertyValue))
                    return false;
            }
            // The base extension and condition checks run last, after every structural check has
            // passed.
            return base.CanInsert(contextItem, parentItem, source, childItemDef);
        }

        private bool CanConnectInsertedItem(ItemInstance sourceItem, ItemInstance targetParent, ItemType targetType, 
            PropertyType property, string propertyValue)
        {
            // When the target type has an InheritorItemService whose configured ancestor link
            // matches this trigger's, that service decides. Otherwise the link type's own check
            // decides.
            var service = targetType.GetServiceDef(typeof(InheritorItemService));
            if (service != null && (LinkToAncestor == null || ((InheritorItemServiceConfig) service.ServiceConfig).LinkToAncestor == LinkToAncestor))
            {
                if (!InheritorItemService.CanConnectInsertedItem(sourceItem, targetParent, targetType))
                    return false;
            }
            else if (!LinkToAncestor.CanConnectInsertedItem(sourceItem, targetParent, targetType))
                return false;

            // If a property filter is set, the source's property value, as a string, must equal
            // PropertyValue exactly, with case mattering.
            if (property != null)
            {
                if (sourceItem.GetPropertyValue(property).ToString() == propertyValue)
                    return true;
                return false;
            }
            return true;
        }

        public override string GetCommandDisplayName(ItemInstance contextItem, ItemInstance parentItem, ItemInstance source, ChildItemDef childItemDef)
        {
            return AlvaVio.Framework.Core.Properties.Resources.InsertInheritorTrigger_GetCommandDisplayName_Вставить_унаследованный_элемент;
        }
    }
}

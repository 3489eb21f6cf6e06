/*
 * Base for insertion triggers, holding property definitions, link definitions, a MultiCondition
 * and an optional extension class named by type. CanInsert gates insertion on the extension and
 * the conditions. InsertItem creates the item, returning null when nothing is inserted, and
 * GetCommandDisplayName supplies the command text.
 */
using System.Collections.Generic;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using System;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers
{
    /// <summary>
    /// Базовый класс для триггера
    /// </summary>
    public abstract class TriggerBase
    {
        /// <summary>
        /// Список атрибутов
        /// </summary>
        public List<PropertyDef> Properties;
        /// <summary>
        /// Список связей
        /// </summary>
        public List<LinkDef> Links;
        /// <summary>
        /// Условие вставки
        /// </summary>
        public MultiCondition Conditions;

        private IConditionExtension _extensionClass;

        /// <summary>
        /// Дополнительный класс-условия
        /// </summary>
        public string Extension { get; set; }

        /// <summary>
        /// Дополнительный класс-условия
        /// </summary>
        public IConditionExtension ExtensionClass
        {
            get
            {
                // The type named by Extension is resolved with Type.GetType and created through
                // ObjectFactory. Any exception is swallowed, and a type that does not implement
                // IConditionExtension yields null. While the cached value is null, the lookup is
                // retried on each read.
                if (_extensionClass == null && !String.IsNullOrEmpty(Extension))
                {
                    try
                    {
                        var type = Type.GetType(Extension);
                        if (type != null)
                            _extensionClass = ObjectFactory.CreateInstance(type) as IConditionExtension;
                    }
                    catch
                    {}
                }
                return _extensionClass;
            }
        }

        /// <summary>
        /// Проверяет, возможно ли вставить объект
        /// </summary>
        public virtual bool CanInsert(ItemInstance contextItem, ItemInstance parentItem, ItemInstance source, ChildItemDef childItemDef)
        {
            if (ExtensionClass != null)
            {
                if (!ExtensionClass.Check(contextItem, parentItem, source, childItemDef))
                    return false;
            }

            // Only a result of exactly true passes, so a null result from the conditions counts as
            // false. Having no conditions at all passes.
            var res = Conditions == null || Conditions.CheckItem(contextItem, source) == true;
            return res;
        }

        /// <summary>
        /// Создает объект
        /// </summary>
        public virtual ItemInstance InsertItem(ItemInstance contextItem, ItemInstance parentItem, ItemInstance source, ChildItemDef childItemDef)
        {
            // Null means nothing was inserted; derived triggers override this.
            return null;
        }

        /// <summary>
        /// Возвращает текст, отображаемый в команде, вызывающей данный триггер 
        /// </summary>
        public virtual string GetCommandDisplayName(ItemInstance contextItem, ItemInstance parentItem, ItemInstance source, ChildItemDef childItemDef)
        {
            return "";
        }
    }
}

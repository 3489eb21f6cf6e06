/*
 * Wraps a default item so that property writes and resets can be redirected to a local copy kept
 * under a path from a host item. With the one-argument constructor no redirection happens, and
 * every call goes to the default item. With a host and a path, Instance returns the copy found by
 * the default item's RefName, or the default item when there is none. SetProperty creates the path
 * node and the copy on demand before writing, and ResetProperty deletes the copy instead of
 * resetting a single property.
 */
using System;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.LongOperations;

namespace AlvaVio.Framework.Core.Services.Item.PropertiesSet
{
    /// <summary>
    /// Объект свойств для работы через точку readonly с условным кэшированием: если _CanBeOverriden == false, перенаправляет на _DefaultItem без проверки, если условие подойдет
    /// </summary>
    public class ConditionalParameterItem
    {
        /// <summary>
        /// Null when _CanBeOverriden is false; every member checks that flag before using _HostItem
        /// or _LocalPath.
        /// </summary>
        private readonly ItemInstance _HostItem;
        private readonly ItemXPath _LocalPath;
        private readonly ItemInstance _DefaultItem;
        private readonly bool _CanBeOverriden;

        /// <summary>
        /// Read-only lookup that never creates anything: a missing path node or a missing copy both
        /// fall back to the default item.
        /// </summary>
        public ItemInstance Instance
        {
            get
            {
                if (_CanBeOverriden == false) {
                    return _DefaultItem;
                }

                var localParametersNode = _LocalPath?.FindOne(_HostItem);
                if (localParametersNode == null) {
                    return _DefaultItem;
                }

                var paramItem = localParametersNode.FindChildByRefName(_DefaultItem.RefName);
                if (paramItem == null) {
                    return _DefaultItem;
                }

                return paramItem;
            }
        }

        public ConditionalParameterItem(ItemInstance defaultItem)
        {
            if (defaultItem == null) {
                throw new ArgumentNullException();
            }

            _CanBeOverriden = false;
            _DefaultItem = defaultItem;
        }

        public ConditionalParameterItem(ItemInstance hostItem, ItemInstance defaultItem, ItemXPath localPath)
        {
            if (hostItem == null) {
                throw new ArgumentNullException();
            }
            if (defaultItem == null) {
                throw new ArgumentNullException();
            }
            if (localPath == null) {
                throw new ArgumentNullException();
            }

            _CanBeOverriden = true;
            _HostItem = hostItem;
            _DefaultItem = defaultItem;
            _LocalPath = localPath;
        }


        /// <summary>
        /// Unlike Instance, this creates the missing node from _LocalPath.Path and a copy with the
        /// default item's type, display name and RefName. No property values of the default item
        /// are copied here, so the copy holds only what callers then set.
        /// </summary>
        private ItemInstance GetOrCreateLocalItem()
        {
            if (_CanBeOverriden == false) {
                return _DefaultItem;
            }

            var localParametersNode = _LocalPath?.FindOne(_HostItem);
            var paramItem = localParametersNode?.FindChildByRefName(_DefaultItem.RefName);
            if (paramItem != null) {
                return paramItem;
            }

            localParametersNode = localParametersNode ?? _HostItem.ManagementService.InsertChildDef(_LocalPath.Path);
            paramItem = localParametersNode.ManagementService.InsertChild(_DefaultItem.ItemType, null, _DefaultItem.DisplayName, _DefaultItem.RefName, null);

            return paramItem;
        }


        // дублируем только необходимый набор методов по условной замене в каждом из дублирующих объекте ItemInstance. Можно расширить при необходимости. Возвращаем void т.к. ради такого логики не усложняем
        public void SetProperty(PropertyType propertyType, object value)
        {
            var localItem = GetOrCreateLocalItem();
            localItem.SetProperty(propertyType, value);
        }

        public void SetProperty(PropertyType propertyType, object value, bool fireEvent, bool explicitProperty = false, bool allowMergeToPrevious = false)
        {
            var localItem = GetOrCreateLocalItem();
            localItem.SetProperty(propertyType, value, fireEvent, explicitProperty, allowMergeToPrevious);
        }

        public void SetProperty(string propertyTypeName, object value)
        {
            var localItem = GetOrCreateLocalItem();
            localItem.SetProperty(propertyTypeName, value);
        }

        /// <summary>
        /// In override mode propertyType is ignored: deleting the whole copy drops every overridden
        /// property at once, and true is returned even when no copy existed.
        /// </summary>
        public bool ResetProperty(PropertyType propertyType)
        {
            if (_CanBeOverriden == false) {
                return _DefaultItem.ResetProperty(propertyType);
            }

            var localParametersNode = _LocalPath?.FindOne(_HostItem);
            var paramItem = localParametersNode?.FindChildByRefName(_DefaultItem.RefName);
            paramItem?.ManagementService.Delete(false);

            return true;
        }

        /// <summary>
        /// onlyAttached matters only without override; in override mode the copy is deleted as in
        /// the other overload.
        /// </summary>
        public bool ResetProperty(string propertyTypeName, bool onlyAttached = false)
         {
            if (_CanBeOverriden == false) {
                return _DefaultItem.ResetProperty(propertyTypeName, onlyAttached);
            }

            var localParametersNode = _LocalPath?.FindOne(_HostItem);
            var paramItem = localParametersNode?.FindChildByRefName(_DefaultItem.RefName);
            paramItem?.ManagementService.Delete(false);

            return true;
        }
    }

}

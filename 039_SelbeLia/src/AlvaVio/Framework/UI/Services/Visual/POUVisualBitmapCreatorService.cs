/*
 * Keeps the base bitmap service's cached picture of a POU in step with its item. When the service
 * is attached, it subscribes to the item's link and property events. It calls UpdateCache when a
 * child link changes, when a child's DisplayName changes, or when the item's own
 * ExtendedDisplayName changes. Dispose removes those subscriptions before base cleanup.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Common;

using System;
using AlvaVio.Framework.Core.Services.Store;
using System.Collections.Specialized;


namespace AlvaVio.Framework.UI.Services.Visual
{
    /// <summary>
    /// Сервис кэшированного представления POU
    /// </summary>
    [DisplayName("Сервис кэшированного представления POU")]
    public class POUVisualBitmapCreatorService : VisualBitmapCreatorService
    {

        protected override void OnInstanceAttached()
        {
            // The handler reads neither argument, so nulls are passed; the subscriptions are in
            // place before base.OnInstanceAttached runs.
            VisualInstance_ItemInstanceChanged(null, null);

            base.OnInstanceAttached();
        }

        /// <summary>
        /// Each call adds one more subscription of each of the three handlers, while Dispose
        /// removes one of each.
        /// </summary>
        private void VisualInstance_ItemInstanceChanged(object sender, NotifyItemInstanceChangedEventArgs e)
        {
            VisualInstance.ItemInstance.ChildItemLinkChanged += ItemInstance_ChildItemLinkChanged;
            VisualInstance.ItemInstance.ChildItemPropertyChanged += ItemInstance_ChildItemPropertyChanged;

            // Формат
            VisualInstance.ItemInstance.ItemPropertyChanged += ItemInstance_ItemPropertyChanged;
        }

        private void ItemInstance_ChildItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {
            UpdateCache();
        }

        private void ItemInstance_ChildItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            // A null PropertyType also triggers a refresh; changes to any other named child
            // property are ignored.
            if (e.PropertyType == null ||
                e.PropertyType.TypeName == "DisplayName")
                UpdateCache();
        }

        private void ItemInstance_ItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            // Only ExtendedDisplayName or an unnamed property change on the item itself triggers a
            // refresh.
            if (e.PropertyType == null ||
                e.PropertyType.TypeName == "ExtendedDisplayName")
                UpdateCache();
        }

        private void Inputs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateCache();
        }

        private void Parent_ItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
        }

        #region IDisposable

        public override void Dispose()
        {
            // The parent handler is removed only when a parent exists; all removals happen before
            // base.Dispose, so item events no longer reach this service during base cleanup.
            if (VisualInstance.ItemInstance.Parent != null)
                VisualInstance.ItemInstance.Parent.ItemPropertyChanged -= Parent_ItemPropertyChanged;

            VisualInstance.ItemInstance.ChildItemLinkChanged -= ItemInstance_ChildItemLinkChanged;
            VisualInstance.ItemInstance.ChildItemPropertyChanged -= ItemInstance_ChildItemPropertyChanged;
            VisualInstance.ItemInstance.ItemPropertyChanged -= ItemInstance_ItemPropertyChanged;

            base.Dispose();
        }

        #endregion
    }
}

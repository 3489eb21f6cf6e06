/*
 * Shows or hides a hover outline adorner on a visual instance, following the IsHovered property of
 * whichever item instance it currently holds. On attach it subscribes to item instance
 * replacement, moves its PropertyChanged handler from the old item to the new one on each change,
 * and syncs the adorner right away. If the visual element does not exist yet, it waits for
 * creation and then for the element's Loaded event before syncing, because UpdateAdorner does
 * nothing until the element exists. Dispose removes the instance and item subscriptions.
 */
using System.ComponentModel;
using System.Windows;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.Designer.UI.Services;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel;

namespace AlvaVio.Framework.UI.Services.Visual
{
    /// <summary>
    /// Сервис адорнера обоводки компонента, который находится в режиме Hover
    /// </summary>
    [DisplayName("Сервис адорнера подсветки уровня элемента")]
    [ServiceRegisterType(typeof(ItemHoverAdornerService))]
    [ServiceDefinition(typeof(ItemHoverAdornerServiceConfig))]
    public class ItemHoverAdornerService : BaseItemAdornerService
    {
        #region Overrides

        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();

            // в случае подключения сервиса после инициализации создателя визуальных объектов необходимо подписаться на обновление свойства инстанса
            if (!this.VisualInstance.VisualCreator.IsElementCreated)
            {
                // This subscription is one-shot: the handler unsubscribes itself on its first
                // call.
                this.VisualInstance.VisualCreator.VisualElementCreated += VisualCreator_VisualElementCreated;
            }
            this.VisualInstance.InstanceChanged += this.VisualInstance_InstanceChanged;
            // A null old value means nothing is detached; only the current item is subscribed, and
            // the adorner matches its hover state from the start.
            this.VisualInstance_InstanceChanged(this.VisualInstance, new NotifyItemInstanceChangedEventArgs((ItemInstance)null, this.VisualInstance.ItemInstance));
        }


        void VisualInstance_InstanceChanged(InstanceBase sender, NotifyItemInstanceChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                // Detaching the old item keeps a replaced item's hover changes from driving this
                // adorner.
                e.OldValue.PropertyChanged -= ItemInstance_PropertyChanged;
            }

            if (e.NewValue != null)
            {
                e.NewValue.PropertyChanged += ItemInstance_PropertyChanged;
            }

            UpdateAdorner();
        }

        void VisualCreator_VisualElementCreated(VisualInstance inst, VisualEventArgs args)
        {
            this.VisualInstance.VisualCreator.VisualElementCreated -= this.VisualCreator_VisualElementCreated;

            // The handler runs only if the created element is a FrameworkElement; otherwise no
            // deferred sync happens.
            var el = this.VisualInstance.VisualCreator.VisualElement as System.Windows.FrameworkElement;
            if (el != null)
            {
                el.Loaded += El_Loaded;
            }
        }

        private void El_Loaded(object sender, RoutedEventArgs e)
        {
            var el = this.VisualInstance.VisualCreator.VisualElement as System.Windows.FrameworkElement;
            if (el != null)
            {
                el.Loaded -= El_Loaded;
            }

            // Raising a fake IsHovered change with a null sender forces UpdateAdorner once the
            // element has loaded.
            ItemInstance_PropertyChanged(null, new PropertyChangedEventArgs(nameof(ItemInstance.IsHovered)));
        }

        private void ItemInstance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // All other property changes are ignored.
            if (e.PropertyName == nameof(ItemInstance.IsHovered))
            {
                UpdateAdorner();
            }
        }

        private void UpdateAdorner()
        {
            // A disposed or missing instance or item leaves the adorner as it is.
            if (this.VisualInstance.Disposed || this.VisualInstance.ItemInstance == null || this.VisualInstance.ItemInstance.Disposed)
            {
                return;
            }

            if (!this.VisualInstance.VisualCreator.IsElementCreated)
                return;


            if (this.VisualInstance.ItemInstance.IsHovered)
            {
                this.ShowAdorner(0);
            }
            else
            {
                this.HideAdorner();
            }
        }


        public override void Dispose()
        {
            base.Dispose();

            this.VisualInstance.InstanceChanged -= VisualInstance_InstanceChanged;

            if (this.VisualInstance.ItemInstance != null)
            {
                // The handler is removed only from the item that is current at disposal.
                this.VisualInstance.ItemInstance.PropertyChanged -= ItemInstance_PropertyChanged;
            }
        }

        #endregion
    }

    /// <summary>
    /// An empty config type whose XML persistence is delegated to
    /// PersistItemAppearanceServiceConfig.
    /// </summary>
    [AlvaVio.Library.Persistence.SerializationType(AlvaVio.Library.Persistence.SerializationType.Xml, typeof(ItemAppearance.Persistance.PersistItemAppearanceServiceConfig))]
    public class ItemAppearanceServiceConfig : ServiceBaseConfig
    {
        public ItemAppearanceServiceConfig()
        {

        }
    }
}

/*
 * Shows and hides the decorator adorners listed in this service's config over its visual
 * instance's element. When attached, it follows the creation of that element so it can subscribe
 * to the element's Unloaded event, which resets the decorator cache. ShowAdorner builds one
 * DecoratorAdorner per configured decorator on the first call and after each reset; on other calls
 * it re-shows the cached adorners. Each adorner goes into either the topmost ancestor adorner
 * layer or the layer of the element that has EditorAdornerLayerService, placed by its ZOrder.
 * HideAdorner hides every adorner created so far and sets its Tag to false, which stops any
 * delayed show that has not yet run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlvaVio.Framework.Designer.UI.Services;
using AlvaVio.Framework.Designer.UI.Services.Persistance;
using AlvaVio.Library.Property;
using AlvaVio.Framework.UI.Adorners;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.Core.DataModel.Types;
using System.ComponentModel;
using AlvaVio.Framework.UI.Controls;
using System.Windows.Controls;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services;
using System.Runtime.Remoting.Contexts;

namespace AlvaVio.Framework.UI.Services.Visual
{
    [DisplayName("Базовый сервис адорнера элемента")]
    [Description("Отображает адорнеры элемента. Адорнеры отображаются в слое элемента, у которого определен сервис EditorAdornerLayer или в самом верхнем слое адорнеров")]
    [AlvaVio.Framework.Core.Services.ServiceDefinition(typeof(AlvaVio.Framework.Designer.UI.Services.BaseItemAdornerServiceConfig))]
    public class BaseItemAdornerService : SingletonVisualService<BaseItemAdornerService>, IDisposable
    {
        public const bool CacheEnabled = true;

        private List<Adorner> _adorners;
        /// <summary>
        /// Every adorner returned by CreateAdorner is appended here and stays until Dispose, so
        /// HideAdorner also reaches adorners created before a cache reset.
        /// </summary>
        public List<Adorner> Adorners
        {
            get
            {
                if (_adorners == null)
                    _adorners = new List<Adorner>();
                return _adorners;
            }
        }

        /// <summary>
        /// Maps each decorator config object to its current adorner; CreateAdorner replaces the
        /// entry for a decorator it builds again.
        /// </summary>
        private Dictionary<PersistBaseDecorator, DecoratorAdorner> _cachedDecorators;

        protected Dictionary<PersistBaseDecorator, DecoratorAdorner> CachedDecorators
        {
            get
            {
                if (_cachedDecorators == null)
                    _cachedDecorators = new Dictionary<PersistBaseDecorator, DecoratorAdorner>();
                return _cachedDecorators;
            }
         }

        /// <summary>
        /// False until the first ShowAdorner call gets past its checks; while true, ShowAdorner
        /// only builds adorners for decorators missing from CachedDecorators. ClearCache sets it
        /// back to false.
        /// </summary>
        private bool cached = false;

        /// <summary>
        /// Конфигурация сервиса
        /// </summary>
        public BaseItemAdornerServiceConfig Config
        {
            // The cast throws InvalidCastException if the service was given a config of another
            // type.
            get { return (BaseItemAdornerServiceConfig)this.ServiceConfig; }
        }

        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();
            // Subscribing here lets the handler below move the Unloaded subscription whenever the
            // visual element is replaced.
            base.VisualInstance.VisualCreator.VisualElementCreated += VisualCreator_VisualElementCreated;
        }

        void VisualCreator_VisualElementCreated(VisualInstance inst, VisualEventArgs e)
        {
            // The handler is removed from the old element so an unload of a discarded element no
            // longer resets this cache.
            var v = e.OldValue as FrameworkElement;
            if (v != null)
            {
                v.Unloaded -= BaseItemAdornerService_Unloaded;
            }

            var v2 = e.NewValue as FrameworkElement;
            if (v2 != null)
            {
                v2.Unloaded += BaseItemAdornerService_Unloaded;
            }
        }

        void BaseItemAdornerService_Unloaded(object sender, RoutedEventArgs e)
        {
            // After an unload the next ShowAdorner builds fresh adorners for the element instead
            // of only re-showing cached ones.
            ClearCache();
        }

        private void ClearCache()
        {
            cached = false;
            CachedDecorators.Clear();
        }

        /// <summary>
        /// Отключает адорнер элемента
        /// </summary>
        public void HideAdorner()
        {
            if (VisualInstance.Disposed)
                return;
            foreach (var a in Adorners.ToArray() /*где-то менятеся*/)
            {
                // A Tag of false is what the delayed show callbacks in ShowAdorner check, so
                // hiding here also blocks a pending delayed show.
                a.Visibility = Visibility.Hidden;
                a.Tag = false;
            }
        }

        /// <summary>
        /// Получает адорнер слой самого верхнего из предков
        /// </summary>
        public static AdornerLayer GetTopMostAdornerLayer(VisualInstance inst)
        {
            // Walks the parent chain and reassigns the layer at each live ancestor whose element
            // is created, so the outermost one wins. For an item inside a panel inside a window,
            // the window element's layer is returned. It stops early, keeping the layer found so
            // far, at a created element that is not a FrameworkElement.
            if (inst.Disposed)
                return null;
            var current = inst;
            AdornerLayer layer = null;
            while (current != null)
            {
                if (!current.Disposed && current.VisualCreator.IsElementCreated)
                {
                    var el = current.VisualCreator.VisualElement as FrameworkElement; 
                    if (el == null)
                        break;
                    layer = AdornerLayer.GetAdornerLayer(el);
                }
                current = current.Parent;
            }
            return layer;
        }

        /// <summary>
        /// Возвращает AdornerLayer на том элементе, у которого определен сервис EditorAdornerLayer либо самый верхний адорнер слой
        /// </summary>
        public static AdornerLayer GetAdornerLayer(VisualInstance inst)
        {
            // A found EditorAdornerLayerService takes priority, and its own element's layer is
            // used; only when no service is found does the topmost layer apply. Null is returned
            // if that service's element is not a FrameworkElement.
            if (inst.Disposed)
                return null;
            EditorAdornerLayerService als = inst.FindService<EditorAdornerLayerService>(true);
            if (als == null)
                return GetTopMostAdornerLayer(inst);
            var adorner = als.VisualInstance;
            if (adorner != null)
            {
                var el = adorner.VisualCreator.VisualElement as FrameworkElement; 
                if (el != null)
                    return AdornerLayer.GetAdornerLayer(el);
            }
            return null;
        }

        /// <summary>
        /// Чтобы атоматически планировался адорнер на ContentPresenter
        /// </summary>
        private FrameworkElement GetAdornedElement(PersistBaseDecorator decorator)
        {
            // Without ApplyToContentPresenter, or when no ContentPresenter ancestor is found, the
            // service's own element is adorned.
            FrameworkElement adornedElement = base.VisualInstance.VisualCreator.VisualElement as FrameworkElement;
            if (decorator.ApplyToContentPresenter)
            {
                ContentPresenter contentPresenter = adornedElement.FindAncestor<ContentPresenter>();
                if (contentPresenter != null)
                {
                    adornedElement = contentPresenter;
                }
            }
            return adornedElement;
        }
        
        /// <summary>
        /// Включает отображение адоннера
        /// </summary>
        public void ShowAdorner(int ZOrder = 0)
        {
            if (VisualInstance.Disposed)
                return;
            // Adorners can only be attached to an element that exists, so nothing is shown before
            // creation.
            if (!base.VisualInstance.VisualCreator.IsElementCreated)
                return;
            var ui = VisualInstance.VisualCreator.VisualElement as FrameworkElement;
            if (ui.Visibility != Visibility.Visible) return;
            VisualInstance vi = base.VisualInstance;
            // When the parent displays the same item instance, the read-only check is made on the
            // parent.
            if (vi.Parent != null && vi.Parent.ItemInstance == vi.ItemInstance)
                vi = vi.Parent;
            if (VisualInstance.CheckReadonly(vi))
                return;
            PersistBaseDecorator[] decorators = Config.Decorators;
            if (decorators == null || decorators.Length == 0)//убираем адорнеры для мониторинга
                return;
            // Decorators added to the config after the first show are built here on demand. Every
            // cached adorner is then shown again.
            if (cached)
            {
                foreach (var decorator in decorators)
                {
                    if (!CachedDecorators.ContainsKey(decorator))
                    {
                        if (base.VisualInstance.VisualCreator != null)
                        {
                            FrameworkElement adornedElement = GetAdornedElement(decorator);
                            CreateAdorner(adornedElement, decorator, ZOrder);
                        }
                    }
                    if (CachedDecorators.ContainsKey(decorator))
                    {
                        var adorner = CachedDecorators[decorator];
                        adorner.Tag = true;
                        // Tag is set to true at once; the adorner becomes visible only after the
                        // delay, and only if HideAdorner has not set Tag to false in the meantime.
                        if (decorator.Delay != 0)
                        {
                            IUIService ui2 = VisualInstance.ProjectInstance.GetService<IUIService>();
                            if (ui2 != null)
                                ui2.LazyInvoke(() =>
                                {
                                    // A Tag that is no longer a bool also lets the adorner show.
                                    if (!(adorner.Tag is bool) || (bool)adorner.Tag)
                                    {
                                        adorner.Visibility = Visibility.Visible;
                                        adorner.Tag = true;
                                    }
                                }, decorator.Delay, false);
                        }
                        else
                        {
                            adorner.Visibility = Visibility.Visible;
                            adorner.DataContext = base.VisualInstance;
                            adorner.Tag = true;
                        }
                    }
                }
            }
            else
            {
                // The flag is set before the loop, so a later call takes the cached branch even if
                // some adorners here came back null.
                cached = true;
                foreach (var decorator in decorators)
                {
                    FrameworkElement adornedElement = GetAdornedElement(decorator);
                    var adorner = CreateAdorner(adornedElement, decorator, ZOrder);
                    // CreateAdorner returns null when the visual instance is disposed or there is
                    // no element to adorn; that decorator is then skipped.
                    if (adorner != null)
                    {
                        if (decorator.Delay != 0)
                        {
                            // Starts hidden so it appears only when the lazy callback runs after
                            // the delay.
                            adorner.Visibility = Visibility.Hidden;
                            adorner.Tag = true;
                            IUIService ui2 = VisualInstance.ProjectInstance.GetService<IUIService>();
                            if (ui2 != null)
                                ui2.LazyInvoke(() =>
                                {
                                    if (!(adorner.Tag is bool) || (bool)adorner.Tag)
                                    {
                                        adorner.Visibility = Visibility.Visible;
                                        adorner.Tag = true;
                                    }
                                }, decorator.Delay, false);
                        }
                        else
                        {
                            // Shows the adorner built above right away.
                            adorner.Visibility = Visibility.Visible;
                            adorner.Tag = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Создаёт или обновляет существуюший декоратор элемента
        /// </summary>
        /// <param name="el">элемент, на который навешиваем декоратор</param>
        /// <param name="v">Декоратор отображения</param>
        /// <returns>адорнер</returns>
        public Adorner CreateAdorner(FrameworkElement el, PersistBaseDecorator v, int ZOrder = 0)
        {
            if (VisualInstance.Disposed)
                return null;
            // Both layers are looked up in advance; UseTopmostLayer below picks which one receives
            // the adorner.
            var layer = GetTopMostAdornerLayer(base.VisualInstance);
            var layer2 = GetAdornerLayer(base.VisualInstance);

            if (el == null)
                return null;

            // Builds the decorator's visual from its config; its DataContext is set to the visual
            // instance, so the decorator's bindings resolve against it.
            FrameworkElement el2 = v.Load();

            el2.DataContext = base.VisualInstance;

            var decoratorAdorner = new DecoratorAdorner(el) { Placement = v.Placement, Decorator = el2, ZIndex = ZOrder };

            // Remove before Add replaces an existing entry for this decorator; Add alone would
            // throw on a duplicate key.
            CachedDecorators.Remove(v);
            CachedDecorators.Add(v, decoratorAdorner);

            // Both branches keep ZIndex order in the layer. GetIndex finds the first decorator
            // adorner on el with a higher ZIndex, that adorner and all after it are removed, the
            // new one is added, and they are added back. Example: existing ZIndex 0, 5, 10 and
            // ZOrder 3 give index 1, so 5 and 10 are re-added after the new adorner, giving 0, 3,
            // 5, 10. If no layer is found, the adorner is still cached, tracked and returned.
            if (v.UseTopmostLayer)
            {//для выделения поверх itemscontrol
                if (layer != null)
                {
                    var layadorners = layer.GetAdorners(el);
                    int i = GetIndex(el, layadorners, ZOrder);
                    if (i == -1)
                    {
                        layer.Add(decoratorAdorner);
                    }
                    else
                    {
                        var tostack = new List<Adorner>();
                        for (int n = i; n < layadorners.Length; n++)
                        {
                            tostack.Add(layadorners[n]);
                            layer.Remove(layadorners[n]);
                        }
                        layer.Add(decoratorAdorner);
                        foreach (var ad in tostack)
                        {
                            layer.Add(ad);
                        }
                    }
                }
            }
            else
            {//для редактора графа, например
                if (layer2 != null)
                {
                    var layadorners = layer2.GetAdorners(el);
                    int i = GetIndex(el, layadorners, ZOrder);
                    if (i == -1)
                    {
                        layer2.Add(decoratorAdorner);
                    }
                    else
                    {
                        var tostack = new List<Adorner>();
                        for (int n = i; n < layadorners.Length; n++)
                        {
                            tostack.Add(layadorners[n]);
                            layer2.Remove(layadorners[n]);
                        }
                        layer2.Add(decoratorAdorner);
                        foreach (var ad in tostack)
                        {
                            layer2.Add(ad);
                        }
                    }
                }
            }

            // The adorner is tracked here even when no layer received it.
            Adorners.Add(decoratorAdorner);

            return decoratorAdorner;
        }

        private int GetIndex(FrameworkElement el, Adorner[] layadorners, int ZOrder)
        {
            // AdornerLayer.GetAdorners returns null when the element has no adorners; -1 then
            // means "append at the end".
            if (layadorners == null)
                return -1;
            // Only DecoratorAdorners are compared, but the index returned is their position in the
            // full array, which also counts other adorner types.
            var f = layadorners.OfType<DecoratorAdorner>().Where(c => c.ZIndex > ZOrder).FirstOrDefault();
            if (f == null)
                return -1;
            var index = layadorners.ToList().IndexOf(f);
            return index;
        }

        public virtual void Dispose()
        {
            // Removes both subscriptions made by this service, then clears the tracked adorners
            // and the cache.
            if (base.VisualInstance.VisualCreator != null)
            {
                base.VisualInstance.VisualCreator.VisualElementCreated -= VisualCreator_VisualElementCreated;
                var v = base.VisualInstance.VisualCreator.VisualElement as FrameworkElement;
                if (v != null)
                {
                    v.Unloaded -= BaseItemAdornerService_Unloaded;
                }
            }
            Adorners.Clear();
            ClearCache();
        }
    }
}

/*
 * Bitmap element for the view designer that takes its size and rotation from the ViewService
 * properties of the bound ItemInstance and reloads itself when those properties change. A data
 * context change clears the children and reloads the content once the element is loaded. Loading
 * subscribes to the view service's property notifications, and unloading removes that subscription
 * unless the instance is disposed. Notification names have their dashes turned into dots before
 * they are checked against the cache-exclusion set and MeasureProperties. When the content is an
 * Image, measuring reports the width and height with the shadow size added.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Controls;
using AlvaVio.Framework.UI.Services;
using SelbeLia.View.Services;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace SelbeLia.View.UI.Controls
{
    /// <summary>
    /// Класс FE для BitmapElement
    /// </summary>
    public class BitmapViewElement : BitmapElement
    {
        /// <summary>
        /// Свойства при изменении которых должно происходить перемеривание элемента
        /// </summary>
        protected static readonly HashSet<string> MeasureProperties = new HashSet<string>()
        {
            "Designer.Layout.Width",
            "Designer.Layout.Height",
            "Designer.Transform.Angle",
            "ResourceRef"
        };

        /// <summary>
        /// Конструктор
        /// </summary>
        public BitmapViewElement()
        {
            // A null cache mode means the element's visual is not rendered through a bitmap cache.
            CacheMode = null;
        }

        #region Event Handlers

        /// <summary>
        /// Обработчик события изменения контекста данных (привязки к источнику данных)
        /// </summary>        
        protected override void BitmapElementDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The base handling runs first. Everything after it applies only when Inst resolves to
            // an ItemInstance.
            base.BitmapElementDataContextChanged(sender, e);

            var instance = Inst as ItemInstance;
            if (instance == null)
            {
                return;
            }

            // When the content is marked active, the image is dropped and the content reloaded at
            // once, so the picture from the previous context is not kept.
            var activeContent = instance.GetPropertyValue<bool>("Designer.Layout.ActiveContent");
            if (activeContent)
            {
                //Чтобы сбросить картинку
                ImageSource = null;
                LazyLoadContent();
            }

            // The children are cleared whenever an ItemInstance is present. The Loaded handler
            // attached next reloads the content once the element is in the tree.
            Children.Clear();

            Loaded += BitmapViewElement_Loaded;
        }

        void BitmapViewElement_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler detaches itself first, so each subscription produces exactly one lazy
            // load and not one for every later Loaded event.
            Loaded -= BitmapViewElement_Loaded;
            LazyLoadContent();
        }

        /// <summary>
        /// Возвращает высоту элемента
        /// </summary>
        /// <param name="cont">Контекст данных</param>
        public override double GetHeight(ItemInstance cont)
        {
            // The height comes from Designer.Layout.Height. If it parses,
            // Designer.Element.ShadowSize is added when that parses too: a height of 100 with a
            // shadow of 5 gives 105. With no service or an unparsable height, the base height is
            // used. Parsing uses the current culture.
            var viewServcie = cont.GetService<ViewService>();
            if (viewServcie != null)
            {
                ItemInstance pi;
                object val = viewServcie.Properties.GetPropValue("Designer.Layout.Height", out pi);
                double hei;
                if (val != null && double.TryParse(val.ToString(), out hei))
                {
                    object valShad = viewServcie.Properties.GetPropValue("Designer.Element.ShadowSize", out pi);
                    double shadSize;
                    if (valShad != null && double.TryParse(valShad.ToString(), out shadSize))
                    {
                        return hei + shadSize;
                    }

                    return hei;
                }
            }
            return base.GetHeight(cont);
        }

        /// <summary>
        /// Возвращает ширину элемента
        /// </summary>
        /// <param name="cont">Контекст данных</param>
        public override double GetWidth(ItemInstance cont)
        {
            // Mirrors GetHeight for Designer.Layout.Width: a width of 200 with a shadow of 5 gives
            // 205, and a non-numeric shadow leaves 200.
            var viewServcie = cont.GetService<ViewService>();
            if (viewServcie != null)
            {
                ItemInstance pi;
                object val = viewServcie.Properties.GetPropValue("Designer.Layout.Width", out pi);
                double wid;
                if (val != null && double.TryParse(val.ToString(), out wid))
                {
                    object valShad = viewServcie.Properties.GetPropValue("Designer.Element.ShadowSize", out pi);
                    double shadSize;
                    if (valShad != null && double.TryParse(valShad.ToString(), out shadSize))
                    {
                        return wid + shadSize;
                    }

                    return wid;
                }
            }
            return base.GetWidth(cont);
        }

        /// <summary>
        /// Возвращает угол поворота элемента
        /// </summary>
        /// <param name="cont">Контекст данных</param>
        public override double GetAngle(ItemInstance cont)
        {
            // The angle gets no shadow adjustment. With no service or an unparsable value, the
            // base angle is returned.
            var viewServcie = cont.GetService<ViewService>();
            if (viewServcie != null)
            {
                ItemInstance pi;
                var val = viewServcie.Properties.GetPropValue("Designer.Transform.Angle", out pi);
                double angle;
                if (val != null && double.TryParse(val.ToString(), out angle))
                {
                    return angle;
                }
            }
            return base.GetAngle(cont);
        }

        /// <summary>
        /// Выполняет необходимые действия при загрузке элемента визуального представления
        /// </summary>        
        protected override void BitmapElementLoaded(object sender, RoutedEventArgs e)
        {            
            var instance = Inst as ItemInstance;
            if (instance != null)
            {                
                // The matching removal of this handler is in BitmapElementUnloaded.
                var viewService = instance.GetService<ViewService>();
                if (viewService != null)
                {
                    viewService.Properties.PropertyChanged += PropertiesPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Обработчик события изменения свойств сервиса визуальной модели элемента
        /// </summary>        
        void PropertiesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var instance = Inst as ItemInstance;
            if (instance == null)
            {
                return;
            }

            var propName = e.PropertyName;
            // Notification names use dashes, so 'Designer-Layout-Width' becomes
            // 'Designer.Layout.Width' and matches the dotted names in both sets.
            propName = propName.Replace('-', '.');
            // Every property that is not excluded from the cache calls PropertiesChanged.
            if (!BitmapElement.ExcludedPropertiesFromCache.Contains(propName))
            {
                PropertiesChanged();   
            }

            // Size, angle and resource changes also reload the element and force a new measure
            // pass, because MeasureOverride reads these values through GetWidth and GetHeight.
            if (MeasureProperties.Contains(propName))
            {
                Reload();
                InvalidateMeasure();
            }
        }

        /// <summary>
        /// Измеряет необходимые размеры элемента
        /// </summary>
        /// <returns>Размер элемента</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // With no children there is nothing to show, so the element takes up no space.
            if (InternalChildren.Count == 0)
            {
                return new Size(0, 0);
            }

            // Image content is sized from the property values, shadow included. Any other content
            // is measured as the base class does.
            if (Content is Image)
            {
                var instance = Inst as ItemInstance;
                return new Size(GetWidth(instance), GetHeight(instance));
            }
            else
            {
                return base.MeasureOverride(availableSize);
            }                        
        }

        /// <summary>
        /// Обработчик события выгрузки визуального представления
        /// </summary>        
        protected override void BitmapElementUnloaded(object sender, RoutedEventArgs e)
        {
            var instance = Inst as ItemInstance;
            if (instance != null)
            {
                // A disposed instance makes the method return before the view service is looked
                // up.
                if (instance.Disposed)
                    return;

                var viewService = instance.GetService<ViewService>();
                if (viewService != null)
                {
                    viewService.Properties.PropertyChanged -= PropertiesPropertyChanged;
                }
            }
        }

        #endregion
    }
}

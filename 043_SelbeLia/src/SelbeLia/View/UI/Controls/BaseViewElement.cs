/*
 * Makes a WPF control re-measure itself when the layout width or height of the item in its
 * DataContext changes. Loaded subscribes to PropertyChanged on that item's ViewService properties,
 * and Unloaded or Dispose removes the same handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.UI.Controls;
using SelbeLia.View.Services;

namespace SelbeLia.View.UI.Controls
{
  public class BaseViewElement : Control, IDisposable
  {
    /// <summary>
    /// Dotted names, matched after a changed property name has each '-' turned back into '.'.
    /// </summary>
    protected static readonly HashSet<string> MeasureProperties = new HashSet<string>
    {
      "Designer.Layout.Width",
      "Designer.Layout.Height"
    };

    static BaseViewElement()
    {
      // Keys the default style to this type, so a theme style for BaseViewElement supplies its
      // template.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(BaseViewElement), new FrameworkPropertyMetadata(typeof(BaseViewElement)));
    }

    public BaseViewElement()
    {
      Loaded += BaseViewElement_Loaded;
      Unloaded += BaseViewElement_Unloaded;
    }

    void BaseViewElement_Unloaded(object sender, RoutedEventArgs e)
    {
      // Looks the service up the same way as on load, so the handler added there is the one
      // removed; without a VisualInstance or service there is nothing to undo.
      var visualInstance = DataContext as VisualInstance;
      if (visualInstance != null)
      {
        var service = visualInstance.ItemInstance?.GetService<ViewService>();
        if (service != null)
        {
          service.Properties.PropertyChanged -= PropertiesPropertyChanged;
        }
      }
    }

    void BaseViewElement_Loaded(object sender, RoutedEventArgs e)
    {
      var visualInstance = DataContext as VisualInstance;
      if (visualInstance != null)
      {
        var service = visualInstance.ItemInstance.GetService<ViewService>();
        if (service != null)
        {
          service.Properties.PropertyChanged += PropertiesPropertyChanged;
        }
      }
    }

    void PropertiesPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Элементы схемы используют параметры MSC, внутри которых символы разделителей "." заменены на "-"
      // Чтобы правильно обрабаотать подписку, преобразуем "-" обратно на "." 
      var name = e.PropertyName.Replace('-', '.');
      // For example "Designer-Layout-Width" becomes "Designer.Layout.Width" and triggers a new
      // measure pass; other names are ignored.
      if (MeasureProperties.Contains(name))
      {
        InvalidateMeasure();
      }
    }

    protected override Size MeasureOverride(Size availableSize)
    {
      return base.MeasureOverride(availableSize);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
      return base.ArrangeOverride(finalSize);
    }

    public void Dispose()
    {
      // Reuses the unload path; its null arguments are never read.
      BaseViewElement_Unloaded(null, null);
    }
  }
}

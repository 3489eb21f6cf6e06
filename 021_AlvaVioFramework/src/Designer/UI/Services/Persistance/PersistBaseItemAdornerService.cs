/*
 * XML form of the item adorner service config and of its decorator entries. RestoreObject applies
 * the base settings first. It then copies the decorators and the parsed redirect path into a
 * BaseItemAdornerServiceConfig. PersistBaseDecorator.Load builds a decorator element from its type
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using AlvaVio.Library;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using System.ComponentModel;
using System.Windows;

namespace AlvaVio.Framework.Designer.UI.Services.Persistance
{
  [XmlRoot("BaseItemAdornerService")]
  public class PersistBaseItemAdornerServiceConfig : PersistServiceBaseConfig
  {
    /// <summary>
    /// DisplayName values are the labels shown in property editors.
    /// </summary>
    [XmlArray]
    [XmlArrayItem("Decorator")]
    [DisplayName("Декораторы")]
    public List<PersistBaseDecorator> Decorators { get; set; }

    [DisplayName("XPath для перенаправления мыши другому узлу")]
    [XmlAttribute]
    public string RedirectPath { get; set; }

    public override void RestoreObject(object obj, object context)
    {
      base.RestoreObject(obj, context);

      // obj must be a BaseItemAdornerServiceConfig; any other type throws InvalidCastException
      // after the base settings were already applied.
      BaseItemAdornerServiceConfig conf = (BaseItemAdornerServiceConfig)obj;
      conf.Decorators = Decorators.ToArray();
      if (!string.IsNullOrEmpty(RedirectPath))
      {
        // Parsed with a null second argument; an empty string leaves conf.RedirectPath untouched.
        conf.RedirectPath = ItemXPath.Parse(RedirectPath, null);
      }
    }
  }

  public class PersistBaseDecorator
  {
    [XmlAttribute]
    [DisplayName("Класс декоратора")]
    public string TypeName { get; set; }

    [XmlAttribute]
    [DisplayName("Положение адорнера")]
    public Placement Placement { get; set; }

    [XmlAttribute]
    [DisplayName("Использовать самый верхний слой адорнеров")]
    public bool UseTopmostLayer { get; set; }

    [DisplayName("Задержка отображения")]
    [XmlAttribute]
    public int Delay { get; set; }

    [DisplayName("Применять к родительскому ContentPresenter")]
    [XmlAttribute]
    public bool ApplyToContentPresenter { get; set; }


    /// <summary>
    /// Returns null when TypeName is empty or when the created object is not a FrameworkElement.
    /// </summary>
    public FrameworkElement Load()
    {
      if (!string.IsNullOrEmpty(TypeName))
      {
        Type type = TypesManager.Instance.ResolveType(TypeName);
        FrameworkElement el = ObjectFactory.CreateInstance(type) as FrameworkElement;

        return el;
      }

      return null;
    }
  }
}

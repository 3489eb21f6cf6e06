/*
 * Runtime settings of an item adorner service: decorator descriptions and an optional
 * mouse-redirect path. They are filled from XML through PersistBaseItemAdornerServiceConfig, the
 * type named in the SerializationType attribute.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Designer.UI.Panels;
using AlvaVio.Framework.Designer.UI.Services.Persistance;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Library;

namespace AlvaVio.Framework.Designer.UI.Services
{
  [SerializationType(SerializationType.Xml, typeof(PersistBaseItemAdornerServiceConfig))]
  public class BaseItemAdornerServiceConfig : ItemServiceConfig
  {
    public PersistBaseDecorator[] Decorators;

    /// <summary>
    /// Left as it was when the persisted string is empty.
    /// </summary>
    public ItemXPath RedirectPath { get; set; }
  }
}

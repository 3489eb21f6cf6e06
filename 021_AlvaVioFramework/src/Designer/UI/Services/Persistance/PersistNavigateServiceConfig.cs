/*
 * XML form of the navigate service config, with one switch, LeftScroll.
 */
using AlvaVio.Library;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Library.Persistence;
using System.ComponentModel;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Designer.UI.Services.Persistance
{
  [XmlRoot("NavigateService")]
  public class PersistNavigateServiceConfig : PersistServiceBaseConfig
  {
    [XmlAttribute]
    [DisplayName("Скроллинг левой кнопкой мыши")]
    public bool LeftScroll { get; set; }

    public override void RestoreObject(object obj, object context)
    {
      base.RestoreObject(obj, context);

      // Base settings go first, then LeftScroll is copied; obj must be a NavigateServiceConfig or
      // the cast throws.
      NavigateServiceConfig conf = (NavigateServiceConfig)obj;
      conf.LeftScroll = LeftScroll;
    }
  }
}

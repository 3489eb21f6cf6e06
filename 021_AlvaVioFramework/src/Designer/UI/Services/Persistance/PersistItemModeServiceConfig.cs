/*
 * XML form of the item mode config, holding the list of persisted RT services.
 */
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Library.Persistence;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Designer.UI.Services.Persistance
{
  [XmlRoot("ItemModeService")]
  public class PersistItemModeServiceConfig : PersistServiceBaseConfig
  {
    [XmlArray]
    [XmlArrayItem("Service")]
    [DisplayName("RT сервисы")]
    public List<PersistService> RTServices { get; set; }

    public override void RestoreObject(object obj, object context)
    {
      // base.RestoreObject is not called here, so only RTServices reaches the runtime config, and
      // the list is handed over as is.
      ItemModeServiceConfig conf = (ItemModeServiceConfig)obj;
      conf.RTServices = RTServices;
    }
  }
}

/*
 * XML root ListPresenterService; all settings and restore come from PersistConditionsConfig, which
 * this class extends without additions.
 */
using AlvaVio.Library;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Persistance;
using AlvaVio.Library.Persistence;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace AlvaVio.Framework.Designer.UI.Services.Persistance
{
  [XmlRoot("ListPresenterService")]
  public class PersistListPresenterServiceConfig : PersistConditionsConfig
  {
  }
}

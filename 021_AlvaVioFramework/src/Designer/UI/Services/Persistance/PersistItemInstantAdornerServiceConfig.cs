/*
 * XML root ItemInstantAdornerService; decorators, redirect path and their restore come unchanged
 * from PersistBaseItemAdornerServiceConfig.
 */
using System.Xml.Serialization;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using System.Windows;

namespace AlvaVio.Framework.Designer.UI.Services.Persistance
{
  [XmlRoot("ItemInstantAdornerService")]
  public class PersistItemInstantAdornerServiceConfig : PersistBaseItemAdornerServiceConfig
  {
  }
}

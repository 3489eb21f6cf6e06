/*
 * XML root VisualBitmapCreatorService; it adds no settings, so restore is the inherited base
 * behaviour.
 */
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Library.Persistence;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Designer.UI.Services.Persistance
{
  [XmlRoot("VisualBitmapCreatorService")]
  public class PersistVisualBitmapCreatorServiceConfig : PersistServiceBaseConfig
  {
  }
}

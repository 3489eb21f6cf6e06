/*
 * XML form of the VisualElementEditService config; it has no settings of its own, and its restore
 * applies the base service settings to the runtime config.
 */
using System.Xml.Serialization;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace AlvaVio.Framework.Designer.UI.Services.Persistance
{
  [XmlRoot("VisualElementEditService")]
  public class PersistVisualElementEditServiceConfig : PersistServiceBaseConfig
  {
    public override void RestoreObject(object obj, object context)
    {
      base.RestoreObject(obj, context);

      VisualElementEditServiceConfig conf = (VisualElementEditServiceConfig)obj;
    }
  }
}

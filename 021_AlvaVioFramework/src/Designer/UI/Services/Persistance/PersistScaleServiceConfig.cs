/*
 * XML form of the scale service config, with one switch, DenyScale, copied into ScaleServiceConfig
 * on restore.
 */
using AlvaVio.Library;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Library.Persistence;
using System.Xml.Serialization;
using System.ComponentModel;

namespace AlvaVio.Framework.Designer.UI.Services.Persistance
{
  [XmlRoot("ScaleService")]
  public class PersistScaleServiceConfig : PersistServiceBaseConfig
  {
    /// <summary>
    /// With no DisplayName, editors show the property name itself.
    /// </summary>
    [XmlAttribute]
    public bool DenyScale { get; set; }

    public override void RestoreObject(object obj, object context)
    {
      base.RestoreObject(obj, context);

      ScaleServiceConfig conf = (ScaleServiceConfig)obj;
      conf.DenyScale = DenyScale;
    }
  }
}

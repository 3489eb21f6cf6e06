using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Library.Persistence;
using System.ComponentModel;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Designer.UI.Services.Persistance
{
  [XmlRoot("EffectManagerService")]
  public class PersistEffectManagerServiceConfig : PersistServiceBaseConfig
  {
    [XmlAttribute]
    [DisplayName("Применять эффекты")]
    public bool ApplyEffect { get; set; }

    /// <summary>
    /// base.RestoreObject is not called here, so only ApplyEffect reaches the runtime config.
    /// </summary>
    public override void RestoreObject(object obj, object context)
    {
      EffectManagerServiceConfig conf = (EffectManagerServiceConfig)obj;
      conf.ApplyEffect = ApplyEffect;
    }
  }
}

/*
 * XML form of the effect manager config, carrying one switch, ApplyEffect, into
 * EffectManagerServiceConfig.
 */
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
    /// Restores the base service settings and then ApplyEffect into the runtime config.
    /// </summary>
    public override void RestoreObject(object obj, object context)
    {
      base.RestoreObject(obj, context);
      // obj must be an EffectManagerServiceConfig; any other type throws after the base settings
      // are applied.
      EffectManagerServiceConfig conf = (EffectManagerServiceConfig)obj;
      conf.ApplyEffect = ApplyEffect;
    }
  }
}

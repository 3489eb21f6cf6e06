/*
 * Persisted configuration for the action manager, serialized under the XML root "ActionManager",
 * with nothing beyond its base.
 */
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace AlvaVio.Framework.Core.Services.Project.UndoRedo.Persistance
{
  [XmlRoot("ActionManager")]
  public class PersistActionManagerConfig
    : PersistServiceBaseConfig
  {
    
  }
}

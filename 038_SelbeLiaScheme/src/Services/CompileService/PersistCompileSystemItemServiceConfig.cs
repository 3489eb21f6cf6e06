/*
 * The XML persisted form of CompileSystemItemServiceConfig, stored under the root element
 * CompileSystemItemService. It adds no members to its base class.
 */
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Item.Persistance;

namespace SelbeLia.Scheme.Services.CompileService
{
  /// <summary>
  /// Постоянный класс типа 'CompileSystemItemServiceConfig'.
  /// </summary>
  [XmlRoot("CompileSystemItemService")]
  public class PersistCompileSystemItemServiceConfig : PersistItemServiceConfig
  {
    public PersistCompileSystemItemServiceConfig()
    {
    }
  }
}

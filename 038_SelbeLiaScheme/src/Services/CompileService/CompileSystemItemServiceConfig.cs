/*
 * An empty configuration type for the system item compile service, persisted as XML through
 * PersistCompileSystemItemServiceConfig.
 */
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Persistence;

namespace SelbeLia.Scheme.Services.CompileService
{
  [SerializationType(SerializationType.Xml, typeof(PersistCompileSystemItemServiceConfig))]
  public class CompileSystemItemServiceConfig : ItemServiceConfig
  {

  }
}

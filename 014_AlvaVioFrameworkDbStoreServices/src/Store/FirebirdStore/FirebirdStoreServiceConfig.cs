/*
 * Configuration for the Firebird store service, stored as XML through its persist type; it adds
 * nothing to its base.
 */
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.DbStore.Services.Store.FirebirdStore.Persistance;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.DbStore.Services.Store.FirebirdStore {
  [SerializationType(SerializationType.Xml, typeof(PersistFirebirdStoreServiceConfig))]
  public class FirebirdStoreServiceConfig : ServiceBaseConfig {
  }
}

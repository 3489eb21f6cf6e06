/*
 * Holds command text constants for the Firebird store.
 */
namespace AlvaVio.Framework.DbStore.Services.Store.FirebirdStore {
  internal class FirebirdConst {
    public const string CommandCheckProject = "";
  }
}

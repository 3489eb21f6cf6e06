/*
 * Settings for a library reference item service, stored as XML through its persist type: the
 * library project type, a nested libraries reference name (default "LibraryRoot") and a set of
 * allowed type replaces.
 */
using System.Collections.Generic;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.DbStore.Services.Item.Library.Persistance;
using AlvaVio.Library.Persistence;

namespace SelbeLia.Scheme.Services {
  [SerializationType(SerializationType.Xml, typeof(PersistLibraryReferenceServiceConfig))]
  public class LibraryReferenceServiceConfig : ItemServiceConfig {
    public ProjectType        LibraryProjectType;
    public string             NestedLibrariesRefName       = "LibraryRoot";
    /// <summary>
    /// Starts empty, never null.
    /// </summary>
    public HashSet<string>    AllowedTypeReplaces          = new HashSet<string>();
  }
}

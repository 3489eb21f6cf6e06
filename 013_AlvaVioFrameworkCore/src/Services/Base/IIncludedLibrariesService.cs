/*
 * Contract for managing libraries included in a project: finding the store behind a library item,
 * inserting a library by name or by project info, resolving an external item type, and refreshing
 * libraries.
 */
namespace AlvaVio.Framework.Core.Services.Base
{
    using global::System.Collections.Generic;
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.Core.DataModel.Types;
    using AlvaVio.Framework.Core.Services.Project.LongOperations;
    using AlvaVio.Framework.Core.Services.Store;

    public interface IIncludedLibrariesService
    {
        string SysLibrariesFullPath { get; }

        Dictionary<ProjectType, ItemType> LibraryProjectTypes { get; }

        /// <summary>
        /// The store for the library item is returned, and isSystem is reported through an out
        /// parameter.
        /// </summary>
        StoreInstance FindStoreService(ItemInstance libItem, out bool isSystem);

        ItemInstance InsertLibrary(string libraryName, ProjectType libraryProject);

        /// <summary>
        /// The long operation is optional and defaults to null.
        /// </summary>
        ItemInstance InsertLibrary(ProjectInfo info, ILongOperation longOperation = null);

        ItemType GetExternalItemType(ProjectInfo info);

        /// <summary>
        /// Обновить библиотеки, подключенные в проекте.
        /// Библиотека обновляется последними сохраненными изменениями проекта библиотеки.
        /// </summary>
        void RefreshLibraries();
    }
}

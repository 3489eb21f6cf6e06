/*
 * Contract for a library reference: refreshing it, optionally recursively, saving its changes,
 * checking whether a refresh is needed and at which version, and testing features.
 */
using AlvaVio.Framework.Core.Services.Project.LongOperations;

namespace AlvaVio.Framework.Core.Services.Item.Library
{
    public interface ILibraryReferenceService
    {
        void RefreshLibrary(bool updateRecursive = false, ILongOperation longOperation = null);

        bool CanSaveChanges { get; }

        void SaveLibraryChanges(ILongOperation longOperation = null);

        bool NeedRefresh(out string libVersion);

        bool HasFeauture(string feauture);

        string LibraryDisplayName { get; }
    }
}

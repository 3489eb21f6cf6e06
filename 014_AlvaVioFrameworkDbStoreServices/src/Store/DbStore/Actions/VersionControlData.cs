/*
 * Wraps a single version-control action so that a transaction entry can carry it; the constructor
 * only stores the given action.
 */
namespace AlvaVio.Framework.DbStore.Services.Store.DbStore.Actions
{
    public class VersionControlData
    {
        public VersionControlData(AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionControl.VersionControlAction versionControlAction)
        {
            Action = versionControlAction;
        }

        public AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionControl.VersionControlAction Action;
    }
}

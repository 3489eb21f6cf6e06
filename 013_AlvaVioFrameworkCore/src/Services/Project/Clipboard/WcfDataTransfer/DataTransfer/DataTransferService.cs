/*
 * Serves this instance's current copy to other instances over WCF. SetData stores a key together
 * with a snapshot and a project instance. CanGetData and GetData answer only for that key, and
 * GetData converts the snapshot to a DTO on the first request and reuses it afterwards. The
 * service behavior creates one shared instance that handles one call at a time.
 */
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Dto;
using System.ServiceModel;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.DataTransfer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class DataTransferService : IDataTransferService, IOtherDataTransferService, ILocalDataTransferService
    {
        #region Public properties

        [XmlIgnore]
        public string CurrentLocalDataKey { get; private set; }

        [XmlIgnore]
        public ItemsSnapshot CurrentLocalDataSnapshot { get; private set; }

        [XmlIgnore]
        public ProjectInstance CurrentProjectInstance { get; private set; }

        [XmlIgnore]
        public ItemsSnapshotDto CurrentLocalDataDto { get; private set; }

        #endregion

        #region Public Implementation

        public void SetData(string dataKey, ItemsSnapshot data, ProjectInstance projectInstance)
        {
            // If any argument is null, all state is cleared, so a later CanGetData returns false
            // for every key.
            if (dataKey == null || data == null || projectInstance == null)
            {
                CurrentLocalDataKey = null;
                CurrentLocalDataSnapshot = null;
                CurrentProjectInstance = null;
                CurrentLocalDataDto = null;
                
                return;
            }

            CurrentLocalDataKey = dataKey;
            CurrentLocalDataSnapshot = data;
            CurrentProjectInstance = projectInstance;
            // Drops any DTO built from the previous snapshot, so GetData rebuilds it from the new
            // one.
            CurrentLocalDataDto = null;
        }

        public bool CanGetData(string dataKey)
        {
            if (CurrentLocalDataSnapshot == null || dataKey != CurrentLocalDataKey)
            {
                return false;
            }

            return true;
        }

        public ItemsSnapshotDto GetData(string dataKey)
        {
            // Unlike CanGetData, this does not check the snapshot. Callers therefore ask
            // CanGetData first, as the manager does.
            if (dataKey == CurrentLocalDataKey)
            {
                if (CurrentLocalDataDto == null)
                {
                    // Built lazily and cached, so repeated requests for the same key get the same
                    // DTO object.
                    CurrentLocalDataDto = CurrentLocalDataSnapshot.ToDto(CurrentProjectInstance);
                }

                return CurrentLocalDataDto;
            }

            return null;
        }

        #endregion
    }
}

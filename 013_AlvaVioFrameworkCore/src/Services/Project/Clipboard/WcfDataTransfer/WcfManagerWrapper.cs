/*
 * Gives one project instance access to the manager registered in SystemServices, which is looked
 * up again on each use. It reads the clipboard message, rejects messages from this instance, and
 * fetches a snapshot from the other instance through the manager. It then reports the outcome as a
 * WcfResult, and it also forwards copies with the project instance attached.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.System;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer
{
    public class WcfManagerWrapper
    {
        private readonly ProjectInstance _projectInstance;

        /// <summary>
        /// Looked up on every access, so it reflects the current registration and may be null.
        /// </summary>
        private IWcfDataTransferManager WcfManager => SystemServices.Instance.GetService<IWcfDataTransferManager>();

        #region Construction

        public WcfManagerWrapper(ProjectInstance projectInstance)
        {
            _projectInstance = projectInstance;
        }

        #endregion
        
        #region GetItemsSnapshot

        public ItemsSnapshot GetItemsSnapshot(out WcfResult wcfResult)
        {
            wcfResult = TryGetDataFromOtherProject(out var itemsSnapshot);

            if (wcfResult == WcfResult.Failure)
            {
                return null;
            }

            // A snapshot is returned only for FirstSuccess and AnotherSuccess; every other result
            // returns null.
            return wcfResult == WcfResult.LocalData || wcfResult == WcfResult.WcfManagerNotInitialized ? null : itemsSnapshot;
        }

        public ItemsSnapshot GetItemsSnapshot()
        {
            var itemsSnapshot = GetItemsSnapshot(out _);

            return itemsSnapshot;
        }

        public WcfResult TryGetDataFromOtherProject(out ItemsSnapshot itemsSnapshot)
        {
            // Without a WCF manager the answer is WcfManagerNotInitialized whatever the clipboard holds,
            // so the system clipboard is not read.
            if (WcfManager == null)
            {
                itemsSnapshot = null;
                return WcfResult.WcfManagerNotInitialized;
            }

            var clipboardMessage = ClipboardMessage.FromClipboardOrNull();

            var wcfResult = TryGetDataFromOtherProject(clipboardMessage, out itemsSnapshot);

            return wcfResult;
        }
        
        private WcfResult TryGetDataFromOtherProject(ClipboardMessage clipboardMessage, out ItemsSnapshot itemsSnapshot)
        {
            // Read once into a local so that the null check and the later calls use the same
            // manager.
            var wcfManager = WcfManager;

            if (wcfManager == null)
            {
                itemsSnapshot = null;
                return WcfResult.WcfManagerNotInitialized;
            }

            if (clipboardMessage == null)
            {
                itemsSnapshot = null;
                return WcfResult.Failure;
            }

            if (IsLocalData(clipboardMessage))
            {
                itemsSnapshot = null;
                return WcfResult.LocalData;
            }
            
            // Эта переменная фиксирует, что успешный результат попытки состоится впервые (в последнем сеансе данные с этим ключом мы еще не получали).
            var isFirstTime = wcfManager.SnapshotCache.CurrentDataKey != clipboardMessage.DataKey;
            
            // TryGetSnapshot updates SnapshotCache, so the key has to be compared before this
            // call. For example, the first paste of key K finds another key cached and gives
            // FirstSuccess; a second paste of K finds K cached and gives AnotherSuccess.
            var isSuccess = wcfManager.TryGetSnapshot(clipboardMessage, _projectInstance, out itemsSnapshot);
            
            if (!isSuccess)
            {
                return WcfResult.Failure;
            }

            return isFirstTime ? WcfResult.FirstSuccess : WcfResult.AnotherSuccess;

        }
        
        #endregion
        
        #region IsLocalData
        
        public bool IsLocalData()
        {
            var clipboardMessage = ClipboardMessage.FromClipboardOrNull();

            // A missing or unreadable message counts as local, so no cross-instance paste is
            // attempted.
            return clipboardMessage == null || IsLocalData(clipboardMessage);
        }

        public bool IsLocalData(ClipboardMessage clipboardMessage)
        {
            var wcfManager = WcfManager;

            // Without a manager every message counts as local.
            var otherProject = wcfManager == null || wcfManager.IsLocalMessage(clipboardMessage);

            return otherProject;
        }

        #endregion

        #region CopyData

        public ClipboardMessage CopyData(ItemsSnapshot snapshot)
        {
            // Returns null when no manager is registered.
            return WcfManager?.CopyData(snapshot, _projectInstance);
        }
        
        #endregion
        
        
    }
}

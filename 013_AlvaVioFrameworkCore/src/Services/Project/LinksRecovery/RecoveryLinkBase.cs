/*
 * Common base for one link to restore. It holds the snapshot link, the new item and the other end,
 * and works out the direction from the snapshot ids. TryRecover and CanRecover run the subclass
 * checks and turn exceptions into results.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project.Clipboard;

namespace AlvaVio.Framework.Core.Services.Project.LinksRecovery
{
    public abstract class RecoveryLinkBase
    {
        private const string ForwardPostfix = "~fwd";
        private const string BackwardPostfix = "~bwd";

        protected readonly bool _isRoot;
        protected readonly long _snapshotItemId;
        protected ItemInstance _otherItem;

        public LinkSnapshot Link { get; private set; }
        public ItemInstance NewItem { get; private set; }
        public string OtherItemFullDisplayName { get; protected set; }

        protected ItemInstance LinkSource => IsForward ? NewItem : _otherItem;
        protected ItemInstance LinkTarget => IsForward ? _otherItem : NewItem;
        public string Direction => IsForward ? ForwardPostfix : BackwardPostfix;

        /// <summary>
        /// Forward when the snapshot link started at the copied item: with SourceId 42 and
        /// snapshotItemId 42, NewItem is the source, the other item is the target, and Direction is
        /// ~fwd.
        /// </summary>
        public bool IsForward => Link.SourceId == _snapshotItemId;

        public RecoveryLinkBase(LinkSnapshot link, ItemInstance newItem, long snapshotItemId, bool isRoot)
        {
            Link = link;
            NewItem = newItem;
            _isRoot = isRoot;
            _snapshotItemId = snapshotItemId;
        }

        public void SetOtherItem(string otherItemFullDisplayName)
        {
            // An unchanged name skips the lookup; since the name starts out null, passing null
            // first leaves the other item unset.
            if (otherItemFullDisplayName == OtherItemFullDisplayName)
                return;

            OtherItemFullDisplayName = otherItemFullDisplayName;
            var project = NewItem.ProjectInstance;
            _otherItem = project.RootItem.FindChildByFullDisplayName(otherItemFullDisplayName);
        }

        public void SetOtherItem(ItemInstance otherItem)
        {
            // Keeps FullName rather than a display name; a null item throws here.
            OtherItemFullDisplayName = otherItem.FullName;
            _otherItem = otherItem;
        }

        protected abstract bool CanConnect();

        protected abstract void Connect();

        public LinkRecoveryResult TryRecover()
        {
            try
            {
                // NotPossible when the checks fail; SeeminglyRecovered once Connect returns, with
                // no check of what it did; Error for any exception.
                if (!CanConnect())
                    return LinkRecoveryResult.NotPossible;
                Connect();
                return LinkRecoveryResult.SeeminglyRecovered;
            }
            catch
            {
                return LinkRecoveryResult.Error;
            }
        }

        public bool CanRecover()
        {
            try
            {
                return CanConnect();
            }
            catch
            {
                return false;
            }
        }
    }
}

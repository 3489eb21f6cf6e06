/*
 * Restores a plain link between the new item and another item, given either directly or by full
 * display name, through the project's AddLink.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project.Clipboard;

namespace AlvaVio.Framework.Core.Services.Project.LinksRecovery
{
    public class RecoveryLink : RecoveryLinkBase
    {
        public RecoveryLink(LinkSnapshot link, ItemInstance newItem, long snapshotItemId, string otherItemFullDisplayName, bool isRoot) : base(link, newItem, snapshotItemId, isRoot)
        {
            SetOtherItem(otherItemFullDisplayName);
        }

        public RecoveryLink(LinkSnapshot link, ItemInstance newItem, long snapshotItemId, ItemInstance otherItem, bool isRoot) : base(link, newItem, snapshotItemId, isRoot)
        {
            SetOtherItem(otherItem);
        }

        protected override bool CanConnect()
        {
            // Both a name and a resolved item are needed; a name that matched no item fails here,
            // before the link type is asked.
            if (OtherItemFullDisplayName == null)
                return false;
            if (_otherItem == null)
                return false;
            return Link.LinkType.CanConnect(LinkSource, LinkTarget);
        }

        protected override void Connect()
        {
            var project = NewItem.ProjectInstance;
            // Source and target are swapped according to IsForward in the base class.
            project.AddLink(Link.LinkType, LinkSource, LinkTarget, false, true, null, null, null, null, false);
        }
    }
}

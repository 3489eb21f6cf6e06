/*
 * Collects links that could not be restored from a snapshot and hands them to a recovery dialog
 * service in one batch. Callers check each link with CanHandleLink, queue it with HandleLink, and
 * then call ShowDialog. ShowDialog turns the service's answer into a commit or rollback result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project.Clipboard;

namespace AlvaVio.Framework.Core.Services.Project.LinksRecovery
{
    public class LinksRecoveryDialogWrapper
    {
        private readonly ILinksRecoveryDialogService _service;
        private readonly bool _isLocal;

        private readonly List<RecoveryLinkBase> _links;

        public bool EnableUI => _service.EnableUI;
        public bool IsLocal => _isLocal;

        public LinksRecoveryDialogWrapper(ILinksRecoveryDialogService linksRecoveryDialogService, bool isLocalSnapshot)
        {
            _service = linksRecoveryDialogService;
            _isLocal = isLocalSnapshot;
            _links = new List<RecoveryLinkBase>();
        }

        public LinksRecoveryDialogResult ShowDialog()
        {
            // With nothing queued the service is never called and the result is CanCommit; only a
            // false answer from RecoverLinks gives NeedRollback.
            bool? isSuccess = null;
            if (_links.Count > 0)
                isSuccess = _service.RecoverLinks(_links);
            return isSuccess == false ? LinksRecoveryDialogResult.NeedRollback : LinksRecoveryDialogResult.CanCommit;
        }

        public bool CanHandleLink(LinkSnapshot linkSnapshot, bool isOtherFound)
        {
            if (_service == null)
                return false;
            if (!_service.EnableUI)
                return false;

            if (linkSnapshot == null)
                return false;

            if (linkSnapshot.RecoveryDialogIgnoreLink)
                return false;

            // Root-to-root links qualify only when they carry a link-as-instance.
            if (linkSnapshot.InnerType == InnerLinkType.RootToRoot && !linkSnapshot.HasLinkAsInstance)
                return false;

            if (_service.RecoveryLinkTypes == null)
                return false;
            var storageLinkType = _service.RecoveryLinkTypes.FirstOrDefault(x => x.TypeName == linkSnapshot.LinkType.TypeName);
            // A link type the service doesn't list is still accepted when no other item was found,
            // or when the snapshot sets UseLinksRecovery; it is refused only when both of these
            // fail.
            if (storageLinkType == null && isOtherFound && !linkSnapshot.UseLinksRecovery)
                return false;

            return true;
        }

        public void HandleLink(LinkSnapshot link, ItemInstance newItem, long snapshotItemId, string otherItemFullName, ItemInstance otherItem, bool isRoot, Action<ItemInstance> afterAddLinkAsInstance)
        {
            // Link-as-instance snapshots take priority. Otherwise a found item is used directly,
            // and when no item was found only its full name is kept. A null callback becomes a
            // no-op.
            if (link.HasLinkAsInstance)
                _links.Add(new RecoveryLinkAsInstance(link, newItem, snapshotItemId, isRoot, _service.UsageParamTypes, afterAddLinkAsInstance ?? (_ => { })));
            else if (otherItem != null)
                _links.Add(new RecoveryLink(link, newItem, snapshotItemId, otherItem, isRoot));
            else
                _links.Add(new RecoveryLink(link, newItem, snapshotItemId, otherItemFullName, isRoot));
        }
    }
}

/*
 * Restores a link that is stored as an item of its own, anchored at what LinksNodePath.FindOne
 * returns when started from either the new item or the other item. CanConnect checks that the
 * other item has the expected virtual type and that an anchor is found. For usage-parameter items
 * it also checks that they have no Backward links of the out-link type and share the same ancestor
 * three levels up with the new item. Connect repeats the anchor lookup, resolves the item and link
 * types by name, creates the link item and then notifies both ends.
 */
using System;
using System.Linq;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet.Interfaces;
using AlvaVio.Framework.Core.Services.Project.Clipboard;

namespace AlvaVio.Framework.Core.Services.Project.LinksRecovery
{
    public class RecoveryLinkAsInstance : RecoveryLinkBase
    {
        private readonly LinkAsInstanceSnapshot _linkAsInstance;
        private readonly ItemType[] _usageParamTypes;

        private readonly Action<ItemInstance> _afterAdd;

        public RecoveryLinkAsInstance(LinkSnapshot link, ItemInstance newItem, long snapshotItemId, bool isRoot, ItemType[] usageParamTypes, Action<ItemInstance> afterAdd) : base(link, newItem, snapshotItemId, isRoot)
        {
            // Throws before any field is set when the snapshot has no link-as-instance; the other
            // item is then looked up by its virtual full name.
            if (link.LinkAsInstance == null)
                throw new ArgumentNullException();

            _linkAsInstance = link.LinkAsInstance;
            _usageParamTypes = usageParamTypes;
            _afterAdd = afterAdd;
            SetOtherItem(_linkAsInstance.VirtualFullName);
        }

        protected override bool CanConnect()
        {
            if (OtherItemFullDisplayName == null)
                return false;

            if (_otherItem == null)
                return false;

            if (_otherItem.ItemType.TypeName != _linkAsInstance.VirtualTypeName)
                return false;

            var isUsageParam = IsUsageParam(_otherItem);
            // This anchor is where the link item will be added; it is not the base LinkSource,
            // which is one end of the link.
            var linkSource = _linkAsInstance.StartLinksNodePathFromCopiedItem
                                 ? _linkAsInstance.LinksNodePath.FindOne(NewItem, null) : 
                                   _linkAsInstance.LinksNodePath.FindOne(_otherItem, null);

            if (linkSource == null)
                return false;
            if (isUsageParam && HasInputs(_otherItem))
                return false;
            if (isUsageParam && !AreInSameAlgo(NewItem, _otherItem))
                return false;

            return true;
        }

        private bool AreInSameAlgo(ItemInstance newItem, ItemInstance otherItem)
        {
            // The ancestor three parents up is compared by Id; a missing ancestor on either side
            // fails the check.
            var newItemAlgo = newItem?.Parent?.Parent?.Parent;
            var otherItemAlgo = otherItem?.Parent?.Parent?.Parent;
            if (otherItemAlgo == null)
                return false;
            if (newItemAlgo == null)
                return false;
            if (otherItemAlgo.Id != newItemAlgo.Id)
                return false;
            return true;
        }

        private bool HasInputs(ItemInstance otherItem)
        {
            // Counts links of the out-link type whose direction, seen from otherItem, is Backward;
            // a single such link is enough to refuse.
            var ownInputsCount = otherItem.Links.Where(x => x.LinkType.TypeName == _linkAsInstance.OutLinkTypeName)
                                          .Where(x => x.GetDirection(otherItem) == LinkDirection.Backward)
                                          .Count();
            return ownInputsCount > 0;
        }

        private bool IsUsageParam(ItemInstance otherItem)
        {
            // A null type list means no item counts as a usage parameter.
            if (_usageParamTypes == null)
                return false;
           
            var usageParamType = _usageParamTypes.FirstOrDefault(x => x.TypeName == otherItem.ItemType.TypeName);
            if (usageParamType == null)
                return false;
            return true;
        }

        protected override void Connect()
        {
            var project = NewItem.ProjectInstance;

            var linkSource = _linkAsInstance.StartLinksNodePathFromCopiedItem
                                 ? _linkAsInstance.LinksNodePath.FindOne(NewItem, null)
                                 : _linkAsInstance.LinksNodePath.FindOne(_otherItem, null);
            var asInstanceType = TypesManager.Instance.GetItemType(_linkAsInstance.TypeName);
            var inLinkType = TypesManager.Instance.GetLinkType(_linkAsInstance.InLinkTypeName);
            var outLinkType = TypesManager.Instance.GetLinkType(_linkAsInstance.OutLinkTypeName);
            var linkAsInstance = project.ManagementService.AddLinkAsItemInstance(linkSource, asInstanceType, inLinkType, outLinkType, LinkSource, LinkTarget);
            // Each end is notified only if it exposes IValueTypeService.
            LinkSource.GetService<IValueTypeService>()?.NotifyConnectedTargets();
            LinkTarget.GetService<IValueTypeService>()?.NotifyConnectedTargets();
            // Receives the created link item; HandleLink in the wrapper replaces a null callback
            // with a no-op.
            _afterAdd?.Invoke(linkAsInstance);
        }
    }
}

/*
 * Captures one item for the clipboard: its id, type, full reference name, copyable properties,
 * links and, when the owning ItemsSnapshot asks for children, recursive snapshots of its ordered
 * children. It is built from a live ItemInstance or rebuilt from a transfer DTO; in the DTO case
 * links are restored only when a project is given and each link DTO converts. The finished tree
 * can be walked to skip group items or searched for an id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Dto;
using AlvaVio.Library;
using AlvaVio.Framework.Core.Common;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard
{
    public class ItemSnapshot
    {
        private readonly long _itemId;
		private readonly string _itemFullRefName;
        private ItemType _itemType;
		
        private readonly List<PropertySnapshot> _props;
        private readonly List<LinkSnapshot> _links;
        private readonly List<ItemSnapshot> _childs;

        /// <summary>
        /// Header-only snapshot: Props, Links and Childs stay null.
        /// </summary>
        public ItemSnapshot(ItemInstance item)
        {
            _itemId = item.Id;
            _itemType = item.ItemType;
			_itemFullRefName = item.FullRefName;
		}

        public ItemSnapshot(ItemInstance item, ItemsSnapshot itemsSnapshot, bool recoveryDialogIgnoreLink = false)
        {
            _itemId = item.Id;
            _itemType = item.ItemType;
            _itemFullRefName = item.FullRefName;
            // Properties marked NonSerialized or DenyCopy are left out of the copy.
            _props = item.GetProperties().Where(prop => !prop.PropertyType.NonSerialized && !prop.PropertyType.DenyCopy).Select(prop => new PropertySnapshot(prop)).ToList();
            // Each LinkSnapshot receives the whole ItemsSnapshot and recoveryDialogIgnoreLink;
            // children are built without that flag, so it applies only to this item.
            _links = item.LinksExceptOwn.Select((link, linkIndex) => new LinkSnapshot(link, item, itemsSnapshot, recoveryDialogIgnoreLink)).ToList();
            if (itemsSnapshot.AddChilds)
            {
                _childs = item.OrderedChilds.Select(child => new ItemSnapshot(child, itemsSnapshot)).ToList();
            }
        }

        public ItemSnapshot(ItemSnapshotDto itemDto, ItemsSnapshot itemsSnapshot, ProjectInstance projectInstance)
        {
            if (itemDto == null) throw new ArgumentNullException("ItemSnapshot ctor");
            _itemId = itemDto.ItemId;
            // The type is resolved by name through TypesManager; props, children and links stay
            // null when the matching DTO list is null.
            _itemType = TypesManager.Instance.GetItemType(itemDto.ItemTypeName);
            _itemFullRefName = itemDto.ItemFullRefName;
            _props = itemDto.Props?.Select(persistProp => persistProp.ToSnapshot()).ToList();
            if (itemsSnapshot.AddChilds)
            {
                _childs = itemDto.Childs?.Select(child => new ItemSnapshot(child, itemsSnapshot, projectInstance)).ToList();
            }
            // Without a project, links stay null; with one, link DTOs whose TryToSnapshot fails
            // are dropped silently.
            if (projectInstance == null) return;
            _links = itemDto.Links?.Select(linkDto =>
            {
                LinkSnapshot linkSnapshot;
                bool ok = linkDto.TryToSnapshot(projectInstance, out linkSnapshot);
                return new Tuple<bool, LinkSnapshot>(ok, linkSnapshot);
            }).Where(tuple => tuple.Item1).Select(tuple => tuple.Item2).ToList();
        }

        public List<ItemSnapshot> Childs
        {
            get { return _childs; }
        }

        public List<LinkSnapshot> Links
        {
            get { return _links; }
        }

        public List<PropertySnapshot> Props
        {
            get { return _props; }
        }

        public ItemType ItemType
        {
            get { return _itemType; }
            set { _itemType = value; }
        }

        public long ItemId
        {
            get { return _itemId; }
        }

		public string ItemFullRefName
		{
			get { return _itemFullRefName; }
		}

        /// <summary>
        /// Yields this item unless it is a group, then recurses into children depth-first. Example:
        /// group G holding A and group H with B yields A, then B.
        /// </summary>
        public IEnumerable<ItemSnapshot> UngrouppedRoots
        {
            get
            {
                if (ItemType != CommonItems.GroupItem)
                    yield return this;
                if (_childs == null)
                    yield break;
                foreach (var child in _childs)
                    foreach (var root in child.UngrouppedRoots)
                        yield return root;
            }
        }

        public override string ToString()
        {
            return string.Format("{0} ({1})", ItemId, ItemType.TypeName);
        }

        /// <summary>
        /// True for this item's own id or any descendant's; with no children captured only the own
        /// id matches.
        /// </summary>
        public bool HasChild(long itemId)
        {
            if (ItemId == itemId) return true;
            return _childs != null && _childs.Any(snapshot => snapshot.HasChild(itemId));
        }
    }
}

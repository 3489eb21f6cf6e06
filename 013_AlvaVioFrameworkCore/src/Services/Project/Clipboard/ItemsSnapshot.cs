/*
 * Snapshot of a whole clipboard selection: one ItemSnapshot per root plus a list of outside items
 * that the selection refers to. It is built either from live root items, whose ItemSnapshots
 * receive this instance while being built, or from a transfer DTO with a project used to resolve
 * links. AddExternalItem registers each outside item once, recording its path relative to the
 * first root's parent, and IsExternal tells whether an item lies outside both the roots and the
 * registered external items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Dto;
using AlvaVio.Library;
using AlvaVio.Framework.Core.Services.Base;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard
{
    public class ItemsSnapshot
    {
        /// <summary>
        /// One outside item referenced by the selection: its snapshot, parent path, full reference
        /// name, live instance and link definition.
        /// </summary>
        public class ExternalItemSnapshot
        {
            public ItemSnapshot Snapshot;
            public ItemXPath ParentPath;
            public string FullRefName;
            public ItemInstance Item;
            public LinkType.ExternalItemDef Def;
            public bool RecoveryDialogIgnore;
        }

        public readonly ItemInstance[] Roots;

        public readonly bool AddChilds;

        public List<ItemSnapshot> RootSnapshots;

        public readonly List<ExternalItemSnapshot> ExternalItems = new List<ExternalItemSnapshot>();
        
        public Func<long, LinkType, LinkDirection, ItemInstance> ExternalItemResolver;

        /// <summary>
        /// AddChilds is set before the loop because each ItemSnapshot reads it from this instance
        /// during construction.
        /// </summary>
        public ItemsSnapshot(ItemInstance[] roots, bool addChilds)
        {
            Roots = roots;
            AddChilds = addChilds;
            RootSnapshots = new List<ItemSnapshot>();

            foreach (var root in roots)
            {
                RootSnapshots.Add(new ItemSnapshot(root, this));
            }
        }

        /// <summary>
        /// Rejects a null DTO or one without roots; Roots stays null here, and a null ExternalItems
        /// list counts as empty.
        /// </summary>
        public ItemsSnapshot(ItemsSnapshotDto dto, ProjectInstance projectInstance)
        {
            if (dto == null)
                throw new ArgumentException("wcf dto null");
            if (dto.RootSnapshots == null || dto.RootSnapshots.Length == 0)
                throw new ArgumentException("wcf dto root snapshots null");
            AddChilds = dto.AddChilds;
            RootSnapshots = new List<ItemSnapshot>();
            foreach (var rootSnapshotDto in dto.RootSnapshots)
            {
                var root = new ItemSnapshot(rootSnapshotDto, this, projectInstance);
                RootSnapshots.Add(root);
            }
            foreach (var externalItemSnapshotDto in (dto.ExternalItems ?? Enumerable.Empty<ExternalItemSnapshotDto>()))
            {
                var externalItemSnaphot = ExternalItemSnapshotDtoHelper.ToSnaphot(externalItemSnapshotDto, this, projectInstance);
                ExternalItems.Add(externalItemSnaphot);
            }
        }
        
        /// <summary>
        /// An item is external unless some root or registered external item reports it through
        /// IsChild.
        /// </summary>
        public bool IsExternal(ItemInstance item)
        {
            if (Roots.Any(root => root.IsChild(item)))
            {
                return false;
            }
            if (ExternalItems.Any(externalItem => externalItem.Item.IsChild(item)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Items match by reference: a repeat call only fills Def when it was null, keeping the
        /// existing snapshot and flag. Example: a call with no def, then one with def D, leaves one
        /// entry whose Def is D.
        /// </summary>
        public void AddExternalItem(ItemInstance externalItem, LinkType.ExternalItemDef externalItemDef, bool recoveryDialogIgnore = false)
        {
            var externalItemCtx = ExternalItems.FirstOrDefault(eitem => ReferenceEquals(eitem.Item, externalItem));
            if (externalItemCtx != null)
            {
                if (externalItemCtx.Def == null && externalItemDef != null)
                    externalItemCtx.Def = externalItemDef;
                return;
            }
            var externalItemCtx2 = new ExternalItemSnapshot
                                  {
                                      Item = externalItem,
                                      Def = externalItemDef,
                                  };
            externalItemCtx2.Snapshot = new ItemSnapshot(externalItem, this, recoveryDialogIgnore);
            // Reads Roots[0], so it needs an instance built from at least one live root.
            externalItemCtx2.ParentPath = ItemXPath.GetRelativePath(Roots[0].Parent, externalItem.Parent);
            externalItemCtx2.FullRefName = externalItem.FullRefName;
            externalItemCtx2.RecoveryDialogIgnore = recoveryDialogIgnore;
            ExternalItems.Add(externalItemCtx2);
        }
    }
}

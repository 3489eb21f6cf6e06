/*
 * Turns the links and property values of copied items into plain data for the clipboard. The main
 * LinkSnapshot constructor takes a live link, the copied item at one end and the ItemsSnapshot
 * being filled. It decides whether the link stays inside the copy or crosses its boundary. It may
 * add the far item to that snapshot, or capture an intermediate virtual item as a
 * LinkAsInstanceSnapshot. The other constructors rebuild a snapshot from stored values, and
 * PropertySnapshot keeps a property type with its value.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard
{
    /// <summary>
    /// Describes the item that sits between the two ends of a link: its types, its in and out link
    /// types, its children and the path to the node holding it.
    /// </summary>
    public class LinkAsInstanceSnapshot
    {
        public ItemsSnapshot ChildrenSnapshot;
        public ItemXPath LinksNodePath;
        public bool StartLinksNodePathFromCopiedItem;
        public string VirtualFullName;

        public string TypeName;
        public string VirtualTypeName;
        public string InLinkTypeName;
        public string OutLinkTypeName;
    }

    public class LinkSnapshot
    {
        public readonly LinkType LinkType;
        public readonly long SourceId;
        public readonly long TargetId;
        public readonly InnerLinkType InnerType;
        public readonly bool RecoveryDialogIgnoreLink;
        public readonly LinkAsInstanceSnapshot LinkAsInstance;
        public readonly string WcfOtherItemFullNameIfMissing;
        public readonly bool UseLinksRecovery;

        public bool HasLinkAsInstance => LinkAsInstance != null;

        /// <summary>
        /// UseLinksRecovery is taken first from the copied item's link definitions of this type and
        /// direction. For boundary-crossing or pulled-in links it is checked again from the other
        /// end.
        /// </summary>
        public LinkSnapshot(LinkInstance link, ItemInstance copiedItem, ItemsSnapshot itemsSnapshot, bool recoveryDialogIgnoreLink = false)
        {
            LinkType = link.LinkType;
            SourceId = link.Source.Id;
            TargetId = link.Target.Id;
            var externalItem = link.GetOtherItem(copiedItem);
            RecoveryDialogIgnoreLink = recoveryDialogIgnoreLink;
            var linkDirection = link.GetDirection(copiedItem);
            UseLinksRecovery = copiedItem.GetService<LinksManagementService>().FindLinkDefs(externalItem.ItemType, linkDirection)
                                   .FirstOrDefault(def => def.Type == LinkType)?.UseLinksRecovery ?? false;
            // Links whose other end already lies inside the snapshot are inner. The early return
            // skips the reverse-direction recovery check at the end.
            if (!itemsSnapshot.IsExternal(externalItem))
            {
                InnerType = InnerLinkType.Inner;
                return;
            }
            else
            {
                // Unlike the recovery lookup above, this takes the first definition for the
                // direction whatever its link type.
                var linkDef = copiedItem.GetService<LinksManagementService>().FindLinkDefs(externalItem.ItemType, linkDirection).FirstOrDefault();
                var externalToOwn = link.LinkType.FindExternalItem(linkDirection, copiedItem, externalItem);

                // The far item joins the copy when the link type names an item to own or the
                // definition follows links in copy, so the link counts as inner.
                if (externalToOwn != null || (linkDef != null && linkDef.FollowLinkInCopy))
                {
                    InnerType = InnerLinkType.Inner;
                    if (HasExternalVirtualItem(link, itemsSnapshot))
                    {
                        // If the virtual item's shape does not fit, this yields null, and the far
                        // item is not added to the snapshot either.
                        LinkAsInstance = CreateLinkAsInstanceSnapshot(link, copiedItem, externalItem, itemsSnapshot);
                    }
                    else
                    {
                        // The last argument is true when there is no definition or it does not
                        // follow links, that is, when only externalToOwn caused the add.
                        itemsSnapshot.AddExternalItem(externalItem, externalToOwn, linkDef == null || !linkDef.FollowLinkInCopy);
                    }
                }
                else
                {
                    // Direction is seen from the copied item: if it is the source, the link runs
                    // from inside to outside.
                    InnerType = link.Source == copiedItem ? InnerLinkType.InnerToOuter : InnerLinkType.OuterToInner;
                }
            }

            // The far end's definitions are queried with the opposite direction, so either side
            // can enable recovery.
            if (!UseLinksRecovery)
                UseLinksRecovery = externalItem.GetService<LinksManagementService>().
                                       FindLinkDefs(copiedItem.ItemType, linkDirection == LinkDirection.Forward ? LinkDirection.Backward : LinkDirection.Forward)
                                       .FirstOrDefault(def => def.Type == LinkType)?.UseLinksRecovery == true;
        }

        /// <summary>
        /// Leaves the recovery flags false and LinkAsInstance null.
        /// </summary>
        public LinkSnapshot(LinkType linkType, long sourceId, long targetId, InnerLinkType innerLinkType)
        {
            LinkType = linkType;
            SourceId = sourceId;
            TargetId = targetId;
            InnerType = innerLinkType;
        }

        public LinkSnapshot(LinkType linkType, long sourceId, long targetId, InnerLinkType innerLinkType, bool recoveryDialogIgnoreLink, LinkAsInstanceSnapshot linkAsInstance, string wcfOtherItemFullNameIfMissing, bool useLinksRecovery)
            : this(linkType, sourceId, targetId, innerLinkType)
        {
            RecoveryDialogIgnoreLink = recoveryDialogIgnoreLink;
            LinkAsInstance = linkAsInstance;
            WcfOtherItemFullNameIfMissing = wcfOtherItemFullNameIfMissing;
            UseLinksRecovery = useLinksRecovery;
        }

        /// <summary>
        /// True only when the link has a virtual item and that item lies outside the snapshot.
        /// </summary>
        private bool HasExternalVirtualItem(LinkInstance link, ItemsSnapshot itemsSnapshot)
        {
            var hasExternalVirtualItem = link.VirtualItem != null && itemsSnapshot.IsExternal(link.VirtualItem);
            return hasExternalVirtualItem;
        }

        /// <summary>
        /// Returns null unless the other item has exactly one incoming and one outgoing link
        /// besides its own.
        /// </summary>
        private LinkAsInstanceSnapshot CreateLinkAsInstanceSnapshot(LinkInstance link, ItemInstance item, ItemInstance otherItem,
                                                                    ItemsSnapshot itemsSnapshot)
        {
            string inLinkTypeName;
            string outLinkTypeName;
            if (!TryGetInOutTypes(otherItem, out inLinkTypeName, out outLinkTypeName))
                return null;

            var isPathStartCopiedItem = IsPathStartCopiedItem(item, link.VirtualItem, otherItem);
            // The path to the other item's parent is relative to whichever item
            // IsPathStartCopiedItem chose as the start.
            var linksNodePath = isPathStartCopiedItem ? ItemXPath.GetRelativePath(item, otherItem.Parent) : ItemXPath.GetRelativePath(link.VirtualItem, otherItem.Parent);
            var snapshot = new LinkAsInstanceSnapshot
                               {
                                   ChildrenSnapshot = otherItem.HasChilds ? new ItemsSnapshot(otherItem.Childs.ToArray(), true) : null, 
                                   VirtualFullName = link.VirtualItem.FullName,
                                   LinksNodePath = linksNodePath,
                                   StartLinksNodePathFromCopiedItem = isPathStartCopiedItem,
                                   TypeName = otherItem.ItemType.TypeName,
                                   VirtualTypeName = link.VirtualItem.ItemType.TypeName,
                                   InLinkTypeName = inLinkTypeName,
                                   OutLinkTypeName = outLinkTypeName,
                               };
            return snapshot;
        }

        /// <summary>
        /// Needs exactly two links, in either order: one ending at otherItem gives the in type, one
        /// starting from it gives the out type. For example, [X→other, other→Y] gives in = first
        /// link's type and out = second link's type.
        /// </summary>
        private bool TryGetInOutTypes(ItemInstance otherItem, out string inLinkTypeName, out string outLinkTypeName)
        {
            inLinkTypeName = null;
            outLinkTypeName = null;
            var links = otherItem.LinksExceptOwn.ToArray();
            if (links.Length != 2)
                return false;

            var first = links[0];
            var second = links[1];
            if (first.Target.Equals(otherItem) && second.Source.Equals(otherItem))
            {
                inLinkTypeName = first.LinkType.TypeName;
                outLinkTypeName = second.LinkType.TypeName;
            }

            if (second.Target.Equals(otherItem) && first.Source.Equals(otherItem))
            {
                inLinkTypeName = second.LinkType.TypeName;
                outLinkTypeName = first.LinkType.TypeName;
            }

            return !string.IsNullOrEmpty(inLinkTypeName) && !string.IsNullOrEmpty(outLinkTypeName);
        }

        /// <summary>
        /// Checks up to three nodes: the connection's grandparent, then its Parameters child, then
        /// its Elements child or else its Scheme child. The first node for which IsChild holds for
        /// exactly one of the two items decides the answer, true if that item is the copied one. A
        /// missing node or an undecided one moves on to the next, and false is the default.
        /// </summary>
        private bool IsPathStartCopiedItem(ItemInstance copiedItem, ItemInstance virtualItem, ItemInstance connection)
        {
            Func<ItemInstance, bool?> f = node =>
                {
                    if (node == null)
                        return null;
                    var isCopiedItem = node.IsChild(copiedItem);
                    var isVirtualItem = node.IsChild(virtualItem);
                    if (isVirtualItem && !isCopiedItem)
                        return false;
                    if (isCopiedItem && !isVirtualItem)
                        return true;
                    return null;
                };
            ItemInstance parametersNode = connection.Parent.Parent;
            return f(parametersNode)
                   ?? f(parametersNode.Childs.FirstOrDefault(x => x.RefName == "Parameters"))
                   ?? f(parametersNode.Childs.FirstOrDefault(x => x.RefName == "Elements") ?? parametersNode.Childs.FirstOrDefault(x => x.RefName == "Scheme")) ?? false;
        }

        /// <summary>
        /// True for links whose one end lies outside the copied set.
        /// </summary>
        public bool IsExternal => InnerType == InnerLinkType.InnerToOuter || InnerType == InnerLinkType.OuterToInner;

        /// <summary>
        /// For Source 5 and Target 9, 5 gives 9 and 9 gives 5; an id matching neither end gives 5.
        /// </summary>
        public long GetOtherId(long itemId)
        {
            return SourceId != itemId ? SourceId : TargetId;
        }

        public override string ToString()
        {
            return $"{InnerType} : {SourceId} {LinkType.TypeName} {TargetId}";
        }
    }

    /// <summary>
    /// Keeps a property's type and value apart from the live instance.
    /// </summary>
    public class PropertySnapshot
    {
        public readonly PropertyType PropertyType;
        public readonly object Value;

        public PropertySnapshot(PropertyInstance prop)
        {
            PropertyType = prop.PropertyType;
            Value = prop.Value;
        }

        public PropertySnapshot(PropertyType propType, object value)
        {
            PropertyType = propType;
            Value = value;
        }

        public override string ToString()
        {
            return $"{PropertyType.TypeName} : {Value}";
        }
    }
}

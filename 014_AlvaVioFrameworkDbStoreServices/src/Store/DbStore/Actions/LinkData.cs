/*
 * Records a link change between two stored items. LinkDataKey identifies a link by source id,
 * target id and link type, and LinkData adds the kind of action. LinkData inherits the key's
 * equality, so two LinkData records that differ only in ActionType compare equal.
 */
using System;
using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.DbStore.Services.Store.DbStore.Actions
{
    public class LinkDataKey : IEquatable<LinkData>
    {
		/// <summary>
		/// Compared by reference in Equals, so equality needs the very same LinkType instance.
		/// </summary>
		public LinkType LinkType;
        public long SourceId;
        public long TargetId;

        public LinkDataKey() { }

        public LinkDataKey(long sourceId, long targetId, LinkType linkType)
        {
            SourceId = sourceId;
            TargetId = targetId;
            LinkType = linkType;
        }

        public bool Equals(LinkData other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return ReferenceEquals(other.LinkType, LinkType) && other.SourceId == SourceId && other.TargetId == TargetId;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // The runtime type must be exactly LinkData; any other type compares unequal.
            if (obj.GetType() != typeof(LinkData))
            {
                return false;
            }
            return Equals((LinkData)obj);
        }

        public override int GetHashCode()
        {
            var result = LinkType.GetHashCode();
            // Multiplying by 397 before each XOR spreads the fields across the hash. The casts
            // keep only the low 32 bits of each id.
            result = (result * 397) ^ (int) SourceId;
            result = (result * 397) ^ (int) TargetId;
            return result;
        }

        public override string ToString()
        {
            return $"{SourceId} {LinkType.DisplayName} {TargetId}";
        }
    }

    /// <summary>
    /// The same link can be keyed either by a full LinkData or by its LinkDataKey fields.
    /// </summary>
    public class LinkData : LinkDataKey
    {
        public EntryActionType ActionType;

        public LinkData() { }

        public LinkData(EntryActionType actionType, long sourceId, long targetId, LinkType linkType)
            : base(sourceId, targetId, linkType)
        {
            ActionType = actionType;
        }

        public override string ToString()
        {
            return $"{ActionType} : {base.ToString()}";
        }
    }
}

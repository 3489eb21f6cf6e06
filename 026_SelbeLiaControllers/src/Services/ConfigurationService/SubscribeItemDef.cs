/*
 * Describes a subscription by task index, item id and an optional path inside that item, and
 * serializes these as XML attributes. Equality and the hash code use only TaskIndex, ItemId and
 * PathInItem, so two definitions that differ only in TaskType count as equal and share a hash.
 */
namespace SelbeLia.Controllers.Services.ConfigurationService {
	using System;
	using SelbeLia.Scheme.Helper;
	using System.Xml.Serialization;

	public class SubscribeItemDef : IEquatable<SubscribeItemDef> {
		/// <summary>
		/// Defaults to no path and the POU task type.
		/// </summary>
		public SubscribeItemDef(int itemId, short taskIndex) : this(itemId, taskIndex, null, ItemTaskType.POU) { }

		public SubscribeItemDef(int itemId, short taskIndex, string pathInItem, ItemTaskType taskType = ItemTaskType.POU) {
			this.ItemId = itemId;
			this.TaskIndex = taskIndex;
			this.PathInItem = pathInItem;
			this.TaskType = taskType;
		}

		[XmlAttribute]
		public short TaskIndex;
		public readonly int ItemForValueTypeId;
		[XmlAttribute]
		public int ItemId;
		[XmlAttribute]
		public string PathInItem;
		[XmlAttribute]
		public ItemTaskType TaskType;

		public override string ToString() {
			return $"[ItemId={ItemId} Task={TaskIndex} Path={PathInItem}]";
		}

		#region Equals, GetHashCode

		public bool Equals(SubscribeItemDef other) {
			if (ReferenceEquals(null, other))
				return false;
			if (ReferenceEquals(this, other))
				return true;
			return other.TaskIndex == this.TaskIndex && other.ItemId == this.ItemId && object.Equals(other.PathInItem, this.PathInItem);
		}

		public override bool Equals(object obj) {
			if (ReferenceEquals(null, obj))
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			// Requires an exact type match, so an instance of a derived class never equals a
			// SubscribeItemDef.
			if (obj.GetType() != typeof(SubscribeItemDef))
				return false;
			return Equals((SubscribeItemDef)obj);
		}

		public override int GetHashCode() {
			unchecked {
				int result = this.TaskIndex.GetHashCode();
				// The 397 multiplier mixes the fields together. A null path adds 0, which fits
				// object.Equals treating two null paths as equal.
				result = (result * 397) ^ this.ItemId;
				result = (result * 397) ^ (PathInItem != null ? PathInItem.GetHashCode() : 0);
				return result;
			}
		}

		#endregion

	}
}

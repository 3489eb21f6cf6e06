/*
 * Identifies one pin of an item together with a state number, and gives it a colon-separated short
 * string that ParseStringShort reads back. Values are built from a PinIDInItem with an explicit
 * state, from a TARGET_PIN_ID with state 0 and external item pin type, or by parsing. Equality and
 * hashing cover all five fields, so the struct works as a dictionary or hashtable key.
 */
using System;
using SelbeLiaLib;
using SelbeLia.Hlp;

namespace SelbeLia.Interfaces
{
    [Serializable]
    public struct TARGET_PIN_ID_STATE
    {
        public Int64 StateID;
        public Int32 lItemID;
        public Int32 lIndexInItem;
        public PinTypes pt;
        public EItemPinType ItemPinType;

        public string StringShort
        {
            get
            {
                // The order is item, index, pin type, item pin type, state. For example, item 12,
                // index 3, pt 2, type 0 and state 7 give "12:3:2:0:7".
                return string.Format("{0}:{1}:{2}:{3}:{4}", lItemID, lIndexInItem, (int)pt, (int)ItemPinType, StateID);
            }
        }

        public static TARGET_PIN_ID_STATE CreateFromPinID(PinIDInItem id, Int64 stateId)
        {
            return new TARGET_PIN_ID_STATE
            {
                StateID = stateId, 
                lItemID = id.ItemID,
                lIndexInItem = id.IndexInItem,
                ItemPinType = (EItemPinType)id.ItemPinType,
                pt = id.PinType	
            };
        }

        /// <summary>
        /// A TARGET_PIN_ID has no state or item pin type, so StateID is 0 and ItemPinType is fixed
        /// to ipitExternal.
        /// </summary>
        public static TARGET_PIN_ID_STATE CreateFromTargetPinID(TARGET_PIN_ID id)
        {
            return new TARGET_PIN_ID_STATE
            {
                StateID = 0,
                lItemID = id.lItemID,
                lIndexInItem = id.lIndexInItem,
                ItemPinType = EItemPinType.ipitExternal,
                pt = id.pt
            };
        }

        /// <summary>
        /// Only the item ID part is required. Missing trailing parts default to index 0, pin type
        /// 1, item pin type 0 and state 0, so "12" parses as 12:0:1:0:0. A non-numeric part makes
        /// Parse throw, and a null string fails at Split.
        /// </summary>
        public static TARGET_PIN_ID_STATE ParseStringShort(string s)
        {
            string[] arr1 = s.Split(':');
            return new TARGET_PIN_ID_STATE
            {
                StateID = (arr1.Length > 4) ? Int64.Parse(arr1[4]) : 0,
				lItemID = Int32.Parse(arr1[0]),
                lIndexInItem = (arr1.Length > 1) ? Int32.Parse(arr1[1]) : 0,
                ItemPinType = (EItemPinType)((arr1.Length > 3) ? Int32.Parse(arr1[3]) : 0),
                pt = (PinTypes)((arr1.Length > 2) ? Int32.Parse(arr1[2]) : 1)
            };
        }


        #region Equals
        public bool Equals(TARGET_PIN_ID_STATE other)
        {
            return
                StateID == other.StateID
                && lItemID == other.lItemID
                && lIndexInItem == other.lIndexInItem
                && pt == other.pt
                && ItemPinType == other.ItemPinType;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            return obj is TARGET_PIN_ID_STATE && Equals((TARGET_PIN_ID_STATE)obj);
        }

        /// <summary>
        /// Mixes the same five fields that Equals compares, so equal values hash equally. In an
        /// unchecked context the multiplications wrap on overflow.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = StateID.GetHashCode();
            hashCode = (hashCode * 397) ^ lItemID;
            hashCode = (hashCode * 397) ^ lIndexInItem;
            hashCode = (hashCode * 397) ^ (int)pt;
            hashCode = (hashCode * 397) ^ (int)ItemPinType;

            return hashCode;
        }
        #endregion

        public override string ToString()
        {
            return string.Format("{0}: {1}, {2}: {3}, {4}: {5}, {6}: {7}, {8}: {9}", "StateID", StateID, "lItemID", lItemID, "lIndexInItem", lIndexInItem, "pt", pt, "ItemPinType", ItemPinType);
        }
    }
}

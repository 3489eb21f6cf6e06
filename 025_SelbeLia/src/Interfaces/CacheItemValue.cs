using System;

namespace SelbeLia.Interfaces
{
    /// <summary>
    /// A cached item value with its time, quality and cache flags.
    /// </summary>
    [Serializable]
    public class CacheItemValue
    {
        public DateTime Time { get; set; }
        public object Value { get; set; }
        public uint Quality { get; set; }
        public CacheItemValueFlags Flags { get; set; }
    }

    /// <summary>
    /// Key of a cached value: the item and the object state it belongs to.
    /// </summary>
    [Serializable]
    public struct ItemAndStateID
    {
        public ItemAndStateID(int itemID, long stateID)
            : this()
        {
            ItemID = itemID;
            StateID = stateID;
        }

        public int ItemID { get; private set; }
        public long StateID { get; private set; }
    }
}

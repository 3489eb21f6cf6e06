using System;

namespace SelbeLia.Services
{
    /// <summary>
    /// A stored settings entry: which item and kind it is for, when it was changed, its value.
    /// </summary>
    [Serializable]
    public class SettingsInfo<T>
    {
        public int ItemID { get; set; }
        public SettingsType TypeID { get; set; }
        public DateTime TimeOfChange { get; set; }
        public T Value { get; set; }
    }

    /// <summary>
    /// Key of an entry in the settings change queue.
    /// </summary>
    [Serializable]
    public struct SettingsID
    {
        public SettingsID(int itemID, SettingsType typeID)
            : this()
        {
            ItemID = itemID;
            TypeID = typeID;
        }

        public int ItemID { get; private set; }
        public SettingsType TypeID { get; private set; }
    }

    /// <summary>
    /// Value of an entry in the settings change queue.
    /// </summary>
    [Serializable]
    public class SettingsValue
    {
        public DateTime TimeOfChange { get; set; }
        public string Value { get; set; }
    }
}

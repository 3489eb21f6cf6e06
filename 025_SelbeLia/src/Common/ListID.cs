namespace SelbeLia.Common
{
    /// <summary>
    /// Lists of named entries that an object keeps among its properties (INumPropertiesHlp
    /// GetPropertyList, AddListProperty); the number is the list's key in the property store.
    /// </summary>
    public enum ListID
    {
        MnemoInfo = 0,
        JournalInfo = 1,
        JournalTypes = 2,
        AlarmCategories = 3,
    }
}

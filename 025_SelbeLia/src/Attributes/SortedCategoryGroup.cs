namespace SelbeLia.Attributes
{
    /// <summary>
    /// Number of sorted categories in a group of settings (the maxOrder of LSortedCategory), so
    /// that the categories of one group sort among themselves.
    /// </summary>
    public static class SortedCategoryGroup
    {
        /// <summary>
        /// Object call settings: instance lists, instance data.
        /// </summary>
        public const int OcManager = 2;
    }
}

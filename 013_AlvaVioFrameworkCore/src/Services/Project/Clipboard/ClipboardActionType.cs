namespace AlvaVio.Framework.Core.Services.Project.Clipboard
{
    /// <summary>
    /// Clipboard operation being performed on project items.
    /// </summary>
    public enum ClipboardActionType
    {
        Copy,

        Paste,

        Duplicate,

        Delete,

        /// <summary>
        /// Paste placed at the mouse (context menu) point.
        /// </summary>
        PasteAtMouseCoords,

        /// <summary>
        /// Paste shifted by grid cells from the items' own places.
        /// </summary>
        PasteCellsAtMouseCoords
    }
}

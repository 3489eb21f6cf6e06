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

        Delete
    }
}

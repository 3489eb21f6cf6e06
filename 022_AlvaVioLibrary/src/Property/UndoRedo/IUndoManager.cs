namespace AlvaVio.Library.Property.UndoRedo
{
    /// <summary>
    /// Владелец истории отмены действий.
    /// </summary>
    public interface IUndoManager
    {
        UndoCollection UndoStack { get; }

        UndoCollection RedoStack { get; }
    }

    /// <summary>
    /// Что делать, когда история отмены переполнена.
    /// </summary>
    public enum UndoStackOverflowAction
    {
        /// <summary>
        /// Затирать самые старые записи.
        /// </summary>
        Затирать
    }
}

/*
 * Kind of action notification: new action, undo or redo.
 */
namespace AlvaVio.Framework.Core.Services.Project.UndoRedo
{
    public enum NotifyActionEventType
    {
        NewAction,

        Undo,

        Redo,
    }
}

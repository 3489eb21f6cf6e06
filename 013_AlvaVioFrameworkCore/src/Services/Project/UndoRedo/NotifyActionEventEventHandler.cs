/*
 * Handler signature for undo/redo action notifications with NotifyActionEventEventArgs.
 */
namespace AlvaVio.Framework.Core.Services.Project.UndoRedo
{
    public delegate void NotifyActionEventEventHandler(object sender, NotifyActionEventEventArgs e);
}

namespace AlvaVio.Framework.Core.Services.Project.ProjectDialog
{
    /// <summary>
    /// Options of the dialog shown when projects change folder; None means nothing was chosen.
    /// </summary>
    public enum MoveProjectsDialogOption
    {
        Move,
        DontMove,
        Cancel,
        None,
    }
}

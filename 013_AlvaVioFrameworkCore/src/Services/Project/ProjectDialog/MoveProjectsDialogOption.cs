namespace AlvaVio.Framework.Core.Services.Project.ProjectDialog
{
    /// <summary>
    /// Options of the dialog shown when projects change folder; None, the default value, means nothing was chosen.
    /// </summary>
    public enum MoveProjectsDialogOption
    {
        Move = 1,
        DontMove,
        Cancel,
        None = 0,
    }
}

/*
 * Result of the link recovery dialog: roll back changes or commit them.
 */
namespace AlvaVio.Framework.Core.Services.Project.LinksRecovery
{
    public enum LinksRecoveryDialogResult
    {
        NeedRollback,
        CanCommit
    }
}

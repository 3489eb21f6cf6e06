/*
 * Flags for an execution context; one bit disables cascade deletion of link items.
 */
namespace AlvaVio.Framework.Core.Services.Project.UndoRedo
{
    using global::System;

    [Flags]
    public enum ExecutionContextFlags
    {
        None = 0,

        DisableCascadeLinkItemDeleting = 0x01,
    }
}

namespace AlvaVio.Framework.Core.Services.Project.UndoRedo
{
    using System;

    [Flags]
    public enum ExecutionContextFlags
    {
        /// <summary>
        /// Turns off the cascade deletion of link items while this context runs.
        /// </summary>
        DisableCascadeLinkItemDeleting = 0x01,
    }
}

/*
 * Handler signature for long-operation progress notifications with their event arguments.
 */
namespace AlvaVio.Framework.Core.Services.Project.LongOperations
{
    public delegate void NotifyLongOperationProgress(object sender, NotifyLongOperationProgressEventArgs e);
}

/*
 * Handler signature for long-operation notifications with NotifyLongOperationEventArgs.
 */
namespace AlvaVio.Framework.Core.Services.Project.LongOperations
{
    public delegate void NotifyLongOperation(object sender, NotifyLongOperationEventArgs e);
}

/*
 * Handler that receives the execution context and whether it succeeded.
 */
namespace AlvaVio.Framework.Core.Services.Project.UndoRedo
{
    public delegate void ExecutionContextEvent(ExecutionContext sender, bool success);
}

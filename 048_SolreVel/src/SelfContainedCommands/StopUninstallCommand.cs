/*
 * An admin service command configured with "u"; all of its behaviour comes from the base.
 */
namespace SolreVel.SelfContainedCommands
{
  public class StopUninstallCommand : AdminServiceCommandBase
  {
    public StopUninstallCommand() : base("u")
    {
    }
  }
}

/*
 * An admin service command configured with "i"; all of its behaviour comes from the base.
 */
namespace SolreVel.SelfContainedCommands {
  public class InstallStartCommand : AdminServiceCommandBase
  {
    public InstallStartCommand() : base("i")
    {
    }
  }
}

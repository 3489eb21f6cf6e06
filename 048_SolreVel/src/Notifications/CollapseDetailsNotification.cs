/*
 * Carries no data; sending it is the whole signal.
 */
using SoltaRio.Shared.Interfaces;

namespace SolreVel.Notifications
{
  public class CollapseDetailsNotification : INotification
  {
  }
}

/*
 * Carries whether nginx is running, as a local notification.
 */
using SoltaRio.Shared.Interfaces;

namespace SolreVel.LocalEvents
{
  public class NginxStateLocalNotification : INotification
  {
    public bool NginxIsRunning { get; set; }
  }
}

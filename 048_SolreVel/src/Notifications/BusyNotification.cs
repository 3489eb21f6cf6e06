/*
 * Asks for the busy state to be set to the given value, fixed when the notification is
 * constructed.
 */
using SoltaRio.Shared.Interfaces;

namespace SolreVel.Notifications
{
  public class BusyNotification : INotification
  {
    public bool DesiredIsBusy { get; private set; }

    public BusyNotification(bool desiredIsBusy)
    {
      DesiredIsBusy = desiredIsBusy;
    }
  }
}

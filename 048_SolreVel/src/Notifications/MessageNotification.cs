/*
 * Carries one text message, fixed when the notification is constructed.
 */
using SoltaRio.Shared.Interfaces;

namespace SolreVel.Notifications
{
  public class MessageNotification : INotification
  {
    public string Message { get; private set; }

    public MessageNotification(string message)
    {
      Message = message;
    }
  }
}

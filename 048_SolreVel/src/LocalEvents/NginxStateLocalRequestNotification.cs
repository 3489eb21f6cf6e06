/*
 * Asks for the nginx state, which is answered through the callback.
 */
using System;
using SoltaRio.Shared.Interfaces;

namespace SolreVel.LocalEvents
{
  public class NginxStateLocalRequestNotification : INotification
  {
    public Action<bool> Callback { get; set; }
  }
}

/*
 * Event data for a corrupted project, holding a message and the exception behind it, both fixed at
 * construction.
 */
using System;

namespace AlvaVio.Framework.Core.DataModel.Instances.Events
{
  public class NotifyProjectCorruptedEventArgs : EventArgs
  {
    public readonly string Message;
    public readonly Exception Exception;

    public NotifyProjectCorruptedEventArgs(string message, Exception exception)
    {
      Message = message;
      Exception = exception;
    }
  }
}

/*
 * Event data carrying one store action, set in the constructor and exposed read-only through
 * Action.
 */
using System;

namespace AlvaVio.Framework.Core.DataModel.Instances.Events
{
  public class NotifyStoreEventEventArgs : EventArgs
  {
    private readonly NotifyStoreAction _action;

    public NotifyStoreEventEventArgs(NotifyStoreAction action)
    {
      _action = action;
    }

    public NotifyStoreAction Action
    {
      get { return _action; }
    }
  }
}

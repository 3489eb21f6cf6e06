/*
 * Tracks the controller sessions of a running project and owns a lazily created StandaloneCycles
 * instance. AddController and RemoveController change the list under a lock and raise
 * ControllerSessionsChanged only when the list actually changed, whereas Stop always raises it.
 * Stop is the teardown path, also used by Dispose.
 */
using System;
using System.Collections.Generic;
using SelbeLia.Standalone;

namespace SelbeLia.Controllers.RT
{
  public class ProjectSession : IDisposable
  {
    private StandaloneCycles _rtCycles;
    private readonly List<ControllerSession> _controllerSessions = new List<ControllerSession>();
    public event EventHandler ControllerSessionsChanged;

    public event EventHandler ControllerStateUpdated;
    public void OnControllerStateUpdated()
    {
      var handler = ControllerStateUpdated;
      if (handler != null) handler(this, new EventArgs());
    }

    public ProjectSession()
    {
      // Runs once per session, turning off the debug manager flag on Cycles.CyclesStatistic.
      Cycles.CyclesStatistic.UseDebugManager = false;
    }

    public bool HasActiveSessions()
    {
      lock (_controllerSessions)
      {
        return _controllerSessions.Count > 0;
      }

    }

    public void InvokeControllersChanged(EventArgs e)
    {
      var handler = ControllerSessionsChanged;
      if (handler != null) handler(this, e);
    }

    /// <summary>
    /// Created on first read and kept until the session is discarded; Stop removes its contents but
    /// keeps the instance.
    /// </summary>
    public StandaloneCycles RTCycles
    {
      get
      {
        if (_rtCycles == null)
        {
          _rtCycles = new StandaloneCycles();
        }

        return _rtCycles;
      }
    }

    /// <summary>
    /// Order matters: cycles are stopped first, then each session is returned to design mode, the
    /// list is cleared and finally all cycles are removed. The loop walks a ToArray copy, so
    /// sessions leaving the list during ToDesign do not disturb the iteration.
    /// </summary>
    public void Stop()
    {
      if (_rtCycles != null)
        _rtCycles.StopAll();
      if (_controllerSessions != null)
      {
        foreach (var controllerSession in _controllerSessions.ToArray())
        {
          controllerSession.ToDesign();
        }

        _controllerSessions.Clear();
      }

      if (_rtCycles != null)
        _rtCycles.RemoveAll();

      InvokeControllersChanged(EventArgs.Empty);
    }

    /// <summary>
    /// A duplicate add is ignored with no event; the event fires after the lock is released.
    /// </summary>
    internal void AddController(ControllerSession controllerSession)
    {
      lock (_controllerSessions)
      {
        if (_controllerSessions.Contains(controllerSession))
          return;
        _controllerSessions.Add(controllerSession);
      }
      InvokeControllersChanged(EventArgs.Empty);
    }

    internal void RemoveController(ControllerSession controllerSession)
    {
      lock (_controllerSessions)
      {
        if (!_controllerSessions.Contains(controllerSession))
          return;
        _controllerSessions.Remove(controllerSession);
      }
      InvokeControllersChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Disposing is the same as calling Stop.
    /// </summary>
    public void Dispose()
    {
      Stop();
    }
  }
}

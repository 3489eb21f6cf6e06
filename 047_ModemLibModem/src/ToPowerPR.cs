namespace ModemLib.Modem {
  using System;
  using System.Threading;

  /// <summary>
  /// Механизмы сброса питания модема и корректировки времени при отсутствии связи с модемом
  /// </summary>
  public class ToPowerPR : IDisposable {
    private ModemWork mw;

    public ToPowerPR(ModemWork modemwork) {
      mw = modemwork;
    }
    /// <summary>
    /// Запускает механизм сброса питания модема по истечении заданного таймаута
    /// </summary>
    public void Start() {
      if (!mw.isDispose) {
        if (!isStart) {
          // A zero period turns the periodic restart off.
          if (mw.TimePowerPeriodicalRestart != 0) {
            isStart = true;
            // This is a one-shot timer; OnTimer stops it and ToPowerOffOn.Do() starts it again.
            timer = new Timer(OnTimer, null, mw.TimePowerPeriodicalRestart, Timeout.Infinite);
          }
        }
      }
    }
    /// <summary>
    /// Прерывает механизм сброса питания модема
    /// </summary>
    public void Stop() {
      if (isStart) {
        isStart = false;
        timer.Dispose();
        timer = null;
      }
    }
    private void OnTimer(object state) {
      // The callback runs on a thread-pool thread, so exceptions are only written to the trace.
      try {
        Stop();
        if (mw.TimePowerPeriodicalRestart != 0) {
          mw.toPowerOffOn.To();
          mw.Do();
        }
      }
      catch (Exception e) {
        System.Diagnostics.Trace.WriteLine(DateTime.Now.ToString("MM-dd HH:mm:ss.fff") + ". " + e.ToString());
      }
    }
    public void Dispose() {
      Stop();
    }
    private bool isStart = false;
    private Timer timer;
  }
}

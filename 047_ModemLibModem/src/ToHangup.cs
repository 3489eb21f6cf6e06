/*
 * Hangs up the modem by dropping DTR. Do then cancels pending port I/O, clears the buffers and
 * reports the disconnect once, and waitHangup lets Dispose wait up to one second for that hangup.
 */
namespace ModemLib.Modem {
  using System;
  using System.Threading;

  /// <summary>
  /// Описывает работу корректного отбоя модемом
  /// </summary>
  public class ToHangup : IDisposable {
    private ModemWork mw;

    public ToHangup(ModemWork modemwork) {
      mw = modemwork;
    }
    /// <summary>
    /// Производит отбой модемом.
    /// </summary>
    public void To() {
      if (!isTo) {
        // With carrier present, isTo records that DTR is already being dropped, so Do skips
        // repeating it, and waitHangup stays reset until Do runs; with no carrier there is nothing
        // to wait for.
        if (mw.stream.DCD) {
          isTo = true;
          waitHangup.Reset();
        }
        else {
          waitHangup.Set();
        }
        mw.Trace_ModemState("DTR to OFF");
        mw.stream.DTR = false;
      }
    }
    /// <summary>
    /// Сделать отбой
    /// </summary>
    public void Do() {
      if (!isTo) {
        mw.stream.DTR = false;
        mw.Trace_ModemState("DTR to OFF");
      }
      mw.stream.CancelWrite();
      mw.stream.CancelRead();
      // Nothing in this class sets waitTimeout, so this is a 100 ms pause before the buffers are
      // cleared.
      waitTimeout.WaitOne(100, false);
      mw.stream.ClearTxBuf();
      mw.stream.ClearRxBuf();
      if (mw.isConnect) {
        mw.Trace_ModemState("Disconnected");
        mw.isConnect = false;
        if (!mw.isDispose) {
          mw.Trace_IModem("Disconnect()");
          mw.iModem.Disconnect();
        }
      }
      isTo = false;
      waitHangup.Set();
      mw.Do();
    }
    private bool isTo = false;
    private AutoResetEvent waitTimeout = new AutoResetEvent(false);
    private AutoResetEvent waitHangup = new AutoResetEvent(false);
    /// <summary>
    /// Выполняет завершение работы класса.
    /// </summary>
    public void Dispose() {
      // Производит отбой, если производился.
      if (mw.stream.DCD) {
        isTo = true;
        waitHangup.Reset();
      }
      else {
        waitHangup.Set();
      }
      mw.Trace_ModemState("DTR to OFF");
      mw.stream.DTR = false;
      waitHangup.WaitOne(1000, false); // Больше ждать нет смысла.
    }
  }
}

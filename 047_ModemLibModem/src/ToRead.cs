/*
 * Passes read requests to the serial stream while connected, choosing the byte-interval timeout by
 * isModem. Without a connection it completes at once with an empty buffer, and On hands the result
 * to iData.
 */
namespace ModemLib.Modem {

  /// <summary>
  /// Исполяет чтение данных
  /// </summary>
  public class ToRead : IOn {
    private ModemWork mw;

    public bool IsTo { get { return isTo; } }
    
    public ToRead(ModemWork modemwork) {
      mw = modemwork;
    }
    /// <summary>
    /// Читать данные
    /// </summary>
    /// <param name="rxsize">Размер буфера</param>
    /// <param name="timeoutReadTotal">Максимальное время ожидания в мсек.</param>
    /// <param name="state">Контекст</param>
    public void To(int rxsize, int timeoutReadTotal, object state) {
      isTo = true;
      if (mw.isConnect) {
        if (mw.isModem) {
          mw.stream.ToRead(rxsize, mw.TimeoutReadIntervalForModemConnect, timeoutReadTotal, new iOn(this, state));
        }
        else {
          mw.stream.ToRead(rxsize, mw.TimeoutReadIntervalForLine, timeoutReadTotal, new iOn(this, state));
        }
      }
      else {
        // With no connection the caller still gets EndRead, with a zero-length buffer, on this
        // same thread.
        On(new byte[0], state);
      }
    }
    public void On(byte[] rxbuf, object state) {
      isTo = false;
      // Skipped once ModemWork is disposing, though isTo is cleared either way.
      if (!mw.isDispose) {
        mw.Trace_IData("EndRead", rxbuf);
        mw.iData.EndRead(rxbuf, state);
      }
    }
    private bool isTo = false;
  }
}

/*
 * Passes writes to the serial stream while connected and reports completion to iData.EndWrite with
 * the caller's state; without a connection it completes at once without writing.
 */
namespace ModemLib.Modem {

  /// <summary>
  /// Исполяет запись данных
  /// </summary>
  public class ToWrite : IOn {
    private ModemWork mw;

    public bool IsTo { get { return isTo; } }
    
    public ToWrite(ModemWork modemwork) {
      mw = modemwork;
    }
    /// <summary>
    /// Записать в порт
    /// </summary>
    /// <param name="txbuf">Буфер записи</param>
    public void To(byte[] txbuf, object state) {
      isTo = true;
      if (mw.isConnect) {
        mw.stream.ToWrite(txbuf, new iOn(this, state));
      }
      else {
        On(new byte[0], state);
      }
    }
    public void On(byte[] txbuf, object state) {
      isTo = false;
      // Skipped once ModemWork is disposing.
      if (!mw.isDispose) {
        mw.Trace_IData("EndWrite", new byte[] {});
        mw.iData.EndWrite(state);
      }
    }
    private bool isTo = false;
  }
}

namespace ModemLib.Modem {
  using System;
  using System.Text;
  using System.Threading;

  /// <summary>
  /// Выполняет данную job в отдельном потоке. Потоком выступает вызывающий поток, job находится IsDo до вызова this.end().
  /// </summary>
  public class ToInit : IOn, IDisposable {
    private ModemWork mw;

    public bool IsTo { get { return isTo; } }
    public bool IsDo { get { return isDo; } }
    /// <summary>
    /// Событие, говорящее, что модем загрузился, DSR сигнал присутствует.
    /// </summary>
    public AutoResetEvent waitDsrOn = new AutoResetEvent(false);

    public ToInit(ModemWork modemwork) {
      mw = modemwork;
    }
    /// <summary>
    /// Поставить в очередь на выполнение
    /// </summary>
    public void To() {
      if (!isTo) {
        isTo = true;
        // The retry budget is loaded only when a new init is queued, so repeated To() calls do not
        // refill it.
        retry = mw.MaxErrorConnectedForPowerRestart;
      }
    }
    /// <summary>
    /// Выполнить инициализацию модема, пока не получить положительный ответ от модема.
    /// </summary>
    public void Do() {
      // The lock and the isDo flag allow only one init command in flight; Do() returns without
      // effect while ModemWork reports IsDo or after disposal.
      lock (this) {
        if (!mw.isDispose) {
          if (!mw.IsDo) {
            if (isTo) {
              if (!isDo) {
                isDo = true;
                mw.stream.ClearTxBuf();
                mw.stream.ClearRxBuf();
                if (!mw.isDispose) {
                  // S7 is given in seconds, so TimeoutWaitToConnected in ms is divided by 1000,
                  // for example 60000 gives "ATS7=60". Substring(2) drops the first two characters
                  // of ModemInitCommand, which is expected to start with "AT"; a shorter string
                  // throws.
                  mw.stream.ToWrite(System.Text.Encoding.ASCII.GetBytes(mw.Trace_ModemWrite("AT" + "S7=" + (mw.TimeoutWaitToConnected / 1000).ToString() + mw.ModemInitCommand.Substring(2) + "\r\n")), null);
                  mw.stream.ToRead(256, mw.TimeoutReadIntervalForModemCommand, mw.TimeoutWaitAnswerFromModemCommand, new iOn(this, null));
                }
              }
            }
          }
        }
      }
    }
    public void On(byte[] buf, object value) {
      // Удаляем нулевые байты, потмоу, что требуется конвертация в unicode.
      buf = ModemWork.RemoveZeroBytesAtTheEnd(buf);
      // Выполняем конвертацию и тестирование модема.
      switch (ModemWork.ModemAnswer(mw.Trace_ModemRead(System.Text.Encoding.ASCII.GetString(buf, 0, buf.Length)))) {
        case ModemAnswerCode.ANSWER_NULL: // Нет ответа, возможно плохо работает RS-232.
          End(FaultCode.ModemNotFound);
          break;
        case ModemAnswerCode.ANSWER_RING: // Запрещенный ответ сразу после работы com.read_modem().
          // A RING here is not an answer to the command, so the read is issued again instead of
          // ending.
          mw.stream.ToRead(256, mw.TimeoutReadIntervalForModemCommand, mw.TimeoutWaitAnswerFromModemCommand, new iOn(this, null));
          break;
        case ModemAnswerCode.ANSWER_OK: // Работает, если строка сформирована верно.
          if (mw.stream.DSR) {
            waitDsrOn.Set();
          }
          // OK alone is not enough; DSR must be present now or arrive within the command timeout.
          if (waitDsrOn.WaitOne(mw.TimeoutWaitAnswerFromModemCommand, false)) {
            End(FaultCode.ModemOk);
          }
          else {
            End(FaultCode.ModemError);
          }
          break;
        case ModemAnswerCode.ANSWER_ERROR: // Возможно в строке ошибка, либо модем требует другую строку.
          End(FaultCode.BadModemInitCommand);
          break;
        default: // Неверное определение, необходимо доработать.
          End(FaultCode.ModemError);
          break;
      }
    }
    private void End(FaultCode faultcode) {
      if (faultcode == FaultCode.ModemOk) {
        mw.Fault(faultcode);
        mw.Trace_ModemState("INIT OK");
        isTo = false;
      } else {
        // Failures only count down; the fault is reported and the budget refilled when it reaches
        // zero, for example with a budget of 3 every third failure reports. A zero budget would
        // wrap the uint and never report.
        retry--;
        if (retry == 0) {
          retry = mw.MaxErrorConnectedForPowerRestart;
          mw.Fault(faultcode);
          mw.Trace_ModemState("INIT ERROR");
          // Only GSM modules get a power cycle after repeated init failures.
          if (mw.isGSM) {
            mw.toPowerOffOn.To();
          }
        }
      }      
      // isDo is cleared before mw.Do() so the scheduler can start the next job, including a retry
      // of this init.
      isDo = false;
      mw.Do();
    }
    /// <summary>
    /// Завершает работу этого класса.
    /// </summary>
    public void Dispose() {
      waitDsrOn.Close();
    }
    private bool isTo = false;
    private bool isDo = false;
    private uint retry;
  }
}

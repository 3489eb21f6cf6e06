namespace ModemLib.Modem {
  using System;
  using System.Text;
  using System.Threading;

  /// <summary>
  /// Осуществляет сброс питания модема тремя сигналами: DTR, RTS, POWER.
  /// Выполняет данную job в отдельном потоке. Потоком выступает вызывающий поток, job находится IsDo до вызова this.end().
  /// </summary>
  public class ToPowerOffOn : IOn, IDisposable {
    private ModemWork mw;

    public bool IsTo { get { return isTo; } }
    public bool IsDo { get { return isDo; } }
    // Ожидание таймаутов
    private AutoResetEvent waitTimeout = new AutoResetEvent(false);

    public ToPowerOffOn(ModemWork modemwork) {
      mw = modemwork;
    }
    public void To() {
      if (!isTo) {
        isTo = true;
        // A power cycle always queues a fresh init, so the modem is set up again once power
        // returns.
        mw.toInit.To();
      }
    }
    /// <summary>
    /// Выполняет сброс питания модуля, предварительно отключив data-стрим.
    /// </summary>
    public void Do() {
      lock (this) {
        if (!mw.isDispose) {
          if (!mw.IsDo) {
            if (isTo) {
              if (!isDo) {
                isDo = true;
                mw.Trace_ModemState("POWER to OFF");
                  mw.toPowerPR.Stop();
                  // Restarting the periodic timer here pushes the next scheduled restart a full
                  // period past this one.
                  mw.toPowerPR.Start();

                mw.stream.ClearTxBuf();
                mw.stream.ClearRxBuf();
                // AT^SMSO asks the module to switch itself off; if it does not answer, On() still
                // runs the power-on steps.
                mw.stream.ToWrite(System.Text.Encoding.ASCII.GetBytes(mw.Trace_ModemWrite("AT^SMSO" + "\r\n")), null);
                mw.stream.ToRead(256, mw.TimeoutReadIntervalForModemCommand, mw.TimeoutWaitAnswerFromModemCommand, new iOn(this, null));
              }
            }
          }
        }
      }
    }
    public void On(byte[] buf, object value) {
      buf = ModemWork.RemoveZeroBytesAtTheEnd(buf);
      ModemAnswerCode result = ModemWork.ModemAnswer(mw.Trace_ModemRead(System.Text.Encoding.ASCII.GetString(buf, 0, buf.Length)));
      switch (result) {
        case ModemAnswerCode.ANSWER_RING: // Запрещенный ответ сразу после работы com.read_modem().
          mw.stream.ToRead(256, mw.TimeoutReadIntervalForModemCommand, mw.TimeoutWaitAnswerFromModemCommand, new iOn(this, null));
          return;
        case ModemAnswerCode.ANSWER_POWEROFF: // Команда выключения принята.
          // RTS to OFF
          mw.Trace_ModemState("RTS to OFF");
          mw.stream.RTS = false;
          // POWER is OFF
          mw.Trace_ModemState("POWER is OFF");
          mw.isPower = false;
          // The wait keeps the module off for TimePowerIsOff; Dispose sets this event to cut the
          // wait short.
          waitTimeout.WaitOne(mw.TimePowerIsOff, false);
          break;
        // Any other answer, or none, goes straight to the power-on sequence.
        default: // Ответа от модуля не будет, так как он выключен.
          break;
      }
      // POWER is ON
      mw.Trace_ModemState("POWER to ON");
      mw.isPower = true;
      mw.Trace_ModemState("DTR to ON");
      mw.stream.DTR = true;
      mw.Trace_ModemState("RTS to ON");
      mw.stream.RTS = true;
      // DTR and RTS are held up for timePowerOn and then DTR is released.
      waitTimeout.WaitOne(mw.timePowerOn, false);
      // DTR to OFF
      mw.Trace_ModemState("DTR to OFF");
      mw.stream.DTR = false;
      mw.stream.ClearTxBuf();
      mw.stream.ClearRxBuf();
      mw.Trace_ModemState("POWER is ON");
      isDo = false;
      isTo = false;
      // The connection error counter is reset after the power cycle, so the failures before it do
      // not trigger another one.
      mw.ErrorConnectCounter(true);
      mw.Do();
    }
    /// <summary>
    /// Завершает работу этого класса.
    /// </summary>
    public void Dispose() {
      waitTimeout.Set(); // Чтобы быстрее завершалось ожидание в On() мы заставляем waitTimeout сработать.
      waitTimeout.Set(); // И еще раз, так как сработает, только одно ожидание.
      waitTimeout.Close();
    }
    private bool isTo = false, isDo = false;
  }
}

/*
 * Dials a number. To stores the phone number and calls ModemWork.Do, which starts Do when the
 * modem is idle. Do raises DTR, writes ATD plus the number, and queues a read for the result. On
 * maps the reply. RING reads again, and CONNECT sets the connection flag. BUSY, NO ANSWER, NO
 * CARRIER and NO DIALTONE each end with their own result code, and anything else ends as
 * NoCarrier. End clears the flags; on failure it drops DTR and counts the failure. It then calls
 * ModemWork.Do and reports to IModem.EndDial.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Threading;
using AlvaVio.Library;
using ModemLib.ComPort;
using SelbeLia.Common;
namespace ModemLib.Modem
{
  public class ToDial : IOn, IDisposable
  {
    #region Variables

    private bool isTo;
    private bool isDo;
    private ModemWork mw;

    private string phone;

    public bool IsTo { get { return isTo; } }

    public bool IsDo { get { return isDo; } }

    public AutoResetEvent WaitDcdOn { get { return waitDcdOn; } }

    private AutoResetEvent waitDcdOn = new AutoResetEvent(false);
    private AutoResetEvent waitEnd = new AutoResetEvent(false);
    private AutoResetEvent waitWrite = new AutoResetEvent(false);

    #endregion

    /// <summary>
    /// Deal with modem
    /// </summary>
    /// <param name="modemwork">Специальный объект</param>
    public ToDial(ModemWork modemwork) { mw = modemwork; }

    /// <summary>
    /// To Dial
    /// </summary>
    public void To(string phone)
    {
      // A dial that is already armed keeps its number and ignores the new one.
      if (!isTo)
      {
        isTo = true;
        this.phone = phone;
        mw.Do();
      }
    }

    /// <summary>
    /// Do
    /// </summary>
    public void Do() {
      lock (this)
      {
        // Same start rule as answering: not while init is armed, another operation runs, or this
        // dial already runs; the lock prevents a double start.
        if (!mw.isDispose && !mw.toInit.IsTo && !mw.IsDo && isTo && !isDo)
        {
          isDo = true;
          waitDcdOn.Reset();
          waitEnd.Reset();
          waitWrite.Reset();
          mw.Trace_ModemState("DTR to ON");
          mw.stream.DTR = true;
          // For phone "T123" this writes "ATDT123\r\n". Its completion arrives with false and only
          // sets waitWrite.
          mw.stream.ToWrite(Encoding.ASCII.GetBytes(mw.Trace_ModemWrite("ATD" + phone + "\r\n")), new iOn(this, false));
          // The total timeout is TimeoutWaitToConnected plus 5000, which is 65000 ms with the
          // defaults, to cover the whole call setup.
          mw.stream.ToRead(256, mw.TimeoutReadIntervalForModemCommand, mw.TimeoutWaitToConnected + 5000, new iOn(this, true));
        }
      }
    }

    public void On(byte[] buf, object value)
    {
      if ((bool)value)
      {
        buf = ModemWork.RemoveZeroBytesAtTheEnd(buf);
        var str = mw.Trace_ModemRead(Encoding.ASCII.GetString(buf, 0, buf.Length));
        switch (ModemWork.ModemAnswer(str))
        {
          case ModemAnswerCode.ANSWER_RING:
            // Ring-back text is not a final result, so another read waits for it.
            mw.stream.ToRead(256, mw.TimeoutReadIntervalForModemCommand, mw.TimeoutWaitToConnected + 5000, new iOn(this, true));
            break;
          case ModemAnswerCode.ANSWER_CONNECT:
            mw.Trace_ModemState("Connected");
            mw.isConnect = true;
            End(ResultCode.Connect);
            break;
          case ModemAnswerCode.ANSWER_BUSY:
            End(ResultCode.Busy);
            break;
          case ModemAnswerCode.ANSWER_NOANSWER:
            End(ResultCode.NoAnswer);
            break;
          case ModemAnswerCode.ANSWER_NOCARRIER:
            End(ResultCode.NoCarrier);
            break;
          case ModemAnswerCode.ANSWER_NODIALTONE:
            End(ResultCode.NoDialTone);
            break;

          default: End(ResultCode.NoCarrier); break;
        }
      }
      else
        waitWrite.Set();
    }

    private void End(ResultCode resultcode)
    {
      isTo = false;
      isDo = false;
      waitEnd.Set();

      if (!mw.isDispose)
      {
        switch (resultcode)
        {
          case ResultCode.Connect:
            mw.ErrorConnectCounter(true);
            mw.Trace_IModem("EndDial(ModemLib.Modem.ResultCode.Connect)");
            mw.Do(); // Зарядили следующий цикл
            mw.iModem.EndDial(resultcode);
            break;

          case ResultCode.Busy:
            mw.Trace_IModem("EndDial(ModemLib.Modem.ResultCode.Busy)");
            break;
          case ResultCode.NoAnswer:
            mw.Trace_IModem("EndDial(ModemLib.Modem.ResultCode.NoAnswer)");
            break;
          case ResultCode.NoCarrier:
            mw.Trace_IModem("EndDial(ModemLib.Modem.ResultCode.NoCarrier)");
            break;
          case ResultCode.NoDialTone:
            mw.Trace_IModem("EndDial(ModemLib.Modem.ResultCode.NoDialTone)");
            break;
        }

        // Every result other than Connect shares this tail. DTR is dropped, and the failure
        // counter may arm a GSM power cycle. Do runs before the caller hears the result, so that
        // the power cycle or other armed work can start.
        if (resultcode != ResultCode.Connect)
        {
          mw.Trace_ModemState("DTR to OFF");
          mw.stream.DTR = false;
          mw.ErrorConnectCounter(false);
          mw.Do(); //* зарядили следующий цикл
          mw.iModem.EndDial(resultcode);
        }
      }
      mw.Do();
    }

    public void Dispose()
    {
      // Only a dial that is still running is hung up: it waits for any pending write, sends ATH0,
      // then waits up to one second each for that write and for End.
      if (isDo)
      {
        waitWrite.WaitOne(1000, false);
        mw.stream.ToWrite(Encoding.ASCII.GetBytes(mw.Trace_ModemWrite("ATH0\r\n")), new iOn(this, false));
        waitWrite.WaitOne(1000, false);
        waitEnd.WaitOne(1000, false);
        waitDcdOn.Close();
        waitEnd.Close();
        waitWrite.Close();
      }
    }
  }
}

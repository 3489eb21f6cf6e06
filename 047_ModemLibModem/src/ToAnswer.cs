/*
 * Answers an incoming call. ToAnswer.To only arms it; Do, called on a RING signal, raises DTR and
 * starts a read of up to 256 bytes; On handles each completed read or write. A RING reply sends
 * ATA and reads again, CONNECT marks the link connected, and anything else ends as NoCarrier with
 * DTR dropped. End clears both flags, signals waitEnd, updates the failure counter, calls
 * ModemWork.Do and reports to IModem.EndAnswer.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Threading;
using ModemLib.ComPort;
using SelbeLia.Common;

using AlvaVio.Library;



namespace ModemLib.Modem
{
  public class ToAnswer : IOn, IDisposable
  {
    private bool isTo;
    private bool isDo;
    private ModemWork mw;

    public bool IsTo { get { return isTo; } }

    public bool IsDo { get { return isDo; } }

    public AutoResetEvent WaitDcdOn { get { return waitDcdOn; } }

    private AutoResetEvent waitDcdOn = new AutoResetEvent(false);
    private AutoResetEvent waitEnd = new AutoResetEvent(false);
    private AutoResetEvent waitWrite = new AutoResetEvent(false);

    public ToAnswer(ModemWork modemwork) { mw = modemwork; }

    public void To()
    {
      isTo = true;
    }

    public void Do()
    {
      lock (this)
      {
        // Does not start while init is armed, while another modem operation runs, or when already
        // running. The lock stops two signal callbacks from starting it twice.
        if (!mw.isDispose && !mw.toInit.IsTo && !mw.IsDo && isTo && !isDo)
        {
          isDo = true;
          waitDcdOn.Reset();
          waitEnd.Reset();
          waitWrite.Reset();
          mw.Trace_ModemState("DTR to ON");
          mw.stream.DTR = true;
          // The total timeout is the connect wait plus 5000 ms. The true marker tells On that this
          // is a read completion.
          mw.stream.ToRead(256, mw.TimeoutReadIntervalForModemCommand, mw.TimeoutWaitToConnected + 5000, new iOn(this, true));
        }
      }
    }

    public void On(byte[] buf, object value)
    {
      if ((bool)value)
      {
        buf = ModemWork.RemoveZeroBytesAtTheEnd(buf);
        switch (ModemWork.ModemAnswer(mw.Trace_ModemRead(Encoding.ASCII.GetString(buf, 0, buf.Length))))
        {
          case ModemAnswerCode.ANSWER_RING:
            // A write completion arrives with false and only sets waitWrite; the new read then
            // waits for CONNECT.
            mw.stream.ToWrite(Encoding.ASCII.GetBytes(mw.Trace_ModemWrite("ATA\r\n")), new iOn(this, false));
            mw.stream.ToRead(256, mw.TimeoutReadIntervalForModemCommand, mw.TimeoutWaitToConnected + 5000, new iOn(this, true));
            break;
          case ModemAnswerCode.ANSWER_CONNECT:
            mw.Trace_ModemState("Connected");
            mw.isConnect = true;
            End(ResultCode.Connect);
            break;
          default: End(ResultCode.NoCarrier); break;
        }
      }
      else waitWrite.Set();
    }

    private void End(ResultCode resultcode)
    {
      isTo = false;
      isDo = false;
      waitEnd.Set();
      if (!mw.isDispose)
        switch (resultcode)
        {
          case ResultCode.Connect:
            mw.ErrorConnectCounter(true);
            mw.Trace_IModem("EndAnswer(ModemLib.Modem.ResultCode.Connect)");
            mw.Do();
            mw.iModem.EndAnswer(resultcode);
            break;
          case ResultCode.NoCarrier:
            mw.Trace_IModem("EndAnswer(ModemLib.Modem.ResultCode.NoCarrier)");
            mw.Trace_ModemState("DTR to OFF");
            mw.stream.DTR = false;
            mw.ErrorConnectCounter(false);
            mw.Do();
            mw.iModem.EndAnswer(resultcode);
            break;
        }
      mw.Do();
    }

    public void Dispose()
    {
      // Only an answer that is still running is hung up. It waits for any pending write, sends
      // ATH0, then waits up to one second each for that write and for End.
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

/*
 * Turns serial line changes into modem actions, but only while power is on. A CTS change retries
 * Do. DCD on wakes a running answer or dial, and DCD off runs hangup. DSR on releases the init
 * wait, DSR off arms init again, and RING starts an armed answer.
 */
using System.IO.Ports;
using ModemLib.ComPort;


namespace ModemLib.Modem
{
  public class iModemSignals: IModemSignals
  {
    private ModemWork mw;

    public iModemSignals(ModemWork modemwork) { mw = modemwork; }

    public void DetectNewCTS(bool value)
    {
      if (mw.isPower)
      {
        mw.Trace_ModemState(string.Format("CTS is {0}", value ? "ON" : "OFF"));
        mw.Do();
      }
    }

    public void DetectNewDCD(bool value)
    {
      if (mw.isPower)
      {
        mw.Trace_ModemState(string.Format("DCD is {0}", value ? "ON" : "OFF"));
        if (value)
        {
          if (mw.toAnswer.IsDo) mw.toAnswer.WaitDcdOn.Set();
          if (mw.toDial.IsDo) mw.toDial.WaitDcdOn.Set();
        }
        else mw.toHangup.Do();
      }
    }

    public void DetectNewDSR(bool value)
    {
      if (mw.isPower)
      {
        mw.Trace_ModemState(string.Format("DSR is {0}", value ? "ON" : "OFF"));
        if (value)
        {
          mw.toInit.waitDsrOn.Set();
        }
        else
        {
          // Cleared before init is armed again, so a wait on waitDsrOn blocks until DSR rises.
          mw.toInit.waitDsrOn.Reset();
          mw.toInit.To();
          mw.Do();
        }
      }
    }

    public void DetectNewRING()
    {
      if (mw.isPower)
      {
        mw.Trace_ModemState("RING");
        if (mw.toAnswer.IsTo) mw.toAnswer.Do();
      }
    }
  }
}

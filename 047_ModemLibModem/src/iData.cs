/*
 * Routes each stream completion to the IOn target carried in its state. EndRead passes the
 * received bytes and EndWrite passes null; both pass the iOn value, so the target can tell a read
 * from a write.
 */
using System.IO.Ports;
using ModemLib.ComPort;
using SelbeLia.Common;


namespace ModemLib.Modem
{
  public class iData: ComPort.IData
  {
    public void EndRead(byte[] rxbuf, object state)
    {
      if (state != null && ((iOn)state).ion != null) ((iOn)state).ion.On(rxbuf, ((iOn)state).value);
    }

    public void EndWrite(object state)
    {
      if (state != null && ((iOn)state).ion != null) ((iOn)state).ion.On(null, ((iOn)state).value);
    }
  }
}

// Stand-in for 047's ModemLib.ComPort.SerialStream (ModemLib/ComPort/SerialStream.cs), which drives the
// COM port through the framework's serial stream internals and kernel32, both absent under Mono. The tests
// build the modem's own code with this class in its place: the members that code calls, joined to a
// stand-in modem (StandInModem) on the line. Writes go to the modem and its output fills the receive buffer;
// a read ends as the port's timeouts end it (a pause between bytes after data, rxsize bytes, the total
// timeout, or a cancel); completions and carrier changes come through IData and IModemSignals on pool
// threads, as the port's do.
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;

namespace ModemLib.ComPort
{
  public class SerialStream : IDisposable
  {
    /// <summary>
    /// The ports open in this process: a port is opened once until it is disposed, as a COM port is.
    /// </summary>
    private static readonly HashSet<string> OpenPorts = new HashSet<string>();
    private readonly string _portName;
    private readonly IData _iData;
    private readonly IModemSignals _iModemSignals;
    private readonly StandInModem _modem;
    private readonly List<byte> _rx = new List<byte>();
    private bool _reading;
    private bool _cancelRead;

    public SerialStream(string portName, int baudRate, Parity parity,
                        int dataBits, StopBits stopBits, IData iData,
                        IModemSignals iModemSignals)
    {
      lock (OpenPorts)
        if (!OpenPorts.Add(portName)) throw new UnauthorizedAccessException("Access to the port '" + portName + "' is denied.");
      _portName = portName;
      _iData = iData;
      _iModemSignals = iModemSignals;
      _modem = new StandInModem(bytes => { lock (_rx) { _rx.AddRange(bytes); Monitor.PulseAll(_rx); } },
                                dcd => ThreadPool.QueueUserWorkItem(_ => _iModemSignals.DetectNewDCD(dcd)),
                                () => ThreadPool.QueueUserWorkItem(_ => _iModemSignals.DetectNewRING()));
    }

    public void ToRead(int rxsize, int timeoutReadInterval, int timeoutReadTotal, object state)
    {
      lock (_rx)
      {
        if (_reading) throw new Exception("Операция чтения уже производиться");
        _reading = true;
        _cancelRead = false;
      }
      ThreadPool.QueueUserWorkItem(_ =>
      {
        byte[] buffer;
        lock (_rx)
        {
          var end = DateTime.UtcNow.AddMilliseconds(timeoutReadTotal);
          while (!_cancelRead && _rx.Count < rxsize)
          {
            var left = end - DateTime.UtcNow;
            if (left <= TimeSpan.Zero) break;
            if (_rx.Count > 0 && left.TotalMilliseconds > timeoutReadInterval) left = TimeSpan.FromMilliseconds(timeoutReadInterval);
            if (!Monitor.Wait(_rx, left) && _rx.Count > 0) break;
          }
          var count = Math.Min(rxsize, _rx.Count);
          buffer = _rx.GetRange(0, count).ToArray();
          _rx.RemoveRange(0, count);
          _reading = false;
        }
        _iData.EndRead(buffer, state);
      });
    }

    public void CancelRead()
    {
      lock (_rx) { _cancelRead = true; Monitor.PulseAll(_rx); }
    }

    public void ToWrite(byte[] txbuf, object state)
    {
      ThreadPool.QueueUserWorkItem(_ =>
      {
        _modem.Receive(txbuf);
        if (state != null) _iData.EndWrite(state);
      });
    }

    /// <summary>
    /// Writes end at once, so none is left to cancel.
    /// </summary>
    public void CancelWrite() { }

    public bool DTR { set { _modem.SetDTR(value); } }

    public bool RTS { set { _modem.SetRTS(value); } }

    public bool DCD { get { return _modem.DCD; } }

    /// <summary>
    /// The stand-in modem on the line.
    /// </summary>
    public StandInModem Device { get { return _modem; } }

    /// <summary>
    /// The modem is on and ready (&amp;S0).
    /// </summary>
    public bool DSR { get { return true; } }

    public void Dispose()
    {
      CancelRead();
      lock (OpenPorts) OpenPorts.Remove(_portName);
    }

    public void ClearTxBuf() { }

    public void ClearRxBuf()
    {
      lock (_rx) _rx.Clear();
    }
  }
}

// Stand-in for the modem on the serial line (the device, which can't be had here): a plain Hayes modem
// that computes its answers from the AT command lines it receives. "ATD<number>" answers CONNECT when a
// party on the line answers that number (Answering) and NO CARRIER when none does; "ATH" hangs up and
// answers OK; any other AT line answers OK. Carrier (DCD) rises with CONNECT and falls on hangup or when
// DTR drops (the &D2 of the init line). Bytes sent while connected go to the line.
using System;
using System.Collections.Generic;
using System.Text;

namespace ModemLib.ComPort
{
  public class StandInModem
  {
    /// <summary>
    /// Numbers at which a party on the line answers a call.
    /// </summary>
    public static readonly HashSet<string> Answering = new HashSet<string>();

    private readonly Action<byte[]> _output;
    private readonly Action<bool> _carrierChanged;
    private readonly StringBuilder _line = new StringBuilder();

    /// <param name="output">Receives what the modem sends to the port.</param>
    /// <param name="carrierChanged">Told when DCD changes.</param>
    public StandInModem(Action<byte[]> output, Action<bool> carrierChanged)
    {
      _output = output;
      _carrierChanged = carrierChanged;
    }

    public bool DCD { get; private set; }

    public void Receive(byte[] bytes)
    {
      lock (this)
      {
        if (DCD) return;
        foreach (var b in bytes)
          if (b == '\r') { Command(_line.ToString().Trim().ToUpper()); _line.Length = 0; }
          else if (b != '\n') _line.Append((char)b);
      }
    }

    public void SetDTR(bool value)
    {
      lock (this)
        if (!value) SetCarrier(false);
    }

    private void Command(string line)
    {
      if (!line.StartsWith("AT")) return;
      var command = line.Substring(2);
      string answer = "OK";
      if (command.StartsWith("D"))
      {
        bool answered;
        lock (Answering) answered = Answering.Contains(command.Substring(1));
        SetCarrier(answered);
        answer = answered ? "CONNECT" : "NO CARRIER";
      }
      else if (command.StartsWith("H")) SetCarrier(false);
      _output(Encoding.ASCII.GetBytes("\r\n" + answer + "\r\n"));
    }

    private void SetCarrier(bool value)
    {
      if (DCD == value) return;
      DCD = value;
      _carrierChanged(value);
    }
  }
}

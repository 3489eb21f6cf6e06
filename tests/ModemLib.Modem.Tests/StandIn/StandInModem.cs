// Stand-in for the modem on the serial line (the device, which can't be had here): a plain Hayes modem
// that computes its answers from the AT command lines it receives. A line that is no sequence of Hayes
// commands answers ERROR. "ATD<number>" answers CONNECT when a party on the line answers that number
// (Answering) and NO CARRIER when none does; a call coming in (Ring) sends RING and raises the ring signal,
// and "ATA" takes it (CONNECT; NO CARRIER when nothing rings); "ATH" hangs up and answers OK; any other
// line answers OK. Carrier (DCD) rises with CONNECT and falls on hangup or when DTR drops (the &D2 of the
// init line). Bytes sent while connected go to the line. The module is powered while RTS is up (the GSM
// power cycle drops and raises it); "AT^SMSO" answers "^SMSO: MS OFF", OK and switches it off until then.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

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
    private readonly Action _ring;
    private readonly StringBuilder _line = new StringBuilder();
    private bool _ringing;
    private bool _power;

    // Basic commands (letter or &letter with a number), S registers (Sn=v, Sn?), the rest of the line
    // after D (dial string) or an extended command (+, ^).
    private static readonly Regex Commands = new Regex(@"^(?:[A-CE-RT-Z]\d*|&[A-Z]\d*|S\d+(?:=\d+|\?)|[D+^].*)*$");

    /// <param name="output">Receives what the modem sends to the port.</param>
    /// <param name="carrierChanged">Told when DCD changes.</param>
    /// <param name="ring">Told when the ring signal rises.</param>
    public StandInModem(Action<byte[]> output, Action<bool> carrierChanged, Action ring)
    {
      _output = output;
      _carrierChanged = carrierChanged;
      _ring = ring;
    }

    public bool DCD { get; private set; }

    /// <summary>
    /// Times the module was switched off by AT^SMSO.
    /// </summary>
    public int PowerOffs { get; private set; }

    public void Receive(byte[] bytes)
    {
      lock (this)
      {
        if (DCD || !_power) return;
        foreach (var b in bytes)
          if (b == '\r') { Command(_line.ToString().Trim().ToUpper()); _line.Length = 0; }
          else if (b != '\n') _line.Append((char)b);
      }
    }

    /// <summary>
    /// A call comes in on the line.
    /// </summary>
    public void Ring()
    {
      lock (this)
      {
        if (DCD) return;
        _ringing = true;
        _output(Encoding.ASCII.GetBytes("\r\nRING\r\n"));
        _ring();
      }
    }

    public void SetDTR(bool value)
    {
      lock (this)
        if (!value) SetCarrier(false);
    }

    public void SetRTS(bool value)
    {
      lock (this)
        if (_power != value) { _power = value; _line.Length = 0; SetCarrier(false); }
    }

    private void Command(string line)
    {
      if (!line.StartsWith("AT")) return;
      var command = line.Substring(2);
      string answer = "OK";
      if (!Commands.IsMatch(command)) answer = "ERROR";
      else if (command.StartsWith("D"))
      {
        bool answered;
        lock (Answering) answered = Answering.Contains(command.Substring(1));
        SetCarrier(answered);
        answer = answered ? "CONNECT" : "NO CARRIER";
      }
      else if (command == "A")
      {
        SetCarrier(_ringing);
        answer = _ringing ? "CONNECT" : "NO CARRIER";
        _ringing = false;
      }
      else if (command.StartsWith("H")) SetCarrier(false);
      else if (command == "^SMSO")
      {
        _power = false;
        PowerOffs++;
        answer = "^SMSO: MS OFF\r\n\r\nOK";
      }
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

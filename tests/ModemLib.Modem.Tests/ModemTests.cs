using System;
using System.Collections.Concurrent;
using System.IO.Ports;
using System.Threading;
using ModemLib.ComPort;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace ModemLib.Modem.Tests
{
  /// <summary>
  /// The modem's jobs through Modem, ModemWork and its steps, over the stand-in port and modem (StandIn/).
  /// </summary>
  [TestClass]
  public class ModemTests
  {
    private const string AnsweringNumber = "5551234";
    private const int Wait = 10000;

    [ClassInitialize]
    public static void ClassInit(TestContext context)
    {
      lock (StandInModem.Answering) StandInModem.Answering.Add(AnsweringNumber);
    }

    [TestMethod]
    public void DialConnectsAndHangupDisconnects()
    {
      var user = new ModemUser();
      using (var modem = Open(user))
      {
        modem.InitModem();
        modem.ToDial(AnsweringNumber);
        Assert.AreEqual(FaultCode.ModemOk, user.Next(user.Faults));
        Assert.AreEqual(ResultCode.Connect, user.Next(user.Dials));
        Assert.IsTrue(modem.modemwork.IsConnect);
        Assert.IsTrue(modem.modemwork.stream.DCD);

        modem.ToHangup();
        Assert.IsTrue(user.Disconnected.WaitOne(Wait));
        Assert.IsFalse(modem.modemwork.IsConnect);
        Assert.IsFalse(modem.modemwork.stream.DCD);
      }
    }

    [TestMethod]
    public void DialWithoutAnswerEndsInNoCarrier()
    {
      var user = new ModemUser();
      using (var modem = Open(user))
      {
        modem.InitModem();
        modem.ToDial("5550000");
        Assert.AreEqual(ResultCode.NoCarrier, user.Next(user.Dials));
        Assert.IsFalse(modem.modemwork.IsConnect);
        // A second dial is taken after the refused one.
        modem.ToDial(AnsweringNumber);
        Assert.AreEqual(ResultCode.Connect, user.Next(user.Dials));
        Assert.IsFalse(user.Disconnected.WaitOne(0));
      }
    }

    [TestMethod]
    public void IncomingCallIsAnswered()
    {
      var user = new ModemUser();
      using (var modem = Open(user))
      {
        modem.InitModem();
        Assert.AreEqual(FaultCode.ModemOk, user.Next(user.Faults));
        modem.ToAnswer();
        modem.modemwork.stream.Device.Ring();
        Assert.AreEqual(ResultCode.Connect, user.Next(user.Answers));
        Assert.IsTrue(modem.modemwork.IsConnect);
      }
    }

    [TestMethod]
    public void InitLineTheModemRefusesIsReportedAsBadInitCommand()
    {
      var user = new ModemUser();
      using (var modem = Open(user, "AT#0"))
      {
        modem.InitModem();
        Assert.AreEqual(FaultCode.BadModemInitCommand, user.Next(user.Faults));
      }
    }

    [TestMethod]
    public void RefusedDialsPowerCycleTheGsmModem()
    {
      var user = new ModemUser();
      using (var modem = Open(user, ModemInitCommand.GSM, ModemType.GSM))
      {
        modem.MaxErrorConnectedForPowerRestart = 1;
        modem.modemwork.TimePowerIsOff = modem.modemwork.timePowerOn = 10;
        modem.InitModem();
        modem.ToDial("5550000");
        Assert.AreEqual(ResultCode.NoCarrier, user.Next(user.Dials));
        // The modem is switched off, powered again and initialised before the next dial.
        modem.ToDial(AnsweringNumber);
        Assert.AreEqual(ResultCode.Connect, user.Next(user.Dials));
        Assert.AreEqual(1, modem.modemwork.stream.Device.PowerOffs);
      }
    }

    [TestMethod]
    public void InvalidNumberIsRefusedBeforeDialling()
    {
      var user = new ModemUser();
      using (var modem = Open(user))
      {
        Assert.ThrowsException<Exception>(() => modem.ToDial("555-1234"));
        Assert.ThrowsException<Exception>(() => modem.ToDial(""));
        Assert.IsFalse(modem.modemwork.toDial.IsTo);
      }
    }

    [TestMethod]
    public void HangupWithoutConnectionReportsDisconnectAtOnce()
    {
      var user = new ModemUser();
      using (var modem = Open(user))
      {
        modem.ToHangup();
        Assert.IsTrue(user.Disconnected.WaitOne(0));
      }
    }

    [TestMethod]
    public void RefusedInitLineLeavesThePortFree()
    {
      // The runtime builds the modem again from its settings after a refused init line.
      var user = new ModemUser();
      Assert.ThrowsException<Exception>(() => new Modem(user, user, "COM2", ModemType.Telephone, "Z", 9600, Parity.None, 8, StopBits.One));
      using (var modem = new Modem(user, user, "COM2", ModemType.Telephone, ModemInitCommand.Telephone, 9600, Parity.None, 8, StopBits.One))
      {
        modem.InitModem();
        Assert.AreEqual(FaultCode.ModemOk, user.Next(user.Faults));
      }
    }

    private static Modem Open(ModemUser user, string init = ModemInitCommand.Telephone, ModemType type = ModemType.Telephone)
    {
      return new Modem(user, user, "COM1", type, init, 9600, Parity.None, 8, StopBits.One);
    }

    /// <summary>
    /// The modem's user (IData, IModem), as the controller driver is.
    /// </summary>
    private class ModemUser : IData, IModem
    {
      public readonly BlockingCollection<FaultCode> Faults = new BlockingCollection<FaultCode>();
      public readonly BlockingCollection<ResultCode> Dials = new BlockingCollection<ResultCode>();
      public readonly BlockingCollection<ResultCode> Answers = new BlockingCollection<ResultCode>();
      public readonly ManualResetEvent Disconnected = new ManualResetEvent(false);

      public T Next<T>(BlockingCollection<T> events)
      {
        T value;
        Assert.IsTrue(events.TryTake(out value, Wait), "no answer from the modem");
        return value;
      }

      public void EndRead(byte[] rxbuf, object state) { }
      public void EndWrite(object state) { }
      public void EndAnswer(ResultCode result) { Answers.Add(result); }
      public void EndDial(ResultCode result) { Dials.Add(result); }
      public void Disconnect() { Disconnected.Set(); }
      public void Fault(FaultCode fault) { Faults.Add(fault); }
      public void Trace(string format, params object[] param) { Console.WriteLine(format, param); }
      public bool LogingOnModem { get { return true; } }
      public bool LogingOnData { get { return true; } }
    }
  }
}

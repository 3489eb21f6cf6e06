/*
 * Wraps a serial port and a ModemWork state object into a public object that the caller drives
 * through callbacks. The constructor builds ModemWork and opens a SerialStream. The stream sends
 * read and write completions to an internal iData dispatcher and sends line-signal changes to
 * iModemSignals. The constructor then raises RTS and DTR and stores the init string. The To*
 * methods only check their input and arm the matching ModemWork operation; the operation itself
 * runs later from ModemWork.Do or from a signal callback. The timeout properties convert between
 * caller units and the stored values, clamp out-of-range input, and throw when the connection kind
 * does not match.
 */
using System;
using System.IO.Ports;

namespace ModemLib.Modem
{
  /// <summary>
  /// Управление работой прямого соединения и работой модема.
  /// </summary>
  public class Modem : IDisposable
  {
    #region Работа Конструктора
    /// <summary>
    /// Управление работой прямого соединения и работой модема.
    /// </summary>
    /// <param name="iData">Реализация интерфейса "ModemLib.Modem.IData".</param>
    /// <param name="iModem">Реализация интерфейса "ModemLib.Modem.IModem".</param>
    /// <param name="portName">Имя внешнего порта</param>
    /// <param name="modemtype">Тип соединения: true - модем (бит установлен); false - прямое соединение (бит сброшен)</param>
    /// <param name="initmodemcommand">Строка инициализации модема. Используется для модема.</param>
    /// <param name="baudRate">The baud rate</param>
    /// <param name="parity">One of the Parity values</param>
    /// <param name="dataBits">Data bits</param>
    /// <param name="stopBits">One of the StopBits values</param>
    public Modem(IData iData, IModem iModem, string portName, ModemType modemtype, string initmodemcommand,
                 int baudRate, Parity parity, int dataBits, StopBits stopBits)
    {
      // Only the two interfaces are checked; the port name and line settings go to SerialStream as
      // given.
      if (iData == null || iModem == null) throw new Exception("Неверные параметры инициализации класса \"MILARIA.Modem\".");
      // The third argument is the constant true, so ModemWork is always built as a modem, and
      // modemtype converted to bool becomes the GSM flag: any nonzero modemtype gives a GSM modem.
      modemwork = new ModemWork(iData, iModem, true, Convert.ToBoolean(modemtype));
      // The stream must exist before any operation runs, because every To* class reads and writes
      // through modemwork.stream. The new iData passes each completion back to the iOn target sent
      // with its request, and iModemSignals forwards CTS, DCD, DSR and RING changes to ModemWork.
      modemwork.stream = new ComPort.SerialStream(portName, baudRate, parity, dataBits, stopBits, new iData(), new iModemSignals(modemwork));
      // Both control lines are raised as soon as the port exists; ModemWork.Dispose lowers RTS
      // again before closing the stream.
      modemwork.Trace_ModemState("RTS to ON");
      modemwork.stream.RTS = true;
      modemwork.Trace_ModemState("DTR to ON");
      modemwork.stream.DTR = true;
      // The property setter validates the string. If it throws, Dispose tears down the port and
      // timers just created, and the same exception is rethrown to the caller.
      try { ModemInitCommand = initmodemcommand; }
      catch { Dispose(); throw; }
    }
    #endregion

    #region Свойства класса
    /// <summary>
    /// Строка инициализации модема. Используется для модема.
    /// </summary>
    public string ModemInitCommand
    {
      get
      {
        // Valid only when ModemWork was built as a modem; the same check guards the setter.
        if (!modemwork.IsModem) throw new Exception("Свойство \"ModemInitCommand\" действительно только для модема.");
        return modemwork.ModemInitCommand;
      }
      set
      {
        if (!modemwork.IsModem) throw new Exception("Свойство \"ModemInitCommand\" действительно только для модема.");
        // The string must have at least two characters and start with AT, case-sensitive: "ATZ"
        // passes, while "Z" and "atz" throw. A null value fails at value.Length.
        if (value.Length < 2 || !value.StartsWith(COMMAND_AT)) throw new Exception("Недопустимая строка инициализации для модема.");
        // Only stored here; nothing is sent to the modem until the init operation runs.
        modemwork.ModemInitCommand = value;
      }
    }

    /// <summary>
    /// Запустить инициализацию модема.
    /// </summary>
    public void InitModem()
    {
      // Arms init and then asks Do to start it. Do does nothing while connected, disposed or busy
      // with another modem operation, and it prefers a pending GSM power cycle over init.
      modemwork.toInit.To();
      modemwork.Do();
    }

    #region Timeouts
    /// <summary>
    /// Zero is stored as 1, so the inter-byte wait is never zero; other values are stored
    /// unchanged.
    /// </summary>
    public uint TimeoutReadIntervalForLine { get { if (modemwork.IsModem) throw new Exception("Свойство \"TimeoutReadIntervalForLine\" действительно только для прямого соединения."); return Convert.ToUInt32(modemwork.TimeoutReadIntervalForLine); } set { if (modemwork.IsModem) throw new Exception("Свойство \"TimeoutReadIntervalForLine\" действительно только для прямого соединения."); if (value > 0) modemwork.TimeoutReadIntervalForLine = Convert.ToInt32(value); else modemwork.TimeoutReadIntervalForLine = 1; } }
    /// <summary>
    /// Same rule as the direct-line interval: zero becomes 1, and anything else is stored as given.
    /// </summary>
    public uint TimeoutReadIntervalForModemCommand { get { if (!modemwork.IsModem) throw new Exception("Свойство \"TimeoutReadIntervalForModemCommand\" действительно только для модема."); return Convert.ToUInt32(modemwork.TimeoutReadIntervalForModemCommand); } set { if (!modemwork.IsModem) throw new Exception("Свойство \"TimeoutReadIntervalForModemCommand\" действительно только для модема."); if (value > 0) modemwork.TimeoutReadIntervalForModemCommand = Convert.ToInt32(value); else modemwork.TimeoutReadIntervalForModemCommand = 1; } }
    /// <summary>
    /// Interval used while waiting for connect output; zero is again stored as 1.
    /// </summary>
    public uint TimeoutReadIntervalForModemConnect { get { if (!modemwork.IsModem) throw new Exception("Свойство \"TimeoutReadIntervalForModemConnect\" действительно только для модема."); return Convert.ToUInt32(modemwork.TimeoutReadIntervalForModemConnect); } set { if (!modemwork.IsModem) throw new Exception("Свойство \"TimeoutReadIntervalForModemConnect\" действительно только для модема."); if (value > 0) modemwork.TimeoutReadIntervalForModemConnect = Convert.ToInt32(value); else modemwork.TimeoutReadIntervalForModemConnect = 1; } }
    /// <summary>
    /// Unlike the intervals above, zero leaves the stored value unchanged instead of storing 1.
    /// </summary>
    public uint TimeoutWaitAnswerFromModemCommand { get { if (!modemwork.IsModem) throw new Exception("Свойство \"TimeoutReadIntervalForModemConnect\" действительно только для модема."); return Convert.ToUInt32(modemwork.TimeoutWaitAnswerFromModemCommand); } set { if (!modemwork.IsModem) throw new Exception("Свойство \"TimeoutReadIntervalForModemConnect\" действительно только для модема."); if (value > 0) modemwork.TimeoutWaitAnswerFromModemCommand = Convert.ToInt32(value); } }
    /// <summary>
    /// Set in seconds, stored in milliseconds. Below 10 stores 10000. A GSM modem caps at 60 s and
    /// other modems at 300 s. For example, 45 on GSM stores 45000, 120 on GSM stores 60000, and 120
    /// otherwise stores 120000. The getter divides back by 1000, truncating.
    /// </summary>
    public uint TimeoutWaitToConnected { get { if (!modemwork.IsModem) throw new Exception("Свойство \"TimeoutWaitToConnected\" действительно только для модема."); return Convert.ToUInt32(modemwork.TimeoutWaitToConnected / 1000); } set { if (!modemwork.IsModem) throw new Exception("Свойство \"TimeoutWaitToConnected\" действительно только для модема."); if (value >= 10) { if (modemwork.IsGSM) { if (value <= 60) modemwork.TimeoutWaitToConnected = Convert.ToInt32(value * 1000); else modemwork.TimeoutWaitToConnected = 60 * 1000; } else { if (value <= 300) modemwork.TimeoutWaitToConnected = Convert.ToInt32(value * 1000); else modemwork.TimeoutWaitToConnected = 300 * 1000; } } else modemwork.TimeoutWaitToConnected = 10000; } }
    /// <summary>
    /// Clamped to 15..3600 seconds and stored in milliseconds, so 5 stores 15000 and 7200 stores
    /// 3600000.
    /// </summary>
    public uint TimePowerIsOff { get { if (!modemwork.IsGSM) throw new Exception("Свойство \"TimePowerIsOff\" действительно только для GSM модема."); return Convert.ToUInt32(modemwork.TimePowerIsOff / 1000); } set { if (!modemwork.IsGSM) throw new Exception("Свойство \"TimePowerIsOff\" действительно только для GSM модема."); if (value < 15) value = 15; if (value > 3600) value = 3600; modemwork.TimePowerIsOff = Convert.ToInt32(value * 1000); } }
    /// <summary>
    /// Zero passes through as 0. Values from 1 to 599 are raised to 600 s. After storing, the
    /// periodic restart timer is stopped and started again.
    /// </summary>
    public uint TimePowerPeriodicalRestart { get { if (!modemwork.IsGSM) throw new Exception("Свойство \"TimePowerPeriodicalRestart\" действительно только для GSM модема."); return Convert.ToUInt32(modemwork.TimePowerPeriodicalRestart / 1000); } set { if (!modemwork.IsGSM) throw new Exception("Свойство \"TimePowerPeriodicalRestart\" действительно только для GSM модема."); if (value > 0 && value < 600) value = 600; modemwork.TimePowerPeriodicalRestart = Convert.ToInt64(value * 1000); modemwork.toPowerPR.Stop(); modemwork.toPowerPR.Start(); } }
    // Количество неудач установки соединения, после которых выключаем-включаем модем.
    public uint MaxErrorConnectedForPowerRestart { get { if (!modemwork.IsGSM) throw new Exception("Свойство \"MaxErrorConnectedForPowerRestart\" действительно только для GSM модема."); return modemwork.MaxErrorConnectedForPowerRestart; } set { if (!modemwork.IsGSM) throw new Exception("Свойство \"MaxErrorConnectedForPowerRestart\" действительно только для GSM модема."); if (value > 100) value = 100; if (value < 1) value = 1; modemwork.MaxErrorConnectedForPowerRestart = value; } }
    #endregion

    #endregion

    #region Интерфейсные методы класса
    /// <summary>
    /// Коллбек.
    /// </summary>
    public void ToAnswer()
    {
      // Only arms answering and sends nothing. The answer starts when a RING signal calls
      // toAnswer.Do, which reads the modem's RING text and replies with ATA.
      modemwork.Trace_ToModem("ToAnswer()");
      if (modemwork.iModem == null) throw new Exception(@"Интерфейс ""ModemLib.Modem.IModem"" не инициализирован.");
      // A second call while the first is still armed throws; the armed flag is cleared only in
      // ToAnswer.End, after CONNECT or a failure.
      if (modemwork.toAnswer.IsTo) throw new Exception(@"Вложенный вызов метода ""ModemLib.Modem.ToAnswer()"" недопустим!");
      modemwork.toAnswer.To();
    }

    /// <summary>
    /// Коллбек.
    /// </summary>
    /// <param name="phone">Телефонный номер.</param>
    public void ToDial(string phone)
    {
      modemwork.Trace_ToModem(string.Format("ToDial({0})", phone));
      if (modemwork.iModem == null) throw new Exception(@"Интерфейс ""ModemLib.Modem.IModem"" не инициализирован.");
      if (modemwork.toDial.IsTo) throw new Exception(@"Вложенный вызов метода ""ModemLib.Modem.ToDial(string)"" недопустим!");
      // Checked before arming, so an invalid number leaves no pending dial behind.
      if (!IsPhoneValid(phone)) throw new Exception("Некорректный телефонный номер.");
      // Upper-cased to match what IsPhoneValid accepted. ToDial.To also calls ModemWork.Do, so
      // dialing begins at once if the modem is idle.
      modemwork.toDial.To(phone.ToUpper());
    }

    /// <summary>
    /// Коллбек.
    /// </summary>    
    public void ToHangup()
    {
      modemwork.Trace_ToModem("ToHangup()");
      if (modemwork.iModem == null) throw new Exception(@"Интерфейс ""ModemLib.Modem.IModem"" не инициализирован.");
      // When connected, hangup is armed. Otherwise, unless this object is disposed, the caller's
      // IModem.Disconnect is called directly instead.
      if (modemwork.IsConnect) modemwork.toHangup.To(); else if (!isDispose) { modemwork.Trace_IModem("Disconnect()"); modemwork.iModem.Disconnect(); }
    }

    /// <summary>
    /// Коллбек. Прочитать пакет. Пакет считается принятым, когда:<br></br> 
    /// истекло время ожидания между байтами в пакете;<br></br>
    /// был принят пакет длиной rxsize байт;<br></br>
    /// Истекло общее время таймаута транзакции timeoutReadTotal. Пакет может быть и не принят.
    /// </summary>
    /// <param name="rxsize">Длина пакета для чтения.</param>
    /// <param name="timeoutReadTotal">Общее время таймаута транзакции в мс.</param>
    /// <param name="state">Параметры обратного вызова.</param>
    public void ToRead(int rxsize, int timeoutReadTotal, object state)
    {
      modemwork.Trace_ToData("ToRead(int,int,object)");
      if (modemwork.iData == null) throw new Exception(@"Интерфейс ""ModemLib.Modem.IData"" не инициализирован.");
      // Nested reads are refused until the pending read clears its armed flag.
      if (modemwork.toRead.IsTo) throw new Exception(@"Вложенный вызов метода ""ModemLib.Modem.ToRead(int,int,object)"" недопустим!");
      // rxsize, the total timeout in ms and the caller's state are handed to the read operation
      // unchanged.
      modemwork.toRead.To(rxsize, timeoutReadTotal, state);
    }

    /// <summary>
    /// Коллбек. Записать пакет txbuf.
    /// </summary>
    /// <param name="txbuf">Пакет.</param>
    /// <param name="state">Параметры обратного вызова.</param>
    public void ToWrite(byte[] txbuf, object state)
    {
      modemwork.Trace_ToData("ToWrite(byte[],object)");
      if (modemwork.iData == null) throw new Exception(@"Интерфейс ""ModemLib.Modem.IData"" не инициализирован.");
      // Nested writes are refused until the pending write clears its armed flag.
      if (modemwork.toWrite.IsTo) throw new Exception(@"Вложенный вызов метода ""ModemLib.Modem.ToWrite(byte[],object)"" недопустим!");
      modemwork.toWrite.To(txbuf, state);
    }
    #endregion

    #region Внешние ФУНКЦИИ класса
    /// <summary>
    /// ФУНКЦИЯ. Telephone number validation.
    /// </summary>
    public static bool IsPhoneValid(string phone)
    {
      var isphonevalid = true;
      // An empty string is invalid, and a null string throws at Length.
      if (phone.Length > 0)
      {
        // Upper-casing first means lowercase p, t and w are accepted, so "p123" passes.
        phone = phone.ToUpper();
        // Any other character fails the number: "+7 123" is rejected because of the space, and
        // dashes or brackets are rejected too.
        const string acceptedChars = "PTW,+0123456789";
        foreach (char c in phone.ToCharArray())
          if (acceptedChars.IndexOf(c) == -1) { isphonevalid = false; break; }
      }
      else isphonevalid = false;
      return isphonevalid;
    }
    #endregion

    /// <summary>
    /// Kept apart from ModemWork.isDispose so that ToHangup on this wrapper can tell it has been
    /// disposed.
    /// </summary>
    private bool isDispose;

    #region Dispose()
    /// <summary>
    /// Dispose()
    /// </summary>
    public void Dispose()
    {
      // Repeated calls do nothing. The flag is set before teardown, so ToHangup stops calling
      // IModem.Disconnect from then on.
      if (!isDispose)
      {
        isDispose = true;
        modemwork.Trace_ToModem("Dispose()");
        modemwork.Dispose();
        modemwork.Trace_ModemState("Disposed");
      }
    }
    #endregion

    #region Константы
    /// <summary>
    /// COMMAND_AT is the prefix that the ModemInitCommand setter requires.
    /// </summary>
    public const string COMMAND_AT = "AT";
    public const string COMMAND_ANSWER = "A";
    public const string COMMAND_DIAL = "D";
    public const string COMMAND_HANGUP = "H0";
    public const string COMMAND_S7 = "S7=";
    public const string COMMAND_POWEROFF = "^SMSO";
    public const string COMMAND_CRLF = "\r\n";
    #endregion

    /// <summary>
    /// Ссылка на объект работы с модемом.
    /// </summary>
    public ModemWork modemwork;
  }
}

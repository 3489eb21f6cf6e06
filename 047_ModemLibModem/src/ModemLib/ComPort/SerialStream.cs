using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Diagnostics;
using System.Threading;
using System.IO.Ports;
using System.Reflection;
using System.IO;
using AlvaVio.Library;
using SelbeLia.Common.Logging;

namespace ModemLib.ComPort
{
  #region интрфейсы

  /// <summary>
  /// Интерфейс сигналов модема
  /// </summary>
  public interface IModemSignals
  {
    /// <summary>
    /// Вызывается когда обнаружен новый СTS
    /// </summary>
    /// <param name="value">Значение сигнала</param>
    void DetectNewCTS(bool value);
    /// <summary>
    /// Вызывается когда обнаружен новый CD
    /// </summary>
    /// <param name="value">Значение сигнала</param>
    void DetectNewDCD(bool value);
    /// <summary>
    /// Вызывается когда обнаружен новый DSR
    /// </summary>
    /// <param name="value">Значение сигнала</param>
    void DetectNewDSR(bool value);
    /// <summary>
    /// Вызывается когда обнаружен сигнал RING
    /// </summary>
    void DetectNewRING();
  }

  /// <summary>
  /// Интерфейс результатов чтения/записи в/из ПОРТА.
  /// </summary>
  public interface IData
  {
    /// <summary>
    /// Получить принятые из порта данные
    /// </summary>
    /// <param name="rxbuf">принятые из порта данные</param>
    void EndRead(byte[] rxbuf, object state);
    /// <summary>
    /// Получить результат записи из порта
    /// </summary>
    void EndWrite(object state);
  }

  #endregion

  /// <summary>
  /// Порт передачи данных
  /// </summary>
  public class SerialStream : IDisposable
  {
    /// <summary>
    /// Структура описывает значения таймаутов операций чтения/записи
    /// </summary>
    internal struct COMMTIMEOUTS
    {
      internal Int32 ReadIntervalTimeout;
      internal Int32 ReadTotalTimeoutMultiplier;
      internal Int32 ReadTotalTimeoutConstant;
      internal Int32 WriteTotalTimeoutMultiplier;
      internal Int32 WriteTotalTimeoutConstant;
    }

    [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
    private static extern bool ClearCommError(SafeFileHandle hFile, ref Int32 lpErrors, ref COMSTAT lpStat);

    /// <summary>
    /// Устанавливает таймауты для операций чтения/записи
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
    private static extern bool SetCommTimeouts(SafeFileHandle hFile, ref COMMTIMEOUTS lpCommTimeouts);

    /// <summary>
    /// Получить значения таймаутов для операций чтения/записи
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
    private static extern bool GetCommTimeouts(SafeFileHandle hFile, ref COMMTIMEOUTS lpCommTimeouts);

    /// <summary>
    /// Очищает буфер устройства для задаваемой операции
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
    private static extern bool PurgeComm(SafeFileHandle hFile, UInt32 dwFlags);

    private const UInt32 PURGE_TXABORT = 0x0001;
    private const UInt32 PURGE_RXABORT = 0x0002;

    private readonly IData _iData;
    private readonly IModemSignals _iModemSignals;
    private readonly SerialPort _serialPort;
    private SafeFileHandle _hFile;
    private MethodInfo _readMethod;

    private LoggerHlp _logger;

    /// <summary>
    /// Конструктор класса
    /// </summary>
    /// <param name="portName">Наименование порта</param>
    /// <param name="baudRate">Скорость порта</param>
    /// <param name="parity">Контроль четности</param>
    /// <param name="dataBits">Биты данных</param>
    /// <param name="stopBits">Стоп-бит</param>
    /// <param name="iData">Интерфейс обратного вызова для приема данных</param>
    /// <param name="iModemSignals">Интерфейс для обратного вызова, для оповещения о смене статусов</param>
    public SerialStream(string portName, int baudRate, Parity parity,
                        int dataBits, StopBits stopBits, IData iData,
                        IModemSignals iModemSignals)
    {
      _logger = new LoggerHlp(portName, LogCategories.Driver | LogCategories.Communication | LogCategories.Stream);

      _iData = iData;
      _iModemSignals = iModemSignals;
      _serialPort = new SerialPort(portName, baudRate, parity, dataBits, stopBits);
      _serialPort.PinChanged += _serialPort_PinChanged;
      _serialPort.ErrorReceived += new SerialErrorReceivedEventHandler(_serialPort_ErrorReceived);

      _serialPort.Open();

      // Ссылка на хэндл таким образом
      _hFile = (SafeFileHandle)(_serialPort.BaseStream).
        GetType().GetField("_handle", BindingFlags.Instance | BindingFlags.NonPublic).
        GetValue(_serialPort.BaseStream);
      
      // Медот асинхронного чтения в недоступен из SerialPort
      // Обращаемся к нему через рефлексию
      _readMethod = _serialPort.BaseStream.GetType().
        GetMethod("BeginReadCore", BindingFlags.Instance | BindingFlags.NonPublic);
    }

    private void _serialPort_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
    {
      TraceError(e.EventType.ToString());
    }


    // ------------------- TRACE--------------

    /// <summary>
    /// Отображает информацию о произошедших операциях
    /// </summary>
    /// <param name="message">Сообщение</param>
    /// <param name="args">Аргументы, подставляемые в сообщение</param>
    void TraceInfo(string message, params Object[] args)
    {
      if (!_logger.CachedEnabled) return;

      StackTrace stackTrace = new StackTrace();
      String source = "modem operation";
      for (Int32 i = 0; i < stackTrace.FrameCount; i++)
      {
        String methodName = stackTrace.GetFrame(i).GetMethod().Name;
        if (methodName != "TraceInfo")
        {
          source = methodName;
          break;
        }
      }

      var processedArgs = new object[args.Length];
      for (int i = 0; i < args.Length; i++)
      {
        var arg = args[i];
        var byteArray = arg as byte[];
        if (byteArray != null)
          arg = ConversionUtils.ByteArrayToString(byteArray);
        processedArgs[i] = arg;
      }

      _logger.Trace(source,
        string.Format(message, processedArgs) + Environment.NewLine +
        "Stack:" + Environment.NewLine +
        stackTrace);
    }

    /// <summary>
    /// Отображает информацию о произошедших операциях
    /// </summary>
    /// <param name="message">Сообщение</param>
    void TraceInfo(string message)
    {
      TraceInfo(message, new object[0]);
    }

    /// <summary>
    /// Отображает информацию о произошедших ошибках
    /// </summary>
    /// <param name="message">Сообщение</param>
    void TraceError(string message)
    {
      TimedTrace.WriteTimed(message + Environment.NewLine +
        "Stack:" + Environment.NewLine +
        new StackTrace());
    }

    /// <summary>
    /// Отображает информацию о произошедших ошибках
    /// </summary>
    /// <param name="ex">Перехваченное исключение</param>
    void TraceError(Exception ex)
    {
      TraceError(ex.ToString());
    }

    // -----------------------------------------

    void _serialPort_PinChanged(object sender, SerialPinChangedEventArgs e)
    {
      try
      {
        TraceInfo("Event changed type={0}", e.EventType);
        switch (e.EventType)
        {
          case SerialPinChange.CDChanged:
            _iModemSignals.DetectNewDCD(DCD);
            break;
          case SerialPinChange.CtsChanged:
            _iModemSignals.DetectNewCTS(CTS);
            break;
          case SerialPinChange.DsrChanged:
            _iModemSignals.DetectNewDSR(DSR);
            break;
          case SerialPinChange.Ring:
            _iModemSignals.DetectNewRING();
            break;
          default:
            break;
        }
      }
      catch (Exception ex)
      {
        TraceError(ex);
      }
    }


    /// <summary>
    /// Выставляет таймауты на чтения из порта
    /// </summary>
    /// <param name="readIntervalTimeout">Таймаут ожидания байта</param>
    /// <param name="readTotalTimeoutConstant">Таймаут постоянной ожидания byteSize байт</param>
    void SetTimeouts(Int32 readIntervalTimeout, Int32 readTotalTimeoutConstant)
    {
      COMMTIMEOUTS timeouts = new COMMTIMEOUTS();
      timeouts.ReadIntervalTimeout = readIntervalTimeout;
      timeouts.ReadTotalTimeoutConstant = readTotalTimeoutConstant;

      SetCommTimeouts(_hFile, ref timeouts);
    }

    /// <summary>
    /// Инициализирует асинхронного считывание данных из порта
    /// </summary>
    /// <param name="rxsize">Максимальное число считываемых байт</param>
    /// <param name="timeoutReadInterval">Ожидание следующего байта</param>
    /// <param name="timeoutReadTotal">Таймаут общего чтения</param>
    /// <param name="state">Ассоциируемый с вызовом объект</param>
    public void ToRead(Int32 rxsize, Int32 timeoutReadInterval, Int32 timeoutReadTotal, object state)
    {
      Byte[] rxBuffer;
      lock (this)
      {
        if (_readBuffer != null)
        {
          TraceError(String.Format("Операция чтения уже производиться"));
          throw new Exception("Операция чтения уже производиться");
        }
        _cancelRead = false;
        rxBuffer = new Byte[rxsize];
        _readBuffer = rxBuffer;
      }
      TraceInfo("Reading: intervalTimeout=[{0}] totalTimeout=[{1}]", timeoutReadInterval, timeoutReadTotal);
      SetTimeouts(timeoutReadInterval, timeoutReadTotal); // Задаем время ожидания мнгновенных событий чтения
      _readMethod.Invoke(_serialPort.BaseStream, new Object[] { rxBuffer, 0, rxsize,
                                                       new AsyncCallback(OnRead), state });
    }

    /// <summary>
    /// Возвращает копию буфера заданного размера, скопированного из переданного буфера
    /// </summary>
    /// <param name="buffer">Буфер данных</param>
    /// <param name="size">Ограничение до указанного размера</param>
    /// <returns>Буфера данных указанного размера</returns>
    byte[] GetSizedBuffer(byte[] buffer, Int32? size)
    {
      if (!size.HasValue) size = buffer.Length;
      Byte[] sizedBuffer = new Byte[size.Value];
      Array.Copy(buffer, 0, sizedBuffer, 0, size.Value);
      
      return sizedBuffer;
    }

    /// <summary>
    /// Метод, вызываемый CLR при завершении операции чтения данных из порта
    /// </summary>
    /// <param name="ar">Содержит результат выполнения операции</param>
    void OnRead(IAsyncResult ar)
    {
      try
      {
        var asyncState = ar.AsyncState;
        TraceInfo("OnRead state=[{0}] isComplete=[{1}] completedSynchrously=[{2}]", asyncState, ar.IsCompleted, ar.CompletedSynchronously);
        Int32? size = 0;
        try
        {
          size = _serialPort.BaseStream.EndRead(ar);
        }
        catch (IOException ex)
        {
          if (!_cancelRead)
            TraceError(ex);
        }
        catch (Exception ex)
        {
          TraceError(ex);
        }

        Byte[] buffer;
        lock (this)
        {
          if (_readBuffer == null)
          {
            TraceError("_readBuffer == null");
            return;
          }
          buffer = GetSizedBuffer(_readBuffer, size);
          _readBuffer = null;
        }
        _iData.EndRead(buffer, asyncState);
      }
      catch (Exception ex)
      {
        TraceError(ex);
      }
    }

    private Boolean _cancelRead = false;
    private Boolean _cancelWrite = false;

    /// <summary>
    /// Прерывает операцию асинхронного получения данных
    /// </summary>
    public void CancelRead()
    {
      _cancelRead = true;
      if (!PurgeComm(_hFile, PURGE_RXABORT))
        TraceError("cancel reading result=false");
      else
        TraceInfo("cancel reading result=true");
    }

    /// <summary>
    /// Инициализированного асинхронное считывание данных из порта
    /// </summary>
    /// <param name="txbuf">Записываемые в порт данные</param>
    /// <param name="state">Ассоциируемый с вызовом объект</param>
    public void ToWrite(byte[] txbuf, object state)
    {
      TraceInfo("Writing: buffer=[{0}] state=[{1}]", txbuf, state);
      _cancelWrite = false;
      _serialPort.BaseStream.BeginWrite(txbuf, 0, txbuf.Length, OnWrite, state);
    }

    /// <summary>
    /// Метод, вызываемый CLR при завершении операции записи данных в порт
    /// </summary>
    /// <param name="ar">Содержит результат выполнения операции</param>
    void OnWrite(IAsyncResult ar)
    {
      try
      {
        var asyncState = ar.AsyncState;
        TraceInfo("OnWrite state=[{0}] isComplete=[{1}] completedSynchrously=[{2}]", asyncState, ar.IsCompleted, ar.CompletedSynchronously);
        try
        {
          _serialPort.BaseStream.EndWrite(ar);
        }
        catch (IOException ex)
        {
          if (!_cancelWrite)
            TraceError(ex);
        }
        catch (Exception ex)
        {
          TraceError(ex);
        }

        if (asyncState != null)
          _iData.EndWrite(asyncState); // Пытаемся отослать завершение в модем
      }
      catch (Exception ex)
      {
        TraceError(ex);
      }
    }

    /// <summary>
    /// Прерывает операцию асинхронной записи данных в порт
    /// </summary>
    public void CancelWrite()
    {
      _cancelWrite = true;
      if (!PurgeComm(_hFile, PURGE_TXABORT))
        TraceError("Cancel writing result=false");
      else
        TraceInfo("cancel writing result=true");
    }

    private struct COMSTAT
    {
      public UInt32 Flags;
      public UInt32 cbInQue;
      public UInt32 cbOutQue;
    }

    private Byte[] _readBuffer;

    /// <summary>
    /// Очищает ошибки порта
    /// </summary>
    /// <returns>
    /// Возвращает FALSE, если обнаружен сбой
    /// </returns>
    private Boolean ClearCommonError()
    {
      COMSTAT comStat = new COMSTAT();
      Int32 errors = 0;
      return ClearCommError(_hFile, ref errors, ref comStat);
    }

    /// <summary>
    /// Обрабатывае ошибки, элевируя их во host-машину
    /// </summary>
    /// <param name="errorsCount">Число произошедших ошибок</param>
    /// <param name="ex">Произошедшая ошибка</param>
    private void WorkUpEventError(ref Int32 errorsCount, Exception ex)
    {
      errorsCount++;

      Boolean clrErrorResult = ClearCommonError(); // Возможно такое, что операции 
      // выполнились на уровне ядра, но не отразились на уровне SerialPort. В таком
      // случае вызов метода вернет False (т.е. ошибки уже нет)
      
      // В обоих случаях будет неправомерно выдавать ошибку наружу
      TraceError(ex + Environment.NewLine +
        String.Format("errorsCount={0}", errorsCount) + Environment.NewLine + // Индикация числа ошибок
        String.Format("clearCommonError={0}", clrErrorResult)); // Индикация наличия ошибки
      Thread.Sleep(100); // Презентуем ОС возможность поработать
    }

    /// <summary>
    /// Устанавливает флаг DTR в порту.
    /// </summary>
    /// <exception cref="System.Exception">Исключение происходит когда не удалось осуществить "ClearCommError" по десяти попыткам.</exception>
    public Boolean DTR
    {
      set
      {
        Int32 errorsCount = 0;
        while (true)
        {
          try
          {
            _serialPort.DtrEnable = value;
            TraceInfo(value.ToString());
            break;
          }
          catch (Exception ex)
          {
            WorkUpEventError(ref errorsCount, ex);
            if (errorsCount >= 10)
              throw new Exception(); // Выводим ошибку уже во host-машшину
          }
        }
      }
    }
    /// <summary>
    /// Устанавливает флаг RTS в порту.
    /// </summary>
    /// <exception cref="System.Exception">Исключение происходит когда не удалось осуществить "ClearCommError" по десяти попыткам.</exception>
    public Boolean RTS  // RTS
    {
      set
      {
        Int32 errorsCount = 0;
        while (true)
        {
          try
          {
            _serialPort.RtsEnable = value;
            TraceInfo(value.ToString());
            break;
          }
          catch (Exception ex)
          {
            WorkUpEventError(ref errorsCount, ex);
            if (errorsCount >= 10)
              throw new Exception(); // Выводим ошибку уже во host-машшину
          }
        }
      }
    }

    /// <summary>
    /// Возвращает значение флага CD
    /// </summary>
    public Boolean DCD
    {
      get
      {
        return GetDCD(
        #if TRACE
          true
        #else
          false
        #endif
          );
      }
    }

    /// <summary>
    /// Возвращает значение флага CD, без трассировки, для быстрого ответа модему
    /// </summary>
    public Boolean CheckDCD
    {
      get
      {
        return GetDCD(false);
      }
    }

    /// <summary>
    /// Возвращает значение флага CD
    /// </summary>
    /// <exception cref="System.Exception">Исключение происходит когда не удалось осуществить "ClearCommError" по десяти попыткам.</exception>
    private Boolean GetDCD(bool trace)
    {
      Int32 errorsCount = 0;
      while (true)
      {
        try
        {
          Boolean cd = _serialPort.CDHolding;
          if (trace)
            TraceInfo(cd.ToString());
          return cd;
        }
        catch (Exception ex)
        {
          WorkUpEventError(ref errorsCount, ex);
          if (errorsCount >= 10)
            throw new Exception(); // Выводим ошибку уже во host-машшину
        }
      }
    }

    /// <summary>
    /// Возвращает значение флага CTS
    /// </summary>
    /// <exception cref="System.Exception">Исключение происходит когда не удалось осуществить "ClearCommError" по десяти попыткам.</exception>
    public Boolean CTS
    {
      get
      {
        Int32 errorsCount = 0;
        while (true)
        {
          try
          {
            Boolean cts = _serialPort.CtsHolding;
            TraceInfo(cts.ToString());
            return cts;
          }
          catch (Exception ex)
          {
            WorkUpEventError(ref errorsCount, ex);
            if (errorsCount >= 10)
              throw new Exception(); // Выводим ошибку уже во host-машшину
          }
        }
      }
    }

    /// <summary>
    /// Возвращает значение флага DSR
    /// </summary>
    /// <exception cref="System.Exception">Исключение происходит когда не удалось осуществить "ClearCommError" по десяти попыткам.</exception>
    public Boolean DSR
    {
      get
      {
        Int32 errorsCount = 0;
        while (true)
        {
          try
          {
            Boolean dsr = _serialPort.DsrHolding;
            TraceInfo(dsr.ToString());
            return dsr;
          }
          catch (Exception ex)
          {
            WorkUpEventError(ref errorsCount, ex);
            if (errorsCount >= 10)
              throw new Exception(); // Выводим ошибку уже во host-машшину
          }
        }
      }
    }

    /// <summary>
    /// Освобождает ресурсы, занятые классом.
    /// </summary>
    public void Dispose()
    {
      _serialPort.Dispose();
    }

    /// <summary>
    /// Очищает буфер для передачи.
    /// </summary>
    public void ClearTxBuf()
    {
      _serialPort.DiscardOutBuffer(); 
    }

    /// <summary>
    /// Очищает буфер для приема.
    /// </summary>
    public void ClearRxBuf()
    {
      _serialPort.DiscardInBuffer();
    }
  }
}

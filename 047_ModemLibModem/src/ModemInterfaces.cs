namespace ModemLib.Modem {

  /// <summary>
  /// Интерфейс результатов чтения/записи данных через модем.
  /// </summary>
  public interface IData {
    /// <summary>
    /// Получить принятые данные
    /// </summary>
    /// <param name="rxbuf">Принятые данные</param>
    /// <param name="state">Контекст</param>
    void EndRead(byte[] rxbuf, object state);
    /// <summary>
    /// Получить результат записи
    /// </summary>
    /// <param name="state">Контекст</param>
    void EndWrite(object state);
  }

  /// <summary>
  /// Интерфейс оповещений о работе модема
  /// </summary>
  public interface IModem {
    /// <summary>
    /// Завершение ответа на входящий вызов
    /// </summary>
    /// <param name="result">Код результата</param>
    void EndAnswer(ResultCode result);
    /// <summary>
    /// Завершение набора номера
    /// </summary>
    /// <param name="result">Код результата</param>
    void EndDial(ResultCode result);
    /// <summary>
    /// Соединение разорвано
    /// </summary>
    void Disconnect();
    /// <summary>
    /// Результат инициализации модема
    /// </summary>
    /// <param name="fault">Код результата</param>
    void Fault(FaultCode fault);
    /// <summary>
    /// Вывод трассировки
    /// </summary>
    /// <param name="format">Строка формата</param>
    /// <param name="param">Параметры</param>
    void Trace(string format, params object[] param);
    /// <summary>
    /// Вести журнал работы модема
    /// </summary>
    bool LogingOnModem { get; }
    /// <summary>
    /// Вести журнал передаваемых данных
    /// </summary>
    bool LogingOnData { get; }
  }

  /// <summary>
  /// Интерфейс завершения асинхронной операции
  /// </summary>
  public interface IOn {
    /// <summary>
    /// Вызывается по завершении операции
    /// </summary>
    /// <param name="buf">Данные</param>
    /// <param name="value">Контекст</param>
    void On(byte[] buf, object value);
  }
}

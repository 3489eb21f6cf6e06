namespace ModemLib.Modem {

  /// <summary>
  /// Тип модема
  /// </summary>
  public enum ModemType {
    /// <summary>
    /// Обычный телефонный модем
    /// </summary>
    Telephone,

    /// <summary>
    /// Модем для сотового телефона
    /// </summary>
    GSM
  }

  /// <summary>
  /// Результат выполнения операции инициализации модема.
  /// </summary>
  public enum FaultCode {
    /// <summary>
    /// Результат инициализации положительный.
    /// </summary>
    ModemOk = 0,
    /// <summary>
    /// Результат инициализации отрицательный: нет ответа,
    /// что-то с RS-232,
    /// задействовать GSM-выключатель или питание,
    /// задействовать команду на выключение (если есть).
    /// </summary>
    ModemNotFound,
    /// <summary>
    /// Результат инициализации отрицательный:
    /// модем не отвечает, неясная ошибка в ответе модема. Связь не оборвалась сразу.
    /// Скорее всего модем требует другую строку AT_INIT (упрощенный тип модема).
    /// </summary>
    ModemError,
    /// <summary>
    /// Результат инициализации отрицательный:
    /// в строке ошибка.
    /// </summary>
    BadModemInitCommand
  }

  /// <summary>
  /// Коды ответов модема
  /// </summary>
  public enum ResultCode {
    /// <summary>
    /// Установлено соединение.
    /// </summary>
    Connect,
    /// <summary>
    /// Разорвано соединение.
    /// </summary>
    NoCarrier,
    /// <summary>
    /// Разорвано соединение: нет тонального сигнала линии.
    /// </summary>
    NoDialTone,
    /// <summary>
    /// Разорвано соединение: нет ответа.
    /// </summary>
    NoAnswer,
    /// <summary>
    /// Разорвано соединение: линия занята.
    /// </summary>
    Busy
  }

  /// <summary>
  /// Коды локального распознавания ответов модема
  /// </summary>
  public enum ModemAnswerCode {
    /// <summary>
    /// Нет ответа, возможно плохо работает RS-232.
    /// </summary>
    ANSWER_NULL,
    /// <summary>
    /// Нет ответа, плохая строка инициализации.
    /// </summary>
    ANSWER_NONEMODEM,
    /// <summary>
    /// Работает, если строка сформирована верно.
    /// </summary>
    ANSWER_OK,
    /// <summary>
    /// В строке содержится ошибка.
    /// Таже способна выскочить когда строка не учитывает особенности конкретного модема.
    /// </summary>
    ANSWER_ERROR,
    /// <summary>
    /// Запрещенный ответ сразу после работы com.read_modem().
    /// </summary>
    ANSWER_RING,
    /// <summary>
    /// Ответ CONNECT.
    /// </summary>
    ANSWER_CONNECT,
    /// <summary>
    /// Ответ NODIALTONE.
    /// </summary>
    ANSWER_NODIALTONE,
    /// <summary>
    /// Ответ BUSY.
    /// </summary>
    ANSWER_BUSY,
    /// <summary>
    /// Ответ NOANSWER.
    /// </summary>
    ANSWER_NOANSWER,
    /// <summary>
    /// Ответ NOCARRIER.
    /// </summary>
    ANSWER_NOCARRIER,
    /// <summary>
    /// Ответ POWEROFF. сообщает, что пора выключить модем.
    /// </summary>
    ANSWER_POWEROFF,
    /// <summary>
    /// В строке содержится неизвестный код.
    /// </summary>
    ANSWER_OTHER
  }
}

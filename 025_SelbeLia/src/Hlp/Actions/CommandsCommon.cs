using AlvaVio.Library;
using System.ComponentModel;

namespace SelbeLia.Hlp.Actions
{
  /// <summary>
  /// Типы действий.
  /// </summary>
  public enum ActionType
  {
    /// <summary>
    /// Открытие отображения
    /// </summary>
    Open,
    /// <summary>
    /// Закрытие отображения
    /// </summary>
    Close,
    /// <summary>
    /// Предварительный просмотр отчета
    /// </summary>
    Preview,
    /// <summary>
    /// Печать отчета
    /// </summary>
    Print,
    /// <summary>
    /// Сохранение отчета
    /// </summary>
    Save,
    /// <summary>
    /// Присвоение значения по заданному условию
    /// </summary>
    Assign,
    /// <summary>
    /// Экспорт отображения
    /// </summary>
    Export,
    /// <summary>
    /// Переподключение RT слоя
    /// </summary>
    ReconnectRT,
    /// <summary>
    /// Выполнение скрипта в Callback
    /// </summary>
    Callback,
    /// <summary>
    /// Присвоение значения при определенном условии сброса
    /// </summary>
    AssignReset,
    /// <summary>
    /// Переход к предыдущему отображению
    /// </summary>
    GoBack,
    /// <summary>
    /// Выполнение команды Execute
    /// </summary>
    Execute,
    /// <summary>
    /// Открытие отображения из сохраненных
    /// </summary>
    OpenSaved,
    /// <summary>
    /// Системные действия
    /// </summary>
    System,
    /// <summary>
    /// Ничего не выполнять
    /// </summary>
    None
  };

  /// <summary>
  /// Тип повторения.
  /// </summary>
  [TypeConverter(typeof(LocalizedEnumConverter<ActionRepeatType>))]
  public enum ActionRepeatType
  {
    /// <summary>
    /// Однократно
    /// </summary>
    [MyDisplayName("однократно")]
    RT_NONE,
    /// <summary>
    /// Ежемесячно
    /// </summary>
    [MyDisplayName("ежемесячно")]
    RT_MONTH,
    /// <summary>
    /// Еженедельно
    /// </summary>
    [MyDisplayName("еженедельно")]
    RT_WEEK,
    /// <summary>
    /// Ежедневно
    /// </summary>
    [MyDisplayName("ежедневно")]
    RT_DAY,
    /// <summary>
    /// Ежесменно
    /// </summary>
    [MyDisplayName("ежесменно")]
    RT_WORK,
    /// <summary>
    /// Ежечасно
    /// </summary>
    [MyDisplayName("ежечасно")]
    RT_HOUR,
    /// <summary>
    /// Для типа действия Начальное значение - команда не выполняется при старте
    /// </summary>
    [MyDisplayName("не выполнять")]
    RT_NOT_REPEAT
  };
};

using System.ComponentModel;
using System.Xml.Serialization;

namespace SelbeLia.Cycles
{

  /// <summary>
  /// The meaning of the bool returned by Update is defined by the implementation.
  /// </summary>
  public interface IWorker
  {
    bool Update();
  };

  public interface IConditionalWorker : IWorker
  {
    /// <summary>
    /// Condition tells in which redundancy role (Slave and/or Master) the worker should run.
    /// </summary>
    WorkerCondition Condition { get; }
  };

  public interface IWorkerWithControl
  {
    /// <summary>
    /// Consulted before closing; false vetoes the close.
    /// </summary>
    bool CanClose();
  };

  /// <summary>
  /// Flags: Slave | Master (0x03) means the worker runs in both roles, and None means neither.
  /// </summary>
  [System.Flags]
  public enum WorkerCondition
  {
    None = 0,
    Slave = 0x01,
    Master = 0x02
  };

  /// <summary>
  /// Stable numbers; Stoped and Stoping are spelled as written and must be kept so, because they
  /// are part of the public names.
  /// </summary>
  public enum RTCycleState
  {
    Inited = 0,
    Started = 1,
    Stoped = 2,
    Restarting = 3,
    Starting = 4,
    Stoping = 5,
    Terminating = 6
  };

  /// <summary>
  /// Интерфейс получения статистики цикла.
  /// </summary>
  public interface ICycleStatistic
  {
    /// <summary>
    /// Название цикла
    /// </summary>
    [DisplayName("Описание")]
    string Description { get; }
    /// <summary>
    /// Период цикла в мс
    /// </summary>
    [DisplayName("Задано (мс)")]
    double Period { get; }
    /// <summary>
    /// Статистическое среднее в мс.
    /// </summary>
    [DisplayName("Среднее (мс)")]
    double Average { get; }
    /// <summary>
    /// Минимум в мс
    /// </summary>
    [DisplayName("Минимум (мс)")]
    double Min { get; }
    /// <summary>
    /// Максимум в мс
    /// </summary>
    [DisplayName("Максимум (мс)")]
    double Max { get; }

    /// <summary>
    /// Рабочее время в мс
    /// </summary>
    [DisplayName("Рабочее время (мс)")]
    string WorkTime { get; }

    /// <summary>
    /// Что выполняет текущая итерация цикла.
    /// </summary>
    [DisplayName("Текущая операция")]
    string CurrentOperation { get; }

    /// <summary>
    /// Общее время выполнения цикла с момента сброса статистики в с
    /// </summary>
    [DisplayName("Время (с)")]
    double BusyTime { get; }

    /// <summary>
    /// Количество выполненных итераций цикла с момента сброса статистики
    /// </summary>
    [DisplayName("Количество")]
    long Count { get; }

    /// <summary>
    /// Управляющий поток в случае синхронного запуска цикла
    /// </summary>
    [Browsable(false)]
    [XmlIgnore]
    System.Threading.Thread Thread { get; }

    /// <summary>
    /// Стек потока последней итерации такта
    /// </summary>
    [Browsable(false)]
    string StackTrace { get; }

    /// <summary>
    /// Сброс статистики
    /// </summary>
    void Reset();
  };
};

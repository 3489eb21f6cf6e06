using System;

namespace SelbeLia.Export
{
  /// <summary>
  /// Делегат асинхронной операции
  /// </summary>
  public delegate object AsyncDelegate(object prevValue, object param, CurrentState state);

  /// <summary>
  /// Асинхронная операция с параметром
  /// </summary>
  public struct AsyncStruct
  {
    /// <summary>
    /// Delegate receives prevValue, the result of the preceding step, so a sequence of these
    /// structs can form a chain of operations.
    /// </summary>
    public AsyncDelegate Delegate;
    public object Parameter;
  }

  /// <summary>
  /// Делегат завершения экспорта
  /// </summary>
  /// <param name="args">Аргументы завершения экспорта</param>
  public delegate void ExportCompletedDelegate(ExportCompletedArgs args);

  /// <summary>
  /// Форматы экспорта
  /// </summary>
  public enum ExportFormats
  {
    /// <summary>
    /// Explicit values; keep them stable because they may be stored in settings.
    /// </summary>
    Csv = 0,
    Html = 1,
    Xml = 2,
    Xaml = 3,
    Xps = 4
  }
}

namespace SoltaRio.Shared.WithWixSetupLibrary
{
  /// <summary>
  /// Интерфейс, задающий класс для логгирования процесса установки
  /// </summary>
  public interface ISetupLog
  {
    /// <summary>
    /// Вывод строки в лог
    /// </summary>
    void WriteLine(string line);

    /// <summary>
    /// Вывод исключения в лог
    /// </summary>
    /// <param name="e"></param>
    void WriteException(System.Exception e);
  }
}

namespace SoltaRio.Shared.Interfaces
{
  /// <summary>
  /// Marks the messages raised without a request (exit codes, local state changes).
  /// </summary>
  public interface INotification {
  }
}

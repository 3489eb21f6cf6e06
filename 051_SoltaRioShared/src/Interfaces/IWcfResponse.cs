namespace SoltaRio.Shared.Interfaces
{
  /// <summary>
  /// Marks the types the service sends back for a request.
  /// </summary>
  public interface IWcfResponse {
  }
}

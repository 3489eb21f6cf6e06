/*
 * Wraps a data provider and a cycle so each Update call runs the provider's CleanupData with that
 * cycle.
 */
using SelbeLia.Archive.Data.Providers;
using SelbeLia.Cycles;

namespace SelbeLia.Archive.Data
{
  public class DataCleanupWorker : IWorker
  {
    private readonly DataProviderBase _provider;
    protected readonly RTCycle _cleanupCycle;

    public DataCleanupWorker(
      DataProviderBase provider,
      RTCycle cleanupCycle)
    {
      this._provider = provider;
      this._cleanupCycle = cleanupCycle;
    }

    /// <summary>
    /// The provider's result passes through unchanged.
    /// </summary>
    public bool Update() => this._provider.CleanupData(this._cleanupCycle);
  }
}

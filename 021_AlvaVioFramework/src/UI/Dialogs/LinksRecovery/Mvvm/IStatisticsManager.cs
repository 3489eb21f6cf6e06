/*
 * Contract exposing enabled and checked counts plus a parameterless CountStats method.
 */
namespace AlvaVio.Framework.UI.Dialogs.LinksRecovery.Mvvm {
  public interface IStatisticsManager {
    int EnabledCount { get; }
    int CheckedCount { get; }
    
    void CountStats();
  }
}

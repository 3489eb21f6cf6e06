/*
 * Contract with a selection count and a method taking a flag and an ISingleSelectable item.
 */
namespace AlvaVio.Framework.UI.Dialogs.LinksRecovery.Mvvm {
  public interface ISelectionManager {
    int SelectionsCount { get; }
    
    void RaiseSingleSelectedChanged(bool oneIsSelected, ISingleSelectable singleSelectable);
  }
}

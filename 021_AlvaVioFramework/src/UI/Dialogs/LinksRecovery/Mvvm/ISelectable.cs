/*
 * Contract for items that expose a read-only IsSelected flag.
 */
namespace AlvaVio.Framework.UI.Dialogs.LinksRecovery.Mvvm {
  public interface ISelectable
  {
    bool IsSelected { get; }

  }
}

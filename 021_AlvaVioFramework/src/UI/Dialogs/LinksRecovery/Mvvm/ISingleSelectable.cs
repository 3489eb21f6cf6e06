/*
 * Contract for items whose IsSingleSelected flag can be both read and set.
 */
namespace AlvaVio.Framework.UI.Dialogs.LinksRecovery.Mvvm {
  public interface ISingleSelectable
  {
    bool IsSingleSelected { get; set; }

  }
}

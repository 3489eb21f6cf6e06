/*
 * Internal enum naming five focus targets; FindBox is the zero default.
 */
namespace AlvaVio.Framework.UI.Dialogs.LinksRecovery.Navigation
{
  enum FocusedControl
  {
    FindBox,
    ReplaceBox,
    TableTextBox,
    Popup,
    Other,
  }
}

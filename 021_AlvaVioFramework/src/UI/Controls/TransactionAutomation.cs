/*
 * Repeats a menu command a chosen number of times as one undoable step. The clicked button's Tag
 * holds the count, and the button is traced to its parent MenuItem. The command target's
 * VisualInstance supplies the ActionManager. The menu item is invoked through UI Automation count
 * times inside one transaction, which is then committed.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Library.Helpers;
using AlvaVio.Library.Property;

namespace AlvaVio.Framework.UI.Controls
{
  /// <summary>
  /// Автоматизация группирования транзакций
  /// </summary>
  public class TransactionAutomation : CommandsAutomation
  {
    /// <summary>
    /// Выполнить автоматизацию
    /// </summary>
    /// <param name="par"></param>
    protected override void Automate(object par)
    {
      var button = par as Button;
      if (button == null)
        return;

      if (button.Tag == null)
        return;

      int count;
      // A Tag that does not parse as an integer, such as "x", ends the automation silently. A Tag
      // of "3" gives three invocations.
      if (!int.TryParse(button.Tag.ToString(), out count))
        return;

      var parent = button.DataContext.FindAncestor<MenuItem>();
      if (parent == null)
        return;

      // Нашли выполняемый элемент
      var target = (parent.CommandTarget as FrameworkElement);
      if (target == null)
        return;

      var instance = target.DataContext as VisualInstance;
      if (instance == null)
        return;
      // Running every invocation inside one transaction lets them be undone together. The
      // transaction name joins the menu header with the count, for example "Header: 3" followed by
      // the localized suffix.
      using (var transaction = instance.FindService<ActionManager>(true)
                                       .CreateTransaction($"{parent.Header}: {count} {Resources.TransactionAutomation_Automate_раз}"))
      {
        // проиграем несколько операций
        var peer = UIElementAutomationPeer.CreatePeerForElement(parent);
        // Invoking through the automation peer runs the menu item as if it were clicked. If the
        // peer has no Invoke pattern, the loop is skipped but the empty transaction is still
        // committed.
        var iprovider = peer.GetPattern(PatternInterface.Invoke) as IInvokeProvider;
        if (iprovider != null)
        {
          for (var index = 0; index < count; index++)
          {
            iprovider.Invoke();
          }
        }

        transaction.Commit();
      }
    }
  }
}

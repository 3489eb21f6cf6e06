/*
 * Templated control for a project's version history, shown as a tree of sessions with their
 * transactions. It offers three routed commands handled at class level: revert to a chosen entry,
 * delete history up to it, and compact the base. The static constructor creates the commands and
 * registers their bindings once for every VersionEditor. The revert and delete handlers first ask
 * for confirmation in a yes/no dialog. They then read the DataContext of the element that raised
 * the command to decide whether the user chose a transaction or a session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionControl;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Framework.UI.Settings;
using AlvaVio.Library.CustomWindows;
using AlvaVio.Library.Gui;
using AlvaVio.Library.Property;

namespace AlvaVio.Framework.UI.Controls
{
  /// <summary>
  /// Контрол редактора версий.
  /// </summary>
  public class VersionEditor : Control
  {
    #region Static Fields
    /// <summary>
    /// Комманда отката версии.
    /// </summary>
    private static RoutedCommand revertVersionCommand;

    /// <summary>
    /// Комманда удаления версий до текущей.
    /// </summary>
    private static RoutedCommand deleteVersionCommand;

    /// <summary>
    /// Комманда компактирования базы.
    /// </summary>
    private static RoutedCommand compactBaseCommand;
    #endregion
    /// <summary>
    /// Static constructor
    /// </summary>
    static VersionEditor()
    {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(VersionEditor), new FrameworkPropertyMetadata(typeof(VersionEditor)));
      // The command fields are filled here, so the public command properties are already set
      // before any instance or template reads them.
      InitializeCommands();
    }

    #region Statics commands

    /// <summary>
    /// Комманда отката версий.
    /// </summary>
    public static RoutedCommand RevertVersion
    {
      get { return revertVersionCommand; }
    }

    /// <summary>
    /// Комманда удаления версий до выбранной.
    /// </summary>
    public static RoutedCommand DeleteVersion
    {
      get { return deleteVersionCommand; }
    }

    /// <summary>
    /// Комманда компактирования базы.
    /// </summary>
    public static RoutedCommand CompactBase
    {
      get { return compactBaseCommand; }
    }
    #endregion


    /// <summary>
    /// Инициализация команд.
    /// </summary>
    private static void InitializeCommands()
    {
      // Инициализация комманды отката версий.
      revertVersionCommand = new RoutedCommand("RevertVersion", typeof(VersionEditor));
      // Class-level bindings apply to every VersionEditor instance, so commands raised from inside
      // its template reach these static handlers without bindings on each instance.
      CommandManager.RegisterClassCommandBinding(typeof(VersionEditor), new CommandBinding(revertVersionCommand, OnRevertVersionCommand));

      // Инициализация комманды удаления версий до выбранной.
      deleteVersionCommand = new RoutedCommand("DeleteVersion", typeof(VersionEditor));
      CommandManager.RegisterClassCommandBinding(typeof(VersionEditor), new CommandBinding(deleteVersionCommand, OnDeleteVersionCommand));

      // Инициализация комманды компактирования базы.
      compactBaseCommand = new RoutedCommand("CompactBase", typeof(VersionEditor));
      CommandManager.RegisterClassCommandBinding(typeof(VersionEditor), new CommandBinding(compactBaseCommand, OnCompactBaseCommand));
    }

    /// <summary>
    /// Обработчик события OnCompactBaseCommand.
    /// </summary>
    /// <param name="sender">Отправитель.</param>
    /// <param name="e">Аргументы события.</param>
    public static void OnCompactBaseCommand(object sender, ExecutedRoutedEventArgs e)
    {
      // With a class command binding, the sender is the VersionEditor instance that handled the
      // command, and it is passed on as is.
      ProjectHelper.CompactProject(sender);
    }

    /// <summary>
    /// Удаление версий.
    /// </summary>
    /// <param name="sender">Отправитель.</param>
    /// <param name="e">Аргументы события.</param>
    private static void OnDeleteVersionCommand(object sender, ExecutedRoutedEventArgs e)
    {
      // Making the window that contains the editor the dialog's owner keeps the dialog in front of
      // that window.
      var ownerWindow = ProjectHelper.GetOwnerWindow(sender as FrameworkElement);

      var dialog = new YesNoWindow
      {
        Title = AlvaVio.Framework.UI.Properties.Resources.VersionEditor_OnClearVersionCommand_Подтверждение,
        Message = AppStatic.Instance.Settings.DeleteToActionRequest,
        Owner = ownerWindow,
        YesButtonName = AlvaVio.Framework.UI.Properties.Resources.CreateProjectDialog_SaveCommand_Да,
        NoButtonName = AlvaVio.Framework.UI.Properties.Resources.CreateProjectDialog_SaveCommand_Нет
      };
      dialog.ShowDialog();
      
      // Only an explicit true result continues; a null result is treated the same as No.
      if (dialog.Result == null || dialog.Result.Value == false)
        return;

      // The deletion runs inside a CursorChanger scope that is disposed when the work ends,
      // including when an exception is thrown.
      using (new CursorChanger(false))
      {
        // OriginalSource is the element that raised the command, and its DataContext is the tree
        // entry the user acted on.
        var component = e.OriginalSource as FrameworkElement;
        if (component != null)
        {
          var transaction = component.DataContext as TransactionInfo;
          if (transaction != null)
          {
            TransactionInfo targetTransaction = transaction as TransactionInfo;
            SessionInfo targetSession = null;
            // For a chosen transaction, the owning session is found by climbing to the
            // transaction's TreeViewItem and then to the next TreeViewItem above its visual
            // parent. If either item is missing, the session stays null.
            var item = component.FindAncestor<TreeViewItem>();
            if (item != null)
            {
              var parent = VisualTreeHelper.GetParent(item).FindAncestor<TreeViewItem>();
              if (parent != null)
              {
                targetSession = parent.DataContext as SessionInfo;
              }
            }
            // The session-level deletion runs first with false, then the transaction-level
            // deletion within that session. When a session itself is chosen, only the
            // session-level call is made, with true.
            ProjectHelper.DeleteAllSessionsToThis(targetSession, false);
            ProjectHelper.DeleteAllTransactionsToThis(targetTransaction, targetSession);
          }
          else
          {
            var session = component.DataContext as SessionInfo;
            if (session != null)
            {
              ProjectHelper.DeleteAllSessionsToThis(session, true);
            }
          }
        }
      }
    }

    /// <summary>
    /// Обработчик Execute для комманды отката.
    /// </summary>
    /// <param name="sender">Отправитель создавший комманду.</param>
    /// <param name="e">Аргументы события.</param>
    private static void OnRevertVersionCommand(object sender, ExecutedRoutedEventArgs e)
    {
      // Uses the same confirmation and owner handling as deletion, but with the revert request
      // message.
      var ownerWindow = ProjectHelper.GetOwnerWindow(sender as FrameworkElement);

      var dialog = new YesNoWindow
      {
        Title = AlvaVio.Framework.UI.Properties.Resources.VersionEditor_OnClearVersionCommand_Подтверждение,
        Message = AppStatic.Instance.Settings.RevertToActionRequest,
        Owner = ownerWindow,
        YesButtonName = AlvaVio.Framework.UI.Properties.Resources.CreateProjectDialog_SaveCommand_Да,
        NoButtonName = AlvaVio.Framework.UI.Properties.Resources.CreateProjectDialog_SaveCommand_Нет
      };
      dialog.ShowDialog();

      if (dialog.Result == null || dialog.Result.Value == false)
        return;

      using (new CursorChanger(false))
      {
        // Откат до выбранной.
        var component = e.OriginalSource as FrameworkElement;
        if (component != null)
        {
          var transaction = component.DataContext as TransactionInfo;
          if (transaction != null)
          {
            // A chosen transaction is reverted directly.
            transaction.Revert();
          }
          else
          {
            var session = component.DataContext as SessionInfo;
            if (session != null)
            {
              // A chosen session is reverted through its first transaction.
              transaction = session.Transactions.FirstOrDefault();
              if (transaction != null)
              {
                transaction.Revert();
              }
              else
              {
                // A session with no transactions falls back to later sessions in the tree's list,
                // in order, and reverts the first transaction of the first one that has any.
                // Example: session 2 is chosen, sessions 2 and 3 are empty, and session 4 has
                // transactions, so session 4's first transaction is reverted.
                var treeView = component.FindAncestor<TreeView>();
                if (treeView != null)
                {
                  var items = (treeView.ItemsSource as List<SessionInfo>);
                  var sessionIndex = items.IndexOf(session);
                  for (var index = sessionIndex + 1; index < items.Count; index++)
                  {
                    SessionInfo currentSession = items[index];
                    transaction = currentSession.Transactions.FirstOrDefault();
                    if (transaction != null)
                    {
                      transaction.Revert();
                      // Returning stops after one revert, so only the nearest non-empty later
                      // session is used. If none is found, nothing is reverted.
                      return;
                    }
                  }
                }
              }

            }

          }
        }
      }
    }
  }
}

/*
 * A warning system message shown when a controller's configuration differs from the current one,
 * with one action that queues a user-started configuration load on the matching driver. Its text
 * is computed on each read: while loading is in progress it reports loading, otherwise a mismatch.
 * The action is enabled by CanDownloadConfiguration, and after queueing the load, the message and
 * every action are notified so the UI re-reads the text and enabled state.
 */
using System.Windows;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Library.Gui;
using SelbeLia.Controllers.RT.Services.ControllerManager;
using static System.String;

namespace SelbeLia.Controllers.RT.SystemMessages
{
  public class ConfigDifferMessage : SystemMessage
  {
    private readonly bool _isMain;
    private string _message;

    /// <summary>
    /// The getter ignores the stored _message and derives the text from the driver's LoadingState
    /// each time.
    /// </summary>
    public override string Message
    {
      get
      {
        var con = (Source as ItemInstance)?.GetService<ControllerManagerService>();
        if (_loading
          || ((con?.Session?.RedundancyManager?.GetDriver(_isMain)) != null && con.Session.RedundancyManager.GetDriver(_isMain).State.LoadingState == global::Controllers.RT.ControllerLoadingState.NeedLoadConfig))
          return Properties.Resources.ConfigDifferMessage_ConfigDifferMessage_Идет_загрузка_конфигурации;
        return Properties.Resources.ConfigDifferMessage_ConfigDifferMessage_Конфигурация_не_совпадает;
      }
      set
      {
        _message = value;
      }
    }

    public ConfigDifferMessage(ItemInstance source, bool isMain)
    {
      _isMain = isMain;
      Source = source;
      SourceCondition = isMain;
      SourceName = (Source as ItemInstance)?.GetService<ControllerManagerService>()?.Session?.RedundancyManager?.GetControllerName(_isMain);
      Description = Properties.Resources.ConfigDifferMessage_ConfigDifferMessage_Конфигурация_в_контроллере_не_совпадает_с_текущей;
      Type = MessageType.Warning;
      this.Actions.Add(new SystemMessageAction(
        Properties.Resources.ConfigDifferMessage_ConfigDifferMessage_Загрузить_конфигурацию,
        this, DownloadConfiguration, CanDownloadConfiguration));
      ShowWindowOnAdd = true;
    }

    private bool _loading;

    /// <summary>
    /// Enabled only when a driver exists and its state is OK; then, if a load command is pending,
    /// only once it has Completed, otherwise only while LoadingState is NeedConnection.
    /// </summary>
    private bool CanDownloadConfiguration(SystemMessage msg)
    {
      var system = (msg.Source as ItemInstance)?.GetService<ControllerManagerService>();
      var driver = system?.Session?.RedundancyManager?.GetDriver(_isMain);
      if (driver != null)
      {
        if (!driver.State.StateIsOK)
          return false;
        if (driver.PendingLoadConfigCommand != null)
          return driver.PendingLoadConfigCommand.CommandState == global::Controllers.RT.Commands.CommandState.Completed;
        return driver.State.LoadingState == global::Controllers.RT.ControllerLoadingState.NeedConnection;
      }
      return false;
    }

    /// <summary>
    /// Notifying after queueing makes the text and buttons pick up the new driver state.
    /// </summary>
    private void DownloadConfiguration(SystemMessage msg)
    {
      DoDownload(msg);
      msg.NotifyMessage();
      foreach (var sysMsgAction in msg.Actions)
      {
        sysMsgAction.NotifyCanDoButtonAction();
      }
    }

    private void DoDownload(object ms)
    {
      if (!(ms is SystemMessage msg)) return;
      var system = (msg.Source as ItemInstance)?.GetService<ControllerManagerService>();
      var session = system?.Session?.RedundancyManager;
      // Queues the load with UserLoading status and no restart flags.
      session?.GetDriver(_isMain).PutLoadConfigCommandToCommandsQueue(true, global::Controllers.RT.Commands.ConfigLoadingStatus.UserLoading, global::Controllers.RT.Commands.ControllerRestartFlags.None);
    }
  }
}

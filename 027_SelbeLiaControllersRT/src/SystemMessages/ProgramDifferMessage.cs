/*
 * A warning system message shown when a controller's execution system version is older than the
 * current one, optionally offering to update it. The update action exists only if the driver
 * reports it can update on the controller's platform. Clicking it sets the loading flag, refreshes
 * the message and buttons, queues the exec file load and clears the flag in finally. Both the
 * message text and the action's enabled state also depend on whether the driver's pending exec
 * load command has Completed.
 */
using System;
using System.Windows;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Library.Gui;
using SelbeLia.Controllers.RT.Services.ControllerManager;
namespace SelbeLia.Controllers.RT.SystemMessages
{
  public class ProgramDifferMessage : SystemMessage
  {
    private bool loading = false;
    private readonly Version _programVersion;
    private readonly bool _isMain;

    /// <summary>
    /// Reports loading while the flag is set or the driver's pending exec command has not
    /// Completed; otherwise it shows the outdated version parsed in the constructor.
    /// </summary>
    protected override string GetMessage()
    {
      var con = (Source as ItemInstance)?.GetService<ControllerManagerService>();
      if (loading || (((con?.Session?.RedundancyManager?.GetDriver(_isMain)) != null) && con.Session.RedundancyManager.GetDriver(_isMain).PendingLoadExecCommand.CommandState != global::Controllers.RT.Commands.CommandState.Completed))
        return "Идет загрузка исполнительной системы";
      return $"Исполнительная система устарела ({_programVersion})";
    }

    public ProgramDifferMessage(ItemInstance source, uint controllerProgramVersion, bool isMain)
    {
      _isMain = isMain;
      Source = source;
      SourceCondition = isMain;
      var system = (Source as ItemInstance)?.GetService<ControllerManagerService>();
      SourceName = system?.Session?.RedundancyManager?.GetControllerName(_isMain);
      // The raw uint version is converted once by ParseProgramVersion and reused by GetMessage.
      _programVersion = global::Controllers.Const.ParseProgramVersion(controllerProgramVersion);
      Description = $"Исполнительная система устарела ({_programVersion}). Текущая версия - {(global::Controllers.Const.ParseProgramVersion(global::Controllers.Const.CurrentVersion))}. Необходимо обновить исполнительную систему контроллера.";
      Type = MessageType.Warning;
      var driver = system?.Session?.RedundancyManager?.GetDriver(_isMain);
      // Without a driver or platform support, the message has no actions and only informs.
      if (driver != null && driver.CanUpdateProgram(system.GetControllerPlatform(driver)))
      {
        this.Actions.Add(new SystemMessageAction(
      "Обновить исполнительную систему", this, DownloadConfiguration, CanDownloadConfiguration));
      }

      ShowWindowOnAdd = true;
    }

    /// <summary>
    /// Disabled while this message's own update is running, and otherwise enabled only when a
    /// driver exists and its pending exec command has Completed.
    /// </summary>
    private bool CanDownloadConfiguration(SystemMessage msg)
    {
      if (((ProgramDifferMessage)msg).loading)
        return false;
      var system = (msg.Source as ItemInstance)?.GetService<ControllerManagerService>();
      var driver = system?.Session?.RedundancyManager?.GetDriver(_isMain);
      return driver != null && driver.PendingLoadExecCommand.CommandState == global::Controllers.RT.Commands.CommandState.Completed;
    }

    /// <summary>
    /// The flag is set and observers notified before queueing, so the UI shows loading and disabled
    /// buttons; finally clears the flag even if queueing throws.
    /// </summary>
    private void DownloadConfiguration(SystemMessage msg)
    {
      try
      {
        ((ProgramDifferMessage)msg).loading = true;
        msg.NotifyMessage();
        foreach (var sysMsgAction in msg.Actions)
        {
          sysMsgAction.NotifyCanDoButtonAction();
        }
        DoDownload(msg);
      }
      finally
      {
        ((ProgramDifferMessage)msg).loading = false;
      }
    }

    private void DoDownload(object ms)
    {
      if (!(ms is SystemMessage msg)) return;
      var system = (msg.Source as ItemInstance)?.GetService<ControllerManagerService>();
      var driver = system?.Session?.RedundancyManager?.GetDriver(_isMain);
      // Passes the driver's platform so the exec file matches the controller.
      driver?.PutLoadExecFileCommandToCommandsQueue(true, global::Controllers.RT.Commands.ConfigLoadingStatus.UserLoading
        , global::Controllers.RT.Commands.ControllerRestartFlags.None, system.GetControllerPlatform(driver));
    }
  }
}

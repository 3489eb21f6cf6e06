/*
 * A warning system message raised for a controller that is not activated, offering two actions:
 * get the activation code and load an activation key file. Both action callbacks look up the
 * ControllerManagerService from the message source and ask its RedundancyManager for the driver
 * that matches _isMain, then do nothing if no driver is found. Getting the code is asynchronous:
 * the driver is handed RequestActivationMethod as a callback, which then shows a four-choice
 * dialog to copy, e-mail, save or cancel. Clipboard and save-file work is marshalled through
 * IUIService.Invoke at background priority.
 */
using System.IO;
using System.Windows;
using System.Windows.Threading;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Library.Gui;
using AlvaVio.Library.Interop;
using SelbeLia.Controllers.RT.Services.ControllerManager;

namespace SelbeLia.Controllers.RT
{
  public class ControllerActivationMessage : SystemMessage
  {
    /// <summary>
    /// Passed to GetControllerName and GetDriver so the name and the actions refer to the same
    /// controller, and copied into SourceCondition.
    /// </summary>
    private readonly bool _isMain;
    public ControllerActivationMessage(ItemInstance source, bool isMain)
    {
      _isMain = isMain;
      Source = source;
      SourceCondition = isMain;
      // Null if any link in the service, session or redundancy chain is missing.
      SourceName = (Source as ItemInstance)?.GetService<ControllerManagerService>()?.Session?.RedundancyManager?.GetControllerName(_isMain);
      Description = Properties.Resources.ControllerActivationMessage_ControllerActivationMessage_Узел_не_активирован__Программы_исполняются__но_опрос_драйверов_отключен;
      Message = Properties.Resources.ControllerActivationMessage_ControllerActivationMessage_узел_не_активирован;
      Type = MessageType.Warning;
      // Each action is given this message, so its callback receives it and reads the driver from
      // msg.Source.
      this.Actions.Add(new SystemMessageAction(Properties.Resources.ControllerActivationMessage_ControllerActivationMessage_Получить_код, this, GetActivationKey));
      this.Actions.Add(new SystemMessageAction(Properties.Resources.ControllerActivationMessage_ControllerActivationMessage_Активировать, this, ActivateController));
      ShowWindowOnAdd = true;
    }
    /// <summary>
    /// The result is not returned here; the driver calls RequestActivationMethod with the code.
    /// </summary>
    private void GetActivationKey(SystemMessage msg)
    {
      var cms = (msg.Source as ItemInstance)?.GetService<ControllerManagerService>();
      var driver = cms?.Session?.RedundancyManager?.GetDriver(_isMain);
      if (driver == null)
        return;
      using (new CursorChanger(false))
      {
        driver.RequestActivationCode(RequestActivationMethod);
      }
    }

    /// <summary>
    /// The dialog result is matched by comparing it with the four resource strings offered as
    /// buttons, so a result equal to none of them, such as null, falls through every branch and
    /// nothing happens. If no IUIService is registered, no dialog is shown.
    /// </summary>
    private void RequestActivationMethod(string cod)
    {
      using (new CursorChanger(false))
      {
        var saveAction = Properties.Resources.ControllerActivationMessage_GetActivationKey_Сохранить_в_файл;
        var sendAction = Properties.Resources.ControllerActivationMessage_GetActivationKey_Отправить_разработчику;
        var cancelAction = Properties.Resources.ControllerActivationMessage_GetActivationKey_Отменить;
        var copyAction = Properties.Resources.ControllerActivationMessage_GetActivationKey_СкопироватьКлюч;
        var uses = SystemServices.Instance.GetService<IUIService>();
        if (uses != null)
        {
          var res = uses.ShowDialog(string.Format(Properties.Resources.ControllerActivationMessage_GetActivationKey_,
            cod), new[] { saveAction, sendAction, cancelAction, copyAction }, null, null, TextAlignment.Center);
          if (res == copyAction)
          {
            // Clipboard access is routed through the UI service's Invoke, and the method returns
            // without waiting.
            uses.Invoke(() =>
            {
              Clipboard.SetText(cod);
            }, DispatcherPriority.Background);
            return;
          }
          if (res == cancelAction)
            return;
          if (res == sendAction)
          {
            using (new CursorChanger(false))
            {
              // The mail body uses the same format string as the saved file, with the code
              // substituted.
              var mail = new MAPI();
              mail.AddRecipientTo("activation@vendor.example");
              mail.SendMailPopup(Properties.Resources.ControllerActivationMessage_GetActivationKey_Запрос_на_активацию_узла, string.Format(Properties.Resources.ControllerActivationMessage_GetActivationKey_2, cod));
            }
            return;
          }
          if (res == saveAction)
          {
            using (new CursorChanger(false))
            {
              uses.Invoke(() =>
              {
                var dialog = new Microsoft.Win32.SaveFileDialog { Filter = Properties.Resources.ControllerActivationMessage_GetActivationKey_Txt___txt, Title = Properties.Resources.ControllerActivationMessage_GetActivationKey_Выбер_файла_для_записи };
                // ShowDialog returns a nullable bool; only an explicit confirmation continues, and
                // cancelling writes no file.
                if (!dialog.ShowDialog(Application.Current.MainWindow).Value) return;

                // StreamWriter on an existing file overwrites it rather than appending.
                using (var writier = new StreamWriter(dialog.FileName))
                {
                  writier.Write(Properties.Resources.ControllerActivationMessage_GetActivationKey_2, cod);
                }
              }, DispatcherPriority.Background);
            }
          }
        }
      }
    }

    /// <summary>
    /// Only a file chosen in the dialog is sent; its path, not its contents, is passed to
    /// SendActivationKeyFile.
    /// </summary>
    private void ActivateController(SystemMessage msg)
    {
      var cms = (msg.Source as ItemInstance)?.GetService<ControllerManagerService>();
      var driver = cms?.Session?.RedundancyManager?.GetDriver(_isMain);
      if (driver == null)
        return;
      using (new CursorChanger(false))
      {
        var dialog = new Microsoft.Win32.OpenFileDialog { Filter = Properties.Resources.ControllerActivationMessage_ActivateController_Key___key, Title = Properties.Resources.ControllerActivationMessage_ActivateController_Выберите_файл_с_ключом };
        if (dialog.ShowDialog(Application.Current.MainWindow).Value)
        {
          driver.SendActivationKeyFile(dialog.FileName);
        }
      }
    }
  }
}

/*
 * Drives the client settings dialog, closing it with true on OK and with false on Cancel after a
 * rollback.
 */
using SolreVel.Common;
using Melnovio.MVVM;

namespace SolreVel.Vm
{
  /// <summary>
  /// View-model окна настроек клиента.
  /// </summary>
  public class ClientSettingsVm : ClientSettingsVmBase, IDialogCloseable<bool?>, ICancelable
  {
    public VmCommand OkCommand { get; private set; }
    public override System.Windows.Input.ICommand CancelCommand { get; protected set; }

    public ClientSettingsVm()
    {
      OkCommand = new VmCommand(x =>
      {
        RaiseDialogClose (true);
      }, x => true);


      CancelCommand = new VmCommand(x =>
      {
        // Edits are rolled back before the close is raised, so the settings are already restored
        // when the false result goes out.
        RestoreInitialClientSettings();
        RaiseDialogClose(false);
      });
    }
  }
}

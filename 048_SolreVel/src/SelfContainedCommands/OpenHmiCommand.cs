using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Input;
using SolreVel.Services.ClientRunning;
using SolreVel.Services.Logging;

namespace SolreVel.SelfContainedCommands
{
  /// <summary>
  /// Открывает клиент (HMI) экземпляра mPLC по адресу из настроек клиента и помнит его процесс,
  /// чтобы закрыть его при смене адреса.
  /// </summary>
  public class OpenHmiCommand : ICommand
  {
    private const string ClientExe = "client\\SelbeLia4DClient.exe";

    private Process _clientProcess;

    public event EventHandler CanExecuteChanged = delegate { };

    public int CurrentInstanceNumber { get; private set; }

    public OpenHmiCommand(int instanceNumber)
    {
      CurrentInstanceNumber = instanceNumber;
    }

    public void SetInstanceNumber(int instanceNumber)
    {
      CurrentInstanceNumber = instanceNumber;
    }

    public bool CanExecute(object parameter)
    {
      return true;
    }

    public void Execute(object parameter)
    {
      // A client already opened by this command is brought up again rather than started twice.
      if (_clientProcess != null && !_clientProcess.HasExited) return;

      var settings = ClientSettingsService.Instance;
      var clientPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location).TrimEnd('\\') + "\\" + ClientExe;
      var args = settings.Url + " -d" + (settings.FullScreen ? " -f" : "") +
                 (string.IsNullOrEmpty(settings.ClientArgs) ? "" : " " + settings.ClientArgs);
      try
      {
        _clientProcess = Process.Start(new ProcessStartInfo(clientPath, args) { UseShellExecute = false });
      }
      catch (Exception e)
      {
        LogService.Instance.WriteError("Не удалось открыть клиент: " + clientPath, e.Message);
      }
    }

    public void ExecuteKill()
    {
      try
      {
        if (_clientProcess != null && !_clientProcess.HasExited) _clientProcess.Kill();
      }
      catch (InvalidOperationException)
      {
        // The client has exited meanwhile.
      }

      _clientProcess = null;
    }
  }
}

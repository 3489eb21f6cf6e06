using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Input;
using SolreVel.Services.Logging;

namespace SolreVel.SelfContainedCommands
{
  /// <summary>
  /// Запускает SolreVel.Prompt.exe с правами администратора и заданным аргументом
  /// ("i" - установить и запустить службу, "u" - остановить и удалить).
  /// </summary>
  public abstract class AdminServiceCommandBase : ICommand
  {
    private readonly string _argument;

    public event EventHandler CanExecuteChanged = delegate { };

    protected AdminServiceCommandBase(string argument)
    {
      _argument = argument;
    }

    private static string PromptPath =>
      Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location).TrimEnd('\\') + "\\SolreVel.Prompt.exe";

    public bool CanExecute(object parameter)
    {
      return File.Exists(PromptPath);
    }

    public void Execute(object parameter)
    {
      try
      {
        Process.Start(new ProcessStartInfo(PromptPath, _argument) { UseShellExecute = true, Verb = "runas" });
      }
      catch (Win32Exception e)
      {
        // The user declined the elevation prompt.
        LogService.Instance.WriteError("SolreVel.Prompt.exe " + _argument, e.Message);
      }
    }
  }
}

/*
 * Singleton command that decides once, in its private constructor, whether theme switching is
 * possible. It looks for SolreVel.UiBits.dll beside the running assembly, loads it and registers
 * its ModifiedMetallicTheme dictionary with the application. Only then does CanExecute report
 * true, and Execute moves to the next theme through ThemeChangeService.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using SolreVel.Common;
using SolreVel.Services.ChangingTheme;

namespace SolreVel.SelfContainedCommands
{
  public class ChangeThemeCommand : SingletonBase<ChangeThemeCommand>, ICommand
  {
    public event EventHandler CanExecuteChanged = delegate { };

    private bool _canExecute;

    private ChangeThemeCommand()
    {
      _canExecute = false;
      try
      {
        var codeBase = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
        // The code base is a URI, so its path is unescaped (for example %20 back to a space), and
        // a trailing backslash is trimmed before the file name is appended.
        var assemblyDirectory = Path.GetDirectoryName(Uri.UnescapeDataString(codeBase.Path)).TrimEnd('\\');
        var uiBitsFilePath = assemblyDirectory + "\\SolreVel.UiBits.dll";
        if (File.Exists(uiBitsFilePath))
        {
          // The assembly is loaded before the pack URI below names it.
          Assembly.LoadFrom(uiBitsFilePath);
          var dictionary = new ResourceDictionary();
          dictionary.Source = new Uri(
            "pack://application:,,,/SolreVel.UiBits;component/ModifiedMetallicTheme.xaml");
          (Application.Current as IThemeChanger).AddTheme(dictionary);
          _canExecute = true;
        }
      }
      catch
      {
        // Any failure leaves the command disabled, including an application that is not an
        // IThemeChanger, where the as-cast yields null.
        _canExecute = false;
      }
    }

    public bool CanExecute(object parameter)
    {
      return _canExecute;
    }

    public void Execute(object parameter)
    {
      ThemeChangeService.NextTheme();
    }
  }
}
